namespace UI.PiratesManage
{
    /// <summary>
    /// Picks the crew member to put into a training slot; data is the slot's SlotUID. Crew aboard,
    /// in a preset or already training are not listed.
    /// </summary>
    public class TrainigPirateState : BaseState
    {
        int slotUID;

        public override void OnExitState()
        {
            mainPanel.preStateButton.SetActive(false);
            mainPanel.PirateClassCullingToggles.SetActive(false);
            mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
            mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
            mainPanel.leftCharacterListOptionTap.Init();
            mainPanel.DisableAllCountBord();
            mainPanel.ConfirmButton.SetActive(false);
            mainPanel.TileText.text = string.Empty;
            mainPanel.rightCharacterListTap.Clear();
        }

        public override void OnStartState(object data = null)
        {
            // data must be a boxed int. The unboxing cast throws on null or on any other type.
            slotUID = (int)data;

            mainPanel.ChangeLeftPanel(mainPanel.leftCharacterListOptionTap);
            mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
            mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Center);
            mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.Boarding;
            // Training takes the place of Favorite here. Favourited crew can be picked, but crew
            // already in training are not listed.
            mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.Training;
            mainPanel.leftCharacterListOptionTap.Init();
            mainPanel.SetTitle(34, PiratesManagePanel.UIPosType.Center);
            mainPanel.preStateButton.SetActive(true);
            // This single selection matches OnSelectCoin, which keeps at most one pick.
            mainPanel.EnableSelectionNum(1);
            mainPanel.ConfirmButton.SetActive(true);
        }

        public override void OnFirstState()
        {
            // The right list is initialised only on the first entry into this state.
            mainPanel.rightCharacterListTap.Init();
        }

        /// <summary>
        /// One crew member at a time: a new pick replaces the earlier one.
        /// </summary>
        public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
        {
            if (slot.isSelected)
            {
                mainPanel.rightCharacterListTap.RemoveSelectedCharacter(slot);
                slot.Deselect();
                return;
            }
            // Clearing first leaves at most one entry, so SelectSlotList[0] in OnConfirm is the
            // current pick.
            mainPanel.rightCharacterListTap.Clear();
            mainPanel.rightCharacterListTap.AddSelectedCharacter(slot);
            slot.Select(UIPiratesManagePirateSlot.SelecterType.Red);
        }

        public override void OnConfirm()
        {
            if (mainPanel.rightCharacterListTap.SelectSlotList.Count == 0)
            {
                // With nothing picked, confirm does nothing and shows no popup.
                return;
            }

            var trainingMsg = new Message.Module.Port.TrainingPirate();
            trainingMsg.CharacterUID = mainPanel.rightCharacterListTap.SelectSlotList[0].Data.schemadata.UID;
            trainingMsg.SlotUID = slotUID;
            Galrolio.Network.Write(trainingMsg, true);

            // The panel returns to training straight after the write and does not wait for a
            // reply.
            BackToTraining();
        }

        public override void PreState()
        {
            BackToTraining();
        }

        public static void BackToTraining()
        {
            // The manage panel is hidden outright, without a closing animation, before training is
            // shown.
            UIManager.Instance.Hide<PiratesManagePanel>();
            UIManager.Instance.Show<PirateTrainingPanel>().Init();
        }
    }
}
