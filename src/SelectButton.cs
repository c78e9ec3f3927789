/*
 * A selection button bound to one Definition. SetupButton stores the definition and shows its name
 * and icon. OnClick forwards the press to pressHandler, and LockButton dims or restores the
 * button. inSlot is set by the owning list and read when it refreshes.
 */
using UnityEngine;

public class SelectButton : MonoBehaviour {
	
	public delegate void PressHandler(SelectButton selectButton);
	
	public PressHandler pressHandler;
	
	private Definition def;
	
	[SerializeField] private UILabel selectName;
	[SerializeField] private UILabel[] labels;
	[SerializeField] private UISprite attributeIcon;
	[SerializeField] private UISprite background;
	
	/// <summary>
	/// Assigned only in SetupButton, so SetupButton must run before LockButton.
	/// </summary>
	private UIImageButton imageButton;
		
	public bool inSlot;
	
	public UILabel[] Labels
	{
		get
		{
			return labels;
		}
	}
	
	public Definition Def
	{
		get
		{
			return def;
		}
		set
		{
			def = value;
		}
	}
	
	public UISprite AttributeIcon
	{
		get 
		{
			return attributeIcon;
		}
		set
		{
			attributeIcon = value;
		}
	}
	
	public void SetupButton(Definition def)
	{
		this.def = def;
		selectName.text = def.GetAttributeValue("name");
		
		imageButton = GetComponent<UIImageButton>();
		// The icon serves as the normal, hover and pressed sprite, so the image does not change
		// when touched.
		imageButton.normalSprite = def.GetAttributeValue("icon");
		imageButton.hoverSprite = imageButton.normalSprite;
		imageButton.pressedSprite = imageButton.normalSprite;
		imageButton.target.spriteName = imageButton.normalSprite;
		imageButton.target.MakePixelPerfect();
	}
	
	public void OnClick()
	{
		// pressHandler must be assigned before the first click, or this call throws.
		pressHandler(this);
	}

	public void LockButton(bool isLock)
	{
		if(isLock)
		{
			// A locked button shows its background and icon at 30% alpha; unlocking restores
			// white.
			background.color = new Color(1f, 1f, 1f, .3f);
			imageButton.target.color = new Color(1f, 1f, 1f, .3f);
		}
		else
		{
			background.color = Color.white;
			imageButton.target.color = Color.white;
		}
	}

}
