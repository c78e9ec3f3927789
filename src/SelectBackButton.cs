/*
 * Steps the selection screens backward. The current tab is found in panelTabSeq, and if its panel
 * validates, slots are saved. Then the previous tab opens, or the upgrade menu scene loads if the
 * first tab was current. panelTabSeq and selectPanel are parallel arrays.
 */
using UnityEngine;

public class SelectBackButton : BackButton 
{
	public UITab[] panelTabSeq;
	public UITabHost tabHost;
	public SlotGroupControl slotGroup;
	public SelectPanel[] selectPanel;
	public UILabel titleLabel;
	
	// ----------------------------------------------------------------------------
	
	void Update()
	{
		// The Android back key takes the same step, but only when no popup is on top.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape) && Manager.PopupManager.NumOfPopupOnTop() == 0) {
			OnClick();
		}
	}
	
	public override void OnClick()
	{
		for(int i = panelTabSeq.Length-1; 0 <= i; i--)
		{
			if(tabHost.CurrentTab == panelTabSeq[i])
			{
				if(selectPanel[i].ValidateSelectPage())
				{
					slotGroup.SaveSlot();
					
					// True only at index 0. With tab 2 current, tab 1 opens and its title comes
					// from selectPanel[1].
					if(0 > i-1)
					{
						Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
					}
					else
					{
						tabHost.Click(panelTabSeq[i-1]);
						slotGroup.RefreshSlotGroup();
						selectPanel[i].Refresh();
						titleLabel.text = Localization.instance.Get(selectPanel[i-1].TitleKey);
						break;
					}
				}
				else
				{
					break;
				}
			}
		}
	}
	
	// ----------------------------------------------------------------------------
}
