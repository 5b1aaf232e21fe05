// Game-server stand-in: the tool module (the developer's commands: set a currency, the level, add a
// card, delete the account).
using System;
using System.Linq;
using Engine.Framework;
using Message.Module.Tool;

namespace GameServer.Modules
{
	public class Tool : Schema.Module.Tool
	{
		protected override void OnSetGold(Notifier notifier, SetGold msg)
		{
			Accounts.Of(notifier).Currency.Gold = Math.Max(0, msg.Gold);
			notifier.Sender.Response(notifier.Handle, new SetGold() { Gold = Accounts.Of(notifier).Currency.Gold });
		}

		protected override void OnSetCash(Notifier notifier, SetCash msg)
		{
			Accounts.Of(notifier).Currency.Cash = Math.Max(0, msg.Cash);
			notifier.Sender.Response(notifier.Handle, new SetCash() { Cash = Accounts.Of(notifier).Currency.Cash });
		}

		protected override void OnSetHonor(Notifier notifier, SetHonor msg)
		{
			Accounts.Of(notifier).Currency.Honor = Math.Max(0, msg.Honor);
			notifier.Sender.Response(notifier.Handle, new SetHonor() { Honor = Accounts.Of(notifier).Currency.Honor });
		}

		protected override void OnSetMagicBeer(Notifier notifier, SetMagicBeer msg)
		{
			Accounts.Of(notifier).Currency.MagicBeer = Math.Max(0, msg.MagicBeer);
			notifier.Sender.Response(notifier.Handle, new SetMagicBeer() { MagicBeer = Accounts.Of(notifier).Currency.MagicBeer });
		}

		/// <summary>
		/// Rudders, tickets and black rudders take the value and the time of the next refill given.
		/// </summary>
		protected override void OnSetRudder(Notifier notifier, SetRudder msg)
		{
			Schema.Data.Currency currency = Accounts.Of(notifier).Currency;
			currency.Rudder = Math.Max(0, msg.Rudder);
			currency.RefreshRudder = msg.RefreshTime;
			notifier.Sender.Response(notifier.Handle, new SetRudder() { Rudder = currency.Rudder, RefreshTime = currency.RefreshRudder });
		}

		protected override void OnSetTicket(Notifier notifier, SetTicket msg)
		{
			Schema.Data.Currency currency = Accounts.Of(notifier).Currency;
			currency.Ticket = Math.Max(0, msg.Ticket);
			currency.RefreshTicket = msg.RefreshTime;
			notifier.Sender.Response(notifier.Handle, new SetTicket() { Ticket = currency.Ticket, RefreshTime = currency.RefreshTicket });
		}

		protected override void OnSetBlackRudder(Notifier notifier, SetBlackRudder msg)
		{
			Schema.Data.Currency currency = Accounts.Of(notifier).Currency;
			currency.BlackRudder = Math.Max(0, msg.BlackRudder);
			currency.RefreshBlackRudder = msg.RefreshTime;
			notifier.Sender.Response(notifier.Handle, new SetBlackRudder() { BlackRudder = currency.BlackRudder, RefreshTime = currency.RefreshBlackRudder });
		}

		/// <summary>
		/// The highest level of the user level table, its last row.
		/// </summary>
		protected override void OnSetUserLevelToMax(Notifier notifier, SetUserLevelToMax msg)
		{
			Accounts.Of(notifier).UserLevel = Tables.Rows("UserLevel").Max(row => Tables.Int(row, "Lv"));
			notifier.Sender.Response(notifier.Handle, new SetUserLevelToMax() { UserLevel = Accounts.Of(notifier).UserLevel });
		}

		/// <summary>
		/// A card of the card table joins the account, with the weapon and experience given.
		/// </summary>
		protected override void OnCreateCharacter(Notifier notifier, CreateCharacter msg)
		{
			CreateCharacter reply = new CreateCharacter() { Id = msg.Id, Weapon = msg.Weapon, Exp = msg.Exp };
			if (Tables.Row("Card", msg.Id) == null || (msg.Weapon != 0 && Tables.Row("Card", msg.Weapon) == null))
			{
				reply.Result = CreateCharacter.ErrorCode.Fail;
			}
			else
			{
				Schema.Data.Character card = Accounts.Of(notifier).AddCard(msg.Id);
				card.Rank = Tables.Int(Tables.Row("Card", msg.Id), "Rank");
				card.Weapon = msg.Weapon;
				card.Exp = msg.Exp;
				reply.UID = card.UID;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The account leaves its guild and its sign-ins lead to a new account from now on.
		/// </summary>
		protected override void OnDeleteAccount(Notifier notifier, DeleteAccount msg)
		{
			Account account = Accounts.Of(notifier);
			if (Guild.Of(account) != null && (Guild.GradeOf(account) != Schema.Enums.GuildGrade.Type.Master || Guild.Of(account).Members.Count == 1))
				Guild.Leave(account);
			Accounts.Unlink(account);
			notifier.Sender.Response(notifier.Handle, new DeleteAccount());
		}
	}
}
