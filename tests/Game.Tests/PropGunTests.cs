/*
 * Sets up a gun prop with one Shooter and a still enemy, hits the gun, and checks the volley, one
 * bullet's damage and the gun's return to idle.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// A hit PropGun turns to shooting: its shooters fire volleys of the paddle's side projectiles for a while.
public class PropGunTests : EngineTest
{
	[Fact]
	public void AHitGunFiresVolleysThatHitEnemies()
	{
		Projectile<ProjectileNormal>("Bullet", p => { p.speed = 10f; p.damageType = global::Projectile.DAMAGE_TYPE.Damage; });
		Prop<PropGun>(20, 100f, p =>
		{
			var shooter = new GameObject("Shooter").AddComponent<Shooter>();
			shooter.transform.SetParent(p.transform, false);
			shooter.projectileName = "Bullet";
			shooter.shotCount = 3;
			// Three shots 0.1 s apart fit inside the 0.9 s run below, so all three bullets exist
			// when they are counted.
			shooter.shotCycle = 0.1f;
			p.shooters = new[] { shooter };
			p.shootingDuration = 1f;
		});
		Enemy<EnemyBox>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.ProbabilityMoving = 0; });
		Round(new[] { "20@0,5", "10@0,0" });
		var gun = Get<PropGun>();

		Hit(gun, 10f);
		EngineHost.Run(0.9f);
		var bullets = All<ProjectileNormal>();
		Assert.Equal(3, bullets.Length);
		var enemy = Get<EnemyBox>();
		bullets[0].SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.Equal(26f, PlayFixture.HP(enemy));
		Assert.False(bullets[0].gameObject.activeSelf);
		EngineHost.Run(1f);
		// The extra second outlasts the 1 s shootingDuration, so the gun has left its shooting
		// state.
		Assert.Equal(PropGun.STATE.IDLE, (PropGun.STATE)gun.CurrentState);
		Assert.Empty(EngineHost.Exceptions);
	}
}
