using System.Collections.Generic;
using UnityEngine;
using Scene;

namespace UI
{
    /// <summary>
    /// Ships to buy or switch to, highest open level first.
    /// </summary>
    [UIManager.UIAtt("MapToolShipPanel")]
    public class MapToolShipPanel : UI
    {
        [SerializeField]
        private UIShipSlot prefap;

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
            List<UIShipSlot> slots = new List<UIShipSlot>();
            foreach (Metadata.Ship meta in TableDataManager.GetMetadatas<Metadata.Ship>())
            {
                var slot = Instantiate(prefap);
                // Passing false keeps the clone's local layout under the template's parent.
                slot.transform.SetParent(prefap.transform.parent, false);
                slot.gameObject.SetActive(true);
                slot.Init(meta);
                slots.Add(slot);
            }
            prefap.gameObject.SetActive(false);

            // Slots are created in table order. Sorting them and then setting sibling indices from
            // 0 reorders them on screen, ahead of the hidden template and any other children.
            slots.Sort(UIShipSlot.lvCompareUp);
            for (int i = 0; i < slots.Count; ++i)
            {
                slots[i].transform.SetSiblingIndex(i);
            }
        }

        public void Close()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<MapToolShipPanel>());
        }

        public void OnClickBack()
        {
            // Close only starts the animation. The scene state and the main panel are handled
            // straight away.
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
