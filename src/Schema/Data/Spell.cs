using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Spell
	{
		/// <summary>
		/// Uses the same tag layout as Trap: Id 1, Level 2, CoolDown 3.
		/// </summary>
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public int Level;
		[ProtoMember(3)] public long CoolDown;
	}
}
