using Message.Module.Synchronize;
using Metadata;
using static ResourceManagerNew;
using Schema;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Debug = Util.Debug;

namespace Scene
{
    using UI;

    public class TitleScene : Base
    {
        const string kAssetBundlesPath = "/AssetBundles/";

        private float time = 0;

        bool init = false;
        bool changeScene = false;
        [SerializeField] private GameObject StoveLogo = null;
        [SerializeField] private GameObject CyvadexLogo = null;
        int curState = 0;

        private void Awake()
        {
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
            PatchScene.NextSceneOption = new PortScene.Option(){popup = true};
            PatchScene.NextSceneType = typeof(PortScene);
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Debug.Log("Platform - iphone");
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            }

            Constants.Math.Initialize();
            Application.targetFrameRate = 35;
            
            IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        }
        
        /// <summary>
        /// Start this instance.
        /// </summary>
        IEnumerator Start()
        {
	        Caching.maximumAvailableDiskSpace = 400 * 1024 * 1024; //400 mb
	        AuthenticationManager.MainPlatform = Authentication.Google.Load();
	        AuthenticationManager.FacebookPlatform = Authentication.Facebook.Load();
	        AuthenticationManager.DevicePlatform = Authentication.Device.Load();
	        
	        global::Instagram.InstagramAPI.Instance.OnLogin += OptionPanel.OnLoginInstagram;
	        global::Instagram.InstagramAPI.Instance.OnLoginCanceled
		        += OptionPanel.OnInstagramLoginCanceled;
	        global::Instagram.InstagramAPI.Instance.OnUserFollowsRetrieved += OptionPanel.OnInstagramFollow;
	        global::Instagram.InstagramAPI.Instance.OnUserSelf += OptionPanel.OnInstagramUserSelf;
	        global::Instagram.InstagramAPI.Instance.OnUserRetrieved += OptionPanel.OnInstagramUser;
	        
	        Application.logMessageReceivedThreaded += (text, stackTrace, logType) => 
            {
				if (logType == LogType.Error)
				{
					return;
				}
				if(logType == LogType.Assert)
				{
					return;
				}
				if(logType == LogType.Log)
				{
					return;
				}
				if(logType == LogType.Warning)
				{
					return;
				}
				
                if (Galrolio.Network.State == Galrolio.Network.Tcp.State.Establish)
                {
                    ErrorLog msg = new ErrorLog();

                    if (AuthenticationManager.Instance != null)
                    {
                        if (!AuthenticationManager.Instance.AddExceptions(stackTrace))
                        {
                            return;
                        }
                    }

                    msg.Type = (int)logType;

                    string version = string.Empty;
#if UNITY_ANDROID
                    version = "AOS";
#elif UNITY_IOS
					version = "IOS";
#endif
                    msg.Text = string.Format("{0} {1} - {2}", version, Application.version, text);
                    msg.Stack = stackTrace;

                    Galrolio.Network.Write(msg, false);
                }
            };
	        
	        AuthenticationManager.MainPlatform.Initialize();
            while (true)
            {
        		if(AuthenticationManager.MainPlatform.GetState() == AuthenticationManager.Platform.State.Idle ||
		           AuthenticationManager.MainPlatform.GetState() == AuthenticationManager.Platform.State.SignOuted)
                {
			        break;
		        }
                else
                {
                    yield return new WaitForSeconds(0.3f);
                }
	        }
	        AuthenticationManager.DevicePlatform.Initialize();
	        init = true;
        }
        private void PermissionDenied()
        {
	        AndroidMessage msg = AndroidMessage.Create("Permission", "필수권한입니다.", "Ok");
	        (msg as BaseAndroidPopup).ActionComplete += result =>
	        {
		        Application.Quit();
	        };
        }
        protected void Update()
        {
            time += Time.deltaTime;

            if (Input.GetMouseButtonDown(0))
            {
                time += 3;
            }

            if (init && time > 3)
            {
                curState++;
                time = 0.00f;
                StoveLogo.SetActive(false);
                CyvadexLogo.SetActive(false);
                UnityEngine.SceneManagement.SceneManager.LoadScene ("AuthenticationScene");
                changeScene = true;
                time = 0.0f;
            }
        }
    }
}
