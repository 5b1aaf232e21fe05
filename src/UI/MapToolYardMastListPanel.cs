using UnityEngine;
using Scene;

namespace UI
{
    /// <summary>
    /// Mast and yard icons laid out in the view; each shows how many are placed against the
    /// limit.
    /// </summary>
    [UIManager.UIAtt("MapToolYardMastListPanel")]
    public class MapToolYardMastListPanel : UI
    {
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
            Open();
        }

        public override void RefreshUI()
        {
            // Passing true includes inactive icons, so hidden ones are already counted correctly
            // when they are shown.
            foreach (var icon in GetComponentsInChildren<UIMapToolMastYardIcon>(true))
            {
                icon.RefreshCount();
            }
        }

        public void Open()
        {
            // Counts are refreshed first, then the scene switches to create mode for masts and
            // yards. Start calls this too.
            RefreshUI();
            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.CreateMode;
            MapToolScene.Instance.curCreateType = MapToolScene.CreateType.MastYard;
        }

        public void Close()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<MapToolYardMastListPanel>());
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
