using System.Collections.Generic;

/// <summary>
/// One stage level: which enemy stands at each preview position.
/// </summary>
public class LevelDefinition
{
	private const string KEY_DISPLAY_ENEMY	= "DisplayEnemy";
	
	private Dictionary<string, string> displayEnemy;
	
	public LevelDefinition(Definition levelDef)
	{
		displayEnemy = (Dictionary<string, string>)levelDef.AttributeMap[KEY_DISPLAY_ENEMY];
	}
	
	/// <summary>
	/// Position name to enemy unit key.
	/// </summary>
	public Dictionary<string, string> DisplayEnemy
	{
		get { return displayEnemy; }
	}
}
