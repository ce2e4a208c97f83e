using System;
using System.Collections;
using System.Linq;
using UnityEngine;

// Skills and drop items on top of PlayFixture: skill rows with their prefabs, a skill menu with slots.
public static class SkillsFixture
{
	public static UIPlaySkillMenu Menu { get { return PlayFixture.UI.skillMenu; } }
	public static UIPlaySkillSlot[] Slots { get { return Menu.uiSkillSlots; } }

	// A round whose UIPlay holds `slots` slot buttons, `open` of them unlocked by the saved slot count; rows are
	// added after the fixture's own and before the tables load.
	public static void Round(Action rows, int open = 2, int slots = 3, int stageID = 1, params TableStage.DataStage[] stages)
	{
		GlobalData.LoadAllData();
		UserDataManager.SetSkillSlotCount(open);
		PlayFixture.Round(stageID, false, stages.Length > 0 ? stages : new[] { PlayFixture.Stage(stageID) });
		rows?.Invoke();
		EngineHost.Prefab("Effects/FxShield", () => { var go = new GameObject("FxShield"); go.AddComponent<ParticleSystem>(); return go; });
		EngineHost.Prefab("Cars/Car1", () => PlayFixture.Body<Car>("Car1", "PADDLE", 3f, c =>
		{
			c.fxOnBuff.shield.name = "FxShield";
			c.bulletShooters = new[] { Shooter(c.transform) };
		}));
		EngineHost.Prefab("UIPlay/UIPlay", () => PlayFixture.UIPlayPrefab(ui =>
		{
			var menu = new GameObject("SkillMenu");
			menu.transform.SetParent(ui.transform, false);
			ui.skillMenu = menu.AddComponent<UIPlaySkillMenu>();
			ui.skillMenu.uiSkillSlots = Enumerable.Range(0, slots).Select(i =>
			{
				var slot = new GameObject("Slot" + i);
				slot.transform.SetParent(menu.transform, false);
				return PlayFixture.Wire(slot.AddComponent<UIPlaySkillSlot>());
			}).ToArray();
		}));
		EngineHost.RunUntil(() => PlayFixture.Manager.CurrentState != null && PlayFixture.State == PlayManager.STATE.PLAY, 600);
	}

	// A TableSkill row, its level row (level 1) and the prefab Skills/<T> built from T; a Normal skill gets its icon.
	public static void Skill<T>(int id, Skill.TYPE type, object level, Action<T> setup = null) where T : Skill
	{
		string name = typeof(T).Name;
		PlayFixture.Table<TableSkill>().listData.Add(new TableSkill.Data { id = id, name = name, type = type });
		Row(level);
		if (type == global::Skill.TYPE.Normal)
			EngineHost.SetAsset("UI/SkillSprites/" + name, new Texture2D(8, 8) { name = name });
		EngineHost.Prefab("Skills/" + name, () =>
		{
			var go = new GameObject(name);
			go.AddComponent<Animation>();
			T skill = go.AddComponent<T>();
			setup?.Invoke(skill);
			PlayFixture.Wire(skill);
			return go;
		});
	}

	// A child Shooter firing one Projectiles/Bolt straight ahead, and that prefab: a projectile that damages.
	public static Shooter Shooter(Component owner)
	{
		var go = new GameObject("Shooter");
		go.transform.SetParent(owner.transform, false);
		var shooter = go.AddComponent<Shooter>();
		shooter.projectileName = "Bolt";
		EngineHost.Prefab("Projectiles/Bolt", () =>
		{
			var p = new GameObject("Bolt");
			p.AddComponent<SphereCollider>();
			var normal = p.AddComponent<ProjectileNormal>();
			normal.speed = 10f;
			normal.damageType = Projectile.DAMAGE_TYPE.Damage;
			return p;
		});
		return shooter;
	}

	// Adds a row to the table its Data class belongs to.
	public static void Row(object row)
	{
		if (row == null)
			return;
		object table = typeof(PlayFixture).GetMethod("Table").MakeGenericMethod(row.GetType().DeclaringType).Invoke(null, null);
		((IList)table.GetType().GetField("listData").GetValue(table)).Add(row);
	}

	// A drop item prefab DropItems/<name>: an ITEM trigger with its model, and its TableDropItem row.
	public static void Item(int id, DropItem.TYPE type, int skillID)
	{
		string name = "Item" + id;
		Row(new TableDropItem.Data { id = id, type = type, skillID = skillID, name = name });
		EngineHost.Prefab("DropItems/" + name, () =>
		{
			var go = new GameObject(name);
			go.tag = "ITEM";
			go.AddComponent<SphereCollider>();
			var item = go.AddComponent<DropItem>();
			item.dropSpeed = 10f;
			item.moveSpeed = 3f;
			item.attractSpeed = 20f;
			item.sfxOnState = new DropItem.SoundOnState { pickUp = "" };
			PlayFixture.Wire(item);
			var pickUp = item.fxOnState.pickUp.main;
			pickUp.loop = false;
			pickUp.duration = 0.2f;
			pickUp.startLifetime = 0f;
			return go;
		});
	}

	// A press on slot i's button, whose click calls the menu with its index; a disabled button takes no press.
	public static void Click(int i)
	{
		if (Slots[i].btnSkill.enabled)
			Menu.OnClickSkillSlot(i);
	}

	public static bool Play(int id, int level = 1)
	{
		return SkillManager.Instance.PlaySkill(GlobalDefines.OBJECT_TYPE.Paddle, PlayFixture.Manager.GetPaddle().GetTransform(), id, level);
	}

	// A serialized or private field, as the inspector shows it.
	public static T Field<T>(object o, string name)
	{
		return (T)Find(o, name).GetValue(o);
	}

	private static System.Reflection.FieldInfo Find(object o, string name)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null)
				return f;
		}
		throw new ArgumentException(name);
	}
}
