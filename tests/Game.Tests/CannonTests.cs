/*
 * Builds cannon block 60 with a "Shell" arc projectile and the cannon's table rows, plus a
 * controller wave that cycles every 0.5 seconds with launch probability 100 and one cannon. It
 * places the cannon at x 0, z 14. The test then follows the cannon through AIM and LAUNCH and the
 * shell until it lands.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// The stage's CannonController wave makes its CannonRemotes aim (an arc drawn to the paddle line) and fire every cycle.
public class CannonTests : EngineTest
{
	[Fact]
	public void TheControllerMakesTheCannonAimAndFireAnArcAtThePaddleLine()
	{
		Projectile<ProjectileArc>("Shell", p => { p.maxHeight = 3f; p.gameObject.AddComponent<LineRenderer>(); });
		Kind<CannonRemote>(60, global::Block.TYPE.NONE, "Untagged", c => { c.projectileName = "Shell"; c.aimDuration = 0.3f; });
		Row(new TableCannon.Data { id = 60, levelID = 60 });
		Row(new TableCannonLevel.Data { id = 60, level = 1, rangedPower = 5f });
		Row(new TableCannonControllerWave.Data { id = 1, cycleSec = 0.5f, launchProbability = 100, minCannonCount = 1, maxCannonCount = 1, cannonballMinTime = 1f, cannonballMaxTime = 1f });
		var stage = PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "60@0,14");
		stage.startCannonControllerWaveID = 1;
		PlayFixture.Round(1, true, stage);
		var cannon = Get<CannonRemote>();

		// While the cannon aims, the shell already exists and its LineRenderer is enabled, showing
		// the arc before the shot.
		Assert.True(EngineHost.RunUntil(() => (CannonRemote.STATE)cannon.CurrentState == CannonRemote.STATE.AIM, 120));
		var shell = Object.FindObjectOfType<ProjectileArc>();
		Assert.True(shell.GetComponent<LineRenderer>().enabled);
		Assert.True(EngineHost.RunUntil(() => (CannonRemote.STATE)cannon.CurrentState == CannonRemote.STATE.LAUNCH, 60));
		// The launch comes from the clip's animation event, sent here by hand; the shell is in
		// MOVE straight after it.
		cannon.SendMessage("OnAnimationEvent_Launch");
		Assert.Equal(ProjectileArc.STATE.MOVE, (ProjectileArc.STATE)shell.CurrentState);
		Assert.True(EngineHost.RunUntil(() => !shell.gameObject.activeSelf, 120));
		// The shell deactivates when it lands, and a z between -11.5 and -10.5 puts that landing
		// at the paddle line.
		Assert.InRange(shell.transform.position.z, -11.5f, -10.5f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
