/*
 * Pages through the card collection of one type (equipment, pirate or skin) under one class
 * filter, 18 entries per page, building a slot for each entry that shows whether it has been
 * collected. Type buttons, filter toggles and page buttons change collectionType, Culling or
 * curPage and then call Refresh, which destroys the current slots and rebuilds the page
 * synchronously. A CorutinChacker token is replaced on every rebuild after Stop is raised on the
 * old one, so a frame-by-frame build still running from an earlier refresh stops adding slots.
 * RefreshCoin lets other code redraw a single slot while the panel is open.
 */
using Message.Module.Port;
using Metadata;
using Override;
using Override.Achievements;
using Enums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UIManager;

namespace UI
{
    [UIAtt("CollectionPanel")]
    public class CollectionPanel : UI
    {
        /// <summary>
        /// Slots per page, and also the divisor for the page count.
        /// </summary>
        const int coinNumInPage = 18;

        [SerializeField]
        private GameObject[] itemVullingButtons;

        [SerializeField]
        private Transform list;

        [SerializeField]
        private CollectionPanelSlot coinPrefap;

        [SerializeField]
        private Toggle allToglle;

        [SerializeField]
        private UIImageText collectedCardNum;

        [SerializeField]
        private UIImageText totalCollectionNum;

        [SerializeField]
        private GameObject toggleList;

        /// <summary>
        /// Holds every slot on the current page; Clear destroys exactly these objects and
        /// RefreshCoin searches them.
        /// </summary>
        List<CollectionPanelSlot> slots = new List<CollectionPanelSlot>();
        List<CollectionPanelSlot> pirateSlots = new List<CollectionPanelSlot>();
        List<CollectionPanelSlot> iteamSlots = new List<CollectionPanelSlot>();

        private CardMeta.CollectionType collectionType;

        CardMeta.ClassFilter Culling = CardMeta.ClassFilter.All;

        /// <summary>
        /// These counts cover only the slots built for the current page, not the whole collection;
        /// Refresh zeroes them.
        /// </summary>
        public int totalCoinNum;
        public int collectedCoinNum;
        private int maxPage;
        private int curPage;
        private CorutinChacker curCorutinChacker;
        private bool refreshing;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickCloseButton();
        }

        public void Init(CardMeta.CollectionType collectionType)
        {
            this.collectionType = collectionType;
            Refresh();
        }

        private void Refresh()
        {
            // Ignores a Refresh that arrives while another is still running in the same call
            // chain.
            if (refreshing)
            {
                return;
            }

            refreshing = true;
            Clear();

            // Item filter buttons are visible only for the equipment collection.
            foreach (var toggle in itemVullingButtons)
            {
                toggle.SetActive(collectionType == CardMeta.CollectionType.Equip);
            }

            // A fresh token is created after Clear has stopped the previous one, so the new build
            // starts with Stop false.
            curCorutinChacker = new CorutinChacker();
            totalCoinNum = 0;
            collectedCoinNum = 0;

            InsertCoinInfoListImm();
            refreshing = false;
        }

        private void InsertCoinInfoListImm()
        {
            var metadatas = TableDataManager.GetMetadatas<Metadata.Card>();
            List<Metadata.Card> curCollection = null;
            if (collectionType == CardMeta.CollectionType.Equip)
            {
                curCollection = Metadata.Card.ItemCollection[Culling];
            }
            else if (collectionType == CardMeta.CollectionType.Pirate)
            {
                curCollection = Metadata.Card.PirateColletion[Culling];
            }
            else if (collectionType == CardMeta.CollectionType.Skin)
            {
                curCollection = Metadata.Card.SkinCollection[Culling];
            }
            // Last zero-based page index; e.g. 40 entries give (40 - 1) / 18 = 2, so pages 0 to 2,
            // while 18 entries give page 0 only.
            maxPage = (curCollection.Count - 1) / coinNumInPage;

            if (curCollection == null)
                return;

            // The first counter shows the one-based current page and the second the page count,
            // e.g. 1 and 3 for 40 entries.
            collectedCardNum.SetNum(curPage + 1);
            totalCollectionNum.SetNum(maxPage + 1);

            // Walks indices from curPage * 18 up to the next page start or the list end; with 40
            // entries, page 2 covers indices 36 to 39.
            for (int i = curPage * coinNumInPage; i < curCollection.Count && i < (curPage + 1) * coinNumInPage; ++i)
            {
                var metadata = curCollection[i];

                if (curCorutinChacker.Stop)
                    return;

                // Entries whose collection type is None are skipped, so a page can show fewer than
                // 18 slots while the page count still includes them.
                if (metadata.Collection == (byte)CardMeta.CollectionType.None)
                {
                    continue;
                }
                var coinSlot = Instantiate(coinPrefap);
                coinSlot.transform.SetParent(list, false);

                // An entry counts as collected when its collection record for the card id is above
                // zero.
                coinSlot.Init(metadata, ((Collection.Instance.GetRecord(metadata.Id)) > 0));
                slots.Add(coinSlot);
                coinSlot.gameObject.SetActive(true);
                totalCoinNum++;

                if (coinSlot.IsCollected)
                    collectedCoinNum++;
            }
        }

