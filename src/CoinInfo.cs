using UnityEngine;

/// <summary>
/// Shows the selected profile's gems and coins. SetupCoinAnimation counts the shown values
/// from the given ones to the profile's over the animation time.
/// </summary>
public class CoinInfo : MonoBehaviour
{
	[SerializeField]
	private UILabel gemLabel;
	[SerializeField]
	private UILabel coinLabel;
	[SerializeField]
	private float animationTime = 1f;
	
	private int fromGems;
	private int fromCoins;
	private float elapsed;
	private bool animating = false;
	
	void Start()
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		ShowValues(profile.Gems, profile.Coins);
	}
	
	public void SetupCoinAnimation(int gems, int coins)
	{
		fromGems = gems;
		fromCoins = coins;
		elapsed = 0f;
		animating = true;
		ShowValues(gems, coins);
	}
	
	void Update()
	{
		if (!animating)
		{
			return;
		}
		
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / animationTime);
		ShowValues(Mathf.RoundToInt(Mathf.Lerp(fromGems, profile.Gems, t)), Mathf.RoundToInt(Mathf.Lerp(fromCoins, profile.Coins, t)));
		
		if (t >= 1f)
		{
			animating = false;
		}
	}
	
	private void ShowValues(int gems, int coins)
	{
		gemLabel.text = gems.ToString();
		coinLabel.text = coins.ToString();
	}
}
