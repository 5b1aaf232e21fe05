/*
 * Fills the input with the device's unique identifier. Each button passes the current input text
 * to the matching ServerSelect method for the live, dev or local server.
 */
using UnityEngine;
using static UIManager;
using UnityEngine.UI;
using Scene;

namespace UI
{
    [UIAtt("ServerSelectPanel")]
    public class ServerSelectPanel : UI
    {
        [SerializeField]
        InputField inputText;

        void Start()
        {
            // The user can still edit this prefilled value before choosing a server.
            inputText.text = SystemInfo.deviceUniqueIdentifier;
        }

        public void OnLive()
        {
            ServerSelect.OnLiveServer(inputText.text);
        }

        public void OnDev()
        {
            ServerSelect.OnDevServer(inputText.text);
        }

        public void OnLocal()
        {
            ServerSelect.OnLocalServer(inputText.text);
        }
    }
}
