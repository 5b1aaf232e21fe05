// Game-server stand-in: the shop module (buying with gold and jewels within the purchase limits,
// decorations, pirate coins and their premium retries, purchases with money, which no receipt
// pays here) and what a signing-in account is told of the shop.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Shop;

namespace GameServer.Modules
{
	public class Shop : Schema.Module.Shop
	{
		static readonly Random random = new Random();

		/// <summary>
		/// The premium retries' cards, its purchase counts and when its ads may next be watched.
		/// </summary>
		public static void SignIn(Connection connection)
		{
			Message.Module.Synchronize.BoostCandidate candidates = new Message.Module.Synchronize.BoostCandidate();
			candidates.Ids.AddRange(Candidates());
			connection.Notify(candidates);
			connection.Notify(Counts(connection.Account));
			Synchronize.TellAds(connection);
		}

		/// <summary>
		/// The pirates among the PlatinumPack cards: what a premium coin's retry may turn into.
		/// </summary>
		static List<int> Candidates()
		{
			List<int> ids = new List<int>();
			foreach (XElement row in Tables.Rows("PlatinumPack"))
			{
				XElement card = Tables.Row("Card", Tables.Int(row, "Card"));
				if (card != null && (string)card.Attribute("CharType") == "Pirate")
					ids.Add(Tables.Int(row, "Card"));
			}
			return ids;
		}

		/// <summary>
		/// Purchases of each limited shop entry within its limit's period.
		/// </summary>
		static Message.Module.Synchronize.PurchaseCount Counts(Account account)
		{
			Message.Module.Synchronize.PurchaseCount counts = new Message.Module.Synchronize.PurchaseCount();
			foreach (XElement list in Tables.Rows("ShopList"))
			{
				if (Tables.Int(list, "Limit") > 0)
					counts.Infos.Add(new Message.Module.Synchronize.PurchaseCount.Info() { Id = Tables.Int(list, "ShopID1"), Count = Bought(account, list) });
			}
			return counts;
		}

		/// <summary>
		/// Times the entry's first shop item was bought since its period began: ever (Account), this
		/// season, from Monday 00:00 UTC (Season), or this month (Month).
		/// </summary>
		public static int Bought(Account account, XElement list)
		{
			DateTime today = DateTime.UtcNow.Date;
			DateTime from = DateTime.MinValue;
			if ((string)list.Attribute("LimitType") == "Season")
				from = new DateTime(Guild.WarsTime().PlunderStart);
			else if ((string)list.Attribute("LimitType") == "Month")
				from = new DateTime(today.Year, today.Month, 1);
			List<long> times;
			return account.Bought.TryGetValue(Tables.Int(list, "ShopID1"), out times) ? times.FindAll(t => t >= from.Ticks).Count : 0;
		}

		/// <summary>
		/// Takes the price in gold, jewels, rudders, honor or magic beer; false, taking nothing, when short.
		/// </summary>
		public static bool Pay(Account account, string currency, int price)
		{
			Schema.Data.Currency c = account.Currency;
			int have = currency == "Gold" ? c.Gold : currency == "Cash" ? c.Cash : currency == "Rudder" ? c.Rudder : currency == "Honor" ? c.Honor : currency == "MagicBeer" ? c.MagicBeer : -1;
			if (have < price)
				return false;
			if (currency == "Gold")
				c.Gold -= price;
			else if (currency == "Cash")
				c.Cash -= price;
			else if (currency == "Rudder")
				c.Rudder -= price;
			else if (currency == "Honor")
				c.Honor -= price;
			else
				c.MagicBeer -= price;
			return true;
		}

