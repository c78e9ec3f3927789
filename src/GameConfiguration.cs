using UnityEngine;

/// <summary>
/// Support entries (mp generator, slot limits) with their levels.
/// </summary>
public class GameConfiguration : Configuration, IConfiguration
{
	public TextAsset gameDefinitionXmlName;
	
	void Awake()
	{
		this.configType = ConfigType.Game;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.gameDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
}
