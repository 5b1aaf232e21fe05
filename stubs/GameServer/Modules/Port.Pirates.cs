// Game-server stand-in: the port module's pirates management (favorites, equipment, skins, selling,
// evolution, combination, pieces, awakening, enhancing, exp items, skill books and training).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Port;
using Schema.Enums;

namespace GameServer.Modules
{
	public partial class Port
	{
		static readonly Random random = new Random();

		static Schema.Data.Character Find(Account account, int uid)
		{
			return uid == 0 ? null : account.Cards.Find(card => card.UID == uid);
		}

		static string Type(Schema.Data.Character card)
		{
			XElement row = card != null ? Tables.Row("Card", card.Id) : null;
			return row != null ? (string)row.Attribute("CharType") : null;
		}

		static int Column(Schema.Data.Character card, string column)
		{
			return Tables.Int(Tables.Row("Card", card.Id), column);
		}

		/// <summary>
		/// A card's grade: its own rank, or the table's rank while it holds none.
		/// </summary>
		static int Grade(Schema.Data.Character card)
		{
			return card.Rank != 0 ? card.Rank : Column(card, "Rank");
		}

		/// <summary>
		/// Pirates standing in a preset (boarded) are kept out of selling and materials.
		/// </summary>
		static bool InPreset(Account account, int uid)
		{
			return account.Presets.Exists(preset => preset.CaptainUID == uid || preset.AllCharacters.Exists(c => c != null && c.UID == uid));
		}

		static bool Material(Account account, Schema.Data.Character card)
		{
			return card != null && Type(card) == "Pirate" && !card.Favorite && !InPreset(account, card.UID)
				&& !account.TrainingSlots.Exists(slot => slot.CharacterUID == card.UID);
		}

		static Schema.Data.Character NewCard(Account account, int id, int rank)
		{
			Schema.Data.Character card = account.AddCard(id);
			card.Rank = rank;
			return card;
		}

		protected override void OnToggleFavorite(Notifier notifier, ToggleFavorite msg)
		{
			Schema.Data.Character card = Find(Accounts.Of(notifier), msg.CharacterUID);
			if (card != null && Type(card) == "Pirate")
			{
				card.Favorite = msg.Favorite;
			}
			notifier.Sender.Response(notifier.Handle, new ToggleFavorite() { CharacterUID = msg.CharacterUID, Favorite = card != null && card.Favorite });
		}