		/// <summary>
		/// A shop item listed for in-game currency: refused when it is sold for money, its list's
		/// limit is reached, its list's WantedRank is above the rank the account's wanted points give,
		/// it is pirate storage and the storage has reached Config Inventory PirateMax, or the price
		/// cannot be paid; otherwise the Amount goes to the currency, storage or cards its Type names.
		/// </summary>
		protected override void OnBuyShopItem(Notifier notifier, BuyShopItem msg)
		{
			Connection connection = (Connection)notifier.Sender;
			Account account = connection.Account;
			BuyShopItem reply = new BuyShopItem() { Id = msg.Id, Currency = account.Currency };
			XElement shop = Tables.Row("Shop", msg.Id);
			XElement list = Tables.Rows("ShopList").Find(row => (string)row.Attribute("IsBilling") != "True" && Array.Exists(new string[] { "1", "2", "3", "4", "5", "6" }, n => Tables.Int(row, "ShopID" + n) == msg.Id));
			if (shop == null || list == null || (Tables.Int(list, "Limit") > 0 && Bought(account, list) >= Tables.Int(list, "Limit"))
				|| Tables.Int(list, "WantedRank") > Tables.Int(account.WantedRank(), "Id")
				|| ((string)shop.Attribute("Type") == "PirateInventory" && account.Inventory.Pirate >= Tables.Config("Inventory", "PirateMax")) || !Pay(account, (string)shop.Attribute("Currency"), Tables.Int(shop, "Price")))
			{
				reply.Result = BuyShopItem.ErrorCode.Fail;
				connection.Response(notifier.Handle, reply);
				return;
			}

			int amount = Tables.Int(shop, "Amount");
			switch ((string)shop.Attribute("Type"))
			{
				case "Gold": account.Currency.Gold += amount; break;
				case "Cash": account.Currency.Cash += amount; break;
				case "MagicBeer": account.Currency.MagicBeer += amount; break;
				case "Rudder": account.Currency.Rudder += amount; break;
				case "Ticket": account.Currency.Ticket += amount; break;
				case "PirateInventory": account.Inventory.Pirate += amount; break;
				case "ItemInventory": account.Inventory.Item += amount; break;
				case "Card":
					for (int i = 0; i < amount; i++)
						reply.Characters.Add(account.AddCard(Tables.Int(shop, "CardID")));
					break;
			}
			List<long> times;
			if (!account.Bought.TryGetValue(msg.Id, out times))
				account.Bought[msg.Id] = times = new List<long>();
			times.Add(DateTime.UtcNow.Ticks);
			connection.Response(notifier.Handle, reply);
			connection.Notify(Counts(account));
		}

