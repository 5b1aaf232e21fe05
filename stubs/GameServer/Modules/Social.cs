// Game-server stand-in: the social module (the players behind a sign-in platform's friends).
using Engine.Framework;
using Message.Module.Social;

namespace GameServer.Modules
{
	public class Social : Schema.Module.Social
	{
		/// <summary>
		/// Of the platform ids the client sends (its friends there), those that sign in to an
		/// account come back with the account's name and guild.
		/// </summary>
		protected override void OnFriendList(Notifier notifier, FriendList msg)
		{
			FriendList reply = new FriendList() { Platform = msg.Platform };
			foreach (string id in msg.Accounts)
			{
				Account friend = Accounts.Find(msg.Platform, id);
				if (friend == null)
					continue;
				Guild.Record guild = Guild.Of(friend);
				reply.Accounts.Add(id);
				reply.Infos.Add(new FriendList.Info() { Idx = friend.UserNo, Name = friend.Name, GuildIdx = guild != null ? guild.No : 0, GuildName = guild != null ? guild.Name : null });
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
