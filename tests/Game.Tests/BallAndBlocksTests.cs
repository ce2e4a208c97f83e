/*
 * Drives whole rounds through PlayFixture and EngineHost: the ball is sent off the paddle into two
 * target blocks until a DestroyBlock stage clears, and timed stages are checked to clear when
 * their limit runs out, unless every ball was lost first, while a stage with no clear condition
 * stays in play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BallAndBlocksTests : EngineTest
{
	[Fact]
	public void TheBallBouncesAndKillsTheTargetBlocksUntilTheStageClears()
	{
		// The clear data asks for two kills of block id 1, and the stage places exactly two such
		// blocks.
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.DestroyBlock, "{\"listBlock\":[{\"id\":1,\"count\":2}]}", "1@-2,8", "1@2,8"));
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);
		Ball ball = PlayFixture.Balls[0];
		Block[] blocks = PlayFixture.Blocks;

		// Placed just behind the touched spot at z -10, the ball must leave the paddle with
		// positive z velocity.
		ball.transform.position = new Vector3(0.3f, 0f, -10.2f);
		PlayFixture.Hit(ball, PlayFixture.Car);
		Assert.True(ball.GetComponent<BallSpeedConstraint>().GetVelocity().z > 0f);

		PlayFixture.Hit(ball, blocks[0]);
		EngineHost.Run(1f);
		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
		PlayFixture.Hit(ball, blocks[1]);
		EngineHost.Run(1f);
		// States is searched rather than State, so the check holds even if the round has already
		// moved past CLEAR_STAGE.
		Assert.Contains(PlayManager.STATE.CLEAR_STAGE, PlayFixture.States);
		Assert.Empty(EngineHost.Exceptions);
	}
}

public class ClearConditionTests : EngineTest
{
	[Fact]
	public void ATimedStageClearsWhenItsLimitRunsOutAndAStageWithoutAConditionNeverClears()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.TimeOut, "3"));
		EngineHost.Run(2f);
		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
		// After 2 of the 3 seconds about 1 should remain; the range allows for frame timing.
		Assert.InRange(PlayFixture.Manager.TimeLimit, 0.5f, 1.5f);
		EngineHost.Run(2f);
		Assert.Contains(PlayManager.STATE.CLEAR_STAGE, PlayFixture.States);

		Relaunch();
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,10"));
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);
		PlayFixture.Hit(PlayFixture.Balls[0], PlayFixture.Blocks[0]);
		EngineHost.Run(1f);
		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATimedStageLostBeforeItsLimitStaysLost()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.TimeOut, "3"));
		PlayFixture.LoseEveryBall();
		EngineHost.Run(4f);
		Assert.DoesNotContain(PlayManager.STATE.CLEAR_STAGE, PlayFixture.States);
		Assert.Empty(EngineHost.Exceptions);
	}
}
