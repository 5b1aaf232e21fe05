using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.WorldMap
{
	/// <summary>
	/// Holds the module number from which the WorldMap message ids are generated.
	/// </summary>
	public static class Api
	{
		public const ushort Module = 5;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class RegionInfo
	{
		[ProtoMember(1)] public int Region;
		[ProtoMember(2)] public int ExtensionRegion;
		[ProtoMember(3)] public int ExtensionCount;
		/// <summary>
		/// Info and WorldPvP have no initializer and stay null when they are not sent.
		/// </summary>
		[ProtoMember(4)] public Schema.Data.Region Info;
		[ProtoMember(5)] public Schema.Data.WorldPvP WorldPvP;
	}

	[ProtoContract]
	public class RegionRefresh
	{
		/// <summary>
		/// Success is 0, so an unset Result reads as Success. InvalidSeed is 1.
		/// </summary>
		public enum ErrorCode
		{
			Success,
			InvalidSeed,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Region;
		[ProtoMember(3)] public Schema.Data.Region Info;
		[ProtoMember(4)] public Schema.Data.WorldPvP WorldPvP;
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}
}