		/// <summary>
		/// A ShipDeco bought at its price becomes one more of that decoration.
		/// </summary>
		protected override void OnBuyDecoration(Notifier notifier, BuyDecoration msg)
		{
			Account account = Accounts.Of(notifier);
			BuyDecoration reply = new BuyDecoration() { Id = msg.Id, Currency = account.Currency };
			XElement deco = Tables.Row("ShipDeco", msg.Id);
			if (deco == null || !Pay(account, (string)deco.Attribute("Currency"), Tables.Int(deco, "Price")))
			{
				reply.Result = BuyDecoration.ErrorCode.Fail;
			}
			else
			{
				Schema.Data.Decoration owned = account.Decorations.Find(d => d.Id == msg.Id);
				if (owned == null)
					account.Decorations.Add(owned = new Schema.Data.Decoration() { Id = msg.Id });
				owned.Total++;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A rename for Config NameChange User jewels: refused, taking nothing, when the name is not of
		/// the allowed length or another account holds it, or the jewels fall short.
		/// </summary>
		protected override void OnChangeName(Notifier notifier, ChangeName msg)
		{
			Account account = Accounts.Of(notifier);
			string name = msg.Name == null ? string.Empty : msg.Name.Trim();
			ChangeName reply = new ChangeName() { Name = name, Currency = account.Currency };
			if (!account.MayTakeName(name))
				reply.Result = ChangeName.ErrorCode.AlreadyExist;
			else if (!Pay(account, "Cash", Tables.Config("NameChange", "User")))
				reply.Result = ChangeName.ErrorCode.ResourceException;
			else
				account.Name = name;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Pirate coins: a Boost row's Amount of pirates drawn at random for its gold, or for its
		/// jewels when it costs no gold, or for its honor (the colosseum's honor boosts) when it costs
		/// neither; a coin bought with jewels is premium and may be retried once for each premium
		/// candidate.
		/// </summary>
		protected override void OnBoost(Notifier notifier, Boost msg)
		{
			Account account = Accounts.Of(notifier);
			Boost reply = new Boost() { Id = msg.Id, Currency = account.Currency };
			XElement boost = Tables.Row("Boost", msg.Id);
			bool honor = boost != null && Tables.Int(boost, "Gold") == 0 && Tables.Int(boost, "Cash") == 0 && Tables.Int(boost, "Honor") > 0;
			bool premium = boost != null && Tables.Int(boost, "Gold") == 0 && !honor;
			string currency = honor ? "Honor" : premium ? "Cash" : "Gold";
			if (boost == null || !Pay(account, currency, Tables.Int(boost, currency)))
			{
				reply.Result = Boost.ErrorCode.Fail;
				notifier.Sender.Response(notifier.Handle, reply);
				return;
			}
			Draw(account, boost, reply.Characters);
			account.RetryBoosts.Clear();
			if (premium)
			{
				foreach (int card in Candidates())
					account.RetryBoosts.Add(new Schema.Data.RetryBoost() { Card = card });
			}
			reply.RetryBoosts = account.RetryBoosts;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A Boost row's Amount pirates drawn at random join the account.
		/// </summary>
		public static void Draw(Account account, XElement boost, List<Schema.Data.Character> drawn)
		{
			List<XElement> pirates = Tables.Rows("Card").FindAll(row => (string)row.Attribute("CharType") == "Pirate");
			for (int i = 0; i < Tables.Int(boost, "Amount"); i++)
			{
				drawn.Add(account.AddCard(Tables.Int(pirates[random.Next(pirates.Count)], "Id")));
			}
		}

		/// <summary>
		/// A premium coin's last pirate is drawn again, for Config Boost Retry jewels, as one of the
		/// candidates not drawn yet; its retry then holds the new pirate's UID.
		/// </summary>
		protected override void OnRetryBoost(Notifier notifier, RetryBoost msg)
		{
			Account account = Accounts.Of(notifier);
			RetryBoost reply = new RetryBoost() { Currency = account.Currency, RetryBoosts = account.RetryBoosts };
			List<Schema.Data.RetryBoost> open = account.RetryBoosts.FindAll(r => r.UID == 0);
			if (open.Count == 0 || account.Cards.Count == 0 || !Pay(account, "Cash", Tables.Config("Boost", "Retry")))
			{
				reply.Result = RetryBoost.ErrorCode.Fail;
				notifier.Sender.Response(notifier.Handle, reply);
				return;
			}
			account.Cards.RemoveAt(account.Cards.Count - 1);
			Schema.Data.RetryBoost retry = open[random.Next(open.Count)];
			reply.Character = account.AddCard(retry.Card);
			retry.UID = reply.Character.UID;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A pirate of the collection the account no longer holds joins it again for the Config
		/// Revival price of its rank (Ranks: CURRENCY:PRICE for rank 1, 2, ... separated by ';').
		/// </summary>
		protected override void OnReviveCollection(Notifier notifier, ReviveCollection msg)
		{
			Account account = Accounts.Of(notifier);
			ReviveCollection reply = new ReviveCollection() { Id = msg.Id, Currency = account.Currency };
			XElement card = Tables.Row("Card", msg.Id);
			XElement ranks = Tables.Rows("Config").Find(r => (string)r.Attribute("Group") == "Revival" && (string)r.Attribute("Name") == "Ranks");
			string[] prices = ranks != null ? ((string)ranks.Attribute("Value")).Split(';') : new string[0];
			int rank = card != null ? Tables.Int(card, "Rank") : 0;
			string[] price = rank >= 1 && rank <= prices.Length ? prices[rank - 1].Split(':') : null;
			if (price == null || !account.Collected.Contains(msg.Id) || account.Cards.Exists(c => c.Id == msg.Id) || !Pay(account, price[0], int.Parse(price[1])))
				reply.Result = (ReviveCollection.ErrorCode)1;
			else
				reply.Character = account.AddCard(msg.Id);
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A purchase with money counts only with the store's signature on its receipt, which no
		/// purchase made here carries: it is refused and nothing is granted.
		/// </summary>
		protected override void OnPurchaseItem(Notifier notifier, PurchaseItem msg)
		{
			Account account = Accounts.Of(notifier);
			PurchaseItem reply = new PurchaseItem() { Result = PurchaseItem.ErrorCode.Fail, Market = msg.Market, Infos = msg.Infos, Currency = account.Currency };
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
