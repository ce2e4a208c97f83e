/*
 * Drives the lobby's ad button through three outcomes. A watched ad adds 3000 gold, updates the
 * gold text, stamps lastADsTime, disables the button and tracks an analytics event. A failed load
 * shows the ad pop-up and adds nothing. A recent stamp keeps the button off until enough minutes
 * have passed.
 */
using System;
using GoogleMobileAds.Api;
using Pritavel.ADxEvent;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FreeGoldForAdTests : EngineTest
{
	static Button AdBtn => LobbyFixture.Find<Button>("AdBtn");

	/// <summary>
	/// Builds a saved time record from local time, the given number of minutes back, to whole
	/// seconds.
	/// </summary>
	static UserDataManager.Time Ago(double minutes)
	{
		DateTime at = DateTime.Now.AddMinutes(-minutes);
		return new UserDataManager.Time { year = at.Year, month = at.Month, day = at.Day, hour = at.Hour, minute = at.Minute, second = at.Second };
	}

	[Fact]
	public void AWatchedAdGives3000GoldAndStartsTheCooldown()
	{
		LobbyFixture.Load(new LobbyRows { user = { gold = 100 } });
		Assert.True(AdBtn.interactable);

		LobbyFixture.Lobby.OnClickShowRewardVideo();
		// The reward is only checked after the ad service gets its resume message and one frame
		// runs.
		ADxEvent.Instance.SendMessage("OnApplicationPause", false);
		EngineHost.Step();

		Assert.Equal(3100, UserDataManager.GetData().gold);
		Assert.Equal("3100", UIMoneytxt.Instance._text.text);
		Assert.False(UserDataManager.GetData().lastADsTime.IsEmpty());
		Assert.False(AdBtn.interactable);
		Assert.Contains(Tapjoy.TrackedEvents, e => e.Name == "GoldGetFreeAd" && e.Value1 == 3000);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFailedAdShowsThePopUpAndGivesNothing()
	{
		RewardBasedVideoAd.FailLoads = true;
		LobbyFixture.Load();

		LobbyFixture.Lobby.OnClickShowRewardVideo();

		UIAdsPopUp popUp = UnityEngine.Object.FindObjectOfType<UIAdsPopUp>();
		Assert.Equal(LobbyFixture.Text(99), popUp.transform.Find("Desc").GetComponent<Text>().text);
		Assert.Equal(0, UserDataManager.GetData().gold);
	}

	[Fact]
	public void TheButtonStaysOffUntilTheCooldownIsOver()
	{
		LobbyFixture.Load(new LobbyRows { user = { lastADsTime = Ago(5) } });
		EngineHost.Run(1f);
		Assert.False(AdBtn.interactable);

		// The button is off at 5 minutes and on at 10.1, so the cooldown ends somewhere between
		// the two.
		UserDataManager.SetLastADsTime(Ago(10.1));
		EngineHost.Step();
		EngineHost.Step();
		Assert.True(AdBtn.interactable);
	}
}
