/*
 * Drives one purchasable entry in the upgrade shop. SetupButton stores the panel, purchase type,
 * configuration and definition, settles the starting level, and calls the virtual RefreshButton.
 * RefreshButton works out the price, currency, lock state, max-level state and affordability from
 * the definition, the current level and the player's stage progress. A click opens an upgrade
 * popup whose response goes to ConfirmUpgrade. On confirm, ConfirmUpgrade either starts the
 * not-enough-cash chain (a message popup, then the shop or transfer popup, then a tab refresh) or
 * calls ClickUpgrade, which upgrades through the upgrade manager, reports an app event and
 * refreshes the tab.
 */
using UnityEngine;
using System.Collections;

public class UpgradeButton : MonoBehaviour
{
	#region Delegates
	/// <summary>
	/// Receives the currency that ran short.
	/// </summary>
	public delegate void PurchaseHandler (BuyUnit uType);
	#endregion

	#region Constants
	/// <summary>
	/// Attribute names read from definitions and from level definitions.
	/// </summary>
	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private const string KEY_UNLOCK_PRICE = "unlockPrice";
	#endregion

	#region Fields
	private UIDraggablePanel mDrag;
	private UpgradePopup upgradePopup;
	private UpgradeManager upgradeMgr;
	protected UITabHost tabHost;
	protected UIPanel buttonHolder;
	/// <summary>
	/// Set by SetupButton. A currentLevel of -1 is treated as not yet owned, and Item purchases
	/// start at 0.
	/// </summary>
	protected PurchaseType purType;
	protected Configuration config;
	protected Definition def;
	protected int currentLevel;
	/// <summary>
	/// notEnoughCash and isLocked are recomputed on every RefreshButton, while isMaxLevel is only
	/// ever set to true there. Together they decide what OnClick and ConfirmUpgrade do.
	/// </summary>
	protected bool notEnoughCash;
	protected bool isLocked;
	protected bool isMaxLevel;
	/// <summary>
	/// The currency for the next purchase, parsed in RefreshButton. It chooses which balance is
	/// compared and which not-enough popup text is shown.
	/// </summary>
	private BuyUnit buyUnit;

	[SerializeField]
	protected UILabel unlockMsg;
	[SerializeField]
	protected UISprite lockedIcon;
	[SerializeField]
	protected UILabel newLabel;
	public UISprite upgradeIcon;
	public UISprite iconBg;

	#endregion

	#region Properties
	public bool IsLocked
	{
		get { return this.isLocked; }
		set{ this.isLocked = value; }
	}
	public bool IsMaxLevel
	{
		get { return this.isMaxLevel; }
		set{ this.isMaxLevel = value; }
	}
	public string UpgradeText
	{
		get { return this.upgradeText; }
		set{ this.upgradeText = value; }
	}
	public string BuyAmountLabel
	{
		get { return this.buyAmountLabel; }
		set{ this.buyAmountLabel = value; }
	}
	public string ButtonLabel
	{
		get { return this.buttonLabel; }
		set{ this.buttonLabel = value; }
	}
	public string LevelLabel
	{
		get { return this.levelLabel; }
		set{ this.levelLabel = value; }
	}
	public bool BuyUnitBool
	{
		get{ return this.buyUnitBool;}
		set{ this.buyUnitBool = value; }
	}
	public bool UpgradeIconBG
	{
		get{ return this.upgradeIconBG; }
		set{ this.upgradeIconBG = value; }
	}		
	public bool Locked
	{
		get{ return this.locked; }
		set{ this.locked = value; }
	}		
	public string UpgradeTitle
	{
		get{ return this.upgradeTitle; }
		set{ this.upgradeTitle = value;}
	}
	public string UnlockText 
	{
		get { return this.unlockText; }
		set { this.unlockText = value; }
	}
	public PurchaseHandler OnNotEnoughCash;
	public bool NotEnoughCash
	{
		get { return this.notEnoughCash; }
		set { this.notEnoughCash = value; }
	}	
	#endregion

	public void Awake ()
	{
		// Used for the Upgrade calls. SetupButton and RefreshButton read Manager.UpgradeManager
		// directly instead.
		upgradeMgr = Manager.UpgradeManager;
	}
	
