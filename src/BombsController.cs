using UnityEngine;

/// <summary>
/// Now and then puts a bomb in the middle of a clear straight cell. Running into it gives
/// hitBomb; jumping over it or leaning past it is safe.
/// </summary>
public class BombsController : MonoBehaviour
{
	///look of a bomb (optional; a blank object otherwise)
	public GameObject bombPrefab;

	///no bombs on the first cells of the road
	private const int _firstCell = 10;
	private const float _bombChance = 0.1f;

	void OnEnable()
	{
		RoadController.OnCellCreated += placeBomb;
	}

	void OnDisable()
	{
		RoadController.OnCellCreated -= placeBomb;
	}

	private void placeBomb(RoadCell cell)
	{
		if(cell.type != RoadCell.cellType.I_Tile || cell.isTunnelInterior || cell.cellCollider != null
			|| cell.cellIndex < _firstCell || Random.value > _bombChance)
			return;

		GameObject go = bombPrefab ? (GameObject)Instantiate(bombPrefab) : new GameObject();
		go.name = "bomb";
		go.transform.parent = cell.transform;
		go.transform.position = cell.position;

		cell.cellCollider = go.AddComponent<CellCollider>();
		cell.cellCollider.obstacle = CellCollider.obstacleType.bomb;
	}
}
