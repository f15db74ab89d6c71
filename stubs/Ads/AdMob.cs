// Stand-in for GoogleMobileAds.Api (AdMob plug-in): no ad network. A banner load does nothing visible;
// a rewarded video loads at once and, when shown, opens, starts, rewards and closes through its events.
// A test sets RewardBasedVideoAd.failToLoad to make loads fail (OnAdFailedToLoad, nothing loaded).
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();

		private AdSize()
		{
		}
	}

	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Hide()
		{
		}
	}

	public class Reward : EventArgs
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class RewardBasedVideoAd
	{
		/// <summary>
		/// Set by a test: while true every load fails.
		/// </summary>
		public static bool failToLoad;

		private static RewardBasedVideoAd s_instance = new RewardBasedVideoAd();

		private bool m_isLoaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get { return s_instance; }
		}

		// Called by EngineLoop.Reset: the next app run starts with no listeners and no loaded ad.
		internal static void Reset()
		{
			s_instance = new RewardBasedVideoAd();
			failToLoad = false;
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_isLoaded = !failToLoad;
			if (m_isLoaded)
			{
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
			}
		}

		public bool IsLoaded()
		{
			return m_isLoaded;
		}

		public void Show()
		{
			if (!m_isLoaded)
			{
				return;
			}
			m_isLoaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
