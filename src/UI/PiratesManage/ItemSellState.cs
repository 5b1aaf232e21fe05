/*
 * Handles selling items, either several picked in this state or the single item shown in an open
 * SimpleCardInfoPanel. Selection toggles slots up to twelve. Confirming runs a chain of popups:
 * OnTrySell shows the total gold, CheckGrade warns about high-rank items, CheckLevel warns about
 * levelled items, and SendSellMsg writes one FirePirates message. Each step re-reads the open
 * panels to decide its source, and an open info panel always takes priority over the selection.
 * The reply handler chosen in SendSellMsg then refreshes the list.
 */
using Util;

using UI.Popup;

using Galrolio;
using Schema;
using Metadata;
using Enums;

using Message.Module.Port;



namespace UI.PiratesManage
{
    public class ItemSellState : BaseState
    {
        public override void PreState()
        {
            mainPanel.ChangeState(typeof(ItemListState), null, true);
        }

        /// <summary>
        /// Clears the list selection so that items picked for selling do not carry over into the
        /// next state.
        /// </summary>
        public override void OnExitState()
        {
            mainPanel.preStateButton.SetActive(false);
            mainPanel.ItemClassCullingToggles.SetActive(false);
            mainPanel.DisableAllCountBord();
            
            mainPanel.ConfirmButton.SetActive(false);
            mainPanel.TileText.text = string.Empty;
            mainPanel.GuideText.text = string.Empty;
            mainPanel.rightItemListTap.ClearSelect();
        }

