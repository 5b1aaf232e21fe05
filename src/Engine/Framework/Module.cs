using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Engine.Framework
{
	/// <summary>
	/// Base of the network modules: Register maps each message id of a module to its
	/// On&lt;Name&gt;(Notifier, msg) handler, and OnMessage deserializes and calls it.
	/// </summary>
	public abstract class Module
	{
		public interface Serializable
		{
			MemoryStream Serialize<T>(int handle, T msg);
			T Deserialize<T>(MemoryStream stream) where T : new();
		}

		/// <summary>
		/// The frame of NetworkManager.iOSSerializer without the encryption.
		/// </summary>
		public class DefaultSerializer : Serializable
		{
			public MemoryStream Serialize<T>(int handle, T msg)
			{
				MemoryStream stream = new MemoryStream(256);
				BinaryWriter output = new BinaryWriter(stream);
				// This two-byte length is a placeholder. It is patched below once the body is
				// written, and it counts the whole frame.
				output.Write((ushort)0);
				output.Write(handle);
				output.Write(Id<T>.Value);
				ProtoBuf.Serializer.Serialize(stream, msg);
				output.Seek(0, SeekOrigin.Begin);
				// The cast keeps only the low 16 bits, so a frame longer than 65535 bytes gets a
				// wrong length.
				output.Write((ushort)stream.Length);
				// The stream is rewound so the caller reads the frame from its first byte.
				stream.Position = 0;
				return stream;
			}

			public T Deserialize<T>(MemoryStream stream) where T : new()
			{
				return ProtoBuf.Serializer.Merge(stream, new T());
			}
		}

		public static Serializable Serailizer = new DefaultSerializer();

		/// <summary>
		/// The table is static and keyed by message id alone, so it is shared by every module.
		/// Registering the same id again replaces the earlier handler.
		/// </summary>
		static readonly Dictionary<uint, Action<Module, Notifier>> handlers = new Dictionary<uint, Action<Module, Notifier>>();

		protected static void Register(Type module, Type api)
		{
			foreach (Type type in Id.Messages(api))
			{
				// Only non-public instance methods named "On" plus the message type name, taking
				// (Notifier, message), are picked up. Anything else is skipped without a word.
				MethodInfo method = module.GetMethod("On" + type.Name, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Notifier), type }, null);
				if (method != null)
				{
					// Add needs the message type as a generic argument, which is known only at run
					// time here.
					typeof(Module).GetMethod("Add", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type).Invoke(null, new object[] { method });
				}
			}
		}

		static void Add<T>(MethodInfo method) where T : new()
		{
			handlers[Id<T>.Value] = (module, notifier) => method.Invoke(module, new object[] { notifier, Serailizer.Deserialize<T>(notifier.Stream) });
		}

		public virtual void OnMessage(Notifier notifier)
		{
			Action<Module, Notifier> handler;
			// A PID with no handler is dropped silently.
			if (handlers.TryGetValue(notifier.PID, out handler))
			{
				handler(this, notifier);
			}
		}
	}
}
