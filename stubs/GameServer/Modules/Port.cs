// Game-server stand-in: the port module (presets and ship layouts, cannon, spell and map-object
// upgrades with their cool-downs, the plunder replay).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Port;

namespace GameServer.Modules
{
	public partial class Port : Schema.Module.Port
	{
		/// <summary>
		/// Only a slot holding a preset can be selected; the reply names the slot now selected.
		/// </summary>
		protected override void OnSelectPreset(Notifier notifier, SelectPreset msg)
		{
			Account account = Accounts.Of(notifier);
			if (account.Presets.Exists(preset => preset.Slot == msg.SelectSlot))
			{
				account.SelectedPresetSlot = msg.SelectSlot;
			}
			notifier.Sender.Response(notifier.Handle, new SelectPreset() { SelectSlot = account.SelectedPresetSlot });
		}

		/// <summary>
		/// The plunder mail's replay: the reply names it again when one of the account's mails holds
		/// it, and 0 when not.
		/// </summary>
		protected override void OnLoadWorldPvPReplay(Notifier notifier, LoadWorldPvPReplay msg)
		{
			Account account = Accounts.Of(notifier);
			bool held = msg.UID > 0 && msg.UID <= Accounts.Replays.Count && account.Mails.Exists(mail => mail.Replay == msg.UID);
			notifier.Sender.Response(notifier.Handle, new LoadWorldPvPReplay() { UID = held ? msg.UID : 0 });
		}

		/// <summary>
		/// The presets sent replace the account's presets of the same slots, and the selected slot
		/// becomes the one in use.
		/// </summary>
		protected override void OnSaveShips(Notifier notifier, SaveShips msg)
		{
			Account account = Accounts.Of(notifier);
			foreach (Schema.Data.Preset preset in msg.Presets)
			{
				Store(account, preset);
			}
			account.SelectedPresetSlot = msg.SelectSlot;
			notifier.Sender.Response(notifier.Handle, new SaveShips() { SelectSlot = msg.SelectSlot });
		}

		protected override void OnSaveShip(Notifier notifier, SaveShip msg)
		{
			Store(Accounts.Of(notifier), msg.Preset);
			notifier.Sender.Response(notifier.Handle, new SaveShip() { SelectSlot = msg.SelectSlot, Preset = msg.Preset });
		}

		static void Store(Account account, Schema.Data.Preset preset)
		{
			account.Presets.RemoveAll(p => p.Slot == preset.Slot);
			account.Presets.Add(preset);
		}

