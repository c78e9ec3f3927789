/*
 * Loads a small inline XML into a Configuration and checks definition parsing, level lookup,
 * filtering by attributes and sorting by value. Load resets the engine loop, adds the component
 * and hands it the XML as its definition asset; the definitions can be read right after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestScene;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DefinitionTests
{
	/// <summary>
	/// B comes first but has id 2, A's type is lower case while B's is "Map", and D has id 0 and no
	/// type. This lets the tests check ordering by id, case-blind matching and exclusion.
	/// </summary>
	const string Xml = @"<definitions>
	<object name=""B"" id=""2"">
		<attribute name=""type"" value=""Map""/>
		<attribute name=""maxLife"" value=""50""/>
		<object name=""actions"" id=""1""><attribute name=""power"" value=""7""/></object>
		<SummonList SUE01=""2""/>
		<level id=""1""><attribute name=""maxLife"" value=""60""/></level>
		<level id=""2""><attribute name=""maxLife"" value=""70""/></level>
	</object>
	<object name=""A"" id=""1""><attribute name=""type"" value=""map""/></object>
	<object name=""C"" id=""3""><attribute name=""type"" value=""other""/></object>
	<object name=""D"" id=""0""/>
</definitions>";

	static Configuration Load()
	{
		EngineLoop.Reset();
		Configuration config = new GameObject("Config").AddComponent<Configuration>();
		config.DefinitionXMLName = new TextAsset(Xml);
		return config;
	}

	[Fact]
	public void ParsesObjectsAttributesChildrenLevelsAndMaps()
	{
		Definition def = Load().GetDefinitionByInternalKey("B");
		Assert.Equal(2, def.Id);
		Assert.Equal("50", def.GetAttributeValue("maxLife"));
		Assert.Equal("7", ((Definition)def.ChildObjectMap["actions"]).GetAttributeValue("power"));
		Assert.Equal("2", ((Dictionary<string, string>)def.AttributeMap["SummonList"])["SUE01"]);
		Assert.Equal("2", ((ObjectLevelDefinition)def.LevelArray[1]).LevelNum);
		Assert.Null(def.GetAttributeValue("missing"));
		Assert.Null(((ObjectLevelDefinition)def.LevelArray[0]).GetAttributeValue("missing"));
		Assert.False(((ObjectLevelDefinition)def.LevelArray[0]).HasAttribute("missing"));
	}

	[Fact]
	public void GetSpecificLevelHandlesLockedZeroAndPastTheLast()
	{
		Configuration config = Load();
		// Level 0 gives null and -1 gives a level numbered -1. Level 3, past B's two levels, falls
		// back to the last one (max life 70).
		Assert.Null(config.GetSpecificLevel("B", 0));
		Assert.Equal("-1", config.GetSpecificLevel("B", -1).LevelNum);
		Assert.Equal("60", config.GetSpecificLevel("B", 1).GetAttributeValue("maxLife"));
		Assert.Equal("70", config.GetSpecificLevel("B", 3).GetAttributeValue("maxLife"));
	}

	[Fact]
	public void FilterByAttributeMapOrdersByIdIgnoresCaseAndExcludesMissing()
	{
		Configuration config = Load();
		// An empty filter returns every object by id: D 0, A 1, B 2, C 3. "MAP" matches both "map"
		// and "Map", and D, lacking the attribute, is left out.
		Assert.Equal(new[] { "D", "A", "B", "C" }, Keys(config.filterByAttributeMap(new Dictionary<string, string>())));
		Dictionary<string, string> map = new Dictionary<string, string>();
		map.Add("type", "MAP");
		Assert.Equal(new[] { "A", "B" }, Keys(config.filterByAttributeMap(map)));
	}

	[Fact]
	public void SortDictOrdersByValue()
	{
		Dictionary<string, float> dict = new Dictionary<string, float>();
		dict.Add("x", 3f);
		dict.Add("y", 1f);
		dict.Add("z", 2f);
		// Keys come back ascending by value: y 1, z 2, x 3.
		Assert.Equal(new List<string> { "y", "z", "x" }, Load().SortDict(dict));
	}

}
