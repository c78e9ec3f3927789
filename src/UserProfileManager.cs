/*
 * Keeps game-wide settings straight in PlayerPrefs, each property reading with a default when its
 * key is absent, and caches the selected hero's profile. GetSelectedProfile loads again only when
 * the selected hero key differs from the cached profile's. RestoreDefaultProfile builds a profile
 * from the configurations' start attributes, saves it, and replaces the cached one only when it
 * belongs to the same hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserProfileManager : MonoBehaviour
{
	#region Constants
	private const string KEY_SELECTED_HERO		= "SelectedHero";
	private const string KEY_LAYOUT				= "LayoutSetting";
	private const string KEY_LANGUAGE			= "GameLanguage";
	private const string KEY_RATING_PERCENTAGE	= "RatingPopupPercentage";
	private const string KEY_PASSED_TUTORIAL	= "PassedTutorial";
	/// <summary>
	/// These two are attribute names read from definitions, not PlayerPrefs keys.
	/// </summary>
	private const string KEY_START_LEVEL		= "startLevel";
	private const string KEY_START_QUANTITY		= "startQuantity";
	public const string DEFAULT_HERO			= "Hero1";
	public const int DEFAULT_COINS				= 1000;
	public const int DEFAULT_GEMS				= 10;
	#endregion
	
	private UserProfile selectedProfile;
	/// <summary>
	/// Held in memory only, unlike the settings below, so it resets each run.
	/// </summary>
	private bool activeTutorial;
	
	#region Game settings
	public UILayout LayoutSetting
	{
		get { return (UILayout)PlayerPrefs.GetInt(KEY_LAYOUT, (int)UILayout.PhoneLeft); }
		set { PlayerPrefs.SetInt(KEY_LAYOUT, (int)value); }
	}
	
	public GameLanguage CurrentLanguage
	{
		get { return (GameLanguage)PlayerPrefs.GetInt(KEY_LANGUAGE, (int)GameLanguage.English); }
		set { PlayerPrefs.SetInt(KEY_LANGUAGE, (int)value); }
	}
	
	public float RatingPopupPercentage
	{
		get { return PlayerPrefs.GetFloat(KEY_RATING_PERCENTAGE, 1.0f); }
		set { PlayerPrefs.SetFloat(KEY_RATING_PERCENTAGE, value); }
	}
	
	public bool ActiveTutorial
	{
		get { return activeTutorial; }
		set { activeTutorial = value; }
	}
	
	public bool isPassedTutorial
	{
		// Only a stored 1 counts as passed; an absent key gives false.
		get { return PlayerPrefs.GetInt(KEY_PASSED_TUTORIAL, 0) == 1; }
		set { PlayerPrefs.SetInt(KEY_PASSED_TUTORIAL, value ? 1 : 0); }
	}
	#endregion
	
	public string GetSelectedHero()
	{
		return PlayerPrefs.GetString(KEY_SELECTED_HERO, null);
	}
	
	private void SetSelectedHero(string heroKey)
	{
		PlayerPrefs.SetString(KEY_SELECTED_HERO, heroKey);
	}
	
	public UserProfile GetSelectedProfile()
	{
		string heroKey = GetSelectedHero();
		if (selectedProfile == null || selectedProfile.HeroKey != heroKey)
		{
			selectedProfile = UserProfile.LoadUserProfile(heroKey);
		}
		return selectedProfile;
	}
	
	/// <summary>
	/// Saves the game settings: the layout as set, the default language and rating percentage, and the first hero.
	/// </summary>
	public void RestoreGameConfig()
	{
		// Writes back the current value, PhoneLeft when none is stored, so the key exists after a
		// restore.
		LayoutSetting = LayoutSetting;
		CurrentLanguage = GameLanguage.English;
		RatingPopupPercentage = 1.0f;
		SetSelectedHero(DEFAULT_HERO);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Builds a hero's profile from the configurations, each entry at its starting level, and saves it.
	/// </summary>
	public UserProfile RestoreDefaultProfile(string heroKey)
	{
		UserProfile profile = new UserProfile(heroKey);
		profile.Coins = DEFAULT_COINS;
		profile.Gems = DEFAULT_GEMS;
		
		// Army and environment units share one map; a key found in both ends at the environment
		// level, since the later write wins.
		AddStartLevels(profile.AllArmyLevel, Manager.ArmyUnitConfig, Manager.ArmyUnitConfig.GetArmyUnitList());
		AddStartLevels(profile.AllArmyLevel, Manager.EnvUnitConfig, AllDefinitions(Manager.EnvUnitConfig));
		AddStartLevels(profile.SPLevel, Manager.SpConfig, AllDefinitions(Manager.SpConfig));
		AddStartLevels(profile.AllSupportLevel, Manager.GameConfig, AllDefinitions(Manager.GameConfig));
		
		foreach (Definition itemDef in AllDefinitions(Manager.ItemConfig))
		{
			// An item listed in BeforeItemList goes to the before-game quantities, every other
			// item to the in-game ones.
			Dictionary<string, int> qty = Manager.ItemConfig.BeforeItemList.Contains(itemDef) ? profile.BeforeGameItemQty : profile.InGameItemQty;
			// An item without a start quantity starts at 0.
			qty[itemDef.Key] = itemDef.AttributeMap[KEY_START_QUANTITY] == null ? 0 : int.Parse(itemDef.GetAttributeValue(KEY_START_QUANTITY));
		}
		
		profile.SaveUserProfile();
		// The cache is replaced only for the same hero; restoring another hero leaves the cached
		// profile as it was.
		if (selectedProfile != null && selectedProfile.HeroKey == heroKey)
		{
			selectedProfile = profile;
		}
		return profile;
	}
	
	private ArrayList AllDefinitions(Configuration config)
	{
		return config.filterByAttributeMap(new Dictionary<string, string>());
	}
	
	private void AddStartLevels(Dictionary<string, ObjectLevelDefinition> levels, Configuration config, ArrayList defs)
	{
		foreach (Definition def in defs)
		{
			// A definition without a start level gets -1, the same number GetCurrentLevel uses for
			// a key not unlocked.
			int level = def.AttributeMap[KEY_START_LEVEL] == null ? -1 : int.Parse(def.GetAttributeValue(KEY_START_LEVEL));
			levels[def.Key] = config.GetSpecificLevel(def.Key, level);
		}
	}
}
