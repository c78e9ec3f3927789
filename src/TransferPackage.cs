using UnityEngine;

/// <summary>
/// One gem-to-coin transfer of the transfer popup. A click hands its gems and coins to the popup's handler,
/// then exchanges them in the selected profile when the gems are there (saved), and gives the gems back when short.
/// </summary>
public class TransferPackage : MonoBehaviour
{
	private const string KEY_GEMS = "gems";
	private const string KEY_COINS = "coins";
	
	public delegate void TransferHandler(int gemNum, int coinNum);
	
	[SerializeField]
	private UILabel gemLabel;
	[SerializeField]
	private UILabel coinLabel;
	
	private int gemNum;
	private int coinNum;
	private TransferHandler transferHandler;
	
	public void SetupPackage(Definition def, Transform parent, TransferHandler handler)
	{
		transform.parent = parent;
		transform.localScale = Vector3.one;
		name = def.Key;
		
		gemNum = int.Parse(def.GetAttributeValue(KEY_GEMS));
		coinNum = int.Parse(def.GetAttributeValue(KEY_COINS));
		gemLabel.text = gemNum.ToString();
		coinLabel.text = coinNum.ToString();
		
		transferHandler = handler;
		parent.GetComponent<UITable>().repositionNow = true;
	}
	
	void OnClick()
	{
		transferHandler(gemNum, coinNum);
		
		UpgradeManager upgradeMgr = Manager.UpgradeManager;
		if (upgradeMgr.Purchase(BuyUnit.Gems, gemNum) < 0)
		{
			upgradeMgr.Purchase(BuyUnit.Gems, -gemNum);
		}
		else
		{
			upgradeMgr.Purchase(BuyUnit.Coins, -coinNum);
			Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
		}
	}
}
