using System;
using Xunit;

public class SavedUserDataTests : EngineTest
{
	[Fact]
	public void GoldLevelsAndRewardTimeComeBackAfterANewLoad()
	{
		UserDataManager.LoadData();
		UserDataManager.SetGold(1200);
		UserDataManager.IncreaseGold(300);
		UserDataManager.SetBallLevel(4);
		UserDataManager.SetPlayerAndCarID(2, 3);
		DateTime at = DateTime.Now.AddHours(-20);
		UserDataManager.SetRewardedTime(new UserDataManager.Time { year = at.Year, month = at.Month, day = at.Day, hour = at.Hour, minute = at.Minute, second = at.Second });

		Relaunch();
		UserDataManager.LoadData();

		UserDataManager.Data data = UserDataManager.GetData();
		Assert.Equal(1500, data.gold);
		Assert.Equal(4, data.ballLevel);
		Assert.Equal(2, data.selectedPlayerID);
		Assert.Equal(3, UserDataManager.ReturnCurrCarID());
		TimeSpan left = UserDataManager.CalculateTimeRemaining();
		Assert.InRange(left.TotalHours, 3.9, 4.01);
	}

	[Fact]
	public void NoRewardTimeLeavesNothingToWaitFor()
	{
		UserDataManager.LoadData();
		UserDataManager.ClearRewardedTime();
		Assert.Equal(TimeSpan.Zero, UserDataManager.CalculateTimeRemaining());
	}

	[Fact]
	public void OutOfRangeValuesAreRefused()
	{
		UserDataManager.LoadData();
		UserDataManager.SetGold(100);
		UserDataManager.SetGold(-5);
		Assert.Equal(100, UserDataManager.GetData().gold);
		Assert.False(UserDataManager.SetSkillSlotCount(0));
		Assert.False(UserDataManager.SetFriend(4, 7));
		UserDataManager.SetHighInfiniteDifficulty(5);
		UserDataManager.SetHighInfiniteDifficulty(3);
		Assert.Equal(5, UserDataManager.GetData().highInfiniteDiffiulty);
	}
}
