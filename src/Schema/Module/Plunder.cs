using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base class for Plunder handlers. Each method takes one Message.Module.Plunder type.
	/// </summary>
	public abstract class Plunder : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The id is the Plunder Api module number shifted left 16 bits, so the number must not
			// be reused by another module.
			Id<Plunder>.Value = (uint)Message.Module.Plunder.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Plunder), typeof(Message.Module.Plunder.Api));
		}

		/// <summary>
		/// These handlers match the Colosseum ones by name but take Plunder message types, so the
		/// two sets are not interchangeable.
		/// </summary>
		protected virtual void OnGuildRanking(Notifier notifier, Message.Module.Plunder.GuildRanking msg) { }
		protected virtual void OnPersnalInfo(Notifier notifier, Message.Module.Plunder.PersnalInfo msg) { }
		protected virtual void OnPersnalRanking(Notifier notifier, Message.Module.Plunder.PersnalRanking msg) { }
		protected virtual void OnPlunderArrive(Notifier notifier, Message.Module.Plunder.PlunderArrive msg) { }
		protected virtual void OnPlunderClear(Notifier notifier, Message.Module.Plunder.PlunderClear msg) { }
		protected virtual void OnPlunderStart(Notifier notifier, Message.Module.Plunder.PlunderStart msg) { }
		protected virtual void OnSearch(Notifier notifier, Message.Module.Plunder.Search msg) { }
		protected virtual void OnTakeTreasure(Notifier notifier, Message.Module.Plunder.TakeTreasure msg) { }
		protected virtual void OnUnderAttack(Notifier notifier, Message.Module.Plunder.UnderAttack msg) { }
	}
}
