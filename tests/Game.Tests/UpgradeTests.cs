/*
 * Opens the lobby's skill upgrade window with a set amount of gold and presses rows, then checks
 * each row's level, cost and benefit text against the stored gold. OpenUpgrades waits until rows
 * are listed, because they are not there at once after the open call.
 */
using System.Linq;
using TapjoyUnity;
using UnityEngine;
using Xunit;
using static LobbyScreensFixture;

public class UpgradeTests : EngineTest
{
	static void OpenUpgrades(int gold)
	{
		Load(gold);
		LobbyFixture.Lobby.OnClickOpenSkillSelectWnd();
		EngineHost.RunUntil(() => Upgrades().Count > 0, 10);
	}

	[Fact]
	public void Upgrading_a_row_spends_its_cost_and_raises_its_level()
	{
		OpenUpgrades(250);
		UISkillsUnit ball = Upgrades()[0];
		Assert.Equal(new[] { "1", "1", "1", "1", "1" }, Upgrades().Select(u => u.txtSkillLevel.text));
		Assert.Equal(UISkillsUnit.TABLETYPE.TABLEBALL, ball.TableType);
		Assert.Equal(("100", "Power +0.5"), (ball.txtCost.text, ball.txtBenefit.text));

		ball.button.onClick.Invoke();

		// Worked: 250 gold minus the cost of 100 leaves 150, the ball reaches level 2 and the next
		// cost shows 200.
		Assert.Equal((2, 150, "150"), (UserDataManager.GetData().ballLevel, UserDataManager.GetData().gold, UIMoneytxt.Instance._text.text));
		Assert.Equal(("2", "200"), (ball.txtSkillLevel.text, ball.txtCost.text));
		Assert.Contains(Tapjoy.TrackedEvents, e => e.Parameter1 == "Ball" && e.Parameter2 == "2");
		SkillRow(ShieldID).button.onClick.Invoke();
		// The shield upgrade then takes 100 of the remaining 150, leaving 50.
		Assert.Equal((2, 50), (SkillDataManager.GetData(ShieldID).level, UserDataManager.GetData().gold));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void Not_enough_gold_the_last_level_and_an_unowned_character_refuse_the_upgrade()
	{
		OpenUpgrades(150);
		UISkillsUnit ball = Upgrades()[0];
		ball.button.onClick.Invoke();
		// With 150 gold the first upgrade leaves 50, below the next cost of 200, so the button is
		// disabled and Click returns 0 with level and gold unchanged.
		Assert.False(ball.button.interactable);
		Assert.Equal(0, ball.Click(UserDataManager.GetData().ballLevel));
		Assert.Equal((2, 50), (UserDataManager.GetData().ballLevel, UserDataManager.GetData().gold));

		UserDataManager.IncreaseGold(1000);
		UISkillsUnit car = Upgrades()[1];
		car.button.onClick.Invoke();
		// After 1000 more gold (1050) one car upgrade costs 100, leaving 950, and level 2 already
		// shows MAX with an empty cost, so a further Click returns 0.
		Assert.Equal(("MAX", string.Empty), (car.txtBenefit.text, car.txtCost.text));
		Assert.Equal(0, car.Click(UserDataManager.GetData().carLevel));
		Assert.Equal((2, 950), (UserDataManager.GetData().carLevel, UserDataManager.GetData().gold));

		UISkillsUnit dash = SkillRow(DashID);
		// Dash is a locked skill row, so its button stays disabled.
		Assert.True(dash.isLock && dash.locked.enabled);
		Assert.False(dash.button.interactable);
	}
}

public class AutoUpgradeTests : EngineTest
{
	[Fact]
	public void Auto_upgrade_upgrades_every_row_while_gold_lasts_and_skips_locked_skills()
	{
		Load(500);
		LobbyFixture.Lobby.OnClickOpenSkillSelectWnd();
		EngineHost.RunUntil(() => Upgrades().Count > 0, 10);

		UISkillSelect.Instance.OnClickAutoUpgrade();

		UserDataManager.Data data = UserDataManager.GetData();
		// Auto upgrade spends 400 of the 500 to raise four rows to level 2 while the locked Dash
		// stays at level 1.
		Assert.Equal((2, 2, 2, 2, 100), (data.ballLevel, data.carLevel, data.playerLevel, SkillDataManager.GetData(ShieldID).level, data.gold));
		Assert.Equal(1, SkillDataManager.GetData(DashID).level);
		Assert.Empty(EngineHost.Exceptions);
	}
}
