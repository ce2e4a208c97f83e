/*
 * Registers the UITitle and Fader prefabs and a Title scene builder, then loads the scene and
 * checks that the title shows, that user data is saved to PlayerPrefs and that the play mode is
 * Infinity. One touch then has to lead to Lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : EngineTest
{
	[Fact]
	public void TheTitleShowsLoadsTheSavedDataAndTheFirstTouchGoesToTheLobby()
	{
		EngineHost.Prefab("UITitle/UITitle", () =>
		{
			var title = new GameObject("UITitle").AddComponent<UITitle>();
			return title.gameObject;
		});
		GameObject fader = EngineHost.Prefab(() =>
		{
			var f = new GameObject("Fader").AddComponent<Fader>();
			f.fadeImg = LobbyFixture.Ui<Image>("FadeImage", f.transform);
			return f.gameObject;
		});
		EngineHost.SetScene("Title", () =>
		{
			new GameObject("TitleScene").AddComponent<TitleScene>().faderPrefab = fader.GetComponent<Fader>();
			new GameObject("TitleUIManager").AddComponent<TitleUIManager>();
		});
		EngineHost.LoadScene("Title");
		EngineHost.Run(0.5f);

		Assert.True(UITitle.Instance.gameObject.activeSelf);
		Assert.True(PlayerPrefs.HasKey(UserDataManager.PLAYERPREFS_USER));
		Assert.Equal(GlobalDefines.PLAY_MODE.Infinity, GlobalData.playMode);

		EngineHost.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
		EngineHost.Step();
		// Clearing the touches after a single Step keeps the press to one frame.
		EngineHost.SetTouches();
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Contains("Lobby"), 300));
		Assert.Empty(EngineHost.Exceptions);
	}
}
