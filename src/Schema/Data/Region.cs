using System.Collections.Generic;
using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Region
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Id;
			[ProtoMember(2)] public bool Clear;
		}

		[ProtoMember(1)] public long Pos;
		[ProtoMember(2)] public long RefreshTime;
		[ProtoMember(3)] public int GuildNo;
		[ProtoMember(4)] public string GuildName;
		/// <summary>
		/// The initializer keeps Infos non-null even when the region carries no entries.
		/// </summary>
		[ProtoMember(5)] public List<Region.Info> Infos = new List<Region.Info>();
	}
}
