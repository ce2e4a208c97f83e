// Stand-in for the MoPub ads SDK: banners and interstitials of the ad units whose plugins were loaded load and show at once.
using System;
using System.Collections.Generic;

public class MoPubBase
{
	public enum AdPosition
	{
		TopCenter
	}
}

public class MoPub : MoPubBase
{
	public static readonly List<string> ShownInterstitials = new List<string>();

	private static readonly HashSet<string> _loadedPlugins = new HashSet<string>();
	private static readonly HashSet<string> _readyInterstitials = new HashSet<string>();

	public static void LoadBannerPluginsForAdUnits(string[] adUnitIds)
	{
		_loadedPlugins.UnionWith(adUnitIds);
	}

	public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
	{
		_loadedPlugins.UnionWith(adUnitIds);
	}

	public static void CreateBanner(string adUnitId, AdPosition position)
	{
		if (!_loadedPlugins.Contains(adUnitId))
		{
			MoPubManager.RaiseAdFailed(adUnitId, "No fill");
			return;
		}
		// A fixed height of 50 here; the SDK reports the loaded banner's height.
		MoPubManager.RaiseAdLoaded(adUnitId, 50f);
	}

	/// <summary>
	/// Empty here; in the SDK this shows or hides the ad unit's banner.
	/// </summary>
	public static void ShowBanner(string adUnitId, bool shouldShow)
	{
	}

	public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
	{
		if (!_loadedPlugins.Contains(adUnitId))
		{
			MoPubManager.RaiseInterstitialFailed(adUnitId, "No fill");
			return;
		}
		_readyInterstitials.Add(adUnitId);
		MoPubManager.RaiseInterstitialLoaded(adUnitId);
	}

	public static void ShowInterstitialAd(string adUnitId)
	{
		if (!_readyInterstitials.Remove(adUnitId))
			return;
		ShownInterstitials.Add(adUnitId);
		// Dismissal comes at once here; the SDK raises it only when the user closes the ad.
		MoPubManager.RaiseInterstitialDismissed(adUnitId);
	}

	public static void Reset()
	{
		ShownInterstitials.Clear();
		_loadedPlugins.Clear();
		_readyInterstitials.Clear();
		MoPubManager.Reset();
		ADXGDPRManager.Reset();
	}
}

public static class MoPubManager
{
	public static event Action<string, float> OnAdLoadedEvent;
	public static event Action<string, string> OnAdFailedEvent;
	public static event Action<string> OnInterstitialLoadedEvent;
	public static event Action<string, string> OnInterstitialFailedEvent;
	public static event Action<string> OnInterstitialDismissedEvent;

	internal static void RaiseAdLoaded(string adUnitId, float height) { OnAdLoadedEvent?.Invoke(adUnitId, height); }
	internal static void RaiseAdFailed(string adUnitId, string error) { OnAdFailedEvent?.Invoke(adUnitId, error); }
	internal static void RaiseInterstitialLoaded(string adUnitId) { OnInterstitialLoadedEvent?.Invoke(adUnitId); }
	internal static void RaiseInterstitialFailed(string adUnitId, string error) { OnInterstitialFailedEvent?.Invoke(adUnitId, error); }
	internal static void RaiseInterstitialDismissed(string adUnitId) { OnInterstitialDismissedEvent?.Invoke(adUnitId); }

	internal static void Reset()
	{
		OnAdLoadedEvent = null;
		OnAdFailedEvent = null;
		OnInterstitialLoadedEvent = null;
		OnInterstitialFailedEvent = null;
		OnInterstitialDismissedEvent = null;
	}
}
