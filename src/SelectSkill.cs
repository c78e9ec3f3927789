/*
 * Builds the skill selection list from the selected profile's unlocked skills, shows each one's
 * total attack damage, and passes presses on to the slot group. Start creates one button per skill
 * whose level is not "-1", then calls Refresh. Refresh sets each button's layer from the active
 * tab and locks buttons already in a slot. A press shows the skill's info and, only if the slot
 * group accepts it, marks the button as in a slot and locks it. ValidateSelectPage blocks leaving
 * the page until at least one slot holds a skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class SelectSkill : SelectPanel
{
    [SerializeField]
    private GameObject selectButtonObject;
    [SerializeField]
    private SlotGroupControl slotGroupControl;

    private List<SelectButton> selectButtons;

    public void Start()
    {
        this.TitleKey = "txt_SelectSkill";

        // uiTabHost is read by Refresh, so Start has to set it before the Refresh call at its end.
        uiTabHost = NGUITools.FindInParents<UITabHost>(gameObject);

        UserProfileManager profileManager = Manager.UserProfileManager;

        this.selectButtons = new List<SelectButton>();
        // The loop iterates over this new dictionary copied from the profile's SPLevel map, not
        // over the profile's own map.
        Dictionary<string,ObjectLevelDefinition> mapSkill = new Dictionary<string,ObjectLevelDefinition>(profileManager.GetSelectedProfile().SPLevel);
        Configuration spConfig = Manager.SpConfig;
        foreach(var key in mapSkill.Keys)
        {
            // A LevelNum of "-1" excludes the skill, so no button is created for it.
            if(mapSkill[key].LevelNum != "-1")
            {
                Definition skillDef = spConfig.GetDefinitionByInternalKey(key);

                GameObject newButton = (GameObject) Instantiate(this.selectButtonObject);
                newButton.transform.parent = this.transform;
                newButton.transform.localScale = Vector3.one;
                SelectButton selectButton = newButton.GetComponentInChildren<SelectButton>();
                selectButton.pressHandler = SelectButtonPressed;
                selectButton.SetupButton(skillDef);
                float attackDamage = 0.0f;
                // KEY_ATTACK_DAMAGE and KEY_ATTACK_HIT_COUNT are read at the same index i. For
                // example, a level damage of "12.5" with a hit count of "2" adds 25, and indices
                // without the damage attribute add nothing.
                for(int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                {
                    if(mapSkill[key].HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))
                    {
                        // Parsing with the invariant culture reads "12.5" with a dot as the
                        // decimal separator, whatever the device locale.
                        attackDamage += float.Parse(mapSkill[key].GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]), CultureInfo.InvariantCulture) * float.Parse(skillDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]), CultureInfo.InvariantCulture);
                    }
                }
                selectButton.Labels[0].text = attackDamage.ToString();
    
                this.selectButtons.Add(selectButton);
            }
        }
        // The table is repositioned once after all buttons exist, so the new children are laid out
        // together.
        GetComponent<UITable>().Reposition();
        Refresh();
    }

    public override bool ValidateSelectPage()
    {
        // Returning true lets the page proceed. Otherwise a caution popup with only a
        // blank-labelled confirm button explains the rule and a warning sound plays.
        if (slotGroupControl.GetSelectedSlotKeyList().Count >= 1)
        {
            return true;
        }
        else
        {
            Localization localization = Localization.instance;
            Hashtable table = new Hashtable();
            table.Add("Title", localization.Get("txt_SelectSkill"));
            table.Add("Message", localization.Get("txt_WarnSelectSkill"));
            table.Add("ConfirmButtonLabel", " ");
            table.Add("CloseButtonVisible", "False");
            table.Add("CancelButtonVisible", "False");
            table.Add("PopupIcon", "icon_caution");
            Manager.PopupManager.ShowPopup(PopupType.Message, null, table);
            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);
            return false;
        }
    }

    public override void Refresh()
    {
        // Buttons stay on layer 2 unless the current tab's panel is named "Skill", in which case
        // they move to the "UI" layer.
        int skillLayer = 2;
        if (uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Skill")
		{
            skillLayer = LayerMask.NameToLayer("UI");
        }

        foreach (SelectButton selectButton in this.selectButtons)
        {            
            selectButton.gameObject.layer = skillLayer;

            // The lock state follows inSlot, so buttons whose skill is in a slot stay locked after
            // every refresh.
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

    /// <summary>
    /// Returns the first button whose definition key matches itemKey, or null if none does.
    /// </summary>
    public SelectButton GetSelectedItemByKey(string itemKey)
    {
        foreach (SelectButton selectButton in this.selectButtons)
        {
            if (selectButton.Def.Key == itemKey)
            {
                return selectButton;
            }
        }

        return null;
    }

    public void LockAllButton(bool isLock)
    {
        foreach (SelectButton selectButton in this.selectButtons)
        {
            selectButton.LockButton(isLock);
        }
    }

    public void SelectButtonPressed(SelectButton selectButton)
    {
        slotGroupControl.InfoPanel.setupInfo(SelectionTab.Skill, selectButton.Def);
        slotGroupControl.InfoPanel.showInfo(true);

        // The button is marked and locked only when AddToSlot reports success; a rejected add
        // still leaves the info panel showing the skill.
        if (slotGroupControl.AddToSlot(selectButton.Def))
        {
            selectButton.inSlot = true;
            selectButton.LockButton(true);
            Debug.Log("add to slot " + selectButton.Def.Key);
        }
    }
}
