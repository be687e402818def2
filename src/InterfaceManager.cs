/*
 * Runs the town HUD as one MonoBehaviour. Awake looks up widgets by child path. Start asks the
 * server for the map state, reopens whatever dialog a one-shot load flag in EVNEREN.ServerData
 * requests, and applies the icon-unlock layout. ServerConnect handles server replies by command
 * name and then calls setPlayerSetting and refreshNewIndicatorAni, which rebuild labels, badges
 * and the left button column from EVNEREN.ServerData alone. Most click handlers share the
 * buttonFlag lock that resetButtonFlag takes and releases, and many open their dialog under
 * DialogPanel after dialogFadeIn and a 0.3 second wait. Update counts down the stamina timer, asks
 * for the map again when the timer runs out, and slides the menus away once INTERFACETIME idle
 * seconds pass with no dialog, loading or popup child present.
 */
using System;
using UnityEngine;
using System.Collections;
using HTTPREQUEST;
using System.Collections.Generic;
using NPA;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Town-screen HUD. It keeps the currency, stamina and level labels in sync with
/// EVNEREN.ServerData, opens dialogs from its buttons, lays out the left-side buttons, and slides
/// the menus off screen when the player is idle.
/// </summary>
public class InterfaceManager : MonoBehaviour, INPListenerType, INPListener
{
	/// <summary>
	/// Passed to NpcInfo.init for each NPC matched in the npcrefresh reply, so it must be assigned
	/// before that reply arrives.
	/// </summary>
	public TownManager townmanager{ get; set;}

	public Newtonsoft.Json.Linq.JToken trackingResult{ get; set;}

	public int menuActive{ get; set;}

	public int fightActive{ get; set;}

	public UISprite messegeNewSprite{ get; set;}

	/// <summary>
	/// Top button strip (message, black market, item, summon, game play, attendance, reward
	/// buttons). setInvisibleInterface slides it to y 400 and both visible methods return it to the
	/// origin.
	/// </summary>
	Transform buttonPanel;
	/// <summary>
	/// Bottom menu row (mission, fight, friend, summon, guild, hero, encyclopedia, adventure). It
	/// slides to y -400 while the HUD is hidden.
	/// </summary>
	Transform bottomButtonPanel;
	/// <summary>
	/// Name, level, exp and portrait block. Its resting local position is (0, 14, 0), not the
	/// origin, and the visible methods restore that offset.
	/// </summary>
	Transform characterInfoPanel;
	Transform labelPanel;
	Transform adventureButtonTrans;
	/// <summary>
	/// Parent of the left column of ruby grail, family package, supply, guide mission and happy
	/// package buttons. refreshNewIndicatorAni and rubyGrailUpdateCallback lay these out.
	/// </summary>
	Transform leftButtonTrans;
	/// <summary>
	/// Hidden while iconUnLockStep is 1 to 3 and shown by setIconStep4. Its label text is set in
	/// Awake.
	/// </summary>
	Transform blackMarketButton;
	Transform invenButton;
	Transform SpecialSummonButton;
	Transform shopButton;
	Transform guildButton;
	Transform heroButton;
	Transform gamePlayButton;
	Transform encyclopediaButton;

	GameObject blackMarketButtonLock;
	/// <summary>
	/// Lock overlay on the mission button. setPlayerSetting shows it until stageNum reaches
	/// MISSIONLOCK.
	/// </summary>
	GameObject missionButtonLock;

	//google play
	GameObject googleGameObj;
	/// <summary>
	/// Login and logout buttons inside the game play submenu. Every assignment to them in this
	/// class sets both inactive.
	/// </summary>
	GameObject googleGameLoginButton;
	GameObject googleGameLogoutButton;
	/// <summary>
	/// Open state of the googleGameObj submenu. CheckGPGSLogin flips it and setInvisibleInterface
	/// forces it closed.
	/// </summary>
	bool isShowGoogleGame;

	UISprite blackMarketButtonSprite;
	/// <summary>
	/// Tweened up to (550, -275) with its collider enabled while the HUD is hidden. It goes back
	/// down to (550, -520) with the collider disabled when the HUD is shown.
	/// </summary>
	GameObject menuOpenButton;

	/// <summary>
	/// Badge objects, each the newAnim child of a button. refreshNewIndicatorAni turns them on or
	/// off from the matching EVNEREN.ServerData flags.
	/// </summary>
	GameObject newFreeSummonObj;
	GameObject newUnit;
	GameObject newItem;
	GameObject newMessage;
	GameObject newMission;
	GameObject newBlackMarket;
	GameObject newContinueLogin;
	GameObject newFamilyMission;
	GameObject newAccountLevelReward;
	GameObject newFamilyReward;
	GameObject newFriendPresent;
	GameObject newMine;
	GameObject newEncyclopedia;
	GameObject newSpecialSummon;
	GameObject newRecipe;
	/// <summary>
	/// One badge per supply button, found under SupplyButton through SupplyButton5 and driven by
	/// newLevelUpCash through newLevelUpCash5.
	/// </summary>
	GameObject newLevelUpCash;
	GameObject newLevelUpCash2;
	GameObject newLevelUpCash3;
	GameObject newLevelUpCash4;
	GameObject newLevelUpCash5;
	GameObject newGuildButton;
	/// <summary>
	/// Chat panel built in Start, not Awake. The hide and show methods tween it without a null
	/// check, so they depend on Start having run.
	/// </summary>
	GameObject chatObj;
	GameObject noticeButton;
	GameObject newGuideMissionlButton;

	/// <summary>
	/// Side buttons that setInvisibleInterface and setVisibleInterface tween with a 0.8 s duration
	/// instead of the 1 s or 0.6 s the panels use.
	/// </summary>
	GameObject webEventButtonObj;
	GameObject tapjoyPopupButtonObj;
	GameObject packageShopButtonObj;
	GameObject ProductionButtonObj;

	/// <summary>
	/// Family mission and account level reward buttons in the top strip. The account reward icon
	/// sprite is chosen by level in setPlayerSetting.
	/// </summary>
	Transform familyMissionButtonObj;
	Transform accountLevelRewardButtonObj;
	UISprite accountLevelRewardButtonSprite;

	/// <summary>
	/// Set by Update when stamina regeneration time runs out and it sends requestviewmap. Cleared
	/// by the viewmap reply, so Update keeps at most one such request in flight.
	/// </summary>
	bool isViewMapConnecting = false;

	UISprite characterSprite;
	/// <summary>
	/// These currency, stamina, name, level and exp labels are written by setPlayerSetting and
	/// refreshGoldNCash. staminaTimerLabel is written only by Update.
	/// </summary>
	UILabel cashLabel;
	UILabel goldLabel;
	UILabel staminaLabel;
	UILabel userStaminaLabel;
	UILabel nameLabel;
    UILabel levelLabel;
    UILabel expLabel;
    UILabel staminaTimerLabel;
	/// <summary>
	/// Label on the family package button. Its text depends on the level band and
	/// familyPackageType, and it is set in Awake and again in refreshNewIndicatorAni.
	/// </summary>
	UILabel familyPackageButtonLabel;

	/// <summary>
	/// Rows inside the attendance popup. refreshContinueLogin decides which rows show and how tall
	/// the background must be.
	/// </summary>
	GameObject continueLoginButton;
	UILabel labelContinueLoginRewardState;
	GameObject eventAttendanceButton;

	/// <summary>
	/// Exp bar filled with a 0 to 1 ratio. It is set to exactly 1 at PLAYERMAXLEVEL.
	/// </summary>
	UISlider expBar;
	SkeletonAnimation anim;

    /// <summary>
    /// Rebuilt in Update each time the stamina countdown crosses a whole second.
    /// </summary>
    StringBuilder sb;
	
	/// <summary>
	/// Guild war banner. Awake shows or hides it from the current town name.
	/// </summary>
	Transform guildWarPanel;
	UILabel guildwarTitleLabel;
	UILabel guildwarTimeLabel;
	/// <summary>
	/// Shared click lock. Handlers return early while it is true. resetButtonFlag sets it and
	/// clears it on a timer, and Start, fight and production also clear it directly.
	/// </summary>
	bool buttonFlag;

	/// <summary>
	/// Scene-wide roots found by name in Awake. Update treats any child under them as open UI and
	/// keeps resetting the idle timer.
	/// </summary>
	Transform dialogPanel;
	Transform loadingPanel;
	Transform popUp;

	#region ruby grail element
	/// <summary>
	/// Ruby grail button in the left column. rubyGrailUpdateCallback hides it while a premium grail
	/// is active and shows it otherwise.
	/// </summary>
	Transform rubyGrailButtonTrans;
	UILabel rubyGrailLabel;
	/// <summary>
	/// Info icons in smallPanel that show remaining grail days. They are placed in the top icon row
	/// by refreshHottimeIconPosition.
	/// </summary>
	GameObject rubyGrailInfoObj;
	UILabel premiumRubyGrailLabel;
	GameObject premiumRubyGrailInfoObj;
	/// <summary>
	/// Hot time and family level icons. They share the same top icon row with the two grail info
	/// icons.
	/// </summary>
	GameObject hotTimeIconObj;
	GameObject hotTimeFamilyLevelObj;
	/// <summary>
	/// Grail figures copied from the viewmap reply. rubyGrailUpdateCallback then overwrites the
	/// TotalDay fields with the remaining count, and that remaining count is what the info popups
	/// receive.
	/// </summary>
	int rubyGrailCount;
	int rubyGrailTotalDay;
	int rubyGrailRestDay;
	int rubyGrailDailyCash;
	int premiumRubyGrailCount;
	int premiumRubyGrailTotalDay;
	int premiumRubyGrailRestDay;
	int premiumRubyGrailDailyCash;

	// social point button
	GameObject socialPointButton;
	/// <summary>
	/// Stamina buy button. setSocialPointView swaps it out for the social point button.
	/// </summary>
	GameObject staminaButton;
	UILabel socialPointButtonLabel;
	#endregion

	/// <summary>
	/// Hidden at icon step 1. setIconStep2 shows it again after its unlock effect.
	/// </summary>
	GameObject dailyMissionButton;
	/// <summary>
	/// Hidden at icon steps 1 and 2. setIconStep3 shows it, and Start also shows it once stageNum
	/// reaches PVPLOCK.
	/// </summary>
	GameObject fightButton;
	GameObject friendButton;
	/// <summary>
	/// Shown only while isOneDollarPackage is set. Its position is the last one decided in the left
	/// column layout.
	/// </summary>
	GameObject happyPackageButton;
	/// <summary>
	/// Supply buttons 1 to 5. Each is gated by its own level window and by its levelupcashDisable
	/// and newLevelUpCash flags.
	/// </summary>
	GameObject supplyButton;
	GameObject supplyButton2;
	GameObject supplyButton3;
	GameObject supplyButton4;
	GameObject supplyButton5;
	GameObject familyPackageButton;
	/// <summary>
	/// Optional development button. Awake looks for it first and hides it on the LIVE server.
	/// </summary>
	GameObject developmentButton;
	GameObject raidBossAlertButton;
	/// <summary>
	/// Shown while a guide model exists and has not ended. Its active state pushes the
	/// second-column supply buttons down by 99.
	/// </summary>
	GameObject guideMissionlButton;
	/// <summary>
	/// The AddPanel popup under the attendance button, not the button itself. Toggling it opens and
	/// closes the attendance submenu.
	/// </summary>
	GameObject attendanceButton;
	/// <summary>
	/// Guide tooltip created once under guideMissionlButton. Later refreshes only call
	/// setCurrentInfo on it.
	/// </summary>
	GuideMessagePopUp guidePopUp;
	GameObject newequipButton;
	GameObject newruneButton;
	GameObject newrealItem;
	/// <summary>
	/// Attendance popup background. Its height follows the number of visible rows.
	/// </summary>
	UISprite attendanceBgSprite;
	/// <summary>
	/// Holds the raid boss alert, hot time icons and grail info icons. It slides to x -700 while
	/// the HUD is hidden.
	/// </summary>
	Transform smallPanel;
	/// <summary>
	/// Inventory submenu holding the equip, zodiac and stone buttons. It is closed by
	/// setInvisibleInterface and after each inventory dialog opens.
	/// </summary>
	GameObject invenAddObj;
	/// <summary>
	/// X slots for the top icon row, filled left to right by refreshHottimeIconPosition. At most
	/// four icons can be active, so the four slots are enough.
	/// </summary>
	float[] hottimeIconPositionX = new float[] { -485, -420, -355, -290 };

	/// <summary>
	/// Seasonal decorations on the HUD buttons. Only checkHotTimeButton turns them on, and nothing
	/// in this class turns them off.
	/// </summary>
	GameObject halloweenUserInfoObj;
	GameObject halloweenMissionObj;
	GameObject halloweenHeroObj;
	GameObject halloweenEncyclopediaObj;
	GameObject halloweenSummonObj;
	GameObject halloweenFriendObj;
	GameObject halloweenGuildObj;

	#region invisible interface check
	bool isInvisible = false;
	float invisibleTime = 0;
	#endregion
	/// <summary>
	/// Set by requestFamilyNewCheckForcePopup. The familynewcheck reply consumes it and opens the
	/// package popup once.
	/// </summary>
	bool isfamilyPackageNewCheckPopup = false;
	/// <summary>
	/// Whole-second value of gentime that staminaTimerLabel last showed.
	/// </summary>
	int previousGenTime;
	/// <summary>
	/// Tells OnResult what to do after a successful platform connect. 0 saves the auto-login flag,
	/// 1 opens achievements and 2 opens the leaderboard.
	/// </summary>
	int currentResultType;
    Vector3
		blackMarketButtonPos = Vector3.zero;

