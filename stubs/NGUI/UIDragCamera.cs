// Stand-in for NGUI's UIDragCamera: put on a widget of a scroll page, names the page's draggable
// camera.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
