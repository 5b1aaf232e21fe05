/*
 * Groups the game's enumerations by area inside nested classes and namespaces, and adds two checks
 * that decide whether a card is hidden by a list filter. The DataFilter check forwards each color
 * or type value to the ClassFilter check on the card's metadata, and handles Favorite on its own
 * from the card's schema data.
 */
using UnityEngine;

namespace Enums
{
	public class CardMeta
	{
		[System.Runtime.InteropServices.ComVisible(true)]
		public enum CardType
		{
			Pirate,
			Weapon,
			Armor,
			Accessory,
			Exp,
			Gold,
			Cash,
			MagicBeer,
			Rudder,
			Pack,
			Piece,
			Etc,
			Scroll,
			Box,
			RandomBox,
			SkillBook,
			Skin,
			Ticket,
			Unknown,
		}

		public enum ClassType
		{
			Sword,
			Lance,
			Hammer,
			Normal,
			Pistol,
			Rifle,
			HeavyGun,
			Range,
			None,
		}
		public enum ClassFilter
		{
			Red,
			Green,
			Blue,
			Gray,
			All,
			Armor,
			Accessory,
		}
		
		public enum CollectionType
		{
			None,
			Pirate,
			Equip,
			Skin,
		}

		/// <summary>
		/// Matches ClassFilter member for member, plus Favorite, which the DataFilter overload of
		/// IsCulledByFilter checks separately.
		/// </summary>
		public enum DataFilter
		{
			Red,
			Green,
			Blue,
			Gray,
			All,
			Armor,
			Accessory,
			Favorite,
		}
		public enum InventoryType
		{
			Pirate,// 해적
			Item,// 장비
			Other,// 기타
		}
		public enum Source
		{
			Unknown,
			Server,
			Client,
		}

		public enum Stance
		{
			Melee,// 근거리
			Range,// 장거리
			Fly,// 원거리
			Attack,// 공격력
			Hp,// 체력
			Balance,// 밸런스
		}

		public enum AI
		{
			Stay,
			ReturnHome,
			Wander,
			Search,
			GoDesirePos,
			SearchAdvantage,
			Hover,
		}

		#region Func
		/// <summary>
		/// Returns true when the card should be hidden. Under any filter but All, only Pirate,
		/// Weapon, Armor and Accessory cards can pass. Each color filter then keeps pirates and
		/// weapons of two classes, and the Armor and Accessory filters keep only cards of their own
		/// type.
		/// </summary>
		public static bool IsCulledByFilter(ClassFilter filter, Metadata.Card metadata)
		{
			// Example: a Gold card under Red is culled here, while under All it skips this test,
			// falls through the switch and is kept.
			if (
				filter != ClassFilter.All &&
				metadata.CharType != CardType.Weapon &&
				metadata.CharType != CardType.Pirate &&
				metadata.CharType != CardType.Armor &&
				metadata.CharType != CardType.Accessory
				)
				return true;
			
			// All has no case, so it reaches the final return false and keeps every card.
			switch (filter)
			{
				// Red keeps non-Armor, non-Accessory cards of class Sword or Pistol; a Lance
				// weapon is culled.
				case ClassFilter.Red:
					if (metadata.CharType == CardType.Armor || 
						metadata.CharType == CardType.Accessory || 
						(metadata.Class != ClassType.Sword && metadata.Class != ClassType.Pistol))
						return true;
					break;
				// Blue keeps Lance and Rifle classes.
				case ClassFilter.Blue:
					if (metadata.CharType == CardType.Armor || 
						metadata.CharType == CardType.Accessory || 
						(metadata.Class != ClassType.Lance && metadata.Class != ClassType.Rifle))
						return true;
					break;
				// Green keeps Hammer and HeavyGun classes.
				case ClassFilter.Green:
					if (metadata.CharType == CardType.Armor || 
						metadata.CharType == CardType.Accessory || 
						(metadata.Class != ClassType.Hammer && metadata.Class != ClassType.HeavyGun))
						return true;
					break;
				// Gray keeps Normal and Range classes.
				case ClassFilter.Gray:
					if (metadata.CharType == CardType.Armor || 
						metadata.CharType == CardType.Accessory ||
						(metadata.Class != ClassType.Normal && metadata.Class != ClassType.Range))
						return true;
					break;
				// The Armor and Accessory filters ignore class and test only the card type.
				case ClassFilter.Armor:
					if (metadata.CharType != CardType.Armor)
						return true;
					break;
				case ClassFilter.Accessory:
					if (metadata.CharType != CardType.Accessory)
						return true;
					break;
			}
			return false;
		}

		/// <summary>
		/// Maps each DataFilter onto the ClassFilter of the same name and checks the card's
		/// metadata; Favorite instead culls every card whose schema data is not marked favorite.
		/// </summary>
		public static bool IsCulledByFilter(DataFilter filter, Data.Card data)
		{
			switch (filter)
			{
				case DataFilter.Red: return IsCulledByFilter(ClassFilter.Red, data.metadata);
				case DataFilter.Green: return IsCulledByFilter(ClassFilter.Green, data.metadata);
				case DataFilter.Blue: return IsCulledByFilter(ClassFilter.Blue, data.metadata);
				case DataFilter.Gray: return IsCulledByFilter(ClassFilter.Gray, data.metadata);
				case DataFilter.All: return IsCulledByFilter(ClassFilter.All, data.metadata);
				case DataFilter.Armor: return IsCulledByFilter(ClassFilter.Armor, data.metadata);
				case DataFilter.Accessory: return IsCulledByFilter(ClassFilter.Accessory, data.metadata);
				case DataFilter.Favorite: return !data.schemadata.Favorite;
			}
			// A value with no case, such as an integer cast outside the enum, culls nothing.
			return false;
		}
		#endregion
	}

