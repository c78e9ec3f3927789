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
		
		GameObject temp_HolyKnight;
		Definition temp_HolyKnightDef;
		SelectButton temp_SelectButton;
		
		Dictionary<string, ObjectLevelDefinition> userLevels = new Dictionary<string, ObjectLevelDefinition>(profileManager.GetSelectedProfile().AllArmyLevel);
		Configuration config = Manager.ArmyUnitConfig;
		foreach(KeyValuePair<string,ObjectLevelDefinition> kvp in userLevels)
		{
			if(kvp.Value.LevelNum != "-1" && Manager.ArmyUnitConfig.IsUnitKey(kvp.Key))
			{
				temp_HolyKnightDef = config.GetDefinitionByInternalKey(kvp.Key);
					temp_HolyKnight = (GameObject)Instantiate(selectButtonObject);
					temp_HolyKnight.transform.parent = this.transform;
					temp_HolyKnight.transform.localScale = Vector3.one;
					temp_SelectButton = temp_HolyKnight.GetComponentInChildren<SelectButton>();
					temp_SelectButton.pressHandler = new SelectButton.PressHandler (SelectButtonPressed);
					temp_SelectButton.SetupButton(temp_HolyKnightDef);

					temp_SelectButton.Labels[0].text = kvp.Value.GetAttributeValue("maxLife");
					if (kvp.Value.GetAttributeValue("attackDamage") != null)
					{
						temp_SelectButton.Labels[1].text = kvp.Value.GetAttributeValue("attackDamage");
					}
					else if (kvp.Value.GetAttributeValue("rangeAtkDamage") != null)
					{
						temp_SelectButton.Labels[1].text = kvp.Value.GetAttributeValue("rangeAtkDamage");
					}
					else if (kvp.Value.GetAttributeValue("rangeHeal") != null)
					{
						temp_SelectButton.AttributeIcon.spriteName = KEY_SPRITE_NAME_HEAL;
						temp_SelectButton.Labels[1].text = kvp.Value.GetAttributeValue("rangeHeal");
					}

					temp_SelectButton.Labels[2].text = temp_HolyKnightDef.GetAttributeValue("requireMP");

					selectButtons.Add(temp_SelectButton);
			}
		}	
		gameObject.GetComponent<UITable>().Reposition();
		Refresh();
	}
	
	// ----------------------------------------------------------------------------
	
	public override void Refresh()
	{
		//Preventing last input bleeding
		int button_layer = 2;
		if(uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Ally")
		{
			button_layer = LayerMask.NameToLayer("UI");
		}
		
		foreach(SelectButton temp_selectButton in selectButtons)
		{
			temp_selectButton.gameObject.layer = button_layer;
			
			if(temp_selectButton.inSlot == true)
			{
				temp_selectButton.LockButton(true);
			}
			else
			{
				temp_selectButton.LockButton(false);
			}
		}
	}

	public void LockAllButton(bool isLock)
	{
		foreach(SelectButton temp_selectButton in selectButtons)
		{
			temp_selectButton.LockButton(isLock);
		}
	}
	
	public SelectButton GetSelectedItemByKey(string itemKey)
	{
		foreach(SelectButton temp_selectButton in selectButtons)
		{
			if(temp_selectButton.Def.Key == itemKey)
			{
				return temp_selectButton;
			}
		}
		return null;
	}

	// ----------------------------------------------------------------------------
	
	public void SelectButtonPressed(SelectButton selectButton)
	{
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
