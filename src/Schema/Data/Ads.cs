using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Ads
	{
		/// <summary>
		/// Type goes on the wire as its integer value, so the order of Ads.Type matters.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.Ads.Type Type;
		[ProtoMember(2)] public long Timestamp;
		[ProtoMember(3)] public int Value1;
	}
}
