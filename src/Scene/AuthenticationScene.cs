/*
 * Entry scene for sign-in. Awake shows only the loading panel and the app version, and Start hands
 * this scene to AuthenticationManager. Update then waits for the manager's PlatformInitialize flag
 * before loading PatchScene. The OnSelect methods write the player ID and the server host and port
 * into NetworkManager's static fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Scene
{
	public class AuthenticationScene : Base
    {
		//서버 선택 패널 GameObject
		[SerializeField]
		GameObject ServerSelectPanel;

        [SerializeField]
        GameObject ChinaBusinessAccountSelectPanel;

        [SerializeField]
        GameObject LoadingPanel;

        [SerializeField]
        private InputField inputText;

        [SerializeField]
        public GameObject FailGoogleLogin;

        [SerializeField]
        public Text Progress;

        [SerializeField]
        Text VersionText;

        bool platformAuthenticated = false;

        bool selected = false;

        float time = 0;

        bool changeScene = false;

        private void Awake()
        {
            // All panels are hidden first, so the loading panel ends up as the only one shown.
            LoadingPanel.SetActive(false);
            ServerSelectPanel.SetActive(false);
            ChinaBusinessAccountSelectPanel.SetActive(false);

            string hotFix = string.Empty;

            LoadingPanel.SetActive(true);
            VersionText.text = hotFix + "V." + Application.version;
        }

        void Start()
        {
            Progress.text = "Start Auth Scene";
            
            AuthenticationManager.Instance.Initialize(this);
        }
		//서버 선택시 init하고 NetworkIp를 설정
		public void OnSelectLive()
		{
			// Each selector takes the ID from the input field, sets a host and port 7882 on
			// NetworkManager, and marks a server as selected. The selectors differ only in the
			// host they set.
			NetworkManager.myID = inputText.text;
            NetworkManager.networkIP = "global.ttp.example";
            NetworkManager.port = 7882;
            selected = true;
        }

        public void OnSelectDev()
        {
			NetworkManager.myID = inputText.text;
            NetworkManager.networkIP = "dev.ttp.example";
            NetworkManager.port = 7882;
            selected = true;
        }

        public void OnSelectLocal()
        {
			NetworkManager.myID = inputText.text;
            NetworkManager.networkIP = "local.ttp.example";
            NetworkManager.port = 7882;
            selected = true;
        }

		/// <summary>
		/// This overload takes the ID as an argument instead of reading the input field.
		/// </summary>
		public void OnSelectDev(string id)
		{
			NetworkManager.myID = id;
            NetworkManager.networkIP = "dev.ttp.example";
            NetworkManager.port = 7882;
            selected = true;
        }

        void Update()
        {
            if (AuthenticationManager.Instance.PlatformInitialize)
            {
                // Checked every frame; the scene loads as soon as the manager reports platform
                // initialization.
                UnityEngine.SceneManagement.SceneManager.LoadScene("PatchScene");
            }
            else if (AuthenticationManager.MainPlatform != null)
            {
            }
        }
    }
}
