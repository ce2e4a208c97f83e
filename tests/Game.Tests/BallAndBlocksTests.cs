using System.Linq;
using UnityEngine;
using Xunit;

public class BallAndBlocksTests : EngineTest
{
	[Fact]
	public void TheBallBouncesAndKillsTheTargetBlocksUntilTheStageClears()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.DestroyBlock, "{\"listBlock\":[{\"id\":1,\"count\":2}]}", "1@-2,8", "1@2,8"));
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);
		Ball ball = PlayFixture.Balls[0];
		Block[] blocks = PlayFixture.Blocks;

		ball.transform.position = new Vector3(0.3f, 0f, -10.2f);
		PlayFixture.Hit(ball, PlayFixture.Car);
		Assert.True(ball.GetComponent<BallSpeedConstraint>().GetVelocity().z > 0f);

		PlayFixture.Hit(ball, blocks[0]);
		EngineHost.Run(1f);
		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
		PlayFixture.Hit(ball, blocks[1]);
		EngineHost.RunUntil(() => PlayFixture.State != PlayManager.STATE.PLAY, 120);
		Assert.Equal(PlayManager.STATE.CLEAR_STAGE, PlayFixture.State);
		Assert.Empty(EngineHost.Exceptions);
	}
}
