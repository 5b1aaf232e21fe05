namespace UI.PiratesManage
{
    /// <summary>
    /// Picks an exp item or skill book from the item list for the shown crew member. When the use
    /// is answered the info state comes back, animating exp up from OriExp.
    /// </summary>
    public class PirateItemUseState : BaseState
    {
        public Data.Item curItemData;
        public int OriExp;

        Data.Card pirateData;
        LeftItemListOptionTap.ItemTypeFilterType lastItemTypeFilter;

        public override void PreState()
        {
            curItemData = null;
            mainPanel.ChangeState(typeof(PirateInfoState), pirateData, true);
        }

        public override void OnExitState()
        {
            mainPanel.preStateButton.SetActive(false);
            mainPanel.TileText.text = string.Empty;
            mainPanel.leftItemListOptionTap.CurItemTypeFilter = lastItemTypeFilter;
        }

        /// <summary>
        /// Without a crew member passed, the one last shown on the info tab is used.
        /// </summary>
        public override void OnStartState(object data = null)
        {
            pirateData = data as Data.Card;
            if (pirateData == null)
            {
                pirateData = mainPanel.leftCurrentCharacterInfoTap.data;
            }
            curItemData = null;

            mainPanel.preStateButton.SetActive(true);
            mainPanel.SetTitle(34, PiratesManagePanel.UIPosType.Center);
            mainPanel.ChangeLeftPanel(mainPanel.leftCurrentCharacterInfoTap);
            mainPanel.ChangeRightPanel(mainPanel.rightItemListTap);
            mainPanel.leftCurrentCharacterInfoTap.Init(pirateData);

            // Only exp items and skill books are listed while this state is on.
            lastItemTypeFilter = mainPanel.leftItemListOptionTap.CurItemTypeFilter;
            mainPanel.leftItemListOptionTap.CurItemTypeFilter = LeftItemListOptionTap.ItemTypeFilterType.Food;
        }

        public override void OnSelectCoin(UIPiratesManageItemSlot slot)
        {
            curItemData = slot.Data;
            OriExp = pirateData.schemadata.Exp;

            var ui = UIManager.Instance.Show<SimpleCardInfoPanel>();
            ui.Init(slot.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            ui.ActivatePirateItemUseButton(pirateData);

            mainPanel.NetworkCalback = RecieveMessege;
        }

        void RecieveMessege()
        {
            UIManager.Instance.Hide<SimpleCardInfoPanel>();
            mainPanel.ChangeState(typeof(PirateInfoState), pirateData, true);
        }
    }
}
