/*
 * Builds ship decoration and map objects at runtime instead of pooling them, using the static
 * Instance set in Awake, which also survives scene loads. Each Alloc creates an empty GameObject
 * under this object and names it from the metadata Id. It writes that name back into the metadata
 * and attaches a sphere collider, centred half a unit up with radius 0.8, which the added
 * component keeps a reference to. Dealloc hides the object and then destroys it.
 */
using PathologicalGames;
using System;
using UnityEngine;

public  class ShipPool : MonoBehaviour
{
    public static ShipPool Instance;
    private PathologicalGames.SpawnPool _pool;
    void Awake()
    {
        ShipPool.Instance = this;
        GameObject.DontDestroyOnLoad(this);
        this._pool = PoolManager.Pools.Create("ShipPool", base.gameObject);
    }
    public void Prepare()
    {
    }

    void Start()
    {

    }
    public void Add(GameObject fxPrefab, int containerSize, bool isDuplicated = true)
    {
    }
    /// <summary>
    /// Deactivates the object and destroys it after delayTime; it is not reused.
    /// </summary>
    public void Dealloc(GameObject Instance, float delayTime = 0)
    {
        Instance.SetActive(false);
        UnityEngine.Object.Destroy(Instance, delayTime);
    }
    internal Transform Alloc(Metadata.ShipDeco metadata)
    {
        GameObject go = new GameObject();
        go.name = "Deco_" + metadata.Id;
        go.transform.parent = this.gameObject.transform;
        // The metadata now records the name of the object built for it, for example "Deco_7" for
        // Id 7.
        metadata.Name = go.name;
        DecoObject decoObject = go.AddComponent<DecoObject>();
        SphereCollider sphereCollider = go.AddComponent<SphereCollider>();
        UnityEngine.Vector3 vec3= new UnityEngine.Vector3(0, 0.5f, 0);
        sphereCollider.center = vec3;
        sphereCollider.radius = 0.8f;
        decoObject.AddedCollider = sphereCollider;
        return go.transform;
    }

    /// <summary>
    /// Unlike the ShipDeco overload, this adds a component of the runtime type given by
    /// metadata.Type and links it back to the metadata.
    /// </summary>
    internal Transform Alloc(Metadata.MapObject metadata)
    {
        GameObject go = new GameObject();
        go.name = "MapObject_" + metadata.Id;
        go.transform.parent = this.gameObject.transform;
        metadata.TypeName = go.name;
        // The cast yields null when metadata.Type is not a MapObject, so setting
        // Metadata would then throw.
        MapObject obj = go.AddComponent(metadata.Type) as MapObject;
        obj.Metadata = metadata;
        SphereCollider sphereCollider = go.AddComponent<SphereCollider>();
        UnityEngine.Vector3 vec3= new UnityEngine.Vector3(0, 0.5f, 0);
        sphereCollider.center = vec3;
        sphereCollider.radius = 0.8f;
        obj.AddedCollider = sphereCollider;

        return go.transform;
    }
}
