// Stands in for the Android Native plug-in's Google Play Games sign-in: one local player whose id comes from GAME_GOOGLE_ID (default local-google-player; empty: the sign-in fails); achievements and leaderboards are only printed.
using System;
using UnityEngine;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED,
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
}

public class GooglePlayerTemplate
{
	public string playerId;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
	public static GPConnectionState State = GPConnectionState.STATE_DISCONNECTED;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate {};

	public void Connect()
	{
		string id = Environment.GetEnvironmentVariable("GAME_GOOGLE_ID") ?? "local-google-player";
		if (id.Length > 0)
		{
			GooglePlayManager.Instance.player = new GooglePlayerTemplate() { playerId = id };
			State = GPConnectionState.STATE_CONNECTED;
		}
		ActionConnectionResultReceived(new GooglePlayConnectionResult() { IsSuccess = id.Length > 0 });
	}

	public void Disconnect()
	{
		State = GPConnectionState.STATE_DISCONNECTED;
		GooglePlayManager.Instance.player = null;
	}
}

public class GooglePlusAPI : SA.Common.Pattern.Singleton<GooglePlusAPI>
{
	public void ClearDefaultAccount()
	{
	}
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
	public GooglePlayerTemplate player;

	public void LoadLeaderBoards()
	{
	}

	public void LoadAchievements()
	{
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("[GooglePlay] Achievements");
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("[GooglePlay] Leaderboards");
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		Debug.Log("[GooglePlay] Achievement " + achievementId + " +" + numsteps);
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		Debug.Log("[GooglePlay] Score " + leaderboardId + " " + score);
	}
}
