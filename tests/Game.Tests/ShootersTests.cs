/*
 * Gives five skills a child Shooter each, plays them together and steers the shots into one enemy;
 * a second test checks a car-unique tank launch firing by itself on its cooldown.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Skills that fire their child Shooter: each launches a projectile from the paddle that damages the enemy it meets; the
// car's own tank launch fires by itself every cooldown.
public class ShootersTests : EngineTest
{
	[Fact]
	public void ShootersFireProjectilesThatHurtEnemies()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillAngry>(60, Skill.TYPE.Normal, new TableSkillAngry.Data { level = 1, power = 1f }, s => SkillsFixture.Shooter(s));
			SkillsFixture.Skill<SkillPowerServe>(61, Skill.TYPE.Normal, new TableSkillPowerServe.Data { level = 1, power = 1f }, s => SkillsFixture.Shooter(s));
			SkillsFixture.Skill<SkillLaunchElectric>(62, Skill.TYPE.Normal, new TableSkillLaunchElectric.Data { level = 1, hpDamageRatio = 0.1f }, s => SkillsFixture.Shooter(s));
			SkillsFixture.Skill<SkillRockSmashing>(63, Skill.TYPE.Normal, new TableSkillRockSmashing.DataRockSmashing { level = 1, power = 1f }, s => SkillsFixture.Shooter(s));
			SkillsFixture.Skill<SkillTankLaunch>(64, Skill.TYPE.Normal, new TableSkillTankLaunch.Data { level = 1, power = 1f, coolTime = 2f }, s => SkillsFixture.Shooter(s));
		}, stages: PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,10", "1@3,10"));
		foreach (int id in new[] { 60, 61, 62, 63, 64 })
			Assert.True(SkillsFixture.Play(id));
		// One step lets each of the five skills fire a single Bolt, so five shots exist.
		EngineHost.Step();
		ProjectileNormal[] shots = Object.FindObjectsOfType<ProjectileNormal>();
		Assert.Equal(5, shots.Length);
		Enemy enemy = PlayFixture.Blocks.OfType<Enemy>().First(e => e.transform.position.x == 0f);
		Collider body = enemy.GetComponent<Collider>();
		// On each step, any active shot within 0.5 units of the enemy's bounds (squared distance
		// under 0.25) gets a trigger hit; the loop stops when every shot is gone or after 300
		// steps.
		Assert.True(EngineHost.RunUntil(() =>
		{
			foreach (ProjectileNormal shot in shots.Where(s => s.gameObject.activeSelf && body.bounds.SqrDistance(s.transform.position) < 0.25f))
				shot.SendMessage("OnTriggerEnter", body);
			return shots.All(s => !s.gameObject.activeSelf);
		}, 300));
		// Compared to three decimal places, since HP is a float.
		Assert.Equal(5f, SkillsFixture.Field<float>(enemy, "_hp"), 3);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheCarsOwnTankLaunchFiresAVolleyEveryCooldown()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillTankLaunch>(64, Skill.TYPE.CarUnique, new TableSkillTankLaunch.Data { level = 1, power = 1f, coolTime = 2f }, s => SkillsFixture.Shooter(s));
			// Pointing the first car row at skill 64 makes the car own the tank launch.
			PlayFixture.Table<TableCar>().listData[0].skillID = 64;
		});
		EngineHost.Run(1.9f);
		Assert.Empty(Object.FindObjectsOfType<ProjectileNormal>());
		// With a 2 s cooldown, 4.2 s in all spans two cooldowns, so two Bolts are in play.
		EngineHost.Run(2.3f);
		Assert.Equal(2, Object.FindObjectsOfType<ProjectileNormal>().Length);
	}
}
