using System.Collections;
using UnityEngine;

/// <summary>
/// Points the asset bundle manager at the CDN the server named and loads the bundle manifest.
/// </summary>
public class BaseLoader : MonoBehaviour
{
	public const string PlatformName = "Android";

	public static BaseLoader Instance;

	void Awake()
	{
		Instance = this;
	}

	public IEnumerator Initialize()
	{
		AssetBundleManager.BaseDownloadingURL = Galrolio.Authentication.CDN + "/" + PlatformName + "/";
		AssetBundleManager.LoadAssetBundle(PlatformName, true);
		yield break;
	}
}
