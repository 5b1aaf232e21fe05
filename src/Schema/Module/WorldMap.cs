using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for WorldMap message handlers. The id keeps the module number in the upper 16 bits.
	/// </summary>
	public abstract class WorldMap : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Id<WorldMap>.Value = (uint)Message.Module.WorldMap.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(WorldMap), typeof(Message.Module.WorldMap.Api));
		}

		protected virtual void OnRegionInfo(Notifier notifier, Message.Module.WorldMap.RegionInfo msg) { }
		protected virtual void OnRegionRefresh(Notifier notifier, Message.Module.WorldMap.RegionRefresh msg) { }
	}
}
