namespace UI
{
    /// <summary>
    /// Shown while auto-play runs battle after battle; stopping it ends the run.
    /// </summary>
    [UIManager.UIAtt("AutoPlayPanel")]
    public class AutoPlayPanel : UI
    {
        public void OnClickStop()
        {
            GlobalSave.Instance.SuperAutoPlay = false;
            UIManager.Instance.Hide<AutoPlayPanel>();
        }
    }
}
