namespace UI
{
    /// <summary>
    /// Asks which ships auto play goes after (any, civilians for exp, or the others), then starts
    /// it from the world map panel.
    /// </summary>
    [UIManager.UIAtt("AutoSelectPanel")]
    public class AutoSelectPanel : UI
    {
        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void OnClickNormal()
        {
            Select(GlobalSave.AutoStateType.Normal);
        }

        public void OnClickExp()
        {
            Select(GlobalSave.AutoStateType.Exp);
        }

        public void OnClickSpecial()
        {
            Select(GlobalSave.AutoStateType.Special);
        }

        void Select(GlobalSave.AutoStateType state)
        {
            GlobalSave.Instance.AutoState = state;
            UIManager.Instance.Hide<AutoSelectPanel>();
            UIManager.Instance.Get<WorldMapPanel>().OnAutoPlay();
        }

        public void OnClickClose()
        {
            UIManager.Instance.Hide<AutoSelectPanel>();
        }
    }
}
