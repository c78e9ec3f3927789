/*
 * Message popup that adds an optional picture, its background, a caption and a banner to the basic
 * popup. After the base setup, SetupUI enables each piece only when its attribute key is present
 * and reads sizes and positions from "x,y" strings parsed with the invariant culture; strings with
 * any other token count are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class MessagePopup : BasicPopup
{
	public const string ATTKEY_POPUP_IMAGE 		= "Image";
	public const string ATTKEY_POPUP_IMAGE_SCALE 	= "ImageScale";
	public const string ATTKEY_POPUP_IMAGE_POS 	= "ImagePosition";
	public const string ATTKEY_POPUP_IMAGEBG_POS 	= "ImageBGPosition";
	public const string ATTKEY_POPUP_IMAGE_TEXT 	= "ImageText";
	public const string ATTKEY_POPUP_IMAGE_TEXT_POS = "ImageTextPosition";
	public const string ATTKEY_POPUP_BANNER_VISIBLE = "BannerVisible";
	public const string ATTKEY_POPUP_BANNER			= "Banner";
	public const string ATTKEY_POPUP_BANNER_TEXT 	= "BannerText";
	
	[SerializeField]
	protected UISprite image;
	[SerializeField]
	protected UISprite imageBG;
	[SerializeField]
	protected UILabel imageText;
	
	[SerializeField]
	protected UISprite banner;
	[SerializeField]
	protected UILabel bannerText;

	public override void SetupUI(Hashtable pAttributeHash)
	{
		base.SetupUI(pAttributeHash);
		
		if (image)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE))
			{
				image.spriteName = (string)pAttributeHash[ATTKEY_POPUP_IMAGE];
				// MakePixelPerfect runs before the scale key is read, so an explicit scale
				// replaces the pixel-perfect size.
				image.MakePixelPerfect();
				image.enabled = true;
				if (imageBG) {
					imageBG.enabled = true;
				}
				
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_SCALE))
				{
					string[] Token = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_SCALE]).Split(',');
					if (Token.Length == 2) {
						image.transform.localScale = new Vector3(float.Parse(Token[0], CultureInfo.InvariantCulture), float.Parse(Token[1], CultureInfo.InvariantCulture), 1);
					}
				}
				
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_POS))
				{
					string[] Token = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_POS]).Split(',');
					if (Token.Length == 2) {
						// The image sits at z -3 and its background at z -2 on the same x,y, so
						// one position key moves both.
						image.transform.localPosition = new Vector3(float.Parse(Token[0], CultureInfo.InvariantCulture), float.Parse(Token[1], CultureInfo.InvariantCulture), -3);
						if (imageBG) {
							imageBG.transform.localPosition = new Vector3(float.Parse(Token[0], CultureInfo.InvariantCulture), float.Parse(Token[1], CultureInfo.InvariantCulture), -2);
						}
					}
				}
			}
			
			// Read after the image position, so this key overrides the background placement; it is
			// only considered when the image widget exists.
			if (imageBG && pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGEBG_POS))
			{
				string[] Token = ((string)pAttributeHash[ATTKEY_POPUP_IMAGEBG_POS]).Split(',');
				if (Token.Length == 2) {
					imageBG.transform.localPosition = new Vector3(float.Parse(Token[0], CultureInfo.InvariantCulture), float.Parse(Token[1], CultureInfo.InvariantCulture), -2);
				}
			}
			
			// The caption is handled only inside the image block and keeps its previous text when
			// ImageText is absent.
			if (imageText) {
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_TEXT))
				{
					imageText.text = (string)pAttributeHash[ATTKEY_POPUP_IMAGE_TEXT];
					imageText.enabled = true;
				}
				
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_TEXT_POS))
				{
					string[] Token = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_TEXT_POS]).Split(',');
					if (Token.Length == 2) {
						imageText.transform.localPosition = new Vector3(float.Parse(Token[0], CultureInfo.InvariantCulture), float.Parse(Token[1], CultureInfo.InvariantCulture), -3);
					}
				}
			}
		}
		
		if (banner) {
			// BannerVisible goes through bool.Parse, so it accepts "True" or "false" in any letter
			// case and throws on other text; a missing key or false hides both banner and text.
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER_VISIBLE) && bool.Parse((string)pAttributeHash[ATTKEY_POPUP_BANNER_VISIBLE]) == true)
			{
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER))
				{
					banner.spriteName = (string)pAttributeHash[ATTKEY_POPUP_BANNER];
					banner.MakePixelPerfect();
					banner.enabled = true;
				}
				
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER_TEXT))
				{
					bannerText.text = (string)pAttributeHash[ATTKEY_POPUP_BANNER_TEXT];
					bannerText.enabled = true;
				}
			} else {
				banner.enabled = false;
				bannerText.enabled = false;
			}
			
		}
	}
}  //  MessagePopup
