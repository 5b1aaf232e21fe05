using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Colosseum
{
	public static class Api
	{
		/// <summary>
		/// The module number for every message in this namespace.
		/// </summary>
		public const ushort Module = 10;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class Clear
	{
		/// <summary>
		/// Success is 0, so an omitted Result reads as success.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public bool Win;
		[ProtoMember(3)] public long Total;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class GuildRanking
	{
		[ProtoMember(1)] public int MyGuildLevel;
		[ProtoMember(2)] public string MyGuildMasterName;
		[ProtoMember(3)] public int MyGuildRank;
		[ProtoMember(4)] public long MyGuildTotal;
		[ProtoMember(5)] public List<Schema.Data.GuildRankingItem> Infos = new List<Schema.Data.GuildRankingItem>();
	}

	[ProtoContract]
	public class PersnalInfo
	{
		[ProtoMember(1)] public long Total;
		[ProtoMember(2)] public int Rate;
		[ProtoMember(3)] public int Rank;
		[ProtoMember(4)] public long EndSeason;
	}

	[ProtoContract]
	public class PersnalRanking
	{
		[ProtoMember(1)] public List<Schema.Data.PersanlRankingItem> Infos = new List<Schema.Data.PersanlRankingItem>();
	}

	[ProtoContract]
	public class Preset
	{
	}

	[ProtoContract]
	public class Search
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public string Name;
		/// <summary>
		/// Starts empty, so a reply with no characters never gives null.
		/// </summary>
		[ProtoMember(3)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}
}
