/*
 * Opens each lobby panel through its lobby button and checks the lobby state and the panel's
 * visibility. Each panel is then closed, and the test checks that the lobby UI, its player and its
 * car come back.
 */
using System;
using UnityEngine;
using Xunit;

public class LobbyPanelsTests : EngineTest
{
	/// <summary>
	/// Shared check for one panel. After open and one engine step, the state must be the given one,
	/// the panel shown and forOnOff[0] hidden, and the lobby models hidden unless hidesModels is
	/// false, as for the reward window. After close and a step, the state must be LOBBY again with
	/// the models present.
	/// </summary>
	static void OpensAndCloses(Action open, LobbyManager.STATE state, GameObject panel, Action close, bool hidesModels = true)
	{
		open();
		EngineHost.Step();
		Assert.Equal(state, LobbyFixture.State);
		Assert.True(panel.activeSelf);
		Assert.False(LobbyFixture.Lobby.forOnOff[0].activeSelf);
		Assert.Equal(!hidesModels, LobbyPlayerManager.Instance.gameObject.activeSelf);

		close();
		EngineHost.Step();
		Assert.Equal(LobbyManager.STATE.LOBBY, LobbyFixture.State);
		Assert.False(panel.activeSelf);
		Assert.True(LobbyFixture.Lobby.forOnOff[0].activeSelf);
		Assert.NotNull(LobbyFixture.ShownPlayer);
		Assert.NotNull(LobbyFixture.ShownCar);
	}

	[Fact]
	public void EachPanelOpensThroughItsStateAndTheLobbyComesBackWhenItCloses()
	{
		LobbyFixture.Load();
		UILobby lobby = LobbyFixture.Lobby;

		OpensAndCloses(lobby.OnClickOpenSkillSelectWnd, LobbyManager.STATE.SKILLSELECT, LobbyFixture.Panel<UISkillSelect>(), () => UISkillSelect.Instance.CloseWindow());
		OpensAndCloses(lobby.OnClickOpenStageSelectWnd, LobbyManager.STATE.STAGESELECT, LobbyFixture.Panel<UIStageLvSelect>(), () => UIStageLvSelect.Instance.CloseStageUI());
		OpensAndCloses(lobby.OnClickOpenSettingWnd, LobbyManager.STATE.SETTING, LobbyFixture.Panel<UISetting>(), () => UISetting.Instance.Hide());
		// The settings button must still be interactable once its panel has closed.
		Assert.True(LobbyFixture.Find<UnityEngine.UI.Button>("SettingBtn").interactable);
		OpensAndCloses(lobby.OnClickOpenShopWnd, LobbyManager.STATE.SHOP, LobbyFixture.Panel<UIShop>(), () => UIShop.Instance.CloseWindow());
		OpensAndCloses(lobby.ShowRewardWnd, LobbyManager.STATE.REWARD, LobbyFixture.Panel<UIDailyReward>(), () => UIDailyReward.Instance.CloseDailyReward(), false);
		Assert.True(LobbyFixture.Find<RectTransform>("TopMenu").gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}
