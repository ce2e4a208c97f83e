using UnityEngine;
using Xunit;
using static BlocksFixture;

// EnemyNormal walks a path from the pathfinding stand-in to the paddle line and attacks what stands in range; the
// straight walkers (Mohican here) walk down their lane, and one past the paddle line ends the game.
public class EnemyWalkTests : EngineTest
{
	[Fact]
	public void AnEnemyWalksItsPathAttacksThePaddleAndDiesToTheBall()
	{
		Enemy<EnemyNormal>(10, 20f);
		Round(new[] { "10@0,0" });
		var enemy = Get<EnemyNormal>();
		float carHP = HP(PlayFixture.Car);

		Assert.True(EngineHost.RunUntil(() => (EnemyNormal.STATE)enemy.CurrentState == EnemyNormal.STATE.ATTACK, 1200));
		Assert.True(enemy.transform.position.z < -9f);
		enemy.SendMessage("OnAnimationEvent_GiveAttackDamage");
		Assert.Equal(carHP - 7f, HP(PlayFixture.Car));

		Hit(enemy, 25f);
		Assert.Equal(EnemyNormal.STATE.DIE, (EnemyNormal.STATE)enemy.CurrentState);
		Assert.True(PlayFixture.Score.Score > 0);
		EngineHost.Run(2f);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEnemyPastThePaddleLineEndsTheGame()
	{
		Enemy<EnemyMohican>(10, 20f);
		Round(new[] { "10@5,0" });

		Assert.True(EngineHost.RunUntil(() => PlayFixture.State != PlayManager.STATE.PLAY, 1200));
		Assert.Equal(PlayManager.STATE.GAME_OVER, PlayFixture.State);
		Assert.True(Get<EnemyMohican>().transform.position.z <= -14.5f);
	}
}
