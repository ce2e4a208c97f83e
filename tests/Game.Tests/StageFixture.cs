/*
 * Registers by path what the StageSelect scene loads: a TableManager with stage and episode rows,
 * episode textures, the loading, stage select and stage button prefabs, and the scene's own
 * objects. Tests call StageSelectScene before loading that scene, then read the shown buttons;
 * OpenLobbyPicker instead saves endless stage records, loads the lobby and opens its picker, whose
 * cards Cards lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The engine's part for choosing a stage: the StageSelect scene opened on its own, with the prefabs and tables it
// loads by path, and the lobby's stage picker on the lobby fixture.
public static class StageFixture
{
	// Story episodes 1 -> 2 -> 3; stages 1 -> 2 in episode 1, 3 in episode 2, none in episode 3.
	public static readonly TableEpisode.Data[] Episodes =
	{
		new TableEpisode.Data { id = 1, prevID = 0, nextID = 2, startStageID = 1, name = "Town" },
		new TableEpisode.Data { id = 2, prevID = 1, nextID = 3, startStageID = 3, name = "Port" },
		new TableEpisode.Data { id = 3, prevID = 2, nextID = 0, startStageID = 4, name = "Moon" },
	};

	public static readonly TableStage.DataStage[] StoryStages =
	{
		new TableStage.DataStage { id = 1, episodeID = 1, nextStageID = 2 },
		new TableStage.DataStage { id = 2, episodeID = 1, nextStageID = 3 },
		new TableStage.DataStage { id = 3, episodeID = 2, nextStageID = 4 },
	};

	// What the engine's event system does with a tap: only an active, interactable button is clicked.
	public static void Click(Button button)
	{
		// activeInHierarchy also skips a button whose parent is inactive.
		if (button.gameObject.activeInHierarchy && button.interactable)
			button.onClick.Invoke();
	}

	public static Button Find(string name) => LobbyFixture.Find<Button>(name);

	// No TableManager is there yet, so the scene loads the tables itself.
	public static void StageSelectScene(params TableStage.DataStage[] stages)
	{
		// The rows go into a list captured by the TableManager prefab, so any manager built from
		// it carries these stages and episodes.
		var tables = new List<TableManager.TableData>();
		LobbyFixture.Table<TableStage>(tables, t => t.listData.AddRange(stages));
		LobbyFixture.Table<TableEpisode>(tables, t => t.listData.AddRange(Episodes));
		EngineHost.Prefab("Tables/TableManager", () =>
		{
			var manager = new GameObject("TableManager").AddComponent<TableManager>();
			manager.listTable = tables;
			return manager.gameObject;
		});
		// Each episode gets a texture at UI/EpisodeSprites/<name>, looked up by the episode's
		// name.
		foreach (TableEpisode.Data e in Episodes)
			LobbyFixture.Texture("UI/EpisodeSprites/" + e.name);
		EngineHost.Prefab("UICommon/UILoading", () =>
		{
			var loading = LobbyFixture.Ui<UILoading>("UILoading", null);
			loading.txtVersion = LobbyFixture.Ui<Text>("Version", loading.transform);
			return loading.gameObject;
		});
		// The select UI gets an episode panel with one frame, prev and next buttons wired to its
		// own handlers, a stage scroll with a content panel, and an exit button.
		EngineHost.Prefab("UIStageSelect/UIStageSelect", () =>
		{
			var ui = LobbyFixture.Ui<UIStageSelect>("UIStageSelect", null);
			UIEpisodePannel episodes = ui.episodePannel = LobbyFixture.Ui<UIEpisodePannel>("EpisodePannel", ui.transform);
			var frame = LobbyFixture.Ui<UIEpisodeFrame>("EpisodeFrame", episodes.transform);
			frame.imgEpisode = LobbyFixture.Ui<Image>("Image", frame.transform);
			frame.txtEpisodeName = LobbyFixture.Ui<Text>("Name", frame.transform);
			(episodes.btnPrev = LobbyFixture.Button("Prev", episodes.transform)).onClick.AddListener(ui.OnClickPreviousEpisode);
			(episodes.btnNext = LobbyFixture.Button("Next", episodes.transform)).onClick.AddListener(ui.OnClickNextEpisode);
			ui.stageScroll = LobbyFixture.Ui<UIStageScrollList>("StageScroll", ui.transform);
			ui.stageScroll.contentPanel = LobbyFixture.Ui<RectTransform>("Content", ui.stageScroll.transform);
			LobbyFixture.Button("Exit", ui.transform).onClick.AddListener(ui.OnClickExitStageSelect);
			return ui.gameObject;
		});
		EngineHost.Prefab("UIStageSelect/StageButton", () =>
		{
			var button = LobbyFixture.Button("StageButton", null).gameObject.AddComponent<UIStageButton>();
			button.txtStage = LobbyFixture.Ui<Text>("Text", button.transform);
			return button.gameObject;
		});
		// The scene setup runs when StageSelect loads; its fader comes from an unnamed prefab.
		EngineHost.SetScene(GlobalDefines.SCENE.StageSelect.ToString(), () =>
		{
			new GameObject("StageSelectScene").AddComponent<StageSelectScene>().faderPrefab = EngineHost.Prefab(() =>
			{
				var fader = new GameObject("Fader").AddComponent<Fader>();
				fader.fadeImg = LobbyFixture.Ui<Image>("FadeImage", fader.transform);
				return fader.gameObject;
			}).GetComponent<Fader>();
			new GameObject("StageSelectUIManager").AddComponent<StageSelectUIManager>();
		});
	}

	/// <summary>
	/// Only active children of the content panel count, in child order; inactive buttons are left
	/// out.
	/// </summary>
	public static UIStageButton[] ShownStageButtons()
	{
		var shown = new List<UIStageButton>();
		foreach (Transform child in Singleton<UIStageSelect>.Instance.stageScroll.contentPanel)
			if (child.gameObject.activeSelf)
				shown.Add(child.GetComponent<UIStageButton>());
		return shown.ToArray();
	}

	// The lobby with endless stages 10001 (best 300), 10002 (open, best 700) and 10003 (locked), its picker open.
	public static UIStageLvSelect OpenLobbyPicker()
	{
		var rows = new LobbyRows();
		// Only 10002 and 10003 are added here; 10003 gets difficulty 3 from id - 10000.
		for (int id = 10002; id <= 10003; id++)
		{
			TableStage.DataStage stage = LobbyFixture.Stage(id);
			stage.difficulty = id - 10000;
			rows.stages.Add(stage);
		}
		// Stage data is loaded first; 10003 is never unlocked, which leaves it locked.
		StageDataManager.LoadData();
		StageDataManager.UnlockStage(10002, GlobalDefines.INFINITY_EPIOSDE_ID);
		StageDataManager.SetScore(10001, 300);
		StageDataManager.SetScore(10002, 700);
		LobbyFixture.Load(rows);
		LobbyFixture.Lobby.OnClickOpenStageSelectWnd();
		// One step lets the picker build its cards before its instance is returned.
		EngineHost.Step();
		return UIStageLvSelect.Instance;
	}

	/// <summary>
	/// A new array on each read, copied from the scroll list's units.
	/// </summary>
	public static UIStagesUnit[] Cards => UIStageLvScrollList.Instance.units.ToArray();
}
