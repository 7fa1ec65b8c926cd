// Stand-in for NGUI's UIDragCamera: put on a widget of a scroll page, hands the drags it receives
// to the page's draggable camera.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggableCamera != null)
		{
			draggableCamera.Drag(delta);
		}
	}
}
