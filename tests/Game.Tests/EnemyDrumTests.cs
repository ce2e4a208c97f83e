/*
 * Places a drum at x 0, z 5 that always rolls and a still box at x 1.5, z -9. It waits for the
 * drum to roll and explode past z -8, then checks that the car loses the enemy level's meleePower
 * of 7 while the box keeps its 30 hp.
 */
using UnityEngine;
using Xunit;
using static BlocksFixture;

// EnemyDrum readies, rolls down its lane and explodes at the paddle; the splash reaches only the paddle's side.
public class EnemyDrumTests : EngineTest
{
	[Fact]
	public void TheDrumRollsToThePaddleAndItsSplashSparesItsOwnSide()
	{
		// Moving has probability 0 and rolling 100, so each idle cycle of 0.2 seconds ends in a
		// roll.
		Enemy<EnemyDrum>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.idleCycle = 0.2f; e.probabilityMoving = 0; e.probabilityRolling = 100; e.readyRollDuration = 0.2f; e.rollSpeed = 10f; e.splashRadius = 3f; });
		Enemy<EnemyBox>(11, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.ProbabilityMoving = 0; });
		Round(new[] { "10@0,5", "11@1.5,-9" });
		var drum = Get<EnemyDrum>();
		float carHP = PlayFixture.HP(PlayFixture.Car);

		Assert.True(EngineHost.RunUntil(() => (EnemyDrum.STATE)drum.CurrentState == EnemyDrum.STATE.ROLL, 300));
		Assert.True(EngineHost.RunUntil(() => (EnemyDrum.STATE)drum.CurrentState == EnemyDrum.STATE.EXPLODE, 300));
		Assert.True(drum.transform.position.z < -8f);
		Assert.Equal(carHP - 7f, PlayFixture.HP(PlayFixture.Car));
		// The box is 1.5 units from the drum's lane, inside the 3-unit splash, yet keeps all 30
		// hp.
		Assert.Equal(30f, PlayFixture.HP(Get<EnemyBox>()));
		Assert.Empty(EngineHost.Exceptions);
	}
}
