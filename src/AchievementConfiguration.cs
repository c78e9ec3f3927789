/*
 * Loads achievement definitions when the component wakes: the assigned XML asset is handed to the
 * base parser, then the entries whose type attribute is "map" are kept as CompleteMapList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class AchievementConfiguration : Configuration
{	
	public TextAsset				achDefinitionXmlName;
	
	const string KEY_ACH_TYPE		= "type";
	const string KEY_ACH_TYPE_MAP	= "map";
	
	public const string KEY_ACH_DUNGEON	= "dungeon";
	public const string KEY_ACH_STAGE	= "stage";
	
	private      ArrayList completeMapList;
	
	public ArrayList CompleteMapList
	{
		get { return completeMapList; }
	}
	
	private void Awake()
	{
		this.configType = ConfigType.Achievement;	
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= achDefinitionXmlName;
		
		base.ParseDefinitions();
		
		Dictionary<string, string>	attribs	= new Dictionary<string, string>();
		
		attribs.Add(KEY_ACH_TYPE, KEY_ACH_TYPE_MAP);
		
		completeMapList	= filterByAttributeMap(attribs);
		
		// Set last, so anything checking this flag finds CompleteMapList already filled.
		DefinitionsLoaded = true;
	}
}
