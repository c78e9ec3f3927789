using UnityEngine;

public class BossAction : UnitAction
{
	// Whether the boss attacks on the hero's floor.
	[SerializeField] private bool chaseHeroFloor;
	
	public bool ChaseHeroFloor
	{
		get { return chaseHeroFloor; }
	}
}
