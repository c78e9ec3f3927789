using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the actions of a unit share: their strength, their buffs, the target they hold and their cooldown.
/// </summary>
public class UnitAction : MonoBehaviour
{
	#region Fields
	// Seconds to cool down between two uses.
	public float interval = 1f;
	
	[SerializeField] private float power;
	[SerializeField] private float criticalRate;
	
	private List<BuffData> buffDataList = new List<BuffData>();
	private Unit target;
	private float coolDownTime;
	#endregion
	
	#region Properties
	public float Power
	{
		get { return power; }
		set { power = value; }
	}
	
	public float CriticalRate
	{
		get { return criticalRate; }
		set { criticalRate = value; }
	}
	
	public List<BuffData> BuffDataList
	{
		get { return buffDataList; }
		set { buffDataList = value; }
	}
	
	public Unit Target
	{
		get { return target; }
		set { target = value; }
	}
	
	public bool HasTarget
	{
		get { return target != null; }
	}
	
	// Ready once the interval has cooled down since the last use; a switched-off action is never ready.
	public bool CanAttack
	{
		get { return enabled && coolDownTime >= interval; }
	}
	
	public virtual bool NeedToUse
	{
		get { return HasTarget && CanAttack; }
	}
	#endregion
	
	public virtual void ClearTarget()
	{
		target = null;
	}
	
	public void CoolDown(float deltaTime)
	{
		coolDownTime += deltaTime;
	}
	
	// Starts the cooldown over, after the action has been used.
	public void ResetCooldown()
	{
		coolDownTime = 0;
	}
}
