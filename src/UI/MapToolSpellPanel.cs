using System.Collections.Generic;
using UnityEngine;
using Scene;

namespace UI
{
    /// <summary>
    /// Spells of the current ship with their levels and upgrade cooldowns, and the way to the
    /// cannon's upgrades.
    /// </summary>
    [UIManager.UIAtt("MapToolSpellPanel")]
    public class MapToolSpellPanel : UI
    {
        [SerializeField]
        private UIMapToolSpellSlot prefap;

        private List<UIMapToolSpellSlot> slots = new List<UIMapToolSpellSlot>();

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
            // The spells are read once, in Start. RefreshUI only redraws these slots and never
            // rebuilds them from the list.
            int[] spells = UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.Spells;
            for (int i = 0; i < spells.Length; ++i)
            {
                var slot = Instantiate(prefap);
                slot.transform.SetParent(prefap.transform.parent, false);
                slot.gameObject.SetActive(true);
                // Each slot gets the spell row for its id and also its index in the ship's spell
                // array.
                slot.Init(TableDataManager.GetMetadata<Metadata.Spell>(spells[i]), i);
                slots.Add(slot);
            }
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
        /// This is the number of spell slots whose upgrade cooldown is still running.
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

        public void Close()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<MapToolSpellPanel>());
        }

        public void OnClickCannon()
        {
            // Unlike OnClickBack, this leaves the scene state as it is and opens the cannon panel
            // in place of the main panel.
            Close();
            UIManager.Instance.Show<CannonUpgradePanel>();
        }

        public void OnClickBack()
        {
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
