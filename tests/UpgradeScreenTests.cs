using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

public class UpgradeScreenTests
{
	// The upgrade screen as the UpgradeMenu level holds it.
	class Screen
	{
		public UITabHost host;
		public UITab[] tabs;
		public UpgradeHero hero;
		public UpgradeCreature creature;
		public UpgradeSupport support;
		public UpgradeItem item;
		public UpgradePanel panel;
		public UpgradeUICenterController center;
	}

	static Screen screen;

	static Screen Open(UpgradeTab start, System.Action<UserProfile> setup = null)
	{
		TestScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.GameMode = GamePlayMode.PVE;
		if (setup != null) setup(profile);
		EngineLoop.RegisterLevel("UpgradeMenu", () => Build(start));
		TestScene.Load(Scene.UpgradeMenu);
		EngineLoop.Run(2, TestScene.Frame);
		return screen;
	}

	static void Build(UpgradeTab start)
	{
		GameObject creatureItem = Item("CreatureItem"), iconItem = Item("IconItem");
		GameObject prefabs = Prefabs();
		PopupRoot(Fill(TestScene.Popup<UpgradePopup>(prefabs, PopupType.Upgrade)), TestScene.Popup<MessagePopup>(prefabs, PopupType.Message),
			TestScene.Popup<MessagePopup>(prefabs, PopupType.Shop), TestScene.Popup<MessagePopup>(prefabs, PopupType.Transfer), TestScene.Popup<MessagePopup>(prefabs, PopupType.Info));

		Screen s = screen = new Screen();
		GameObject root = Obj("UpgradeScreen", null);
		root.SetActive(false);
		GameObject centerGo = Obj("Center", root), scroll = Obj("Scroll", root), grid = Obj("Grid", scroll);
		GameObject[] tabGos = new[] { "Hero", "Creature", "Support", "Item" }.Select(n => Obj(n, root)).ToArray();
		GameObject panelGo = Obj("UpgradePanel", root);
		centerGo.transform.localPosition = new Vector3(0f, 40f, 0f);

		s.host = root.AddComponent<UITabHost>();
		scroll.AddComponent<UIPanel>();
		UIGrid uiGrid = grid.AddComponent<UIGrid>();
		s.center = Fill(Add<UpgradeUICenterController>(centerGo, "draggablePanel", scroll.AddComponent<UIDraggablePanel>()));
		s.panel = panelGo.AddComponent<UpgradePanel>();
		object[] tabFields = { "upgradeCreatureItem", creatureItem, "addTarget", uiGrid, "upgradePanel", s.panel, "centerController", s.center };
		object[] iconField = { "upgradeIconItem", iconItem };
		s.hero = Add<UpgradeHero>(tabGos[0], tabFields.Concat(iconField).ToArray());
		s.creature = Add<UpgradeCreature>(tabGos[1], tabFields.Concat(iconField).ToArray());
		s.support = Add<UpgradeSupport>(tabGos[2], tabFields.Concat(new object[] { "upgradeSupportItem", iconItem, "tabHost", s.host }).ToArray());
		s.item = Add<UpgradeItem>(tabGos[3], tabFields.Concat(iconField).ToArray());
		s.tabs = tabGos.Select(t => Child<UITab>(root, t.name + "Tab", "panel", t)).ToArray();
		Set(s.host, "tabs", s.tabs, "startTab", s.tabs[(int)start]);
		Set(s.panel, "upgradeHeroTab", s.hero, "upgradeCreatureTab", s.creature, "upgradeSupportTab", s.support,
			"upgradeItemTab", s.item, "uiGrid", uiGrid, "centerController", s.center);
		Fill(s.panel);
		root.SetActive(true);
	}

	// An upgrade item prefab: its button, and the model or icon the tab adds beside it.
	static GameObject Item(string name)
	{
		GameObject item = Obj(name, null);
		Fill(Obj("Button", item).AddComponent<UpgradeAlliesButton>());
		return item;
	}

	static List<string> Names(List<UpgradeButton> buttons)
	{
		return buttons.Select(b => b.transform.parent.name).ToList();
	}

	static UpgradeButton Button(Screen s, string name)
	{
		return new UITabController[] { s.hero, s.creature, s.item }.SelectMany(t => ((UpgradeCreature)t).UpgradeButtonList)
			.Concat(s.support.UpgradeButtonList).First(b => b.transform.parent.name == name);
	}

