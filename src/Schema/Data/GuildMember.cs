using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class GuildMember
	{
		[ProtoMember(1)] public int Idx;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public int Level;
		[ProtoMember(4)] public Schema.Enums.GuildGrade.Type Grade;
		/// <summary>
		/// OnOff is a Toggle.Type, so an absent field reads as Off (0).
		/// </summary>
		[ProtoMember(5)] public Schema.Enums.Toggle.Type OnOff;
	}
}