	public class Common
	{
		public enum LimitType
		{
			None,
			Account,
			Season,
			Month,
		}
		
		public enum Shop
		{
			None,
			Gold,
			MagicBeer,
			Rudder,
			Ticket,
			PirateInventory,
			ItemInventory,
			Cash,
			Card,
		}
		
		public enum Market
		{
			None,
			AppStore,
			GooglePlay,
			NaverApp,
			ONEstore,
		}

		public enum Currency
		{
			None,
			Gold,
			Cash,
			Rudder,
			MagicBeer,
		}

		public enum MissionCategory
		{
			WorldMapPvP,
			Colosseum,
			Evolution,
			WantedPoint,
			Compose,
			Region,
			Hgihkurd,
			GetPirate,
			GetWeapon,
			GetArmor,
			GetGold,
			Awake,
			Enhance,
			EvolutionItem,
			Card,
		}

		public enum MissionType
		{
			Daily,
			Weekly,
			Monthly,
		}
	}

	public class MapObj
	{
		public enum DisposeType
		{
			Bottom,
			Side,
			Top,
			Link,
			Sky,
		}
	}
	
	public class Ingame
	{
		public enum GameMode
		{
			Tutorial,			// 튜토리얼
			LogBook,			// 항해일지 모험

			RegionBattleNormal,	// 지역 이동 && 지역 전투
			RegionBattleExtension, // 지역 이동 && 지역 전투 출항 연장
			RegionBattlePVP,	// 지역 이동 && 지역 전투, PVP 전투
			RegionReplayPVP,	// 리플레이

			Sail,				// 출항

			Hgihkurd,			// 이지스
			PoleFishing,		// 폴 피싱

			Colosseum,			// 콜로세움

			PlunderTreasure,	// 보물약탈전
			PlunderSearch,		// 약탈검색전
			PlunderFree,		// 자유전

			Ground,				// 어항

			Arena,
			Colony,
			Unknown,
		}

		public enum PvpType
		{
			Normal,
			Colony,
			Myself,
			Friendly,
		}

		public enum FailType
		{
			NotFail,
			Fail,
			NotEnoughGunpowder,
			NeedHire,
			NeedBoardPireates,
			NeedEquipWeapon,
			NeedUpgradeCannon,
			NeedLevelUp,
			NeedRankUp,
			NeedAwake,
			NeedEpicHire,
		}

		public enum MapType 
		{
			Battle,
			Coin,
		}


		public enum Guide
		{
			Unknown,
			BuyShip,
			Colosseum,
			Highkurd,
		}

		public enum Situation
		{
			Landing,
			Kill,
		}

		public enum CannonMode
		{
			Normal,
			Point,
			Auto,
			StraightPlus,
		}
	}

	public class Plunder
	{
		public enum State
		{
			None,
			Init,
			Treasure,
			GoingHome,
		}
	}

	public class CombatEvents
	{
		public enum Enum
		{
			EngageSelf,
			DodgePre,
		}
	}

	namespace Card
	{
		public enum Level
		{
			/// <summary>
			/// Starts at 1, so a Level holding zero names no member.
			/// </summary>
			One = 1,
		}
	}

	namespace Character
	{
		public enum Special
		{
			BASIC,
		}
	}

	/// <summary>
	/// Unity layer numbers; 5 is the engine's UI layer.
	/// </summary>
	public enum Layer
	{
		UI = 5,
		Target = 8,
	}

	/// <summary>
	/// Colosseum grades in the order of their Colosseum rows.
	/// </summary>
	public enum ColosseumRank
	{
		Bronze,
		Silver,
		Gold,
		Platinum,
		Diamond,
		Star,
		Moon,
		Sun,
	}

	/// <summary>
	/// System text rows shown for server answers.
	/// </summary>
	public enum SystemString
	{
		/// <summary>
		/// The values are explicit text row numbers, so reordering the members does not change
		/// them.
		/// </summary>
		NoReplay = 1211,
		BuyConfirm = 1212,
		CouponDuplicated = 1213,
		AlreadUseCoupon = 1214,
		CouponExpired = 1215,
		ExceedCouponAcceptCount = 1216,
		NotAchievement = 6,
		RecievReward = 7,
		SomeProblem = 8,
		InvalidRefresh = 1217,
	}

	public enum ShopType
	{
		Rudder = 3,
		Ticket = 4,
	}

	public enum BuyType
	{
		Ticket = 1,
	}

	/// <summary>
	/// Preset slots kept for automatic battles, beside the player's own preset slots.
	/// </summary>
	public static class PresetType
	{
		public const int ColosseumAutoBattle = 4;
		public const int ArenaAutoBattle = 5;
	}
}