		/// <summary>
		/// The request names the levels wanted; each level bought costs the ShipStat price of the
		/// level it starts from, and no level may pass the user level's CannonLv.
		/// </summary>
		protected override void OnUpgradeCannon(Notifier notifier, UpgradeCannon msg)
		{
			Account account = Accounts.Of(notifier);
			UpgradeCannon reply = new UpgradeCannon() { Accuracy = account.CannonAccuracy, Impact = account.CannonImpact, Power = account.CannonPower, Currency = account.Currency };
			XElement userLevel = Tables.Row("UserLevel", "Lv", account.UserLevel);
			int max = userLevel != null ? Tables.Int(userLevel, "CannonLv") : 0;
			int cost = CannonCost(account.CannonAccuracy, msg.Accuracy, max, "AccuracyPrice") + CannonCost(account.CannonImpact, msg.Impact, max, "ImpactPrice") + CannonCost(account.CannonPower, msg.Power, max, "PowerPrice");
			if (cost < 0)
			{
				reply.Result = UpgradeCannon.ErrorCode.Invalid_MetaData;
			}
			else if (account.Currency.Gold < cost)
			{
				reply.Result = UpgradeCannon.ErrorCode.Short_Cost;
			}
			else
			{
				account.Currency.Gold -= cost;
				reply.Accuracy = account.CannonAccuracy = msg.Accuracy;
				reply.Impact = account.CannonImpact = msg.Impact;
				reply.Power = account.CannonPower = msg.Power;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The gold from level cur up to level target, or -1 when target is below cur, above max or
		/// past the table.
		/// </summary>
		public static int CannonCost(int cur, int target, int max, string column)
		{
			if (target < cur || target > max)
				return -1;
			int cost = 0;
			for (int lv = cur; lv < target; lv++)
			{
				XElement row = Tables.Row("ShipStat", "LV", lv);
				if (row == null)
					return -1;
				cost += Tables.Int(row, column);
			}
			return cost;
		}

		/// <summary>
		/// The next level's row (SpellUpgrade by Spell and Lv) gives the level needed, the gold and
		/// magic beer taken and the minutes of cool-down that follow, during which the spell cannot
		/// be upgraded again.
		/// </summary>
		protected override void OnUpgradeSpell(Notifier notifier, UpgradeSpell msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Spell spell = account.Spells.Find(s => s.Id == msg.Id);
			if (spell == null)
			{
				spell = new Schema.Data.Spell() { Id = msg.Id, Level = 1 };
			}
			UpgradeSpell reply = new UpgradeSpell() { Id = msg.Id, Level = spell.Level, CoolDown = spell.CoolDown, Currency = account.Currency };
			XElement next = Tables.Rows("SpellUpgrade").Find(r => Tables.Int(r, "Spell") == msg.Id && Tables.Int(r, "Lv") == spell.Level + 1);
			reply.Result = (UpgradeSpell.ErrorCode)Upgrade(account, next, spell.CoolDown);
			if (reply.Result == UpgradeSpell.ErrorCode.None)
			{
				reply.Level = spell.Level = spell.Level + 1;
				reply.CoolDown = spell.CoolDown = DateTime.UtcNow.AddMinutes(Tables.Int(next, "CoolTime")).Ticks;
				if (!account.Spells.Contains(spell))
					account.Spells.Add(spell);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// As a spell, from the MapObjectUpgrade rows of the map object.
		/// </summary>
		protected override void OnUpgradeTrap(Notifier notifier, UpgradeTrap msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Trap trap = account.Traps.Find(t => t.Id == msg.Id);
			if (trap == null)
			{
				trap = new Schema.Data.Trap() { Id = msg.Id, Level = 1 };
			}
			UpgradeTrap reply = new UpgradeTrap() { Id = msg.Id, Level = trap.Level, CoolDown = trap.CoolDown, Currency = account.Currency };
			XElement next = Tables.Rows("MapObjectUpgrade").Find(r => Tables.Int(r, "ObjectId") == msg.Id && Tables.Int(r, "Lv") == trap.Level + 1);
			reply.Result = (UpgradeTrap.ErrorCode)Upgrade(account, next, trap.CoolDown);
			if (reply.Result == UpgradeTrap.ErrorCode.None)
			{
				reply.Level = trap.Level = trap.Level + 1;
				reply.CoolDown = trap.CoolDown = DateTime.UtcNow.AddMinutes(Tables.Int(next, "CoolTime")).Ticks;
				if (!account.Traps.Contains(trap))
					account.Traps.Add(trap);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The checks and payment a spell and a map object share, as the result both replies number
		/// alike: 0 done, 1 no such level (or above the user's), 2 short of gold, 4 short of magic
		/// beer, 5 still cooling down.
		/// </summary>
		static int Upgrade(Account account, XElement next, long coolDown)
		{
			if (next == null || Tables.Int(next, "OpenLv") > account.UserLevel)
				return 1;
			if (coolDown > DateTime.UtcNow.Ticks)
				return 5;
			if (account.Currency.Gold < Tables.Int(next, "Gold"))
				return 2;
			if (account.Currency.MagicBeer < Tables.Int(next, "MagicBeer"))
				return 4;
			account.Currency.Gold -= Tables.Int(next, "Gold");
			account.Currency.MagicBeer -= Tables.Int(next, "MagicBeer");
			return 0;
		}

		protected override void OnSpellCoolDownDecrease(Notifier notifier, SpellCoolDownDecrease msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Spell spell = account.Spells.Find(s => s.Id == msg.Id);
			SpellCoolDownDecrease reply = new SpellCoolDownDecrease() { Id = msg.Id, Currency = account.Currency };
			reply.Result = spell != null ? ResetCoolDown(account, ref spell.CoolDown) : Schema.Enums.ErrorCode.Type.Invalid_MetaData;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnTrapCoolDownDecrease(Notifier notifier, TrapCoolDownDecrease msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Trap trap = account.Traps.Find(t => t.Id == msg.Id);
			TrapCoolDownDecrease reply = new TrapCoolDownDecrease() { Id = msg.Id, Currency = account.Currency };
			reply.Result = trap != null ? ResetCoolDown(account, ref trap.CoolDown) : Schema.Enums.ErrorCode.Type.Invalid_MetaData;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A running cool-down ends at once for the cash its whole minutes left cost.
		/// </summary>
		static Schema.Enums.ErrorCode.Type ResetCoolDown(Account account, ref long coolDown)
		{
			TimeSpan left = new DateTime(coolDown) - DateTime.UtcNow;
			if (left <= TimeSpan.Zero)
				return Schema.Enums.ErrorCode.Type.Invalid_MetaData;
			int cash = ResetCash((int)left.TotalMinutes);
			if (account.Currency.Cash < cash)
				return Schema.Enums.ErrorCode.Type.Short_Cost;
			account.Currency.Cash -= cash;
			coolDown = 0;
			return Schema.Enums.ErrorCode.Type.None;
		}

		/// <summary>
		/// The UpgradeCoolTimeReset rows, longest first, price each band of minutes at their Cash
		/// a minute; a tenth of the sum is paid.
		/// </summary>
		public static int ResetCash(int minutes)
		{
			int cash = 0;
			foreach (XElement row in Tables.Rows("UpgradeCoolTimeReset"))
			{
				int from = Tables.Int(row, "Minute");
				if (minutes > from)
				{
					cash += (minutes - from) * Tables.Int(row, "Cash");
					minutes = from;
				}
			}
			return cash / 10;
		}
	}
}
