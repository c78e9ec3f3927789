/*
 * Gives the rest of the game static, lazily cached access to managers and configuration components
 * that live on one GameObject named "Manager" or on its children. Each property getter calls
 * LoadManager when its cache is null. LoadManager finds the scene's "Manager" object or
 * instantiates it from a Resources prefab, and the getter then finds or adds the component and
 * stores it in a static field. Awake registers this instance and eagerly fills seven configuration
 * caches. In InitScene it also seeds default profiles on first launch and loads the title scene.
 * It then runs an Android signature check, quits when that check fails, and keeps the object alive
 * across scene loads.
 */
using UnityEngine;
using System;
using Muneris;

public class Manager : MonoBehaviour 
{
	/// <summary>
	/// Version compares these enum names as strings against CurrentStore.
	/// </summary>
	public enum Store
	{
		ITunes, Google, Amazon,
	}

	/// <summary>
	/// PACKAGE_ID and KEY_HASH are passed to the Java verifyAPKSignature call in
	/// VerifyAPKSignature.
	/// </summary>
	public const string PACKAGE_ID = "com.example.game";
	public const string KEY_HASH = "YOUR_KEY_HASH";
	public const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";

	static string version_google = "v1.0.3 (G)";
	static string version_amazon = "v1.0.7 (A)";
	static string version_itunes = "v1.0.0 (I)";
	/// <summary>
	/// Version maps CurrentStore to a label: exactly "ITunes" gives version_itunes and exactly
	/// "Google" gives version_google. Any other string, including a different case, gives
	/// version_amazon.
	/// </summary>
	public static string Version {
		get {
			if(CurrentStore == Enum.GetName(typeof(Store), Store.ITunes)) return version_itunes;
			if(CurrentStore == Enum.GetName(typeof(Store), Store.Google)) return version_google;
			else return version_amazon;
		}
	}
	/// <summary>
	/// CurrentStore is a plain mutable string, not a Store value. The comparison in Version is a
	/// case-sensitive ==, so the string must match an enum name exactly.
	/// </summary>
	public static string CurrentStore = "Google";
	
#region manager definition
	/// <summary>
	/// instance is set by Awake or by LoadManager. Every getter below dereferences it right after
	/// LoadManager, so the found or spawned object must carry a Manager component.
	/// </summary>
	static Manager instance;
	static AudioManager	audioManager;
	static SceneManager	sceneManager;
	static PanelManager	panelManager;
	static PopupManager	popupManager;
	static DramaDirector	dramaDirector;
	static M3Wrapper m3Wrapper;
	static UserProfileManager	userProfileMgr;
	static DailyRewardManager	dailyRewardManager;
	static AchievementManager	achManager;
	static AchievementConfiguration	achConfig;
	static VersionControl 	versionControl;
	static GameConfiguration	gameConfig;
	static LevelConfiguration	levelConfig;
	static EnvUnitConfiguration	envUnitConfig;
	static ArmyUnitConfiguration	armyUnitConfig;
	static SpecialAttackConfiguration spConfig;
	static ItemConfiguration itemConfig;
	static DungeonConfiguration dungeonConfig;
	static PackageConfiguration packageConfig;
	static GiftConfiguration giftConfig;
	static PopupConfiguration	popupConfig;
	static TutorialConfiguration tutorialConfig;
	static StoryboardConfiguration storyboardConfig;
	static UpgradeManager upgradeManager;
#endregion

