using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.Linq;
using Stage.Logging;
using System;



public class Configuration : MonoBehaviour
{
	private TextAsset			definitionXMLName;
	private DefinitionParser	defParser;
	private bool				definitionsLoaded;
	public ConfigType			configType;
	
	public TextAsset DefinitionXMLName
	{
		get { return definitionXMLName; }
		set { definitionXMLName = value; }
	}
	
	public DefinitionParser DefParser
	{
		get { return defParser; }
		set { defParser = value; }
	}
	
	public bool DefinitionsLoaded
	{
		get { return definitionsLoaded; }
		set { definitionsLoaded = value; }
	}
	
    /// <summary>
	/// Parses the definition XML, unless it has already been parsed.
	/// </summary>
	public virtual void ParseDefinitions()
	{
        if (defParser != null)
        {
            return;
        }
		defParser = new DefinitionParser();
		defParser = defParser.ParseObject(definitionXMLName.text);
	}
	/// <summary>
	/// Gets the by internal key.
	/// </summary>
	/// <returns>
	/// The by internal key.
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	public Definition GetDefinitionByInternalKey(string key)
	{
		if (!definitionsLoaded)
		{
			ParseDefinitions();
		}
		
		ArrayList keyPath = new ArrayList();
		keyPath.Add(key);
		
		return GetDefinitionByKeyPath(keyPath);
	}
	
	public ObjectLevelDefinition GetSpecificLevel(string internalKey, int level)
	{		
		if (!definitionsLoaded)
		{
			ParseDefinitions();
		}
		if (level == 0) {
			return null;
		}
		if (level == -1) {
			return new ObjectLevelDefinition("-1");
		}

        ObjectLevelDefinition levelDef;

        Definition  def = GetDefinitionByInternalKey(internalKey);
        ArrayList   list = def.LevelArray;
        level--;

        if (level >= list.Count) {
            level = list.Count - 1;
        }

        levelDef = list.Count == 0 ? null : list[level] as ObjectLevelDefinition;

		return levelDef;
	}
	/// <summary>
	/// Gets the definition by key path.
	/// </summary>
	/// <returns>
	/// The definition by key path.
	/// </returns>
	/// <param name='keyPath'>
	/// Key path.
	/// </param>
	public Definition GetDefinitionByKeyPath(ArrayList keyPath)
	{
		Hashtable cObjMap = defParser.GetChildObjectMap();
		Assertion.Assert(cObjMap != null, "Trying to retrieve a child object when this object has no children.");
		Definition returnDef = null;
		for(int i = 0; i < keyPath.Count; i++)
		{
			returnDef = (Definition)cObjMap[keyPath[i]];
			Assertion.Assert(returnDef != null, "Child with the specified key, " + keyPath[i] + ", was not found.");
			cObjMap = returnDef.ChildObjectMap;
		}
		return returnDef;
	}
	
	public ArrayList filterByAttributeMap(Dictionary<string, string> keyMap)
	{
		if (!definitionsLoaded)
		{
			ParseDefinitions();
		}

        Dictionary<string, int> sortList = new Dictionary<string, int>();	
		ArrayList	listedDefs	= new ArrayList();
		
        Hashtable cObjMap = defParser.GetChildObjectMap();

		foreach (string intKey in cObjMap.Keys)
        {			
            int defId = ((Definition)cObjMap[intKey]).Id;

            Assertion.Assert(intKey != null && defId != -1, "internalKey or id not found, ");
			
			if(keyMap.Count == 0)
			{
			 	sortList.Add(intKey, defId);
			}
			else
			{
				ArrayList keys = new ArrayList(keyMap.Keys);
				
				Definition	def	= GetDefinitionByInternalKey(intKey);
				
				bool	flag	= true;
						
				for(int i = 0; i < keys.Count; i++)
				{
					string 	key		= (string)keys[i];
					
					if (def.AttributeMap[key] == null)
					{
						flag	= false;
						break;
					}
					
					string	defVal	= (def.AttributeMap[key] as string).ToUpper();
					string	iniVal	= keyMap[key].ToUpper();
					
					if (!defVal.Equals(iniVal))
					{
						flag	= false;
						break;
					}
				}
				
				if (!sortList.ContainsKey(intKey) && flag)
				{
				    sortList.Add(intKey, defId);
				}
			}
		
		}
		var sortedKeys = from e in sortList.Keys
						 orderby sortList[e] ascending
						 select e;
		foreach (string sortedKey in sortedKeys)
		{
			listedDefs.Add(GetDefinitionByInternalKey(sortedKey));
			
		}
		return listedDefs;
	}
	
	/// <summary>
	/// Sorts the dict.
	/// </summary>
	/// <returns>
	/// The dict.
	/// </returns>
	/// <param name='dict'>
	/// Dict.
	/// </param>
	public List<string> SortDict(Dictionary<string,float> dict)
	{
		List<string> sortList = new List<string>();
		
		var sorted = from entry in dict orderby entry.Value ascending select entry;
		foreach (KeyValuePair<string,float> o in sorted) 
		{			
			sortList.Add(o.Key);
		}
		return sortList;
	}
	
	/// <summary>
	/// Verifies the config.
	/// </summary>
	protected void VerifyConfig()
	{
		defParser.VerifyCheck();
	}
}

[System.Serializable]
public class Definition
{
	private string key;
	private int id;
	
	private Hashtable attributeMap;
	private Hashtable childObjectMap;
	private ArrayList levelArray;
	private Hashtable waveArray;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Definition"/> class.
	/// </summary>
	public Definition()
	{
	}
	
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Definition"/> class.
	/// </summary>
	/// <param name='key'>
	/// Key.
	/// </param>
	public Definition(string key)
	{
		this.key = key;
	}
	
	
	/// <summary>
	/// Gets or sets the id.
	/// </summary>
	/// <value>
	/// The id.
	/// </value>
	public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }
	
	
	/// <summary>
	/// Gets or sets the key.
	/// </summary>
	/// <value>
	/// The key.
	/// </value>
	public string Key
    {
        get { return this.key; }
        set { this.key = value; }
    }
	/// <summary>
	/// Gets or sets the attribute map.
	/// </summary>
	/// <value>
	/// The attribute map.
	/// </value>
	public Hashtable AttributeMap
    {
        get { return this.attributeMap; }
        set { this.attributeMap = value; }
    }
	/// <summary>
	/// Gets or sets the child object map.
	/// </summary>
	/// <value>
	/// The child object map.
	/// </value>
	public Hashtable ChildObjectMap
    {
        get { return this.childObjectMap; }
        set { this.childObjectMap = value; }
    }
	
	/// <summary>
	/// Gets or sets the level array.
	/// </summary>
	/// <value>
	/// The level array.
	/// </value>
	public ArrayList LevelArray
    {
        get { return this.levelArray; }
        set { this.levelArray = value; }
    }
	
	/// <summary>
	/// Gets or sets the wave array.
	/// </summary>
	/// <value>
	/// The wave array.
	/// </value>
	public Hashtable WaveArray
    {
        get { return this.waveArray; }
        set { this.waveArray = value; }
    }
	/// <summary>
	/// Gets the attribute value.
	/// </summary>
	/// <returns>
	/// The attribute value.
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	public string GetAttributeValue(string key)
	{
		Assertion.Assert(attributeMap[key] != null, "AttributeMap not contain key :" + key);
		return (string)attributeMap[key];
	}
}
