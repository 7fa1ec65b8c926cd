using UnityEngine;

/// <summary>
/// One pooled instance and whether it is handed out.
/// </summary>
public class StaticModel_PoolItem
{
	public GameObject prefabInstance;
	public bool inUse;
}
