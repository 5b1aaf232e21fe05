using UnityEngine;
using System.Collections;
using UI;
using UI.Popup;
using Effect;
using System.Collections.Generic;
using Spine.Unity;
using Message.Module.Authentication;
using System.Diagnostics;
using System;

namespace Scene
{
	public class PatchScene : Base
	{
		public static System.Type NextSceneType = null;
		public static Base.Option NextSceneOption = null;

		public static bool IsMapToolEditor = false;

		public static int VersionPassed = 0;
        static int gaugeMax = 100;
		private bool patched = false;
		[SerializeField]
		private GameObject ServerSelectPanel;
		[SerializeField]
		private UnityEngine.UI.Text Progress;
		[SerializeField]
		private UnityEngine.UI.Image Guage;
		[SerializeField]
		private UnityEngine.UI.Image ShipPos; 
		[SerializeField]
		private GameObject titlePanel;
		[SerializeField]
		private GameObject loadingPanel;
		[SerializeField]
		private UnityEngine.UI.Text versionText;

        [SerializeField]
        private GameObject uiDownloadPop;
        [SerializeField]
        private GameObject uiVersionPop;

        [SerializeField]
        private GameObject CafeButton;

        private bool isOpenDownLoadPopup = false;

        private int maxDownloadCount = 0;

		private void Awake()
		{
			UnityEngine.Debug.Log("[PortScene] Awake");
			ServerSelectPanel.SetActive( false );
			string globalString = string.Empty;

			globalString = "AOS ";
			versionText.text = globalString + UnityEngine.Application.version;

			GuageSetting( 0, 18 );
		}

		private void Start()
		{
			GuageSetting( 0, 18 );
			StartCoroutine( Patch() );
		}

        /// <summary>
        /// 게이지 제어
        /// </summary>
        /// <param name="cnt">현재 카운트</param>
        /// <param name="maxCnt">최대 카운트</param>
        public void GuageSetting( int cnt, int maxCnt)
        {
            float guage = (float)cnt / (float)maxCnt;

            Guage.fillAmount = guage;

            Vector3 pos = ShipPos.transform.localPosition;

            pos.x = 185 + (194*guage);

            ShipPos.transform.localPosition = pos;
        }

		private void Withdraw()
		{
			var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);

			popup.AddButtonEvent(0, CancelWithdraw, true);
			popup.AddButtonEvent(1, ReturnApplication, true);

			popup.SetText(0, Enums.TextCategory.System, 616);
		}

		private void CancelWithdraw()
		{
			Message.Module.Authentication.CancelWithdraw message = new Message.Module.Authentication.CancelWithdraw();
            Galrolio.Network.Write(message, true);
		}

		private void GetToUpdate()
		{
			#if UNITY_IOS
			Application.OpenURL("https://itunes.apple.com/app/id0000000000"); 
			#elif UNITY_ANDROID
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
			#endif

			AuthenticationManager.Instance.UserNo = 0;
			UserDataManager.Instance.OnLogin = false;
			AuthenticationManager.Instance.ToTitleScene();
		}

		private void ApplicationQuit()
		{
			UnityEngine.Application.Quit();
		}
		private void ReturnApplication()
		{
		}
		private void ApplicationRestart()
		{
			AuthenticationManager.Instance.UserNo = 0;
			UserDataManager.Instance.OnLogin = false;
			AuthenticationManager.Instance.ToTitleScene();
		}

        /// <summary>
        /// 다운로드 팝업 열기
        /// </summary>
        public void ShowDownloadPopup()
        {
            uiDownloadPop.SetActive(true);
            isOpenDownLoadPopup = true;
        }
        /// <summary>
        /// 다운로드 팝업 닫기
        /// </summary>
        public void CloseDownloadPopup()
        {
            isOpenDownLoadPopup = false;
        }

        public void OnClickCafe()
        {
        }

        /// <summary>
        /// 버전 팝업 닫기
        /// </summary>
        public void CloseVersionPopup()
        {
#if UNITY_IOS
            Application.OpenURL("https://itunes.apple.com/app/id0000000000");
#elif UNITY_ANDROID
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
#endif

            AuthenticationManager.Instance.UserNo = 0;
            UserDataManager.Instance.OnLogin = false;
            UserDataManager.Instance.DataClear();
            AuthenticationManager.Instance.ToTitleScene();
        }


