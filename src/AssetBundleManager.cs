using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pending load of one asset out of a bundle; done once the bundle has been downloaded.
/// </summary>
public abstract class AssetBundleLoadOperation
{
	/// <summary>
	/// Returns true while the operation still needs ticks. The manager drops it from
	/// m_InProgressOperations as soon as it returns false.
	/// </summary>
	public abstract bool Update();

	public abstract bool IsDone();
}

public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
	protected string m_AssetBundleName;
	protected string m_AssetName;
	protected Type m_Type;
	protected UnityEngine.Object m_Asset;
	protected bool m_Done;

	public AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
	{
		m_AssetBundleName = bundleName;
		m_AssetName = assetName;
		m_Type = type;
	}

	public T GetAsset<T>() where T : UnityEngine.Object
	{
		return m_Asset as T;
	}

	public override bool Update()
	{
		if (m_Done)
			return false;

		string error;
		AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out error);
		// A null bundle with a null error means the download is still running, so the operation
		// waits for a later tick.
		if (bundle != null)
		{
			m_Asset = bundle.LoadAsset(m_AssetName, m_Type);
			m_Done = true;
		}
		else if (error != null)
		{
			Debug.LogError(error);
			m_Done = true;
		}
		return !m_Done;
	}

	public override bool IsDone()
	{
		// Ticks the operation itself, so polling IsDone works even after the manager has dropped
		// it.
		Update();
		return m_Done;
	}
}

public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
	protected string m_AssetBundleName;
	protected string m_LevelName;
	protected bool m_IsAdditive;
	protected AsyncOperation m_Request;
	protected bool m_Failed;

	public AssetBundleLoadLevelOperation(string bundleName, string levelName, bool isAdditive)
	{
		m_AssetBundleName = bundleName;
		m_LevelName = levelName;
		m_IsAdditive = isAdditive;
	}

	public override bool Update()
	{
		// After the scene request is issued, the AsyncOperation carries on alone and no further
		// ticks are needed.
		if (m_Request != null || m_Failed)
			return false;

		string error;
		AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out error);
		if (bundle != null)
		{
			m_Request = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_LevelName,
				m_IsAdditive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
		}
		else if (error != null)
		{
			Debug.LogError(error);
			m_Failed = true;
		}
		return m_Request == null && !m_Failed;
	}

	public override bool IsDone()
	{
		Update();
		// A failed load also reports done. Callers cannot tell failure from success by this alone.
		return m_Failed || (m_Request != null && m_Request.isDone);
	}
}

