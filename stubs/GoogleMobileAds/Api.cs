// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a rewarded video loads and shows at once; a test may make loads fail.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public Builder AddExtra(string key, string value)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class Reward : EventArgs
	{
		public string Type { get; internal set; }
		public double Amount { get; internal set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; internal set; }
	}

	public class RewardBasedVideoAd
	{
		public static bool FailLoads;

		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private bool _loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			if (FailLoads)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			_loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Here loading succeeds at once and Show raises opening, started, rewarded and closed in
		/// one synchronous call. In the real SDK these events arrive later from the ad network.
		/// </summary>
		public void Show()
		{
			if (!_loaded)
				return;
			_loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public string MediationAdapterClassName()
		{
			return _loaded ? GetType().FullName : null;
		}

		public static void Reset()
		{
			FailLoads = false;
			Instance = new RewardBasedVideoAd();
		}
	}
}
