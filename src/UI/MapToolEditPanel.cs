using Scene;

namespace UI
{
    /// <summary>
    /// Shown while placed objects are picked and moved; the scene comes back to it after each
    /// confirmed or cancelled move.
    /// </summary>
    [UIManager.UIAtt("MapToolEditPanel")]
    public class MapToolEditPanel : UI
    {
        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickBack();
        }

        void Awake()
        {
            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.EditMode;
        }

        public void Close()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<MapToolEditPanel>());
        }

        public void OnClickBack()
        {
            MapToolScene.Instance.OffPickObj();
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
