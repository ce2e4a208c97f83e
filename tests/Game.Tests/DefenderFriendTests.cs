/*
 * Saves friend 1 as the only selected friend and builds defender and friend prefabs with a flash
 * effect, then runs a story round with a Mohican at x -5.25. It checks that four defenders stand
 * at z -13.5 and the friend at x -5.25, z -14.5. It also checks the enemy's attack on the defender
 * in its lane, the death of that defender, damage to the friend, and a tap on the friend.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BlocksFixture;

// In a story round DefenderManager and FriendManager stand their units at the paddle line, where they take damage; a
// tapped friend plays its skill.
public class DefenderFriendTests : EngineTest
{
	[Fact]
	public void DefendersAndFriendsStandAtThePaddleLineTakeDamageAndATappedFriendPlaysItsSkill()
	{
		// Friend and user data go into PlayerPrefs before LoadAllData, so the round reads them as
		// saved data.
		PlayerPrefs.SetString(FriendDataManager.PLAYERPREFS_FRIEND, "[{\"id\":1,\"level\":1}]");
		PlayerPrefs.SetString(UserDataManager.PLAYERPREFS_USER, JsonFx.Json.JsonWriter.Serialize(new UserDataManager.Data { selectedFriendIDs = new[] { 1, 0, 0, 0 } }));
		GlobalData.LoadAllData();
		GlobalData.playMode = GlobalDefines.PLAY_MODE.Story;
		Row(new TableDefender.DataDefender { level = 1, hp = 20f, name = "Defender1" });
		Row(new TableFriend.Data { id = 1, playName = "Friend1", skillName = "SkillShield" });
		Row(new TableFriendLevel.Data { id = 1, level = 1, hp = 20f });
		EngineHost.Prefab("Defenders/Defender1", () => Clips<Defender>(PlayFixture.Body<Defender>("Defender1", "DEFENDER", 1f, d => d.gameObject.AddComponent<FlashEffect>())));
		EngineHost.Prefab("Friends/Friend1", () => Clips<Friend>(PlayFixture.Body<Friend>("Friend1", "DEFENDER", 1f, f => f.gameObject.AddComponent<FlashEffect>())));
		Enemy<EnemyMohican>(10, 30f);
		Round(new[] { "10@-5.25,0" });
		Defender[] defenders = All<Defender>();
		Friend friend = All<Friend>().Single();
		Assert.Equal(4, defenders.Length);
		Assert.All(defenders, d => Assert.Equal(-13.5f, d.transform.position.z));
		Assert.Equal(new Vector3(-5.25f, 0f, -14.5f), friend.transform.position);

		var enemy = Get<EnemyMohican>();
		Assert.True(EngineHost.RunUntil(() => (EnemyMohican.STATE)enemy.CurrentState == EnemyMohican.STATE.ATTACK, 600));
		enemy.SendMessage("OnAnimationEvent_GiveAttackDamage");
		Defender hit = defenders.Single(d => PlayFixture.HP(d) < 20f);
		// 20 minus the enemy level's meleePower of 7 leaves 13, and the defender hit stands at the
		// enemy's x.
		Assert.Equal(13f, PlayFixture.HP(hit));
		Assert.Equal(-5.25f, hit.transform.position.x);
		// 20 more than the 13 left kills the defender, while the friend drops from 20 to 15 and
		// enters TAKE_DAMAGE.
		Hit(hit, 20f, GlobalDefines.OBJECT_TYPE.Enemy);
		Hit(friend, 5f, GlobalDefines.OBJECT_TYPE.Enemy);
		Assert.Equal(Friend.STATE.TAKE_DAMAGE, (Friend.STATE)friend.CurrentState);
		Assert.Equal(15f, PlayFixture.HP(friend));
		// The dead defender is deactivated only during the following second, not at the hit.
		EngineHost.Run(1f);
		Assert.False(hit.gameObject.activeSelf);

		// A touch at the friend's position taps it; its SkillShield sets the car's shield power to
		// 30.
		PlayFixture.Touch(TouchPhase.Began, -5.25f, -14.5f);
		Assert.Equal(30f, SkillsFixture.Field<float>(PlayFixture.Car, "_shieldPower"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
