using UnityEngine;
using System.Collections.Generic;

public class SummoningSpell : UnitAction
{
	// Where the unit summons, and how near it must come.
	[SerializeField] private Transform marker;
	[SerializeField] private float markerRange = 10f;
	
	private List<string> summonKeys = new List<string>();
	
	// The keys of the units to summon, one entry per unit.
	public List<string> SummonKeys
	{
		get { return summonKeys; }
	}
	
	public bool ReachedMarker
	{
		get { return Mathf.Abs(transform.position.x - marker.position.x) <= markerRange; }
	}
	
	public void AddSummonKey(string key)
	{
		summonKeys.Add(key);
	}
}
