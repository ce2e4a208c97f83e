using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The enemies, props, gates and gimmicks on the field of PlayFixture's round: each kind is a prefab at Blocks/Block<id> built from
// the project's component, with its TableBlock row and the rows of its own tables (all at level 1, the stage's level).
public static class BlocksFixture
{
	public static void Enemy<T>(int id, float hp, Action<T> setup = null) where T : Enemy
	{
		Kind<T>(id, global::Block.TYPE.ENEMY, "ENEMY", e =>
		{
			e.gameObject.AddComponent<Pathfinding.Seeker>();
			e.moveSpeed = 4f;
			setup?.Invoke(e);
		});
		Row(new TableEnemy.Data { id = id, levelID = id });
		Row(new TableEnemyLevel.Data { id = id, level = 1, hp = hp, meleePower = 7, rangedPower = 3, score = 100 });
	}

	public static void Prop<T>(int id, float hp, Action<T> setup = null) where T : Prop
	{
		Kind<T>(id, global::Block.TYPE.PROP, "PROP", setup);
		Row(new TableProp.Data { id = id, levelID = id });
		Row(new TablePropLevel.Data { id = id, level = 1, hp = hp, rangedPower = 4, dropMinCount = 1, dropMaxCount = 1 });
	}

	// Every drop of the stage (drop id 0) is one gold item.
	public static void GoldDrops()
	{
		Row(new TableDropItem.Data { id = 1, type = DropItem.TYPE.GetGold, skillID = PlayFixture.SkillID, name = "Gold" });
		Row(new TableDrop.Data { id = 0, dropItemIDs = new[] { 1 }, probabilities = new[] { 100 } });
		EngineHost.Prefab("DropItems/Gold", () => PlayFixture.Body<DropItem>("Gold", "ITEM", 0.5f));
	}

	public static void Kind<T>(int id, global::Block.TYPE type, string tag, Action<T> setup = null) where T : global::Block
	{
		Row(new TableBlock.Data { id = id, type = type, name = "Block" + id });
		EngineHost.Prefab("Blocks/Block" + id, () => Clips<T>(PlayFixture.Body<T>("Block" + id, tag, 1f, setup)));
	}

	// The model objects that play a block's clips hold them too, as the prefab's models do.
	public static GameObject Clips<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		object clips = c.GetType().GetField("aniClips")?.GetValue(c);
		var models = c.GetType().GetFields().Where(f => f.FieldType == typeof(Animation)).Select(f => (Animation)f.GetValue(c)).Where(a => a != null);
		foreach (Animation model in models)
			foreach (FieldInfo f in clips?.GetType().GetFields() ?? new FieldInfo[0])
				foreach (AnimationClip clip in f.GetValue(clips) as AnimationClip[] ?? new[] { f.GetValue(clips) as AnimationClip })
					if (clip != null)
						model.AddClip(clip, clip.name);
		return go;
	}

	public static void Projectile<T>(string name, Action<T> setup) where T : global::Projectile
	{
		EngineHost.Prefab("Projectiles/" + name, () =>
		{
			var go = new GameObject(name);
			go.AddComponent<SphereCollider>().radius = 0.25f;
			T p = go.AddComponent<T>();
			setup(p);
			PlayFixture.Wire(p);
			return go;
		});
	}

	public static void Row<TRow>(TRow row)
	{
		Type table = typeof(TRow).DeclaringType;
		var list = (IList)table.GetField("listData").GetValue(typeof(PlayFixture).GetMethod("Table").MakeGenericMethod(table).Invoke(null, null));
		list.Add(row);
	}

	// Loads stage 1 with the blocks ("id@x,z") and relations ("mapIndex>mapIndex"), and runs the round to PLAY.
	public static void Round(string[] blocks, params string[] relations)
	{
		TableStage.DataStage stage = PlayFixture.Stage(1, Stage.CLEAR_TYPE.None, "", blocks);
		stage.blockRelations = "{\"listRelation\":[" + string.Join(",", relations.Select(r => r.Split('>'))
			.Select(r => "{\"mapBlockIndex\":" + r[0] + ",\"relationMapBlockIndex\":" + r[1] + "}")) + "]}";
		PlayFixture.Round(1, true, stage);
	}

	public static T Get<T>() where T : global::Block
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public static T[] All<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	public static GlobalDefines.DamageDelivery Damage(float damage, GlobalDefines.OBJECT_TYPE sender = GlobalDefines.OBJECT_TYPE.Ball)
	{
		return new GlobalDefines.DamageDelivery { sender = sender, damage = damage, hitPos = new Vector3(0f, 0f, -20f) };
	}

	// A hit as the ball, a projectile or a skill sends it.
	public static void Hit(Component block, float damage, GlobalDefines.OBJECT_TYPE sender = GlobalDefines.OBJECT_TYPE.Ball)
	{
		block.gameObject.SendMessage("TakeDamage", Damage(damage, sender));
	}
}
