using System.Collections.Generic;
using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Mission
	{
		[ProtoMember(1)] public int Id;
		/// <summary>
		/// The initializer keeps Values non-null when no values are sent.
		/// </summary>
		[ProtoMember(2)] public List<int> Values = new List<int>();
		[ProtoMember(3)] public int Reward;
	}
}
