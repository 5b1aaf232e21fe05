using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Inventory
	{
		/// <summary>
		/// These are two plain ints, and absent ones read as 0.
		/// </summary>
		[ProtoMember(1)] public int Item;
		[ProtoMember(2)] public int Pirate;
	}
}
