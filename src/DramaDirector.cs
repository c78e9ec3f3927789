using UnityEngine;

/// <summary>
/// Finds the units that the tutorial and hints point at.
/// </summary>
public class DramaDirector : MonoBehaviour
{
	public const string NAME_HERO = "HERO";
	
	/// <summary>
	/// The hero for "HERO", else the active unit object of that name.
	/// </summary>
	public GameObject GetUnitGameObjectByNameString(string nameString)
	{
		if (nameString == NAME_HERO)
		{
			return ((Hero)FindObjectOfType(typeof(Hero))).gameObject;
		}
		return GameObject.Find(nameString);
	}
}
