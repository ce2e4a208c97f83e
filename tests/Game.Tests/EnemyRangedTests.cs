/*
 * Builds an arc projectile that splashes with Destroy and damages, and a still ranged box at x 0,
 * z 5 that attacks every 0.5 seconds. Once the box enters RANGED_ATTACK, the test sends the launch
 * animation event by hand and waits for the arc to land and deactivate.
 */
using UnityEngine;
using Xunit;
using static BlocksFixture;

// EnemyBoxRanged fires an arc projectile at the paddle line of its column every ranged cycle.
public class EnemyRangedTests : EngineTest
{
	[Fact]
	public void TheRangedBoxLobsAnArcThatLandsOnThePaddle()
	{
		Projectile<ProjectileArc>("Arc", p => { p.maxHeight = 3f; p.splashType = global::Projectile.SPLASH_TYPE.Destroy; p.splashRadius = 2f; p.damageType = global::Projectile.DAMAGE_TYPE.Damage; });
		Enemy<EnemyBoxRanged>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.idleCycle = 0.2f; e.ProbabilityMoving = 0; e.rangedAttackCycle = 0.5f; e.projectileName = "Arc"; e.projectileFlightTime = 1f; });
		Round(new[] { "10@0,5" });
		var enemy = Get<EnemyBoxRanged>();
		float carHP = PlayFixture.HP(PlayFixture.Car);

		Assert.True(EngineHost.RunUntil(() => (EnemyBoxRanged.STATE)enemy.CurrentState == EnemyBoxRanged.STATE.RANGED_ATTACK, 300));
		// The projectile is only created by this animation event, so it is sent as soon as the
		// attack state is reached.
		enemy.SendMessage("OnAnimationEvent_LaunchProjectile");
		var arc = Object.FindObjectOfType<ProjectileArc>();
		Assert.Equal(ProjectileArc.STATE.MOVE, (ProjectileArc.STATE)arc.CurrentState);
		Assert.True(EngineHost.RunUntil(() => !arc.gameObject.activeSelf, 120));
		// 3 is the rangedPower in the enemy level rows of BlocksFixture, so the car takes that
		// much from one arc.
		Assert.Equal(carHP - 3f, PlayFixture.HP(PlayFixture.Car));
		Assert.Empty(EngineHost.Exceptions);
	}
}
