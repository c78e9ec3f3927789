/*
 * Loads unit definitions from an XML text asset through the base Configuration parser, sorts them
 * into cached lists by their unitType attribute, and copies a chosen definition's stats onto a
 * Character and its attack components. Awake sets the config type and runs LoadDefinitions, which
 * parses the XML and fills the lists; the public getters run LoadDefinitions again only while
 * DefinitionsLoaded is still false. SetupConfig applies base values from the definition first and
 * then, when a level is given, overwrites them from that level's entry, using SetLevelAttribute
 * and RetrieveBuffData as helpers. The getters hand out the cached list instances, while
 * GetSummonUnitListByUnlockLevel filters anew on every call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class ArmyUnitConfiguration : Configuration, IConfiguration
{
	/// <summary>
	/// XML asset holding the unit definitions; LoadDefinitions copies it into the base
	/// DefinitionXMLName before parsing, so it must be assigned before Awake runs.
	/// </summary>
	public TextAsset unitDefinitionXmlName;
	/// <summary>
	/// Attribute that filterByAttributeMap compares, case-insensitively, against UnitType member
	/// names to sort definitions into the lists below.
	/// </summary>
	private const string	KEY_UNIT_TYPE			= "unitType";
			
	public const string KEY_ATTACK_TYPE				= "attackType";
	
	/// <summary>
	/// Child node whose attributes map each drop item key to a number that SetupConfig parses as a
	/// float.
	/// </summary>
	private const string	KEY_DROP_ITEM_LIST		= "DropList";
	
	/// <summary>
	/// Child node that may hold Coins, Gems and MP sub-nodes, each copied as a string map into
	/// Character.BasicItemDict.
	/// </summary>
	private const string	KEY_BASIC_ITEM			= "BasicItem";
	private const string	KEY_COINS				= "Coins";
	private const string	KEY_GEMS				= "Gems";
	private const string	KEY_MP					= "MP";
	
	/// <summary>
	/// Attribute matched as a string against the requested level in GetSummonUnitListByUnlockLevel.
	/// </summary>
	private const string	KEY_UNLOCK_LEVEL		= "unlockLevel";
	
	public const string KEY_BOND_UNIT				= "bondUnit";
	public const string KEY_BOND_UNIT_LEVEL 		= "bondUnitLevel";
	public const string KEY_SUMMON_LIMIT			= "limitedSummon";
	public const string KEY_START_VO_COUNT			= "StartVOCount";
	public const string KEY_VICTORY_COUNT			= "VictoryVOCount";
	public const string KEY_SUMMON_SFX  			= "SummonSFX";
	public const string KEY_SUMMON_LIST 			= "SummonList";
	
	/// <summary>
	/// Every definition, ordered by ascending Id, because the filter is given an empty attribute
	/// map.
	/// </summary>
	private       ArrayList armyUnitList;
	private       ArrayList autoHeroList;
	private       ArrayList summonableUnitList;
	/// <summary>
	/// EnemyUnit definitions ordered by Id, followed by Boss definitions ordered by Id; the two
	/// filter results are appended, not merged and sorted.
	/// </summary>
	private       ArrayList enemyUnitList;
	
	void Awake()
	{
		// Set before loading so the base class is tagged with its config type as soon as the
		// component wakes.
		this.configType = ConfigType.ArmyUnit;	
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.unitDefinitionXmlName;
		
		// Returns without reparsing when a parser already exists, so a second LoadDefinitions call
		// only rebuilds the lists.
		base.ParseDefinitions();

		Dictionary<string, string>	attribs				= new Dictionary<string, string>();
		// An empty map makes filterByAttributeMap accept every definition.
		armyUnitList									= filterByAttributeMap(attribs);
		
		attribs.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.SummonHero));
		// Each filter call returns a new ArrayList, so the map can be cleared and reused without
		// touching lists already stored.
		autoHeroList									= filterByAttributeMap(attribs);
		
		// Cleared before each new type; otherwise the previous unitType entry would still be in
		// the map and Add would throw on the duplicate key.
		attribs.Clear();
		attribs.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.SummonUnit));
		summonableUnitList		= filterByAttributeMap(attribs);
		
		attribs.Clear();
		attribs.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.EnemyUnit));
		enemyUnitList							= filterByAttributeMap(attribs);
		attribs.Clear();
		attribs.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.Boss));
		// AddRange appends the Boss results to the enemy list built just above.
		enemyUnitList.AddRange(filterByAttributeMap(attribs));
		
		// Set only after every list is filled, so the getters' lazy load runs again if an earlier
		// call threw midway.
		DefinitionsLoaded = true;
	}
	
	/// <summary>
	/// Case-insensitive search over armyUnitList by definition key; it reads the list directly, so
	/// LoadDefinitions must have run first.
	/// </summary>
	public bool IsUnitKey(string key)
	{ 
		for(int i = 0; i < armyUnitList.Count; i++)
		{
			if(key.ToUpper().Equals((armyUnitList[i] as Definition).Key.ToUpper()))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public Character SetupConfig(Definition unitDef, Character paramChar)
	{
		// A level of -1 means base values only: the level override block is skipped.
		return SetupConfig(unitDef, paramChar, -1);
	}
	
	/// <summary>
	/// Configures paramChar in place and returns that same instance. Only ArgumentException and its
	/// subclasses are caught; on such a failure, the fields already set keep their values and the
	/// partially set-up character is still returned.
	/// </summary>
	public Character SetupConfig(Definition unitDef, Character paramChar, int level)
	{
		Character retVal = paramChar;
		
		try
		{
			//Attack
			MeleeAttack 	meleeAttack 	= paramChar.GetComponent<MeleeAttack>();
			RangedAttack 	rangedAttack 	= paramChar.GetComponent<RangedAttack>();
			PowerAttack		powerAttack		= paramChar.GetComponent<PowerAttack>();
			MightyAttack	mightyAttack	= paramChar.GetComponent<MightyAttack>();
			HealingSpell	healingSpell	= paramChar.GetComponent<HealingSpell>();
			BossAction		bossAction		= paramChar.GetComponent<BossAction>();
			SummoningSpell  summoningSpell  = paramChar.GetComponent<SummoningSpell>();
			
			Definition	actionsDef	= null;
			
			// Every attack type reads its stats from a numbered entry under this actions node:
			// melee, ranged and spell "1", power "3", mighty "2", boss "4".
			actionsDef		= unitDef.ChildObjectMap["actions"] as Definition;
			
			//Melee Attack Definition
			if (meleeAttack != null)
			{
				// Any current target is dropped before the new stats are applied.
				meleeAttack.ClearTarget();
				
				Definition	meleeActionDef	= (actionsDef.ChildObjectMap["melee"] as Definition).ChildObjectMap["1"] as Definition;
				
				meleeAttack.Power			= float.Parse(meleeActionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
				meleeAttack.CriticalRate	= float.Parse(meleeActionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
				meleeAttack.interval		= float.Parse(meleeActionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
				meleeAttack.BuffDataList	= RetrieveBuffData(unitDef.Key, meleeActionDef);
			}
			
			// Ranged Attack Definition
			if (rangedAttack != null)
			{
				rangedAttack.ClearTarget();
				
				Definition	rangedActionDef	= (actionsDef.ChildObjectMap["ranged"] as Definition).ChildObjectMap["1"] as Definition;
				
				rangedAttack.Power			= float.Parse(rangedActionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
				rangedAttack.CriticalRate	= float.Parse(rangedActionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
				rangedAttack.interval		= float.Parse(rangedActionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
				rangedAttack.BuffDataList	= RetrieveBuffData(unitDef.Key, rangedActionDef);
			}
			
			// Healing Spell Definition
			if (healingSpell != null)
			{
				healingSpell.ClearTarget();
				
				Definition	spellActionDef	= (actionsDef.ChildObjectMap["spell"] as Definition).ChildObjectMap["1"] as Definition;
				
				healingSpell.Power			= float.Parse(spellActionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
				healingSpell.CriticalRate	= float.Parse(spellActionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
				healingSpell.interval		= float.Parse(spellActionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
				healingSpell.BuffDataList	= RetrieveBuffData(unitDef.Key, spellActionDef);
			}
			
			// Power Attack Definition
			if (powerAttack != null)
			{
				powerAttack.ClearTarget();
				
				Definition	spellActionDef	= (actionsDef.ChildObjectMap["spell"] as Definition).ChildObjectMap["3"] as Definition;
				
				powerAttack.Power			= float.Parse(spellActionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
				powerAttack.CriticalRate	= float.Parse(spellActionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
				powerAttack.interval		= float.Parse(spellActionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
				powerAttack.BuffDataList	= RetrieveBuffData(unitDef.Key, spellActionDef);
			}
			
			// Mighty Attack Definition
			if (mightyAttack != null && !mightyAttack.CheckAirUnit)
			{
				mightyAttack.ClearTarget();
				
				Definition	spellActionDef	= (actionsDef.ChildObjectMap["spell"] as Definition).ChildObjectMap["2"] as Definition;
				
				mightyAttack.Power				= float.Parse(spellActionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
				mightyAttack.CriticalRate		= float.Parse(spellActionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
				mightyAttack.interval			= float.Parse(spellActionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
				mightyAttack.BuffDataList		= RetrieveBuffData(unitDef.Key, spellActionDef);
			}
			
			// Boss Action Definition
			if (bossAction != null)
			{
				bossAction.ClearTarget();
						
				Definition	spellActionDef	= (actionsDef.ChildObjectMap["spell"] as Definition).ChildObjectMap["4"] as Definition;
				
				bossAction.Power			= float.Parse(spellActionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
				bossAction.CriticalRate		= float.Parse(spellActionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
				bossAction.interval			= float.Parse(spellActionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
				bossAction.BuffDataList		= RetrieveBuffData(unitDef.Key, spellActionDef);
			}
			
			// unit attributes
			retVal.MaxHp			= float.Parse(unitDef.GetAttributeValue("maxLife"), CultureInfo.InvariantCulture);
			// Health starts full; it is reset again if a level entry replaces maxLife below.
			retVal.Hp				= retVal.MaxHp;

			if (retVal is Hero)
			{
				// lifeRegenRate is optional and is only read for Hero characters.
				if(unitDef.AttributeMap.Contains("lifeRegenRate"))
				{
					(retVal as Hero).LifeRegenRate	= float.Parse(unitDef.GetAttributeValue("lifeRegenRate"), CultureInfo.InvariantCulture);
				}
			}
			
			// The value is upper-cased before Enum.Parse, which here is case-sensitive, so it must
			// match a Lanes member name in upper case; an unknown name throws ArgumentException,
			// which is caught below.
			if (unitDef.AttributeMap.Contains("lanes"))
				retVal.Lane			= (Lanes)System.Enum.Parse(typeof(Lanes), unitDef.GetAttributeValue("lanes").ToUpper());
			
			
			retVal.MoveSpeed		= float.Parse(unitDef.GetAttributeValue("moveSpeed"), CultureInfo.InvariantCulture);
			
			// A Hashtable indexer returns null for a missing key, so resistCritical is optional.
			if(unitDef.AttributeMap["resistCritical"] != null)
			{
				retVal.ResistCritical	= float.Parse(unitDef.GetAttributeValue("resistCritical"), CultureInfo.InvariantCulture);
			}
						
			// A new map is built on each call and replaces the character's drop list instead of
			// adding to it.
			Dictionary<string,float> dropList = new Dictionary<string,float>();
			if(unitDef.ChildObjectMap != null && unitDef.ChildObjectMap.ContainsKey(KEY_DROP_ITEM_LIST))
			{
				Definition	dropListDef = unitDef.ChildObjectMap[KEY_DROP_ITEM_LIST] as Definition;
				foreach(string itemKey in dropListDef.AttributeMap.Keys)
				{
					// Attribute values are stored as strings and parsed with the invariant
					// culture, so "0.5" reads the same on every system locale.
					dropList.Add(itemKey, float.Parse( (string)dropListDef.AttributeMap[itemKey], CultureInfo.InvariantCulture));
				}
			}
			
			retVal.ItemList = dropList;
			
			if(unitDef.AttributeMap != null && unitDef.AttributeMap.ContainsKey(KEY_SUMMON_LIST))
			{
				// The SummonList attribute is expected to hold a string-to-string dictionary
				// rather than a plain string value.
				Dictionary<string, string> summonMap = (Dictionary<string, string>)unitDef.AttributeMap[KEY_SUMMON_LIST];
				
				foreach(KeyValuePair<string, string> pair in summonMap)
				{
					int	count = int.Parse(pair.Value);
					
					for(int i = 0; i < count; i++)
					{
						// Each key loses its first two characters and is added once per count; for
						// example, ("abXYZ", "2") adds "XYZ" twice. This needs a SummoningSpell
						// component on the character, because a null one throws
						// NullReferenceException, which the catch does not handle.
						summoningSpell.AddSummonKey(pair.Key.Substring(2));
					}
				}
			}
		
			//Basic Items
			Dictionary<string, Dictionary<string, string>> basicItems = new Dictionary<string, Dictionary<string, string>>();
			if(unitDef.ChildObjectMap != null && unitDef.ChildObjectMap.ContainsKey(KEY_BASIC_ITEM))
			{
				Definition	basicItemDef = unitDef.ChildObjectMap[KEY_BASIC_ITEM] as Definition;
				// Looking up a missing child yields null here; the ContainsKey checks below keep
				// those nulls out of the result.
				Definition	coinsDef = basicItemDef.ChildObjectMap[KEY_COINS] as Definition;
				Definition	gemsDef = basicItemDef.ChildObjectMap[KEY_GEMS] as Definition;
				Definition	mpDef = basicItemDef.ChildObjectMap[KEY_MP] as Definition;
				
				if(basicItemDef.ChildObjectMap.ContainsKey(KEY_COINS))
				{
					basicItems.Add(KEY_COINS, getBasicItemDict(coinsDef));
				}
				if(basicItemDef.ChildObjectMap.ContainsKey(KEY_GEMS))
				{
					basicItems.Add(KEY_GEMS, getBasicItemDict(gemsDef));
				}
				if(basicItemDef.ChildObjectMap.ContainsKey(KEY_MP))
				{
					basicItems.Add(KEY_MP, getBasicItemDict(mpDef));
				}
			}
			
			retVal.BasicItemDict = basicItems;
			
			if (level != -1)
			{
				// Levels are 1-based: level 3 reads index 2. Level 0 or a level past the end
				// throws ArgumentOutOfRangeException, a subclass of ArgumentException, so it is
				// caught, leaving the base values already applied.
				ObjectLevelDefinition	levelDef	= unitDef.LevelArray[level - 1] as ObjectLevelDefinition;
				
				// maxLife is read without a presence check at this level, while the stats below
				// are optional overrides.
				retVal.MaxHp			= float.Parse(levelDef.GetAttributeValue("maxLife"), CultureInfo.InvariantCulture);
				retVal.Hp				= retVal.MaxHp;
				

				if (retVal is Hero)
				{
					if(levelDef.AttributeMap.Contains("lifeRegenRate"))
					{
						(retVal as Hero).LifeRegenRate	= float.Parse(levelDef.GetAttributeValue("lifeRegenRate"), CultureInfo.InvariantCulture);
					}
				}
				
				if (levelDef.GetAttributeValue("moveSpeed") != null)
				{
					retVal.MoveSpeed		= float.Parse(levelDef.GetAttributeValue("moveSpeed"), CultureInfo.InvariantCulture);
				
				}
				if(levelDef.GetAttributeValue("resistCritical") != null)
				{
					retVal.ResistCritical	= float.Parse(levelDef.GetAttributeValue("resistCritical"), CultureInfo.InvariantCulture);
					
				}
				
				// The skin is stored as the initial skin and applied to the skeleton right away;
				// this needs a SkeletonComponent on the character.
				if(levelDef.GetAttributeValue("skinName") != null)
				{
					retVal.GetComponent<SkeletonComponent>().initialSkinName		= levelDef.GetAttributeValue("skinName");
					retVal.GetComponent<SkeletonComponent>().skeleton.SetSkin(levelDef.GetAttributeValue("skinName"));
				}

				// The melee override is gated on attackDamage: without it, the level's
				// attackCritical and attackInterval are not applied either.
				if (meleeAttack != null && levelDef.GetAttributeValue("attackDamage") != null)
				{
					meleeAttack.Power				= SetLevelAttribute(meleeAttack.Power, levelDef, "attackDamage");
					meleeAttack.CriticalRate		= SetLevelAttribute(meleeAttack.CriticalRate, levelDef, "attackCritical");
					meleeAttack.interval			= SetLevelAttribute(meleeAttack.interval, levelDef, "attackInterval");
				}
				
				// The other attack types check each of their three level keys on its own, so a
				// level can override just one stat.
				if (rangedAttack != null)
				{
					if (levelDef.GetAttributeValue("rangeAtkDamage") != null)
							rangedAttack.Power			= float.Parse(levelDef.GetAttributeValue("rangeAtkDamage"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("rangeAtkCritical") != null)
							rangedAttack.CriticalRate		= float.Parse(levelDef.GetAttributeValue("rangeAtkCritical"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("rangeAtkInterval") != null)
					rangedAttack.interval			= float.Parse(levelDef.GetAttributeValue("rangeAtkInterval"), CultureInfo.InvariantCulture);
				}
				
				if (healingSpell != null)
				{
					if (levelDef.GetAttributeValue("rangeHeal") != null)
							healingSpell.Power			= float.Parse(levelDef.GetAttributeValue("rangeHeal"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("rangeHealCritical") != null)
							healingSpell.CriticalRate	= float.Parse(levelDef.GetAttributeValue("rangeHealCritical"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("rangeHealInterval") != null)
							healingSpell.interval		= float.Parse(levelDef.GetAttributeValue("rangeHealInterval"), CultureInfo.InvariantCulture);
				}
				
				if (powerAttack != null)
				{
					if (levelDef.GetAttributeValue("powerAtkDamage") != null)
							powerAttack.Power				= float.Parse(levelDef.GetAttributeValue("powerAtkDamage"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("powerAtkCritical") != null)
							powerAttack.CriticalRate		= float.Parse(levelDef.GetAttributeValue("powerAtkCritical"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("powerAtkInterval") != null)
							powerAttack.interval			= float.Parse(levelDef.GetAttributeValue("powerAtkInterval"), CultureInfo.InvariantCulture);
				}
				
				if (mightyAttack != null)
				{
					if (levelDef.GetAttributeValue("mightyAtkDamage") != null)
							mightyAttack.Power				= float.Parse(levelDef.GetAttributeValue("mightyAtkDamage"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("mightyAtkCritical") != null)
							mightyAttack.CriticalRate		= float.Parse(levelDef.GetAttributeValue("mightyAtkCritical"), CultureInfo.InvariantCulture);
					
					if (levelDef.GetAttributeValue("mightyAtkInterval") != null)
							mightyAttack.interval			= float.Parse(levelDef.GetAttributeValue("mightyAtkInterval"), CultureInfo.InvariantCulture);
				}
			}
		}
		catch (ArgumentException e)
		{
		    Debug.Log(e.Message + "\nMissing attribute");
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Returns the level's value when that entry provides the key, else keeps the current one; for
	/// example, an original of 10 and a level value of "12.5" give 12.5.
	/// </summary>
	private float SetLevelAttribute(float originalValue, ObjectLevelDefinition levelDef, string key)
	{
		float	retVal	= originalValue;
		
		if (levelDef.GetAttributeValue(key) != null)
			retVal = float.Parse(levelDef.GetAttributeValue(key), CultureInfo.InvariantCulture);
		
		return retVal;
	}
	
	/// <summary>
	/// Builds one BuffData per buff field, each stamped with the unit key as id. An action without
	/// child nodes yields an empty list, but once children exist, a "buffs" child with a "fields"
	/// child under each buff is required.
	/// </summary>
	private List<BuffData> RetrieveBuffData(string id, Definition actionDef)
	{
		List<BuffData> buffDataList = new List<BuffData>();
		
		if(actionDef.ChildObjectMap == null)
		{
			return buffDataList;
		}
		Definition	buffDef	= actionDef.ChildObjectMap["buffs"] as Definition;
		Hashtable	buffMap	= buffDef.ChildObjectMap;
		
		foreach (string key in buffMap.Keys)
		{
			Definition  statusDef	= buffMap[key] as Definition;

			// duration and chance are required on every buff, and every BuffData built from this
			// buff shares them.
			float       length           = float.Parse(statusDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);
			float       chance           = float.Parse(statusDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);

			string      visualEffectName = statusDef.GetAttributeValue("visualEffectName");
			// The anchor defaults to "Top" unless the buff states its own.
			string      visualEffectAnchor = "Top";

			if (statusDef.AttributeMap.ContainsKey("visualEffectAnchor")) {
				visualEffectAnchor = statusDef.GetAttributeValue("visualEffectAnchor");
			}


			Definition  fieldsDef = statusDef.ChildObjectMap["fields"] as Definition;
			Hashtable   fieldsMap = fieldsDef.ChildObjectMap;
		
			foreach (string fieldKey in fieldsMap.Keys)
			{
				Definition  fieldDef  = fieldsMap[fieldKey] as Definition;

				// The buff's key chooses how names are built; keys other than the four cases below
				// add nothing.
				switch (key)
				{
				// action buffs
				case "action":
					Hashtable   actionFlagsMap = fieldDef.ChildObjectMap;
						
					// An action buff yields one entry per flag under each field; for example, flag
					// "melee" with field "Speed" is named "meleeSpeedBuff".
					foreach (string actionFlag in actionFlagsMap.Keys)
					{
						Definition  actionFlagDef  = actionFlagsMap[actionFlag] as Definition;

						BuffData actionBuffData = new BuffData();

						actionBuffData.id = id;
						actionBuffData.length = length;
						actionBuffData.chance = chance;
						actionBuffData.visualEffectName = visualEffectName;
						actionBuffData.visualEffectAnchor = visualEffectAnchor;

						actionBuffData.name = actionFlag + fieldKey + "Buff";
						actionBuffData.value = float.Parse(actionFlagDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);

						buffDataList.Add(actionBuffData);
					}
					break;
				case "attribute":
					BuffData attributeBuffData = new BuffData();

					attributeBuffData.id = id;
					attributeBuffData.length = length;
					attributeBuffData.chance = chance;
					attributeBuffData.visualEffectName = visualEffectName;
					attributeBuffData.visualEffectAnchor = visualEffectAnchor;

					// An attribute buff is named after its field alone, as "Armor" gives
					// "ArmorBuff".
					attributeBuffData.name = fieldKey + "Buff";
					attributeBuffData.value = float.Parse(fieldDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);

					buffDataList.Add(attributeBuffData);
					break;
				case "maxPoint":
					BuffData maxPointBuffData = new BuffData();

					maxPointBuffData.id = id;
					maxPointBuffData.length = length;
					maxPointBuffData.chance = chance;
					maxPointBuffData.visualEffectName = visualEffectName;
					maxPointBuffData.visualEffectAnchor = visualEffectAnchor;

					// maxPoint and currentPoint buffs prefix the field name, as "Hp" gives
					// "MaxHpBuff" or "CurrentHpBuff".
					maxPointBuffData.name = "Max" + fieldKey + "Buff";
					maxPointBuffData.value = float.Parse(fieldDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);

					buffDataList.Add(maxPointBuffData);
					break;
				case "currentPoint":
					BuffData currentPointBuffData = new BuffData();

					currentPointBuffData.id = id;
					currentPointBuffData.length = length;
					currentPointBuffData.chance = chance;
					currentPointBuffData.visualEffectName = visualEffectName;
					currentPointBuffData.visualEffectAnchor = visualEffectAnchor;

					currentPointBuffData.name = "Current" + fieldKey + "Buff";
					currentPointBuffData.value = float.Parse(fieldDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);

					buffDataList.Add(currentPointBuffData);
					break;
				}
			}
		}
		
		// The order follows Hashtable enumeration of buffs and fields, which is not sorted.
		return buffDataList;
	}
	
	/// <summary>
	/// Copies a node's attributes into a typed dictionary; each value is cast to string, so a
	/// non-string attribute throws InvalidCastException.
	/// </summary>
	private Dictionary<string, string> getBasicItemDict(Definition def)
	{
		Dictionary<string, string> attributeMap = new Dictionary<string, string>();
		
		foreach(string key in def.AttributeMap.Keys)
		{
			attributeMap.Add(key, (string)def.AttributeMap[key]);
		}
		return attributeMap;
	}
	
	public ArrayList GetArmyUnitList()
	{
		// Lazy load guard, shared by all four getters; after loading, they return the cached list
		// itself, so a caller's changes to it show in later calls.
		if(!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		return armyUnitList;
	}
	
	public ArrayList GetAutoHeroList()
	{
		if(!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		return autoHeroList;
	}
	
	public ArrayList GetSummonableUnitList()
	{
		if(!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		return summonableUnitList;
	}
	
	public ArrayList GetEnemyUnitList()
	{
		if(!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		
		return enemyUnitList;
	}
	
	public ArrayList GetSummonUnitListByUnlockLevel(int unlockLevel)
	{
		if(!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		
		// Both conditions must match, each as a case-insensitive string; the level is compared as
		// text, so 3 matches "3" but not "03".
		Dictionary<string, string>	attribs	= new Dictionary<string, string>();
		attribs.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.SummonUnit));
		attribs.Add(KEY_UNLOCK_LEVEL, unlockLevel.ToString());
		
		ArrayList unitList = filterByAttributeMap(attribs);
		
		return unitList;
	}
}
