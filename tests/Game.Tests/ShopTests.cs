/*
 * Opens the shop in the lobby, buys through the unit buttons and checks gold, owned characters and
 * purchase counts; a second test reaches a purchase limit and runs the clock past midnight.
 */
using System;
using UnityEngine;
using Xunit;
using static LobbyScreensFixture;

public class ShopTests : EngineTest
{
	[Fact]
	public void Buying_grants_the_coins_or_the_character_and_counts_the_purchase()
	{
		Load(0);
		LobbyFixture.Lobby.OnClickOpenShopWnd();
		EngineHost.Step();
		UIShopUnit[] units = ShopUnits();
		Assert.Equal(LobbyManager.STATE.SHOP, LobbyFixture.State);
		Assert.Equal(new[] { "UIShopUnitBox(Clone)", "UIShopUnitBox_Set(Clone)" }, Array.ConvertAll(units, u => u.name));
		Assert.Equal("1000", units[0].txtSaleCoin.text);

		units[0].unitBtn.onClick.Invoke();
		units[1].unitBtn.onClick.Invoke();

		// Gold and the money text must agree after the coin box is bought.
		Assert.Equal((1500, "1500"), (UserDataManager.GetData().gold, UIMoneytxt.Instance._text.text));
		Assert.True(PlayerDataManager.HasPlayer(2));
		Assert.Equal((1, 0), (ShopDataManager.GetData(1).purchaseCount, ShopDataManager.GetData(2).purchaseCount));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void A_reached_purchase_limit_refuses_until_midnight_resets_it()
	{
		Load(0);
		LobbyFixture.Lobby.OnClickOpenShopWnd();
		EngineHost.Step();
		UIShopUnit coins = ShopUnits()[0];
		coins.unitBtn.onClick.Invoke();
		coins.unitBtn.onClick.Invoke();
		Assert.False(coins.unitBtn.interactable);
		// Calling ClickBuyBtn directly, going past the disabled button, must still be refused.
		coins.ClickBuyBtn();
		Assert.Equal((2000, 0), (UserDataManager.GetData().gold, ShopDataManager.GetData(1).purchaseCount));

		// Runs until one minute after the next midnight, in 60 s steps.
		EngineHost.Run((float)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds + 60f, 60f);

		Assert.Equal(2, ShopDataManager.GetData(1).purchaseCount);
	}
}
