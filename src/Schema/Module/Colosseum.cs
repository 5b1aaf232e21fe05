using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base class for Colosseum handlers. The empty defaults let a subclass override only the
	/// messages it handles.
	/// </summary>
	public abstract class Colosseum : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// Uses the same upper-16-bit scheme as the other modules, keyed on the Colosseum Api
			// number.
			Id<Colosseum>.Value = (uint)Message.Module.Colosseum.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Colosseum), typeof(Message.Module.Colosseum.Api));
		}

		protected virtual void OnClear(Notifier notifier, Message.Module.Colosseum.Clear msg) { }
		protected virtual void OnGuildRanking(Notifier notifier, Message.Module.Colosseum.GuildRanking msg) { }
		protected virtual void OnPersnalInfo(Notifier notifier, Message.Module.Colosseum.PersnalInfo msg) { }
		protected virtual void OnPersnalRanking(Notifier notifier, Message.Module.Colosseum.PersnalRanking msg) { }
		protected virtual void OnPreset(Notifier notifier, Message.Module.Colosseum.Preset msg) { }
		protected virtual void OnSearch(Notifier notifier, Message.Module.Colosseum.Search msg) { }
	}
}
