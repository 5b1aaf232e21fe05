using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Decoration
	{
		/// <summary>
		/// Id and Total both read as 0 when they are not sent.
		/// </summary>
		[ProtoMember(1)] public int Id;
		[ProtoMember(2)] public int Total;
	}
}
