using UnityEngine;

public class MightyAttack : UnitAction
{
	// A mighty attack that only checks for air units: it is not configured nor chosen as an attack.
	[SerializeField] private bool checkAirUnit;
	
	public bool CheckAirUnit
	{
		get { return checkAirUnit; }
	}
}
