/*
 * Holds the shared dictionary of spawn pools, plus optional hooks that replace how pooled
 * instances are created and destroyed.
 */
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>
	/// Use this to define custom instantiation and deletion methods.
	/// </summary>
	public static class InstanceHandler
	{
		#region Delegates and Events (2)

		// Delegates (2) 
		
		public delegate GameObject InstantiateDelegate (GameObject prefab, Vector3 pos, Quaternion rot);

		public delegate void DestroyDelegate (GameObject instance);
		#endregion

		#region Static and Global (2)

		// Static (2) 
		
		public static InstanceHandler.InstantiateDelegate InstantiateDelegates;

		public static InstanceHandler.DestroyDelegate DestroyDelegates;
		#endregion

		#region Methods (2)

		// Internal Methods (2) 
		
		internal static GameObject InstantiatePrefab(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			// With several handlers combined in the delegate, all run and the last one's
			// GameObject is returned; with none, a plain Object.Instantiate copy at pos and rot is
			// made.
			if (InstantiateDelegates != null)
			{
				return InstantiateDelegates(prefab, pos, rot);
			}

			return Object.Instantiate(prefab, pos, rot) as GameObject;
		}

		internal static void DestroyInstance(GameObject instance)
		{
			// A set delegate replaces Object.Destroy entirely, so its handlers must dispose of the
			// instance themselves.
			if (DestroyDelegates != null)
			{
				DestroyDelegates(instance);
			}
			else
			{
				Object.Destroy(instance);
			}
		}
		#endregion
	}

}
