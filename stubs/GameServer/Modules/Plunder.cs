// Game-server stand-in: the plunder module (treasure trips home, searching other players' ships for
// their treasure, attacks and what they take, the plunder ranking).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Plunder;

namespace GameServer.Modules
{
	public class Plunder : Schema.Module.Plunder
	{
		public const int GoldCard = 5001;
		public const int SearchCount = 3;

		/// <summary>
		/// The trip home: treasure carried (0 when none) with its floor and ceiling and the times it
		/// left and arrives, and the plunder score.
		/// </summary>
		protected override void OnPersnalInfo(Notifier notifier, PersnalInfo msg)
		{
			Account account = Accounts.Of(notifier);
			PersnalInfo reply = new PersnalInfo();
			reply.Total = account.PlunderTotal();
			reply.Rank = Rank(account);
			reply.Treasure = account.Treasure;
			reply.MinTreasure = account.MinTreasure;
			reply.MaxTreasure = account.MaxTreasure;
			reply.BeginTime = account.PlunderBegin;
			reply.EndTime = account.PlunderEnd;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		static int Rank(Account account)
		{
			int rank = 1;
			foreach (Account other in Accounts.All)
			{
				if (other.PlunderTotal() > account.PlunderTotal())
					rank++;
			}
			return rank;
		}

		protected override void OnPersnalRanking(Notifier notifier, PersnalRanking msg)
		{
			List<Account> ranked = new List<Account>(Accounts.All);
			ranked.Sort((a, b) => b.PlunderTotal().CompareTo(a.PlunderTotal()));
			PersnalRanking reply = new PersnalRanking();
			foreach (Account other in ranked)
			{
				Schema.Data.PersanlRankingItem item = Guild.RankingItem(other);
				item.Rank = Rank(other);
				item.Total = other.PlunderTotal();
				reply.Infos.Add(item);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A treasure island of the player's level, won in battle, starts the trip home: its starting
		/// treasure is carried for the island's time. One trip at a time.
		/// </summary>
		protected override void OnTakeTreasure(Notifier notifier, TakeTreasure msg)
		{
			Account account = Accounts.Of(notifier);
			XElement island = Tables.Row("Plunder", msg.Id);
			TakeTreasure reply = new TakeTreasure() { Id = msg.Id };
			if (island == null || Tables.Int(island, "UserLv") != account.UserLevel || account.Treasure > 0)
			{
				reply.Result = TakeTreasure.ErrorCode.FAIL;
				notifier.Sender.Response(notifier.Handle, reply);
				return;
			}
			account.Treasure = Tables.Int(island, "StartTreasure");
			account.MinTreasure = Tables.Int(island, "MinTreasure");
			account.MaxTreasure = Tables.Int(island, "MaxTreasure");
			account.PlunderBegin = DateTime.UtcNow.Ticks;
			account.PlunderEnd = DateTime.UtcNow.AddSeconds(Tables.Int(island, "Time")).Ticks;
			reply.Treasure = account.Treasure;
			reply.MinTreasure = account.MinTreasure;
			reply.MaxTreasure = account.MaxTreasure;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Players with a ship carrying more than their floor of treasure home (at most SearchCount,
		/// the richest first) and the computer ships of the player's level. The search costs the refresh gold,
		/// taken only when something is found; the currency goes back either way.
		/// </summary>
		protected override void OnSearch(Notifier notifier, Search msg)
		{
			Account account = Accounts.Of(notifier);
			Search reply = new Search();
			int cost = Tables.Config("Plunder", "RefreshGold");
			if (account.Currency.Gold < cost)
			{
				reply.Result = Search.ErrorCode.NOT_ENOUGH_GOLD;
			}
			else
			{
				List<Account> targets = Accounts.All.FindAll(other => other != account && other.Treasure > other.MinTreasure && WorldMap.Ship(other) != null);
				targets.Sort((a, b) => b.Treasure.CompareTo(a.Treasure));
				foreach (Account target in targets.GetRange(0, Math.Min(SearchCount, targets.Count)))
				{
					reply.Infos.Add(new Search.Info() { Idx = target.UserNo, Name = target.Name, UserLevel = target.UserLevel, Treasure = target.Treasure, Preset = WorldMap.Ship(target) });
				}
				foreach (XElement npc in Tables.Rows("PlunderNpc"))
				{
					if (Tables.Int(npc, "UserLv") == account.UserLevel)
						reply.NPCs.Add(Tables.Int(npc, "Id"));
				}
				if (reply.Infos.Count == 0 && reply.NPCs.Count == 0)
				{
					reply.Result = Search.ErrorCode.NOT_FOUND;
				}
				else
				{
					account.Currency.Gold -= cost;
				}
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// An attack costs one black rudder; its target is a player still carrying more than the
		/// floor of treasure, or a computer ship of the player's level.
		/// </summary>
		protected override void OnPlunderStart(Notifier notifier, PlunderStart msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			PlunderStart reply = new PlunderStart() { Idx = msg.Idx, NPC = msg.NPC };
			Account target = Accounts.ByNo(msg.Idx);
			XElement npc = Tables.Row("PlunderNpc", msg.NPC);
			bool found = msg.NPC != 0 ? npc != null && Tables.Int(npc, "UserLv") == account.UserLevel
				: target != null && target != account && target.Treasure > target.MinTreasure && WorldMap.Ship(target) != null;
			if (!found)
			{
				reply.Result = PlunderStart.ErrorCode.NOT_FOUND;
			}
			else if (account.Currency.BlackRudder < 1)
			{
				reply.Result = PlunderStart.ErrorCode.NOT_ENOUGH_RUDDER;
			}
			else
			{
				account.Currency.BlackRudder--;
				account.Refill();
				account.PlunderTarget = msg.NPC != 0 ? 0 : msg.Idx;
				account.PlunderNpc = msg.NPC;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The attack's share in percent (at most 100) of what the target carries above its floor
		/// goes to the attacker, up to the attacker's ceiling while it carries treasure home; a
		/// computer ship gives that share of its treasure. The attacked player is told by a defence
		/// mail that replays the battle kept and, when on line, an UnderAttack. Returns the treasure
		/// taken.
		/// </summary>
		public static int Raid(Account account, Account target, XElement npc, int share, string replay = null)
		{
			share = Math.Max(0, Math.Min(100, share));
			int loot = (target != null ? Math.Max(0, target.Treasure - target.MinTreasure) : Tables.Int(npc, "Treasure")) * share / 100;
			if (account.Treasure > 0)
				loot = Math.Max(0, Math.Min(loot, account.MaxTreasure - account.Treasure));
			if (target != null)
			{
				target.Treasure -= loot;
				target.PlunderLose++;
				target.AddMail(Schema.Enums.Mail.Type.PVP, string.Format("L|Plunder|Defence|{0}|{1}|0|{2}|100", account.Name, account.UserLevel, share), 0, 0).Replay = Accounts.KeepReplay(replay);
				if (target.Connection != null)
					target.Connection.Notify(new UnderAttack());
			}
			account.Treasure += loot;
			account.PlunderScore += loot;
			account.PlunderWin++;
			return loot;
		}

		/// <summary>
		/// The end of the attack started: PlunderTreasure is its share.
		/// </summary>
		protected override void OnPlunderClear(Notifier notifier, PlunderClear msg)
		{
			Account account = Accounts.Of(notifier);
			PlunderClear reply = new PlunderClear();
			Account target = Accounts.ByNo(account.PlunderTarget);
			XElement npc = Tables.Row("PlunderNpc", account.PlunderNpc);
			if (target == null && npc == null)
			{
				reply.Result = PlunderClear.ErrorCode.NOT_FOUND;
			}
			else
			{
				reply.PlunderTreasure = Raid(account, target, npc, msg.PlunderTreasure, msg.Replay);
				reply.Replay = msg.Replay;
				account.PlunderTarget = 0;
				account.PlunderNpc = 0;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Once the trip's time is over, the treasure carried home comes as gold in a reward mail and
		/// the trip ends.
		/// </summary>
		protected override void OnPlunderArrive(Notifier notifier, PlunderArrive msg)
		{
			Account account = Accounts.Of(notifier);
			if (account.Treasure > 0 && account.PlunderEnd <= DateTime.UtcNow.Ticks)
			{
				account.AddMail(Schema.Enums.Mail.Type.General, "1|", GoldCard, account.Treasure);
				account.Treasure = 0;
				account.MinTreasure = 0;
				account.MaxTreasure = 0;
				account.PlunderBegin = 0;
				account.PlunderEnd = 0;
			}
			notifier.Sender.Response(notifier.Handle, new PlunderArrive());
		}
	}
}