	/// <summary>
	/// Looks up children by path with FindChild. A renamed or missing child makes the chained
	/// .gameObject or GetComponent call throw, so these path strings must match the prefab
	/// hierarchy.
	/// </summary>
	void Awake()
	{
		buttonPanel = transform.FindChild("ButtonPanel");
		menuOpenButton = transform.FindChild("menuOpenButton").gameObject;
		bottomButtonPanel = transform.FindChild("BottomButton");
		characterInfoPanel = transform.FindChild("CharacterInfoPanel");
		noticeButton = characterInfoPanel.FindChild("NoticeButton").gameObject;
		labelPanel = transform.FindChild("LabelPanel");

		//돈 지표
		socialPointButton = buttonPanel.FindChild("SocialPointButton").gameObject;
		socialPointButtonLabel = socialPointButton.transform.FindChild("SocialPointLabel").GetComponent<UILabel>();
		staminaButton = buttonPanel.FindChild("StaminaButton").gameObject;

		// left버튼
		leftButtonTrans = transform.FindChild("LeftButton");
		happyPackageButton = leftButtonTrans.transform.FindChild("HappyPackageButton").gameObject;
		supplyButton = leftButtonTrans.FindChild("SupplyButton").gameObject;
		newLevelUpCash = leftButtonTrans.FindChild("SupplyButton").FindChild("newAnim").gameObject;
		supplyButton2 = leftButtonTrans.FindChild("SupplyButton2").gameObject;
		newLevelUpCash2 = leftButtonTrans.FindChild("SupplyButton2").FindChild("newAnim").gameObject;
		supplyButton3 = leftButtonTrans.FindChild("SupplyButton3").gameObject;
		newLevelUpCash3 = leftButtonTrans.FindChild("SupplyButton3").FindChild("newAnim").gameObject;
		supplyButton4 = leftButtonTrans.FindChild("SupplyButton4").gameObject;
		newLevelUpCash4 = leftButtonTrans.FindChild("SupplyButton4").FindChild("newAnim").gameObject;
		supplyButton5 = leftButtonTrans.FindChild("SupplyButton5").gameObject;
		newLevelUpCash5 = leftButtonTrans.FindChild("SupplyButton5").FindChild("newAnim").gameObject;
		familyPackageButton = leftButtonTrans.FindChild("FamilyPackageButton").gameObject;
		familyPackageButtonLabel = familyPackageButton.transform.FindChild("Label").GetComponent<UILabel>();
		guideMissionlButton = leftButtonTrans.FindChild("GuideMissionlButton").gameObject;
		newGuideMissionlButton = guideMissionlButton.transform.FindChild("newAnim").gameObject;

		// The attendance reference is the AddPanel popup. Its background sprite and its two reward
		// rows are found inside that popup.
		attendanceButton =  buttonPanel.FindChild("AttendanceButton").FindChild("AddPanel").gameObject;
		attendanceBgSprite = attendanceButton.transform.FindChild("SpriteBG/PopBG").GetComponent<UISprite>();
		continueLoginButton = attendanceButton.transform.FindChild("LoginRewardButton").gameObject;
		labelContinueLoginRewardState = attendanceButton.transform.FindChild("LoginRewardButton").FindChild("Label").GetComponent<UILabel>();
		eventAttendanceButton = attendanceButton.transform.FindChild("EventCheckInButton").gameObject;

		// Logs the two label strings that the level 36 to 49 band chooses between below.
		Debug.LogWarning("CL02237 " + EVNEREN.Lang.getString("CL02237") + ", " + EVNEREN.Lang.getString("CL01551"));

		// Level bands used here and in refreshNewIndicatorAni and familypackageClicked: 15 and
		// below, 16 to 35, 36 to 49 split by familyPackageType 4, then 50 and up. Example: level
		// 40 with familyPackageType 4 gets CL02237, and with any other type gets CL01551.
		if(EVNEREN.ServerData.level <= 15)
		{
			familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL01549");
		}
		else if(EVNEREN.ServerData.level <= 35)
		{
			familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL01550");
		}
		else if(EVNEREN.ServerData.level <= 49)
		{
			if(EVNEREN.ServerData.familyPackageType == 4)
			{
				familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL02237");
			}
			else
			{
				familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL01551");
			}
		}
		else
		{
			familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL02875");
		}
		// Shown or hidden later by refreshNewIndicatorAni from isRaidboss.
		raidBossAlertButton = buttonPanel.FindChild("raidBossAlertButton").gameObject;

		// 레이드보스 및 하단 fixed 위치고정 레이블
		smallPanel = transform.FindChild("smallPanel");
		#region ruby grail element
		// Ruby grail button and its info icons. Their visibility comes from
		// rubyGrailUpdateCallback after the viewmap reply.
		rubyGrailButtonTrans = leftButtonTrans.FindChild("RubyGrailButton");
		rubyGrailInfoObj = smallPanel.FindChild("rubyGrailInfoButton").gameObject;
		rubyGrailLabel = rubyGrailInfoObj.transform.FindChild("dayLabel").GetComponent<UILabel>();
		premiumRubyGrailInfoObj = smallPanel.FindChild("rubyGrailInfoButton2").gameObject;
		premiumRubyGrailLabel = premiumRubyGrailInfoObj.transform.FindChild("dayLabel").GetComponent<UILabel>();
		hotTimeIconObj = smallPanel.FindChild("hotTimeButton").gameObject;
		hotTimeFamilyLevelObj = smallPanel.FindChild("familyLevelButton").gameObject;
		#endregion

		adventureButtonTrans = bottomButtonPanel.FindChild("AdventureButton");

		// The first lookup only checks that the child exists, so a prefab without the development
		// button is tolerated.
		if(transform.FindChild("developmentButton") != null)
		{
			developmentButton = transform.FindChild("developmentButton").gameObject;

			if(EVNEREN.ServerData.serverType == EVNEREN.ServerType.LIVE)
			{
				developmentButton.SetActive(false);
			}
		}

		//new panel dot
		newMessage = buttonPanel.FindChild("MessageButton").FindChild("newAnim").gameObject;

		dailyMissionButton = bottomButtonPanel.FindChild("DailyMissionButton").gameObject;
		fightButton = bottomButtonPanel.FindChild("FightButton").gameObject;

		newMission = bottomButtonPanel.FindChild("DailyMissionButton").FindChild("newAnim").gameObject;
		missionButtonLock = bottomButtonPanel.FindChild("DailyMissionButton").FindChild("lock").gameObject;

		// The black market position is recorded before any icon-step layout change in Start runs.
		blackMarketButton = buttonPanel.FindChild("BlackMarketButton");
		blackMarketButtonPos = blackMarketButton.localPosition;
		newBlackMarket = blackMarketButton.transform.FindChild("newAnim").gameObject;
		blackMarketButtonLock = blackMarketButton.transform.FindChild("lock").gameObject;

		blackMarketButtonSprite = blackMarketButton.transform.FindChild("Sprite (Icon_BlackMarket)").GetComponent<UISprite>();


		invenButton = buttonPanel.FindChild("ItemButton");
		SpecialSummonButton = buttonPanel.FindChild("SummonButton");
		gamePlayButton = buttonPanel.FindChild("GamePlayButton"); 
		newItem = invenButton.FindChild("newAnim").gameObject;

		// Badges inside the inventory submenu, found by full path. refreshNewIndicatorAni drives
		// them from newEquip, newRune and newItem.
		newequipButton = buttonPanel.FindChild("ItemButton/AddPanel/EquipButton/newAnim").gameObject;
		newruneButton = buttonPanel.FindChild("ItemButton/AddPanel/ZodiacButton/newAnim").gameObject;
		newrealItem = buttonPanel.FindChild("ItemButton/AddPanel/StoneButton/newAnim").gameObject;

		// Bottom-row SummonButton. This is distinct from SpecialSummonButton, which is the top
		// strip's SummonButton.
		shopButton = bottomButtonPanel.FindChild("SummonButton");

		newFreeSummonObj = shopButton.FindChild("newAnim").gameObject;

		guildButton = bottomButtonPanel.FindChild("GuildButton");
		newGuildButton = guildButton.transform.FindChild("newAnim").gameObject;

		heroButton = bottomButtonPanel.FindChild("HeroButton");
		newUnit = heroButton.FindChild("newAnim").gameObject;

		encyclopediaButton = bottomButtonPanel.FindChild("EncyclopediaButton");
		newEncyclopedia = encyclopediaButton.FindChild("newAnim").gameObject;

		newSpecialSummon = buttonPanel.FindChild("SummonButton/newAnim").gameObject;

		newRecipe = transform.FindChild("ProductionButton/newAnim").gameObject;

		familyMissionButtonObj = buttonPanel.FindChild("MissionRewardButton");
		accountLevelRewardButtonObj = buttonPanel.FindChild("accountRewardButton");
		accountLevelRewardButtonSprite = accountLevelRewardButtonObj.FindChild("accountRewardSprite").GetComponent<UISprite>();

		newFamilyMission = familyMissionButtonObj.FindChild("newAnim").gameObject;
		newAccountLevelReward = accountLevelRewardButtonObj.FindChild("newAnim").gameObject;

		// Resolves to the same newAnim object as newAccountLevelReward. In refreshNewIndicatorAni
		// the newFamilyReward toggle runs second, so that flag decides its final state.
		newFamilyReward = buttonPanel.FindChild("accountRewardButton").FindChild("newAnim").gameObject;

		friendButton = bottomButtonPanel.FindChild("FriendButton").gameObject;
		newFriendPresent = bottomButtonPanel.FindChild("FriendButton").FindChild("newAnim").gameObject;

		newMine = adventureButtonTrans.FindChild("newAnim").gameObject;

		Transform gameButton = buttonPanel.FindChild("GamePlayButton");
		googleGameObj = gameButton.FindChild("AddPanel").gameObject;
		googleGameLoginButton = googleGameObj.transform.FindChild("googleLoginButton").gameObject;
		googleGameLogoutButton = googleGameObj.transform.FindChild("googleLogoutButton").gameObject;

		// Labels that setPlayerSetting fills on each viewmap reply.
		cashLabel = labelPanel.FindChild("CashLabel").GetComponent<UILabel>();
		goldLabel = labelPanel.FindChild("GoldLabel").GetComponent<UILabel>();
		staminaLabel = labelPanel.FindChild("StaminaLabel").GetComponent<UILabel>();
		userStaminaLabel = labelPanel.FindChild("UserStaminaLabel").GetComponent<UILabel>();
		nameLabel = characterInfoPanel.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = characterInfoPanel.FindChild("LevelLabel").GetComponent<UILabel>();
		expLabel = characterInfoPanel.FindChild("ExpLabel").GetComponent<UILabel>();
		staminaTimerLabel = labelPanel.FindChild("StaminaTimerLabel").GetComponent<UILabel>();
		characterSprite = characterInfoPanel.FindChild("CharacterSprite").GetComponent<UISprite>();
		expBar = characterInfoPanel.FindChild("ExpBar").GetComponent<UISlider>();

		// Localized captions for the main buttons, set once here.
		shopButton.FindChild("Label").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00072");
		heroButton.FindChild("Label").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00074");
		invenButton.FindChild("Label").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00071");
		blackMarketButton.FindChild("Label").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00070");
		encyclopediaButton.FindChild("Label").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00075");

		guildWarPanel = transform.FindChild("guildWarPanel");
		guildwarTitleLabel = guildWarPanel.FindChild("guildwarTitleLabel").GetComponent<UILabel>();
		guildwarTimeLabel = guildWarPanel.FindChild("guildwarTimeLabel").GetComponent<UILabel>();

		halloweenUserInfoObj = characterInfoPanel.FindChild("MainBG/HalloweenButton").gameObject;
		halloweenMissionObj = bottomButtonPanel.FindChild("DailyMissionButton/HalloweenButton").gameObject;
		halloweenHeroObj = bottomButtonPanel.FindChild("HeroButton/HalloweenButton").gameObject;
		halloweenEncyclopediaObj = bottomButtonPanel.FindChild("EncyclopediaButton/HalloweenButton").gameObject;
		halloweenSummonObj = bottomButtonPanel.FindChild("SummonButton/HalloweenButton").gameObject;
		halloweenFriendObj = bottomButtonPanel.FindChild("FriendButton/HalloweenButton").gameObject;
		halloweenGuildObj = bottomButtonPanel.FindChild("GuildButton/HalloweenButton").gameObject;

		// Scene-wide lookups by name. These objects must exist when Awake runs.
		dialogPanel = GameObject.Find("DialogPanel").transform;
		loadingPanel = GameObject.Find("LoadingPanel").transform;
		popUp = GameObject.Find("PopUp").transform;

		// Town names containing neither TOWN nor GUILD leave the banner as the prefab has it.
		if(EVNEREN.ServerData.CurrentTown.Contains("TOWN"))
		{
			guildWarPanel.gameObject.SetActive(false);
		}
		else if(EVNEREN.ServerData.CurrentTown.Contains("GUILD"))
		{
			guildWarPanel.gameObject.SetActive(true);
		}

		// Starts the idle countdown that Update runs down before hiding the HUD.
		invisibleTime = EVNEREN.ServerData.INTERFACETIME;

		// The notice button's visibility is decided once here from lang and is not checked again.
		bool isAbroad = EVNEREN.ServerData.lang == 7 ? true : false;
		noticeButton.SetActive(!isAbroad);

		// Seeds the pause timestamp so OnApplicationPause has a baseline when the app resumes.
		EVNEREN.ServerData.pauseRealtime = (long) Time.realtimeSinceStartup;

		// Web event button. Its visibility follows isShowWebEventButton here and again in
		// refreshNewIndicatorAni.
		webEventButtonObj = transform.FindChild("EventButton").gameObject;
		if(webEventButtonObj != null)
		{
			if(EVNEREN.ServerData.isShowWebEventButton)
			{
				webEventButtonObj.SetActive(true);
			}
			else
			{
				webEventButtonObj.SetActive(false);
			}
		}

		packageShopButtonObj = transform.FindChild("PackageButton").gameObject;
		ProductionButtonObj = transform.FindChild("ProductionButton").gameObject;
		tapjoyPopupButtonObj = transform.FindChild("tapjoyPopupButton").gameObject;
		tapjoyPopupButtonObj.SetActive(false);

		// Inventory submenu, closed by several methods after their dialog opens.
		invenAddObj = transform.FindChild("ButtonPanel/ItemButton/AddPanel").gameObject;
	}

