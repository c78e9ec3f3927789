/*
 * Tests the revive, shop, dungeon, daily reward and control setting popups, using the helpers of
 * PopupTests and TestScene through static imports. Each test builds or rewires the popup's
 * children in the prefab holder, shows it through Manager.PopupManager and waits 0.4 seconds for
 * its animation. It then checks the widgets the popup filled, the saved profile, or the order of
 * responses collected by a handler that appends to a list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static PopupTests;
using static TestScene;

// The revive, shop, dungeon, daily reward and control setting popups, built and shown as the scenes hold them.
public class PopupShopTests
{
	[Fact]
	public void RevivePopup_ShowsLabelsCountsAndItemIconsFromTheCentreWithoutClose()
	{
		LoadLevelWithPopups(Scene.PlayGame, p =>
		{
			RevivePopup revive = Popup<RevivePopup>(p, PopupType.Revive);
			revive.useSysFont = true;
			// The popup has useSysFont set, and the assertions read the button text from
			// UISysFontLabel, so each button's Label child swaps its UILabel for one.
			foreach (string button in new[] { "confirmBtnGO", "cancelBtnGO" })
			{
				GameObject label = Get<GameObject>(revive, button).transform.Find("Label").gameObject;
				Object.Destroy(label.GetComponent<UILabel>());
				label.AddComponent<UISysFontLabel>();
			}
			// Coins stays a plain UILabel while Potions and SubTitle are system-font labels, and
			// the assertions read each through its own type.
			object[] fields = { "coinNum", Child<UILabel>(revive.gameObject, "Coins"), "gemNum", Child<UISysFontLabel>(revive.gameObject, "Potions"),
				"subTitle", Child<UISysFontLabel>(revive.gameObject, "SubTitle"), "itemPanel", Child<UIPanel>(revive.gameObject, "Items").transform, "iconPrefab", Child<UISprite>(p, "Icon") };
			Set(revive, fields);
			return new BasicPopup[] { revive };
		});
		// ResultPopup's picked coin and picked item icon keys are reused here; the item icons are
		// a comma-separated list.
		BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Revive, null, new Hashtable { { "ConfirmButtonLabel", "txt_Buy" },
			{ ResultPopup.KEY_PICKED_COIN_NUM, "30" }, { "revivePotionQty", 2 }, { "SubTitle", "Again?" }, { ResultPopup.KEY_PICKED_ITEM_ICONS, "I01,I02,I03" } });
		Wait(0.4f);

		// "txt_Buy" is shown as "Buy". The cancel label was not given and ends up as a single
		// space.
		Assert.Equal("Buy", Get<GameObject>(popup, "confirmBtnGO").GetComponentInChildren<UISysFontLabel>().Text);
		Assert.Equal(" ", Get<GameObject>(popup, "cancelBtnGO").GetComponentInChildren<UISysFontLabel>().Text);
		Assert.False(Get<GameObject>(popup, "closeBtnGO").activeSelf);
		// Counts are prefixed with " x ": 30 picked coins give " x 30" and 2 potions give " x 2".
		Assert.Equal(" x 30", popup.transform.Find("Coins").GetComponent<UILabel>().text);
		Assert.Equal(" x 2", popup.transform.Find("Potions").GetComponent<UISysFontLabel>().Text);
		Assert.Equal("Again?", popup.transform.Find("SubTitle").GetComponent<UISysFontLabel>().Text);
		UISprite[] icons = popup.transform.Find("Items").GetComponentsInChildren<UISprite>();
		Assert.Equal(new[] { "I01", "I02", "I03" }, icons.Select(i => i.spriteName));
		// Three icons are laid out 64 apart and centred on zero (-64, 0, 64), each scaled to 56.
		Assert.Equal(new[] { -64f, 0f, 64f }, icons.Select(i => i.transform.localPosition.x));
		Assert.Equal(56f, icons[0].transform.localScale.x);
	}

	[Fact]
	public void ShopPopup_ShowsTheHeroAndOnePackageEachWithoutFreeCoinsAndEscapeCloses()
	{
		LoadLevelWithPopups(Scene.UpgradeMenu, p =>
		{
			ShopPopup shop = Popup<ShopPopup>(p, PopupType.Shop);
			// The package template lives in the prefab holder. The popup fills its name, coin,
			// price and icon fields for each package it lists.
			ShopPackage package = Child<ShopPackage>(p, "ShopPackage");
			foreach (string label in new[] { "nameLabel", "coinLabel", "priceLabel" }) Set(package, label, Child<UILabel>(package.gameObject, label));
			Set(package, "icon", Child<UISprite>(package.gameObject, "icon"));
			object[] fields = { "freeCoinsBtnGO", Button(shop.gameObject, "FreeCoins"), "package", Child<UITable>(shop.gameObject, "Packages").transform,
				"shopPackage", package, "bg", Child<UISprite>(shop.gameObject, "Bg").gameObject };
			Set(shop, fields);
			return new BasicPopup[] { shop };
		});
		List<PopupResponse> responses = new List<PopupResponse>();
		BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Shop, r => responses.Add(r), null);
		Wait(0.4f);

		// The hero is placed under Bg on the "Popup" layer at (124,-409,-1).
		Transform hero = popup.transform.Find("Bg/Hero1");
		Assert.Equal(LayerMask.NameToLayer("Popup"), hero.gameObject.layer);
		Assert.Equal(new Vector3(124f, -409f, -1f), hero.localPosition);
		ShopPackage[] packages = popup.GetComponentsInChildren<ShopPackage>();
		// Three packages are listed, Package00 to Package02. The second is checked in full: its
		// icon, name, coin amount and price.
		Assert.Equal(new[] { "Package00", "Package01", "Package02" }, packages.Select(s => s.name));
		Assert.Equal(new[] { "icon_coinpack02", "Bag of Coins", "6000", "4.99" }, new[] { packages[1].transform.Find("icon").GetComponent<UISprite>().spriteName,
			packages[1].transform.Find("nameLabel").GetComponent<UILabel>().text, packages[1].transform.Find("coinLabel").GetComponent<UILabel>().text,
			packages[1].transform.Find("priceLabel").GetComponent<UILabel>().text });
		Assert.False(popup.transform.Find("FreeCoins").gameObject.activeSelf);

		// Escape is held for one frame and then released. The shop answers Close and then hides.
		EngineLoop.PressKey(KeyCode.Escape);
		EngineLoop.Step(TestScene.Frame);
		EngineLoop.ReleaseKey(KeyCode.Escape);
		Wait(0.4f);
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Close, PopupResponse.FinishHide }, responses);
	}

	[Fact]
	public void DungeonPopup_ConfirmPaysTheUnlockPriceRefundsWhenShortAndHides()
	{
		LoadLevelWithPopups(Scene.MapSelection, p => new BasicPopup[] { Popup<DungeonPopup>(p, PopupType.Dungeon) });
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		List<PopupResponse> responses = new List<PopupResponse>();
		// The profile holds 10 gems here. A cost of 4 leaves 6, and a cost of 20, more than the 6
		// left, is refunded, so both rounds end at 6.
		foreach (int cost in new[] { 4, 20 })
		{
			// Both values are strings, and "buyUnit" is "1" in each round.
			Hashtable price = new Hashtable { { "unlockPrice", cost.ToString() }, { "buyUnit", "1" } };
			BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Dungeon, r => responses.Add(r), price);
			Wait(0.4f);
			Click(Get<GameObject>(popup, "confirmBtnGO"));
			Wait(0.4f);
			// Unity's overloaded == treats the destroyed popup as null, so this checks that
			// confirming also hid and destroyed it.
			Assert.True(popup == null);
			Assert.Equal(6, profile.Gems);	// 10 less 4; 20 is more than is left: refunded
			// Reloading the profile from storage checks that the gem count was saved, not just
			// changed in memory.
			Assert.Equal(6, UserProfile.LoadUserProfile(profile.HeroKey).Gems);
		}
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishHide,
			PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishHide }, responses);
	}

	[Fact]
	public void DailyRewardPopup_ShowsEachDaysGiftDimmedAfterTheAwardedDay()
	{
		LoadLevelWithPopups(Scene.MapSelection, p =>
		{
			DailyRewardPopup daily = Popup<DailyRewardPopup>(p, PopupType.DailyReward);
			// Seven content slots, Day1 to Day7, each with a glow, an icon, an amount label and a
			// day label.
			DailyRewardContent[] contents = new DailyRewardContent[7];
			for (int i = 0; i < 7; i++)
			{
				contents[i] = Child<DailyRewardContent>(daily.gameObject, "Day" + (i + 1));
				object[] fields = { "awardGlowImage", Child<UISprite>(contents[i].gameObject, "Glow"), "gemsImage", Child<UISprite>(contents[i].gameObject, "Icon"),
					"awardGems", Child<UISysFontLabel>(contents[i].gameObject, "Amount"), "awardDay", Child<UISysFontLabel>(contents[i].gameObject, "Day") };
				Set(contents[i], fields);
			}
			Set(daily, "dailyRewardContentList", contents);
			return new BasicPopup[] { daily };
		});
		Manager.GiftConfig.GetDefinitionByInternalKey("5").AttributeMap["Gems"] = "0";	// a cookie day with no gems
		Manager.DailyRewardManager.AwardGift = 2;
		Manager.DailyRewardManager.ShowDailyRewardPopup();	// awards day 3
		Transform popup = Manager.PopupManager.GetPopupByType(PopupType.DailyReward).transform;
		Wait(0.4f);

		Transform[] days = Enumerable.Range(1, 7).Select(d => popup.Find("Day" + d)).ToArray();
		Assert.Equal("Day 4", days[3].Find("Day").GetComponent<UISysFontLabel>().Text);
		// The fourth day's empty amount matches the gift that was given zero gems above.
		Assert.Equal(new[] { "100", "200", "1", "", "500", "2", "5" }, days.Select(d => d.Find("Amount").GetComponent<UISysFontLabel>().Text));
		Assert.Equal(new[] { "icon_money", "icon_gems" }, new[] { days[0], days[2] }.Select(d => d.Find("Icon").GetComponent<UISprite>().spriteName));
		// Only the fourth day has its icon and amount hidden.
		Assert.Equal(new[] { true, true, true, false, true, true, true }, days.Select(d => d.Find("Icon").GetComponent<UISprite>().enabled && d.Find("Amount").GetComponent<UISysFontLabel>().enabled));
		// The icon's red channel shows dimming: the first three days, up to and including the
		// awarded one, stay at 1 and the later days are at 0.5.
		Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0.5f, 0.5f, 0.5f }, days.Select(d => d.Find("Icon").GetComponent<UISprite>().color.r));
	}

	[Fact]
	public void ControlSettingPopup_EachButtonSetsTheLayoutAndCloses()
	{
		LoadLevelWithPopups(Scene.MapSelection, p =>
		{
			ControlSettingPopup control = Popup<ControlSettingPopup>(p, PopupType.ControlSetting);
			foreach (string button in new[] { "leftDispatcher", "RightDispatcher", "TableDispatcher" })
				Set(control, button, Child<UIEventListener>(control.gameObject, button));
			return new BasicPopup[] { control };
		});
		List<PopupResponse> responses = new List<PopupResponse>();
		// Each button name is paired with the layout it must store. The left button is pressed
		// last.
		foreach (KeyValuePair<string, UILayout> press in new Dictionary<string, UILayout> {
			{ "RightDispatcher", UILayout.PhoneRight }, { "TableDispatcher", UILayout.Tablet01 }, { "leftDispatcher", UILayout.PhoneLeft } })
		{
			// The list is cleared each round so that each check covers one show and hide.
			responses.Clear();
			BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.ControlSetting, r => responses.Add(r));
			Wait(0.4f);
			Click(popup.transform.Find(press.Key).gameObject);
			// The layout is already stored when the click returns, before the popup finishes
			// hiding.
			Assert.Equal(press.Value, Manager.UserProfileManager.LayoutSetting);
			Wait(0.4f);
			Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Close, PopupResponse.FinishHide }, responses);
		}
	}
}
