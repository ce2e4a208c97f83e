/*
 * Drives the settings window from the lobby and from play, the social sign-in buttons and the
 * no-ads purchase, all through UI handlers, then checks saved preferences, icons, texts, lobby or
 * play state and the store, social and tracking services.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static LobbyScreensFixture;

public class SettingsTests : EngineTest
{
	[Fact]
	public void Settings_in_the_lobby_switch_sound_speed_and_language_and_show_the_version()
	{
		Load(0);
		LobbyFixture.Lobby.OnClickOpenSettingWnd();
		UISetting setting = UISetting.Instance;
		Assert.Equal((LobbyManager.STATE.SETTING, "1.0"), (LobbyFixture.State, setting.currentVersion.text));

		setting.BgSoundOnOff();
		setting.EffectSoundOnOff();
		// Each of the three calls flips one preference: music off, effects off, and sensitivity up
		// to 2.
		setting.increaseSpeed();
		new GameObject("Korean").AddComponent<UILanguageSelButton>().language = GlobalDefines.LANGUAGE.Korean;
		Object.FindObjectOfType<UILanguageSelButton>().Set();
		// The Korean text of language row 11 is filled in before the window closes, so the lobby
		// can show it as the player name once closing applies the language.
		TableLanguage.Instance.GetDataByID(11).korean = "플레이어";
		setting.OnClickLanguageOptionHide();

		PreferencesDataManager.Data prefs = PreferencesDataManager.GetData();
		Assert.Equal((false, false, 2f), (prefs.bgmSoundOn, prefs.effectSoundOn, prefs.inputSensitivity));
		Assert.Equal(("Icon_MusicOff", "Icon_SFXOff", "Icon_Speed_2"), (setting.imgCurrBGM.texture.name, setting.imgCurrEffect.texture.name, setting.imgCurrSpeed.sprite.texture.name));
		Assert.Equal("한국어", setting.currLanguage.text);

		setting.Hide();
		Assert.Equal(LobbyManager.STATE.LOBBY, LobbyFixture.State);
		Assert.Equal("플레이어", LobbyFixture.Lobby.textNameOfPlayer.text);
		// The relaunch and reload show that the language and music choices were saved, not only
		// held in memory.
		Relaunch();
		PreferencesDataManager.LoadData();
		Assert.Equal((GlobalDefines.LANGUAGE.Korean, false), (PreferencesDataManager.GetLanguage(), PreferencesDataManager.GetData().bgmSoundOn));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void Sign_in_and_out_achievements_and_leaderboards_go_through_the_sign_in_service()
	{
		// Social() is set up before the lobby loads, which leaves the player signed in at start.
		Social();
		Load(0);
		Assert.True(Pritavel.SocialUtility.MultiPlatformSocial.Instance.IsAuthenticated);

		LobbyFixture.Lobby.OnClickSocialSignOut();
		Assert.False(Pritavel.SocialUtility.MultiPlatformSocial.Instance.IsAuthenticated);
		// Each of these three buttons, pressed while signed out, signs in again first; the report
		// button shows no UI but completes ACHIEVEMENT_ID_1.
		LobbyFixture.Lobby.OnClickShowAchivements();
		LobbyFixture.Lobby.OnClickShowAllLeaderboard();
		LobbyFixture.Lobby.OnClickReport1_100();

		Assert.True(Pritavel.SocialUtility.MultiPlatformSocial.Instance.IsAuthenticated);
		Assert.Equal(new[] { "achievements", "leaderboards" }, PlayGamesPlatform.Instance.ShownUIs);
		Assert.True(PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_ID_1"].completed);
	}
}

public class NoAdsPurchaseTests : EngineTest
{
	[Fact]
	public void The_store_answers_unpaid_so_ads_stay_until_a_purchase_is_marked_bought()
	{
		Load(0);
		LobbyFixture.Lobby.OnClickOpenSettingWnd();
		UISetting setting = UISetting.Instance;
		NoAdsButton(setting);
		RectTransform panel = setting.SettingUI.GetComponent<RectTransform>();
		// The panel's top edge is recorded so the asserts can measure how far the window shifts
		// after a purchase.
		float top = panel.offsetMax.y;

		setting.btnNoADs.onClick.Invoke();
		Assert.True(UILocalizedPopUp.Instance.warningPopUp.gameObject.activeSelf);
		EngineHost.Step();
		StageFixture.Click(UILocalizedPopUp.Instance.warningPopUp.button);
		Assert.False(GlobalData.IsNoADs);
		// The store answers unpaid: no-ads stays off, the payment popup shows the unpaid text, and
		// the panel has not moved.
		Assert.Equal(("#96 {0}", 0f), (UILocalizedPopUp.Instance.paymentPopUp.descriptionText.text, panel.offsetMax.y - top));

		UnityEngine.Purchasing.CodelessIAPStoreListener.MarkBought(UISetting.NOADS_PRODUCT_ID);

		Assert.True(GlobalData.IsNoADs && ADsManager.IsNoadsBoughtBefore());
		// After the purchase the popup shows the other text and the panel top sits 100 units
		// higher.
		Assert.Equal(("#95 {0}", 100f), (UILocalizedPopUp.Instance.paymentPopUp.descriptionText.text, panel.offsetMax.y - top));
		Assert.Single(TapjoyUnity.Tapjoy.TrackedPurchases);
	}
}

public class SettingsInPlayTests : EngineTest
{
	[Fact]
	public void Settings_in_play_pause_the_round_save_through_the_play_manager_and_resume_on_close()
	{
		// The lobby data is built first; the Play scene then gets its managers, a UIPlay with each
		// menu, and the UISetting prefab loaded from Resources.
		LobbyFixture.Build(Rows());
		UIPlay play = null;
		EngineHost.SetScene(GlobalDefines.SCENE.Play.ToString(), () =>
		{
			new GameObject("InputController").AddComponent<InputController>();
			new GameObject("PlayManager").AddComponent<PlayManager>();
			play = LobbyFixture.Ui<UIPlay>("UIPlay", null);
			play.blackCover = LobbyFixture.Ui<UnityEngine.UI.Image>("BlackCover", play.transform);
			play.topMenu = Menu<UIPlayTopMenu>(play);
			play.skillMenu = Menu<UIPlaySkillMenu>(play);
			play.pauseMenu = Menu<UIPlayPauseMenu>(play);
			play.continueMenu = Menu<UIPlayContinueMenu>(play);
			play.finishMenu = Menu<UIPlayFinishMenu>(play);
			play.messagebox = Menu<UIMessageBox>(play);
			play.settingMenu = Object.Instantiate(Resources.Load("UISetting/UISetting") as GameObject, play.transform).GetComponent<UISetting>();
			play.settingMenu.uiplay = play;
		});
		EngineHost.LoadScene(GlobalDefines.SCENE.Play.ToString());
		// One step lets the scene's objects start before preferences load and the setting button
		// is pressed.
		EngineHost.Step();
		PreferencesDataManager.LoadData();

		play.OnClickSetting();
		// Opening settings during play pauses the round with a time scale of 0.
		Assert.Equal((true, 0f), (play.settingMenu.gameObject.activeSelf, Time.timeScale));
		play.settingMenu.BgSoundOnOff();
		play.settingMenu.decreaseSpeed();
		Assert.Equal((false, 1f), (PreferencesDataManager.GetData().bgmSoundOn, PreferencesDataManager.GetData().inputSensitivity));

		play.settingMenu.Hide();
		Assert.Equal((false, 1f), (play.settingMenu.gameObject.activeSelf, Time.timeScale));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Builds a menu named after its type under the UIPlay, inactive so every menu starts hidden.
	/// </summary>
	static T Menu<T>(UIPlay play) where T : Component
	{
		T menu = LobbyFixture.Ui<T>(typeof(T).Name, play.transform);
		menu.gameObject.SetActive(false);
		return menu;
	}
}
