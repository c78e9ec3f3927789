/*
 * Holds the key and arguments an item was used with. Setup fills them in after instantiation, and
 * DestroyItem removes the whole game object.
 */
using UnityEngine;
using System.Collections;

public class Item : MonoBehaviour
{
	private string itemKey;
	private Hashtable args = new Hashtable();
	
	public string ItemKey
	{
		get { return itemKey; }
	}
	
	// The arguments it was used with (ItemArgsKey -> value).
	public Hashtable Args
	{
		get { return args; }
	}
	
	public void Setup(string key, Hashtable arguments)
	{
		itemKey = key;
		args = arguments;
	}
	
	public void DestroyItem()
	{
		Destroy(gameObject);
	}
}
