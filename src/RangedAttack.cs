using UnityEngine;

public class RangedAttack : UnitAction
{
	// Hits in one combo: the count starts over after the last.
	[SerializeField] private int maxCombo = 3;
	
	private int combo;
	
	public int Combo
	{
		get { return combo; }
	}
	
	public void AccumulateCombo()
	{
		combo = (combo + 1) % maxCombo;
	}
	
	public override void ClearTarget()
	{
		base.ClearTarget();
		combo = 0;
	}
}
