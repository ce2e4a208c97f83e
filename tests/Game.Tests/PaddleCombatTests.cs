/*
 * Plays a stage with one enemy and wrecks the car, checking that the paddle passes from the car to
 * the player. Damaging the player then ends the round in GAME_OVER.
 */
using UnityEngine;
using Xunit;

public class PaddleCombatTests : EngineTest
{
	[Fact]
	public void EnemiesWreckTheCarThenThePlayerAndTheGameEnds()
	{
		PlayFixture.Round(1, true, PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,0"));
		Car car = PlayFixture.Car;
		Enemy enemy = (Enemy)PlayFixture.Blocks[0];

		car.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		// The base rows give the enemy 10 HP and the car a collisionPower of 5, so the collision
		// leaves 5.
		Assert.Equal(5f, PlayFixture.HP(enemy));
		PlayFixture.Damage(car, 100f);
		EngineHost.RunUntil(() => PlayFixture.Manager.GetPaddle() is Player, 300);
		Assert.Equal(PlayFixture.Player, PlayFixture.Manager.GetPaddle());

		EngineHost.Run(2f);
		PlayFixture.Damage(PlayFixture.Player, 50f);
		EngineHost.RunUntil(() => PlayFixture.State != PlayManager.STATE.PLAY, 300);
		Assert.Equal(PlayManager.STATE.GAME_OVER, PlayFixture.State);
		Assert.Empty(EngineHost.Exceptions);
	}
}
