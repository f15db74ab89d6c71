// Stand-in for Google Play Games sign-in (GooglePlayGames, GooglePlayGames.BasicApi): sign-in always
// succeeds, as the user UserName, and the ID token IdToken is handed out when the active
// configuration asked for one. Both are made fresh per process and per EngineLoop.Reset; a host may
// set them.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		internal bool m_isIdTokenRequested;

		public class Builder
		{
			private readonly PlayGamesClientConfiguration m_config = new PlayGamesClientConfiguration();

			public Builder EnableSavedGames()
			{
				return this;
			}

			public Builder RequestIdToken()
			{
				m_config.m_isIdTokenRequested = true;
				return this;
			}

			public Builder RequestServerAuthCode(bool f)
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return m_config;
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	// Saved games are turned on by the configuration but never used.
	internal interface ISavedGameClient
	{
	}
}

namespace GooglePlayGames
{
	public class PlayGamesUserProfile
	{
		public string userName
		{
			get { return PlayGamesPlatform.UserName; }
		}
	}

	public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
	{
		internal bool m_isAuthenticated;

		public bool authenticated
		{
			get { return m_isAuthenticated; }
		}

		public void Authenticate(Action<bool> cb)
		{
			m_isAuthenticated = true;
			cb(true);
		}
	}

	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform s_instance;
		private readonly PlayGamesClientConfiguration m_config;
		private readonly PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();

		// Host side: the signed-in user's name and ID token.
		public static string UserName;
		public static string IdToken;

		static PlayGamesPlatform()
		{
			Reset();
		}

		private PlayGamesPlatform(PlayGamesClientConfiguration config)
		{
			m_config = config;
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
				}
				return s_instance;
			}
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration c)
		{
			s_instance = new PlayGamesPlatform(c);
		}

		// Makes Play Games the platform behind Social.localUser.
		public static PlayGamesPlatform Activate()
		{
			Social.s_localUser = Instance.m_localUser;
			return Instance;
		}

		public string GetIdToken()
		{
			return m_localUser.authenticated && m_config.m_isIdTokenRequested ? IdToken : null;
		}

		public void SignOut()
		{
			m_localUser.m_isAuthenticated = false;
		}

		internal static void Reset()
		{
			s_instance = null;
			DebugLogEnabled = false;
			IdToken = Guid.NewGuid().ToString("N");
			UserName = "Player" + IdToken.Substring(0, 6);
		}
	}
}
