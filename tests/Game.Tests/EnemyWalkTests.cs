using UnityEngine;
using Xunit;
using static BlocksFixture;

// EnemyNormal walks a path from the pathfinding stand-in to the paddle line, attacks what stands in range and walks at
// full pace again once a slow runs out; the straight walkers (Mohican here) walk down their lane, slowed by a slow buff,
// and one past the paddle line ends the game.
public class EnemyWalkTests : EngineTest
{
	[Fact]
	public void AnEnemyWalksItsPathAttacksThePaddleAndDiesToTheBall()
	{
		Enemy<EnemyNormal>(10, 20f);
		Round(new[] { "10@0,-7" });
		var enemy = Get<EnemyNormal>();
		float carHP = PlayFixture.HP(PlayFixture.Car);

		Assert.True(EngineHost.RunUntil(() => (EnemyNormal.STATE)enemy.CurrentState == EnemyNormal.STATE.ATTACK, 1200));
		Assert.True(enemy.transform.position.z < -9f);
		enemy.SendMessage("OnAnimationEvent_GiveAttackDamage");
		Assert.Equal(carHP - 7f, PlayFixture.HP(PlayFixture.Car));

		float z = enemy.transform.position.z;
		var knock = Damage(5f);
		knock.knockbackDistance = 2f;
		knock.knockbackSpeed = 20f;
		enemy.SendMessage("TakeDamage", knock);
		Assert.Equal(EnemyNormal.STATE.KNOCKBACK, (EnemyNormal.STATE)enemy.CurrentState);
		EngineHost.RunUntil(() => (EnemyNormal.STATE)enemy.CurrentState != EnemyNormal.STATE.KNOCKBACK, 60);
		Assert.Equal(z + 2f, enemy.transform.position.z, 3);
		Hit(enemy, 25f);
		Assert.Equal(EnemyNormal.STATE.DIE, (EnemyNormal.STATE)enemy.CurrentState);
		Assert.True(PlayFixture.Score.Score > 0);
		EngineHost.Run(2f);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEnemysSlowRunsOutAndItWalksAtFullSpeedAgain()
	{
		Enemy<EnemyNormal>(10, 20f);
		Round(new[] { "10@0,5" });
		var enemy = Get<EnemyNormal>();
		enemy.SendMessage("TakeBuff", new GlobalDefines.BuffDelivery(new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.DecreaseMoveSpeed, 0.6f, 0.5f)));
		EngineHost.Run(1f);
		float z = enemy.transform.position.z;
		EngineHost.Run(0.5f);
		Assert.InRange(z - enemy.transform.position.z, 1.9f, 2.1f);
	}

	[Fact]
	public void ASlowedEnemyWalksAtHalfSpeedAndPastThePaddleLineEndsTheGame()
	{
		Enemy<EnemyMohican>(10, 20f);
		Round(new[] { "10@5,0" });
		var enemy = Get<EnemyMohican>();
		enemy.SendMessage("TakeBuff", new GlobalDefines.BuffDelivery(new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.DecreaseMoveSpeed, 100f, 0.5f)));
		EngineHost.Run(1f);
		Assert.InRange(enemy.transform.position.z, -2.1f, -1.9f);

		Assert.True(EngineHost.RunUntil(() => PlayFixture.State != PlayManager.STATE.PLAY, 1200));
		Assert.Equal(PlayManager.STATE.GAME_OVER, PlayFixture.State);
		Assert.True(enemy.transform.position.z <= -14.5f);
	}
}
