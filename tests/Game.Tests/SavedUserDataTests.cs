/*
 * Writes user, preference and stage data through their managers, relaunches, loads each manager
 * again and checks the values came back; two smaller tests cover an unset reward time and refused
 * values.
 */
using System;
using Xunit;

public class SavedUserDataTests : EngineTest
{
	[Fact]
	public void UserDataPreferencesAndStageRecordsComeBackAfterANewLoad()
	{
		UserDataManager.LoadData();
		PreferencesDataManager.LoadData();
		StageDataManager.LoadData();
		int gold = UserDataManager.GetData().gold;
		UserDataManager.IncreaseGold(300);
		UserDataManager.SetBallLevel(4);
		UserDataManager.SetPlayerAndCarID(2, 3);
		DateTime at = DateTime.Now.AddHours(-20);
		// The reward time is set 20 hours back, so the 3.9 to 4.01 hour window asserted below pins
		// a wait of about 24 hours.
		UserDataManager.SetRewardedTime(new UserDataManager.Time { year = at.Year, month = at.Month, day = at.Day, hour = at.Hour, minute = at.Minute, second = at.Second });
		PreferencesDataManager.SetLanguage(GlobalDefines.LANGUAGE.Korean);
		PreferencesDataManager.SetBGMSoundState(false);
		PreferencesDataManager.SetSensitivity(1.5f);
		Assert.True(StageDataManager.UnlockStage(1002, 1));
		StageDataManager.SetScore(1002, 700);
		// The lower second score must not replace the 700 high score.
		StageDataManager.SetScore(1002, 300);

		// Each manager is loaded again after Relaunch, so the asserts read what the new load
		// brings back.
		Relaunch();
		UserDataManager.LoadData();
		PreferencesDataManager.LoadData();
		StageDataManager.LoadData();

		UserDataManager.Data data = UserDataManager.GetData();
		Assert.Equal(gold + 300, data.gold);
		Assert.Equal(4, data.ballLevel);
		Assert.Equal(2, data.selectedPlayerID);
		Assert.Equal(3, UserDataManager.ReturnCurrCarID());
		Assert.InRange(UserDataManager.CalculateTimeRemaining().TotalHours, 3.9, 4.01);
		Assert.Equal(GlobalDefines.LANGUAGE.Korean, PreferencesDataManager.GetLanguage());
		Assert.False(PreferencesDataManager.GetData().bgmSoundOn);
		Assert.Equal(1.5f, PreferencesDataManager.GetData().inputSensitivity);
		Assert.True(StageDataManager.GetData(1002).unlocked);
		Assert.Equal(700, StageDataManager.GetData(1002).highScore);
		// Unlocking stage 1002 under episode 1 is enough for HasEpisode(1).
		Assert.True(StageDataManager.HasEpisode(1));
	}

	[Fact]
	public void NoRewardTimeLeavesNothingToWaitFor()
	{
		UserDataManager.LoadData();
		Assert.Equal(TimeSpan.Zero, UserDataManager.CalculateTimeRemaining());
	}

	[Fact]
	public void OutOfRangeValuesAreRefused()
	{
		UserDataManager.LoadData();
		Assert.False(UserDataManager.SetSkillSlotCount(0));
		// The high difficulty keeps the larger value: 5 then 3 leaves 5.
		UserDataManager.SetHighInfiniteDifficulty(5);
		UserDataManager.SetHighInfiniteDifficulty(3);
		Assert.Equal(5, UserDataManager.GetData().highInfiniteDiffiulty);
	}
}
