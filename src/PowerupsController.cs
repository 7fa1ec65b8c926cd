using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puts power-up pickups on the road, of the types whose level (the run's snapshot in
/// GameController) is above 0, and tells when the runner takes one.
/// </summary>
public class PowerupsController : MonoBehaviour
{
	public enum PowerupType
	{
		Magnet = 0,
		MegaCoin,
		Invisible,
		Boost,
		CoinValue,
		ShortInvisible
	}

	public delegate void PowerupEventHandler(PowerupType powerupType);
	public static event PowerupEventHandler PowerupEvent;

	///look of a pickup (optional; a blank object otherwise)
	public GameObject pickupPrefab;
	///least number of cells between two pickups
	public int cellsBetweenPickups = 40;

	private class Pickup
	{
		public GameObject item;
		public RoadCell cell;
		public PowerupType type;
	}

	private List<Pickup> _pickups = new List<Pickup>();
	private int _cellsSincePickup;

	void OnEnable()
	{
		RoadController.OnCellCreated += placePickup;
	}

	void OnDisable()
	{
		RoadController.OnCellCreated -= placePickup;
	}

	///takes every pickup off the road and starts the spacing again
	public void reset()
	{
		foreach(Pickup pickup in _pickups)
		{
			if(pickup.item)
				Destroy(pickup.item);
		}
		_pickups.Clear();
		_cellsSincePickup = 0;
	}

	void Update()
	{
		GameController game = GameController.GetInstance();
		PlayerController player = game.playerController;
		bool running = game.currentGameState == GameController.gameState.playing
			&& player.currentAction != PlayerController.playerAction.dying
			&& player.currentAction != PlayerController.playerAction.dead;

		for(int i = _pickups.Count - 1; i >= 0; i--)
		{
			Pickup pickup = _pickups[i];
			// gone with its cell
			if(!pickup.item)
			{
				_pickups.RemoveAt(i);
				continue;
			}
			if(running && player.currentCell == pickup.cell && player.cellProgress >= 0.5f)
			{
				_pickups.RemoveAt(i);
				Destroy(pickup.item);
				if(PowerupEvent != null)
					PowerupEvent(pickup.type);
			}
		}
	}

	private void placePickup(RoadCell cell)
	{
		_cellsSincePickup++;
		if(cell.type != RoadCell.cellType.I_Tile || cell.isTunnelInterior || cell.cellCollider != null || _cellsSincePickup < cellsBetweenPickups)
			return;

		List<PowerupType> types = new List<PowerupType>();
		if(GameController.PowerupMagnet > 0) types.Add(PowerupType.Magnet);
		if(GameController.PowerupMagaCoin > 0) types.Add(PowerupType.MegaCoin);
		if(GameController.PowerupInvisibility > 0) types.Add(PowerupType.Invisible);
		if(GameController.PowerupBoost > 0) types.Add(PowerupType.Boost);
		if(types.Count == 0)
			return;

		Pickup pickup = new Pickup();
		pickup.type = types[Random.Range(0, types.Count)];
		pickup.cell = cell;
		pickup.item = pickupPrefab ? (GameObject)Instantiate(pickupPrefab) : new GameObject();
		pickup.item.name = "pickup_" + pickup.type;
		pickup.item.transform.parent = cell.transform;
		pickup.item.transform.position = cell.position + Vector3.up * 0.8f;
		_pickups.Add(pickup);
		_cellsSincePickup = 0;
	}
}
