/*
 * Plays groups of skills from the paddle and reads their effects from private state: buff values
 * on the ball and car, the car's HP, the gold total and the ball count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the skills that share one path, each through its own class and level table.
public class SkillEffectsTests : EngineTest
{
	/// <summary>
	/// Reads a buff value through the private _buffManager field of the ball or car.
	/// </summary>
	private static float Buff(object owner, Buff.TYPE type)
	{
		return SkillsFixture.Field<BuffManager>(owner, "_buffManager").GetBuffValue(type);
	}

	[Fact]
	public void BallBuffsReachEveryBall()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillBigBall>(30, Skill.TYPE.Normal, new TableSkillBigBall.Data { level = 1, timeSec = 5f }, s => s.scaleMultiple = 2f);
			SkillsFixture.Skill<SkillPowerUpBall>(31, Skill.TYPE.Normal, new TableSkillPowerUpBall.Data { level = 1, timeSec = 5f }, s => LobbyFixture.Set(s, "powerMultiple", 3f));
			SkillsFixture.Skill<SkillSpeedUpBall>(32, Skill.TYPE.Normal, new TableSkillSpeedUpBall.Data { level = 1, timeSec = 5f }, s => s.speedMultiple = 0.5f);
			SkillsFixture.Skill<SkillSpeedDownBall>(33, Skill.TYPE.Normal, new TableSkillSpeedDownBall.Data { level = 1, timeSec = 5f }, s => s.speedMultiple = 0.2f);
		});
		foreach (int id in new[] { 30, 31, 32, 33 })
			Assert.True(SkillsFixture.Play(id));
		Ball ball = PlayFixture.Balls[0];
		// Each buff value follows from its skill's setting as the test expects: size 2 from
		// scaleMultiple 2, power 3, speed-up 5 from speedMultiple 0.5, and speed-down 2 from 0.2.
		Assert.Equal(2f, Buff(ball, global::Buff.TYPE.ChangeSize));
		Assert.Equal(3f, Buff(ball, global::Buff.TYPE.ChangePower));
		Assert.Equal(5f, Buff(ball, global::Buff.TYPE.IncreaseMoveSpeed));
		Assert.Equal(2f, Buff(ball, global::Buff.TYPE.DecreaseMoveSpeed));
		// After 6 s the 5 s size buff has ended, so its value is back to 0.
		EngineHost.Run(6f);
		Assert.Equal(0f, Buff(ball, global::Buff.TYPE.ChangeSize));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PaddleEffectsChangeThePaddle()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillGetGold>(40, Skill.TYPE.Instant, new TableSkillGetGold.Data { level = 1, gold = 30 });
			// GrabBall has no level row, so null is passed and only its grab time is set.
			SkillsFixture.Skill<SkillGrabBall>(41, Skill.TYPE.Normal, null, s => LobbyFixture.Set(s, "grabDurationSec", 3f));
			SkillsFixture.Skill<SkillInvincibility>(42, Skill.TYPE.Normal, new TableSkillInvincibility.Data { level = 1, durationSec = 3f });
			SkillsFixture.Skill<SkillMagnetic>(43, Skill.TYPE.Normal, new TableSkillMagnetic.Data { level = 1, timeSec = 3f, radius = 4f });
			SkillsFixture.Skill<SkillRepair>(44, Skill.TYPE.Normal, new TableSkillRepair.Data { level = 1, amount = 20f });
		});
		Car car = PlayFixture.Car;
		// HP is lowered to 50 first so that the repair's 20 shows as 70.
		LobbyFixture.Set(car, "_hp", 50f);
		foreach (int id in new[] { 40, 41, 42, 43, 44 })
			Assert.True(SkillsFixture.Play(id));
		// The instant gold skill adds its 30 to the manager's total at once.
		Assert.Equal(30, SkillsFixture.Field<int>(PlayFixture.Manager, "_totalGold"));
		Assert.True(car.IsSticky());
		Assert.True(car.IsInvincibility());
		// The magnet's radius of 4 becomes the AttractItem buff value.
		Assert.Equal(4f, Buff(car, global::Buff.TYPE.AttractItem));
		Assert.Equal(70f, SkillsFixture.Field<float>(car, "_hp"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BallSpawnersPutNewBallsInPlay()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillSplitBall>(50, Skill.TYPE.Normal, null, s => s.splitCount = 2);
			SkillsFixture.Skill<SkillSpike>(51, Skill.TYPE.Normal, new TableSkillSpike.Data { level = 1, ballID = PlayFixture.BallID });
			SkillsFixture.Skill<SkillThreeHits>(52, Skill.TYPE.Normal, new TableSkillThreeHits.Data { level = 1, ballID = PlayFixture.BallID });
		});
		int before = PlayFixture.Balls.Length;
		foreach (int id in new[] { 50, 51, 52 })
			Assert.True(SkillsFixture.Play(id));
		EngineHost.Run(0.7f);
		// Two balls from the split, one from the spike and three from the three-hits skill appear
		// within 0.7 s.
		Assert.Equal(before + 2 + 1 + 3, PlayFixture.Balls.Length);
		Assert.Empty(EngineHost.Exceptions);
	}
}
