/*
 * Steps the selection screens forward, mirroring the back button. When the current tab's panel
 * validates, slots are saved and the next tab opens with its title. After the last tab, the game
 * loads PlayGame in PVE mode and Lobby otherwise. Start shows the first panel's title.
 */
using UnityEngine;

public class SelectContinueButton : ContinueButton 
{
	public UITab[] panelTabSeq;
	public UITabHost tabHost;
	public SlotGroupControl slotGroup;
	public SelectPanel[] selectPanel;
	public UILabel titleLabel;
	
	// ----------------------------------------------------------------------------
	
	void Start()
	{
		titleLabel.text = Localization.instance.Get(selectPanel[0].TitleKey);
	}
	
	// ----------------------------------------------------------------------------
	
	public override void OnClick()
	{
		for(int i = 0; i < panelTabSeq.Length; i++)
		{
			if(tabHost.CurrentTab == panelTabSeq[i])
			{
				if(selectPanel[i].ValidateSelectPage())
				{
					slotGroup.SaveSlot();
					
					// True only at the last index: with three tabs, i = 2 gives 2 < 3.
					if(panelTabSeq.Length-1 < i+1)
					{
						if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
						{
							Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
						}
						else
						{
							Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Lobby);
						}
					}
					else
					{
						tabHost.Click(panelTabSeq[i+1]);
						slotGroup.RefreshSlotGroup();
						titleLabel.text = Localization.instance.Get(selectPanel[i+1].TitleKey);
						selectPanel[i].Refresh();
						// break stops the scan once a step has been taken, so only one tab advance
						// happens per click.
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
