/*
 * Builds the MapSelection scene by hand as the scene holds it, then checks the map's behavior. It
 * covers the layout of every dungeon's points and lines, the current point and hero label, and the
 * new-stage animation. It also covers the rating popup and the reward, point, escape, back and
 * continue buttons, plus the language buttons, the moving background and Quit. LoadMap boots and
 * writes the profile's dungeon, stage and last map point. It then loads the scene with a message
 * popup and a builder. The builder creates inactive prefabs and an inactive MapPanel, fills its
 * fields by name, and only then activates it. Tests advance the engine loop one frame F at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// The MapSelection scene: MapPanel with its draggable panel, point/line/label prefabs and buttons, as the scene holds them.
public class MapTests
{
	/// <summary>
	/// One frame's time step, passed to every EngineLoop.Step here.
	/// </summary>
	const float F = TestScene.Frame;

	/// <summary>
	/// Handles the tests keep into the built scene: the panel, its draggable panel and point group,
	/// the stage label and the three buttons.
	/// </summary>
	class Map
	{
		public MapPanel panel;
		public GameObject drag, points;
		public UISysFontLabel stageLabel;
		public UIButtonEventDispatcher back, cont, reward;

		public UIEnhancedImageButton Point(int level)
		{
			// Searches inactive points too, since later stages are hidden. Single throws unless
			// exactly one point is named MapPoint-<level>.
			return points.GetComponentsInChildren<UIEnhancedImageButton>(true).Single(p => p.name == "MapPoint-" + level);
		}

		public MapCharacterLable[] Lables
		{
			// Includes inactive labels as well.
			get { return points.GetComponentsInChildren<MapCharacterLable>(true); }
		}
	}

	// Boots, sets the profile, and loads MapSelection built as the scene holds it (a PopupRoot with a message popup too).
	static Map LoadMap(int dungeon, int stage, int lastMapPoint, bool hasLine = false, bool canSelectLevel = false)
	{
		Map map = new Map();
		TestScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.CurrentDungeon = dungeon;
		profile.CurrentStage = stage;
		profile.LastMapPoint = lastMapPoint;
		profile.GameMode = GamePlayMode.PVP;	// the map sets PVE
		PopupTests.LoadLevelWithPopups(Scene.MapSelection, p => new BasicPopup[] { Popup<MessagePopup>(p, PopupType.Message) }, () =>
		{
			GameObject prefabs = new GameObject("MapPrefabs");
			// The holder stays inactive, so the point, label and line templates under it are not
			// live in the scene.
			prefabs.SetActive(false);
			UIEnhancedImageButton point = Child<UIEnhancedImageButton>(prefabs, "Point");
			point.target = Child<UISprite>(point.gameObject, "Sprite");
			point.lable = Child<UILabel>(point.gameObject, "Label");
			point.gameObject.AddComponent<Collider>();
			point.gameObject.AddComponent<UIButtonEventDispatcher>();
			MapCharacterLable lable = Child<MapCharacterLable>(prefabs, "CharaLabel");
			lable.characterSprite = Child<UISprite>(lable.gameObject, "Face");
			Set(lable, "lableFrame", Child<UISprite>(lable.gameObject, "Frame"));

			GameObject go = new GameObject("MapPanel");
			// The panel stays inactive until the fields below are set, so it starts up with every
			// reference in place.
			go.SetActive(false);
			map.panel = go.AddComponent<MapPanel>();
			map.drag = Child<UIPanel>(go, "DragPanel").gameObject;
			map.drag.AddComponent<UIDraggablePanel>();
			map.points = Child<Transform>(map.drag, "Points").gameObject;
			map.panel.pointGroup = map.points;
			map.panel.lineGroup = Child<Transform>(map.drag, "Lines").gameObject;
			map.stageLabel = Child<UISysFontLabel>(go, "StageLabel");
			map.back = Child<UIButtonEventDispatcher>(go, "Back");
			map.cont = Child<UIButtonEventDispatcher>(go, "Continue");
			map.reward = Child<UIButtonEventDispatcher>(go, "Reward");
			map.panel.canSelectLevel = canSelectLevel;
			// Pairs of field name and value, read in order by Set.
			object[] fields = { "pointPrefabs", point.gameObject, "charaLabelPrefabs", lable.gameObject, "linePrefabs", Child<UISprite>(prefabs, "Line").gameObject,
				"hasLine", hasLine, "mapDraggablePanel", map.drag.GetComponent<UIDraggablePanel>(), "stageLabel", map.stageLabel,
				"backBtn", map.back, "continueBtn", map.cont, "rewardButton", map.reward };
			Set(map.panel, fields);
			go.SetActive(true);
		}, false);
		return map;
	}

	[Fact]
	public void MapOnLoad_LaysOutEveryDungeonsPointsAndShowsTheCurrentOne()
	{
		Screen.width = 800;
		Screen.height = 480;
		Map map = LoadMap(1, 5, 5, hasLine: true);
		EngineLoop.Step(F);

		// On an 800x480 screen the clip is 90% of each side (720x432) and is centred at half that
		// (360, 216).
		Assert.Equal(new Vector4(360f, 216f, 720f, 432f), map.drag.GetComponent<UIPanel>().clipRange);
		Assert.Equal(GamePlayMode.PVE, Manager.UserProfileManager.GetSelectedProfile().GameMode);
		// Two dungeons of 20 stages give 40 points and 39 lines between them.
		Assert.Equal(40, map.points.GetComponentsInChildren<UIEnhancedImageButton>(true).Length);
		Assert.Equal(39, map.panel.lineGroup.GetComponentsInChildren<UISprite>().Length);

		// Points before the current one show the past icon at full alpha, and the current point
		// its own icon. Later points are hidden and transparent, and point 40 is a boss.
		UIEnhancedImageButton past = map.Point(3);
		Assert.Equal("3", past.lable.text);
		Assert.Equal(new Vector3(520, 340, 0), past.transform.localPosition);
		Assert.Equal(1f, past.target.alpha);
		Assert.Equal("map_icon_past", past.target.spriteName);
		Assert.Equal("map_icon_current", map.Point(5).target.spriteName);
		Assert.False(map.Point(6).gameObject.activeSelf);
		Assert.Equal(0f, map.Point(6).target.alpha);
		Assert.Equal(0f, map.Point(7).target.alpha);
		Assert.True(map.Point(20).gameObject.activeSelf);	// boss points stay
		Assert.Equal("map_icon_boss", map.Point(40).target.spriteName);

		// One boss label per dungeon, each placed on its boss point (20 for dungeon 1).
		MapCharacterLable[] bosses = map.Lables.Where(l => l.name == "BossLabel").ToArray();
		Assert.Equal(new[] { "map_boss01", "map_boss02" }, bosses.Select(b => b.characterSprite.spriteName));
		Assert.Equal(map.Point(20).transform.localPosition, bosses[0].transform.localPosition);

		// Point 5 sits at y 580 and the clip centre is 216, so the drag panel moves to -(580 -
		// 216) = -364.
		Assert.Equal("Stage 5", map.stageLabel.Text);
		Assert.Equal(-(580f - 216f), map.drag.transform.localPosition.y);	// the current point shows mid-screen
		MapCharacterLable hero = map.Lables.Single(l => l.name == "HeroLabel");
		Assert.Equal(map.Point(5).transform.position, hero.transform.position);
	}

	[Fact]
	public void NewStage_AnimatesThenStandsTheHeroAndRecordsTheNewDungeon()
	{
		Map map = LoadMap(2, 3, 0);	// first visit of level 23: starts from 22
		EngineLoop.Step(F);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

		// While the new point animates, its label is off and no hero label exists. After 4 seconds
		// the label shows, LastMapPoint becomes 23 and the hero stands there. The saved profile
		// also records dungeon 2.
		Assert.False(map.Point(23).lable.enabled);
		Assert.DoesNotContain(map.Lables, l => l.name == "HeroLabel");

		Wait(4f);

		Assert.True(map.Point(23).lable.enabled);
		Assert.Equal(23, profile.LastMapPoint);
		Assert.Equal(map.Point(23).transform.position, map.Lables.Single(l => l.name == "HeroLabel").transform.position);
		Assert.Equal(2, UserProfile.LoadUserProfile(profile.HeroKey).UnlockNotificationDungeon);
	}

	// Answers the rating popup on top with the button of that name and waits for it to hide.
	static void AnswerRating(string button)
	{
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		// The two 0.4 s waits cover the popup's show and hide.
		Wait(0.4f);
		Click(Get<GameObject>(popup, button));
		Wait(0.4f);
	}

	[Fact]
	public void RatingPopup_ConfirmOpensTheStoreCancelHalvesTheChanceDownToNever()
	{
		Map map = LoadMap(1, 10, 10);
		UserProfileManager profiles = Manager.UserProfileManager;
		EngineLoop.Step(F);

		// Loading at stage 10 shows the rating question. Starting from 1, cancel halves the chance
		// to 0.5, a second cancel to 0.25, and close counts as a refusal too.
		AnswerRating("cancelBtnGO");
		Assert.Equal(0.5f, profiles.RatingPopupPercentage);
		map.panel.PressRatingPopup(PopupResponse.Cancel);
		Assert.Equal(0.25f, profiles.RatingPopupPercentage);
		map.panel.PressRatingPopup(PopupResponse.Close);
		Assert.Equal(0f, profiles.RatingPopupPercentage);	// under 0.25 it becomes 0: never asked again
		// With the chance at 0, DisplayRatingPopup shows nothing.
		map.panel.SendMessage("DisplayRatingPopup");
		Assert.False(Manager.PopupManager.IsShowing);

		// At chance 1 the question shows. Confirming opens the store page and sets the chance to
		// 0, so the player is not asked again.
		profiles.RatingPopupPercentage = 1f;
		map.panel.SendMessage("DisplayRatingPopup");
		AnswerRating("confirmBtnGO");
		Assert.StartsWith("market://details?id=com.elleria.google.catdefense&reviewId=0", Application.openedURL);
		Assert.Equal(0f, profiles.RatingPopupPercentage);
	}

	[Fact]
	public void Buttons_RewardPointClickEscapeBackAndContinue()
	{
		Map map = LoadMap(1, 5, 5, canSelectLevel: true);
		EngineLoop.Step(F);

		Assert.True(map.reward.gameObject.activeSelf);	// no reward claimed yet: one is due
		// Claiming hides the button and sets the gift counter to 1.
		Click(map.reward.gameObject);
		Assert.False(map.reward.gameObject.activeSelf);
		Assert.Equal(1, Manager.DailyRewardManager.AwardGift);

		// With canSelectLevel set, clicking point 3 (y 340) scrolls it to the clip centre: 216 -
		// 340 = -124.
		Click(map.Point(3).gameObject);
		Assert.Equal(216f - 340f, map.drag.transform.localPosition.y);

		Assert.True(Manager.PopupManager.IsShowing);	// the rating question of stage 5
		// The first Escape only closes the popup. The second, with nothing showing, goes back to
		// Title on the next frame.
		EngineLoop.ReleaseKey(KeyCode.Escape);
		EngineLoop.Step(F);
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Equal("MapSelection", Application.loadedLevelName);
		EngineLoop.ReleaseKey(KeyCode.Escape);
		EngineLoop.Step(F);
		Assert.Equal("Title", Application.loadedLevelName);

		// Continue from stage 1 goes straight to PlayGame. From stage 5 it goes to UpgradeMenu
		// first.
		foreach (int stage in new[] { 5, 1 })
		{
			map = LoadMap(1, stage, stage);
			EngineLoop.Step(F);
			Click(map.cont.gameObject);
			EngineLoop.Step(F);
			Assert.Equal(stage == 1 ? "PlayGame" : "UpgradeMenu", Application.loadedLevelName);
		}
		map = LoadMap(1, 5, 5);
		// Back returns to Title on the next frame.
		Click(map.back.gameObject);
		EngineLoop.Step(F);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void LanguageButtonsNameEachLanguageMarkTheCurrentAndSwitchOnClick()
	{
		TestScene.Boot();
		TestScene.Load(Scene.Option);
		// The control is built inactive with four buttons 60 apart and a current-language bar. Its
		// fields are set by name, and then it is activated.
		GameObject go = new GameObject("Languages");
		go.SetActive(false);
		LanguageButtonControl control = go.AddComponent<LanguageButtonControl>();
		UIButtonEventDispatcher[] buttons = new UIButtonEventDispatcher[4];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Child<UIButtonEventDispatcher>(go, "Lang" + i);
			buttons[i].transform.localPosition = new Vector3(0f, -60f * i, 0f);
			Child<UISysFontLabel>(buttons[i].gameObject, "Label");
		}
		UISprite bar = Child<UISprite>(go, "CurrentBar");
		Set(control, "langButtonDispatchers", buttons);
		Set(control, "currentLangBar", bar);
		go.SetActive(true);

		// Each label shows its language's own name, and the bar sits on the current, first,
		// button. There are only three languages, so the fourth button is hidden.
		Assert.Equal(new[] { "English", "Français", "Deutsch" }, buttons.Take(3).Select(b => b.GetComponentInChildren<UISysFontLabel>().Text));
		Assert.Equal(buttons[0].transform.localPosition, bar.transform.localPosition);
		Assert.False(buttons[3].gameObject.activeSelf);

		// The click switches both the profile and Localization to German. On the next frame it
		// reloads the current Option scene and records Option as the last scene.
		buttons[2].gameObject.SendMessage("OnClick");
		Assert.Equal(GameLanguage.German, Manager.UserProfileManager.CurrentLanguage);
		Assert.Equal("German", Localization.instance.currentLanguage);
		EngineLoop.Step(F);
		Assert.Equal("Option", Application.loadedLevelName);
		Assert.Equal(Scene.Option, Manager.SceneManager.LastScene);

		// the next start, with the same prefs, is in the chosen language
		UnityEngine.Object.Destroy(GameObject.Find("Manager"));
		// With the prefs kept, a fresh InitScene load starts in German.
		TestScene.Load(Scene.InitScene);
		Assert.Equal("Kaufen", Localization.instance.Get("txt_Buy"));
	}

	[Fact]
	public void BackgroundFollowsThePanelAboveZeroAndMovesInProportionBelow()
	{
		EngineLoop.Reset();
		RelativelyMoving moving = new GameObject("Background").AddComponent<RelativelyMoving>();
		moving.relativeTransform = new GameObject("Panel").transform;
		moving.targetTransform = new GameObject("Target").transform;
		moving.relativeHeight = 1432f;
		moving.targetHeight = 864f;
		moving.relativeTransform.localPosition = new Vector3(0f, 30f, 0f);
		EngineLoop.Step(F);
		// Above zero the target copies the panel's y (30).
		Assert.Equal(30f, moving.targetTransform.localPosition.y);

		moving.relativeTransform.localPosition = new Vector3(0f, -500f, 0f);
		EngineLoop.Step(F);
		// Below zero the target moves in proportion (-500 gives -216), but no lower than -432,
		// even at -5000.
		Assert.Equal(-216f, moving.targetTransform.localPosition.y, 3);
		moving.relativeTransform.localPosition = new Vector3(0f, -5000f, 0f);
		EngineLoop.Step(F);
		Assert.Equal(-432f, moving.targetTransform.localPosition.y, 3);
	}

	[Fact]
	public void QuitAsksToQuitAfterFiveFrames()
	{
		EngineLoop.Reset();
		new GameObject("Quit").AddComponent<Quit>();
		// Four frames leave no quit request, and the fifth frame requests one.
		EngineLoop.Run(4, F);
		Assert.False(Application.quitRequested);
		EngineLoop.Step(F);
		Assert.True(Application.quitRequested);
	}
}
