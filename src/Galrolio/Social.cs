using Engine.Framework;
using Message.Module.Social;

namespace Galrolio
{
    public class Social : Schema.Module.Social
    {
        /// <summary>
        /// Both replies are passed on unread to the handlers they name.
        /// </summary>
        protected override void OnFriendList(Notifier notifier, FriendList msg)
        {
            AuthenticationManager.Instance.OnResponseFriendList(msg);
        }

        protected override void OnAddFirend(Notifier notifier, AddFirend msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
    }
}
