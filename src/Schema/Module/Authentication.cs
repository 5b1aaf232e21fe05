using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base class for Authentication handlers. Each On method receives one message type and does
	/// nothing unless a subclass overrides it.
	/// </summary>
	public abstract class Authentication : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The module number fills the upper 16 bits and the lower 16 are zero, for example 7
			// << 16 = 458752. Casting to uint before shifting keeps numbers of 32768 or more from
			// going negative.
			Id<Authentication>.Value = (uint)Message.Module.Authentication.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Authentication), typeof(Message.Module.Authentication.Api));
		}

		protected virtual void OnCancelWithdraw(Notifier notifier, Message.Module.Authentication.CancelWithdraw msg) { }
		protected virtual void OnCreateAccount(Notifier notifier, Message.Module.Authentication.CreateAccount msg) { }
		protected virtual void OnEncript(Notifier notifier, Message.Module.Authentication.Encript msg) { }
		protected virtual void OnHandShake(Notifier notifier, Message.Module.Authentication.HandShake msg) { }
		protected virtual void OnLogin(Notifier notifier, Message.Module.Authentication.Login msg) { }
		protected virtual void OnUserInfo(Notifier notifier, Message.Module.Authentication.UserInfo msg) { }
		protected virtual void OnWithdraw(Notifier notifier, Message.Module.Authentication.Withdraw msg) { }
	}
}
