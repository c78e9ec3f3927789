using UnityEngine;

/// <summary>
/// An image button with a label: its target sprite shows the normal, hover or pressed sprite
/// as NGUI's OnHover and OnPress messages come in.
/// </summary>
public class UIEnhancedImageButton : UIImageButton
{
	public UILabel lable;
	
	void OnHover(bool isOver)
	{
		if (enabled && target != null)
		{
			target.spriteName = isOver ? hoverSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}
	
	void OnPress(bool pressed)
	{
		if (enabled && target != null)
		{
			target.spriteName = pressed ? pressedSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}
}