	#region property
	/// <summary>
	/// Audio and SceneManager add a new component by its type-name string instead of looking for an
	/// existing one, so the first access creates the component on the Manager object. The as cast
	/// gives null if the added component is not of the expected type.
	/// </summary>
	public static AudioManager Audio { get {
			if(audioManager == null) {
				LoadManager();
				audioManager  = instance.gameObject.AddComponent("AudioManager") as AudioManager;
			}
			return audioManager;
		} }
	public static SceneManager SceneManager { get {
			if(sceneManager == null) {
				LoadManager();
				sceneManager = instance.gameObject.AddComponent("SceneManager") as SceneManager;
			}
			return sceneManager;
		}}
	/// <summary>
	/// PanelManager, PopupManager, DramaDirector and M3Wrapper are looked up only on the Manager
	/// object itself. Later getters use GetComponentInChildren, which also searches child objects.
	/// If the component is missing, the cache stays null and the lookup repeats on every access.
	/// </summary>
	public static PanelManager PanelManager { get {
			if(panelManager == null) {
				LoadManager();
				panelManager   = instance.gameObject.GetComponent<PanelManager>();
			}
			return panelManager;
		} }
	public static PopupManager PopupManager { get {
			if(popupManager == null) {
				LoadManager();
				popupManager   = instance.gameObject.GetComponent<PopupManager>();
			}
			return popupManager;
		} }
	public static DramaDirector DramaDirector { get {
			if(dramaDirector == null) {
				LoadManager();
				dramaDirector = instance.gameObject.GetComponent<DramaDirector>();
			}
			return dramaDirector;
		} }
	public static M3Wrapper M3Wrapper{ get {
			if(m3Wrapper ==null)
			{
				LoadManager();
				m3Wrapper = instance.gameObject.GetComponent<M3Wrapper>();
			}
			return m3Wrapper;
		}}
	public static UserProfileManager UserProfileManager { get {
			if(userProfileMgr == null){
				LoadManager();
				userProfileMgr = instance.gameObject.GetComponentInChildren<UserProfileManager>();
			}
			return userProfileMgr;
		} }
	public static DailyRewardManager DailyRewardManager { get {
			if(dailyRewardManager == null){
				LoadManager();
				dailyRewardManager = instance.gameObject.GetComponentInChildren<DailyRewardManager>();
			}
			return dailyRewardManager;
		} }
	public static AchievementManager AchManager { get {
			if(achManager == null){
				LoadManager();
				achManager = instance.gameObject.GetComponentInChildren<AchievementManager>();
			}
			return achManager;
		} }
	public static AchievementConfiguration AchConfig { get {
			if(achConfig == null){
				LoadManager();
				achConfig = instance.gameObject.GetComponentInChildren<AchievementConfiguration>();
			}
			return achConfig;
		} }
	public static VersionControl VersionControl { get {
			if(versionControl == null){
				LoadManager();
				versionControl = instance.gameObject.GetComponentInChildren<VersionControl>();
			}
			return versionControl;
		} }
	public static GameConfiguration GameConfig { get {
			if(gameConfig==null)
			{
				LoadManager();
				gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration>();
			}
			return gameConfig;
		}	}
	public static LevelConfiguration LevelConfig { get {
			if(levelConfig==null)
			{
				LoadManager();
				levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration>();
			}
			return levelConfig;
		}	}
	public static EnvUnitConfiguration EnvUnitConfig { get {
			if(envUnitConfig==null)
			{
				LoadManager();
				envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
			}
			return envUnitConfig;
		}	}
	public static ArmyUnitConfiguration ArmyUnitConfig { get {
			if(armyUnitConfig==null)
			{
				LoadManager();
				armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
			}
			return armyUnitConfig;
		}	}
	public static SpecialAttackConfiguration SpConfig { get { 
			if(spConfig==null)
			{
				LoadManager();
				spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
			}
			return spConfig;}	}
	public static ItemConfiguration ItemConfig{ get { 
			if(itemConfig==null)
			{
				LoadManager();
				itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration>();
			}
			return itemConfig;} }
	public static DungeonConfiguration DungeonConfig { get {
			if (dungeonConfig == null) {
				LoadManager();
				dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration>();
			}
			return dungeonConfig;
		} }
	public static PackageConfiguration PackageConfig { get {
			if(packageConfig==null)
			{
				LoadManager();
				packageConfig = instance.gameObject.GetComponentInChildren<PackageConfiguration>();
			}
			return packageConfig;
		} }
	public static GiftConfiguration GiftConfig{ get {
			if(giftConfig==null)
			{
				LoadManager();
				giftConfig = instance.gameObject.GetComponentInChildren<GiftConfiguration>();
			}
			return giftConfig;
		} }
	public static PopupConfiguration PopupConfig{ get {
			if(popupConfig==null)
			{
				LoadManager();
				popupConfig = instance.gameObject.GetComponentInChildren<PopupConfiguration>();
			}
			return popupConfig;
		} }
	public static TutorialConfiguration TutorialConfig { get {
			if(tutorialConfig==null)
			{
				LoadManager();
				tutorialConfig = instance.gameObject.GetComponentInChildren<TutorialConfiguration>();
			}
			return tutorialConfig;
		} }
	public static StoryboardConfiguration StoryboardConfig { get {
			if(storyboardConfig==null)
			{
				LoadManager();
				storyboardConfig = instance.gameObject.GetComponentInChildren<StoryboardConfiguration>();
			}
			return storyboardConfig;
		} }
	/// <summary>
	/// UpgradeManager is added on first access rather than found, so it starts with default field
	/// values.
	/// </summary>
	public static UpgradeManager UpgradeManager { get {
			if(upgradeManager == null){
				LoadManager();
				upgradeManager = instance.gameObject.AddComponent<UpgradeManager>();
			}
			return upgradeManager;
		} }

