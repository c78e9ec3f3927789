/*
 * Shows a slide-in info panel for a selected unit, skill or item, plus a row of preview enemy
 * models placed at named anchor transforms. Start caches the anchors by name, reads the selected
 * profile and its stage's level definition, and hooks the close button. setupDisplayEnemy and
 * changeBackground use that cached state, so they must run after Start. setupInfo fills the text
 * and icon, showInfo tweens the panel between two positions, and the close button toggles it.
 * EnemySpawn loads an enemy prefab and strips it down to a frozen display model.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoPanel : MonoBehaviour {
	//UI Element
	[SerializeField] UILabel objectName;
	[SerializeField] UILabel objectDesc;
	[SerializeField] UISprite image;
	[SerializeField] UISprite imageBG;
	[SerializeField] UIButtonEventDispatcher closeButtonDispatcher;
	[SerializeField] UIImageButton closeButton;
	[SerializeField] tk2dSprite backGround;
	[SerializeField] UISprite mapBackGround;
	[SerializeField] Transform enemyBG;
	[SerializeField] Transform enemyPosTrans;
	
	[SerializeField] TweenPosition panelTween;
	[SerializeField] Vector3 showInfoPos;
	[SerializeField] Vector3 hideInfoPos;
	/// <summary>
	/// Holds the state showInfo last aimed for, not where the tween currently is, and stops repeat
	/// calls from restarting the tween.
	/// </summary>
	private bool isShowingInfo;
	
	/// <summary>
	/// Anchor transforms under enemyPosTrans, keyed by GameObject name. In stage preview the names
	/// are matched against DisplayEnemy keys; in unit preview their last character picks a
	/// PreviewUnit index.
	/// </summary>
	Dictionary<string, Transform> enemyPosDict;
	
	UserProfile currentProfile;
	LevelDefinition levelDef;
	
	private static string[] mapName = {"gra_map01", "gra_map02", "gra_map03"};

	// Use this for initialization
	void Start ()
	{
		enemyPosDict = new Dictionary<string, Transform>();
		// GetComponentsInChildren also returns enemyPosTrans's own Transform, hence the check
		// below. Child names must be unique, because Dictionary.Add throws on a repeated key.
		Transform[] enemyPosChilds = enemyPosTrans.gameObject.GetComponentsInChildren<Transform>();
		for(int i = 0; i < enemyPosChilds.Length; i ++)
		{
			if(enemyPosChilds[i] != enemyPosTrans)
				enemyPosDict.Add(enemyPosChilds[i].name, enemyPosChilds[i]);
		}
		
		isShowingInfo = false;
		
		// currentProfile and levelDef are read once here and reused later by setupDisplayEnemy and
		// changeBackground.
		currentProfile = Manager.UserProfileManager.GetSelectedProfile();
		
		if(currentProfile.PreviewByStage)
			levelDef = Manager.LevelConfig.GetLevel(Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage));
		else
			levelDef = Manager.LevelConfig.GetLevel(Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage));
		
		//Check gameMode to hide mapBackground
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
		{
			mapBackGround.enabled = false;
		}
		
		if(closeButtonDispatcher != null)
		{
			closeButtonDispatcher.ClickHandler += HandleCloseButtonClick;
		}
	}
	
	/// <summary>
	/// Spawns one idle, frozen display model per anchor. In stage preview an anchor is filled only
	/// if its name is a key of levelDef.DisplayEnemy; otherwise the unit key comes from
	/// currentProfile.PreviewUnit.
	/// </summary>
	public void setupDisplayEnemy()
	{
		//Setup display model
		if(currentProfile.PreviewByStage)
		{
			foreach(KeyValuePair<string, Transform> entry in enemyPosDict)
			{
				if(levelDef.DisplayEnemy.ContainsKey(entry.Key))
				{
					string key = levelDef.DisplayEnemy[entry.Key];
					Definition displayDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
					GameObject spawned = EnemySpawn(key, displayDef, entry.Value.position);
					// Assigning parent keeps the world position set by EnemySpawn. Resetting
					// localScale to one then makes the model take the anchor's scale, replacing
					// the scale EnemySpawn applied.
					spawned.transform.parent = entry.Value;
					spawned.transform.localScale = Vector3.one;
					Character spawnedCharacter = spawned.GetComponentInChildren<Character>();
					if(spawnedCharacter != null)
					{
						// Forces a looping Idle animation on the spawned character.
						spawnedCharacter.CharAnimation.animationName = "Idle";
						spawnedCharacter.CharAnimation.useAnimationName = true;	
						spawnedCharacter.CharAnimation.loop = true;	
						spawnedCharacter.CharAnimation.state.SetAnimation(spawnedCharacter.CharAnimation.animationName, true);	
					}				
					
				}
			}
		}
		else
		{
			foreach(KeyValuePair<string, Transform> entry in enemyPosDict)
			{	
				// The anchor name ends in a 1-based digit, so a name ending in 3 gives index 2.
				// int.Parse throws if that last character is not a digit.
				int unitIndex = int.Parse(entry.Key.Substring(entry.Key.Length -1, 1)) - 1;
				// break ends the whole scan, not only this anchor, at the first anchor whose index
				// lies past the array.
				if(unitIndex >= currentProfile.PreviewUnit.Length)
				{
					break;
				}
				string key = currentProfile.PreviewUnit[unitIndex];
				// An E00 entry leaves that anchor empty.
				if(key == "E00")
				{
					continue;
				}
				else
				{
					Definition displayDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
					GameObject spawned = EnemySpawn(key, displayDef, entry.Value.position);
					spawned.transform.parent = entry.Value;
					spawned.transform.localScale = Vector3.one;
					Character spawnedCharacter = spawned.GetComponentInChildren<Character>();
					if(spawnedCharacter != null)
					{
						spawnedCharacter.CharAnimation.animationName = "Idle";
						spawnedCharacter.CharAnimation.useAnimationName = true;	
						spawnedCharacter.CharAnimation.loop = true;	
						spawnedCharacter.CharAnimation.state.SetAnimation(spawnedCharacter.CharAnimation.animationName, true);	
					}				
				}
			}
		}
	}
	
	/// <summary>
	/// The tab picks the icon background colour, and any tab other than Ally or Skill gets the item
	/// colour. Name and description are localization keys. A missing attribute leaves the label's
	/// previous text in place.
	/// </summary>
	public void setupInfo(SelectionTab currentTab, Definition def)
	{
		if(currentTab == SelectionTab.Ally)
		{
			imageBG.color = UpgradeManager.COLOR_UNIT_ICON;
		}
		else if(currentTab == SelectionTab.Skill)
		{
			imageBG.color = UpgradeManager.COLOR_SKILL_ICON;
		}
		else
		{
			imageBG.color = UpgradeManager.COLOR_ITEM_ICON;
		}
		
		Localization loc = Localization.instance;
		if(def.GetAttributeValue("name") != null)
		{
			objectName.text = loc.Get(def.GetAttributeValue("name"));
		}
		if(def.GetAttributeValue("Description") != null)
		{
			objectDesc.text = loc.Get(def.GetAttributeValue("Description"));
		}
		if(def.GetAttributeValue("icon") != null)
		{
			image.spriteName = def.GetAttributeValue("icon");
			image.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Returns at once if already heading to the requested state. The tween starts from the panel's
	/// current local position, so reversing mid-slide continues from where the panel is instead of
	/// jumping to an end. FinishPanelShow is called when the tween ends.
	/// </summary>
	public void showInfo(bool bShow)
	{
		if(isShowingInfo == bShow)
			return;

		// The tween is disabled while from and to change and re-enabled after Reset, so it
		// restarts with the new values.
		panelTween.enabled = false;
		
		isShowingInfo = bShow;
		if(isShowingInfo)
			panelTween.to = showInfoPos;
		else
			panelTween.to = hideInfoPos;

		panelTween.from = this.transform.localPosition;
		panelTween.Reset();
		panelTween.enabled = true;
		panelTween.eventReceiver = gameObject;
		panelTween.callWhenFinished = "FinishPanelShow";
	}

	public void FinishPanelShow()
	{
		if(closeButtonDispatcher != null)
		{
		}
	}
	
	public void HandleCloseButtonClick(GameObject sender)
	{
		// Toggles rather than only hiding, so a click while hidden shows the panel again.
		showInfo(!isShowingInfo);
		return;
	}
	
	//Spawnning Display Unit Function
	
	string GetEnemyResourcePath(Definition unitDef)
	{
		// The path is built from the definition's Key, not from the spawnName argument.
		return "Prefabs/Creatures/Enemies/Units/" + unitDef.Key;
	}
	
	public GameObject EnemySpawn(string spawnName, Definition unitDef, Vector3 position)
	{
		string resPath = GetEnemyResourcePath(unitDef);
		GameObject go = null;
		try
		{
			// Resources.Load returns null when nothing exists at resPath, and Instantiate then
			// throws ArgumentException, which is caught below.
			go = (GameObject)Instantiate(Resources.Load(resPath, typeof(GameObject)));
			go.name = spawnName;
			Character character = go.GetComponentInChildren<Character>();
			// The model is frozen and its PlayMakerFSM disabled so it only stands on display. Its
			// HUD and FSM children are destroyed after positioning.
			character.TriggerFreezeUnit(true);
			go.GetComponentInChildren<PlayMakerFSM>().enabled = false;

			go.transform.position = position;
			go.transform.localScale = new Vector3(0.4f,0.4f,0.001f);
			Destroy(go.transform.Find("HUD").gameObject);
			Destroy(go.transform.Find("FSM").gameObject);
		}
		catch (System.ArgumentException ex)
		{
			// After logging, go is returned as it stood when the exception was thrown, which is
			// null if the load failed.
			Debug.Log("** EXCEPTION " + ex.Message + "\n" + unitDef.AttributeMap["unitType"] + "\nResource load: " + resPath);
		}
		return go;
	}
	
	private void changeBackground()
	{
		// The stage level picks the floor: up to 20 gives map01 sliced, 21 to 40 gives map02
		// tiled, and above 40 gives map03 sliced. For example, level 25 gives map02_floor tiled.
		int level = Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
		if(level <= 20)
		{
			mapBackGround.spriteName = "map01_floor";
			mapBackGround.type = UISprite.Type.Sliced;
		}
		else if(level > 20 && level <= 40)
		{
			mapBackGround.spriteName = "map02_floor";
			mapBackGround.type = UISprite.Type.Tiled;
		}
		else
		{
			mapBackGround.spriteName = "map03_floor";
			mapBackGround.type = UISprite.Type.Sliced;
		}
	}
}
