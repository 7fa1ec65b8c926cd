// Stand-in for NGUI's UIFont: the bitmap font a label draws with. Nothing is drawn, so it holds
// nothing; scenes reference it by object.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
