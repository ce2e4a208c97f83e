using System;
using UnityEngine;
using UnityEngine.UI;

// The engine's part for choosing a stage: the StageSelect scene with the prefabs and tables it loads by path.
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
		new TableStage.DataStage { id = 1, episodeID = 1, nextStageID = 2, mapSceneName = "Town" },
		new TableStage.DataStage { id = 2, episodeID = 1, nextStageID = 3, mapSceneName = "Town" },
		new TableStage.DataStage { id = 3, episodeID = 2, nextStageID = 4, mapSceneName = "Port" },
	};

	public static T Child<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	// What the engine's event system does with a tap: only an active, interactable button is clicked.
	public static void Click(Button button)
	{
		if (button.gameObject.activeInHierarchy && button.interactable)
			button.onClick.Invoke();
	}

	public static void Texture(string path)
	{
		EngineHost.SetAsset(path, new Texture2D(8, 8));
	}

	// The Tables/TableManager prefab and one Tables/<name> prefab for each table.
	public static void Tables(params TableObject[] tables)
	{
		EngineHost.Prefab("Tables/TableManager", () =>
		{
			var manager = new GameObject("TableManager").AddComponent<TableManager>();
			foreach (TableObject table in tables)
				manager.listTable.Add(new TableManager.TableData { assetBundleName = table.name, table = null });
			return manager.gameObject;
		});
	}

	public static T Table<T>(Action<T> fill) where T : TableObject
	{
		T table = null;
		EngineHost.Prefab("Tables/" + typeof(T).Name, () =>
		{
			table = new GameObject(typeof(T).Name).AddComponent<T>();
			fill(table);
			return table.gameObject;
		});
		return table;
	}

	public static Fader FaderPrefab()
	{
		return EngineHost.Prefab(() =>
		{
			var fader = new GameObject("Fader").AddComponent<Fader>();
			fader.fadeImg = Child<Image>(fader, "FadeImage");
			return fader.gameObject;
		}).GetComponent<Fader>();
	}

	// The StageSelect scene opened on its own: no TableManager yet, so the scene loads the tables itself.
	public static void StageSelectScene(params TableStage.DataStage[] stages)
	{
		Tables(Table<TableStage>(t => t.listData.AddRange(stages)), Table<TableEpisode>(t => t.listData.AddRange(Episodes)));
		foreach (TableEpisode.Data e in Episodes)
			Texture("UI/EpisodeSprites/" + e.name);
		EngineHost.Prefab("UICommon/UILoading", () =>
		{
			var loading = new GameObject("UILoading").AddComponent<UILoading>();
			loading.txtVersion = Child<Text>(loading, "Version");
			return loading.gameObject;
		});
		EngineHost.Prefab("UIStageSelect/UIStageSelect", () =>
		{
			var ui = new GameObject("UIStageSelect").AddComponent<UIStageSelect>();
			ui.episodePannel = Child<UIEpisodePannel>(ui, "EpisodePannel");
			var frame = Child<UIEpisodeFrame>(ui.episodePannel, "EpisodeFrame");
			frame.imgEpisode = Child<Image>(frame, "Image");
			frame.txtEpisodeName = Child<Text>(frame, "Name");
			ui.episodePannel.btnPrev = Child<Button>(ui.episodePannel, "Prev");
			ui.episodePannel.btnPrev.onClick.AddListener(ui.OnClickPreviousEpisode);
			ui.episodePannel.btnNext = Child<Button>(ui.episodePannel, "Next");
			ui.episodePannel.btnNext.onClick.AddListener(ui.OnClickNextEpisode);
			ui.stageScroll = Child<UIStageScrollList>(ui, "StageScroll");
			ui.stageScroll.contentPanel = Child<RectTransform>(ui.stageScroll, "Content");
			Child<Button>(ui, "Exit").onClick.AddListener(ui.OnClickExitStageSelect);
			return ui.gameObject;
		});
		EngineHost.Prefab("UIStageSelect/StageButton", () =>
		{
			var button = new GameObject("StageButton").AddComponent<Button>().gameObject.AddComponent<UIStageButton>();
			button.txtStage = Child<Text>(button, "Text");
			return button.gameObject;
		});
		EngineHost.SetScene(GlobalDefines.SCENE.StageSelect.ToString(), () =>
		{
			new GameObject("StageSelectScene").AddComponent<StageSelectScene>().faderPrefab = FaderPrefab();
			new GameObject("StageSelectUIManager").AddComponent<StageSelectUIManager>();
		});
	}

	public static UIStageButton[] ShownStageButtons()
	{
		var shown = new System.Collections.Generic.List<UIStageButton>();
		foreach (Transform child in Singleton<UIStageSelect>.Instance.stageScroll.contentPanel)
			if (child.gameObject.activeSelf)
				shown.Add(child.GetComponent<UIStageButton>());
		return shown.ToArray();
	}

	public static Button Find(string name)
	{
		return GameObject.Find(name).GetComponent<Button>();
	}
}
