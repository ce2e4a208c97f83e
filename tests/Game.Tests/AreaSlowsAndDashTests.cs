using System.Linq;
using UnityEngine;
using Xunit;

// Ice (a strip ahead) and the car's own slow moving (a circle round it, started by the round) slow the enemies in
// their area; the dash, a car's own skill sitting on the car or one from a slot, carries it out and back, hurting what
// it meets.
public class AreaSlowsAndDashTests : EngineTest
{
	private static Enemy[] Round(int carSkill, System.Action rows)
	{
		SkillsFixture.Round(() =>
		{
			rows();
			PlayFixture.Table<TableCar>().listData[0].skillID = carSkill;
		}, stages: PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,10", "1@4,10"));
		return PlayFixture.Blocks.OfType<Enemy>().OrderBy(e => e.transform.position.x).ToArray();
	}

	private static float Slow(Enemy e)
	{
		return SkillsFixture.Field<BuffManager>(e, "_buffManager").GetBuffValue(Buff.TYPE.DecreaseMoveSpeed);
	}

	[Fact]
	public void AreaSlowsSlowTheEnemiesInTheirArea()
	{
		Enemy[] enemies = Round(91, () =>
		{
			SkillsFixture.Skill<SkillIce>(90, Skill.TYPE.Normal, new TableSkillIce.Data { level = 1, durationSec = 2f }, s =>
			{
				s.gameObject.AddComponent<TrailRenderer>();
				s.speedMultiple = 0.5f;
			});
			SkillsFixture.Skill<SkillSlowMoving>(91, Skill.TYPE.CarUnique, new TableSkillSlowMoving.Data { level = 1, radius = 40f, speedMultiple = 0.8f }, s => s.buffCycle = 100f);
		});
		EngineHost.Step();
		Assert.All(enemies, e => Assert.Equal(0.8f, Slow(e), 3));
		Assert.True(SkillsFixture.Play(90));
		EngineHost.Step();
		Assert.Equal(new[] { 0.5f, 0.8f }, enemies.Select(e => Slow(e)));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Nothing in the game plays a car's own skill (Car.PlaySkill asks the player's): the test plays it.
	[Fact]
	public void TheDashGoesOutAndBackHurtingWhatItMeets()
	{
		Enemy[] enemies = Round(92, () => SkillsFixture.Skill<SkillDash>(92, Skill.TYPE.CarUnique, new TableSkillDash.Data { level = 1, power = 2f, distance = 6f }, s =>
		{
			s.gameObject.AddComponent<BoxCollider>();
			s.speed = 30f;
		}));
		Transform car = PlayFixture.Car.transform;
		float z = car.position.z;
		Skill dash = SkillsFixture.Field<Skill>(PlayFixture.Car, "_skill");
		Assert.True(dash.Play());
		EngineHost.Step();
		dash.SendMessage("OnTriggerEnter", enemies[0].GetComponent<Collider>());
		Assert.True(EngineHost.RunUntil(() => car.position.z >= z + 6f, 60));
		Assert.True(EngineHost.RunUntil(() => !dash.IsPlayState(), 60));
		Assert.Equal(z, car.position.z, 3);
		Assert.Equal(8f, SkillsFixture.Field<float>(enemies[0], "_hp"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ADashFromASlotCarriesTheCarOutAndBack()
	{
		Round(0, () => SkillsFixture.Skill<SkillDash>(93, Skill.TYPE.Normal, new TableSkillDash.Data { level = 1, distance = 6f }, s =>
		{
			s.gameObject.AddComponent<BoxCollider>();
			s.speed = 30f;
		}));
		Transform car = PlayFixture.Car.transform;
		float z = car.position.z;
		Assert.True(PlayFixture.UI.RegisterSkill(93, 1));
		SkillsFixture.Click(0);
		Assert.True(EngineHost.RunUntil(() => car.position.z >= z + 6f, 60));
		Assert.True(EngineHost.RunUntil(() => car.position.z <= z, 60));
	}
}
