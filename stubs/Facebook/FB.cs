// Stands in for the Facebook SDK (Facebook.Unity): one local player whose id comes from GAME_FACEBOOK_ID (default local-facebook-player); app events do nothing.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		class Result : ILoginResult
		{
			public string RawResult { get; set; }
			public bool Cancelled { get; set; }
			public AccessToken AccessToken { get; set; }
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken token = new AccessToken();
			token.UserId = Environment.GetEnvironmentVariable("GAME_FACEBOOK_ID") ?? "local-facebook-player";
			token.TokenString = "local-token-" + token.UserId;
			token.Permissions = new List<string>(permissions);
			AccessToken.CurrentAccessToken = token;

			if (callback != null)
				callback(new Result() { RawResult = string.Empty, AccessToken = token });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void LogPurchase(float amount, string currency = null, Dictionary<string, object> parameters = null)
		{
		}

		public static class Mobile
		{
			public static void FetchDeferredAppLinkData(FacebookDelegate<IResult> callback)
			{
				if (callback != null)
					callback(new Result() { RawResult = string.Empty });
			}
		}
	}
}
