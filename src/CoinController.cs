using UnityEngine;

/// <summary>
/// A coin on the road. It is taken when the runner reaches its place on the cell, or, with the
/// magnet on, as soon as he comes near.
/// </summary>
public class CoinController : MonoBehaviour
{
	public enum CoinValue
	{
		One = 0,
		Two,
		Three
	}

	public delegate void CoinEventHandler(CoinValue coinValue, Vector3 worldPos);
	public static event CoinEventHandler CoinEvent;

	public CoinValue value = CoinValue.One;
	public RoadCell cell;
	///place along the cell, 0 to 1
	public float progress;

	///magnet reach in cells
	private const float _magnetCells = 1.5f;

	void Update()
	{
		GameController game = GameController.GetInstance();
		PlayerController player = game.playerController;
		if(game.currentGameState != GameController.gameState.playing
			|| player.currentAction == PlayerController.playerAction.dying
			|| player.currentAction == PlayerController.playerAction.dead)
			return;

		// reached on its cell, or the cell already left behind
		bool reached = (player.currentCell == cell && player.cellProgress >= progress) || (cell.visited && !cell.current);
		bool pulled = player.magnetActive
			&& Vector3.Distance(player.transform.position, transform.position) < _magnetCells * game.road.cellSize;
		if(!reached && !pulled)
			return;

		if(CoinEvent != null)
			CoinEvent(value, transform.position);
		Destroy(gameObject);
	}
}
