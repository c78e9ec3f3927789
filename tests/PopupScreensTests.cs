/*
 * Tests the message, info, hints, pause and result popups end to end. Each test builds the popup's
 * child widgets inside the prefab holder that PopupTests.LoadLevelWithPopups passes in and wires
 * them to the popup's fields. It then shows the popup through Manager.PopupManager with flat key,
 * value attribute pairs and checks what the popup wrote into those widgets. The Get, At, Show and
 * Click helpers find children by transform path under the popup, so each path must match a name
 * given while building. Show and Click wait 0.4 seconds afterwards so that show and hide
 * animations finish before the next step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestScene;

// Message, info, hints, pause and result popups as their prefabs hold them.
public class PopupScreensTests
{
	/// <summary>
	/// Transform.Find returns null for a path that does not exist, so a misspelt path fails here
	/// with a null reference instead of a failed assertion.
	/// </summary>
	static T Get<T>(BasicPopup popup, string path) where T : Component
	{
		return popup.transform.Find(path).GetComponent<T>();
	}

	static Vector3 At(BasicPopup popup, string path)
	{
		return popup.transform.Find(path).localPosition;
	}

	/// <summary>
	/// Attributes are passed flat as key, value, key, value, such as "Image", "img", and Utils.Hash
	/// turns them into the attribute table. A null handler means no responses are recorded.
	/// </summary>
	static BasicPopup Show(PopupType type, BasicPopup.PopupHandler handler, params object[] attributes)
	{
		BasicPopup popup = Manager.PopupManager.ShowPopup(type, handler, Utils.Hash(attributes));
		// PopupTests shows that a popup is not IsReady until 0.4 seconds after it is shown, so
		// this wait lets the show animation end before anything is clicked or read.
		Wait(0.4f);
		return popup;
	}

	static void Click(BasicPopup popup, string path)
	{
		// The class's own Click(popup, path) hides the statically imported TestScene.Click, so the
		// call has to be qualified.
		TestScene.Click(popup.transform.Find(path).gameObject);
		Wait(0.4f);
	}

	[Fact]
	public void MessagePopup_ShowsImageItsTextAndBannerOnlyWhenAsked()
	{
		// Names ending in "Text" become UILabel children and the rest become UISprite children,
		// each stored in the popup field of the same name. The UIWidget cast gives both branches
		// of the conditional one type.
		PopupTests.LoadLevelWithPopups(Scene.MapSelection, p =>
		{
			MessagePopup m = Popup<MessagePopup>(p, PopupType.Message);
			foreach (string n in new[] { "image", "imageBG", "imageText", "banner", "bannerText" })
				Set(m, n, n.EndsWith("Text") ? (UIWidget)Child<UILabel>(m.gameObject, n) : Child<UISprite>(m.gameObject, n));
			return new BasicPopup[] { m };
		});
		// Only x and y are given for positions and scale; the z values checked below come from the
		// popup itself.
		BasicPopup pop = Show(PopupType.Message, null, "Image", "img", "ImageScale", "2,3", "ImagePosition", "1,2", "ImageBGPosition", "5,6",
			"ImageText", "Hi", "BannerVisible", "true", "Banner", "bn");
		Assert.Equal(new[] { "img", "Hi", "bn" }, new[] { Get<UISprite>(pop, "image").spriteName, Get<UILabel>(pop, "imageText").text, Get<UISprite>(pop, "banner").spriteName });
		// Worked case: "2,3" gives a scale of (2,3,1), "1,2" puts the image at (1,2,-3), and "5,6"
		// puts its background at (5,6,-2).
		Assert.Equal(new[] { new Vector3(2, 3, 1), new Vector3(1, 2, -3), new Vector3(5, 6, -2) }, new[] { pop.transform.Find("image").localScale, At(pop, "image"), At(pop, "imageBG") });
		Click(pop, "Tweener/Confirm");
		// The first popup is confirmed away so that a second one can be shown. It is shown with no
		// attributes, and the banner stays disabled because BannerVisible is not set.
		Assert.False(Get<UISprite>(Show(PopupType.Message, null), "banner").enabled);
	}

	[Fact]
	public void InfoPopup_PlacesUnitModelsByKeyWithShadowOrShowsTheIcon()
	{
		PopupTests.LoadLevelWithPopups(Scene.SelectMenu, p =>
		{
			InfoPopup info = Popup<InfoPopup>(p, PopupType.Info);
			// Base and Shade start disabled, so any that are enabled later were turned on by the
			// popup.
			UISprite[] icons = { Child<UISprite>(info.gameObject, "Up"), Child<UISprite>(info.gameObject, "Base"), Child<UISprite>(info.gameObject, "Shade") };
			Set(info, "upgradeIcon", icons[0], "iconBase", icons[1], "iconShadow", icons[2]);
			icons[1].enabled = icons[2].enabled = false;
			return new BasicPopup[] { info };
		});
		// The cases come in threes: the configuration, the internal key, and the model position
		// expected, or null when the definition has no model and the item icon "icon_itemP01" is
		// shown instead.
		object[] cases = { Manager.EnvUnitConfig, "PortalA", new Vector3(0, -55, -8), Manager.ArmyUnitConfig, "U01", new Vector3(0, -55, -1), Manager.ItemConfig, "P01", null };
		for (int i = 0; i < cases.Length; i += 3)
		{
			Definition def = ((Configuration)cases[i]).GetDefinitionByInternalKey((string)cases[i + 1]);
			BasicPopup pop = Show(PopupType.Info, null, "Configuration", cases[i], "Definition", def);
			// The popup's model, if any, is looked up as a child named by the definition's Key.
			Transform model = pop.transform.Find(def.Key);
			// Unity's bool conversion on model treats a missing child as false. With a model,
			// Shade must be on and Base off; with no model, the reverse.
			Assert.Equal(new object[] { cases[i + 2], model != null, model == null, model ? null : "icon_itemP01" }, new object[] { model ? (object)model.localPosition : null,
				Get<UISprite>(pop, "Shade").enabled, Get<UISprite>(pop, "Base").enabled, Get<UISprite>(pop, "Up").spriteName });
			// Confirming closes the popup before the next case shows the Info popup again.
			Click(pop, "Tweener/Confirm");
		}
	}

	[Fact]
	public void HintsPopup_PlacesPointsOnUnitsAndUIObjectsAndCloses()
	{
		PopupTests.LoadLevelWithPopups(Scene.PlayGame, p =>
		{
			HintsPopup h = Popup<HintsPopup>(p, PopupType.Hints);
			h.touchCollider = Child<Collider>(h.gameObject, "Touch");
			Child<TweenRotation>(h.tapPoint = Child<Transform>(h.gameObject, "Tap").gameObject, "Hand");
			Child<UISprite>(h.arrowPoint = Child<Transform>(h.gameObject, "Arrow").gameObject, "S");
			return new BasicPopup[] { h };
		}, () =>
		{
			// This second builder runs after the PopupRoot exists, so it can find it by name. It
			// adds the UI camera, the coin at (-200,300,0), a main camera at x 50 and a "Knight"
			// at (80,40,0) for the hint targets to resolve against.
			GameObject root = GameObject.Find("PopupRoot");
			root.AddComponent<InGameObjectCollector>().mainUICamera = Child<Camera>(root, "UI");
			Child<Transform>(Child<Transform>(root, "Bar").gameObject, "Coin").position = new Vector3(-200, 300, 0);
			new GameObject("Main") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(50, 0, -10);
			new GameObject("Knight").transform.position = new Vector3(80, 40, 0);
		});
		List<PopupResponse> said = new List<PopupResponse>();
		// "UNIT,Knight" targets the scene object named Knight, and "UI,Bar,Coin" targets the coin
		// under PopupRoot/Bar.
		HintsPopup hints = (HintsPopup)Show(PopupType.Hints, said.Add, "tapPoint", "UNIT,Knight", "arrowPoint", "UI,Bar,Coin", "offset", "1,2", "disableTouch", "1");
		// The tap point (30,40,0) is the knight's (80,40) shifted by the main camera's x of 50.
		// The arrow sits at the coin's position, and the "1,2" offset is applied to the arrow's
		// child S.
		Assert.Equal(new[] { new Vector3(30, 40, 0), new Vector3(-200, 300, 0), new Vector3(1, 2, 0) }, new[] { At(hints, "Tap"), At(hints, "Arrow"), At(hints, "Arrow/S") });
		Assert.True(hints.touchCollider.enabled);
		// CleanHints turns off the touch collider and hides both pointers without closing the
		// popup.
		hints.CleanHints();
		Assert.False(hints.touchCollider.enabled || hints.tapPoint.activeSelf || hints.arrowPoint.activeSelf);
		Click(hints, "Tweener/Close");
		// said[0] is the finish of the show, so the Close from the close button is at index 1.
		Assert.Equal(PopupResponse.Close, said[1]);
	}

	[Fact]
	public void PausePopup_ResumesOrAsksBeforeRestartingOrExiting()
	{
		PopupTests.LoadLevelWithPopups(Scene.PlayGame, p =>
		{
			PausePopup pause = Popup<PausePopup>(p, PopupType.Pause);
			// Each button is stored in the field named after it plus "ButtonGO", such as
			// continueButtonGO.
			foreach (string b in new[] { "continue", "restart", "exit" }) Set(pause, b + "ButtonGO", Button(pause.gameObject, b));
			// The Message popup is preloaded as well because restart and exit ask for confirmation
			// through it.
			return new BasicPopup[] { pause, Popup<MessagePopup>(p, PopupType.Message) };
		});
		List<PopupResponse> said = new List<PopupResponse>();
		// Clicks a pause button, showing the pause popup again first if it is gone. It then reads
		// the confirmation's title, answers it with the named button and returns the title.
		System.Func<string, string, string> ask = (button, answer) =>
		{
			Click(Manager.PopupManager.GetPopupByType(PopupType.Pause) ?? Show(PopupType.Pause, said.Add), button);
			BasicPopup message = Manager.PopupManager.GetPopupByType(PopupType.Message);
			string title = Get<UILabel>(message, "Tweener/Title").text;
			Click(message, "Tweener/" + answer);
			return title;
		};
		BasicPopup paused = Show(PopupType.Pause, said.Add);
		// Disabling and re-enabling the popup must not register the continue click handler twice,
		// which the single-invocation check below confirms.
		paused.enabled = false;
		paused.enabled = true;
		Assert.Single(paused.transform.Find("continue").GetComponent<UIEventListener>().onClick.GetInvocationList());
		Click(paused, "continue");
		// Continue answers Cancel and closes the pause popup, so the first ask shows it again.
		Assert.Equal(PopupResponse.Cancel, said[1]);
		Assert.Equal(new[] { "Restart", "Exit" }, new[] { ask("restart", "Cancel"), ask("exit", "Cancel") });
		Assert.Equal(4, said.Count);	// the pause popup stays up
		// A fresh object with no parent that a level reload destroys, so marker == null proves
		// that restart reloaded PlayGame.
		GameObject marker = new GameObject();
		ask("restart", "Confirm");
		Assert.True(said[4] == PopupResponse.Confirm && marker == null && Application.loadedLevelName == "PlayGame");
		// The reload closed the pause popup, so ask shows it again and adds FinishShow at index 5
		// before the Close at index 6.
		ask("exit", "Confirm");
		Assert.True(said[6] == PopupResponse.Close && Manager.UserProfileManager.isPassedTutorial && Application.loadedLevelName == "MapSelection");
	}

	[Fact]
	public void ResultPopup_ShowsWinWithCoinsItemsAndRainOrLossAndConfirms()
	{
		PopupTests.LoadLevelWithPopups(Scene.PlayGame, p =>
		{
			ResultPopup result = Popup<ResultPopup>(p, PopupType.Result);
			GameObject go = result.gameObject;
			// The item template is built in the prefab holder, not under the result popup, because
			// the popup creates its item icons from it.
			ResultItem item = Child<ResultItem>(p, "Item");
			Set(item, "itemIcon", item.gameObject.AddComponent<UISprite>());
			Raining rain = Child<Raining>(go, "Rain");
			// An empty drops array, so only the StartRaining flag is checked.
			Set(rain, "drops", new Transform[0]);
			Set(result, "resultTitleLabel", Child<UISysFontLabel>(go, "Won"),
				"coinLabels", new[] { Child<UISysFontLabel>(go, "Coins") }, "okButton", Child<UIButtonEventDispatcher>(go, "OK").gameObject,
				"itemTable", Child<UITable>(go, "Items"), "iconPrefab", item, "raining", rain, "bgGroup", new[] { Child<tk2dSprite>(go, "Bg"),
				Child<tk2dSprite>(go, "Stamp") }, "cracks", new[] { Child<tk2dSprite>(go, "Crack") });
			return new BasicPopup[] { result };
		});
		List<PopupResponse> said = new List<PopupResponse>();
		// Reads, in order: the title, the coin total, the background sprite name, whether the
		// crack is shown, whether rain started, and the item icon names joined by commas.
		System.Func<BasicPopup, object[]> seen = r => new object[] { Get<UISysFontLabel>(r, "Won").Text, Get<UISysFontLabel>(r, "Coins").Text, TestScene.Get<string>(Get<tk2dSprite>(r, "Bg"), "spriteName"), r.transform.Find("Crack").gameObject.activeSelf,
			Get<Raining>(r, "Rain").StartRaining, string.Join(",", System.Array.ConvertAll(r.transform.Find("Items").GetComponentsInChildren<UISprite>(), i => i.spriteName)) };
		// The coin total is the award plus the picked coins: 100 + 25 = "125". A win uses
		// "gra_victory", hides the crack and starts rain.
		BasicPopup pop = Show(PopupType.Result, said.Add, "BattleResult", PlayerWinLose.Win, "ResultTitle", "Victory",
			"AwardCoinNum", 100, "PickedCoinNum", "25", "PickedItemIcons", "icon_itemP01,icon_itemI01");
		Assert.Equal(new object[] { "Victory", "125", "gra_victory", false, true, "icon_itemP01,icon_itemI01" }, seen(pop));
		Click(pop, "OK");

		Assert.Equal(PopupResponse.Confirm, said[1]);
		// With no BattleResult, the title is still filled from ResultTitle.
		pop = Show(PopupType.Result, null, "ResultTitle", "Victory");	// no battle result given
		Assert.Equal("Victory", seen(pop)[0]);
		Click(pop, "OK");

		// LevelManager.ProcessGameEnd shows the result popup itself. A loss gives "Defeat", 0
		// coins, "gra_lose", the crack shown, no rain and no items.
		new GameObject("GameCore").AddComponent<LevelManager>().ProcessGameEnd(PlayerWinLose.Lose);
		Wait(0.4f);
		Assert.Equal(new object[] { "Defeat", "0", "gra_lose", true, false, "" }, seen(Manager.PopupManager.GetPopupByType(PopupType.Result)));
		// An Escape key-up handled in the next frame leaves the result and loads MapSelection.
		EngineLoop.ReleaseKey(KeyCode.Escape);
		EngineLoop.Step(TestScene.Frame);
		Assert.Equal("MapSelection", Application.loadedLevelName);
	}
}