        private string prgressDot(ref float interval)
		{
			interval += Time.deltaTime;

			int dotCnt = (int)interval % 3;

			if( dotCnt == 0 )
			{
				return ".  ";
			}
			else if( dotCnt == 1 )
			{
				return ".. ";
			}
			else
			{
				return "...";
			}
		}

		private string getUpdateTitle()
		{
			switch( Application.systemLanguage )
			{
			case SystemLanguage.Korean:
				return "버전이 낮습니다";
			case SystemLanguage.English:
				return "Older Version";
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				return "旧版本";
			case SystemLanguage.ChineseTraditional:
				return "旧版本";
			case SystemLanguage.Japanese:
				return "古いバージョン";
			default:
				return "Older Version";
			}
		}
		private string getWIFIText()
		{
			switch( Application.systemLanguage )
			{
			case SystemLanguage.Korean:
				return "WIFI 환경을 확인해주세요.";
			case SystemLanguage.English:
				return "Please check your Wi-Fi connection.";
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				return "请确认 WIFI 连线。";
			case SystemLanguage.ChineseTraditional:
				return "請確認 WIFI 連線。";
			case SystemLanguage.Japanese:
				return "Wi-Fiの接続を確認してください";
			default:
				return "Please check your Wi-Fi connection.";
			}
		}

		IEnumerator Patch()
		{
			float interval = 0f;
            gaugeMax = 100;

            UserDataManager.Instance.Withdraw = false;
			VersionPassed = 0;
			Galrolio.Network.Clear();

			NetworkManager.Instance.NetworkReady();

			interval = 0f;
			Progress.text = string.Format(
				"Version Check : " + Galrolio.Network.State.ToString() );

            while ( VersionPassed == 0)
            {
                Progress.text = string.Format("Version Check : " + Galrolio.Network.State.ToString());

                yield return new WaitForEndOfFrame();
            }

			Progress.text = string.Format("Version Check : Pass");

			UnityEngine.Debug.Log("[Version] Patch Passed = " + VersionPassed );

            if (VersionPassed == 2)
            {
                Galrolio.Network.Clear();
                AndroidMessage popup = AndroidMessage.Create("Older Version", "Update your game at the store", "Ok");
                popup.OnComplete += () =>
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game.global");
                };

                //버젼이 다르니 리턴합니다. 자동종료 하지 않습니다.
                yield break;
            }

