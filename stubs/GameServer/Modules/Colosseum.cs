// Game-server stand-in: the colosseum module (the player's standing, matches against other players'
// colosseum decks and their score, the rankings).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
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
			Account account = Accounts.Of(notifier);
			PersnalInfo reply = new PersnalInfo();
			reply.Total = account.ColosseumTotal();
			reply.Rank = Rank(account);
			reply.Rate = reply.Rank * 100 / Accounts.All.Count;
			reply.EndSeason = Guild.WarsTime().PlunderEnd;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		static int Rank(Account account)
		{
			int rank = 1;
			foreach (Account other in Accounts.All)
			{
				if (other.ColosseumTotal() > account.ColosseumTotal())
					rank++;
			}
			return rank;
		}

		/// <summary>
		/// The grade row of a score: the last one whose Promotion the score reaches.
		/// </summary>
		public static XElement Grade(int score)
		{
			XElement grade = null;
			foreach (XElement row in Tables.Rows("Colosseum"))
			{
				if (grade == null || Tables.Int(row, "Promotion") <= score)
					grade = row;
			}
			return grade;
		}

		/// <summary>
		/// A win adds the Winpoint of the score's grade, a loss takes its Losepoint (not below 0).
		/// </summary>
		public static int Score(int score, bool win)
		{
			XElement grade = Grade(score);
			return win ? score + Tables.Int(grade, "Winpoint") : Math.Max(0, score - Tables.Int(grade, "Losepoint"));
		}

		public static List<Schema.Data.Character> Deck(Account account)
		{
			List<Schema.Data.Character> deck = new List<Schema.Data.Character>();
			Schema.Data.Preset preset = account.Presets.Find(p => p.Slot == Enums.PresetType.ColosseumAutoBattle);
			if (preset == null)
				return deck;
			foreach (Schema.Data.Preset.ShipChracter character in preset.Characters)
			{
				Schema.Data.Character card = account.Cards.Find(c => c.UID == character.uid);
				if (card != null)
					deck.Add(card);
			}
			return deck;
		}

		/// <summary>
		/// A match costs a ticket; the opponent is the other player with a colosseum deck whose score
		/// is nearest the player's.
		/// </summary>
		protected override void OnSearch(Notifier notifier, Search msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			Account opponent = null;
			foreach (Account other in Accounts.All)
			{
				if (other == account || Deck(other).Count == 0)
					continue;
				if (opponent == null || Math.Abs(other.ColosseumScore - account.ColosseumScore) < Math.Abs(opponent.ColosseumScore - account.ColosseumScore))
					opponent = other;
			}
			Search reply = new Search();
			if (opponent == null || account.Currency.Ticket < 1)
			{
				reply.Result = Search.ErrorCode.Fail;
			}
			else
			{
				account.Currency.Ticket--;
				account.Refill();
				account.ColosseumOpponent = opponent.UserNo;
				reply.Name = opponent.Name;
				reply.Characters = Deck(opponent);
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The end of the match searched for counts in the player's score.
		/// </summary>
		protected override void OnClear(Notifier notifier, Clear msg)
		{
			Account account = Accounts.Of(notifier);
			Clear reply = new Clear() { Win = msg.Win };
			if (account.ColosseumOpponent == 0)
			{
				reply.Result = Clear.ErrorCode.Fail;
			}
			else
			{
				account.ColosseumScore = Score(account.ColosseumScore, msg.Win);
				if (msg.Win)
				{
					account.ColosseumWin++;
					Synchronize.Count(account, "Colosseum", 1);
				}
				else
					account.ColosseumLose++;
				account.ColosseumOpponent = 0;
			}
			reply.Total = account.ColosseumTotal();
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnPersnalRanking(Notifier notifier, PersnalRanking msg)
		{
			List<Account> ranked = new List<Account>(Accounts.All);
			ranked.Sort((a, b) => b.ColosseumTotal().CompareTo(a.ColosseumTotal()));
			PersnalRanking reply = new PersnalRanking();
			foreach (Account other in ranked)
			{
				Schema.Data.PersanlRankingItem item = Guild.RankingItem(other);
				item.Rank = Rank(other);
				item.Total = other.ColosseumTotal();
				reply.Infos.Add(item);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		static int Score(Guild.Record guild)
		{
			int score = 0;
			guild.Members.ForEach(m => score += m.Grade != Schema.Enums.GuildGrade.Type.Request ? m.Account.ColosseumScore : 0);
			return score;
		}

		/// <summary>
		/// Guilds by the colosseum scores of their members added up, and the player's own guild.
		/// </summary>
		protected override void OnGuildRanking(Notifier notifier, GuildRanking msg)
		{
			List<Guild.Record> ranked = new List<Guild.Record>(Accounts.Guilds);
			ranked.Sort((a, b) => Score(b).CompareTo(Score(a)));
			GuildRanking reply = new GuildRanking();
			foreach (Guild.Record guild in ranked)
			{
				int rank = ranked.FindIndex(g => Score(g) == Score(guild)) + 1;
				reply.Infos.Add(new Schema.Data.GuildRankingItem() { GuildNo = guild.No, GuildName = guild.Name, Level = guild.Level, MasterIdx = guild.Master.Account.UserNo, MasterName = guild.Master.Account.Name, Rank = rank, Total = Accounts.Total(Score(guild), 0, 0) });
			}
			Guild.Record own = Guild.Of(Accounts.Of(notifier));
			if (own != null)
			{
				reply.MyGuildLevel = own.Level;
				reply.MyGuildMasterName = own.Master.Account.Name;
				reply.MyGuildRank = ranked.FindIndex(g => Score(g) == Score(own)) + 1;
				reply.MyGuildTotal = Accounts.Total(Score(own), 0, 0);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
