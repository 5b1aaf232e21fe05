/*
 * Preloads ship mast, yard and flag-yard prefabs into a persistent spawn pool and hands out pooled
 * instances. Awake creates the pool. Prepare loads ten prefabs per MastTheme metadata row from the
 * ship prefab bundle, stores each one back on the row and registers it through Add. Alloc spawns
 * by prefab name, and Dealloc despawns back under this object, so instances cycle through the same
 * pool.
 */
using UnityEngine;
using PathologicalGames;

public class MastThemePool : MonoBehaviour
{
	public static MastThemePool Instance;
	
	SpawnPool _pool;
	
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(this);
		
		_pool = PathologicalGames.PoolManager.Pools.Create("MastThemePool", this.gameObject);
	}

	public void Prepare()
	{
		// Needs _pool from Awake and the MastTheme table already loaded. A prefab that fails to
		// load or is not a GameObject becomes null, stays null on the row and is skipped by Add.
		// If several rows name the same prefab, each later Add with containerSize 1 spawns and
		// despawns one extra instance, so a prefab shared by three themes ends up with three
		// instances made for it.
		foreach (Metadata.MastTheme meta in TableDataManager.GetMetadatas<Metadata.MastTheme>())
		{
			meta.Mast_ShortPrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Mast_Short) as GameObject;
			Add(meta.Mast_ShortPrefab, 1);
			
			meta.Mast_MiddlePrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Mast_Middle) as GameObject;
			Add(meta.Mast_MiddlePrefab, 1);
			
			meta.Mast_LargePrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Mast_Large) as GameObject;
			Add(meta.Mast_LargePrefab, 1);
			
			meta.Mast_WatchTowerPrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Mast_WatchTower) as GameObject;
			Add(meta.Mast_WatchTowerPrefab, 1);
			
			meta.Yard_ShortPrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Yard_Short) as GameObject;
			Add(meta.Yard_ShortPrefab, 1);
			
			meta.Yard_MiddlePrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Yard_Middle) as GameObject;
			Add(meta.Yard_MiddlePrefab, 1);
			
			meta.Yard_LargePrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.Yard_Large) as GameObject;
			Add(meta.Yard_LargePrefab, 1);
			
			meta.FlagYard_ShortPrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.FlagYard_Short) as GameObject;
			Add(meta.FlagYard_ShortPrefab, 1);
			
			meta.FlagYard_MiddlePrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.FlagYard_Middle) as GameObject;
			Add(meta.FlagYard_MiddlePrefab, 1);
			
			meta.FlagYard_LargePrefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", meta.FlagYard_Large) as GameObject;
			Add(meta.FlagYard_LargePrefab, 1);
		}
	}

	void Start ()
	{
	
	}
	
	public void Add(GameObject fxPrefab, int containerSize, bool isDuplicated = true)
	{
		if(fxPrefab == null || containerSize == 0)
		{
			return ;
		}
		
		if(_pool.prefabs.ContainsKey(fxPrefab.name))
		{
			if(!isDuplicated)
			{
				return ;
			}
			
			PrefabPool prefabPool = _pool.GetPrefabPool(fxPrefab);
			
			if(prefabPool == null)
			{
				return ;
			}
			
			for(int i = 0; i < containerSize; i++)
			{
				var Instance = prefabPool.SpawnNew();
				_pool.Despawn(Instance, this.gameObject.transform);
			}
			
			return ;
		}
		
		PrefabPool _prefabPool =  new PrefabPool(fxPrefab.transform);
		_prefabPool.preloadAmount = containerSize;
		_prefabPool.cullDespawned = false;
		_prefabPool.cullAbove = 10;
		_prefabPool.cullDelay = 1;
		_prefabPool.limitInstances = false;
		
		if(_pool.GetPrefabPool(_prefabPool.prefab) != null)
			return ;

		_pool.CreatePrefabPool(_prefabPool);
	}
	
	public Transform Alloc(GameObject prefab)
	{
		if(prefab == null)
		{
			return null;
		}

		// Lookup is by name only, so another prefab with the same name gets the registered one,
		// and an unregistered name yields null.
		return Alloc(prefab.name);
	}
	
	public Transform Alloc(string name)
	{
		if(!_pool.prefabs.ContainsKey(name))
		{
			return null;
		}
		
		var instance = _pool.Spawn(name);
		return instance;
	}
	
	public void Dealloc(GameObject Instance, float delayTime = 0.0f)
	{
		if(Instance == null)
		{
			return ;
		}
		
		// Hands delayTime and this object's transform to the pool's Despawn, so the instance
		// returns under this object rather than being destroyed.
		_pool.Despawn(Instance.transform, delayTime, this.gameObject.transform);
	}
}
