using System.IO;

namespace Engine.Framework
{
	public class Notifier
	{
		public interface Interactable
		{
			void Notify<T>(T msg);
			void Response<T>(int handle, T msg);
		}

		public int Handle;
		/// <summary>
		/// The key OnMessage uses to find the handler.
		/// </summary>
		public uint PID;
		public uint MID;
		public Interactable Sender;
		public MemoryStream Stream;
	}
}
