/*
 * Buys the second character from the lobby. With 800 gold, the price of 500 is paid, leaving 300;
 * the character is recorded as owned, the buy widget gives way to start, and a GoldSpent event of
 * 500 is tracked. With 300 gold, the button is disabled and a direct click buys nothing.
 */
using System.Linq;
using TapjoyUnity;
using UnityEngine;
using Xunit;

public class BuyCharacterTests : EngineTest
{
	/// <summary>
	/// Finds a lobby widget by its object name in forOnOff; First throws if no widget has that
	/// name.
	/// </summary>
	static GameObject Widget(string name) => LobbyFixture.Lobby.forOnOff.First(go => go.name == name);

	[Fact]
	public void BuyingACharacterTakesItsPriceAndRecordsItAsOwned()
	{
		LobbyFixture.Load(new LobbyRows { user = { gold = 800 } });
		LobbyFixture.Lobby.ClickNextButton();
		UIBuyCharacterBtn buy = LobbyFixture.BuyBtn;
		Assert.True(Widget("BuyBTNB").activeSelf);
		Assert.False(Widget("StartBTN").activeSelf);
		Assert.Equal("500", buy.price.text);

		buy.OnClickBuyBtn();

		Assert.Equal(300, UserDataManager.GetData().gold);
		Assert.Equal("300", UIMoneytxt.Instance._text.text);
		Assert.True(PlayerDataManager.HasPlayer(2));
		Assert.True(Widget("StartBTN").activeSelf);
		Assert.False(Widget("BuyBTNB").activeSelf);
		Assert.Equal(LobbyPlayer.STATE.BUY, LobbyFixture.ShownPlayer.CurrentState);
		Assert.Contains(Tapjoy.TrackedEvents, e => e.Parameter1 == "#12 {0}" && e.Value1Name == "GoldSpent" && e.Value1 == 500);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GoldThatCannotPayBuysNothing()
	{
		LobbyFixture.Load(new LobbyRows { user = { gold = 300 } });
		LobbyFixture.Lobby.ClickNextButton();
		UIBuyCharacterBtn buy = LobbyFixture.BuyBtn;
		Assert.False(buy.buyBtn.interactable);

		// Calling the handler directly, past the disabled button, checks that the method itself
		// refuses when the gold is short.
		buy.OnClickBuyBtn();

		Assert.Equal(300, UserDataManager.GetData().gold);
		Assert.False(PlayerDataManager.HasPlayer(2));
	}
}
