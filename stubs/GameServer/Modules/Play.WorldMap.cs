// Game-server stand-in: the play module's battles the world map starts besides its regions' enemies:
// the extension battles that open the next region, the golden region and another player's ship
// (its wanted points and the attack and defence mails).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Play;

namespace GameServer.Modules
{
	public partial class Play
	{
		/// <summary>
		/// The extension battles of the region the account has opened last, in their Num order.
		/// </summary>
		static List<XElement> Extensions(Account account)
		{
			int region = WorldMap.OpenRegion(account);
			List<XElement> rows = Tables.Rows("Extension").FindAll(row => Tables.Int(row, "Region") == region);
			rows.Sort((a, b) => Tables.Int(a, "Num").CompareTo(Tables.Int(b, "Num")));
			return rows;
		}

		/// <summary>
		/// The next extension battle (Count is the one after those cleared) costs a rudder.
		/// </summary>
		protected override void OnRegionExtensionStart(Notifier notifier, RegionExtensionStart msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			RegionExtensionStart reply = new RegionExtensionStart() { Count = msg.Count };
			if (msg.Count != account.ExtensionCount + 1 || msg.Count > Extensions(account).Count || account.Currency.Rudder < 1)
			{
				reply.Result = RegionExtensionStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Rudder--;
				account.ExtensionPlaying = msg.Count;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The extension battle played pays its Gold, its Reward card and its EXP to the crew; the
		/// last of the region opens the next map (the level goes up) and its extensions start over.
		/// The reply names the region extended, which the client moves past when the count is 0.
		/// </summary>
		protected override void OnRegionExtensionClear(Notifier notifier, RegionExtensionClear msg)
		{
			Account account = Accounts.Of(notifier);
			List<XElement> extensions = Extensions(account);
			RegionExtensionClear reply = new RegionExtensionClear() { ExtensionRegion = WorldMap.OpenRegion(account) };
			if (account.ExtensionPlaying != 0 && account.ExtensionPlaying <= extensions.Count)
			{
				XElement extension = extensions[account.ExtensionPlaying - 1];
				account.ExtensionPlaying = 0;
				account.ExtensionCount++;
				Pay(account, extension, reply.Rewards, reply.SyncExps);
				if (account.ExtensionCount >= extensions.Count && Tables.Row("WorldMap", "Num", account.UserLevel + 1) != null)
				{
					account.UserLevel++;
					account.ExtensionCount = 0;
				}
			}
			reply.ExtensionCount = account.ExtensionCount;
			reply.UserLevel = account.UserLevel;
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A golden enemy of an opened region is fought for the WorldMap GoldenCash.
		/// </summary>
		protected override void OnGoldenRegionStart(Notifier notifier, GoldenRegionStart msg)
		{
			Account account = Accounts.Of(notifier);
			XElement enemy = Tables.Row("RegionEnemy", msg.Id);
			int cost = Tables.Config("WorldMap", "GoldenCash");
			GoldenRegionStart reply = new GoldenRegionStart() { Id = msg.Id };
			if (enemy == null || (string)enemy.Attribute("Figure") != "Golden" || Tables.Int(enemy, "Region") > WorldMap.OpenRegion(account) || account.Currency.Cash < cost)
			{
				reply.Result = GoldenRegionStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Cash -= cost;
				account.RegionPlaying = msg.Id;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The golden enemy started pays its Gold, its Reward card and its EXP to the crew as a region's
		/// enemy does; it wins no stars, so the stars shown are those kept for it.
		/// </summary>
		protected override void OnGoldenRegionClear(Notifier notifier, GoldenRegionClear msg)
		{
			Account account = Accounts.Of(notifier);
			XElement enemy = Tables.Row("RegionEnemy", msg.Id);
			GoldenRegionClear reply = new GoldenRegionClear() { Id = msg.Id };
			if (enemy == null || (string)enemy.Attribute("Figure") != "Golden" || account.RegionPlaying != msg.Id)
			{
				reply.Result = GoldenRegionClear.ErrorCode.ClearFailException;
			}
			else
			{
				account.RegionPlaying = 0;
				int stars;
				account.RegionStars.TryGetValue(msg.Id, out stars);
				reply.Stars = Math.Max(1, stars);
				Pay(account, enemy, reply.Rewards, reply.SyncExps);
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The first shot of the world PvP battle started; the client reads nothing from the answer.
		/// </summary>
		protected override void OnWorldPvPActive(Notifier notifier, WorldPvPActive msg)
		{
			notifier.Sender.Response(notifier.Handle, new WorldPvPActive());
		}

		/// <summary>
		/// The end of the world PvP battle started: more than half of the attacked ship beaten (Stars is
		/// the percentage) wins. The winner gains that percentage (of a loss, the rest) times the
		/// attacker's wanted rank Rate in percent as wanted points and the loser loses as many (down
		/// to 0). The battle is kept: the attacker finds it in an attack mail with the attacked ship's
		/// name and level, the attacked player in a defence mail that offers the revenge; a revenge's
		/// mails are AttackR and DefenceR, and the latter offers none. A clear with no battle under way
		/// (a revenge sends no Idx) is refused.
		/// </summary>
		protected override void OnWorldPvPClearEx(Notifier notifier, WorldPvPClearEx msg)
		{
			Account account = Accounts.Of(notifier);
			Account target = Accounts.ByNo(account.WorldPvPPlaying);
			WorldPvPClearEx reply = new WorldPvPClearEx() { Idx = msg.Idx, Region = msg.Region };
			if (target == null)
			{
				reply.Result = (WorldPvPClearEx.ErrorCode)1;
				notifier.Sender.Response(notifier.Handle, reply);
				return;
			}
			account.WorldPvPPlaying = 0;
			reply.Stars = Math.Max(0, Math.Min(100, msg.Stars));
			reply.Win = msg.Win && reply.Stars > 50;
			XElement rank = account.WantedRank();
			int points = (reply.Win ? reply.Stars : 100 - reply.Stars) * Tables.Int(rank, "Rate") / 100;
			Account winner = reply.Win ? account : target;
			Account loser = reply.Win ? target : account;
			winner.WantedPoint += points;
			winner.WantedWin++;
			loser.WantedPoint -= Math.Min(points, loser.WantedPoint);
			loser.WantedLose++;
			int replay = Accounts.KeepReplay(msg.Replay);
			string revenge = account.WorldPvPRevenge ? "R" : "";
			target.AddMail(Schema.Enums.Mail.Type.PVP, string.Format("{0}|WorldPvP|Defence{4}|{1}|{2}|0|{3}|100", reply.Win ? "L" : "W", account.Name, account.UserLevel, reply.Stars, revenge), account.WorldPvPRevenge ? 0 : account.UserNo, 0).Replay = replay;
			account.AddMail(Schema.Enums.Mail.Type.PVP, string.Format("{0}|WorldPvP|Attack{4}|{1}|{2}|0|{3}|100", reply.Win ? "W" : "L", target.Name, target.UserLevel, reply.Stars, revenge), 0, 0).Replay = replay;
			reply.IntervalPoint = reply.Win ? points : 0;
			reply.WantedPoint = account.WantedTotal();
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
			WorldMap.SendWanted(account, (Connection)notifier.Sender);
			if (target.Connection != null)
				WorldMap.SendWanted(target, target.Connection);
		}

		/// <summary>
		/// Another player's ship on the map, one with a deck, costs the PVP key's rudders.
		/// </summary>
		protected override void OnWorldPvPStart(Notifier notifier, WorldPvPStart msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			Account target = Accounts.ByNo(msg.Idx);
			int cost = Tables.Config("Key", "PVP");
			WorldPvPStart reply = new WorldPvPStart() { Idx = msg.Idx, Region = msg.Region };
			if (target == null || target == account || WorldMap.Ship(target) == null || msg.Region > WorldMap.OpenRegion(account) || account.Currency.Rudder < cost)
			{
				reply.Result = WorldPvPStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Rudder -= cost;
				account.WorldPvPPlaying = msg.Idx;
				account.WorldPvPRevenge = false;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
