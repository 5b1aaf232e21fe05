/*
 * Holds the filter and sort choices for the character list and answers, card by card, whether a
 * card should be shown. Toggle handlers write the state filter (all, favourite, boarding), the
 * class filter and the sort fields, then call mainPanel.PlayClose. CheckSlotEnable combines three
 * tests: the chosen state filter, the optional exclusions set by other code (rank bounds,
 * CullingDatas and the two OptionalCulling slots), and the class filter. RefreshUI shows lock
 * images for exclusions that clash with a state filter, and resets that filter to All. Toggle
 * presses can go through OnClickTogglCorver, which asks for confirmation while cards are selected
 * for sale.
 */
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PiratesManage
{
    public class LeftCharacterListOptionTap : ChildPanel
    {
        [SerializeField] RightCharacterListTap rightCharacterListTap;
        [SerializeField] public GameObject CharacterListToggle;
        [SerializeField] GameObject boardingLockImage;
        [SerializeField] GameObject favoriteLockImage;

        [SerializeField] Toggle stateAllToggle;

        public enum OptionalCullingType
        {
            None,
            Favorite,
            Training,
            Boarding,
            Rank,
        }

        /// <summary>
        /// Two exclusion slots set from outside. Each one hides cards in the named state; None and
        /// Rank hide nothing in the per-slot check.
        /// </summary>
        public OptionalCullingType OptionalCulling1;
        public OptionalCullingType OptionalCulling2;

        /// <summary>
        /// A value of -1 switches each rank limit off. OptionalCullingRank keeps only that exact
        /// grade; Min and Max are inclusive bounds.
        /// </summary>
        public int OptionalCullingRank = -1;
        public int OptionalMinRank = -1;
        public int OptionalMaxRank = -1;

        /// <summary>
        /// Cards listed here are hidden whatever the other filters say.
        /// </summary>
        public List<Data.Card> CullingDatas = new List<Data.Card>();
        enum StateCullingType
        {
            All,
            Favorite,
            Boarding,
        }

        enum ClassCullingType
        {
            All,
            Sword,
            Lance,
            Hammer,
            Normal
        }

        /// <summary>
        /// Both start at All, the first member of each enum, so a fresh panel filters nothing.
        /// </summary>
        StateCullingType curCullingState;
        ClassCullingType classCulling;

        public enum SortType
        {
            None,
            Acquire,
            Level,
            Grade
        }

        public SortType CurSort = SortType.Acquire;
        /// <summary>
        /// Picking any sort resets this to true; only OnToggleSortReverse sets it to false.
        /// </summary>
        public bool SortReverse = true;

        PiratesManagePanel mainPanel;

        private void Awake()
        {
            mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
        }
        /// <summary>
        /// Re-fetches mainPanel when the lookup in Awake came back null; the methods that use
        /// mainPanel call this first.
        /// </summary>
        public void CheckMainPanel()
        {
            if (mainPanel == null)
            {
                mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
            }
        }
        public void Init()
        {
            CheckMainPanel();
            RefreshUI();
        }

        /// <summary>
        /// Guards RefreshUI against re-entry. Setting stateAllToggle.isOn raises the toggle's
        /// change event, and any RefreshUI call nested inside that returns at once.
        /// </summary>
        bool onRefreshing;
        public override void RefreshUI()
        {
            CheckMainPanel();
            if (onRefreshing)
            {
                return;
            }
            // Nothing is updated while the main panel reports IsReturn.
            if (mainPanel.IsReturn)
            {
                return;
            }

            onRefreshing = true;


            // Excluding boarded cards clashes with the "only boarded" state filter, which would
            // then show nothing. So the lock image is shown and that state is switched back to
            // All.
            if (OptionalCulling1 == OptionalCullingType.Boarding
                || OptionalCulling2 == OptionalCullingType.Boarding)
            {
                boardingLockImage.SetActive(true);
                if (curCullingState == StateCullingType.Boarding)
                {
                    // The object is made active only for the toggle change, then put back to its
                    // prior active state.
                    bool originallyActive = this.gameObject.activeSelf;
                    if (!originallyActive)
                    {
                        this.gameObject.SetActive(true);
                    }
                    curCullingState = StateCullingType.All;
                    stateAllToggle.isOn = true;
                    if (!originallyActive)
                    {
                        this.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                boardingLockImage.SetActive(false);
            }
            // Same handling for favourites: excluding favourites while showing only favourites is
            // resolved to All.
            if (OptionalCulling1 == OptionalCullingType.Favorite
               || OptionalCulling2 == OptionalCullingType.Favorite)
            {
                favoriteLockImage.SetActive(true);

                if (curCullingState == StateCullingType.Favorite)
                {
                    bool originallyActive = this.gameObject.activeSelf;
                    if (!originallyActive)
                    {
                        this.gameObject.SetActive(true);
                    }
                    curCullingState = StateCullingType.All;
                    stateAllToggle.isOn = true;
                    if (!originallyActive)
                    {
                        this.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                favoriteLockImage.SetActive(false);
            }
            onRefreshing = false;
        }

        /// <summary>
        /// A card is shown only if it passes the state filter, then the optional exclusions, then
        /// the class filter; the first failing test ends the check.
        /// </summary>
        public bool CheckSlotEnable(Data.Card data)
        {
            if (!ChekStateFiltering(data))
            {
                return false;
            }

            if (!CheckOptionalCulling(data))
            {
                return false;
            }

            if (!CheckClassFiltering(data))
            {
                return false;
            }
            return true;
        }

        public bool ChekStateFiltering(Data.Card data)
        {

            // Boarding returns true when the card's UID appears in any ship preset's
            // AllCharacters, skipping empty (null) seats. Favorite returns the card's own flag,
            // and All passes every card.
            switch (curCullingState)
            {
                case StateCullingType.Boarding:
                    {
                        foreach (var preset in UserDataManager.Instance.ShipPresets)
                        {
                            foreach (var item in preset.Value.AllCharacters)
                            {
                                if (item != null && item.UID == data.schemadata.UID)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                case StateCullingType.Favorite:
                    {
                        return data.schemadata.Favorite;
                    }
                default:
                    {
                        return true;
                    }
            }
        }

        public bool CheckOptionalCulling(Data.Card data)
        {
            // Example: Min 2 and Max 4 with OptionalCullingRank -1 keep grades 2 to 4; grade 5
            // fails the max test and grade 1 fails the min test.
            if (OptionalCullingRank != -1)
            {
                if (OptionalCullingRank != data.Rank.Grade)
                {
                    return false;
                }
            }
            if (OptionalMaxRank != -1)
            {
                if (OptionalMaxRank < data.Rank.Grade)
                {
                    return false;
                }
            }
            if (OptionalMinRank != -1)
            {
                if (OptionalMinRank > data.Rank.Grade)
                {
                    return false;
                }
            }

            // Membership is decided by List.Contains, that is, by the card type's equality.
            if (CullingDatas.Contains(data))
            {
                return false;
            }

            // Both slots are checked, so two different exclusions can apply at once.
            if (!CheckOptionalCulling(data, OptionalCulling1))
            {
                return false;
            }
            if (!CheckOptionalCulling(data, OptionalCulling2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the card is in the state this slot excludes. Boarding covers both
        /// BoardingCharacterDatas and every preset seat; Training covers cards that have a training
        /// slot keyed by their UID.
        /// </summary>
        private bool CheckOptionalCulling(Data.Card data, OptionalCullingType optionalCullingType)
        {
            switch (optionalCullingType)
            {
                case OptionalCullingType.Boarding:
                    {
                        if (UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(data.schemadata.UID))
                        {
                            return false;
                        }

                        foreach (var preset in UserDataManager.Instance.ShipPresets)
                        {
                            for (int i = 0; i < preset.Value.AllCharacters.Count; i++)
                            {
                                Schema.Data.Character item = preset.Value.AllCharacters[i];
                                if (item == null)
                                {
                                    continue;
                                }
                                if (item.UID == data.schemadata.UID)
                                {
                                    return false;
                                }
                            }
                        }
                        break;
                    }

                case OptionalCullingType.Favorite:
                    {
                        if (data.schemadata.Favorite)
                        {
                            return false;
                        }
                        break;
                    }
                case OptionalCullingType.Training:
                    {
                        if (UserDataManager.Instance.TraningSlotDatasByCharacterId.ContainsKey(data.schemadata.UID))
                        {
                            return false;
                        }
                        break;
                    }
                // None and Rank land here and pass.
                default:
                    {
                        break;
                    }
            }


            return true;

        }

        /// <summary>
        /// Each class filter accepts two ClassType values: Hammer or HeavyGun, Lance or Rifle,
        /// Normal or Range, Sword or Pistol. All accepts every card.
        /// </summary>
        public bool CheckClassFiltering(Data.Card data)
        {
            switch (classCulling)
            {
                case ClassCullingType.Hammer:
                    {
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Hammer
                        && data.metadata.Class != Enums.CardMeta.ClassType.HeavyGun)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassCullingType.Lance:
                    {
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Lance
                        && data.metadata.Class != Enums.CardMeta.ClassType.Rifle)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassCullingType.Normal:
                    {
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Normal
                        && data.metadata.Class != Enums.CardMeta.ClassType.Range)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassCullingType.Sword:
                    {
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Sword
                        && data.metadata.Class != Enums.CardMeta.ClassType.Pistol)
                        {
                            return false;
                        }
                        break;
                    }
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// The toggle waiting to be flipped. It is kept in a field because CallToggleEvent may run
        /// later, from the popup's button.
        /// </summary>
        Toggle tryPressToggle;
        /// <summary>
        /// Pressing a toggle that is already on does nothing, so this path never switches an on
        /// toggle off; OnClickReverseTogglCorver skips that check.
        /// </summary>
        public void OnClickTogglCorver(Toggle tryPressToggle)
        {
            if (tryPressToggle.isOn)
            {
                return;
            }
            OnClickReverseTogglCorver(tryPressToggle);
        }
        public void OnClickReverseTogglCorver(Toggle tryPressToggle)
        {
            this.tryPressToggle = tryPressToggle;
            CheckMainPanel();
            // In the sell state with cards already selected, a filter change asks for confirmation
            // (system text 138). The toggle flips only when the popup's first button is pressed;
            // in every other case it flips at once.
            if (mainPanel.CurState.GetType() == typeof(PirateSellState)
                && rightCharacterListTap.SelectSlotList.Count > 0)
            {
                DefualtPopupStyle popupStyle = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancel);
                popupStyle.SetText(0, Enums.TextCategory.System, 138);
                popupStyle.AddButtonEvent(0, CallToggleEvent, true);
            }
            else
            {
                CallToggleEvent();
            }

        }

        void CallToggleEvent()
        {
            // Flipping isOn raises the toggle's onValueChanged event.
            tryPressToggle.isOn = !tryPressToggle.isOn;
        }

        /// <summary>
        /// Calls with isOn false are ignored; only a toggle turning on sets the state filter before
        /// mainPanel.PlayClose runs.
        /// </summary>
        public void OnToggleStateAll(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("All");
            curCullingState = StateCullingType.All;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleStateFavorite(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Favorite");
            curCullingState = StateCullingType.Favorite;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

        public void OnToggleStateBoarding(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Boarding");
            curCullingState = StateCullingType.Boarding;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

        /// <summary>
        /// Class handlers follow the same rule: only a toggle turning on changes classCulling.
        /// </summary>
        public void OnToggleClassHammer(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Hammer");
            classCulling = ClassCullingType.Hammer;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleClassLance(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Lance");
            classCulling = ClassCullingType.Lance;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleClassSword(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Sword");
            classCulling = ClassCullingType.Sword;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleClassNormal(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Normal");
            classCulling = ClassCullingType.Normal;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleClassAll(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("AllClass");
            classCulling = ClassCullingType.All;
            CheckMainPanel();
            mainPanel.PlayClose();
        }


        /// <summary>
        /// Unlike the filters, a sort toggle turning off clears CurSort to None without calling
        /// mainPanel. Turning one on picks the sort, restores SortReverse to true and calls
        /// PlayClose.
        /// </summary>
        public void OnToggleSortAcquire(bool isOn)
        {
            if (!isOn)
            {
                CurSort = SortType.None;
                return;
            }

            Util.Debug.Log("Acquire");
            CurSort = SortType.Acquire;
            SortReverse = true;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleSortLevel(bool isOn)
        {
            if (!isOn)
            {
                CurSort = SortType.None;
                return;
            }

            Util.Debug.Log("Level");
            CurSort = SortType.Level;
            SortReverse = true;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleSortGrade(bool isOn)
        {
            if (!isOn)
            {
                CurSort = SortType.None;
                return;
            }

            Util.Debug.Log("Grade");
            CurSort = SortType.Grade;
            SortReverse = true;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

        /// <summary>
        /// Reacts to both states: isOn is copied straight into SortReverse.
        /// </summary>
        public void OnToggleSortReverse(bool isOn)
        {
            Util.Debug.Log("Reverse");
            SortReverse = isOn;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

    }
}
