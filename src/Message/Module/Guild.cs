using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Guild
{
	public static class Api
	{
		/// <summary>
		/// The module number for every message in this namespace.
		/// </summary>
		public const ushort Module = 9;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class AcceptInvite
	{
		/// <summary>
		/// Two values mean success. A check for Success alone treats Success_TryJoinLimit as a
		/// failure.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			Success_TryJoinLimit,
			Fail_DuplicateRequest,
			/// <summary>
			/// Names are used as they stand. Their numbers, not their spelling, go on the wire.
			/// </summary>
			AOVE_MAX_GUILD_MEMBER,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int GuildNo;
		[ProtoMember(3)] public string GuildName;
	}

	[ProtoContract]
	public class AcceptJoin
	{
		public enum ErrorCode
		{
			Success,
			ServerMsgError,
			AOVE_GUILD_MEMBER_LIMIT,
			AOVE_MAX_GUILD_MEMBER,
		}

		[ProtoMember(1)] public ErrorCode Result;
	}

	[ProtoContract]
	public class CancelJoinGuild
	{
		[ProtoMember(1)] public int GuildNo;
	}

	[ProtoContract]
	public class ChangeGuildSetting
	{
		[ProtoMember(1)] public bool IsPublic;
		[ProtoMember(2)] public int JoinLevel;
		[ProtoMember(3)] public string Notice;
	}

	[ProtoContract]
	public class Chat
	{
		[ProtoMember(1)] public long ChatNo;
		[ProtoMember(2)] public string Nick;
		[ProtoMember(3)] public Schema.Enums.GuildGrade.Type Grade;
		[ProtoMember(4)] public string Message;
	}

	[ProtoContract]
	public class CreateGuild
	{
		public enum ErrorCode
		{
			Success,
			ServerMsgError,
			Fail_DuplicateName,
			Fail_AOVE_GOLD,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int No;
		[ProtoMember(3)] public string Name;
		[ProtoMember(4)] public int JoinLevel;
		[ProtoMember(5)] public bool Public;
		[ProtoMember(6)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class DropMember
	{
		/// <summary>
		/// The numbers are Success 0, AOVE_PROCESSING_COOLTIME 1 and Fail 2; reordering them
		/// changes what the other side reads.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			AOVE_PROCESSING_COOLTIME,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int DropMemberIdx;
	}

	[ProtoContract]
	public class GetGuildWarsGuildList
	{
		/// <summary>
		/// A nested contract numbers its own tags from 1, apart from the outer message.
		/// </summary>
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int GuildNo;
			[ProtoMember(2)] public string GuildName;
			[ProtoMember(3)] public string MasterName;
			[ProtoMember(4)] public int Score;
			[ProtoMember(5)] public int Rate;
			[ProtoMember(6)] public int AttackCount;
		}

		[ProtoMember(1)] public int Zone;
		/// <summary>
		/// Starts empty, so an absent list reads as empty.
		/// </summary>
		[ProtoMember(2)] public List<GetGuildWarsGuildList.Info> Guilds = new List<GetGuildWarsGuildList.Info>();
	}

	[ProtoContract]
	public class GetGuildWarsMemberList
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Idx;
			[ProtoMember(2)] public string Name;
			[ProtoMember(3)] public int CaptainId;
			[ProtoMember(4)] public int CaptainLv;
			[ProtoMember(5)] public int CaptainRank;
			[ProtoMember(6)] public int Score;
			[ProtoMember(7)] public int Rate;
			[ProtoMember(8)] public int CurAttack;
			[ProtoMember(9)] public int CurDefence;
			[ProtoMember(10)] public int MaxDefence;
		}

		[ProtoMember(1)] public int GuildNo;
		[ProtoMember(2)] public int Zone;
		[ProtoMember(3)] public bool Attack;
		[ProtoMember(4)] public List<GetGuildWarsMemberList.Info> Members = new List<GetGuildWarsMemberList.Info>();
	}

	[ProtoContract]
	public class GuildInfomation
	{
		[ProtoMember(1)] public int GuildNo;
		[ProtoMember(2)] public string GuildName;
		[ProtoMember(3)] public int Exp;
		[ProtoMember(4)] public int Level;
		[ProtoMember(5)] public int MasterIdx;
		[ProtoMember(6)] public string MasterName;
		[ProtoMember(7)] public int Member;
		[ProtoMember(8)] public int JoinLevel;
		[ProtoMember(9)] public string Notice;
		[ProtoMember(10)] public List<Schema.Data.RankInfo> Ranks = new List<Schema.Data.RankInfo>();
	}

	[ProtoContract]
	public class GuildMembers
	{
		/// <summary>
		/// Success is the only value, so any other number received can't be named by this enum.
		/// </summary>
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public List<Schema.Data.GuildMember> Members = new List<Schema.Data.GuildMember>();
	}

	[ProtoContract]
	public class GuildWarsAttackBegin
	{
		/// <summary>
		/// Guild wars messages report through the shared error type, not a nested enum.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int GuildNo;
		[ProtoMember(3)] public int Zone;
		[ProtoMember(4)] public int Target;
		[ProtoMember(5)] public Schema.Data.Preset Preset;
	}

	[ProtoContract]
	public class GuildWarsAttackCancel
	{
		[ProtoMember(1)] public int GuildNo;
		[ProtoMember(2)] public int Zone;
		[ProtoMember(3)] public int Target;
	}

	[ProtoContract]
	public class GuildWarsAttackClear
	{
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int GuildNo;
		[ProtoMember(3)] public int Zone;
		[ProtoMember(4)] public int Target;
		[ProtoMember(5)] public int Rate;
		[ProtoMember(6)] public int Score;
		[ProtoMember(7)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class GuildWarsMemberState
	{
	}

	[ProtoContract]
	public class GuildWarsTime
	{
		[ProtoMember(1)] public long PlunderStart;
		[ProtoMember(2)] public long PlunderEnd;
		[ProtoMember(3)] public long PlunderNext;
	}

	[ProtoContract]
	public class IsGuildMember
	{
		[ProtoMember(1)] public Schema.Enums.GuildGrade.Type Grade;
		[ProtoMember(2)] public int GuildNo;
		[ProtoMember(3)] public string GuildName;
		[ProtoMember(4)] public int MasterIdx;
		[ProtoMember(5)] public string MasterName;
		[ProtoMember(6)] public int JoinLevel;
		[ProtoMember(7)] public int Level;
		[ProtoMember(8)] public bool Public;
		[ProtoMember(9)] public List<int> GuildWarsZones = new List<int>();
	}

	[ProtoContract]
	public class LeaveGuild
	{
		public enum ErrorCode
		{
			Success,
			/// <summary>
			/// Leaving fails for the leader. The error carries no other data.
			/// </summary>
			LeaderCantLeave,
		}

		[ProtoMember(1)] public ErrorCode Result;
	}

	[ProtoContract]
	public class Mandate
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int MemberIdx;
	}

	[ProtoContract]
	public class NameChange
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public string GuildName;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class RegistGuildWars
	{
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int Zone;
	}

	[ProtoContract]
	public class RejectInvite
	{
		[ProtoMember(1)] public int GuildNo;
	}

	[ProtoContract]
	public class RejectJoin
	{
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
	}

	[ProtoContract]
	public class RequestInvite
	{
		public enum ErrorCode
		{
			Success,
			ServerMsgError,
			Fail_DuplicateInvite,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Target;
	}

	[ProtoContract]
	public class RequestJoin
	{
		public enum ErrorCode
		{
			Success,
			ServerMsgError,
			Fail_DuplicateRequest,
			Fail_AOVE_MAX_GUILD_MEMBER,
			Fail_AOVE_LIMIT,
			/// <summary>
			/// A second success-like value, placed last with number 5. A check for Success alone
			/// misses it.
			/// </summary>
			SuccessRequestJoinLimit,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int GuildNo;
		[ProtoMember(3)] public string GuildName;
	}

	[ProtoContract]
	public class RequestJoinList
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int GuildNo;
			[ProtoMember(2)] public string GuildName;
			[ProtoMember(3)] public int GuildLevel;
			[ProtoMember(4)] public int Idx;
			[ProtoMember(5)] public string GuildMasterName;
			[ProtoMember(6)] public int InviterIdx;
			[ProtoMember(7)] public string InviterName;
		}

		/// <summary>
		/// Starts empty, so a reply with no requests gives an empty list.
		/// </summary>
		[ProtoMember(1)] public List<RequestJoinList.Info> Infos = new List<RequestJoinList.Info>();
	}

	[ProtoContract]
	public class Searching
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int GuildNo;
			[ProtoMember(2)] public string GuildName;
			[ProtoMember(3)] public int Level;
			[ProtoMember(4)] public string MasterName;
			[ProtoMember(5)] public int Member;
			[ProtoMember(6)] public bool IsPublic;
			[ProtoMember(7)] public int JoinLevel;
		}

		[ProtoMember(1)] public string Keyword;
		[ProtoMember(2)] public List<Searching.Info> Infos = new List<Searching.Info>();
	}

	[ProtoContract]
	public class ToggleGuildWarMember
	{
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
		[ProtoMember(2)] public int Idx;
		/// <summary>
		/// The on/off state uses the shared Toggle type.
		/// </summary>
		[ProtoMember(3)] public Schema.Enums.Toggle.Type OnOff;
	}

	[ProtoContract]
	public class UpdateMemberGrade
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Target;
		/// <summary>
		/// The grade sent for Target uses the shared GuildGrade type.
		/// </summary>
		[ProtoMember(3)] public Schema.Enums.GuildGrade.Type Type;
	}

	[ProtoContract]
	public class WaitAcceptInviteList
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int GuildNo;
			[ProtoMember(2)] public string GuildName;
			[ProtoMember(3)] public int GuildLevel;
			[ProtoMember(4)] public int JoinLevel;
			[ProtoMember(5)] public bool IsPublic;
			[ProtoMember(6)] public int InviterIdx;
			[ProtoMember(7)] public string InviterName;
			[ProtoMember(8)] public Schema.Enums.GuildGrade.Type InviterGrade;
		}

		/// <summary>
		/// Starts empty, so a reply with no invites gives an empty list.
		/// </summary>
		[ProtoMember(1)] public List<WaitAcceptInviteList.Info> Infos = new List<WaitAcceptInviteList.Info>();
	}

	[ProtoContract]
	public class WaitAcceptJoinList
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Idx;
			[ProtoMember(2)] public string Name;
			[ProtoMember(3)] public int Level;
			[ProtoMember(4)] public int InviterIdx;
			[ProtoMember(5)] public string InviterName;
			[ProtoMember(6)] public int ColosseumScore;
			[ProtoMember(7)] public long Online;
		}
	}
}
