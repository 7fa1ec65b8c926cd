// Stand-in for NGUI's UIPanel: the object widgets are gathered under for drawing and clipping.
// Nothing is drawn; it is the parent transform of its widgets.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
