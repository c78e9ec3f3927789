/*
 * Turns definition XML into Definition objects. ParseObject loads the text and keeps the root's
 * object elements in a map keyed by name, which GetChildObjectMap, GetTotalChildren and
 * VerifyCheck then read. ParseDefinition recurses into nested objects, so children end up in their
 * parent's ChildObjectMap. Level elements become ObjectLevelDefinitions in document order, and any
 * other element becomes a map of its XML attributes stored in AttributeMap under the element's
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Stage.Logging;

/// <summary>
/// Reads definition XML: a root element holding &lt;object name="KEY" id="N"&gt; elements, each with
/// &lt;attribute name value/&gt;, nested objects, &lt;level id="N"&gt; elements and plain map elements.
/// </summary>
public class DefinitionParser
{
	private const string TAG_OBJECT		= "object";
	private const string TAG_ATTRIBUTE	= "attribute";
	private const string TAG_LEVEL		= "level";
	
	/// <summary>
	/// Empty until ParseObject runs; each call replaces the map rather than merging into it.
	/// </summary>
	private Hashtable childObjectMap = new Hashtable();
	
	public DefinitionParser ParseObject(string xmlText)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xmlText);
		childObjectMap = ParseChildObjects(doc.DocumentElement);
		return this;
	}
	
	public Hashtable GetChildObjectMap()
	{
		return childObjectMap;
	}
	
	public int GetTotalChildren()
	{
		return childObjectMap.Count;
	}
	
	/// <summary>
	/// Reports every object that has no key or no id.
	/// </summary>
	public void VerifyCheck()
	{
		foreach (DictionaryEntry entry in childObjectMap)
		{
			Definition def = (Definition)entry.Value;
			Assertion.Assert(!string.IsNullOrEmpty(def.Key), "Definition without a name.");
			Assertion.Assert(def.Id != -1, "Definition " + def.Key + " has no id.");
		}
	}
	
	private Hashtable ParseChildObjects(XmlElement parent)
	{
		Hashtable map = new Hashtable();
		foreach (XmlNode node in parent.ChildNodes)
		{
			if (node is XmlElement && node.Name == TAG_OBJECT)
			{
				Definition def = ParseDefinition((XmlElement)node);
				// Keys come from the name attribute, so a later object with the same name replaces
				// an earlier one.
				map[def.Key] = def;
			}
		}
		return map;
	}
	
	private Definition ParseDefinition(XmlElement element)
	{
		Definition def = new Definition(element.GetAttribute("name"));
		// A missing id becomes -1, the value VerifyCheck reports; a non-numeric id makes int.Parse
		// throw.
		def.Id = element.HasAttribute("id") ? int.Parse(element.GetAttribute("id")) : -1;
		def.AttributeMap = new Hashtable();
		def.LevelArray = new ArrayList();
		
		foreach (XmlNode node in element.ChildNodes)
		{
			XmlElement child = node as XmlElement;
			if (child == null)
			{
				continue;
			}
			switch (child.Name)
			{
			case TAG_ATTRIBUTE:
				def.AttributeMap[child.GetAttribute("name")] = child.GetAttribute("value");
				break;
			case TAG_OBJECT:
				if (def.ChildObjectMap == null)
				{
					def.ChildObjectMap = new Hashtable();
				}
				Definition childDef = ParseDefinition(child);
				def.ChildObjectMap[childDef.Key] = childDef;
				break;
			case TAG_LEVEL:
				// Only direct attribute children of a level are read; any other nested elements
				// are ignored.
				ObjectLevelDefinition levelDef = new ObjectLevelDefinition(child.GetAttribute("id"));
				foreach (XmlNode attribute in child.ChildNodes)
				{
					if (attribute is XmlElement && attribute.Name == TAG_ATTRIBUTE)
					{
						levelDef.AttributeMap[((XmlElement)attribute).GetAttribute("name")] = ((XmlElement)attribute).GetAttribute("value");
					}
				}
				def.LevelArray.Add(levelDef);
				break;
			default:
				// For example, <DisplayEnemy pos1="Unit1"/> is stored as
				// AttributeMap["DisplayEnemy"] = {pos1: Unit1}, which LevelDefinition casts back
				// to this dictionary type.
				Dictionary<string, string> map = new Dictionary<string, string>();
				foreach (XmlAttribute attribute in child.Attributes)
				{
					map[attribute.Name] = attribute.Value;
				}
				def.AttributeMap[child.Name] = map;
				break;
			}
		}
		return def;
	}
}
