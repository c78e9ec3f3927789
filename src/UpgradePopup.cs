/*
 * Fills an upgrade or purchase popup from the Definition and Configuration passed in the attribute
 * hashtable. SetupUI shows a 3D model for army and environment units, or an icon otherwise. It
 * then branches on the profile's current level: an owned object shows current and next stats and
 * the upgrade price, while level -1 shows the unlock price plus either an item quantity or level-1
 * stats. SetupAttackText picks a damage figure or sets noneAtt. HideUselessInfo hides and
 * recentres rows from the noneAtt, noneHP and isItem flags, and the price is checked against coins
 * or gems.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class UpgradePopup : BasicPopup
{
	public const string ATTKEY_POPUP_CONFIG = "Configuration";
	public const string ATTKEY_POPUP_DEFINITION = "Definition";
	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private const string KEY_UNLOCK_PRICE = "unlockPrice";
	private const string KEY_UPGRADE_ATTRIBUTE = "upgradeAttribute";

	[SerializeField] private UIPanel levelPanel;
	[SerializeField] private Transform[] infoTransform;
	[SerializeField] private UISprite atkIcon;
	[SerializeField] private UISprite[] lvupArrow;
	[SerializeField] private UISprite upgradeIcon;
	[SerializeField] private UISprite iconBase;
	[SerializeField] private UISprite iconShadow;
	[SerializeField] private UISprite iconLight;
	[SerializeField] private UISprite buyUnitIcon;
	[SerializeField] private UISprite warningIcon;
	[SerializeField] private UISysFontLabel[] infoLabels;
	[SerializeField] private UISysFontLabel desc;

	/// <summary>
	/// Values index infoLabels, so the serialized array order must match this enum.
	/// </summary>
	private enum InfoLabel
	{	
		Name,
		Price,
		Level,
		CurAttribute,
		CurLife,
		NextLevel,
		NextAttribute,
		NextLife,
		Qty,
		UpgradeLabel
	}

	/// <summary>
	/// Values index infoTransform, so the serialized array order must match this enum.
	/// </summary>
	private enum InfoTransform
	{
		CurrentHP,
		CurrentAtk,
		NextHP,
		NextAtk
	}

	private Definition def;
	private Configuration config;
	private int currentLevel;
	/// <summary>
	/// Set during SetupUI and read by HideUselessInfo and the description check. Nothing here
	/// resets them to false.
	/// </summary>
	private bool noneAtt;
	private bool noneHP;
	private bool isItem;
	/// <summary>
	/// Quantity found in InGameItemQty, or else in BeforeGameItemQty.
	/// </summary>
	private int itemQty;

	public override PopupType GetPopupType()
	{
		return PopupType.Upgrade;
	}

	public override void SetupUI(System.Collections.Hashtable pAttributeHash)
	{
		Localization loc = Localization.instance;
		def = (Definition)pAttributeHash[ATTKEY_POPUP_DEFINITION];
		config = (Configuration)pAttributeHash[ATTKEY_POPUP_CONFIG];

		// Defaults to "0" when the caller passes no buyUnit, and an owned object replaces it from
		// its current level entry. The string is parsed as BuyUnit at the end, so it must be a
		// member name or number.
		string buyUnitStr = pAttributeHash.ContainsKey(KEY_BUY_UNIT) ? pAttributeHash[KEY_BUY_UNIT].ToString() : "0";

		// LevelNum is parsed as an int, and -1 selects the unowned branch below.
		currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrentLevel(config, def.Key).LevelNum);

		// Army and environment units show a model on the Popup layer in place of the icon. Keys
		// containing Portal, D01 or D02 get their own offsets and no shadow; others sit at y -70
		// with a shadow.
		if (config is ArmyUnitConfiguration || config is EnvUnitConfiguration) 
		{
			GameObject model = Manager.UpgradeManager.SetUpModel(def);
			model.transform.parent = upgradeIcon.transform.parent;
			Manager.UpgradeManager.SetLayerRecursively(model, LayerMask.NameToLayer("Popup"));
			iconShadow.enabled = true;
			if(def.Key.Contains("Portal"))
			{
				model.transform.localPosition = new Vector3(0f, -55f, -8f);
				iconShadow.enabled = false;
			}
			else if(def.Key.Contains("D01"))
			{
				model.transform.localPosition = new Vector3(0f, -40f, -1f);
				iconShadow.enabled = false;
			}
			else if(def.Key.Contains("D02"))
			{
				model.transform.localPosition = new Vector3(0f, -70f, -1f);
				iconShadow.enabled = false;
			}
			else
			{
				model.transform.localPosition = new Vector3(0f, -70f, -1f);
			}
			model.transform.localScale = Vector3.one;
			Radical.DestroyChildren(model.GetComponentInChildren<Character>().transform);
			iconBase.enabled = false;
			upgradeIcon.enabled = false;
		}
		else if (def.AttributeMap["icon"] != null)
		{
			upgradeIcon.spriteName = def.GetAttributeValue("icon");
			upgradeIcon.MakePixelPerfect();
			iconBase.enabled = true;
			iconShadow.enabled = false;
		}

		//Set Name
		if (def.AttributeMap["name"] != null)
		{
			infoLabels[(int)InfoLabel.Name].Text = loc.Get(def.GetAttributeValue("name"));
		}

		if(def.AttributeMap["upgradeIcon"] != null)
		{
			atkIcon.spriteName = def.GetAttributeValue("upgradeIcon");
		}
		infoLabels[(int)InfoLabel.UpgradeLabel].Text = loc.Get("txt_LevelUp");

		if (currentLevel != -1) 
		{
			ObjectLevelDefinition curLevelDef = config.GetSpecificLevel(def.Key, currentLevel);
			// A level entry for currentLevel + 1 is required, because the next-level labels are
			// read from it.
			ObjectLevelDefinition nextLevelDef = config.GetSpecificLevel(def.Key, currentLevel + 1);

			buyUnitStr = curLevelDef.GetAttributeValue(KEY_BUY_UNIT);

			//Set upgrade price
			infoLabels[(int)InfoLabel.Price].Text = curLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE);

			//Set current status attribute
			infoLabels[(int)InfoLabel.Level].Text = loc.Get("txt_Level") + " " + currentLevel.ToString();
			infoLabels[(int)InfoLabel.NextLevel].Text = (currentLevel + 1).ToString();

			// If the definition names an upgradeAttribute that the level entry holds, that value
			// is shown; otherwise SetupAttackText picks a damage figure.
			if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null && curLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]) != null)
			{
				infoLabels[(int)InfoLabel.CurAttribute].Text = curLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
			}
			else
			{
				SetupAttackText(InfoLabel.CurAttribute, def, currentLevel);
			}

			if(curLevelDef.HasAttribute("maxLife") && curLevelDef.GetAttributeValue("maxLife") != null)
				infoLabels[(int)InfoLabel.CurLife].Text = curLevelDef.GetAttributeValue("maxLife");
			else
			{
				// With no HP value, the HP row hides and the attack row moves to the centre.
				infoTransform[(int)InfoTransform.CurrentHP].gameObject.SetActive(false);
				infoTransform[(int)InfoTransform.CurrentAtk].localPosition = Vector3.zero;
			}


			//Set next level attribute if available
			if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null && nextLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]) != null)
			{
				infoLabels[(int)InfoLabel.NextAttribute].Text = nextLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
			}
			else
			{
				Debug.Log("SetupAttackText- next attack Damage");
				SetupAttackText(InfoLabel.NextAttribute, def, currentLevel + 1);
			}
			
			if (nextLevelDef.HasAttribute("maxLife") && nextLevelDef.GetAttributeValue("maxLife") != null)
			{
				infoLabels[(int)InfoLabel.NextLife].Text = nextLevelDef.GetAttributeValue("maxLife");
			}
			else
			{
					// A next level without maxLife sets noneHP, which HideUselessInfo acts on.
					noneHP = true;
			}
		}
		else
		{
			//Set Price
			if(def.AttributeMap[KEY_UNLOCK_PRICE] != null)
			{
				// For an unowned object the price is unlockPrice, else upgradePrice, else 0.
				infoLabels[(int)InfoLabel.Price].Text = def.AttributeMap[KEY_UNLOCK_PRICE].ToString();
			}
			else if(def.AttributeMap[KEY_UPGRADE_PRICE] != null)
			{
				infoLabels[(int)InfoLabel.Price].Text = def.AttributeMap[KEY_UPGRADE_PRICE].ToString();
			}
			else
			{
				infoLabels[(int)InfoLabel.Price].Text = "0";
			}

			//Hide Level panel
			levelPanel.enabled = false;

			//Hide HP Tag if has no hp in base level definition
			infoTransform[(int)InfoTransform.CurrentHP].gameObject.SetActive(!noneHP);

			int iQty = -1;
			// TryGetValue writes itemQty even on a miss, leaving 0. That is why iQty, not itemQty,
			// records whether the key was found.
			if (Manager.UserProfileManager.GetSelectedProfile().InGameItemQty.TryGetValue(def.Key, out this.itemQty))
			{
				iQty = this.itemQty;
				isItem = true;
			}
			else if (Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty.TryGetValue(def.Key, out this.itemQty))
			{
				iQty = this.itemQty;
				isItem = true;
			}

			if(iQty != -1)
			{
				// Items show Buy with the quantity and hide all level arrows.
				infoLabels[(int)InfoLabel.UpgradeLabel].Text = loc.Get("txt_Buy");
				infoLabels[(int)InfoLabel.Qty].Text = "x " + this.itemQty;
				infoLabels[(int)InfoLabel.Qty].enabled = true;
			
				foreach(UISprite sprite in lvupArrow)
				{
					sprite.gameObject.SetActive(false);
				}
			
				upgradeIcon.MakePixelPerfect();

				isItem = true;
			}

			if(!isItem)
			{
				// Non-items preview their level 1 stats.
				ObjectLevelDefinition curLevelDef = config.GetSpecificLevel(def.Key, 1);

				if(curLevelDef.HasAttribute("maxLife") && curLevelDef.GetAttributeValue("maxLife") != null)
					infoLabels[(int)InfoLabel.CurLife].Text = curLevelDef.GetAttributeValue("maxLife");
				else
				{
					infoTransform[(int)InfoTransform.CurrentHP].gameObject.SetActive(false);
					infoTransform[(int)InfoTransform.CurrentAtk].localPosition = Vector3.zero;
				}
				
				if(def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null && curLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]) != null)
				{
					infoLabels[(int)InfoLabel.CurAttribute].Text = curLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
				}
				else
				{
					// Without an upgradeAttribute value, the popup shows 0 against the level 1
					// figure. Only the first arrow and the centred next-attack row stay visible,
					// and the level panel is re-enabled.
					foreach(UISprite spr in lvupArrow)
					{
						spr.gameObject.SetActive(false);
					}
					lvupArrow[0].gameObject.SetActive(true);
					infoTransform[(int)InfoTransform.NextAtk].gameObject.SetActive(true);
					infoTransform[(int)InfoTransform.NextAtk].localPosition = Vector3.zero;
					

					infoLabels[(int)InfoLabel.NextLevel].Text = loc.Get("txt_Level") + " " + 1;
					infoLabels[(int)InfoLabel.NextLevel].pivot = UIWidget.Pivot.Center;
					infoLabels[(int)InfoLabel.NextLevel].transform.localPosition = new Vector3(0f, 0f, -2f);
					infoLabels[(int)InfoLabel.Level].Text = " ";
					levelPanel.enabled = true;
					
					Debug.Log("SetupAttackText- current HP");
					infoLabels[(int)InfoLabel.CurAttribute].Text = "0";
					SetupAttackText(InfoLabel.NextAttribute, def, 1);
				}
			}
			else
			{
				infoTransform[(int)InfoTransform.CurrentHP].gameObject.SetActive(false);
				infoTransform[(int)InfoTransform.CurrentAtk].gameObject.SetActive(false);
			}

			// The unowned layout moves the name down 20 units.
			infoLabels[(int)InfoLabel.Name].transform.localPosition += new Vector3(0f, -20f, 0f);	
		}

		// && binds tighter than ||, so the description shows for items, or when both noneAtt and
		// noneHP are set.
		if(noneAtt && noneHP || isItem)
		{
			if(def.AttributeMap["Description"] != null)
			{
				desc.enabled = true;
				desc.Text = Localization.instance.Get(def.GetAttributeValue("Description"));
			}
		}
		else
		{
			desc.enabled = false;
		}

		// Enum.Parse throws if buyUnitStr is not a BuyUnit member.
		BuyUnit buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), buyUnitStr);

		//Check available to buy
		buyUnitIcon.spriteName = (buyUnit == BuyUnit.Coins) ? "icon_money" : "icon_gems";
		int amt = (buyUnit == BuyUnit.Coins) ? Manager.UserProfileManager.GetSelectedProfile().Coins : Manager.UserProfileManager.GetSelectedProfile().Gems;

		// The price label text is parsed back. For example, 50 coins against a price of 100 turns
		// the price red. Non-numeric price text makes float.Parse throw.
		if(amt < float.Parse(infoLabels[(int)InfoLabel.Price].Text))
		{
			warningIcon.enabled = false;
			infoLabels[(int)InfoLabel.Price].color = Color.red;
		}
		else
		{
			warningIcon.enabled = false;
		}
		
		HideUselessInfo();
	}

	// ----------------------------------------------------------------------------

	private void SetupAttackText(InfoLabel labelIndex, Definition def, int level)
	{
		// Mathf.Max makes level 0 read index 0, the same entry as level 1.
		ObjectLevelDefinition curLevelDef = def.LevelArray[Mathf.Max(level-1,0)] as ObjectLevelDefinition; //Need to -1 as the Array[] start counting from 0
		
		// Special attacks sum damage times hit count over each key pair. Damages 10 and 5 with hit
		// counts 3 and 2 give 10*3 + 5*2 = 40. Keys missing from the level entry add nothing.
		// Values parse with InvariantCulture, so decimals use a dot.
		if(config is SpecialAttackConfiguration) 
		{
			float damage = 0;
			for (int i=0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
			{
				if (curLevelDef.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))
				damage += float.Parse(curLevelDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]), CultureInfo.InvariantCulture) * float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]), CultureInfo.InvariantCulture);
			}
			
			infoLabels[(int)labelIndex].Text = damage.ToString();
		}
		else if(curLevelDef.HasAttribute("attackDamage"))
		{
			infoLabels[(int)labelIndex].Text = curLevelDef.GetAttributeValue("attackDamage");
		}
		else if(curLevelDef.HasAttribute("rangeAtkDamage"))
		{
			infoLabels[(int)labelIndex].Text = curLevelDef.GetAttributeValue("rangeAtkDamage");
		}
		else if(curLevelDef.HasAttribute("rangeHeal"))
		{
			atkIcon.spriteName = "icon_Heal";
			infoLabels[(int)labelIndex].Text = curLevelDef.GetAttributeValue("rangeHeal");
		}
		else if(curLevelDef.HasAttribute("damage"))
		{
			infoLabels[(int)labelIndex].Text = curLevelDef.GetAttributeValue("damage");
		}
		else
		{
			// Hides both attack rows, whichever label was being filled, and sets noneAtt.
			infoTransform[(int)InfoTransform.CurrentAtk].gameObject.SetActive(false);
			infoTransform[(int)InfoTransform.NextAtk].gameObject.SetActive(false);
			noneAtt = true;
		}
	}

	/// <summary>
	/// When one of HP or attack is missing, the other row moves to the centre; when both are
	/// missing, both hide. Items also hide the level panel.
	/// </summary>
	private void HideUselessInfo()
	{
		if(noneAtt == true && noneHP == false)
		{
			infoTransform[(int)InfoTransform.CurrentAtk].gameObject.SetActive(false);

			infoTransform[(int)InfoTransform.CurrentHP].localPosition = Vector3.zero;
		}
		else if(noneAtt == false && noneHP == true)
		{
			infoTransform[(int)InfoTransform.CurrentHP].gameObject.SetActive(false);
			infoTransform[(int)InfoTransform.CurrentAtk].localPosition = Vector3.zero ;
		}
		else if(noneAtt == true && noneHP == true)
		{
			infoTransform[(int)InfoTransform.CurrentHP].gameObject.SetActive(false);
			infoTransform[(int)InfoTransform.CurrentAtk].gameObject.SetActive(false);
		}
		
		if(isItem)
		{
			levelPanel.enabled = false;
		}
	}
}
