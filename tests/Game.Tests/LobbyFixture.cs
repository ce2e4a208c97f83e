/*
 * Sets up everything the lobby needs before its scene loads. LobbyRows carries the table rows, the
 * saved user record and any extra tables. Build stamps that user record and saves it to
 * PlayerPrefs, registers table, asset, player, car and panel prefabs by path, and registers
 * builders for the Lobby and LobbyMap scenes. Enter then loads the Lobby scene and runs until the
 * lobby settles, and Load does Build then Enter. Rows keeps the last built LobbyRows for tests to
 * read back, and the UI helpers give each object a RectTransform and fill private fields by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pritavel.ADxEvent;
using Pritavel.TapjoyEvent;
using UnityEngine;
using UnityEngine.UI;

// The rows a lobby test gives its tables; the defaults make a small working lobby.
public class LobbyRows
{
	/// <summary>
	/// Prices are 0, 500 and 1000, and each player's car and skill IDs follow its own ID, so player
	/// 2 uses car 2 and skill 102.
	/// </summary>
	public List<TablePlayer.Data> players = new List<TablePlayer.Data> { LobbyFixture.Player(1, 0), LobbyFixture.Player(2, 500), LobbyFixture.Player(3, 1000) };
	public List<TableCar.Data> cars = new List<TableCar.Data> { LobbyFixture.Car(1), LobbyFixture.Car(2), LobbyFixture.Car(3) };
	/// <summary>
	/// Skill IDs 101 to 103 match the skillIDs of the three default players.
	/// </summary>
	public List<TableSkill.Data> skills = new List<TableSkill.Data> { LobbyFixture.Skill(101), LobbyFixture.Skill(102), LobbyFixture.Skill(103) };
	public List<TableStage.DataStage> stages = new List<TableStage.DataStage> { LobbyFixture.Stage(GlobalDefines.START_INFINITY_STAGE_ID) };
	/// <summary>
	/// Seven days paying 100, 200 and so on up to 700 gold.
	/// </summary>
	public List<TableDailyReward.Data> rewards = LobbyFixture.Rewards(100);
	public List<TableShop.DataShop> shop = new List<TableShop.DataShop>();
	// False: the last daily reward was taken just now, so the reward window stays shut on entry.
	public bool rewardDue;
	// The saved user record the lobby's own load reads.
	public UserDataManager.Data user = new UserDataManager.Data();
	// Whether the service objects the first scene leaves behind (ads, analytics) are there.
	public bool services = true;
	/// <summary>
	/// Each action adds tables to the list after the seven built-in ones, in the order the actions
	/// were added.
	/// </summary>
	internal readonly List<Action<List<TableManager.TableData>>> more = new List<Action<List<TableManager.TableData>>>();

	// Adds another table (name = its type name) to the TableManager prefab.
	public LobbyRows With<T>(Action<T> fill) where T : TableObject
	{
		// The action runs inside Build, so With must be called before Load or Build.
		more.Add(list => LobbyFixture.Table(list, fill));
		return this;
	}
}

// Plays the engine's part for the Lobby scene: its objects, the LobbyMap scene, the prefabs and assets the lobby
// loads by path (Tables/, UICommon/, UILobby/, UISkillSelect/, UIStageLvSelect/, UISetting/, UIShop/, Rewards/,
// Players/, Cars/, UI/, Sounds/) and the table rows.
public static class LobbyFixture
{
	/// <summary>
	/// Looked up anew on each read, and null until the Lobby scene has built its LobbyManager.
	/// </summary>
	public static LobbyManager Manager => UnityEngine.Object.FindObjectOfType<LobbyManager>();
	public static UILobby Lobby => UILobby.Instance;
	public static LobbyUIManager UIManager => LobbyUIManager.Instance;
	public static UIBuyCharacterBtn BuyBtn => UIBuyCharacterBtn.Instance;
	public static LobbyRows Rows { get; private set; }
	/// <summary>
	/// Casts the current state, so it needs a loaded lobby whose state has been set.
	/// </summary>
	public static LobbyManager.STATE State => (LobbyManager.STATE)Manager.CurrentState;

	/// <summary>
	/// GameObject.Find only sees active objects, so an inactive or missing name ends in a
	/// NullReferenceException.
	/// </summary>
	public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	// A loaded panel under the lobby canvas, shown or not.
	public static GameObject Panel<T>() where T : Component
	{
		// Only direct children of the canvas are checked, and the first one holding T wins.
		foreach (Transform t in UIManager.canvastransform)
			if (t.GetComponent<T>() != null)
				return t.gameObject;
		return null;
	}

	// The shown lobby player (the only active one) and car.
	public static LobbyPlayer ShownPlayer => UnityEngine.Object.FindObjectOfType<LobbyPlayer>();
	public static Car ShownCar => UnityEngine.Object.FindObjectOfType<Car>();

	// Every language row reads "#id {0}".
	public static string Text(int langID) => "#" + langID + " {0}";

	// Builds everything, loads the Lobby scene and runs until the lobby has started.
	public static void Load(LobbyRows rows = null)
	{
		Build(rows);
		Enter();
	}

	public static void Enter()
	{
		// The result of RunUntil is dropped: if the lobby never reaches LOBBY or REWARD within 60
		// * 20, Enter still returns and the later asserts fail instead.
		EngineHost.LoadScene(GlobalDefines.SCENE.Lobby.ToString());
		EngineHost.RunUntil(() => Manager != null && Manager.CurrentState != null && ((LobbyManager.STATE)Manager.CurrentState == LobbyManager.STATE.LOBBY || (LobbyManager.STATE)Manager.CurrentState == LobbyManager.STATE.REWARD), 60 * 20);
		EngineHost.Run(0.1f);
	}

	public static void Build(LobbyRows rows = null)
	{
		// Stores the rows actually used, defaults included, in Rows.
		Rows = rows = rows ?? new LobbyRows();
		// The caller's user record is changed in place, not copied.
		if (!rows.rewardDue)
		{
			DateTime now = DateTime.Now;
			rows.user.lastRewardedTime = new UserDataManager.Time { year = now.Year, month = now.Month, day = now.Day, hour = now.Hour, minute = now.Minute, second = now.Second };
		}
		// The record is saved before any scene loads, so the lobby's own load reads it.
		PlayerPrefs.SetString(UserDataManager.PLAYERPREFS_USER, JsonFx.Json.JsonWriter.Serialize(rows.user));
		Tables(rows);
		Assets(rows);
		Panels();
		foreach (TablePlayer.Data p in rows.players)
			PlayerPrefab(p.lobbyName);
		foreach (TableCar.Data c in rows.cars)
			CarPrefab(c.name);

		// The builder runs when the scene loads, so each load makes new objects; rows is captured
		// from this Build call.
		EngineHost.SetScene(GlobalDefines.SCENE.Lobby.ToString(), () =>
		{
			var manager = new GameObject("LobbyManager").AddComponent<LobbyManager>();
			manager.playerLocation = new GameObject("PlayerLocation").transform;
			manager.carLocation = new GameObject("CarLocation").transform;
			manager.bgmName = "LobbyBGM";
			manager.sfxUIClickName = "Click";
			var ui = new GameObject("LobbyUIManager").AddComponent<LobbyUIManager>();
			ui.canvastransform = Ui<Canvas>("Canvas", null).transform;
			ui.canvasLoadingtransform = Ui<Canvas>("CanvasLoading", null).transform;
			new GameObject("LobbyScene").AddComponent<LobbyScene>().firstLoadingDuration = 1f;
			// With services off, the ad and analytics objects are left out of the scene.
			if (rows.services)
			{
				new GameObject("ADxEvent").AddComponent<ADxEvent>().UseRewaredVideo = true;
				new GameObject("TapjoyEvent").AddComponent<TapjoyEvent>();
			}
		});
		// The map scene only provides a camera, tagged MainCamera so Camera.main finds it, with
		// its Blur effect turned off.
		EngineHost.SetScene("LobbyMap", () =>
		{
			var cam = new GameObject("Main Camera").AddComponent<Camera>();
			cam.tag = "MainCamera";
			cam.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
		});
	}

	//
	// Rows
	//
	public static TablePlayer.Data Player(int id, int price) => new TablePlayer.Data
	{
		id = id, carID = id, ballID = 1, skillID = 100 + id, levelID = 1, langID = 10 + id, langSkillNameID = 20 + id,
		langSkillDescID = 30 + id, price = price, lobbyName = "LobbyPlayer" + id, playName = "Player" + id
	};

	/// <summary>
	/// Car 2, for example, is named Car2 and uses language row 42.
	/// </summary>
	public static TableCar.Data Car(int id) => new TableCar.Data { id = id, name = "Car" + id, levelID = 1, langSkillNameID = 40 + id };

	/// <summary>
	/// Every skill shares language rows 50 and 51, and each has an order equal to its ID.
	/// </summary>
	public static TableSkill.Data Skill(int id) => new TableSkill.Data { id = id, name = "Skill" + id, type = global::Skill.TYPE.PlayerUnique, langNameID = 50, langDescID = 51, order = id };

	/// <summary>
	/// Stage 1's map scene is Map1, and that name also picks its episode sprite in Assets.
	/// </summary>
	public static TableStage.DataStage Stage(int id) => new TableStage.DataStage
	{
		id = id, difficulty = 1, level = 1, mapSceneName = "Map" + id, newBlockIDs = new int[0], newSkillIDs = new int[0], advancementScore = 1000
	};

	/// <summary>
	/// Day n pays gold times n, for days 1 to 7, so Rewards(100) gives 100 up to 700.
	/// </summary>
	public static List<TableDailyReward.Data> Rewards(int gold)
	{
		var list = new List<TableDailyReward.Data>();
		for (int day = 1; day <= 7; day++)
			list.Add(new TableDailyReward.Data { id = day, day = day, gold = gold * day });
		return list;
	}

	/// <summary>
	/// The rows.more actions run before the TableManager prefab is registered, so their tables join
	/// the list that prefab carries.
	/// </summary>
	static void Tables(LobbyRows rows)
	{
		var list = new List<TableManager.TableData>();
		Table<TablePlayer>(list, t => t.listData = rows.players);
		Table<TableCar>(list, t => t.listData = rows.cars);
		Table<TableSkill>(list, t => t.listData = rows.skills);
		Table<TableStage>(list, t => t.listData = rows.stages);
		Table<TableDailyReward>(list, t => t.listData = rows.rewards);
		Table<TableShop>(list, t => t.listData = rows.shop);
		// Language rows 0 to 199 all carry Text(id) in both languages; an ID of 200 or more has no
		// row.
		Table<TableLanguage>(list, t =>
		{
			t.dataList.list = new List<TableLanguage.Data>();
			for (int id = 0; id < 200; id++)
				t.dataList.list.Add(new TableLanguage.Data { id = id, english = Text(id), korean = Text(id) });
		});
		foreach (var add in rows.more)
			add(list);
		EngineHost.Prefab("Tables/TableManager", () =>
		{
			var manager = new GameObject("TableManager").AddComponent<TableManager>();
			manager.listTable = list;
			return manager.gameObject;
		});
	}

	/// <summary>
	/// The prefab path and the TableData bundle name both come from the table's type name, for
	/// example Tables/TableSkill.
	/// </summary>
	internal static void Table<T>(List<TableManager.TableData> list, Action<T> fill) where T : TableObject
	{
		string name = typeof(T).Name;
		EngineHost.Prefab("Tables/" + name, () =>
		{
			var table = new GameObject(name).AddComponent<T>();
			// fill runs inside the builder passed to EngineHost.Prefab, not during this call.
			fill(table);
			return table.gameObject;
		});
		list.Add(new TableManager.TableData { assetBundleName = name });
	}

	/// <summary>
	/// Registers what the lobby loads by path besides the tables: the fader, one icon per skill
	/// name, one episode sprite per stage map name, the option icons and two sound clips.
	/// </summary>
	static void Assets(LobbyRows rows)
	{
		EngineHost.Prefab("UI/Fader", () =>
		{
			var fader = new GameObject("Fader").AddComponent<Fader>();
			fader.fadeImg = Ui<Image>("FadeImage", fader.transform);
			return fader.gameObject;
		});
		foreach (TableSkill.Data s in rows.skills)
			Texture("UI/SkillIcon/" + s.name);
		foreach (TableStage.DataStage s in rows.stages)
			Texture("UI/EpisodeSprites/" + s.mapSceneName);
		foreach (string name in new[] { "Icon_Play", "Icon_Lock", "Icon_Speed_1", "Icon_Speed_1Dot5", "Icon_Speed_2", "Icon_MusicOn", "Icon_MusicOff", "Icon_SFXOn", "Icon_SFXOff" })
			Texture("UI/OptionSprites/" + name);
		// The clip names match the bgmName and sfxUIClickName that the scene's LobbyManager is
		// given.
		EngineHost.SetAsset("Sounds/BGM/LobbyBGM", new AudioClip { name = "LobbyBGM", length = 60f });
		EngineHost.SetAsset("Sounds/Effect/Click", new AudioClip { name = "Click", length = 0.2f });
	}

	/// <summary>
	/// The texture takes its name from the last part of its path, for example Skill101 from
	/// UI/SkillIcon/Skill101.
	/// </summary>
	public static void Texture(string path) => EngineHost.SetAsset(path, new Texture2D(8, 8) { name = path.Substring(path.LastIndexOf('/') + 1) });

	//
	// Lobby player and car prefabs
	//
	static void PlayerPrefab(string name) => EngineHost.Prefab("Players/" + name, () =>
	{
		// Each lobby player has a Rigidbody, an Animation and idle, walk and skill clips of 1, 1
		// and 1.5 seconds.
		var go = new GameObject(name);
		go.AddComponent<Rigidbody>();
		var anim = go.AddComponent<Animation>();
		var player = go.AddComponent<LobbyPlayer>();
		player.aniClips = new LobbyPlayer.AnimationClips { idle = Clip(anim, "Idle", 1f), walk = Clip(anim, "Walk", 1f), skill = Clip(anim, "Skill", 1.5f) };
		return go;
	});

	/// <summary>
	/// Car prefabs sit under GlobalDefines.ASSETBUNDLE_CARS, with no shooters, no HP states and two
	/// half-second clips.
	/// </summary>
	static void CarPrefab(string name) => EngineHost.Prefab(GlobalDefines.ASSETBUNDLE_CARS + "/" + name, () =>
	{
		var go = new GameObject(name);
		var anim = go.AddComponent<Animation>();
		var car = go.AddComponent<Car>();
		car.bulletShooters = new Shooter[0];
		car.hpStates = new Car.HPStates[0];
		car.aniClips = new Car.AnimationClips { paddled = Clip(anim, "Paddled", 0.5f), damage = Clip(anim, "Damage", 0.5f) };
		return go;
	});

	/// <summary>
	/// The clip is added to the Animation under its own name, so it can be played by that name.
	/// </summary>
	public static AnimationClip Clip(Animation anim, string name, float length)
	{
		var clip = new AnimationClip { name = name, length = length };
		anim.AddClip(clip, name);
		return clip;
	}

	//
	// The six panels LobbyUIManager loads, and the units their lists load
	//
	static void Panels()
	{
		EngineHost.Prefab("UICommon/UILoading", () =>
		{
			var loading = Ui<UILoading>("UILoading", null);
			loading.goTitleSets = new GameObject[0];
			loading.txtVersion = Ui<Text>("Version", loading.transform);
			return loading.gameObject;
		});
		EngineHost.Prefab("UILobby/UILobby", LobbyPanel);
		// The skill list's content panel and the panel's upgrade fields are private, so Set fills
		// them by name.
		EngineHost.Prefab("UISkillSelect/UISkillSelect", () =>
		{
			var panel = Ui<UISkillSelect>("UISkillSelect", null);
			panel.ScrollContentPanel = Ui<ScrollRect>("SkillPanel", panel.transform).gameObject;
			var list = Ui<UISkillScrollList>("Content", panel.ScrollContentPanel.transform);
			Set(list, "contentPanel", list.transform);
			panel.skillScroll = list;
			panel.movedByAds = Ui<RectTransform>("MovedByAds", panel.transform).gameObject;
			Set(panel, "buttonAutoUp", Button("AutoUp", panel.transform), "imageAutoUp", Ui<Image>("AutoUpImage", panel.transform),
				"imageClick", Ui<Image>("Click", panel.transform), "upgradeAnimObject", Ui<RectTransform>("UpgradeAnim", panel.transform).gameObject);
			return panel.gameObject;
		});
		EngineHost.Prefab("UIStageLvSelect/UIStageLvSelect", () =>
		{
			var panel = Ui<UIStageLvSelect>("UIStageLvSelect", null);
			panel.ScrollContentPanel = Ui<ScrollRect>("StagePanel", panel.transform).gameObject;
			panel.stageScroll = Ui<UIStageLvScrollList>("Content", panel.ScrollContentPanel.transform);
			panel.movedByAds = Ui<RectTransform>("MovedByAds", panel.transform).gameObject;
			return panel.gameObject;
		});
		// The unit prefab the stage list loads, with no skill or block icons.
		EngineHost.Prefab("UIStageLvSelect/UIStageUnitBox", () =>
		{
			var unit = Ui<UIStagesUnit>("UIStageUnitBox", null);
			unit.txtStageName = Ui<Text>("Name", unit.transform);
			unit.imgStage = Ui<Image>("Stage", unit.transform);
			unit.imagebutton = Ui<Image>("ButtonImage", unit.transform);
			unit.imgSkillIcons = new Image[0];
			unit.imgBlockIcons = new Image[0];
			unit.txtHighestScore = Ui<Text>("HighestScore", unit.transform);
			unit.txtAdvancementScore = Ui<Text>("AdvancementScore", unit.transform);
			unit.SelectButton = Button("Select", unit.transform);
			unit.LeaderBoardButton = Button("LeaderBoard", unit.transform);
			return unit.gameObject;
		});
		// The settings panel holds two pop-ups, warning and payment, and both start hidden.
		EngineHost.Prefab("UISetting/UISetting", () =>
		{
			var panel = Ui<UISetting>("UISetting", null);
			panel.currentVersion = Ui<Text>("Version", panel.transform);
			panel.currLanguage = Ui<Text>("Language", panel.transform);
			panel.imgCurrSpeed = Ui<Image>("Speed", panel.transform);
			panel.imgCurrBGM = Ui<RawImage>("BGM", panel.transform);
			panel.imgCurrEffect = Ui<RawImage>("Effect", panel.transform);
			panel.SettingUI = Ui<RectTransform>("SettingUI", panel.transform).gameObject;
			panel.languageOptions = Ui<RectTransform>("LanguageOptions", panel.transform).gameObject;
			panel.btnNoADs = Button("NoADs", panel.transform);
			panel.btnRestore = Button("Restore", panel.transform);
			var popUps = Ui<UILocalizedPopUp>("PopUps", panel.transform);
			popUps.warningPopUp = PopUp("WarningPopUp", popUps.transform);
			popUps.paymentPopUp = PopUp("PaymentPopUp", popUps.transform);
			return panel.gameObject;
		});
		EngineHost.Prefab("UIShop/UIShop", () =>
		{
			var panel = Ui<UIShop>("UIShop", null);
			panel.ScrollContentPanel = Ui<ScrollRect>("ShopPanel", panel.transform).gameObject;
			var list = Ui<UIShopScrollList>("Content", panel.ScrollContentPanel.transform);
			Set(list, "contentPanel", list.transform);
			panel.shoplScroll = list;
			return panel.gameObject;
		});
		// The ads button and the sliding gold start inactive, and the panel gets its own ad
		// pop-up, separate from the lobby's.
		EngineHost.Prefab("Rewards/UIDailyReward", () =>
		{
			var panel = Ui<UIDailyReward>("UIDailyReward", null);
			Ui<UIRewardScrollList>("RewardList", panel.transform);
			Ui<UIRewardTime>("RewardTime", panel.transform).timeText = Ui<Text>("TimeText", panel.transform);
			var adsBtn = Button("AdsBtn", panel.transform);
			adsBtn.gameObject.SetActive(false);
			var sliding = Ui<RectTransform>("SlidingGold", panel.transform).gameObject;
			sliding.SetActive(false);
			Set(panel, "movedByNoAds", Ui<RectTransform>("MovedByNoAds", panel.transform).gameObject, "goldAmount", Ui<Text>("Gold", panel.transform),
				"adsBtnText", Ui<Text>("AdsText", adsBtn.transform), "exitBtn", Button("Exit", panel.transform), "adsBtn", adsBtn,
				"slidingGold", sliding, "uiAdsPopUp", AdsPopUp(panel.transform));
			return panel.gameObject;
		});
		RewardUnit("UIRewardUnitBox");
		RewardUnit("UIRewardUnitBoxDay7");
	}

	/// <summary>
	/// Builds the main lobby panel: a player selector, the start and buy buttons, the stage card,
	/// and a top menu holding the gold text and the settings, shop and ad buttons.
	/// </summary>
	static GameObject LobbyPanel()
	{
		var lobby = Ui<UILobby>("UILobby", null);
		Transform t = lobby.transform;
		var select = Ui<RectTransform>("PlayerSelect", t).transform;
		lobby.prevBtn = Button("PrevBtn", select);
		lobby.prevBtnArrow = Ui<RawImage>("PrevArrow", select);
		lobby.nextBtn = Button("NextBtn", select);
		lobby.nextBtnArrow = Ui<RawImage>("NextArrow", select);
		lobby.textNameOfPlayer = Ui<Text>("PlayerName", select);
		lobby.playerskillimg = Ui<Image>("PlayerSkill", select);
		lobby.stageSelectBtn = Button("StageSelectBtn", t);
		lobby.skillSelectBtn = Button("SkillSelectBtn", t);
		lobby.blackCover = Ui<Image>("BlackCover", t);
		lobby.blackCover.enabled = false;
		var start = Button("StartBTN", t).gameObject;
		var buy = Ui<UIBuyCharacterBtn>("BuyBTNB", t);
		buy.price = Ui<Text>("Price", buy.transform);
		// The buy button sits on the same object as UIBuyCharacterBtn, with the Image added first
		// and then the Button.
		buy.buyBtn = buy.gameObject.AddComponent<Image>().gameObject.AddComponent<Button>();
		var topMenu = Ui<RectTransform>("TopMenu", t).gameObject;
		// UIMoneytxt's text is a sibling under the top menu, not its own child; FreeGoldForAdTests
		// reads it through UIMoneytxt.Instance.
		Ui<UIMoneytxt>("Gold", topMenu.transform)._text = Ui<Text>("GoldText", topMenu.transform);
		var stage = Ui<UIStageSelectPanelInLobby>("StageCard", t);
		stage.imgStage = Ui<Image>("StageImage", stage.transform);
		stage.openStageUIBtn = Button("OpenStage", stage.transform);
		stage.openRankignUIBtn = Button("OpenRanking", stage.transform);
		stage.txtStageDifficulty = Ui<Text>("Difficulty", stage.transform);
		stage.txtHighestScore = Ui<Text>("HighestScore", stage.transform);
		lobby.forOnOff = new List<GameObject> { select.gameObject, start, buy.gameObject, stage.gameObject, lobby.stageSelectBtn.gameObject, lobby.skillSelectBtn.gameObject };
		// The ad button object is named AdBtn, which is how FreeGoldForAdTests finds it with Find.
		Set(lobby, "movedByNoAds", Ui<RectTransform>("MovedByNoAds", t).gameObject, "settingBtn", Button("SettingBtn", topMenu.transform),
			"shopBtn", Button("ShopBtn", topMenu.transform), "adBtn", Button("AdBtn", topMenu.transform), "topMenu", topMenu, "uiAdsPopUp", AdsPopUp(t));
		return lobby.gameObject;
	}

	static void RewardUnit(string name) => EngineHost.Prefab("Rewards/" + name, () =>
	{
		var unit = Ui<UIRewardUnit>(name, null);
		unit.gameObject.AddComponent<LayoutElement>();
		unit.imgComplete = Ui<Animator>("Complete", unit.transform).gameObject;
		unit.imgComplete.SetActive(false);
		Set(unit, "txtDay", Ui<Text>("Day", unit.transform), "coinAmount", Ui<Text>("Coin", unit.transform),
			"completeText", Ui<Image>("CompleteText", unit.transform), "completeTag", Ui<Image>("CompleteTag", unit.transform));
		return unit.gameObject;
	});

	/// <summary>
	/// The pop-up starts inactive, and its Desc text is where the failed-ad test reads the message.
	/// </summary>
	static UIAdsPopUp AdsPopUp(Transform parent)
	{
		var popUp = Ui<UIAdsPopUp>("UIAdsPopUp", parent);
		var ok = Button("OK", popUp.transform);
		Set(popUp, "okButton", ok, "okButtonText", Ui<Text>("OKText", ok.transform), "descText", Ui<Text>("Desc", popUp.transform));
		popUp.gameObject.SetActive(false);
		return popUp;
	}

	/// <summary>
	/// A two-button pop-up with OK and Cancel, starting hidden.
	/// </summary>
	static UIPopUp PopUp(string name, Transform parent)
	{
		var popUp = Ui<UIPopUp>(name, parent);
		popUp.button = Button("OK", popUp.transform);
		popUp.CancelBtn = Button("Cancel", popUp.transform);
		popUp.descriptionText = Ui<Text>("Desc", popUp.transform);
		popUp.okText = Ui<Text>("OKText", popUp.transform);
		popUp.cancelText = Ui<Text>("CancelText", popUp.transform);
		popUp.gameObject.SetActive(false);
		return popUp;
	}

	//
	// Building blocks
	//
	public static T Ui<T>(string name, Transform parent) where T : Component
	{
		// Adding the RectTransform first gives every UI object one, whatever T is.
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null)
			go.transform.SetParent(parent, false);
		// A RectTransform was already added above, so for that T the existing one is returned
		// rather than adding a second.
		return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	public static Button Button(string name, Transform parent)
	{
		// The Image is added first on the object, and then the Button is added to the same object.
		var image = Ui<Image>(name, parent);
		return image.gameObject.AddComponent<Button>();
	}

	// Sets private serialized fields, as the inspector does: name, value, name, value...
	public static void Set(object target, params object[] fieldsAndValues)
	{
		// Walks the array two entries at a time; an odd length makes the last name read past the
		// end and throw.
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			FieldInfo f = null;
			// GetField on a derived type misses private fields declared in its base classes, so
			// each base type is tried in turn until one declares the name.
			for (Type t = target.GetType(); f == null && t != null; t = t.BaseType)
				f = t.GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// A name that no class in the chain declares leaves f null and throws here, and a
			// value of the wrong type makes SetValue throw.
			f.SetValue(target, fieldsAndValues[i + 1]);
		}
	}
}
