/*
 * Provides LoadLevelWithPopups, which the other popup test classes use, and tests PopupManager's
 * stack and several popups. LoadLevelWithPopups registers a builder for the scene that runs each
 * time that scene loads. The builder builds the popups in the prefab holder, hands them to a
 * PopupRoot, and then runs any extra setup. The tests then show popups through
 * Manager.PopupManager and check their show tickets, parent and depth, back key and button
 * answers, the hide that follows, and how loading a level resets the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// Popups as the scenes hold them: a PopupRoot with its popup camera preloading popup prefabs, shown through PopupManager.
public class PopupTests
{
	// Boots the game and loads a level holding a PopupRoot that preloads the popups built in an inactive prefab holder,
	// plus whatever else the level needs.
	internal static void LoadLevelWithPopups(Scene scene, Func<GameObject, BasicPopup[]> popups, Action more = null, bool boot = true)
	{
		// With boot false, the game is not booted again and only the level is registered and
		// loaded.
		if (boot) TestScene.Boot();
		// The builder is stored under the scene's name and runs on every load of that scene, so a
		// reload builds a fresh PopupRoot and fresh popups.
		EngineLoop.RegisterLevel(scene.ToString(), () =>
		{
			// The extra setup runs after PopupRoot is built, so it can find and extend that root.
			PopupRoot(popups(Prefabs()));
			if (more != null) more();
		});
		TestScene.Load(scene);
	}

	/// <summary>
	/// The Message and Reward pair, enough for two stacked popups.
	/// </summary>
	static BasicPopup[] MessageAndReward(GameObject prefabs)
	{
		return new BasicPopup[] { Popup<MessagePopup>(prefabs, PopupType.Message), Popup<RewardPopup>(prefabs, PopupType.Reward) };
	}

	[Fact]
	public void PopupStack_ShowsFillsStacksAnswersAndDestroys()
	{
		LoadLevelWithPopups(Scene.MapSelection, MessageAndReward);
		PopupManager manager = Manager.PopupManager;
		List<PopupResponse> first = new List<PopupResponse>();
		List<PopupResponse> second = new List<PopupResponse>();
		Hashtable attributes = new Hashtable { { "Title", "Hello" }, { "Message", "Body" }, { "PopupIcon", "icon_caution" },
			{ "CancelButtonLabel", "txt_No" }, { "CloseButtonVisible", "false" }, { "ConfirmButtonPosition", "10,20" } };

		BasicPopup message = manager.ShowPopup(PopupType.Message, r => first.Add(r), attributes);

		// The first popup shown gets ticket 0 and is parented under the manager's popup camera.
		Assert.Equal(0, message.showTicket);
		Assert.Same(manager.PopupCamera.transform, message.transform.parent);
		Assert.Equal("Hello", Get<GameObject>(message, "titleObject").GetComponent<UILabel>().text);
		Assert.Equal("Body", Get<GameObject>(message, "messageObject").GetComponent<UILabel>().text);
		Assert.Equal("icon_caution", message.transform.Find("Tweener/Icon").GetComponent<UISprite>().spriteName);
		Assert.False(Get<GameObject>(message, "closeBtnGO").activeSelf);
		// "10,20" sets x and y; the button keeps z at -1.
		Assert.Equal(new Vector3(10, 20, -1), Get<GameObject>(message, "confirmBtnGO").transform.localPosition);
		Assert.Null(manager.ShowPopup(PopupType.Reward));	// still animating
		Assert.False(message.IsReady);

		Wait(0.4f);
		Assert.True(message.IsReady);
		Assert.Equal(new[] { PopupResponse.FinishShow }, first);
		// The confirm label was not given and reads "Yes"; "txt_No" is shown as "No".
		Assert.Equal("Yes", Get<GameObject>(message, "confirmBtnGO").GetComponentInChildren<UILabel>().text);
		Assert.Equal("No", Get<GameObject>(message, "cancelBtnGO").GetComponentInChildren<UILabel>().text);

		BasicPopup reward = manager.ShowPopup(PopupType.Reward, r => second.Add(r));
		// The ticket of a popup stacked on another is its type number times 100 plus 1. Its z of
		// -10 puts it in front of the popup below.
		Assert.Equal((int)PopupType.Reward * 100 + 1, reward.showTicket);
		Assert.Equal(-10f, reward.transform.localPosition.z);
		Assert.Equal(2, manager.NumOfPopupOnTop());
		Assert.Same(reward, manager.GetPopupByType(PopupType.Reward));
		Wait(0.4f);

		// The Reward answers Cancel at index 1 and FinishHide at index 2 after the wait, and is
		// then destroyed, leaving one popup.
		Assert.True(manager.HandleBackButtonDown());	// the back key cancels the top one
		Assert.Equal(PopupResponse.Cancel, second[1]);
		Wait(0.4f);
		Assert.Equal(PopupResponse.FinishHide, second[2]);
		Assert.True(reward == null);
		Assert.Equal(1, manager.NumOfPopupOnTop());

		// After the click, IsShowing is already false, but FinishHide and destruction only follow
		// the hide wait.
		Click(Get<GameObject>(message, "confirmBtnGO"));
		Assert.Equal(PopupResponse.Confirm, first[1]);
		Assert.False(manager.IsShowing);
		Wait(0.4f);
		Assert.Equal(PopupResponse.FinishHide, first[2]);
		Assert.True(message == null);
	}

	[Fact]
	public void PopupStack_CancelCloseHideLastAndForceHide()
	{
		LoadLevelWithPopups(Scene.MapSelection, MessageAndReward);
		PopupManager manager = Manager.PopupManager;
		List<PopupResponse> responses = new List<PopupResponse>();

		BasicPopup popup = manager.ShowPopup(PopupType.Message, r => responses.Add(r));
		Wait(0.4f);
		Click(Get<GameObject>(popup, "cancelBtnGO"));
		Wait(0.4f);
		popup = manager.ShowPopup(PopupType.Message, r => responses.Add(r));
		Wait(0.4f);
		Click(Get<GameObject>(popup, "closeBtnGO"));
		Wait(0.4f);
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Cancel, PopupResponse.FinishHide,
			PopupResponse.FinishShow, PopupResponse.Close, PopupResponse.FinishHide }, responses);

		// With Reward on top, ForceHidePopup removes the Message beneath it, and HideLastPopup
		// then hides the Reward. A further HideLastPopup with nothing shown returns false.
		manager.ShowPopup(PopupType.Message);
		Wait(0.4f);
		manager.ShowPopup(PopupType.Reward);
		Wait(0.4f);
		Assert.True(manager.ForceHidePopup(PopupType.Message));
		Assert.Null(manager.GetPopupByType(PopupType.Message));
		Assert.True(manager.HideLastPopup());
		Assert.False(manager.IsShowing);
		Assert.False(manager.HideLastPopup());
	}

	[Fact]
	public void PopupManager_WithoutPopupRootDisablesItselfAndALevelLoadClearsIt()
	{
		LoadLevelWithPopups(Scene.MapSelection, MessageAndReward);
		PopupManager manager = Manager.PopupManager;
		manager.ShowPopup(PopupType.Message);
		Wait(0.4f);

		TestScene.Load(Scene.UpgradeMenu);	// an empty level: no PopupRoot
		Assert.False(manager.enabled);
		Assert.Null(manager.ShowPopup(PopupType.Message));

		// Loading a level with a PopupRoot enables the manager again, empty, so popups can be
		// shown again.
		TestScene.Load(Scene.MapSelection);
		Assert.True(manager.enabled);
		Assert.False(manager.IsShowing);
		Assert.NotNull(manager.ShowPopup(PopupType.Message));
	}

	[Fact]
	public void SysFontPopup_FillsSysFontLabels()
	{
		LoadLevelWithPopups(Scene.MapSelection, prefabs =>
		{
			MessagePopup popup = Popup<MessagePopup>(prefabs, PopupType.Message);
			popup.useSysFont = true;
			foreach (string part in new[] { "titleObject", "messageObject", "confirmBtnGO", "cancelBtnGO" })
			{
				// Passing true includes inactive children, so the first label is found even under
				// a button that is not active.
				GameObject label = Get<GameObject>(popup, part).GetComponentsInChildren<UILabel>(true)[0].gameObject;
				UnityEngine.Object.Destroy(label.GetComponent<UILabel>());
				label.AddComponent<UISysFontLabel>();
			}
			return new BasicPopup[] { popup };
		});
		BasicPopup shown = Manager.PopupManager.ShowPopup(PopupType.Message, null,
			new Hashtable { { "Title", "T" }, { "Message", "M" }, { "MessageScale", "30,1" }, { "ConfirmButtonLabel", "txt_No" } });
		Wait(0.4f);

		Assert.Equal("T", Get<GameObject>(shown, "titleObject").GetComponent<UISysFontLabel>().Text);
		Assert.Equal(30, Get<GameObject>(shown, "messageObject").GetComponent<UISysFontLabel>().FontSize);
		Assert.Equal("No", Get<GameObject>(shown, "confirmBtnGO").GetComponentInChildren<UISysFontLabel>().Text);
		// The cancel label was not given and reads "No".
		Assert.Equal("No", Get<GameObject>(shown, "cancelBtnGO").GetComponentInChildren<UISysFontLabel>().Text);
	}

	[Fact]
	public void PopupCloseAndPopupCancelRelayTheirClicks()
	{
		LoadLevelWithPopups(Scene.MapSelection, MessageAndReward);
		List<PopupResponse> responses = new List<PopupResponse>();
		BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Message, r => responses.Add(r),
			new Hashtable { { "CloseButtonVisible", "false" } });
		// One object carries both a PopupClose and a PopupCancel, each pointed at the same popup,
		// so one click reaches both.
		GameObject relays = Child<PopupClose>(popup.gameObject, "Relays").gameObject;
		relays.GetComponent<PopupClose>().popController = popup;
		relays.AddComponent<PopupCancel>().popController = popup;
		Wait(0.4f);

		Click(relays);	// close is hidden: only the cancel relay answers

		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Cancel }, responses);

		popup = Manager.PopupManager.ShowPopup(PopupType.Reward, r => responses.Add(r));
		Wait(0.4f);
		// On the Reward popup, a PopupClose on "X" answers Close.
		Child<PopupClose>(popup.gameObject, "X").popController = popup;
		Click(popup.transform.Find("X").gameObject);
		Assert.Equal(PopupResponse.Close, responses[responses.Count - 1]);
	}

	[Fact]
	public void DialogPopup_TypesEachPageConfirmFinishesThenTurnsAndAnswersAfterTheLast()
	{
		LoadLevelWithPopups(Scene.PlayGame, p => new BasicPopup[] { Popup<DialogPopup>(p, PopupType.Dialog) });
		List<PopupResponse> responses = new List<PopupResponse>();
		// Two pages keyed "1" and "2", with a voice clip only for page 1.
		BasicPopup dialog = Manager.PopupManager.ShowPopup(PopupType.Dialog, r => responses.Add(r), new Hashtable {
			{ "MessageList", new Hashtable { { "1", "txt_Tutorial02" }, { "2", "txt_StageNum" } } }, { "MessageVOList", new Hashtable { { "1", "story01_1" } } } });
		UILabel text = Get<GameObject>(dialog, "messageObject").GetComponent<UILabel>();
		GameObject confirm = Get<GameObject>(dialog, "confirmBtnGO");
		Wait(0.4f);

		Assert.InRange(text.text.Length, 1, 5);	// typing
		Assert.Contains(Manager.Audio.GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "story01_1");
		// A confirm while page 1 is still typing completes it at once.
		Click(confirm);
		Assert.Equal("Protect the portal!", text.text);
		// A second confirm turns to page 2, which then needs a second to finish typing.
		Click(confirm);
		Wait(1f);
		Assert.Equal("Stage", text.text);
		// The back key is not handled, and the call returns false.
		Assert.False(dialog.HandleBackButtonDown());
		// A confirm on the last page answers Confirm, and the manager stops showing it at once.
		Click(confirm);
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Confirm }, responses);
		Assert.False(Manager.PopupManager.IsShowing);
	}

	[Fact]
	public void LobbyPopup_CountsDownFromSixtyThenHidesAndAnswersTimesup()
	{
		LoadLevelWithPopups(Scene.Lobby, p =>
		{
			LobbyPopup lobby = Popup<LobbyPopup>(p, PopupType.Lobby);
			Set(lobby, "countDownMessage", Child<UILabel>(lobby.gameObject, "CountDown"));
			return new BasicPopup[] { lobby };
		});
		List<PopupResponse> responses = new List<PopupResponse>();
		BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Lobby, r => responses.Add(r));
		UILabel countDown = popup.transform.Find("CountDown").GetComponent<UILabel>();

		// After 30 seconds the label reads "30", so the count started from 60. After 31 more it
		// stops at "0".
		Wait(30f);
		Assert.Equal("30", countDown.text);
		Wait(31f);
		Assert.Equal("0", countDown.text);
		// FinishHide is recorded before Timesup.
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.FinishHide, PopupResponse.Timesup }, responses);
		Assert.True(popup == null);
		Assert.False(Manager.PopupManager.IsShowing);
	}

	[Fact]
	public void TutorialPopup_ShowsTheStepAndNextAnswersConfirmOrCloseAtASectionEnd()
	{
		LoadLevelWithPopups(Scene.PlayGame, p =>
		{
			// The tutorial is registered and shown under PopupType.Hints.
			TutorialPopup tutorial = Popup<TutorialPopup>(p, PopupType.Hints);
			UISprite face = Child<UISprite>(tutorial.gameObject, "Face");
			// Both tweens start disabled so the popup itself starts them; the 1.2 second wait lets
			// them finish.
			TweenPosition[] tweens = { face.gameObject.AddComponent<TweenPosition>(), Child<TweenPosition>(tutorial.gameObject, "DialogBox") };
			foreach (TweenPosition t in tweens) t.enabled = false;
			object[] fields = { "charSprite", face, "charTween", tweens[0], "dialogBox", tweens[1],
				"nextButton", Button(tutorial.gameObject, "Next").AddComponent<UIButton>(), "nextButtonLabel", Child<UILabel>(tutorial.gameObject, "NextLabel") };
			Set(tutorial, fields);
			return new BasicPopup[] { tutorial };
		});
		List<PopupResponse> responses = new List<PopupResponse>();
		foreach (string step in new[] { "Tutorial01", "Tutorial02" })
		{
			BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Hints, r => responses.Add(r),
				new Hashtable { { "Definition", Manager.TutorialConfig.GetDefinitionByInternalKey(step) } });
			Wait(1.2f);
			Transform face = popup.transform.Find("Face");
			// Tutorial01 puts the face on the left at -124 and the box low at -200 with "Next".
			// Tutorial02 puts them at 124 and 150 with "OK".
			Assert.Equal(step == "Tutorial01" ? -124f : 124f, face.localPosition.x);
			Assert.Equal(step == "Tutorial01" ? "tutor_face01" : "tutor_face02", face.GetComponent<UISprite>().spriteName);
			Assert.Equal(step == "Tutorial01" ? -200f : 150f, popup.transform.Find("DialogBox").localPosition.y);
			Assert.Equal(step == "Tutorial01" ? "Welcome, Knight! Tap an ally to summon it." : "Protect the portal!", Get<GameObject>(popup, "messageObject").GetComponent<UILabel>().text);
			Assert.Equal(step == "Tutorial01" ? "Next" : "OK", popup.transform.Find("NextLabel").GetComponent<UILabel>().text);
			Click(popup.transform.Find("Next").gameObject);
		}
		// Next on Tutorial01 answers Confirm with no hide recorded. Tutorial02, ending a section,
		// answers Close and then FinishHide.
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishShow, PopupResponse.Close, PopupResponse.FinishHide }, responses);
	}

	[Fact]
	public void TransferPopup_ExchangesGemsForCoinsOrOffersTheShopWhenShort()
	{
		LoadLevelWithPopups(Scene.UpgradeMenu, p =>
		{
			TransferPopup transfer = Popup<TransferPopup>(p, PopupType.Transfer);
			// Each effect label has a position tween that calls EndCoinPosTransfer on the popup
			// when it finishes, plus a color tween. Both start disabled.
			foreach (string effect in new[] { "transferCoinEffect", "transferGemEffect" })
			{
				UILabel label = Child<UILabel>(transfer.gameObject, effect);
				TweenPosition move = label.gameObject.AddComponent<TweenPosition>();
				move.eventReceiver = transfer.gameObject;
				move.callWhenFinished = "EndCoinPosTransfer";
				move.enabled = label.gameObject.AddComponent<TweenColor>().enabled = false;
				Set(transfer, effect, label);
			}
			CoinInfo info = Child<CoinInfo>(transfer.gameObject, "CoinInfo");
			Set(info, "gemLabel", Child<UILabel>(info.gameObject, "Gems"));
			Set(info, "coinLabel", Child<UILabel>(info.gameObject, "Coins"));
			TransferPackage package = Child<TransferPackage>(p, "TransferPackage");
			package.gameObject.AddComponent<Collider>();
			Set(package, "gemLabel", Child<UILabel>(package.gameObject, "Gems"));
			Set(package, "coinLabel", Child<UILabel>(package.gameObject, "Coins"));
			object[] fields = { "coinInfo", info, "transferPackage", package, "package", Child<UITable>(transfer.gameObject, "Packages").transform };
			Set(transfer, fields);
			// A Message popup for the "not enough gems" notice, and a RewardPopup registered as
			// the Shop type, which confirming that notice opens.
			return new BasicPopup[] { transfer, Popup<MessagePopup>(p, PopupType.Message), Popup<RewardPopup>(p, PopupType.Shop) };
		});
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Transfer);
		Wait(0.4f);
		TransferPackage[] packages = popup.GetComponentsInChildren<TransferPackage>();
		Assert.Equal(new[] { "Transfer01", "Transfer02" }, packages.Select(t => t.name));

		Click(packages[1].gameObject);	// 10 gems for 1200 coins, with the profile's 10 gems
		// Worked numbers: 10 gems are spent, leaving 0, and 1200 coins are added, taking the
		// profile to 2200. That total is also saved.
		Assert.Equal(new[] { 0, 2200 }, new[] { profile.Gems, profile.Coins });
		Assert.Equal(2200, UserProfile.LoadUserProfile(profile.HeroKey).Coins);
		Assert.Equal("- 10", popup.transform.Find("transferGemEffect").GetComponent<UILabel>().text);
		// After the gem effect's tween ends, the coin info shows 2200 and the coin effect's color
		// tween is running.
		Wait(1.5f);
		Assert.Equal("2200", popup.transform.Find("CoinInfo/Coins").GetComponent<UILabel>().text);
		Assert.True(popup.transform.Find("transferCoinEffect").GetComponent<TweenColor>().enabled);

		Click(packages[0].gameObject);	// short of gems
		Assert.Equal(new[] { 0, 2200 }, new[] { profile.Gems, profile.Coins });
		BasicPopup notEnough = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Wait(0.4f);
		// Confirming the notice opens the Shop popup.
		Click(Get<GameObject>(notEnough, "confirmBtnGO"));
		Wait(0.4f);
		Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.Shop));
	}
}