        /// <summary>
        /// Builds the same page as the immediate version but yields after each slot, so one slot
        /// appears per frame. It stops early when its own token is told to stop, and marks the
        /// token done only after finishing the page.
        /// </summary>
        private IEnumerator InsertCoinIntoList(CorutinChacker curCorutinChacker)
        {
            var metadatas = TableDataManager.GetMetadatas<Metadata.Card>();
            List<Metadata.Card> curCollection = null;
            if (collectionType == CardMeta.CollectionType.Equip)
            {
                curCollection = Metadata.Card.ItemCollection[Culling];
            }
            else if (collectionType == CardMeta.CollectionType.Pirate)
            {
                curCollection = Metadata.Card.PirateColletion[Culling];
            }
            else if (collectionType == CardMeta.CollectionType.Skin)
            {
                curCollection = Metadata.Card.SkinCollection[Culling];
            }
            maxPage = (curCollection.Count - 1) / coinNumInPage;

            if (curCollection == null)
                yield break;

            collectedCardNum.SetNum(curPage + 1);
            totalCollectionNum.SetNum(maxPage + 1);

            for (int i = curPage * coinNumInPage; i < curCollection.Count && i < (curPage + 1) * coinNumInPage; ++i)
            {
                var metadata = curCollection[i];

                if (curCorutinChacker.Stop)
                    yield break;

                if (metadata.Collection == (byte)CardMeta.CollectionType.None)
                {
                    continue;
                }

                var coinSlot = Instantiate(coinPrefap);
                coinSlot.transform.SetParent(list, false);

                coinSlot.Init(metadata, ((Collection.Instance.GetRecord(metadata.Id)) > 0));
                slots.Add(coinSlot);
                coinSlot.gameObject.SetActive(true);

                totalCoinNum++;

                if (coinSlot.IsCollected)
                    collectedCoinNum++;

                yield return new WaitForEndOfFrame();
            }
            curCorutinChacker.IsDone = true;
        }

        private void Clear()
        {
            // Raising Stop ends any frame-by-frame build still holding this token before its slots
            // are destroyed.
            if (curCorutinChacker != null)
            {
                curCorutinChacker.Stop = true;
            }

            foreach (var curSlot in slots)
            {
                Destroy(curSlot.gameObject);
            }

            slots.Clear();
        }

        public void OnClickPageChange(int amount)
        {

            // The three collection types share the same paging; any other type ignores the click.
            if (collectionType == CardMeta.CollectionType.Equip)
            {
                // The target page is clamped to 0 through maxPage and rebuilt only if it changes;
                // e.g. on page 2 of pages 0 to 2, +1 stays at 2 and nothing happens.
                var tempPage = curPage;
                tempPage += amount;
                tempPage = Mathf.Max(tempPage, 0);
                tempPage = Mathf.Min(tempPage, maxPage);

                if (tempPage != curPage)
                {
                    curPage = tempPage;
                    Refresh();
                }
            }
            else if (collectionType == CardMeta.CollectionType.Pirate)
            {
                var tempPage = curPage;
                tempPage += amount;
                tempPage = Mathf.Max(tempPage, 0);
                tempPage = Mathf.Min(tempPage, maxPage);

                if (tempPage != curPage)
                {
                    curPage = tempPage;
                    Refresh();
                }
            }
            else if (collectionType == CardMeta.CollectionType.Skin)
            {
                var tempPage = curPage;
                tempPage += amount;
                tempPage = Mathf.Max(tempPage, 0);
                tempPage = Mathf.Min(tempPage, maxPage);

                if (tempPage != curPage)
                {
                    curPage = tempPage;
                    Refresh();
                }
            }
            

        }

