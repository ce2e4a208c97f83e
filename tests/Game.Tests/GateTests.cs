/*
 * A gate with 50 HP and a 0.5 second cycle spawns its box in place, and breaking it spawns its two
 * die blocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// GateSelfSummons spawns its blocks in turn every cycle, and its die blocks when it breaks.
public class GateTests : EngineTest
{
	[Fact]
	public void TheGateSpawnsEveryCycleAndMoreWhenItDies()
	{
		Enemy<EnemyBox>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.ProbabilityMoving = 0; });
		Enemy<EnemyMohican>(11, 30f, e => e.moveSpeed = 0f);
		Kind<GateSelfSummons>(30, global::Block.TYPE.GATE, "GATE");
		Row(new TableGate.Data { id = 30, hp = 50f, spawnBlockIDs = new[] { 10 }, spawnBlockIDsWhenDie = new[] { 11, 11 }, spawnCycle = 0.5f });
		Round(new[] { "30@0,8" });
		var gate = Get<GateSelfSummons>();

		// Running 1.1 seconds at a 0.5 second cycle gives spawns at 0.5 and 1.0, so there are two
		// boxes, both at the gate's z of 8.
		EngineHost.Run(1.1f);
		Assert.Equal(2, All<EnemyBox>().Length);
		Assert.All(All<EnemyBox>(), b => Assert.Equal(8f, b.transform.position.z));
		Assert.Empty(All<EnemyMohican>());

		Hit(gate, 20f);
		Assert.Equal(30f, PlayFixture.HP(gate));
		// The 20 and then 30 damage take the gate's 50 HP to zero.
		Hit(gate, 30f);
		Assert.Equal(2, All<EnemyMohican>().Length);
		EngineHost.Run(2f);
		Assert.False(gate.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
