// Game-server stand-in: the colosseum module (for now the player's own standing, asked for at sign-in).
using System;
using Engine.Framework;
using Message.Module.Colosseum;

namespace GameServer.Modules
{
	public class Colosseum : Schema.Module.Colosseum
	{
		/// <summary>
		/// Rank counts the accounts standing higher, Rate is the rank in percent of all accounts, and
		/// the season ends at the coming Monday 00:00 UTC.
		/// </summary>
		protected override void OnPersnalInfo(Notifier notifier, PersnalInfo msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			PersnalInfo reply = new PersnalInfo();
			reply.Total = account.ColosseumTotal();
			reply.Rank = 1;
			foreach (Account other in Accounts.All)
			{
				if (other.ColosseumTotal() > reply.Total)
				{
					reply.Rank++;
				}
			}
			reply.Rate = reply.Rank * 100 / Accounts.All.Count;
			DateTime today = DateTime.UtcNow.Date;
			reply.EndSeason = today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7).Ticks;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