        public void OnClickCloseButton()
        {
            UIManager.Instance.Hide<CollectionPanel>();
            Metadata.Card.Unbind();
            Metadata.Skill.Unbind();
        }

        public void OnClickSkinStateButton()
        {
            if (collectionType == CardMeta.CollectionType.Skin)
                return;

            // Skins show no filter toggles, and the page resets to 0 for the new list.
            toggleList.SetActive(false);

            curPage = 0;
            collectionType = CardMeta.CollectionType.Skin;
            // When All is already on, the page is rebuilt now. Otherwise turning All on is left to
            // its change callback, which through OnClickAllCulling switches Culling to All and
            // rebuilds.
            if (allToglle.isOn)
            {
                Refresh();
            }
            else
            {
                allToglle.isOn = true;
            }
        }

        public void OnClickPirateStateButton()
        {
            if (collectionType == CardMeta.CollectionType.Pirate)
                return;

            toggleList.SetActive(true);

            curPage = 0;
            collectionType = CardMeta.CollectionType.Pirate;
            if (allToglle.isOn)
            {
                Refresh();
            }
            else
            {
                allToglle.isOn = true;
            }
        }

        public void OnClickItemStateButton()
        {
            if (collectionType == CardMeta.CollectionType.Equip)
                return;

            toggleList.SetActive(true);

            curPage = 0;
            collectionType = CardMeta.CollectionType.Equip;
            if (allToglle.isOn)
            {
                Refresh();
            }
            else
            {
                allToglle.isOn = true;
            }
        }

        public void OnClickAllCulling(bool isToggle)
        {
            // Toggle off-events are ignored, so switching filters rebuilds once, for the toggle
            // being turned on.
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.All);
        }
        public void OnClickRedCulling(bool isToggle)
        {
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.Red);
        }
        public void OnClickBlueCulling(bool isToggle)
        {
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.Blue);
        }

        public void OnClickGreenCulling(bool isToggle)
        {
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.Green);
        }
        public void OnClickGrayCulling(bool isToggle)
        {
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.Gray);
        }
        public void OnClickArmorCulling(bool isToggle)
        {
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.Armor);
        }
        public void OnClickAccessoryCulling(bool isToggle)
        {
            if (!isToggle)
                return;

            CullingRefresh(CardMeta.ClassFilter.Accessory);
        }

        private void CullingRefresh(CardMeta.ClassFilter filter)
        {
            // Picking the same filter again is ignored; a new filter restarts at page 0 because
            // its page count can differ.
            if(Culling == filter)
            {
                return;
            }

            curPage = 0;
            Culling = filter;
            Refresh();

        }

        void OnDestroy()
        {
            // Stops any frame-by-frame build still running so it does not keep adding slots after
            // the panel is destroyed.
            curCorutinChacker.Stop = true;
        }

        public static void RefreshCoin(int id)
        {
            // Does nothing when the panel is not open; otherwise only the first slot with the
            // given card id is redrawn.
            CollectionPanel panel;
            if (!UIManager.Instance.TryGetPanel(out panel))
            {
                return;
            }

            foreach (var slot in panel.slots)
            {
                if (slot.Metadata.Id != id)
                {
                    continue;
                }

                slot.RefreshUI();
                break;
            }
        }

        /// <summary>
        /// Cancellation token shared between a refresh and its build: Refresh sets Stop on the old
        /// token, and the per-frame build sets IsDone when it completes a page.
        /// </summary>
        private class CorutinChacker
        {
            public bool Stop;

            public bool IsDone;
        }

    }
}
