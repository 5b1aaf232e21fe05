using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for PostBox message handlers. Its id keeps the module number in the upper 16 bits.
	/// </summary>
	public abstract class PostBox : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Id<PostBox>.Value = (uint)Message.Module.PostBox.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			Register(typeof(PostBox), typeof(Message.Module.PostBox.Api));
		}

		protected virtual void OnOpenMail(Notifier notifier, Message.Module.PostBox.OpenMail msg) { }
	}
}
