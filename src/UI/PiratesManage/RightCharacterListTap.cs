/*
 * Keeps one slot object for each owned character card under listPivot, in three views:
 * AcquireSlots in the enumeration order of UserDataManager.Instance.CharacterDatas, GradeSlots
 * ordered by grade then metadata Id, and LevelSlots ordered by level. RefreshUI either starts the
 * InsertCoinIntoList coroutine on the main panel, which builds or reuses slots one data entry at a
 * time, or reorders the children of listPivot from the list that matches the current sort option
 * when slots already exist. AddSlot and the coroutine share the isProsseceCreateSlots and
 * refreshCoroutine flags, so a change that arrives during a build restarts that build instead of
 * interleaving with it. SelectSlotList tracks the selection and mirrors its count to the panel's
 * selected-count display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PiratesManage
{
	public class RightCharacterListTap : ChildPanel
	{
        /// <summary>
        /// Holds acquisition order only once InsertCoinIntoList has finished; while it runs, this
        /// list holds slots in the order they are being placed on screen. GetSlot and
        /// RefreshCoinEnable search this list, so a slot missing here cannot be reached by UID.
        /// </summary>
        public List<UIPiratesManagePirateSlot> AcquireSlots = new List<UIPiratesManagePirateSlot>();
        public List<UIPiratesManagePirateSlot> GradeSlots = new List<UIPiratesManagePirateSlot>();
        public List<UIPiratesManagePirateSlot> LevelSlots = new List<UIPiratesManagePirateSlot>();
        /// <summary>
        /// Slots currently selected; Clear deselects them and empties the list, and every change
        /// pushes its Count to mainPanel.curSelectPirateNum.
        /// </summary>
        public List<UIPiratesManagePirateSlot> SelectSlotList = new List<UIPiratesManagePirateSlot>();

        public static LevelComparer LevelCompare = new LevelComparer();
        public static GradeComparer GradeCompare = new GradeComparer();

        [SerializeField] UIPiratesManagePirateSlot coinSlotPrefap;
        [SerializeField] public Transform SelecterParent;
        [SerializeField] Transform listPivot;

        PiratesManagePanel mainPanel;
        Scrollbar scrollbar;
        /// <summary>
        /// True while InsertCoinIntoList is running; AddSlot and RefreshUI check it and hand their
        /// work to the coroutine.
        /// </summary>
        bool isProsseceCreateSlots;
        /// <summary>
        /// Asks the running coroutine to rebuild its sorted data and restart from the first entry;
        /// the coroutine clears it when it does so.
        /// </summary>
        bool refreshCoroutine;

        public bool IsOpend;

        List<Data.Card> sortedDatas;
        /// <summary>
        /// Slots set aside by RefreshCoroutineSortDatas for reuse; CheckCreatedSlotList finds them
        /// by UID, so a rebuild reactivates existing objects instead of instantiating new ones.
        /// </summary>
        List<UIPiratesManagePirateSlot> createdSlotList;

        void Awake()
        {
            scrollbar = transform.GetComponentInChildren<Scrollbar>();
        }

        public void Init()
        {
            RefreshUI();
        }

        public override void RefreshUI()
        {
            // The first call resolves the main panel and marks the tab open, and AddSlot creates
            // no slot until that has happened.
            if (mainPanel == null)
            {
                mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
                IsOpend = true;
            }

            // When the panel is returning, only the open animation plays; counts, selection and
            // slot order are left as they were.
            if (mainPanel.IsReturn)
            {
                mainPanel.PlayOpen();
                return;
            }

            mainPanel.characterNum.SetNum(UserDataManager.Instance.CharacterDatas.Count);
            mainPanel.storageSize.SetNum(UserDataManager.Instance.PirateStoageSize);

            Clear();

            scrollbar.value = 1.0f;

            mainPanel.PlayOpen();

            // An empty AcquireSlots means no slots exist yet, so the full build runs as a
            // coroutine owned by the main panel's MonoBehaviour rather than by this tab.
            if (AcquireSlots.Count == 0)
            {
                mainPanel.StartCoroutine(InsertCoinIntoList());
            }
            else
            {
                // A build is already in progress, so it is flagged to restart with the current
                // sort and filter instead of a half-built list being reordered here.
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
        /// Re-sorts the grade and level lists first, because AddSlot may have appended to them,
        /// then lays out the children of listPivot from whichever list matches the current sort
        /// option.
        /// </summary>
        public void SortSlots()
        {
            GradeSlots.Sort(GradeCompare);
            LevelSlots.Sort(LevelCompare);

            switch (mainPanel.leftCharacterListOptionTap.CurSort)
            {
                case LeftCharacterListOptionTap.SortType.Acquire:
                SortSlots(mainPanel.leftCharacterListOptionTap.SortReverse, AcquireSlots);
                break;
                case LeftCharacterListOptionTap.SortType.Grade:
                SortSlots(mainPanel.leftCharacterListOptionTap.SortReverse, GradeSlots);
                break;
                case LeftCharacterListOptionTap.SortType.Level:
                SortSlots(mainPanel.leftCharacterListOptionTap.SortReverse, LevelSlots);
                break;
            }
        }

        /// <summary>
        /// Moves each slot to sibling index 0 in turn, so the last one moved ends up first. Walking
        /// backwards through [A,B,C] moves C, then B, then A to the front, giving A,B,C; walking
        /// forwards gives C,B,A. Children of listPivot that are not in the list end up after all
        /// listed slots.
        /// </summary>
        void SortSlots(bool isRevirse, List<UIPiratesManagePirateSlot> soredSlots)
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
        /// Shows or hides every slot according to the left option tab's filter; the order is not
        /// changed.
        /// </summary>
        public void RefreshCoinEnable()
        {
            for (int i = 0; i < AcquireSlots.Count; i++)
            {
                AcquireSlots[i].gameObject.SetActive(mainPanel.leftCharacterListOptionTap.CheckSlotEnable(AcquireSlots[i].Data));
            }
        }

        /// <summary>
        /// Prepares a fresh build: every current slot is hidden and parked in createdSlotList, the
        /// three slot lists are replaced with empty ones, and sortedDatas is rebuilt from
        /// CharacterDatas.
        /// </summary>
        public void RefreshCoroutineSortDatas()
        {
            if (createdSlotList == null)
            {
                createdSlotList = new List<UIPiratesManagePirateSlot>();
            }

            for (int i = 0; i < AcquireSlots.Count; i++)
            {
                AcquireSlots[i].gameObject.SetActive(false);
                createdSlotList.Add(AcquireSlots[i]);
            }

            AcquireSlots = new List<UIPiratesManagePirateSlot>();
            GradeSlots = new List<UIPiratesManagePirateSlot>();
            LevelSlots = new List<UIPiratesManagePirateSlot>();
            sortedDatas = new List<Data.Card>();

            foreach (var matchData in UserDataManager.Instance.CharacterDatas)
            {
                sortedDatas.Add(matchData.Value.Data);
            }

            // Acquire keeps the dictionary's enumeration order; the other options sort with the
            // card data's own comparers, and the reverse afterwards covers the descending case.
            switch (mainPanel.leftCharacterListOptionTap.CurSort)
            {
                case LeftCharacterListOptionTap.SortType.Acquire:
                break;
                case LeftCharacterListOptionTap.SortType.Grade:
                sortedDatas.Sort(Data.Card.GradeCompare);
                break;
                case LeftCharacterListOptionTap.SortType.Level:
                sortedDatas.Sort(Data.Card.LevelCompare);
                break;
            }

            if (mainPanel.leftCharacterListOptionTap.SortReverse)
            {
                sortedDatas.Reverse();
            }
        }

        /// <summary>
        /// Returns the first parked slot whose card UID matches, reapplying the current filter to
        /// its visibility on the way out. It returns null when nothing has been parked yet or no
        /// slot matches.
        /// </summary>
        private UIPiratesManagePirateSlot CheckCreatedSlotList(int curUid)
        {
            if (createdSlotList == null)
            {
                return null;
            }

            for (int i = 0; i < createdSlotList.Count; i++)
            {
                if (createdSlotList[i].Data.schemadata.UID == curUid)
                {
                    createdSlotList[i].gameObject.SetActive(mainPanel.leftCharacterListOptionTap.CheckSlotEnable(createdSlotList[i].Data));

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
            // Builds the list in display order one entry at a time. Reused slots are placed
            // immediately, while each newly instantiated slot costs one frame, so a large
            // collection appears progressively.
            isProsseceCreateSlots = true;

            RefreshCoroutineSortDatas();

            for (int i = 0; i < sortedDatas.Count; i++)
            {
                // A change arrived during the build: slots placed so far are parked again and the
                // data is re-sorted, then the loop continues from index 0 of the new order.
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
                    // Index childCount moves the reused slot to the end, so slots line up in the
                    // order of sortedDatas.
                    slot.transform.SetSiblingIndex(listPivot.childCount);

                    AcquireSlots.Add(slot);
                    GradeSlots.Add(slot);
                    LevelSlots.Add(slot);

                    if (mainPanel.CurState != null)
                    {
                        mainPanel.CurState.OnCreateCoin(slot);
                    }
                }
                else
                {
                    // With addFromCoroutine true, AddSlot only creates, registers and notifies the
                    // slot; counters and ordering are left to this coroutine.
                    slot = AddSlot(sortedDatas[i], true);
                    if (SelectSlotList.Contains(slot))
                    {
                        slot.Select(UIPiratesManagePirateSlot.SelecterType.Purple);
                    }

                    // Only newly created slots yield, and this frame wait is what spreads
                    // instantiation over time.
                    yield return new WaitForEndOfFrame();
                }

            }

            // During the loop AcquireSlots held display order. Here it is rebuilt in
            // CharacterDatas enumeration order by looking up each UID in GradeSlots, which holds
            // the same slots. A card with no slot is logged and skipped.
            AcquireSlots.Clear();

            foreach (var matchData in UserDataManager.Instance.CharacterDatas)
            {
                var cardData = matchData.Value.Data;

                UIPiratesManagePirateSlot slot = null;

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

            // The grade and level lists were filled in display order, so they are sorted now to
            // restore their ordering before the flag is cleared.
            GradeSlots.Sort(GradeCompare);
            LevelSlots.Sort(LevelCompare);

            isProsseceCreateSlots = false;
        }

        /// <summary>
        /// Creates a slot for one card and appends it to all three lists. It returns null without
        /// creating anything until RefreshUI has run once. When called outside the coroutine, it
        /// also refreshes the counters and places the new slot at its sorted position, unless a
        /// build is running, in which case it asks that build to restart.
        /// </summary>
        public UIPiratesManagePirateSlot AddSlot(Data.Card data, bool addFromCoroutine = false)
        {
            if (!IsOpend)
            {
                return null;
            }

            var slot = Instantiate(coinSlotPrefap);

            slot.transform.SetParent(listPivot, false);
            slot.Init(data);

            // The name uses the count before this slot is added, so the first slot is named
            // PirateCoin0.
            slot.SlotTransform.name = "PirateCoin" + AcquireSlots.Count;
            slot.gameObject.SetActive(mainPanel.leftCharacterListOptionTap.CheckSlotEnable(data));

            AcquireSlots.Add(slot);
            GradeSlots.Add(slot);
            LevelSlots.Add(slot);

            if (mainPanel.CurState != null)
            {
                mainPanel.CurState.OnCreateCoin(slot);
            }

            if (addFromCoroutine)
            {
                return slot;
            }

            mainPanel.characterNum.SetNum(UserDataManager.Instance.CharacterDatas.Count);
            mainPanel.storageSize.SetNum(UserDataManager.Instance.PirateStoageSize);

            // The running coroutine will re-sort and re-place every slot, so positioning is
            // skipped here.
            if (isProsseceCreateSlots)
            {
                refreshCoroutine = true;

                return slot;
            }

            GradeSlots.Sort(GradeCompare);
            LevelSlots.Sort(LevelCompare);

            // The sibling index is the slot's index in the list for the current sort, mirrored as
            // Count - 1 - index when reversed. For example, with 5 grade slots and the new one at
            // index 1, reverse order puts it at sibling 3. In acquire order the new slot is last,
            // so it goes to the end, or to index 0 when reversed. This relies on listPivot's
            // children following the same order as the list.
            switch (mainPanel.leftCharacterListOptionTap.CurSort)
            {
                case LeftCharacterListOptionTap.SortType.Acquire:
                if (!mainPanel.leftCharacterListOptionTap.SortReverse)
                {
                    slot.transform.SetSiblingIndex(AcquireSlots.IndexOf(slot));
                }
                else
                {
                    slot.transform.SetSiblingIndex(AcquireSlots.Count - 1 - AcquireSlots.IndexOf(slot));
                }
                break;
                case LeftCharacterListOptionTap.SortType.Grade:
                if (mainPanel.leftCharacterListOptionTap.SortReverse)
                {
                    slot.transform.SetSiblingIndex(GradeSlots.Count - 1 - GradeSlots.IndexOf(slot));
                }
                else
                {
                    slot.transform.SetSiblingIndex(GradeSlots.IndexOf(slot));
                }
                break;
                case LeftCharacterListOptionTap.SortType.Level:
                if (mainPanel.leftCharacterListOptionTap.SortReverse)
                {
                    slot.transform.SetSiblingIndex(LevelSlots.Count - 1 - LevelSlots.IndexOf(slot));
                }
                else
                {
                    slot.transform.SetSiblingIndex(LevelSlots.IndexOf(slot));
                }
                break;
            }
            return slot;
        }

        /// <summary>
        /// Looks up the slot by card UID, removes it from the three ordered lists and destroys its
        /// GameObject; an unknown UID does nothing.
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
            LevelSlots.Remove(coin);

            Destroy(coin.gameObject);
        }

        /// <summary>
        /// Redraws one slot's contents and reapplies the filter to its visibility; an unknown UID
        /// does nothing.
        /// </summary>
        public void RefreshSlot(int uid)
        {
            var coin = GetSlot(uid);

            if (coin == null)
            {
                return;
            }

            coin.RefreshUI();

            coin.gameObject.SetActive(mainPanel.leftCharacterListOptionTap.CheckSlotEnable(coin.Data));
        }

        /// <summary>
        /// Deselects every selected slot, empties the selection and shows a selected count of zero.
        /// RefreshUI calls this on every refresh that is not a return.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < SelectSlotList.Count; i++)
            {
                UIPiratesManagePirateSlot slot = SelectSlotList[i];
                slot.Deselect();
            }
            SelectSlotList.Clear();

            mainPanel.curSelectPirateNum.SetNum(SelectSlotList.Count);
        }

        /// <summary>
        /// 該当するスロットを獲得
        /// </summary>
        public UIPiratesManagePirateSlot GetSlot(int uid)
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
        /// 選択されているキャラとして登録
        /// </summary>
        public bool AddSelectedCharacter(UIPiratesManagePirateSlot slot)
        {
            // The slot is appended without a duplicate check, and the method always returns true.
            SelectSlotList.Add(slot);
            mainPanel.curSelectPirateNum.SetNum(SelectSlotList.Count);
            return true;
        }

        public void RemoveSelectedCharacter(UIPiratesManagePirateSlot slot)
        {
            // Removes only the first occurrence of the slot, then updates the count.
            SelectSlotList.Remove(slot);
            mainPanel.curSelectPirateNum.SetNum(SelectSlotList.Count);
        }

        public override void OnMainPanelHide()
        {
        }

        /// <summary>
        /// A close caused by a state change leaves the list untouched; any other close triggers a
        /// full RefreshUI.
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
        /// Orders slots by card level ascending. List.Sort is not stable, so slots with equal
        /// levels may swap places between sorts.
        /// </summary>
        public class LevelComparer : IComparer<UIPiratesManagePirateSlot>
        {
            public int Compare(UIPiratesManagePirateSlot pA, UIPiratesManagePirateSlot pB)
            {
                return pA.Data.Level.CompareTo(pB.Data.Level);
            }
        }

        /// <summary>
        /// Orders by grade ascending and falls back to metadata Id, so equal grades get a fixed
        /// order.
        /// </summary>
        public class GradeComparer : IComparer<UIPiratesManagePirateSlot>
        {
            public int Compare(UIPiratesManagePirateSlot pA, UIPiratesManagePirateSlot pB)
            {
                if (pA.Data.Rank.Grade == pB.Data.Rank.Grade)
                {
                    return pA.Data.metadata.Id.CompareTo(pB.Data.metadata.Id);
                }

                return pA.Data.Rank.Grade.CompareTo(pB.Data.Rank.Grade);
            }
        }

    }
}
