using UnityEngine;

/// <summary>
/// The units of the player's side that the battle refers to.
/// </summary>
public class UnitManager : MonoBehaviour
{
	[SerializeField] private Hero summonedHero;
	[SerializeField] private Unit homePortal;
	
	public Hero SummonedHero
	{
		get { return summonedHero; }
		set { summonedHero = value; }
	}
	
	public Unit HomePortal
	{
		get { return homePortal; }
		set { homePortal = value; }
	}
}
