/*
 * Kills five one-hit blocks quickly enough to start a kill streak, then lets the streak end and
 * checks its 500 bonus in both the score and the top menu text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreTests : EngineTest
{
	[Fact]
	public void FiveQuickKillsStartAStreakWhoseBonusIsAddedWhenItEnds()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@-4,8", "1@-2,8", "1@0,8", "1@2,8", "1@4,8"));
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);
		Ball ball = PlayFixture.Balls[0];

		foreach (Block block in PlayFixture.Blocks)
			PlayFixture.Hit(ball, block);
		int killScore = PlayFixture.Score.Score;
		Assert.True(killScore > 0);
		Assert.Equal(ScoreController.STATE.CONTINUOUS_KILL, (ScoreController.STATE)PlayFixture.Score.CurrentState);

		// Four seconds with no kills end the streak: the score grows by exactly 500 and the state
		// goes back to ready.
		EngineHost.Run(4f);
		Assert.Equal(ScoreController.STATE.READY_CONTINUOUS_KILL, (ScoreController.STATE)PlayFixture.Score.CurrentState);
		Assert.Equal(killScore + 500, PlayFixture.Score.Score);
		Assert.Equal((killScore + 500).ToString(), PlayFixture.UI.topMenu.txtScore.text);
		Assert.Empty(EngineHost.Exceptions);
	}
}
