using UnityEngine;

/// <summary>
/// One coin package of the shop popup: its icon, name, coins and price from PackageConfiguration.
/// </summary>
public class ShopPackage : MonoBehaviour
{
	private const string KEY_NAME = "name";
	private const string KEY_ICON = "icon";
	private const string KEY_COINS = "coins";
	private const string KEY_PRICE = "price";
	
	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel coinLabel;
	[SerializeField]
	private UILabel priceLabel;
	
	private Definition def;
	
	public void SetupPackage(string key, int index)
	{
		def = Manager.PackageConfig.GetDefinitionByInternalKey(key);
		
		// named by its place so that the package table keeps the packages in order
		name = "Package" + index.ToString("00");
		
		icon.spriteName = def.GetAttributeValue(KEY_ICON);
		icon.MakePixelPerfect();
		nameLabel.text = Localization.instance.Get(def.GetAttributeValue(KEY_NAME));
		coinLabel.text = def.GetAttributeValue(KEY_COINS);
		priceLabel.text = def.GetAttributeValue(KEY_PRICE);
	}
}
