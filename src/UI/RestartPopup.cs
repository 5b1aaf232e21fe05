/*
 * Popup that shows the user count from ClientOption and has buttons that hide its cover object,
 * delete the account through AuthenticationManager, or close the popup.
 */
using UnityEngine;
using Galrolio;

namespace UI
{
    [UIManager.UIAtt("RestartPopup")]
    public class RestartPopup : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Text count;

        [SerializeField]
        private GameObject corver;

        void Start()
        {
            count.text = ClientOption.Instance.UserCnt.ToString();
        }

        public void ReStart()
        {
            corver.SetActive(false);
        }


        public void OnCheatOk()
        {
            AuthenticationManager.Instance.DeleteAccount();
        }

        public void Close()
        {
            UIManager.Instance.Hide<RestartPopup>();
        }

    }

}

// EOF
