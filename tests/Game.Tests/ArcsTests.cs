/*
 * Builds one round in which two skills share a Shell arc prefab, lines both enemies up with the
 * paddle, plays both skills, runs past their flight time, then checks the arcs, each enemy's HP
 * and the host's exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Skills that lob a ProjectileArc ahead of the paddle: it lands on its target and splashes the enemies there.
public class ArcsTests : EngineTest
{
	[Fact]
	public void ArcsLandOnTheirTargetAndSplashEnemies()
	{
		SkillsFixture.Round(() =>
		{
			EngineHost.Prefab("Projectiles/Shell", () =>
			{
				var go = new GameObject("Shell");
				go.AddComponent<SphereCollider>();
				var arc = go.AddComponent<ProjectileArc>();
				arc.maxHeight = 5f;
				arc.hitType = ProjectileArc.HIT_TYPE.Ground;
				arc.splashType = Projectile.SPLASH_TYPE.Destroy;
				arc.splashRadius = 2f;
				arc.damageType = Projectile.DAMAGE_TYPE.Damage;
				return go;
			});
			SkillsFixture.Skill<SkillCannon>(70, Skill.TYPE.Normal, new TableSkillCannon.Data { level = 1, power = 3f }, s =>
			{
				s.projectileName = "Shell";
				s.launchDistance = 5f;
				s.projectileFlightTime = 1f;
			});
			SkillsFixture.Skill<SkillHomeRunBall>(71, Skill.TYPE.Normal, new TableSkillHomeRunBall.Data { level = 1, power = 4f }, s =>
			{
				s.projectileName = "Shell";
				s.launchDistance = 8f;
				s.projectileFlightTime = 1f;
			});
		}, stages: PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@-5,10", "1@5,10"));
		Vector3 paddle = PlayFixture.Car.transform.position;
		Enemy[] enemies = PlayFixture.Blocks.OfType<Enemy>().ToArray();
		enemies[0].transform.position = new Vector3(paddle.x, paddle.y, 5f);
		// The second enemy stands 8 ahead of the paddle along z, the home-run ball's launch
		// distance of 8.
		enemies[1].transform.position = paddle + new Vector3(0f, 0f, 8f);
		Assert.True(SkillsFixture.Play(70));
		EngineHost.Step();
		// The test sends the cannon's launch animation event itself; the home-run ball is expected
		// in the air right after Play, as the count of 2 arcs shows.
		Object.FindObjectOfType<SkillCannon>().SendMessage("OnAnimationEvent_Launch");
		Assert.True(SkillsFixture.Play(71));
		Assert.Equal(2, Object.FindObjectsOfType<ProjectileArc>().Length);
		// 1.2 seconds outlasts the 1 second flight time both skills set, so every arc should have
		// landed and been removed.
		EngineHost.Run(1.2f);
		Assert.Empty(Object.FindObjectsOfType<ProjectileArc>());
		Assert.Equal(new[] { 7f, 6f }, enemies.Select(e => PlayFixture.HP(e)));
		Assert.Empty(EngineHost.Exceptions);
	}
}
