/*
 * Extends the lobby fixture with the rows and prefabs the upgrade and shop screens need, then
 * builds and enters the lobby. Rows() supplies four skill rows, two shop rows and priced level
 * rows. Load() sets the gold, registers the icon textures and the unit prefabs that the lists
 * instantiate by path, and calls Enter() last. Upgrades(), SkillRow() and ShopUnits() read units
 * only after Load() has built those screens. Social() and NoAdsButton() add the sign-in service
 * and a store button bought through the warning pop-up.
 */
using System.Collections.Generic;
using Pritavel.SocialUtility;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static LobbyFixture;

// On top of LobbyFixture: the level tables, the gold skills, the shop rows and the units the upgrade and shop lists
// load (UISkillSelect/, UIShop/, UI/Icon/).
public static class LobbyScreensFixture
{
	/// <summary>
	/// ShieldID is a new gold-grown skill row; DashID's row from Skill() is renamed and switched to
	/// gold growth.
	/// </summary>
	public const int ShieldID = 201;
	public const int DashID = 102;

	public static LobbyRows Rows()
	{
		var rows = new LobbyRows();
		TableSkill.Data dash = Skill(DashID);
		dash.name = "SkillDash";
		dash.growth = global::Skill.GROWTH_METHOD.Gold;
		var shield = new TableSkill.Data { id = ShieldID, name = "SkillShield", type = global::Skill.TYPE.Normal, growth = global::Skill.GROWTH_METHOD.Gold, unlockDifficulty = 1, langNameID = 52, langDescID = 53, order = 1 };
		rows.skills = new List<TableSkill.Data> { Skill(101), dash, Skill(103), shield };
		rows.shop = new List<TableShop.DataShop>
		{
			new TableShop.DataShop { id = 1, saleCoin = 1000, Type = 1, purchaseCount = 2 },
			new TableShop.DataShop { id = 2, saleCharacterID = 2, saleCoin = 500, Type = 1, purchaseCount = 1 }
		};
		// Ball levels 1-3 cost 0, 100, 200; car, player and shield levels 1-2 cost 0, 100.
		rows.With<TableBall>(t => t.listData = new List<TableBall.Data> { new TableBall.Data { id = 1, levelID = 1, langSkillNameID = 60, langSkillDescID = 61 } })
			.With<TableBallLevel>(t => t.listData = new List<TableBallLevel.Data>
			{
				new TableBallLevel.Data { id = 1, level = 1, power = 1f }, new TableBallLevel.Data { id = 1, level = 2, power = 1.5f, price = 100 },
				new TableBallLevel.Data { id = 1, level = 3, power = 2f, price = 200 }
			})
			.With<TableCarLevel>(t => t.listData = new List<TableCarLevel.Data> { new TableCarLevel.Data { id = 1, level = 1, hp = 10f }, new TableCarLevel.Data { id = 1, level = 2, hp = 12f, price = 100 } })
			.With<TablePlayerLevel>(t => t.listData = new List<TablePlayerLevel.Data> { new TablePlayerLevel.Data { id = 1, level = 1, hp = 5f }, new TablePlayerLevel.Data { id = 1, level = 2, hp = 6f, price = 100 } })
			.With<TableSkillShield>(t => t.listData = new List<TableSkillShield.Data> { new TableSkillShield.Data { level = 1, power = 1f }, new TableSkillShield.Data { level = 2, power = 2f, price = 100 } });
		return rows;
	}

	// Builds the lobby with these rows and gold, and runs until it has started.
	public static void Load(int gold, LobbyRows rows = null)
	{
		// A null rows argument gets the default Rows(); the gold argument always overwrites the
		// rows' user gold.
		rows = rows ?? Rows();
		rows.user.gold = gold;
		Build(rows);
		// Registers the ball, car and player level icons and the coin icon at these resource paths
		// before Enter() builds the lobby.
		foreach (string name in new[] { "SkillBallLevel", "SkillCarLevel", "SkillPlayerLevel" })
			Texture("UI/SkillIcon/" + name);
		Texture("UI/Icon/Icon_Coin");
		EngineHost.Prefab("UISkillSelect/UISkillTitleUnitBox", () => Ui<UISkillTitle>("UISkillTitleUnitBox", null).gameObject);
		EngineHost.Prefab("UISkillSelect/UISkillUnitBox", SkillUnit);
		EngineHost.Prefab("UIShop/UIShopUnitBox", () => ShopUnit("UIShopUnitBox"));
		EngineHost.Prefab("UIShop/UIShopUnitBox_Set", () => ShopUnit("UIShopUnitBox_Set"));
		// Called last, so every row, texture and prefab above is in place when the lobby starts.
		Enter();
	}

