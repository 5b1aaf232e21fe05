using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base class for Play handlers. Unhandled messages fall through to the empty defaults.
	/// </summary>
	public abstract class Play : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The Play module number is shifted into the upper 16 bits after the uint cast. For
			// example, a module number of 3 gives 196608.
			Id<Play>.Value = (uint)Message.Module.Play.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Play), typeof(Message.Module.Play.Api));
		}

		/// <summary>
		/// Each mode has a Start and a Clear handler that take separate message types. Overriding
		/// only one of the pair leaves the other a no-op.
		/// </summary>
		protected virtual void OnArenaClear(Notifier notifier, Message.Module.Play.ArenaClear msg) { }
		protected virtual void OnArenaStart(Notifier notifier, Message.Module.Play.ArenaStart msg) { }
		protected virtual void OnCoinModeClear(Notifier notifier, Message.Module.Play.CoinModeClear msg) { }
		protected virtual void OnCoinModeStart(Notifier notifier, Message.Module.Play.CoinModeStart msg) { }
		protected virtual void OnDeleteCharacter(Notifier notifier, Message.Module.Play.DeleteCharacter msg) { }
		protected virtual void OnExhibitionMatchStart(Notifier notifier, Message.Module.Play.ExhibitionMatchStart msg) { }
		protected virtual void OnGoldenRegionClear(Notifier notifier, Message.Module.Play.GoldenRegionClear msg) { }
		protected virtual void OnGoldenRegionStart(Notifier notifier, Message.Module.Play.GoldenRegionStart msg) { }
		protected virtual void OnGunpowerRecharge(Notifier notifier, Message.Module.Play.GunpowerRecharge msg) { }
		protected virtual void OnHgihkurdClear(Notifier notifier, Message.Module.Play.HgihkurdClear msg) { }
		protected virtual void OnHgihkurdStart(Notifier notifier, Message.Module.Play.HgihkurdStart msg) { }
		protected virtual void OnRegionClear(Notifier notifier, Message.Module.Play.RegionClear msg) { }
		protected virtual void OnRegionExtensionClear(Notifier notifier, Message.Module.Play.RegionExtensionClear msg) { }
		protected virtual void OnRegionExtensionStart(Notifier notifier, Message.Module.Play.RegionExtensionStart msg) { }
		protected virtual void OnRegionStart(Notifier notifier, Message.Module.Play.RegionStart msg) { }
		protected virtual void OnTutorialNickName(Notifier notifier, Message.Module.Play.TutorialNickName msg) { }
		protected virtual void OnTutorialStep(Notifier notifier, Message.Module.Play.TutorialStep msg) { }
		protected virtual void OnWorldPvPActive(Notifier notifier, Message.Module.Play.WorldPvPActive msg) { }
		protected virtual void OnWorldPvPClear(Notifier notifier, Message.Module.Play.WorldPvPClear msg) { }
		protected virtual void OnWorldPvPClearEx(Notifier notifier, Message.Module.Play.WorldPvPClearEx msg) { }
		protected virtual void OnWorldPvPRevengeStart(Notifier notifier, Message.Module.Play.WorldPvPRevengeStart msg) { }
		protected virtual void OnWorldPvPStart(Notifier notifier, Message.Module.Play.WorldPvPStart msg) { }
	}
}
