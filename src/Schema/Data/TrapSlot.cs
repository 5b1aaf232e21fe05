using ProtoBuf;

namespace Schema.Data
{
	/// <summary>
	/// Has no members, so it serializes to zero bytes.
	/// </summary>
	[ProtoContract]
	public class TrapSlot
	{
	}
}
