/*
 * Plays the round's skill PlayFixture.SkillID and the launch-bullet skill 100 from the paddle,
 * sends damage to the car, and fires the bullet into the stage's one enemy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Skills that act through the paddle: the shield takes the damage first, the launch bullet fires the car's shooters.
public class ShieldAndBulletTests : EngineTest
{
	[Fact]
	public void TheShieldTakesDamageFirstAndTheBulletsHurtEnemies()
	{
		SkillsFixture.Round(() => SkillsFixture.Skill<SkillLaunchBullet>(100, Skill.TYPE.Normal, new TableSkillLaunchBullet.Data { level = 1, power = 2f }),
			stages: PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,10"));
		Car car = PlayFixture.Car;
		Assert.True(SkillsFixture.Play(PlayFixture.SkillID));
		car.SendMessage("TakeDamage", new GlobalDefines.DamageDelivery { sender = GlobalDefines.OBJECT_TYPE.Enemy, damage = 10f });
		Assert.Equal(20f, SkillsFixture.Field<float>(car, "_shieldPower"));
		Assert.Equal(100f, SkillsFixture.Field<float>(car, "_hp"));
		// Worked through: the 10 damage took the shield to 20; 25 damage uses up those 20, and the
		// 5 left come off the car's 100 HP, giving 95.
		car.SendMessage("TakeDamage", new GlobalDefines.DamageDelivery { sender = GlobalDefines.OBJECT_TYPE.Enemy, damage = 25f });
		Assert.Equal(0f, SkillsFixture.Field<float>(car, "_shieldPower"));
		Assert.Equal(95f, SkillsFixture.Field<float>(car, "_hp"));

		Assert.True(SkillsFixture.Play(100));
		// A step lets the car's shooters fire before the bullet is looked up.
		EngineHost.Step();
		ProjectileNormal bullet = Object.FindObjectOfType<ProjectileNormal>();
		Enemy enemy = PlayFixture.Blocks.OfType<Enemy>().Single();
		bullet.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.Equal(8f, SkillsFixture.Field<float>(enemy, "_hp"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
