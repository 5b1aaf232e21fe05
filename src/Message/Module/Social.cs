using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Social
{
	public static class Api
	{
		/// <summary>
		/// GenerateId passes this number to Engine.Framework.Id.Generate together with typeof(Api).
		/// </summary>
		public const ushort Module = 12;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class AddFirend
	{
		[ProtoMember(1)] public int Idx;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public int GuildIdx;
		[ProtoMember(4)] public string GuildName;
	}

	[ProtoContract]
	public class FriendList
	{
		/// <summary>
		/// This Info uses the same field names and tags as AddFirend but is a separate type.
		/// Changing one does not change the other.
		/// </summary>
		[ProtoContract]
		public class Info
		{
			[ProtoMember(1)] public int Idx;
			[ProtoMember(2)] public string Name;
			[ProtoMember(3)] public int GuildIdx;
			[ProtoMember(4)] public string GuildName;
		}

		[ProtoMember(1)] public Schema.Enums.Platform.Type Platform;
		/// <summary>
		/// Accounts is written only when it has entries, and it arrives as an empty list otherwise.
		/// </summary>
		[ProtoMember(2)] public List<string> Accounts = new List<string>();
		[ProtoMember(3)] public List<FriendList.Info> Infos = new List<FriendList.Info>();
	}
}
