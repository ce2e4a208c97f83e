using System.Linq;
using UnityEngine;
using Xunit;

public class LoadRoundTests : EngineTest
{
	[Fact]
	public void TheStageLoadsAndTheRoundStarts()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,5", "1@2,6"));
		foreach (var l in EngineHost.Log) System.Console.WriteLine(l.type + " " + l.message);
		System.Console.WriteLine(string.Join(",", EngineHost.LoadedScenes));
		foreach (var b in PlayFixture.Blocks) System.Console.WriteLine(b.name + " " + b.transform.position + " " + b.CurrentState);
		foreach (var b in PlayFixture.Balls) System.Console.WriteLine(b.name + " " + b.transform.position + " " + b.CurrentState);
		System.Console.WriteLine(PlayFixture.Car.transform.position + " " + PlayFixture.Car.CurrentState + " " + PlayFixture.Player.CurrentState);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(PlayManager.STATE.PLAY, PlayFixture.State);
	}
}
