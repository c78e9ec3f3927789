/*
 * Checks the configurations the booted Manager exposes against the shipped data files. Army units
 * are sorted into typed lists, and attacks, buffs, levels, boss summons and drops are applied to
 * unit prefabs. Achievements, dungeon stages, environment units and localized popup settings are
 * checked too. Each test calls TestScene.Boot first so the configurations are loaded anew. Prefab
 * builds a bare unit for SetupConfig to fill, and CaptureLog lets a test read what a call wrote to
 * the console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

// The configurations the Manager object holds, read from the shipped data files.
public class ConfigurationTests
{
	/// <summary>
	/// Adds a SkeletonAnimation, one component per given action type, and the character component
	/// last. It returns that character, which already carries the attack components SetupConfig
	/// fills.
	/// </summary>
	static T Prefab<T>(params Type[] actions) where T : Character
	{
		GameObject go = new GameObject("Unit");
		go.AddComponent<SkeletonAnimation>();
		foreach (Type action in actions) go.AddComponent(action);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Swaps Console.Out for a StringWriter while the action runs and returns all that was written.
	/// The old writer is restored in finally, so a throwing action still leaves the console as it
	/// was.
	/// </summary>
	static string CaptureLog(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	#region ArmyUnitConfiguration
	[Fact]
	public void ArmyUnitsLoadIntoListsByUnitType()
	{
		TestScene.Boot();
		ArmyUnitConfiguration config = Manager.ArmyUnitConfig;

		// The full list keeps heroes, summonable units, enemies and the boss in file order, and
		// each typed list is a slice of it in that same order.
		Assert.Equal(new[] { "Hero1", "Hero2", "Hero3", "U01", "U02", "U03", "U04", "E01", "E02", "E03", "B01" }, Keys(config.GetArmyUnitList()));
		Assert.Equal(new[] { "Hero1", "Hero2", "Hero3" }, Keys(config.GetAutoHeroList()));
		Assert.Equal(new[] { "U01", "U02", "U03", "U04" }, Keys(config.GetSummonableUnitList()));
		Assert.Equal(new[] { "E01", "E02", "E03", "B01" }, Keys(config.GetEnemyUnitList()));
		// Matching ignores case, since "hero2" finds Hero2. Environment units such as PortalA are
		// not unit keys.
		Assert.True(config.IsUnitKey("hero2"));
		Assert.False(config.IsUnitKey("PortalA"));
		// Only U02 unlocks at level 3. A level where nothing unlocks gives an empty list, not
		// null.
		Assert.Equal(new[] { "U02" }, Keys(config.GetSummonUnitListByUnlockLevel(3)));
		Assert.Empty(config.GetSummonUnitListByUnlockLevel(2));
	}

	[Fact]
	public void SetupConfigGivesEachAttackItsPowerAndBuffs()
	{
		TestScene.Boot();
		Hero hero = Prefab<Hero>(typeof(MeleeAttack), typeof(PowerAttack), typeof(MightyAttack));
		MeleeAttack melee = hero.GetComponent<MeleeAttack>();

		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");	// a device whose decimals are written with a comma
		// Restoring the culture in finally keeps a failing setup from leaving later tests under
		// de-DE. The 0.1 critical rate asserted below shows the data is read the same under a
		// comma-decimal culture.
		try { Manager.ArmyUnitConfig.SetupConfig(Manager.ArmyUnitConfig.GetDefinitionByInternalKey("Hero1"), hero); }
		finally { CultureInfo.CurrentCulture = culture; }

		// Hero1 at no level: melee power 40, critical rate 0.1, interval 1. The other attacks are
		// checked only for power and interval.
		Assert.Equal(new[] { 40f, 0.1f, 1f }, new[] { melee.Power, melee.CriticalRate, melee.interval });
		Assert.Equal(new[] { 90f, 6f }, new[] { hero.GetComponent<PowerAttack>().Power, hero.GetComponent<PowerAttack>().interval });
		Assert.Equal(new[] { 150f, 12f }, new[] { hero.GetComponent<MightyAttack>().Power, hero.GetComponent<MightyAttack>().interval });
		// Hp starts equal to MaxHp, both 500.
		Assert.Equal(new[] { 500f, 500f, 2f, 120f, 0.1f }, new[] { hero.MaxHp, hero.Hp, hero.LifeRegenRate, hero.MoveSpeed, hero.ResistCritical });
		Assert.Equal(Lanes.GROUND, hero.Lane);

		Dictionary<string, BuffData> buffs = new Dictionary<string, BuffData>();
		// Dictionary.Add throws on a repeated name, so this loop also checks that an attack holds
		// each buff once.
		foreach (BuffData buff in melee.BuffDataList) buffs.Add(buff.name, buff);
		Assert.Equal(new[] { "CurrentHpBuff", "MaxHpBuff", "MoveSpeedBuff", "StopMoveBuff" }, new SortedSet<string>(buffs.Keys));
		BuffData stop = buffs["StopMoveBuff"];
		// Each buff carries the unit key as its id, plus value, length, chance, effect name and
		// anchor from the data.
		Assert.Equal(new object[] { "Hero1", 1f, 1.5f, 0.2f, "fx_stun", "Top" }, new object[] { stop.id, stop.value, stop.length, stop.chance, stop.visualEffectName, stop.visualEffectAnchor });
		Assert.Equal("Bottom", buffs["MoveSpeedBuff"].visualEffectAnchor);
		Assert.Equal(-50f, buffs["MaxHpBuff"].value);
		Assert.Equal(-10f, buffs["CurrentHpBuff"].value);
		// An attack with no buffs in the data gets an empty list rather than null.
		Assert.Empty(hero.GetComponent<PowerAttack>().BuffDataList);
	}

	[Fact]
	public void SetupConfigWithALevelTakesThatLevelsValuesAndSkin()
	{
		TestScene.Boot();
		Hero hero = Prefab<Hero>(typeof(MeleeAttack), typeof(PowerAttack), typeof(MightyAttack));

		// Level 2 overrides max life (500 to 600), move speed, critical resistance, each attack's
		// power, critical rate and interval, and the skin name.
		Manager.ArmyUnitConfig.SetupConfig(Manager.ArmyUnitConfig.GetDefinitionByInternalKey("Hero1"), hero, 2);

		MeleeAttack melee = hero.GetComponent<MeleeAttack>();
		PowerAttack power = hero.GetComponent<PowerAttack>();
		MightyAttack mighty = hero.GetComponent<MightyAttack>();
		Assert.Equal(new[] { 600f, 600f, 130f, 0.15f }, new[] { hero.MaxHp, hero.Hp, hero.MoveSpeed, hero.ResistCritical });
		Assert.Equal(new[] { 50f, 0.15f, 0.9f }, new[] { melee.Power, melee.CriticalRate, melee.interval });
		Assert.Equal(new[] { 110f, 0.15f, 5.5f }, new[] { power.Power, power.CriticalRate, power.interval });
		Assert.Equal(new[] { 180f, 0.1f, 11f }, new[] { mighty.Power, mighty.CriticalRate, mighty.interval });
		Assert.Equal("hero01_lv2", hero.GetComponent<SkeletonComponent>().initialSkinName);

		// A level without a value keeps the unit's own.
		Manager.ArmyUnitConfig.SetupConfig(Manager.ArmyUnitConfig.GetDefinitionByInternalKey("Hero1"), hero, 3);
		// Values that level 3 leaves out come back to Hero1's base, so the interval is 1 and not
		// level 2's 0.9. A second setup on the same hero therefore does not keep the earlier
		// level's values.
		Assert.Equal(new[] { 60f, 0.1f, 1f, 120f }, new[] { melee.Power, melee.CriticalRate, melee.interval, hero.MoveSpeed });
	}

	[Fact]
	public void SetupConfigGivesTheBossItsActionSummonsDropsAndBasicItems()
	{
		TestScene.Boot();
		// The boss is a plain Character, so this path needs no Hero. BossAction and SummoningSpell
		// are filled from the B01 entry.
		Character boss = Prefab<Character>(typeof(MeleeAttack), typeof(BossAction), typeof(SummoningSpell));

		Manager.ArmyUnitConfig.SetupConfig(Manager.ArmyUnitConfig.GetDefinitionByInternalKey("B01"), boss);

		Assert.Equal(new[] { 120f, 15f }, new[] { boss.GetComponent<BossAction>().Power, boss.GetComponent<BossAction>().interval });
		// A summon key repeated in the data gives repeated entries: E01 twice, then E02.
		Assert.Equal(new[] { "E01", "E01", "E02" }, boss.GetComponent<SummoningSpell>().SummonKeys.ToArray());
		// Drop items map to a float, while basic item attributes such as the coin amount stay
		// strings ("200").
		Assert.Equal(1f, boss.ItemList["I01"]);
		Assert.Equal(new[] { "Coins", "Gems" }, new SortedSet<string>(boss.BasicItemDict.Keys));
		Assert.Equal("200", boss.BasicItemDict["Coins"]["amount"]);
		Assert.Equal(0.5f, boss.ResistCritical);
	}

	[Fact]
	public void SetupConfigReportsAMissingAttributeInsteadOfThrowing()
	{
		TestScene.Boot();
		// Only maxLife and an empty actions object are given, so the other attributes SetupConfig
		// reads are absent.
		Definition unit = (Definition)new DefinitionParser().ParseObject(
			"<d><object name=\"X\" id=\"1\"><attribute name=\"maxLife\" value=\"10\"/><object name=\"actions\" id=\"1\"/></object></d>")
			.GetChildObjectMap()["X"];
		Character character = Prefab<Character>();
		character.MoveSpeed = 7f;

		// SetupConfig writes a "Missing attribute" line and carries on. Max life is still set from
		// the data (10), and the move speed already on the character (7) is kept.
		string log = CaptureLog(() => Manager.ArmyUnitConfig.SetupConfig(unit, character));

		Assert.Contains("Missing attribute", log);
		Assert.Equal(10f, character.MaxHp);
		Assert.Equal(7f, character.MoveSpeed);
	}
	#endregion

	[Fact]
	public void AchievementsListTheMapOnes()
	{
		TestScene.Boot();

		// CompleteMapList holds only the map achievements, in file order. Their stage attribute is
		// read back as a string.
		ArrayList maps = Manager.AchConfig.CompleteMapList;

		Assert.Equal(new[] { "MapDungeon1", "MapDungeon2" }, Keys(maps));
		Assert.Equal("20", ((Definition)maps[1]).GetAttributeValue(AchievementConfiguration.KEY_ACH_STAGE));
	}

	#region Other configurations
	[Fact]
	public void DungeonStagesLeadToTheirLevelsPointsAndDisplayEnemies()
	{
		TestScene.Boot();
		DungeonConfiguration dungeons = Manager.DungeonConfig;

		Assert.Equal(2, dungeons.GetTotalDungeons());
		// Levels are numbered across dungeons as (dungeon - 1) * 20 + stage, so dungeon 2, stage 3
		// is level 23. Each stage's point entry is a pair split by one comma.
		for (int d = 1; d <= 2; d++)
		{
			for (int s = 1; s <= 20; s++)
			{
				Assert.Equal((d - 1) * 20 + s, dungeons.GetStageLevel(d, s));
				Assert.Equal(2, ((string)dungeons.GetStagePointDefinition(d).AttributeMap[s.ToString()]).Split(',').Length);
			}
		}

		// Stage 20 of dungeon 1 is the level whose display enemy at Pos2 is B01. Level 1 has no
		// Pos3 key at all.
		LevelDefinition boss = Manager.LevelConfig.GetLevel(dungeons.GetStageLevel(1, 20));
		Assert.Equal("B01", boss.DisplayEnemy["Pos2"]);
		Assert.False(Manager.LevelConfig.GetLevel(1).DisplayEnemy.ContainsKey("Pos3"));
	}

	[Fact]
	public void EnvUnitsSplitTheBaseFromTheOthers()
	{
		TestScene.Boot();

		// The base unit is held on its own and is not repeated in EnvUnitList.
		Assert.Equal("PortalA", Manager.EnvUnitConfig.BaseDef.Key);
		Assert.Equal(new[] { "D01", "D02" }, Keys(Manager.EnvUnitConfig.EnvUnitList));
	}

	[Fact]
	public void MessageSettingsComeLocalizedWithoutChangingTheData()
	{
		TestScene.Boot();
		Localization.instance.currentLanguage = "English";

		// The hash is built in the language current at the call, so restart comes in English and
		// exit, fetched after the switch, in French.
		Hashtable restart = Manager.PopupConfig.GetMessageSettingHash("restart");
		restart.Add(BasicPopup.ATTKEY_POPUP_SHOW_TICKET, 1);
		Localization.instance.currentLanguage = "French";
		Hashtable exit = Manager.PopupConfig.GetMessageSettingHash("exit");

		Assert.Equal("Restart", restart[BasicPopup.ATTKEY_POPUP_TITLE]);
		Assert.Equal("Restart this stage?", restart[BasicPopup.ATTKEY_POPUP_MSG]);
		// The yes button label stays the text key rather than a translated word, and close-button
		// visibility stays the string "false", not a bool.
		Assert.Equal("txt_Yes", restart[BasicPopup.ATTKEY_POPUP_YES_BTN_LABLE]);
		Assert.Equal("Quitter", exit[BasicPopup.ATTKEY_POPUP_TITLE]);
		Assert.Equal("false", exit[BasicPopup.ATTKEY_POPUP_CLOSE_BTN_VISIBLE]);
		// A second fetch gives a fresh hash: it follows the new language and lacks the key added
		// to the first one, so the stored settings were not changed through it.
		Hashtable again = Manager.PopupConfig.GetMessageSettingHash("restart");
		Assert.Equal("Recommencer", again[BasicPopup.ATTKEY_POPUP_TITLE]);
		Assert.False(again.ContainsKey(BasicPopup.ATTKEY_POPUP_SHOW_TICKET));
	}
	#endregion
}
