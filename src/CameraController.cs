using UnityEngine;

/// <summary>
/// Keeps the camera on its target: behind the runner in a run (lower and closer in a tunnel), in
/// front of the target on the title and in the character store.
/// </summary>
public class CameraController : MonoBehaviour
{
	public enum cameraMode
	{
		title = 0,
		game,
		characterStore,
		tunnel
	}

	public Transform targetTransform;
	public cameraMode camMode = cameraMode.title;
	///how fast the camera catches up
	private const float _followSpeed = 5f;

	void LateUpdate()
	{
		follow(Time.deltaTime * _followSpeed);
	}

	///puts the camera where its mode wants it at once
	public void reset()
	{
		follow(1f);
	}

	private void follow(float blend)
	{
		if(!targetTransform)
			return;

		// offsets in the target's own space
		Vector3 offset;
		float lookAhead = 0f;
		switch(camMode)
		{
		case cameraMode.game:
			offset = new Vector3(0f, 3f, -5f);
			lookAhead = 4f;
			break;
		case cameraMode.tunnel:
			offset = new Vector3(0f, 1.8f, -3.5f);
			lookAhead = 4f;
			break;
		case cameraMode.characterStore:
			offset = new Vector3(0f, 1.2f, 3.5f);
			break;
		default:
			offset = new Vector3(0f, 2f, 6f);
			break;
		}

		Vector3 position = targetTransform.position + targetTransform.rotation * offset;
		Vector3 lookAt = targetTransform.position + Vector3.up + targetTransform.forward * lookAhead;
		transform.position = Vector3.Lerp(transform.position, position, blend);
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(lookAt - position), blend);
	}
}
