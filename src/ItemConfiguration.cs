/*
 * Loads the item definitions and filters them into two lists: the before-game items and the
 * in-game items marked for PVP. Each getter loads the data first if loading has not finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The items: those chosen before a game (itemType BeforeGame) and those used in it (InGame),
/// each marked for the modes it serves (PVE, PVP).
/// </summary>
public class ItemConfiguration : Configuration, IConfiguration
{
	public TextAsset itemDefinitionXmlName;
	
	private const string	KEY_ITEM_TYPE			= "itemType";
	private const string	ITEM_TYPE_BEFORE_GAME	= "BeforeGame";
	private const string	ITEM_TYPE_IN_GAME		= "InGame";
	private const string	KEY_PVP					= "PVP";
	
	private ArrayList	beforeItemList;
	private ArrayList	pvpInGameItemList;
	
	public ArrayList BeforeItemList
	{
		get
		{
			// Awake already loads the data, so this guard only matters when the list is read
			// before this object has woken.
			if (!DefinitionsLoaded)
			{
				LoadDefinitions();
			}
			return beforeItemList;
		}
	}
	
	void Awake()
	{
		this.configType = ConfigType.Item;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.itemDefinitionXmlName;
		
		base.ParseDefinitions();
		
		Dictionary<string, string>	attribs	= new Dictionary<string, string>();
		attribs.Add(KEY_ITEM_TYPE, ITEM_TYPE_BEFORE_GAME);
		beforeItemList		= filterByAttributeMap(attribs);
		
		// Clearing first keeps the BeforeGame pair out of the next filter; the PVP pair is passed
		// as the string "1", not as a number.
		attribs.Clear();
		attribs.Add(KEY_ITEM_TYPE, ITEM_TYPE_IN_GAME);
		attribs.Add(KEY_PVP, "1");
		pvpInGameItemList	= filterByAttributeMap(attribs);
		
		DefinitionsLoaded = true;
	}
	
	public ArrayList GetPVPInGameItemList()
	{
		if (!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		return pvpInGameItemList;
	}
}
