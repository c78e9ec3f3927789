using UnityEngine;

public class HealingSpell : UnitAction
{
	private Unit owner;
	
	// Needed when the ally it holds is hurt.
	public override bool NeedToUse
	{
		get
		{
			Character ally = Target as Character;
			return ally != null && ally.Hp < ally.MaxHp;
		}
	}
	
	// True while an action of another unit, other than a heal, holds the healer as its target.
	public bool IsBeingWatched
	{
		get
		{
			if (owner == null)
				owner = GetComponent<Unit>();
			
			foreach (UnitAction action in FindObjectsOfType(typeof(UnitAction)))
			{
				if (!(action is HealingSpell) && action.Target == owner)
					return true;
			}
			return false;
		}
	}
}
