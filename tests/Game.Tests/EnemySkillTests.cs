/*
 * Two tests of the skill enemies. The first seeds Unity's random, steps 600 frames and records
 * every state five enemies pass through; it requires both skills of each enemy, a summoned box,
 * and a Guard that has walked forward. The second freezes the enemies with long skill cycles and
 * fires each skill by its animation event, measuring the car's hp loss. It then checks the Nurse's
 * cure and her summon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// Guard, Hiphop, Nurse, Sumo and Wrestler walk down their lanes and turn to one of their two skills each skill cycle
// (the Wrestler's defense passes at once and shows as its shield effect).
public class EnemySkillTests : EngineTest
{
	[Fact]
	public void SkillEnemiesUseBothTheirSkillsAndTheGuardSummons()
	{
		// A fixed seed draws the same skill choices on every run, so the 600 frames reach the same
		// states each time.
		Random.InitState(9);
		Enemy<EnemyBox>(12, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.ProbabilityMoving = 0; });
		// The spawn point sits 3 units behind the Guard in local z; summoned block 12 is the box,
		// and the spawn z range of -20 to 20 covers the whole field.
		Enemy<EnemyGuard>(10, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; e.trSpawnPositions = new[] { new GameObject("Spawn").transform }; e.trSpawnPositions[0].SetParent(e.transform); e.trSpawnPositions[0].localPosition = new Vector3(0f, 0f, -3f); e.summonedBlockIDs = new[] { 12 }; e.minSpawnZPosition = -20f; e.maxSpawnZPosition = 20f; });
		Enemy<EnemyHiphop>(11, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; });
		Enemy<EnemyNurse>(13, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; });
		Enemy<EnemySumo>(14, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; e.flipFloorCountAtOnce = 0; });
		Enemy<EnemyWrestler>(15, 30f, e => { e.moveSpeed = 0.5f; e.skillCycle = 0.3f; });
		Round(new[] { "10@-6,10", "11@-3,10", "13@0,10", "14@3,10", "15@6,10" });
		// Boxes have no skills and are left out of the record.
		Enemy[] enemies = All<Enemy>().Where(e => !(e is EnemyBox)).ToArray();
		var seen = enemies.ToDictionary(e => e, e => new HashSet<string>());

		for (int i = 0; i < 600; i++)
		{
			EngineHost.Step();
			foreach (Enemy e in enemies)
			{
				seen[e].Add(e.CurrentState.ToString());
				if (e is EnemyWrestler w && w.fxDefense.isPlaying)
					seen[e].Add("DEFENSE");
			}
		}

		Assert.Subset(seen[Get<EnemyGuard>()], new HashSet<string> { "SUMMON", "QUAKE" });
		Assert.Subset(seen[Get<EnemyHiphop>()], new HashSet<string> { "LAUNCH_SOUNDWAVE", "DISRESPECT" });
		Assert.Subset(seen[Get<EnemyNurse>()], new HashSet<string> { "CURE", "USE_DEFIBRILATOR" });
		Assert.Subset(seen[Get<EnemySumo>()], new HashSet<string> { "LAUNCH_SPIRITS", "FLIP_FLOOR" });
		Assert.Subset(seen[Get<EnemyWrestler>()], new HashSet<string> { "DEFENSE", "HIT_GROUND" });
		// No box is placed in this round, so an active box can only be one the Guard summoned.
		Assert.Contains(All<EnemyBox>(), b => b.gameObject.activeSelf);
		// The Guard started at z 10, so a smaller z shows it walked toward the paddle.
		Assert.True(Get<EnemyGuard>().transform.position.z < 10f);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The skills land through the clips' animation events, which the host sends: the shooters' volleys hurt the
	// paddle (the Guard's quake does too: HitVolumesTests), the Nurse cures her side and summons behind herself (she faces the paddle).
	[Fact]
	public void TheSkillsHurtThePaddleAndTheNurseHelpsHerSide()
	{
		Enemy<EnemyBox>(12, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.ProbabilityMoving = 0; });
		// A skill cycle of 100 seconds keeps the state machines from choosing skills during the
		// test, and a moveSpeed of 0 keeps every position fixed.
		Enemy<EnemyNurse>(13, 30f, e => { e.moveSpeed = 0f; e.skillCycle = 100f; e.cureRadius = 2f; e.trSpawnPositions = new[] { new GameObject("Spawn").transform }; e.trSpawnPositions[0].SetParent(e.transform); e.trSpawnPositions[0].localPosition = new Vector3(0f, 0f, -3f); e.summonedBlockIDs = new[] { 12 }; e.minSpawnZPosition = -20f; e.maxSpawnZPosition = 20f; });
		Enemy<EnemyHiphop>(11, 30f, e => { e.moveSpeed = 0f; e.skillCycle = 100f; e.soundWaveShooter = SkillsFixture.Shooter(e); e.disrespectShooter = SkillsFixture.Shooter(e); });
		Enemy<EnemySumo>(14, 30f, e => { e.moveSpeed = 0f; e.skillCycle = 100f; e.spiritsShooter = SkillsFixture.Shooter(e); });
		Enemy<EnemyWrestler>(15, 30f, e => { e.moveSpeed = 0f; e.skillCycle = 100f; e.hitGroundShooter = SkillsFixture.Shooter(e); e.fxHitGrounds = new ParticleSystem[0]; });
		Round(new[] { "11@-6,10", "13@0,10", "12@1.5,10", "14@4,10", "15@6,10" });
		Collider car = PlayFixture.Car.GetComponent<Collider>();
		// Launch sends the event and steps two frames so the volley spawns and moves. It asserts
		// that each bolt is nearer the paddle than the shooter, delivers each bolt's trigger with
		// the car's collider, and returns the car's hp loss.
		float Launch(Enemy e, string animationEvent)
		{
			float hp = PlayFixture.HP(PlayFixture.Car);
			e.SendMessage(animationEvent);
			EngineHost.Step();
			EngineHost.Step();
			foreach (ProjectileNormal bolt in All<ProjectileNormal>())
			{
				Assert.True(bolt.transform.position.z < e.transform.position.z);
				bolt.SendMessage("OnTriggerEnter", car);
			}
			return hp - PlayFixture.HP(PlayFixture.Car);
		}

		// Each volley costs 3, the rangedPower of the enemy level rows.
		Assert.Equal(3f, Launch(Get<EnemyHiphop>(), "OnAnimationEvent_LaunchSoundWave"));
		Assert.Equal(3f, Launch(Get<EnemyHiphop>(), "OnAnimationEvent_LaunchDisrespect"));
		Assert.Equal(3f, Launch(Get<EnemySumo>(), "OnAnimationEvent_LaunchSpirits"));
		Assert.Equal(3f, Launch(Get<EnemyWrestler>(), "OnAnimationEvent_LaunchFireStone"));

		var nurse = Get<EnemyNurse>();
		var box = Get<EnemyBox>();
		// The box drops from 30 to 20 and the Nurse to 28. The box is 1.5 units from the Nurse,
		// inside her 2-unit cure radius, and the cure raises it to 23 and her back to 30.
		Hit(box, 10f, GlobalDefines.OBJECT_TYPE.Prop);
		Hit(nurse, 2f, GlobalDefines.OBJECT_TYPE.Prop);
		nurse.SendMessage("OnAnimationEvent_Cure");
		Assert.Equal(23f, PlayFixture.HP(box));
		Assert.Equal(30f, PlayFixture.HP(nurse));
		nurse.SendMessage("OnAnimationEvent_UseDefibrilator");
		// The Nurse stands at z 10, and the box appears at z 13 from a spawn point 3 units behind
		// her in local z, which confirms she faces the paddle.
		Assert.Contains(All<EnemyBox>(), b => b != box && b.transform.position == new Vector3(0f, 0f, 13f));
	}
}
