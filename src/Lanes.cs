/// <summary>
/// The two lanes a Character can be in; GROUND is the default.
/// </summary>
public enum Lanes
{
	GROUND,
	AIR,
}
