using System.Collections;

[System.Serializable]
public class ObjectLevelDefinition
{
	private string levelNum;
	private Hashtable attributeMap = new Hashtable();
	
	public ObjectLevelDefinition(string levelNum)
	{
		this.levelNum = levelNum;
	}
	
	public string LevelNum
	{
		get { return levelNum; }
		set { levelNum = value; }
	}
	
	public Hashtable AttributeMap
	{
		get { return attributeMap; }
		set { attributeMap = value; }
	}
	
	public bool HasAttribute(string key)
	{
		return attributeMap.ContainsKey(key);
	}
	
	/// <summary>
	/// Gets the attribute value, or null when this level does not have it.
	/// </summary>
	public string GetAttributeValue(string key)
	{
		return attributeMap[key] as string;
	}
}
