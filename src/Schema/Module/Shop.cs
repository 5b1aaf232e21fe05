using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for Shop message handlers; overrides replace the empty defaults.
	/// </summary>
	public abstract class Shop : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The module number is shifted into the upper 16 bits, so 5 becomes 0x00050000 and the
			// low 16 bits are left zero.
			Id<Shop>.Value = (uint)Message.Module.Shop.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Shop), typeof(Message.Module.Shop.Api));
		}

		protected virtual void OnBoost(Notifier notifier, Message.Module.Shop.Boost msg) { }
		protected virtual void OnBuyDecoration(Notifier notifier, Message.Module.Shop.BuyDecoration msg) { }
		protected virtual void OnBuyShopItem(Notifier notifier, Message.Module.Shop.BuyShopItem msg) { }
		protected virtual void OnChangeName(Notifier notifier, Message.Module.Shop.ChangeName msg) { }
		protected virtual void OnPurchaseItem(Notifier notifier, Message.Module.Shop.PurchaseItem msg) { }
		protected virtual void OnRetryBoost(Notifier notifier, Message.Module.Shop.RetryBoost msg) { }
		protected virtual void OnReviveCollection(Notifier notifier, Message.Module.Shop.ReviveCollection msg) { }
	}
}
