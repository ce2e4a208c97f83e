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
		public static readonly List<TrackedEvent> TrackedEvents = new List<TrackedEvent>();
		public static readonly List<string> TrackedPurchases = new List<string>();

		public static void Connect()
		{
			IsConnected = true;
			OnConnectSuccess?.Invoke();
		}

		public static string GetSupportURL()
		{
			return string.Empty;
		}

		/// <summary>
		/// Does nothing here; the SDK passes the user's level on to Tapjoy.
		/// </summary>
		public static void SetUserLevel(int level)
		{
		}

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
		{
			TrackedPurchases.Add(productId);
		}

		public static void TrackEvent(string category, string name, string parameter1 = null, string parameter2 = null, string value1Name = null, long value1 = 0, string value2Name = null, long value2 = 0)
		{
			// value2Name is not kept in the record, though every other argument is.
			TrackedEvents.Add(new TrackedEvent(category, name, parameter1, parameter2, value1Name, value1, value2));
		}

		public static void Reset()
		{
			OnConnectSuccess = null;
			OnConnectFailure = null;
			IsConnected = false;
			TrackedEvents.Clear();
			TrackedPurchases.Clear();
			TJPlacement.Reset();
		}
	}

	public record TrackedEvent(string Category, string Name, string Parameter1, string Parameter2, string Value1Name, long Value1, long Value2);

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;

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
			OnContentShow?.Invoke(this);
			// Dismissal follows the show at once here; the SDK raises it when the user closes the
			// content.
			OnContentDismiss?.Invoke(this);
		}

		internal static void Reset()
		{
			OnRequestSuccess = null;
			OnRequestFailure = null;
			OnContentReady = null;
			OnContentShow = null;
			OnContentDismiss = null;
		}
	}
}