	#endregion
	
	/// <summary>
	/// LoadManager does nothing once instance is set. Otherwise it looks for an active object named
	/// "Manager" and instantiates the Prefabs/Core/Manager prefab only if none exists.
	/// Instantiating runs that prefab's Awake, which already sets instance before GetComponent
	/// assigns it again.
	/// </summary>
	public static void LoadManager()
	{
		if(instance==null)
		{
			GameObject manager = GameObject.Find("Manager");
			if(manager == null) {
				manager = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Core/Manager" , typeof(GameObject)));
			    instance = manager.GetComponent< Manager >() ;
			} else {
				instance = manager.GetComponent< Manager >() ;
			}
		}
	}
	
	void Awake()
	{
		// instance must be set first so that the UserProfileManager and SceneManager getters
		// called below skip LoadManager's scene search and use this object.
		instance = this;

		// Only these seven configuration caches are filled eagerly; the others wait for their
		// getters.
		gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration>();
		levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration>();
		envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
		armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
		spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
		itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration>();
		dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration>();

		// First-run setup and the title-scene load happen only when the game wakes in InitScene.
		if(Application.loadedLevelName.Equals("InitScene"))
		{
			Application.runInBackground = true;
			
			// A missing "SelectedHero" PlayerPrefs key counts as a first launch. The layout is
			// chosen by screen size, three hero profiles are reset to defaults, and the game
			// config is restored.
			if(!PlayerPrefs.HasKey("SelectedHero"))
			{
				//first time playing this game
				if (IsTabLet ()) {
					// IsTabLet runs with its default 6-inch threshold here.
					UserProfileManager.LayoutSetting = UILayout.Tablet01;
				} else {
					UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
				}

				UserProfileManager.RestoreDefaultProfile("Hero1");
				UserProfileManager.RestoreDefaultProfile("Hero2");
				UserProfileManager.RestoreDefaultProfile("Hero3");
				UserProfileManager.RestoreGameConfig();
				
			}
			
			SceneManager.LoadScene(Scene.Title);
		}
		Debug.Log (System.DateTime.Now.ToString ("MM/dd/yyyy"));

	// The signature check runs in every scene where a Manager wakes, not only InitScene. A false
	// result calls Application.Quit.
	bool result = VerifyAPKSignature ();
	Debug.Log("VerifyAPKSignature checkResult:" + result);
	if (!result)
	{
	    Application.Quit();
	}
	
		// DontDestroyOnLoad keeps this object alive across scene loads, and with it every
		// component the static caches point to.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// IsTabLet computes the physical diagonal as the pixel diagonal divided by dpi. For example,
	/// 1080×1920 at 480 dpi gives about 2203 px, or 4.59 in, which is a phone. 1536×2048 at 264 dpi
	/// gives 2560 px, or 9.7 in, which is a tablet. A dpi of 0 makes the division infinite, so the
	/// result counts as a tablet.
	/// </summary>
	public bool IsTabLet (float tabletInch = 6.0f) {
		float screenDpi = Screen.dpi;
		float width = Screen.width;
		float height = Screen.height;

		float inches = (float)(Math.Sqrt (width * width + height * height) / screenDpi);
		Debug.Log ("Screen.width :" + Screen.width + " Screen.dpi : " + Screen.dpi + " IsTabLet :" + inches);
		return inches >= tabletInch;
	}

	/// <summary>
	/// VerifyAPKSignature passes the current Android activity to a Java class's static Init. It
	/// then calls that class's static verifyAPKSignature with PACKAGE_ID and KEY_HASH and returns
	/// the Java boolean.
	/// </summary>
	private bool VerifyAPKSignature()
	{
		Debug.Log("start VerifyAPKSignature");
		AndroidJavaObject cuurentActivity = ReferenceManager.INSTANCE.CurrentActivity;
		AndroidJavaClass log = new AndroidJavaClass("android.LogMsg.TestLog");
		log.CallStatic("Init",cuurentActivity);
		bool result = log.CallStatic<bool>("verifyAPKSignature", PACKAGE_ID,KEY_HASH); 
		Debug.Log("end VerifyAPKSignature");
		return result;
	}


	/// <summary>
	/// These fields are state for the OnGUI2 debug panel; lastTouchLevel stays -1 until a level
	/// button is pressed.
	/// </summary>
	private bool showLevels;
	private bool showLanguage;
	private int lastTouchLevel = -1;

	/// <summary>
	/// OnGUI2 is not named OnGUI, so Unity does not call it by itself. It draws an immediate-mode
	/// debug panel: a language picker, a +5000-coin button and a grid that jumps the selected
	/// profile to any level.
	/// </summary>
	public void OnGUI2() {
		//language
		GUI.Label (new Rect (10, 0, 90, 20), Localization.instance.currentLanguage);
		if (GUI.Button (new Rect (10, 20, 90, 20), "language")) {
			showLanguage = !showLanguage;
		}
		
		if (showLanguage) {
			for(int i=0;i<Localization.instance.languages.Length;i++){
				if (GUI.Button (new Rect (10, 40+i*20, 90, 20), Localization.instance.languages [i].name)) {
					Localization.instance.currentLanguage = Localization.instance.languages [i].name;
				}
			}
		}
		
		//levels
		string label = (!showLevels) ? "Shows Levels" : "Hide Levels";
		// With levels hidden, GUI.color has zero alpha, so the toggle and the +5000 button are
		// drawn invisible but still respond to clicks.
		if (showLevels) {
			GUI.color = new Color (0, 0, 0, 1);
		} else {
			GUI.color = new Color (0, 0, 0, 0);
		}
		if (GUI.Button (new Rect (Screen.width / 2 + 10, 10, 150, 30), label)) {
			showLevels = !showLevels;
			
		}
		
		if (GUI.Button (new Rect (200, 50, 150, 30), "+5000")) {
			UserProfileManager.GetSelectedProfile ().Coins += 5000;
		}
		
		if (!showLevels)
			return;
		
		Vector2 Offset = new Vector2 (Screen.width / 2 - 225f, 50f);
		
		UserProfile profile = UserProfileManager.GetSelectedProfile ();
		
		
		//Dungeon && Selected Hero
		GUI.Label (new Rect (110, 10, 200, 20), "Dungeon :" + (profile.CurrentDungeon + 1));
		// This line reads the cached field rather than the property. By this point the property
		// call above has filled the field whenever the component exists.
		if (userProfileMgr != null && userProfileMgr.GetSelectedHero () != null) {
			GUI.Label (new Rect (Screen.width - 150, 10, 200, 20), "Selected Hero:" + userProfileMgr.GetSelectedHero ());
		}
		if (lastTouchLevel != -1) {
			GUI.Label (new Rect (Screen.width / 2 - 150, 10, 150, 40), "Confirm to level " + lastTouchLevel + "?\ntap again to confirm");
		}
		
		
		int levels = Manager.LevelConfig.DefParser.GetTotalChildren ();
		int dungeons = Manager.DungeonConfig.GetTotalDungeons ();
		// Dungeon settings are fetched 1-based (d + 1). Each dungeon's "levelConfig" child maps
		// keys "1", "2", … up to its key count onto level numbers stored as strings.
		for (int d = 0; d < dungeons; d++) {
			Definition DungeonDef = Manager.DungeonConfig.getDungeonSetting (d + 1);
			Definition LevelsDef = (Definition)DungeonDef.ChildObjectMap ["levelConfig"];
			if (LevelsDef != null) {
				int CountLevelsInDungeon = 0;
				for (int i=1; i<LevelsDef.AttributeMap.Keys.Count+1; i++) {
					int DungeonLevel = int.Parse ((string)LevelsDef.AttributeMap [i.ToString ()]);
					// Buttons sit ten to a row, 45 px apart, and each dungeon starts two rows
					// below the previous one. For example, level index 12 in dungeon index 1 lands
					// in column 2, row 12/10 + 2 = 3. Pressing a button sets dungeon and stage and
					// saves the profile.
					if (GUI.Button (new Rect (Offset.x + 45 * (CountLevelsInDungeon % 10),
			    	                      Offset.y + 45 * (CountLevelsInDungeon / 10 + d * 2), 40, 40), "Lv " + DungeonLevel)) {
						profile.CurrentDungeon = d + 1;
						profile.CurrentStage = i;
						lastTouchLevel = DungeonLevel;

						userProfileMgr.GetSelectedProfile ().SaveUserProfile ();
					}
					CountLevelsInDungeon++;
				}
			}
		}
	}

	/// <summary>
	/// Carrier data or Wi-Fi reachability counts as connected. Reachability only reports that a
	/// route exists, not that a request will succeed.
	/// </summary>
	public static bool IsConnectedToInternet () {
		bool functioning = false;
		if(iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork 
		   || iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork) {
			functioning = true;
		}
		return functioning;
	}
}
