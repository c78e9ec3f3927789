/*
 * Lists the selected profile's items in the upgrade panel: before-game item keys first, then
 * in-game ones, each becoming an icon button whose definition is looked up by key in the item
 * configuration.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeItem : UpgradeCreature {
	protected override UpgradeTab Tab {
		get { return UpgradeTab.Item; }
	}

	// 道具: 戰前道具與戰鬥道具
	protected override void AddButtons (UIPanel uiPanel) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		List<string> itemKeys = new List<string>(profile.BeforeGameItemQty.Keys);
		itemKeys.AddRange(profile.InGameItemQty.Keys);
		for (int i=0; i<itemKeys.Count; i++) {
			AddIconButton(uiPanel, PurchaseType.Item, Manager.ItemConfig, Manager.ItemConfig.GetDefinitionByInternalKey(itemKeys[i]), 0);
		}
	}
}
