/// <summary>
/// Configuration kinds; a configuration's Awake stores its own kind in configType.
/// </summary>
public enum ConfigType
{
	Game,
	Level,
	EnvUnit,
	ArmyUnit,
	SpecialAttack,
	Item,
	Dungeon,
	Package,
	Gift,
	Popup,
	Tutorial,
	Storyboard,
	Achievement,
}
