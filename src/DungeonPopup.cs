/*
 * Confirmation popup for unlocking a dungeon. SetupUI reads the price and payment unit from the
 * attribute hash after the base setup, and a confirm tap runs UnlockDungeon, notifies the response
 * handler with Confirm, then hides the popup through its show ticket.
 */
using UnityEngine;
using System.Collections;

public class DungeonPopup : BasicPopup
{	
	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UNLOCK_PRICE = "unlockPrice";
	
	[SerializeField]
	private TweenScale			animationObject;
    [SerializeField]
	private UISprite			dungeonIcon;
	[SerializeField]
	private UISprite			unitIcon;
    [SerializeField]
	private UILabel				nameLabel;
    [SerializeField]
	private UILabel				descriptionLabel;
    [SerializeField]
	private UILabel				priceLabel;
    [SerializeField]
	private UILabel				messageLabel;
    [SerializeField]
	private UIEnhancedImageButton buyButton;
    [SerializeField]
	private UILabel				buyButtonLabel;
	
	/// <summary>
	/// Payment unit, Gems unless the hash names another BuyUnit member; Enum.Parse throws on an
	/// unknown name.
	/// </summary>
	private BuyUnit				buyUnit = BuyUnit.Gems;
	
	private Definition			def;
    private Configuration		config;
	
	private int					unlockPrice;
	private bool				isLocked;
	
	private UserProfileManager	userProfileMgr;
	
	// public functions .......................................

	public DungeonPopup() : base() {
	}
	
	public override PopupType GetPopupType()
	{
		return PopupType.Dungeon;
	}
	
	public override void SetupUI(Hashtable pAttributeHash)
	{
		base.SetupUI(pAttributeHash);
		if (pAttributeHash.ContainsKey(KEY_UNLOCK_PRICE)) {
			// The value goes through ToString, so a number or a numeric string both parse; without
			// the key the price stays 0.
			unlockPrice = int.Parse(pAttributeHash[KEY_UNLOCK_PRICE].ToString());
		}
		if (pAttributeHash.ContainsKey(KEY_BUY_UNIT)) {
			buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), pAttributeHash[KEY_BUY_UNIT].ToString());
		}
	}
	
	public override void OnClickConfirm(GameObject go)
	{
		if (! confirmBtnGO.active || ! confirmBtnGO.collider.enabled) {
			// being set off by other popup...
			return;
		}
		
		if (isReady && isShowing) {
			UnlockDungeon();
			
			if (responseHandler != null) {
				responseHandler(PopupResponse.Confirm);
			}

			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	public void UnlockDungeon()
	{
		if  (isLocked == true) {
			return;
		}
		
		// A negative result from Purchase leads to a second Purchase call for the same unit with
		// the price negated.
		int gemsChanged = Manager.UpgradeManager.Purchase(buyUnit, unlockPrice);
		if (gemsChanged < 0) {
			Manager.UpgradeManager.Purchase(buyUnit, -unlockPrice);
		}
	}
}
