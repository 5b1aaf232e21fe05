namespace UI
{
    /// <summary>
    /// Asks for a friendly match against another player: their crew fights ours in the
    /// colosseum. The server answers with the crew (ExhibitionMatchStart).
    /// </summary>
    [UIManager.UIAtt("FriendlyPanel")]
    public class FriendlyPanel : UI
    {
        private int targetIdx;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void Init(int idx)
        {
            targetIdx = idx;
        }

        public void OnClickPvc()
        {
            Galrolio.Network.Write(new Message.Module.Play.ExhibitionMatchStart { Type = Schema.Enums.PvP.Type.Pvc, Target = targetIdx }, true);
            UIManager.Instance.Hide<FriendlyPanel>();
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<FriendlyPanel>());
        }
    }
}
