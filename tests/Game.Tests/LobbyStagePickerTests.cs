/*
 * Opens the lobby's stage picker and checks its cards. Choosing an open stage sets the global
 * stage ID, closes the picker and updates the lobby card. A locked card leaves the stage and the
 * picker unchanged and shows its advancement score.
 */
using System;
using UnityEngine;
using Xunit;

public class LobbyStagePickerTests : EngineTest
{
	[Fact]
	public void ChoosingAnOpenStageSetsItAndShowsItOnTheLobbyCard()
	{
		UIStageLvSelect picker = StageFixture.OpenLobbyPicker();
		Assert.True(picker.gameObject.activeInHierarchy);
		UIStagesUnit[] cards = StageFixture.Cards;
		// Cards run from the highest stage ID down, and only the first card, 10003, has a disabled
		// select button.
		Assert.Equal(new[] { 10003, 10002, 10001 }, Array.ConvertAll(cards, c => c.CurrStageID));
		Assert.Equal(new[] { false, true, true }, Array.ConvertAll(cards, c => c.SelectButton.interactable));
		// Texts 44 and 45 are formats whose {0} is filled in; for stage 10002, the name shows 2
		// and the best score shows 700.
		Assert.Equal(LobbyFixture.Text(44).Replace("{0}", "2"), cards[1].txtStageName.text);
		Assert.Equal(LobbyFixture.Text(45).Replace("{0}", "700"), cards[1].txtHighestScore.text);

		StageFixture.Click(cards[1].SelectButton);

		Assert.Equal(10002, GlobalData.stageID);
		Assert.False(picker.gameObject.activeInHierarchy);
		Assert.Equal(LobbyManager.STATE.LOBBY, LobbyFixture.State);
		UIStageSelectPanelInLobby card = UIStageSelectPanelInLobby.Instance;
		Assert.Equal(LobbyFixture.Text(44).Replace("{0}", "2"), card.txtStageDifficulty.text);
		Assert.Equal(LobbyFixture.Text(45).Replace("{0}", "700"), card.txtHighestScore.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedStageCantBeChosen()
	{
		UIStageLvSelect picker = StageFixture.OpenLobbyPicker();
		UIStagesUnit locked = StageFixture.Cards[0];

		StageFixture.Click(locked.SelectButton);

		Assert.True(locked.txtAdvancementScore.gameObject.activeSelf);
		Assert.Equal(GlobalDefines.START_INFINITY_STAGE_ID, GlobalData.stageID);
		Assert.True(picker.gameObject.activeInHierarchy);
	}
}
