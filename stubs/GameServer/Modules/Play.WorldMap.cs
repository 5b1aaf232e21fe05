// Game-server stand-in: the play module's battles the world map starts besides its regions' enemies:
// the extension battles that open the next region, the golden region and another player's ship.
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
				account.Currency.Gold += Tables.Int(extension, "Gold");
				if (Tables.Int(extension, "Reward") != 0)
					reply.Rewards.Add(Reward(account, Tables.Int(extension, "Reward"), 1));
				foreach (Schema.Data.Character card in Crew(account))
				{
					card.Exp += Tables.Int(extension, "EXP");
					reply.SyncExps.Add(new Schema.Data.SyncExp() { CharacterUID = card.UID, CharacterExp = card.Exp });
				}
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
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
