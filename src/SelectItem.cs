/*
 * Builds a grid of item buttons from the selected profile and tracks how many units of each item
 * can still go into the slot group. Start fills selectableItem according to the game mode, creates
 * one SelectButton per entry in buttonDict, then lays the buttons out and calls Refresh. Pressing
 * a button tries to move one unit into a slot, and SlotButtonPress gives one back. Both adjust the
 * count and its "x N" label only in PVE, and inSlot carries each button's lock state into Refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectItem : SelectPanel
{
    [SerializeField]
    private GameObject selectButtonObject;
    [SerializeField]
    private SlotGroupControl slotGroupControl;
	
	private Dictionary<string,SelectButton> buttonDict;
	/// <summary>
	/// Units of each item still available to slot, keyed by item key. In PVE a count can go below
	/// zero after activated items are subtracted.
	/// </summary>
	private Dictionary<string,int> selectableItem;
	private List<string> originalSelectItemKey;
	
	public void Start()
	{
		this.TitleKey = "txt_SelectItem";
		uiTabHost=NGUITools.FindInParents<UITabHost>(gameObject);
		
        ItemConfiguration config = Manager.ItemConfig;
        UserProfileManager profileManager = Manager.UserProfileManager;
	
		buttonDict = new Dictionary<string, SelectButton>();
		selectableItem = new Dictionary<string, int>();
		
		switch (profileManager.GetSelectedProfile().GameMode)
		{
		case GamePlayMode.PVE:
			AddBeforeGameToSelectableList(profileManager.GetSelectedProfile().GameMode);
			originalSelectItemKey = profileManager.GetSelectedProfile().ActivatedItem;
			// Each occurrence of a key in ActivatedItem takes one unit off, so a key listed twice
			// subtracts twice. A count of 2 with the key listed once leaves 1.
			foreach(string itemKey in originalSelectItemKey)
			{
				if(selectableItem.ContainsKey(itemKey))
				{
	                selectableItem[itemKey] = selectableItem[itemKey] - 1;
				}
			}
			break;
		case GamePlayMode.PVP:
		case GamePlayMode.FakePVP:
			// Every key in the PVP in-game item list must exist in InGameItemQty, or the indexer
			// throws KeyNotFoundException.
			Dictionary<string, int> itemDict = new Dictionary<string, int>(profileManager.GetSelectedProfile().InGameItemQty);
			List<Definition> itemIDDefinitionList = config.GetPVPInGameItemList().ArrayToList();
			for (int i = 0; i < itemIDDefinitionList.Count; i++)
			{
				selectableItem.Add(itemIDDefinitionList[i].Key,itemDict[itemIDDefinitionList[i].Key]);
			}
			break;
		}
        foreach (KeyValuePair<string, int> keyValuePair in selectableItem)
        {
            Definition itemDef = config.GetDefinitionByInternalKey(keyValuePair.Key);
            GameObject newButton = (GameObject)Instantiate(this.selectButtonObject);
            newButton.transform.parent = this.transform;
            newButton.transform.localScale = Vector3.one;
            SelectButton selectButton = newButton.GetComponentInChildren<SelectButton>();
            selectButton.pressHandler = SelectButtonPressed;
            selectButton.SetupButton(itemDef);
            UILabel qtyLabel = selectButton.Labels[0];
            // Clamped at zero so that a count pushed negative by activated items still reads x 0.
            qtyLabel.text = "x " + Math.Max(0, keyValuePair.Value).ToString();
            this.buttonDict.Add(keyValuePair.Key, selectButton);
		}
		GetComponent<UITable>().Reposition();
		this.Refresh();
	}

    private void AddBeforeGameToSelectableList(GamePlayMode gameMode)
    {
        // The mode name picks which attribute marks a definition as allowed. The item is listed
        // only when that attribute is the string 1, and a duplicate key makes Add throw.
        string key = GamePlayMode.PVE == gameMode ? "PVE" : "PVP";
        List<Definition> itemIDDefinitionList = Manager.ItemConfig.BeforeItemList.ArrayToList();
        for (int i = 0; i < itemIDDefinitionList.Count; i++)
        {
            if ((string)itemIDDefinitionList[i].AttributeMap[key] == "1")
            {
                this.selectableItem.Add(itemIDDefinitionList[i].Key, Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[itemIDDefinitionList[i].Key]);
            }
        }
    }

    public override void Refresh()
    {
        int itemLayer = 2;
        // Buttons get the UI layer only while the current tab's panel is named Item; otherwise
        // they go on layer 2.
        if (uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Item")
        {
            itemLayer = LayerMask.NameToLayer("UI");
        }

        // Lock state follows inSlot, so buttons that SlotButtonPress released are unlocked here.
        foreach (SelectButton selectButton in this.buttonDict.Values)
        {
            selectButton.gameObject.layer = itemLayer;

            if (selectButton.inSlot)
            {
                selectButton.LockButton(true);
            }
            else
            {
                selectButton.LockButton(false);
            }
        }
    }
	
	public void SelectButtonPressed(SelectButton selectButton)
	{
		slotGroupControl.InfoPanel.setupInfo(SelectionTab.Item, selectButton.Def);
		slotGroupControl.InfoPanel.showInfo(true);

        // AddToSlot is tried only while at least one unit remains. A count of 1 drops to 0 and the
        // button locks. In other modes the slot is filled, but counts and labels stay as they are.
        if (selectableItem[selectButton.Def.Key] > 0 && slotGroupControl.AddToSlot(selectButton.Def))
        {
            Debug.Log("add to slot " + selectButton.Def.Key);
            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
            {
                selectableItem[selectButton.Def.Key] = selectableItem[selectButton.Def.Key] - 1;

                UILabel qtyLabel = this.buttonDict[selectButton.Def.Key].Labels[0];
                qtyLabel.text = "x " + selectableItem[selectButton.Def.Key];

                selectButton.inSlot = true;
                selectButton.LockButton(true);
            }
        }
	}
	
	/// <summary>
	/// Linear scan over each button's Def.Key; returns null when no button matches.
	/// </summary>
	public SelectButton GetSelectedItemByKey(string itemKey)
	{
		foreach(SelectButton selectButton in this.buttonDict.Values)
		{
			if(selectButton.Def.Key == itemKey)
			{
				return selectButton;
			}
		}
		
		return null;
	}
	
	public void LockAllButton(bool isLock)
	{
		foreach(SelectButton selectButton in this.buttonDict.Values)
		{
			selectButton.LockButton(isLock);
		}
	}

    /// <summary>
    /// Reverses one PVE selection: the count rises by one and inSlot clears, but the button stays
    /// locked until Refresh runs. The slot's key must exist in both dictionaries or the indexer
    /// throws.
    /// </summary>
    public void SlotButtonPress(SlotButton slotButton)
    {
        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE && slotButton.Def != null)
        {
            selectableItem[slotButton.Def.Key] = selectableItem[slotButton.Def.Key] + 1;

            SelectButton button = this.buttonDict[slotButton.Def.Key];
            UILabel qtyLabel = button.Labels[0];
            qtyLabel.text = "x " + selectableItem[slotButton.Def.Key];

            button.inSlot = false;
        }
    }
}
