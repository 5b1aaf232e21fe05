// Game-server stand-in: the world map module (the enemies a region shows, the other players' ships
// and the search for new ones) and the achievements the map reads (the stars won in each region and
// in all).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.WorldMap;

namespace GameServer.Modules
{
	public class WorldMap : Schema.Module.WorldMap
	{
		static readonly Random random = new Random();

		/// <summary>
		/// The highest region the account has opened: the one of its level's map.
		/// </summary>
		public static int OpenRegion(Account account)
		{
			XElement map = Tables.Row("WorldMap", "Num", account.UserLevel);
			return map != null ? Tables.Int(map, "Region") : 0;
		}

		/// <summary>
		/// A region's enemies as the account last searched them: every RegionEnemy row of the region,
		/// in a new placement (Pos) at each search, none cleared yet.
		/// </summary>
		public static Schema.Data.Region Region(Account account, int region, bool search)
		{
			Schema.Data.Region info;
			if (!account.Regions.TryGetValue(region, out info) || search)
			{
				info = new Schema.Data.Region() { Pos = random.Next(), RefreshTime = DateTime.UtcNow.Ticks };
				foreach (XElement enemy in Tables.Rows("RegionEnemy"))
				{
					if (Tables.Int(enemy, "Region") == region)
						info.Infos.Add(new Schema.Data.Region.Info() { Id = Tables.Int(enemy, "Id") });
				}
				account.Regions[region] = info;
			}
			return info;
		}

		/// <summary>
		/// A cleared enemy sinks on the map until the region is searched again.
		/// </summary>
		public static void Cleared(Account account, int enemy)
		{
			foreach (Schema.Data.Region region in account.Regions.Values)
			{
				Schema.Data.Region.Info info = region.Infos.Find(i => i.Id == enemy);
				if (info != null)
					info.Clear = true;
			}
		}

		/// <summary>
		/// The achievements the maps and the collection read: the stars of each enemy (ClearRegion,
		/// by enemy: the stars won plus one) and of all (TotalStars, record 0: the sum of the stars
		/// won), with the rewards already taken, every card the account has held (Collection), and the
		/// pirates wearing equipment (EquipItem) and evolved past their table grade (Evolution).
		/// </summary>
		public static void SendAchievements(Account account, Connection connection)
		{
			SendCollection(account, connection);
			Message.Module.Synchronize.UpdateAchievement equip = new Message.Module.Synchronize.UpdateAchievement() { Type = (int)Schema.Enums.Achievement.Type.EquipItem };
			Message.Module.Synchronize.UpdateAchievement evolution = new Message.Module.Synchronize.UpdateAchievement() { Type = (int)Schema.Enums.Achievement.Type.Evolution };
			equip.Records[0] = account.Cards.FindAll(card => card.Weapon != 0 || card.Armor != 0 || card.Accessory != 0).Count;
			evolution.Records[0] = account.Cards.FindAll(card => card.Rank > 1 && Tables.Int(Tables.Row("Card", card.Id), "Rank") < card.Rank).Count;
			connection.Notify(equip);
			connection.Notify(evolution);
			Message.Module.Synchronize.UpdateAchievement regions = new Message.Module.Synchronize.UpdateAchievement() { Type = (int)Schema.Enums.Achievement.Type.ClearRegion };
			Message.Module.Synchronize.UpdateAchievement total = new Message.Module.Synchronize.UpdateAchievement() { Type = (int)Schema.Enums.Achievement.Type.TotalStars };
			total.Records[0] = TotalStars(account);
			foreach (KeyValuePair<int, int> stars in account.RegionStars)
				regions.Records[stars.Key] = stars.Value;
			foreach (int id in account.Achieved)
			{
				XElement row = Tables.Row("Achievement", id);
				if (row == null)
					continue;
				if ((string)row.Attribute("Type") == "ClearRegion")
					regions.Completes.Add(id);
				else if ((string)row.Attribute("Type") == "TotalStars")
					total.Completes.Add(id);
			}
			connection.Notify(regions);
			connection.Notify(total);
		}

