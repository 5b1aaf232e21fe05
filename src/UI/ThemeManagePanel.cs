/*
 * Lists the mast themes as slots in a grid and lets the player flip their order. Start clones a
 * hidden template slot once for each MastTheme row with a nonzero OpenLv. RefreshUI forwards to
 * each slot. The back button restores the map tool main panel, resets its resource bar and returns
 * the scene to its menu state.
 */
using UnityEngine;
using System.Collections;
using Enums;
using Data;
using Metadata;
using Scene;
using System.Collections.Generic;
using Util;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("ThemeManagePanel")]
    public class ThemeManagePanel : UI
    {
        [SerializeField]
        private UIThemeSlot themePrefab;
        [SerializeField]
        private GridLayoutGroup gridArea;
        [SerializeField]
        private GameObject SortUp;
        [SerializeField]
        private GameObject SortDn;

        /// <summary>
        /// Slots in displayed order; OnSortBtn reverses this list and reapplies sibling indices
        /// from it.
        /// </summary>
        private List<UIThemeSlot> listTheme = new List<UIThemeSlot>();

        private bool IsSortUp = true;

        void Awake()
        {

        }

        public override void RefreshUI()
        {
            base.RefreshUI();

            foreach(var i in listTheme)
            {
                i.RefreshUI();
            }
        }

        // Use this for initialization
        void Start()
        {
            themePrefab.gameObject.SetActive(false);

            ArrayList temps = TableDataManager.GetMetadatas<MastTheme>();

            foreach (MastTheme m in temps)
            {
                // Themes with OpenLv 0 get no slot.
                if (m.OpenLv == 0) continue;

                UIThemeSlot go = GameObject.Instantiate<UIThemeSlot>(themePrefab);

                go.gameObject.SetActive(true);

                // Clones go under the template's own parent, the grid, with their local layout
                // values kept.
                go.transform.SetParent(themePrefab.transform.parent, false);

                go.Init(m);
                listTheme.Add(go);
            }
        }

        public void OnClickBack()
        {
            SyncAnimation.OnCloseAnim(gameObject, CallbackBackBtn);
        }

        public void CallbackBackBtn()
        {
            UIManager.Instance.Hide<ThemeManagePanel>();
            UIManager.Instance.Show<MaptoolMainPanel>();

            ResourcePanel resourcePanel;
            
            if (UIManager.Instance.TryGetPanel(out resourcePanel))
            {
                resourcePanel.RemoveResourcePanel(ResourcePanel.ResourceType.AllNomals);
                resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
                resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gold);
                resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gem);
                resourcePanel.RefreshUI();
            }

            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.Menu;
        }

        /// <summary>
        /// Each press toggles which arrow is shown and reverses the slot order, since both branches
        /// reverse. Indices restart at the first slot's sibling index, so a sibling before it, such
        /// as the template, keeps its place. For example, with the template at 0 and A, B, C at 1
        /// to 3, the result is C, B, A at 1 to 3.
        /// </summary>
        public void OnSortBtn()
        {
            if (listTheme.Count == 0) return;

            IsSortUp = !IsSortUp;

            int firstIdx = listTheme[0].transform.GetSiblingIndex();

            if (IsSortUp)
            {
                SortUp.SetActive(true);
                SortDn.SetActive(false);

                listTheme.Reverse();
            }
            else
            {
                SortUp.SetActive(false);
                SortDn.SetActive(true);

                listTheme.Reverse();
            }

            foreach (var l in listTheme)
            {
                l.transform.SetSiblingIndex(firstIdx++);
            }

        }
    }
}
