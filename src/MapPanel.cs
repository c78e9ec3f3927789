/*
 * Builds a scrollable stage map and animates the player's progress on it. On wake it sizes the
 * clip area, reads the selected profile and config, then creates one button per stage across all
 * dungeons, optionally joining consecutive points with rotated line sprites. On start it scrolls
 * to the current stage and, when the profile's LastMapPoint is behind it, plays a chain of delayed
 * tweens that ends by calling NewStageAnimationFinshed. That finish step records progress, may
 * save a dungeon-unlock marker or randomly offer a rating popup, and pins a hero label to the
 * current point. Button handlers are attached only while the panel is enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MapPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject linePrefabs;
    [SerializeField]
    private GameObject pointPrefabs;
	[SerializeField]
	private GameObject charaLabelPrefabs;

	/// <summary>
	/// When false, lineList is never created, and every use of it below is guarded by this flag.
	/// </summary>
	[SerializeField]
	private bool hasLine = false;
    /// <summary>
    /// Screen height in the 720-unit-wide layout space; set in Init and used to centre points when
    /// scrolling.
    /// </summary>
    private float screenHeight;
	public GameObject lineGroup;

	public GameObject pointGroup;

    /// <summary>
    /// Stage buttons in the order CreateMap adds them; Start and CreateMap index it with
    /// currentPoint-1, which relies on one entry per stage up to the current one.
    /// </summary>
    List<UIEnhancedImageButton> pointList;
	List<UISprite> lineList;
    List<MapCharacterLable> charaLableList;
	/// <summary>
	/// Scrollable map height in layout units, the upper limit used by MovePanelToPoint.
	/// </summary>
	static public int MAP_HEIGHT=5120;

    //User information
    UserProfileManager userProfileMgr;
    UserProfile userProfile;
    DungeonConfiguration config;

    [SerializeField]
    UISysFontLabel stageLabel;

    [SerializeField]
    UIEnhancedImageButton lastPointSP;

    [SerializeField]
    UIEnhancedImageButton currentPointSP;

    [SerializeField]
    UIEnhancedImageButton growPointSP;

    UISprite lastLineSP;

    /// <summary>
    /// lastDungeon and lastStage hold the profile's furthest progress; currentPoint is the 1-based
    /// stage level of the profile's current dungeon and stage.
    /// </summary>
    int lastDungeon;
    int lastStage;
    int currentPoint;

    /// <summary>
    /// Read from the dungeon's ComingSoon attribute only when lastStage exceeds 20; while true,
    /// ShowNewDungeonMessage does not record the unlock.
    /// </summary>
    bool comingSoon;

    [SerializeField]
    UISprite pvpArrow;

    [SerializeField]
    UIButtonEventDispatcher rewardButton;

    [SerializeField]
    UIButtonEventDispatcher backBtn;

    [SerializeField] private UIButtonEventDispatcher continueBtn;
	[SerializeField] private bool dragDown = true;
	[SerializeField] private UIDraggablePanel mapDraggablePanel;

    /// <summary>
    /// Sprite names for the three point states; CreateMap picks past or boss, and the current point
    /// is always switched to POINT_CURRENT afterwards.
    /// </summary>
    public string POINT_CURRENT = "map_icon_current";
    public string POINT_PAST    = "map_icon_past";
    public string POINT_BOSS    = "map_icon_boss";

    public bool showLevels = false;
    public bool canSelectLevel = false;
    /// <summary>
    /// Stage level last tapped in the OnGUI2 grid; any value other than -1 shows the confirm text.
    /// </summary>
    int lastTouchLevel;

	void Awake () 
	{
		// Screen height scaled to a 720-unit width, e.g. 1080x1920 gives (720/1080)*1920 = 1280.
		var height = (int)((720f / Screen.width) * Screen.height);
		// Clip rectangle is given as centre and size, so (360, height/2, 720, height) covers the
		// whole view starting at the origin.
		mapDraggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(360f, height / 2, 720, height);
        config = Manager.DungeonConfig;
        userProfileMgr = Manager.UserProfileManager;
        userProfile = userProfileMgr.GetSelectedProfile();
        pointList=new List<UIEnhancedImageButton>();
		if(hasLine){lineList=new List<UISprite>();}
		charaLableList = new List<MapCharacterLable>();
        // Must run last here, because CreateMap fills pointList from the profile and config read
        // above.
        Init();
	}

    void OnEnable()
    {   

        // Added here and removed in OnDisable, so toggling the panel never stacks duplicate
        // handlers.
        if( backBtn != null )
        {
            backBtn.ClickHandler += HandleBackButtonClick;
        }

		if(continueBtn != null)
		{
			continueBtn.ClickHandler += HandleContinueButtonClick;
		}

        if(rewardButton != null)
        {
            rewardButton.ClickHandler += HandleRewardButtonClick;
        }

    }

    void OnDisable()
    {

        if( backBtn != null )
        {
            backBtn.ClickHandler -= HandleBackButtonClick;
        }

		if(continueBtn != null)
		{
			continueBtn.ClickHandler -= HandleContinueButtonClick;
		}

        if(rewardButton != null)
        {
            rewardButton.ClickHandler -= HandleRewardButtonClick;
        }

    }

    void HandleBackButtonClick( GameObject sender )
    {

        Manager.SceneManager.OnClickBack();

    }

    void HandleContinueButtonClick( GameObject sender )
    {
		// The very first position (dungeon 1, stage 1) loads the game scene directly; every other
		// position goes through the scene manager's continue flow.
		if( Manager.UserProfileManager.GetSelectedProfile().CurrentStage == 1 &&
		   Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon == 1) {
			
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
			
		} else {
		
			Manager.SceneManager.OnClickContinue();
			
		}
    }

    void HandleRewardButtonClick( GameObject sender )
    {   

        Manager.DailyRewardManager.ShowDailyRewardPopup();

        // Hidden once the popup opens; RefreshRewardButton shows it again while a reward is still
        // available.
        rewardButton.gameObject.SetActive( false );

    }

	void Update()
	{
		const KeyCode backKey = KeyCode.Escape;
		if (Input.GetKeyUp(backKey))
		{
			PopupManager popupManager = Manager.PopupManager;

			// While a feature takeover is showing, Escape is ignored completely.
			if (Manager.M3Wrapper.ShowingFeatureTakeover) {
				return;
			}

			// Escape closes the topmost popup first and leaves the scene only when no popup is
			// open.
			if (popupManager.IsShowing)
			{
				popupManager.HideLastPopup();
			}
			else
			{
				Manager.SceneManager.OnClickBack();
			}
		}
	}

	void Init () 
	{

        // Integer form of the scaled height; multiplying before dividing keeps precision, e.g.
        // 1920*720/1080 = 1280.
        screenHeight = (Screen.height*720)/Screen.width;
		// The map always puts the selected profile back into PVE mode.
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
        lastDungeon = userProfile.GetLastDungeon();
        lastStage =   userProfile.GetLastStage(lastDungeon);
        Definition dungeon = config.getDungeonSetting(userProfile.CurrentDungeon);

        // Global stage level of the profile's current position; Start, CreateMap and the
        // animations all key off it.
        currentPoint = config.GetStageLevel( userProfile.CurrentDungeon, userProfile.CurrentStage );

        // Zero is treated as unset: seeding it one below the current point makes Start see it as
        // behind and play the new-stage animation, e.g. currentPoint 7 gives LastMapPoint 6.
        if( userProfile.LastMapPoint == 0 )
        {

            userProfile.LastMapPoint = currentPoint-1;     

        }

        Debug.Log("Init userProfile.LastMapPoint - " + userProfile.LastMapPoint);

        // Progress beyond stage 20 is clamped to 20, and only then is ComingSoon read; bool.Parse
        // throws unless the attribute text is true or false.
        if( lastStage > 20 )
        {
            if( dungeon.AttributeMap["ComingSoon"] != null )
            {
                comingSoon = bool.Parse( dungeon.GetAttributeValue( "ComingSoon" ) );
            }
            lastStage = 20; //limit stage to 20 at this moment
        }

        // CreateMap lays out the points for every dungeon, starting from the first.
        CreateMap(  userProfile.CurrentDungeon );
	}

    void Start()
    {
        Debug.Log("currentPoint - " + currentPoint);
        // Start runs after Awake, so pointList is already filled; currentPoint-1 turns the 1-based
        // level into a list index.
        currentPointSP = pointList[currentPoint-1];

        int stageLevel = Manager.DungeonConfig.GetStageLevel( Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage );

        stageLabel.Text = Localization.instance.Get("txt_StageNum") + " " + stageLevel;

        // Scrolls so the current point sits at mid-screen, within the map's limits.
        MovePanelToPoint( currentPointSP.transform.localPosition.y );

        Debug.Log(  "userProfile.LastMapPoint :" + userProfile.LastMapPoint + " currentPoint :" + currentPoint);
        // A LastMapPoint behind currentPoint means a new stage was reached since it was last
        // updated, so the advance animation plays; otherwise the finish step runs at once.
        if( userProfile.LastMapPoint < currentPoint )
        {
            NewStageAnimation();
        }
        else
        {

            NewStageAnimationFinshed();

        }
            

        RefreshRewardButton();
    }

    void MovePanelToPoint( float pointY )
    {
		// Works out the shift that puts pointY at mid-screen, then clamps it so the panel stays
		// between 0 and the top of the map. Example: panel at 0, screenHeight 1280, point y 2000
		// gives -2000+640 = -1360; topY is -(5120-640) = -4480, so -1360 stands. A point at y 300
		// gives +340, clamped to bottomY 0, so no move.
		float currentY = mapDraggablePanel.transform.localPosition.y;
		float topY = -(MAP_HEIGHT - screenHeight / 2 + currentY);
		float bottomY = 0 - currentY;

		float dragPanelMoveY = -pointY - currentY + screenHeight / 2;
		if (dragPanelMoveY < 0)
		{
			dragPanelMoveY = Mathf.Max(dragPanelMoveY, topY);
		}
		if (dragPanelMoveY > 0)
		{
			dragPanelMoveY = Mathf.Min(dragPanelMoveY, bottomY);
		}

		mapDraggablePanel.MoveRelative(new Vector3(0, dragPanelMoveY, 0));
    }

    /// <summary>
    /// Called on both pause and resume; re-reads whether a daily reward is due.
    /// </summary>
    void OnApplicationPause( bool pause )
    {
        RefreshRewardButton();
    }

    void RefreshRewardButton()
    {   
        // The button and its scale and alpha tweens are switched together, so the pulse only runs
        // while a reward is available.
        bool hasReward = Manager.DailyRewardManager.HasDailyReward();

        rewardButton.gameObject.SetActive( hasReward );

        TweenScale ts = rewardButton.GetComponent<TweenScale>();

        if( ts != null )
            ts.enabled = hasReward;

        TweenAlpha ta = rewardButton.GetComponentInChildren<TweenAlpha>();

        if( ta != null )
            ta.enabled = hasReward;

    }

    void StepAnimation()
    {
        // While LastMapPoint is more than one below currentPoint, fades in the point at that
        // index; otherwise it hands over to NewStageAnimation.
        if( userProfile.LastMapPoint < currentPoint-1 )
        {

            TweenAlpha point = pointList[userProfile.LastMapPoint].target.gameObject.AddComponent<TweenAlpha>();
            point.enabled = false;
            point.from  = 0.0f;
            point.to    = 1.0f;
            // The first point waits 0.5 s before fading, later ones 0.1 s.
            point.delay = (userProfile.LastMapPoint == 0) ? 0.5f : 0.1f;
            point.duration = 0.1f;
            point.method = UITweener.Method.EaseInOut;
            point.style = UITweener.Style.Once;
            // The finish callback is sent to this object by method name, so renaming StepAnimation
            // breaks the chain without a compile error.
            point.eventReceiver = this.gameObject;
            point.callWhenFinished = "StepAnimation";
            point.Reset();
            point.enabled = true;           

            Debug.Log("StepAnimation userProfile.LastMapPoint - " + userProfile.LastMapPoint);
        }           
        else
        {
            NewStageAnimation();
        }

    }

    void NewStageAnimation()
    {

        // Set before the tweens start, so later comparisons of LastMapPoint with currentPoint
        // treat this stage as already shown.
        userProfile.LastMapPoint = currentPoint;

        // Each phase adds its duration to delay so the phases run in sequence. With a previous
        // point: its glow fades at 1.0 s, the current marker shrinks and fades in at 1.5 s, the
        // burst plays at 2.0 s, and the idle rotation starts at 2.5 s and ends at 3.5 s.
        float delay = 1.0f;

        //glowing current level effect
        if( lastPointSP )
        {
            // Lays a current-style sprite over the previous point and fades it out, so the
            // highlight seems to leave that point.
            UISprite lastPointSprite = NGUITools.AddSprite( lastPointSP.gameObject, lastPointSP.target.atlas, "map_icon_current" );
            lastPointSprite.MakePixelPerfect(); 

            TweenAlpha tfa = lastPointSprite.gameObject.AddComponent<TweenAlpha>();
            tfa.enabled = false;
            tfa.from    = 1.0f;
            tfa.to      = 0.0f;
            tfa.delay   = delay;
            tfa.duration= 0.5f;
            tfa.Reset();
            tfa.enabled = true;

            delay += tfa.duration;
        }

        currentPointSP.target.alpha = 1f;
        // The stage number is hidden during the animation and shown again in
        // NewStageAnimationFinshed.
        currentPointSP.lable.enabled = false;
        currentPointSP.target.spriteName = POINT_CURRENT;
        currentPointSP.normalSprite = POINT_CURRENT;
        currentPointSP.pressedSprite = POINT_CURRENT;
        currentPointSP.hoverSprite = POINT_CURRENT;

        // Starts at double size (104x90) and shrinks to 52x45 while fading in, so the marker
        // appears to drop onto the map.
        TweenScale tfs = currentPointSP.target.gameObject.AddComponent<TweenScale>();
        tfs.enabled = false;
        tfs.to      = new Vector3( 52.0f, 45.0f, 1.0f );
        tfs.from    = new Vector3( 104.0f, 90.0f, 1.0f );
        tfs.delay   = delay;
        tfs.duration= 0.5f;
        tfs.method  = UITweener.Method.EaseIn;
        tfs.Reset();
        
        TweenAlpha tfat = currentPointSP.target.gameObject.AddComponent<TweenAlpha>();
        tfat.enabled = false;
        tfat.from    = 0.0f;
        tfat.to      = 1.0f;
        tfat.delay   = delay;
        tfat.duration= 0.5f;
        tfat.method  = UITweener.Method.EaseIn;
        tfat.Reset();

        delay += tfat.duration;

        // Burst sprite placed at the current point's position; its tweens grow it from near zero
        // to double size while fading it out.
        GameObject effectObject = new GameObject("NewStageEffect");
        Radical.SetParent( effectObject, currentPointSP.transform.parent.gameObject );
        effectObject.transform.localPosition = currentPointSP.transform.localPosition;
        effectObject.transform.localScale = Vector3.one;
        UISprite effectSprite = NGUITools.AddSprite( effectObject, currentPointSP.target.atlas, "effect_next_stage" );
        effectSprite.MakePixelPerfect();
        effectSprite.alpha = 0f;

        TweenScale tfse = effectObject.AddComponent<TweenScale>();
        tfse.enabled = false;
        tfse.from    = new Vector3(0.01f, 0.01f, 1.0f);
        tfse.to      = new Vector3(2.0f, 2.0f, 1.0f);
        tfse.delay   = delay;
        tfse.duration= 0.5f;
        tfse.Reset();

        TweenAlpha tfae = effectObject.AddComponent<TweenAlpha>();
        tfae.enabled = false;
        tfae.from    = 1.0f;
        tfae.to      = 0.0f;
        tfae.delay   = delay;
        tfae.duration= 0.5f;
        tfae.Reset();

        delay += tfae.duration;

        // Rotates from zero to zero, so it changes nothing visible and only serves to call
        // NewStageAnimationFinshed once every other phase has finished.
        TweenRotation tfr = currentPointSP.target.gameObject.AddComponent<TweenRotation>();
        tfr.enabled = false;
        tfr.to      = Vector3.zero;
        tfr.from    = Vector3.zero;
        tfr.delay   = delay;
        tfr.duration= 1.0f;
        tfr.eventReceiver = this.gameObject;
        tfr.callWhenFinished = "NewStageAnimationFinshed";
        tfr.Reset();

        // All tweens are enabled together after each has been configured and Reset, so their
        // delays count from the same moment.
        tfs.enabled = true;
        tfat.enabled = true;
        tfse.enabled = true;
        tfae.enabled = true;
        tfr.enabled = true;

    }

    void NewStageAnimationFinshed()
    {          

        // Repeated here because Start calls this method directly when no animation plays.
        userProfile.LastMapPoint = currentPoint;
        currentPointSP.lable.enabled = true;

        Debug.Log("lastDungeon:" + lastDungeon + " UnlockNotif:" + userProfile.UnlockNotificationDungeon);

        // When the furthest dungeon is newer than the last one notified, the unlock is recorded;
        // otherwise the rating popup may be offered, so only one of the two happens per call.
        if ( lastDungeon > userProfile.UnlockNotificationDungeon )
        {
            ShowNewDungeonMessage();
        }
        else
        {
            DisplayRatingPopup();
        }

        //Character Label
		MapCharacterLable heroLable = NGUITools.AddChild(pointGroup, charaLabelPrefabs).GetComponent<MapCharacterLable>();
		// A hero marker is added at the current point on each call; targetPoint ties it to that
		// point.
		heroLable.keepInStage = true;
		heroLable.name = "HeroLabel";
		heroLable.targetPoint = currentPointSP.gameObject;
		heroLable.transform.localPosition = currentPointSP.transform.localPosition;
		heroLable.UpdateCharacterLable();
		charaLableList.Add(heroLable);

    }

    void ShowNewDungeonMessage()
    {
        if ( !comingSoon )
        {
            // Saved so the same dungeon does not count as new again; skipped while the next
            // content is marked coming soon.
            userProfile.UnlockNotificationDungeon = lastDungeon;
            userProfile.SaveUserProfile();   
        }
    }

    public void ConfirmUnlockDungeon( PopupResponse response )
    {
    }

    void LoadNextDungeon( int nextDungeon )
    {
    }

	void DisplayRatingPopup()
	{
		UserProfileManager userProfileMgr = Manager.UserProfileManager;
		// Zero means the prompt is switched off, after the player rated or declined often enough.
		if(userProfileMgr.RatingPopupPercentage == 0.0f)
		{
			return;
		}
		UserProfile userProfile = userProfileMgr.GetSelectedProfile();
		int level = Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);

		Localization loc = Localization.instance;

		Debug.Log("DisplayRatingPopup - " + userProfileMgr.RatingPopupPercentage);
		Debug.Log("DisplayRatingPopup - " + level);
		// Only stage levels 5, 10 and 15 can prompt, each with probability RatingPopupPercentage;
		// e.g. 0.5 shows it about half the time.
		switch(level)
		{
		case 5:
		case 10:
		case 15:
			float x = UnityEngine.Random.Range(0.0f, 1.0f);
			if(x < userProfileMgr.RatingPopupPercentage)
			{
				Debug.Log("DisplayRatingPopup - Popup");
				Hashtable parms = new Hashtable();
				parms.Add("Title", " ");
				parms.Add("Message", loc.Get("txt_askRatingMsg"));
				parms.Add("ConfirmButtonLabel", "txt_Yes");
				parms.Add("CancelButtonLabel", "txt_No");
				parms.Add("CloseButtonVisible","false");
				parms.Add("PopupIcon","icon_caution");
				// The player's answer comes back through PressRatingPopup.
				Manager.PopupManager.ShowPopup(PopupType.Message, PressRatingPopup, parms);
			}
			break;
		}
	}

	public void PressRatingPopup( PopupResponse response )
	{
		UserProfileManager userProfileMgr = Manager.UserProfileManager;
		switch( response )
		{
		case PopupResponse.Confirm:
			// Rating switches all future prompts off before the store page opens.
			userProfileMgr.RatingPopupPercentage = 0.0f;
			// Compares the configured store name with the Store.Google enum name; any other store
			// opens the alternative store page.
			if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google))
			{
				string languageCode = LocaleManager.DeviceLocale();
				// The device locale is appended as a language hint unless it is English.
				if (languageCode=="en")
				{
					Application.OpenURL("market://details?id=com.elleria.google.catdefense&reviewId=0");
				} else {
					Application.OpenURL("market://details?id=com.elleria.google.catdefense&reviewId=0&hl=" + languageCode);
				}
			}
			else
			{
				Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.elleria.google.catdefense");
			}
			break;   
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			// Each refusal halves the chance and sets it to 0 once below 0.25: 1.0 becomes 0.5,
			// then 0.25, then 0.125 which drops to 0, so a starting chance of 1.0 allows three
			// prompts.
			userProfileMgr.RatingPopupPercentage *= 0.5f;
			if(userProfileMgr.RatingPopupPercentage < 0.25f)
			{
				userProfileMgr.RatingPopupPercentage = 0.0f;
			}
			break;
		}
	}


    public void CreateMap(int dungeonID)
    {
        // Destroys points and lines from an earlier build so both lists hold only the new layout.
        if( pointList.Count>0)
        {
            foreach (UIEnhancedImageButton point in pointList)
            {
                Destroy(point.gameObject);
            }
            pointList.Clear();
            Debug.Log("Clear :pointList");
        }
        if (hasLine && lineList.Count > 0)
        {

            foreach (UISprite line in lineList)
            {
                Destroy(line.gameObject);
            }
            lineList.Clear();
            Debug.Log("Clear :lineList");
        }
        bool hasLevelConfig = false;
        int dungeonLevel = 0;
        int totalDungeon = config.GetTotalDungeons();

        // Walks dungeons 1 through GetTotalDungeons, creating one point per attribute of each
        // dungeon's stage point definition; the body runs at least once.
        while (!hasLevelConfig)
        {

            Definition dungeonStagePointDefinition = config.GetStagePointDefinition(dungeonLevel+1);

            for( int i=0; i< dungeonStagePointDefinition.AttributeMap.Count; i++ )
            {
                UIEnhancedImageButton point = NGUITools.AddChild(pointGroup, pointPrefabs).GetComponent<UIEnhancedImageButton>();
                point.name = "MapPoint-" + Manager.DungeonConfig.GetStageLevel(dungeonLevel+1,i+1);
                point.lable.text = "" + Manager.DungeonConfig.GetStageLevel(dungeonLevel+1, i+1);
                point.collider.enabled = false;
                point.lable.enabled = true;  
                // Assumes 20 stages per dungeon: with LastMapPoint 6, dungeon 1 indices 0 to 5
                // stay opaque and index 6 onward start transparent.
                point.target.alpha = ( dungeonLevel*20 + i ) >= userProfile.LastMapPoint ? 0f : 1f; //transparent over user's progress
                string positionXYString = dungeonStagePointDefinition.AttributeMap[(i+1).ToString()] as string;              

                // A point without a position is left out of pointList, though its GameObject
                // already exists under pointGroup.
                if (string.IsNullOrEmpty(positionXYString))
                {
                    continue;
                }

                string[] values = positionXYString.Split(',');
                // Positions are "x,y" parsed with invariant culture so the decimal point reads the
                // same on every device locale; other shapes keep the prefab position.
                if (values.Length == 2)
                {
                    point.transform.localPosition = new Vector3(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), 0);
                }                    

                string labelSprite = POINT_PAST;
                int level = Manager.DungeonConfig.GetStageLevel(dungeonLevel+1,i+1);

                // Every 20th point of a dungeon whose level is at or beyond currentPoint becomes a
                // boss marker, with a label showing that dungeon's icon_on sprite.
                if( ( i+1 ) % 20 ==0  && level >= currentPoint ) //place dragon
                {
                    labelSprite = POINT_BOSS; //point to show boss picture

                    MapCharacterLable bossLable = NGUITools.AddChild(pointGroup, charaLabelPrefabs).
                    				GetComponent<MapCharacterLable>();
                    bossLable.targetPoint = point.gameObject;
                    bossLable.characterSprite.spriteName = config.getDungeonSetting( dungeonLevel+1 ).GetAttributeValue( "icon_on" );
                    bossLable.characterSprite.MakePixelPerfect();
                    bossLable.LableType = 1;
                    bossLable.autoUpdate = false;
					bossLable.name = "BossLabel";
					bossLable.transform.localPosition = point.transform.localPosition;

					charaLableList.Add(bossLable);
                }

                point.target.spriteName = labelSprite;
                point.normalSprite = labelSprite;
                point.pressedSprite = labelSprite;
                point.hoverSprite = labelSprite;
                point.target.MakePixelPerfect();  
                point.transform.localScale = Vector3.one;       
                point.target.MakePixelPerfect();
                // Depth 2 draws points above the connecting lines, which use depth 0.
                point.target.depth = 2;
                pointList.Add(point);

                // Only in level-select mode do points take clicks, and a click scrolls the map to
                // that point.
                if( canSelectLevel )
                {
                    point.collider.enabled = canSelectLevel;
                    UIButtonEventDispatcher button = point.GetComponent<UIButtonEventDispatcher>();
                    button.ClickHandler += HandleMapPointClick;
                }

                // Points past the current one are hidden, except every 20th: with currentPoint 7,
                // adding the 8th point makes Count 8 > 7, so it is hidden unless it is a boss
                // point.
                if ( pointList.Count > currentPoint && (i + 1) % 20 != 0) //for animation point go...
                {
                    point.gameObject.SetActive(false);
                }
            }

            dungeonLevel++;
            if (dungeonLevel >= totalDungeon)
            {
                hasLevelConfig = true;
            }
        }
        

        //Set current point
        currentPointSP = pointList[currentPoint-1];
        // Overrides the past or boss sprite chosen in the loop with the current-stage sprite.
        currentPointSP.target.spriteName = POINT_CURRENT;
        currentPointSP.normalSprite = POINT_CURRENT;
        currentPointSP.pressedSprite = POINT_CURRENT;
        currentPointSP.hoverSprite = POINT_CURRENT;
        currentPointSP.target.MakePixelPerfect();

        // Set only when a point before the current one exists; otherwise the inspector value is
        // kept.
        if (pointList.Count > 1 && currentPoint > 1)
        {
            lastPointSP = pointList[currentPoint - 2];
        }

        if (hasLine)
        {

            // Each line starts at point i with a left pivot, is stretched along x to the distance
            // to point i+1 and turned by atan2; e.g. from (0,0) to (30,40) gives length 50 at
            // about 53.13 degrees. n points give n-1 lines.
            for (int i = 0; i < pointList.Count - 1; i++)
            {
                UISprite line = NGUITools.AddChild(lineGroup, linePrefabs).GetComponent<UISprite>();
                line.name = "MapLine" + i;
                line.pivot = UIWidget.Pivot.Left;
                line.cachedTransform.localPosition = pointList[i].transform.localPosition;
                var distance = Vector3.Distance(pointList[i].transform.localPosition, pointList[i + 1].transform.localPosition);
                line.cachedTransform.localScale = new Vector3(distance, 10f, 1f);
                float dx = pointList[i + 1].transform.localPosition.x - pointList[i].transform.localPosition.x;
                float dy = pointList[i + 1].transform.localPosition.y - pointList[i].transform.localPosition.y;
                float rotationAngle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
                line.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, rotationAngle));
                line.depth = 0;
                lineList.Add(line);

            }
            if (lineList.Count > 0)
            {
                lastLineSP = lineList[lineList.Count - 1];
            }
        }
    }

    /// <summary>
    /// Re-fits existing lines to the current point positions using CreateMap's geometry; it relies
    /// on lineList holding one line per gap between points.
    /// </summary>
    public void ResetLine()
    {

        if( hasLine )
        {

            for (int i = 0; i < pointList.Count - 1; i++)
            {
                UISprite line = lineList[i];
                line.pivot = UIWidget.Pivot.Left;
                line.cachedTransform.localPosition = pointList[i].transform.localPosition;
                var distance = Vector3.Distance(pointList[i].transform.localPosition, pointList[i + 1].transform.localPosition);
                line.cachedTransform.localScale = new Vector3(distance, 10f, 1f);
                float dx = pointList[i + 1].transform.localPosition.x - pointList[i].transform.localPosition.x;
                float dy = pointList[i + 1].transform.localPosition.y - pointList[i].transform.localPosition.y;
                float rotationAngle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
                line.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, rotationAngle));

            }
            
        }

    }

    void HandleMapPointClick(GameObject sender)
    {
        // Centres the map vertically on the tapped point.
        MovePanelToPoint(sender.transform.localPosition.y);
    }

    public void PrintPos()
    {
        // Writes point positions as a config block, floored to whole units; attribute names
        // restart at 1 every 20 points, e.g. index 25 gives 25+1-20 = 6.
        string output = "<object name=\"pointPositions\" id=\"1\">\n";

        for (int i = 0; i < pointList.Count; i++)
        {
            output += "\t<attribute name=\"" + (i + 1 - (i / 20) * 20) + "\" value=\"" + Mathf.FloorToInt(pointList[i].transform.localPosition.x) + "," + Mathf.FloorToInt(pointList[i].transform.localPosition.y) + "\" />\n";

        }

        output += "</object>";

        // The dungeon number is padded to three digits, e.g. 3 prints as 003.
        Debug.Log("level postion config for dungeon" + (userProfile.CurrentDungeon.ToString("000")) + " :\n" + output);
    }

    /// <summary>
    /// Immediate-mode overlay: a toggle button and, when shown, a grid of level buttons for every
    /// dungeon.
    /// </summary>
    void OnGUI2()
    {
        string labelContent;

        if (showLevels == false)
        {
            labelContent = "Shows Levels";
        }
        else
        {
            labelContent = "Hide Levels";
        }

        if (GUI.Button(new Rect(Screen.width / 2 + 10, 10, 150, 30), labelContent))
        {
            showLevels = !showLevels;
        }

        if (showLevels == false)
            return;
		
		Vector2 buttonStartPos = new Vector2(Screen.width / 2 - 225,50);


		GUI.Label(new Rect(110,10,200,20), "Dungeon :" +( userProfile.CurrentDungeon+1) );
        if( userProfileMgr != null && userProfileMgr.GetSelectedHero() != null )
        {
            GUI.Label(new Rect(Screen.width-150,10,200,20), "Selected Hero:" + userProfileMgr.GetSelectedHero() );
        }

        if( lastTouchLevel != -1 )
        {
            GUI.Label(new Rect(Screen.width / 2 - 150,10,150,40), "Confirm to level "+ lastTouchLevel +"?\ntap again to confirm" );
        }

		
        int totalDungeon = Manager.DungeonConfig.GetTotalDungeons();

        for (int di = 0; di < totalDungeon; di++)
        {            

            Definition dungeonDef = Manager.DungeonConfig.getDungeonSetting(di+1);

            Definition levelConfig = (Definition)dungeonDef.ChildObjectMap["levelConfig"];

            if (levelConfig != null)
            {
                int buttonIndex = 0;

                // levelConfig maps keys 1..n to stage levels; buttons wrap at 10 per row and each
                // dungeon takes two rows, e.g. dungeon index 1, button 12 sits at column 2, row
                // 1+2 = 3.
                for (int i = 1; i < levelConfig.AttributeMap.Keys.Count + 1; i++)
                {
                    int stageLevel = int.Parse((string)levelConfig.AttributeMap[i.ToString()]);

                    if (GUI.Button(new Rect(buttonStartPos.x+ 45 * (buttonIndex % 10), buttonStartPos.y + 45 * (buttonIndex / 10 + di *2), 40, 40), "Lv " + stageLevel))
                    {
                        // A tap writes that dungeon and stage into the profile and saves it at
                        // once.
                        userProfile.CurrentDungeon = di+1;
                        userProfile.CurrentStage = i;
                        lastTouchLevel = stageLevel;
                        userProfileMgr.GetSelectedProfile().SaveUserProfile();
                        
                    }
                    buttonIndex++;
                }
            }
        }
    }

}
