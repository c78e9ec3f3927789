using UnityEngine;

/// <summary>
/// The daily gifts, keyed by their day.
/// </summary>
public class GiftConfiguration : Configuration, IConfiguration
{
	public TextAsset giftDefinitionXmlName;
	
	void Awake()
	{
		this.configType = ConfigType.Gift;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.giftDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
}
