using UnityEngine;
using System.Collections;

public class Unit : MonoBehaviour
{
	#region Fields
	[SerializeField] private bool isVisible = true;
	
	private string summonKey;
	private int summonLevel;
	#endregion
	
	#region Properties
	public bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}
	
	// The key and level the unit was summoned with (its definition in the army unit configuration).
	public string SummonKey
	{
		get { return summonKey; }
		set { summonKey = value; }
	}
	
	public int SummonLevel
	{
		get { return summonLevel; }
		set { summonLevel = value; }
	}
	#endregion
	
	// The unit dies: its root (the parent holding the unit, its HUD and FSM) is removed once the duration is over.
	public void GoToHell(float duration)
	{
		StartCoroutine(DestroyAfter(duration));
	}
	
	IEnumerator DestroyAfter(float duration)
	{
		yield return new WaitForSeconds(duration);
		
		Destroy(transform.parent != null ? transform.parent.gameObject : gameObject);
	}
}
