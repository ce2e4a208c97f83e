/*
 * Drives the lobby's character browser. Next and previous replace the shown player and car models,
 * the name text and the skill sprite. The arrow buttons turn off at either end of the three
 * characters, and the selection is saved so it survives a relaunch.
 */
using UnityEngine;
using Xunit;

public class BrowseCharactersTests : EngineTest
{
	[Fact]
	public void NextAndPreviousShowAnotherCharacterAndSaveTheChoice()
	{
		LobbyFixture.Load();
		UILobby lobby = LobbyFixture.Lobby;

		lobby.ClickNextButton();

		Assert.Equal("LobbyPlayer2(Clone)", LobbyFixture.ShownPlayer.name);
		Assert.Equal("Car2(Clone)", LobbyFixture.ShownCar.name);
		Assert.Equal(LobbyFixture.Text(12), lobby.textNameOfPlayer.text);
		Assert.Equal("Skill102", lobby.playerskillimg.sprite.texture.name);
		Assert.True(lobby.prevBtn.interactable);
		// Reading the data back after a relaunch proves the click saved the choice rather than
		// only changing what is on screen.
		Relaunch();
		UserDataManager.LoadData();
		Assert.Equal(2, UserDataManager.GetData().selectedPlayerID);
		Assert.Equal(2, UserDataManager.ReturnCurrCarID());
	}

	[Fact]
	public void TheButtonsStopAtTheFirstAndTheLastCharacter()
	{
		LobbyFixture.Load();
		UILobby lobby = LobbyFixture.Lobby;
		// Character 1 is the first, so previous starts disabled and clicking it anyway leaves
		// character 1 shown.
		Assert.False(lobby.prevBtn.interactable);

		lobby.ClickPrevButton();
		Assert.Equal("LobbyPlayer1(Clone)", LobbyFixture.ShownPlayer.name);

		lobby.ClickNextButton();
		lobby.ClickNextButton();
		Assert.False(lobby.nextBtn.interactable);
		// A third next past the last character keeps character 3 shown and selected.
		lobby.ClickNextButton();
		Assert.Equal("LobbyPlayer3(Clone)", LobbyFixture.ShownPlayer.name);
		Assert.Equal(3, UserDataManager.GetData().selectedPlayerID);
		Assert.Empty(EngineHost.Exceptions);
	}
}
