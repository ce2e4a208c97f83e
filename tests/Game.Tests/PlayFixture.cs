/*
 * Builds a Play round for tests from hand-made engine objects. Table prefabs are found by
 * reflection, rows are added only where a table is empty, and prefabs cover the UI, paddles, ball
 * and enemy. The map and Play scenes are registered as build callbacks. Round() runs Scenes(),
 * loads all data, sets the stage ID, loads Play, and optionally steps until the state is PLAY.
 * Wire() and Fill() stand in for inspector references by creating blank children for empty
 * serialized fields. Touch(), Hit() and Damage() drive the round with faked input and engine
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The engine's part of the Play scene: its objects, the prefabs the code loads by path, the table rows.
// Tests add rows with Table<T>() before Round(), and reach the round through the handles below.
public static class PlayFixture
{
	public const string Map = "Map_Test";
	/// <summary>
	/// These are the IDs of the single car, player, ball, enemy and skill rows that BaseRows adds;
	/// their level rows all use level ID 1.
	/// </summary>
	public const int CarID = 1, PlayerID = 1, BallID = 1, EnemyID = 1, SkillID = 1;

	public static PlayManager Manager { get { return PlayManager.Instance; } }
	public static UIPlay UI { get { return Singleton<UIPlay>.Instance; } }
	public static ScoreController Score { get { return ScoreController.Instance; } }
	public static Car Car { get { return UnityEngine.Object.FindObjectOfType<Car>(); } }
	public static Player Player { get { return UnityEngine.Object.FindObjectOfType<Player>(); } }
	public static Ball[] Balls { get { return UnityEngine.Object.FindObjectsOfType<Ball>(); } }
	public static Block[] Blocks { get { return UnityEngine.Object.FindObjectsOfType<Block>(); } }
	public static PlayManager.STATE State { get { return Manager.GetGameState(); } }

	// Every play state entered since the round was built, in order.
	public static readonly List<PlayManager.STATE> States = new List<PlayManager.STATE>();

	/// <summary>
	/// Maps each table type to the component on its prefab; BuildTables() refills this map.
	/// </summary>
	private static readonly Dictionary<Type, TableObject> _tables = new Dictionary<Type, TableObject>();

	// The table prefab at Tables/<name>: rows added to it before the round are what the round reads.
	public static T Table<T>() where T : TableObject
	{
		// When no TableManager prefab loads, every table is built now; otherwise the cached
		// component is returned, and a type with no entry throws from the lookup.
		if (Resources.Load("Tables/TableManager") == null)
			BuildTables();
		return (T)_tables[typeof(T)];
	}

	// A stage row; blocks are "id@x,z" entries placed on the floor, their map index counting from 1.
	public static TableStage.DataStage Stage(int id, Stage.CLEAR_TYPE clear = global::Stage.CLEAR_TYPE.None, string condition = "", params string[] blocks)
	{
		var positions = new List<string>();
		// For example, "1@0,0" as the first block becomes
		// {"mapIndex":1,"id":1,"strPosition":"0,0,0"}, since the x,z pair gains a zero y. An entry
		// without '@' throws at p[1].
		for (int i = 0; i < blocks.Length; i++)
		{
			string[] p = blocks[i].Split('@');
			positions.Add("{\"mapIndex\":" + (i + 1) + ",\"id\":" + p[0] + ",\"strPosition\":\"" + p[1].Replace(",", ",0,") + "\"}");
		}
		return new TableStage.DataStage { id = id, episodeID = 1, difficulty = 1, level = 1, clearType = clear, clearCondition = condition,
			mapSceneName = Map, blockPositions = "{\"listPos\":[" + string.Join(",", positions) + "]}", blockRelations = "", ballPositions = "", newBlockIDs = new int[0], newSkillIDs = new int[0] };
	}

	// Builds every table, the prefabs and the Play scene, then loads the round of stageID and runs it to PLAY.
	public static void Round(int stageID, bool toPlay = true, params TableStage.DataStage[] stages)
	{
		Scenes(stages);
		// Data is loaded after Scenes() has added the rows, and the stage ID is set before the
		// Play scene loads, so the round reads both.
		GlobalData.LoadAllData();
		GlobalData.stageID = stageID;
		EngineHost.LoadScene("Play");
		// With toPlay false, the caller gets the round right after the load call. Otherwise the
		// engine steps until a manager with a current state is in PLAY, with a limit of 600 passed
		// to RunUntil.
		if (toPlay)
			EngineHost.RunUntil(() => Manager != null && Manager.CurrentState != null && State == PlayManager.STATE.PLAY, 600);
	}

	// Every table, the prefabs, the map and the Play scene, for the game to load.
	public static void Scenes(params TableStage.DataStage[] stages)
	{
		// Stage rows are appended on every call, unlike the base rows, which AddRow adds only to
		// an empty table.
		foreach (TableStage.DataStage s in stages)
			Table<TableStage>().listData.Add(s);
		BaseRows();
		BuildPrefabs();
		EngineHost.SetScene(Map, () =>
		{
			new GameObject("AStar").AddComponent<AstarPath>();
			var cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 30f, 0f);
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			var camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			// Size 15 shows 30 units along z; with the 1000 x 2000 screen set below, that is 15
			// units along x, which is the mapping Touch() uses.
			camera.orthographicSize = 15f;
			cam.AddComponent<CameraShaker>().shakes = new[] { new Shaker.Data { amount = Vector3.one * 0.1f, time = 0.5f }, new Shaker.Data { amount = Vector3.one * 0.2f, time = 0.5f } };
			var floor = new GameObject("Floor");
			floor.tag = "FLOOR";
			floor.transform.position = new Vector3(0f, -0.5f, 0f);
			floor.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 60f);
			foreach (var f in new[] { ("FenceLeft", -7f, 0f), ("FenceRight", 7f, 0f), ("FenceTop", 0f, 15f) })
			{
				var fence = new GameObject(f.Item1);
				fence.tag = "FENCE_PHYSICS";
				fence.transform.position = new Vector3(f.Item2, 0f, f.Item3);
				fence.AddComponent<BoxCollider>();
			}
		});
		EngineHost.SetScene("Play", () =>
		{
			new GameObject("PlayScene").AddComponent<PlayScene>();
			new GameObject("PlayManager").AddComponent<PlayManager>();
			var canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			new GameObject("UICam").AddComponent<Camera>();
			new GameObject("PlayUIManager").AddComponent<PlayUIManager>().trCanvas = canvas.transform;
			var score = new GameObject("ScoreController").AddComponent<ScoreController>();
			score.distanceMultiples = new[] { new ScoreController.DistanceMultiple { distance = 100f, multiple = 1f } };
			new GameObject("InputController").AddComponent<InputController>();
			new GameObject("SoundManager").AddComponent<SoundManager>();
		});
		States.Clear();
		PlayManager.OnChangePlayState += States.Add;
		EngineHost.SetScreen(1000, 2000);
	}

	// Finger 0 at a floor point (the camera looks down on a 15 x 30 field), for one frame.
	public static void Touch(TouchPhase phase, float x, float z)
	{
		// Maps floor x from -7.5 to 7.5 onto 0 to 1000 pixels and z from -15 to 15 onto 0 to 2000;
		// for example, x 0 and z -10 give pixel (500, 333.3).
		EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2((x / 7.5f + 1f) * 500f, (z / 15f + 1f) * 1000f) });
		EngineHost.Step();
		EngineHost.SetTouches();
	}

	// The HP a paddle or an enemy holds.
	public static float HP(object c)
	{
		// Walks from the runtime type up through its base types, because _hp may be declared on a
		// base class; DeclaredOnly limits each lookup to one level. NaN means no type in the chain
		// has the field.
		for (Type t = c.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField("_hp", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
				return (float)f.GetValue(c);
		}
		return float.NaN;
	}

	// What an enemy's attack sends to the paddle it reaches.
	public static void Damage(Component target, float damage)
	{
		target.SendMessage("TakeDamage", new GlobalDefines.DamageDelivery { sender = GlobalDefines.OBJECT_TYPE.Enemy, damage = damage, hitPos = target.transform.position + Vector3.forward });
	}

	// The player launches the ball, then every ball falls out below the field.
	public static void LoseEveryBall()
	{
		// The touch sits at z -10, near the bottom edge. Moving each ball to z -20 puts it past
		// the camera's -15 edge.
		Touch(TouchPhase.Began, 0f, -10f);
		Touch(TouchPhase.Ended, 0f, -10f);
		foreach (Ball ball in Balls)
			ball.transform.position = new Vector3(0f, 0f, -20f);
		EngineHost.Step();
	}

	// The ad, analytics and sign-in services the first scene holds; they keep themselves across scenes.
	public static void AdService()
	{
		EngineHost.Build(() =>
		{
			new GameObject("TapjoyEvent").AddComponent<Pritavel.TapjoyEvent.TapjoyEvent>();
			new GameObject("MultiPlatformSocial").AddComponent<Pritavel.SocialUtility.MultiPlatformSocial>();
			var ads = new GameObject("ADxEvent").AddComponent<Pritavel.ADxEvent.ADxEvent>();
			ads.UseRewaredVideo = true;
			ads.UseInterstitial = true;
		});
		EngineHost.Step();
	}

	// The UIPlay prefab: what setup adds, wired; its texts read "0" and the menus' score objects hold their clips.
	public static GameObject UIPlayPrefab(Action<UIPlay> setup = null)
	{
		var go = new GameObject("UIPlay");
		var ui = go.AddComponent<UIPlay>();
		// Creates six message entries lasting one second with no sound, and three empty
		// finish-button slots that Wire fills with blank children.
		ui.playMessageInfos = Enumerable.Range(0, 6).Select(i => new UIPlay.PlayMessageInfo { displayTime = 1f, sfxName = "" }).ToArray();
		ui.goFinishButtons = new GameObject[3];
		setup?.Invoke(ui);
		// Wire runs after setup, so fields that setup assigns are kept and only those still empty
		// get placeholders.
		Wire(ui);
		foreach (UnityEngine.UI.Text text in go.GetComponentsInChildren<UnityEngine.UI.Text>(true))
			text.text = "0";
		// Wire fills finishMenu and continueMenu when they are empty. Each score object gets an
		// Animation if it lacks one, then both score clips.
		foreach (GameObject score in new[] { ui.finishMenu.scoreObj, ui.continueMenu.scoreObj })
			foreach (string clip in new[] { "MenuScoreAnim", "MenuScoreNewBestAnim" })
				(score.GetComponent<Animation>() ?? score.AddComponent<Animation>()).AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		return go;
	}

	// The engine's collision message: the ball meets the physics collider of other.
	public static void Hit(Ball ball, Component other)
	{
		// Prefers a child collider whose tag ends in _PHYSICS, like those Body() adds, and falls
		// back to other's own collider. The contact is the collider point nearest the ball, with
		// normal +z.
		Collider col = other.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.tag.EndsWith("_PHYSICS")) ?? other.GetComponent<Collider>();
		ball.SendMessage("OnCollisionEnter", new Collision(col, new ContactPoint(col.bounds.ClosestPoint(ball.transform.position), Vector3.forward)));
	}

	private static void BaseRows()
	{
		// Each table gets its row only while it is empty, so rows a test added earlier with
		// Table<T>() take the place of these.
		AddRow<TableContinuousKill>(new TableContinuousKill.Data { killCount = 5, langTextID = 1, score = 500 });
		if (Table<TableLanguage>().dataList.list.Count == 0)
			Table<TableLanguage>().dataList.list.AddRange(new[] { new TableLanguage.Data { id = 1, english = "Streak" }, new TableLanguage.Data { id = 44, english = "Stage {0}" } });
		AddRow<TableCar>(new TableCar.Data { id = CarID, name = "Car1", levelID = 1, displayPlayer = true });
		AddRow<TableCarLevel>(new TableCarLevel.Data { id = 1, level = 1, hp = 100, collisionPower = 5 });
		AddRow<TablePlayer>(new TablePlayer.Data { id = PlayerID, playName = "Player1", ballID = BallID, levelID = 1, skillID = SkillID });
		AddRow<TablePlayerLevel>(new TablePlayerLevel.Data { id = 1, level = 1, hp = 50 });
		AddRow<TableSkill>(new TableSkill.Data { id = SkillID, name = "SkillShield", type = global::Skill.TYPE.PlayerUnique });
		AddRow<TableSkillShield>(new TableSkillShield.Data { level = 1, power = 30 });
		AddRow<TableBall>(new TableBall.Data { id = BallID, name = "Ball1", levelID = 1 });
		AddRow<TableBallLevel>(new TableBallLevel.Data { id = 1, level = 1, power = 10 });
		AddRow<TableBlock>(new TableBlock.Data { id = EnemyID, name = "Enemy1", type = Block.TYPE.ENEMY });
		AddRow<TableEnemy>(new TableEnemy.Data { id = EnemyID, levelID = 1 });
		AddRow<TableEnemyLevel>(new TableEnemyLevel.Data { id = 1, level = 1, hp = 10, score = 100 });
	}

	private static void AddRow<T>(object row) where T : TableObject
	{
		// Tables keep their rows in a field named listData or, failing that, list; the list is
		// read from whichever field exists.
		var list = (System.Collections.IList)(typeof(T).GetField("listData") ?? typeof(T).GetField("list")).GetValue(Table<T>());
		if (list.Count == 0)
			list.Add(row);
	}

	private static void BuildTables()
	{
		_tables.Clear();
		// The TableManager prefab is registered first, at the path Table<T>() checks. Every
		// concrete TableObject type in the game's assembly then gets a prefab named by its public
		// static tableName, or by its class name, plus an entry in the manager's list.
		var manager = EngineHost.Prefab("Tables/TableManager", () => new GameObject("TableManager")).AddComponent<TableManager>();
		foreach (Type t in typeof(TableObject).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(TableObject)) && !t.IsAbstract))
		{
			string name = t.GetField("tableName", BindingFlags.Static | BindingFlags.Public)?.GetValue(null) as string ?? t.Name;
			_tables[t] = (TableObject)EngineHost.Prefab("Tables/" + name, () => new GameObject(name)).AddComponent(t);
			manager.listTable.Add(new TableManager.TableData { assetBundleName = name });
		}
	}

	private static void BuildPrefabs()
	{
		EngineHost.Prefab("UI/Fader", () => { var go = new GameObject("Fader"); Wire(go.AddComponent<Fader>()); return go; });
		foreach (string icon in new[] { "Speed_1", "Speed_1Dot5", "Speed_2", "MusicOn", "MusicOff", "SFXOn", "SFXOff" })
			EngineHost.SetAsset("UI/OptionSprites/Icon_" + icon, new Texture2D(8, 8) { name = icon });
		EngineHost.Prefab("Skills/SkillShield", () => { var go = new GameObject("SkillShield"); Wire(go.AddComponent<SkillShield>()); return go; });
		EngineHost.Prefab("UICommon/UILoading", () => { var go = new GameObject("UILoading"); Wire(go.AddComponent<UILoading>()); return go; });
		EngineHost.Prefab("UIPlay/UIPlay", () => UIPlayPrefab());
		foreach (string bar in new[] { "HPBar", "ShieldBar", "InvincibilityBar" })
			EngineHost.Prefab("UIPlay/" + bar, () => { var go = new GameObject(bar); Wire(go.AddComponent<UIHPGuage>()); return go; });
		EngineHost.Prefab("UIPlay/Combo", () => { var go = new GameObject("Combo"); go.AddComponent<Canvas>(); Wire(go.AddComponent<UIComboScore>()); return go; });
		EngineHost.Prefab("UIPlay/ComboKill", () => { var go = new GameObject("ComboKill"); go.AddComponent<Canvas>(); Wire(go.AddComponent<UIComboKill>()); return go; });
		// The car and player name their shield effect FxShield, which matches the Effects/FxShield
		// prefab holding a ParticleSystem.
		EngineHost.Prefab("Cars/Car1", () => Body<Car>("Car1", "PADDLE", 3f, c => c.fxOnBuff.shield.name = "FxShield"));
		EngineHost.Prefab("Players/Player1", () => Body<Player>("Player1", "PADDLE", 1f, p => p.fxOnBuff.shield.name = "FxShield"));
		EngineHost.Prefab("Effects/FxShield", () => { var go = new GameObject("FxShield"); go.AddComponent<ParticleSystem>(); return go; });
		EngineHost.Prefab("Balls/Ball1", () => Body<Ball>("Ball1", "BALL", 0.5f, b =>
		{
			b.gameObject.AddComponent<BallSpeedConstraint>();
			b.gameObject.AddComponent<MeshRenderer>();
			b.gameObject.AddComponent<TrailRenderer>();
			b.modes = new[] { new Ball.BallMode { mode = Ball.MODE.None }, new Ball.BallMode { mode = Ball.MODE.PowerUp } };
		}, true));
		EngineHost.Prefab("Blocks/Enemy1", () => Body<EnemyNormal>("Enemy1", "ENEMY", 1f, e => e.gameObject.AddComponent<Pathfinding.Seeker>()));
	}

	// A body: the component, an Animation holding its clips, a collider with the tag, wired placeholders.
	public static GameObject Body<T>(string name, string tag, float size, Action<T> setup = null, bool sphere = false) where T : Component
	{
		var go = new GameObject(name);
		go.tag = tag;
		go.AddComponent<Animation>();
		// The root collider and the _PHYSICS child get the same shape: a sphere of diameter size,
		// or a box that is size wide and 1 by 1.
		if (sphere)
			go.AddComponent<SphereCollider>().radius = size * 0.5f;
		else
			go.AddComponent<BoxCollider>().size = new Vector3(size, 1f, 1f);
		go.AddComponent<Rigidbody>();
		// The child's name and tag are the body tag plus _PHYSICS, for example ENEMY_PHYSICS,
		// which is what Hit() looks for.
		var physics = new GameObject(tag + "_PHYSICS");
		physics.tag = tag + "_PHYSICS";
		physics.transform.SetParent(go.transform, false);
		if (sphere)
			physics.AddComponent<SphereCollider>().radius = size * 0.5f;
		else
			physics.AddComponent<BoxCollider>().size = new Vector3(size, 1f, 1f);
		// Only enemies get a DamageCommunicator on the physics child, with the root as its
		// receiver.
		if (tag == "ENEMY")
			physics.AddComponent<DamageCommunicator>().receiver = go;
		// The component is added after the colliders and Rigidbody, and setup runs before Wire, so
		// the choices setup makes are not replaced.
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		Wire(c);
		return go;
	}

	// Fills what a prefab's inspector holds: each serialized GameObject or component reference left empty gets a
	// blank child holding it (project components are filled in turn), each animation clip a clip of half a second.
	public static T Wire<T>(T c) where T : Component
	{
		Fill(c, c.gameObject, 0);
		return c;
	}

	private static void Fill(object target, GameObject owner, int depth)
	{
		// Walks the target's class and its base classes, stopping at the first type from the
		// engine's core assembly, so only fields the project declares are visited.
		for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)))
					continue;
				object value = f.GetValue(target);
				Type ft = f.FieldType;
				// A destroyed engine object compares equal to null here, so it is replaced too. If
				// Make returns null, the field stays empty.
				if (value == null || value is UnityEngine.Object o && o == null)
				{
					value = Make(ft, f.Name, owner, depth);
					if (value != null)
						f.SetValue(target, value);
				}
				else if (ft.IsArray && !ft.GetElementType().IsValueType)
				{
					var array = (Array)value;
					for (int i = 0; i < array.Length; i++)
						if (array.GetValue(i) == null)
							array.SetValue(Make(ft.GetElementType(), f.Name + i, owner, depth), i);
						else if (!(array.GetValue(i) is UnityEngine.Object) && !(array.GetValue(i) is string))
							Fill(array.GetValue(i), owner, depth);
				}
				else if (ft.IsClass && ft.IsSerializable && !(value is string) && !(value is UnityEngine.Object) && !ft.IsGenericType)
					Fill(value, owner, depth);
			}
	}

	private static object Make(Type ft, string name, GameObject owner, int depth)
	{
		// Clips are made at any depth. Each is 0.5 long and is added under the field's name to the
		// owner's Animation, which is created if missing.
		if (ft == typeof(AnimationClip))
		{
			var clip = new AnimationClip { name = name, length = 0.5f };
			(owner.GetComponent<Animation>() ?? owner.AddComponent<Animation>()).AddClip(clip, name);
			return clip;
		}
		// Returns null past depth 2, for types that are neither GameObject nor Component, for
		// abstract types other than Collider, and for types Skip() matches.
		if (depth > 2 || ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract && ft != typeof(Collider) || Skip(ft))
			return null;
		var child = new GameObject(name);
		child.transform.SetParent(owner.transform, false);
		if (ft == typeof(GameObject))
			return child;
		if (ft == typeof(Transform))
			return child.transform;
		// A Collider field gets a BoxCollider. Components from the game's own assembly are filled
		// one level deeper, so at most three levels of placeholder children are made below the
		// owner.
		Component c = child.AddComponent(ft == typeof(Collider) ? typeof(BoxCollider) : ft);
		if (ft.Assembly == typeof(PlayManager).Assembly)
			Fill(c, child, depth + 1);
		return c;
	}

	private static bool Skip(Type t)
	{
		// Matching by name suffix keeps Wire from creating managers, controllers or scene objects
		// as placeholders.
		return t.Name.EndsWith("Manager") || t.Name.EndsWith("Controller") || t.Name.EndsWith("Scene");
	}
}
