using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Play
{
	public static class Api
	{
		/// <summary>
		/// GenerateId passes this number and typeof(Api) to Engine.Framework.Id.Generate. The other
		/// modules here use 3, 6, 8, 11 and 12, so a change alters what the generator receives for
		/// every type in this namespace.
		/// </summary>
		public const ushort Module = 2;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	/// <summary>
	/// ProtoMember numbers are the field tags on the wire, not positions. A field can be renamed
	/// freely, but renumbering it or reusing a number breaks peers that were built against the old
	/// numbers.
	/// </summary>
	[ProtoContract]
	public class ArenaClear
	{
		/// <summary>
		/// Enum members travel as their integer values. Success is 0, which is also what Result
		/// holds when the field is absent, so new codes go at the end and existing ones keep their
		/// order.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Score;
		/// <summary>
		/// Score and Gold are both sent as varints. Widening Score to long stays readable by old
		/// senders, but Gold as an int could not hold values above int.MaxValue.
		/// </summary>
		[ProtoMember(3)] public long Gold;
		/// <summary>
		/// Message-typed fields such as Currency stay null on the receiving side when the sender
		/// leaves them unset.
		/// </summary>
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class ArenaStart
	{
		public enum ErrorCode
		{
			Success,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class CoinModeClear
	{
		/// <summary>
		/// With Success as the only member, Result is always 0. Reporting a failure needs a new
		/// member appended after it.
		/// </summary>
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public long Score;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
		/// <summary>
		/// An empty repeated field writes nothing to the wire. The initializer keeps a received
		/// list empty rather than null, and protobuf-net adds the decoded items to this existing
		/// list.
		/// </summary>
		[ProtoMember(5)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(6)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class CoinModeStart
	{
		public enum ErrorCode
		{
			Success,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
		[ProtoMember(4)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class DeleteCharacter
	{
		public enum ErrorCode
		{
			Success,
			CanNotDeleteState,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
	}

	/// <summary>
	/// This message carries no Result, so its fields are the whole content.
	/// </summary>
	[ProtoContract]
	public class ExhibitionMatchStart
	{
		[ProtoMember(1)] public Schema.Enums.PvP.Type Type;
		[ProtoMember(2)] public Schema.Data.Preset Preset;
		[ProtoMember(3)] public int Target;
	}

	[ProtoContract]
	public class GoldenRegionClear
	{
		public enum ErrorCode
		{
			Success,
			ClearFailException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Stars;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
		[ProtoMember(5)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(6)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class GoldenRegionStart
	{
		public enum ErrorCode
		{
			Success,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
		[ProtoMember(4)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class GunpowerRecharge
	{
		public enum ErrorCode
		{
			Success,
			NoCash,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class HgihkurdClear
	{
		public enum ErrorCode
		{
			Success,
			Error,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public List<Schema.Data.Character> Character = new List<Schema.Data.Character>();
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class HgihkurdStart
	{
		public enum ErrorCode
		{
			Success,
			Error,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public bool LvPlus;
		/// <summary>
		/// Stages follows the same rule as the other lists: an empty list is not written and
		/// arrives as the initializer's empty list.
		/// </summary>
		[ProtoMember(4)] public List<int> Stages = new List<int>();
		[ProtoMember(5)] public Schema.Data.Currency Currency;
		[ProtoMember(6)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class RegionClear
	{
		public enum ErrorCode
		{
			Success,
			Already,
			ClearFailException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Stars;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
		[ProtoMember(5)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(6)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class RegionExtensionClear
	{
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int ExtensionCount;
		[ProtoMember(3)] public int ExtensionRegion;
		[ProtoMember(4)] public int UserLevel;
		[ProtoMember(5)] public bool InventoryFull;
		[ProtoMember(6)] public Schema.Data.Currency Currency;
		[ProtoMember(7)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(8)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class RegionExtensionStart
	{
		public enum ErrorCode
		{
			Success,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Count;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
		[ProtoMember(4)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class RegionStart
	{
		public enum ErrorCode
		{
			Success,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
		[ProtoMember(4)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class TutorialNickName
	{
		public enum ErrorCode
		{
			Success,
			AlreadyExist,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public string Name;
	}

	[ProtoContract]
	public class TutorialStep
	{
		[ProtoMember(1)] public int Step;
	}

	/// <summary>
	/// With no members, this message encodes to zero bytes, so its type alone carries the meaning.
	/// </summary>
	[ProtoContract]
	public class WorldPvPActive
	{
	}

	[ProtoContract]
	public class WorldPvPClear
	{
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public bool Win;
		[ProtoMember(3)] public long WantedPoint;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
		[ProtoMember(5)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(6)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	/// <summary>
	/// Tags 1 to 11 are taken, so a new field needs a number not used here, such as 12.
	/// </summary>
	[ProtoContract]
	public class WorldPvPClearEx
	{
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Idx;
		[ProtoMember(3)] public int Region;
		[ProtoMember(4)] public bool Win;
		[ProtoMember(5)] public int Stars;
		/// <summary>
		/// Replay stays null when the sender does not set it.
		/// </summary>
		[ProtoMember(6)] public string Replay;
		[ProtoMember(7)] public long WantedPoint;
		[ProtoMember(8)] public long IntervalPoint;
		[ProtoMember(9)] public Schema.Data.Currency Currency;
		[ProtoMember(10)] public List<Schema.Data.Character> Rewards = new List<Schema.Data.Character>();
		[ProtoMember(11)] public List<Schema.Data.SyncExp> SyncExps = new List<Schema.Data.SyncExp>();
	}

	[ProtoContract]
	public class WorldPvPRevengeStart
	{
		public enum ErrorCode
		{
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		[ProtoMember(3)] public Schema.Data.Preset Preset;
	}

	[ProtoContract]
	public class WorldPvPStart
	{
		public enum ErrorCode
		{
			Success,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Idx;
		[ProtoMember(3)] public int Region;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}
}
