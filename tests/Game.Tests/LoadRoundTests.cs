using System.Linq;
using UnityEngine;
using Xunit;

public class LoadRoundTests : EngineTest
{
	[Fact]
	public void TheStageLoadsAndTheRoundStarts()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,5", "1@2,6"));
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
	}
}
