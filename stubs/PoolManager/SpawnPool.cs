// Stands in for the part of PoolManager (PathologicalGames) that src/PathologicalGames lacks: the named pools, their spawn pools and prefab pools.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        /// <summary>Adds a SpawnPool of that name to the owner object and registers it.</summary>
        public SpawnPool Create(string poolName, GameObject owner)
        {
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            this[poolName] = pool;
            return pool;
        }
    }

    /// <summary>Instances of one prefab: those handed out and those despawned, kept inactive under
    /// the pool for reuse.</summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        /// <summary>Instantiates a new instance, counted as spawned, under the pool's object.</summary>
        public Transform SpawnNew()
        {
            GameObject go = InstanceHandler.InstantiatePrefab(prefab.gameObject, prefab.position, prefab.rotation);
            Transform instance = go.transform;
            instance.SetParent(spawnPool.transform, false);
            spawned.Add(instance);
            return instance;
        }

        internal Transform Spawn()
        {
            if (despawned.Count == 0)
                return SpawnNew();
            Transform instance = despawned[0];
            despawned.RemoveAt(0);
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        internal void Despawn(Transform instance, Transform parent)
        {
            spawned.Remove(instance);
            despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent, false);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        /// <summary>Adds a prefab pool and preloads its instances, despawned.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
                prefabPool.Despawn(prefabPool.SpawnNew(), transform);
        }

        public PrefabPool GetPrefabPool(GameObject prefab)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.prefab.gameObject == prefab)
                    return prefabPool;
            }
            return null;
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            return GetPrefabPool(prefab.gameObject);
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabs[prefabName]);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform);
        }

        /// <summary>Hands out a despawned instance of the prefab, or a new one, active under the
        /// pool's object; a prefab without a pool gets one.</summary>
        public Transform Spawn(Transform prefab)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                prefabPool.preloadAmount = 0;
                CreatePrefabPool(prefabPool);
            }
            Transform instance = prefabPool.Spawn();
            instance.SetParent(transform, false);
            return instance;
        }

        /// <summary>Deactivates the instance and keeps it under parent for reuse.</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.spawned.Contains(instance))
                {
                    prefabPool.Despawn(instance, parent);
                    return;
                }
            }
            Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
        }

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            if (seconds <= 0)
                Despawn(instance, parent);
            else
                StartCoroutine(DespawnAfter(instance, seconds, parent));
        }

        private IEnumerator DespawnAfter(Transform instance, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance, parent);
        }
    }
}
