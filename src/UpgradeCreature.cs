/*
 * Builds the upgrade tab for summonable units: in Start it makes one grid item per unit, each with
 * a 3D model and an UpgradeButton, lays the grid out and hides the panel without animation.
 * Subclasses change the tab id and which buttons AddButtons makes. Showing the panel toggles each
 * button's parent object, refreshes the buttons, re-lays the grid when another upgrade tab was
 * current, and records this tab and grid index 0 on the shared UpgradePanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeCreature : UITabController {
	public GameObject upgradeCreatureItem;
	public GameObject upgradeIconItem;
	[SerializeField]private UIGrid addTarget;
	[SerializeField]private UpgradePanel upgradePanel;
	[SerializeField]private UpgradeUICenterController centerController;

	private List<UpgradeButton> upgradeButtonList;

	public List<UpgradeButton> UpgradeButtonList {
		get { return upgradeButtonList; }
	}

	protected virtual UpgradeTab Tab {
		get { return UpgradeTab.Creature; }
	}

	public void Start () {
		upgradeButtonList = new List<UpgradeButton>();
		// The nearest enclosing UIPanel is handed to every button made here.
		AddButtons(NGUITools.FindInParents<UIPanel>(gameObject));
		addTarget.Reposition();

		// Starts hidden and without the show tween; the later show plays it.
		ShowPanel(false, false);
	}

	// 召喚兵
	protected virtual void AddButtons (UIPanel uiPanel) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		List<Definition> unitList = Manager.ArmyUnitConfig.GetSummonableUnitList().ArrayToList();
		for (int i=0; i<unitList.Count; i++) {
			// The profile stores levels as strings, so int.Parse throws on a level that is not a
			// whole number.
			AddModelButton(uiPanel, PurchaseType.Unit, Manager.ArmyUnitConfig, unitList[i], int.Parse(profile.GetCurrentLevel(Manager.ArmyUnitConfig, unitList[i].Key).LevelNum));
		}
	}

	#region Buttons
	protected void AddModelButton (UIPanel uiPanel, PurchaseType type, Configuration config, Definition def, int currentLevel) {
		GameObject newGo = AddItem(upgradeCreatureItem);
		GameObject model = Manager.UpgradeManager.SetUpModel(def);
		model.transform.parent = newGo.transform;
		model.transform.localScale = Vector3.one;
		// The model sits 65 units below the item's local origin, at unit scale.
		model.transform.localPosition = new Vector3(0.0f, -65.0f, 0.0f);
		AddButton(newGo, uiPanel, type, config, def, currentLevel);
	}

	protected void AddIconButton (UIPanel uiPanel, PurchaseType type, Configuration config, Definition def, int currentLevel) {
		AddButton(AddItem(upgradeIconItem), uiPanel, type, config, def, currentLevel);
	}

	private GameObject AddItem (GameObject item) {
		GameObject newGo = (GameObject)Instantiate(item);
		newGo.transform.parent = addTarget.transform;
		newGo.transform.localScale = Vector3.one;
		newGo.transform.localPosition = Vector3.zero;
		return newGo;
	}

	private void AddButton (GameObject newGo, UIPanel uiPanel, PurchaseType type, Configuration config, Definition def, int currentLevel) {
		// The UpgradeButton may sit on a child of the created item, hence the search in children.
		UpgradeButton upgradeButton = newGo.GetComponentInChildren<UpgradeButton>();
		upgradeButton.SetupButton(uiPanel, type, config, def, currentLevel);
		upgradeButtonList.Add(upgradeButton);
	}
	#endregion

	public override void ShowPanel (bool show) {
		ShowPanel(show, true);
	}

	public override void ShowPanel (bool show, bool playAnimation) {
		base.ShowPanel(show, playAnimation);

		for (int i = 0; i < upgradeButtonList.Count; i++) {
			// Hiding a button's parent object hides its whole grid item, model included.
			upgradeButtonList[i].transform.parent.gameObject.SetActive(show);
			if (show) {
				upgradeButtonList[i].RefreshButton();
			}
		}
		if (show) {
			// Checked before currentTab is overwritten, so the grid is re-laid only when switching
			// in from another upgrade tab.
			if (upgradePanel.currentTab != Tab) {
				addTarget.Reposition();
			}
			upgradePanel.currentTab = Tab;
			upgradePanel.CurrentGrid = 0;
		}
		// Runs on hide as well as on show.
		centerController.updateInfo();
	}

	public override void CenterPanelObject () {
		// The list is created in Start, so a call before Start does nothing.
		if (upgradeButtonList != null) {
			upgradePanel.CurrentGrid = 0;
			Transform t = upgradeButtonList[upgradePanel.CurrentGrid].transform;
			centerController.Recenter(t);
		}
	}
}