/// <summary>
/// Downloads asset bundles from BaseDownloadingURL (once; later runs take them from the cache),
/// keeps the loaded ones, and loads assets and levels out of them.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	public static string BaseDownloadingURL = string.Empty;
	public static string[] Variants = new string[0];
	public static bool WaitDownloadConfirm = false;

	public static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
	public static List<string> m_NonCached = new List<string>();

	static Dictionary<string, AssetBundle> m_LoadedAssetBundles = new Dictionary<string, AssetBundle>();
	static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
	static AssetBundleManifest m_AssetBundleManifest = null;
	static string m_ManifestBundleName = null;
	static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
	static AssetBundleManager instance = null;

	public static bool IsDownLoadComplete()
	{
		return m_DownloadingWWWs.Count == 0;
	}

	public static bool IsManifestLoaded()
	{
		return m_AssetBundleManifest != null;
	}

	public static AssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
	{
		// A recorded download error wins over any loaded entry under the same name.
		if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
			return null;

		AssetBundle bundle = null;
		m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
		return bundle;
	}

	/// <summary>
	/// Starts the download of a bundle and of the bundles it depends on unless loaded or on their
	/// way. A bundle that is not in the cache yet is counted in m_NonCached until its download ends.
	/// </summary>
	public static void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest)
	{
		// Creating the GameObject runs Awake, which sets instance. DontDestroyOnLoad keeps the
		// downloads running through a Single scene load.
		if (instance == null)
		{
			GameObject go = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
			DontDestroyOnLoad(go);
		}

		// Bundles already loaded or on their way are skipped. This also ends recursion on a
		// dependency cycle.
		if (m_LoadedAssetBundles.ContainsKey(assetBundleName) || m_DownloadingWWWs.ContainsKey(assetBundleName))
			return;

		// Clears an earlier failure, so calling this again retries the download.
		m_DownloadingErrors.Remove(assetBundleName);

		string url = BaseDownloadingURL + assetBundleName;
		WWW download;
		if (isLoadingAssetBundleManifest)
		{
			m_ManifestBundleName = assetBundleName;
			download = new WWW(url);
		}
		else
		{
			Hash128 hash = m_AssetBundleManifest != null ? m_AssetBundleManifest.GetAssetBundleHash(assetBundleName) : new Hash128();
			if (!Caching.IsVersionCached(url, hash))
				m_NonCached.Add(assetBundleName);
			download = WWW.LoadFromCacheOrDownload(url, hash);
		}
		// The entry must be added before the dependencies are walked, so a dependency pointing
		// back here returns at the check above.
		m_DownloadingWWWs.Add(assetBundleName, download);
		// Dependencies are only known once the manifest is loaded. Bundles requested before that
		// get no dependencies.
		if (!isLoadingAssetBundleManifest && m_AssetBundleManifest != null)
		{
			foreach (string dependency in m_AssetBundleManifest.GetAllDependencies(assetBundleName))
				LoadAssetBundle(dependency, false);
		}
	}

	public static object Load(string assetBundleName, string assetName)
	{
		return Load(assetBundleName, assetName, typeof(UnityEngine.Object));
	}

	public static object Load(string assetBundleName, string assetName, Type type)
	{
		string error;
		AssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
		if (bundle == null)
		{
			Debug.LogError("AssetBundle not loaded : " + assetBundleName + (error != null ? " " + error : string.Empty));
			return null;
		}
		return bundle.LoadAsset(assetName, type);
	}

	public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
	{
		LoadAssetBundle(assetBundleName, false);
		AssetBundleLoadAssetOperation operation = new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
		m_InProgressOperations.Add(operation);
		return operation;
	}

	public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
	{
		LoadAssetBundle(assetBundleName, false);
		AssetBundleLoadOperation operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
		m_InProgressOperations.Add(operation);
		return operation;
	}

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// Finished keys are collected and removed after the loop, because a Dictionary cannot
		// change while it is being enumerated.
		List<string> finished = new List<string>();
		foreach (KeyValuePair<string, WWW> pair in m_DownloadingWWWs)
		{
			WWW download = pair.Value;
			if (!download.isDone)
				continue;

			if (!string.IsNullOrEmpty(download.error))
			{
				m_DownloadingErrors[pair.Key] = string.Format("Failed downloading bundle {0} from {1}: {2}", pair.Key, download.url, download.error);
			}
			else if (download.assetBundle == null)
			{
				m_DownloadingErrors[pair.Key] = string.Format("{0} is not a valid asset bundle.", pair.Key);
			}
			else
			{
				m_LoadedAssetBundles[pair.Key] = download.assetBundle;
				// The manifest becomes available only when the bundle named in the manifest
				// request finishes.
				if (pair.Key == m_ManifestBundleName)
					m_AssetBundleManifest = download.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
			}
			finished.Add(pair.Key);
		}

		foreach (string key in finished)
		{
			m_DownloadingWWWs[key].Dispose();
			m_DownloadingWWWs.Remove(key);
			// Failed downloads also leave m_NonCached, so the count covers only downloads still
			// running.
			m_NonCached.Remove(key);
		}

		// The index advances only when the operation is kept, so RemoveAt does not skip the next
		// entry.
		for (int i = 0; i < m_InProgressOperations.Count;)
		{
			if (!m_InProgressOperations[i].Update())
				m_InProgressOperations.RemoveAt(i);
			else
				i++;
		}
	}
}
