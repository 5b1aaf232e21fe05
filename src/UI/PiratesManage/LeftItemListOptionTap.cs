/*
 * Holds the filter and sort choices for the item list and decides, item by item, whether an item
 * is shown. Toggle handlers set the item type filter, the class filter and the sort fields, then
 * call mainPanel.PlayClose. CheckSlotEnable requires the optional check, the class check and the
 * item type check to pass; the optional check accepts every item. FixTypeCulling and
 * ClearFixTypeCulling only show or hide lock images and leave CurItemTypeFilter unchanged.
 */
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PiratesManage
{
    public class LeftItemListOptionTap : ChildPanel
    {
        [SerializeField] GameObject ClassCullingButtons;
        [SerializeField] Toggle allClassToggle;

        [SerializeField] public Toggle EquipItemTypeToggle;
        public GameObject EquipLock;
        public GameObject FoodLock;
        public GameObject AllLock;
        public GameObject EtcLock;

        public enum ItemTypeFilterType
        {
            All,
            Equip,
            Food,
            Etc,
        }

        /// <summary>
        /// Starts at All, the first enum member, so a fresh panel shows every item type.
        /// </summary>
        public ItemTypeFilterType CurItemTypeFilter;
        enum ClassFilterType
        {
            All,
            Sword,
            Lance,
            Hammer,
            Armor,
            Accessory,
            Normal,

        }

        /// <summary>
        /// Starts at All. The Armor and Accessory choices filter by CharType rather than by
        /// ClassType.
        /// </summary>
        ClassFilterType classCulling;

        public enum SortType
        {
            None,
            Acquire,
            Grade,
        }

        /// <summary>
        /// Lock images only add up: fixing a second type leaves the first lock visible, so run
        /// ClearFixTypeCulling first to show a single lock.
        /// </summary>
        public void FixTypeCulling(ItemTypeFilterType culling)
        {
            switch (culling)
            {
                case ItemTypeFilterType.All: AllLock.SetActive(true); break;
                case ItemTypeFilterType.Equip: EquipLock.SetActive(true); break;
                case ItemTypeFilterType.Food: FoodLock.SetActive(true); break;
                case ItemTypeFilterType.Etc: EtcLock.SetActive(true); break;
                default: break;
            }
        }

        public void ClearFixTypeCulling()
        {
            EquipLock.SetActive(false);
            FoodLock.SetActive(false);
            AllLock.SetActive(false);
            EtcLock.SetActive(false);
        }

        /// <summary>
        /// Picking any sort sets SortReverse back to true.
        /// </summary>
        public SortType CurSort = SortType.Acquire;
        public bool SortReverse = true;

        PiratesManagePanel mainPanel;

        public void Awake()
        {
            mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
        }

        /// <summary>
        /// Re-fetches mainPanel when the lookup in Awake came back null; the handlers call this
        /// before using mainPanel.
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

        bool onRefreshing;
        public override void RefreshUI()
        {
            CheckMainPanel();
            if (onRefreshing)
            {
                return;
            }
            if (mainPanel.IsReturn)
            {
                return;
            }

            onRefreshing = true;
            onRefreshing = false;
        }

        /// <summary>
        /// An item is shown only if all three tests pass, tried in this order; the first failure
        /// ends the check.
        /// </summary>
        public bool CheckSlotEnable(Data.Item data)
        {
            if (!CheckOptionalCulling(data))
            {
                return false;
            }
            if (!CheckClassCulling(data))
            {
                return false;
            }
            if (!CheckItemTypeCulling(data))
            {
                return false;
            }
            return true;
        }

        public bool CheckOptionalCulling(Data.Item data)
        {

            return true;
        }

        public bool CheckClassCulling(Data.Item data)
        {
            // Any filter other than All first requires a Weapon, Pirate, Armor or Accessory
            // CharType. For example, an Exp item is hidden under every class filter.
            if(classCulling != ClassFilterType.All 
            && data.metadata.CharType != Enums.CardMeta.CardType.Weapon
            && data.metadata.CharType != Enums.CardMeta.CardType.Pirate
            && data.metadata.CharType != Enums.CardMeta.CardType.Armor
            && data.metadata.CharType != Enums.CardMeta.CardType.Accessory)
            {
                return false;
            }

            switch (classCulling)
            {
                // The four weapon filters each need a Weapon CharType plus one of two ClassType
                // values: Hammer or HeavyGun, Lance or Rifle, Normal or Range, Sword or Pistol.
                case ClassFilterType.Hammer:
                    {
                        if(data.metadata.CharType != Enums.CardMeta.CardType.Weapon)
                        {
                            return false;
                        }
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Hammer
                        && data.metadata.Class != Enums.CardMeta.ClassType.HeavyGun)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassFilterType.Lance:
                    {
                        if (data.metadata.CharType != Enums.CardMeta.CardType.Weapon)
                        {
                            return false;
                        }
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Lance
                        && data.metadata.Class != Enums.CardMeta.ClassType.Rifle)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassFilterType.Normal:
                    {
                        if (data.metadata.CharType != Enums.CardMeta.CardType.Weapon)
                        {
                            return false;
                        }
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Normal
                        && data.metadata.Class != Enums.CardMeta.ClassType.Range)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassFilterType.Sword:
                    {
                        if (data.metadata.CharType != Enums.CardMeta.CardType.Weapon)
                        {
                            return false;
                        }
                        if (data.metadata.Class != Enums.CardMeta.ClassType.Sword
                        && data.metadata.Class != Enums.CardMeta.ClassType.Pistol)
                        {
                            return false;
                        }
                        break;
                    }
                // Armor and Accessory check only CharType, not Class.
                case ClassFilterType.Armor:
                    {
                        if (data.metadata.CharType != Enums.CardMeta.CardType.Armor)
                        {
                            return false;
                        }
                        break;
                    }
                case ClassFilterType.Accessory:
                    {
                        if (data.metadata.CharType != Enums.CardMeta.CardType.Accessory)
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
        /// Items with pieceMetadata set are never Equip or Food; they fall to Etc, together with
        /// every CharType not listed. Example: a whole Weapon is Equip, a Weapon piece is Etc, and
        /// an Exp or SkillBook item is Food. An item that matches Equip or Food never counts as
        /// Etc.
        /// </summary>
        bool CheckItemTypeCulling(Data.Item data)
        {
            if(CurItemTypeFilter == ItemTypeFilterType.All)
            {
                return true;
            }

            if(data.pieceMetadata == null
            && (data.metadata.CharType == Enums.CardMeta.CardType.Weapon
            || data.metadata.CharType == Enums.CardMeta.CardType.Armor
            || data.metadata.CharType == Enums.CardMeta.CardType.Accessory))
            {
                if(CurItemTypeFilter == ItemTypeFilterType.Equip)
                    return true;
            }

            else if(data.pieceMetadata == null
            && (data.metadata.CharType == Enums.CardMeta.CardType.Exp
            || data.metadata.CharType == Enums.CardMeta.CardType.SkillBook))
            {
                if(CurItemTypeFilter == ItemTypeFilterType.Food)
                    return true;
            }

            else if(CurItemTypeFilter == ItemTypeFilterType.Etc)
                    return true;

            // Reached when the item's category differs from the selected filter.
            return false;
        }

        Toggle tryPressToggle;
        /// <summary>
        /// A toggle that is already on ignores the press; otherwise it flips at once, with no
        /// confirmation step.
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
            CallToggleEvent();
        }

        /// <summary>
        /// Flipping isOn raises the toggle's onValueChanged event.
        /// </summary>
        void CallToggleEvent()
        {
            tryPressToggle.isOn = !tryPressToggle.isOn;
        }


        /// <summary>
        /// Calls with isOn false are ignored; only a toggle turning on sets CurItemTypeFilter, and
        /// then mainPanel.PlayClose runs.
        /// </summary>
        public void OnToggleItemTypeAll(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("All");
            CurItemTypeFilter = ItemTypeFilterType.All;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleItemTypeEquip(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Equip");
            CurItemTypeFilter = ItemTypeFilterType.Equip;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        public void OnToggleItemTypeFood(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Food");
            CurItemTypeFilter = ItemTypeFilterType.Food;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

        public void OnToggleItemTypeEtc(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Etc");
            CurItemTypeFilter = ItemTypeFilterType.Etc;
            CheckMainPanel();
            mainPanel.PlayClose();
        }
        /// <summary>
        /// Class handlers apply the same rule to classCulling.
        /// </summary>
        public void OnToggleClassHammer(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Hammer");
            classCulling = ClassFilterType.Hammer;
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
            classCulling = ClassFilterType.Lance;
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
            classCulling = ClassFilterType.Sword;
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
            classCulling = ClassFilterType.Normal;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

        public void OnToggleClassArmor(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Armor");
            classCulling = ClassFilterType.Armor;
            CheckMainPanel();
            mainPanel.PlayClose();
        }

        public void OnToggleClassAccessory(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            Util.Debug.Log("Accessory");
            classCulling = ClassFilterType.Accessory;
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
            classCulling = ClassFilterType.All;
            CheckMainPanel();
            mainPanel.PlayClose();
        }


        /// <summary>
        /// Turning a sort toggle off clears CurSort to None without calling mainPanel. Turning one
        /// on sets the sort, resets SortReverse to true and calls PlayClose.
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
        /// Takes both states: isOn becomes SortReverse directly.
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
