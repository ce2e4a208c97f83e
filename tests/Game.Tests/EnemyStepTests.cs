/*
 * Both enemy rows get 30 HP, a 100 percent move chance and a move range of 1, and both start at z
 * 5. The box must step forward within two seconds, while the can holds still until a 10 HP hit
 * wakes it.
 */
using UnityEngine;
using Xunit;
using static BlocksFixture;

// EnemyBox, EnemyGarbageCan and EnemyBoxRanged idle, then step forward by their move range; the can sleeps until hit.
public class EnemyStepTests : EngineTest
{
	[Fact]
	public void BoxesStepForwardAndTheGarbageCanOnlyOnceHit()
	{
		Enemy<EnemyBox>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.idleCycle = 0.2f; e.ProbabilityMoving = 100; e.moveRange = 1f; });
		Enemy<EnemyGarbageCan>(11, 30f, e => { e.idleCycle = 0.2f; e.ProbabilityMoving = 100; e.moveRange = 1f; });
		Round(new[] { "10@-4,5", "11@4,5" });
		var box = Get<EnemyBox>();
		var can = Get<EnemyGarbageCan>();

		EngineHost.Run(2f);
		// From z 5 with a move range of 1, reaching z 3 or less takes at least two steps.
		Assert.True(box.transform.position.z <= 3f);
		Assert.Equal(5f, can.transform.position.z);
		Assert.Equal(EnemyGarbageCan.STATE.SLEEP, (EnemyGarbageCan.STATE)can.CurrentState);

		Hit(can, 10f);
		Assert.Equal(EnemyGarbageCan.STATE.TAKE_DAMAGE_ON_SLEEP, (EnemyGarbageCan.STATE)can.CurrentState);
		EngineHost.Run(3f);
		Assert.True(can.transform.position.z <= 3f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