	// The upgrade rows in list order: ball, car, player, then the skills.
	public static List<UISkillsUnit> Upgrades() => UISkillSelect.Instance.skillScroll.unis;

	/// <summary>
	/// Only skill-table rows can match, so the ball, car and player rows are never returned; Find
	/// gives null when no skill row has the id.
	/// </summary>
	public static UISkillsUnit SkillRow(int id) => Upgrades().Find(u => u.TableType == UISkillsUnit.TABLETYPE.TABLESKILL && u.currInfo.id == id);

	public static UIShopUnit[] ShopUnits()
	{
		var units = Object.FindObjectsOfType<UIShopUnit>();
		// Sorted by shop row id, so with Rows() index 0 is shop row 1 and index 1 is shop row 2,
		// whatever order the search returns.
		System.Array.Sort(units, (a, b) => a._tbData.id.CompareTo(b._tbData.id));
		// The prefab's buy buttons call ClickBuyBtn, as set in the inspector.
		foreach (UIShopUnit unit in units)
		{
			// Clearing first keeps a second call from adding ClickBuyBtn to the same button twice.
			unit.unitBtn.onClick.RemoveAllListeners();
			unit.unitBtn.onClick.AddListener(unit.ClickBuyBtn);
		}
		return units;
	}

	// The sign-in service the first scene leaves behind.
	public static MultiPlatformSocial Social()
	{
		MultiPlatformSocial social = null;
		// Built through EngineHost and stepped once, so the caller gets the component after a
		// frame has run.
		EngineHost.Build(() => social = new GameObject("MultiPlatformSocial").AddComponent<MultiPlatformSocial>());
		EngineHost.Step();
		return social;
	}

	// The no-ads product in the store, and the warning pop-up's OK button buying it, wired to the settings' store callbacks.
	public static IAPButton NoAdsButton(UISetting setting)
	{
		CodelessIAPStoreListener.Instance.AddProduct(UISetting.NOADS_PRODUCT_ID, 1.99m);
		var iap = UILocalizedPopUp.Instance.warningPopUp.button.gameObject.AddComponent<IAPButton>();
		iap.productId = UISetting.NOADS_PRODUCT_ID;
		iap.onPurchaseComplete += setting.OnNoAdsBuySuccess;
		iap.onPurchaseFailed += setting.OnNoAdsBuyFailed;
		return iap;
	}

	static GameObject SkillUnit()
	{
		// Builds the unit box by hand: a button root whose UISkillsUnit fields point at named
		// children, with Cost placed under the upgrade button.
		var unit = Button("UISkillUnitBox", null).gameObject.AddComponent<UISkillsUnit>();
		Transform t = unit.transform;
		unit.imgSkill = Ui<Image>("Icon", t);
		unit.txtSkillName = Ui<Text>("Name", t);
		unit.txtSkillLevel = Ui<Text>("Level", t);
		unit.txtSkilldesc = Ui<Text>("Desc", t);
		unit.button = Button("UpgradeBtn", t);
		unit.txtCost = Ui<Text>("Cost", unit.button.transform);
		unit.txtBenefit = Ui<Text>("Benefit", t);
		unit.txtLevelUpText = Ui<Text>("LevelUp", t);
		unit.locked = Ui<Image>("Locked", t);
		unit.playername = Ui<Text>("PlayerName", t);
		return unit.gameObject;
	}

	static GameObject ShopUnit(string name)
	{
		// Both shop prefab variants use this same layout and differ only in the root's name.
		var unit = Ui<UIShopUnit>(name, null);
		Transform t = unit.transform;
		unit.txtSaleCoin = Ui<Text>("SaleCoin", t);
		unit.txtcost = Ui<Text>("Cost", t);
		unit.imgItem = Ui<Image>("Item", t);
		unit.imgmoney = Ui<Image>("Money", t);
		unit.buyButton = Button("BuyButton", t).gameObject;
		unit.watchAdButton = Button("WatchAdButton", t).gameObject;
		return unit.gameObject;
	}
}
