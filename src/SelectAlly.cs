/*
 * Builds the ally selection list, with one SelectButton per unit the selected profile owns showing
 * life, attack or heal, and MP cost. Pressing a button fills and slides in the shared InfoPanel
 * through SlotGroupControl. If AddToSlot accepts the unit, the button is marked and dimmed.
 * Refresh sets each button's layer by whether the Ally tab is current and dims the buttons already
 * in a slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectAlly : SelectPanel
{
	private const string KEY_SPRITE_NAME_HEAL = "icon_heal";
	[SerializeField] GameObject selectButtonObject;

	[SerializeField] private SlotGroupControl slotGroupControl;

	private List<SelectButton> selectButtons;	
	
	public void Start()
	{
		TitleKey = "txt_SelectAlly";
		uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);
		UserProfileManager profileManager = Manager.UserProfileManager;
		selectButtons = new List<SelectButton>();
		
		GameObject newButton;
		Definition unitDef;
		SelectButton selectButton;
		
		// Iterates over a copy of the profile's level map. Entries with LevelNum "-1" and keys
		// that are not unit keys get no button.
		Dictionary<string, ObjectLevelDefinition> userLevels = new Dictionary<string, ObjectLevelDefinition>(profileManager.GetSelectedProfile().AllArmyLevel);
		Configuration config = Manager.ArmyUnitConfig;
		foreach(KeyValuePair<string,ObjectLevelDefinition> kvp in userLevels)
		{
			if(kvp.Value.LevelNum != "-1" && Manager.ArmyUnitConfig.IsUnitKey(kvp.Key))
			{
				unitDef = config.GetDefinitionByInternalKey(kvp.Key);
					newButton = (GameObject)Instantiate(selectButtonObject);
					newButton.transform.parent = this.transform;
					newButton.transform.localScale = Vector3.one;
					selectButton = newButton.GetComponentInChildren<SelectButton>();
					// Each button reports presses back to SelectButtonPressed.
					selectButton.pressHandler = new SelectButton.PressHandler (SelectButtonPressed);
					selectButton.SetupButton(unitDef);

					// Labels 0, 1 and 2 hold life, damage and MP cost. Damage comes from the first
					// of attackDamage, rangeAtkDamage and rangeHeal that exists, and only the heal
					// case swaps the icon. If none exists, label 1 keeps its prefab text.
					selectButton.Labels[0].text = kvp.Value.GetAttributeValue("maxLife");
					if (kvp.Value.GetAttributeValue("attackDamage") != null)
					{
						selectButton.Labels[1].text = kvp.Value.GetAttributeValue("attackDamage");
					}
					else if (kvp.Value.GetAttributeValue("rangeAtkDamage") != null)
					{
						selectButton.Labels[1].text = kvp.Value.GetAttributeValue("rangeAtkDamage");
					}
					else if (kvp.Value.GetAttributeValue("rangeHeal") != null)
					{
						selectButton.AttributeIcon.spriteName = KEY_SPRITE_NAME_HEAL;
						selectButton.Labels[1].text = kvp.Value.GetAttributeValue("rangeHeal");
					}

					// MP cost is read from the unit definition, not from the level entry.
					selectButton.Labels[2].text = unitDef.GetAttributeValue("requireMP");

					selectButtons.Add(selectButton);
			}
		}	
		// Reposition lays out the new buttons in the UITable before Refresh sets their layer and
		// lock state.
		gameObject.GetComponent<UITable>().Reposition();
		Refresh();
	}
	
	// ----------------------------------------------------------------------------
	
	public override void Refresh()
	{
		//Preventing last input bleeding
		int buttonLayer = 2;
		// Buttons go on the UI layer only while the Ally panel is the current tab; otherwise they
		// use layer 2. A null CurrentTab also gives layer 2.
		if(uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Ally")
		{
			buttonLayer = LayerMask.NameToLayer("UI");
		}
		
		foreach(SelectButton selectButton in selectButtons)
		{
			selectButton.gameObject.layer = buttonLayer;
			
			// Dimming follows inSlot, so a button already in a slot stays dimmed after every
			// Refresh.
			if(selectButton.inSlot == true)
			{
				selectButton.LockButton(true);
			}
			else
			{
				selectButton.LockButton(false);
			}
		}
	}

	public void LockAllButton(bool isLock)
	{
		foreach(SelectButton selectButton in selectButtons)
		{
			selectButton.LockButton(isLock);
		}
	}
	
	/// <summary>
	/// Linear search by definition Key that returns the first match, or null if none matches.
	/// </summary>
	public SelectButton GetSelectedItemByKey(string itemKey)
	{
		foreach(SelectButton selectButton in selectButtons)
		{
			if(selectButton.Def.Key == itemKey)
			{
				return selectButton;
			}
		}
		return null;
	}

	// ----------------------------------------------------------------------------
	
	public void SelectButtonPressed(SelectButton selectButton)
	{
		// The info panel is shown on every press, even when AddToSlot refuses the unit and the
		// button stays unchanged.
		slotGroupControl.InfoPanel.setupInfo(SelectionTab.Ally, selectButton.Def);
		slotGroupControl.InfoPanel.showInfo(true);
		if(slotGroupControl.AddToSlot(selectButton.Def))
		{
			selectButton.inSlot = true;
			selectButton.LockButton(true);
			Debug.Log("add to slot " + selectButton.Def.Key);
		}
	}
	
	// ----------------------------------------------------------------------------

}
