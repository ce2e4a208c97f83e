// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a rewarded video loads and shows at once; a test may make loads fail.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static string AppId { get; private set; }

		public static void Initialize(string appId)
		{
			AppId = appId;
		}
	}

	public class AdRequest
	{
		public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

		private AdRequest() { }

		public class Builder
		{
			private readonly AdRequest _request = new AdRequest();

			public Builder AddExtra(string key, string value)
			{
				_request.Extras[key] = value;
				return this;
			}

			public AdRequest Build()
			{
				return _request;
			}
		}
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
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

		public string RewardType = "Reward";
		public double RewardAmount = 1;
		public readonly List<AdRequest> Requests = new List<AdRequest>();
		public int ShowCount { get; private set; }

		private bool _loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Requests.Add(request);
			if (FailLoads)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			_loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return _loaded;
		}

		public void Show()
		{
			if (!_loaded)
				return;
			_loaded = false;
			ShowCount++;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount });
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
			MobileAds.Initialize(null);
		}
	}
}
