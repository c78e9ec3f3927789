/*
 * Adds the stat figures that shop rows for units, bases, heroes and special skills show. The base
 * SetupButton calls the virtual RefreshButton, so this class's RefreshButton has already filled
 * the health and attack text by the time the key-based tweaks in SetupButton run. RefreshButton
 * chooses where each stat comes from by purchase type and by whether the entry has a level yet,
 * since -1 is treated as not owned. The results are exposed through the public properties. After a
 * hero upgrade, ClickUpgrade switches the hero's skin to the one for the new level.
 */
using UnityEngine;
using System;
using System.Globalization;

public class UpgradeAlliesButton : UpgradeButton {

	#region Fields
	/// <summary>
	/// Optional: every use checks it for null. It is shown only when the definition's limitedSummon
	/// attribute is exactly "1".
	/// </summary>
	[SerializeField]
	private UISprite limitIcon;
	private bool healthEnable;
	private string healthText;
	private bool atkEnable;
	private string atkText;
	private string atkIconName;
	private bool defEnable;
	private bool healEnable;
	/// <summary>
	/// Found on the first refresh among the parent's children and then reused. It stays null when
	/// nothing is found, and the gray tint is then skipped.
	/// </summary>
	private Character character;

	/// <summary>
	/// Hidden for definitions whose key contains D01, D02 or PortalA. It is used without a null
	/// check, so it must be assigned.
	/// </summary>
	[SerializeField]
	private UISprite shadow;

	#endregion

	#region Properties
	public Character Character
	{
		get { return this.character; }
		set{ this.character = value; }
	}
	public bool HealthEnable
	{
		get { return this.healthEnable; }
		set { this.healthEnable = value; }
	}
	public string HealthText
	{
		get { return this.healthText; }
		set{ this.healthText = value; }
	}
	public bool AtkEnable
	{
		get { return this.atkEnable; }
		set{ this.atkEnable = value; }
	}
	public string AtkText
	{
		get { return this.atkText; }
		set{ this.atkText = value; }
	}
	public bool DefEnable
	{
		get { return this.defEnable; }
		set{ this.defEnable = value; }
	}
	public bool HealEnable
	{
		get { return this.healEnable; }
		set{ this.healEnable = value; }
	}

	public string AtkIconName
	{
		get { return this.atkIconName; }
		set{ this.atkIconName = value; }
	}

	#endregion
	public override void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		// This must stay first. The base call runs RefreshButton, and the base's Level Up or Buy
		// label would otherwise overwrite the override below.
		base.SetupButton (buttonOwner, type, config, def, currentLevel);
		
		if (def.Key.Contains("D01")||def.Key.Contains("D02")||def.Key.Contains("PortalA")){
			shadow.enabled = false;
		}
		
		if (this.purType == PurchaseType.Support || this.purType == PurchaseType.Base)
		{
			// Slot-limit entries are labelled Buy even when they have a level. This runs after the
			// refresh, so it wins over the Level Up label.
			if(def.Key == "SPSlotLimit" || def.Key == "summonSlotLimit")
			{
                buttonLabel = Localization.instance.Get("txt_Buy");
            }
            
           
        }

