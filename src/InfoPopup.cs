/*
 * Shows information about a Definition in a popup, reading the definition and its configuration
 * from the attribute hash given to SetupUI. For army or environment unit configurations, it places
 * a 3D model where the sprite icon sits and hides the sprite and its base. Otherwise it shows the
 * definition's "icon" sprite.
 */
using UnityEngine;
using System.Collections;

public class InfoPopup : MessagePopup
{
	public const string ATTKEY_UPGRADE_TYPE = "UpgradeType";
	public const string ATTKEY_POPUP_DEFINITION = "Definition";
	public const string ATTKEY_POPUP_CONFIG = "Configuration";
	
	[SerializeField]
	private UISprite upgradeIcon;
	[SerializeField]
	private UISprite iconBase;
	[SerializeField]
	private UISprite iconShadow;

	private Definition def;
	private Configuration config;

	public InfoPopup() : base() {
	}
	
	public override void SetupUI(Hashtable pAttributeHash)
	{
		base.SetupUI(pAttributeHash);
		
		def = (Definition)pAttributeHash[ATTKEY_POPUP_DEFINITION];
		config = (Configuration)pAttributeHash[ATTKEY_POPUP_CONFIG];
		// load model
		if (config is ArmyUnitConfiguration || config is EnvUnitConfiguration)
		{
			GameObject model = Manager.UpgradeManager.SetUpModel(def);
			model.transform.parent = upgradeIcon.transform.parent;
			Manager.UpgradeManager.SetLayerRecursively(model, LayerMask.NameToLayer("Popup"));
			// Keys containing "Portal" are checked first, so a key containing both "Portal" and
			// "D01" gets the Portal offset, which sits further forward at z -8.
			if (def.Key.Contains("Portal")) {
				model.transform.localPosition = new Vector3(0, -55, -8);
			} else if (def.Key.Contains("D01")) { 
				model.transform.localPosition = new Vector3(0, -40, -1);
			} else {
			model.transform.localPosition = new Vector3(0, -55, -1);
			}
			
			model.transform.localScale = Vector3.one;
			// The model replaces the sprite icon and its base, leaving only the shadow visible.
			iconBase.enabled = false;
			upgradeIcon.enabled = false;
			iconShadow.enabled = true;
	
		} else if (def.AttributeMap["icon"] != null) {
			upgradeIcon.spriteName = def.GetAttributeValue("icon");
			upgradeIcon.MakePixelPerfect();
			iconBase.enabled = true;
		}
	}
}
