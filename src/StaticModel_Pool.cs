using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed pool of instances of one prefab. fetch hands out a free one, made active; release
/// takes it back, made inactive.
/// </summary>
public class StaticModel_Pool
{
	private List<StaticModel_PoolItem> _items = new List<StaticModel_PoolItem>();

	public List<StaticModel_PoolItem> items
	{
		get
		{
			return _items;
		}
	}

	public int itemsMax
	{
		get
		{
			return _items.Count;
		}
	}

	public int itemsUsed
	{
		get
		{
			int used = 0;
			foreach (StaticModel_PoolItem item in _items)
			{
				if (item.inUse)
				{
					used++;
				}
			}
			return used;
		}
	}

	public int itemsFree
	{
		get
		{
			return itemsMax - itemsUsed;
		}
	}

	/// <summary>
	/// Makes count inactive instances of the prefab.
	/// </summary>
	public void initialise(int count, GameObject prefab)
	{
		for (int i = 0; i < count; i++)
		{
			StaticModel_PoolItem item = new StaticModel_PoolItem();
			item.prefabInstance = (GameObject)Object.Instantiate(prefab);
			item.prefabInstance.SetActiveRecursively(false);
			item.inUse = false;
			_items.Add(item);
		}
	}

	/// <summary>
	/// A free item, now active and in use, or null when all are in use.
	/// </summary>
	public StaticModel_PoolItem fetch()
	{
		foreach (StaticModel_PoolItem item in _items)
		{
			if (!item.inUse)
			{
				item.inUse = true;
				item.prefabInstance.SetActiveRecursively(true);
				return item;
			}
		}
		return null;
	}

	public void release(StaticModel_PoolItem item)
	{
		item.inUse = false;
		item.prefabInstance.SetActiveRecursively(false);
	}
}
