using UnityEngine;

/// <summary>
/// The monster behind the runner. It starts right behind him and drops back; a stumble brings it
/// close again, and a second stumble while it is close gets the runner caught.
/// </summary>
public class ChaserController : MonoBehaviour
{
	///distance behind the runner when close and when dropped back
	public float nearDistance = 2f;
	public float farDistance = 15f;
	///seconds it takes to drop back, and the time a second stumble is caught in
	public float catchTime = 4f;

	///1 right behind the runner, 0 dropped back
	private float _closeness = 1f;
	private float _catchTimeLeft;

	void OnEnable()
	{
		PlayerController.PlayerEvent += playerEvent;
	}

	void OnDisable()
	{
		PlayerController.PlayerEvent -= playerEvent;
	}

	public void reset()
	{
		_closeness = 1f;
		_catchTimeLeft = 0f;
		follow(1f);
	}

	private void playerEvent(PlayerController.playerEventType eventType, PlayerController player)
	{
		if(eventType != PlayerController.playerEventType.playerStumbled)
			return;

		if(_catchTimeLeft > 0f)
			player.killPlayer(PlayerController.playerCollisionResult.caughtByMonster);
		_catchTimeLeft = catchTime;
		_closeness = 1f;
	}

	void LateUpdate()
	{
		GameController game = GameController.GetInstance();
		if(game.currentGameState == GameController.gameState.playing)
		{
			PlayerController.playerAction action = game.playerController.currentAction;
			if(action == PlayerController.playerAction.dying || action == PlayerController.playerAction.dead)
			{
				_closeness = 1f;
			}
			else
			{
				_closeness = Mathf.Max(0f, _closeness - Time.deltaTime / catchTime);
				_catchTimeLeft -= Time.deltaTime;
			}
		}
		follow(Time.deltaTime * 5f);
	}

	///runs along behind the runner, on the road
	private void follow(float blend)
	{
		Transform runner = GameController.GetInstance().playerController.transform;
		Vector3 target = runner.position - runner.forward * Mathf.Lerp(farDistance, nearDistance, _closeness);
		target.y = GameController.GetInstance().floor.transform.position.y;

		transform.position = Vector3.Lerp(transform.position, target, blend);
		transform.rotation = Quaternion.Slerp(transform.rotation, runner.rotation, blend);
	}
}
