/*
 * Hero upgrade tab: model buttons for every auto hero, tagged Hero for the profile's selected hero
 * and AutoHero for the rest, then an icon button per special skill listed in the profile's SP
 * levels, at the level saved there.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeHero : UpgradeCreature {
	protected override UpgradeTab Tab {
		get { return UpgradeTab.Hero; }
	}

	// 英雄 (選擇的英雄, 其他為自動英雄) 與技能
	protected override void AddButtons (UIPanel uiPanel) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		string selectedHero = Manager.UserProfileManager.GetSelectedHero();

		List<Definition> heroList = Manager.ArmyUnitConfig.GetAutoHeroList().ArrayToList();
		for (int i=0; i<heroList.Count; i++) {
			PurchaseType type = (heroList[i].Key == selectedHero) ? PurchaseType.Hero : PurchaseType.AutoHero;
			AddModelButton(uiPanel, type, Manager.ArmyUnitConfig, heroList[i], int.Parse(profile.GetCurrentLevel(Manager.ArmyUnitConfig, heroList[i].Key).LevelNum));
		}

		// Iterating a copy keeps the loop valid even if profile.SPLevel changes during button
		// setup.
		Dictionary<string, ObjectLevelDefinition> levelList = new Dictionary<string, ObjectLevelDefinition>(profile.SPLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in levelList) {
			AddIconButton(uiPanel, PurchaseType.SpecialSkill, Manager.SpConfig, Manager.SpConfig.GetDefinitionByInternalKey(pair.Key), int.Parse(pair.Value.LevelNum));
		}
	}
}
