using UnityEngine;

/// <summary>
/// The dungeons, keyed "Dungeon" + their number: each with its stage levels (levelConfig) and the
/// map position of each stage (pointPositions), both keyed by stage number.
/// </summary>
public class DungeonConfiguration : Configuration, IConfiguration
{
	public TextAsset dungeonDefinitionXmlName;
	
	private const string	KEY_DUNGEON_PREFIX		= "Dungeon";
	private const string	KEY_LEVEL_CONFIG		= "levelConfig";
	private const string	KEY_POINT_POSITIONS		= "pointPositions";
	
	void Awake()
	{
		this.configType = ConfigType.Dungeon;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.dungeonDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
	
	public int GetTotalDungeons()
	{
		return DefParser.GetTotalChildren();
	}
	
	public Definition getDungeonSetting(int dungeon)
	{
		return GetDefinitionByInternalKey(KEY_DUNGEON_PREFIX + dungeon);
	}
	
	/// <summary>
	/// The level played at that stage of that dungeon.
	/// </summary>
	public int GetStageLevel(int dungeon, int stage)
	{
		Definition levelConfig = getDungeonSetting(dungeon).ChildObjectMap[KEY_LEVEL_CONFIG] as Definition;
		return int.Parse(levelConfig.GetAttributeValue(stage.ToString()));
	}
	
	public Definition GetStagePointDefinition(int dungeon)
	{
		return getDungeonSetting(dungeon).ChildObjectMap[KEY_POINT_POSITIONS] as Definition;
	}
}
