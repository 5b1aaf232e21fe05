/*
 * Keeps one persistent spawn pool named CharacterPool. Add registers a prefab or, if its name is
 * already registered, adds despawned instances to it. Alloc(string) spawns a registered prefab by
 * name, while Alloc(GameObject) makes a fresh Instantiate copy outside the pool and Dealloc only
 * deactivates the object.
 */
using UnityEngine;

using PathologicalGames;

public class CharacterPool : MonoBehaviour
{
	public static CharacterPool Instance;
	
	SpawnPool _pool;
	
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(this);
		
		// Add and Alloc(string) read _pool, so Awake must run before either is called.
		_pool = PoolManager.Pools.Create("CharacterPool", this.gameObject);
	}
	
	public void Prepare()
	{
		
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
		
		// Example: Add(p, 3) then Add(p, 2) first builds a prefab pool that preloads 3, then
		// spawns and despawns 2 more under this object; with isDuplicated false the second call
		// does nothing.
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
		
		var instance = Instantiate(prefab) as GameObject;
		
		return instance.transform;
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
		
		Instance.SetActive(false);
	}
}
