/*
 * Drives the town scene's startup. It clears cached resources and swaps asset bundles, then
 * preloads dialog prefabs while advancing the loading bar. After that it asks the server for town
 * data and builds the town from the reply. Every server reply arrives in ServerConnect, is chosen
 * by its command field, and copies flags and lists into the shared static ServerData. The loading
 * screen is removed once, through checkCanFadeOut, after the town reply has landed and, if the
 * town is visible, after attendance and the prefab preload are also ready; that same moment opens
 * the attendance dialog or starts tutorial polling. Afterwards Update sends the back key to the
 * topmost popup or dialog, or to a quit prompt.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using UnityEngine;
using EVNEREN;
using HTTPREQUEST;
using System.Collections.Generic;

public class TownLoader : MonoBehaviour
{
	/// <summary>
	/// Sent to the server as isLoading with each town request: 0 until the first townload reply
	/// sets it to 1. Being static, the 1 persists when this scene is loaded again in the same run.
	/// </summary>
	public static int isLoading = 0;
	private string town_name;
	/// <summary>
	/// Resource path handed to TownManager.init. It comes from the reply's prefaburl, and the four
	/// known folder paths are expanded to the prefab inside that folder.
	/// </summary>
	private string town_prefab_url;

	private GameObject townPanel;
	private GameObject loadingPanel;
	private GameObject dialogPanel;
	private GameObject teamDialogPanel;
	private GameObject interfaceManagerObj;
	private Loading loadingClass;
	private TownManager townManager;

	private AttendanceDialog previousAttendanceDialog;

	private Transform dialogTrans;
	private Transform teamDialogTrans;
	private Transform popupTrnas;

	private bool isTutoCheckStart = false;
	/// <summary>
	/// Copied from ServerData.isAleadyLoad in Awake; when true, this loader never shows the
	/// training-complete popup.
	/// </summary>
	private bool isAleadyLoad = false;
	private JToken attendanceToken = null;
	/// <summary>
	/// Readiness flags read by checkCanFadeOut. isAttendanceLoaded is set by the attendance reply,
	/// or by requestAttendance when attendance was already viewed; isPreloadedAll is set at the end
	/// of delayPreload.
	/// </summary>
	private bool isAttendanceLoaded = false;
	private bool isOtherPlayerLoaded = false;
	/// <summary>
	/// Wait before each tutorial check tick. Awake lowers it to 0.1 so the first tick comes sooner,
	/// and tutorialCheck raises it to 0.2 after that tick.
	/// </summary>
	private float tutoDelay = 0.2f;
	/// <summary>
	/// Set at the start of delayFadeIn, before its first yield, so the fade and the attendance
	/// dialog run once even though several callbacks call checkCanFadeOut.
	/// </summary>
	private bool isFirstFadeInAppeared = false;
	private bool isPreloadedAll = false;

	/// <summary>
	/// Pause dialog opened by the back key during tutorial dialogs; while it is held, the next
	/// press closes it instead of opening another.
	/// </summary>
	private GameObject pauseDialog = null;

	void Awake()
	{
		if(ServerData.isTapjoyOn){
			TapjoyUnityManager.preLoad();
		}
		// Cleared here so checkCanFadeOut waits for this scene's own townload reply rather than a
		// flag left over from an earlier load.
		ServerData.TOWNLOADCOMPLETE = false;
		// Caches are emptied and unreferenced assets unloaded before this scene loads its own
		// prefabs.
		ResourceFactory.Clear();
		CommonPool.Clear();
		Resources.UnloadUnusedAssets();
		Screen.SetResolution (1280,720,true);
		tutoDelay = 0.1f;

		// Found in Awake because Start reads its Loading component; if the object is absent, the
		// field stays null and Start throws on it.
		loadingPanel = GameObject.Find ("LoadingPanel");
		CCLog.LogWarning("========scene load start3 " + Time.realtimeSinceStartup);
		preLoad ();
		CCLog.LogWarning("========scene load start4 "  + Time.realtimeSinceStartup);

		isAleadyLoad = ServerData.isAleadyLoad ();
	}

	/// <summary>
	/// Loads the interface, town background, character and chat prefabs through ResourceFactory
	/// early. load_Town and delayPreload later request the TOWN and Interface paths again.
	/// </summary>
	private void preLoad()
	{
		ResourceFactory.Load("prefabs/INTERFACE/Interface");
		ResourceFactory.Load("prefabs/TOWN/town_bg/TOWN");
		ResourceFactory.Load("prefabs/TOWN/town_characters/Town_Character");
		ResourceFactory.Load("prefabs/TOWN/town_characters/OtherPlayer");
		ResourceFactory.Load("prefabs/INTERFACE/ChatPanel");

	}


	void Start()
	{
		// Restores normal speed, since Time.timeScale is global and carries over between scenes.
		Time.timeScale = 1.0f;
		loadingClass = loadingPanel.GetComponentInChildren<Loading>();
		townPanel = GameObject.Find("TownPanel");
		dialogPanel = GameObject.Find("DialogPanel");
		// The panels are published through ServerData so other code can reach them; the training
		// popup test and eventAttendance read ServerData.dialogPanel.
		ServerData.dialogPanel = dialogPanel;
		ServerData.popUpPanel = GameObject.Find("PopUp");
		dialogTrans = dialogPanel.transform;
		teamDialogPanel = GameObject.Find("TeamDialogPanel");
		ServerData.teamDialogPanel = teamDialogPanel;
		teamDialogTrans = teamDialogPanel.transform;
		popupTrnas = GameObject.Find("PopUp").transform;
		// delayPreload runs the rest of the load: bundles, prefabs, the interface and then the
		// town request.
		StartCoroutine(delayPreload());
		ServerData.MISSIONLOAD = false;
		ServerData.QUESTLOAD = false;

        if (ServerData.isTapjoyOn)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so each event below fires once and
            // the stored 1 blocks later sends until the preference is cleared.
            if (PlayerPrefs.GetInt("first_town") == 0)
            {
                CCLog.Log("tapjoy / 04_게임입장");
                PlayerPrefs.SetInt("first_town", 1);
                TapjoyUnityManager.trackEvent("New User Funnel", "04_게임입장", 0);
            }

            if (PlayerPrefs.GetInt("set_userlevel") == 0)
            {
                PlayerPrefs.SetInt("set_userlevel", 1);
                TapjoyUnityManager.setUserLevel(ServerData.level);
            }

        }

	}

	/// <summary>
	/// Starts a fresh tutorialCheck one frame later through delayCheckStart.
	/// </summary>
	public void reStartTutorialCheck()
	{
		StopCoroutine (tutorialCheck ());
		StartCoroutine (delayCheckStart ());
	}

	private IEnumerator delayCheckStart()
	{
		yield return null;
		StartCoroutine (tutorialCheck ());
	}

	/// <summary>
	/// Polls only while the current tutorial step's startName contains TownLoader; otherwise it
	/// ends at once. isTutoCheckStart stays true either way, so showAttendanceDialog and
	/// attendanceCloseCallback do not start it again.
	/// </summary>
	private IEnumerator tutorialCheck()
	{
		isTutoCheckStart = true;
		TutorialModel model = TutorialManager.tutorialmanager.getTutorialModel (TutorialManager.tutorialmanager.getCurrentStepInteger ());
		if (model != null && !string.IsNullOrEmpty (model.startName) && model.startName.Contains ("TownLoader")) {
			// Runs until the object is destroyed or the coroutine is stopped. Each tick waits
			// tutoDelay (0.1 s the first time, then 0.2 s) and calls checkTutorialContents.
			while (true) {
				yield return new WaitForSeconds (tutoDelay);
				checkTutorialContents ();
				tutoDelay = 0.2f;
			}
		}
	}

	/// <summary>
	/// Advances the tutorial only when no popup or dialog is open and multi chat is off. Passing
	/// isContinuous true, as continuousCloseCallback does, suppresses the training-complete popup.
	/// </summary>
	private void checkTutorialContents(bool isContinuous = false)
	{
		if (popupTrnas.childCount < 1 && dialogTrans.childCount < 1 && !ServerData.isMultiChat) {
			// Step T18 advances only once the starter hero's matching item stack reaches 12; any
			// other step advances on each call, using this object's name.
			if (TutorialManager.tutorialmanager.getCurrentStep () == TutorialFactory.TUTORIALSTEP.T18) {
				
				// Example: a firstHero containing L010 with 12 of E2003 gives itemCount 12 and
				// sends the -itemCondition step; 11 sends nothing. A missing Hashtable key yields
				// null, so an absent item counts as 0, and a hero matching none of the four codes
				// stays at 0.
				int itemCount = 0;
				if (ServerData.firstHero.Contains ("L003")) {
					InvenItemModel invenItemModel = ServerData.myInvenHash ["E2001"] as InvenItemModel;
					if (invenItemModel != null) {
						itemCount += invenItemModel.count;
					}
				} else if (ServerData.firstHero.Contains ("L007")) {
					InvenItemModel invenItemModel = ServerData.myInvenHash ["E2001"] as InvenItemModel;
					if (invenItemModel != null) {
						itemCount += invenItemModel.count;
					}
				} else if (ServerData.firstHero.Contains ("L010")) {
					InvenItemModel invenItemModel = ServerData.myInvenHash ["E2003"] as InvenItemModel;
					if (invenItemModel != null) {
						itemCount += invenItemModel.count;
					}
				} else if (ServerData.firstHero.Contains ("L008")) {
					InvenItemModel invenItemModel = ServerData.myInvenHash ["E2004"] as InvenItemModel;
					if (invenItemModel != null) {
						itemCount += invenItemModel.count;
					}
				}

				if (itemCount >= 12) {
					ServerData.nextTutorial (this.gameObject.name + "-itemCondition");
				}
			} else {
				ServerData.nextTutorial (this.gameObject.name);
			}
		}

		// Clearing newTrainingAlert before adding the popup makes it appear once. It also waits
		// until the tutorial is complete and both the dialog and popup panels are empty.
		if (ServerData.newTrainingAlert && !isContinuous && !isAleadyLoad && TutorialManager.tutorialmanager.getTutorialComplete () && ServerData.dialogPanel.transform.childCount == 0 && ServerData.popUpPanel != null && ServerData.popUpPanel.transform.childCount == 0) {
			ServerData.newTrainingAlert = false;
			NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/TrainingCamp/trainingCompletePopup")as GameObject);
		}

	}

	/// <summary>
	/// Builds the townload request. The reply comes back to ServerConnect, whose name is passed as
	/// the callback together with this gameObject.
	/// </summary>
	private void load_TownInfo()
	{
		Hashtable arg = new Hashtable();
		arg.Add("lang", ServerData.lang);
		arg.Add("svr", ServerData.svr);
		arg.Add("platform", ServerData.platform);
		arg.Add("uid", ServerData.uid);
		arg.Add("account", ServerData.account);
		arg.Add("connectvalue", ServerData.connectValue);
		arg.Add("isLoading", isLoading);
		arg.Add("command", "townload");
		
		string urlString = JsonFx.Json.JsonWriter.Serialize(arg);
		
		HttpRequest request = new HttpRequest(HttpUrlFactory.TOWN, gameObject, urlString, 1 ,0 ,"ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// If ServerData.viewAttendance is already set, no request is made and the loader is marked
	/// attendance-ready at once; otherwise the reply reaches the attendance case of ServerConnect.
	/// </summary>
	public void requestAttendance()
	{
		if (!ServerData.viewAttendance) {
			ServerData.ServerLoading ();
			
			Hashtable arg = new Hashtable();
			arg.Add("lang", ServerData.lang);
			arg.Add("svr", ServerData.svr);
			arg.Add("platform", ServerData.platform);
			arg.Add("uid", ServerData.uid);
			arg.Add("connectvalue", ServerData.connectValue);
			arg.Add("command", "attendance");
			
			string urlString = JsonFx.Json.JsonWriter.Serialize(arg);
			
			HttpRequest request = new HttpRequest(HttpUrlFactory.TOWN, gameObject, urlString, 1 ,0 ,"ServerConnect");
			StartCoroutine(request.send());
		} else {
			isAttendanceLoaded = true;
			checkCanFadeOut ();
		}

	}

	/// <summary>
	/// Chained from the attendance reply. The continuelogindata reply stores the login reward state
	/// and refreshes the interface.
	/// </summary>
	public void requestContinueLoginData()
	{
		ServerData.ServerLoading ();
		
		Hashtable arg = new Hashtable();
		arg.Add("lang", ServerData.lang);
		arg.Add("svr", ServerData.svr);
		arg.Add("platform", ServerData.platform);
		arg.Add("uid", ServerData.uid);
		arg.Add("connectvalue", ServerData.connectValue);
		arg.Add("command", "continuelogindata");
		
		string urlString = JsonFx.Json.JsonWriter.Serialize(arg);
		
		HttpRequest request = new HttpRequest(HttpUrlFactory.TOWN, gameObject, urlString, 1 ,0 ,"ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Handles every server reply for this loader by its command field; a reply without a command
	/// matches no case and is ignored. The townload case is the main path: it builds the town,
	/// refills the inventory and flags, raises TOWNLOADCOMPLETE and calls checkCanFadeOut.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text)
	{
		string command = null;
		JToken receiveData = JsonConvert.DeserializeObject<JToken>(text);

		if (receiveData.Value<string>("command") != null)
		{
			command = receiveData.Value<string>("command");
		}

		switch (command)
		{
		case "townload":
			isLoading = 1;

			// isHalloween is true only when ishalloween is exactly the string true; a missing key
			// gives false.
			EVNEREN.ServerData.isHalloween = receiveData.Value<string>("ishalloween") != null ? receiveData.Value<string>("ishalloween").CompareTo("true") == 0 : false;

			JToken townObj = receiveData.Value<JToken>("town");
			string ct = receiveData.Value<string>("currenttown");
			// An empty or missing currenttown leaves the previous ServerData.CurrentTown in place.
			if(ct != null && ct != string.Empty)
			{
				ServerData.CurrentTown = ct;
			}

			// If prefaburl is absent, town_prefab_url keeps its earlier value, which is null on
			// the first load.
			if (townObj.Value<string>("prefaburl") != null) {
					town_prefab_url = townObj.Value<string>("prefaburl");
			}

			// Example: prefabs/TOWN/town_bg/TOWN2 becomes prefabs/TOWN/town_bg/TOWN2/TOWN2. Any
			// other path passes through unchanged.
			switch(town_prefab_url){
			case "prefabs/TOWN/town_bg/TOWN1":
				town_prefab_url = "prefabs/TOWN/town_bg/TOWN1/TOWN1";
				break;
			case "prefabs/TOWN/town_bg/TOWN2":
				town_prefab_url = "prefabs/TOWN/town_bg/TOWN2/TOWN2";
				break;
			case "prefabs/TOWN/town_bg/TOWN3":
				town_prefab_url = "prefabs/TOWN/town_bg/TOWN3/TOWN3";
				break;
			case "prefabs/TOWN/town_bg/GUILDCAMP":
				town_prefab_url = "prefabs/TOWN/town_bg/GUILDCAMP/GUILDCAMP";
				break;
			}

			load_Town(town_prefab_url, townObj);

			JArray itemlist = receiveData.Value<JArray>("itemlist");
			// The inventory is replaced wholesale on each load. Hashtable.Add throws on a repeated
			// itemid, which would end this case early with TOWNLOADCOMPLETE still false.
			ServerData.myInvenHash = new Hashtable();
			for (int i = 0; i < itemlist.Count; i++)
			{
				InvenItemModel model = new InvenItemModel(itemlist[i]);
				ServerData.myInvenHash.Add(model.itemid, model);
			}

			if (receiveData.Value<JArray>("scenarioData") != null) {
				ServerData.cutSceneData = receiveData.Value<JArray>("scenarioData");
			}

			// Newtonsoft's Value<int> returns 0 for a missing key, so each absent flag below reads
			// as false.
			if(receiveData.Value<int>("newFamilyReward") == 1)
			{
				ServerData.newFamilyReward = true;
			}
			else
			{
				ServerData.newFamilyReward = false;
			}

			if(receiveData.Value<int>("newFamilyMissionReward") == 1)
			{
				ServerData.newFamilyMissionReward = true;
			}
			else
			{
				ServerData.newFamilyMissionReward = false;
			}

			if(receiveData.Value<int>("newFriendPresent") == 1)
			{
				ServerData.newFriendPresent = true;
			}
			else
			{
				ServerData.newFriendPresent = false;
			}

			if(receiveData.Value<int>("hasNewLevelUpCash") == 1)
			{
				ServerData.newLevelUpCash = true;
			}
			else
			{
				ServerData.newLevelUpCash = false;
			}

			if(receiveData.Value<int>("hasNewLevelUpCash2") == 1)
			{
				ServerData.newLevelUpCash2 = true;
			}
			else
			{
				ServerData.newLevelUpCash2 = false;
			}

			if(receiveData.Value<int>("hasNewLevelUpCash3") == 1)
			{
				ServerData.newLevelUpCash3 = true;
			}
			else
			{
				ServerData.newLevelUpCash3 = false;
			}

			if(receiveData.Value<int>("hasNewLevelUpCash3") == 1)
			{
				ServerData.newLevelUpCash3 = true;
			}
			else
			{
				ServerData.newLevelUpCash3 = false;
			}

			if(receiveData.Value<int>("hasNewLevelUpCash4") == 1)
			{
				ServerData.newLevelUpCash4 = true;
			}
			else
			{
				ServerData.newLevelUpCash4 = false;
			}

			if(receiveData.Value<int>("hasNewLevelUpCash5") == 1)
			{
				ServerData.newLevelUpCash5 = true;
			}
			else
			{
				ServerData.newLevelUpCash5 = false;
			}

			if(receiveData.Value<int>("newrecipe") == 1)
			{
				ServerData.newRecipe = true;
			}
			else
			{
				ServerData.newRecipe = false;
			}

			// Value<bool> likewise reads a missing key as false.
			ServerData.levelupcashDisable = receiveData.Value<bool>("levelupcashDisable");
			ServerData.levelupcashDisable2 = receiveData.Value<bool>("levelupcashDisable2");
			ServerData.levelupcashDisable3 = receiveData.Value<bool>("levelupcashDisable3");
			ServerData.levelupcashDisable4 = receiveData.Value<bool>("levelupcashDisable4");
			ServerData.levelupcashDisable5 = receiveData.Value<bool>("levelupcashDisable5");
			ServerData.levelupcashPurchase1 = receiveData.Value<bool>("levelupcashPurchase1");
			ServerData.levelupcashPurchase2 = receiveData.Value<bool>("levelupcashPurchase2");
			ServerData.levelupcashPurchase3 = receiveData.Value<bool>("levelupcashPurchase3");
			ServerData.levelupcashPurchase4 = receiveData.Value<bool>("levelupcashPurchase4");
			ServerData.levelupcashPurchase5 = receiveData.Value<bool>("levelupcashPurchase5");


			ServerData.isContinueLogin = receiveData.Value<bool>("isContinueLogin");
			ServerData.isEventLogin = receiveData.Value<bool>("isEventLogin");
			ServerData.newFriendRequest = receiveData.Value<int>("newFriendRequest")==1;
			ServerData.isfamilyPackage = receiveData.Value<bool>("isfamilyPackage");
			ServerData.familyPackageType = receiveData.Value<int>("familyPackageType");
			ServerData.isMileageReward = receiveData.Value<bool>("isMileageReward");
			// Hot time state is read from the whole reply. The interface button is refreshed only
			// when the interface exists, and delayPreload creates it before sending this request.
			ServerData.setHotTime(receiveData);
			if (interfaceManagerObj != null) {
				interfaceManagerObj.GetComponent<InterfaceManager> ().checkHotTimeButton ();
			}
			ServerData.isRotationPackage = receiveData.Value<bool>("isRotationPackage");

			ServerData.isGuildAttendance = receiveData.Value<bool>("isGuildAttendance");

			// newTrainingAlert changes only when newTraining is 1; otherwise it keeps its previous
			// value.
			if(receiveData.Value<int>("newTraining") == 1)
			{
				ServerData.newTraining = true;
				if(receiveData.Value<int>("newTrainingAlert") == 1)
				{
					ServerData.newTrainingAlert=true;
				}
				else
				{
					ServerData.newTrainingAlert = false;
				}
			}
			else
			{
				ServerData.newTraining = false;
			}

			if(receiveData.Value<int>("newEncyclopedia") == 1)
			{
				ServerData.newEncyclopedia = true;
			}
			else
			{
				ServerData.newEncyclopedia = false;
			}

			if(receiveData.Value<int>("newSpecialSummon") == 1)
			{
				ServerData.newSpecialSummon = true;
			}
			else
			{
				ServerData.newSpecialSummon = false;
			}

			ServerData.isRaidboss = receiveData.Value<bool>("isRaidboss");

			ServerData.canPurchaseUpgradeStonePackage = receiveData.Value<bool>("isUpgradeStonePackage");
			ServerData.canPurchaseUpgradeStonePackage2 = receiveData.Value<bool>("isUpgradeStonePackageHard");

			ServerData.isShowWebEventButton = receiveData.Value<bool>("webevent");
			ServerData.webEventUrl = receiveData.Value<string>("webeventurl");
			ServerData.androidReview = receiveData.Value<bool>("androidReview");
			ServerData.marketUrl = receiveData.Value<string>("marketUrl");

			// TOWNLOADCOMPLETE is raised before checkCanFadeOut, so the fade and attendance dialog
			// can start within this call, before the unit, guide and rune data below are stored.
			ServerData.refreshAllIndicator();
			ServerData.TOWNLOADCOMPLETE = true;

			checkCanFadeOut();
			checkUpgradeUnit(receiveData.Value<JArray>("myUnitList"));

			GuideMissionModel guideModel = new GuideMissionModel ();
			guideModel.init (receiveData.Value<JToken>("guideObj"));

			ServerData.guideModel = guideModel;

			JArray jarray = receiveData.Value<JArray> ("runeDataList");
			// An existing rune table is cleared and reused, so other holders of that Hashtable see
			// the new contents. A repeated runeId throws on Add.
			if (ServerData.runeModelData != null) {
				ServerData.runeModelData.Clear ();
			} else {
				ServerData.runeModelData = new Hashtable ();
			}
			for (int i = 0; i < jarray.Count; i++) {
				RuneModel model1 = new RuneModel (jarray [i]);
				ServerData.runeModelData.Add (model1.runeId, model1);
			}
			break;

		// Stores the reply for showAttendanceDialog and marks attendance ready, then chains
		// requestContinueLoginData so the login reward data follows.
		case "attendance":
			ServerData.viewAttendance = true;

			ServerData.checkNewPresent(receiveData);

			attendanceToken = receiveData;

			// restartattendance re-enables continuous login on the interface, but only when the
			// interface already exists.
			if (receiveData.Value<int> ("restartattendance") == 1 && interfaceManagerObj != null) {
				ServerData.isContinueLogin = true;
				interfaceManagerObj.GetComponent<InterfaceManager> ().setcontinueloginActive ();
			}

			isAttendanceLoaded = true;
			checkCanFadeOut();

			ServerData.viewmap();
			requestContinueLoginData();
			break;

		case "continuelogindata":
			// For -1, the type is stored as -1 and both flags are cleared; any other value copies
			// the three fields from the reply.
			if (receiveData.Value<int>("continuedayType") != -1) {
				ServerData.typeLoginReward = receiveData.Value<int>("continuedayType");
				ServerData.isgetLoginReward = receiveData.Value<bool>("continuedayIsGet");
				ServerData.iscanLoginReward = receiveData.Value<bool>("continuedayIsCan");
			} else {
				ServerData.typeLoginReward = -1;
				ServerData.isgetLoginReward = false;
				ServerData.iscanLoginReward = false;
			}

			if (interfaceManagerObj != null) {
				interfaceManagerObj.GetComponent<InterfaceManager> ().refreshContinueLogin ();
			}
			break;
		}
	}

	/// <summary>
	/// Called from checkCanFadeOut when the town is visible. With check 1 and the tutorial
	/// complete, or of First_Battle type, it opens the attendance dialog; otherwise it shows the
	/// town name, runs the tutorial check and may show the training popup. A null attendanceToken,
	/// as when attendance was already viewed, gives isAttend 0 and takes the second branch.
	/// </summary>
	private void showAttendanceDialog()
	{
		ServerData.ServerLoadingDelete();	
		int isAttend = 0;
		if (attendanceToken != null) {
			isAttend = attendanceToken.Value<int>("check");
		}

		if (isAttend == 1 && (TutorialManager.tutorialmanager.getTutorialComplete () || TutorialManager.tutorialmanager.tutorialType == TutorialFactory.TUTORIALTYPE.First_Battle)) {
			ServerData.alreadyLoadRelease ();

			GameObject attendance = NGUITools.AddChild(dialogPanel, ResourceFactory.Load("prefabs/Attendance/AttendanceDialog") as GameObject); 
			previousAttendanceDialog = attendance.GetComponent<AttendanceDialog>();
			// The dialog receives this loader along with the attendance reply.
			previousAttendanceDialog.init(attendanceToken, this);

			// The login reward prefabs are loaded into ResourceFactory now, while the attendance
			// dialog is opening.
			ResourceFactory.Load ("prefabs/Retention/loginRewardDialog");
			ResourceFactory.Load ("prefabs/Retention/rewardGridItem");

			if(ServerData.isTapjoyOn)
			{
				string loginParam = TapjoyUnityManager.getLoginParameter();
				TapjoyUnityManager.trackEvent("Login", "로비진입", ServerData.level.ToString(), loginParam, 0);
			}
		} else {

			townName ();
			checkTutorialContents ();
			if (!isTutoCheckStart) {
				StartCoroutine (tutorialCheck ());

			}
			if (ServerData.newTrainingAlert && !isAleadyLoad && TutorialManager.tutorialmanager.getTutorialComplete () && ServerData.dialogPanel.transform.childCount == 0 && ServerData.popUpPanel != null && ServerData.popUpPanel.transform.childCount == 0) {
				ServerData.newTrainingAlert = false;
				NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/TrainingCamp/trainingCompletePopup")as GameObject);
			}
		}

		// Family mission completions in the attendance reply are shown as a toast in both
		// branches.
		JArray completeList = null;
		if (attendanceToken != null) {
			completeList = attendanceToken.Value<JArray> ("familycomple");
		}
		if (completeList != null) {
			MissionCompleteToastFactory.showFamillyMissionToast (completeList);
		}

	}

	/// <summary>
	/// Builds each unit from the list and computes its stats from the base table, keyed by unitId
	/// plus grade; for example, unitId A with grade 3 gives key A3. It stops at the first unit
	/// whose equipCheck is true and sets newUnitEquipCheck, which is never cleared here. A unit
	/// with no id skips the stat step.
	/// </summary>
	public void checkUpgradeUnit(JArray result)
	{
		for (int i = 0; i < result.Count; i++) {
			JToken unitlist = result [i];
			UnitCommonModel unitinfo = new UnitCommonModel ();
			unitinfo.setUnitInfo (unitlist);
			if (unitinfo.unitId != null && unitinfo.unitId.Length > 0) {
				string unitidGrade = unitinfo.unitId + unitinfo.grade;
				UnitBaseStatModel baseModel = ServerData.unitidGrade2UnitBaseStatModelHash [unitidGrade] as UnitBaseStatModel;
				AttackModelManager attack1 = new AttackModelManager (unitidGrade, null);
				unitinfo.calculateUnitStat (baseModel, attack1);
				UnitFactory.setRangeDefaultProperty (unitinfo);
			}

			if (unitlist != null && unitinfo.unitId != null && unitinfo.unitId.Length > 0 && unitinfo.equipCheck ()) {
				ServerData.newUnitEquipCheck = true;
				break;
			}
		}

		ServerData.refreshAllIndicator();
	}

	/// <summary>
	/// isOtherPlayerLoaded only appears in the log line, so this call just retries the fade check.
	/// </summary>
	public void setFirstOtherPlayerLoadComplete(){
		isOtherPlayerLoaded = true;
		checkCanFadeOut();
	}

	/// <summary>
	/// Retries the fade check until the first fade has run.
	/// </summary>
	public void townDefaultDisable(){
		if (!isFirstFadeInAppeared) {
			checkCanFadeOut ();
		}
	}

	/// <summary>
	/// Gate for removing the loading screen, called from every readiness event. With a visible town
	/// it needs the town reply, attendance and preload, then fades and opens attendance; with a
	/// hidden town the town reply alone starts the fade and no attendance dialog opens. Nothing
	/// happens before load_Town has set townManager.
	/// </summary>
	private void checkCanFadeOut(){
		CCLog.LogWarning (ServerData.TOWNLOADCOMPLETE + "," + isAttendanceLoaded + "," + isOtherPlayerLoaded + "," + isPreloadedAll);
		if (townManager != null && !isFirstFadeInAppeared) {
			if (townManager.getTownVisible ()) {
				if (ServerData.TOWNLOADCOMPLETE && isAttendanceLoaded && isPreloadedAll) {
					StartCoroutine (delayFadeIn ());
					showAttendanceDialog ();
				}

			} else {
				if (ServerData.TOWNLOADCOMPLETE) {
					StartCoroutine (delayFadeIn ());
				}
			}
		}
	}

	/// <summary>
	/// Passes isContinueLogin to the interface, then runs the tutorial check and starts polling if
	/// polling has not begun.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void attendanceCloseCallback(bool isContinueLogin)
	{
		interfaceManagerObj.GetComponent<InterfaceManager> ().continuousLoginCalledOnFirst (isContinueLogin);

		checkTutorialContents ();
		if (!isTutoCheckStart) {
			StartCoroutine (tutorialCheck ());

		}
	}

	/// <summary>
	/// ServerData.deleteItem is applied to both panels before the tutorial check, whose first test
	/// needs them empty. Passing true keeps the training popup from showing here.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void continuousCloseCallback()
	{
		ServerData.deleteItem (popupTrnas.gameObject);
		ServerData.deleteItem (dialogTrans.gameObject);

		checkTutorialContents (true);
		ServerData.packageFirstPopUpCheck ();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void eventAttendance(JArray list)
	{
		NGUITools.AddChild (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/Attendance/eventAttendanceDialog")as GameObject).GetComponent<EventAttendanceManager>().init(list);
	}

	/// <summary>
	/// Same cleanup and check as continuousCloseCallback, one frame later and without isContinuous,
	/// so the training popup may show.
	/// </summary>
	private IEnumerator delayExe()
	{
		yield return null;
		ServerData.deleteItem (popupTrnas.gameObject);
		ServerData.deleteItem (dialogTrans.gameObject);
		checkTutorialContents();
	}

	/// <summary>
	/// Needs townManager, which exists only after the townload reply.
	/// </summary>
	public void townName()
	{
		StartCoroutine (townManager.fadeFunc2 ());
	}
		

	/// <summary>
	/// Always instantiates the shared TOWN prefab under TownPanel; the town-specific url is passed
	/// on to TownManager.init.
	/// </summary>
	private void load_Town(string url, JToken obj)
	{
		GameObject townObj = NGUITools.AddChild(townPanel, ResourceFactory.Load("prefabs/TOWN/town_bg/TOWN") as GameObject);
		townManager = townObj.GetComponent<TownManager>();
		townManager.init(obj, url);
		deleteLoading();
	}


	/// <summary>
	/// Stops the current BGM and starts the town track.
	/// </summary>
	private void deleteLoading()
	{
		ServerData.stopBGM();
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/BGM_town") as AudioClip, 1);
	}



	/// <summary>
	/// Invoked by name: Update passes quit with this gameObject to the confirm and game-over
	/// dialogs, and delayPreload does the same when a bundle fails.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Back key handling, in priority order: do nothing while locked; during tutorial dialogs,
	/// toggle the pause dialog or offer to quit; otherwise close the top child of the popup, team
	/// dialog, then dialog panel; then toggle chat; finally ask to quit. Each step returns, so one
	/// press acts once.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if(ServerData.isBackKeyLock)
			{
				return;
			}

			if(ServerData.isTutorialDialog)
			{
				if(ServerData.dialogPanel.transform.childCount > 0)
				{
					if( pauseDialog != null )
					{
						pauseDialog.GetComponent<GamePauseManager>().close();
					}
					else
					{
						pauseDialog = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.LoadFromResource("gamePauseDialog")as GameObject);
					}
				}
				else
				{
					ServerData.gameOverDialog(this.gameObject, "quit", Lang.getString("CL00054", false), null, 0);
				}
				return;
			}

			if(destroyBackButton(popupTrnas))
			{
				return;
			}

			if(destroyBackButton(teamDialogTrans))
			{
				return;
			}

			if(destroyBackButton(dialogTrans))
			{
				return;
			}

			if(ServerData.ischat && chatDialog != null)
			{
				chatDialog.changeClicked();
				return;
			}
			ServerData.ConfirmDialog(this.gameObject, "quit", Lang.getString("CL00054", false), null, 0);
		}
	}

	/// <summary>
	/// Returns true whenever trans has any child, even if no message is sent, so Update stops
	/// there. Team dialogs get closeClicked, accessory dialogs get acceUpObjClose, and everything
	/// else gets close. DontRequireReceiver means a child without that method raises no error.
	/// </summary>
	private bool destroyBackButton(Transform trans)
	{
		int teamDialogCount = trans.childCount;
		if(teamDialogCount > 0)
		{
			GameObject child = null;
			// Scans from the highest index and stops at the first non-null child; with children A
			// then B, B receives the message.
			for(int i = teamDialogCount-1 ; i >= 0 ; i--){
				Transform transform = trans.GetChild (i);
				CCLog.LogWarning ("back button" + i + ":  " + transform.name);
				if(transform == null){
					continue;
				}else{
						child = transform.gameObject;
				}
				break;
			}

			if (child != null) {
				CCLog.Log("child.name : " + child.name);
				if(trans.name.Equals("TeamDialogPanel"))
					child.SendMessage("closeClicked", SendMessageOptions.DontRequireReceiver);
				else if(child.name.Contains("AcceBaseDialog"))
					child.SendMessage("acceUpObjClose", SendMessageOptions.DontRequireReceiver);
				else if(child.name.Contains("UnitAcceAddDialog"))
					child.SendMessage("acceUpObjClose", SendMessageOptions.DontRequireReceiver);
				else
					child.SendMessage("close", SendMessageOptions.DontRequireReceiver);
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Set through chatInit; Update toggles it with the back key when ServerData.ischat is set.
	/// </summary>
	public Chat chatDialog;

	public void chatInit(Chat chat){
		chatDialog = chat;
	}

	/// <summary>
	/// Sets the bar to 0.5. On Android and iOS it then unloads BATTLE bundles and loads each
	/// missing TOWN bundle from cache or download by version. Next it preloads 26 prefab paths, one
	/// per frame, moving the bar from 0.5 toward 0.9. Finally it creates the interface, sends
	/// townload and tries the fade.
	/// </summary>
	IEnumerator delayPreload()
	{
		loadingClass.setPercent(0.5f);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

			float previous = Time.realtimeSinceStartup;
			BetterList<string> townList = new BetterList<string> ();
			BetterList<string> battleList = new BetterList<string> ();
			ICollection col = ResourceFactory.getAllBundleValues ();

			string failLog = null;
			foreach (CCAssetBundle bundle in col) {
				if (bundle.loadingType == CCAssetBundle.LOADING_TYPE.BATTLE) {
					battleList.Add (bundle.bundleName);
					CCLog.LogError ("battleList : " + bundle.bundleName);
				} else if (bundle.loadingType == CCAssetBundle.LOADING_TYPE.TOWN) {
					townList.Add (bundle.bundleName);
				}
			}
			for (int i = 0; i < battleList.size; i++) {

				ResourceFactory.unloadAssetBundle (battleList [i]);

			}
			string url = HttpUrlFactory.getAssetBundleUrl ();
			for (int i = 0; i < townList.size; i++) {
				string bundleName = townList [i];				
				CCAssetBundle newBundle = ResourceFactory.getCCAssetBundle (bundleName);				
				// Bundles already holding an assetBundle are skipped. Others are fetched by name
				// under the asset bundle url and cached by version, so a different version number
				// downloads again.
				if (newBundle.assetBundle == null) {
					string path = Path.Combine (url, bundleName);
					WWW www = WWW.LoadFromCacheOrDownload (path, newBundle.version, 0);
					while (!www.isDone) {
						yield return null;
					}
					if (www.error != null) {
						CCLog.LogError (path + "  " + www.error);
						failLog = path + "\n" + www.error;
						newBundle.isDone = false;
						// The first failed download stops the rest of the town bundles. failLog is
						// shown below and loading stops there.
						break;
					} else {
						newBundle.assetBundle = www.assetBundle;
						newBundle.isDone = true;
						www.Dispose ();
					}
				}

			}
			if (failLog != null) {
				ServerData.gameOverDialog (this.gameObject, "quit", failLog, null, 0);
				yield break;
			}
			CCLog.Log ("==town bundle " + (Time.realtimeSinceStartup - previous));
		}
		System.GC.Collect();
		BetterList<string> list = new BetterList<string>();
		list.Add("prefabs/Retention/loginRewardDialog");
		list.Add("prefabs/Attendance/AttendanceDialog");
		list.Add("prefabs/Attendance/AttendItemButton");

		list.Add("prefabs/WorldMapDIalog/worldMapDialogPrefab");
		list.Add("prefabs/atlas/DialogIcon");
		list.Add("prefabs/atlas/Unit1");
		list.Add("prefabs/atlas/Unit2");
		list.Add("prefabs/atlas/Unit3");
		list.Add("prefabs/atlas/StuffItemIcon");
		list.Add("prefabs/atlas/EquipSkillIcon");
		list.Add("prefabs/atlas/AccessoryItemIcon");


		list.Add("prefabs/InvenItem/InvenItemDialog");
		list.Add("prefabs/InvenHero/InvenHeroDialog");
		list.Add("prefabs/ShopDialog/ShopDialog");
		list.Add("prefabs/INTERFACE/battleMenuDialog");

		list.Add("prefabs/MissionDialog/MissionDialog");
		list.Add("prefabs/FriendDialog/FriendDialog");
		list.Add("prefabs/BlackMarket/BlackMarketDialog");
		list.Add("prefabs/ShopDialog/RubyGrailPopUp");
		list.Add("prefabs/Retention/familyMissionDialog");

		list.Add("prefabs/EncyclopediaDialog/EncyclopediaDialog");
		list.Add("prefabs/Retention/accountRewardPrefab");

		list.Add("prefabs/INTERFACE/staminaPurchasePrefab");

		list.Add("prefabs/MessageDialog/MessageDialog");
		list.Add("prefabs/INTERFACE/AccountInfoDialog");
		list.Add("prefabs/INTERFACE/OptionInfoDialog");


		// The bar shows (i + 1) / 26 * 0.4 + 0.5, from about 0.515 at i 0 to 0.9 at i 25. It
		// updates only when elapsed time has reached 0.1 s per item; at i 10 that needs 1 s, so a
		// fast load moves the bar little.
		float startTime = Time.realtimeSinceStartup;
		for (int i = 0; i < list.size; i++) {
			ResourceFactory.preLoadAsync(list[i]);
			if (Time.realtimeSinceStartup - startTime >= 0.1f * i) {
				loadingClass.setPercent((i + 1) / (float)list.size * 0.4f + 0.5f);
			}
			yield return null;
		}

		// Set before the interface and the town request, so the townload reply alone can complete
		// the gate.
		isPreloadedAll = true;

		// Created before load_TownInfo, so ServerConnect's interface refreshes find it when the
		// reply arrives.
		interfaceManagerObj = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/INTERFACE/Interface")as GameObject);
		interfaceManagerObj.name = "Interface";

		load_TownInfo();

		checkCanFadeOut();
	}

	/// <summary>
	/// Marks the fade as done before any yield and sets the bar to 0.9, then waits 0.2 s and
	/// removes the loading panel. It creates the shared game center manager once, authenticates,
	/// and after another second runs the package popup check.
	/// </summary>
	private IEnumerator delayFadeIn()
	{
		if(ServerData.isTapjoyOn){
			if(ServerData.isLoginPlacementOn)
			{
				ServerData.isLoginPlacementOn = false;
				if(ServerData.loginType != null && ServerData.loginType.Equals("guest"))
				{
					TapjoyUnityManager.showPlacement("GuestLogin");
				}

			}
			TapjoyUnityManager.showPlacement("EnterLobby");
		}
		isFirstFadeInAppeared = true;
		if (loadingPanel != null && loadingClass != null) {
			loadingClass.setPercent(0.9f);

		}

		yield return new WaitForSeconds (0.2f);

		if (loadingPanel != null) {
			ServerData.deleteLoadingItem (loadingPanel);
		}
		if (ServerData.gameCenterMgr == null) {
			// Created only when ServerData holds none, so later town loads reuse it.
			GameObject tmp = new GameObject ("GameCenterUtilManager", typeof(GameCenterUtilManager));
			ServerData.gameCenterMgr = tmp.GetComponent<GameCenterUtilManager> ();
		}
		ServerData.gameCenterMgr.authenticate ();
		yield return new WaitForSeconds (1f);
		ServerData.packageFirstPopUpCheck ();
	}

	/// <summary>
	/// Only records in ServerData that the town map has been instantiated; the passed object is not
	/// kept.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void mapInstantiateCallback(GameObject instantiatedMapObj)
	{
		ServerData.isTownMapLoadComplete = true;
	}
}