	static T Popup<T>(PopupType type) where T : BasicPopup
	{
		return (T)Manager.PopupManager.GetPopupByType(type);
	}

	static void Confirm(BasicPopup popup)
	{
		EngineLoop.Run(12, TestScene.Frame);
		Click(Get<GameObject>(popup, "confirmBtnGO"));
		EngineLoop.Run(12, TestScene.Frame);
	}

	[Fact]
	public void Support_BuildsItsButtonsShowsThemAndCentresTheFirst()
	{
		Screen s = Open(UpgradeTab.Support);

		Assert.Equal(new[] { "Base_PortalA", "Unit_D01", "Unit_D02", "Support_mpGeneratorLevel", "Support_SPSlotLimit", "Support_summonSlotLimit" }, Names(s.support.UpgradeButtonList));
		Assert.NotNull(s.support.UpgradeButtonList[0].transform.parent.GetComponentInChildren<Character>());
		Assert.True(s.support.UpgradeButtonList.All(b => b.gameObject.activeInHierarchy));
		Assert.True(s.hero.UpgradeButtonList.All(b => !b.gameObject.activeInHierarchy));
		Assert.Equal(UpgradeTab.Support, s.panel.currentTab);

		EngineLoop.Run(60, TestScene.Frame);
		UpgradeButton first = s.support.UpgradeButtonList[0];
		Vector3 offset = first.transform.position - s.center.transform.position;
		Assert.True(Mathf.Abs(offset.x) < 0.01f && Mathf.Abs(offset.y) < 0.01f);
		Assert.True(Get<UISprite>(s.panel, "standGlow").gameObject.activeSelf);
		Assert.Equal(first.UpgradeTitle, Get<UISysFontLabel>(s.center, "titleLabel").Text);

		Click(s.tabs[0].gameObject);
		Assert.True(s.support.UpgradeButtonList.All(b => !b.gameObject.activeInHierarchy));
		Assert.Equal(UpgradeTab.Hero, s.panel.currentTab);
	}

	[Fact]
	public void Support_NotEnoughCashOpensTheShopForGemsAndTheTransferForCoins()
	{
		Open(UpgradeTab.Support);

		screen.support.OnNotEnoughCash(BuyUnit.Gems);
		EngineLoop.Run(12, TestScene.Frame);
		Assert.NotNull(Popup<BasicPopup>(PopupType.Shop));
		Manager.PopupManager.HideLastPopup();
		EngineLoop.Run(12, TestScene.Frame);
		screen.support.OnNotEnoughCash(BuyUnit.Coins);
		Assert.NotNull(Popup<BasicPopup>(PopupType.Transfer));
	}

	[Fact]
	public void HeroCreatureAndItemTabs_BuildTheirButtonsForThePanelToCount()
	{
		Screen s = Open(UpgradeTab.Hero);

		IEnumerable<string> Keys(System.Collections.ArrayList defs, string type) => defs.ArrayToList().Select(d => type + "_" + d.Key);
		Assert.Equal(new[] { "Hero_Hero1", "AutoHero_Hero2", "AutoHero_Hero3" }.Concat(Keys(Manager.SpConfig.filterByAttributeMap(new Dictionary<string, string>()), "SpecialSkill")), Names(s.hero.UpgradeButtonList));
		Assert.Equal(Keys(Manager.ArmyUnitConfig.GetSummonableUnitList(), "Unit"), Names(s.creature.UpgradeButtonList));
		Assert.Equal(Keys(Manager.ItemConfig.filterByAttributeMap(new Dictionary<string, string>()), "Item").OrderBy(k => k), Names(s.item.UpgradeButtonList).OrderBy(k => k));
		Assert.Equal(new UITabController[] { s.hero, s.creature, s.support, s.item }.Select(t => t is UpgradeSupport ? ((UpgradeSupport)t).UpgradeButtonList.Count : ((UpgradeCreature)t).UpgradeButtonList.Count),
			Get<List<int>>(s.panel, "buttonCount"));
		Assert.True(s.hero.UpgradeButtonList.All(b => b.gameObject.activeInHierarchy));

		Click(s.tabs[3].gameObject);
		Assert.True(s.item.UpgradeButtonList.All(b => b.gameObject.activeInHierarchy));
		Assert.True(s.hero.UpgradeButtonList.All(b => !b.gameObject.activeInHierarchy));
		Assert.Equal(UpgradeTab.Item, s.panel.currentTab);
	}

