using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class RetryBoost
	{
		/// <summary>
		/// UID and Card are plain ints, and absent ones read as 0.
		/// </summary>
		[ProtoMember(1)] public int UID;
		[ProtoMember(2)] public int Card;
	}
}
