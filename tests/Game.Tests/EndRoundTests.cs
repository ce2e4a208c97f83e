using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EndRoundTests : EngineTest
{
	private static void LoseEveryBall()
	{
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);
		foreach (Ball ball in PlayFixture.Balls)
			ball.transform.position = new Vector3(0f, 0f, -20f);
		EngineHost.Step();
	}

	private static TableStage.DataStage[] Stages()
	{
		TableStage.DataStage first = PlayFixture.Stage(1), next = PlayFixture.Stage(2);
		first.nextStageID = 2;
		first.advancementScore = 1;
		return new[] { first, next };
	}

	[Fact]
	public void LosingTheLastBallEndsInTheContinueMenuWhoseCountdownFinishesTheRun()
	{
		PlayFixture.Round(1, true, Stages());
		PlayFixture.Score.SetScore(300);
		LoseEveryBall();
		Assert.Equal(PlayManager.STATE.GAME_OVER, PlayFixture.State);
		var states = new List<PlayManager.STATE>();
		PlayManager.OnChangePlayState += states.Add;
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.FINISH_MENU, 3000);
		EngineHost.Run(15f);
		PlayManager.OnChangePlayState -= states.Add;

		Assert.Equal(new[] { PlayManager.STATE.CONTINUE_MENU, PlayManager.STATE.FINISH_MENU }, states);
		Assert.Equal(300, StageDataManager.GetData(1).highScore);
		Assert.True(StageDataManager.GetData(2).unlocked);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WithNoReviveLeftTheGameOverGoesStraightToTheFinishMenu()
	{
		GlobalData.continueData.Continue(new ContinueData.Play(0, 0, 1), new List<ContinueData.SkillSlot>());
		PlayFixture.Round(1, true, Stages());
		LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State != PlayManager.STATE.GAME_OVER, 600);
		Assert.Equal(PlayManager.STATE.FINISH_MENU, PlayFixture.State);
		Assert.Empty(EngineHost.Exceptions);
	}
}
