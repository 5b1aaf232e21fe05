using System.Collections.Generic;
using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class WorldPvP
	{
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Idx;
			[ProtoMember(2)] public string Name;
			[ProtoMember(3)] public int Level;
			[ProtoMember(4)] public long Wanted;
			[ProtoMember(5)] public int Clear;
			/// <summary>
			/// Preset has no initializer and is null when an entry omits it.
			/// </summary>
			[ProtoMember(6)] public Schema.Data.Preset Preset;
		}

		[ProtoMember(1)] public List<WorldPvP.Info> Infos = new List<WorldPvP.Info>();
	}
}
