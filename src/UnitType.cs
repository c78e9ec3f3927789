/// <summary>
/// Four unit kinds, from SummonHero to Boss.
/// </summary>
public enum UnitType
{
	SummonHero,
	SummonUnit,
	EnemyUnit,
	Boss,
}
