/*
 * Checks the services the Manager object provides. It covers first boot and restart, services
 * added on first use or loaded from the prefab, and profile defaults and persistence. It also
 * covers scene flow, daily rewards, paid upgrades, auto unlock, and version and connectivity
 * readouts. Tests run one at a time in one process. Tests that change static engine state, such as
 * screen size, store or reachability, set it back before they end.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class GameServicesTests
{
	/// <summary>
	/// Fetched from the manager on each access, so it follows the selected hero.
	/// </summary>
	static UserProfile Profile { get { return Manager.UserProfileManager.GetSelectedProfile(); } }

	[Fact]
	public void FirstBootSetsUpProfilesLoadsTitleAndQuitsOnTheRefusedSignature()
	{
		// First boot with empty prefs loads Title, requests a quit, picks PhoneLeft, selects
		// Hero1, and saves a profile under UserProfile_ plus each hero key.
		GameObject manager = TestScene.Boot();
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(Application.quitRequested);
		Assert.Equal(UILayout.PhoneLeft, Manager.UserProfileManager.LayoutSetting);
		Assert.Equal("Hero1", Manager.UserProfileManager.GetSelectedHero());
		foreach (string hero in new[] { "Hero1", "Hero2", "Hero3" }) Assert.True(PlayerPrefs.HasKey("UserProfile_" + hero));
		Assert.Same(manager.GetComponentInChildren<Localization>(), Localization.instance);

		// The saved coins and the destroyed manager let the next InitScene load show what survives
		// a restart. PhoneLeft is kept even on a 2048x1536 screen, and the 7 coins come back.
		Profile.Coins = 7;
		Profile.SaveUserProfile();
		UnityEngine.Object.Destroy(manager);
		Screen.width = 2048;
		Screen.height = 1536;
		Screen.dpi = 132f;
		TestScene.Load(Scene.InitScene);
		Assert.Equal(UILayout.PhoneLeft, Manager.UserProfileManager.LayoutSetting);
		Assert.Equal(7, Profile.Coins);

		// After EngineLoop.Reset and registering InitScene again, the same screen gets Tablet01.
		EngineLoop.Reset();
		InitScene.Register();
		TestScene.Load(Scene.InitScene);
		Assert.Equal(UILayout.Tablet01, Manager.UserProfileManager.LayoutSetting);
		// The screen goes back to 800x480 at 240 dpi for the tests that follow.
		Screen.width = 800;
		Screen.height = 480;
		Screen.dpi = 240f;
	}

	[Fact]
	public void ServicesAreAddedOnFirstUseOrLoadedFromThePrefab()
	{
		GameObject manager = TestScene.Boot();
		// UpgradeManager is not on the booted manager until Manager.UpgradeManager is first read.
		// That read adds it to the same object.
		Assert.Null(manager.GetComponent<UpgradeManager>());
		UpgradeManager upgrades = Manager.UpgradeManager;
		Assert.Same(manager.GetComponent<UpgradeManager>(), upgrades);

		UnityEngine.Object.Destroy(manager);
		// With the manager destroyed, LoadManager instantiates the prefab. The services then live
		// under a root named Manager(Clone), and the configurations load again.
		Manager.LoadManager();
		UserProfileManager profiles = Manager.UserProfileManager;
		Assert.Equal("Manager(Clone)", profiles.transform.root.name);
		Assert.Equal(3, Manager.ArmyUnitConfig.GetAutoHeroList().Count);
	}

	[Fact]
	public void ProfileDefaultsSaveReadBackAndLevelsPerConfigKind()
	{
		TestScene.Boot();
		UserProfile profile = Profile;
		Assert.Equal(UserProfileManager.DEFAULT_COINS, profile.Coins);
		Assert.Equal(UserProfileManager.DEFAULT_GEMS, profile.Gems);
		Assert.Equal(1, profile.GetLastDungeon());
		Assert.Equal(1, profile.GetLastStage(1));
		// Owned entries start at level 1 and locked ones such as U02 and P01 at -1, across the
		// five configuration kinds passed.
		Assert.Equal("1", profile.GetCurrentLevel(Manager.ArmyUnitConfig, "Hero1").LevelNum);
		Assert.Equal("-1", profile.GetCurrentLevel(Manager.ArmyUnitConfig, "U02").LevelNum);
		Assert.Equal("1", profile.GetCurrentLevel(Manager.EnvUnitConfig, "PortalA").LevelNum);
		Assert.Equal("1", profile.GetCurrentLevel(Manager.SpConfig, "S01").LevelNum);
		Assert.Equal("1", profile.GetCurrentLevel(Manager.GameConfig, "mpGeneratorLevel").LevelNum);
		Assert.Equal("-1", profile.GetCurrentLevel(Manager.ItemConfig, "P01").LevelNum);
		Assert.Equal(3, profile.BeforeGameItemQty["P01"]);
		Assert.Equal(2, profile.InGameItemQty["I02"]);

		profile.Gems = 42;
		profile.CurrentStage = 4;
		profile.SlotItemKey[1].Add("I02");
		// Saving and loading again gives a new object that keeps gems, stage, slot items and U01's
		// level 2 with its attributes (max life 150). D01, never set, reads back at level 1.
		profile.AllArmyLevel["U01"] = Manager.ArmyUnitConfig.GetSpecificLevel("U01", 2);
		profile.SaveUserProfile();
		UserProfile read = UserProfile.LoadUserProfile("Hero1");
		Assert.NotSame(profile, read);
		Assert.Equal(42, read.Gems);
		Assert.Equal(4, read.CurrentStage);
		Assert.Equal(new[] { "I02" }, read.SlotItemKey[1]);
		Assert.Equal("150", read.AllArmyLevel["U01"].GetAttributeValue("maxLife"));
		Assert.Equal("1", read.AllArmyLevel["D01"].LevelNum);
	}

	[Theory]
	[InlineData(Scene.UpgradeMenu, true, Scene.SelectMenu)]
	[InlineData(Scene.MapSelection, false, Scene.Title)]
	public void SceneFlowGoesOnAndBack(Scene from, bool forward, Scene to)
	{
		TestScene.Boot();
		TestScene.Load(from);
		if (forward) Manager.SceneManager.OnClickContinue();
		else Manager.SceneManager.OnClickBack();
		// The scene loads on the next frame. LastScene records the scene left, not the one
		// reached.
		EngineLoop.Step(TestScene.Frame);
		Assert.Equal(to.ToString(), Application.loadedLevelName);
		Assert.Equal(from, Manager.SceneManager.LastScene);
	}

	[Fact]
	public void DailyRewardIsDueOncePerDayAndAddsTheNextGift()
	{
		TestScene.Boot();
		DailyRewardManager rewards = Manager.DailyRewardManager;
		// With no reward date stored, a reward is due. Showing the popup awards gift 1 (100
		// coins), saves the profile and marks the reward as taken.
		Assert.True(rewards.HasDailyReward());
		int coins = Profile.Coins;
		rewards.ShowDailyRewardPopup();
		Assert.Equal(1, rewards.AwardGift);
		Assert.Equal(coins + 100, UserProfile.LoadUserProfile("Hero1").Coins);
		Assert.False(rewards.HasDailyReward());

		// Backdating the stored date by one day, written with the invariant culture, makes a
		// reward due again.
		PlayerPrefs.SetString("LastDailyReward", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		Assert.True(rewards.HasDailyReward());
		// Gift 2 adds one gem. Showing gift 7 sets the counter back to 1.
		rewards.AwardGift = 2;
		int gems = Profile.Gems;
		rewards.ShowDailyRewardPopup();
		Assert.Equal(gems + 1, Profile.Gems);
		rewards.AwardGift = 7;
		rewards.ShowDailyRewardPopup();
		Assert.Equal(1, rewards.AwardGift);
	}

	[Fact]
	public void UpgradePaysUnlockOrLevelPriceAndRefusesWhenShortOrAtMax()
	{
		TestScene.Boot();
		UpgradeManager upgrades = Manager.UpgradeManager;
		ArmyUnitConfiguration army = Manager.ArmyUnitConfig;
		UserProfile profile = Profile;
		profile.Coins = 499;
		// Purchase gives a negative result when the balance is short (499 coins against 500). It
		// gives 10 for a zero gem price.
		Assert.True(upgrades.Purchase(BuyUnit.Coins, 500) < 0);
		Assert.Equal(10, upgrades.Purchase(BuyUnit.Gems, 0));
		profile.Coins = 499;
		// The refused unlock takes no coins and leaves U02 at -1.
		Assert.False(upgrades.Upgrade(PurchaseType.Unit, army, "U02"));
		Assert.Equal("-1", profile.GetCurrentLevel(army, "U02").LevelNum);
		profile.Coins = 600;
		// Unlocking U02 costs 500, so 600 leaves 100. It is saved at once, as the reloaded profile
		// shows level 1.
		Assert.True(upgrades.Upgrade(PurchaseType.Unit, army, "U02"));
		Assert.Equal(100, profile.Coins);
		Assert.Equal("1", UserProfile.LoadUserProfile("Hero1").GetCurrentLevel(army, "U02").LevelNum);

		// U01's next level takes the remaining 100. With 0 coins left, the next upgrade is refused
		// and U01 stays at level 2.
		Assert.True(upgrades.Upgrade(PurchaseType.Unit, army, "U01"));
		Assert.Equal(0, profile.Coins);
		Assert.False(upgrades.Upgrade(PurchaseType.Unit, army, "U01"));
		Assert.Equal("2", profile.GetCurrentLevel(army, "U01").LevelNum);

		profile.Gems = 10;
		// U03 is paid in gems: 10 unlocks it and leaves 0, and the next upgrade is refused.
		Assert.True(upgrades.Upgrade(PurchaseType.Unit, army, "U03"));
		Assert.Equal(0, profile.Gems);
		Assert.False(upgrades.Upgrade(PurchaseType.Unit, army, "U03"));

		profile.Coins = 1000;
		int before = profile.BeforeGameItemQty["P01"];
		// Buying an item adds one to its before-game count.
		Assert.True(upgrades.Upgrade(PurchaseType.Item, Manager.ItemConfig, "P01"));
		Assert.Equal(before + 1, profile.BeforeGameItemQty["P01"]);

		// U03's next unlock level is 5, while the hero gets 0.
		Assert.Equal(5, upgrades.NextUnlockLevel(PurchaseType.Unit, army.GetDefinitionByInternalKey("U03")));
		Assert.Equal(0, upgrades.NextUnlockLevel(PurchaseType.Hero, army.GetDefinitionByInternalKey("Hero1")));
	}

	[Fact]
	public void AutoUnlockFollowsTheBondUnitsLevel()
	{
		TestScene.Boot();
		UpgradeManager upgrades = Manager.UpgradeManager;
		ArmyUnitConfiguration army = Manager.ArmyUnitConfig;
		Definition bonded = army.GetDefinitionByInternalKey("U04");
		// While U01 is at level 1, auto unlock refuses both U04 and U02. Once U01 reaches level 2,
		// U04 unlocks at level 1, and a repeat call returns false.
		Assert.False(upgrades.AutoUnlock(PurchaseType.Unit, army, bonded));
		Assert.False(upgrades.AutoUnlock(PurchaseType.Unit, army, army.GetDefinitionByInternalKey("U02")));
		Profile.AllArmyLevel["U01"] = army.GetSpecificLevel("U01", 2);
		Assert.True(upgrades.AutoUnlock(PurchaseType.Unit, army, bonded));
		Assert.Equal("1", Profile.GetCurrentLevel(army, "U04").LevelNum);
		Assert.False(upgrades.AutoUnlock(PurchaseType.Unit, army, bonded));
	}

	[Fact]
	public void VersionFollowsTheStoreAndTheDeviceHasNoConnection()
	{
		// The version text follows the current store, a static setting. Reachability starts as not
		// reachable and is set back at the end.
		Manager.CurrentStore = "Amazon";
		Assert.Equal("v1.0.7 (A)", Manager.Version);
		Manager.CurrentStore = "ITunes";
		Assert.Equal("v1.0.0 (I)", Manager.Version);
		Manager.CurrentStore = "Google";
		Assert.Equal("v1.0.3 (G)", Manager.Version);
		Assert.False(Manager.IsConnectedToInternet());
		iPhoneSettings.internetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
		Assert.True(Manager.IsConnectedToInternet());
		iPhoneSettings.internetReachability = iPhoneNetworkReachability.NotReachable;
	}
}
