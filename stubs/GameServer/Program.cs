// Game-server stand-in: settings, the listener on 127.0.0.1 and the table of message modules.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Engine.Framework;

namespace GameServer
{
	public static class Program
	{
		public static int Port;
		public static string Version;
		public static string CDN;

		static readonly Dictionary<uint, Engine.Framework.Module> modules = new Dictionary<uint, Engine.Framework.Module>();
		static readonly Dictionary<uint, string> names = new Dictionary<uint, string>();
		static readonly HashSet<uint> handled = new HashSet<uint>();

		static TcpListener listener;

		public static void Main(string[] args)
		{
			Accounts.NewAccountTutorialStep = int.Parse(Setting("GAME_TUTORIAL_STEP", "0"));
			Accounts.NewAccountUserLevel = int.Parse(Setting("GAME_USER_LEVEL", "1"));
			Accounts.WithdrawGrace = TimeSpan.FromMinutes(double.Parse(Setting("GAME_WITHDRAW_GRACE", "0"), System.Globalization.CultureInfo.InvariantCulture));
			Modules.Synchronize.AddCoupons(Setting("GAME_COUPONS", string.Empty));
			Listen(int.Parse(args.Length > 0 ? args[0] : Setting("GAME_SERVER_PORT", "7882")));
			while (true)
			{
				new Connection(listener.AcceptSocket()).Start();
			}
		}

		/// <summary>
		/// Runs the server inside another program (a test) until Stop.
		/// </summary>
		public static void Start(int port)
		{
			Listen(port);
			TcpListener own = listener;
			new System.Threading.Thread(delegate ()
			{
				try
				{
					while (true)
						new Connection(own.AcceptSocket()).Start();
				}
				catch (SocketException)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public static void Stop()
		{
			listener.Stop();
		}

		static void Listen(int port)
		{
			Port = port;
			Version = Setting("GAME_SERVER_VERSION", "1.0.0");
			CDN = Setting("GAME_CDN", "http://127.0.0.1:" + Port + "/");

			if (modules.Count == 0)
				AddModules();

			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Console.WriteLine("[GameServer] 127.0.0.1:{0} version {1} cdn {2}", Port, Version, CDN);
		}

		static void AddModules()
		{
			Engine.Framework.Attributes.GenerateId.StartUp();
			Engine.Framework.Attributes.Initialize.StartUp();

			Add<Schema.Module.Authentication>(new Modules.Authentication(), typeof(Message.Module.Authentication.Api));
			Add<Schema.Module.Synchronize>(new Modules.Synchronize(), typeof(Message.Module.Synchronize.Api));
			Add<Schema.Module.Colosseum>(new Modules.Colosseum(), typeof(Message.Module.Colosseum.Api));
			Add<Schema.Module.Port>(new Modules.Port(), typeof(Message.Module.Port.Api));
			Add<Schema.Module.WorldMap>(new Modules.WorldMap(), typeof(Message.Module.WorldMap.Api));
			Add<Schema.Module.Plunder>(new Modules.Plunder(), typeof(Message.Module.Plunder.Api));
			Add<Schema.Module.Guild>(new Modules.Guild(), typeof(Message.Module.Guild.Api));
			Add<Schema.Module.PostBox>(new Modules.PostBox(), typeof(Message.Module.PostBox.Api));
			Add<Schema.Module.Social>(new Modules.Social(), typeof(Message.Module.Social.Api));
			Add<Schema.Module.Tool>(new Modules.Tool(), typeof(Message.Module.Tool.Api));
			Add<Schema.Module.Play>(new Modules.Play(), typeof(Message.Module.Play.Api));
			Add<Schema.Module.Shop>(new Modules.Shop(), typeof(Message.Module.Shop.Api));
		}

		static string Setting(string name, string value)
		{
			string set = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(set) ? value : set;
		}

		static void Add<T>(T module, Type api) where T : Engine.Framework.Module
		{
			modules[Id<T>.Value] = module;
			foreach (Type type in Id.Messages(api))
			{
				names[Id.Of(type)] = api.Namespace.Substring("Message.Module.".Length) + "." + type.Name;
				MethodInfo method = module.GetType().GetMethod("On" + type.Name, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Notifier), type }, null);
				if (method != null && method.DeclaringType == module.GetType())
				{
					handled.Add(Id.Of(type));
				}
			}
		}

		public static string Name(uint pid)
		{
			string name;
			return names.TryGetValue(pid, out name) ? name : pid.ToString("X8");
		}

		/// <summary>
		/// Hands a request to the handler of its module; a request nothing answers yet is logged.
		/// </summary>
		public static void PostMessage(Notifier notifier)
		{
			Console.WriteLine("[GameServer] {0} {1}", notifier.Sender, Name(notifier.PID));
			if (handled.Contains(notifier.PID))
			{
				modules[notifier.MID].OnMessage(notifier);
			}
			else
			{
				Console.WriteLine("[GameServer] no handler for {0}", Name(notifier.PID));
			}
		}
	}
}
