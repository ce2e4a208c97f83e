/*
 * Kills two enemies with the ball to test drops. The first item id of the shared drop row is
 * rewritten before each kill, so the first enemy drops gold and the second a skill item. Gold the
 * car picks up adds 50 to the round's total, and the skill item fills the first skill slot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DropItemsTests : EngineTest
{
	private static DropItem KillEnemyDropping(Block block, int itemID)
	{
		// Drop 0 is used by every kill, so overwriting its first item id chooses what the next
		// kill drops.
		TableDrop.Instance.GetDataByID(0).dropItemIDs[0] = itemID;
		Ball ball = PlayFixture.Balls[0];
		// Places the ball one unit toward -z from the block before the hit is sent.
		ball.transform.position = block.transform.position - Vector3.forward;
		PlayFixture.Hit(ball, block);
		EngineHost.Step();
		// Single fails if the kill dropped no item of that id, or more than one.
		return Object.FindObjectsOfType<DropItem>().Single(i => i.ID == itemID);
	}

	private static void PickUp(DropItem item)
	{
		Car car = PlayFixture.Car;
		// Waits until the item is within 2 units of the car or past z -8, then sends the trigger
		// by hand rather than waiting for a physics contact.
		Assert.True(EngineHost.RunUntil(() => Vector3.Distance(item.transform.position, car.transform.position) < 2f || item.transform.position.z < -8f, 600));
		car.SendMessage("OnTriggerEnter", item.GetComponent<Collider>());
		EngineHost.Run(0.1f);
	}

	[Fact]
	public void AKilledEnemyDropsGoldThatFliesToThePaddleAndASkillThatDriftsIntoASlot()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillGetGold>(20, Skill.TYPE.Instant, new TableSkillGetGold.Data { level = 1, gold = 50 });
			SkillsFixture.Skill<SkillBigBall>(21, Skill.TYPE.Normal, new TableSkillBigBall.Data { level = 1, timeSec = 5f });
			SkillsFixture.Item(1, DropItem.TYPE.GetGold, 20);
			SkillsFixture.Item(2, DropItem.TYPE.Skill, 21);
			SkillsFixture.Row(new TableDrop.Data { id = 0, dropItemIDs = new[] { 1 }, probabilities = new[] { 100 } });
			// With both drop counts at 1, each kill drops exactly one item.
			PlayFixture.Table<TableEnemyLevel>().listData[0].dropMinCount = 1;
			PlayFixture.Table<TableEnemyLevel>().listData[0].dropMaxCount = 1;
		}, stages: PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@-2,8", "1@2,8"));
		PlayFixture.Touch(TouchPhase.Began, 0f, -10f);
		PlayFixture.Touch(TouchPhase.Ended, 0f, -10f);

		Block[] blocks = PlayFixture.Blocks;
		DropItem gold = KillEnemyDropping(blocks[0], 1);
		PickUp(gold);
		Assert.Equal(50, SkillsFixture.Field<int>(PlayFixture.Manager, "_totalGold"));

		DropItem skill = KillEnemyDropping(blocks[1], 2);
		EngineHost.Run(1f);
		// A second after the drop, the skill item is still in MOVE, drifting toward the slots.
		Assert.Equal(DropItem.STATE.MOVE, (DropItem.STATE)skill.CurrentState);
		PickUp(skill);
		Assert.Equal(21, SkillsFixture.Slots[0].SkillID);
		Assert.False(gold.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
