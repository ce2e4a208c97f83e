/*
 * Plays three skills by ID in a stage holding one normal enemy and one guard, and feeds each
 * skill's damage volume the enemy's collider directly. It then makes the guard play its quake and
 * feeds that quake the paddle.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Skills whose CollisionDamageSender hurts what enters it; the quake also stuns, and an enemy guard's quake,
// played through the SkillManager, hits the paddle side.
public class HitVolumesTests : EngineTest
{
	/// <summary>
	/// Guard block ID, shared by its block row, its enemy row and its stage entry.
	/// </summary>
	private const int GuardID = 2;

	private static void Hit(Skill skill, Component target)
	{
		skill.GetComponentInChildren<CollisionDamageSender>().SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
	}

	private static float Stun(Component c)
	{
		// Reads the stun value from the component's private buff manager.
		return SkillsFixture.Field<BuffManager>(c, "_buffManager").GetBuffValue(Buff.TYPE.Stun);
	}

	[Fact]
	public void HitVolumesHurtWhatTheyMeetAndTheQuakeStuns()
	{
		SkillsFixture.Round(() =>
		{
			SkillsFixture.Skill<SkillHarpoon>(80, Skill.TYPE.Normal, new TableSkillHarpoon.Data { level = 1, power = 1f }, s => s.gameObject.AddComponent<TrailRenderer>());
			SkillsFixture.Skill<SkillLog>(81, Skill.TYPE.Normal, new TableSkillLog.Data { level = 1, power = 2f });
			SkillsFixture.Skill<SkillQuake>(82, Skill.TYPE.Normal, new TableSkillQuake.Data { level = 1, power = 3f, stunDuration = 2f }, s => s.gameObject.AddComponent<TrailRenderer>());
			SkillsFixture.Row(new TableBlock.Data { id = GuardID, name = "Guard", type = Block.TYPE.ENEMY });
			SkillsFixture.Row(new TableEnemy.Data { id = GuardID, levelID = 1 });
			// skillQuakeID 82 ties the guard's quake to the quake row defined above.
			EngineHost.Prefab("Blocks/Guard", () => PlayFixture.Body<EnemyGuard>("Guard", "ENEMY", 1f, g => { g.skillQuakeID = 82; g.gameObject.AddComponent<Pathfinding.Seeker>(); }));
		}, stages: PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", "1@0,10", GuardID + "@4,10"));
		foreach (int id in new[] { 80, 81, 82 })
			Assert.True(SkillsFixture.Play(id));
		Enemy enemy = PlayFixture.Blocks.OfType<EnemyNormal>().Single();
		// IDs from 80 up are the three skills played above.
		foreach (Skill skill in Object.FindObjectsOfType<Skill>().Where(s => s.ID >= 80))
			Hit(skill, enemy);
		// Powers 1, 2 and 3 add up to 6 damage.
		Assert.Equal(4f, SkillsFixture.Field<float>(enemy, "_hp"));
		Assert.True(Stun(enemy) > 0f);

		EnemyGuard guard = Object.FindObjectOfType<EnemyGuard>();
		guard.SendMessage("OnAnimationEvent_Quake");
		EngineHost.Step();
		// Matched by position, to tell the guard's quake from the one played earlier.
		SkillQuake quake = Object.FindObjectsOfType<SkillQuake>().Single(q => q.transform.position == guard.transform.position);
		Hit(quake, PlayFixture.Car);
		Assert.Equal(97f, SkillsFixture.Field<float>(PlayFixture.Car, "_hp"));
		Assert.True(Stun(PlayFixture.Car) > 0f);
		Assert.Empty(EngineHost.Exceptions);
	}
}
