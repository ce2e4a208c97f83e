using System.Linq;
using UnityEngine;
using Xunit;

public class LoadRoundTests : EngineTest
{
	[Fact]
	public void TheStageLoadsAndTheRoundStarts()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,5", "1@2,6"));

		Assert.Equal(new[] { "Play", PlayFixture.Map }, EngineHost.LoadedScenes);
		Assert.Equal(new[] { PlayManager.STATE.INITALIZE_DATA, PlayManager.STATE.READY, PlayManager.STATE.PLAY }, PlayFixture.States);
		Assert.Equal(new[] { 5f, 6f }, PlayFixture.Blocks.Select(b => b.transform.position.z).OrderBy(z => z));
		Assert.All(PlayFixture.Balls, b => Assert.Equal(Ball.STATE.STICKY_HOLD, (Ball.STATE)b.CurrentState));
		Assert.Equal(PlayFixture.Car, PlayFixture.Manager.GetPaddle());
		Assert.True(PlayFixture.UI.topMenu.gameObject.activeSelf);
		Assert.Equal(ScoreController.STATE.READY_CONTINUOUS_KILL, (ScoreController.STATE)PlayFixture.Score.CurrentState);
		Assert.Empty(EngineHost.Exceptions);
	}
}