	#region Item Components
	private UISprite buyUnitSprite;
	/// <summary>
	/// Display values that the view reads through the properties. locked always mirrors isLocked.
	/// </summary>
	protected string unlockText;
	protected string upgradeText;
	protected string buyAmountLabel;
	protected string buttonLabel;
	protected string levelLabel;
	protected bool buyUnitBool;
	protected bool upgradeIconBG;
	protected bool locked;
	protected string upgradeTitle;
	#endregion
	public virtual void SetupButton (UIPanel buttonHolder, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		// Looked up again on every setup. The auto-upgrade path and ClickUpgrade use
		// tabHost.CurrentTab without a null check.
		this.tabHost = NGUITools.FindInParents<UITabHost> (this.gameObject);
		this.buttonHolder = buttonHolder;			
		this.purType = type;
		this.config = config;
		this.def = def;
		this.currentLevel = currentLevel;

		// Items have no owned level, so their level is forced to 0. RefreshButton then treats them
		// like an unowned entry with a Buy label.
		if (this.purType == PurchaseType.Item) {
			this.currentLevel = 0;
		} else {
			this.currentLevel = currentLevel;
		}

		// Renames the parent object to the type and key; for example, Hero with key H1 gives
		// Hero_H1.
		this.transform.parent.name = type + "_" + def.Key;

		// Auto-unlocked entries take their level from the selected profile, which overrides the
		// value passed in, including an Item's 0.
		if (Manager.UpgradeManager.AutoUnlock (this.purType, this.config, this.def) ) {
			this.currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(config, def.Key).LevelNum);
		}

		this.unlockMsg.enabled = false;	

