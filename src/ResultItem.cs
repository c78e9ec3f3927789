using UnityEngine;

/// <summary>
/// A cell of the result popup's item table: the icon of an item picked up in the battle.
/// </summary>
public class ResultItem : MonoBehaviour
{
	[SerializeField]
	private UISprite itemIcon;
	
	public UISprite ItemIcon
	{
		get { return itemIcon; }
	}
}
