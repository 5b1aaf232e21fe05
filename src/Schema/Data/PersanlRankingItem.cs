using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class PersanlRankingItem
	{
		[ProtoMember(1)] public int Idx;
		/// <summary>
		/// Name and GuildName stay null when absent, and GuildNo reads as 0.
		/// </summary>
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public int Level;
		[ProtoMember(4)] public int GuildNo;
		[ProtoMember(5)] public string GuildName;
		[ProtoMember(6)] public int Rank;
		[ProtoMember(7)] public long Total;
	}
}