            if (VersionPassed == 3)
            {
                AndroidDialog popup = AndroidDialog.Create("Older Version", "Update your game at the store.", "Ok", "Later");
                popup.ActionComplete += (result) =>
                {
                    switch (result)
                    {
                        case AndroidDialogResult.OK:
                            VersionPassed = 2;
                            break;
                        case AndroidDialogResult.NO:
                            VersionPassed = 1;
                            break;
                    }
                };
                while (VersionPassed == 3)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (VersionPassed == 2)
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game.global");
                    yield break;
                }
            }




			Progress.text = string.Format(
				"Version Check : OK");

			string glVersion = SystemInfo.graphicsDeviceVersion;

			Progress.text = string.Format("Initialize{0}", prgressDot(ref interval) );

			StartCoroutine( BaseLoader.Instance.Initialize() );
			
			while (!AssetBundleManager.IsDownLoadComplete())
			{
                Util.Debug.Log("BaseLoader.Instance.Initialize DownLoading Count : " + AssetBundleManager.m_DownloadingWWWs.Count);
				Progress.text = string.Format("Initialize{0}", prgressDot(ref interval) );
				yield return new WaitForEndOfFrame();
			}

			while (!AssetBundleManager.IsManifestLoaded())
			{
				Progress.text = string.Format("Initialize{0}", prgressDot(ref interval) );
				yield return new WaitForEndOfFrame();
			}

			string opengl = UnityEngine.SystemInfo.graphicsDeviceVersion;
			string[] variants = new string[1];
			if (opengl.StartsWith("OpenGL ES 3"))
			{
				variants[0] = "es3";
			}
			else
			{
				variants[0] = "es2";
			}
            AssetBundleManager.Variants = variants;

			Progress.text = string.Format("Loading Metadata...");

            GuageSetting( (int)((float)gaugeMax * 0.00f), gaugeMax );

			AssetBundleManager.WaitDownloadConfirm = true;

			AssetBundleManager.LoadAssetBundle("data_tables.unity3d", false);
            AssetBundleManager.LoadAssetBundle("ui_prefab.unity3d", false);
            AssetBundleManager.LoadAssetBundle("spine.unity3d", false);
            AssetBundleManager.LoadAssetBundle("prefabs.unity3d", false);
            AssetBundleManager.LoadAssetBundle("data_event.unity3d", false);

            Progress.text = string.Format("Loading Metadata.  ");

            AssetBundleManager.LoadAssetBundle("data_map.unity3d", false);

            AssetBundleManager.LoadAssetBundle("scene.unity3d", false);
			AssetBundleManager.LoadAssetBundle("effect.unity3d", false);
			AssetBundleManager.LoadAssetBundle("ship_prefab.unity3d", false);
			AssetBundleManager.LoadAssetBundle("skill_prefab.unity3d", false);
            AssetBundleManager.LoadAssetBundle("skill_icon.unity3d", false);

            Progress.text = string.Format("Loading Metadata.. ");

            AssetBundleManager.LoadAssetBundle("deco_prefab.unity3d", false);
            AssetBundleManager.LoadAssetBundle("background_prefab.unity3d", false);
            AssetBundleManager.LoadAssetBundle("worldmap_prefab.unity3d", false);

            Progress.text = string.Format("Loading Metadata...");

			AssetBundleManager.LoadAssetBundle("2d_common.unity3d", false);
            AssetBundleManager.LoadAssetBundle("coin_illust.unity3d", false);

            maxDownloadCount = AssetBundleManager.m_NonCached.Count;

            if ( maxDownloadCount > 0)
            {
                AssetBundleManager.WaitDownloadConfirm = false;
            }
            else
            {
                AssetBundleManager.WaitDownloadConfirm = false;
            }

			//데이터 체크 완료 전까지 리턴
			while (AssetBundleManager.WaitDownloadConfirm)
			{
				Progress.text = string.Format("W a i t i n g{0}", prgressDot(ref interval) );
				yield return new WaitForEndOfFrame();
			}
            Stopwatch sw = Stopwatch.StartNew();
            sw.Start();

			interval = 0f;

			while (!AssetBundleManager.IsDownLoadComplete())
			{
                

                if ( maxDownloadCount > 0 )
                {
                    Util.Debug.Log("DownLoading Count : " + maxDownloadCount);

                    Progress.text = string.Format("D o w n l o a d i n g{0} {1,5} / {2,5}", 
                        prgressDot(ref interval), maxDownloadCount - AssetBundleManager.m_NonCached.Count, maxDownloadCount);

                    float conv = (float)(maxDownloadCount - AssetBundleManager.m_NonCached.Count) / (float)maxDownloadCount;

                    conv *= 0.30f;

                    GuageSetting((int)((float)gaugeMax * conv), gaugeMax);
                }
                yield return new WaitForEndOfFrame();
            }

            if(maxDownloadCount > 0)
            {

                Progress.text = string.Format("D o w n l o a d i n g{0} {1,5} / {2,5}",
                    prgressDot(ref interval), maxDownloadCount, maxDownloadCount);

                yield return new WaitForSeconds(0.1f);
            }
            

			UnityEngine.Debug.Log("AssetBundle - DownloadComplete");
			sw.Stop();
			UnityEngine.Debug.Log("[Load] Download Elapse = " + sw.ElapsedMilliseconds + "msg");

			yield return new WaitForEndOfFrame();

			Progress.text = string.Format("Loading Metadata...");

			yield return new WaitForEndOfFrame();

			sw = new Stopwatch();
			sw.Start();

			yield return StartCoroutine( TableDataManager.LoadCo(this, Progress ) );
			sw.Stop();

			UnityEngine.Debug.Log("[Load] TableLoad Elapse = " + sw.ElapsedMilliseconds  + "msg");

			#if UNITY_EDITOR
			sw = new Stopwatch();
			sw.Start();

			TableDataManager.Instance.ApplyJson();

			sw.Stop();

			UnityEngine.Debug.Log("[Load] ApplyJson Elapse = " + sw.ElapsedMilliseconds  + "msg");
			#endif

			AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

			sw = new Stopwatch();
			sw.Start();

			Progress.text = string.Format("Loading Metadata.  ");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.GlobalImage = (ResourceManagerNew.Instance.Load("prefabs.unity3d", "Image") as GameObject).GetComponent<UnityEngine.UI.Image>();
            ResourceManagerNew.Instance.GlobalCharacter = (ResourceManagerNew.Instance.Load("prefabs.unity3d", "Character") as GameObject);
            ResourceManagerNew.Instance.GlobalCharacter_Fly = (ResourceManagerNew.Instance.Load("prefabs.unity3d", "Character_Fly") as GameObject);
            ResourceManagerNew.Instance.GlobalMapObjGuage = (ResourceManagerNew.Instance.Load("prefabs.unity3d", "MapOjbectGuageUI") as GameObject);
            ResourceManagerNew.Instance.UnvisibleEmptyImage = ResourceManagerNew.Instance.Load<Sprite>("2d_common.unity3d", "UnvisibleEmptyImage");

            LoadAssetbundle();

			Progress.text = string.Format("Loading Metadata.. ");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.PrepareMapObjectGauge();
            ShipPool.Instance.Prepare();
            ShipObjectPool.Instance.Prepare();
            MastThemePool.Instance.Prepare();
            CharacterPool.Instance.Prepare();

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Prepare Elapse = " + sw.ElapsedMilliseconds + "msg");

            float time = Time.fixedTime;

            Util.Debug.Log("ResLoad - Start");

            int maxLoadFileCount = ResourceManagerNew.Instance.m_InProgressOperations.Count;

            sw = new Stopwatch();
            sw.Start();
			Progress.text = string.Format("Loading Metadata...");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.Load(WorldmapScene.EffectAssetBundles, true);
            GuageSetting((int)((float)gaugeMax * 0.61f), gaugeMax);

			yield return new WaitForEndOfFrame();

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Load WorldMapScene Effect Elapse = " + sw.ElapsedMilliseconds + "msg");

            sw = new Stopwatch();
            sw.Start();

			Progress.text = string.Format("Loading Metadata.  ");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.Load(EffectManager.Instance.UIPanelEffects, true);

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Load UIPanel Effect Elapse = " + sw.ElapsedMilliseconds + "msg");

            sw = new Stopwatch();
            sw.Start();

            GuageSetting((int)((float)gaugeMax * 0.62f), gaugeMax);

			yield return new WaitForEndOfFrame();

			Progress.text = string.Format("Loading Metadata.. ");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadatas<Metadata.Skill>(), true);
            GuageSetting((int)((float)gaugeMax * 0.63f), gaugeMax);

            yield return new WaitForEndOfFrame();

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Load Metadatas Skill = " + sw.ElapsedMilliseconds + "msg");

            sw = new Stopwatch();
            sw.Start();

			Progress.text = string.Format("Loading Metadata...");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadatas<Metadata.Card>(), false);
            GuageSetting((int)((float)gaugeMax * 0.65f), gaugeMax);

			yield return new WaitForEndOfFrame();

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Load Metadatas Card = " + sw.ElapsedMilliseconds + "msg");

            sw = new Stopwatch();
            sw.Start();

			Progress.text = string.Format("Loading Metadata.  ");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadatas<Metadata.WantedRank>(), true);
            GuageSetting((int)((float)gaugeMax * 0.66f), gaugeMax);

			yield return new WaitForEndOfFrame();

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Load Metadatas WantedRank = " + sw.ElapsedMilliseconds + "msg");

            sw = new Stopwatch();
            sw.Start();

			Progress.text = string.Format("Loading Metadata.. ");

			yield return new WaitForEndOfFrame();

            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadatas<Metadata.MapObject>(), true);
            GuageSetting((int)((float)gaugeMax * 0.70f), gaugeMax);

			yield return new WaitForEndOfFrame();

            sw.Stop();
            UnityEngine.Debug.Log("[Load] Load Metadatas MapObject = " + sw.ElapsedMilliseconds + "msg");

            time = Time.fixedTime - time;

			Progress.text = string.Format("Loading Metadata...");

			yield return new WaitForEndOfFrame();

            GuageSetting((int)((float)gaugeMax * 0.81f), gaugeMax);
            UIManager.Instance.LoadPrefab<WorldMapShip>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.83f), gaugeMax);
            UIManager.Instance.LoadPrefab<UICoin2D>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.85f), gaugeMax);
            UIManager.Instance.LoadPrefab<UICoinItem>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.87f), gaugeMax);
            UIManager.Instance.LoadPrefab<ExtensionPanel>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.89f), gaugeMax);
            UIManager.Instance.LoadPrefab<SimpleCardInfoPanel>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.91f), gaugeMax);
            UIManager.Instance.LoadPrefab<UI.PiratesManage.PiratesManagePanel>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.93f), gaugeMax);
            UIManager.Instance.LoadPrefab<LoadingTipPanel>();
            yield return new WaitForEndOfFrame();
            GuageSetting((int)((float)gaugeMax * 0.95f), gaugeMax);
            UIManager.Instance.LoadPrefab<BattleInfoPanel>();

			yield return new WaitForEndOfFrame();

            GuageSetting((int)((float)gaugeMax * 0.97f), gaugeMax);

            yield return new WaitForEndOfFrame();

            Progress.text = string.Format("Done.");

			yield return new WaitForEndOfFrame();

            UnityEngine.Debug.Log("Done - ");
			UnityEngine.Debug.Log("TableLoad Complete");

            GuageSetting((int)((float)gaugeMax * 0.97f), gaugeMax);

			IAPManager.Instance.Initialize();
            
			while (true)
			{
				if ( IAPManager.Instance.IsIdle() == true )
				{
					break;
				}
				yield return new WaitForSeconds(0.3f);
			}
            

			if ( IsMapToolEditor )
			{
				SceneManager.Instance.LoadScene( NextSceneType, NextSceneOption );
				yield break;
			}
            
            UserDataManager.Instance.LoadTutorial();
            GuageSetting((int)((float)gaugeMax * 0.99), gaugeMax);
            yield return new WaitForEndOfFrame();
			UserDataManager.Instance.OnLogin = false;

			UnityEngine.Debug.Log("NetworkStart");
			NetworkManager.Instance.NetworkStart();

			while (true)
			{
				if (UserDataManager.Instance.Withdraw == true)
				{
					UnityEngine.Debug.Log("[Auth] Withdraw == true");
					Withdraw();
					yield break;
				}

				if (UserDataManager.Instance.OnLogin == false)
				{
					if (NetworkManager.Instance.GetNetworkState() == Galrolio.Network.Tcp.State.Close||
						NetworkManager.Instance.GetNetworkState() == Galrolio.Network.Tcp.State.Connecting)
					{
						Progress.text = "Connecting...";
					}
					else
					{
						Progress.text = "Connecting...";
					}
					yield return new WaitForSeconds(0.3f);
				}
				else
				{
					break;
				}
			}

			GuageSetting(gaugeMax, gaugeMax);

			yield return new WaitForEndOfFrame();

			UnityEngine.Debug.Log("[PatchScene] Start Game");
			Progress.text = string.Format("Welcome!");


			
			if (UserDataManager.Instance.TutorialStep == 0)
			{
                UnityEngine.Debug.Log("[PatchScene] UserDataManager.Instance.TutorialStep == 0");
                Data.Logbook logbookData = Data.Logbook.GenerateDataWithSchemaData(5000);

                logbookData.Schemadata.Uid = 0;
                
                InGameScene.SceneOption = new InGameScene.Option();
                InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.Tutorial;
                InGameScene.SceneOption.IniterType = typeof(InGameScene.LogbookOpenIniter);
                InGameScene.SceneOption.LogbookOpen = new InGameScene.Option.LogbookOpenOption();
                InGameScene.SceneOption.LogbookOpen.CurLogbookData = logbookData;
                InGameScene.SceneOption.LogbookOpen.CurLogbookDifficult = 0;
                InGameScene.SceneOption.LogbookOpen.CurLogbookChapter = 0;

                
                SceneManager.Instance.LoadScene<InGameScene>();

				ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Point;
				ClientOption.Instance.Save();
			}
			else
			{
                UnityEngine.Debug.Log("[PatchScene] UserDataManager.Instance.TutorialStep != 0");
                
                if (NextSceneType != null)
                {
                    UnityEngine.Debug.Log("[PatchScene] NextSceneType = " + NextSceneType);
                }
                else
                {
                    UnityEngine.Debug.Log("[PatchScene] NextSceneType = null");
                }

                SceneManager.Instance.LoadScene( NextSceneType, NextSceneOption );
            }

			yield break;
		}

		private void LoadAssetbundle()
		{
           

            ResourceManagerNew.Instance.Link();
		}
	}
}