		// The attribute value is cast to string before the comparison. A missing limitedSummon key
		// falls through and hides the icon.
		if (def.AttributeMap.Contains("limitedSummon") && (string)def.AttributeMap["limitedSummon"] == "1") {
			if (limitIcon != null) {
				limitIcon.enabled = true;
			}
		} else {
			if(limitIcon != null)
			{
				limitIcon.enabled = false;
			}
		}
	}

	public override void RefreshButton ()
	{
		// The base refresh runs first so isLocked, currentLevel and the price labels are up to
		// date. The flags and the icon name are then reset so values from an earlier refresh don't
		// carry over.
		base.RefreshButton ();
		this.healthEnable = false;
		this.atkEnable = false;
		this.atkIconName = "icon_ATK";

		if (character == null) {
			// GetComponentInChildren also checks the parent itself, so a Character on the parent
			// or any active child under it is found.
			character = this.gameObject.transform.parent.GetComponentInChildren<Character>();
		}
		
		if (character != null){
			// A parent that sits at local y 0 has its character's skeleton tinted gray, which
			// matches the icon dimming in the base class.
			if(this.gameObject.transform.parent.transform.localPosition.y == 0) {
				character.CharAnimation.skeleton.R = Color.gray.r;
				character.CharAnimation.skeleton.G = Color.gray.g;
				character.CharAnimation.skeleton.B = Color.gray.b;

			}
		}

		// Locked entries show a single space for both stats. Their enable flags stay false from
		// the reset above.
		if (isLocked) {

			this.healthText = " ";
			this.atkText = " ";

		} else if (purType == PurchaseType.Unit || purType == PurchaseType.Base) {

			this.healthEnable = true;
			this.atkEnable = true;
			
			if (def.AttributeMap["upgradeIcon"] != null){
				Debug.Log("atkIcon upgradeIcon: "+def.GetAttributeValue("upgradeIcon"));
				this.atkIconName =  def.GetAttributeValue("upgradeIcon");
			}
			string maxLife;
			// When the entry is owned, the stats come from the current level. Attack text falls
			// back in this order: the attribute named by upgradeAttribute, then attackDamage, then
			// rangeAtkDamage, then rangeHeal, which also switches the icon to icon_Heal. If none
			// is present, the attack row is disabled.
			if (currentLevel != -1) {
				ObjectLevelDefinition level = config.GetSpecificLevel (def.Key, currentLevel);
				maxLife = level.GetAttributeValue("maxLife");
				if (maxLife == null) {
					healthEnable = false;
					healthText = "---";
				} else {
					healthText = maxLife;
				}

				if (def.AttributeMap ["upgradeAttribute"] != null && level.GetAttributeValue ((string)def.AttributeMap ["upgradeAttribute"]) != null) {
					atkText = level.GetAttributeValue ((string)def.AttributeMap ["upgradeAttribute"]);
				} else if (level.GetAttributeValue ("attackDamage") != null) {
					atkText = level.GetAttributeValue ("attackDamage");
				} else if (level.GetAttributeValue ("rangeAtkDamage") != null) {
					atkText = level.GetAttributeValue ("rangeAtkDamage");
				} else if (level.GetAttributeValue ("rangeHeal") != null) {
					this.atkIconName = "icon_Heal";
					atkText = level.GetAttributeValue ("rangeHeal");
				} else {
					atkEnable = false;
				}
			} else {
				// When the entry is not owned, the stats come from the base definition. The last
				// attack fallback here is damage rather than rangeHeal, and a missing maxLife
				// shows ---.
				if (def.AttributeMap ["maxLife"] != null) {
					maxLife = def.GetAttributeValue ("maxLife");
					healthText = maxLife;
				} else {
					healthEnable = false;
					healthText = "---";
				}
				if (def.AttributeMap ["attackDamage"] != null) {
					this.atkText = def.GetAttributeValue ("attackDamage");
				} else if (def.AttributeMap ["rangeAtkDamage"] != null) {
					this.atkText = def.GetAttributeValue ("rangeAtkDamage");
				} else if (def.AttributeMap ["damage"] != null) {
					this.atkText = def.GetAttributeValue ("damage");
				} else {
					atkEnable = false;
				}
			}
		}
		else if (this.purType == PurchaseType.Hero || this.purType == PurchaseType.AutoHero) {
			this.healthEnable = true;
			this.atkEnable = true;
						
			// This writes the shared field, so a hero at -1 is shown with level 1 stats and the
			// field stays at 1 after this refresh.
			currentLevel = Mathf.Max(currentLevel, 1);
			
			ObjectLevelDefinition level;

			if (currentLevel != -1) {
				level = config.GetSpecificLevel (def.Key, currentLevel);
			} else {
				// for reference
				level = config.GetSpecificLevel (def.Key, 1);
			}
			
			this.healthText = level.GetAttributeValue("maxLife");			
			
			// upgradeAttribute names the level attribute to show. If the definition lacks it, or
			// the level has no such attribute, SetupAttackText chooses from the standard damage
			// keys.
			if (def.AttributeMap ["upgradeAttribute"] != null && level.GetAttributeValue ((string)def.AttributeMap ["upgradeAttribute"]) != null) {
				this.atkText = level.GetAttributeValue ((string)def.AttributeMap ["upgradeAttribute"]);
			} else {
				SetupAttackText (def, currentLevel);
			}
			
		} else if (purType == PurchaseType.SpecialSkill) {
			this.atkEnable = true;

			if (def.AttributeMap["upgradeIcon"] != null){
				this.atkIconName =  def.GetAttributeValue("upgradeIcon");
			}

			// Special skills show their total damage: each damage key's value times the hit count
			// stored under the key at the same index in KEY_ATTACK_HIT_COUNT. For example, damages
			// 10 and 20 with hit counts 3 and 1 give 10*3 + 20*1 = 50. Parsing uses the invariant
			// culture, so "1.5" reads the same in every locale.
			float attackDamage = 0f;
			
			if (currentLevel != -1) {
				ObjectLevelDefinition level = config.GetSpecificLevel (def.Key, currentLevel);
				if (def.AttributeMap ["upgradeAttribute"] != null && level.GetAttributeValue ((string)def.AttributeMap ["upgradeAttribute"]) != null) {
					attackDamage = float.Parse (level.GetAttributeValue ((string)def.AttributeMap ["upgradeAttribute"]), CultureInfo.InvariantCulture);
				} else {
					for (int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++) {
						if (level.HasAttribute (Manager.SpConfig.KEY_ATTACK_DAMAGE [i])) {
							attackDamage += float.Parse (level.GetAttributeValue (Manager.SpConfig.KEY_ATTACK_DAMAGE [i]), CultureInfo.InvariantCulture) * float.Parse (def.GetAttributeValue (Manager.SpConfig.KEY_ATTACK_HIT_COUNT [i]), CultureInfo.InvariantCulture);
						}
					}
				}
			} else {
				// for reference
				ObjectLevelDefinition level = config.GetSpecificLevel (def.Key, 1);
				// When the entry is not owned, the upgradeAttribute value is looked up on the
				// definition first and then on level 1. If neither has it, the damage is summed
				// from the definition's own attributes.
				string attrValue = null;
				if (def.AttributeMap["upgradeAttribute"] != null)
				{
					if (def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] != null)
					{
						attrValue = def.GetAttributeValue ((string)def.AttributeMap["upgradeAttribute"]);
					}
					else if (level.HasAttribute((string)def.AttributeMap["upgradeAttribute"]))
					{
						attrValue = level.GetAttributeValue ((string)def.AttributeMap["upgradeAttribute"]);
					}

				}
				if (def.AttributeMap ["upgradeAttribute"] != null && attrValue != null) {
					attackDamage = float.Parse (attrValue, CultureInfo.InvariantCulture);
				} else {
					for (int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++) {
						if (def.AttributeMap [Manager.SpConfig.KEY_ATTACK_DAMAGE [i]] != null) {
							attackDamage += float.Parse (def.GetAttributeValue (Manager.SpConfig.KEY_ATTACK_DAMAGE [i]), CultureInfo.InvariantCulture) * float.Parse (def.GetAttributeValue (Manager.SpConfig.KEY_ATTACK_HIT_COUNT [i]), CultureInfo.InvariantCulture);
						}
					}
				}	
			}

			this.atkText = attackDamage.ToString ();
			
		} else if (purType == PurchaseType.Support) {
			
		}
	}
	
	/// <summary>
	/// level is 1-based, so level 3 reads LevelArray[2], and 0 or -1 are clamped to the first
	/// entry. If no known damage key is present, atkText keeps whatever it held before.
	/// </summary>
	private void SetupAttackText (Definition def, int level)
	{
		ObjectLevelDefinition attackLevel = (ObjectLevelDefinition)def.LevelArray [Mathf.Max(level - 1, 0)];
		// Special-attack configurations use the same damage-times-hit-count sum as special skills.
		// Other configurations take the first of attackDamage, rangeAtkDamage or damage.
		if (config is SpecialAttackConfiguration) {
			float attackDamage = 0f;
			
			for (int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++) {
				if (attackLevel.HasAttribute (Manager.SpConfig.KEY_ATTACK_DAMAGE [i])) {
					attackDamage += float.Parse (attackLevel.GetAttributeValue (Manager.SpConfig.KEY_ATTACK_DAMAGE [i]), CultureInfo.InvariantCulture) * float.Parse (def.GetAttributeValue (Manager.SpConfig.KEY_ATTACK_HIT_COUNT [i]), CultureInfo.InvariantCulture);
				}
			}
			
			this.atkText = attackDamage.ToString ();		
		} else if (attackLevel.HasAttribute ("attackDamage")) {
			atkText = attackLevel.GetAttributeValue ("attackDamage");
		} else if (attackLevel.HasAttribute ("rangeAtkDamage")) {
			atkText = attackLevel.GetAttributeValue ("rangeAtkDamage");
		} else if (attackLevel.HasAttribute ("damage")) {
			atkText = attackLevel.GetAttributeValue ("damage");
		}
	}

	public override void ClickUpgrade ()
	{
		// The base call runs the upgrade and re-reads currentLevel, so the index below picks the
		// new level's entry; for example, level 4 reads LevelArray[3]. If the upgrade failed,
		// currentLevel is unchanged and the current level's skin is applied again.
		base.ClickUpgrade ();
		
		// Any key containing Hero matches. A Hero component must exist under the parent, or the
		// skin assignment below throws.
		if (def.Key.Contains ("Hero")) {	

			Hero hero = this.gameObject.transform.parent.GetComponentInChildren<Hero>();

			var level = (ObjectLevelDefinition) def.LevelArray[currentLevel - 1];
			hero.CharAnimation.initialSkinName = level.GetAttributeValue("skinName");
			Debug.Log("SkinName: "+level.GetAttributeValue("skinName"));	
			// Initialize runs after initialSkinName is set, so the new skin name is already in
			// place when the animation is rebuilt.
			hero.CharAnimation.Initialize();
		}
	}

}
