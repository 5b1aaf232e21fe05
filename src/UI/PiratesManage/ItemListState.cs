/*
 * Default browsing state for the item list. On entry it shows the item filter options and the item
 * list, the item class toggles, the item management buttons, the close button, a centered title
 * and the count. On exit it hides these and clears the title. OnFirstState builds the right item
 * list once, and tapping an item opens its info panel.
 */
using UI.Popup;

using Galrolio;
using Schema;
using Metadata;
using Enums;
using UnityEngine.UI;


namespace UI.PiratesManage
{
    public class ItemListState : BaseState
    {
        public override void OnExitState()
        {
            mainPanel.ItemClassCullingToggles.SetActive(false);
            mainPanel.ItemManageButtons.SetActive(false);
            mainPanel.closeButton.SetActive(false);
            mainPanel.DisableAllCountBord();
            mainPanel.TileText.text = string.Empty;
        }

        public override void OnStartState(object data)
        {
            mainPanel.ChangeLeftPanel(mainPanel.leftItemListOptionTap);
            mainPanel.ChangeRightPanel(mainPanel.rightItemListTap);
            mainPanel.ToggleActivate(mainPanel.ItemClassCullingToggles, PiratesManagePanel.UIPosType.Center);
            mainPanel.ItemManageButtons.SetActive(true);
            mainPanel.closeButton.SetActive(true);
            mainPanel.SetTitle(443, PiratesManagePanel.UIPosType.Center);
            mainPanel.closeButton.SetActive(true);
            
            mainPanel.EnablePirateNum();
        }

        public override void OnFirstState()
        {
            mainPanel.rightItemListTap.Init();
        }

        /// <summary>
        /// Opens the item info panel centered, with the assemble, sell, evolution, enhance and use
        /// buttons turned on. The sell and enhance flows in ItemSellState and ItemEnhanceState
        /// detect an open SimpleCardInfoPanel and act on its single item.
        /// </summary>
        public override void OnSelectCoin(UIPiratesManageItemSlot slot)
        {
            var ui = UIManager.Instance.Show<SimpleCardInfoPanel>();
            ui.Init(slot.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            ui.ActivateAssembleButton();
            ui.ActivateSellButton();
            ui.ActivateItemEvolutionButton();
            ui.ActivateEnhanceButton();
            ui.ActivateUserItemUseButton();
        }
    }
}
