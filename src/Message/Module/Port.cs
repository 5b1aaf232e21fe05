using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Port
{
	public static class Api
	{
		/// <summary>
		/// GenerateId passes this number to Engine.Framework.Id.Generate together with typeof(Api).
		/// </summary>
		public const ushort Module = 3;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class AddTrainingSlot
	{
		/// <summary>
		/// None is 0, so an absent Result decodes as None. Members must keep their order and new
		/// codes go at the end, because each position is its wire value.
		/// </summary>
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			StatePort,
			MaxSlot,
			Short_Cost,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int Metadata;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	/// <summary>
	/// With no members, this message encodes to zero bytes, so its type alone carries the meaning.
	/// </summary>
	[ProtoContract]
	public class AddTrapSlot
	{
	}

	[ProtoContract]
	public class AssembleCard
	{
		public enum ErrorCode
		{
			None,
			ShortPiece,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		/// <summary>
		/// Character stays null on the receiving side when the sender leaves it unset.
		/// </summary>
		[ProtoMember(3)] public Schema.Data.Character Character;
	}

	[ProtoContract]
	public class Awake
	{
		public enum ErrorCode
		{
			None,
			InvalidCharacter,
			Short_Cost,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int CurAwake;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class CancelTrainingPirate
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			ProhibitedCancel,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SlotUID;
		[ProtoMember(3)] public Schema.Data.Character Character;
	}

	[ProtoContract]
	public class Combine
	{
		public enum ErrorCode
		{
			/// <summary>
			/// With None as the only member, Result is always 0 in this message.
			/// </summary>
			None,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Rank;
		/// <summary>
		/// Materials is written only when it has items. An empty list arrives as the initializer's
		/// empty list.
		/// </summary>
		[ProtoMember(3)] public List<int> Materials = new List<int>();
		[ProtoMember(4)] public Schema.Data.Character Character;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class CombineEx
	{
		public enum ErrorCode
		{
			None,
			InvalidMaterial,
			Short_Cost,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Rank;
		[ProtoMember(3)] public List<int> Materials = new List<int>();
		[ProtoMember(4)] public Schema.Data.Character Character;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class CompleteTrainingPirate
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			QuitPirate,
			LimitedPeroid,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SlotUID;
		[ProtoMember(3)] public Schema.Data.Character Character;
	}

	[ProtoContract]
	public class EnhanceItem
	{
		/// <summary>
		/// Result uses the shared Schema.Enums.ErrorCode.Type rather than a nested enum. Changing
		/// that enum changes this message along with SpellCoolDownDecrease and
		/// TrapCoolDownDecrease.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int TargetUID;
		[ProtoMember(3)] public Schema.Enums.CharType.Type Type;
		[ProtoMember(4)] public bool Premium;
		[ProtoMember(5)] public int ScrollUID;
		[ProtoMember(6)] public int ScrollCount;
		[ProtoMember(7)] public int ResultLevel;
		[ProtoMember(8)] public int EnhanceLevel;
		[ProtoMember(9)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class EquipAccessory
	{
		public enum ErrorCode
		{
			None,
			InvalidAccessory,
			InvalidCharacter,
			SmallRank,
			DifferentCharType,
			AccUsed,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int CharacterUID;
		[ProtoMember(3)] public int AccessoryUID;
	}

	[ProtoContract]
	public class EquipArmor
	{
		public enum ErrorCode
		{
			None,
			InvalidArmor,
			InvalidCharacter,
			SmallRank,
			DifferentCharType,
			ArmorUsed,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int CharacterUID;
		[ProtoMember(3)] public int ArmorUID;
	}

	[ProtoContract]
	public class EquipEvolution
	{
		public enum ErrorCode
		{
			None,
			InvalidMaterial,
			Short_Cost,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SourceUID;
		[ProtoMember(3)] public int MaterialUID;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	/// <summary>
	/// This message carries no Result, only the two ids.
	/// </summary>
	[ProtoContract]
	public class EquipSkin
	{
		[ProtoMember(1)] public int TargetUID;
		[ProtoMember(2)] public int SkinUID;
	}

	[ProtoContract]
	public class EquipWeapon
	{
		public enum ErrorCode
		{
			None,
			InvalidWeapon,
			InvalidCharacter,
			SmallRank,
			DifferentCharType,
			WeaponUsed,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int CharacterUID;
		[ProtoMember(3)] public int WeaponUID;
	}

	[ProtoContract]
	public class EvolutionEx
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			InvalidCharacter,
			InvalidItem,
			SmallRank,
			NotUsableItem,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public Schema.Enums.CharType.Type Type;
		[ProtoMember(4)] public List<int> Materials = new List<int>();
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class FirePirates
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public List<int> UIDs = new List<int>();
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class LoadWorldPvPReplay
	{
		[ProtoMember(1)] public int UID;
	}

	[ProtoContract]
	public class RefreshTrapSlot
	{
		public enum ErrorCode
		{
			None,
			LackGold,
			InvalidTrapSlotUID,
		}

		[ProtoMember(1)] public ErrorCode Result;
		/// <summary>
		/// Slot stays null when the sender leaves it unset.
		/// </summary>
		[ProtoMember(2)] public Schema.Data.TrapSlot Slot;
	}

	[ProtoContract]
	public class RollbackAwake
	{
		public enum ErrorCode
		{
			None,
			NothingToRollback,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int CurAwake;
	}

	[ProtoContract]
	public class SaveShip
	{
		public enum ErrorCode
		{
			None,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SelectSlot;
		[ProtoMember(3)] public Schema.Data.Preset Preset;
	}

	[ProtoContract]
	public class SaveShips
	{
		public enum ErrorCode
		{
			None,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SelectSlot;
		/// <summary>
		/// Presets is written only when it has items, and it arrives as an empty list when none are
		/// sent.
		/// </summary>
		[ProtoMember(3)] public List<Schema.Data.Preset> Presets = new List<Schema.Data.Preset>();
	}

	[ProtoContract]
	public class SelectPreset
	{
		[ProtoMember(1)] public int SelectSlot;
	}

	[ProtoContract]
	public class SpellCoolDownDecrease
	{
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class ToggleFavorite
	{
		[ProtoMember(1)] public int CharacterUID;
		[ProtoMember(2)] public bool Favorite;
	}

	[ProtoContract]
	public class TrainingPirate
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			InvalidSlot,
			TrainedPirate,
			InvalidPirate,
			RestPirate,
			LimitedPeroid,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SlotUID;
		[ProtoMember(3)] public int CharacterUID;
		/// <summary>
		/// Both times are long fields sent as varints. Narrowing them to int would drop values
		/// above int.MaxValue.
		/// </summary>
		[ProtoMember(4)] public long BeginTime;
		[ProtoMember(5)] public long ExpireTime;
	}

	[ProtoContract]
	public class TrapCoolDownDecrease
	{
		/// <summary>
		/// This Result shares Schema.Enums.ErrorCode.Type with EnhanceItem and
		/// SpellCoolDownDecrease, so its numeric meanings are defined there.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UnequipItem
	{
		public enum ErrorCode
		{
			None,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public Schema.Enums.CharType.Type Type;
		/// <summary>
		/// UnequipedItem stays null when the sender leaves it unset.
		/// </summary>
		[ProtoMember(4)] public Schema.Data.Character UnequipedItem;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UpdateTrainingPirate
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			TrainedPirate,
			RestPirate,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int SlotUID;
		[ProtoMember(3)] public long UpdateTime;
		[ProtoMember(4)] public Schema.Data.Character Character;
	}

	[ProtoContract]
	public class UpgradeCannon
	{
		public enum ErrorCode
		{
			None,
			Short_Cost,
			Invalid_MetaData,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Accuracy;
		[ProtoMember(3)] public int Impact;
		[ProtoMember(4)] public int Power;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UpgradeSpell
	{
		public enum ErrorCode
		{
			None,
			InvalidMetaData,
			NotEnoughGold,
			NotEnoughCash,
			NotEnoughSoul,
			SpellIsInCoolDown,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Level;
		/// <summary>
		/// CoolDown is a long; narrowing it to int would drop values above int.MaxValue.
		/// </summary>
		[ProtoMember(4)] public long CoolDown;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UpgradeTrainingSlot
	{
		public enum ErrorCode
		{
			None,
			InvalidCommand,
			TrainedPirate,
			Short_Metadata,
			Short_Cost,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int Metadata;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UpgradeTrap
	{
		public enum ErrorCode
		{
			None,
			InvalidMetaData,
			NotEnoughGold,
			NotEnoughCash,
			NotEnoughSoul,
			TrapIsInCoolDown,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Level;
		[ProtoMember(4)] public long CoolDown;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UseBoostItem
	{
		public enum ErrorCode
		{
			None,
			MetadataNotExist,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
	}

	[ProtoContract]
	public class UseBoxItem
	{
		public enum ErrorCode
		{
			None,
			MetadataNotExist,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		/// <summary>
		/// Characters is written only when it has items, and it arrives as an empty list otherwise.
		/// </summary>
		[ProtoMember(3)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UseExpItem
	{
		public enum ErrorCode
		{
			None,
			InvalidItem,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int TargetUID;
		[ProtoMember(4)] public int Count;
		[ProtoMember(5)] public int Exp;
	}

	[ProtoContract]
	public class UseRandomBoxItem
	{
		public enum ErrorCode
		{
			None,
			MetadataNotExist,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int Count;
		[ProtoMember(4)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UseSkillBook
	{
		public enum ErrorCode
		{
			None,
			InvalidSkillBook,
			LimitedUseCount,
			LimitedLevel,
			LimitedSkillCount,
			CannotUsed,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public int TargetUID;
		[ProtoMember(4)] public int Count;
	}
}
