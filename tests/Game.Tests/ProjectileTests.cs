/*
 * Each test registers its projectile prefabs and blocks through BlocksFixture before loading the
 * round, because the round builds its field from those rows and prefabs. A hit on the gun prop
 * makes it fire. The tests then wait for the projectile to exist, send OnTriggerEnter or
 * OnCollisionEnter to it themselves, and read the HP left. Hit amounts follow the level rows: the
 * gun's rangedPower is 4 and each enemy has 30 HP, so one hit leaves 26.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;
using P = Projectile;

// Shooters fire volleys of named projectiles: a piercing hockey stick that splashes where it stops, a wave that reflects
// off fences from where it heads, a shot that splashes every hit, and a time bomb that explodes where it is laid.
public class ProjectileTests : EngineTest
{
	/// <summary>
	/// Builds a Shooter child at the gun's origin, turned half round about y. As these tests show,
	/// that sends its shots toward +z, where the enemies stand.
	/// </summary>
	private static Shooter Gun(PropGun gun, string projectile)
	{
		var shooter = new GameObject(projectile + "Shooter").AddComponent<Shooter>();
		shooter.transform.SetParent(gun.transform, false);
		shooter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		shooter.projectileName = projectile;
		return shooter;
	}

	[Fact]
	public void AStickPiercesAndSplashesAndAWaveReflectsOffTheFence()
	{
		Projectile<ProjectileHockeyStick>("Stick", p => { p.speed = 10f; p.distance = 3f; p.piercingRate = 100f; p.splashType = P.SPLASH_TYPE.Destroy; p.splashRadius = 1.5f; p.damageType = P.DAMAGE_TYPE.Damage; });
		Projectile<ProjectileReflection>("Wave", p => { p.speed = 10f; p.detectFenceCollision = true; p.damageType = P.DAMAGE_TYPE.Damage; });
		Prop<PropGun>(20, 100f, g => { g.shootingDuration = 0.1f; g.shooters = new[] { Gun(g, "Stick"), Gun(g, "Wave") }; });
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Round(new[] { "20@0,5", "10@0,7", "10@-3,8" });
		Enemy[] enemies = All<EnemyMohican>().OrderBy(e => e.GetMapBlockIndex()).ToArray();

		Hit(Get<PropGun>(), 10f);
		EngineHost.RunUntil(() => All<ProjectileHockeyStick>().Length > 0, 120);
		var stick = All<ProjectileHockeyStick>()[0];
		var wave = All<ProjectileReflection>()[0];
		// With piercingRate 100 the stick goes on through the enemy. The hit costs 4 (30 to 26),
		// and the splash where it stops after its distance of 3 costs another 4 (to 22).
		stick.SendMessage("OnTriggerEnter", enemies[0].GetComponent<Collider>());
		Assert.Equal(26f, PlayFixture.HP(enemies[0]));
		Assert.True(EngineHost.RunUntil(() => !stick.gameObject.activeSelf, 60));
		Assert.Equal(22f, PlayFixture.HP(enemies[0]));

		Collider fence = GameObject.Find("FenceTop").GetComponent<Collider>();
		// The contact sits at the top fence with a back-facing (-z) normal, so the reflected wave
		// turns to head toward -z.
		wave.SendMessage("OnCollisionEnter", new Collision(fence, new ContactPoint(new Vector3(0f, 0.5f, 15f), Vector3.back)));
		Assert.True(wave.transform.forward.z < 0f);
		// The wave is given the enemy's ENEMY_PHYSICS collider rather than its root trigger. The
		// hit costs 4, and the wave is then put away.
		wave.SendMessage("OnCollisionEnter", new Collision(enemies[1].GetComponentsInChildren<Collider>().First(c => c.CompareTag("ENEMY_PHYSICS"))));
		Assert.Equal(26f, PlayFixture.HP(enemies[1]));
		Assert.False(wave.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AStickThatCannotPierceHurtsTheEnemyThatStopsIt()
	{
		// Without piercingRate set, the stick is expected to stop at the enemy it meets, hurt it
		// once and then be put away.
		Projectile<ProjectileHockeyStick>("Stick", p => { p.speed = 10f; p.damageType = P.DAMAGE_TYPE.Damage; });
		Prop<PropGun>(20, 100f, g => g.shooters = new[] { Gun(g, "Stick") });
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Round(new[] { "20@0,5", "10@0,7" });

		Hit(Get<PropGun>(), 10f);
		Assert.True(EngineHost.RunUntil(() => All<ProjectileHockeyStick>().Length > 0, 120));
		var stick = All<ProjectileHockeyStick>()[0];
		stick.SendMessage("OnTriggerEnter", Get<EnemyMohican>().GetComponent<Collider>());
		Assert.Equal(26f, PlayFixture.HP(Get<EnemyMohican>()));
		Assert.True(EngineHost.RunUntil(() => !stick.gameObject.activeSelf, 60));
	}

	[Fact]
	public void AWaveBouncesOffTwoFencesFromWhereItHeads()
	{
		Projectile<ProjectileReflection>("Wave", p => { p.speed = 10f; p.detectFenceCollision = true; });
		Prop<PropGun>(20, 100f, g => g.shooters = new[] { Gun(g, "Wave") });
		Round(new[] { "20@0,5" });
		// At 225° this shooter heads (+0.71, +0.71) in the world, so the wave reaches the right
		// fence (x ≥ 6.5). The left-facing normal there flips x, giving (-0.71, +0.71); the back
		// normal at the top fence then flips z, leaving the asserted (-0.71, -0.71).
		Get<PropGun>().shooters[0].transform.localRotation = Quaternion.Euler(0f, 225f, 0f);
		Hit(Get<PropGun>(), 10f);
		ProjectileReflection wave = null;
		// Bounce reads wave only when it is called, so it must run after RunUntil has set wave. It
		// hands the wave a contact at its own position with the given normal.
		void Bounce(string fence, Vector3 normal) => wave.SendMessage("OnCollisionEnter", new Collision(GameObject.Find(fence).GetComponent<Collider>(), new ContactPoint(wave.transform.position, normal)));
		Assert.True(EngineHost.RunUntil(() => (wave = All<ProjectileReflection>().FirstOrDefault()) != null && wave.transform.position.x >= 6.5f, 300));
		Bounce("FenceRight", Vector3.left);
		Assert.True(EngineHost.RunUntil(() => wave.transform.position.z >= 14.5f, 300));
		Bounce("FenceTop", Vector3.back);
		Assert.Equal(-0.71f, wave.transform.forward.x, 2);
		Assert.Equal(-0.71f, wave.transform.forward.z, 2);
	}

	[Fact]
	public void AShotThatSplashesEveryHitHurtsTheEnemiesAroundTheOneItMeets()
	{
		Projectile<ProjectileNormal>("Burst", p => { p.speed = 10f; p.splashType = P.SPLASH_TYPE.EveryHit; p.splashRadius = 3f; p.damageType = P.DAMAGE_TYPE.Damage; });
		Prop<PropGun>(20, 100f, g => g.shooters = new[] { Gun(g, "Burst") });
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Round(new[] { "20@0,5", "10@0,11", "10@2,11" });

		Hit(Get<PropGun>(), 10f);
		ProjectileNormal shot = null;
		// shot is assigned inside the condition, so after RunUntil it holds the projectile found
		// there. z ≥ 10.5 puts it just short of the enemies at z 11.
		Assert.True(EngineHost.RunUntil(() => (shot = All<ProjectileNormal>().FirstOrDefault()) != null && shot.transform.position.z >= 10.5f, 300));
		shot.SendMessage("OnTriggerEnter", All<EnemyMohican>()[0].GetComponent<Collider>());
		// The enemy at x 2 is 2 away from the one the shot meets, inside the splash radius of 3.
		// The test expects each enemy to end at 26, one loss of 4 apiece.
		Assert.Equal(new[] { 26f, 26f }, All<EnemyMohican>().Select(e => PlayFixture.HP(e)));
	}

	[Fact]
	public void ATimeBombLaidByTheSumoSplashesOnlyThePaddleSide()
	{
		// Seeds the engine's random numbers so the sumo's run goes the same way each time.
		Random.InitState(9);
		Projectile<ProjectileTimeBomb>("Bomb", p => { p.explosionDuration = 0.3f; p.splashType = P.SPLASH_TYPE.Destroy; p.splashRadius = 30f; p.damageType = P.DAMAGE_TYPE.Damage; });
		Enemy<EnemySumo>(10, 30f, e => { e.moveSpeed = 0f; e.skillCycle = 0.1f; e.flipFloorProjectileName = "Bomb"; e.flipFloorCountAtOnce = 1; });
		Round(new[] { "10@0,5" });
		var sumo = Get<EnemySumo>();
		float carHP = PlayFixture.HP(PlayFixture.Car);

		Assert.True(EngineHost.RunUntil(() => (EnemySumo.STATE)sumo.CurrentState == EnemySumo.STATE.FLIP_FLOOR, 600));
		sumo.SendMessage("OnAnimationEvent_LaunchFlipFloor");
		var bomb = All<ProjectileTimeBomb>().Single();
		// The bomb lies at z -11, on the paddle's side. Its explosion costs the car 3, the
		// enemies' rangedPower. The sumo keeps all 30 HP, though it stands 16 away, within the
		// radius of 30.
		Assert.Equal(-11f, bomb.transform.position.z);
		Assert.True(EngineHost.RunUntil(() => !bomb.gameObject.activeSelf, 60));
		Assert.Equal(carHP - 3f, PlayFixture.HP(PlayFixture.Car));
		Assert.Equal(30f, PlayFixture.HP(sumo));
		Assert.Empty(EngineHost.Exceptions);
	}
}