	/// <summary>
	/// Swaps the stamina readout (label, timer and buy button) with the social point button and its
	/// label. After any call, exactly one of the two sets is active.
	/// </summary>
	public void setSocialPointView(bool isView)
	{
		if( isView )
		{
			staminaLabel.gameObject.SetActive(false);
			staminaTimerLabel.gameObject.SetActive(false);
			staminaButton.SetActive(false);
			socialPointButton.SetActive(true);
			socialPointButtonLabel.gameObject.SetActive(true);
		}
		else
		{
			staminaLabel.gameObject.SetActive(true);
			staminaTimerLabel.gameObject.SetActive(true);
			staminaButton.SetActive(true);
			socialPointButton.SetActive(false);
			socialPointButtonLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the continuous login row and uses the 280 height that refreshContinueLogin picks when
	/// that row is the only extra one. It leaves the event row untouched.
	/// </summary>
	public void setcontinueloginActive()
	{
		continueLoginButton.SetActive(true);
        attendanceBgSprite.height = 280;
	}

	#region continueLoginRefresh
	/// <summary>
	/// Rebuilds the attendance popup from isContinueLogin, isEventLogin and typeLoginReward.
	/// refreshNewIndicatorAni calls it on every badge refresh.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void refreshContinueLogin()
	{
		labelContinueLoginRewardState.text = EVNEREN.ServerData.typeLoginReward == 1 ? EVNEREN.Lang.getString("CL02112") : EVNEREN.Lang.getString("CL00198");

		// Background height grows with the rows shown: 200 with neither row, 280 with one and 355
		// with both. Example: isContinueLogin false and isEventLogin true gives 280 and puts the
		// event row at y -185. With both true the height is 355 and the event row sits at y -265.
		if(EVNEREN.ServerData.isContinueLogin)
		{
			continueLoginButton.SetActive(true);
			attendanceBgSprite.height = 280;
		}
		else
		{
			continueLoginButton.SetActive(false);
			attendanceBgSprite.height = 200;
		}

		if(EVNEREN.ServerData.isEventLogin)
		{
			eventAttendanceButton.SetActive(true);

			// Reads the continue row's state set just above, so the continue-row step must run
			// before this one.
			if(continueLoginButton.activeSelf)
			{
				attendanceBgSprite.height = 355;
				eventAttendanceButton.transform.localPosition = new Vector3(eventAttendanceButton.transform.localPosition.x, -265, eventAttendanceButton.transform.localPosition.z);
			}
			else
			{
				attendanceBgSprite.height = 280;
				eventAttendanceButton.transform.localPosition = new Vector3(eventAttendanceButton.transform.localPosition.x, -185, eventAttendanceButton.transform.localPosition.z);
			}
		}
		else
		{
			eventAttendanceButton.SetActive(false);
		}
	}
	#endregion

	/// <summary>
	/// Guarded by isInvisible, so repeated calls do nothing. It first closes the game play,
	/// attendance and inventory submenus so none stays open off screen, then resets the idle
	/// countdown and tweens each panel away. menuOpenButton moves into view with its collider
	/// enabled.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setInvisibleInterface()
	{
		if(!isInvisible)
		{
			isShowGoogleGame = false;
			googleGameObj.SetActive(isShowGoogleGame);
			attendanceButton.SetActive(isShowGoogleGame);
			invenAddObj.SetActive(false);

			isInvisible = true;
			invisibleTime = EVNEREN.ServerData.INTERFACETIME;
			TweenPosition.Begin(menuOpenButton, 1f, new Vector3(550f, -275f, 0f));
			menuOpenButton.GetComponent<BoxCollider>().enabled = true;
			TweenPosition.Begin(bottomButtonPanel.gameObject, 1f, new Vector3(0f, -400f, 0f));
			TweenPosition.Begin(webEventButtonObj, 0.8f, new Vector3(560f, -422f, 0f));
			TweenPosition.Begin(packageShopButtonObj, 0.8f, new Vector3(560f, -520f, 0f));
			TweenPosition.Begin(ProductionButtonObj, 0.8f, new Vector3(560f, -520f, 0f));
			TweenPosition.Begin(buttonPanel.gameObject, 1f, new Vector3(0f, 400f, 0f));
			TweenPosition.Begin(labelPanel.gameObject, 1f, new Vector3(0f, 244f, 0f));
			TweenPosition.Begin(characterInfoPanel.gameObject, 1f, new Vector3(0f, 202f, 0f));
			TweenPosition.Begin(chatObj, 1f, new Vector3(-24f, 215f, 0f));
			TweenPosition.Begin(leftButtonTrans.gameObject, 1f, new Vector3(-650f, 0f, 0f));
			TweenPosition.Begin(smallPanel.gameObject, 1f, new Vector3(-700f, 0f, 0f));
		}
	}

	/// <summary>
	/// Reverses setInvisibleInterface with 0.6 s tweens, while the side buttons keep 0.8 s. These
	/// targets are the HUD's resting layout, so a layout change in the prefab must be copied here
	/// and into setImmediatelyVisibleInterface.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setVisibleInterface()
	{
		if(isInvisible)
		{
			isInvisible = false;
			TweenPosition.Begin(menuOpenButton, 0.6f, new Vector3(550f, -520f, 0f));
			menuOpenButton.GetComponent<BoxCollider>().enabled = false;
			TweenPosition.Begin(bottomButtonPanel.gameObject, 0.6f, new Vector3(0f, 0f, 0f));
			TweenPosition.Begin(webEventButtonObj, 0.8f, new Vector3(560f, -160f, 0f));
			TweenPosition.Begin(packageShopButtonObj, 0.8f, new Vector3(560f, -40f, 0f));
			TweenPosition.Begin(ProductionButtonObj, 0.8f, new Vector3(560f, 100f, 0f));
			TweenPosition.Begin(buttonPanel.gameObject, 0.6f, new Vector3(0f, 0f, 0f));
			TweenPosition.Begin(labelPanel.gameObject, 0.6f, new Vector3(0f, 0f, 0f));
			TweenPosition.Begin(characterInfoPanel.gameObject, 0.6f, new Vector3(0f, 14f, 0f));
			TweenPosition.Begin(chatObj, 0.6f, new Vector3(-24f, 21.5f, -30f));
			TweenPosition.Begin(leftButtonTrans.gameObject, 0.6f, new Vector3(0f, 0f, 0f));
			TweenPosition.Begin(smallPanel.gameObject, 0.6f, new Vector3(0f, 0f, 0f));
		}
	}

	/// <summary>
	/// Puts the panels at their resting positions on the same frame instead of tweening them. The
	/// web event, package shop and production buttons are not moved here.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setImmediatelyVisibleInterface()
	{
		if(isInvisible)
		{
			isInvisible = false;
			menuOpenButton.transform.localPosition = new Vector3(550f, -520f, 0f);
			menuOpenButton.GetComponent<BoxCollider>().enabled = false;
			bottomButtonPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
			buttonPanel.localPosition = new Vector3(0f, 0f, 0f);
			labelPanel.localPosition = new Vector3(0f, 0f, 0f);
			characterInfoPanel.localPosition = new Vector3(0f, 14f, 0f);
			chatObj.transform.localPosition = new Vector3(-24f, 21.5f, -30f);
			leftButtonTrans.localPosition = new Vector3(0f, 0f, 0f);
			smallPanel.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Opens or closes the attendance submenu, and shows the ClickConnctionReward placement through
	/// TapjoyUnityManager when isTapjoyOn is set.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void loginRewardFunc()
	{
		attendanceButton.SetActive(!attendanceButton.activeSelf);

		if(EVNEREN.ServerData.isTapjoyOn)
		{
			CCLog.Log("call Show Placement ClickConnctionReward");
			TapjoyUnityManager.showPlacement("ClickConnctionReward");
		}
	}

	/// <summary>
	/// Update calls this every frame while any dialog, loading or popup child exists, so the idle
	/// hide starts only after that UI closes.
	/// </summary>
	public void resetInterfaceTime()
	{
		invisibleTime = EVNEREN.ServerData.INTERFACETIME;
	}

	/// <summary>
	/// Order matters here. The map request goes out first, then at most one branch of the else-if
	/// chain reopens the dialog the previous scene asked for, then the lock is dropped, the chat
	/// panel is built, tutorial routing runs only if no dialog was faded in, and a fresh lock
	/// covers the opening frames.
	/// </summary>
	void Start()
	{
		requestviewmap();

		// Set by branches that fade a dialog in, and blocks the tutorial routing below. The guild
		// war, shop, zodiac, god jail and equip branches leave it false.
		bool isDlgFadein = false;

		// Each flag is a request left by the scene the player came from. Most branches clear their
		// flag so returning to town later does not reopen the same dialog.
		if( EVNEREN.ServerData.INFINITYLOAD )
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			EVNEREN.ServerData.INFINITYLOAD = false;
			NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/DailyStage/dailyStageDialogPrefab") as GameObject);
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.PVPLOAD)
		{
			EVNEREN.ServerData.PVPLOAD = false;

			EVNEREN.ServerData.townLabelFadeCheck = true;

			isDlgFadein = true;
			pvpClicked();
		}
		else if(EVNEREN.ServerData.PVPPROTO01LOAD)
		{
			EVNEREN.ServerData.PVPPROTO01LOAD = false;

			EVNEREN.ServerData.townLabelFadeCheck = true;

			isDlgFadein = true;
			pvpProto01Clicked();
		}
		else if(EVNEREN.ServerData.RELAYPVPLOAD)
		{
			EVNEREN.ServerData.RELAYPVPLOAD = false;

			EVNEREN.ServerData.townLabelFadeCheck = true;

			isDlgFadein = true;
			relayPvpClicked();
		}	
		else if(EVNEREN.ServerData.GUILDRAIDLOAD == true)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/guildRaidPrefab") as GameObject);
			EVNEREN.ServerData.GUILDRAIDLOAD = false;
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.PRAIDLOAD == true)
		{
			EVNEREN.ServerData.PRAIDLOAD = false;
			EVNEREN.ServerData.townLabelFadeCheck = true;

			NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PersonalRaid/personalRaidDialogPrefab") as GameObject);
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.TOWERLOAD == true)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			challengeClicked();
			EVNEREN.ServerData.TOWERLOAD = false;
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.STAGELOAD == true)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;
			isDlgFadein = true;
			adventure();
		}
		else if(EVNEREN.ServerData.SUMMONLOAD == true)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			isDlgFadein = true;
			summonClicked();
			EVNEREN.ServerData.SUMMONLOAD = false;
		}
		else if(EVNEREN.ServerData.UNITLOAD == true)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			isDlgFadein = true;
			heroClicked();
			EVNEREN.ServerData.UNITLOAD = false;
		}
		else if(EVNEREN.ServerData.PATHLOAD == true)
		{
			// The path flag opens the hero inventory for equipment paths and the item inventory
			// for anything else.
			if(EVNEREN.ServerData.selectPathType == EVNEREN.ServerData.SelectPathType.EQUIPMENT)
			{
				heroClicked();
			}
			else
			{
				invenClicked();
			}
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.INVENLOAD == true)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			invenClicked();
			EVNEREN.ServerData.INVENLOAD = false;
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.ENCYCLOPEDIALOAD == true)
		{
			encyclopediaClicked();
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.PRESENTLOAD == true)
		{
			EVNEREN.ServerData.PRESENTLOAD = false;
			messageButtonClicked();
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.GUILDWARLOAD == true)
		{
			// GUILDWARLOAD is not cleared here. delayShowGuildwar reads it and skips its own
			// fade-in when it is set.
			guildwar();
		}
		else if(EVNEREN.ServerData.GOLDSHOPLOAD == true)
		{
			EVNEREN.ServerData.GOLDSHOPLOAD = false;
			goldClicked();
		}
		else if(EVNEREN.ServerData.STAMINASHOPLOAD == true)
		{
			EVNEREN.ServerData.STAMINASHOPLOAD = false;
			staminaClicked();
		}
		else if(EVNEREN.ServerData.CASHSHOP == true)
		{
			EVNEREN.ServerData.CASHSHOP = false;
			cashClickedBase();
		}
		else if(EVNEREN.ServerData.ZODIACLOAD == true)
		{
			EVNEREN.ServerData.ZODIACLOAD = false;
			zodiacClicked();
		}
		else if(EVNEREN.ServerData.GODJAILLOAD == true)
		{
			EVNEREN.ServerData.GODJAILLOAD = false;
			godJailClicked();
		}
		else if(EVNEREN.ServerData.EQUIPLOAD == true)
		{
			EVNEREN.ServerData.EQUIPLOAD = false;
			equip();
		}
		else if(EVNEREN.ServerData.SPECIALDUNGEONLOAD)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			EVNEREN.ServerData.SPECIALDUNGEONLOAD = false;
			NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/SpecialDungeon/specialdungeonDialog") as GameObject);
			isDlgFadein = true;
		}
		else if(EVNEREN.ServerData.PRODUCTIONFORSPECIALDUNGEONLOAD)
		{
			EVNEREN.ServerData.townLabelFadeCheck = true;

			EVNEREN.ServerData.PRODUCTIONFORSPECIALDUNGEONLOAD = false;
			// Uses the dialogPanel stored in EVNEREN.ServerData rather than a name lookup, and
			// calls init on the production dialog right away.
			GameObject obj = NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionItemDialog") as GameObject);
			obj.GetComponent<ProductionItemDialog>().init();
			isDlgFadein = true;
		}


		// Drops the lock that any handler above has just taken, so the tutorial step below can
		// still open its dialog on this frame.
		buttonFlag = false;

		// The chat panel is created here, which is why chatObj is null until Start runs.
		chatObj = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/INTERFACE/ChatPanel") as GameObject);
		chatObj.GetComponent<Chat>().firstInit(this);
		chatObj.transform.localPosition = new Vector3(-24f, 21.5f, -30f);

		// Sends the tutorial to the dialog its current step needs, but only when no
		// returning-scene dialog was faded in above.
		if(TutorialManager.tutorialmanager != null && !isDlgFadein)
		{
			if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DAILY)
			{
				if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T4)
				{
					summonClicked();
				}
				else if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T7 ||
					TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T9 ||
					TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T10 ||
					TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T13 ||
					TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T31   )
				{
					adventure();
				}
				else if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T24 || 
					TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T37)
				{
					heroClicked();
				}
			}
			else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.MISSION)
			{
				if(TutorialManager.tutorialmanager.currMISSIONStep == TutorialFactory.MISSIONSTEP.TUTO4)
				{
					dailyMissionClicked();
				}
			}
			else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.CHALLENGETOWER)
			{
				if(TutorialManager.tutorialmanager.currCHALLENGETOWERStep == TutorialFactory.CHALLENGETOWERSTEP.TUTO3)
				{
					fight();
				}
			}
			else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.SLOTOPEN5)
			{
				if(TutorialManager.tutorialmanager.currSLOTOPEN5Step == TutorialFactory.SLOTOPEN5STEP.TUTO2)
				{
					adventure();
				}
			}
			else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.TRAINING)
			{
				if(TutorialManager.tutorialmanager.currTRAININGStep == TutorialFactory.TRAININGSTEP.TUTO8)
				{
					adventure();
				}
			}
			else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
			{
				if(TutorialManager.tutorialmanager.currBLACKMARKETStep == TutorialFactory.BLACKMARKETSTEP.TUTO2)
				{
					blackMarketClicked();
				}
			}
			else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT)
			{
				if(TutorialManager.tutorialmanager.currEQUIPMENTStep == TutorialFactory.EQUIPMENTSTEP.TUTO3)
				{
					heroClicked();
				}
			}
		}

		// Locks clicks for 1.5 s, or 2 s right after a tutorial advance, while the opening dialogs
		// fade in.
		buttonFlag = true;
		StartCoroutine(resetButtonFlag());

		#region iconUnlock
		// Steps 1 to 3 hide buttons the player has not unlocked and slide the remaining buttons
		// into the gaps. Step 4 and above keep the prefab layout. Step 1 also hides the mission
		// button and closes up the bottom row, for example moving the friend button to x -365.
		switch(EVNEREN.ServerData.iconUnLockStep)
		{
		case 1:
			dailyMissionButton.SetActive(false);
			friendButton.transform.localPosition = new Vector3(-365, friendButton.transform.localPosition.y, friendButton.transform.localPosition.z);
			gamePlayButton.localPosition = new Vector3(230, gamePlayButton.localPosition.y, gamePlayButton.localPosition.z);
			shopButton.localPosition = new Vector3(-260, shopButton.localPosition.y, shopButton.localPosition.z);
			guildButton.localPosition = new Vector3(-155, guildButton.localPosition.y, guildButton.localPosition.z);
			fightButton.SetActive(false);
			blackMarketButton.gameObject.SetActive(false);
			invenButton.localPosition = new Vector3(400, invenButton.localPosition.y, invenButton.localPosition.z);
			SpecialSummonButton.localPosition = new Vector3(315, SpecialSummonButton.localPosition.y, SpecialSummonButton.localPosition.z);
			break;

		case 2:
			fightButton.SetActive(false);
			blackMarketButton.gameObject.SetActive(false);
			gamePlayButton.localPosition = new Vector3(230, gamePlayButton.localPosition.y, gamePlayButton.localPosition.z);
			invenButton.localPosition = new Vector3(400, invenButton.localPosition.y, invenButton.localPosition.z);
			SpecialSummonButton.localPosition = new Vector3(315, SpecialSummonButton.localPosition.y, SpecialSummonButton.localPosition.z);
			break;

		case 3:
			blackMarketButton.gameObject.SetActive(false);
			gamePlayButton.localPosition = new Vector3(230, gamePlayButton.localPosition.y, gamePlayButton.localPosition.z);
			invenButton.localPosition = new Vector3(400, invenButton.localPosition.y, invenButton.localPosition.z);
			SpecialSummonButton.localPosition = new Vector3(315, SpecialSummonButton.localPosition.y, SpecialSummonButton.localPosition.z);
			break;
		}
		#endregion

		// At the tutorial step that unlocks an icon group, plays the unlock if iconUnLockStep is
		// still below that group. Otherwise it only reports completion, so the tutorial does not
		// wait for an animation that will not run.
		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.MISSION && TutorialManager.tutorialmanager.getCurrentStepInteger() == 1)
		{
			if(EVNEREN.ServerData.iconUnLockStep < 2)
			{
				StartCoroutine(setIconStep2());
			}
			else
			{
				EVNEREN.ServerData.nextTutorial("ICONUNLOCKCOMPLETE_2");
			}
		}
		else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.CHALLENGETOWER && TutorialManager.tutorialmanager.getCurrentStepInteger() == 2)
		{
			if(EVNEREN.ServerData.iconUnLockStep < 3)
			{
				StartCoroutine(setIconStep3());
			}
			else
			{
				EVNEREN.ServerData.nextTutorial("ICONUNLOCKCOMPLETE_3");
			}
		}
		else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET && TutorialManager.tutorialmanager.getCurrentStepInteger() == 1) 
		{
			if(EVNEREN.ServerData.iconUnLockStep < 4)
			{
				StartCoroutine(setIconStep4());
			}
			else
			{
				EVNEREN.ServerData.nextTutorial("ICONUNLOCKCOMPLETE_4");
			}			
		}

		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			googleGameLoginButton.SetActive(false);
			googleGameLogoutButton.SetActive(false);
		}
		else
		{
			googleGameLoginButton.SetActive(false);
			googleGameLogoutButton.SetActive(false);
		}

		// Shows the fight button whenever stageNum has reached PVPLOCK, even if the icon step
		// above hid it.
		if(EVNEREN.ServerData.PVPLOCK <= EVNEREN.ServerData.stageNum)
		{
			fightButton.SetActive(true);
		}
	}

	/// <summary>
	/// Public entry to the unlock animations. Steps other than 2, 3 and 4 do nothing.
	/// </summary>
	public void setIconUnLock(int step)
	{
		switch(step)
		{
		case 2:
			StartCoroutine(setIconStep2());
			break;
		case 3:
			StartCoroutine(setIconStep3());
			break;
		case 4:
			StartCoroutine(setIconStep4());
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void guildwar()
	{
		StartCoroutine(delayShowGuildwar());
	}

	/// <summary>
	/// Opens the guild war domain dialog after 0.3 s using the area, detail area and domain stored
	/// in EVNEREN.ServerData. It fades in first only when the call did not come from the
	/// GUILDWARLOAD return path.
	/// </summary>
	IEnumerator delayShowGuildwar()
	{
		if(!EVNEREN.ServerData.GUILDWARLOAD)
		{
			EVNEREN.ServerData.dialogFadeIn(true, false);
		}

		yield return new WaitForSeconds(0.3f);

		GameObject windowObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildwarDomainDetailDialog") as GameObject);
		windowObj.GetComponent<GuildWarDomainDetailManager>().init(EVNEREN.ServerData.GuildWarArea, EVNEREN.ServerData.GuildWarDetailArea, EVNEREN.ServerData.GuildWarDomain);
	}

	/// <summary>
	/// Runs behind an input mask placed under PopUp. While the mask exists, Update sees a PopUp
	/// child and keeps the HUD from hiding. It slides friend, summon and guild right by 105 to
	/// their step-2 layout, plays the effect over the freed mission slot for 2.5 s, then shows the
	/// button, records step 2, advances the tutorial and removes the mask.
	/// </summary>
	IEnumerator setIconStep2()
	{
		GameObject mask = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/iconUnLockMaskPrefab") as GameObject);
		// Gives the mask one frame in place before the buttons start moving.
		yield return null;

		TweenPosition.Begin(friendButton.gameObject, 0.5f, new Vector3(-260, friendButton.transform.localPosition.y, friendButton.transform.localPosition.z));
		TweenPosition.Begin(shopButton.gameObject, 0.5f, new Vector3(-155, shopButton.localPosition.y, shopButton.localPosition.z));
		TweenPosition.Begin(guildButton.gameObject, 0.5f, new Vector3(-50, guildButton.localPosition.y, guildButton.localPosition.z));

		yield return new WaitForSeconds(0.5f);

		GameObject effect = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/INTERFACE/unlockMenuEffect") as GameObject);
		effect.transform.localPosition = new Vector3(-365, -297, 0);

		yield return new WaitForSeconds(2.5f);

		Destroy(effect);

		dailyMissionButton.SetActive(true);
		EVNEREN.ServerData.iconUnLockStep = 2;
		EVNEREN.ServerData.nextTutorial("ICONUNLOCKCOMPLETE_2");
		Destroy(mask);
	}

	/// <summary>
	/// Unlocks the fight button without moving any other button. It plays the effect at the fight
	/// slot for 2.5 s, then records step 3 and advances the tutorial before removing the mask.
	/// </summary>
	IEnumerator setIconStep3()
	{
		GameObject mask = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/iconUnLockMaskPrefab") as GameObject);
		yield return null;

		GameObject effect = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/INTERFACE/unlockMenuEffect") as GameObject);
		effect.transform.localPosition = new Vector3(380, -275, 0);

		yield return new WaitForSeconds(2.5f);
		Destroy(effect);

		fightButton.SetActive(true);
		EVNEREN.ServerData.iconUnLockStep = 3;
		EVNEREN.ServerData.nextTutorial("ICONUNLOCKCOMPLETE_3");
		Destroy(mask);
	}

	/// <summary>
	/// Waits 1 s behind the mask, then moves the item button from x 400 to 303, game play from 230
	/// to 125 and special summon from 315 to 210. This matches the step-4 layout. After the 2.5 s
	/// effect it shows the black market button and records step 4.
	/// </summary>
	IEnumerator setIconStep4()
	{
		GameObject mask = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/iconUnLockMaskPrefab") as GameObject);
		yield return new WaitForSeconds(1f);

		TweenPosition.Begin(invenButton.gameObject, 0.5f, new Vector3(303, invenButton.transform.localPosition.y, invenButton.transform.localPosition.z));
		TweenPosition.Begin(gamePlayButton.gameObject, 0.5f, new Vector3(125, gamePlayButton.transform.localPosition.y, gamePlayButton.transform.localPosition.z));
		TweenPosition.Begin(SpecialSummonButton.gameObject, 0.5f, new Vector3(210, SpecialSummonButton.transform.localPosition.y, SpecialSummonButton.transform.localPosition.z));

		yield return new WaitForSeconds(0.5f);

		GameObject effect = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/INTERFACE/unlockMenuEffect") as GameObject);
		effect.transform.localPosition = new Vector3(399, 217, 0);

		yield return new WaitForSeconds(2.5f);

		Destroy(effect);

		blackMarketButton.gameObject.SetActive(true);
		EVNEREN.ServerData.iconUnLockStep = 4;
		EVNEREN.ServerData.nextTutorial("ICONUNLOCKCOMPLETE_4");
		Destroy(mask);
	}

	/// <summary>
	/// Slides only the x coordinate of the info panel over 0.25 s, to 76 or back to 0. The panel's
	/// y, normally 14, is left alone.
	/// </summary>
	public void setCharacterInfoPanel(bool move)
	{
		if(move)
		{
			iTween.MoveTo (characterInfoPanel.gameObject, iTween.Hash("x",76, "time", 0.25f, "islocal", true));
		}
		else
		{
			iTween.MoveTo (characterInfoPanel.gameObject, iTween.Hash("x",0f, "time", 0.25f, "islocal", true));
		}
	}

	/// <summary>
	/// The null check covers clicks that arrive before Start has created the chat panel.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void chatClicked()
	{	
		if(chatObj != null)
		{
			chatObj.GetComponent<Chat>().changeClicked();
		}
	}

	/// <summary>
	/// Runs only when the web event button is enabled and an event URL is already stored. The
	/// webclicked reply replaces the stored URL with the server's eventurl and opens it through
	/// NPAccount.Instance.ShowWeb.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void webEventClicked()
	{
		if(EVNEREN.ServerData.isShowWebEventButton && !string.IsNullOrEmpty(EVNEREN.ServerData.webEventUrl))
		{
			Hashtable requestData = new Hashtable ();
			requestData.Add ("lang",EVNEREN.ServerData.lang);
			requestData.Add ("svr", EVNEREN.ServerData.svr);
			requestData.Add ("platform", EVNEREN.ServerData.platform);
			requestData.Add ("uid", EVNEREN.ServerData.uid);
			requestData.Add ("server", EVNEREN.ServerData.serverNum);
			requestData.Add ("account", EVNEREN.ServerData.account);
			requestData.Add ("nptoken", EVNEREN.ServerData.npToken);
			requestData.Add ("os", EVNEREN.ServerData.os);
			requestData.Add ("npsn", EVNEREN.ServerData.account);
			requestData.Add ("command", "webclicked");

			string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
			HttpRequest req = new HttpRequest(HttpUrlFactory.TOWN, this.gameObject, jsonData, 1, 0, "ServerConnect");
			StartCoroutine(req.send());
		}
	}

	/// <summary>
	/// Takes the lock and fades in before opening the package shop dialog after 0.3 s.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void packageShopClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		StartCoroutine(delayPackageShopClicked());
	}

	IEnumerator delayPackageShopClicked()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
	
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PackageShop/packageShopDialog") as GameObject);
	}

	/// <summary>
	/// Shows the TotalPopupButton placement through TapjoyUnityManager. This handler has no lock
	/// check.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void tapjoyPopupClicked()
	{
		TapjoyUnityManager.popupButtonPlacement("TotalPopupButton", 10);
	}

	/// <summary>
	/// A costume id, when set, overrides the portrait name from the base stat model. The atlas
	/// always comes from heroid. With no costume and no model for heroid, spriteName is set to
	/// null.
	/// </summary>
	public void refreshLeaderImage()
	{
		string imageName = null;
		if(EVNEREN.ServerData.heroCostumeid != null)
		{
			imageName = EVNEREN.ServerData.heroCostumeid;
		}
		else
		{
			// Hashtable's indexer yields null for a missing key, so an unknown heroid reaches the
			// usm null check instead of throwing.
			UnitBaseStatModel usm = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[EVNEREN.ServerData.heroid];
			if(usm != null)
			{
				imageName = usm.prefabs;
			}
		}

		characterSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(EVNEREN.ServerData.heroid);
		characterSprite.spriteName = imageName;
	}

	/// <summary>
	/// Lighter refresh than setPlayerSetting. It rewrites currency, stamina, level, social points
	/// and exp, but not the name, portrait, badges or layout.
	/// </summary>
	public void refreshGoldNCash()
	{
		// N0 formatting adds digit grouping in the current culture, for example 1234567 becomes
		// 1,234,567.
		cashLabel.text = string.Format("{0:N0}", EVNEREN.ServerData.cash);
		goldLabel.text = string.Format("{0:N0}", EVNEREN.ServerData.gold);
		staminaLabel.text = EVNEREN.ServerData.stamina.ToString() + "/" + EVNEREN.ServerData.staminamax;
		levelLabel.text = "Lv." + EVNEREN.ServerData.level.ToString() ;
		socialPointButtonLabel.text = EVNEREN.ServerData.societypoint.ToString() + "/" + EVNEREN.ServerData.SOCIETYPOINTMAX;

		float percentage = 0;
		// At PLAYERMAXLEVEL the label shows MAX and the bar is full regardless of exp.
		if( EVNEREN.ServerData.level < EVNEREN.ServerData.PLAYERMAXLEVEL )
		{
			if( EVNEREN.ServerData.exp > 0 )
			{
				percentage = EVNEREN.ServerData.exp / EVNEREN.ServerData.expmax;
				int pp = Mathf.FloorToInt(percentage * 100);

				// Caps the label at 99 so a player below max level never sees 100%. Example: a
				// ratio of 1.0 floors to 100 and is shown as 99%, and 0.999 floors to 99.
				if(pp > 99)
				{
					pp = 99;
				}
				expLabel.text = pp.ToString() + "%";
			}
			else
			{
				expLabel.text = "0%";
				percentage = 0;
			}
		}
		else
		{
			expLabel.text = "MAX";
			percentage = 1f;
		}
		expBar.value = percentage;
	}

	/// <summary>
	/// Full HUD refresh, called from the viewmap and staminaPurchase replies. It ends with
	/// refreshNewIndicatorAni, so badges, the left column and the attendance popup are rebuilt too.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void setPlayerSetting()
	{
		cashLabel.text = string.Format("{0:N0}", EVNEREN.ServerData.cash);
		goldLabel.text = string.Format("{0:N0}", EVNEREN.ServerData.gold);
		staminaLabel.text = EVNEREN.ServerData.stamina.ToString() + "/" + EVNEREN.ServerData.staminamax;
		socialPointButtonLabel.text = EVNEREN.ServerData.societypoint.ToString() + "/" + EVNEREN.ServerData.SOCIETYPOINTMAX;

		if(EVNEREN.ServerData.stamina >= EVNEREN.ServerData.staminamax)
		{
			staminaLabel.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			staminaLabel.color = new Color(1f, 1f, 1f, 1f);
		}

		nameLabel.text = EVNEREN.ServerData.playerName;
		levelLabel.text = "Lv." + EVNEREN.ServerData.level.ToString() ;

		// 계정 레벨보상 아이콘 타입 수정
		if(EVNEREN.ServerData.level < 35)
		{
			// Icon bands are below 35, 35 to 49, and 50 and up. Level 35 therefore gets
			// accountRewardIcon2, while the family package label still places 35 in its second
			// band.
			accountLevelRewardButtonSprite.spriteName = "accountRewardIcon1";
		}
		else if(EVNEREN.ServerData.level < 50)
		{
			accountLevelRewardButtonSprite.spriteName = "accountRewardIcon2";
		}
		else
		{
			accountLevelRewardButtonSprite.spriteName = "accountRewardIcon3";
		}

		// The portrait is rebuilt on each full refresh so a costume change shows up without a
		// separate call.
		refreshLeaderImage();

		float percentage = 0;
		if( EVNEREN.ServerData.level < EVNEREN.ServerData.PLAYERMAXLEVEL )
		{
			if( EVNEREN.ServerData.exp > 0 )
			{
				// Unlike refreshGoldNCash, the ratio is not capped here, so a ratio of exactly 1
				// shows 100%.
				percentage = EVNEREN.ServerData.exp / EVNEREN.ServerData.expmax;
				expLabel.text = Mathf.Floor(percentage * 100).ToString() + "%";
			}
			else
			{
				expLabel.text = "0%";
				percentage = 0;
			}
		}
		else
		{
			expLabel.text = "MAX";
			percentage = 1f;
		}

		expBar.value = percentage;

		// Runs before the mission lock check, so badges are current even while the mission button
		// is locked.
		refreshNewIndicatorAni();

		if(EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.MISSIONLOCK)
		{
			missionButtonLock.SetActive(false);
		}
		else
		{
			missionButtonLock.SetActive(true);
		}
	}

	/// <summary>
	/// Recomputes every badge, the left column's visibility and layout, the guide button, the web
	/// event button, the guild badge and the attendance rows from EVNEREN.ServerData alone. It can
	/// be called again after any flag change, and the only state it keeps is guidePopUp.
	/// </summary>
	public void refreshNewIndicatorAni()
	{
		if(EVNEREN.ServerData.newUnit || EVNEREN.ServerData.newUnitEquipCheck)
		{
			newUnit.SetActive(true);
		}
		else
		{
			newUnit.SetActive(false);
		}

		// The item button badge shows when any of its three submenu entries has something new.
		// Each submenu badge then follows its own flag.
		if(EVNEREN.ServerData.newItem || EVNEREN.ServerData.newEquip || EVNEREN.ServerData.newRune)
		{
			newItem.SetActive(true);
		}
		else
		{
			newItem.SetActive(false);
		}

		if(EVNEREN.ServerData.newItem)
		{
			newrealItem.SetActive(true);
		}
		else
		{
			newrealItem.SetActive(false);
		}

		if(EVNEREN.ServerData.newEquip)
		{
			newequipButton.SetActive(true);
		}
		else
		{
			newequipButton.SetActive(false);
		}

		if(EVNEREN.ServerData.newRune)
		{
			newruneButton.SetActive(true);;
		}
		else
		{
			newruneButton.SetActive(false);
		}

		// The black market badge shows when any of its adventure, gold or honor stock refresh
		// flags is set.
		if(EVNEREN.ServerData.advRefresh || EVNEREN.ServerData.goldRefresh || EVNEREN.ServerData.honorRefresh)
		{
			newBlackMarket.SetActive(true);
		}
		else
		{
			newBlackMarket.SetActive(false);
		}
		

		if(EVNEREN.ServerData.newMessage)
		{
			newMessage.SetActive(true);
		}
		else
		{
			newMessage.SetActive(false);
		}


		if(EVNEREN.ServerData.newDailyMission || 
			EVNEREN.ServerData.newWeeklyMission || 
			EVNEREN.ServerData.newAchieve 
			)
		{
			newMission.SetActive(true);
		}
		else
		{
			newMission.SetActive(false);
		}

		// The summon badge also covers a claimable mileage reward, not only a free summon.
		if(EVNEREN.ServerData.newFreeSummon || EVNEREN.ServerData.isMileageReward) 
		{
			newFreeSummonObj.SetActive(true);
		}
		else
		{
			newFreeSummonObj.SetActive(false);
		}

		if(EVNEREN.ServerData.newFamilyMissionReward)
		{
			newFamilyMission.SetActive(true);
		}
		else
		{
			newFamilyMission.SetActive(false);
		}

		if(EVNEREN.ServerData.newAccountLevelReward)
		{
			newAccountLevelReward.SetActive(true);
		}
		else
		{
			newAccountLevelReward.SetActive(false);
		}

		if(EVNEREN.ServerData.newFamilyReward)
		{
			newFamilyReward.SetActive(true);
		}
		else
		{
			newFamilyReward.SetActive(false);
		}

		if(EVNEREN.ServerData.newFriendPresent || EVNEREN.ServerData.newFriendRequest)
		{
			newFriendPresent.SetActive(true);
		}
		else
		{
			newFriendPresent.SetActive(false);
		}

		if(EVNEREN.ServerData.newTraining)
		{
			newMine.SetActive(true);
		}
		else
		{
			newMine.SetActive(false);;
		}

		if(EVNEREN.ServerData.newEncyclopedia)
		{
			newEncyclopedia.SetActive(true);
		}
		else
		{
			newEncyclopedia.SetActive(false);
		}

		if(EVNEREN.ServerData.newSpecialSummon)
		{
			newSpecialSummon.SetActive(true);;
		}
		else
		{
			newSpecialSummon.SetActive(false);
		}

		if(EVNEREN.ServerData.newRecipe)
		{
			newRecipe.SetActive(true);
		}
		else
		{
			newRecipe.SetActive(false);
		}
		
		if(EVNEREN.ServerData.newLevelUpCash)
		{
			newLevelUpCash.SetActive(true);
		}
		else
		{
			newLevelUpCash.SetActive(false);
		}

		if(EVNEREN.ServerData.newLevelUpCash2)
		{
			newLevelUpCash2.SetActive(true);
		}
		else
		{
			newLevelUpCash2.SetActive(false);
		}

		if(EVNEREN.ServerData.newLevelUpCash3)
		{
			newLevelUpCash3.SetActive(true);
		}
		else
		{
			newLevelUpCash3.SetActive(false);
		}

		if(EVNEREN.ServerData.newLevelUpCash4)
		{
			newLevelUpCash4.SetActive(true);
		}
		else
		{
			newLevelUpCash4.SetActive(false);
		}

		if(EVNEREN.ServerData.newLevelUpCash5)
		{
			newLevelUpCash5.SetActive(true);
		}
		else
		{
			newLevelUpCash5.SetActive(false);
		}

		if(EVNEREN.ServerData.isOneDollarPackage)
		{
			happyPackageButton.SetActive(true);
		}
		else
		{
			happyPackageButton.SetActive(false);
		}

		// Supply 1 shows while it is not disabled or while it has an unclaimed reward. Once
		// disabled with nothing new, it stays only through level 20. Example: levelupcashDisable
		// true, newLevelUpCash false and level 21 hides it.
		if(!EVNEREN.ServerData.levelupcashDisable || EVNEREN.ServerData.newLevelUpCash)
		{
			supplyButton.SetActive(true);
		}
		else
		{
			if(EVNEREN.ServerData.level <= 20)
			{
				supplyButton.SetActive(true);
			}
			else
			{
				supplyButton.SetActive(false);
			}
		}

		// Supplies 2 to 5 all need stageNum 112 and their own level window: 2 from level 21 (kept
		// through 35 once disabled), 3 from 36 (through 50), 4 from 51 (through 55) and 5 from 56
		// (through 60). Example: stageNum 120 and level 40 with levelupcashDisable3 true and no
		// new reward still shows supply 3, because 40 is at most 50.
		if(EVNEREN.ServerData.stageNum >= 112)
		{
			if(EVNEREN.ServerData.level >= 21)
			{
				if(!EVNEREN.ServerData.levelupcashDisable2 || EVNEREN.ServerData.newLevelUpCash2)
				{
					supplyButton2.SetActive(true);
				}
				else
				{
					if(EVNEREN.ServerData.level <= 35)
					{
						supplyButton2.SetActive(true);
					}
					else
					{
						supplyButton2.SetActive(false);
					}
				}
			}
			else
			{
				supplyButton2.SetActive(false);
			}
		}
		else
		{
			supplyButton2.SetActive(false);
		}

		if(EVNEREN.ServerData.stageNum >= 112)
		{
			if(EVNEREN.ServerData.level >= 36)
			{
				if(!EVNEREN.ServerData.levelupcashDisable3 || EVNEREN.ServerData.newLevelUpCash3)
				{
					supplyButton3.SetActive(true);
				}
				else
				{
					if(EVNEREN.ServerData.level <= 50)
					{
						supplyButton3.SetActive(true);
					}
					else
					{
						supplyButton3.SetActive(false);
					}
				}
			}
			else
			{
				supplyButton3.SetActive(false);
			}
		}
		else
		{
			supplyButton3.SetActive(false);
		}

		if(EVNEREN.ServerData.stageNum >= 112)
		{
			if(EVNEREN.ServerData.level >= 51)
			{
				if(!EVNEREN.ServerData.levelupcashDisable4 || EVNEREN.ServerData.newLevelUpCash4)
				{
					supplyButton4.SetActive(true);
				}
				else
				{
					if(EVNEREN.ServerData.level <= 55)
					{
						supplyButton4.SetActive(true);
					}
					else
					{
						supplyButton4.SetActive(false);
					}
				}
			}
			else
			{
				supplyButton4.SetActive(false);
			}
		}
		else
		{
			supplyButton4.SetActive(false);
		}

		if(EVNEREN.ServerData.stageNum >= 112)
		{
			if(EVNEREN.ServerData.level >= 56)
			{
				if(!EVNEREN.ServerData.levelupcashDisable5 || EVNEREN.ServerData.newLevelUpCash5)
				{
					supplyButton5.SetActive(true);
				}
				else
				{
					if(EVNEREN.ServerData.level <= 60)
					{
						supplyButton5.SetActive(true);
					}
					else
					{
						supplyButton5.SetActive(false);
					}
				}
			}
			else
			{
				supplyButton5.SetActive(false);
			}
		}
		else
		{
			supplyButton5.SetActive(false);
		}

		// Same level bands as in Awake. They are recomputed here because the player's level can
		// change while the town stays open.
		if(EVNEREN.ServerData.level <= 15)
		{
			familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL01549");
		}
		else if(EVNEREN.ServerData.level <= 35)
		{
			familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL01550");
		}
		else if(EVNEREN.ServerData.level <= 49)
		{
			if(EVNEREN.ServerData.familyPackageType == 4)
			{
				familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL02237");
			}
			else
			{
				familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL01551");
			}
		} 
		else
		{
			familyPackageButtonLabel.text = EVNEREN.Lang.getString("CL02875");
		}

		// Shown only when the package is on offer, the player has reached stage 103 or is still
		// level 15 or below, and the player is not a JP-country player above level 35. Example:
		// stageNum 90 at level 20 hides it, while level 12 shows it at any stage.
		if(EVNEREN.ServerData.isfamilyPackage)
		{
			if(EVNEREN.ServerData.stageNum >= 103 || EVNEREN.ServerData.level <= 15)
			{
				if( EVNEREN.ServerData.country.CompareTo("JP") == 0 && EVNEREN.ServerData.level > 35)
				{
					familyPackageButton.SetActive(false);
				}
				else
				{
					familyPackageButton.SetActive(true);
				}
			}
			else
			{
				familyPackageButton.SetActive(false);
			}
		}
		else
		{
			familyPackageButton.SetActive(false);
		}

		// Four first-column slots from top to bottom, and yPositionCount is the next free slot.
		// Buttons claim slots in a fixed order: ruby grail, family package, supply 1 and supply 2.
		// Supplies 3 to 5 and the happy package take a slot only if one is left, and otherwise
		// move to a second column at x -471.
		int yPositionCount = 0;
		float[] y = new float[]{150f, 50f, -50f, -150f};

		// Repositions the top icon row before the left column, since the ruby grail info icons may
		// have changed.
		refreshHottimeIconPosition();

		if(rubyGrailButtonTrans.gameObject.activeSelf)
		{
			rubyGrailButtonTrans.localPosition = new Vector3(rubyGrailButtonTrans.localPosition.x, y[yPositionCount++], rubyGrailButtonTrans.localPosition.z);
		}
		if(familyPackageButton.activeSelf)
		{
			familyPackageButton.transform.localPosition = new Vector3(familyPackageButton.transform.localPosition.x, y[yPositionCount++], familyPackageButton.transform.localPosition.z);
		}

		if(supplyButton.activeSelf)
		{
			supplyButton.transform.localPosition = new Vector3(supplyButton.transform.localPosition.x, y[yPositionCount++], supplyButton.transform.localPosition.z);
		}

		bool isSupplyButton2On = false;
		bool isSupplyButton3On = false;
		bool isSupplyButton4On = false;
		bool isSupplyButton5On = false;

		// Supply 2 always takes a first-column slot when active, whatever the count.
		if(supplyButton2.activeSelf)
		{
			if(yPositionCount > 4)
			{
				isSupplyButton2On = true;

				float btnYPosition = 148f;

				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}
			}

			supplyButton2.transform.localPosition = new Vector3(supplyButton2.transform.localPosition.x, y[yPositionCount++], supplyButton2.transform.localPosition.z);
		}

		// The raid boss alert follows isRaidboss on every refresh.
		raidBossAlertButton.SetActive(EVNEREN.ServerData.isRaidboss);

		// The guide button is updated before supplies 3 to 5 are placed, because their
		// second-column y depends on whether it is active.
		if(EVNEREN.ServerData.guideModel != null)
		{
			guideMissionlButton.SetActive(!EVNEREN.ServerData.guideModel.isEnd);
			// The guide badge shows once progress reaches clearcount.
			newGuideMissionlButton.SetActive(EVNEREN.ServerData.guideModel.progress >= EVNEREN.ServerData.guideModel.clearcount);

			// The tooltip is created once, offset (230, -30) from the guide button, and only
			// refreshed on later calls.
			if(EVNEREN.ServerData.isGuideTooltip)
			{
				if(guidePopUp == null)
				{
					// 임무 가이드 완료 시 느낌표 버튼 옆에 팝업 생성
					guidePopUp = NGUITools.AddChild(guideMissionlButton, ResourceFactory.Load("prefabs/GuideMission/guideMessagePopup") as GameObject).GetComponent<GuideMessagePopUp>();
					guidePopUp.transform.localPosition = new Vector3(230, -30, 0);
				}
				else
				{
					guidePopUp.setCurrentInfo();
				}
			}
		}
		else
		{
			guideMissionlButton.SetActive(false);
		}

		// With all four slots taken, supply 3 starts the second column at y 148, or at 49 (148 -
		// 99) when the guide button occupies the top of that column.
		if(supplyButton3.activeSelf)
		{
			if(yPositionCount >= 4)
			{
				isSupplyButton3On = true;

				if(guideMissionlButton.activeSelf)
				{
					supplyButton3.transform.localPosition = new Vector3(-471f, 49f, 1f);
				}
				else
				{
					supplyButton3.transform.localPosition = new Vector3(-471f, 148f, 1f);
				}
			}
			else
			{
				supplyButton3.transform.localPosition = new Vector3(-580f, y[yPositionCount++], supplyButton3.transform.localPosition.z);
			}
		}

		// The second-column y starts at 148 and drops 99 for the guide button and 99 more if
		// supply 3 also overflowed. Example: guide active and supply 3 overflowed gives 148 - 99 -
		// 99 = -50.
		if(supplyButton4.activeSelf)
		{
			if(yPositionCount >= 4)
			{
				isSupplyButton4On = true;

				float btnYPosition = 148f;

				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}

				if(supplyButton3.activeSelf && isSupplyButton3On)
				{
					btnYPosition -= 99f;
				}

				supplyButton4.transform.localPosition = new Vector3(-471f, btnYPosition, 1f);
			}
			else
			{
				supplyButton4.transform.localPosition = new Vector3(-580f, y[yPositionCount++], supplyButton4.transform.localPosition.z);
			}
		}

		// Same stacking as supply 4, with one more 99 step if supply 4 also overflowed. Example:
		// guide, supply 3 and supply 4 all there gives 148 - 297 = -149.
		if(supplyButton5.activeSelf)
		{
			if(yPositionCount >= 4)
			{
				isSupplyButton5On = true;
				
				float btnYPosition = 148f;
				
				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}

				if(supplyButton3.activeSelf && isSupplyButton3On)
				{
					btnYPosition -= 99f;
				}

				if(supplyButton4.activeSelf && isSupplyButton4On)
				{
					btnYPosition -= 99f;
				}
				
				supplyButton5.transform.localPosition = new Vector3(-471f, btnYPosition, 1f);
			}
			else
			{
				supplyButton5.transform.localPosition = new Vector3(-580f, y[yPositionCount++], supplyButton5.transform.localPosition.z);
			}
		}
		
		// Stacks below whatever filled the second column. When the guide button and supplies 3, 4
		// and 5 all overflowed, it moves to (-360, 150) instead of going below them.
		if(happyPackageButton.activeSelf)
		{
			if(yPositionCount >= 4)
			{
				float btnYPosition = 148f;
				
				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton3.activeSelf && isSupplyButton3On)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton4.activeSelf && isSupplyButton4On)
				{
					btnYPosition -= 99f;
				}

				if(supplyButton5.activeSelf && isSupplyButton5On)
				{
					btnYPosition -= 99f;
				}

				happyPackageButton.transform.localPosition = new Vector3(-471f, btnYPosition, 1f);

				
				if(guideMissionlButton.activeSelf && supplyButton3.activeSelf && supplyButton4.activeSelf && supplyButton5.activeSelf && isSupplyButton5On && isSupplyButton4On && isSupplyButton3On)
				{
					happyPackageButton.transform.localPosition = new Vector3(-360, 150, 1f);
				}
			}
			else
			{
				happyPackageButton.transform.localPosition = new Vector3(-580f, y[yPositionCount++], happyPackageButton.transform.localPosition.z);
			}
		}

		webEventButtonObj.SetActive(EVNEREN.ServerData.isShowWebEventButton);

		// The guild badge shows for pending guild attendance while in a guild, a master change, or
		// a new guild war notice.
		newGuildButton.SetActive(
			(EVNEREN.ServerData.isGuildAttendance && !string.IsNullOrEmpty(EVNEREN.ServerData.guild)) || 
			EVNEREN.ServerData.isMasterChange ||
			EVNEREN.ServerData.newGuildwarNotice);

		// The attendance popup rows are rebuilt last, from the login flags.
		refreshContinueLogin();
	}

	/// <summary>
	/// Registers the player as a guild war mercenary. The regist_mercenary case in ServerConnect
	/// shows the server's msg when one is returned.
	/// </summary>
	public void guildwarMercenary()
	{
		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("platform", EVNEREN.ServerData.platform);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("server", EVNEREN.ServerData.serverNum);
		requestData.Add ("command", "regist_mercenary");
		
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, jsonData, 1, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Requests the hot time page address. The loadhottime case in ServerConnect opens it only if
	/// the url is non-empty.
	/// </summary>
	public void requestHottimeUrl()
	{
		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("platform", EVNEREN.ServerData.platform);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("server", EVNEREN.ServerData.serverNum);
		requestData.Add ("command", "loadhottime");

		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.HOTTIMEURL, this.gameObject, jsonData, 1, 0, "ServerConnect");
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Cancels the mercenary registration. The cancel_mercenary case in ServerConnect shows the
	/// server's msg when present.
	/// </summary>
	public void guildwarMercenaryCancel()
	{
		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("platform", EVNEREN.ServerData.platform);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("server", EVNEREN.ServerData.serverNum);
		requestData.Add ("command", "cancel_mercenary");
		
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, jsonData, 1, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Main state sync. The viewmap reply loads user info through setUserinfo and then redraws the
	/// whole HUD. It is sent from Start and from Update when stamina regeneration time runs out.
	/// langchannel is channel and langChannel joined as one string.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void requestviewmap()
	{
		CCLog.LogWarning("====view map " + Time.realtimeSinceStartup);

		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("langchannel", EVNEREN.ServerData.channel + EVNEREN.ServerData.langChannel);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("uid", EVNEREN.ServerData.uid);		
		requestData.Add ("account", EVNEREN.ServerData.account);      
		requestData.Add ("connectvalue", EVNEREN.ServerData.connectValue);      
		requestData.Add ("market", EVNEREN.ServerData.market);      
		requestData.Add ("platform", EVNEREN.ServerData.platform);
		requestData.Add ("os", EVNEREN.ServerData.os);    
		requestData.Add ("osversion", EVNEREN.ServerData.osVersion);      
		requestData.Add ("country", EVNEREN.ServerData.country);      
		requestData.Add ("shardingsvr", EVNEREN.ServerData.shardingServer);      
		requestData.Add ("logsvr", EVNEREN.ServerData.logServer);
		requestData.Add ("logkey", EVNEREN.ServerData.logKey);
		requestData.Add ("x", EVNEREN.ServerData.x);      
		requestData.Add ("px", EVNEREN.ServerData.px);   
		requestData.Add ("py", EVNEREN.ServerData.py);   
		requestData.Add ("town", EVNEREN.ServerData.CurrentTown);   

		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.VIEWMAP, this.gameObject, jsonData, 0, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Asks which badges and package offers are new. The familynewcheck case in ServerConnect
	/// writes the flags and refreshes the badges.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void requestFamilyNewCheck()
	{
		Hashtable requestData = new Hashtable();
		requestData.Add("lang", EVNEREN.ServerData.lang);
		requestData.Add("svr", EVNEREN.ServerData.svr);
		requestData.Add("uid", EVNEREN.ServerData.uid);
		requestData.Add("town", EVNEREN.ServerData.CurrentTown);
		requestData.Add("command", "familynewcheck");

		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest (HttpUrlFactory.TOWN, this.gameObject, jsonData, 0, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Same request as requestFamilyNewCheck, but it also sets the popup flag so the familynewcheck
	/// reply opens the package popup once.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void requestFamilyNewCheckForcePopup()
	{
		Hashtable requestData = new Hashtable();
		requestData.Add("lang", EVNEREN.ServerData.lang);
		requestData.Add("svr", EVNEREN.ServerData.svr);
		requestData.Add("uid", EVNEREN.ServerData.uid);
		requestData.Add("town", EVNEREN.ServerData.CurrentTown);
		requestData.Add("command", "familynewcheck");
		
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest (HttpUrlFactory.TOWN, this.gameObject, jsonData, 0, 0);
		StartCoroutine(req.send());

		// Set right after the request is started. ServerConnect's familynewcheck case consumes it.
		isfamilyPackageNewCheckPopup = true;
	}

	/// <summary>
	/// Shows the loading overlay before asking the server for NPC data. ServerConnect removes the
	/// overlay when the reply arrives.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void npcrefresh()
	{
		EVNEREN.ServerData.ServerLoading();
		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("town", EVNEREN.ServerData.CurrentTown);
		requestData.Add ("command", "npcrefresh");
		
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.QUEST, this.gameObject, jsonData, 0, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Requests the attendance data behind the loading overlay. The attendance reply opens
	/// AttendanceDialog with the whole reply.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void attendanceClicked()
	{
		EVNEREN.ServerData.ServerLoading();
		
		Hashtable requestData = new Hashtable ();
		requestData.Add("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("platform", EVNEREN.ServerData.platform);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("connectvalue", EVNEREN.ServerData.connectValue);
		requestData.Add("command", "attendanceReLoad");
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.TOWN, this.gameObject, jsonData, 1, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Reply callback for requests that name it. It parses the text as JSON and dispatches on the
	/// command field. The loading overlay is removed first, so it clears even for commands that no
	/// case handles.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{		
		EVNEREN.ServerData.ServerLoadingDelete();

		string command = null;
		Newtonsoft.Json.Linq.JToken o = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		command = o.Value<string>("command");
		
		switch( command )
		{				
		// Clearing the flag lets Update send another map request when the next stamina countdown
		// runs out.
		case "viewmap":
			isViewMapConnecting = false;
			EVNEREN.ServerData.setUserinfo(o);

			// Closes the attendance submenu so it does not stay open over refreshed data.
			attendanceButton.SetActive(false);

			// Reports the stamina regeneration data through TapjoyUnityManager when the reply
			// carries it.
			if(EVNEREN.ServerData.isTapjoyOn)
			{
				JToken jSaveStaminaData = o.Value<JToken>("tapjoystaminadata");
				if(jSaveStaminaData != null)
				{
					string type = "자연생성";
					string parameter = TapjoyUnityManager.getSocietyParameter(jSaveStaminaData);

					TapjoyUnityManager.trackEvent("Currency", "스테미나", type, parameter);
				}
			}

			int hardModel = o.Value<int>("hardmode_on");
			EVNEREN.ServerData.hardModeOn = hardModel;

			int istapjoy_townbutton = o.Value<int>("istapjoy_townbutton");

			// setPlayerSetting lays out the left column before the grail values are read.
			// rubyGrailUpdateCallback then toggles the grail button and lays the column out again,
			// so its layout is the one that remains.
			setPlayerSetting();
			rubyGrailCount = o.Value<int>("dailycashcount");
			rubyGrailTotalDay = o.Value<int>("dailycashTotalday");
			rubyGrailRestDay = o.Value<int>("dailycashRestday");
			rubyGrailDailyCash = o.Value<int>("dailycash");

			premiumRubyGrailCount = o.Value<int>("premiumdailycashcount");
			premiumRubyGrailTotalDay = o.Value<int>("premiumdailycashTotalday");
			premiumRubyGrailRestDay = o.Value<int>("premiumdailycashRestday");
			premiumRubyGrailDailyCash = o.Value<int>("premiumdailycash");

			// Passes remaining days, total minus used. Example: dailycashTotalday 30 and
			// dailycashcount 12 pass 18.
			rubyGrailUpdateCallback(rubyGrailTotalDay - rubyGrailCount, premiumRubyGrailTotalDay - premiumRubyGrailCount);

			if(EVNEREN.ServerData.GUILDWARREWARD)
			{
				EVNEREN.ServerData.GUILDWARREWARD = false;
			}
			break;			

		// Maintenance and ban replies both show the server's text and quit the application when
		// the dialog closes, through banPlayerCallback.
		case "inspection" :
			CCLog.Log ("call serverconnect ban!");
			string text1 = o.Value<string>("content");
			EVNEREN.ServerData.UserNotifyDialog(text1, this.gameObject, "banPlayerCallback");
			break;

		case "ban":
			CCLog.Log ("call serverconnect ban!");
			string reason = o.Value<string>("reason");
			EVNEREN.ServerData.UserNotifyDialog(reason, this.gameObject, "banPlayerCallback");
			break;


		// A confirmed registration switches the current town to the guild war town and loads its
		// scene over 3 s.
		case "regist_confirm":
			EVNEREN.ServerData.CurrentTown = "GUILDWARTOWN";
			EVNEREN.ServerData.SceneLoading(3f, "guildwar_town", true);
			break;

		case "regist_mercenary":
			if(o.Value<string>("msg") != null)
			{
				EVNEREN.ServerData.showToast(o.Value<string>("msg"));
			}
			break;

		case "cancel_mercenary":

			if(o.Value<string>("msg") != null)
			{
				EVNEREN.ServerData.showToast(o.Value<string>("msg"));
			}

			break;		

		// Matches each NPC in the reply to a town NPC by baseid and npcName, then stops at the
		// first match. NPCs missing from the reply are left unchanged, and reply entries with no
		// town NPC are ignored.
		case "npcrefresh":
			EVNEREN.ServerData.ServerLoadingDelete();

			JArray npclistJArr  = o.Value<JArray>("npcdata");

			for(int i=0; i<npclistJArr.Count; i++)
			{
				JToken aJToken = npclistJArr[i];
				for(int j=0; j<NpcManager.npcList.size; j++)
				{
					NpcInfo npc = NpcManager.npcList[j];
					if(npc.npcName.CompareTo(aJToken.Value<string>("baseid")) == 0)
					{
						npc.init(aJToken, false, this.townmanager);
						break;
					}
				}
			}
			break;	



		// Writes back the new stamina and cash, shows the message, refreshes quest NPCs when the
		// reply says a quest changed, redraws the HUD and reschedules the stamina notification.
		case "staminaPurchase":
			EVNEREN.ServerData.stamina = o.Value<int>("stamina");
			EVNEREN.ServerData.cash = o.Value<int>("cash");
			EVNEREN.ServerData.showToast(o.Value<string>("msg"));

			if(o.Value<bool>("quest"))
			{
				EVNEREN.ServerData.npcrefresh(o.Value<JToken>("questObj"));
			}

			setPlayerSetting();
			EVNEREN.ServerData.refreshStaminaLocalPush();
			break;

		// A failed stamina purchase leads to the ruby purchase dialog.
		case "staminaPurchaseFailed":
			EVNEREN.ServerData.rubyPurchaseDialog();
			break;

		case "attendance":
			GameObject obj = NGUITools.AddChild(dialogPanel.gameObject, ResourceFactory.Load("prefabs/Attendance/AttendanceDialog") as GameObject);
			obj.GetComponent<AttendanceDialog>().init(o);
			break;

		// Each badge flag is true only when the reply's value is exactly 1. The bool fields are
		// copied as they are. The badges are redrawn once all flags are written.
		case "familynewcheck":
			if(o.Value<int>("newFamilyReward") == 1)
			{
				EVNEREN.ServerData.newFamilyReward = true;
			}
			else
			{
				EVNEREN.ServerData.newFamilyReward = false;
			}
			
			if(o.Value<int>("newFamilyMissionReward") == 1)
			{
				EVNEREN.ServerData.newFamilyMissionReward = true;
			}
			else
			{
				EVNEREN.ServerData.newFamilyMissionReward = false;
			}
			
			if(o.Value<int>("newEncyclopedia") == 1)
			{
				EVNEREN.ServerData.newEncyclopedia = true;
			}
			else
			{
				EVNEREN.ServerData.newEncyclopedia = false;
			}
			
			if(o.Value<int>("newSpecialSummon") == 1)
			{
				EVNEREN.ServerData.newSpecialSummon = true;
			}
			else
			{
				EVNEREN.ServerData.newSpecialSummon = false;
			}
			
			if(o.Value<int>("newrecipe") == 1)
			{
				EVNEREN.ServerData.newRecipe = true;
			}
			else
			{
				EVNEREN.ServerData.newRecipe = false;
			}
			
			if(o.Value<int>("hasNewLevelUpCash") == 1)
			{
				EVNEREN.ServerData.newLevelUpCash = true;
			}
			else
			{
				EVNEREN.ServerData.newLevelUpCash = false;
			}
			
			if(o.Value<int>("hasNewLevelUpCash2") == 1)
			{
				EVNEREN.ServerData.newLevelUpCash2 = true;
			}
			else
			{
				EVNEREN.ServerData.newLevelUpCash2 = false;
			}

			if(o.Value<int>("hasNewLevelUpCash3") == 1)
			{
				EVNEREN.ServerData.newLevelUpCash3 = true;
			}
			else
			{
				EVNEREN.ServerData.newLevelUpCash3 = false;
			}

			if(o.Value<int>("hasNewLevelUpCash4") == 1)
			{
				EVNEREN.ServerData.newLevelUpCash4 = true;
			}
			else
			{
				EVNEREN.ServerData.newLevelUpCash4 = false;
			}

			if(o.Value<int>("hasNewLevelUpCash5") == 1)
			{
				EVNEREN.ServerData.newLevelUpCash5 = true;
			}
			else
			{
				EVNEREN.ServerData.newLevelUpCash5 = false;
			}
			
			EVNEREN.ServerData.levelupcashDisable = o.Value<bool>("levelupcashDisable");
			EVNEREN.ServerData.levelupcashDisable2 = o.Value<bool>("levelupcashDisable2");
			EVNEREN.ServerData.levelupcashDisable3 = o.Value<bool>("levelupcashDisable3");
			EVNEREN.ServerData.levelupcashDisable4 = o.Value<bool>("levelupcashDisable4");
			EVNEREN.ServerData.levelupcashDisable5 = o.Value<bool>("levelupcashDisable5");
			EVNEREN.ServerData.levelupcashPurchase1 = o.Value<bool>("levelupcashPurchase1");
			EVNEREN.ServerData.levelupcashPurchase2 = o.Value<bool>("levelupcashPurchase2");
			EVNEREN.ServerData.levelupcashPurchase3 = o.Value<bool>("levelupcashPurchase3");
			EVNEREN.ServerData.levelupcashPurchase4 = o.Value<bool>("levelupcashPurchase4");
			EVNEREN.ServerData.levelupcashPurchase5 = o.Value<bool>("levelupcashPurchase5");
			EVNEREN.ServerData.isGuildAttendance = o.Value<bool>("isGuildAttendance");
			EVNEREN.ServerData.isfamilyPackage = o.Value<bool>("isfamilyPackage");
			EVNEREN.ServerData.familyPackageType = o.Value<int>("familyPackageType");
			EVNEREN.ServerData.isMileageReward = o.Value<bool>("isMileageReward");
			refreshNewIndicatorAni();

			// The one-shot popup flag is cleared before the popup opens, so a later plain check
			// does not open it again.
			if(isfamilyPackageNewCheckPopup)
			{
				isfamilyPackageNewCheckPopup = false;
				EVNEREN.ServerData.packageFirstPopUpCheck(true);
			}
			break;

		case "notice":
			EVNEREN.ServerData.showToast(o.Value<string>("msg"));
			break;

		// The server's eventurl replaces the stored URL before the page opens, so later clicks
		// check the newest value.
		case "webclicked":
			EVNEREN.ServerData.webEventUrl = o.Value<string>("eventurl");

			string eventTitle = o.Value<string>("eventname");
			NPAccount.Instance.ShowWeb(eventTitle, EVNEREN.ServerData.webEventUrl);

			break;

		// Opens the event attendance dialog with the reply's list.
		case "event_attendance_load":
			NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/Attendance/eventAttendanceDialog") as GameObject).GetComponent<EventAttendanceManager>().init(o.Value<JArray>("list"));
			break;

		//hottime
		case "loadhottime":
			// An empty or missing url does nothing. Otherwise the page opens with an empty title.
			string url = o.Value<string>("url");
			if(!string.IsNullOrEmpty (url))
			{
				NPAccount.Instance.ShowWeb(string.Empty, url);
				Debug.LogWarning("===hottime " + url);
			}
			break;
		}
	}

	/// <summary>
	/// Quits the application. It is passed by name as the dialog callback for maintenance and ban
	/// replies.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void banPlayerCallback()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Opens the account dialog only when a TutorialManager exists and the current step is not T6.
	/// The lock is taken in every case.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void accountClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		if(TutorialManager.tutorialmanager != null)
		{
			if(TutorialManager.tutorialmanager.getCurrentStep() != TutorialFactory.TUTORIALSTEP.T6)
			{
				NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/AccountInfoDialog") as GameObject);
			}
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void accountClickedOption()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/OptionInfoDialog") as GameObject);
	}

	/// <summary>
	/// Opens MissionDialog directly on the given tab, with no fade or delay. A MISSION tutorial is
	/// advanced first. Below MISSIONLOCK it shows a toast instead.
	/// </summary>
	public void dailyMissionSelect(string missiontype = "dailymission")
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		if(EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.MISSIONLOCK)
		{
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.MISSION)
			{
				// Passes this HUD object's name as the tutorial trigger, as the other handlers do.
				EVNEREN.ServerData.nextTutorial(gameObject.name);
			}
			
			GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/MissionDialog/MissionDialog") as GameObject);
			obj.GetComponent<MissionDialog>().init(missiontype);
		}
		else
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01184"));
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void onedollar()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/happyPackagePrefab") as GameObject);
	}

	/// <summary>
	/// Same lock and stage check as dailyMissionSelect, but it fades in and opens the dialog on its
	/// default tab after 0.3 s.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void dailyMissionClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		if(EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.MISSIONLOCK)
		{
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.MISSION)
			{
				EVNEREN.ServerData.nextTutorial(gameObject.name);
			}
			
			StartCoroutine(delayShowMission());
		}
		else
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01184"));
		}
		
	}

	IEnumerator delayShowMission()
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);

		GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/MissionDialog/MissionDialog") as GameObject);
	}

	/// <summary>
	/// Has no lock check but still takes the lock. Below BLACKMARKETLOCK it shows a toast. It
	/// advances a BLACKMARKET tutorial before opening the dialog on the GOLD tab.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void blackMarketClicked()
	{
		if(EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.BLACKMARKETLOCK)
		{
			StartCoroutine(resetButtonFlag());
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
			{
				EVNEREN.ServerData.nextTutorial(gameObject.name);
			}

			GameObject obj = EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/BlackMarketDialog") as GameObject,50f);
			obj.GetComponent<BlackMarketDialog>().init(null, EVNEREN.ServerData.blackmarketNpc, "GOLD");
		}
		else
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00438"));
		}
	}

	/// <summary>
	/// Picks the package dialog type from the same level bands the button label uses. Example:
	/// level 50 opens HIGHMASTER, and level 40 with type 4 opens MASTER2.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void familypackageClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/familyPackagePrefab") as GameObject);

		if(EVNEREN.ServerData.level <= 15)
		{
			dlg.GetComponent<FamilyPackageManager>().init(FamilyPackageManager.TYPE.BEGINNER);
		}
		else if(EVNEREN.ServerData.level <= 35)
		{
			dlg.GetComponent<FamilyPackageManager>().init(FamilyPackageManager.TYPE.EXPERT);
		}
		else if(EVNEREN.ServerData.level <= 49)
		{
			if(EVNEREN.ServerData.familyPackageType == 4)
			{
				dlg.GetComponent<FamilyPackageManager>().init(FamilyPackageManager.TYPE.MASTER2);
			}
			else
			{
				dlg.GetComponent<FamilyPackageManager>().init(FamilyPackageManager.TYPE.MASTER1);
			}
		} 
		else
		{
			dlg.GetComponent<FamilyPackageManager>().init(FamilyPackageManager.TYPE.HIGHMASTER);
		}
	}

	/// <summary>
	/// Takes the lock, fades in and opens the friend dialog after 0.3 s.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void friendClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		StartCoroutine(delayShowFriendDialog());
	}

	/// <summary>
	/// Does not take the lock itself. Below RAIDLOCK it shows a toast. Otherwise it fades in and
	/// hands off to delayRaid.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void personalRaidClicked()
	{
		if(EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.RAIDLOCK)
		{
			EVNEREN.ServerData.dialogFadeIn(true, true);
			StartCoroutine(delayRaid());
		}
		else
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00451"));
		}
	}

	/// <summary>
	/// Waits 0.35 s, advances a RAID tutorial, then goes through p_raidClicked, which still returns
	/// early if another click holds the lock.
	/// </summary>
	IEnumerator delayRaid()
	{
		yield return new WaitForSeconds(0.35f);

		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID) {
			EVNEREN.ServerData.nextTutorial (gameObject.name);
		}
		p_raidClicked ();

	}

	IEnumerator delayShowFriendDialog()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, false);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/FriendDialog/FriendDialog") as GameObject);
	}

	//click stage
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void adventure()
	{
		// Opens the world map with shortcut stage 0, subject to the lock.
		adventure(0);
	}

	/// <summary>
	/// questCalled lets a quest open the map even while the lock is held. In a DAILY tutorial
	/// nextTutorial is called both here and after the coroutine starts.
	/// </summary>
	public void adventure(int shortcutStageNum, bool questCalled = false)
	{
		if( buttonFlag && !questCalled)
			return;

		StartCoroutine(resetButtonFlag());

		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DAILY)
		{
			EVNEREN.ServerData.nextTutorial(gameObject.name);
		}

		StartCoroutine(delayShowAdventure(shortcutStageNum));
		EVNEREN.ServerData.nextTutorial(gameObject.name);
	}

	/// <summary>
	/// Fades in, waits 0.3 s and opens the world map. It passes this manager and the shortcut stage
	/// to the dialog.
	/// </summary>
	IEnumerator delayShowAdventure(int shortcutStageNum)
	{
		EVNEREN.ServerData.dialogFadeIn(true, false);
		yield return new WaitForSeconds(0.3f);

		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/WorldMapDIalog/worldMapDialogPrefab") as GameObject);
		item.GetComponent<WorldMapDIalog>().init(this, shortcutStageNum);
	}

	/// <summary>
	/// Advances the tutorial and opens the battle menu at once, with no fade. The battle menu
	/// receives this manager.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void fight()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		EVNEREN.ServerData.nextTutorial(gameObject.name);

		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/battleMenuDialog") as GameObject);
		item.GetComponent<BattleMenuManager>().init(this);
		// The battle menu opens its modes through this script's handlers, so it does not wait out the lock.
		buttonFlag = false;
	}

	/// <summary>
	/// Supply buttons 1 to 5 open the same prefab. Only the LevelUpCashManager init method differs,
	/// levelUpCashInit1 through levelUpCashInit5.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void levelupcashClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/levelupcashPrefab") as GameObject);
		dlg.GetComponent<LevelUpCashManager>().levelUpCashInit1();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void levelupcashClicked2()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/levelupcashPrefab") as GameObject);
		dlg.GetComponent<LevelUpCashManager>().levelUpCashInit2();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void levelupcashClicked3()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/levelupcashPrefab") as GameObject);
		dlg.GetComponent<LevelUpCashManager>().levelUpCashInit3();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void levelupcashClicked4()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/levelupcashPrefab") as GameObject);
		dlg.GetComponent<LevelUpCashManager>().levelUpCashInit4();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void levelupcashClicked5()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/levelupcashPrefab") as GameObject);
		dlg.GetComponent<LevelUpCashManager>().levelUpCashInit5();
	}

	/// <summary>
	/// Opens the personal raid dialog immediately, the same prefab p_raidClicked uses.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void battleClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PersonalRaid/personalRaidDialogPrefab") as GameObject);
	}

	/// <summary>
	/// After the lock check, shows the ClickGuild placement when isTapjoyOn, then fades in the
	/// guild dialog after 0.3 s.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void guildClicked()
	{
		if(buttonFlag == true)
			return;

		if(EVNEREN.ServerData.isTapjoyOn)
		{
			CCLog.Log("call Show Placement ClickGuild");
			TapjoyUnityManager.showPlacement("ClickGuild");
		}
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delayShowGuild());

	}

	IEnumerator delayShowGuild()
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/guildDialog") as GameObject);
	}

	/// <summary>
	/// Sets PRODUCTIONLOAD and then opens the same equipment dialog that equip() opens.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void production()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());
		EVNEREN.ServerData.PRODUCTIONLOAD = true;
		// Clears the lock taken just above so equip passes its own guard. equip then starts a
		// second lock timer.
		buttonFlag = false;
		equip();
	}

	/// <summary>
	/// Opens the equipment dialog after a fade and 0.3 s, and shows the ClickStorage_Equipment
	/// placement when isTapjoyOn.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void equip()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());
		StartCoroutine(delayShowEquip());

		if(EVNEREN.ServerData.isTapjoyOn)
		{
			CCLog.Log("call Show Placement ClickStorage_Equipment");
			TapjoyUnityManager.showPlacement("ClickStorage_Equipment");
		}
	}

	/// <summary>
	/// Closes the inventory submenu only after the dialog exists, so the submenu stays visible
	/// during the fade.
	/// </summary>
	IEnumerator delayShowEquip()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);

		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/InvenItem/invenEquipDialog") as GameObject);
		invenAddObj.SetActive(false);
	}

	/// <summary>
	/// Opens the item inventory after a fade, and shows the ClickStorage_Stone placement when
	/// isTapjoyOn.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void invenClicked()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());

		StartCoroutine(delayInvenClicked());

		if(EVNEREN.ServerData.isTapjoyOn)
		{
			CCLog.Log("call Show Placement ClickStorage_Stone");
			TapjoyUnityManager.showPlacement("ClickStorage_Stone");
		}
	}

	/// <summary>
	/// Opens the zodiac dialog under the stored dialogPanel with no unit preselected, after a fade.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void zodiacClicked()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());

		StartCoroutine(delayZodiacClicked());

		if(EVNEREN.ServerData.isTapjoyOn)
		{
			CCLog.Log("call Show Placement ClickStorage_Rune");
			TapjoyUnityManager.showPlacement("ClickStorage_Rune");
		}
	}

	IEnumerator delayZodiacClicked()
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/ZodiacDialog/zodiacDialog") as GameObject);
		item.GetComponent<ZodiacManager>().setSelectUnit(-1, null);
		invenAddObj.SetActive(false);
	}

	/// <summary>
	/// Toggles the inventory submenu without taking the lock, and shows the ClickStorage placement
	/// when isTapjoyOn.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void invenTapClicked()
	{
		invenAddObj.SetActive(!invenAddObj.activeSelf);

		if(EVNEREN.ServerData.isTapjoyOn)
		{
			CCLog.Log("call Show Placement ClickStorage");
			TapjoyUnityManager.showPlacement("ClickStorage");
		}
	}

	IEnumerator delayInvenClicked()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/InvenItem/InvenItemDialog") as GameObject);
		invenAddObj.SetActive(false);
	}

	/// <summary>
	/// The hero inventory coroutine advances the tutorial only after the dialog has been added.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void heroClicked()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());
		StartCoroutine(heroInvenDelayShow());


	}

	IEnumerator heroInvenDelayShow()
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/InvenHero/InvenHeroDialog") as GameObject);
		EVNEREN.ServerData.nextTutorial(gameObject.name);
	}

	/// <summary>
	/// Opens the summon shop with initSummon(null, true). summonClickeFuncCheck follows the same
	/// path but lets the caller choose the second argument.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void summonClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delaySummonClicked());
	}

	IEnumerator delaySummonClicked()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
		item.GetComponent<ShopDialog>().initSummon(null, true);
		EVNEREN.ServerData.nextTutorial(gameObject.name);
	}

	public void summonClickeFuncCheck(bool isFunc)
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delaySummonClickeFuncCheck(isFunc));
	}

	IEnumerator delaySummonClickeFuncCheck(bool isFunc)
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
		item.GetComponent<ShopDialog>().initSummon(null, isFunc);
		EVNEREN.ServerData.nextTutorial(gameObject.name);
	}	

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void encyclopediaClicked()
	{
		if(buttonFlag == true)
			return;
		
		StartCoroutine(resetButtonFlag());

		StartCoroutine(encyclopediaDelayShow());
	}

	/// <summary>
	/// Fades in and opens the encyclopedia menu after 0.3 s.
	/// </summary>
	IEnumerator encyclopediaDelayShow()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/EncyclopediaDialog/encyclopediaMenuDialog") as GameObject);
	}

	/// <summary>
	/// Takes no lock. Below TRAININGLOCK it shows a toast. Otherwise it fades in and opens the
	/// training camp after 0.3 s.
	/// </summary>
	public void training()
	{
		if(EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.TRAININGLOCK)
		{
			EVNEREN.ServerData.dialogFadeIn(true, true);
			
			StartCoroutine(delayTraining());
		}
		else
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00452"));
		}		
	}

	IEnumerator delayTraining()
	{
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/TrainingCamp/trainingCampDialog") as GameObject);
		// Clearing newTraining hides the adventure badge the next time refreshNewIndicatorAni
		// runs.
		EVNEREN.ServerData.newTraining = false;
	}

	/// <summary>
	/// Returns null while the lock is held, so callers must check for null. The gold shop opens
	/// immediately with no fade, and returnObj is handed to the shop.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public GameObject goldClicked(GameObject returnObj = null)
	{
		if(buttonFlag == true)
		{
			return null;
		}

		StartCoroutine(resetButtonFlag());

		GameObject obj = null;
		obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
		ShopDialog info = obj.GetComponent<ShopDialog>();
		info.initbuy("gold", returnObj);

		return obj;
	}

	/// <summary>
	/// Cash version of goldClicked, with the same null return while the lock is held.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public GameObject stageCashClicked(GameObject returnObj = null)
	{
		if(buttonFlag == true)
		{
			return null;
		}
		
		StartCoroutine(resetButtonFlag());
		GameObject obj = null;
		obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
		ShopDialog info = obj.GetComponent<ShopDialog>();
		info.initbuy("cash", returnObj);
		
		return obj;
	}

	/// <summary>
	/// cashClicked and cashClickedBase follow the same path, a fade and then the cash shop after
	/// 0.3 s.
	/// </summary>
	public void cashClicked(float z)
	{
		if(buttonFlag == true)
		{
			return;
		}
		
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delayCashClicked());
	}
	
	IEnumerator delayCashClicked()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
		ShopDialog info = item.GetComponent<ShopDialog>();
		info.initbuy("cash");
	}

	public void cashClickedBase()
	{
		if(buttonFlag == true)
		{
			return;
		}

		StartCoroutine(resetButtonFlag());
		StartCoroutine(delayCashClicked());
	}

	/// <summary>
	/// Opens the account reward dialog, starting at y 1000 at a scale of 0.1.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void accountReward()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/accountRewardPrefab") as GameObject);

		dlg.transform.localPosition = new Vector3(0, 1000, 0);
		dlg.transform.localScale = new Vector3(0.1f, 0.1f, 1);
	}

	/// <summary>
	/// Fades in and opens the special summon select dialog after 0.3 s.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void specialSummon()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delaySpecialSummon());
	}

	IEnumerator delaySpecialSummon()
	{		
		EVNEREN.ServerData.dialogFadeIn(true, false);
		yield return new WaitForSeconds(0.3f);

		GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonSelectDialog") as GameObject);
	}

	/// <summary>
	/// Opens the special dungeon dialog with no lock check.
	/// </summary>
	public void specialDungeon(int stagenum = 0)
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/SpecialDungeon/specialdungeonDialog") as GameObject);
	}

	/// <summary>
	/// Opens the family mission dialog, starting at y 1000 at a scale of 0.1.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void familyMissionClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		GameObject dlg = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Retention/familyMissionDialog") as GameObject);
		dlg.transform.localPosition = new Vector3(0, 1000, 0);
		dlg.transform.localScale = new Vector3(0.1f, 0.1f, 1);
	}

	/// <summary>
	/// Opens the stamina shop with no return target. stageStaminaClicked uses the same coroutine
	/// but passes a returnObj to the shop.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void staminaClicked()
	{
		if(buttonFlag == true)
			return;
		
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delayStaminaClicked(null));
	}

	IEnumerator delayStaminaClicked(GameObject returnObj)
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
		ShopDialog info = item.GetComponent<ShopDialog>();
		info.initbuy("stamina", returnObj);

	}

	public void stageStaminaClicked(GameObject returnObj = null)
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		StartCoroutine(delayStaminaClicked(returnObj));
	}

	/// <summary>
	/// Buys stamina behind the loading overlay. ServerConnect handles the staminaPurchase or
	/// staminaPurchaseFailed reply.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void staminaPurchase()
	{
		EVNEREN.ServerData.ServerLoading();
		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("command", "staminaPurchase");

		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.SHOP, this.gameObject, jsonData, 1, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// A RAID tutorial is advanced before the message dialog opens through add_NewDialog, which
	/// starts it at y -800.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void messageButtonClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID) {
			EVNEREN.ServerData.nextTutorial (gameObject.name);
		}
		EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/MessageDialog/MessageDialog") as GameObject, 0f, new Vector3(0f,-800f,0f));
	}

	/// <summary>
	/// A RAID tutorial is advanced before the challenge dialog opens with no fade.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void challengeClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID) {
			EVNEREN.ServerData.nextTutorial (gameObject.name);
		}
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ChallengeTower/ChallengeDialog") as GameObject);
	}

	/// <summary>
	/// Opens the personal raid dialog with no fade. delayRaid reaches this after its wait.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void p_raidClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PersonalRaid/personalRaidDialogPrefab") as GameObject);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void godJailClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GodjailDialog/godjailDialog") as GameObject);
	}
	
	/// <summary>
	/// The two PvP entries open the same prefab. Only the type string passed to setPvpType differs,
	/// PVP or PVP_PROTO01.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void pvpClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PVP/pvpDialog") as GameObject);
		obj.GetComponent<PvpDialog>().setPvpType( "PVP" );
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void pvpProto01Clicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PVP/pvpDialog") as GameObject);
		obj.GetComponent<PvpDialog>().setPvpType( "PVP_PROTO01" );
	}

	/// <summary>
	/// Opens the relay PvP dialog with no fade.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void relayPvpClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/RelayPvP/relayPvPDialog") as GameObject);
	}

	#region RubyGrail
	/// <summary>
	/// Opens the ruby grail popup and hands it this manager.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void rubyGrailClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		
		GameObject popup = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/RubyGrailPopUp") as GameObject);
		popup.GetComponent<RubyGrailPopup>().init(this);
	}
	#endregion

	/// <summary>
	/// Fades in here, then the coroutine advances a GUIDE tutorial before waiting 0.3 s and opening
	/// the guide dialog.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void guideClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());

		EVNEREN.ServerData.dialogFadeIn(true, false);
		StartCoroutine(delayGuideMission());
	}

	IEnumerator delayGuideMission()
	{
		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.GUIDE)
		{
			EVNEREN.ServerData.nextTutorial(gameObject.name);
		}
		
		yield return new WaitForSeconds(0.3f);
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuideMission/guideMissionDialog") as GameObject);
	}

	/// <summary>
	/// Loads the development scene over 3 s. Its button is hidden on LIVE by Awake.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void development()
	{
		EVNEREN.ServerData.SceneLoading(3f, "DevelopmentScene", true);
	}

	/// <summary>
	/// Builds unit ids for the unitalladd request. Keys of unitidGrade2UnitBaseStatModelHash are
	/// stored in iteration order, and when a new entry's unitName equals an earlier one, counter
	/// steps back so the next key overwrites that entry. Each kept key then loses its last
	/// character, so a key "abc7" is sent as "abc".
	/// </summary>
	void addAllUnit()
	{
		int capacity =  EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash.Count;
		string[] unitId = new string[capacity];
		UnitBaseStatModel[] unitIdArray = new UnitBaseStatModel[capacity];

		int counter = 0;
		foreach(string key in EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash.Keys)
		{
			unitId[counter] = key.ToString();
			unitIdArray[counter] = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;

			for(int i=0; i < counter; i++)
			{
				if(unitIdArray[i].unitName == unitIdArray[counter].unitName)
				{
					counter--;
				}
			}

			counter++;
		}

		Newtonsoft.Json.Linq.JArray arr = new Newtonsoft.Json.Linq.JArray();
		for(int i=0; i<counter; i++)
		{
			string unitID = null;
			char[] charArray = unitId[i].ToCharArray();

			for(int j=0; j<charArray.Length-1; j++)
			{
				unitID += charArray[j];
			}

			arr.Add(unitID);
		}

		requestAddAllUnit(arr);
	}

	/// <summary>
	/// Sends the id list as the JSON text of the array in the unitid field.
	/// </summary>
	void requestAddAllUnit(Newtonsoft.Json.Linq.JArray arr)
	{
		Hashtable requestData = new Hashtable ();
		requestData.Add ("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add ("unitid", arr.ToString());
		requestData.Add ("command", "unitalladd");
		
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.UNIT, this.gameObject, jsonData, 1, 0);
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Click debounce. When buttonFlag is true, the click handlers return early. This coroutine sets
	/// the flag and clears it after 1.5 seconds, or after 2 seconds when a tutorial step has just
	/// advanced, and it consumes gonexttuto so only one wait gets the longer delay.
	/// </summary>
	IEnumerator resetButtonFlag()
	{
		buttonFlag = true;
		float time = 1.5f;
		
		if(EVNEREN.ServerData.gonexttuto)
		{
			time = 2f;
			EVNEREN.ServerData.gonexttuto = false;
		}
		yield return new WaitForSeconds(time);
		
		buttonFlag = false;
	}

	/// <summary>
	/// Runs the stamina timer first and the idle-hide check second, every frame.
	/// </summary>
	void Update()
	{	
        // gentime holds the seconds until the next stamina point and is counted down here by frame
        // time.
        if (EVNEREN.ServerData.gentime > 0)
        {
            EVNEREN.ServerData.gentime -= Time.deltaTime;

            if (EVNEREN.ServerData.stamina < EVNEREN.ServerData.staminamax)
            {
                // Rewrites the label only when the whole-second value changes. Example: at 125.7
                // the stored value is 125, and the label is rebuilt when gentime drops below 125
                // and truncates to 124.
                if (previousGenTime != (int)EVNEREN.ServerData.gentime)
                {
                    sb = new StringBuilder();
                    sb.AppendFormat("[efe7d5]{0}[-]", EVNEREN.ServerData.TimeText4(EVNEREN.ServerData.gentime));
                    string str1 = sb.ToString();

                    staminaTimerLabel.text = sb.ToString();
                    previousGenTime = (int)EVNEREN.ServerData.gentime;
                }
            }
            else
            {
                if (!staminaTimerLabel.text.Equals("[efe7d5]MAX[-]"))
                {
                    staminaTimerLabel.text = "[efe7d5]MAX[-]";
                }
            }
        }
        else
        {
            // When the countdown reaches zero below max stamina, asks the server once for fresh
            // stamina and a new gentime. isViewMapConnecting stops a request going out every frame
            // until the viewmap reply clears it.
            if (!isViewMapConnecting && EVNEREN.ServerData.stamina < EVNEREN.ServerData.staminamax)
            {
                requestviewmap();
                isViewMapConnecting = true;
            }
            else
            {
                if (!staminaTimerLabel.text.Equals("[efe7d5]MAX[-]"))
                {
                    staminaTimerLabel.text = "[efe7d5]MAX[-]";
                }
            }
        }

		// The idle countdown runs only when no dialog, loading or popup child exists, multi chat
		// and the town cut scene are off, and the tutorial is complete. Anything else resets the
		// countdown.
		if(dialogPanel != null && dialogPanel.childCount == 0 &&
			loadingPanel != null && loadingPanel.childCount == 0 &&
			popUp != null && popUp.childCount == 0 &&
			!EVNEREN.ServerData.isMultiChat &&
			TutorialManager.tutorialmanager.getTutorialComplete() == true && 
			!EVNEREN.ServerData.townCutScene	)
		{
			if(!isInvisible)
			{
				if(invisibleTime > 0)
				{
					invisibleTime -= Time.deltaTime;
				}
				else
				{
					setInvisibleInterface();
				}
			}
		}
		else
		{
			resetInterfaceTime();
		}
	}

	/// <summary>
	/// count and premiumCount are remaining days. Each info icon shows only when its remaining days
	/// and rest days are both above zero. The premium grail replaces the grail button. The method
	/// then repeats the left column slot layout from refreshNewIndicatorAni without touching the
	/// guide button.
	/// </summary>
	public void rubyGrailUpdateCallback(int count, int premiumCount)
	{
		int yPositionCount = 0;

		// update normal ruby grail
		if(count > 0 && rubyGrailRestDay > 0)
		{
			// Overwrites the total with the remaining count, which rubyGrailInfoClicked later
			// passes to its popup.
			rubyGrailTotalDay = count;
			rubyGrailLabel.text = count.ToString();
			rubyGrailInfoObj.SetActive(true);
		}
		else
		{
			rubyGrailInfoObj.SetActive(false);
		}
		
		if(premiumCount > 0 && premiumRubyGrailRestDay > 0)
		{
			premiumRubyGrailTotalDay = premiumCount;
			premiumRubyGrailLabel.text = premiumCount.ToString();
			premiumRubyGrailInfoObj.SetActive(true);
			rubyGrailButtonTrans.gameObject.SetActive(false);
		}
		else
		{
			premiumRubyGrailInfoObj.SetActive(false);
			rubyGrailButtonTrans.gameObject.SetActive(true);
		}

		refreshHottimeIconPosition();

		float[] y = new float[]{150f, 50f, -50f, -150f};
		int i = 0;

		if(rubyGrailButtonTrans.gameObject.activeSelf)
		{
			rubyGrailButtonTrans.localPosition = new Vector3(rubyGrailButtonTrans.localPosition.x, y[i++], rubyGrailButtonTrans.localPosition.z);
		}
		if(familyPackageButton.activeSelf)
		{
			familyPackageButton.transform.localPosition = new Vector3(familyPackageButton.transform.localPosition.x, y[i++], familyPackageButton.transform.localPosition.z);
		}
		if(supplyButton.activeSelf)
		{
			supplyButton.transform.localPosition = new Vector3(supplyButton.transform.localPosition.x, y[i++], supplyButton.transform.localPosition.z);
		}

		bool isSupplyButton2On = false;
		bool isSupplyButton4On = false;
		bool isSupplyButton5On = false;

		if(supplyButton2.activeSelf)
		{
			if(i > 4)
			{
				isSupplyButton2On = true;
				
				float btnYPosition = 148f;
				
				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}
			}
			
			supplyButton2.transform.localPosition = new Vector3(supplyButton2.transform.localPosition.x, y[i++], supplyButton2.transform.localPosition.z);
		}

		if(supplyButton3.activeSelf)
		{
			// In this method isSupplyButton2On records that supply 3 moved to the second column,
			// and supplies 4, 5 and the happy package step down by that flag.
			if(i >= 4)
			{
				isSupplyButton2On = true;
				
				if(guideMissionlButton.activeSelf)
				{
					supplyButton3.transform.localPosition = new Vector3(-471f, 49f, 1f);
				}
				else
				{
					supplyButton3.transform.localPosition = new Vector3(-471f, 148f, 1f);
				}
			}
			else
			{
				supplyButton3.transform.localPosition = new Vector3(-580f, y[i++], supplyButton3.transform.localPosition.z);
			}
		}
		
		if(supplyButton4.activeSelf)
		{
			if(i >= 4)
			{
				isSupplyButton4On = true;
				
				float btnYPosition = 148f;
				
				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton3.activeSelf && isSupplyButton2On)
				{
					btnYPosition -= 99f;
				}
				
				supplyButton4.transform.localPosition = new Vector3(-471f, btnYPosition, 1f);
			}
			else
			{
				supplyButton4.transform.localPosition = new Vector3(-580f, y[i++], supplyButton4.transform.localPosition.z);
			}
		}

		if(supplyButton5.activeSelf)
		{
			if(i >= 4)
			{
				isSupplyButton5On = true;
				
				float btnYPosition = 148f;
				
				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton3.activeSelf && isSupplyButton2On)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton4.activeSelf && isSupplyButton4On)
				{
					btnYPosition -= 99f;
				}
				
				supplyButton5.transform.localPosition = new Vector3(-471f, btnYPosition, 1f);
			}
			else
			{
				supplyButton5.transform.localPosition = new Vector3(-580f, y[i++], supplyButton5.transform.localPosition.z);
			}
		}
		
		if(happyPackageButton.activeSelf)
		{
			if(i >= 4)
			{
				float btnYPosition = 148f;
				
				if(guideMissionlButton.activeSelf)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton3.activeSelf && isSupplyButton2On)
				{
					btnYPosition -= 99f;
				}
				
				if(supplyButton4.activeSelf && isSupplyButton4On)
				{
					btnYPosition -= 99f;
				}

				if(supplyButton5.activeSelf && isSupplyButton5On)
				{
					btnYPosition -= 99f;
				}

				happyPackageButton.transform.localPosition = new Vector3(-471f, btnYPosition, 1f);
				
				if(guideMissionlButton.activeSelf && supplyButton3.activeSelf && supplyButton4.activeSelf && supplyButton5.activeSelf && isSupplyButton5On && isSupplyButton4On && isSupplyButton2On)
				{
					happyPackageButton.transform.localPosition = new Vector3(-360, 150, 1f);
				}
			}
			else
			{
				happyPackageButton.transform.localPosition = new Vector3(-580f, y[i++], happyPackageButton.transform.localPosition.z);
			}
		}
	}

	#region continuousLogin
	/// <summary>
	/// Opens the login reward dialog from its button with init(true, false), starting at y 1000 at
	/// a scale of 0.1.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void continuousLoginClicked()
	{
		GameObject dlg = NGUITools.AddChild(dialogPanel.gameObject, ResourceFactory.Load("prefabs/Retention/loginRewardDialog") as GameObject);
		dlg.GetComponent<ContinuousLoginRewardDialog>().init(true, false);

		dlg.transform.localPosition = new Vector3(0, 1000, 0);
		dlg.transform.localScale = new Vector3(0.1f, 0.1f, 1);
	}

	/// <summary>
	/// Opens the same dialog with init(false, isContinueLogin). Only the scale is set, so it keeps
	/// the prefab's position.
	/// </summary>
	public void continuousLoginCalledOnFirst(bool isContinueLogin)
	{
		GameObject dlg = NGUITools.AddChild(dialogPanel.gameObject, ResourceFactory.Load("prefabs/Retention/loginRewardDialog") as GameObject);
		dlg.GetComponent<ContinuousLoginRewardDialog>().init(false, isContinueLogin);
		dlg.transform.localScale = new Vector3(0.1f, 0.1f, 1);
	}
	#endregion

	#region notice button eng ver openwebview
	/// <summary>
	/// Opens the announcement board in a web view, using one board for JP-country players and
	/// another for everyone else.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void noticeClicked()
	{
		if(buttonFlag == true)
			return;
		StartCoroutine(resetButtonFlag());
		if(EVNEREN.ServerData.country.CompareTo("JP") == 0)
		{
			NPAccount.Instance.ShowWeb(EVNEREN.Lang.getString("CL01119"), "http://m.publisher.example/forum/board/285");
		}
		else
		{
			NPAccount.Instance.ShowWeb(EVNEREN.Lang.getString("CL01119"), "http://m.publisher.example/forum/board/150-Announcements");
		}
	}
	#endregion

	#region rubyGrail text msg
	/// <summary>
	/// The popup is parented to the info icon and receives the remaining days set by
	/// rubyGrailUpdateCallback along with the daily cash and rest days.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void rubyGrailInfoClicked()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());

		GameObject obj = NGUITools.AddChild(rubyGrailInfoObj, ResourceFactory.Load("prefabs/INTERFACE/rubyInfoPopup") as GameObject);
		obj.GetComponent<RubyGrailInfoPopup>().init(rubyGrailTotalDay, rubyGrailDailyCash, rubyGrailRestDay, false);
	}

	/// <summary>
	/// Premium version of rubyGrailInfoClicked. The last argument to init is true.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void premiumRubyGrailInfoClicked()
	{
		if(buttonFlag == true)
			return;
		
		StartCoroutine(resetButtonFlag());
		
		GameObject obj = NGUITools.AddChild(premiumRubyGrailInfoObj, ResourceFactory.Load("prefabs/INTERFACE/rubyInfoPopup") as GameObject);
		obj.GetComponent<RubyGrailInfoPopup>().init(premiumRubyGrailTotalDay, premiumRubyGrailDailyCash, premiumRubyGrailRestDay, true);
	}
	#endregion

	#region hottime clicked
	/// <summary>
	/// Requests the hot time page under the lock. The loadhottime reply opens it.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void hotTimeClicked()
	{
		if(buttonFlag == true)
			return;

		StartCoroutine(resetButtonFlag());
		requestHottimeUrl();
	}

	/// <summary>
	/// Opens the family level list popup under the lock.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void familyHotTimeClicked()
	{
		if(buttonFlag == true)
			return;
		
		StartCoroutine(resetButtonFlag());
		
		GameObject obj = NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/INTERFACE/familyLevelListPopup") as GameObject);
	}
	#endregion

	/// <summary>
	/// Callback named in the resume timeout dialog. It resets the game through resetGame(false).
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void loadLogoScene()
	{
		EVNEREN.ServerData.resetGame(false);
	}

	/// <summary>
	/// On pause, stores the time in whole seconds and clears the badge count. On resume, shows the
	/// timeout dialog if more than disconnectTimeOut seconds passed. Example: paused at 100 with a
	/// timeout of 600, resuming at 701 exceeds 700 and the dialog leads to loadLogoScene. The
	/// auto-login preference is then saved from the platform state.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{			
			EVNEREN.ServerData.pauseRealtime = (long) Time.realtimeSinceStartup;
			CCLog.LogError("pause " + pause + EVNEREN.ServerData.pauseRealtime);

			NPAccount.Instance.ResetBadgeCount(0);

		}
		else
		{
			CCLog.LogError("pause " + pause + (long) Time.realtimeSinceStartup); 

			long timeLong =  (long) Time.realtimeSinceStartup;

			if(timeLong > EVNEREN.ServerData.pauseRealtime + EVNEREN.ServerData.disconnectTimeOut)
			{
				EVNEREN.ServerData.UserNotifyDialog(EVNEREN.Lang.getString("CL01731"), this.gameObject, "loadLogoScene");
			}

			if(NPAccount.Instance.IsEnableGamePlatform())
			{
				googleGameLoginButton.SetActive(false);
				googleGameLogoutButton.SetActive(false);
				PlayerPrefs.SetString("GPGSAutoLoginCheck", "1");
			}
			else
			{
				googleGameLoginButton.SetActive(false);
				googleGameLogoutButton.SetActive(false);
				PlayerPrefs.SetString("GPGSAutoLoginCheck", "0");
			}
		}
	}

	/// <summary>
	/// When the game platform is connected, toggles the submenu. Otherwise it starts a plain
	/// connect, type 0, behind the loading overlay.
	/// </summary>
	void CheckGPGSLogin()
	{
		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			isShowGoogleGame = !isShowGoogleGame;
			googleGameObj.SetActive(isShowGoogleGame);
		}
		else
		{
			currentResultType = 0;
			EVNEREN.ServerData.ServerLoading();
			NPAccount.Instance.ConnectGamePlatform(this);
		}
	}

	#region eventAttendance
	/// <summary>
	/// Requests the event attendance list behind the loading overlay. The event_attendance_load
	/// reply opens the dialog.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void eventAttendance()
	{
		EVNEREN.ServerData.ServerLoading();
		
		Hashtable requestData = new Hashtable ();
		requestData.Add("lang", EVNEREN.ServerData.lang);
		requestData.Add ("svr", EVNEREN.ServerData.svr);
		requestData.Add ("platform", EVNEREN.ServerData.platform);
		requestData.Add ("uid", EVNEREN.ServerData.uid);
		requestData.Add("command", "event_attendance_load");
		string jsonData = JsonFx.Json.JsonWriter.Serialize (requestData);
		HttpRequest req = new HttpRequest(HttpUrlFactory.EVENT_ATTENDANCE, this.gameObject, jsonData, 1, 0);
		StartCoroutine(req.send());
	}
	#endregion

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void googleGameClicked()
	{
		CheckGPGSLogin();
	}
	
	/// <summary>
	/// A plain connect: on success OnResult only saves the auto-login preference as 1.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void googleGameLoginClicked()
	{
		currentResultType = 0;
		EVNEREN.ServerData.ServerLoading();
		NPAccount.Instance.ConnectGamePlatform(this);
	}

	/// <summary>
	/// Shows the loading overlay and disconnects only if connected. On success OnResult saves the
	/// auto-login preference as 0.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void googleGameLooutClicked()
	{
		currentResultType = 0;
		EVNEREN.ServerData.ServerLoading();
		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			NPAccount.Instance.DisconnectGamePlatform(this);
		}
	}

	/// <summary>
	/// When connected, shows the leaderboard right away. Otherwise it connects with type 2 so
	/// OnResult opens the leaderboard after the connect. The submenu closes either way.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void leaderboardClicked()
	{
		EVNEREN.ServerData.ServerLoading();
		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			NPAccount.Instance.showLeaderBoard("YOUR_LEADERBOARD_ID", this);
		}
		else
		{
			currentResultType = 2;
			NPAccount.Instance.ConnectGamePlatform(this);
		}
		googleGameObj.SetActive(false);
	}

	/// <summary>
	/// Same pattern as leaderboardClicked with type 1, opening achievements.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void achievementClicked()
	{
		EVNEREN.ServerData.ServerLoading();
		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			NPAccount.Instance.showAchievement(this);
		}
		else
		{
			currentResultType = 1;
			NPAccount.Instance.ConnectGamePlatform(this);
		}
		googleGameObj.SetActive(false);
	}

	/// <summary>
	/// Removes the loading overlay before anything else. A non-zero errorCode shows "text(code)" as
	/// a toast, except 90401, which is ignored. A success is routed by requestTag, and a connect is
	/// then routed by currentResultType.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void OnResult(NPResult npResult) 
	{
		EVNEREN.ServerData.ServerLoadingDelete();
		
		int errorCode = npResult.resultJson["errorCode"].AsInt;
		string resultJson = npResult.resultJson.ToString();
		CCLog.Log("toy Onresult " + resultJson);
		
		if(0 != errorCode)
		{
			string errorText = npResult.resultJson["errorText"].ToString();

			if (errorCode == 90401) {
				//"Connection cancelled."
			} 
			else 
			{
				EVNEREN.ServerData.showToast(errorText + "("+errorCode+")");
			}
		} 
		else 
		{
			switch(npResult.requestTag)
			{
			case NPA.NPRequestTypeTag.ConnectGamePlatform:
				// 버튼 비활성화
				googleGameLoginButton.SetActive(false);
				googleGameLogoutButton.SetActive(false);
				
				if(currentResultType == 2)
				{
					// 리더보드 보여주기
					NPAccount.Instance.showLeaderBoard("YOUR_LEADERBOARD_ID", this);
				}
				else if(currentResultType == 1)
				{
					// 업적 보여주기
					NPAccount.Instance.showAchievement(this);
				}
				else if(currentResultType == 0)
				{
					PlayerPrefs.SetString("GPGSAutoLoginCheck", "1");
				}
				break;
				
			case NPA.NPRequestTypeTag.DisconnectGamePlatform:
				// 버튼 비활성화
				googleGameLoginButton.SetActive(false);
				googleGameLogoutButton.SetActive(false);
				
				PlayerPrefs.SetString("GPGSAutoLoginCheck", "0");
				break;
			}
		}
	}

	/// <summary>
	/// The family level icon shows when any hot time in the list is both on and a family time. The
	/// hot time icon always shows. Seasonal decorations are turned on only while isHalloween is
	/// set.
	/// </summary>
	public void checkHotTimeButton()
	{
		bool isFamilyButtonActive = false;
		BetterList<HotTimeModel> list = EVNEREN.ServerData.getHotTimeList();
		if(list != null)
		{
			for(int i = 0; i < list.size; i++)
			{
				HotTimeModel model = list[i];
				if(model != null)
				{
					if(model.isOn && model.isFamilyTime)
					{
						isFamilyButtonActive = true;
					}
				}
			}
		}

		hotTimeIconObj.SetActive(true);
		hotTimeFamilyLevelObj.SetActive(isFamilyButtonActive);

		if(EVNEREN.ServerData.isHalloween)
		{
			halloweenUserInfoObj.SetActive(true);
			halloweenMissionObj.SetActive(true);
			halloweenHeroObj.SetActive(true);
			halloweenEncyclopediaObj.SetActive(true);
			halloweenSummonObj.SetActive(true);
			halloweenFriendObj.SetActive(true);
			halloweenGuildObj.SetActive(true);
		}


	}

	/// <summary>
	/// Packs the active icons left to right in the order hot time, family level, grail, premium
	/// grail, at y 245. Example: with hot time off and the family level and grail icons on, family
	/// level goes to x -485 and grail to x -420.
	/// </summary>
	private void refreshHottimeIconPosition()
	{
		BetterList<GameObject> iconList = new BetterList<GameObject>();

		if(hotTimeIconObj.activeSelf)
		{
			iconList.Add(hotTimeIconObj);
		}
		if(hotTimeFamilyLevelObj.activeSelf)
		{
			iconList.Add(hotTimeFamilyLevelObj);
		}
		
		if(rubyGrailInfoObj.activeSelf)
		{
			iconList.Add(rubyGrailInfoObj);
		}

		if(premiumRubyGrailInfoObj.activeSelf)
		{
			iconList.Add(premiumRubyGrailInfoObj);
		}

		for(int i = 0; i < iconList.size; i++)
		{
			iconList[i].transform.localPosition = new Vector3(hottimeIconPositionX[i], 245f, 0f);
		}
	}
}