		/// <summary>
		/// Every card the account has held (Collection), sent again as soon as a new one is held.
		/// </summary>
		public static void SendCollection(Account account, Connection connection)
		{
			Message.Module.Synchronize.UpdateAchievement collection = new Message.Module.Synchronize.UpdateAchievement() { Type = (int)Schema.Enums.Achievement.Type.Collection };
			foreach (int id in account.Collected)
				collection.Records[id] = 1;
			connection.Notify(collection);
		}

		/// <summary>
		/// The account's wanted points with its world PvP wins and losses (packed as a ranking total)
		/// and the end of the season, the coming Monday 00:00 UTC.
		/// </summary>
		public static void SendWanted(Account account, Connection connection)
		{
			long end = Guild.WarsTime().PlunderEnd;
			connection.Notify(new Message.Module.Synchronize.WantedPoint() { Point = account.WantedTotal(), EndSeason = end });
			connection.Notify(new Message.Module.Synchronize.UpdateWantedPoint() { Timestamp = end, Win = account.WantedWin, Lose = account.WantedLose, Score = account.WantedPoint });
		}

		public static int TotalStars(Account account)
		{
			int total = 0;
			foreach (int stars in account.RegionStars.Values)
				total += Math.Max(0, stars - 1);
			return total;
		}

		/// <summary>
		/// The other players' ships sailing the map (at most three): the deck each has chosen, with
		/// its crew's cards.
		/// </summary>
		public static Schema.Data.WorldPvP Rivals(Account account)
		{
			Schema.Data.WorldPvP pvp = new Schema.Data.WorldPvP();
			foreach (Account other in Accounts.All)
			{
				Schema.Data.Preset ship = Ship(other);
				if (other == account || ship == null || pvp.Infos.Count == 3)
					continue;
				ship.AllCharacters = other.Cards.FindAll(card => ship.Characters.Exists(c => c.uid == card.UID) || ship.Floors.Exists(f => f.Characters.Exists(c => c.uid == card.UID)));
				pvp.Infos.Add(new Schema.Data.WorldPvP.Info() { Idx = other.UserNo, Name = other.Name, Level = other.UserLevel, Wanted = other.WantedPoint, Preset = ship });
			}
			return pvp;
		}

		/// <summary>
		/// The ship a player sails: the deck of its selected preset, none until one is saved.
		/// </summary>
		public static Schema.Data.Preset Ship(Account account)
		{
			return account.Presets.Find(p => p.Slot == account.SelectedPresetSlot);
		}

		/// <summary>
		/// A region the account has opened shows its enemies (after the achievements it reads); one
		/// beyond comes back without them, with the region the account extends and how far.
		/// </summary>
		protected override void OnRegionInfo(Notifier notifier, RegionInfo msg)
		{
			Account account = Accounts.Of(notifier);
			RegionInfo reply = new RegionInfo() { Region = msg.Region };
			if (msg.Region >= 1 && msg.Region <= OpenRegion(account))
			{
				SendAchievements(account, (Connection)notifier.Sender);
				reply.Info = Region(account, msg.Region, false);
				reply.WorldPvP = Rivals(account);
			}
			else
			{
				reply.ExtensionRegion = OpenRegion(account);
				reply.ExtensionCount = account.ExtensionCount;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A search is free once three enemies of the region are cleared, and costs the WorldMap
		/// RefreshCash before; a region not opened cannot be searched (InvalidSeed).
		/// </summary>
		protected override void OnRegionRefresh(Notifier notifier, RegionRefresh msg)
		{
			Account account = Accounts.Of(notifier);
			RegionRefresh reply = new RegionRefresh() { Region = msg.Region };
			if (msg.Region < 1 || msg.Region > OpenRegion(account))
			{
				reply.Result = RegionRefresh.ErrorCode.InvalidSeed;
			}
			else
			{
				int cost = Region(account, msg.Region, false).Infos.FindAll(i => i.Clear).Count >= 3 ? 0 : Tables.Config("WorldMap", "RefreshCash");
				if (account.Currency.Cash < cost)
				{
					reply.Result = RegionRefresh.ErrorCode.InvalidSeed;
				}
				else
				{
					account.Currency.Cash -= cost;
					reply.Info = Region(account, msg.Region, true);
					reply.WorldPvP = Rivals(account);
				}
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
