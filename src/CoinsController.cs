using UnityEngine;

/// <summary>
/// Lays lines of coins on straight road cells as the road is built. With the coin value upgrade
/// one coin of a line is worth more now and then: level 1 a 2x coin every 1500 m, 2 every
/// 1000 m, 3 a 3x coin every 3000 m, 4 every 2500 m, 5 every 2000 m.
/// </summary>
public class CoinsController : MonoBehaviour
{
	///look of a coin (optional; a blank object otherwise)
	public GameObject coinPrefab;

	private const float _lineChance = 0.5f;
	private const int _coinsPerLine = 5;

	///road distance the next 2x/3x coin is due at
	private int _nextBonusDistance;

	void OnEnable()
	{
		RoadController.OnCellCreated += placeCoins;
	}

	void OnDisable()
	{
		RoadController.OnCellCreated -= placeCoins;
	}

	private void placeCoins(RoadCell cell)
	{
		int interval = getBonusInterval(GameController.PowerupCoinsValue);
		if(cell.cellIndex == 0)
			_nextBonusDistance = interval;

		if(cell.cellIndex == 0
			|| (cell.type != RoadCell.cellType.I_Tile && cell.type != RoadCell.cellType.I_Tile_Tunnel)
			|| Random.value > _lineChance)
			return;

		int distance = cell.cellIndex * GameController.GetInstance().globalSettings.roadDistancePerCell;
		for(int i = 0; i < _coinsPerLine; i++)
		{
			CoinController.CoinValue value = CoinController.CoinValue.One;
			if(i == _coinsPerLine / 2 && interval > 0 && distance >= _nextBonusDistance)
			{
				value = GameController.PowerupCoinsValue <= 2 ? CoinController.CoinValue.Two : CoinController.CoinValue.Three;
				_nextBonusDistance += interval;
			}
			createCoin(cell, (i + 0.5f) / _coinsPerLine, value);
		}
	}

	private void createCoin(RoadCell cell, float progress, CoinController.CoinValue value)
	{
		GameObject go = coinPrefab ? (GameObject)Instantiate(coinPrefab) : new GameObject();
		go.name = "coin_" + value;
		go.transform.parent = cell.transform;
		go.transform.position = cell.getCellProgressPosition(progress, cell.direction, cell.direction) + Vector3.up * 0.8f;

		CoinController coin = go.GetComponent<CoinController>();
		if(coin == null)
			coin = go.AddComponent<CoinController>();
		coin.cell = cell;
		coin.progress = progress;
		coin.value = value;
	}

	///metres between 2x/3x coins for a coin value level (0: none)
	private static int getBonusInterval(int level)
	{
		switch(level)
		{
		case 1: return 1500;
		case 2: return 1000;
		case 3: return 3000;
		case 4: return 2500;
		case 5: return 2000;
		}
		return 0;
	}
}
