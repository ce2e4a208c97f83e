/*
 * Each test sets up rows and a round through BlocksFixture, runs it on the engine host and checks
 * the outcome: a gun's splash near the paddle side, a stun freezing two enemy kinds, zero-HP
 * blocks ignoring hits, and an enemy whose stats come from the stage level's row and whose kill by
 * the ball scores and drops gold.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;
using P = Projectile;

// The rules the block jobs rest on.
public class BlockRulesTests : EngineTest
{
	[Fact]
	public void APaddleSideSplashReachesOnlyTheEnemySide()
	{
		Projectile<ProjectileNormal>("Shell", p => { p.speed = 10f; p.splashType = P.SPLASH_TYPE.None | P.SPLASH_TYPE.Destroy; p.splashRadius = 3f; p.damageType = P.DAMAGE_TYPE.Damage; });
		Prop<PropGun>(20, 100f, g =>
		{
			var shooter = new GameObject("Shooter").AddComponent<Shooter>();
			shooter.transform.SetParent(g.transform, false);
			shooter.projectileName = "Shell";
			g.shooters = new[] { shooter };
		});
		Prop<PropBox>(21, 100f);
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Round(new[] { "20@0,5", "10@0,-9", "21@2,-9" });
		float carHP = PlayFixture.HP(PlayFixture.Car);

		Hit(Get<PropGun>(), 10f);
		ProjectileNormal shell = null;
		// Waits up to 300 frames for the shell to reach z -8.5, near the row at -9 where the
		// Mohican and the box stand; the lambda also keeps the shell it found.
		Assert.True(EngineHost.RunUntil(() => (shell = All<ProjectileNormal>().FirstOrDefault()) != null && shell.transform.position.z <= -8.5f, 300));
		shell.SendMessage("OnTriggerEnter", Get<EnemyMohican>().GetComponent<Collider>());
		// The Mohican drops from 30 to 22 and the box, 2 away and inside the splash radius of 3,
		// from 100 to 96, while the car keeps its HP.
		Assert.Equal(22f, PlayFixture.HP(Get<EnemyMohican>()));
		Assert.Equal(96f, PlayFixture.HP(Get<PropBox>()));
		Assert.Equal(carHP, PlayFixture.HP(PlayFixture.Car));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AStunHoldsAnEnemyUntilItEnds()
	{
		Enemy<EnemyBoxRanged>(10, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.idleCycle = 0.1f; e.ProbabilityMoving = 100; e.moveRange = 1f; e.rangedAttackCycle = 100f; });
		Enemy<EnemyBox>(11, 30f, e => { e.aniClips.idles = new AnimationClip[1]; e.idleCycle = 0.1f; e.ProbabilityMoving = 100; e.moveRange = 1f; });
		Round(new[] { "10@-3,5", "11@3,5" });
		Enemy[] enemies = { Get<EnemyBoxRanged>(), Get<EnemyBox>() };

		foreach (Enemy e in enemies)
			e.SendMessage("TakeBuff", new GlobalDefines.BuffDelivery(new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.Stun, 1f, 1f)));
		// The checks at 0.5 and 0.9 seconds fall inside the stun and the one at 1.9 after it;
		// between the first two neither enemy's z may change.
		EngineHost.Run(0.5f);
		Assert.Equal("STUN", enemies[0].CurrentState.ToString());
		Assert.Equal("STUN", enemies[1].CurrentState.ToString());
		float[] z = enemies.Select(e => e.transform.position.z).ToArray();
		EngineHost.Run(0.4f);
		Assert.Equal(z, enemies.Select(e => e.transform.position.z).ToArray());
		EngineHost.Run(1f);
		Assert.All(enemies, e => Assert.NotEqual("STUN", e.CurrentState.ToString()));
		Assert.All(enemies, e => Assert.True(e.transform.position.z < 4.5f));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABlockAtHPZeroCannotBreak()
	{
		Prop<PropBox>(20, 0f);
		Kind<CannonRemote>(60, global::Block.TYPE.NONE, "Untagged");
		Row(new TableCannon.Data { id = 60, levelID = 60 });
		Row(new TableCannonLevel.Data { id = 60, level = 1 });
		Round(new[] { "20@0,5", "60@3,12" });
		var box = Get<PropBox>();
		var cannon = Get<CannonRemote>();

		Hit(box, 1000f);
		// Besides the 1000-damage hit, an instantDeath delivery from the ball is sent too; neither
		// may break a box that starts at 0 HP.
		box.SendMessage("TakeDamage", new GlobalDefines.DamageDelivery { sender = GlobalDefines.OBJECT_TYPE.Ball, instantDeath = true });
		Hit(cannon, 1000f);
		EngineHost.Run(2f);
		Assert.Equal(PropBox.STATE.IDLE, (PropBox.STATE)box.CurrentState);
		Assert.True(box.gameObject.activeSelf);
		Assert.True(cannon.gameObject.activeSelf);
		Assert.Equal(0f, PlayFixture.HP(box));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEnemyTakesTheStageLevelsRowAndTheBallsKillDropsAndScores()
	{
		Enemy<EnemyMohican>(10, 30f, e => e.moveSpeed = 0f);
		Row(new TableEnemyLevel.Data { id = 10, level = 2, hp = 15, meleePower = 9, rangedPower = 5, score = 200, dropMinCount = 2, dropMaxCount = 2 });
		GoldDrops();
		TableStage.DataStage stage = PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "10@0,5");
		// Level 2 on the stage makes the enemy take the level-2 row, whose hp 15 and meleePower 9
		// are checked below.
		stage.level = 2;
		PlayFixture.Round(1, true, stage);
		var enemy = Get<EnemyMohican>();
		Assert.Equal(15f, PlayFixture.HP(enemy));
		Assert.Equal(9f, SkillsFixture.Field<float>(enemy, "_meleePower"));

		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);
		Ball ball = PlayFixture.Balls[0];
		PlayFixture.Hit(ball, enemy);
		// The first ball hit takes 15 to 5, so a hit does 10 here; the second leaves 0, not -5,
		// and only the kill scores.
		Assert.Equal(5f, PlayFixture.HP(enemy));
		Assert.Equal(0, PlayFixture.Score.Score);
		PlayFixture.Hit(ball, enemy);
		Assert.Equal(0f, PlayFixture.HP(enemy));
		// 2 * 1.2f * 200 gives 480 after the cast to int.
		Assert.Equal((int)(2 * 1.2f * 200), PlayFixture.Score.Score);
		// dropMinCount and dropMaxCount are both 2, so exactly two drops appear.
		Assert.Equal(2, All<DropItem>().Length);
		EngineHost.Run(2f);
		Assert.False(enemy.gameObject.activeSelf);
	}
}
