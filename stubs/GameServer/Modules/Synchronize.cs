// Game-server stand-in: the synchronize module (linking a sign-in platform, rudder and ticket refills,
// coupons, the client's error reports, the rankings).
using System;
using System.Collections.Generic;
using Engine.Framework;
using Message.Module.Synchronize;

namespace GameServer.Modules
{
	public partial class Synchronize : Schema.Module.Synchronize
	{
		/// <summary>
		/// A platform id no account holds yet is linked to the signed-in account; Idx answers the
		/// account the id belongs to, which the client compares with its own.
		/// </summary>
		protected override void OnLinkAccount(Notifier notifier, LinkAccount msg)
		{
			Account account = Accounts.Of(notifier);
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

		/// <summary>
		/// A coupon the server takes: the card it gives, how many, and when it expires (UTC ticks, 0
		/// never).
		/// </summary>
		public class Coupon
		{
			public int Card;
			public int Count;
			public long Expire;
		}

		/// <summary>
		/// Coupons written CODE=CARD:COUNT, or CODE=CARD:COUNT@YYYY-MM-DD for one that expires as
		/// that day begins (UTC), separated by commas.
		/// </summary>
		public static void AddCoupons(string setting)
		{
			foreach (string entry in setting.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = entry.Trim().Split('=', ':', '@');
				Coupon coupon = new Coupon() { Card = int.Parse(parts[1]), Count = int.Parse(parts[2]) };
				if (parts.Length > 3)
					coupon.Expire = DateTime.ParseExact(parts[3], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).Ticks;
				Accounts.Coupons[parts[0]] = coupon;
			}
		}

		/// <summary>
		/// A known code the account has not used sends its reward to the mail box, once; an unknown
		/// or expired code answers expired, one used before AlreadyUsed.
		/// </summary>
		protected override void OnRewardCoupon(Notifier notifier, RewardCoupon msg)
		{
			Account account = Accounts.Of(notifier);
			Coupon coupon = null;
			RewardCoupon reply = new RewardCoupon() { Code = msg.Code };
			if (msg.Code == null || !Accounts.Coupons.TryGetValue(msg.Code, out coupon) || (coupon.Expire != 0 && coupon.Expire <= DateTime.UtcNow.Ticks))
			{
				reply.Result = RewardCoupon.ErrorCode.expired;
			}
			else if (account.Coupons.Contains(msg.Code))
			{
				reply.Result = RewardCoupon.ErrorCode.AlreadyUsed;
			}
			else
			{
				account.Coupons.Add(msg.Code);
				account.AddMail(Schema.Enums.Mail.Type.General, "1|", coupon.Card, coupon.Count);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A client's report of an exception is printed; nothing answers it.
		/// </summary>
		protected override void OnErrorLog(Notifier notifier, ErrorLog msg)
		{
			Console.WriteLine("[GameServer] {0} error log {1}: {2}\n{3}", notifier.Sender, msg.Type, msg.Text, msg.Stack);
		}

		protected override void OnRefreshRudder(Notifier notifier, RefreshRudder msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			notifier.Sender.Response(notifier.Handle, new RefreshRudder() { Rudder = account.Currency.Rudder, RefreshKeyTime = account.Currency.RefreshRudder });
		}

		protected override void OnRefreshTicket(Notifier notifier, RefreshTicket msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			notifier.Sender.Response(notifier.Handle, new RefreshTicket() { Ticket = account.Currency.Ticket, RefreshTicketTime = account.Currency.RefreshTicket });
		}

		protected override void OnRefreshBlackRudder(Notifier notifier, RefreshBlackRudder msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			notifier.Sender.Response(notifier.Handle, new RefreshBlackRudder() { BlackRudder = account.Currency.BlackRudder, RefreshBlackRudderTime = account.Currency.RefreshBlackRudder });
		}

		/// <summary>
		/// Another player's profile: level, last sign-in, guild and grade, colosseum and plunder
		/// standing and captain (the first pirate).
		/// </summary>
		protected override void OnGetUserInfo(Notifier notifier, GetUserInfo msg)
		{
			Account other = Accounts.ByNo(msg.Idx);
			GetUserInfo reply = new GetUserInfo() { Idx = msg.Idx };
			if (other != null)
			{
				Guild.Record guild = Guild.Of(other);
				reply.Name = other.Name;
				reply.Level = other.UserLevel;
				reply.LastConnect = other.LastConnect;
				reply.GuildNo = guild != null ? guild.No : 0;
				reply.GuildName = guild != null ? guild.Name : null;
				reply.GuildGrade = Guild.GradeOf(other);
				reply.Ranks.Add(new Schema.Data.RankInfo() { Type = Schema.Enums.Ranking.Type.Colosseum, Total = other.ColosseumTotal() });
				reply.Ranks.Add(new Schema.Data.RankInfo() { Type = Schema.Enums.Ranking.Type.Plunder, Total = other.PlunderTotal() });
				reply.Captain = other.Cards.Count > 0 ? other.Cards[0] : null;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A replay named by a mail of the account; an unknown one answers no replay.
		/// </summary>
		protected override void OnLoadReplay(Notifier notifier, LoadReplay msg)
		{
			Account account = Accounts.Of(notifier);
			LoadReplay reply = new LoadReplay() { No = msg.No };
			if (msg.No > 0 && msg.No <= Accounts.Replays.Count && account.Mails.Exists(mail => mail.Replay == msg.No))
			{
				reply.Replay = Accounts.Replays[msg.No - 1];
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// How long the boon of a boon ad lasts.
		/// </summary>
		public static readonly TimeSpan BoonTime = TimeSpan.FromMinutes(30);

		/// <summary>
		/// When each ad may next be watched, the ad reward on offer today (its AdReward row) and the
		/// boon a boon ad granted, while it lasts.
		/// </summary>
		public static void TellAds(Connection connection)
		{
			Ads ads = new Ads();
			List<System.Xml.Linq.XElement> rewards = Tables.Rows("AdReward");
			foreach (Schema.Enums.Ads.Type type in new Schema.Enums.Ads.Type[] { Schema.Enums.Ads.Type.BoonStep, Schema.Enums.Ads.Type.InstantStep })
			{
				long next;
				connection.Account.NextAds.TryGetValue(type, out next);
				ads.Infos.Add(new Schema.Data.Ads() { Type = type, Timestamp = next, Value1 = Tables.Int(rewards[DateTime.UtcNow.DayOfYear % rewards.Count], "Id") });
			}
			connection.Notify(ads);
			if (connection.Account.BoonExpire > DateTime.UtcNow.Ticks)
			{
				Boon boon = new Boon();
				boon.Boons.Add(new Schema.Data.Boon() { Type = Schema.Enums.Boon.Type.Region2X, Expire = connection.Account.BoonExpire });
				connection.Notify(boon);
			}
		}

		/// <summary>
		/// A watched instant-step ad pays today's AdReward card, Amount of it, once a day: the next
		/// one waits for 00:00 UTC. A watched boon ad grants the Region2X boon for BoonTime, and the
		/// next boon ad waits for its end.
		/// </summary>
		protected override void OnRewardAds(Notifier notifier, RewardAds msg)
		{
			Connection connection = (Connection)notifier.Sender;
			Account account = connection.Account;
			RewardAds reply = new RewardAds() { Type = msg.Type, Currency = account.Currency };
			Schema.Enums.Ads.Type step = msg.Type == Schema.Enums.Ads.Type.Boon ? Schema.Enums.Ads.Type.BoonStep : msg.Type;
			long next;
			account.NextAds.TryGetValue(step, out next);
			if ((step != Schema.Enums.Ads.Type.InstantStep && step != Schema.Enums.Ads.Type.BoonStep) || next > DateTime.UtcNow.Ticks)
			{
				reply.Result = RewardAds.ErrorCode.Fail;
				connection.Response(notifier.Handle, reply);
				return;
			}
			if (step == Schema.Enums.Ads.Type.BoonStep)
			{
				account.BoonExpire = DateTime.UtcNow.Add(BoonTime).Ticks;
				account.NextAds[step] = account.BoonExpire;
			}
			else
			{
				List<System.Xml.Linq.XElement> rewards = Tables.Rows("AdReward");
				System.Xml.Linq.XElement reward = rewards[DateTime.UtcNow.DayOfYear % rewards.Count];
				reply.Reward = Play.Reward(account, Tables.Int(reward, "Reward"), Tables.Int(reward, "Amount"));
				account.NextAds[step] = DateTime.UtcNow.Date.AddDays(1).Ticks;
			}
			connection.Response(notifier.Handle, reply);
			TellAds(connection);
		}

		/// <summary>
		/// The account's week of daily rewards at each sign-in: the RewardDailyNormal row of the week
		/// (the rows in turn) and the days received. The first sign-in of a UTC day receives the
		/// next day, one of its card.
		/// </summary>
		public static void RewardDaily(Connection connection)
		{
			Account account = connection.Account;
			bool received = account.DailyDate >= DateTime.UtcNow.Date.Ticks;
			if (!received)
			{
				account.DailyDate = DateTime.UtcNow.Date.Ticks;
				account.DailyCount++;
			}
			List<System.Xml.Linq.XElement> rows = Tables.Rows("RewardDailyNormal");
			System.Xml.Linq.XElement row = rows[(account.DailyCount - 1) / 7 % rows.Count];
			RewardDaily daily = new RewardDaily() { Type = Schema.Enums.RewardDaily.Type.Daily, Id = Tables.Int(row, "Id"), Day = (account.DailyCount - 1) % 7 + 1 };
			if (!received)
				daily.Rewards.Add(Play.Reward(account, Tables.Int(row, "Reward" + daily.Day), 1));
			daily.Currency = account.Currency;
			connection.Notify(daily);
		}

		/// <summary>
		/// The players by their total, highest first (equal totals share a rank), into infos; returns
		/// the account's own rank.
		/// </summary>
		static int Ranking(Account account, Func<Account, long> total, List<Schema.Data.PersanlRankingItem> infos)
		{
			List<Account> ranked = new List<Account>(Accounts.All);
			ranked.Sort((a, b) => total(b).CompareTo(total(a)));
			foreach (Account other in ranked)
			{
				Schema.Data.PersanlRankingItem item = Guild.RankingItem(other);
				item.Rank = ranked.FindIndex(a => total(a) == total(other)) + 1;
				item.Total = total(other);
				infos.Add(item);
			}
			return ranked.FindIndex(a => total(a) == total(account)) + 1;
		}

		/// <summary>
		/// Players by their wanted points (with their world PvP wins and losses), with the asker's own
		/// rank and that rank as a percentage of the players.
		/// </summary>
		protected override void OnPersnalWantedRanking(Notifier notifier, PersnalWantedRanking msg)
		{
			Account account = Accounts.Of(notifier);
			PersnalWantedRanking reply = new PersnalWantedRanking();
			reply.MyRank = Ranking(account, other => other.WantedTotal(), reply.Infos);
			reply.MyRate = reply.MyRank * 100 / Accounts.All.Count;
			reply.MyTotal = account.WantedTotal();
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Players by their best arena score, with the asker's own rank and the season's end (the
		/// coming Monday 00:00 UTC).
		/// </summary>
		protected override void OnAreanaRanking(Notifier notifier, AreanaRanking msg)
		{
			Account account = Accounts.Of(notifier);
			AreanaRanking reply = new AreanaRanking();
			reply.MyRank = Ranking(account, other => Accounts.Total(other.ArenaScore, 0, 0), reply.Infos);
			reply.MyTotal = Accounts.Total(account.ArenaScore, 0, 0);
			reply.EndSeason = Guild.WarsTime().PlunderEnd;
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
