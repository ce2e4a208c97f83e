/*
 * Registers skills into the play skill menu's slots and presses their buttons: a used slot
 * empties, an unused skill returns to its slot after a revive, and locked slots, full slots and
 * the shared cooldown refuse.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillSlotsTests : EngineTest
{
	private static void TwoSkills()
	{
		SkillsFixture.Skill<SkillBigBall>(10, Skill.TYPE.Normal, new TableSkillBigBall.Data { level = 1, timeSec = 5f }, s => s.scaleMultiple = 2f);
		SkillsFixture.Skill<SkillSpeedUpBall>(11, Skill.TYPE.Normal, new TableSkillSpeedUpBall.Data { level = 1, timeSec = 5f });
	}

	[Fact]
	public void ASkillTakenIntoASlotPlaysFromItsButtonAndAnUnusedOneComesBackAfterARevive()
	{
		// The ad service is set up first so the revive below can complete.
		PlayFixture.AdService();
		SkillsFixture.Round(TwoSkills);
		Assert.True(PlayFixture.UI.RegisterSkill(10, 1));
		Assert.Equal(10, SkillsFixture.Slots[0].SkillID);
		Assert.True(SkillsFixture.Slots[0].goReady.activeSelf);

		Ball ball = PlayFixture.Balls[0];
		Vector3 scale = ball.transform.localScale;
		SkillsFixture.Click(0);
		EngineHost.Step();
		Assert.Equal(scale.x * 2f, ball.transform.localScale.x, 3);
		// Playing a skill from its slot empties that slot.
		Assert.Equal(0, SkillsFixture.Slots[0].SkillID);

		Assert.True(PlayFixture.UI.RegisterSkill(11, 1));
		PlayFixture.LoseEveryBall();
		EngineHost.RunUntil(() => PlayFixture.State == PlayManager.STATE.CONTINUE_MENU, 600);
		PlayFixture.UI.continueMenu.ClickReviveBtn();
		Pritavel.ADxEvent.ADxEvent.Instance.SendMessage("OnApplicationPause", false);
		// The wait needs the Play scene to have loaded a second time and its manager to be in
		// PLAY.
		EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count(s => s == "Play") == 2 && PlayFixture.Manager != null && PlayFixture.Manager.CurrentState != null && PlayFixture.State == PlayManager.STATE.PLAY, 600);
		Assert.Equal(11, SkillsFixture.Slots[0].SkillID);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedSlotAndFullSlotsRefuseASkillAndTheSharedCooldownHoldsEveryButton()
	{
		SkillsFixture.Round(TwoSkills, open: 2, slots: 3);
		Assert.True(SkillsFixture.Slots[2].goLock.activeSelf);
		Assert.False(SkillsFixture.Menu.RegisterSkill(10, 1, 2));
		Assert.True(PlayFixture.UI.RegisterSkill(10, 1));
		Assert.True(PlayFixture.UI.RegisterSkill(11, 1));
		// With both open slots filled, a third registration fails even though slot 2 exists.
		Assert.False(PlayFixture.UI.RegisterSkill(10, 1));
		Assert.Equal(new[] { 10, 11, 0 }, SkillsFixture.Slots.Select(s => s.SkillID));

		SkillsFixture.Click(0);
		// Playing slot 0 disables the other buttons too, so Click(1) is skipped and slot 1 keeps
		// skill 11.
		Assert.False(SkillsFixture.Slots[1].btnSkill.enabled);
		SkillsFixture.Click(1);
		Assert.Equal(11, SkillsFixture.Slots[1].SkillID);
		EngineHost.Run(1.1f);
		SkillsFixture.Click(1);
		Assert.Equal(0, SkillsFixture.Slots[1].SkillID);
		Assert.Empty(EngineHost.Exceptions);
	}
}
