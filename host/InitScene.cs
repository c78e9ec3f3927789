using System;
using System.Reflection;
using UnityEngine;
using Muneris;

// Builds what the InitScene holds: the "Manager" object with the components and settings its prefab holds.
public static class InitScene
{
	public const string ManagerPrefabPath = "Prefabs/Core/Manager";

	// Registers the levels and assets the game loads: InitScene builds the Manager object; the other levels are empty;
	// the Manager prefab, and blank placeholders for what has no art here: the sounds, the unit models, the preview
	// enemies, the item prefabs and the storyboard's voice-overs.
	public static void Register()
	{
		EngineLoop.RegisterLevel("InitScene", () => BuildManager(true));
		foreach (string level in Enum.GetNames(typeof(Scene))) if (level != "InitScene") EngineLoop.RegisterLevel(level, () => { });
		EngineLoop.RegisterAsset(ManagerPrefabPath, BuildManager(false));
		foreach (string sfx in Enum.GetNames(typeof(SoundControl.CommonSFX))) EngineLoop.RegisterAsset(SoundControl.COMMON_SFX_PATH + sfx, new AudioClip { name = sfx });
		EngineLoop.RegisterAsset(SoundControl.SFX_PATH + 0, new AudioClip { name = "SFX0" });
		foreach (Definition def in Definitions("ArmyUnit"))
		{
			EngineLoop.RegisterAsset(UpgradeManager.MODEL_PATH + def.Key, Model(def));
			EngineLoop.RegisterAsset("Prefabs/Creatures/Enemies/Units/" + def.Key, Enemy(def));
		}
		foreach (Definition def in Definitions("EnvUnit")) EngineLoop.RegisterAsset(UpgradeManager.MODEL_PATH + def.Key, Model(def));
		foreach (Definition def in Definitions("Item")) EngineLoop.RegisterAsset("Prefabs/Items/" + def.Key, Blank(def.Key, typeof(Item)));
		foreach (Definition story in Definitions("Storyboard"))
		{
			foreach (string vo in ((Definition)story.ChildObjectMap["MessageVOList"]).AttributeMap.Values) EngineLoop.RegisterAsset("Sound/VO/Story/" + vo, new AudioClip { name = vo });
		}
	}

	static System.Collections.ICollection Definitions(string data)
	{
		return new DefinitionParser().ParseObject(((TextAsset)Resources.Load("Config/" + data)).text).GetChildObjectMap().Values;
	}

	// An inactive object with those components, as a prefab is.
	static GameObject Blank(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type component in components) go.AddComponent(component);
		return go;
	}

	// A unit model without art: the unit's Character (a Hero for a hero) and its skeleton.
	static GameObject Model(Definition def)
	{
		Type character = (string)def.AttributeMap["unitType"] == "SummonHero" ? typeof(Hero) : typeof(Character);
		return Blank(def.Key, character, typeof(SkeletonAnimation));
	}

	// A unit as the battle spawns it: its model, the HUD over it and the FSM that drives it.
	static GameObject Enemy(Definition def)
	{
		GameObject enemy = Model(def);
		Blank("HUD").transform.parent = enemy.transform;
		Blank("FSM", typeof(PlayMakerFSM)).transform.parent = enemy.transform;
		foreach (Transform child in enemy.transform) child.gameObject.SetActive(true);
		return enemy;
	}

	// The Manager object; its configurations load first, as the project's script order has them.
	public static GameObject BuildManager(bool active)
	{
		GameObject[] children =
		{
			Child<UserProfileManager>("UserProfileManager"), Child<DailyRewardManager>("DailyRewardManager"),
			Child<AchievementManager>("AchievementManager"), Child<VersionControl>("VersionControl"),
			Config<GameConfiguration>("Game"), Config<LevelConfiguration>("Level"), Config<EnvUnitConfiguration>("EnvUnit"),
			Config<ArmyUnitConfiguration>("ArmyUnit"), Config<SpecialAttackConfiguration>("SpecialAttack"),
			Config<ItemConfiguration>("Item"), Config<DungeonConfiguration>("Dungeon"), Config<PackageConfiguration>("Package"),
			Config<GiftConfiguration>("Gift"), Config<PopupConfiguration>("Popup"), Config<TutorialConfiguration>("Tutorial"),
			Config<StoryboardConfiguration>("Storyboard"), Config<AchievementConfiguration>("Achievement"), Languages(),
		};
		GameObject manager = new GameObject("Manager");
		manager.SetActive(false);
		// the children wake before the manager in the scene, and not at all in the prefab
		foreach (GameObject child in children)
		{
			child.SetActive(active);
			child.transform.parent = manager.transform;
			child.SetActive(true);
		}
		manager.AddComponent<Manager>();
		manager.AddComponent<PopupManager>();
		manager.AddComponent<PanelManager>();
		manager.AddComponent<DramaDirector>();
		manager.AddComponent<M3Wrapper>();
		if (active) manager.SetActive(true);
		return manager;
	}

	static GameObject Child<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<T>();
		return go;
	}

	// NGUI's Localization with a language file for each of the game's languages.
	static GameObject Languages()
	{
		GameObject go = Child<Localization>("Localization");
		Localization localization = go.GetComponent<Localization>();
		localization.languages = Array.ConvertAll(Enum.GetNames(typeof(GameLanguage)), language => (TextAsset)Resources.Load("Localization/" + language));
		return go;
	}

	// A configuration with its definition file set in its TextAsset field, as the prefab holds it.
	static GameObject Config<T>(string dataName) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T config = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.FieldType == typeof(TextAsset)) field.SetValue(config, Resources.Load("Config/" + dataName));
		}
		return go;
	}
}
