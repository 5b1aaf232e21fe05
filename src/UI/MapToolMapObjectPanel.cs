using System.Collections.Generic;
using UnityEngine;
using Scene;

namespace UI
{
    /// <summary>
    /// Map object list, in placing mode or in upgrade mode. Slots are built in Start, since they
    /// read IsUpgradeMode from this panel through UIManager.
    /// </summary>
    [UIManager.UIAtt("MapToolMapObjectPanel")]
    public class MapToolMapObjectPanel : UI
    {
        [SerializeField]
        private UIMapToolMapObjectSlot prefap;
        [SerializeField]
        private Util.UUIOverScrollRecter scrollRect;

        public bool IsUpgradeMode;

        private List<UIMapToolMapObjectSlot> slots = new List<UIMapToolMapObjectSlot>();

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickBack();
        }

        void Start()
        {
            // Opening this panel switches the scene to create mode for map objects. OnClickBack
            // puts it back to Menu.
            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.CreateMode;
            MapToolScene.Instance.curCreateType = MapToolScene.CreateType.MapObject;

            foreach (Metadata.MapObject meta in TableDataManager.GetMetadatas<Metadata.MapObject>())
            {
                // Clones go under the template's parent. Passing false keeps their local layout
                // rather than their world position.
                var slot = Instantiate(prefap);
                slot.transform.SetParent(prefap.transform.parent, false);
                slot.gameObject.SetActive(true);
                slot.Init(meta, scrollRect);
                slots.Add(slot);
            }
            // The template is hidden only after every clone exists, so each clone has to be
            // activated on its own above.
            prefap.gameObject.SetActive(false);
        }

        public override void RefreshUI()
        {
            for (int i = 0; i < slots.Count; ++i)
            {
                slots[i].RefreshUI();
            }
        }

        /// <summary>
        /// Upgrades still running, counted from the slots' cooldowns.
        /// </summary>
        public int GetCurWorkCnt()
        {
            int cnt = 0;
            for (int i = 0; i < slots.Count; ++i)
            {
                if (slots[i].GetIsCoolTiming())
                    cnt++;
            }
            return cnt;
        }

        public void OnToggleUpgrade(bool isOn)
        {
            // The flag is set before the refresh so that every slot sees the new mode when it
            // redraws.
            IsUpgradeMode = isOn;
            RefreshUI();
        }

        public void Close()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<MapToolMapObjectPanel>());
        }

        public void OnClickBack()
        {
            // Close only starts the closing animation, and the panel is hidden when it ends. The
            // scene state and the main panel change straight away.
            Close();
            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.Menu;
            MaptoolMainPanel mainPanel;
            if (UIManager.Instance.TryGetPanel<MaptoolMainPanel>(out mainPanel))
                mainPanel.ReturnOpen();
            else
                UIManager.Instance.Show<MaptoolMainPanel>();
        }
    }
}
