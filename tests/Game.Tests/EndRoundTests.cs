/*
 * Follows a round from losing the last ball to its end screens. GAME_OVER passes to the continue
 * menu while a revive is left, and straight to the finish menu otherwise. A watched ad revives the
 * run with its score, while a failed ad shows its pop-up. The finish menu doubles gold by ad,
 * moves on to the next stage or retries, and reports the results to Play Games and Tapjoy.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using Pritavel.ADxEvent;
using TapjoyUnity;
using UnityEngine;
using Xunit;

public class EndRoundTests : EngineTest
{
	/// <summary>
	/// Sets up the ad service, plays stage 1 with a score of 300 and loses every ball, then waits
	/// up to 600 frames for the continue menu.
	/// </summary>
	private static UIPlayContinueMenu ToContinueMenu()
	{
		PlayFixture.AdService();
		PlayFixture.Round(1, true, Stages());
		PlayFixture.Score.SetScore(300);
		PlayFixture.LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.CONTINUE_MENU, 600);
		return PlayFixture.UI.continueMenu;
	}

	// A round with no revive left, on gold already earned, lost to the finish menu (the lobby starts play in Infinity mode).
	private static UIPlayFinishMenu ToFinishMenu(int stageID, int gold = 0, int score = 0, System.Action playing = null)
	{
		PlayFixture.AdService();
		GlobalData.playMode = GlobalDefines.PLAY_MODE.Infinity;
		// Marks the run as already continued with this gold and score, which, as the no-revive
		// test shows, leaves no revive.
		GlobalData.continueData.Continue(new ContinueData.Play(gold, score, 1), new List<ContinueData.SkillSlot>());
		PlayFixture.Round(stageID, true, Stages());
		// playing runs while the round is in play, before the balls are lost.
		playing?.Invoke();
		PlayFixture.LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.FINISH_MENU, 600);
		return PlayFixture.UI.finishMenu;
	}

	/// <summary>
	/// Stage 1 leads to stage 2 and needs only 1 point, so 300 clears it; stage 2 needs 1000 and
	/// has no next stage.
	/// </summary>
	private static TableStage.DataStage[] Stages()
	{
		TableStage.DataStage first = PlayFixture.Stage(1), next = PlayFixture.Stage(2);
		first.nextStageID = 2;
		first.advancementScore = 1;
		next.advancementScore = 1000;
		return new[] { first, next };
	}

	[Fact]
	public void LosingTheLastBallEndsInTheContinueMenuWhoseCountdownFinishesTheRun()
	{
		PlayFixture.Round(1, true, Stages());
		PlayFixture.Score.SetScore(300);
		PlayFixture.LoseEveryBall();
		// Losing the last ball sets GAME_OVER at once; the menus follow in later frames.
		Assert.Equal(PlayManager.STATE.GAME_OVER, PlayFixture.State);
		var states = new List<PlayManager.STATE>();
		// Records each later state change to check the order of menus; the handler is removed
		// before the asserts, since the event is static.
		PlayManager.OnChangePlayState += states.Add;
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.FINISH_MENU, 3000);
		// The extra 15 seconds show that no further state follows the finish menu.
		EngineHost.Run(15f);
		PlayManager.OnChangePlayState -= states.Add;

		Assert.Equal(new[] { PlayManager.STATE.CONTINUE_MENU, PlayManager.STATE.FINISH_MENU }, states);
		// Even without a revive, the 300 is saved as stage 1's high score, and stage 2 unlocks
		// because 300 beats the advancement score of 1.
		Assert.Equal(300, StageDataManager.GetData(1).highScore);
		Assert.True(StageDataManager.GetData(2).unlocked);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AStageWithNoRecordLostBelowItsAdvancementScoreOpensTheContinueMenu()
	{
		// Stage 2 needs 1000 points, so a score of 300 falls short and the continue menu shows
		// both numbers.
		PlayFixture.Round(2, true, Stages());
		PlayFixture.Score.SetScore(300);
		PlayFixture.LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.CONTINUE_MENU, 600);
		Assert.Equal("300", PlayFixture.UI.continueMenu.txtcurrScore.text);
		Assert.Equal("1000", PlayFixture.UI.continueMenu.txtAdvancementScore.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WithNoReviveLeftTheGameOverGoesStraightToTheFinishMenu()
	{
		GlobalData.continueData.Continue(new ContinueData.Play(0, 0, 1), new List<ContinueData.SkillSlot>());
		PlayFixture.Round(1, true, Stages());
		PlayFixture.LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State != PlayManager.STATE.GAME_OVER, 600);
		Assert.Equal(PlayManager.STATE.FINISH_MENU, PlayFixture.State);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AWatchedAdRevivesTheRunWithItsScore()
	{
		ToContinueMenu().ClickReviveBtn();
		ADxEvent.Instance.SendMessage("OnApplicationPause", false);
		// A revive reloads Play, so the wait is for a second Play scene whose new manager has
		// reached PLAY.
		EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count(s => s == "Play") == 2 && PlayFixture.Manager != null && PlayFixture.Manager.CurrentState != null && PlayFixture.State == PlayManager.STATE.PLAY, 600);

		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
		Assert.Equal(300, PlayFixture.Score.Score);
		// The revive is spent, so a second loss in this run cannot revive again.
		Assert.False(GlobalData.continueData.IsRevivable());
		Assert.Contains(Tapjoy.TrackedEvents, e => e.Name == "AdContinue");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFailedAdShowsItsPopUpAndKeepsTheContinueMenu()
	{
		// Reward video loads now fail, so the revive click shows the pop-up and the state stays at
		// CONTINUE_MENU.
		RewardBasedVideoAd.FailLoads = true;
		UIPlayContinueMenu menu = ToContinueMenu();
		menu.ClickReviveBtn();

		UIAdsPopUp popUp = menu.GetComponentInChildren<UIAdsPopUp>();
		Assert.True(popUp.gameObject.activeSelf);
		Assert.Equal(PlayManager.STATE.CONTINUE_MENU, PlayFixture.State);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnAdDoublesTheGoldAndTheLobbyShowsAnInterstitialEverySecondReturn()
	{
		UIPlayFinishMenu menu = ToFinishMenu(1, 50);
		// The 50 gold carried into the run is already saved when the finish menu opens; the ad
		// doubles it to 100 and hides the double button.
		Assert.Equal(50, UserDataManager.GetData().gold);
		menu.OnClickGetDoubleBtn();
		ADxEvent.Instance.SendMessage("OnApplicationPause", false);
		Assert.Equal(100, UserDataManager.GetData().gold);
		Assert.Equal("100", menu.txtGold.text);
		Assert.False(menu.BtnRewardDouble.gameObject.activeSelf);

		// Registers an empty Lobby scene so that ToLobby has a scene to load.
		EngineHost.SetScene("Lobby", () => { });
		// With StageClearCount at 1, this return to the lobby shows one interstitial and resets
		// the count to 0.
		GlobalData.StageClearCount = 1;
		menu.ToLobby();
		EngineHost.RunUntil(() => EngineHost.LoadedScenes.Last() == "Lobby", 600);
		Assert.Single(MoPub.ShownInterstitials);
		Assert.Contains(Tapjoy.TrackedEvents, e => e.Name == "GoldGetPlayAd" && e.Value1 == 50);
		Assert.Equal(0, GlobalData.StageClearCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NextStageLeadsToTheLastStageWhoseFinishHasNoNextAndRetries()
	{
		// A score of 300 clears stage 1, so next loads stage 2.
		ToFinishMenu(1, 0, 300).ClickNextBtn();
		EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count(s => s == "Play") == 2 && PlayFixture.Manager != null && PlayFixture.Manager.CurrentState != null && PlayFixture.State == PlayManager.STATE.PLAY, 600);
		Assert.Equal(2, PlayFixture.Manager.StageID);

		PlayFixture.LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.FINISH_MENU, 3000);
		UIPlayFinishMenu menu = PlayFixture.UI.finishMenu;
		// Stage 2 has no next stage, so the next-stage text is hidden; retry then loads Play a
		// third time on stage 2.
		Assert.False(menu.txtnextStage.gameObject.activeSelf);
		menu.ClickRetryBtn();
		EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count(s => s == "Play") == 3, 600);
		Assert.Equal(2, GlobalData.stageID);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheTopMenuCountsTheGoldAndTheFinishReportsToSignInAndAnalytics()
	{
		ToFinishMenu(1, 50, 300, () =>
		{
			// The top menu starts at the 50 gold carried into the run, and EarnGold of 20 shows as
			// +70 after 2 seconds.
			Assert.Equal("+50", PlayFixture.UI.topMenu.txtGold.text);
			PlayFixture.Manager.EarnGold(20);
			EngineHost.Run(2f);
			Assert.Equal("+70", PlayFixture.UI.topMenu.txtGold.text);
		});

		// The finish reports 70 gold and a score of 300 to Tapjoy, saves the 70 gold, records 300
		// on both leaderboards and unlocks the achievement.
		Assert.Contains(Tapjoy.TrackedEvents, e => e.Name == "PlayAnyComplete" && e.Value1 == 70 && e.Value2 == 300);
		Assert.Equal(300, PlayGamesPlatform.Instance.BestScores[GPGSIds.leaderboard_difficulty_1]);
		Assert.Equal(300, PlayGamesPlatform.Instance.BestScores[GPGSIds.leaderboard_difficulty_0]);
		Assert.True(PlayGamesPlatform.Instance.Achievements.ContainsKey(GPGSIds.achievement_clear_difficulty_1));
		Assert.Equal(70, UserDataManager.GetData().gold);
		Assert.Empty(EngineHost.Exceptions);
	}
}
