/*
 * Lists the scroll items that can be used on one item, and opens the enhance panel for the scroll
 * the player picks. Init stores the target item and the scroll list, then RefreshUI destroys any
 * earlier slots. It then builds one ItemSelectScrollPanelSlot per scroll from slotPrefap under
 * list, and hands each slot the EquipmentLv row for the item's next level. RefreshSlot and
 * RemoveSlot find a slot by its scroll's schemadata.UID, so a caller can update or drop one row
 * without a rebuild. A slot's Onclick checks scroll count and gold against that row, then either
 * shows a NeedMaterial popup or opens ItemEnhancePanel with this panel's ItemData.
 */
using System.Collections.Generic;
using Enums;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("ItemSelectScrollPanel")]
    public class ItemSelectScrollPanel : UI
    {
        [SerializeField] private Transform list;
        [SerializeField] private ItemSelectScrollPanelSlot slotPrefap;
        /// <summary>
        /// Target item; slots read it back through UIManager.Get when clicked, so it must stay set
        /// while the panel is open.
        /// </summary>
        public Data.Item ItemData;
        private List<Data.Item> scrollDatas;
        private List<ItemSelectScrollPanelSlot> slots = new List<ItemSelectScrollPanelSlot>();

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public int SlotCounter { get { return slots.Count; } }

        public void Init(Data.Item itemData, List<Data.Item> scrollDatas)
        {
            ItemData = itemData;

            this.scrollDatas = scrollDatas;

            RefreshUI();
        }

        public override void RefreshUI()
        {
            foreach (var slot in slots)
            {
                Destroy(slot.gameObject);
            }
            slots.Clear();

            // The row is looked up for the level above the item's current one (GetLevel() + 1).
            // When no such row exists, meta is null and every slot then ignores clicks.
            var meta = TableDataManager.GetMetadata<Metadata.EquipmentLv>(new Metadata.EquipmentLv.Key(ItemData.metadata.CharType, ItemData.GetLevel() + 1));
            int NextEnhance = 0;
            if (meta != null)
            {
                NextEnhance = meta.ScrollCount;
            }

            foreach (var scrollData in scrollDatas)
            {
                ItemSelectScrollPanelSlot slot = Instantiate(slotPrefap);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position when reparenting under list.
                slot.transform.SetParent(list, false);
                slot.Init(scrollData, meta);
                slot.gameObject.SetActive(true);
                slots.Add(slot);
            }
        }

        public void RefreshSlot(int uid)
        {
            foreach (var slot in slots)
            {
                // Stops at the first slot whose scroll UID matches; a uid with no matching slot
                // changes nothing.
                if (slot.ScrollData.schemadata.UID != uid) continue;
                
                slot.RefreshUI();
                break;
            }
        }

        public void RemoveSlot(int uid)
        {
            ItemSelectScrollPanelSlot removeTarget = null;
            foreach (var slot in slots)
            {
                if (slot.ScrollData.schemadata.UID != uid) continue;

                removeTarget = slot;
                break;
            }

            // The slot leaves the list before its GameObject is destroyed, so SlotCounter and
            // later lookups no longer see it; an unmatched uid is ignored.
            if (removeTarget != null)
            {
                slots.Remove(removeTarget);
                Destroy(removeTarget.gameObject);
            }
        }

        public void OnClickClose()
        {
            // Close is handed to the close animation as its callback instead of hiding the panel
            // at once.
            SyncAnimation.OnCloseAnim(this.gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<ItemSelectScrollPanel>();
        }

    }

    public class ItemSelectScrollPanelSlot : UI
    {
        [SerializeField] private Transform coinSpot;
        [SerializeField] Text haveScrollCountText;
        [SerializeField] Text needScrollCountText;
        [SerializeField] Text enhanceInfoText;
        public Data.Item ScrollData;
        private Metadata.EquipmentLv equipmentLvMeta;
        private int enhanceNeed;
        private UICoinItem coin;
        public void Init(Data.Item scrollData, Metadata.EquipmentLv equipmentLvMeta)
        {
            this.equipmentLvMeta = equipmentLvMeta;
            ScrollData = scrollData;
            // The scroll's own metadata.Hp, when non-zero, is the needed count; otherwise it is
            // the level row's ScrollCount, or 0 without a row. Example: Hp 0 with ScrollCount 3
            // gives 3, while Hp 5 gives 5 whatever the row says.
            enhanceNeed = ScrollData.metadata.Hp == 0 ? (equipmentLvMeta != null ? equipmentLvMeta.ScrollCount : 0) : ScrollData.metadata.Hp;

            haveScrollCountText.text = ScrollData.schemadata.Count.ToString();
            needScrollCountText.text = enhanceNeed.ToString();
            enhanceInfoText.text = ScrollData.metadata.RangeAttackPeriod.ToString() + "~" + ScrollData.metadata.RangeAttackRange.ToString();

            // A new coin widget is created on each Init under coinSpot; the panel rebuilds slots
            // rather than re-initialising them.
            coin = UIManager.Instance.Create<UICoinItem>(coinSpot);
            coin.Init(scrollData, true);
        }

        public override void RefreshUI()
        {
            haveScrollCountText.text = ScrollData.schemadata.Count.ToString();
            needScrollCountText.text = enhanceNeed.ToString();
            enhanceInfoText.text = ScrollData.metadata.RangeAttackPeriod.ToString() + "~" + ScrollData.metadata.RangeAttackRange.ToString();
            coin.RefreshUI();


        }

        public void Onclick()
        {
            // Without a next-level row, a click does nothing.
            if (equipmentLvMeta == null) return;
            //자원 부족 처리
            if (ScrollData.schemadata.Count < enhanceNeed
            || (int)UserDataManager.Instance.GameMoney < equipmentLvMeta.Gold)
            {
                // Both the scroll row and the gold row are filled even when only one is short, so
                // the popup shows each held amount against its need. Example: 2 scrolls held
                // against 3 needed opens the popup even with enough gold.
                var resourceShortUis = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.NeedMaterial) as Popup.NeedMaterial;
                if (resourceShortUis != null)
                {
                    resourceShortUis.SetPrice(0, ScrollData.GetName(), ScrollData.schemadata.Count, enhanceNeed);
                    resourceShortUis.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, equipmentLvMeta.Gold);
                }
                return;
            }
            // The target item comes from the open ItemSelectScrollPanel, so a slot expects to live
            // under that panel.
            UIManager.Instance.Show<ItemEnhancePanel>().Init(UIManager.Instance.Get<ItemSelectScrollPanel>().ItemData, ScrollData);
        }
    }
}
