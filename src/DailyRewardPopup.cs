/*
 * Fills every reward cell from Manager.GiftConfig without calling the base SetupUI, so
 * attribute-driven title, message and button settings are not applied.
 */
using UnityEngine;
using System.Collections;

public class DailyRewardPopup : BasicPopup
{
	[SerializeField] DailyRewardContent[] dailyRewardContentList;
	
	Definition def;
	Configuration config;
	
	public override void SetupUI (Hashtable pAttributeHash)
	{
		for(int i = 0; i < dailyRewardContentList.Length; i++)
		{
			// Cell i shows definition key i+1 and is highlighted when AwardGift exceeds i. For
			// example, AwardGift 3 highlights cells 0–2, which are days 1–3.
			bool highLight = Manager.DailyRewardManager.AwardGift > i;
		
			Definition giftDef = Manager.GiftConfig.GetDefinitionByInternalKey((i+1).ToString());
			dailyRewardContentList[i].SetupContent(giftDef, highLight);
		}
		
	}
}
