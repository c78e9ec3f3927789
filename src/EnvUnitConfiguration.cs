/*
 * Loads the environment-unit definitions and splits them by unitType into the single base
 * definition and the list of stage units. Both properties load the data first if they are read
 * before loading has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The base and the units that stand in the stage (towers), split by unitType.
/// </summary>
public class EnvUnitConfiguration : Configuration, IConfiguration
{
	public TextAsset envUnitDefinitionXmlName;
	
	private const string	KEY_UNIT_TYPE		= "unitType";
	private const string	UNIT_TYPE_BASE		= "Base";
	private const string	UNIT_TYPE_ENV_UNIT	= "EnvUnit";
	
	private Definition	baseDef;
	private ArrayList	envUnitList;
	
	public Definition BaseDef
	{
		get
		{
			if (!DefinitionsLoaded)
			{
				LoadDefinitions();
			}
			return baseDef;
		}
	}
	
	public ArrayList EnvUnitList
	{
		get
		{
			if (!DefinitionsLoaded)
			{
				LoadDefinitions();
			}
			return envUnitList;
		}
	}
	
	void Awake()
	{
		this.configType = ConfigType.EnvUnit;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.envUnitDefinitionXmlName;
		
		base.ParseDefinitions();
		
		Dictionary<string, string>	attribs	= new Dictionary<string, string>();
		attribs.Add(KEY_UNIT_TYPE, UNIT_TYPE_BASE);
		// Takes the first definition whose unitType is Base and ignores any others; if there is
		// none, indexing [0] throws.
		baseDef		= filterByAttributeMap(attribs)[0] as Definition;
		
		// The same dictionary is reused, so it must be cleared first or the second filter would
		// carry the Base pair too.
		attribs.Clear();
		attribs.Add(KEY_UNIT_TYPE, UNIT_TYPE_ENV_UNIT);
		envUnitList	= filterByAttributeMap(attribs);
		
		DefinitionsLoaded = true;
	}
}
