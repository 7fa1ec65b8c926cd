/*
 * Test harness for StaticModel_Pool: Start initialises a pool with 10 and the prefab, and OnGUI
 * shows its max, used and free counts with buttons to fetch and release items.
 */
using UnityEngine;

public class Test_Pool : MonoBehaviour 
{
    public GameObject prefab;

    private StaticModel_Pool _pool;

	// Use this for initialization
	void Start () 
    {
        _pool = new StaticModel_Pool();
        _pool.initialise(10, prefab);
	}
	
    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 400, 20), "MAX:" + _pool.itemsMax);
        GUI.Label(new Rect(10, 30, 400, 20), "USE:" + _pool.itemsUsed);
        GUI.Label(new Rect(10, 50, 400, 20), "FRE:" + _pool.itemsFree);

        if (GUI.Button(new Rect(10,100,100,20),"GET"))
        {
            // The fetched item is cast to StaticModel_PoolItem; a null result is skipped,
            // otherwise its instance is placed at a random point within ±5 on X and Z at height 0.
            StaticModel_PoolItem item = (StaticModel_PoolItem)_pool.fetch();
            if (item != null)
            {
                item.prefabInstance.transform.position =
                    new Vector3(Random.Range(-5.0f, 5.0f), 0f, Random.Range(-5.0f, 5.0f));
                    
            }
        }

        if (GUI.Button(new Rect(10, 130, 100, 20), "REL"))
        {
            // Releases the first in-use item found and stops, so each REL press frees at most one.
            foreach(StaticModel_PoolItem item in _pool.items)
            {
                if (item.inUse)
                {
                    _pool.release(item);
                    break;
                }
            }
        }

    }


}
