using UnityEngine;

/// <summary>
/// The heroes' special skills. A skill's strength is the sum over its damage keys of the level's
/// damage times the skill's hit count of the same index.
/// </summary>
public class SpecialAttackConfiguration : Configuration, IConfiguration
{
	public TextAsset spDefinitionXmlName;
	
	public string[] KEY_ATTACK_DAMAGE		= { "damage", "splashDamage" };
	public string[] KEY_ATTACK_HIT_COUNT	= { "hitCount", "splashHitCount" };
	
	void Awake()
	{
		this.configType = ConfigType.SpecialAttack;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.spDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
}
