// Game-server stand-in: the synchronize module (linking a sign-in platform, rudder and ticket refills).
using Engine.Framework;
using Message.Module.Synchronize;

namespace GameServer.Modules
{
	public class Synchronize : Schema.Module.Synchronize
	{
		/// <summary>
		/// A platform id no account holds yet is linked to the signed-in account; Idx answers the
		/// account the id belongs to, which the client compares with its own.
		/// </summary>
		protected override void OnLinkAccount(Notifier notifier, LinkAccount msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			Account owner = Accounts.Find(msg.Platform, msg.Id);
			if (owner == null && !string.IsNullOrEmpty(msg.Id))
			{
				Accounts.Link(account, msg.Platform, msg.Id);
				owner = account;
			}

			LinkAccount reply = new LinkAccount();
			reply.Platform = msg.Platform;
			reply.Id = msg.Id;
			reply.Idx = owner != null ? owner.UserNo : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnRefreshRudder(Notifier notifier, RefreshRudder msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			account.Refill();
			notifier.Sender.Response(notifier.Handle, new RefreshRudder() { Rudder = account.Currency.Rudder, RefreshKeyTime = account.Currency.RefreshRudder });
		}

		protected override void OnRefreshTicket(Notifier notifier, RefreshTicket msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			account.Refill();
			notifier.Sender.Response(notifier.Handle, new RefreshTicket() { Ticket = account.Currency.Ticket, RefreshTicketTime = account.Currency.RefreshTicket });
		}

		protected override void OnRefreshBlackRudder(Notifier notifier, RefreshBlackRudder msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			account.Refill();
			notifier.Sender.Response(notifier.Handle, new RefreshBlackRudder() { BlackRudder = account.Currency.BlackRudder, RefreshBlackRudderTime = account.Currency.RefreshBlackRudder });
		}

		/// <summary>
		/// A replay named by a mail of the account; an unknown one answers no replay.
		/// </summary>
		protected override void OnLoadReplay(Notifier notifier, LoadReplay msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			LoadReplay reply = new LoadReplay() { No = msg.No };
			if (msg.No > 0 && msg.No <= Accounts.Replays.Count && account.Mails.Exists(mail => mail.Replay == msg.No))
			{
				reply.Replay = Accounts.Replays[msg.No - 1];
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
