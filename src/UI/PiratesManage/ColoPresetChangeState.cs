/*
 * Sets up the pirate list for changing a preset. On entry it switches the left panel to the
 * character filter options and the right panel to the character list, and shows the class filter
 * toggles, the management buttons, the close button, a centered title and the pirate count. On
 * exit it hides all of these and clears the title text.
 */
using UnityEngine;
using UnityEngine.UI;

using Galrolio;
using UI;
using UI.Popup;

using Schema;
using Enums;
using Metadata;

using Message.Module.Port;

using Util;

namespace UI.PiratesManage
{
    public class ColoPresetChangeState : BaseState
    {
        public override void OnExitState()
        {
            mainPanel.PirateClassCullingToggles.SetActive(false);
            mainPanel.PiratesManageButtons.SetActive(false);
            mainPanel.closeButton.SetActive(false);
            mainPanel.DisableAllCountBord();
            mainPanel.TileText.text = string.Empty;
        }

        public override void OnStartState(object data)
        {
            mainPanel.ChangeLeftPanel(mainPanel.leftCharacterListOptionTap);
            mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
            mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Center);
            mainPanel.PiratesManageButtons.SetActive(true);
            mainPanel.closeButton.SetActive(true);

            // data must be null or a boxed bool, otherwise the cast throws. True plays the panel's
            // open animation; null or false instead resets both optional filters to None, so the
            // two branches never run together.
            if (data != null && (bool)data == true)
                mainPanel.PlayOpen();
            else
            {
                mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
                mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
            }
                    
            mainPanel.SetTitle(34, PiratesManagePanel.UIPosType.Center);

            mainPanel.EnablePirateNum();
        }
    }
}
