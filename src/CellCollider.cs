using UnityEngine;

/// <summary>
/// The obstacle on a road cell. It lies across the middle of the cell (progress 0.4 to 0.6) and
/// reports one collision result per pass, the first time the runner is caught by it.
/// </summary>
public class CellCollider : MonoBehaviour
{
	public enum obstacleType
	{
		jump = 0,	//low barrier: jump over
		duck,		//high barrier: slide under
		gap,		//hole across the road: jump over
		leanLeft,	//hole in the right half: lean left
		leanRight,	//hole in the left half: lean right
		bomb		//bomb in the middle: jump over or lean past
	}

	public obstacleType obstacle;

	private const float _zoneStart = 0.4f, _zoneEnd = 0.6f;
	///past this a short gap jump still catches the far edge
	private const float _gapOnlyJust = 0.5f;
	///lean needed to clear a side hole or a bomb, and the least that only stumbles
	private const float _leanClear = 0.25f, _leanStumble = 0.1f;

	private bool _reported;
	private bool _wasAirborne;

	public PlayerController.playerCollisionResult getCollisionResult(PlayerController player)
	{
		float progress = player.cellProgress;
		if(_reported || progress < _zoneStart || progress > _zoneEnd)
			return PlayerController.playerCollisionResult.none;

		PlayerController.playerCollisionResult result = check(player, progress);
		if(result != PlayerController.playerCollisionResult.none)
			_reported = true;
		return result;
	}

	private PlayerController.playerCollisionResult check(PlayerController player, float progress)
	{
		bool jumping = player.currentAction == PlayerController.playerAction.jumping;

		switch(obstacle)
		{
		case obstacleType.jump:
			return jumping ? PlayerController.playerCollisionResult.none : PlayerController.playerCollisionResult.noJumpObstacle;

		case obstacleType.duck:
			return player.currentAction == PlayerController.playerAction.sliding ?
				PlayerController.playerCollisionResult.none : PlayerController.playerCollisionResult.noDuck;

		case obstacleType.gap:
			if(jumping)
			{
				_wasAirborne = true;
				return PlayerController.playerCollisionResult.none;
			}
			// on the ground over the hole: never jumped, or came down too soon
			if(!_wasAirborne)
				return PlayerController.playerCollisionResult.noJumpGap;
			return progress < _gapOnlyJust ?
				PlayerController.playerCollisionResult.noJumpGapAlmost : PlayerController.playerCollisionResult.NoJumpGapOnlyJust;

		case obstacleType.leanLeft:
		case obstacleType.leanRight:
			// tilt is negative to the left
			float lean = obstacle == obstacleType.leanLeft ? -player.tilt : player.tilt;
			if(lean >= _leanClear)
				return PlayerController.playerCollisionResult.none;
			return lean >= _leanStumble ?
				PlayerController.playerCollisionResult.noLeanStumble : PlayerController.playerCollisionResult.noLean;

		case obstacleType.bomb:
			return (jumping || Mathf.Abs(player.tilt) >= _leanClear) ?
				PlayerController.playerCollisionResult.none : PlayerController.playerCollisionResult.hitBomb;
		}
		return PlayerController.playerCollisionResult.none;
	}
}
