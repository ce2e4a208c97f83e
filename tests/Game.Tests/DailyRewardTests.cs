/*
 * Tests the lobby's daily reward. A saved last-reward time more than a day old grants the next
 * day's gold on entry, and an ad adds three times that reward. A time 4 seconds short of a day is
 * granted by the running countdown. A record with no saved reward time grants nothing, and
 * reopening the window leaves its seven day entries as they were.
 */
using System;
using UnityEngine;
using Xunit;
using static LobbyScreensFixture;

public class DailyRewardTests : EngineTest
{
	// The saved record of the last reward, which the lobby's own load reads.
	static LobbyRows Rewarded(DateTime t, UserDataManager.Reward_Day_Type day)
	{
		var rows = Rows();
		rows.rewardDue = true;
		rows.user.dayType = day;
		rows.user.lastRewardedTime = new UserDataManager.Time { year = t.Year, month = t.Month, day = t.Day, hour = t.Hour, minute = t.Minute, second = t.Second };
		return rows;
	}

	[Fact]
	public void A_due_reward_is_granted_on_entry_and_an_ad_triples_it()
	{
		// 25 hours since the Day2 reward is past the 24-hour wait, so Day3 is granted on entry;
		// the asserts show it pays 300 gold.
		Load(0, Rewarded(DateTime.Now.AddHours(-25), UserDataManager.Reward_Day_Type.Day2));
		EngineHost.Run(0.5f);

		Assert.Equal(LobbyManager.STATE.REWARD, LobbyFixture.State);
		UserDataManager.Data data = UserDataManager.GetData();
		Assert.Equal((300, UserDataManager.Reward_Day_Type.Day3), (data.gold, data.dayType));
		Assert.True(UserDataManager.CalculateTimeRemaining().TotalHours > 23.9);
		UIRewardScrollList list = UIRewardScrollList.Instance;
		// Days 1 to 3 show as complete and day 4 does not, matching the Day3 now saved.
		Assert.Equal(new[] { true, true, true, false }, list.rewardList.GetRange(0, 4).ConvertAll(u => u.imgComplete.activeSelf));
		Assert.StartsWith("NEXT GIFT IN 23:59:", UIRewardTime.Instance.timeText.text);

		UIDailyReward.Instance.OnClickShowAds();
		// The ad's reward is paid when ADxEvent sees the app resume from pause; 300 becomes 1200,
		// the 300 granted plus three times 300.
		Pritavel.ADxEvent.ADxEvent.Instance.SendMessage("OnApplicationPause", false);

		Assert.Equal(1200, UserDataManager.GetData().gold);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void The_countdown_grants_the_reward_when_it_runs_out()
	{
		// The saved time is 24 hours minus 4 seconds ago, which leaves about 4 seconds on the
		// countdown, inside the loop's 7-second limit.
		Load(0, Rewarded(DateTime.Now.AddHours(-24).AddSeconds(4), UserDataManager.Reward_Day_Type.None));
		LobbyFixture.Lobby.ShowRewardWnd();
		EngineHost.Run(0.1f);
		Assert.StartsWith("NEXT GIFT IN 00:00:0", UIRewardTime.Instance.timeText.text);

		// The countdown reads the device's clock, so real time passes between the frames.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		// Steps frames until the grant moves dayType off None, giving up after 7 real seconds so a
		// stalled countdown fails the assert instead of hanging.
		while (UserDataManager.GetData().dayType == UserDataManager.Reward_Day_Type.None && clock.Elapsed.TotalSeconds < 7)
		{
			EngineHost.Step();
			System.Threading.Thread.Sleep(20);
		}
		Assert.Equal(UserDataManager.Reward_Day_Type.Day1, UserDataManager.GetData().dayType);
		Assert.True(UserDataManager.GetData().gold > 0);
		// A second later the text shows the new wait of almost 24 hours.
		EngineHost.Run(1.1f);
		Assert.StartsWith("NEXT GIFT IN 23:59:", UIRewardTime.Instance.timeText.text);
	}

	[Fact]
	public void A_reward_not_yet_due_grants_nothing_and_the_window_opens_again_unchanged()
	{
		Load(0);
		LobbyFixture.Lobby.ShowRewardWnd();
		EngineHost.Run(2f);
		Assert.Equal((0, UserDataManager.Reward_Day_Type.None), (UserDataManager.GetData().gold, UserDataManager.GetData().dayType));
		Assert.StartsWith("NEXT GIFT IN 23:59:", UIRewardTime.Instance.timeText.text);
		UIRewardScrollList list = UIRewardScrollList.Instance;
		Vector3 day7 = list.rewardList[6].transform.localPosition;

		UIDailyReward.Instance.CloseDailyReward();
		LobbyFixture.Lobby.ShowRewardWnd();
		EngineHost.Step();
		// Reopening keeps 7 list entries and 7 data entries, with day 7 at the same position, so
		// each opening neither adds entries nor moves them.
		Assert.Equal((7, 7, day7), (list.rewardList.Count, list.rewardData.Count, list.rewardList[6].transform.localPosition));
		Assert.Equal(0, UserDataManager.GetData().gold);
	}
}
