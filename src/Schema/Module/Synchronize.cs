using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for Synchronize message handlers. Only the handlers a subclass overrides do anything;
	/// the rest keep the empty defaults.
	/// </summary>
	public abstract class Synchronize : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The module number fills the upper 16 bits, so number 1 gives 0x00010000 (65536).
			// Only the low 16 bits of the number survive the shift.
			Id<Synchronize>.Value = (uint)Message.Module.Synchronize.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			// Links this class to the Synchronize Api message type. Both arguments must name the
			// same module, or handlers and messages would not match.
			Register(typeof(Synchronize), typeof(Message.Module.Synchronize.Api));
		}

		/// <summary>
		/// All handlers share the signature of notifier plus typed message. Overriding without
		/// calling the base loses nothing.
		/// </summary>
		protected virtual void OnAddBoon(Notifier notifier, Message.Module.Synchronize.AddBoon msg) { }
		protected virtual void OnAds(Notifier notifier, Message.Module.Synchronize.Ads msg) { }
		protected virtual void OnAreanaRanking(Notifier notifier, Message.Module.Synchronize.AreanaRanking msg) { }
		protected virtual void OnBoon(Notifier notifier, Message.Module.Synchronize.Boon msg) { }
		protected virtual void OnBoostCandidate(Notifier notifier, Message.Module.Synchronize.BoostCandidate msg) { }
		protected virtual void OnErrorLog(Notifier notifier, Message.Module.Synchronize.ErrorLog msg) { }
		protected virtual void OnGetUserInfo(Notifier notifier, Message.Module.Synchronize.GetUserInfo msg) { }
		protected virtual void OnGuildChat(Notifier notifier, Message.Module.Synchronize.GuildChat msg) { }
		protected virtual void OnLinkAccount(Notifier notifier, Message.Module.Synchronize.LinkAccount msg) { }
		protected virtual void OnLoadReplay(Notifier notifier, Message.Module.Synchronize.LoadReplay msg) { }
		protected virtual void OnLogout(Notifier notifier, Message.Module.Synchronize.Logout msg) { }
		protected virtual void OnMission(Notifier notifier, Message.Module.Synchronize.Mission msg) { }
		protected virtual void OnPackageReward(Notifier notifier, Message.Module.Synchronize.PackageReward msg) { }
		protected virtual void OnPersnalWantedRanking(Notifier notifier, Message.Module.Synchronize.PersnalWantedRanking msg) { }
		protected virtual void OnPlanetArcadeScore(Notifier notifier, Message.Module.Synchronize.PlanetArcadeScore msg) { }
		protected virtual void OnPurchaseCount(Notifier notifier, Message.Module.Synchronize.PurchaseCount msg) { }
		protected virtual void OnRefreshBlackRudder(Notifier notifier, Message.Module.Synchronize.RefreshBlackRudder msg) { }
		protected virtual void OnRefreshRudder(Notifier notifier, Message.Module.Synchronize.RefreshRudder msg) { }
		protected virtual void OnRefreshTicket(Notifier notifier, Message.Module.Synchronize.RefreshTicket msg) { }
		protected virtual void OnRewardAchievement(Notifier notifier, Message.Module.Synchronize.RewardAchievement msg) { }
		protected virtual void OnRewardAds(Notifier notifier, Message.Module.Synchronize.RewardAds msg) { }
		protected virtual void OnRewardCoupon(Notifier notifier, Message.Module.Synchronize.RewardCoupon msg) { }
		protected virtual void OnRewardDaily(Notifier notifier, Message.Module.Synchronize.RewardDaily msg) { }
		protected virtual void OnRewardMission(Notifier notifier, Message.Module.Synchronize.RewardMission msg) { }
		protected virtual void OnUpdateAchievement(Notifier notifier, Message.Module.Synchronize.UpdateAchievement msg) { }
		protected virtual void OnUpdateWantedPoint(Notifier notifier, Message.Module.Synchronize.UpdateWantedPoint msg) { }
		protected virtual void OnWantedPoint(Notifier notifier, Message.Module.Synchronize.WantedPoint msg) { }
	}
}
