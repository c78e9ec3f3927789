using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// One gift a calendar day from GiftConfiguration, days "1" to "7" in turn.
/// </summary>
public class DailyRewardManager : MonoBehaviour
{
	private const string KEY_AWARD_GIFT		= "AwardGift";
	private const string KEY_LAST_REWARD	= "LastDailyReward";
	private const string DATE_FORMAT		= "yyyy-MM-dd";
	private const int DAYS					= 7;
	
	/// <summary>
	/// The day of the last gift claimed (0 before the first).
	/// </summary>
	public int AwardGift
	{
		get { return PlayerPrefs.GetInt(KEY_AWARD_GIFT, 0); }
		set { PlayerPrefs.SetInt(KEY_AWARD_GIFT, value); }
	}
	
	public bool HasDailyReward()
	{
		string last = PlayerPrefs.GetString(KEY_LAST_REWARD, null);
		return last == null || DateTime.Today > DateTime.ParseExact(last, DATE_FORMAT, CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Claims the next day's gift into the profile and shows it.
	/// </summary>
	public void ShowDailyRewardPopup()
	{
		AwardGift = AwardGift % DAYS + 1;
		Definition giftDef = Manager.GiftConfig.GetDefinitionByInternalKey(AwardGift.ToString());
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		if (giftDef.AttributeMap.ContainsKey("Gems"))
		{
			profile.Gems += int.Parse(giftDef.GetAttributeValue("Gems"));
		}
		if (giftDef.AttributeMap.ContainsKey("Cookies"))
		{
			profile.Coins += int.Parse(giftDef.GetAttributeValue("Cookies"));
		}
		profile.SaveUserProfile();
		PlayerPrefs.SetString(KEY_LAST_REWARD, DateTime.Today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
		Manager.PopupManager.ShowPopup(PopupType.DailyReward, null, null);
	}
}
