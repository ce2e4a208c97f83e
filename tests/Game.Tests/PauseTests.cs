/*
 * Checks three ways into pause during play: the pause button, Escape, and an application pause on
 * Android. It also checks that the pause menu changes speed and music settings, resumes at time
 * scale 1, and leaves to the lobby with time scale restored.
 */
using UnityEngine;
using Xunit;

public class PauseTests : EngineTest
{
	[Fact]
	public void ThePauseButtonEscapeAndTheBackgroundPauseAndTheMenuResumesSetsAndLeaves()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1));
		UIPlay ui = PlayFixture.UI;

		ui.OnClickPause();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ui.pauseMenu.gameObject.activeSelf);
		ui.pauseMenu.increaseSpeed();
		Assert.NotEqual(GlobalDefines.START_INPUT_SENSITIVITY, PreferencesDataManager.GetData().inputSensitivity);
		bool bgm = PreferencesDataManager.GetData().bgmSoundOn;
		ui.pauseMenu.BgSoundOnOff();
		Assert.NotEqual(bgm, PreferencesDataManager.GetData().bgmSoundOn);
		ui.pauseMenu.ContinuePlay();
		Assert.Equal(1f, Time.timeScale);

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.True(PlayFixture.Manager.IsPause());
		ui.pauseMenu.ContinuePlay();

		// The platform is switched first, so the pause message is sent under Android.
		EngineHost.SetPlatform(RuntimePlatform.Android);
		PlayFixture.Manager.SendMessage("OnApplicationPause", true);
		Assert.True(PlayFixture.Manager.IsPause());

		ui.pauseMenu.ToLobby();
		EngineHost.Run(3f);
		Assert.Contains("Lobby", EngineHost.LoadedScenes);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Exceptions);
	}
}
