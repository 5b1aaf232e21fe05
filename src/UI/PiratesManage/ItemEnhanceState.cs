/*
 * Lets the player pick a weapon or armor item and open a scroll picker for enhancing it. Entering
 * the state shows a back button and guide text and locks the left item filters, and leaving clears
 * that lock. Tapping an item goes through TrySelectScrollPanelOpen. That method first asks
 * IsMaxEnhanced whether a next level row exists, then gathers matching scrolls from the user's
 * items and hands them to ItemSelectScrollPanel. A popup is shown instead when no next level
 * exists or no scroll matches.
 */
using System.Collections.Generic;
using System.Linq;

using Util;

using UnityEngine;

using UI.Popup;

using Galrolio;
using Schema;
using Metadata;
using Enums;

using Message.Module.Port;
using UnityEngine.UI;

namespace UI.PiratesManage
{
    public class ItemEnhanceState : BaseState
    {
        private Data.Item enhancedItem;

        public override void OnExitState()
        {
            mainPanel.preStateButton.SetActive(false);
            mainPanel.leftItemListOptionTap.ClearFixTypeCulling();
        }

        public override void OnStartState(object data = null)
        {
            mainPanel.preStateButton.SetActive(true);
            mainPanel.SetTitle(9, PiratesManagePanel.UIPosType.Left);
            mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 655)).GetText();
            mainPanel.ChangeRightPanel(mainPanel.rightItemListTap);
            // The All, Food and Etc type filters are fixed here; OnExitState undoes this with
            // ClearFixTypeCulling.
            mainPanel.leftItemListOptionTap.FixTypeCulling( LeftItemListOptionTap.ItemTypeFilterType.All );
            mainPanel.leftItemListOptionTap.FixTypeCulling( LeftItemListOptionTap.ItemTypeFilterType.Food);
            mainPanel.leftItemListOptionTap.FixTypeCulling( LeftItemListOptionTap.ItemTypeFilterType.Etc);
            // A Unity Toggle raises onValueChanged only when isOn actually changes. So when the
            // equip toggle is already on, the list is refreshed directly; otherwise switching it
            // on is left to do the work.
            if (mainPanel.leftItemListOptionTap.EquipItemTypeToggle.isOn)
            {
                mainPanel.leftItemListOptionTap.RefreshUI();
            }
            else
            {
                mainPanel.leftItemListOptionTap.EquipItemTypeToggle.isOn = true;
            }
        }

        public override void OnSelectCoin(UIPiratesManageItemSlot slot)
        {
            // Only weapon and armor items react to a tap, and only while enhancedItem is null.
            if(enhancedItem == null)
            {
                if(slot.Data.metadata.CharType == CardMeta.CardType.Weapon
                || slot.Data.metadata.CharType == CardMeta.CardType.Armor)
                {
                    TrySelectScrollPanelOpen(slot.Data);
                }
            }
        }

        public override void PreState()
        {
            mainPanel.ChangeState(typeof(ItemListState), null, true);
        }      

        public static bool IsMaxEnhanced(Data.Item itemData)
        {
            // Looks up the EquipmentLv row for the item's type at one level above its current
            // level. For example, a level 4 weapon needs a Weapon row for level 5. A null row
            // shows the popup and returns false; any found row returns true.
            EquipmentLv nextLv = TableDataManager.GetMetadata<EquipmentLv>(new EquipmentLv.Key(itemData.metadata.CharType, itemData.GetLevel() + 1));
            if (nextLv == null)
            {
                // 최대 강화상태
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, TextCategory.System, 638);
                return false;
            }
            return true;
        }

        public static void TrySelectScrollPanelOpen(Data.Item itemData)
        {
            // Continues only when IsMaxEnhanced returned true, meaning a next level row exists.
            if (!IsMaxEnhanced(itemData))
                return;
            List<Data.Item> scrolls = new List<Data.Item>();
            foreach (var item in UserDataManager.Instance.ItemDatas)
            {
                Data.Item it = item.Value.Data;
                if (it.metadata.CharType != CardMeta.CardType.Scroll)
                    continue;
                // Scrolls are matched by their metadata Cost value: 0 for weapons and 1 for armor.
                // Items of any other type would accept every scroll.
                if (itemData.metadata.CharType == CardMeta.CardType.Weapon && it.metadata.Cost != 0)
                    continue;
                if (itemData.metadata.CharType == CardMeta.CardType.Armor && it.metadata.Cost != 1)
                    continue;
                scrolls.Add(it);
            }
            // With no matching scroll, an OK popup is shown and the picker panel is not opened.
            if (scrolls.Count == 0)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, TextCategory.System, 534);
            }
            else
            {
                ItemSelectScrollPanel GUI = UIManager.Instance.Show<ItemSelectScrollPanel>();
                GUI.Init(itemData, scrolls);
            }
        }
    }
}
