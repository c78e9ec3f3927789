/*
 * Fills the item slot buttons from the selected profile when the state is entered. The PVE mode
 * reads slot list 0 and every other mode reads list 1. The buttons under the "ItemControl" object
 * are sorted, button i is set up with the definition for the i-th key, and any buttons beyond the
 * key count are locked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Setup Item UI")]
	public class ItemSetup : FsmStateAction
	{
        public ItemSetup()
		{
		}

		override public void Reset()
        {
        }

        public override void OnEnter()
        {
		    UserProfileManager profileManager = Manager.UserProfileManager;
            ItemConfiguration itemData = Manager.ItemConfig;

            SlotItemButton[] buttons = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();
            Array.Sort(buttons);

		    UserProfile profile = profileManager.GetSelectedProfile();
		    GamePlayMode gamePlayMode = profile.GameMode;
            List<string> itemKeys = profile.SlotItemKey[(gamePlayMode==GamePlayMode.PVE) ? 0 : 1];

            Array.Sort(buttons);
            // With 2 keys and 4 buttons, buttons 0 and 1 are set up and buttons 2 and 3 are
            // locked.
            for (int i=0; i<buttons.Length; i++) {
                if (itemKeys.Count>i) {
					Definition data = itemData.GetDefinitionByInternalKey(itemKeys[i]);
                    buttons[i].SetupButton(data);
                } else
                    buttons[i].LockButton();
            }

            Debug.Log("Finish load ItemSetup ");
        }
    }
}
