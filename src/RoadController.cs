using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the road a cell at a time ahead of the runner and drops the cells behind him. Between
/// two themes the road runs through a tunnel; the theme is swapped while only tunnel cells are
/// on the road. After a T tile only the branch taken has cells: the road is built along a random
/// branch and rebuilt if the runner takes the other one.
/// </summary>
public class RoadController : MonoBehaviour
{
	public enum themeChangeStates
	{
		inactive = 0,
		createTunnelEntrance,
		createTunnelInterior
	}

	public static event System.Action<RoadTheme> OnThemeChangeCompleted;
	///raised for every new cell, once its type and obstacle are set (coins, bombs, pickups)
	public static event System.Action<RoadCell> OnCellCreated;

	public themeChangeStates themeChangeState = themeChangeStates.inactive;
	public List<RoadTheme> roadThemes = new List<RoadTheme>();
	public int roadThemesIndex;
	public bool themeReady;
	public int totalCellsSinceLastThemeChange;
	///[0] is the cell behind the runner (at the start: where he stands)
	public List<RoadCell> roadCells = new List<RoadCell>();

	///world units per cell side
	public float cellSize = 10f;
	///cells kept ahead of the runner
	public int numCellsAhead = 6;

	///cells at the start of the road kept straight and clear
	private const int _safeCells = 5;
	private const float _turnChance = 0.12f, _tChance = 0.08f, _obstacleChance = 0.35f;

	///T tiles whose branch the runner has not taken yet
	private List<RoadCell> _openTCells = new List<RoadCell>();

	public bool hasTCell
	{
		get { return _openTCells.Count > 0; }
	}

	void OnEnable()
	{
		PlayerController.PlayerEvent += playerEvent;
	}

	void OnDisable()
	{
		PlayerController.PlayerEvent -= playerEvent;
	}

	void Start()
	{
		for(int i = 0; i < roadThemes.Count; i++)
			roadThemes[i].themeIndex = i;
		themeReady = true;
	}

	///rebuilds the road from scratch, in the first theme
	public void reset()
	{
		foreach(RoadCell cell in roadCells)
			Destroy(cell.gameObject);
		roadCells.Clear();
		_openTCells.Clear();

		themeChangeState = themeChangeStates.inactive;
		totalCellsSinceLastThemeChange = 0;
		roadThemesIndex = 0;

		addCell(makeCell(RoadCell.cellType.I_Tile, RoadCell.cellDirection.north, Vector3.zero, 0));
		for(int i = 0; i < numCellsAhead; i++)
			createRandomCell();
	}

	///appends one cell to the end of the road
	public void createRandomCell()
	{
		RoadCell last = roadCells[roadCells.Count - 1];
		int index = last.cellIndex + 1;
		Vector3 position = last.position + RoadCell.toVector(last.exitDirection) * cellSize;
		RoadCell.cellType type = RoadCell.cellType.I_Tile;
		// inside the tunnel while the theme change asks for it: straight tiles, the runner's input ignored
		bool interior = themeChangeState == themeChangeStates.createTunnelInterior;
		float r = Random.value;

		// the entrance, and afterwards one exit cell
		if(themeChangeState == themeChangeStates.createTunnelEntrance || (last.isTunnelInterior && !interior))
			type = RoadCell.cellType.I_Tile_Tunnel;
		else if(!interior && index >= _safeCells && last.type == RoadCell.cellType.I_Tile && r < _turnChance + _tChance)
			type = r < _turnChance ? RoadCell.cellType.L_Tile : RoadCell.cellType.T_Tile;

		RoadCell cell = makeCell(type, last.exitDirection, position, index);
		cell.isTunnelInterior = interior;

		switch(type)
		{
		case RoadCell.cellType.L_Tile:
			cell.exitDirection = Random.value < 0.5f ? RoadCell.turnRight(cell.direction) : RoadCell.turnLeft(cell.direction);
			break;

		case RoadCell.cellType.T_Tile:
			cell.exitDirection = Random.value < 0.5f ? RoadCell.turnRight(cell.direction) : RoadCell.turnLeft(cell.direction);
			_openTCells.Add(cell);
			break;

		case RoadCell.cellType.I_Tile_Tunnel:
			if(themeChangeState == themeChangeStates.createTunnelEntrance)
			{
				// the entrance tells of the theme ahead
				cell.cellMessage = roadThemes[(roadThemesIndex + 1) % roadThemes.Count].themeName;
				themeChangeState = themeChangeStates.createTunnelInterior;
			}
			break;

		default:
			if(!interior && index >= _safeCells && last.cellCollider == null && Random.value < _obstacleChance)
				addObstacle(cell, (CellCollider.obstacleType)Random.Range(0, (int)CellCollider.obstacleType.bomb));
			break;
		}

		last.next = cell;
		addCell(cell);
	}

