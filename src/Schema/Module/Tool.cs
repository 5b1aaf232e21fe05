using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for Tool message handlers, which override the empty defaults as needed.
	/// </summary>
	public abstract class Tool : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The module number is shifted into the upper 16 bits, so 7 becomes 0x00070000.
			// Numbers above 0xFFFF lose their high bits.
			Id<Tool>.Value = (uint)Message.Module.Tool.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Tool), typeof(Message.Module.Tool.Api));
		}

		protected virtual void OnCreateCharacter(Notifier notifier, Message.Module.Tool.CreateCharacter msg) { }
		protected virtual void OnDeleteAccount(Notifier notifier, Message.Module.Tool.DeleteAccount msg) { }
		protected virtual void OnSetBlackRudder(Notifier notifier, Message.Module.Tool.SetBlackRudder msg) { }
		protected virtual void OnSetCash(Notifier notifier, Message.Module.Tool.SetCash msg) { }
		protected virtual void OnSetGold(Notifier notifier, Message.Module.Tool.SetGold msg) { }
		protected virtual void OnSetHonor(Notifier notifier, Message.Module.Tool.SetHonor msg) { }
		protected virtual void OnSetMagicBeer(Notifier notifier, Message.Module.Tool.SetMagicBeer msg) { }
		protected virtual void OnSetRudder(Notifier notifier, Message.Module.Tool.SetRudder msg) { }
		protected virtual void OnSetTicket(Notifier notifier, Message.Module.Tool.SetTicket msg) { }
		protected virtual void OnSetUserLevelToMax(Notifier notifier, Message.Module.Tool.SetUserLevelToMax msg) { }
	}
}
