using Engine.Framework;
using Message.Module.PostBox;

namespace Galrolio
{
    public class PostBox : Schema.Module.PostBox
    {
        /// <summary>
        /// The opened mail leaves the mailbox and its reward is added; an open mail panel then
        /// asks for the next one while claiming all.
        /// </summary>
        protected override void OnOpenMail(Notifier notifier, OpenMail msg)
        {
            if (msg.Result != OpenMail.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.NormalMailDatas.Remove(msg.UID);
            UserDataManager.Instance.SetCurrency(msg.Currency);
            if (msg.Reward != null)
            {
                UserDataManager.Instance.AddCard(msg.Reward);
            }
            UI.Mail.MailPanel.ReceivMailOpenMsg(msg.UID);
            UI.Mail.MailPanel panel;
            if (UIManager.Instance.TryGetPanel(out panel))
            {
                panel.RecvAllMail();
            }
        }
    }
}
