// Stand-in for NGUI's NGUITools: adding children and sprites, finding a component up the hierarchy.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject());
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, (GameObject)Object.Instantiate(prefab));
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// The sprite goes on a new child of the object.
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	// The first T on the object or one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}
}
