/*
 * Builds the lobby from fixture rows and checks that it starts cleanly, loads its two scenes,
 * shows the saved player and car, and fills its stage, gold and reward widgets. A second case
 * gives a saved player ID that has no table row and checks that the lobby shows player 1 and
 * writes 1 back to the user data.
 */
using UnityEngine;
using Xunit;

public class LobbyLoadTests : EngineTest
{
	[Fact]
	public void TheLobbyLoadsEverythingShowsTheSavedPlayerAndOpensTheDueReward()
	{
		// The user starts with 700 gold, player 2 and car 2 selected, and a reward due; the
		// asserts below read these values back from the built lobby.
		LobbyFixture.Load(new LobbyRows { rewardDue = true, user = { gold = 700, selectedPlayerID = 2, selectedCarID = 2 } });

		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(new[] { "Lobby", "LobbyMap" }, EngineHost.LoadedScenes);
		Assert.NotNull(TablePlayer.Instance);
		Assert.Equal(6, LobbyFixture.UIManager.canvastransform.childCount);
		Assert.False(UILoading.Instance.gameObject.activeSelf);
		for (int id = 1; id <= 3; id++)
			Assert.NotNull(LobbyPlayerManager.Instance.GetPlayer(id));
		Assert.Single(Object.FindObjectsOfType<LobbyPlayer>());
		Assert.Equal("LobbyPlayer2(Clone)", LobbyFixture.ShownPlayer.name);
		Assert.Equal("Car2(Clone)", LobbyFixture.ShownCar.name);
		Assert.Equal(LobbyFixture.Text(12), LobbyFixture.Lobby.textNameOfPlayer.text);
		Assert.Single(LobbyFixture.Panel<UIStageLvSelect>().GetComponent<UIStageLvSelect>().stageScroll.units);
		Assert.Equal("#44 1", UIStageSelectPanelInLobby.Instance.txtStageDifficulty.text);
		Assert.Equal("700", UIMoneytxt.Instance._text.text);
		Assert.True(LobbyFixture.Lobby.stageSelectBtn.interactable);

		// The reward's time had come: the window opened and paid the first day.
		Assert.Equal(LobbyManager.STATE.REWARD, LobbyFixture.State);
		Assert.True(UIDailyReward.Instance.gameObject.activeSelf);
		// 800 against the 700 saved gold means the first day's reward adds 100 with these rows.
		Assert.Equal(800, UserDataManager.GetData().gold);
		Assert.Equal(UserDataManager.Reward_Day_Type.Day1, UserDataManager.GetData().dayType);
	}

	[Fact]
	public void ASavedPlayerMissingFromTheTableFallsBackToTheFirstPlayer()
	{
		// ID 9 matches no player or car row, so the saved choice must be replaced rather than
		// shown.
		LobbyFixture.Load(new LobbyRows { user = { selectedPlayerID = 9, selectedCarID = 9 } });

		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal("LobbyPlayer1(Clone)", LobbyFixture.ShownPlayer.name);
		Assert.Equal(1, UserDataManager.GetData().selectedPlayerID);
	}
}
