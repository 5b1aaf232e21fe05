/*
 * Loads assets from asset bundles into fields of game objects, using attributes on public fields
 * to say which bundle and asset each field takes. Load fills fields at once through a per-bundle,
 * per-asset cache. LoadAsync queues LoadOperation entries that Update polls each frame. When none
 * are left in m_InProgressOperations, the registered callbacks run. The static loadOperatations
 * map lets requests for the same asset share one request. CheckLoaded's (object, field) record,
 * shared by both paths, keeps any field from being requested twice. The component also owns a pool
 * of map-object gauges, created in Awake.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Spine;
using Spine.Unity;
using Client;
using PathologicalGames;
using Reflection = System.Reflection;
using JAPI = Client.Unity;

public class ResourceManagerNew : MonoBehaviour {
	/// <summary>
	/// Marker attribute. Nothing here reads it.
	/// </summary>
	public class AssetBundleLoader : Attribute {
		public AssetBundleLoader() {
		}
	}

	public enum ResourceSourceType {
		BundleNew,
	}

	public enum AssetBundleGroup {
		InGame,
	}

	/// <summary>
	/// Marks a field whose value is itself walked for asset fields: Load recurses into it when
	/// recur is set, and LoadAsync does so when lv is above 1. Only the attribute's presence is
	/// checked, so the constructor arguments have no effect.
	/// </summary>
	public class LoadResource : Attribute {
		public LoadResource() {
		}

		public LoadResource(ResourceSourceType sourceType, string bundleName, string assetName, int lv, int maxLv = 99) {
		}
	}

	/// <summary>
	/// Like AssetBundle, but every field naming the same bundle and asset gets one shared Resource
	/// object, whose Bundle is filled when the single async load for that asset finishes.
	/// </summary>
	public class SharedAssetBundle : Attribute {
		public string bundleName { get; set; }
		public string assetName { get; set; }
		public bool fromField { get; set; }
		public int lv { get; set; }

		public SharedAssetBundle(Type type, string bundleName = "", string assetName = "", bool fromField = false, int lv = 1) {
			this.bundleName = bundleName;
			this.assetName = assetName;
			this.fromField = fromField;
			this.lv = lv;
			Type = type;
		}

		/// <summary>
		/// Static cache keyed first by bundle name and then by resolved asset name, so Resource
		/// objects are shared across all instances and persist for the process.
		/// </summary>
		static Dictionary<string, Dictionary<string, Resource>> resources = new Dictionary<string, Dictionary<string, Resource>>();

		/// <summary>
		/// With fromField unset, assetName is the asset name itself. Otherwise assetName names a
		/// public field on card, and that field's string value is returned. A non-string field logs
		/// an error and yields an empty name.
		/// </summary>
		public string GetAssetName(object card) {
			if (!fromField) {
				return assetName;
			} else {
				Reflection.FieldInfo fieldInfo = card.GetType().GetField(assetName);
				if (fieldInfo.FieldType != typeof(string)) {
					Util.Debug.LogError("AssetBundle FromFiled is not string : " + card.GetType() + " " + assetName);
					return string.Empty;
				}

				return fieldInfo.GetValue(card) as string;
			}
		}

		public Type Type { get; set; }

		/// <summary>
		/// Creates the bundle's inner map and the Resource on first request, so later calls with
		/// the same bundle and resolved name return the same instance.
		/// </summary>
		public Resource GetResource(object obj) {
			Dictionary<string, Resource> list = null;
			if (!resources.TryGetValue(bundleName, out list)) {
				list = new Dictionary<string, Resource>();
				resources.Add(bundleName, list);
			}
			Resource res;
			var assetName = GetAssetName(obj);
			if (!list.TryGetValue(assetName, out res)) {
				res = new Resource();
				list.Add(assetName, res);
			}
			return res;
		}

		public class Resource {
			public UnityEngine.Object Bundle;
			public Resource() {
			}

			/// <summary>
			/// Returns null until the async load has stored Bundle, or when the asset is not a T.
			/// </summary>
			public T GetAsset<T>() where T : UnityEngine.Object {
				return Bundle as T;
			}
		}

	}

	public class AssetBundle : Attribute {
		public string bundleName { get; set; }
		public string assetName { get; set; }
		public bool fromField { get; set; }
		public int lv { get; set; }

		public AssetBundle(string bundleName = "", string assetName = "", bool fromField = false, int lv = 1) {
			this.bundleName = bundleName;
			this.assetName = assetName;
			this.fromField = fromField;
			this.lv = lv;
		}

		/// <summary>
		/// Forwards only the first three values, so lv falls back to 1.
		/// </summary>
		public AssetBundle(string bundleName, string assetName, bool fromField, AssetBundleGroup group) : this(bundleName, assetName, fromField) {
		}

		public string GetAssetName(object card) {
			if (!fromField) {
				return assetName;
			} else {
				Reflection.FieldInfo fieldInfo = card.GetType().GetField(assetName);
				if (fieldInfo.FieldType != typeof(string)) {
					Util.Debug.LogError("AssetBundle FromFiled is not string : " + card.GetType() + " " + assetName);
					return string.Empty;
				}

				return fieldInfo.GetValue(card) as string;
			}
		}

		/// <summary>
		/// LoadAsync skips the field when this level is above the lv it was called with; for
		/// example, lv 2 with a call at lv 1 is skipped.
		/// </summary>
		public int GetLevel() {
			return lv;
		}
	}

	public class LoadOperation {
		public AssetBundleLoadAssetOperation operation;
		public object obj;
		public Reflection.FieldInfo field;

		public string path;

		public LoadOperation() {
		}


		/// <summary>
		/// Returns false while the load is pending, which keeps the entry queued. Once done, it
		/// writes the asset into field on obj through reflection and returns true so Update drops
		/// it.
		/// </summary>
		public virtual bool Update() {
			if (!operation.IsDone())
				return false;

			var go = operation.GetAsset<UnityEngine.Object>() as object;
			
			field.SetValue(obj, go);
            return true;
		}
	}
	
	public class LoadOperationSet : LoadOperation {
		public List<KeyValuePair<object, Reflection.FieldInfo>> resources;

		public LoadOperationSet() {
		}


		/// <summary>
		/// With no resources list this finishes at once; otherwise the same asset is written to
		/// every (object, field) pair once the load completes.
		/// </summary>
		public override bool Update() {
			if (resources == null)
				return true;
			
			if (!operation.IsDone())
				return false;

			var go = operation.GetAsset<UnityEngine.Object>() as object;

			foreach (var r in resources) {
				r.Value.SetValue(r.Key, go);
			}
            return true;
		}
	}

	/// <summary>
	/// Holds only the operations that started a new asset request. Update polls it alongside the
	/// other list.
	/// </summary>
	public List<LoadOperation> m_InProgressUniqueOperations = new List<LoadOperation>();
	/// <summary>
	/// Holds every queued field assignment, including those reusing another field's request. IsDone
	/// and the callback release depend on this list alone.
	/// </summary>
	public List<LoadOperation> m_InProgressOperations = new List<LoadOperation>();
	/// <summary>
	/// Static map from bundle name to asset name to request. A second field asking for the same
	/// asset reuses the stored request instead of starting another.
	/// </summary>
	private static Dictionary<string, Dictionary<string, AssetBundleLoadAssetOperation>> loadOperatations = new Dictionary<string, Dictionary<string, AssetBundleLoadAssetOperation>>();

	public delegate void CallBack();

	public interface Managed {
		bool Bind { get; set; }
	}

	#region static Method
	/// <summary>
	/// Fetches a TextAsset through the cached Load and binary-deserializes its bytes into T, so
	/// Instance must already be set by Awake.
	/// </summary>
	internal T Deserailize<T>(string bundle, string asset) {
		BinaryFormatter bf = new BinaryFormatter();
		var reqInfo = Instance.Load(bundle, asset) as TextAsset;
		var data = new MemoryStream(reqInfo.bytes);

		var retVal = (T)bf.Deserialize(data);

		data.Close();

		return retVal;
	}
	
	public static ResourceManagerNew Instance = null;

	/// <summary>
	/// Sets the static Instance and creates the pool that the gauge methods use, so those methods
	/// need Awake to have run.
	/// </summary>
	public void Awake() {
		Instance = this;
		_pool = PoolManager.Pools.Create("GlobalGuagePool",gameObject);

	}

	#endregion

	private SpawnPool _pool;

	#region MapObjectGauge

	/// <summary>
	/// Preloads 50 gauge instances the first time it is called. When a prefab pool for
	/// GlobalMapObjGuage already exists, the newly configured pool is dropped.
	/// </summary>
	public void PrepareMapObjectGauge()
	{

		PrefabPool pool = new PrefabPool(GlobalMapObjGuage.transform);
		pool.preloadAmount = 50;
		pool.cullDespawned = false;
		pool.cullAbove = 10;
		pool.cullDelay = 1;
		pool.limitInstances = false;
		
		if (_pool.GetPrefabPool(pool.prefab) != null)
		{
			return;
		}
		_pool.CreatePrefabPool(pool);
	}
	
	public GameObject AllocMapObjectGauge()
	{
		Transform go = _pool.Spawn(GlobalMapObjGuage);
		return  go.gameObject;
	}

	/// <summary>
	/// Returns the gauge to the pool after delayTime seconds, passing this component's transform as
	/// the parent.
	/// </summary>
	public void DeallocMapObjectGauge(GameObject Instance, float delayTime = 0f)
	{
		_pool.Despawn(Instance.transform, delayTime,gameObject.transform);
		
	}

	#endregion
	
	#region global

	[SerializeField]
	private Transform resourcePrefaps;

    public UnityEngine.UI.Image GlobalImage;
    
    public GameObject GlobalCharacter;

	public GameObject GlobalCharacter_Fly;

	public GameObject GlobalMapObjGuage;

	public Sprite UnvisibleEmptyImage;
    
    [SerializeField]
    public Texture GradationGreen;

    [SerializeField]
    public Texture GradationRed;

    private string error;
	#endregion

    /// <summary>
    /// True when no field assignment is waiting, whether or not unique requests remain in the other
    /// list.
    /// </summary>
    public bool IsDone() {
		return m_InProgressOperations.Count == 0;
	}

	/// <summary>
	/// The index only advances when an entry stays, because RemoveAt shifts the next entry into
	/// slot i.
	/// </summary>
	private void Update() {
		for (int i = 0; i < m_InProgressUniqueOperations.Count;) {
			if (m_InProgressUniqueOperations[i].Update()) {
				m_InProgressUniqueOperations.RemoveAt(i);
			} else {
				++i;
			}
		}
		for (int i = 0; i < m_InProgressOperations.Count;) {
			if (m_InProgressOperations[i].Update()) {
				m_InProgressOperations.RemoveAt(i);
			} else {
				++i;
			}
		}

		// Callbacks are held back until every queued assignment has finished.
		if (m_InProgressOperations.Count > 0)
			return;
		
		// Callbacks that load more while they run are called on a later update.
		var called = callbacks;
		callbacks = new Dictionary<object, CallBack>();
		foreach(var cb in called) {
			cb.Value();
		}
	}

	public void UnloadAllAssetBundle() {

	}

	/// <summary>
	/// Cache shared by the three Load overloads, keyed by bundle and then asset name. The first
	/// result for a pair is stored, whatever it is, and returned from then on without calling
	/// AssetBundleManager again.
	/// </summary>
	private Dictionary<string, Dictionary<string, object>> loadedAssetBundle = new Dictionary<string, Dictionary<string, object>>();

	/// <summary>
	///  예전 버전 AssetBundle로드 사용법.
	/// </summary>
	public T Load<T>(string bundleName, string assetName) where T : class {
		Dictionary<string, object> assetDictionary = null;
		if (!loadedAssetBundle.TryGetValue(bundleName, out assetDictionary)) {
			assetDictionary = new Dictionary<string, object>();
			loadedAssetBundle.Add(bundleName, assetDictionary);
		}

		object asset = null;
		if (assetDictionary.TryGetValue(assetName, out asset)) {
			return asset as T;
		}

		asset = AssetBundleManager.Load(bundleName, assetName, typeof(T));
		assetDictionary.Add(assetName, asset);
		return asset as T;
	}

	/// <summary>
	///  AssetBundle로드 사용법
	/// </summary>
	public object Load(string bundleName, string assetName, Type type) {
		Dictionary<string, object> assetDictionary = null;
		if (!loadedAssetBundle.TryGetValue(bundleName, out assetDictionary)) {
			assetDictionary = new Dictionary<string, object>();
			loadedAssetBundle.Add(bundleName, assetDictionary);
		}

		object asset = null;
		if (assetDictionary.TryGetValue(assetName, out asset)) {
			return asset;
		}

		asset = AssetBundleManager.Load(bundleName, assetName, type);
		assetDictionary.Add(assetName, asset);
		return asset;
	}

	public object Load(string bundleName, string assetName) {
		Dictionary<string, object> assetDictionary = null;
		if (!loadedAssetBundle.TryGetValue(bundleName, out assetDictionary)) {
			assetDictionary = new Dictionary<string, object>();
			loadedAssetBundle.Add(bundleName, assetDictionary);
		}

		object asset = null;
		if (assetDictionary.TryGetValue(assetName, out asset)) {
			return asset;
		}

		asset = AssetBundleManager.Load(bundleName, assetName);
		assetDictionary.Add(assetName, asset);
		return asset;
	}

	/// <summary>
	/// Per-object record of fields already handled, filled by CheckLoaded for both the sync and
	/// async paths.
	/// </summary>
	private Dictionary<object, HashSet<Reflection.FieldInfo>> loadedBundle = new Dictionary<object, HashSet<Reflection.FieldInfo>>();

	
	private Dictionary<object, HashSet<Reflection.MethodInfo>> calledMethod = new Dictionary<object, HashSet<Reflection.MethodInfo>>();

	private Dictionary<object, CallBack> callbacks = new Dictionary<object, CallBack>();

	/// <summary>
	/// Runs CallResourceLoader before the list check, so a list itself is passed to it. Each
	/// element is then loaded with recur left at true.
	/// </summary>
	public void Load(object obj, bool recur = true) {
		if (obj == null)
			return;
		
		CallResourceLoader(obj);
		
		if (obj is IList) {
			var objs = obj as IList;
			foreach (var o in objs) {
				Load(o);
			}
			return;
		}

		foreach (var f in obj.GetType().GetFields()) {
			if (f == null)
				continue;
			var attributes = f.GetCustomAttributes(false);

			if (attributes != null && attributes.Length > 0) {
				for (int i = 0; i < attributes.Length; i++) {
					var attribute = attributes[i];
					if (attribute == null) {
						continue;
					}
					if (attribute is AssetBundle) {
						// Only empty fields are filled. The asset is assigned only when it is
						// non-null and its runtime type fits the field type.
						if (f.GetValue(obj) == null) {
							var bundle = attribute as AssetBundle;

							/// 로드하려는 필드가 이미 로드된 필드일 때
							var assetName = bundle.GetAssetName(obj);
							if (CheckLoaded(obj, f))
								continue;

							var asset = this.Load(bundle.bundleName, assetName, f.FieldType);
							if (asset == null) {
								continue;
							}
							if (!f.FieldType.IsAssignableFrom(asset.GetType())) {
								continue;
							}

							f.SetValue(obj, asset);
						}
					} else if (attribute is LoadResource && recur) {
						var bundle = attribute as LoadResource;
						// The nested call uses the default recur of true, so recursion continues
						// below this level.
						this.Load(f.GetValue(obj));
					}
				}
			}
		}
	}


	
	/// <summary>
	/// Only the top-level obj gets the callback, and a second callback for the same object is
	/// ignored. List elements are loaded with no callback and the same lv.
	/// </summary>
	public void LoadAsync(object obj, CallBack callback = null, int lv = 99) {
		if (obj == null)
			return;
		if (callback != null && !callbacks.ContainsKey(obj))
			callbacks.Add(obj, callback);

		if (obj is IList) {
			var objs = obj as IList;
			foreach (var o in objs) {
				LoadAsync(o, null, lv);
			}
			return;
		}

		CallResourceLoader(obj);

		foreach (var f in obj.GetType().GetFields()) {
			if (f == null)
				continue;
			var attributes = f.GetCustomAttributes(false);

			if (attributes != null && attributes.Length > 0) {
				for (int i = 0; i < attributes.Length; i++) {
					var attribute = attributes[i];
					if (attribute == null) {
						continue;
					}
					//속성일 때
					if (attribute is AssetBundle) {
						var att = attribute as AssetBundle;
						//0 혹은 None일 때 건너뜀
						if (att.GetAssetName(obj) == "0")
							continue;
						if (att.GetAssetName(obj) == "None")
							continue;
						if (att.GetLevel() > lv)
							continue;

						/// 로드하려는 필드가 이미 로드된 필드일 때
						if (CheckLoaded(obj, f))
							continue;

						Dictionary<string, AssetBundleLoadAssetOperation> bundle = null;
						if(!loadOperatations.TryGetValue(att.bundleName,out bundle)) {
							bundle = new Dictionary<string, AssetBundleLoadAssetOperation>();
							loadOperatations.Add(att.bundleName,bundle);
						}

						AssetBundleLoadAssetOperation loadOperation = null;
						var operation = new LoadOperation();
						// Queued before the request is known, and obj and field are set just
						// after. Update runs only between frames, so it never sees the entry half
						// filled.
						m_InProgressOperations.Add(operation);

						if(bundle.TryGetValue(att.GetAssetName(obj), out loadOperation)) {
							operation.operation = loadOperation;
						} else {
							operation.operation = AssetBundleManager.LoadAssetAsync(att.bundleName, att.GetAssetName(obj), f.FieldType);
							bundle.Add(att.GetAssetName(obj), operation.operation);
							// A new request goes into both lists; a reused one goes only into
							// m_InProgressOperations, so its field is written when the shared
							// request finishes.
							m_InProgressUniqueOperations.Add(operation);
						}

						operation.obj = obj;
						operation.field = f;
					} else if (attribute is SharedAssetBundle) {
						var att = attribute as SharedAssetBundle;
						var res = att.GetResource(obj);

						// The field gets the shared Resource at once, before its asset is loaded.
						f.SetValue(obj , res);
						
						Dictionary<string, AssetBundleLoadAssetOperation> bundle = null;
						if(!loadOperatations.TryGetValue(att.bundleName,out bundle)) {
							bundle = new Dictionary<string, AssetBundleLoadAssetOperation>();
							loadOperatations.Add(att.bundleName, bundle);
						}
						AssetBundleLoadAssetOperation loadOperation = null;
						
						// When a request for this asset already exists, nothing is queued: the
						// same Resource object is already set to receive the asset.
						if(bundle.TryGetValue(att.GetAssetName(obj), out loadOperation))
							continue;

						var operation = new LoadOperation();
						m_InProgressOperations.Add(operation);

						operation.operation = AssetBundleManager.LoadAssetAsync(att.bundleName, att.GetAssetName(obj), att.Type);
						bundle.Add(att.GetAssetName(obj), operation.operation);
						m_InProgressUniqueOperations.Add(operation);

						operation.obj = res;
						operation.field = res.GetType().GetField("Bundle");

					} else if (lv > 1 && attribute is LoadResource) {
						var bundle = attribute as LoadResource;

						// The nested walk uses lv 99, so every level filter below this point
						// passes.
						LoadAsync(f.GetValue(obj), null , 99);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when this field of this object was seen before. Otherwise it records the pair
	/// and returns false, so the first caller proceeds and every later one skips, even if the first
	/// load gave nothing.
	/// </summary>
	private bool CheckLoaded(object obj, Reflection.FieldInfo e) {
		HashSet<Reflection.FieldInfo> list = null;

		if (loadedBundle.TryGetValue(obj, out list)) {
			if (list.Contains(e))
				return true;
		} else {
			list = new HashSet<Reflection.FieldInfo>();
			loadedBundle.Add(obj, list);
		}
		list.Add(e);

		return false;
	}


	#region Methed Cache

	

	private void CallResourceLoader(object obj) {
	}

	#endregion
	#region 안드로이드 전용 로더

	internal void Link() {
	}

	#endregion
}
