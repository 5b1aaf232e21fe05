// Game-server stand-in: the play module's arena (a run costs the ground's rudders; its score and
// gold when it ends; the best score ranks the player).
using System;
using Engine.Framework;
using Message.Module.Play;

namespace GameServer.Modules
{
	public partial class Play
	{
		protected override void OnArenaStart(Notifier notifier, ArenaStart msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			int cost = Tables.Config("Ground", "StartRudder");
			ArenaStart reply = new ArenaStart();
			if (account.Currency.Rudder < cost)
			{
				reply.Result = ArenaStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Rudder -= cost;
				account.Refill();
				account.InArena = true;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The run's score is kept when it is the player's best; its gold is the ground's gold times
		/// the score's power of ten (log10), as the client shows it.
		/// </summary>
		public static int ArenaGold(int score)
		{
			return score > 1 ? (int)(Math.Log10(score) * Tables.Config("Ground", "Gold")) : 0;
		}

		protected override void OnArenaClear(Notifier notifier, ArenaClear msg)
		{
			Account account = Accounts.Of(notifier);
			ArenaClear reply = new ArenaClear() { Score = msg.Score };
			if (!account.InArena)
			{
				reply.Result = ArenaClear.ErrorCode.Fail;
			}
			else
			{
				account.InArena = false;
				account.ArenaScore = Math.Max(account.ArenaScore, msg.Score);
				reply.Gold = ArenaGold(msg.Score);
				account.Currency.Gold += (int)reply.Gold;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
