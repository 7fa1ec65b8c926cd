// Stand-in for NGUI's UIAtlas: the sprite sheet a sprite draws from. Nothing is drawn, so it
// holds nothing; scenes reference it by object.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
