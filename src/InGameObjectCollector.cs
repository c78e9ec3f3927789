using UnityEngine;

/// <summary>
/// Sits on the scene's PopupRoot and finds the UI objects that hints point at: a group under it, then an object in that group.
/// </summary>
public class InGameObjectCollector : MonoBehaviour
{
	public Camera mainUICamera;
	
	public GameObject GetUIObjectByNameString(string groupName, string objectName)
	{
		return transform.Find(groupName).Find(objectName).gameObject;
	}
}
