using UnityEngine;

/// <summary>
/// The story dialogs, each a list of message keys and voice-overs.
/// </summary>
public class StoryboardConfiguration : Configuration, IConfiguration
{
	public TextAsset storyboardDefinitionXmlName;
	
	void Awake()
	{
		this.configType = ConfigType.Storyboard;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.storyboardDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
}
