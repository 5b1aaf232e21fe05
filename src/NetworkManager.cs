/*
 * Sets up and keeps alive the client connection to the game server. NetworkReady does its full
 * setup once per Reset: it resolves the host, generates ids for and initializes every message and
 * schema module, registers the handlers and the encrypting serializer, then starts the polling
 * coroutine. Update then pumps Galrolio.Network each frame and retries name resolution.
 * NetworkStart sets isStart, which gates the waiting panels and the automatic SetAuth call.
 */
using System;
using System.Collections;
using System.IO;
using UI;
using UnityEngine;
 
/// <summary>
/// Owns the game-server connection: one-time setup, a polling coroutine that shows or hides the
/// waiting panels, and per-frame driving of Galrolio.Network.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	public static NetworkManager Instance = null;
	
	public NetworkManager()
	{
		Instance = this;
	}
	
	private float waiting = 0.0f;
 
    Galrolio.Network network = new Galrolio.Network();
	
	public class iOSSerializer : Engine.Framework.Module.Serializable
	{
		public static Client.Unity.Serializer serializer = new Client.Unity.Serializer();
			
		/// <summary>
		/// Builds one framed packet: a ushort length, the int handle, the message type id, then the
		/// AES-encrypted payload. The length is first written as a placeholder and overwritten at
		/// offset 0 once the stream is complete, so it counts the header too; a stream ending up 58
		/// bytes long starts with 58, and the ushort cast wraps anything over 65535, e.g. 70000
		/// becomes 4464.
		/// </summary>
		public MemoryStream Serialize<T>(int handle, T msg)
		{
			MemoryStream stream = new MemoryStream(256);
			BinaryWriter output = new BinaryWriter(stream);
			
			ushort size = 10;
			
			output.Write(size);
			output.Write(handle);
			output.Write(Engine.Framework.Id<T>.Value);
			
			MemoryStream data = new MemoryStream(256);
			serializer.Serialize(data, msg);
			
			data.Position = 0;
			byte[] encdata = Galrolio.Network.AesEncrypt(data);
			
			output.Write(encdata, 0, encdata.Length);
			
			stream.Position = 0;
			output.Seek(0, SeekOrigin.Begin);
			
			output.Write((ushort)(stream.Length));
			
			// Both rewinds leave the returned stream at position 0, ready to be read from the
			// start.
			stream.Position = 0;
			output.Seek(0, SeekOrigin.Begin);
			
			return stream;
		}
		
		/// <summary>
		/// The Authentication.Encript message is read exactly as received; every other type is
		/// AES-decrypted first, then filled into a new T by the shared serializer.
		/// </summary>
		public T Deserialize<T>(MemoryStream stream)
			where T : new()
		{
			if (Engine.Framework.Id<T>.Value != Engine.Framework.Id<Message.Module.Authentication.Encript>.Value)
			{
				stream = Galrolio.Network.AesDecrypt(stream);
			}	
			
			T instance = new T();
			
			serializer.Deserialize(stream, instance, typeof(T));
			
			return instance;
		}
	}
	
	private static bool isReady = false;
	static public string myID;
	static public string networkIP;
	static public short port;
	public bool networkUpdate = false;
	
	private float connectDelta = 0.0f;
	
	private bool isStart = false;
	
	/// <summary>
	/// Clearing isReady lets the next NetworkReady run its full setup again, and stopping
	/// coroutines ends the current NetworkUpdate loop before that setup starts another.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		
		NetworkManager.isReady = false;
		isStart = false;
		networkUpdate = false;
		
		Galrolio.Network.Reset();
	}
	
	public void NetworkReady()
	{
		networkIP = "global.game.example";
		port = 7882;
		if (isReady)
		{
			return;
		}
		isReady = true;
		
		try
		{
			// Only the first resolved address is used; any failure leaves Ip empty, which
			// NetworkUpdate and Update treat as a signal to resolve again.
			var host = System.Net.Dns.GetHostEntry(networkIP);
			
			if(host != null && host.AddressList != null && host.AddressList.Length > 0)
			{
				Galrolio.Network.Address = host.AddressList[0];
				Galrolio.Network.Ip = System.Net.Dns.GetHostEntry(networkIP).AddressList[0].ToString();
			}
			else
			{
				Galrolio.Network.Ip = string.Empty;
			}
		}
		catch
		{
			Galrolio.Network.Ip = string.Empty;
		}
		
		Galrolio.Network.Port = port;
		Galrolio.Network.Log = Util.Debug.Log;
		
		// Ids are generated for all twelve message APIs and twelve schema modules before any
		// schema is initialized or any handler registered.
		Message.Module.Authentication.Api.GenerateId();
		Message.Module.Play.Api.GenerateId();
		Message.Module.Port.Api.GenerateId();
		Message.Module.Tool.Api.GenerateId();
		Message.Module.WorldMap.Api.GenerateId();
		Message.Module.Shop.Api.GenerateId();
		Message.Module.Synchronize.Api.GenerateId();
		Message.Module.PostBox.Api.GenerateId();
		Message.Module.Guild.Api.GenerateId();
		Message.Module.Colosseum.Api.GenerateId();
		Message.Module.Plunder.Api.GenerateId();
		Message.Module.Social.Api.GenerateId();
		
		
		Schema.Module.Authentication.GenerateId();
		Schema.Module.Play.GenerateId();
		Schema.Module.Port.GenerateId();
		Schema.Module.Tool.GenerateId();
		Schema.Module.WorldMap.GenerateId();
		Schema.Module.Shop.GenerateId();
		Schema.Module.Synchronize.GenerateId();
		Schema.Module.PostBox.GenerateId();
		Schema.Module.Guild.GenerateId();
		Schema.Module.Colosseum.GenerateId();
		Schema.Module.Plunder.GenerateId();
		Schema.Module.Social.GenerateId();
		
		
		Schema.Module.Authentication.Initialize();
		Schema.Module.Play.Initialize();
		Schema.Module.Port.Initialize();
		Schema.Module.Tool.Initialize();
		Schema.Module.WorldMap.Initialize();
		Schema.Module.Shop.Initialize();
		Schema.Module.Synchronize.Initialize();
		Schema.Module.PostBox.Initialize();
		Schema.Module.Guild.Initialize();
		Schema.Module.Colosseum.Initialize();
		Schema.Module.Plunder.Initialize();
		Schema.Module.Social.Initialize();
		
		
		// An exception from any AddModule is swallowed and skips the registrations after it in
		// this block, with no error reported.
		try
		{
			Galrolio.Network.AddModule<Schema.Module.Authentication>(new Galrolio.Authentication());
	        Galrolio.Network.AddModule<Schema.Module.Play>(new Galrolio.Play());
	        Galrolio.Network.AddModule<Schema.Module.Tool>(new Galrolio.Tool());
	        Galrolio.Network.AddModule<Schema.Module.Port>(new Galrolio.Port());
			Galrolio.Network.AddModule<Schema.Module.WorldMap>(new Galrolio.WorldMap());
			Galrolio.Network.AddModule<Schema.Module.Shop>(new Galrolio.Shop());
			Galrolio.Network.AddModule<Schema.Module.Synchronize>(new Galrolio.Synchronize());
			Galrolio.Network.AddModule<Schema.Module.PostBox>(new Galrolio.PostBox());
			Galrolio.Network.AddModule<Schema.Module.Colosseum>(new Galrolio.Colosseum());
			Galrolio.Network.AddModule<Schema.Module.Guild>(new Galrolio.Guild());
			Galrolio.Network.AddModule<Schema.Module.Plunder>(new Galrolio.Plunder());
			Galrolio.Network.AddModule<Schema.Module.Social>(new Galrolio.Social());
			
		}
		catch
		{
		}
		Engine.Framework.Module.Serailizer = new NetworkManager.iOSSerializer();
		Galrolio.Network.SetSerializer(Engine.Framework.Module.Serailizer);
		Galrolio.Network.KeepWaiting = 10;
			
		StartCoroutine(NetworkUpdate());
		
		// Set last, so Update does no network work until the modules and serializer are in place.
		networkUpdate = true;
	}
	
	public void NetworkStart()
	{
		isStart = true;
	}
	
	void Start ()
	{
		myID = SystemInfo.deviceUniqueIdentifier;
		
		networkIP = "127.0.0.1";
		port = 7882;
	}
	
	
	
	public Galrolio.Network.Tcp.State GetNetworkState()
	{
		return Galrolio.Network.State;
	}
	
	
	IEnumerator  NetworkUpdate()
	{		
		
		while (true)
		{
			if(string.IsNullOrEmpty(Galrolio.Network.Ip))
			{
				try
				{
					var addressList = System.Net.Dns.GetHostEntry(networkIP);
					if(addressList != null && addressList.AddressList != null && addressList.AddressList.Length > 0)
					{
						Galrolio.Network.Address = addressList.AddressList[0];
						Galrolio.Network.Ip = Galrolio.Network.Address.ToString();
					}
					else
					{
						Galrolio.Network.Ip = string.Empty;
					}
				}
				catch
				{
					Galrolio.Network.Ip = string.Empty;
				}
				
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			
			
			if(!networkUpdate)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			
			
			// connectDelta counts polls without a connection and is compared before it is
			// incremented: from 0, the first three polls see 0, 1 and 2, and the fourth sees 3 and
			// shows the connect panel once isStart is set. The count carries across the closed,
			// connecting and handshake branches until a later state resets it.
			if(Galrolio.Network.State == default(Galrolio.Network.Tcp.State) || Galrolio.Network.State == Galrolio.Network.Tcp.State.Close)
			{
				if(isStart && connectDelta > 2.0f)
				{
					UIManager.Instance.Show<NetworkWaitConnectPanel>();
				}
				connectDelta++;
				
				Debug.Log("서버에 접속되어있지 않음. " + connectDelta);
				
				
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			
			
			
			if(Galrolio.Network.State == Galrolio.Network.Tcp.State.Connecting)
			{
				if(isStart && connectDelta > 2.0f)
				{
					UIManager.Instance.Show<NetworkWaitConnectPanel>();
				}
				connectDelta++;
				
				Debug.Log("서버에 접속중..." + networkIP);
				
				
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			
			
			if(
				Galrolio.Network.State == Galrolio.Network.Tcp.State.Ready ||
				Galrolio.Network.State == Galrolio.Network.Tcp.State.Auth ||
				Galrolio.Network.State == Galrolio.Network.Tcp.State.Wait
			  )
			{
				Debug.Log("서버에 접속중입니다. (접속, 계정인증, 계정정보 받기등) " + connectDelta + " " + Galrolio.Network.State);
				
				if(isStart && connectDelta > 2.0f)
				{
					UIManager.Instance.Show<NetworkWaitConnectPanel>();
				}
				
				connectDelta++;
				
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			
			if(Galrolio.Network.State == Galrolio.Network.Tcp.State.WaitInputAuth)
			{
				// This branch neither increments nor resets connectDelta, so the panel appears
				// here only if the count was already above 3 on arrival.
				if(isStart && connectDelta > 3.0f)
				{
					UIManager.Instance.Show<NetworkWaitConnectPanel>();
				}
				
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			
			
			
			
			// Any state reaching this point clears the count and the connect panel, including
			// states that fall through to the log below.
			connectDelta = 0.0f;
			UIManager.Instance.Hide<NetworkWaitConnectPanel>();
			
			if(Galrolio.Network.State == Galrolio.Network.Tcp.State.Establish)
			{
				// While established, a Ping above 3 shows the response-wait panel, and a later
				// poll at or below 3 hides it again.
				if(Galrolio.Network.Ping() > 3.0f)
				{
					Debug.Log("서버 응답을 기다리는 중입니다. (클라에서 서버로 무언가 요청후 응답기다리는중)");
					UIManager.Instance.Show<NetworkWaitPanel>();
					
					yield return new WaitForSeconds(1.0f);
					continue;
				}
				else
				{
					UIManager.Instance.Hide<NetworkWaitPanel>();
					
					yield return new WaitForSeconds(1.0f);
		 			continue;
				}
			}
			else
			{
				Debug.Log("상태처리 Missing : " + Galrolio.Network.State);
			}
			
			yield return new WaitForSeconds(1.0f);
		}


	}
	
	
	
	void Update ()
	{
		if(!isReady)
		{
			return ;
		}

		if(!networkUpdate)
			return ;
		
		// Once Maintenance exceeds 10 it is set to int.MinValue, so the check stays quiet until it
		// climbs past 10 again, and this frame skips the network pump.
		if(Galrolio.Network.Tcp.Maintenance > 10)
		{
			Galrolio.Network.Tcp.Maintenance = int.MinValue;
			return;
		}

		Galrolio.Network.Update(Time.deltaTime);
		
		if(string.IsNullOrEmpty(Galrolio.Network.Ip) || Galrolio.Network.Address == null)
		{
			try
			{
				// GetHostEntry resolves synchronously on this frame; on failure Ip stays empty,
				// the lookup repeats next frame and the auth check is skipped meanwhile.
				var addressList = System.Net.Dns.GetHostEntry(networkIP);
				if(addressList != null && addressList.AddressList != null && addressList.AddressList.Length > 0)
				{
					Galrolio.Network.Address = addressList.AddressList[0];
					Galrolio.Network.Ip = Galrolio.Network.Address.ToString();
				}
				else
				{
					Galrolio.Network.Ip = string.Empty;
				}
			}
			catch
			{
				Galrolio.Network.Ip = string.Empty;
			}
			
			return ;
		}

		
		// Once started, SetAuth is called on every frame that finds the connection in
		// WaitInputAuth.
		if(Galrolio.Network.State == Galrolio.Network.Tcp.State.WaitInputAuth && isStart)
		{
			AuthenticationManager.Instance.SetAuth();
			return;
		}
	}

}
