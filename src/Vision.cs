using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The sight area of a unit: keeps the units of the watched tag that are inside its trigger.
/// </summary>
public class Vision : MonoBehaviour
{
	[SerializeField] private string targetTag = "Enemy";
	
	private List<Unit> targets = new List<Unit>();
	
	// True while a unit of the watched tag is in sight.
	public bool HasRightTarget
	{
		get
		{
			targets.RemoveAll(target => target == null);
			return targets.Count > 0;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		Unit unit = other.GetComponent<Unit>();
		if (unit != null && other.tag == targetTag && !targets.Contains(unit))
			targets.Add(unit);
	}
	
	void OnTriggerExit(Collider other)
	{
		targets.Remove(other.GetComponent<Unit>());
	}
}
