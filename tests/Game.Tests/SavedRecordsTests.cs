using Xunit;

public class SavedRecordsTests : EngineTest
{
	[Fact]
	public void PreferencesAndStageRecordsComeBackAfterANewLoad()
	{
		PreferencesDataManager.LoadData();
		StageDataManager.LoadData();
		PreferencesDataManager.SetLanguage(GlobalDefines.LANGUAGE.Korean);
		PreferencesDataManager.SetBGMSoundState(false);
		PreferencesDataManager.SetSensitivity(1.5f);
		Assert.True(StageDataManager.UnlockStage(1002, 1));
		StageDataManager.SetScore(1002, 700);
		StageDataManager.SetScore(1002, 300);

		Relaunch();
		PreferencesDataManager.LoadData();
		StageDataManager.LoadData();

		Assert.Equal(GlobalDefines.LANGUAGE.Korean, PreferencesDataManager.GetLanguage());
		Assert.False(PreferencesDataManager.GetData().bgmSoundOn);
		Assert.Equal(1.5f, PreferencesDataManager.GetData().inputSensitivity);
		Assert.True(StageDataManager.GetData(1002).unlocked);
		Assert.Equal(700, StageDataManager.GetData(1002).highScore);
		Assert.True(StageDataManager.HasEpisode(1));
		Assert.Null(StageDataManager.GetData(99999));
	}
}
