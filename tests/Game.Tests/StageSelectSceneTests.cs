/*
 * Runs the stage-select scene end to end: each test seeds stages through StageFixture, opens the
 * scene, then presses buttons and checks the episode name, the stage labels and which scene loaded
 * last. Open must come first, since it waits for the loading screen and the fader to clear before
 * any button is read. LastScene reads the tail of EngineHost.LoadedScenes, so a move to another
 * scene counts only once that scene is the most recent load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageSelectSceneTests : EngineTest
{
	private static string LastScene => EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1];

	// Opens the scene and waits until the player sees it: loading screen gone, fade-in over.
	private static void Open(params TableStage.DataStage[] stages)
	{
		StageFixture.StageSelectScene(stages);
		EngineHost.LoadScene(GlobalDefines.SCENE.StageSelect.ToString());
		// The test fails here if the loading screen, the UIStageSelect instance and the fade do
		// not all settle within the limit of 120 passed to RunUntil.
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UILoading>() == null && Singleton<UIStageSelect>.Instance != null
			&& !Fader.Instance.fadeImg.gameObject.activeSelf, 120));
	}

	private static string EpisodeName => UnityEngine.Object.FindObjectOfType<UIEpisodeFrame>().txtEpisodeName.text;

	private static string[] ShownStages => Array.ConvertAll(StageFixture.ShownStageButtons(), b => b.txtStage.text);

	[Fact]
	public void AStageButtonOfTheEpisodeLoadsPlayWithThatStage()
	{
		Open(StageFixture.StoryStages);

		Assert.Equal("Town", EpisodeName);
		Assert.Equal(new[] { "1", "2" }, ShownStages);
		// Button "1" is the first label shown, so pressing it should load Play with stageID 1.
		StageFixture.Click(StageFixture.ShownStageButtons()[0].GetComponent<Button>());
		Assert.True(EngineHost.RunUntil(() => LastScene == "Play", 120));
		Assert.Equal(1, GlobalData.stageID);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ExitGoesBackToTheLobby()
	{
		Open(StageFixture.StoryStages);

		StageFixture.Click(StageFixture.Find("Exit"));
		Assert.True(EngineHost.RunUntil(() => LastScene == "Lobby", 120));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedStageCantBeChosen()
	{
		Open(StageFixture.StoryStages);

		Button locked = StageFixture.ShownStageButtons()[1].GetComponent<Button>();
		Assert.False(locked.interactable);
		StageFixture.Click(locked);
		// Two seconds give a delayed scene change time to happen; the scene stays StageSelect and
		// stageID keeps START_INFINITY_STAGE_ID, so the locked press chose nothing.
		EngineHost.Run(2f);
		Assert.Equal("StageSelect", LastScene);
		Assert.Equal(GlobalDefines.START_INFINITY_STAGE_ID, GlobalData.stageID);
	}

	[Fact]
	public void TheEpisodesStepFromFirstToLastAndStopAtBothEnds()
	{
		Open(StageFixture.StoryStages);
		Button prev = StageFixture.Find("Prev"), next = StageFixture.Find("Next");

		Assert.False(prev.interactable);
		// Invoking onClick directly fires the listeners even though the button is not
		// interactable, so this checks that the handler itself stops at the first episode.
		prev.onClick.Invoke();
		Assert.Equal("Town", EpisodeName);
		Assert.Equal(new[] { "1", "2" }, ShownStages);

		StageFixture.Click(next);
		Assert.Equal("Port", EpisodeName);
		Assert.True(prev.interactable);
		Assert.Equal(new[] { "3" }, ShownStages);

		StageFixture.Click(next);
		Assert.Equal("Moon", EpisodeName);
		// The third episode has no stages, so the list is empty while Next turns non-interactable.
		Assert.Empty(ShownStages);
		Assert.False(next.interactable);
		next.onClick.Invoke();
		Assert.Equal("Moon", EpisodeName);
		Assert.Empty(EngineHost.Exceptions);
	}
}
