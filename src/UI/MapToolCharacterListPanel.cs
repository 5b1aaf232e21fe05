/*
 * Scrollable list of the user's character cards in the map tool, used to pick characters for
 * boarding the ship. Awake builds one slot per character from a template and orders them by power.
 * RefreshUI then shows only slots that are not yet boarded and match the current class filter, and
 * it updates the boarded and limit counts. The toggle handlers change the filter, and Open and
 * OnClickBack switch the resource bar and the scene state between character creation and menu. The
 * simple-info pair freezes scrolling while a card popup is open.
 */
using Enums;
using Scene;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("MapToolCharacterListPanel")]
    public class MapToolCharacterListPanel : UI
    {
        [SerializeField]
        private UIMapToolCoinSlot prefap;

        [SerializeField]
        private UIImageText useCharaterNum;          // 현재 갑판에 승선한 캐릭수
        [SerializeField]
        private UIImageText limitCharaterNum;        // 승선가능 캐릭터수

        /// <summary>
        /// Looked up lazily on the first Open or OnClickBack and reused after that.
        /// </summary>
        ResourcePanel recourcePanel;
        Animator animator;

        public Util.UUIOverScrollRecter scrollRect;
        Transform listParent;
        private List<UICoinSlot> slots = new List<UICoinSlot>();

        /// <summary>
        /// True between ShowSimpleInfo and HideSimpleInfo.
        /// </summary>
        public bool IsOpendInfo;
        public bool isOpen = true;

        public enum CullingType
        {
            Favorite,
            All,
            Normal,
            Sword,
            Lance,
            Hammer
        }

        /// <summary>
        /// The filter in force; it starts at All, so a fresh panel shows every unboarded character.
        /// </summary>
        private CullingType currentCullType = CullingType.All;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickBack();
        }

        private void Awake()
        {
            // The template slot sits inside the list, so its parent is where new slots go.
            listParent = prefap.transform.parent;
            scrollRect = transform.GetComponentInChildren<Util.UUIOverScrollRecter>();
            animator = gameObject.GetComponent<Animator>();


            // When the game started directly in the map tool scene, no slots are built here.
            if (SceneManager.Instance.StartedScene == typeof(MapToolScene))
            {
                return;
            }

            foreach (var character in UserDataManager.Instance.CharacterDatas)
            {
                Add(character.Value.Data);
            }

            // Sibling order is set to match the sorted list so the layout follows PowerCompare
            // order; without this the slots would stay in creation order.
            slots.Sort(UICoinSlot.PowerCompare);
            for(int i = 0; i < slots.Count; ++i)
            {
                slots[i].transform.SetSiblingIndex(i);
            }

            RefreshUI();
        }

        public void Open()
        {
            RefreshUI();

            isOpen = true;
            if (recourcePanel == null)
            {
                UIManager.Instance.TryGetPanel<ResourcePanel>(out recourcePanel);
            }

            // The resource bar shows only the profile while the list is open.
            recourcePanel.RemoveResourcePanel(ResourcePanel.ResourceType.AllNomals);
            recourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
            recourcePanel.RefreshUI();

            animator.Play("Open");
                Scene.MapToolScene.Instance.SceneState = Scene.MapToolScene.SceneStateType.CreateMode;
                Scene.MapToolScene.Instance.curCreateType = Scene.MapToolScene.CreateType.Character;

            limitCharaterNum.SetNum(UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.PiratesLimit);
        }

        public void Close()
        {
            isOpen = false;
            animator.Play("Close");
        }

        public void OnClickBack()
        {
            Close();
            // Reuses an existing main panel through ReturnOpen, and otherwise shows it through
            // UIManager.
            if (UIManager.Instance.TryGetPanel<MaptoolMainPanel>(out var mainPanel2))
            {
                mainPanel2.ReturnOpen();
            }
            else
            {
                UIManager.Instance.Show<MaptoolMainPanel>();
            }
                
            if (recourcePanel == null)
            {
                UIManager.Instance.TryGetPanel<ResourcePanel>(out recourcePanel);
            }
            // Restores profile, gold and gem on the resource bar.
            recourcePanel.RemoveResourcePanel(ResourcePanel.ResourceType.AllNomals);
            recourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
            recourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gold);
            recourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gem);
            recourcePanel.RefreshUI();

            Scene.MapToolScene.Instance.SceneState = Scene.MapToolScene.SceneStateType.Menu;
        }

        private void Add(Data.Card characterData)
        {
            // Null cards get no slot.
            if (characterData == null)
            {
                return;
            }

            var slot = Instantiate(prefap);
            slot.Init(characterData);
            slot.transform.SetParent(listParent, false);
            slot.gameObject.SetActive(true);
            // The slot name uses the list count before adding, so names run 0, 1, 2 in creation
            // order.
            slot.SetName("MaptoolCoinSlot" + slots.Count.ToString());
            slots.Add(slot);
        }

        /// <summary>
        /// Shows the first slot with this UID whatever the filter; the next RefreshUI recomputes
        /// its visibility.
        /// </summary>
        public void Active(int uid)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].Data.schemadata.UID != uid)
                    continue;

                slots[i].gameObject.SetActive(true);
                
                break;
            }
        }

        private bool CheckSlotActive(UICoinSlot slot)
        {
            // Boarded characters are hidden under every filter, because this check comes before
            // the filter.
            if (UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(slot.Data.schemadata.UID))
                return false;

            // Each class filter accepts a pair of classes: Normal with Range, Sword with Pistol,
            // Lance with Rifle, and Hammer with HeavyGun.
            switch (currentCullType)
            {
                case CullingType.All:
                    return true;

                case CullingType.Favorite:
                    if (slot.Data.schemadata.Favorite)
                        return true;
                    break;
                case CullingType.Hammer:
                    if (slot.Data.metadata.Class == CardMeta.ClassType.Hammer 
                        || slot.Data.metadata.Class == CardMeta.ClassType.HeavyGun)
                    {
                        return true;
                    }
                    break;
                case CullingType.Lance:
                    if (slot.Data.metadata.Class == CardMeta.ClassType.Lance
                        || slot.Data.metadata.Class == CardMeta.ClassType.Rifle)
                    {
                        return true;
                    }
                    break;
                case CullingType.Sword:
                    if (slot.Data.metadata.Class == CardMeta.ClassType.Sword
                        || slot.Data.metadata.Class == CardMeta.ClassType.Pistol)
                    {
                        return true;
                    } 
                    break;
                case CullingType.Normal:
                    if (slot.Data.metadata.Class == CardMeta.ClassType.Normal
                        || slot.Data.metadata.Class == CardMeta.ClassType.Range)
                    {
                        return true;
                    }
                    break;
            }


            // Reached when the slot fails Favorite or its class filter.
            return false;
        }

        public void RefreshBordingCount()
        {
            useCharaterNum.SetNum(UserDataManager.Instance.BoardingCharacterDatas.Count);
        }

        public override void RefreshUI()
        {
            base.RefreshUI();

            useCharaterNum.SetNum(UserDataManager.Instance.BoardingCharacterDatas.Count);
            limitCharaterNum.SetNum(UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.PiratesLimit);

            // Every slot is rechecked, so both boarding changes and filter changes show up here.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].gameObject.SetActive(CheckSlotActive(slots[i]));
            }
        }

        private void SetCull(CullingType type)
        {
            // Selecting the filter already in force does no refresh.
            if (type == currentCullType)
                return;

            currentCullType = type;
            
            RefreshUI();
        }

        public void OnToggleFavorite(bool isOn)
        {
            // A toggle also reports false when deselected. Ignoring that call means a switch
            // between toggles refreshes only once, for the newly selected toggle.
            if (false == isOn)
                return;

            SetCull(CullingType.Favorite);
        }

        public void OnToggleAll(bool isOn)
        {
            if (false == isOn)
                return;

            SetCull(CullingType.All);
        }
        public void OnToggleNormal(bool isOn)
        {
            if (false == isOn)
                return;

            SetCull(CullingType.Normal);
        }
        public void OnToggleSword(bool isOn)
        {
            if (false == isOn)
                return;

            SetCull(CullingType.Sword);
        }
        public void OnToggleLance(bool isOn)
        {
            if (false == isOn)
                return;

            SetCull(CullingType.Lance);
        }

        public void OnToggleHammer(bool isOn)
        {
            if (false == isOn)
                return;

            SetCull(CullingType.Hammer);
        }

        public void ShowSimpleInfo(Data.Card data)
        {
            // Scrolling is turned off while the info panel is open and turned back on in
            // HideSimpleInfo.
            scrollRect.enabled = false;
            IsOpendInfo = true;
            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.Init(data, SimpleCardInfoPanel.CloseTypeEnum.Nothing, SimpleCardInfoPanel.PosType.Top);
        }

        public void HideSimpleInfo()
        {
            scrollRect.enabled = true;
            IsOpendInfo = false;
            SimpleCardInfoPanel.Close();
        }

        public void OnAutoBoarding()
        {
            // Refreshes after the scene boards characters, so the count updates and newly boarded
            // characters drop out of the list.
            MapToolScene.Instance.AutoBoarding();
            RefreshBordingCount();
            RefreshUI();
        }
    }
}
