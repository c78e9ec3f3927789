/*
 * Holds one hero's progress and writes it to PlayerPrefs as JSON. The three level maps are not
 * written as objects: SaveUserProfile wraps the profile with each map reduced to
 * key-to-level-number strings, and LoadUserProfile rebuilds full level definitions from those
 * numbers through the configurations. With nothing saved for the hero, loading falls back to
 * UserProfileManager's default profile. GetLevelMap picks the map for a configuration's kind, and
 * GetCurrentLevel reads from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// A hero's saved progress: levels, items, slots, coins, gems and the map position. Saved in PlayerPrefs under the hero's key.
/// </summary>
public class UserProfile
{
	private const string PREFS_PREFIX = "UserProfile_";
	
	public string HeroKey { get; set; }
	public int Coins { get; set; }
	public int Gems { get; set; }
	public int CurrentDungeon { get; set; }
	public int CurrentStage { get; set; }
	public int LastMapPoint { get; set; }
	public int UnlockNotificationDungeon { get; set; }
	public int UnlockNotificationLevel { get; set; }
	public GamePlayMode GameMode { get; set; }
	public bool PreviewByStage { get; set; }
	public int PreviewStage { get; set; }
	public string[] PreviewUnit { get; set; }
	/// <summary>
	/// Kept out of the JSON; the three maps travel as level numbers in SavedProfile instead.
	/// </summary>
	[JsonIgnore]
	public Dictionary<string, ObjectLevelDefinition> AllArmyLevel { get; set; }
	[JsonIgnore]
	public Dictionary<string, ObjectLevelDefinition> AllSupportLevel { get; set; }
	[JsonIgnore]
	public Dictionary<string, ObjectLevelDefinition> SPLevel { get; set; }
	public Dictionary<string, int> InGameItemQty { get; set; }
	public Dictionary<string, int> BeforeGameItemQty { get; set; }
	/// <summary>Slot item keys per mode: 0 for the single-player mode, 1 for the others.</summary>
	public List<string>[] SlotItemKey { get; set; }
	public List<string> SlotArmyKey { get; set; }
	public List<string> SlotSkillKey { get; set; }
	public List<string> ActivatedItem { get; set; }
	
	/// <summary>
	/// Every collection starts empty and non-null; coins and gems start at 0 and are set by
	/// UserProfileManager for a default profile.
	/// </summary>
	public UserProfile(string heroKey)
	{
		HeroKey = heroKey;
		CurrentDungeon = 1;
		CurrentStage = 1;
		UnlockNotificationDungeon = 1;
		PreviewByStage = true;
		PreviewStage = 1;
		PreviewUnit = new string[0];
		AllArmyLevel = new Dictionary<string, ObjectLevelDefinition>();
		AllSupportLevel = new Dictionary<string, ObjectLevelDefinition>();
		SPLevel = new Dictionary<string, ObjectLevelDefinition>();
		InGameItemQty = new Dictionary<string, int>();
		BeforeGameItemQty = new Dictionary<string, int>();
		// Two lists, indexed by mode as described above.
		SlotItemKey = new List<string>[] { new List<string>(), new List<string>() };
		SlotArmyKey = new List<string>();
		SlotSkillKey = new List<string>();
		ActivatedItem = new List<string>();
	}
	
	/// <summary>
	/// The level map that the configuration's kind belongs to.
	/// </summary>
	public Dictionary<string, ObjectLevelDefinition> GetLevelMap(Configuration config)
	{
		// Army and environment unit configurations, and any other kind not listed, share
		// AllArmyLevel.
		switch (config.configType)
		{
		case ConfigType.SpecialAttack:
			return SPLevel;
		case ConfigType.Game:
			return AllSupportLevel;
		default:
			return AllArmyLevel;
		}
	}
	
	/// <summary>
	/// The current level of a key in the configuration's level map; "-1" when it is not unlocked (and for items, which have no level).
	/// </summary>
	public ObjectLevelDefinition GetCurrentLevel(Configuration config, string key)
	{
		ObjectLevelDefinition level;
		// A key held with a null value counts as not unlocked too.
		if (GetLevelMap(config).TryGetValue(key, out level) && level != null)
		{
			return level;
		}
		// A new definition on each call; it is not stored in the map.
		return new ObjectLevelDefinition("-1");
	}
	
	public int GetLastDungeon()
	{
		return CurrentDungeon;
	}
	
	public int GetLastStage(int dungeon)
	{
		// Only the current dungeon has a reached stage: with CurrentDungeon 3 and CurrentStage 5,
		// GetLastStage(3) gives 5 and GetLastStage(2) gives 0.
		return dungeon == CurrentDungeon ? CurrentStage : 0;
	}
	
	#region Save
	/// <summary>
	/// Public fields rather than properties, which is why SaveOptions turns on IncludeFields.
	/// </summary>
	private class SavedProfile
	{
		public UserProfile Values;
		public Dictionary<string, string> ArmyLevels;
		public Dictionary<string, string> SupportLevels;
		public Dictionary<string, string> SPLevels;
	}
	
	public void SaveUserProfile()
	{
		SavedProfile saved = new SavedProfile();
		// The profile's own properties are written here, minus the JsonIgnore maps.
		saved.Values = this;
		saved.ArmyLevels = LevelNums(AllArmyLevel);
		saved.SupportLevels = LevelNums(AllSupportLevel);
		saved.SPLevels = LevelNums(SPLevel);
		PlayerPrefs.SetString(PREFS_PREFIX + HeroKey, JsonSerializer.Serialize(saved, SaveOptions()));
		PlayerPrefs.Save();
	}
	
	public static UserProfile LoadUserProfile(string heroKey)
	{
		// The null default tells an absent key from a saved one.
		string json = PlayerPrefs.GetString(PREFS_PREFIX + heroKey, null);
		if (json == null)
		{
			return Manager.UserProfileManager.RestoreDefaultProfile(heroKey);
		}
		SavedProfile saved = JsonSerializer.Deserialize<SavedProfile>(json, SaveOptions());
		UserProfile profile = saved.Values;
		// The army map mixes two configurations; Levels sends each key to the one that owns it.
		profile.AllArmyLevel = Levels(saved.ArmyLevels, Manager.ArmyUnitConfig, Manager.EnvUnitConfig);
		profile.AllSupportLevel = Levels(saved.SupportLevels, Manager.GameConfig, null);
		profile.SPLevel = Levels(saved.SPLevels, Manager.SpConfig, null);
		return profile;
	}
	
	private static JsonSerializerOptions SaveOptions()
	{
		JsonSerializerOptions options = new JsonSerializerOptions();
		// System.Text.Json skips public fields unless this is set, so SavedProfile's members would
		// otherwise be lost.
		options.IncludeFields = true;
		return options;
	}
	
	private static Dictionary<string, string> LevelNums(Dictionary<string, ObjectLevelDefinition> levels)
	{
		Dictionary<string, string> nums = new Dictionary<string, string>();
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in levels)
		{
			// Only the level number string is kept; LoadUserProfile parses it back with int.Parse,
			// which throws on a non-integer value.
			nums[pair.Key] = pair.Value.LevelNum;
		}
		return nums;
	}
	
	private static Dictionary<string, ObjectLevelDefinition> Levels(Dictionary<string, string> nums, Configuration config, Configuration otherConfig)
	{
		Dictionary<string, ObjectLevelDefinition> levels = new Dictionary<string, ObjectLevelDefinition>();
		foreach (KeyValuePair<string, string> pair in nums)
		{
			// Keys found in the first configuration's child object map go to it, the rest to
			// otherConfig; with otherConfig null every key goes to the first.
			Configuration owner = (otherConfig == null || config.DefParser.GetChildObjectMap().ContainsKey(pair.Key)) ? config : otherConfig;
			levels[pair.Key] = owner.GetSpecificLevel(pair.Key, int.Parse(pair.Value));
		}
		return levels;
	}
	#endregion
}
