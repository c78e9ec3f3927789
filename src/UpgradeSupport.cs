/*
 * Builds the Support tab of the upgrade screen. On Start it instantiates one grid item for the
 * base, one for each unit in the environment unit config, one for the MP generator, and then one
 * for each other support level in the selected profile. Each item's UpgradeAlliesButton is set up
 * with its definition and current level and stored in a list. Showing or hiding the tab toggles
 * and refreshes those items and then updates the center controller. A shortage of cash opens a
 * popup, and closing that popup refreshes the current tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeSupport : UITabController {
	public GameObject upgradeCreatureItem;
	public GameObject upgradeSupportItem;
	[SerializeField]private UIGrid addTarget;
	[SerializeField]private UITabHost tabHost;
	[SerializeField]private UpgradePanel upgradePanel;
	[SerializeField]private UpgradeUICenterController centerController;
	
	/// <summary>
	/// Filled in grid order by Start, and ShowPanel and CenterPanelObject index it, so Start must
	/// run before either is used.
	/// </summary>
	private List<UpgradeButton> upgradeButtonList;

	public List<UpgradeButton> UpgradeButtonList {
		get { return upgradeButtonList; }
		set { upgradeButtonList = value; }
	}

	public void Start () {
		UIPanel uiPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		UserProfileManager userProfileMgr = Manager.UserProfileManager;
		upgradeButtonList = new List<UpgradeButton>();
		
		// 基地
		GameObject newGo = (GameObject)Instantiate(upgradeCreatureItem);
		newGo.transform.parent = addTarget.transform;
		newGo.transform.localScale = Vector3.one;
		newGo.transform.localPosition = Vector3.zero;

		Definition def;
		UpgradeAlliesButton upgradeButton = newGo.GetComponentInChildren<UpgradeAlliesButton>();
		def = Manager.EnvUnitConfig.BaseDef;
		GameObject model = Manager.UpgradeManager.SetUpModel(def);
		model.transform.parent = newGo.transform;
		// The base model is drawn at 0.8 scale and moved to z -6, unlike the unit models.
		model.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		model.transform.localPosition = new Vector3(0.0f, -65.0f, -6.0f);

		// LevelNum is a string, so int.Parse throws if the profile holds a non-numeric level.
		ObjectLevelDefinition upgradeLevel = userProfileMgr.GetSelectedProfile().GetCurrentLevel(Manager.EnvUnitConfig, def.Key);
		upgradeButton.SetupButton(uiPanel, PurchaseType.Base, Manager.EnvUnitConfig, def, int.Parse(upgradeLevel.LevelNum));
		upgradeButtonList.Add(upgradeButton);

		// The lookup below throws KeyNotFoundException for any unit key that has no army level in
		// the profile.
		Dictionary<string, ObjectLevelDefinition> levelList = new Dictionary<string, ObjectLevelDefinition>(userProfileMgr.GetSelectedProfile().AllArmyLevel);
		List<Definition> envUnitList = Manager.EnvUnitConfig.EnvUnitList.ArrayToList<Definition>();
		for (int i=0; i<envUnitList.Count; i++) {
			int currentLevel = int.Parse(levelList[envUnitList[i].Key].LevelNum);
			newGo = (GameObject)Instantiate(upgradeCreatureItem);
			newGo.transform.parent = addTarget.transform;
			newGo.transform.localScale = Vector3.one;
			newGo.transform.localPosition = Vector3.zero;
			
			GameObject prefab = Manager.UpgradeManager.SetUpModel(envUnitList[i]);
			prefab.transform.parent = newGo.transform;
			prefab.transform.localScale = Vector3.one;
			// Models whose key contains "D01" sit 40 units higher, at y -25 instead of -65.
			if (envUnitList[i].Key.Contains("D01")) {
				prefab.transform.localPosition = new Vector3(0.0f, -25.0f, 0.0f);
			} else {
				prefab.transform.localPosition = new Vector3(0.0f, -65.0f, 0.0f);
			}

			upgradeButton = newGo.GetComponentInChildren<UpgradeAlliesButton>();
			upgradeButton.SetupButton(uiPanel, PurchaseType.Unit, Manager.EnvUnitConfig, envUnitList[i], currentLevel);
			
			upgradeButtonList.Add(upgradeButton);
		}
		
		// The MP generator is added as its own item ahead of the other support entries, and the
		// loop below skips its key so it does not appear twice.
		ObjectLevelDefinition levelDef = userProfileMgr.GetSelectedProfile().AllSupportLevel["mpGeneratorLevel"];
		def = Manager.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
		newGo = (GameObject)Instantiate(upgradeSupportItem);
		newGo.transform.parent = addTarget.transform;
		newGo.transform.localScale = Vector3.one;
		newGo.transform.localPosition = Vector3.zero;
		upgradeButton = newGo.GetComponentInChildren<UpgradeAlliesButton>();
		upgradeButton.SetupButton(uiPanel, PurchaseType.Support, Manager.GameConfig, def, int.Parse(levelDef.LevelNum));
		upgradeButtonList.Add(upgradeButton);
		Configuration config;
		
		// The remaining support items appear in the order this copied dictionary enumerates them.
		levelList = new Dictionary<string, ObjectLevelDefinition>(userProfileMgr.GetSelectedProfile().AllSupportLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in levelList) {
			if (pair.Key == "mpGeneratorLevel") {
				continue;
			} else {
				config = Manager.GameConfig;

				//go 物件 讀取師魂設定
				def = config.GetDefinitionByInternalKey(pair.Key);

				newGo = (GameObject)Instantiate(upgradeSupportItem);
				newGo.transform.parent = addTarget.transform;
				newGo.transform.localScale = Vector3.one;
				newGo.transform.localPosition = Vector3.zero;
				upgradeButton = newGo.GetComponentInChildren<UpgradeAlliesButton>();
				upgradeButton.SetupButton(uiPanel, PurchaseType.Support, config, def, int.Parse(pair.Value.LevelNum));
				upgradeButton.OnNotEnoughCash = OnNotEnoughCash;
				upgradeButtonList.Add(upgradeButton);
			}
		}
		
		// Lays out every grid child once they have all been added.
		addTarget.Reposition();

		// The tab starts hidden with no animation, which deactivates every item just created.
		ShowPanel(false, false);
	}
	
	/// <summary>
	/// This single-argument overload always animates.
	/// </summary>
	public override void ShowPanel(bool show) {
		ShowPanel(show, true);
	}
	
	public override void ShowPanel(bool show, bool playAnimation) {
		base.ShowPanel(show, playAnimation);
		
		if(show){
			//start reusing UpgradeButton
			for(int i = 0; i < upgradeButtonList.Count; i++){
				upgradeButtonList[i].transform.parent.gameObject.SetActive(true);
				upgradeButtonList[i].RefreshButton();
			}
			
			// The grid is re-laid out only when arriving from another tab, and the grid index is
			// then reset to the first item.
			if (upgradePanel.currentTab != UpgradeTab.Support) {
				addTarget.Reposition();
			}
			upgradePanel.currentTab = UpgradeTab.Support;
			upgradePanel.CurrentGrid = 0;
		}
		else{
			for(int i = 0; i < upgradeButtonList.Count; i++){
				upgradeButtonList[i].transform.parent.gameObject.SetActive(false);
			}
		}
		// Runs on both show and hide.
		centerController.updateInfo();
	}
	
	public override void CenterPanelObject() {
		if (upgradeButtonList != null) {
			upgradePanel.CurrentGrid = 0;
			// After Start the list holds at least the base item, so index 0 always exists and
			// centering lands on the base.
			Transform t = upgradeButtonList[upgradePanel.CurrentGrid].transform;
			centerController.Recenter(t);
		}
	}

	public void OnNotEnoughCash(BuyUnit uType) {
		// Gems open the shop popup and any other currency opens the transfer popup, and both send
		// their result to OnShopPopupClose.
		if (uType == BuyUnit.Gems) {
			Manager.PopupManager.ShowPopup(PopupType.Shop, OnShopPopupClose, null);
		} else {
			Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose, null);
		}
	}

	public void OnShopPopupClose(PopupResponse response) {
		switch (response) {
		// Confirm and Close both refresh the current tab so buttons show any purchase, while
		// Cancel leaves it as it is; tabHost may be unassigned, hence the check.
		case PopupResponse.Confirm:
			if (tabHost != null) {
				tabHost.RefreshCurrentTab();
			}
			break;
		case PopupResponse.Cancel:
			// do nothing
			break;
		case PopupResponse.Close:
			if (tabHost != null) {
				tabHost.RefreshCurrentTab();
			}
			break;
		}
	}

}
