/*
 * Keeps a SpawnPool of ship prefabs that survives scene loads and is reached through the static
 * Instance set in Awake. Prepare loads each MastConfig prefab from the ship bundle and registers
 * it with ten preloaded copies. Alloc spawns an instance by prefab name, and Dealloc despawns it
 * back under this object. Awake must run before Prepare, Add, Alloc or Dealloc, because they all
 * use the pool it creates.
 */
using PathologicalGames;
using UnityEngine;

public  class ShipObjectPool : MonoBehaviour
{
#region member
    public static ShipObjectPool Instance;
    private PathologicalGames.SpawnPool _pool;
    #endregion
    void Awake()
    {
        ShipObjectPool.Instance = this;
        GameObject.DontDestroyOnLoad(this);
        this._pool = PoolManager.Pools.Create("ShipObjectPool", base.gameObject);
    }
    public void Prepare()
    {
        foreach (Metadata.MastConfig tbl in TableDataManager.GetMetadatas<Metadata.MastConfig>())
        {
            GameObject prefab = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", tbl.Prefab) as GameObject;
            this.Add(prefab, 10, true);
        }
    }

    void Start()
    {

    }
    public void Add(GameObject fxPrefab, int containerSize, bool isDuplicated = true)
    {
        if (fxPrefab == null || containerSize == 0)
            return;
        // Prefab pools are keyed by prefab name, so a different prefab with the same name counts
        // as already registered.
        if (this._pool.prefabs.ContainsKey(fxPrefab.name))
        {
            if (isDuplicated == false)
                return;
            PrefabPool prefabPool = this._pool.GetPrefabPool(fxPrefab);
            if (prefabPool == null)
                return;
            // For an existing pool, adds containerSize copies by spawning each new instance and
            // despawning it at once, parking it under this object for later reuse.
            for (int i = 0; i < containerSize; ++i)
            {
                Transform trans = prefabPool.SpawnNew();
                _pool.Despawn(trans, this.gameObject.transform);
            }
        }
        else
        {
            PrefabPool prefabPool = new PrefabPool(fxPrefab.transform);
            prefabPool.preloadAmount = containerSize;
            prefabPool.cullDespawned = false;
            prefabPool.cullAbove = 10;
            prefabPool.cullDelay = 1;
            prefabPool.limitInstances = false;

            // Skips registration when the same prefab Transform already has a pool, even though
            // its name was not found.
            if (this._pool.GetPrefabPool(prefabPool.prefab) != null)
                return;

            this._pool.CreatePrefabPool(prefabPool);
        }
    }
    public Transform Alloc(GameObject prefab)
    {
        if (prefab == null)
            return null;
        return Alloc(prefab.name);
    }
    public Transform Alloc(string name)
    {
        // An unknown name returns null instead of spawning anything.
        if (this._pool.prefabs.ContainsKey(name) == false)
            return null;
        Transform trans = _pool.Spawn(name);
        return trans;
    }
    public void Dealloc(GameObject Instance, float delayTime = 0)
    {
        if (Instance == null)
            return;
        _pool.Despawn(Instance.transform, delayTime, this.gameObject.transform);
    }
}
