/*
 * Fills one daily-reward cell from a gift Definition: a localized day label with the definition
 * key as its format argument, an optional reward icon and amount, and an icon tint that marks
 * highlighted days.
 */
using UnityEngine;

public class DailyRewardContent : MonoBehaviour
{
	public const string KEY_IMAGE_AWARD = "daily_bar_5";
	public const string KEY_IMAGE_AWARD_HIGHLIGHT = "daily_bar_5_glow";
	private const float DRAW_REWARD_Y = -60f;	
	private const float DRAW_REWARD_COOKIE = -10f;
	private const float DRAW_REWARD_GEMS = -120f;
		
	[SerializeField]
	private UISprite awardGlowImage;
	
	[SerializeField]
	private UISprite gemsImage;
	
	[SerializeField]
	private UISysFontLabel awardGems;
	
	[SerializeField]
	private UISysFontLabel awardDay;
	
	public void SetupContent(Definition giftDef, bool highLight)
	{
		bool isCenter = false;
		Localization local = Localization.instance;
		
		this.awardDay.Text = string.Format(local.Get("txt_Day"), giftDef.Key);
								
		// The reward is shown when Gems or Cookies is a nonzero integer, and Gems wins when both
		// are. For example, Gems "0" with Cookies "50" shows 50. In this branch the definition
		// must also have an "Icon" entry.
		if((giftDef.AttributeMap.ContainsKey("Gems") && int.Parse(giftDef.GetAttributeValue("Gems")) != 0) ||
			(giftDef.AttributeMap.ContainsKey("Cookies") && int.Parse(giftDef.GetAttributeValue("Cookies")) != 0))
		{
			this.gemsImage.spriteName = (string)giftDef.AttributeMap["Icon"];
			this.gemsImage.MakePixelPerfect();
			
			this.gemsImage.enabled = true;
			this.awardGems.enabled = true;
			
			if(giftDef.AttributeMap.ContainsKey("Gems") && int.Parse(giftDef.GetAttributeValue("Gems")) != 0)
			{
				this.awardGems.Text = (string)giftDef.AttributeMap["Gems"];
			}
			else
			{
				this.awardGems.Text = (string)giftDef.AttributeMap["Cookies"];
			}
		}
		else
		{						
			isCenter = true;
			
			this.gemsImage.enabled = false;
			this.awardGems.enabled = false;			
		}
		
		// Cells that are not highlighted get a 50% grey tint; highlighted cells keep full colour.
		if(!highLight)
		{
			this.gemsImage.color = new Color(0.5f, 0.5f, 0.5f,1.0f);
		}
		else
		{
			this.gemsImage.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		}
	}
}
