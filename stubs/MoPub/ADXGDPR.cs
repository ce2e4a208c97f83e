// Stand-in for the ADX consent (GDPR) library of the MoPub ads SDK: the consent, accepted, comes back on the next frame.
using System;
using UnityEngine;

public enum GDPRState
{
	Unknown,
	Accept,
	Decline
}

public static class ADXGDPR
{
	public static event Action<string> OnADXConsentCompleted;

	internal static void RaiseConsentCompleted(string state) { OnADXConsentCompleted?.Invoke(state); }

	internal static void Reset() { OnADXConsentCompleted = null; }
}

public class ADXGDPRManager : MonoBehaviour
{
	private static GDPRState _state = GDPRState.Unknown;
	private static ADXGDPRManager _instance;

	public static void InitializeWithShowADXConsent(string adUnitId, int mode)
	{
		if (_instance)
			return;
		GameObject go = new GameObject("ADXGDPRManager");
		DontDestroyOnLoad(go);
		_instance = go.AddComponent<ADXGDPRManager>();
	}

	public static GDPRState GetConsentState()
	{
		return _state;
	}

	private void Start()
	{
		_state = GDPRState.Accept;
		ADXGDPR.RaiseConsentCompleted(_state.ToString());
	}

	internal static void Reset()
	{
		_state = GDPRState.Unknown;
		_instance = null;
		ADXGDPR.Reset();
	}
}
