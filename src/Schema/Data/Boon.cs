using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Boon
	{
		/// <summary>
		/// Type is sent as an integer, and Boost is 0.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.Boon.Type Type;
		[ProtoMember(2)] public long Expire;
	}
}
