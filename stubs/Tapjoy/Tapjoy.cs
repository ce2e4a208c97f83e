// Stand-in for the Tapjoy analytics SDK (TapjoyUnity): connects at once and records what it is told.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;

		public static bool IsConnected { get; private set; }
		public static int UserLevel { get; private set; } = -1;
		public static readonly List<TrackedEvent> TrackedEvents = new List<TrackedEvent>();
		public static readonly List<TrackedPurchase> TrackedPurchases = new List<TrackedPurchase>();

		public static void Connect()
		{
			IsConnected = true;
			OnConnectSuccess?.Invoke();
		}

		public static string GetSupportURL()
		{
			return string.Empty;
		}

		public static void SetUserLevel(int level)
		{
			UserLevel = level;
		}

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
		{
			TrackedPurchases.Add(new TrackedPurchase(productId, currencyCode, productPrice, campaignId));
		}

		public static void TrackEvent(string category, string name, string parameter1 = null, string parameter2 = null, string value1Name = null, long value1 = 0, string value2Name = null, long value2 = 0)
		{
			TrackedEvents.Add(new TrackedEvent(category, name, parameter1, parameter2, value1Name, value1, value2Name, value2));
		}

		public static void Reset()
		{
			OnConnectSuccess = null;
			OnConnectFailure = null;
			IsConnected = false;
			UserLevel = -1;
			TrackedEvents.Clear();
			TrackedPurchases.Clear();
			TJPlacement.Reset();
		}
	}

	public record TrackedEvent(string Category, string Name, string Parameter1, string Parameter2, string Value1Name, long Value1, string Value2Name, long Value2);

	public record TrackedPurchase(string ProductId, string CurrencyCode, double Price, string CampaignId);

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;

		public static readonly List<string> ShownContent = new List<string>();

		private readonly string _name;
		private bool _contentReady;

		private TJPlacement(string name)
		{
			_name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public string GetName()
		{
			return _name;
		}

		public void RequestContent()
		{
			if (!Tapjoy.IsConnected)
			{
				OnRequestFailure?.Invoke(this, "Not connected");
				return;
			}
			OnRequestSuccess?.Invoke(this);
			_contentReady = true;
			OnContentReady?.Invoke(this);
		}

		public bool IsContentAvailable()
		{
			return _contentReady;
		}

		public bool IsContentReady()
		{
			return _contentReady;
		}

		public void ShowContent()
		{
			if (!_contentReady)
				return;
			_contentReady = false;
			ShownContent.Add(_name);
			OnContentShow?.Invoke(this);
			OnContentDismiss?.Invoke(this);
		}

		internal static void Reset()
		{
			OnRequestSuccess = null;
			OnRequestFailure = null;
			OnContentReady = null;
			OnContentShow = null;
			OnContentDismiss = null;
			ShownContent.Clear();
		}
	}
}
