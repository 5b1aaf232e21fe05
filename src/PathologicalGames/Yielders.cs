/*
 * Holds one shared WaitForEndOfFrame and one shared WaitForFixedUpdate, created once, so
 * coroutines can yield them repeatedly without allocating a new instruction each time.
 */
namespace PathologicalGames
{
	/// <summary>
	/// Yield instructions.
	/// </summary>
	public static class Yielders
	{
		// Example usage:
		// yield return Yielders.EndOfFrame;

		private static UnityEngine.WaitForEndOfFrame _endOfFrame = new UnityEngine.WaitForEndOfFrame();
		private static UnityEngine.WaitForFixedUpdate _fixedUpdate = new UnityEngine.WaitForFixedUpdate();
		public static UnityEngine.WaitForEndOfFrame EndOfFrame { get { return _endOfFrame; } }
		public static UnityEngine.WaitForFixedUpdate FixedUpdate { get { return _fixedUpdate; } }
	}
}
