// Stand-in for NGUI's UISlicedSprite: a sprite drawn nine-sliced; the same as UISprite here.
using UnityEngine;

public class UISlicedSprite : UISprite
{
}
