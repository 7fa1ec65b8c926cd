// Stand-in for NGUI's UIDraggableCamera: a camera moved by drags over its scroll page.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	// How far the camera coasts after a release; the game sets 0 while a dialog moves. Drags here
	// come whole, so nothing coasts.
	public float momentumAmount = 35f;

	/// <summary>
	/// Moves the camera against the drag delta.
	/// </summary>
	public void Drag (Vector2 delta)
	{
		transform.localPosition -= new Vector3(delta.x, delta.y, 0f);
	}
}
