/*
 * Each test registers gimmick kinds and lays a round whose trailing strings link map blocks. It
 * then sends OnTriggerEnter straight to a gimmick with the ball's or an enemy's collider instead
 * of moving anything, and checks HP, positions and removed objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// Gimmicks act on the blocks Stage links to them: a button sets off its bomb, a switch slides its fence, a teleport
// sends what enters it out of its partner.
public class GimmickTests : EngineTest
{
	// The ball's own collider is the one that meets gimmicks: a teleport takes the Ball from the collider's object.
	private static Collider Ball
	{
		get
		{
			// The tag is set on every read, before the collider is handed out.
			PlayFixture.Balls[0].tag = "BALL_PHYSICS";
			return PlayFixture.Balls[0].GetComponent<Collider>();
		}
	}

	[Fact]
	public void AButtonSetsOffItsBombWhoseSplashHitsTheEnemySide()
	{
		Kind<GimmickButton>(40, global::Block.TYPE.GIMMICK, "GIMMICK", g => g.operationOnce = true);
		Kind<GimmickButtonBomb>(41, global::Block.TYPE.GIMMICK, "GIMMICK", g => { g.power = 12f; g.explosionRadius = 2f; });
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Round(new[] { "40@-4,0", "41@3,5", "10@4,5" }, "1>2");

		Get<GimmickButton>().SendMessage("OnTriggerEnter", Ball);
		// The enemy at (4,5) lies 1 unit from the bomb at (3,5), inside radius 2, so its 30 HP
		// drops by power 12 to 18.
		Assert.Equal(18f, PlayFixture.HP(Get<EnemyMohican>()));
		Assert.Empty(All<GimmickButtonBomb>());
		Assert.Empty(All<GimmickButton>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ASwitchSlidesItsFenceOpenAndShut()
	{
		Kind<GimmickSwitch>(40, global::Block.TYPE.GIMMICK, "GIMMICK", g => g.gameObject.AddComponent<MeshRenderer>());
		Kind<GimmickSwitchFence>(41, global::Block.TYPE.GIMMICK, "GIMMICK", g => { g.type = GimmickSwitchFence.SWITCH_TYPE.MOVING; g.moveDistance = 2f; g.moveSpeed = 4f; });
		Round(new[] { "40@-4,0", "41@3,5" }, "1>2");
		var fence = Get<GimmickSwitchFence>();
		// The fence starts at x 1, 2 short of its placed x of 3; the switch moves it by its move
		// distance of 2 and back again.
		Assert.Equal(1f, fence.transform.position.x);

		Get<GimmickSwitch>().SendMessage("OnTriggerEnter", Ball);
		EngineHost.Run(1f);
		// Moving 2 units at speed 4 takes 0.5 seconds, so one second is enough to finish and go
		// idle.
		Assert.Equal(3f, fence.transform.position.x, 3);
		Assert.Equal(GimmickSwitchFence.STATE.IDLE, (GimmickSwitchFence.STATE)fence.CurrentState);
		Get<GimmickSwitch>().SendMessage("OnTriggerEnter", Ball);
		EngineHost.Run(1f);
		Assert.Equal(1f, fence.transform.position.x, 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATeleportSendsAnEnemyAndTheBallOutOfItsPartner()
	{
		Kind<GimmickTeleport>(40, global::Block.TYPE.GIMMICK, "GIMMICK");
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Round(new[] { "40@-4,0", "40@4,6", "10@-4,1" }, "1>2", "2>1");
		// Sorting by map block index makes teleports[0] the first one listed, at (-4,0).
		var teleports = All<GimmickTeleport>().OrderBy(t => t.GetMapBlockIndex()).ToArray();
		var enemy = Get<EnemyMohican>();

		teleports[0].SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.Equal(new Vector3(4f, 0f, 6f), enemy.transform.position);
		teleports[1].SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		// An enemy entering the partner right after arriving stays put instead of going back.
		Assert.Equal(new Vector3(4f, 0f, 6f), enemy.transform.position);
		teleports[1].SendMessage("OnTriggerEnter", Ball);
		Assert.Equal(new Vector3(-4f, 0.5f, 0f), PlayFixture.Balls[0].transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}
}
