/// <summary>
/// Purchase kinds; UpgradeCreature and UpgradeHero tag each upgrade button they create with one.
/// </summary>
public enum PurchaseType
{
	Unit,
	Hero,
	AutoHero,
	Base,
	SpecialSkill,
	Support,
	Item,
}
