/*
 * Shows one selectable definition as a table cell, with its icon, stat labels, new and limited
 * markers and a quantity, and greys itself out when locked. SetupCell fills everything from a
 * Definition and a click delegate, and Start wires the select and detail buttons. A click on an
 * unlocked cell marks it as in a slot and passes the cell to the delegate. The detail button opens
 * an info popup built from the definition's attributes.
 */
using UnityEngine;
using System.Collections;
using System;

public class SelectTableCell : MonoBehaviour
{

    public delegate void ClickCellHandler(SelectTableCell sender);
    public ClickCellHandler clickHandler;

    private const string KEY_SPRITE_NAME_HEAL = "icon_heal";

    private Configuration config;
    private Definition def;
    public Definition Def { get { return this.def; } set { this.def = value; } }

    public int cellId;
    public bool isLocked;
    public bool selectInSlot;
    public Color lockColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    public Color unlockColor = Color.white;
    /// <summary>
    /// Quantity shown in qtyLabel. It is -1 when the definition has no qty, and 0 keeps the cell
    /// locked.
    /// </summary>
    public int itemQty;

    [SerializeField]
    private UISprite[] background;
    [SerializeField]
    private UISprite hpIcon;
    [SerializeField]
    private UISprite attackIcon;
   
    [SerializeField]
    private UISprite hpBG;
    [SerializeField]
    private UISprite attackBG;

    [SerializeField]
    private UISysFontLabel hpLabel;
    [SerializeField]
    private UISysFontLabel attackLabel;

    [SerializeField]
    private UISysFontLabel mpLabel;
	
	[SerializeField]
    private UISprite mpLabelBG;
    [SerializeField]
    private UISysFontLabel qtyLabel;

    [SerializeField]
    private UIImageButton selectButton;

    [SerializeField]
    private UIButtonEventDispatcher detailButton;

    [SerializeField]
    private UISprite starIcon;

    [SerializeField]
    private UISysFontLabel newLabel;

    // Use this for initialization
    void Start()
    {
        
        UIButtonEventDispatcher selectButtonDispatcher = selectButton.GetComponent<UIButtonEventDispatcher>();
        if (selectButtonDispatcher != null)
        {
            selectButtonDispatcher.ClickHandler += this.HandleSelectButtonClick;
        }
       
        if (detailButton != null)
        {
            detailButton.ClickHandler += this.HandleInfoButtonClick;
        }
    }

    public void SetupCell(Configuration config, Definition def, int cellId, ClickCellHandler clickDelegate)
    {
        this.cellId = cellId;
        this.config = config;
        this.def = def;
        this.clickHandler = clickDelegate;

        // Normal, hover and pressed sprites all use the icon attribute, so the button looks the
        // same in every state.
        selectButton.normalSprite = def.GetAttributeValue("icon");
        selectButton.hoverSprite = selectButton.normalSprite;
        selectButton.pressedSprite = selectButton.normalSprite;
        selectButton.target.spriteName = selectButton.normalSprite;
        selectButton.target.MakePixelPerfect();

        if (this.attackLabel && this.attackIcon)            
        {
            if (def.AttributeMap["upgradeIcon"] != null)
            {
                attackIcon.spriteName = def.GetAttributeValue("upgradeIcon");
            }            
            // The attack label takes the first value found: the stat named by upgradeAttribute,
            // then attackDamage, powerAtkDamage and rangeAtkDamage, and finally rangeHeal, which
            // also swaps in the heal icon.
            if (def.AttributeMap["upgradeAttribute"] != null && 
                def.GetAttributeValue((String)def.AttributeMap["upgradeAttribute"]) != null)
            {
                attackLabel.Text = def.GetAttributeValue((String)def.AttributeMap["upgradeAttribute"]);
            }
			else if (def.AttributeMap["attackDamage"] != null)
            {
                attackLabel.Text = def.GetAttributeValue("attackDamage");
            }
			else if (def.AttributeMap["powerAtkDamage"] != null)
            {
                attackLabel.Text = def.GetAttributeValue("powerAtkDamage");
            }
            else if (def.AttributeMap["rangeAtkDamage"] != null)
            {
                attackLabel.Text = def.GetAttributeValue("rangeAtkDamage");
            }
            else if (def.AttributeMap["rangeHeal"] != null)
            {
                attackIcon.spriteName = KEY_SPRITE_NAME_HEAL;
                attackLabel.Text = def.GetAttributeValue("rangeHeal");
            }
        }

        if (this.hpIcon && this.hpLabel )
        {
            if (def.AttributeMap["maxLife"] != null)
            {
                hpLabel.Text = def.GetAttributeValue("maxLife");
            }            
        }

        if (this.mpLabel)
        {
            if (def.AttributeMap["requireMP"] != null)
            {
                mpLabel.Text = def.GetAttributeValue("requireMP");
            }
        }

        if (this.newLabel != null)
        {
            // The new marker shows only when the last played stage's level is not 1 and equals
            // unlockLevel. For example, level 3 with unlockLevel 3 shows it. unlockLevel must
            // parse as an integer or int.Parse throws.
            UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
            int dungeonId = profile.GetLastDungeon();
            int stageId = profile.GetLastStage(dungeonId);
            int curLv = Manager.DungeonConfig.GetStageLevel(dungeonId, stageId);
            if (curLv != 1 && def.AttributeMap["unlockLevel"] != null && int.Parse(def.GetAttributeValue("unlockLevel")) == curLv)
            {
                newLabel.enabled = true;
            }
            else
            {
                newLabel.enabled = false;
            }
        }

        if (this.starIcon != null)
        {
            // Contains is checked first, so a definition without limitedSummon hides the star.
            if (def.AttributeMap.Contains("limitedSummon") &&
                (string)(def.AttributeMap["limitedSummon"]) == "1")
            {
                starIcon.enabled = true;
            }
            else
            {
                starIcon.enabled = false;
            }
        }

        if (this.qtyLabel && def.AttributeMap["qty"] != null)
        {
            itemQty = 0;
            // qty is unboxed as an int. Zero or less keeps itemQty at 0, shows X0 and locks the
            // cell.
            if ((int)def.AttributeMap["qty"] > 0)
            {
                itemQty = (int)(def.AttributeMap["qty"]);
            }
            else
            {
                this.LockCell(true);
            }
            this.qtyLabel.Text = "X" + itemQty;
            // The qty attribute is removed after reading, so setting up a cell again with the same
            // Definition takes the else branch and sets itemQty to -1.
            def.AttributeMap.Remove("qty");
        }
        else
        {
            itemQty = -1;
        }
    }

