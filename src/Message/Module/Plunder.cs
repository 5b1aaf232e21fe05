using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Plunder
{
	public static class Api
	{
		/// <summary>
		/// GenerateId passes this number to Engine.Framework.Id.Generate together with typeof(Api).
		/// </summary>
		public const ushort Module = 11;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class GuildRanking
	{
		[ProtoMember(1)] public int MyGuildLevel;
		[ProtoMember(2)] public string MyGuildMasterName;
		[ProtoMember(3)] public int MyGuildRank;
		[ProtoMember(4)] public int MyGuildRate;
		[ProtoMember(5)] public long MyGuildTotal;
	}

	[ProtoContract]
	public class PersnalInfo
	{
		[ProtoMember(1)] public long Total;
		[ProtoMember(2)] public int Rank;
		[ProtoMember(3)] public int Treasure;
		[ProtoMember(4)] public int MinTreasure;
		[ProtoMember(5)] public int MaxTreasure;
		[ProtoMember(6)] public long BeginTime;
		[ProtoMember(7)] public long EndTime;
	}

	[ProtoContract]
	public class PersnalRanking
	{
		[ProtoMember(1)] public List<Schema.Data.PersanlRankingItem> Infos = new List<Schema.Data.PersanlRankingItem>();
	}

	/// <summary>
	/// With no members, this message encodes to zero bytes.
	/// </summary>
	[ProtoContract]
	public class PlunderArrive
	{
	}

	[ProtoContract]
	public class PlunderClear
	{
		/// <summary>
		/// SUCCESS is 0 and is the value Result holds when absent. Keep the member order, because
		/// the positions are the wire values.
		/// </summary>
		public enum ErrorCode
		{
			SUCCESS,
			NOT_FOUND,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int PlunderTreasure;
		[ProtoMember(3)] public string Replay;
	}

	[ProtoContract]
	public class PlunderStart
	{
		public enum ErrorCode
		{
			SUCCESS,
			NOT_FOUND,
			NOT_ENOUGH_RUDDER,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Idx;
		[ProtoMember(3)] public int NPC;
	}

	[ProtoContract]
	public class Search
	{
		public enum ErrorCode
		{
			SUCCESS,
			NOT_FOUND,
			NOT_ENOUGH_GOLD,
		}

		/// <summary>
		/// The nested Info needs its own ProtoContract to be written as a sub-message. Its tags are
		/// numbered independently of the outer class.
		/// </summary>
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Idx;
			[ProtoMember(2)] public string Name;
			[ProtoMember(3)] public int UserLevel;
			[ProtoMember(4)] public int Treasure;
			[ProtoMember(5)] public Schema.Data.Preset Preset;
		}

		[ProtoMember(1)] public ErrorCode Result;
		/// <summary>
		/// Empty lists are not written and arrive as the initialized empty list, never null.
		/// </summary>
		[ProtoMember(2)] public List<Search.Info> Infos = new List<Search.Info>();
		[ProtoMember(3)] public List<int> NPCs = new List<int>();
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class TakeTreasure
	{
		public enum ErrorCode
		{
			SUCCESS,
			FAIL,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Treasure;
		[ProtoMember(4)] public int MinTreasure;
		[ProtoMember(5)] public int MaxTreasure;
	}

	/// <summary>
	/// With no members, this message encodes to zero bytes.
	/// </summary>
	[ProtoContract]
	public class UnderAttack
	{
	}
}