	///drops the cells behind the one just passed
	public void releaseCells(RoadCell passed)
	{
		int count = roadCells.IndexOf(passed);
		for(int i = 0; i < count; i++)
		{
			_openTCells.Remove(roadCells[i]);
			Destroy(roadCells[i].gameObject);
		}
		if(count > 0)
			roadCells.RemoveRange(0, count);
	}

	///the branch after the T tile the road was built along (drawn at random when the T was made)
	public RoadCell.cellDirection getDirectionAfterT_Random(RoadCell t)
	{
		return t.exitDirection;
	}

	///the runner took 'dir' at the T tile: the road after it is rebuilt when it went the other way
	public void markBranchVisited(RoadCell t, RoadCell.cellDirection dir)
	{
		if(!_openTCells.Contains(t) || !t.isValidTurnDirection(dir))
			return;
		_openTCells.Remove(t);
		if(dir == t.exitDirection)
			return;

		int start = roadCells.IndexOf(t) + 1;
		int count = roadCells.Count - start;
		for(int i = start; i < roadCells.Count; i++)
		{
			// a tunnel begun on the dropped branch starts again on the new one
			if(roadCells[i].type == RoadCell.cellType.I_Tile_Tunnel || roadCells[i].isTunnelInterior)
				themeChangeState = themeChangeStates.createTunnelEntrance;
			_openTCells.Remove(roadCells[i]);
			Destroy(roadCells[i].gameObject);
		}
		roadCells.RemoveRange(start, count);
		totalCellsSinceLastThemeChange -= count;

		t.exitDirection = dir;
		t.next = null;
		for(int i = 0; i < count; i++)
			createRandomCell();
	}

	public bool hasOnlyTunnelCells()
	{
		foreach(RoadCell cell in roadCells)
		{
			if(cell.type != RoadCell.cellType.I_Tile_Tunnel && !cell.isTunnelInterior)
				return false;
		}
		return true;
	}

	public void switchThemes()
	{
		roadThemesIndex = (roadThemesIndex + 1) % roadThemes.Count;
		themeChangeState = themeChangeStates.inactive;
		totalCellsSinceLastThemeChange = 0;

		if(OnThemeChangeCompleted != null)
			OnThemeChangeCompleted(roadThemes[roadThemesIndex]);
	}

	private RoadCell makeCell(RoadCell.cellType type, RoadCell.cellDirection heading, Vector3 position, int index)
	{
		GameObject go = new GameObject("cell_" + index + "_" + type);
		go.transform.parent = transform;
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(RoadCell.toVector(heading));

		RoadCell cell = go.AddComponent<RoadCell>();
		cell.type = type;
		cell.direction = heading;
		cell.exitDirection = heading;
		cell.cellIndex = index;
		cell.size = cellSize;
		return cell;
	}

	private void addCell(RoadCell cell)
	{
		roadCells.Add(cell);
		totalCellsSinceLastThemeChange++;
		if(OnCellCreated != null)
			OnCellCreated(cell);
	}

	private void addObstacle(RoadCell cell, CellCollider.obstacleType obstacle)
	{
		GameObject go = new GameObject("obstacle_" + obstacle);
		go.transform.parent = cell.transform;
		go.transform.position = cell.position;
		go.transform.rotation = cell.transform.rotation;

		cell.cellCollider = go.AddComponent<CellCollider>();
		cell.cellCollider.obstacle = obstacle;
	}

	///shows the hint for what lies on the cell ahead, the first time the runner meets it
	private void playerEvent(PlayerController.playerEventType eventType, PlayerController player)
	{
		if(eventType != PlayerController.playerEventType.newCell || player.currentCell.next == null)
			return;

		RoadCell ahead = player.currentCell.next;
		if(ahead.type == RoadCell.cellType.L_Tile || ahead.type == RoadCell.cellType.T_Tile)
		{
			RoadCell.cellDirection turn = ahead.exitDirection == RoadCell.turnRight(ahead.direction) ?
				RoadCell.cellDirection.north_east : RoadCell.cellDirection.north_west;
			RoadTutorialController.TriggerTutorialIfNotShownYet(3, turn);
		}
		else if(ahead.cellCollider != null)
		{
			switch(ahead.cellCollider.obstacle)
			{
			case CellCollider.obstacleType.jump:
			case CellCollider.obstacleType.gap:
				RoadTutorialController.TriggerTutorialIfNotShownYet(1, RoadCell.cellDirection.north);
				break;
			case CellCollider.obstacleType.duck:
				RoadTutorialController.TriggerTutorialIfNotShownYet(2, RoadCell.cellDirection.north);
				break;
			}
		}
	}
}
