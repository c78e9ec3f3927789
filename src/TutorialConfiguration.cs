using UnityEngine;

/// <summary>
/// The tutorial steps shown by the tutorial popup.
/// </summary>
public class TutorialConfiguration : Configuration, IConfiguration
{
	public TextAsset tutorialDefinitionXmlName;
	
	void Awake()
	{
		this.configType = ConfigType.Tutorial;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.tutorialDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
}
