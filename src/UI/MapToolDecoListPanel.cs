using UnityEngine;
using Scene;

namespace UI
{
    /// <summary>
    /// Decorations that can be placed on the ship.
    /// </summary>
    [UIManager.UIAtt("MapToolDecoListPanel")]
    public class MapToolDecoListPanel : UI
    {
        [SerializeField]
        private UIMapToolDecoSlot prefap;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickBack();
        }

        /// <summary>
        /// Start runs once, so the list is built only once in the panel's lifetime.
        /// </summary>
        void Start()
        {
            foreach (Metadata.ShipDeco meta in TableDataManager.GetMetadatas<Metadata.ShipDeco>())
            {
                var slot = Instantiate(prefap);
                slot.transform.SetParent(prefap.transform.parent, false);
                slot.gameObject.SetActive(true);
                slot.SetMetadata(meta);
            }
            // The prefab is only a template that shares the parent with the slots, so it ends up
            // hidden.
            prefap.gameObject.SetActive(false);
        }

        public void Close()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<MapToolDecoListPanel>());
        }

        public void OnClickBack()
        {
            Close();
            // The scene goes back to the menu. An open main panel is reopened; otherwise a new one
            // is shown.
            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.Menu;
            MaptoolMainPanel mainPanel;
            if (UIManager.Instance.TryGetPanel<MaptoolMainPanel>(out mainPanel))
                mainPanel.ReturnOpen();
            else
                UIManager.Instance.Show<MaptoolMainPanel>();
        }
    }
}