	[Fact]
	public void Buttons_LabelLevelsLocksMaxAndCash()
	{
		Screen s = Open(UpgradeTab.Creature, p =>
		{
			p.AllArmyLevel["Hero2"] = Manager.ArmyUnitConfig.GetSpecificLevel("Hero2", 2);
			p.AllArmyLevel.Remove("Hero3");	// locked units a profile holds no level for
			p.AllArmyLevel.Remove("U03");
			p.Coins = 50;
		});
		Localization loc = Localization.instance;

		UpgradeAlliesButton u01 = (UpgradeAlliesButton)Button(s, "Unit_U01");
		Assert.Equal(loc.Get("txt_Level") + " 1", u01.LevelLabel);
		Assert.Equal("100", u01.BuyAmountLabel);
		Assert.True(u01.NotEnoughCash);
		Assert.Equal("120", u01.HealthText);
		Assert.Equal("12", u01.AtkText);

		UpgradeAlliesButton u03 = (UpgradeAlliesButton)Button(s, "Unit_U03");
		Assert.True(u03.IsLocked);
		Assert.Equal(loc.Get("txt_Lock"), u03.BuyAmountLabel);
		Assert.Equal(string.Format(loc.Get("txt_LockMsg"), 5), u03.UnlockText);
		Assert.True(Get<UISprite>(u03, "limitIcon").enabled);
		Manager.UserProfileManager.GetSelectedProfile().CurrentStage = 5;
		u03.RefreshButton();
		Assert.False(u03.IsLocked);
		Assert.Equal(loc.Get("txt_Buy"), u03.ButtonLabel);

		Assert.True(Button(s, "AutoHero_Hero2").IsMaxLevel);
		Assert.Equal(loc.Get("txt_Max"), Button(s, "AutoHero_Hero2").BuyAmountLabel);
		Assert.Equal(loc.Get("txt_Buy"), Button(s, "Item_P01").ButtonLabel);
		Assert.Equal("120", ((UpgradeAlliesButton)Button(s, "SpecialSkill_S02")).AtkText);
		Assert.False(Get<UISprite>(Button(s, "Unit_D01"), "shadow").enabled);
	}

	[Fact]
	public void Buttons_FreeUnitUnlocksAtOnceFromItsStage()
	{
		Screen s = Open(UpgradeTab.Support, p => p.CurrentStage = 4);	// the Creature tab starts before the Support tab it refreshes
		Assert.Equal("1", Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(Manager.ArmyUnitConfig, "U04").LevelNum);
		Assert.False(Button(s, "Unit_U04").IsLocked);
		Assert.False(Button(s, "Unit_U04").gameObject.activeInHierarchy);
	}

	[Fact]
	public void Upgrade_ConfirmPaysRaisesTheLevelAndReports()
	{
		Screen s = Open(UpgradeTab.Hero, p => p.Coins = 1000);
		UpgradeAlliesButton hero = (UpgradeAlliesButton)Button(s, "Hero_Hero1");
		Muneris.AppEvent.AppEvents.reported.Clear();

		hero.OnClick();
		UpgradePopup popup = Popup<UpgradePopup>(PopupType.Upgrade);
		UISysFontLabel[] labels = Get<UISysFontLabel[]>(popup, "infoLabels");
		Assert.Equal(new[] { "300", "40", "500", "50", "600" }, new[] { 1, 3, 4, 6, 7 }.Select(i => labels[i].Text));
		Confirm(popup);

		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Assert.Equal(700, profile.Coins);
		Assert.Equal("2", profile.AllArmyLevel["Hero1"].LevelNum);
		Assert.Equal(Localization.instance.Get("txt_Level") + " 2", hero.LevelLabel);
		Assert.Contains(Muneris.AppEvent.AppEvents.reported, e => e.Key.EndsWith("Upgrade Hero"));
		Assert.Equal("hero01_lv2", hero.transform.parent.GetComponentInChildren<Hero>().CharAnimation.initialSkinName);
	}

