using UnityEngine;

/// <summary>
/// One tile of the road. The runner enters it heading in 'direction', reaches its centre at
/// progress 0.5 and leaves it heading in 'exitDirection'. Turns are taken at the centre.
/// </summary>
public class RoadCell : MonoBehaviour
{
	///world headings, plus north_east / north_west for a turn to the right / left
	public enum cellDirection
	{
		north = 0,
		east,
		south,
		west,
		north_east,
		north_west
	}

	public enum cellType
	{
		I_Tile = 0,		//straight
		L_Tile,			//turn, right or left
		T_Tile,			//both turns, no way ahead
		I_Tile_Tunnel	//straight, a tunnel's entrance or exit (its interior: I_Tile with isTunnelInterior)
	}

	public cellType type;
	///heading of the runner when entering
	public cellDirection direction;
	///heading when leaving; at a T tile the branch the road is built along
	public cellDirection exitDirection;
	///cells from the start of the road
	public int cellIndex;
	///length of a side in world units
	public float size = 10f;
	public bool visited, current;
	public bool isTunnelInterior;
	public string cellMessage = string.Empty;
	///the obstacle on this tile (null when there is none)
	public CellCollider cellCollider;
	///the following cell (after a T tile: on the branch built)
	public RoadCell next;

	///centre of the tile
	public Vector3 position
	{
		get { return transform.position; }
	}

	public bool isValidTurnDirection(cellDirection dir)
	{
		if(type == cellType.T_Tile)
			return dir == turnRight(direction) || dir == turnLeft(direction);
		return dir == exitDirection;
	}

	public RoadCell getNext(cellDirection dir)
	{
		// only the branch taken has cells, so the road goes on in one way
		return next;
	}

	public cellDirection getCellProgressDirection(float progress, cellDirection currentDir, cellDirection pendingDir)
	{
		if(progress < 0.5f)
			return direction;
		return exitFor(pendingDir);
	}

	public Vector3 getCellProgressPosition(float progress, cellDirection currentDir, cellDirection pendingDir)
	{
		// first half along the way in, second half along the way out
		if(progress <= 0.5f)
			return position - toVector(direction) * ((0.5f - progress) * size);
		return position + toVector(exitFor(currentDir)) * ((progress - 0.5f) * size);
	}

	public Quaternion getCellProgressRotation(float progress, cellDirection currentDir, cellDirection pendingDir)
	{
		// faces the way in up to halfway, then swings round to the way out by 0.7
		Quaternion from = Quaternion.LookRotation(toVector(direction));
		Quaternion to = Quaternion.LookRotation(toVector(exitFor(pendingDir)));
		return Quaternion.Slerp(from, to, Mathf.Clamp01((progress - 0.5f) / 0.2f));
	}

	///the way out for a heading the player has chosen, or the road's own one
	private cellDirection exitFor(cellDirection dir)
	{
		return isValidTurnDirection(dir) ? dir : exitDirection;
	}

	public static Vector3 toVector(cellDirection dir)
	{
		switch(dir)
		{
		case cellDirection.east: return Vector3.right;
		case cellDirection.south: return Vector3.back;
		case cellDirection.west: return Vector3.left;
		default: return Vector3.forward;
		}
	}

	public static cellDirection turnRight(cellDirection dir)
	{
		return (cellDirection)(((int)dir + 1) % 4);
	}

	public static cellDirection turnLeft(cellDirection dir)
	{
		return (cellDirection)(((int)dir + 3) % 4);
	}
}
