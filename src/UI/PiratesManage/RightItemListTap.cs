/*
 * Keeps one slot object for each owned item under listPivot, with AcquireSlots in the enumeration
 * order of UserDataManager.Instance.ItemDatas and GradeSlots ordered by rank. RefreshUI either
 * starts InsertCoinIntoList on the main panel to build or reuse slots entry by entry, or reorders
 * the existing children from the list that matches the current sort option. The
 * isProsseceCreateSlots and refreshCoroutine flags let a refresh that arrives during a build
 * restart that build. AddSlot can mark weapon slots unusable when OnlyEnabledClass restricts the
 * list to one class, and SelectSlotList mirrors the current selection into the panel's
 * selected-count display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PiratesManage
{
    public class RightItemListTap : ChildPanel {
        /// <summary>
        /// Holds acquisition order only after InsertCoinIntoList finishes; during a build it holds
        /// the order in which slots are placed on screen. GetSlot searches this list.
        /// </summary>
        public List<UIPiratesManageItemSlot> AcquireSlots = new List<UIPiratesManageItemSlot>();
        public List<UIPiratesManageItemSlot> GradeSlots = new List<UIPiratesManageItemSlot>();
        public List<UIPiratesManageItemSlot> SelectSlotList = new List<UIPiratesManageItemSlot>();

        public static GradeComparer GradeCompare = new GradeComparer();

        [SerializeField] UIPiratesManageItemSlot coinSlotPrefap;

        [SerializeField]
        public Transform SelecterParent;

        [SerializeField]
        Transform listPivot;

        Scrollbar scrollbar;

        /// <summary>
        /// Slots parked by RefreshCoroutineSortDatas, so a rebuild can reactivate them by UID
        /// instead of instantiating new ones.
        /// </summary>
        List<UIPiratesManageItemSlot> createdSlotList;

        /// <summary>
        /// キャラ指定する場合に使われます(CharacterLimit)
        /// </summary>
        public Enums.CardMeta.ClassType OnlyEnabledClass = Enums.CardMeta.ClassType.None;

        /// <summary>
        /// ソートされたデータ
        /// </summary>
        List<Data.Item> sortedDatas;
        PiratesManagePanel mainPanel;

        /// <summary>
        /// リストは変更を行われたか
        /// </summary>
        bool listChanged;

        /// <summary>
        /// True while InsertCoinIntoList runs; RefreshUI checks it and hands reordering to the
        /// coroutine.
        /// </summary>
        bool isProsseceCreateSlots;
        /// <summary>
        /// Asks the running coroutine to re-sort its data and restart from the first entry.
        /// </summary>
        bool refreshCoroutine;

        public bool IsOpend;

        void Awake()
        {
            scrollbar = transform.GetComponentInChildren<Scrollbar>();
        }

        /// <summary>
        /// If the main panel is already open, its close animation plays and listChanged is set
        /// before the usual refresh, which plays the open animation again.
        /// </summary>
        public void Init()
        {
            if (UIManager.Instance.Get<PiratesManagePanel>().isOpened)
            {
                UIManager.Instance.Get<PiratesManagePanel>().PlayClose();

                listChanged = true;
            }

            RefreshUI();
        }

        public override void RefreshUI()
        {
            // The first refresh resolves the main panel and marks the tab open; AddSlot creates
            // nothing until then.
            if (mainPanel == null)
            {
                mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
                IsOpend = true;
            }

            if (mainPanel.IsReturn)
            {
                mainPanel.PlayOpen();
                return;
            }

            // While this tab is active, the shared counters show the item count and the item
            // storage size.
            mainPanel.characterNum.SetNum(UserDataManager.Instance.ItemDatas.Count);
            mainPanel.storageSize.SetNum(UserDataManager.Instance.ItemStoageSize);

            ClearSelect();

            scrollbar.value = 1.0f;

            mainPanel.PlayOpen();

            // No slots yet means a full build, run as a coroutine owned by the main panel. With
            // slots present, a running build is flagged to restart; otherwise the existing slots
            // are reordered and refiltered.
            if (AcquireSlots.Count == 0)
            {
                mainPanel.StartCoroutine(InsertCoinIntoList());
            }
            else
            {
                if (isProsseceCreateSlots)
                {
                    refreshCoroutine = true;
                }
                else
                {
                    SortSlots();

                    RefreshCoinEnable();
                }
            }
        }

        /// <summary>
        /// Sorts GradeSlots by rank, then lays out listPivot's children from the acquire list or
        /// the grade list, according to the current option.
        /// </summary>
        public void SortSlots()
        {
            GradeSlots.Sort(GradeCompare);

            switch (mainPanel.leftItemListOptionTap.CurSort)
            {
                case LeftItemListOptionTap.SortType.Acquire:
                SortSlots(mainPanel.leftItemListOptionTap.SortReverse, AcquireSlots);
                break;
                case LeftItemListOptionTap.SortType.Grade:
                SortSlots(mainPanel.leftItemListOptionTap.SortReverse, GradeSlots);
                break;
            }
        }

        /// <summary>
        /// Each slot is moved to sibling 0 in turn, so the last one moved ends up on top: walking
        /// [A,B,C] backwards gives A,B,C, and walking forwards gives C,B,A.
        /// </summary>
        void SortSlots(bool isRevirse, List<UIPiratesManageItemSlot> soredSlots)
        {
            if (isRevirse)
            {
                for (int i = 0; i < soredSlots.Count; i++)
                {
                    soredSlots[i].transform.SetSiblingIndex(0);
                }
            }
            else
            {
                for (int i = soredSlots.Count - 1; i >= 0; i--)
                {
                    soredSlots[i].transform.SetSiblingIndex(0);
                }
            }
        }

        /// <summary>
        /// Applies the option tab's filter to every slot's active state without changing the order.
        /// </summary>
        public void RefreshCoinEnable()
        {
            for (int i = 0; i < AcquireSlots.Count; i++)
            {
                AcquireSlots[i].gameObject.SetActive(mainPanel.leftItemListOptionTap.CheckSlotEnable(AcquireSlots[i].Data));
            }
        }

        /// <summary>
        /// Parks every current slot, hidden, in createdSlotList, empties both slot lists and
        /// rebuilds sortedDatas from ItemDatas in the current sort order.
        /// </summary>
        public void RefreshCoroutineSortDatas()
        {
            if (createdSlotList == null)
            {
                createdSlotList = new List<UIPiratesManageItemSlot>();
            }

            for (int i = 0; i < AcquireSlots.Count; i++)
            {
                AcquireSlots[i].gameObject.SetActive(false);
                createdSlotList.Add(AcquireSlots[i]);
            }

            AcquireSlots = new List<UIPiratesManageItemSlot>();
            GradeSlots = new List<UIPiratesManageItemSlot>();
            sortedDatas = new List<Data.Item>();

            foreach (var matchData in UserDataManager.Instance.ItemDatas)
            {
                sortedDatas.Add(matchData.Value.Data);
            }

            // Acquire order is the dictionary's enumeration order; grade order uses the item
            // data's own comparer, and the reverse covers descending order.
            switch (mainPanel.leftItemListOptionTap.CurSort)
            {
                case LeftItemListOptionTap.SortType.Acquire:
                break;
                case LeftItemListOptionTap.SortType.Grade:
                sortedDatas.Sort(Data.Item.GradeCompare);
                break;
            }

            if (mainPanel.leftItemListOptionTap.SortReverse)
            {
                sortedDatas.Reverse();
            }
        }

        /// <summary>
        /// Returns the first parked slot with the given UID after reapplying the filter to it, or
        /// null if there is none.
        /// </summary>
        private UIPiratesManageItemSlot CheckCreatedSlotList(int curUid)
        {
            if (createdSlotList == null)
            {
                return null;
            }

            for (int i = 0; i < createdSlotList.Count; i++)
            {
                if (createdSlotList[i].Data.schemadata.UID == curUid)
                {
                    createdSlotList[i].gameObject.SetActive(mainPanel.leftItemListOptionTap.CheckSlotEnable(createdSlotList[i].Data));

                    return createdSlotList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// コインを1枚ずつ挿入
        /// </summary>
        IEnumerator InsertCoinIntoList()
        {
            // Reused slots are placed without waiting, while each new slot costs one frame.
            isProsseceCreateSlots = true;

            RefreshCoroutineSortDatas();

            for (int i = 0; i < sortedDatas.Count; i++)
            {
                // A restart parks what was placed so far and re-sorts the data; the loop then
                // continues from index 0.
                if (refreshCoroutine)
                {
                    RefreshCoinEnable();
                    RefreshCoroutineSortDatas();
                    refreshCoroutine = false;
                    i = 0;
                }

                var slot = CheckCreatedSlotList(sortedDatas[i].schemadata.UID);
                if (slot != null)
                {
                    // Moving the reused slot to index childCount places it last, matching the
                    // order of sortedDatas.
                    slot.transform.SetSiblingIndex(listPivot.childCount);

                    AcquireSlots.Add(slot);
                    GradeSlots.Add(slot);

                    if (mainPanel.CurState != null)
                    {
                        mainPanel.CurState.OnCreateCoin(slot);
                    }
                }
                else
                {
                    // When called from the coroutine, AddSlot leaves counters and ordering to this
                    // loop; SetParent appends the new slot as the last child, so it also follows
                    // sortedDatas.
                    slot = AddSlot(sortedDatas[i], true);
                    if (SelectSlotList.Contains(slot))
                    {
                        slot.Select(UIPiratesManageItemSlot.SelecterType.Purple);
                    }

                    yield return new WaitForEndOfFrame();
                }

            }

            // AcquireSlots is rebuilt in ItemDatas enumeration order by finding each UID among
            // GradeSlots. Items without a slot are logged and skipped, including any that AddSlot
            // rejected for a zero UID.
            AcquireSlots.Clear();

            foreach (var matchData in UserDataManager.Instance.ItemDatas)
            {
                var cardData = matchData.Value.Data;

                UIPiratesManageItemSlot slot = null;

                for (int i = 0; i < GradeSlots.Count; i++)
                {
                    if (GradeSlots[i].Data.schemadata.UID != cardData.schemadata.UID)
                    {
                        continue;
                    }

                    slot = GradeSlots[i];
                    break;
                }

                if (slot == null)
                {
                    Util.Debug.LogError("SortError");
                    continue;
                }

                AcquireSlots.Add(slot);
            }
            // GradeSlots was filled in display order, so it is re-sorted by rank before the flag
            // clears.
            GradeSlots.Sort(GradeCompare);
            isProsseceCreateSlots = false;
        }

        /// <summary>
        /// Creates a slot for one item and appends it to both lists. It returns null if the tab has
        /// not been refreshed yet, the data is null, or the UID is 0.
        /// </summary>
        public UIPiratesManageItemSlot AddSlot(Data.Item data, bool addFromCoroutine = false)
        {
            if (!IsOpend)
            {
                return null;
            }

            if (data == null)
            {
                return null;
            }

            if (data.schemadata.UID == 0)
            {
                return null;
            }

            var slot = Instantiate(coinSlotPrefap);

            slot.transform.SetParent(listPivot, false);
            slot.Init(data, true);

            slot.gameObject.SetActive(mainPanel.leftItemListOptionTap.CheckSlotEnable(data));

            // When a class restriction is set, a weapon item without piece metadata whose class
            // differs from OnlyEnabledClass is still listed but marked unusable; other items are
            // unaffected.
            if (OnlyEnabledClass != Enums.CardMeta.ClassType.None)
            {
                if (data.pieceMetadata == null && slot.Data.metadata.CharType == Enums.CardMeta.CardType.Weapon)
                {
                    if (OnlyEnabledClass != slot.Data.metadata.Class)
                    {
                        slot.Unable();
                    }
                }
            }
            AcquireSlots.Add(slot);
            GradeSlots.Add(slot);

            if (mainPanel.CurState != null)
            {
                mainPanel.CurState.OnCreateCoin(slot);
            }

            // The coroutine handles counters and ordering for the slots it creates.
            if (addFromCoroutine)
            {
                return slot;
            }

            mainPanel.characterNum.SetNum(UserDataManager.Instance.ItemDatas.Count);
            mainPanel.storageSize.SetNum(UserDataManager.Instance.ItemStoageSize);

            GradeSlots.Sort(GradeCompare);

            // The sibling index is the slot's index in the list for the current sort, or Count - 1
            // - index when reversed. For example, with 4 grade slots and the new one at index 0 in
            // reverse order, it goes to sibling 3. In acquire order the slot is last, so it goes
            // to the end, or to the top when reversed.
            switch (mainPanel.leftItemListOptionTap.CurSort)
            {
                case LeftItemListOptionTap.SortType.Acquire:
                if (!mainPanel.leftItemListOptionTap.SortReverse)
                {
                    slot.transform.SetSiblingIndex(AcquireSlots.IndexOf(slot));
                }
                else
                {
                    slot.transform.SetSiblingIndex(AcquireSlots.Count - 1 - AcquireSlots.IndexOf(slot));
                }
                break;
                case LeftItemListOptionTap.SortType.Grade:
                if (mainPanel.leftItemListOptionTap.SortReverse)
                {
                    slot.transform.SetSiblingIndex(GradeSlots.Count - 1 - GradeSlots.IndexOf(slot));
                }
                else
                {
                    slot.transform.SetSiblingIndex(GradeSlots.IndexOf(slot));
                }
                break;
            }

            return slot;
        }

        /// <summary>
        /// Removes the slot found by UID from both lists and destroys it; unknown UIDs are ignored.
        /// </summary>
        public void RemoveSlot(int uid)
        {
            var coin = GetSlot(uid);

            if (coin == null)
            {
                return;
            }

            AcquireSlots.Remove(coin);
            GradeSlots.Remove(coin);

            Destroy(coin.gameObject);
        }

        /// <summary>
        /// Returns false when no slot has the UID; otherwise redraws the slot, reapplies the filter
        /// and returns true.
        /// </summary>
        public bool RefreshSlot(int uid)
        {
            var coin = GetSlot(uid);

            if (coin == null)
            {
                return false;
            }

            coin.RefreshUI();

            coin.gameObject.SetActive(mainPanel.leftItemListOptionTap.CheckSlotEnable(coin.Data));

            return true;
        }

        /// <summary>
        /// Deselects and clears all selected items and shows zero selected; it runs on each full
        /// refresh.
        /// </summary>
        public void ClearSelect()
        {
            for (int i = 0; i < SelectSlotList.Count; i++)
            {
                UIPiratesManageItemSlot slot = SelectSlotList[i];
                slot.Deselect();
            }
            SelectSlotList.Clear();

            mainPanel.curSelectPirateNum.SetNum(SelectSlotList.Count);
        }

        /// <summary>
        /// 該当するスロットを獲得
        /// </summary>
        public UIPiratesManageItemSlot GetSlot(int uid)
        {
            for (int i = 0; i < AcquireSlots.Count; i++)
            {
                if (uid != AcquireSlots[i].Data.schemadata.UID)
                {
                    continue;
                }

                return AcquireSlots[i];
            }

            return null;
        }

        /// <summary>
        /// Appends the slot without a duplicate check and always returns true.
        /// </summary>
        public bool AddSelectItem(UIPiratesManageItemSlot slot)
        {
            SelectSlotList.Add(slot);
            mainPanel.curSelectPirateNum.SetNum(SelectSlotList.Count);

            return true;
        }

        /// <summary>
        /// Removes the first occurrence, if there is one, and always returns true.
        /// </summary>
        public bool RemoveSelectItem(UIPiratesManageItemSlot slot)
        {
            SelectSlotList.Remove(slot);
            mainPanel.curSelectPirateNum.SetNum(SelectSlotList.Count);

            return true;
        }

        /// <summary>
        /// Only a close that is not a state change refreshes the list.
        /// </summary>
        public override void OnPanelClosed(bool isChangeState)
        {
            if (isChangeState)
            {
                return;
            }

            RefreshUI();
        }

        /// <summary>
        /// Orders items by GetRank ascending with no tie-breaker. List.Sort is not stable, so items
        /// with equal ranks can change places between sorts.
        /// </summary>
        public class GradeComparer : IComparer<UIPiratesManageItemSlot>
        {
            public int Compare(UIPiratesManageItemSlot pA, UIPiratesManageItemSlot pB)
            {
                return pA.Data.GetRank().CompareTo(pB.Data.GetRank());
            }
        }
    }
}