		#region Equipment
		protected override void OnEquipWeapon(Notifier notifier, EquipWeapon msg)
		{
			EquipWeapon reply = new EquipWeapon() { CharacterUID = msg.CharacterUID, WeaponUID = msg.WeaponUID };
			reply.Result = (EquipWeapon.ErrorCode)Equip(notifier, msg.CharacterUID, msg.WeaponUID, "Weapon");
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnEquipArmor(Notifier notifier, EquipArmor msg)
		{
			EquipArmor reply = new EquipArmor() { CharacterUID = msg.CharacterUID, ArmorUID = msg.ArmorUID };
			reply.Result = (EquipArmor.ErrorCode)Equip(notifier, msg.CharacterUID, msg.ArmorUID, "Armor");
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnEquipAccessory(Notifier notifier, EquipAccessory msg)
		{
			EquipAccessory reply = new EquipAccessory() { CharacterUID = msg.CharacterUID, AccessoryUID = msg.AccessoryUID };
			reply.Result = (EquipAccessory.ErrorCode)Equip(notifier, msg.CharacterUID, msg.AccessoryUID, "Accessory");
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The three equip replies share their codes: 1 the item is not of that part, 2 no such
		/// pirate, 3 the pirate's grade is below the item's, 4 a weapon of another class. The item
		/// leaves the inventory for the pirate's part; what the part held comes back first, as an
		/// UnequipItem notice, and the achievements follow (the port's guide counts the pirates equipped).
		/// </summary>
		static int Equip(Notifier notifier, int characterUid, int itemUid, string part)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character pirate = Find(account, characterUid);
			Schema.Data.Character item = Find(account, itemUid);
			if (item == null || Type(item) != part)
				return 1;
			if (pirate == null || Type(pirate) != "Pirate")
				return 2;
			if (Grade(pirate) < Column(item, "Rank"))
				return 3;
			if (part == "Weapon" && (string)Tables.Row("Card", item.Id).Attribute("Class") != (string)Tables.Row("Card", pirate.Id).Attribute("Class"))
				return 4;

			int held = part == "Weapon" ? pirate.Weapon : part == "Armor" ? pirate.Armor : pirate.Accessory;
			if (held != 0)
			{
				Schema.Data.Character back = account.AddCard(held);
				back.Rank = 0;
				switch (part)
				{
					case "Weapon": back.WeaponLv = pirate.WeaponLv; back.WeaponRank = pirate.WeaponRank; break;
					case "Armor": back.ArmorLv = pirate.ArmorLv; back.ArmorRank = pirate.ArmorRank; break;
					default: back.AccLv = pirate.AccLv; back.AccRank = pirate.AccRank; break;
				}
				((Connection)notifier.Sender).Notify(new UnequipItem() { UID = pirate.UID, Type = (CharType.Type)Enum.Parse(typeof(CharType.Type), part), UnequipedItem = back, Currency = account.Currency });
			}
			switch (part)
			{
				case "Weapon": pirate.Weapon = item.Id; pirate.WeaponLv = item.WeaponLv; pirate.WeaponRank = item.WeaponRank; break;
				case "Armor": pirate.Armor = item.Id; pirate.ArmorLv = item.ArmorLv; pirate.ArmorRank = item.ArmorRank; break;
				default: pirate.Accessory = item.Id; pirate.AccLv = item.AccLv; pirate.AccRank = item.AccRank; break;
			}
			account.Cards.Remove(item);
			WorldMap.SendAchievements(account, (Connection)notifier.Sender);
			return 0;
		}

		/// <summary>
		/// A skin the account holds, made for that pirate, dresses it; skin 0 takes the skin off.
		/// </summary>
		protected override void OnEquipSkin(Notifier notifier, EquipSkin msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character pirate = Find(account, msg.TargetUID);
			Schema.Data.Character skin = Find(account, msg.SkinUID);
			EquipSkin reply = new EquipSkin() { TargetUID = msg.TargetUID };
			if (pirate != null && msg.SkinUID == 0)
			{
				pirate.Skin = 0;
			}
			else if (pirate != null && Type(skin) == "Skin" && Column(skin, "RangeAttackRange") == pirate.Id)
			{
				pirate.Skin = skin.Id;
				reply.SkinUID = skin.UID;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}
		#endregion

		/// <summary>
		/// Pirates and items are sold for the Sale table's gold of their inventory and grade; a
		/// pirate boarded in a preset, a favorite or one in training is not sold (InvalidCommand).
		/// </summary>
		protected override void OnFirePirates(Notifier notifier, FirePirates msg)
		{
			Account account = Accounts.Of(notifier);
			FirePirates reply = new FirePirates();
			List<Schema.Data.Character> cards = new List<Schema.Data.Character>();
			foreach (int uid in msg.UIDs)
			{
				Schema.Data.Character card = Find(account, uid);
				if (card == null || (Type(card) == "Pirate" && !Material(account, card)) || cards.Contains(card))
				{
					reply.Result = FirePirates.ErrorCode.InvalidCommand;
					notifier.Sender.Response(notifier.Handle, reply);
					return;
				}
				cards.Add(card);
			}
			foreach (Schema.Data.Character card in cards)
			{
				string inventory = (string)Tables.Row("Card", card.Id).Attribute("Inventory");
				int grade = Type(card) == "Pirate" ? Grade(card) : Math.Max(Math.Max(card.WeaponRank, card.ArmorRank), Math.Max(card.AccRank, Column(card, "Rank")));
				XElement sale = Tables.Rows("Sale").Find(row => (string)row.Attribute("Type") == inventory && Tables.Int(row, "Rank") == grade);
				account.Currency.Gold += sale != null ? Tables.Int(sale, "Gold") * Math.Max(1, card.Count) : 0;
				account.Cards.Remove(card);
				reply.UIDs.Add(card.UID);
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		#region Evolution, combination, pieces and awakening
		/// <summary>
		/// A pirate goes up one grade for the Evolution row of its grade: that many other pirates of
		/// the same grade (not favorites, boarded or training) and the row's gold; the achievements
		/// follow (the port's guide counts the pirates evolved).
		/// </summary>
		protected override void OnEvolutionEx(Notifier notifier, EvolutionEx msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character pirate = Find(account, msg.UID);
			EvolutionEx reply = new EvolutionEx() { UID = msg.UID, Type = msg.Type, Currency = account.Currency };
			XElement row = pirate != null ? Tables.Row("Evolution", "Rank", Grade(pirate)) : null;
			List<Schema.Data.Character> materials = Materials(account, pirate, msg.Materials, false);
			if (pirate == null || Type(pirate) != "Pirate")
				reply.Result = EvolutionEx.ErrorCode.InvalidCharacter;
			else if (row == null || Grade(pirate) >= Tables.Rows("Rank").Count)
				reply.Result = EvolutionEx.ErrorCode.SmallRank;
			else if (materials == null || materials.Count != Tables.Int(row, "Material"))
				reply.Result = EvolutionEx.ErrorCode.InvalidItem;
			else if (account.Currency.Gold < Tables.Int(row, "Gold"))
				reply.Result = EvolutionEx.ErrorCode.NotUsableItem;
			else
			{
				account.Currency.Gold -= Tables.Int(row, "Gold");
				foreach (Schema.Data.Character material in materials)
				{
					account.Cards.Remove(material);
					reply.Materials.Add(material.UID);
				}
				pirate.Rank = Grade(pirate) + 1;
				WorldMap.SendAchievements(account, (Connection)notifier.Sender);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The materials named, when each is a usable pirate of the target's grade (of its kind
		/// too when sameId), other than the target; null otherwise.
		/// </summary>
		static List<Schema.Data.Character> Materials(Account account, Schema.Data.Character target, List<int> uids, bool sameId)
		{
			List<Schema.Data.Character> materials = new List<Schema.Data.Character>();
			foreach (int uid in uids)
			{
				Schema.Data.Character material = Find(account, uid);
				if (target == null || material == null || material == target || materials.Contains(material) || !Material(account, material)
					|| Grade(material) != Grade(target) || (sameId && material.Id != target.Id))
					return null;
				materials.Add(material);
			}
			return materials;
		}

		/// <summary>
		/// Two pirates of one kind and grade, for the Combine row's gold, make a new pirate of that
		/// kind: one grade higher at the row's NextRankPER chance, else of the same grade.
		/// </summary>
		protected override void OnCombineEx(Notifier notifier, CombineEx msg)
		{
			Account account = Accounts.Of(notifier);
			CombineEx reply = new CombineEx() { Rank = msg.Rank, Currency = account.Currency };
			Schema.Data.Character first = msg.Materials.Count == 2 ? Find(account, msg.Materials[0]) : null;
			List<Schema.Data.Character> materials = first != null && Material(account, first) ? Materials(account, first, msg.Materials.GetRange(1, 1), true) : null;
			XElement row = first != null ? Tables.Row("Combine", "Rank", Grade(first)) : null;
			if (materials == null || row == null)
				reply.Result = CombineEx.ErrorCode.InvalidMaterial;
			else if (account.Currency.Gold < Tables.Int(row, "Gold"))
				reply.Result = CombineEx.ErrorCode.Short_Cost;
			else
			{
				account.Currency.Gold -= Tables.Int(row, "Gold");
				account.Cards.Remove(first);
				account.Cards.Remove(materials[0]);
				reply.Materials.Add(first.UID);
				reply.Materials.Add(materials[0].UID);
				int grade = Grade(first);
				if (grade < Tables.Rows("Rank").Count && random.Next(100) < Tables.Int(row, "NextRankPER"))
					grade++;
				reply.Character = NewCard(account, first.Id, grade);
				Synchronize.Count(account, "Compose", 1);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A piece's Cost of pieces makes the pirate the piece names (its RangeAttackRange).
		/// </summary>
		protected override void OnAssembleCard(Notifier notifier, AssembleCard msg)
		{
			Account account = Accounts.Of(notifier);
			AssembleCard reply = new AssembleCard() { Id = msg.Id };
			Schema.Data.Character piece = account.Cards.Find(card => card.Id == msg.Id);
			if (Type(piece) != "Piece" || piece.Count < Column(piece, "Cost"))
			{
				reply.Result = AssembleCard.ErrorCode.ShortPiece;
			}
			else
			{
				piece.Count -= Column(piece, "Cost");
				if (piece.Count <= 0)
					account.Cards.Remove(piece);
				int id = Column(piece, "RangeAttackRange");
				reply.Character = NewCard(account, id, Tables.Int(Tables.Row("Card", id), "Rank"));
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A pirate of grade 3 or more, for the Awake config's gold and magic beer, awakens one of
		/// its awake skills (A_Skill0..4, given as 1..5) other than the one it has; the one it had
		/// is kept for a rollback.
		/// </summary>
		protected override void OnAwake(Notifier notifier, Awake msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character pirate = Find(account, msg.UID);
			Awake reply = new Awake() { UID = msg.UID, Currency = account.Currency };
			List<int> skills = new List<int>();
			for (int i = 0; pirate != null && i < 5; i++)
			{
				if (Column(pirate, "A_Skill" + i) != 0 && i + 1 != pirate.Awake)
					skills.Add(i + 1);
			}
			if (pirate == null || Type(pirate) != "Pirate" || Grade(pirate) < 3 || skills.Count == 0)
				reply.Result = Awake.ErrorCode.InvalidCharacter;
			else if (account.Currency.Gold < Tables.Config("Awake", "Gold") || account.Currency.MagicBeer < Tables.Config("Awake", "Beer"))
				reply.Result = Awake.ErrorCode.Short_Cost;
			else
			{
				account.Currency.Gold -= Tables.Config("Awake", "Gold");
				account.Currency.MagicBeer -= Tables.Config("Awake", "Beer");
				pirate.PreAwake = pirate.Awake;
				pirate.Awake = skills[random.Next(skills.Count)];
			}
			reply.CurAwake = pirate != null ? pirate.Awake : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The awakening before the last one comes back, once.
		/// </summary>
		protected override void OnRollbackAwake(Notifier notifier, RollbackAwake msg)
		{
			Schema.Data.Character pirate = Find(Accounts.Of(notifier), msg.UID);
			RollbackAwake reply = new RollbackAwake() { UID = msg.UID };
			if (pirate == null || pirate.PreAwake == 0)
			{
				reply.Result = RollbackAwake.ErrorCode.NothingToRollback;
			}
			else
			{
				pirate.Awake = pirate.PreAwake;
				pirate.PreAwake = 0;
			}
			reply.CurAwake = pirate != null ? pirate.Awake : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}
		#endregion

		#region Items
		/// <summary>
		/// A weapon or armor, loose or worn (TargetUID names the wearer), goes up for the
		/// EquipmentLv row of its next level: the row's scrolls (or the scroll's own Hp count) and
		/// gold; at the row's PER chance it gains from the scroll's RangeAttackPeriod to its
		/// RangeAttackRange levels, else none. Premium, for the Enhance config's cash, gains the
		/// most. Levels stop at the table's last.
		/// </summary>
		protected override void OnEnhanceItem(Notifier notifier, EnhanceItem msg)
		{
			Account account = Accounts.Of(notifier);
			EnhanceItem reply = new EnhanceItem() { TargetUID = msg.TargetUID, Type = msg.Type, Premium = msg.Premium, ScrollUID = msg.ScrollUID, Currency = account.Currency };
			Schema.Data.Character target = Find(account, msg.TargetUID);
			Schema.Data.Character scroll = Find(account, msg.ScrollUID);
			string part = msg.Type.ToString();
			bool worn = Type(target) == "Pirate";
			int level = target == null ? 0 : part == "Weapon" ? target.WeaponLv : target.ArmorLv;
			List<XElement> levels = Tables.Rows("EquipmentLv").FindAll(r => (string)r.Attribute("Type") == part);
			XElement next = levels.Find(r => Tables.Int(r, "Lv") == level + 1);
			int scrolls = next == null || scroll == null ? 0 : Column(scroll, "Hp") != 0 ? Column(scroll, "Hp") : Tables.Int(next, "ScrollCount");
			if (target == null || (part != "Weapon" && part != "Armor") || (!worn && Type(target) != part) || (worn && (part == "Weapon" ? target.Weapon : target.Armor) == 0)
				|| Type(scroll) != "Scroll" || Column(scroll, "Cost") != (part == "Weapon" ? 0 : 1) || next == null)
				reply.Result = ErrorCode.Type.Invalid_MetaData;
			else if (scroll.Count < scrolls || account.Currency.Gold < Tables.Int(next, "Gold") || (msg.Premium && (Column(scroll, "RangeAttackRange") <= 0 || account.Currency.Cash < Tables.Config("Enhance", "Cash"))))
				reply.Result = ErrorCode.Type.Short_Cost;
			else
			{
				scroll.Count -= scrolls;
				account.Currency.Gold -= Tables.Int(next, "Gold");
				int gain = 0;
				if (msg.Premium)
				{
					account.Currency.Cash -= Tables.Config("Enhance", "Cash");
					gain = Column(scroll, "RangeAttackRange");
				}
				else if (random.Next(100) < Tables.Int(next, "PER"))
				{
					gain = random.Next(Column(scroll, "RangeAttackPeriod"), Column(scroll, "RangeAttackRange") + 1);
				}
				reply.EnhanceLevel = Math.Min(gain, levels.Count - level);
				level += reply.EnhanceLevel;
				if (part == "Weapon")
					target.WeaponLv = level;
				else
					target.ArmorLv = level;
				if (scroll.Count <= 0)
					account.Cards.Remove(scroll);
			}
			reply.ResultLevel = level;
			reply.ScrollCount = scroll != null ? scroll.Count : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A weapon or armor, loose or worn, goes up one rank when the EquipEvolution row of its rank
		/// allows it (Evolution 1), for the row's gold, using up a loose item of the same kind and
		/// rank.
		/// </summary>
		protected override void OnEquipEvolution(Notifier notifier, EquipEvolution msg)
		{
			Account account = Accounts.Of(notifier);
			EquipEvolution reply = new EquipEvolution() { SourceUID = msg.SourceUID, MaterialUID = msg.MaterialUID, Currency = account.Currency };
			Schema.Data.Character source = Find(account, msg.SourceUID);
			Schema.Data.Character material = Find(account, msg.MaterialUID);
			string part = Type(material);
			bool worn = Type(source) == "Pirate";
			int id = source == null ? 0 : !worn ? source.Id : part == "Weapon" ? source.Weapon : source.Armor;
			int rank = source == null ? 0 : part == "Weapon" ? source.WeaponRank : source.ArmorRank;
			if (rank == 0 && id != 0)
				rank = Tables.Int(Tables.Row("Card", id), "Rank");
			int materialRank = material == null ? 0 : Math.Max(part == "Weapon" ? material.WeaponRank : material.ArmorRank, Column(material, "Rank"));
			XElement row = Tables.Row("EquipEvolution", "Rank", rank);
			if (source == null || material == null || material == source || (part != "Weapon" && part != "Armor") || material.Id != id || materialRank != rank
				|| row == null || Tables.Int(row, "Evolution") != 1)
				reply.Result = EquipEvolution.ErrorCode.InvalidMaterial;
			else if (account.Currency.Gold < Tables.Int(row, "Gold"))
				reply.Result = EquipEvolution.ErrorCode.Short_Cost;
			else
			{
				account.Currency.Gold -= Tables.Int(row, "Gold");
				account.Cards.Remove(material);
				if (part == "Weapon")
					source.WeaponRank = rank + 1;
				else
					source.ArmorRank = rank + 1;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// An exp item gives the pirate the experience its level still lacks to the next (the Exp
		/// table's Point), one item at a time.
		/// </summary>
		protected override void OnUseExpItem(Notifier notifier, UseExpItem msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character item = Find(account, msg.UID);
			Schema.Data.Character pirate = Find(account, msg.TargetUID);
			UseExpItem reply = new UseExpItem() { UID = msg.UID, TargetUID = msg.TargetUID };
			if (Type(item) != "Exp" || Type(pirate) != "Pirate")
			{
				reply.Result = UseExpItem.ErrorCode.InvalidItem;
			}
			else
			{
				XElement level = null;
				foreach (XElement row in Tables.Rows("Exp"))
				{
					if (Tables.Int(row, "Total") <= pirate.Exp)
						level = row;
				}
				pirate.Exp = level != null ? Tables.Int(level, "Total") + Tables.Int(level, "Point") : pirate.Exp;
				if (--item.Count <= 0)
					account.Cards.Remove(item);
			}
			reply.Count = item != null ? item.Count : 0;
			reply.Exp = pirate != null ? pirate.Exp : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A pirate learns one skill book, of a grade no higher than its own.
		/// </summary>
		protected override void OnUseSkillBook(Notifier notifier, UseSkillBook msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character book = Find(account, msg.UID);
			Schema.Data.Character pirate = Find(account, msg.TargetUID);
			UseSkillBook reply = new UseSkillBook() { UID = msg.UID, TargetUID = msg.TargetUID };
			if (Type(book) != "SkillBook")
				reply.Result = UseSkillBook.ErrorCode.InvalidSkillBook;
			else if (Type(pirate) != "Pirate")
				reply.Result = UseSkillBook.ErrorCode.CannotUsed;
			else if (pirate.SkillBook != 0)
				reply.Result = UseSkillBook.ErrorCode.LimitedSkillCount;
			else if (Grade(pirate) < Column(book, "Rank"))
				reply.Result = UseSkillBook.ErrorCode.LimitedLevel;
			else
			{
				pirate.SkillBook = book.Id;
				if (--book.Count <= 0)
					account.Cards.Remove(book);
			}
			reply.Count = book != null ? book.Count : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A pirate coin item (Pack) opens as the coin of the Boost row its Cost names, for nothing:
		/// the item goes, and the coin's pirates come after the reply as the shop's Boost.
		/// </summary>
		protected override void OnUseBoostItem(Notifier notifier, UseBoostItem msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character item = Find(account, msg.UID);
			XElement boost = Type(item) == "Pack" ? Tables.Row("Boost", Column(item, "Cost")) : null;
			UseBoostItem reply = new UseBoostItem() { UID = msg.UID };
			if (boost == null)
			{
				reply.Result = UseBoostItem.ErrorCode.MetadataNotExist;
				notifier.Sender.Response(notifier.Handle, reply);
				return;
			}
			account.Cards.Remove(item);
			account.RetryBoosts.Clear();
			Message.Module.Shop.Boost coin = new Message.Module.Shop.Boost() { Id = Tables.Int(boost, "Id"), RetryBoosts = account.RetryBoosts, Currency = account.Currency };
			Shop.Draw(account, boost, coin.Characters);
			notifier.Sender.Response(notifier.Handle, reply);
			((Connection)notifier.Sender).Notify(coin);
		}

		/// <summary>
		/// A box item opens whole: every reward of the BoxItem row its Cost names, one of each.
		/// </summary>
		protected override void OnUseBoxItem(Notifier notifier, UseBoxItem msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character item = Find(account, msg.UID);
			XElement box = Type(item) == "Box" ? Tables.Row("BoxItem", Column(item, "Cost")) : null;
			UseBoxItem reply = new UseBoxItem() { UID = msg.UID, Currency = account.Currency };
			if (box == null)
			{
				reply.Result = UseBoxItem.ErrorCode.MetadataNotExist;
			}
			else
			{
				account.Cards.Remove(item);
				foreach (int reward in BoxRewards(box))
					reply.Characters.Add(Play.Reward(account, reward, 1));
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The reward cards a BoxItem row names (Reward_0 to Reward_9).
		/// </summary>
		static List<int> BoxRewards(XElement box)
		{
			List<int> rewards = new List<int>();
			for (int i = 0; i < 10; i++)
			{
				if (Tables.Int(box, "Reward_" + i) != 0)
					rewards.Add(Tables.Int(box, "Reward_" + i));
			}
			return rewards;
		}

		/// <summary>
		/// A random box gives one reward of the BoxItem row its Cost names, drawn at random, and one
		/// box of the stack goes; Count is what is left.
		/// </summary>
		protected override void OnUseRandomBoxItem(Notifier notifier, UseRandomBoxItem msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.Character item = Find(account, msg.UID);
			XElement box = Type(item) == "RandomBox" ? Tables.Row("BoxItem", Column(item, "Cost")) : null;
			UseRandomBoxItem reply = new UseRandomBoxItem() { UID = msg.UID, Currency = account.Currency };
			List<int> rewards = box != null ? BoxRewards(box) : new List<int>();
			if (rewards.Count == 0)
			{
				reply.Result = UseRandomBoxItem.ErrorCode.MetadataNotExist;
			}
			else
			{
				reply.Characters.Add(Play.Reward(account, rewards[random.Next(rewards.Count)], 1));
				if (--item.Count <= 0)
					account.Cards.Remove(item);
			}
			reply.Count = item != null ? item.Count : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}
		#endregion

		#region Training
		/// <summary>
		/// The next slot costs what its TrainingSlotOpen row asks; a new slot trains at grade 1.
		/// </summary>
		protected override void OnAddTrainingSlot(Notifier notifier, AddTrainingSlot msg)
		{
			Account account = Accounts.Of(notifier);
			AddTrainingSlot reply = new AddTrainingSlot() { Currency = account.Currency };
			XElement row = Tables.Row("TrainingSlotOpen", account.TrainingSlots.Count + 1);
			if (row == null)
				reply.Result = AddTrainingSlot.ErrorCode.MaxSlot;
			else if (!Shop.Pay(account, (string)row.Attribute("Currency"), Tables.Int(row, "Price")))
				reply.Result = AddTrainingSlot.ErrorCode.Short_Cost;
			else
			{
				Schema.Data.TrainingSlot slot = new Schema.Data.TrainingSlot() { SlotUID = ++account.LastUID, Metadata = 1 };
				account.TrainingSlots.Add(slot);
				reply.UID = slot.SlotUID;
				reply.Metadata = slot.Metadata;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// An empty slot goes up to the next Training row for that row's price.
		/// </summary>
		protected override void OnUpgradeTrainingSlot(Notifier notifier, UpgradeTrainingSlot msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.TrainingSlot slot = account.TrainingSlots.Find(s => s.SlotUID == msg.UID);
			UpgradeTrainingSlot reply = new UpgradeTrainingSlot() { UID = msg.UID, Currency = account.Currency };
			XElement next = slot != null ? Tables.Row("Training", slot.Metadata + 1) : null;
			if (slot == null)
				reply.Result = UpgradeTrainingSlot.ErrorCode.InvalidCommand;
			else if (slot.CharacterUID != 0)
				reply.Result = UpgradeTrainingSlot.ErrorCode.TrainedPirate;
			else if (next == null)
				reply.Result = UpgradeTrainingSlot.ErrorCode.Short_Metadata;
			else if (!Shop.Pay(account, (string)next.Attribute("Currency"), Tables.Int(next, "Price")))
				reply.Result = UpgradeTrainingSlot.ErrorCode.Short_Cost;
			else
				slot.Metadata++;
			reply.Metadata = slot != null ? slot.Metadata : 0;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// An empty slot trains a pirate (not boarded, not already training) for its Training row's
		/// Duration in seconds.
		/// </summary>
		protected override void OnTrainingPirate(Notifier notifier, TrainingPirate msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.TrainingSlot slot = account.TrainingSlots.Find(s => s.SlotUID == msg.SlotUID);
			Schema.Data.Character pirate = Find(account, msg.CharacterUID);
			TrainingPirate reply = new TrainingPirate() { SlotUID = msg.SlotUID, CharacterUID = msg.CharacterUID };
			if (slot == null)
				reply.Result = TrainingPirate.ErrorCode.InvalidSlot;
			else if (slot.CharacterUID != 0 || account.TrainingSlots.Exists(s => s.CharacterUID == msg.CharacterUID))
				reply.Result = TrainingPirate.ErrorCode.TrainedPirate;
			else if (Type(pirate) != "Pirate")
				reply.Result = TrainingPirate.ErrorCode.InvalidPirate;
			else if (InPreset(account, pirate.UID))
				reply.Result = TrainingPirate.ErrorCode.RestPirate;
			else
			{
				slot.CharacterUID = pirate.UID;
				slot.BeginTime = slot.UpdateTime = DateTime.UtcNow.Ticks;
				slot.ExpireTime = slot.BeginTime + TimeSpan.FromSeconds(Tables.Int(Tables.Row("Training", slot.Metadata), "Duration")).Ticks;
				reply.BeginTime = slot.BeginTime;
				reply.ExpireTime = slot.ExpireTime;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The experience a slot has trained by now: its Training row's Point per Duration for each
		/// second since it began, up to its end.
		/// </summary>
		public static int TrainedExp(Schema.Data.TrainingSlot slot, long now)
		{
			XElement row = Tables.Row("Training", slot.Metadata);
			double seconds = new TimeSpan(Math.Min(now, slot.ExpireTime) - slot.BeginTime).TotalSeconds;
			return (int)(seconds * Tables.Int(row, "Point") / Tables.Int(row, "Duration"));
		}

		/// <summary>
		/// A finished training gives the pirate all its experience (LimitedPeroid before its end).
		/// </summary>
		protected override void OnCompleteTrainingPirate(Notifier notifier, CompleteTrainingPirate msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.TrainingSlot slot = account.TrainingSlots.Find(s => s.SlotUID == msg.SlotUID);
			Schema.Data.Character pirate = slot != null ? Find(account, slot.CharacterUID) : null;
			CompleteTrainingPirate reply = new CompleteTrainingPirate() { SlotUID = msg.SlotUID, Character = pirate };
			long now = DateTime.UtcNow.Ticks;
			if (slot == null || slot.CharacterUID == 0)
				reply.Result = CompleteTrainingPirate.ErrorCode.InvalidCommand;
			else if (pirate == null)
				reply.Result = CompleteTrainingPirate.ErrorCode.QuitPirate;
			else if (now < slot.ExpireTime)
				reply.Result = CompleteTrainingPirate.ErrorCode.LimitedPeroid;
			else
				EndTraining(slot, pirate, now);
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A training stopped before its end keeps the experience trained so far; a finished one is
		/// completed instead (ProhibitedCancel).
		/// </summary>
		protected override void OnCancelTrainingPirate(Notifier notifier, CancelTrainingPirate msg)
		{
			Account account = Accounts.Of(notifier);
			Schema.Data.TrainingSlot slot = account.TrainingSlots.Find(s => s.SlotUID == msg.SlotUID);
			Schema.Data.Character pirate = slot != null ? Find(account, slot.CharacterUID) : null;
			CancelTrainingPirate reply = new CancelTrainingPirate() { SlotUID = msg.SlotUID, Character = pirate };
			long now = DateTime.UtcNow.Ticks;
			if (slot == null || pirate == null)
				reply.Result = CancelTrainingPirate.ErrorCode.InvalidCommand;
			else if (now >= slot.ExpireTime)
				reply.Result = CancelTrainingPirate.ErrorCode.ProhibitedCancel;
			else
				EndTraining(slot, pirate, now);
			notifier.Sender.Response(notifier.Handle, reply);
		}

		static void EndTraining(Schema.Data.TrainingSlot slot, Schema.Data.Character pirate, long now)
		{
			pirate.Exp += TrainedExp(slot, now);
			slot.CharacterUID = 0;
			slot.BeginTime = slot.ExpireTime = slot.UpdateTime = 0;
		}
		#endregion
	}
}
