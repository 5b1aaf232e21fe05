/*
 * Cached wait objects that coroutines share, plus a Checker that tells a long loop when it should
 * yield a frame.
 */
using UnityEngine;

public static class Yield
{
	static WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
	static WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();

	public static WaitForEndOfFrame EndOfFrame
	{
		// Every caller gets the same instance back, so no new wait object is allocated per yield.
		get { return endOfFrame; }
	}
	public static WaitForFixedUpdate FixedUpdate
	{
		get { return fixedUpdate; }
	}

	/// <summary>
	/// 검사기(loop가 도는 동안 정해진 시간만큼 지났는지 조사해서 yield return Yield.EndOfFrame을 해준다.
	/// </summary>
	public class Checker
	{
		float checkTime;
		int lastFrame;
		float maxDelay = 0.1f;
		
		public Checker()
		{
			checkTime = Time.realtimeSinceStartup;
		}
		public Checker( float maxDelay )
		{
			checkTime = Time.realtimeSinceStartup;
			this.maxDelay = maxDelay;
		}
		public bool NeedYield()
		{
			// Uses real time, which timeScale does not affect. The method returns true once at
			// least maxDelay (0.1 s by default) has passed since construction or since the last
			// true, then restarts the interval.
			float curTime = Time.realtimeSinceStartup;
			if (curTime - checkTime < maxDelay)
				return false;
			checkTime = curTime;
			return true;
		}
	}
}
