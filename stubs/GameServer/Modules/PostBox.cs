// Game-server stand-in: the post box module (opening a mail takes its attachment).
using System;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.PostBox;

namespace GameServer.Modules
{
	public class PostBox : Schema.Module.PostBox
	{
		/// <summary>
		/// A mail of the account that has not expired leaves the box and gives its attachment: Count
		/// gold or cash for those cards, otherwise a card of that kind (Count of them in
		/// one stack).
		/// </summary>
		protected override void OnOpenMail(Notifier notifier, OpenMail msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Mail mail = account.Mails.Find(m => m.UID == msg.UID);
			OpenMail reply = new OpenMail() { UID = msg.UID };
			if (mail == null || (mail.Expire && mail.Timestamp < DateTime.UtcNow.Ticks))
			{
				reply.Result = OpenMail.ErrorCode.Fail;
			}
			else
			{
				account.Mails.Remove(mail);
				XElement card = mail.Attach > 0 ? Tables.Row("Card", mail.Attach) : null;
				int count = Math.Max(1, mail.Count);
				Schema.Data.Character reward = card != null ? Play.Reward(account, mail.Attach, count) : null;
				if (reward != null && reward.UID != 0)
				{
					reward.Rank = Tables.Int(card, "Rank");
					reply.Reward = reward;
				}
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
