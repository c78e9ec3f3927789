/*
 * Drives the upgrade screen. Start fills the stage label, wires the center controller and drag
 * listener, records each tab's button count, sets up the reward and free-coins buttons, and places
 * the info panel by screen aspect. OnEnable and OnDisable attach and detach the same handlers as a
 * pair, so toggling the panel does not stack subscriptions. Button handlers forward to the scene
 * manager or the center controller, while spring-move and drag events show and hide the stand
 * glow. Update polls the offer bridge and sends Escape to popups first, then to the scene. OnGUI2
 * draws preview controls that edit the selected profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The explicit values 0 to 3 follow the order in which Start adds tab counts to buttonCount (Hero,
/// Creature, Support, Item), so a tab's int value indexes its count.
/// </summary>
public enum UpgradeTab {
    Hero = 0,
    Creature = 1,
    Support =2,
    Item =3
}
public class UpgradePanel : MonoBehaviour {
	public UpgradeTab currentTab;

	[SerializeField]private UIButtonEventDispatcher continueButton;
	[SerializeField]private UIButtonEventDispatcher backButton;
	[SerializeField]private UIButtonEventDispatcher rewardButton;

	[SerializeField]private UIButtonEventDispatcher leftButton;
	[SerializeField]private UIButtonEventDispatcher rightButton;
	[SerializeField]private UIButtonEventDispatcher upgradeButton;
	[SerializeField]private UIButtonEventDispatcher infoButton;
	
	[SerializeField]private UpgradeCreature upgradeCreatureTab;
	[SerializeField]private UpgradeItem upgradeItemTab;
	[SerializeField]private UpgradeHero upgradeHeroTab;
	[SerializeField]private UpgradeSupport upgradeSupportTab;
	[SerializeField]private UISysFontLabel stageLabel;
	[SerializeField]private UIGrid uiGrid;
	[SerializeField]private UpgradeUICenterController centerController;
	[SerializeField]private UIEventListener onDragListener;
	[SerializeField]private UISprite standGlow;
	
	[SerializeField]private GameObject freeCoinsBtnGO;
	[SerializeField]private Transform infoTransform;
	
	/// <summary>
	/// Upgrade button count per tab, indexed by UpgradeTab value and built in Start.
	/// </summary>
	private List<int> buttonCount;
	private int currentGrid = 1;
	
	// Back button.
	private bool canUseBackButton = true;
	
	/// <summary>
	/// Reads and writes currentGrid directly, with no range check; it starts at 1.
	/// </summary>
	public int CurrentGrid {
		get { return currentGrid; }
		set { currentGrid = value; }
	}

	void Start () {
		string name = Manager.DungeonConfig.getDungeonSetting(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon).GetAttributeValue("nameKey");
		int level = Manager.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);

		// Only PVE shows the localized stage text followed by a space and the level, so level 12
		// ends in " 12"; other modes disable the label instead.
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
				stageLabel.Text = Localization.instance.Get("txt_StageNum") + " " + level;
		} else {
				stageLabel.enabled = false;
		}
		
		// The glow reappears when the center controller finishes its spring move and hides during
		// a drag; the drag listener may be unassigned.
		centerController.onFinished += OnFinishSpringMove;
		if (onDragListener != null) onDragListener.onDrag += OnDrag;
		

		// Keep the Add calls in UpgradeTab order so each tab's value indexes its own count.
		buttonCount = new List<int>();
		buttonCount.Add(upgradeHeroTab.UpgradeButtonList.Count);
		buttonCount.Add(upgradeCreatureTab.UpgradeButtonList.Count);
		buttonCount.Add(upgradeSupportTab.UpgradeButtonList.Count);
		buttonCount.Add(upgradeItemTab.UpgradeButtonList.Count);
		
		// This also runs from OnApplicationPause, so the reward button is rechecked when the app
		// pauses and resumes.
		RefreshRewardButton();
		if (freeCoinsBtnGO != null) {
			// if no offers, deactivate button
			if (!Manager.M3Wrapper.HasOffers()) {
				freeCoinsBtnGO.SetActive(false);
				// The collider is switched off along with the object, so the button cannot take
				// input.
				freeCoinsBtnGO.collider.enabled = false;
			}
			else {
				// add listener
				UIButtonEventDispatcher btnEventDispatcher = freeCoinsBtnGO.GetComponent<UIButtonEventDispatcher>();
				if (btnEventDispatcher != null) {
					btnEventDispatcher.ClickHandler += FreeGemPressed;
				}
			}
		}
		
		// adjust info position for different screen (iPhone4, iPhone5, iPad)
		try {
			Vector2 screenSize = AutoHeight.GetMainGameViewSize();
			Vector3 pos = infoTransform.localPosition;
			// The offset scales with width/height; 640x960 gives aspect 0.667 and y ≈ -235.5,
			// while 768x1024 gives 0.75, y ≈ -209.3, and the 0.9 scale because 0.75 > 0.7.
			pos.y = -157.0f / (screenSize.x / screenSize.y);
			infoTransform.localPosition = pos;
			// for iPad
			if (screenSize.x / screenSize.y > 0.7) {
				infoTransform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			}
		} catch (System.Exception ex) {
            Debug.Log(ex.Message);
		}
	}
	/// <summary>
	/// Ignores Escape in Update for the given number of seconds, then allows it again.
	/// </summary>
	private IEnumerator BlockBackButton(float second) {
		canUseBackButton = false;
		yield return new WaitForSeconds(second);
		canUseBackButton = true;
	}

	void Update () {
		// this is for M3 bridge
		if (!Manager.PopupManager.IsShowing) {
			// Polled every frame, but only while no popup is showing.
			Manager.M3Wrapper.GetCreditsAndMessages();
		}
		
		if (Input.GetKeyDown(KeyCode.Escape) && canUseBackButton) {
			// 先給予PopUp處理back鍵事件，如果PopU沒有處理才送到場景front去
			if (!Manager.PopupManager.HandleBackButtonDown()) {
				Manager.SceneManager.OnClickBack();
				// The 0.5 second lockout stops one long or repeated Escape from firing several
				// scene back steps.
				StartCoroutine(BlockBackButton(0.5f));
			}
		}
	}

	private void OnEnable(){
		continueButton.ReleaseHandler += OnClickContinue;
		backButton.ReleaseHandler += OnClickBack;
		
		leftButton.ReleaseHandler += OnClickLeft;
		rightButton.ReleaseHandler += OnClickRight;
		upgradeButton.ReleaseHandler += OnClickUpgrade;
		infoButton.ReleaseHandler += OnClickInfo;
		if (rewardButton != null) {
				rewardButton.ClickHandler += HandleRewardButtonClick;
		}
	}
	
	private void OnDisable(){
		continueButton.ReleaseHandler -= OnClickContinue;
		backButton.ReleaseHandler -= OnClickBack;
		
		leftButton.ReleaseHandler -= OnClickLeft;
		rightButton.ReleaseHandler -= OnClickRight;
		upgradeButton.ReleaseHandler -= OnClickUpgrade;
		infoButton.ReleaseHandler -= OnClickInfo;
		if (rewardButton != null) {
				rewardButton.ClickHandler -= HandleRewardButtonClick;
		}
	}
	
	public void OnClickContinue(GameObject sender){
		Manager.SceneManager.OnClickContinue();
	}
	
	public void OnClickBack(GameObject sender){
		Manager.SceneManager.OnClickBack();
	}
	
	public void OnClickLeft(GameObject sender){
	}
	
	public void OnClickRight(GameObject sender){
	}
	
	public void OnClickInfo(GameObject sender){
		centerController.getItemInfo();
	}
	
	public void OnClickUpgrade(GameObject sender){
		centerController.getUpgradeData();
	}

	public void OnFinishSpringMove() {
		standGlow.gameObject.SetActive(true);
	}

	public void OnDrag(GameObject go, Vector2 delta) {
		standGlow.gameObject.SetActive(false);
	}

	private void HandleRewardButtonClick(GameObject sender) {
			Manager.DailyRewardManager.ShowDailyRewardPopup();
			// The button is hidden once the popup opens, so it cannot be pressed again until
			// RefreshRewardButton shows it.
			rewardButton.gameObject.SetActive(false);
	}
	
	private void OnApplicationPause(bool pause) {
		RefreshRewardButton();
	}

	private void RefreshRewardButton() {
			Manager.DailyRewardManager.HasDailyReward();
			bool hasReward = false;
			rewardButton.gameObject.SetActive(hasReward);
			// Each tween is disabled and Reset before being set to hasReward, so it restarts from
			// its first frame instead of resuming mid-animation.
			TweenRotation rotation = rewardButton.GetComponent<TweenRotation>();
			if (rotation != null) {
					rotation.enabled = false;
					rotation.Reset();
					rotation.enabled = hasReward;
			}
			TweenAlpha alpha = rewardButton.GetComponentInChildren<TweenAlpha>();
			if (alpha != null) {
					alpha.enabled = false;
					alpha.Reset();
					alpha.enabled = hasReward;
			}
	}
	
	public void FreeGemPressed (GameObject sender) {
		Debug.Log("on FreeGemPressed!!!");
		Manager.M3Wrapper.ShowOffers();
	}

	/// <summary>
	/// Immediate-mode preview panel laid out from the right edge of the screen.
	/// </summary>
	public void OnGUI2() {

		GUI.Label(new Rect(Screen.width - 300, 50, 80, 40), 
		          "View by stage ? " + Manager.UserProfileManager.GetSelectedProfile().PreviewByStage);
		if (GUI.Button(new Rect(Screen.width - 300 + 80, 50, 80, 80), "T")) {
			Manager.UserProfileManager.GetSelectedProfile().PreviewByStage = true;
		}
		if (GUI.Button(new Rect(Screen.width - 300 + 160, 50, 80, 80), "F")) {
			Manager.UserProfileManager.GetSelectedProfile().PreviewByStage = false;
		}

		GUI.Label(new Rect(Screen.width - 300, 150, 80, 80), 
		          "" + Manager.UserProfileManager.GetSelectedProfile().PreviewStage);
		if (GUI.Button(new Rect(Screen.width - 300 + 80, 150, 80, 80), "+")) {
			int stage = Manager.UserProfileManager.GetSelectedProfile().PreviewStage;
			// The stage wraps within 1 to 60, so + at 60 gives 1 and - at 1 gives 60.
			stage = (stage + 1 <= 60) ? stage + 1 : 1;
			Manager.UserProfileManager.GetSelectedProfile().PreviewStage = stage;
		}
		if (GUI.Button(new Rect(Screen.width - 300 + 160, 150, 80, 80), "-")) {
			int stage = Manager.UserProfileManager.GetSelectedProfile().PreviewStage;
			stage = (stage - 1 >= 1) ? stage - 1 : 60;
			Manager.UserProfileManager.GetSelectedProfile().PreviewStage = stage;
		}

		string[] previewUnit = Manager.UserProfileManager.GetSelectedProfile().PreviewUnit;
		// A null or empty unit list is replaced by eight "E01" entries.
		if (previewUnit == null || previewUnit.Length == 0) {
			previewUnit = new string[8];
			for (int p=0; p<previewUnit.Length; p++) {
				previewUnit[p] = "E01";
			}
		}

		// i%2 picks the column (even at width-480, odd at width-240) and i/2 the row, 90 px apart
		// from y=250; for example i=3 lands at width-240, y=340.
		for (int i=0; i<previewUnit.Length; i++) {
			if (previewUnit[i] == "E00") {
				GUI.Label(new Rect(Screen.width - 240*(2-i%2), 250 + (i/2)*90, 80, 80), 
				          "" + i + ":Off");
			} else {
				GUI.Label(new Rect(Screen.width - 240*(2-i%2), 250 + (i/2)*90, 80, 80), 
				          "" + i + ":" + previewUnit[i]);
			}
			if (GUI.Button(new Rect(Screen.width - 240*(2-i%2) + 80, 250 + (i/2)*90, 80, 80), "+")) {
				// The number is read from characters 1 and 2, so entries must be "E" plus two
				// digits. It wraps within 0 to 21, so + at 21 gives "E00", which shows as Off.
				int unit = int.Parse(previewUnit[i].Substring(1, 2));
				unit = (unit + 1 <= 21) ? unit + 1 : 0;
				previewUnit[i] = "E" + unit.ToString("00");
			}
			if (GUI.Button(new Rect(Screen.width - 240*(2-i%2) + 160, 250 + (i/2)*90, 80, 80), "-")) {
				int unit = int.Parse(previewUnit[i].Substring(1, 2));
				unit = (unit - 1 >= 0) ? unit - 1 : 21;
				previewUnit[i] = "E" + unit.ToString("00");
			}
		}
		// The array is written back on every call, so the default list is stored on the first
		// draw.
		Manager.UserProfileManager.GetSelectedProfile().PreviewUnit = previewUnit;

	}
}