		RefreshButton ();
	}
	
	public virtual void RefreshButton ()
	{	
		Localization localization = Localization.instance;
		buttonLabel = localization.Get ("txt_LevelUp");
		// Defaults for a definition without buyUnit or unlockPrice: "0" parses to the BuyUnit
		// member whose value is 0, and the price becomes 0. A price of 0 on an unowned entry
		// triggers the auto-upgrade below.
		string unitType = def.AttributeMap [KEY_BUY_UNIT] == null ? "0" : def.AttributeMap [KEY_BUY_UNIT].ToString ();
		int payAmount = def.AttributeMap [KEY_UNLOCK_PRICE] == null ? 0 : int.Parse (def.AttributeMap [KEY_UNLOCK_PRICE].ToString ());
		
		ObjectLevelDefinition level = this.config.GetSpecificLevel (def.Key, currentLevel);
		if (level != null && currentLevel != -1 && purType != PurchaseType.Item) {
			levelLabel = localization.Get ("txt_Level") + " " + currentLevel;
			unitType = level.GetAttributeValue (KEY_BUY_UNIT);
			// A price of Max leaves payAmount at the unlock price read above. The max-level check
			// further down sets the labels for that case.
			if (!level.GetAttributeValue (KEY_UPGRADE_PRICE).Equals ("Max")) {
				payAmount = int.Parse (level.GetAttributeValue (KEY_UPGRADE_PRICE));
			}
		} else {
			levelLabel = " ";
			buttonLabel = localization.Get ("txt_Buy");
		}

		// Enum.Parse accepts a member name or a number and throws on null or on anything else, so
		// every level used here needs a valid buyUnit.
		buyUnit = (BuyUnit)System.Enum.Parse (typeof(BuyUnit), unitType);

		buyAmountLabel = payAmount.ToString ();

		UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
		int curDungeonID = userProfile.GetLastDungeon ();
		int curStageID = userProfile.GetLastStage(curDungeonID);
		
		// Progress is the stage number of the last stage played in the last dungeon played.
		int curStageNumber = Manager.DungeonConfig.GetStageLevel (curDungeonID, curStageID);
		
		// The entry stays locked while the next unlock level is above that stage number. For
		// example, unlock level 5 at stage 3 locks the button and puts 5 into the lock message; at
		// stage 5 it unlocks.
		if (Manager.UpgradeManager.NextUnlockLevel(this.purType, def) > curStageNumber) {
			isLocked = true;
			buyAmountLabel = localization.Get ("txt_Lock");
			lockedIcon.enabled = true;
			locked = true;
			int unlockLevel = Manager.UpgradeManager.NextUnlockLevel(this.purType, def);
			unlockText = string.Format(localization.Get ("txt_LockMsg"), unlockLevel);
		} else {
			isLocked = false;
			lockedIcon.enabled = false;
			locked = false;
			
			int unlockNotificationLevel = userProfile.UnlockNotificationLevel;
			// The new label is meant only for the stage at which this entry unlocks, and never for
			// stage 1.
			if (curStageNumber != 1 && def.AttributeMap [KEY_UNLOCK_LEVEL] != null && int.Parse (def.GetAttributeValue (KEY_UNLOCK_LEVEL)) == curStageNumber) {
				newLabel.enabled = true;
			} else {
				newLabel.enabled = false;
			}

			// auto unlock, first time upgrade, auto upgrade to level 1

			if (currentLevel == -1 && payAmount == 0) {
				upgradeMgr.Upgrade(this.purType, this.config, def.Key);
				currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(config, def.Key).LevelNum);
				tabHost.CurrentTab.RefreshTab(false);
			}
			
		}

		if (isLocked) {
			buttonLabel = " ";
		}
		
		newLabel.enabled = false;
		// && binds tighter than ||. So the entry is at max level when the level count is below
		// currentLevel (for example, 5 levels and level 6), or when a real level (LevelNum not
		// "-1") has the price Max.
		if (def.LevelArray.Count < currentLevel || (level != null) && (level.LevelNum != "-1") && level.GetAttributeValue (KEY_UPGRADE_PRICE).Equals ("Max")) {
			isMaxLevel = true;
			buyAmountLabel = localization.Get ("txt_Max");
			buttonLabel = localization.Get ("txt_MaxLevel");
		}

		if (iconBg != null && upgradeIcon != null) {
			
			// The sprite name comes from the definition's icon attribute.
			upgradeIcon.spriteName = (string)def.AttributeMap ["icon"];
			upgradeIcon.MakePixelPerfect ();

			// Rows whose parent sits at local y 0 have both the icon and its background dimmed to
			// half brightness.
			if(this.gameObject.transform.parent.transform.localPosition.y == 0) {
				upgradeIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				iconBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
		}

		upgradeTitle = localization.Get (def.GetAttributeValue ("name"));		

		// Any currency other than Coins is checked against gems. For example, 80 coins against a
		// price of 100 sets notEnoughCash.
		int cash = buyUnit == BuyUnit.Coins ? userProfile.Coins : userProfile.Gems;
		
		if (cash < payAmount) {
			notEnoughCash = true;			
		} else {		
			notEnoughCash = false;
		}		
	}

	public void OnClick ()
	{
		// Clicks on locked or maxed buttons do nothing.
		if (isLocked || isMaxLevel) {
			return;
		}

		// The same upgrade popup opens whether or not the player can pay, with ConfirmUpgrade as
		// its callback. A shortage is handled only after the player confirms.
		if (notEnoughCash && !isMaxLevel) {
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);			
			Hashtable popupParam = new Hashtable ();
			popupParam.Add ("Configuration", config);
			popupParam.Add ("Definition", def);
			popupParam.Add (KEY_BUY_UNIT, (int)buyUnit);
			
			upgradePopup = (UpgradePopup)Manager.PopupManager.ShowPopup (PopupType.Upgrade, ConfirmUpgrade, popupParam);
			return;
		}
		
		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		Hashtable param = new Hashtable ();
		param.Add ("Configuration", config);
		param.Add ("Definition", def);
		param.Add (KEY_BUY_UNIT, (int)buyUnit);
		
		upgradePopup = (UpgradePopup)Manager.PopupManager.ShowPopup (PopupType.Upgrade, ConfirmUpgrade, param);
	}
	
	public virtual void OnClickIcon ()
	{
		Localization localization = Localization.instance;
		Hashtable param = new Hashtable ();
		UpgradeManager.UpgradeType type = UpgradeManager.UpgradeType.Other;
		
		// The first attribute found sets the info popup's type: unitType, then itemType, then
		// owner, and otherwise Other.
		if (def.AttributeMap ["unitType"] != null) {
			type = UpgradeManager.UpgradeType.Unit;
		} else if (def.AttributeMap ["itemType"] != null) {
			type = UpgradeManager.UpgradeType.Item;
		} else if (def.AttributeMap ["owner"] != null) {
			type = UpgradeManager.UpgradeType.Skill;
		} else {
			type = UpgradeManager.UpgradeType.Other;
		}

		//image, message, title, confirm visibility, close visibility
		param.Add ("UpgradeType", type);
		param.Add ("Image", def.AttributeMap ["icon"]);
		param.Add ("Message", localization.Get ((string)def.AttributeMap ["Description"]));
		param.Add ("Title", localization.Get ((string)def.AttributeMap ["name"]));
		param.Add ("ConfirmButtonVisible", "True");
		param.Add ("CloseButtonVisible", "False");
		param.Add ("Configuration", config);
		param.Add ("Definition", def);
		Manager.PopupManager.ShowPopup (PopupType.Info, null, param);

		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
	}
	
	private void ConfirmUpgrade (PopupResponse response)
	{
		switch (response) {
		case PopupResponse.Confirm:
			// This uses the notEnoughCash value from the last refresh. SkipAnimation is set on the
			// open upgrade popup before the message popup is shown.
			if (notEnoughCash) {
				upgradePopup.SkipAnimation = true;

				Hashtable param = new Hashtable ();

				if(buyUnit == BuyUnit.Gems){
					param.Add ("Title", Localization.instance.Get ("txt_NotEnoughGemsTitle"));
					param.Add ("Message", Localization.instance.Get ("txt_NotEnoughGemsMsg"));
				}else{
					param.Add ("Title", Localization.instance.Get ("txt_NotEnoughCoinTitle"));
					param.Add ("Message", Localization.instance.Get ("txt_NotEnoughCoinMsg"));
				}

				// These button labels are passed as localization keys, whereas the title and
				// message above are already localized.
				param.Add ("ConfirmButtonLabel", "txt_Yes");
				param.Add ("CancelButtonLabel", "txt_No");
				param.Add ("CloseButtonVisible", "false");
				param.Add ("PopupIcon", "icon_caution");

				Manager.PopupManager.ShowPopup (PopupType.Message, OnNotEnoughPopupClose, param);
				
				return;
			}
			// Only a confirm the player can afford runs the upgrade. Cancel and Close do nothing.
			ClickUpgrade ();
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			break;
		}
	}
	
	public virtual void ClickUpgrade ()
	{
		// The level before the upgrade is saved so the event can report the change. For example,
		// key H1 going from 2 to 3 reports ToLevel "H1:3" and H1 = "2>3".
		int fromLevel = int.Parse (Manager.UserProfileManager.GetSelectedProfile ().GetCurrentLevel (config, def.Key).LevelNum);
		Debug.Log ("fromlevel: " + fromLevel);
		bool bUpgradeSuccess = upgradeMgr.Upgrade (this.purType, this.config, def.Key);		
		if (bUpgradeSuccess) {
			// Only PurchaseType.Hero completes the 1stUpgradeHero action; AutoHero does not.
			if (purType == PurchaseType.Hero) {
				Manager.M3Wrapper.CompleteAction ("1stUpgradeHero");
			}		
			// The level is re-read from the profile rather than incremented, so the shown level
			// matches what the upgrade manager stored.
			currentLevel = int.Parse (Manager.UserProfileManager.GetSelectedProfile ().GetCurrentLevel (config, def.Key).LevelNum);
			tabHost.CurrentTab.RefreshTab (false);
			Manager.Audio.SoundControl.PlaySFX(0);

			
			Hashtable args = new Hashtable ();
			args.Add ("ID", def.Key);
			args.Add ("ToLevel", def.Key + ":" + currentLevel);
			args.Add (def.Key, (fromLevel.ToString () + ">" + currentLevel));
			// The event name combines the profile's game mode with the purchase type's enum name,
			// as in "[mode] Upgrade Hero".
			Muneris.AppEvent.AppEvents.Report ("[" + Manager.UserProfileManager.GetSelectedProfile ().GameMode + "] Upgrade " + System.Enum.GetName (typeof(PurchaseType), this.purType), args);
		}		
		Debug.Log ("Click upgrade button!!");
	}

	public void OnNotEnoughPopupClose (PopupResponse response)
	{
		switch (response) {
		case PopupResponse.Confirm:
			// Coins lead to the shop popup and anything else to the transfer popup. Both report
			// back to OnShopPopupClose.
			if (buyUnit == BuyUnit.Coins) {
				Manager.PopupManager.ShowPopup (PopupType.Shop, OnShopPopupClose, null);
			} else {
				Manager.PopupManager.ShowPopup (PopupType.Transfer, OnShopPopupClose, null);
			}
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			break;
		}
	}
	
	public void OnShopPopupClose (PopupResponse response)
	{
		Debug.Log ("Shop Close: " + response.ToString ());
		// Confirm and Close refresh the current tab when a tab host was found. Cancel does
		// nothing.
		switch (response) {
		case PopupResponse.Confirm:
			if (tabHost != null) {
				tabHost.RefreshCurrentTab ();
			}
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			if (tabHost != null) {
				tabHost.RefreshCurrentTab ();
			}
			break;
		}
	}		
	
	private void ShowWarningPopup ()
	{
		Localization localization = Localization.instance;
		Hashtable param = new Hashtable ();

		if (buyUnitSprite.spriteName == "icon_money") {
			param.Add ("Title", localization.Get ("txt_NotEnoughCoinTitle"));
			param.Add ("Message", localization.Get ("txt_NotEnoughCoinMsg"));
		} else {
			param.Add ("Title", localization.Get ("txt_NotEnoughGemsTitle"));
			param.Add ("Message", localization.Get ("txt_NotEnoughGemsMsg"));	
		}
		
		param.Add ("PopupIcon", "icon_caution");
		param.Add ("ConfirmButtonLabel", " ");
		param.Add ("CancelButtonVisible", "False");
		
		Manager.PopupManager.ShowPopup (PopupType.Message, OnWarningPopupClose, param);
	}
	
	public void OnWarningPopupClose (PopupResponse response)
	{
		// OnNotEnoughCash is called with the current buy unit only on Confirm, and only when a
		// handler is attached.
		if (response == PopupResponse.Confirm && OnNotEnoughCash != null) {
			OnNotEnoughCash (buyUnit);
		}
	}

}