        public override void OnStartState(object data = null)
        {
            mainPanel.ChangeRightPanel(mainPanel.rightItemListTap);
            mainPanel.ToggleActivate(mainPanel.ItemClassCullingToggles, PiratesManagePanel.UIPosType.Left);
            mainPanel.SetTitle(186, PiratesManagePanel.UIPosType.Left);
            mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 444)).GetText();
            mainPanel.preStateButton.SetActive(true);
            // The selection limit of 12 shown here matches the cap that OnSelectCoin enforces.
            mainPanel.EnableSelectionNum(12);
            mainPanel.ConfirmButton.SetActive(true);
        }

        /// <summary>
        /// A tap toggles the slot: a selected slot leaves the selection list and loses its
        /// selecter; any other slot is added with a red selecter while under the cap.
        /// </summary>
        public override void OnSelectCoin(UIPiratesManageItemSlot slot)
        {
            if ((mainPanel == null))
                return;

            // 선택해제
            if (slot.isSelected)
            {
                mainPanel.rightItemListTap.RemoveSelectItem(slot);
                slot.Deselect();
                return;
            }
            // 선택 최대치 초과
            if (mainPanel.rightItemListTap.SelectSlotList.Count >= 12)
            {
                // Because of the cap of 12, a thirteenth pick only shows a warning and leaves the
                // selection unchanged.
                UIPopup panel = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle style = panel.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, TextCategory.System, 194);
                return;
            }

            // 선택 추가
            mainPanel.rightItemListTap.AddSelectItem(slot);
            slot.Select(UIPiratesManageItemSlot.SelecterType.Red);
        }

        public override void OnConfirm()
        {
            //아이템이 하나도 선택되지 않았을 때
            if (mainPanel.rightItemListTap.SelectSlotList.Count == 0)
            {
                UIPopup panel = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle style = panel.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, TextCategory.System, 192);
                return;
            }

            OnTrySell();
        }

        /// <summary>
        /// Totals the sale gold and asks for confirmation. An open info panel prices only its own
        /// item. Otherwise the selected slots are priced, but only while the manage panel is in
        /// this state; in any other case no popup appears. Each price is the Gold of the Sale row
        /// keyed by the Pirate inventory type and the item's rank.
        /// </summary>
        public static void OnTrySell()
        {
            Util.Debug.Log("OnClickSell");

            // 판매 비용 계산
            int price = 0;
            SimpleCardInfoPanel popupPanel = null;
            PiratesManagePanel mainPanel = null;

            if (UIManager.Instance.TryGetPanel<SimpleCardInfoPanel>(out popupPanel))
            {
                Sale sale = TableDataManager.GetMetadata<Metadata.Sale>(new Sale.Key(CardMeta.InventoryType.Pirate, popupPanel.itemData.GetRank()));
                // For a single item, a missing Sale row cancels the sale before any popup is
                // shown.
                if (sale == null)
                    return;
                price += sale.Gold;
            }
            else if (UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel) &&
                mainPanel.CurState.GetType() == typeof(ItemSellState))
            {
                for (int i = 0; i < mainPanel.rightItemListTap.SelectSlotList.Count; i++)
                {
                    UIPiratesManageItemSlot itemSlot = mainPanel.rightItemListTap.SelectSlotList[i];
                    if (itemSlot == null)
                        continue;
                    if (itemSlot.Data == null)
                        continue;
                    Sale sale = TableDataManager.GetMetadata<Metadata.Sale>(new Sale.Key(CardMeta.InventoryType.Pirate, itemSlot.Data.GetRank()));
                    // For several items, a null slot, missing data or missing row adds nothing.
                    // For example, items whose rows give 100, 100 and 250 gold total 450.
                    if (sale == null)
                        continue;
                    price += sale.Gold;
                }
            }
            else
            {
                return;
            }

            UIPopup panel = UIManager.Instance.Create<UIPopup>();
            DefualtPopupStyle style = panel.Init(UIPopup.PopupStyle.CommonOkCancel);
            // Button 0 starts the CheckGrade, CheckLevel, SendSellMsg chain, and the total is
            // substituted into the confirmation text.
            style.AddButtonEvent(0, CheckGrade, true);
            style.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 310)).GetSubstituteText(price));
        }

        /// <summary>
        /// Second step of the chain. It uses the same source order as OnTrySell and stops at the
        /// first item that needs a rank warning. If every item passes, it moves straight on to
        /// CheckLevel. It returns early when the manage panel is closed, even for a single sale
        /// started from the info panel.
        /// </summary>
        public static void CheckGrade()
        {
            PiratesManagePanel mainPanel = null;
            SimpleCardInfoPanel popupPanel = null;

            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel)) return;
            
            if (UIManager.Instance.TryGetPanel<SimpleCardInfoPanel>(out popupPanel))
            {
                if (!CheckGrade(popupPanel.itemData))
                    return;
            }
            else if (mainPanel.CurState.GetType() == typeof(ItemSellState))
            {
                foreach (var slot in mainPanel.rightItemListTap.SelectSlotList)
                {
                    if (!CheckGrade(slot.Data))
                        return;
                }
            }

            CheckLevel();
            return;
        }

        /// <summary>
        /// Rank 3 or higher opens a warning whose button 0 continues to CheckLevel, so one
        /// confirmation covers the ranks of all remaining selected items. Rank 2 passes without a
        /// popup.
        /// </summary>
        private static bool CheckGrade(Data.Item data)
        {
            if (data.GetRank() >= 3)
            {
                UIPopup panel = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle style = panel.Init(UIPopup.PopupStyle.CommonOkCancel);
                style.AddButtonEvent(0, CheckLevel ,true);
                style.SetText(0, Enums.TextCategory.System, 311);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Third step. Any item with a level above 0 opens a warning and halts the loop; if none
        /// has, SendSellMsg runs at once.
        /// </summary>
        public static void CheckLevel()
        {
            PiratesManagePanel mainPanel = null;
            SimpleCardInfoPanel popupPanel = null;

            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel)) return;

            if (UIManager.Instance.TryGetPanel<SimpleCardInfoPanel>(out popupPanel))
            {
                if (!CheckLevel(popupPanel.itemData))
                    return;
            }
            else if (mainPanel.CurState.GetType() == typeof(ItemSellState))
            {
                foreach (var slot in mainPanel.rightItemListTap.SelectSlotList)
                {
                    if (!CheckLevel(slot.Data))
                        return;
                }
            }

            SendSellMsg();
        }

        private static bool CheckLevel(Data.Item data)
        {
            if (data.GetLevel() > 0)
            {
                UIPopup panel = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle style = panel.Init(UIPopup.PopupStyle.CommonOkCancel);
                // Confirming this warning goes straight to sending, so the levels of the remaining
                // selected items are not checked again.
                style.AddButtonEvent(0, SendSellMsg, true);
                style.SetText(0, Enums.TextCategory.System, 510);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one FirePirates message holding the UID of every item being sold. It also picks
        /// the matching reply handler: the single handler for the info panel item, or the multi
        /// handler for the selected slots. The handler is stored in NetworkCalback before
        /// Network.Write is called.
        /// </summary>
        public static void SendSellMsg()
        {
            PiratesManagePanel mainPanel = null;
            SimpleCardInfoPanel popupPanel = null;

            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel)) return;

            var message = new FirePirates();
            if (UIManager.Instance.TryGetPanel<SimpleCardInfoPanel>(out popupPanel))
            {
                message.UIDs.Add(popupPanel.itemData.schemadata.UID);
                mainPanel.NetworkCalback = ReciveSingleSellMessege;
            }
            else if (mainPanel.CurState.GetType() == typeof(ItemSellState))
            {
                // 판매 메세지 보내기
                foreach (var slot in mainPanel.rightItemListTap.SelectSlotList)
                {
                    message.UIDs.Add(slot.Data.schemadata.UID);
                }
                mainPanel.NetworkCalback = ReciveMultiSellMessege;
            }
            Network.Write<FirePirates>(message, true);
        }

        /// <summary>
        /// Reply to a single sale: refreshes the left option tab and closes the info panel that
        /// started the sale.
        /// </summary>
        private static void ReciveSingleSellMessege()
        {
            PiratesManagePanel mainPanel = null;

            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel)) return;
            mainPanel.leftItemListOptionTap.RefreshUI();
            UIManager.Instance.Hide<SimpleCardInfoPanel>();
        }

        /// <summary>
        /// Reply to a multi sale: empties the selection, so the next sale starts with no picks, and
        /// refreshes the left option tab.
        /// </summary>
        private static void ReciveMultiSellMessege()
        {
            PiratesManagePanel mainPanel = null;

            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel)) return;
            mainPanel.rightItemListTap.ClearSelect();
            mainPanel.leftItemListOptionTap.RefreshUI();
        }
    }
}
