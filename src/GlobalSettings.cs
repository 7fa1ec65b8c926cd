using UnityEngine;

/// <summary>
/// Tuning values for a run, kept on the game scene. Speeds are in road cells per second.
/// </summary>
public class GlobalSettings : MonoBehaviour
{
	///distance units (metres) one road cell counts for
	public int roadDistancePerCell = 10;
	///cells run before the road leads into a tunnel and the next theme
	public int numCellsToSwitchTheme = 60;

	///running speed at the start, its rise per second and its cap
	public float playerSpeedStart = 1f;
	public float playerSpeedIncrement = 0.01f;
	public float playerSpeedMax = 2.5f;
	///speed while boosting
	public float playerBoostingSpeed = 3.5f;
	///a stumbling player runs at his speed divided by this
	public float playerStumbleSlowFactor = 2f;
	///how fast the lean follows the device tilt
	public float playerTiltSensitivity = 5f;

	///rates the jump (1 to -1), slide (1 to 0) and stumble (1 to 0) timers run down at
	public float playerSpeedJump = 2.5f;
	public float playerSpeedDuck = 1.25f;
	public float playerSpeedStumble = 1f;
	///degrees the camera shakes by while stumbling
	public float playerCameraWobbleFactor = 2f;
}
