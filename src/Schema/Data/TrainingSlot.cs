using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class TrainingSlot
	{
		[ProtoMember(1)] public int SlotUID;
		[ProtoMember(2)] public int Metadata;
		[ProtoMember(3)] public int CharacterUID;
		/// <summary>
		/// Begin, expire and update times are 64-bit and use tags 4 to 6.
		/// </summary>
		[ProtoMember(4)] public long BeginTime;
		[ProtoMember(5)] public long ExpireTime;
		[ProtoMember(6)] public long UpdateTime;
	}
}
