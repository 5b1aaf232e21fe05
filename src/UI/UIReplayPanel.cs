/*
 * Replay controls: the back button asks for confirmation in an OK/Cancel popup and returns to the
 * port only through its first button, and SetTimeScale changes the global game speed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("UIReplayPanel")]
    public class UIReplayPanel : UI
    {
        public void OnBackButtonClick()
        {                      
            UIPopup uiPopup = UIManager.Instance.Create<UIPopup>();
            Popup.DefualtPopupStyle popupStyle = uiPopup.Init(UIPopup.PopupStyle.CommonOkCancel);
            popupStyle.SetText(0, Enums.TextCategory.System, 87);
            popupStyle.AddButtonEvent(0, Back);         
        }

        private void Back()
        {
            Scene.PortScene.Option option = new Scene.PortScene.Option();           
            SceneManager.Instance.LoadScene<Scene.PortScene>(option);
        }

        public void SetTimeScale(float scale)
        {
            // Time.timeScale is global, so the speed stays in effect across scenes until it is set
            // again.
            Time.timeScale = scale;
        }
    }
}
