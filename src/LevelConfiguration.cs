/*
 * Loads the level definitions on Awake. GetLevel(3) looks up the key "Level3" and wraps it in a
 * new LevelDefinition on every call.
 */
using UnityEngine;

/// <summary>
/// The stage levels, keyed "Level" + their number.
/// </summary>
public class LevelConfiguration : Configuration, IConfiguration
{
	public TextAsset levelDefinitionXmlName;
	
	private const string KEY_LEVEL_PREFIX	= "Level";
	
	void Awake()
	{
		this.configType = ConfigType.Level;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.levelDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
	
	public LevelDefinition GetLevel(int level)
	{
		return new LevelDefinition(GetDefinitionByInternalKey(KEY_LEVEL_PREFIX + level));
	}
}
