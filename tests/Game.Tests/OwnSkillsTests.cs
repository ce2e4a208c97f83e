using UnityEngine;
using Xunit;

// The car's and the player's own skill: the paddle (the car) asks the round for the player's skill; its animation
// event plays it.
public class OwnSkillsTests : EngineTest
{
	[Fact]
	public void ThePlayersSkillPlaysThroughTheCarAndShieldsIt()
	{
		SkillsFixture.Round(null);
		Assert.True(PlayFixture.Manager.GetPaddle().PlaySkill());
		EngineHost.Step();
		PlayFixture.Player.SendMessage("OnAnimationPlaySkill");
		Car car = PlayFixture.Car;
		Assert.Equal(30f, SkillsFixture.Field<float>(car, "_shieldPower"));
		Assert.True(SkillsFixture.Field<ParticleSystem>(car, "_fxShield").isPlaying);
		Assert.Empty(EngineHost.Exceptions);
	}
}
