using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Synchronize
{
	/// <summary>
	/// Carries the module number from which the Synchronize message ids are generated.
	/// </summary>
	public static class Api
	{
		/// <summary>
		/// A Schema module class turns its module number into an id by shifting it left 16 bits, so
		/// two modules sharing a number would get the same id. Tool uses 4 and WorldMap uses 5.
		/// </summary>
		public const ushort Module = 7;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	/// <summary>
	/// ProtoMember numbers are the wire tags. Renumbering or reusing a tag breaks messages
	/// exchanged with a peer that still uses the old layout.
	/// </summary>
	[ProtoContract]
	public class Ads
	{
		/// <summary>
		/// The initializer keeps the list non-null when a message arrives with no items.
		/// </summary>
		[ProtoMember(1)] public List<Schema.Data.Ads> Infos = new List<Schema.Data.Ads>();
	}

	/// <summary>
	/// Has no members, so it serializes to zero bytes. Only the message type carries meaning.
	/// </summary>
	[ProtoContract]
	public class AddBoon
	{
	}

	[ProtoContract]
	public class AreanaRanking
	{
		[ProtoMember(1)] public int MyRank;
		[ProtoMember(2)] public long MyTotal;
		[ProtoMember(3)] public long EndSeason;
		[ProtoMember(4)] public List<Schema.Data.PersanlRankingItem> Infos = new List<Schema.Data.PersanlRankingItem>();
	}

	[ProtoContract]
	public class Boon
	{
		[ProtoMember(1)] public List<Schema.Data.Boon> Boons = new List<Schema.Data.Boon>();
	}

	[ProtoContract]
	public class BoostCandidate
	{
		[ProtoMember(1)] public List<int> Ids = new List<int>();
	}

	[ProtoContract]
	public class ErrorLog
	{
		[ProtoMember(1)] public int Type;
		[ProtoMember(2)] public string Text;
		[ProtoMember(3)] public string Stack;
	}

	[ProtoContract]
	public class GetUserInfo
	{
		[ProtoMember(1)] public int Idx;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public int Level;
		[ProtoMember(4)] public long LastConnect;
		[ProtoMember(5)] public int GuildNo;
		[ProtoMember(6)] public string GuildName;
		[ProtoMember(7)] public Schema.Enums.GuildGrade.Type GuildGrade;
		[ProtoMember(8)] public List<Schema.Data.RankInfo> Ranks = new List<Schema.Data.RankInfo>();
		/// <summary>
		/// Captain has no initializer, so it is null when the message carries no captain.
		/// </summary>
		[ProtoMember(9)] public Schema.Data.Character Captain;
	}

	[ProtoContract]
	public class GuildChat
	{
		/// <summary>
		/// A nested contract numbers its own tags from 1, independent of the outer class.
		/// </summary>
		[ProtoContract]
		public class Data
		{
			[ProtoMember(1)] public long No;
			[ProtoMember(2)] public string Nick;
			[ProtoMember(3)] public Schema.Enums.GuildGrade.Type Grade;
			[ProtoMember(4)] public string Message;
		}

		[ProtoMember(1)] public List<GuildChat.Data> Chats = new List<GuildChat.Data>();
	}

	[ProtoContract]
	public class LinkAccount
	{
		[ProtoMember(1)] public Schema.Enums.Platform.Type Platform;
		[ProtoMember(2)] public string Id;
		[ProtoMember(3)] public string Token;
		[ProtoMember(4)] public int Idx;
	}

	[ProtoContract]
	public class LoadReplay
	{
		[ProtoMember(1)] public int No;
		[ProtoMember(2)] public string Replay;
	}

	[ProtoContract]
	public class Logout
	{
	}

	[ProtoContract]
	public class Mission
	{
		[ProtoMember(1)] public List<Schema.Data.Mission> Missions = new List<Schema.Data.Mission>();
	}

	[ProtoContract]
	public class PackageReward
	{
		[ProtoMember(1)] public int Result;
		[ProtoMember(2)] public string Package;
	}

	[ProtoContract]
	public class PersnalWantedRanking
	{
		[ProtoMember(1)] public int MyRank;
		[ProtoMember(2)] public int MyRate;
		[ProtoMember(3)] public long MyTotal;
		[ProtoMember(4)] public List<Schema.Data.PersanlRankingItem> Infos = new List<Schema.Data.PersanlRankingItem>();
	}

	[ProtoContract]
	public class PlanetArcadeScore
	{
	}

	[ProtoContract]
	public class PurchaseCount
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Id;
			[ProtoMember(2)] public int Count;
		}

		/// <summary>
		/// Infos and Wanted share the Info shape under separate tags, so an entry belongs to
		/// whichever list it arrives in.
		/// </summary>
		[ProtoMember(1)] public List<PurchaseCount.Info> Infos = new List<PurchaseCount.Info>();
		[ProtoMember(2)] public List<PurchaseCount.Info> Wanted = new List<PurchaseCount.Info>();
	}

	[ProtoContract]
	public class RefreshBlackRudder
	{
		[ProtoMember(1)] public int BlackRudder;
		[ProtoMember(2)] public long RefreshBlackRudderTime;
	}

	[ProtoContract]
	public class RefreshRudder
	{
		[ProtoMember(1)] public int Rudder;
		[ProtoMember(2)] public long RefreshKeyTime;
	}

	[ProtoContract]
	public class RefreshTicket
	{
		[ProtoMember(1)] public int Ticket;
		[ProtoMember(2)] public long RefreshTicketTime;
	}

	[ProtoContract]
	public class RewardAchievement
	{
		/// <summary>
		/// Success must stay first. An unset Result reads back as 0, which is Success.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			NotAchieved,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Type;
		[ProtoMember(3)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		/// <summary>
		/// Currency stays null when the message omits it.
		/// </summary>
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class RewardAds
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public Schema.Enums.Ads.Type Type;
		[ProtoMember(3)] public Schema.Data.Character Reward;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class RewardCoupon
	{
		/// <summary>
		/// Values run from 0 to 4 in declaration order, so inserting a member shifts the code of
		/// every later one.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			Duplicated,
			AlreadyUsed,
			expired,
			OverCount,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public string Code;
	}

	[ProtoContract]
	public class RewardDaily
	{
		[ProtoMember(1)] public Schema.Enums.RewardDaily.Type Type;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Day;
		[ProtoMember(4)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class RewardMission
	{
		/// <summary>
		/// Success is the only member, so Result is always 0.
		/// </summary>
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Character Reward;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class UpdateAchievement
	{
		[ProtoMember(1)] public int Type;
		/// <summary>
		/// protobuf-net writes the dictionary as repeated key/value entries under tag 2.
		/// </summary>
		[ProtoMember(2)] public Dictionary<int, int> Records = new Dictionary<int, int>();
		[ProtoMember(3)] public List<int> Completes = new List<int>();
	}

	[ProtoContract]
	public class UpdateWantedPoint
	{
		[ProtoMember(1)] public long Timestamp;
		[ProtoMember(2)] public int Win;
		[ProtoMember(3)] public int Lose;
		[ProtoMember(4)] public int Score;
	}

	[ProtoContract]
	public class WantedPoint
	{
		[ProtoMember(1)] public long Point;
		[ProtoMember(2)] public long EndSeason;
	}
}
