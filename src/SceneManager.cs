/*
 * Drives each scene change as one coroutine. It fades the screen out, clears the UI and runs the
 * target scene's bundle loaders. It then destroys the old scene and waits for downloads and
 * resource loads while showing progress. Finally it loads the level from the "scene.unity3d"
 * bundle and fades back in. SceneState records the current phase, and each public load method
 * returns early unless it is Normal, so a request made mid-transition is logged and dropped. A
 * stack of scene types backs LoadBackScene: LoadScene pushes onto it, LoadSceneAdditive does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using System.Reflection;

public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// The coroutine passes through these in the order FadeOut, DestroyLevel, ResorceLoading,
	/// SceneLoading, FadeIn and then Normal, which is not the declaration order.
	/// </summary>
	public enum SceneStateType
	{
		Normal,
		ResorceLoading,
		FadeOut,
		DestroyLevel,
		SceneLoading,
		FadeIn,
	}

	/// <summary>
	/// Assigned in Awake with no check, so if more than one SceneManager wakes, Instance refers to
	/// the last one.
	/// </summary>
	public static SceneManager Instance;

	public Scene.Base CurrentScene = null;
	/// <summary>
	/// Type of the first Scene.Base found by SetCurrentScene; it is written only while null, so
	/// later scene changes leave it unchanged.
	/// </summary>
	public System.Type StartedScene = null;

	public SceneStateType SceneState = SceneStateType.Normal;
	public float LoadingProgress = 0;
	/// <summary>
	/// True from the DestroyLevel phase until the fade-in finishes; Clear resets SceneState but not
	/// this flag.
	/// </summary>
	public bool IsLoading = false;

	public bool test = false;

	/// <summary>
	/// History for LoadBackScene with the most recently pushed type on top; a type appears at most
	/// once because LoadScene does not push a type that is already present.
	/// </summary>
	private Stack<StatacValue> SceneStack = new Stack<StatacValue>();

	private void Awake()
	{
		Instance = this;

		SetCurrentScene();
	}

	/// <summary>
	/// Destroys the GameObject of the Scene.Base that FindObjectOfType returns; does nothing when
	/// no scene component exists.
	/// </summary>
	private void DestroyLastScene()
	{
		Scene.Base scene = FindObjectOfType(typeof(Scene.Base)) as Scene.Base;
		if (scene != null)
		{
			GameObject.Destroy(scene.gameObject);
		}
	}

	/// <summary>
	/// Called from Awake and again after each level load, so CurrentScene follows whichever
	/// Scene.Base is found once loading ends.
	/// </summary>
	private void SetCurrentScene()
	{
		CurrentScene = FindObjectOfType(typeof(Scene.Base)) as Scene.Base;
		
		if (StartedScene == null)
			StartedScene = CurrentScene.GetType();
	}
	
	#region SceneLoad
	/// <summary>
	/// Uses the same coroutine with additive loading but leaves SceneStack untouched, so
	/// LoadBackScene cannot return to a scene opened this way.
	/// </summary>
	public void LoadSceneAdditive<TScene>(Scene.Base.Option option = null) where TScene : Scene.Base
	{ 
		if (SceneState != SceneStateType.Normal)
		{
			Debug.Log("[LoadSceneAdditive] SceneState = " + SceneState);
			return;
		}
		StartCoroutine(coroutine_SceneLoad(typeof(TScene), option, true));
	}

	public void LoadScene(System.Type type, Scene.Base.Option option = null)
	{
		if (SceneState != SceneStateType.Normal)
		{
			Debug.Log("[LoadScene] SceneState != SceneStateType.Normal");
			Debug.Log("[LoadScene] SceneState = " + SceneState);
			return;
		}

		var targetTypeName = type.ToString() + ".Resource";
		var targetType = System.Type.GetType(targetTypeName);

		// Example: loading A, then B, then A again leaves B on top of A, because A is already
		// present and is not pushed again. Entries are always stored with a null Option, so going
		// back never reuses the option passed here.
		bool isNewScene = true;
		foreach (StatacValue scene in SceneStack)
		{
			if (type == scene.SceneType)
			{
				isNewScene = false;
				break;
			}
		}
		if (isNewScene)
		{
			StatacValue value = new StatacValue();
			value.SceneType = type;
			value.Option = null;
			SceneStack.Push(value);
		}
		
		Debug.Log("[LoadScene] StartLoad");
		StartCoroutine(coroutine_SceneLoad(type, option, false));
	}

	public void LoadScene<TScene>(Scene.Base.Option option = null) where TScene : Scene.Base
	{
		LoadScene(typeof(TScene), option);
	}

	public void LoadBackScene()
	{
		if (SceneState != SceneStateType.Normal)
		{
			Debug.Log("[LoadBackScene] SceneState = " + SceneState);
			return;
		}
		// The top entry holds the scene being left if it was the last one pushed, so it is dropped
		// and the entry beneath it is loaded and kept as the new top.
		if (SceneStack.Count > 0 && CurrentScene != null && SceneStack.Peek().SceneType == CurrentScene.GetType())
			SceneStack.Pop();
		if (SceneStack.Count == 0)
			return;
		// Example: with C over B over A and C current, C is popped and B is loaded with its stored
		// Option; a later call from B pops B and loads A.
		StatacValue back = SceneStack.Peek();
		StartCoroutine(coroutine_SceneLoad(back.SceneType, back.Option, false));
	}

	/// <summary>
	/// isAddtive is passed only to LoadLevelAsync; every other step, including destroying the
	/// previous scene object, runs the same for additive loads.
	/// </summary>
	private IEnumerator coroutine_SceneLoad(System.Type sceneType, Scene.Base.Option option, bool isAddtive)
	{
		SceneState = SceneStateType.FadeOut;

		var fadePanel = UIManager.Instance.Show<FadePanel>();
		fadePanel.FadeOut();
		// The frame wait lets the panel's FadeOut begin before PreSceneExit runs on the scene
		// being left.
		yield return new WaitForEndOfFrame();

		if (CurrentScene != null)
			CurrentScene.PreSceneExit(sceneType, option);

		IsLoading = true;
		SceneState = SceneStateType.DestroyLevel;
		UIManager.Instance.Clear();

		// UIManager.Clear has just run, so FadePanel is shown again; this new reference, put
		// straight into its out state, is the one FadeIn uses at the end.
		fadePanel = UIManager.Instance.Show<FadePanel>();
		fadePanel.OutState();
		var loadingPanel = UIManager.Instance.Show<LoadingTipPanel>();
		loadingPanel.SettingTip();
		yield return new WaitForEndOfFrame();

		// Every public static method on the scene type is scanned, and each one carrying an
		// AssetBundleLoader attribute is invoked with a single null argument; the progress totals
		// below are taken right after these calls.
		MethodInfo[] methods = sceneType.GetMethods(BindingFlags.Static | BindingFlags.Public);

		Debug.Log("[SceneLoad] " + sceneType.Name);
		for(int i = 0; i < methods.Length; ++i)
		{
			var method = methods[i];
			if(method == null)
				continue;

			var atts = method.GetCustomAttributes(false);

			Util.Debug.Log("SceneLoad Method : " + method.Name);

			for(int j = 0; j < atts.Length; ++j)
			{
				object attribute = atts[j];
				if(attribute == null)
					continue;


				if(attribute is ResourceManagerNew.AssetBundleLoader)
				{
					method.Invoke(null, new object[1]);
					break;
				}
			}
		}
		
		// Totals captured once as denominators for the progress text; e.g. maxDownloadCount 10
		// with 4 entries left in m_NonCached shows "6 / 10".
		int maxLoadFileCount = ResourceManagerNew.Instance.m_InProgressUniqueOperations.Count;

		int maxDownloadCount = AssetBundleManager.m_NonCached.Count;

		// Strips the "Scene." prefix from the full type name, so a type Scene.Town yields the
		// level name "Town" passed to LoadLevelAsync.
		string sceneName = sceneType.ToString().Replace("Scene.", string.Empty);

		SceneState = SceneStateType.ResorceLoading;

		DestroyLastScene();

		// While test is true the coroutine stalls here every frame, after the old scene is
		// destroyed and before memory is reclaimed and loading resumes.
		while(test)
		{
			yield return new WaitForEndOfFrame();
		}


		// Collection and UnloadUnusedAssets run after the old scene object is destroyed, so assets
		// referenced only by it can be released before the new level loads.
		GC.Collect();
		GC.WaitForPendingFinalizers();


		yield return Resources.UnloadUnusedAssets();
		AStarManager.Instance.Reset ();

		while(!AssetBundleManager.IsDownLoadComplete())
		{
			if(maxDownloadCount > 0)
			{
				loadingPanel.textLoadingProgress.text = string.Format("D o w n l o a d i n g . . .     {0,5} / {1,5}", maxDownloadCount - AssetBundleManager.m_NonCached.Count, maxDownloadCount);
			}
			yield return new WaitForEndOfFrame();
		}

		// The full count is written and held for 0.1 seconds, so the label ends on e.g. "10 / 10"
		// rather than the last partial value.
		if(maxDownloadCount > 0)
		{
			loadingPanel.textLoadingProgress.text = string.Format("D o w n l o a d i n g . . .     {0,5} / {1,5}", maxDownloadCount, maxDownloadCount);
			yield return new WaitForSeconds(0.1f);
		}
		
		Util.Debug.Log("LoadResource Bundle : " + ResourceManagerNew.Instance.m_InProgressOperations.Count);
		loadingPanel.textLoadingProgress.text = string.Empty;

		while(!ResourceManagerNew.Instance.IsDone())
		{
			// Load progress appears only when more than five operations were queued; with five or
			// fewer the label stays empty as set just above.
			if(maxLoadFileCount > 5)
			{
				loadingPanel.textLoadingProgress.text = string.Format("L o a d i n g . . .{0,4} / {1,4}", maxLoadFileCount - ResourceManagerNew.Instance.m_InProgressUniqueOperations.Count, maxLoadFileCount);
			}
			yield return new WaitForEndOfFrame();
		}
		Util.Debug.Log("LoadResource Bundle : " + ResourceManagerNew.Instance.m_InProgressUniqueOperations.Count);
		if(maxLoadFileCount > 5)
		{
			loadingPanel.textLoadingProgress.text = string.Format("L o a d i n g . . .{0,4} / {1,4}", maxLoadFileCount, maxLoadFileCount);
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForEndOfFrame();

		SceneState = SceneStateType.SceneLoading;
		Effect.EffectManager.Instance.DestoryUnuseEffect();
		var operation = AssetBundleManager.LoadLevelAsync("scene.unity3d", sceneName, isAddtive);
		while(!operation.IsDone())
		{
			yield return new WaitForEndOfFrame();
		}

		SetCurrentScene();
		// GetResourceLoader may return null, and that null is passed to Init as is.
		CurrentScene.Init(option, GetResourceLoader(sceneType));
			
		CurrentScene.OnSceneStart();

		StageEventManager.Instance.SceneTutorialCheck();

		SceneState = SceneStateType.FadeIn;

		// Any TutorialTip other than -1 keeps the loading tip up for about three seconds of frame
		// time; the value is then reset to -1, so the next load skips this wait.
		if (GlobalSave.Instance.TutorialTip != -1)
		{ 
			float timeT = 0;
			while (timeT < 3)
			{
				timeT += Time.deltaTime;
				yield return new WaitForEndOfFrame();	// 완료 될때 까지 대기.
			}
			GlobalSave.Instance.TutorialTip = -1;
		}

		UIManager.Instance.Hide<LoadingTipPanel>();
		fadePanel.FadeIn();
		while (fadePanel.IsFade)			// Fade 끝나길 기다림.
			yield return new WaitForEndOfFrame();

		// Normal is restored only after the fade-in completes, which is what lets the public load
		// methods accept requests again.
		SceneState = SceneStateType.Normal;
		IsLoading = false;
		UIManager.Instance.Hide<FadePanel>();
	}

	/// <summary>
	/// Builds the reflection name of a nested class, where "+" separates the nested type, e.g.
	/// Scene.Town becomes "Scene.Town+Resource". Returns null when no such type is found or it is
	/// not a Scene.Base.Resource; otherwise returns a new instance made with its parameterless
	/// constructor.
	/// </summary>
	private static Scene.Base.Resource GetResourceLoader(System.Type sceneType)
	{
		var resourceTypeName = sceneType.ToString() + "+Resource";
		var resourceType = System.Type.GetType(resourceTypeName);
		Scene.Base.Resource loader = null;

		if (resourceType != null)
			loader = System.Activator.CreateInstance(resourceType) as Scene.Base.Resource;

		return loader;
	}

	private static bool DestroyLevel()
	{
		GameObject[] gos = FindObjectsOfType<GameObject>();

		bool someonesLeft = false;
		for (int i = 0; i < gos.Length; ++i)
		{
			GameObject go = gos[i];

			if (go == null) continue;
			if (go.transform.IsChildOf(Root.Instance.transform)) continue;
			if (go.transform.IsChildOf(ShipPool.Instance.transform)) continue;
			if (go.name.StartsWith("UnityFacebook")) continue;
			if (go.name.StartsWith("StoveSDK")) continue;
			if (go.name.StartsWith("Anti")) continue;
			if (go.name.StartsWith("InstagramAPI")) continue;
			if (go.name.StartsWith("InstaEventsListener")) continue;
			if (go.name.StartsWith("HandleRequestProxy")) continue;
			if (go.name.StartsWith("HandleToken")) continue;
			if (go.name.StartsWith("HandleCancel")) continue;
			if (go.name.StartsWith("ShipPool")) continue;
			if (go.name.StartsWith("MapObject_")) continue;
			if (go.name.StartsWith("Deco_")) continue;

			
			Destroy(go.gameObject);
			someonesLeft = true;
		}
		return someonesLeft;
	}
	#endregion

	/// <summary>
	/// Empties the back history and forces SceneState to Normal, so load requests pass the guard
	/// again.
	/// </summary>
	internal void Clear()
	{
		SceneStack.Clear();
		
		SceneState = SceneStateType.Normal;
	}
	
	/// <summary>
	/// One history entry: the scene type and the option to reload it with.
	/// </summary>
	private struct StatacValue
	{
		public System.Type SceneType;
		public Scene.Base.Option Option;
	}
}
