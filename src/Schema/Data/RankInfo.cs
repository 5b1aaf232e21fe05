using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class RankInfo
	{
		/// <summary>
		/// Type is sent as the Ranking.Type integer: Colosseum 0, Plunder 1.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.Ranking.Type Type;
		[ProtoMember(2)] public int Rank;
		[ProtoMember(3)] public long Total;
	}
}
