/*
 * A unit with hit points, a lane, a move speed and item drop tables, whose movement is gated by a
 * frozen flag. TriggerFreezeUnit sets that flag and also switches every UnitAction on the same
 * object off, or back on when unfreezing. The skeleton animation is looked up lazily and kept once
 * found.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : Unit
{
	public enum Direction
	{
		None,
		Forward,
		Backward,
	}
	
	#region Fields
	[SerializeField] private float maxHp;
	[SerializeField] private float hp;
	[SerializeField] private Lanes lane = Lanes.GROUND;
	[SerializeField] private float moveSpeed;
	[SerializeField] private float resistCritical;
	
	private Dictionary<string, float> itemList = new Dictionary<string, float>();
	private Dictionary<string, Dictionary<string, string>> basicItemDict = new Dictionary<string, Dictionary<string, string>>();
	private Direction moveDirection = Direction.None;
	private SkeletonAnimation charAnimation;
	private bool isFrozen;
	#endregion
	
	#region Properties
	public float MaxHp
	{
		get { return maxHp; }
		set { maxHp = value; }
	}
	
	public float Hp
	{
		get { return hp; }
		set { hp = value; }
	}
	
	public Lanes Lane
	{
		get { return lane; }
		set { lane = value; }
	}
	
	public float MoveSpeed
	{
		get { return moveSpeed; }
		set { moveSpeed = value; }
	}
	
	public float ResistCritical
	{
		get { return resistCritical; }
		set { resistCritical = value; }
	}
	
	// Item key -> drop chance.
	public Dictionary<string, float> ItemList
	{
		get { return itemList; }
		set { itemList = value; }
	}
	
	// "Coins", "Gems", "MP" -> their attributes.
	public Dictionary<string, Dictionary<string, string>> BasicItemDict
	{
		get { return basicItemDict; }
		set { basicItemDict = value; }
	}
	
	// A frozen unit does not move.
	public Direction MoveDirection
	{
		get { return moveDirection; }
		// While frozen, any direction set here is stored as None, so nothing can restart movement
		// until TriggerFreezeUnit(false) clears the flag.
		set { moveDirection = isFrozen ? Direction.None : value; }
	}
	
	public SkeletonAnimation CharAnimation
	{
		get
		{
			// Cached after the first successful lookup; if the component is missing, the search
			// runs again on each read.
			if (charAnimation == null)
				charAnimation = GetComponent<SkeletonAnimation>();
			return charAnimation;
		}
	}
	#endregion
	
	// Freezes the unit in place: it stops moving and its actions are switched off until it is unfrozen.
	public void TriggerFreezeUnit(bool freeze)
	{
		isFrozen = freeze;
		// Unfreezing leaves the direction at None, so movement resumes only once something sets
		// MoveDirection again.
		if (freeze)
			moveDirection = Direction.None;
		
		foreach (UnitAction action in GetComponents<UnitAction>())
		{
			action.enabled = !freeze;
		}
	}
}
