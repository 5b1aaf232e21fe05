using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for Social message handlers. Its id carries the module number in the upper 16 bits.
	/// </summary>
	public abstract class Social : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Id<Social>.Value = (uint)Message.Module.Social.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(Social), typeof(Message.Module.Social.Api));
		}

		protected virtual void OnAddFirend(Notifier notifier, Message.Module.Social.AddFirend msg) { }
		protected virtual void OnFriendList(Notifier notifier, Message.Module.Social.FriendList msg) { }
	}
}
