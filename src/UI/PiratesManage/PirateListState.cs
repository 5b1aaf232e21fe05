namespace UI.PiratesManage
{
    /// <summary>
    /// Default crew browsing state; tapping a crew member opens the info state.
    /// </summary>
    public class PirateListState : BaseState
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

            // Back from the info screen (data true) the filters stay as they were.
            if (data == null || (bool)data == false)
            {
                mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
                mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
            }

            mainPanel.SetTitle(34, PiratesManagePanel.UIPosType.Center);

            mainPanel.EnablePirateNum();
        }

        public override void OnFirstState()
        {
            // Runs on the first entry only, so the crew list is built once.
            mainPanel.rightCharacterListTap.Init();
        }

        public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
        {
            mainPanel.ChangeState(typeof(PirateInfoState), slot.Data, true);
        }
    }
}
