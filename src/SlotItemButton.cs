using UnityEngine;
using System;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// An in-game item button; the buttons are ordered by their slot index.
/// </summary>
public class SlotItemButton : MonoBehaviour, IComparable
{
	private const string KEY_ICON = "icon";
	
	#region Fields
	[SerializeField] private int slotIndex;
	[SerializeField] private UISprite itemIcon;
	// The lock on the slot's frame, outside the button.
	[SerializeField] private UISprite lockIcon;
	[SerializeField] private UISprite coolDownLayer;
	
	private string itemKey;
	private ItemControl itemControl;
	private float maxCDTime;
	private bool isDisabled;
	#endregion
	
	#region Properties
	public string ItemKey
	{
		get { return itemKey; }
	}
	
	// The item control that handles the presses, while it runs.
	public ItemControl ItemControl
	{
		get { return itemControl; }
		set { itemControl = value; }
	}
	
	public float MaxCDTime
	{
		get { return maxCDTime; }
		set { maxCDTime = value; }
	}
	#endregion
	
	public void SetupButton(Definition data)
	{
		itemKey = data.Key;
		itemIcon.spriteName = data.GetAttributeValue(KEY_ICON);
		lockIcon.enabled = false;
		DisableButton(false);
	}
	
	// A slot without an item shows its lock; the button leaves the item control.
	public void LockButton()
	{
		lockIcon.enabled = true;
		gameObject.SetActive(false);
	}
	
	public void DisableButton(bool disable)
	{
		isDisabled = disable;
		collider.enabled = !disable;
		itemIcon.color = disable ? Color.gray : Color.white;
	}
	
	// The layer covers the part of the button that is still cooling down.
	public void UpdateCoolDownLayer(float coolDown)
	{
		coolDownLayer.enabled = coolDown > 0;
		coolDownLayer.transform.localScale = new Vector3(1f, coolDown / maxCDTime, 1f);
	}
	
	void OnClick()
	{
		if (!isDisabled && itemControl != null)
			itemControl.PressedItemButton(itemKey);
	}
	
	public int CompareTo(object other)
	{
		return slotIndex.CompareTo(((SlotItemButton)other).slotIndex);
	}
}
