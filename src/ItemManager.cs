using UnityEngine;
using System.Collections;

public class ItemManager : MonoBehaviour
{
	private const string ITEM_PREFAB_PATH = "Prefabs/Items/";
	
	// Puts the item's object into the battle; false when the item has no object.
	public bool UseSlotItem(string itemKey, Hashtable args)
	{
		GameObject prefab = Resources.Load(ITEM_PREFAB_PATH + itemKey, typeof(GameObject)) as GameObject;
		if (prefab == null)
			return false;
		
		GameObject itemObject = (GameObject)Instantiate(prefab);
		itemObject.transform.parent = transform;
		itemObject.GetComponent<Item>().Setup(itemKey, args);
		return true;
	}
}
