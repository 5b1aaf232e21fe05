using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class GuildRankingItem
	{
		[ProtoMember(1)] public int GuildNo;
		/// <summary>
		/// GuildName and MasterName stay null when the message omits them.
		/// </summary>
		[ProtoMember(2)] public string GuildName;
		[ProtoMember(3)] public int Level;
		[ProtoMember(4)] public int MasterIdx;
		[ProtoMember(5)] public string MasterName;
		[ProtoMember(6)] public int Rank;
		[ProtoMember(7)] public long Total;
	}
}
