/*
 * Static GameObject helpers: reparent, destroy one component by type, destroy every child; Unity
 * defers Object.Destroy, so iterating children while destroying stays valid.
 */
using UnityEngine;
using System;

public class Radical
{
	public static void SetParent(GameObject child, GameObject parent)
	{
		child.transform.parent = parent.transform;
	}
	
	public static void RemoveComponent(GameObject go, Type type)
	{
		UnityEngine.Object.Destroy(go.GetComponent(type));
	}
	
	public static void DestroyChildren(Transform parent)
	{
		foreach (Transform child in parent)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}
}
