/*
 * Keeps the row of slot buttons under a tabbed selection panel and stores the chosen keys per tab
 * in the selected user profile. Each lookup goes through the current tab: its panel name picks the
 * profile key list, the configuration that turns keys into definitions, and how many slots are
 * open. RefreshSlotGroup fills the slots from the saved keys, AddToSlot and SlotButtonPress change
 * them on screen, and SaveSlot copies the on-screen keys back into the profile and saves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotGroupControl : MonoBehaviour {
	/// <summary>
	/// Support-level keys whose slotLimit attribute gives the open ally and skill slots.
	/// </summary>
	private const string KEY_SUMMON_SLOT_LIMIT = "summonSlotLimit";
	private const string KEY_SP_SLOT_LIMIT = "SPSlotLimit";
	private const string KEY_SLOT_LIMIT = "slotLimit";

	[SerializeField]private InfoPanel infoPanel;
	[SerializeField]private UITabHost tabHost;
	[SerializeField]private SlotButton[] slotButtons;

	public InfoPanel InfoPanel {
		get { return infoPanel; }
	}

	void Start () {
		RefreshSlotGroup();
	}

	// puts the definition in the first empty slot; false when it is there already or every open slot is taken
	public bool AddToSlot (Definition def) {
		SlotButton emptySlot = null;
		int slotLimit = GetSlotLimit();
		// The loop runs over every open slot even after an empty one is found, so a key already in
		// a later slot is still caught as a duplicate.
		for (int i = 0; i < slotLimit; i++) {
			if (slotButtons[i].Def == null) {
				if (emptySlot == null) {
					emptySlot = slotButtons[i];
				}
			} else if (slotButtons[i].Def.Key == def.Key) {
				return false;
			}
		}
		if (emptySlot == null) {
			return false;
		}
		emptySlot.Def = def;
		return true;
	}

	// a filled slot gives its choice back to the current tab's panel and empties
	public void SlotButtonPress (SlotButton slotButton) {
		if (slotButton.Def == null) {
			return;
		}
		GameObject panel = tabHost.CurrentTab.Panel;
		SelectButton selectButton;
		switch (GetSelectionTab()) {
		case SelectionTab.Ally:
			selectButton = panel.GetComponent<SelectAlly>().GetSelectedItemByKey(slotButton.Def.Key);
			break;
		case SelectionTab.Skill:
			selectButton = panel.GetComponent<SelectSkill>().GetSelectedItemByKey(slotButton.Def.Key);
			break;
		default:
			// The item panel is told of the press before its button for the key is looked up.
			panel.GetComponent<SelectItem>().SlotButtonPress(slotButton);
			selectButton = panel.GetComponent<SelectItem>().GetSelectedItemByKey(slotButton.Def.Key);
			break;
		}
		selectButton.inSlot = false;
		slotButton.Def = null;
		panel.GetComponent<SelectPanel>().Refresh();
	}

	public List<string> GetSelectedSlotKeyList () {
		List<string> keyList = new List<string>();
		// Reads every button, open or not; RefreshSlotGroup leaves slots past the limit empty, so
		// they add no keys.
		for (int i = 0; i < slotButtons.Length; i++) {
			if (slotButtons[i].Def != null) {
				keyList.Add(slotButtons[i].Def.Key);
			}
		}
		return keyList;
	}

	public void SaveSlot () {
		List<string> slotKeys = GetSlotKeys();
		// GetSlotKeys returns the profile's own list, so clearing and refilling it in place
		// changes the profile that is then saved.
		slotKeys.Clear();
		slotKeys.AddRange(GetSelectedSlotKeyList());
		Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
	}

	// shows the current tab's open slots with its saved keys in them
	public void RefreshSlotGroup () {
		List<string> slotKeys = GetSlotKeys();
		Configuration config = GetSlotConfig();
		int slotLimit = GetSlotLimit();
		for (int i = 0; i < slotButtons.Length; i++) {
			slotButtons[i].gameObject.SetActive(i < slotLimit);
			// Saved keys past the open limit are not shown: with limit 3 and five keys, slots 0 to
			// 2 are filled and the rest hidden and empty, so a later SaveSlot keeps only those
			// three.
			slotButtons[i].Def = (i < slotKeys.Count && i < slotLimit) ? config.GetDefinitionByInternalKey(slotKeys[i]) : null;
		}
	}

	#region Current tab
	private SelectionTab GetSelectionTab () {
		// The tab panel's object name must match a SelectionTab value exactly, or Enum.Parse
		// throws.
		return (SelectionTab)System.Enum.Parse(typeof(SelectionTab), tabHost.CurrentTab.Panel.name);
	}

	private List<string> GetSlotKeys () {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		switch (GetSelectionTab()) {
		case SelectionTab.Ally:
			return profile.SlotArmyKey;
		case SelectionTab.Skill:
			return profile.SlotSkillKey;
		default:
			// Item slots keep two key lists: index 0 in PVE mode, index 1 in every other mode.
			return profile.SlotItemKey[(profile.GameMode == GamePlayMode.PVE) ? 0 : 1];
		}
	}

	// the slots the profile has bought for allies and skills; items use every slot
	private int GetSlotLimit () {
		Dictionary<string, ObjectLevelDefinition> supportLevel = Manager.UserProfileManager.GetSelectedProfile().AllSupportLevel;
		switch (GetSelectionTab()) {
		case SelectionTab.Ally:
			// The bought limit is capped by the buttons there are: a limit of "4" with six buttons
			// opens 4, a limit of "8" opens 6.
			return Mathf.Min(slotButtons.Length, int.Parse(supportLevel[KEY_SUMMON_SLOT_LIMIT].GetAttributeValue(KEY_SLOT_LIMIT)));
		case SelectionTab.Skill:
			return Mathf.Min(slotButtons.Length, int.Parse(supportLevel[KEY_SP_SLOT_LIMIT].GetAttributeValue(KEY_SLOT_LIMIT)));
		default:
			return slotButtons.Length;
		}
	}

	private Configuration GetSlotConfig () {
		switch (GetSelectionTab()) {
		case SelectionTab.Ally:
			return Manager.ArmyUnitConfig;
		case SelectionTab.Skill:
			return Manager.SpConfig;
		default:
			return Manager.ItemConfig;
		}
	}
	#endregion
}
