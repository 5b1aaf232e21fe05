/*
 * Routes messages to modules stored under a per-type id. AddModule keys each module by Id<T>.Value
 * and replaces any module already held under that id. Both PostMessage overloads look up the
 * module whose key equals the message's MID and call its OnMessage. When no module matches, the id
 * is only logged, in hexadecimal.
 */
using System.Collections.Generic;
using System.IO;
using Galrolio;
using UnityEngine;

namespace Engine.Framework
{
	public class Entity 
	{
		private readonly Dictionary<uint, Module> modules = new Dictionary<uint, Module>();
		
		public Entity ()
		{

		}
		
		public void AddModule<T>( T module )
			where T : Module
		{
			// Removing first turns the add into a replace, since Dictionary.Add alone would throw
			// on a key that is already present.
			modules.Remove(Id<T>.Value);
			modules.Add	 ( Id<T>.Value, module);
		}
		
		public void PostMessage( uint mid, uint pid, MemoryStream stream, Notifier.Interactable sender )
		{
			// The first overload packs its arguments into a fresh Notifier with Handle 0 before
			// dispatching.
			Notifier notify = new Notifier ();
			notify.Handle = 0;
			notify.MID = mid;
			notify.PID = pid;
			notify.Stream = stream;
			notify.Sender = sender;
			
			Module module = null;
			if ( modules.TryGetValue(mid, out module) )
			{
				Galrolio.Network.Log.Invoke ("FindModule OnMessage");
				Galrolio.Network.Log.Invoke (string.Format("PostMessage {0} : {1}", module.GetType().Name, notify.PID));
				module.OnMessage (notify);
			}
			else
			{
				Galrolio.Network.Log.Invoke (string.Format ("Can't find Module : {0:X}", mid));
			}
		}
		
		public void PostMessage( Notifier notify )
		{
			
			Module module = null;
			if ( modules.TryGetValue(notify.MID, out module) )
			{
				Galrolio.Network.Log.Invoke (string.Format("PostMessage {0} : {1}", module.GetType().Name, notify.PID));
				module.OnMessage (notify);
			}
			else
			{
				Galrolio.Network.Log.Invoke (string.Format ("Can't find Module : {0:X}", notify.MID));
			}
		}
	}
}
