/*
 * Confirmation popup for leaving the app: OnClickQuit calls Application.Quit, while the close
 * button and Escape both play the close animation and then hide the popup through UIManager.
 */
namespace UI
{
    using Scene;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    [UIManager.UIAtt("QuitPopup")]
    public class QuitPopup : UI
    {
        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            this.OnClickClose();
        }

        public void OnClickQuit()
        {
            Application.Quit();
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(base.gameObject, new SyncAnimation.CloseEvent(this.Close));
        }

        private void Close()
        {
            UIManager.Instance.Hide<QuitPopup>();
        }
    }
}
