// Stands in for the Instagram API plug-in: one local player whose id comes from GAME_INSTAGRAM_ID (default local-instagram-player), who follows nobody.
using System;

namespace Instagram
{
	public class User
	{
		public string Id;
	}

	public class InstagramAPI
	{
		public static InstagramAPI Instance = new InstagramAPI();

		public string AccessToken = string.Empty;

		public event Action<InstagramAPI> OnLogin = delegate {};
		public event Action<InstagramAPI> OnLoginCanceled = delegate {};
		public event Action<InstagramAPI, User> OnUserSelf = delegate {};
		public event Action<InstagramAPI, User> OnUserRetrieved = delegate {};
		public event Action<InstagramAPI, User[]> OnUserFollowsRetrieved = delegate {};

		public bool IsLoggedIn
		{
			get { return !string.IsNullOrEmpty(AccessToken); }
		}

		private User Self
		{
			get { return new User() { Id = Environment.GetEnvironmentVariable("GAME_INSTAGRAM_ID") ?? "local-instagram-player" }; }
		}

		public void Auth(string redirectUri, string[] scopes)
		{
			AccessToken = "local-token-" + Self.Id;
			OnLogin(this);
		}

		public void GetUser()
		{
			if (IsLoggedIn)
				OnUserSelf(this, Self);
		}

		public void GetUserFollows()
		{
			if (IsLoggedIn)
				OnUserFollowsRetrieved(this, new User[0]);
		}
	}
}
