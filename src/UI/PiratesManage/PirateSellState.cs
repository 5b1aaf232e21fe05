using System.Collections.Generic;
using UI.Popup;
using Enums;
using Message.Module.Port;

namespace UI.PiratesManage
{
    /// <summary>
    /// Multi-select release of up to 12 crew members, confirmed through warning popups; from the
    /// info state the shown crew member alone is released.
    /// </summary>
    public class PirateSellState : BaseState
    {
        public override void PreState()
        {
            mainPanel.ChangeState(typeof(PirateListState), null, true);
        }

        public override void OnExitState()
        {
            // This undoes everything OnStartState set, including both culling options, which go
            // back to None and re-initialise the list.
            mainPanel.preStateButton.SetActive(false);
            mainPanel.PirateClassCullingToggles.SetActive(false);
            mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
            mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
            mainPanel.leftCharacterListOptionTap.Init();
            mainPanel.DisableAllCountBord();
            mainPanel.ConfirmButton.SetActive(false);
            mainPanel.TileText.text = string.Empty;
            mainPanel.GuideText.text = string.Empty;
            mainPanel.rightCharacterListTap.Clear();
        }

        public override void OnStartState(object data = null)
        {
            mainPanel.ChangeLeftPanel(mainPanel.leftCharacterListOptionTap);
            mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
            mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Left);
            // Crew aboard, in a preset or favourited cannot be released, so they are not listed.
            mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.Boarding;
            mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.Favorite;
            mainPanel.leftCharacterListOptionTap.Init();
            mainPanel.SetTitle(186, PiratesManagePanel.UIPosType.Left);
            mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 444)).GetText();
            mainPanel.preStateButton.SetActive(true);
            // This count must match the cap of 12 checked in OnSelectCoin.
            mainPanel.EnableSelectionNum(12);
            mainPanel.ConfirmButton.SetActive(true);
        }

        public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
        {
            // Tapping a crew member who is already selected removes them from the right list and
            // clears their mark.
            if (slot.isSelected)
            {
                mainPanel.rightCharacterListTap.RemoveSelectedCharacter(slot);
                slot.Deselect();
                return;
            }
            // The cap of 12 must match EnableSelectionNum(12) in OnStartState. A thirteenth pick
            // only shows a popup.
            if (mainPanel.rightCharacterListTap.SelectSlotList.Count >= 12)
            {
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, TextCategory.System, 194);
                return;
            }
            mainPanel.rightCharacterListTap.AddSelectedCharacter(slot);
            slot.Select(UIPiratesManagePirateSlot.SelecterType.Red);
        }

        public override void OnConfirm()
        {
            // With nothing selected, a notice is shown and no price popup appears.
            if (mainPanel.rightCharacterListTap.SelectSlotList.Count == 0)
            {
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, TextCategory.System, 192);
                return;
            }

            OnTrySell();
        }

        /// <summary>
        /// The crew members to release: the one shown in the info state, or the selected slots.
        /// </summary>
        static List<Data.Card> GetSellList()
        {
            PiratesManagePanel mainPanel = null;
            List<Data.Card> list = new List<Data.Card>();
            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel))
                return list;

            // Which crew are sold depends on the panel's current state. Any state other than these
            // two gives an empty list.
            if (mainPanel.CurState.GetType() == typeof(PirateInfoState))
            {
                list.Add(mainPanel.leftCurrentCharacterInfoTap.data);
            }
            else if (mainPanel.CurState.GetType() == typeof(PirateSellState))
            {
                foreach (var slot in mainPanel.rightCharacterListTap.SelectSlotList)
                {
                    list.Add(slot.Data);
                }
            }
            return list;
        }

        public static void OnTrySell()
        {
            List<Data.Card> list = GetSellList();
            // The list is empty when the panel is gone or is in neither state. No popup is shown
            // then.
            if (list.Count == 0)
                return;

            // Sale rows are keyed by the Pirate inventory type and grade; a missing row adds nothing.
            int price = 0;
            // The total is the sum of the sale rows per card. For example, three cards whose row
            // gives 100 gold each make a price of 300.
            foreach (Data.Card card in list)
            {
                Metadata.Sale sale = TableDataManager.GetMetadata<Metadata.Sale>(new Metadata.Sale.Key(CardMeta.InventoryType.Pirate, card.Rank.Grade));
                if (sale != null)
                    price += sale.Gold;
            }

            DefualtPopupStyle style = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
            // Only button 0 is wired, and it leads to CheckGrade. The sale is sent only from
            // there.
            style.AddButtonEvent(0, CheckGrade, true);
            style.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 310)).GetSubstituteText(price));
        }

        /// <summary>
        /// A grade of 3 or higher asks once more before the release is sent.
        /// </summary>
        public static void CheckGrade()
        {
            // The list is read again here rather than kept from the price popup, so it reflects
            // the selection at the time of the click.
            foreach (Data.Card card in GetSellList())
            {
                // The first card of grade 3 or higher is enough to show one extra popup. Below
                // that, the release is sent at once.
                if (card.Rank.Grade >= 3)
                {
                    DefualtPopupStyle style = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
                    style.AddButtonEvent(0, SendSellMsg, true);
                    style.SetText(0, TextCategory.System, 311);
                    return;
                }
            }

            SendSellMsg();
        }

        public static void SendSellMsg()
        {
            PiratesManagePanel mainPanel = null;
            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel))
                return;

            var message = new FirePirates();
            foreach (Data.Card card in GetSellList())
            {
                message.UIDs.Add(card.schemadata.UID);
            }
            // The callback is chosen by the same state check that GetSellList uses, and it is
            // stored on the panel before the message is written.
            if (mainPanel.CurState.GetType() == typeof(PirateInfoState))
                mainPanel.NetworkCalback = ReciveSingleSellMessege;
            else
                mainPanel.NetworkCalback = ReciveMultiSellMessege;
            Galrolio.Network.Write<FirePirates>(message, true);
        }

        static void ReciveSingleSellMessege()
        {
            PiratesManagePanel mainPanel = null;
            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel))
                return;
            // The shown crew member is gone, so the list comes back.
            mainPanel.ChangeState(typeof(PirateListState), null, true);
        }

        static void ReciveMultiSellMessege()
        {
            PiratesManagePanel mainPanel = null;
            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel))
                return;
            // A multi-release stays in the sell state. The selection is cleared and the crew count
            // is taken from the user data.
            mainPanel.rightCharacterListTap.Clear();
            mainPanel.characterNum.SetNum(UserDataManager.Instance.CharacterDatas.Count);
        }
    }
}
