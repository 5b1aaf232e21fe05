// Game-server stand-in: the play module's region battles (start, clear with its rewards, the
// gunpowder recharge of a lost battle) and the tutorial (its steps and the free first nickname).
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
		/// A region costs a rudder; the account remembers which one is played until its clear.
		/// </summary>
		protected override void OnRegionStart(Notifier notifier, RegionStart msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();
			RegionStart reply = new RegionStart() { Id = msg.Id };
			if (Tables.Row("RegionEnemy", msg.Id) == null || account.Currency.Rudder < 1)
			{
				reply.Result = RegionStart.ErrorCode.ResourceException;
			}
			else
			{
				account.Currency.Rudder--;
				account.RegionPlaying = msg.Id;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Stars come as the stars won plus one (1 to 4). The region played pays its Gold, its Reward
		/// card and its EXP to every pirate on the selected ship; the best stars are kept. A clear
		/// with no region played was counted already. The achievements follow the answer, whose clear
		/// panel still reads the stars kept before, so the world map returned to counts the stars won.
		/// </summary>
		protected override void OnRegionClear(Notifier notifier, RegionClear msg)
		{
			Account account = Accounts.Of(notifier);
			XElement region = Tables.Row("RegionEnemy", account.RegionPlaying);
			RegionClear reply = new RegionClear() { Id = account.RegionPlaying, Stars = msg.Stars };
			if (region == null)
			{
				reply.Result = RegionClear.ErrorCode.Already;
			}
			else if (msg.Stars < 1 || msg.Stars > 4)
			{
				reply.Result = RegionClear.ErrorCode.ClearFailException;
			}
			else
			{
				account.RegionPlaying = 0;
				int best;
				account.RegionStars.TryGetValue(reply.Id, out best);
				account.RegionStars[reply.Id] = Math.Max(best, msg.Stars);
				WorldMap.Cleared(account, reply.Id);
				Synchronize.Count(account, "Region", 1);
				Pay(account, region, reply.Rewards, reply.SyncExps);
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
			WorldMap.SendAchievements(account, (Connection)notifier.Sender);
		}

		/// <summary>
		/// A won battle's row pays its gold and its reward card to the account and its experience to
		/// each pirate of the crew; while the Region2X boon lasts, a region enemy's row (one with a
		/// Figure: coins are paid by the coin mode) pays its gold and experience twice.
		/// </summary>
		static void Pay(Account account, XElement row, List<Schema.Data.Character> rewards, List<Schema.Data.SyncExp> exps)
		{
			int times = row.Attribute("Figure") != null && account.BoonExpire > DateTime.UtcNow.Ticks ? 2 : 1;
			account.Currency.Gold += times * Tables.Int(row, "Gold");
			if (Tables.Int(row, "Reward") != 0)
				rewards.Add(Reward(account, Tables.Int(row, "Reward"), 1));
			foreach (Schema.Data.Character card in Crew(account))
			{
				card.Exp += times * Tables.Int(row, "EXP");
				exps.Add(new Schema.Data.SyncExp() { CharacterUID = card.UID, CharacterExp = card.Exp });
			}
		}

		/// <summary>
		/// The pirates of the selected ship layout: on deck, in its cabins and on its yards.
		/// </summary>
		static List<Schema.Data.Character> Crew(Account account)
		{
			List<Schema.Data.Character> crew = new List<Schema.Data.Character>();
			Schema.Data.Preset preset = WorldMap.Ship(account);
			if (preset == null)
				return crew;
			List<Schema.Data.Preset.ShipChracter> placed = new List<Schema.Data.Preset.ShipChracter>(preset.Characters);
			foreach (Schema.Data.Preset.ShipFloor floor in preset.Floors)
				placed.AddRange(floor.Characters);
			foreach (Schema.Data.Preset.ShipMast mast in preset.Masts)
				foreach (Schema.Data.Preset.ShipYard yard in mast.Yards)
					placed.AddRange(yard.Characters);
			foreach (Schema.Data.Preset.ShipYard yard in preset.SkyYards)
				placed.AddRange(yard.Characters);
			foreach (Schema.Data.Preset.ShipChracter one in placed)
			{
				Schema.Data.Character card = account.Cards.Find(c => c.UID == one.uid);
				if (card != null && !crew.Contains(card))
					crew.Add(card);
			}
			return crew;
		}

		/// <summary>
		/// Gunpowder for a lost battle costs the cash of the account's level row.
		/// </summary>
		protected override void OnGunpowerRecharge(Notifier notifier, GunpowerRecharge msg)
		{
			Account account = Accounts.Of(notifier);
			XElement level = Tables.Row("UserLevel", "Lv", account.UserLevel);
			int cost = level == null ? 0 : Tables.Int(level, "GunpowderRecharge");
			GunpowerRecharge reply = new GunpowerRecharge() { Id = msg.Id };
			if (account.Currency.Cash < cost)
			{
				reply.Result = GunpowerRecharge.ErrorCode.NoCash;
			}
			else
			{
				account.Currency.Cash -= cost;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The tutorial only goes forward; the reply is the step the account is at.
		/// </summary>
		protected override void OnTutorialStep(Notifier notifier, TutorialStep msg)
		{
			Account account = Accounts.Of(notifier);
			account.TutorialStep = Math.Max(account.TutorialStep, msg.Step);
			notifier.Sender.Response(notifier.Handle, new TutorialStep() { Step = account.TutorialStep });
		}

		/// <summary>
		/// A name of the allowed length no other account holds is taken, free; naming oneself at the
		/// port (step 1) ends that step and pushes the next.
		/// </summary>
		protected override void OnTutorialNickName(Notifier notifier, TutorialNickName msg)
		{
			Account account = Accounts.Of(notifier);
			string name = msg.Name == null ? string.Empty : msg.Name.Trim();
			TutorialNickName reply = new TutorialNickName() { Name = name };
			if (!account.MayTakeName(name))
			{
				reply.Result = TutorialNickName.ErrorCode.AlreadyExist;
				notifier.Sender.Response(notifier.Handle, reply);
				return;
			}
			account.Name = name;
			notifier.Sender.Response(notifier.Handle, reply);
			if (account.TutorialStep == 1)
			{
				account.TutorialStep = 2;
				account.Connection.Notify(new TutorialStep() { Step = 2 });
			}
		}
	}
}
