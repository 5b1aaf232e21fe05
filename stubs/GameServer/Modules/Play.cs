// Game-server stand-in: the play module (the coin mode, the challenge levels, a world PvP revenge and an exhibition match).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Play;

namespace GameServer.Modules
{
	public partial class Play : Schema.Module.Play
	{
		/// <summary>
		/// A coin-mode region costs a rudder like any region; the account remembers which one runs.
		/// </summary>
		protected override void OnCoinModeStart(Notifier notifier, CoinModeStart msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			XElement region = Tables.Row("RegionEnemy", msg.Id);
			CoinModeStart reply = new CoinModeStart() { Id = msg.Id, Currency = account.Currency };
			if (region == null || (string)region.Attribute("Figure") != "Coin" || account.Currency.Rudder < 1)
			{
				reply.Result = CoinModeStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Rudder--;
				account.CoinModeRegion = msg.Id;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The coins collected are paid in gold, at most the region's Gold column; a clear without a
		/// started coin mode pays nothing.
		/// </summary>
		protected override void OnCoinModeClear(Notifier notifier, CoinModeClear msg)
		{
			Account account = Accounts.Of(notifier);
			XElement region = Tables.Row("RegionEnemy", account.CoinModeRegion);
			CoinModeClear reply = new CoinModeClear() { Id = account.CoinModeRegion };
			if (region != null)
			{
				reply.Score = Math.Max(0, Math.Min(msg.Score, Tables.Int(region, "Gold")));
				account.Currency.Gold += (int)reply.Score;
			}
			account.CoinModeRegion = 0;
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A level is open up to one past the highest cleared; it costs its NormalGold, or HardGold
		/// with LvPlus. The stages are StageCount rows of the level's group, each drawn by its Per.
		/// </summary>
		protected override void OnHgihkurdStart(Notifier notifier, HgihkurdStart msg)
		{
			Account account = Accounts.Of(notifier);
			XElement level = Tables.Row("HgihkurdLevel", "StageLv", msg.Id);
			HgihkurdStart reply = new HgihkurdStart() { Id = msg.Id, LvPlus = msg.LvPlus, Currency = account.Currency };
			int cost = level == null ? 0 : Tables.Int(level, msg.LvPlus ? "HardGold" : "NormalGold");
			if (level == null || msg.Id > account.HgihkrudLevel + 1)
			{
				reply.Result = HgihkurdStart.ErrorCode.Error;
			}
			else if (account.Currency.Gold < cost)
			{
				reply.Result = HgihkurdStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Gold -= cost;
				List<XElement> stages = Tables.Rows("HgihkurdStage").FindAll(row => Tables.Int(row, "Group") == Tables.Int(level, "StageGroup"));
				int total = 0;
				foreach (XElement stage in stages)
					total += Tables.Int(stage, "Per");
				for (int i = 0; i < Tables.Int(level, "StageCount") && total > 0; i++)
				{
					int roll = random.Next(total);
					XElement pick = stages.Find(stage => (roll -= Tables.Int(stage, "Per")) < 0);
					reply.Stages.Add(Tables.Int(pick, "Id"));
				}
				account.HgihkurdPlaying = msg.Id;
				account.HgihkurdLvPlus = msg.LvPlus;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Only the level being played clears. It pays its MainReward (gold cards pay the level's
		/// gold back twice) and SubRewardCount of its SubReward, and opens the next level.
		/// </summary>
		protected override void OnHgihkurdClear(Notifier notifier, HgihkurdClear msg)
		{
			Account account = Accounts.Of(notifier);
			XElement level = Tables.Row("HgihkurdLevel", "StageLv", msg.Id);
			HgihkurdClear reply = new HgihkurdClear() { Id = msg.Id };
			if (level == null || account.HgihkurdPlaying != msg.Id)
			{
				reply.Result = HgihkurdClear.ErrorCode.Error;
			}
			else
			{
				account.HgihkurdPlaying = 0;
				account.HgihkrudLevel = Math.Max(account.HgihkrudLevel, msg.Id);
				reply.Character.Add(Reward(account, Tables.Int(level, "MainReward"), 2 * Tables.Int(level, account.HgihkurdLvPlus ? "HardGold" : "NormalGold")));
				for (int i = 0; i < Tables.Int(level, "SubRewardCount"); i++)
					reply.Character.Add(Reward(account, Tables.Int(level, "SubReward"), 1));
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A defence mail whose Attach names the attacker starts a revenge on the attacker's ship, once:
		/// the mail's Attach turns negative. Any other mail, or an attacker without a ship, answers no
		/// preset.
		/// </summary>
		protected override void OnWorldPvPRevengeStart(Notifier notifier, WorldPvPRevengeStart msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Mail mail = account.Mails.Find(m => m.UID == msg.UID && m.Type == Schema.Enums.Mail.Type.PVP);
			Account attacker = mail != null ? Accounts.ByNo(mail.Attach) : null;
			WorldPvPRevengeStart reply = new WorldPvPRevengeStart() { UID = msg.UID };
			if (attacker != null && attacker != account && WorldMap.Ship(attacker) != null)
			{
				reply.Preset = WorldMap.Ship(attacker);
				mail.Attach = -mail.Attach;
				account.WorldPvPPlaying = attacker.UserNo;
				account.WorldPvPRevenge = true;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		static readonly Random random = new Random();

		/// <summary>
		/// A gold or cash card adds count to the currency and is shown only; any other card joins the
		/// account (count of it, on the stack of its kind for a stackable one).
		/// </summary>
		public static Schema.Data.Character Reward(Account account, int id, int count)
		{
			XElement card = Tables.Row("Card", id);
			string type = card != null ? (string)card.Attribute("CharType") : null;
			if (type == "Gold")
				account.Currency.Gold += count;
			else if (type == "Cash")
				account.Currency.Cash += count;
			else
				return account.AddCard(id, count);
			return new Schema.Data.Character() { Id = id, Level = 1, Count = count };
		}

		/// <summary>
		/// A friendly colosseum match against another player (the only kind the client asks for)
		/// costs nothing and counts nowhere: the crew is the other player's colosseum deck, else the
		/// pirates of the ship he sails; none for a player unknown.
		/// </summary>
		protected override void OnExhibitionMatchStart(Notifier notifier, ExhibitionMatchStart msg)
		{
			Account target = Accounts.ByNo(msg.Target);
			ExhibitionMatchStart reply = new ExhibitionMatchStart() { Type = msg.Type, Target = msg.Target, Preset = new Schema.Data.Preset() };
			if (target != null)
				reply.Preset.AllCharacters = Colosseum.Deck(target).Count > 0 ? Colosseum.Deck(target) : Crew(target);
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