    public void LockCell(bool isLock)
    {
        // Unlocking is refused while the cell is in a slot or has zero quantity, so such cells
        // stay grey.
        if (!isLock && selectInSlot)
        {
            return;
        }
        if (!isLock && itemQty == 0)
        {
            return;
        }
        this.isLocked = isLock;
        
        Color c = isLocked ? lockColor : Color.white;
        // Locked text uses lockColor scaled by 0.1 with alpha forced back to 1: (0.5,0.5,0.5,1)
        // becomes (0.05,0.05,0.05,0.1), then an opaque 0.05 grey. Icons and backgrounds use
        // lockColor itself.
        Color d = isLocked ? lockColor *0.1f : unlockColor;
        d.a = 1.0f;
		selectButton.target.color = c;
        if (this.hpLabel)
        {
            hpLabel.color = d;
        }
        if (this.hpIcon)
        {
            hpIcon.color = c;
        }
        if (this.hpBG)
        {
            hpBG.color = c;
        }

        if (this.attackLabel)
        {
            attackLabel.color = d;
        }
        if (this.attackIcon)
        {
            attackIcon.color = c;
        }
        if (this.attackBG)
        {
            attackBG.color = c;
        }

        if (this.mpLabel)
        {
            // The MP label takes the icon color c rather than the text color d.
            mpLabel.color = c;
        }
		
		if (this.mpLabelBG)
        {
            mpLabelBG.color = c;
        }

        if (this.qtyLabel)
        {
            qtyLabel.color = d;
        }
        if (this.starIcon)
        {
            this.starIcon.color = c;
        }
    }

    private void HandleSelectButtonClick(GameObject sender)
    {
        if (isLocked)
        {
            return;
        }
        // selectInSlot is set even when no handler or definition is present, and from then on
        // LockCell(false) leaves the cell locked.
        selectInSlot = true;
        if (clickHandler != null && def != null)
        {
            clickHandler(this);
        }
    }

    /// <summary>
    /// Packs the icon, the localized description and name, and the configuration and definition
    /// into the table the info popup reads, then plays the button sound. Description and name must
    /// hold strings for the casts.
    /// </summary>
    private void HandleInfoButtonClick(GameObject sender)
    {
        Localization localization = Localization.instance;
        Hashtable table = new Hashtable();
        table.Add("Image", def.AttributeMap["icon"]);
        table.Add("Message", localization.Get((string)def.AttributeMap["Description"]));
        table.Add("Title", localization.Get((string)def.AttributeMap["name"]));
        table.Add("ConfirmButtonVisible", "True");
        table.Add("CloseButtonVisible", "False");
        table.Add("Configuration", config);
        table.Add("Definition", def);
        Manager.PopupManager.ShowPopup(PopupType.Info, null, table);
        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
    }
}
