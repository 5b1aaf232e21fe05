namespace UI.PiratesManage
{
    /// <summary>
    /// Shows a crew member in training; data is its card. Back returns to the training panel.
    /// </summary>
    public class TrainigPirateInfoState : BaseState
    {
        public override void OnExitState()
        {
            mainPanel.preStateButton.SetActive(false);
            mainPanel.TileText.text = string.Empty;
        }

        public override void OnStartState(object data = null)
        {
            // The "as" cast gives null for anything that is not a Card, and both tabs are then
            // initialised with null.
            Data.Card card = data as Data.Card;

            mainPanel.SetTitle(34, PiratesManagePanel.UIPosType.Center);
            mainPanel.preStateButton.SetActive(true);
            mainPanel.ChangeLeftPanel(mainPanel.leftCurrentCharacterInfoTap);
            mainPanel.ChangeRightPanel(mainPanel.rightCharacterInfoTap);
            mainPanel.rightCharacterInfoTap.Init(card);
            mainPanel.leftCurrentCharacterInfoTap.Init(card);
        }

        public override void PreState()
        {
            // Back hides the whole manage panel and reopens training, rather than returning to an
            // earlier state.
            TrainigPirateState.BackToTraining();
        }
    }
}
