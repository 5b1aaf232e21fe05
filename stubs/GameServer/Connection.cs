// Game-server stand-in: one client connection and its frames (ushort length, int handle, message id,
// AES payload of protobuf-net messages), the key exchange first.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Engine.Framework;

namespace GameServer
{
	public class Connection : Notifier.Interactable
	{
		const int headerSize = sizeof(ushort) + sizeof(int) + sizeof(int);

		static int count = 0;
		static readonly Client.Unity.Serializer serializer = new Client.Unity.Serializer();
		// One key for the server: after a reconnect the client sends again the frames it encrypted before.
		static readonly Aes key = Aes.Create();

		readonly int no;
		readonly Socket socket;
		readonly Aes aes = Aes.Create();

		public Account Account;

		public Connection(Socket socket)
		{
			this.socket = socket;
			no = Interlocked.Increment(ref count);
			aes.Key = key.Key;
			aes.IV = key.IV;
		}

		public void Start()
		{
			new Thread(Run) { IsBackground = true }.Start();
		}

		public override string ToString()
		{
			return "#" + no + (Account != null ? " user " + Account.UserNo : string.Empty);
		}

		/// <summary>
		/// Encript goes out unencrypted with the session key and IV; Versions holds the server version
		/// three times, encrypted as the client's AesEncript does, then the CDN address as it is.
		/// </summary>
		void Run()
		{
			Console.WriteLine("[GameServer] {0} connected", this);
			try
			{
				Message.Module.Authentication.Encript encript = new Message.Module.Authentication.Encript();
				encript.Key = aes.Key;
				encript.IV = aes.IV;
				string version = Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(Program.Version), aes.IV));
				encript.Versions.Add(version);
				encript.Versions.Add(version);
				encript.Versions.Add(version);
				encript.Versions.Add(Program.CDN);
				Send(0, encript, false);

				byte[] header = new byte[headerSize];
				while (Read(header))
				{
					int total = BitConverter.ToUInt16(header, 0);
					if (total < headerSize)
					{
						break;
					}
					byte[] payload = new byte[total - headerSize];
					if (!Read(payload))
					{
						break;
					}

					Notifier notifier = new Notifier();
					notifier.Handle = BitConverter.ToInt32(header, sizeof(ushort));
					notifier.PID = BitConverter.ToUInt32(header, sizeof(ushort) + sizeof(int));
					notifier.MID = notifier.PID & (uint.MaxValue << 16);
					notifier.Sender = this;

					lock (Accounts.Lock)
					{
						notifier.Stream = new MemoryStream(payload.Length > 0 ? aes.DecryptCbc(payload, aes.IV) : payload);
						if (Account == null && notifier.PID != Id<Message.Module.Authentication.Login>.Value)
						{
							Console.WriteLine("[GameServer] {0} not signed in: {1}", this, Program.Name(notifier.PID));
							continue;
						}
						try
						{
							Program.PostMessage(notifier);
						}
						catch (Exception e)
						{
							Console.WriteLine("[GameServer] {0} {1}: {2}", this, Program.Name(notifier.PID), e.InnerException ?? e);
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("[GameServer] {0} {1}", this, e.Message);
			}

			lock (Accounts.Lock)
			{
				if (Account != null && Account.Connection == this)
				{
					Account.Connection = null;
				}
			}
			Console.WriteLine("[GameServer] {0} closed", this);
			socket.Close();
		}

		bool Read(byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int size = socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
				if (size == 0)
				{
					return false;
				}
				read += size;
			}
			return true;
		}

		public void Notify<T>(T msg)
		{
			Send(0, msg, true);
		}

		public void Response<T>(int handle, T msg)
		{
			Send(handle, msg, true);
		}

		void Send<T>(int handle, T msg, bool encrypt)
		{
			MemoryStream data = new MemoryStream();
			serializer.Serialize(data, msg);
			byte[] payload = encrypt ? aes.EncryptCbc(data.ToArray(), aes.IV) : data.ToArray();

			MemoryStream stream = new MemoryStream();
			BinaryWriter output = new BinaryWriter(stream);
			output.Write((ushort)(headerSize + payload.Length));
			output.Write(handle);
			output.Write(Id<T>.Value);
			output.Write(payload);

			lock (socket)
			{
				try
				{
					socket.Send(stream.ToArray());
				}
				catch (Exception e)
				{
					Console.WriteLine("[GameServer] {0} {1}", this, e.Message);
				}
			}
		}
	}
}