	[Fact]
	public void Upgrade_ConfirmWhenShortOffersTheShop()
	{
		Screen s = Open(UpgradeTab.Creature, p => p.Coins = 10);

		Button(s, "Unit_U01").OnClick();
		Confirm(Popup<UpgradePopup>(PopupType.Upgrade));
		Assert.Equal("1", Manager.UserProfileManager.GetSelectedProfile().AllArmyLevel["U01"].LevelNum);
		Confirm(Popup<MessagePopup>(PopupType.Message));
		Assert.NotNull(Popup<BasicPopup>(PopupType.Shop));
	}

	[Fact]
	public void UpgradePopup_ShowsAnItemsQuantityDescriptionAndItsPriceInRedWhenShort()
	{
		Screen s = Open(UpgradeTab.Item, p => p.Coins = 150);

		Button(s, "Item_P01").OnClick();
		UpgradePopup popup = Popup<UpgradePopup>(PopupType.Upgrade);
		UISysFontLabel[] labels = Get<UISysFontLabel[]>(popup, "infoLabels");
		Assert.Equal(new[] { "200", "x 3", Localization.instance.Get("txt_Buy") }, new[] { labels[1].Text, labels[8].Text, labels[9].Text });
		Assert.Equal(Color.red, labels[1].color);
		Assert.Equal(Localization.instance.Get("txt_ItemP01Desc"), Get<UISysFontLabel>(popup, "desc").Text);
		Assert.Equal("icon_money", Get<UISprite>(popup, "buyUnitIcon").spriteName);

		// an entry not owned yet is priced in its own buy unit
		Manager.PopupManager.HideLastPopup();
		EngineLoop.Run(12, TestScene.Frame);
		Manager.UserProfileManager.GetSelectedProfile().Gems = 1;
		Button(s, "Item_P02").OnClick();
		popup = Popup<UpgradePopup>(PopupType.Upgrade);
		Assert.Equal("icon_gems", Get<UISprite>(popup, "buyUnitIcon").spriteName);
		Assert.Equal(Color.red, Get<UISysFontLabel[]>(popup, "infoLabels")[1].color);
	}

	[Fact]
	public void Upgrade_LockedButtonDoesNothingAndIconShowsInfo()
	{
		Screen s = Open(UpgradeTab.Creature);

		Button(s, "Unit_U03").OnClick();
		Assert.Null(Popup<BasicPopup>(PopupType.Upgrade));
		Button(s, "Unit_U01").OnClickIcon();
		Assert.NotNull(Popup<BasicPopup>(PopupType.Info));
	}

	[Fact]
	public void Panel_GoesToTheCentredButtonAndFollowsTheFlow()
	{
		Screen s = Open(UpgradeTab.Creature, p => p.Coins = 1000);
		Assert.Equal(Localization.instance.Get("txt_StageNum") + " 1", Get<UISysFontLabel>(s.panel, "stageLabel").Text);
		Assert.False(Get<GameObject>(s.panel, "freeCoinsBtnGO").activeSelf);

		Get<UIEventListener>(s.panel, "onDragListener").gameObject.SendMessage("OnDrag", new Vector2(5f, 0f));
		Assert.False(Get<UISprite>(s.panel, "standGlow").gameObject.activeSelf);
		s.creature.CenterPanelObject();
		EngineLoop.Run(60, TestScene.Frame);
		Assert.True(Get<UISprite>(s.panel, "standGlow").gameObject.activeSelf);

		Get<UIButtonEventDispatcher>(s.panel, "upgradeButton").gameObject.SendMessage("OnPress", false);
		UpgradePopup popup = Popup<UpgradePopup>(PopupType.Upgrade);
		Assert.Equal(Localization.instance.Get("txt_U01Name"), Get<UISysFontLabel[]>(popup, "infoLabels")[0].Text);

		EngineLoop.Run(12, TestScene.Frame);
		EngineLoop.PressKey(KeyCode.Escape);
		EngineLoop.Run(12, TestScene.Frame);
		Assert.Null(Popup<BasicPopup>(PopupType.Upgrade));
		Assert.Equal("UpgradeMenu", Application.loadedLevelName);
		EngineLoop.ReleaseKey(KeyCode.Escape);
		EngineLoop.PressKey(KeyCode.Escape);
		EngineLoop.Step(TestScene.Frame);
		EngineLoop.Step(TestScene.Frame);
		Assert.Equal("MapSelection", Application.loadedLevelName);
	}
}
