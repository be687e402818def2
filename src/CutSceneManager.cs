/*
 * Plays a scripted Unity cut scene: a JSON array of steps is taken from ServerData, from a server
 * "getdata" reply or from townInit, turned into CutSceneModel entries by cutSceneSet, and run one
 * at a time by the progress coroutine, which hands each entry to modelFunc. modelFunc builds and
 * drives the map, units, effects, dialog, sounds and camera, and keeps units, effects and sounds
 * in collections that later steps look up by key. When the game tables are still empty, Awake
 * first passes this object to CompressionManager for language data and then metadata; the public
 * setters take the unpacked text, and the check methods parse it once every needed string is
 * present. Dialog steps wait for a click or an automatic advance, and other steps wait their own
 * delay. When the list runs out or the player skips, currentType picks what follows: town, battle,
 * the tutorial, a reward request or the stage clear dialog.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using JsonFx.Json;
using System;
using System.IO;
using System.Collections.Generic;
using Beebyte.Obfuscator;

[Skip]
public class CutSceneManager : MonoBehaviour {

	/// <summary>
	/// Kind of cut scene, copied from ServerData in Awake or set to TOWN by townInit; it chooses
	/// what happens after the last step or a skip.
	/// </summary>
	public enum CUTSCENETYPE{
		STAGESTART
		, STAGEEND
		, TOWN
		, ENCYCLOPEDIAREWARD
		, ENCYCLOPEDIAREPLAY
		, INTRO
		, INTROEND
	};
	/// <summary>
	/// Language picked in the inspector; getLangData maps it to the ServerData.lang code used in
	/// server requests.
	/// </summary>
	public enum LANGTYPE{
		KO
		, EN
	};
	
	CUTSCENETYPE currentType;

	public LANGTYPE langType;
    public string csvHashValue;    
	/// <summary>
	/// Passed to the attack model parser in checkDownloadComplete; nothing in this class changes it
	/// from "0".
	/// </summary>
	private string serverVersion = "0";
	private string serverLangVersion = "0";
	private string langFileName = string.Empty;
	/// <summary>
	/// Maps each step's soundKey to the AudioSource made by a "soundadd" step, so "soundoff" and
	/// "soundon" can find it and skipExe can destroy it.
	/// </summary>
	Hashtable soundList = new Hashtable();
	
    JArray cutSceneData;
    CutSceneModel[] modelList;
    /// <summary>
    /// Units created by "unitadd" steps; findUnit searches it by unique key, and pause and resume
    /// walk it whenever a dialog opens or closes.
    /// </summary>
    BetterList<CutSceneUnitManager> unitList;
	/// <summary>
	/// Effect objects created by "effect" steps, searched by findEffect through each object's
	/// CutSceneEffectManager key.
	/// </summary>
	public BetterList<GameObject> effectList;

    Camera mainCamera;
    Camera unitCamera;
	/// <summary>
	/// Main camera local Y after the last map step (or in Awake); tweenCameraZoomInAndOut measures
	/// its Y offset from here.
	/// </summary>
	float mainCameraBaseY;
	/// <summary>
	/// X rotation set by the last map step; the zoom code uses it to pick the unit-container factor
	/// (12 gives 310, 10 gives 400, any other value gives no offset).
	/// </summary>
	float currentBackGroundRotation;	
	
    CutSceneModel currentModel;
    /// <summary>
    /// One-based index of the next model to run: cutSceneSet sets it to 1, and progress reads
    /// modelList[currentStep - 1] before incrementing.
    /// </summary>
    int currentStep = 0;
	
    GameObject unitcontainer;
	GameObject unitskillcontainer;
	
	GameObject dialogPanel;
	GameObject popUp;
	
	GameObject mapObj;
	
	CutSceneDialogManager cutsceneDialog;
	
	int testSceneId = 0;
	string atkdataString;
	string itemdataString;
	string unitdataString;
	string weaponenchantdataString;
	string bufdataString;
	string unitpassiveString;
	string contentdescString;
	string clientString;
	string csvString;
	string tableString;
	
	CompressionManager comp;

    public string scenarioid;
    public int testUserNum;
	
	/// <summary>
	/// Camera speed set by each map step; Update multiplies it by deltaTime when panning, and the
	/// zoom code divides the unit offset by it.
	/// </summary>
	float defaultCameraMoveSpeed = 10f;

	Transform cameraTrans;
	Vector3 back = Vector3.zero;
	/// <summary>
	/// World-space axes of the camera, recomputed after each map step positions and rotates it.
	/// </summary>
	Vector3 right = Vector3.zero;
	Vector3 up = Vector3.zero;
	
	/// <summary>
	/// Speed factor from the last "cameramove" step; it scales both the scroll and the camera pan
	/// in Update.
	/// </summary>
	float movingDelta = 1;
	/// <summary>
	/// Converts a field-of-view change into a main camera Y change in tweenCameraZoomInAndOut; each
	/// map step sets it.
	/// </summary>
	float bgZoomModifier;
	
	/// <summary>
	/// True only while a dialog step is waiting for the player, so a click advances exactly once.
	/// </summary>
	bool clickedEvent;
	
	Transform battleScrollTran;
	/// <summary>
	/// Set by a "cameramove" step and cleared by Update once the scroll reaches cameraTargetX.
	/// </summary>
	bool cameraMove;
	float cameraTargetX;
	
	/// <summary>
	/// Set in Awake when the tables are already loaded, so Start runs delayStart instead of the
	/// download chain.
	/// </summary>
	bool isCallDelayStart;
	
	/// <summary>
	/// Once set by skip, progress does nothing, so steps already waiting stop advancing.
	/// </summary>
	bool isSkip;
	/// <summary>
	/// Becomes true one second after delayStart begins the scene; skip and the normal end of
	/// progress clear it so the ending runs only once.
	/// </summary>
	bool canSkipClicked;
	
	GameObject skipButton;
	UILabel skipButtonLabel;
	
	/// <summary>
	/// Field of view for the current map: 15 by default, smaller for the town maps; zoom scales
	/// relative to it.
	/// </summary>
	float fieldOfView;
	/// <summary>
	/// Multiplier for camera shake: 1 for stage maps, 50 for the town and guild camp maps.
	/// </summary>
	float quakeValue;

	bool isDoubleSpeed;
	GameObject doubleSpeedActive;
	
	GameObject soundSourceObj;
	
	/// <summary>
	/// Set at the end of delayPreloadAsset; delayStart polls it every frame before starting the
	/// scene.
	/// </summary>
	bool isPreloadComplete;
	
	
	/// <summary>
	/// Set once the stage clear dialog is shown; it changes what Escape does in Update.
	/// </summary>
	bool isBackButton;
	GameObject pauseDialog;
	
	GameObject loadingitem;
	GameObject testSkipObj;

	/// <summary>
	/// Press handler for temporary fast play: raises Time.timeScale to 1.7 only when it is below
	/// that, and tells an active dialog to refresh its speed.
	/// </summary>
	public void onPress(){		
		if(Time.timeScale < 1.7f){
			isDoubleSpeed = true;
			Time.timeScale = 1.7f;
			if(cutsceneDialog != null && cutsceneDialog.gameObject != null && cutsceneDialog.gameObject.activeInHierarchy){
				cutsceneDialog.refreshSpeed();
			}
		}
	}
	
	/// <summary>
	/// Release handler: falls back to normal speed only when the toggled double-speed mode (shown
	/// by doubleSpeedActive) is off, so a held press never cancels the toggle.
	/// </summary>
	public void onRelease(){
		if(!doubleSpeedActive.activeSelf)
		{
			isDoubleSpeed = false;
			Time.timeScale = 1f;
			if(cutsceneDialog != null && cutsceneDialog.gameObject != null && cutsceneDialog.gameObject.activeInHierarchy){
				cutsceneDialog.refreshSpeed();
			}
		}

	}
	
	/// <summary>
	/// Toggles double speed, updates the indicator and "x1"/"x2" label, and stores the choice in
	/// PlayerPrefs under a key that includes the user id, so delayStart can restore it next time.
	/// </summary>
	public void setDoubleSpeed(){
		if( isDoubleSpeed ){
			isDoubleSpeed = false;
			Time.timeScale = 1f;
			doubleSpeedActive.SetActive(false);
			if(skipButtonLabel != null){
				skipButtonLabel.text = "x1";
			}
			PlayerPrefs.SetInt("scenario_double_speed"+EVNEREN.ServerData.uid, 0);
        }
		else{
			isDoubleSpeed = true;
			Time.timeScale = 1.7f;
			doubleSpeedActive.SetActive(true);
			if(skipButtonLabel != null){
				skipButtonLabel.text = "x2";
			}
			PlayerPrefs.SetInt("scenario_double_speed"+EVNEREN.ServerData.uid, 1);
		}
		if(cutsceneDialog != null && cutsceneDialog.gameObject != null && cutsceneDialog.gameObject.activeInHierarchy){
			cutsceneDialog.refreshSpeed();
		}
	}
	
	public bool getIsDoubleSpeed(){
		return isDoubleSpeed;
	}

	/// <summary>
	/// The setters below store unpacked text for checkDownloadLang and checkDownloadComplete; none
	/// of them starts parsing.
	/// </summary>
	public void setTableString(string txt){
		tableString = txt;
	}

	public void setCsvString(string txt){
		csvString = txt;
	}

	public void setClientString(string txt){
		clientString = txt;
	}

	public void setatkdataString(string txt){
		atkdataString = txt;
	}

	public void setitemdataString(string txt){
		itemdataString = txt;
	}

	public void setunitdataString(string txt){
		unitdataString = txt;
	}

	public void setweaponenchantdataString(string txt){
		weaponenchantdataString = txt;
	}

	public void setbufdataString(string txt){
		bufdataString = txt;
	}

	public void setunitpassiveString(string txt){
		unitpassiveString = txt;
	}

	public void setcontentdescString(string txt){
		contentdescString = txt;
	}

	/// <summary>
	/// Second stage of the table load, started by checkDownloadLang after the language files are
	/// parsed.
	/// </summary>
	void requestMetaData(){
		StartCoroutine(unZipData());
	}

	void metadataErrorPopUp(){
		ServerData.ServerLoadingDelete();
		ServerData.UserNotifyDialog(Lang.getFixedString("WINGS01511"), null, null);
	}

	/// <summary>
	/// Waits one frame, adds a CompressionManager if none exists yet, and starts the cut scene
	/// metadata unpack from the "csvFile" archive in persistent data, passing this object along.
	/// </summary>
	IEnumerator unZipData(){
		yield return null;
		if(comp == null){
			comp = this.gameObject.AddComponent<CompressionManager>();
		}
		StartCoroutine(comp.unZipStepCutScene(Application.persistentDataPath + "/csvFile", Application.persistentDataPath + "/", this));
	}

	/// <summary>
	/// Runs only when all seven metadata strings are non-null, so it can be called after each one
	/// arrives; the first call with everything present parses the tables and then starts the scene
	/// from cached data or asks the server for it.
	/// </summary>
	public void checkDownloadComplete(){
		if(atkdataString != null && itemdataString != null && unitdataString != null && weaponenchantdataString != null && bufdataString != null && unitpassiveString != null && contentdescString != null){
			FileDecryptManager decryptManager = new FileDecryptManager();
			decryptManager.parseToAttackModel(atkdataString, serverVersion);
			decryptManager.parseToBaseItemModel(itemdataString);
			decryptManager.parseToBaseStatModel(unitdataString);
			decryptManager.parseToBufCompnentData(bufdataString);
			decryptManager.parseToPassiveBufModel(unitpassiveString);
			decryptManager.parseToMarkItemModel(weaponenchantdataString);
			decryptManager.parseToContentDesc(contentdescString);
			if(cutSceneData != null){
				cutSceneSet();
			}else{
				getinfo();
			}
		}
	}

    /// <summary>
    /// Background music stops first; when Awake found the tables already loaded, delayStart begins
    /// the scene, otherwise the download chain starts it.
    /// </summary>
    void Start()
    {
		EVNEREN.ServerData.stopBGM();
        if(isCallDelayStart){
            StartCoroutine(this.delayStart());
        }

    }



	/// <summary>
	/// Waits for asset preloading, starts the scene, and lets two frames pass before removing the
	/// loading overlay.
	/// </summary>
	IEnumerator delayStart(){
		while(!isPreloadComplete){
			CCLog.Log("preload not complete");
			yield return null;
		}
        cutSceneSet();
		yield return null;
		yield return null;

		EVNEREN.ServerData.deleteCutSceneLoading();
		// The skip button appears a second later; canSkipClicked is set only here, so skipping is
		// impossible before it.
		yield return new WaitForSeconds(1.0f);
		if(skipButton != null){
			skipButton.SetActive(true);
			canSkipClicked = true;
			// Restores the double speed choice saved by setDoubleSpeed; a missing key reads as 0
			// and leaves normal speed.
			int check = PlayerPrefs.GetInt("scenario_double_speed"+EVNEREN.ServerData.uid);
			if( check == 1 ){
				isDoubleSpeed = true;
				Time.timeScale = 1.7f;
				doubleSpeedActive.SetActive(true);
				if(skipButtonLabel != null){
					skipButtonLabel.text = "x2";
				}
			}
		}
		
	}

    /// <summary>
    /// Asks the scenario endpoint for this scenarioid's steps; the reply arrives in ServerConnect
    /// under "getdata".
    /// </summary>
    void getinfo()
    {
		Hashtable hashTable = new Hashtable();
        hashTable.Add("lang", ServerData.lang);
        hashTable.Add("svr", ServerData.svr);
        hashTable.Add("platform", ServerData.platform);
        hashTable.Add("uid", ServerData.uid);
        hashTable.Add("scenarioid", scenarioid);
        hashTable.Add("testUserNum",testUserNum);
        hashTable.Add("command","getdata");

        string sendData = JsonWriter.Serialize(hashTable);
        HTTPREQUEST.HttpRequest http = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SCENARIO, this.gameObject, sendData, 1, 0, "ServerConnect");
        StartCoroutine(http.send());
    }

    /// <summary>
    /// Posts the encyclopedia reward claim for ServerData.encyclopediRewardNum; ServerConnect
    /// handles the "encyclopediareward" or "rewardError" reply.
    /// </summary>
    void reward()
    {
        Hashtable hashTable = new Hashtable();

        hashTable.Add("lang", ServerData.lang);
        hashTable.Add("svr", ServerData.svr);
        hashTable.Add("platform", ServerData.platform);
        hashTable.Add("uid", ServerData.uid);
        hashTable.Add("num", ServerData.encyclopediRewardNum);
        hashTable.Add("command", "encyclopediareward");

        string sendData = JsonWriter.Serialize(hashTable);
        HTTPREQUEST.HttpRequest http = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, this.gameObject, sendData, 1, 0, "ServerConnect");
        StartCoroutine(http.send());

    }


    #region ServerConnect

    /// <summary>
    /// The HTTP requests built in this class receive this method's name as the string
    /// "ServerConnect", so the name must stay as it is.
    /// </summary>
    [SkipRename]
    void ServerConnect(string text)
    {
        string command;

		// Replies are JSON objects whose "command" field chooses the branch; an unknown command is
		// ignored.
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");
		switch (command)
		{
			case "getdata":
				cutSceneData = result.Value<JArray>("data");
				cutSceneSet();
				break;
            // Shows the reward toast, copies the new cash total into ServerData, records the
            // currency event if analytics is on, and goes to town after the two seconds in
            // delayTown.
            case "encyclopediareward":
                    JToken resultObject = result.Value<JToken>("rewardtoast");
                    ServerData.showRewardToast(resultObject, null);
                    StartCoroutine(delayTown());
                    ServerData.cash = resultObject.Value<int>("cash");
                    ServerData.refreshGoldNCash();
                    if( ServerData.isTapjoyOn ){                                    
                        TapjoyUnityManager.trackEvent("Currency", "루비", "에피소드", TapjoyUnityManager.getCashParameter(result.Value<JToken>("tapjoycashdata")), 0);
                    }
                break;
		    case "rewardError":
			    goTown();
                break;
            case "notice":
				ServerData.showToast(result.Value<string>("msg"), false);
                break;
		}
    }

    
	#endregion


	/// <summary>
	/// Advances only when a dialog step is waiting and double speed is off; in double speed the
	/// dialog advances itself through autoNextCallback.
	/// </summary>
	public void dialogClicked() {
        if (clickedEvent && !isDoubleSpeed)
		{
            clickedEvent = false;
            StartCoroutine(progress());
        }

    }

    /// <summary>
    /// Starts the next step without checking clickedEvent, for a dialog that advances on its own.
    /// </summary>
    public void autoNextCallback() 
	{
        StartCoroutine(progress());
    }

	/// <summary>
	/// Asks the player to confirm; the dialog is given this object and the name "skip" of the
	/// method below.
	/// </summary>
	public void skipPopUp(){
		ServerData.ConfirmDialog(this.gameObject, "skip", Lang.getString("CL00461", false),null,0);
	}

    /// <summary>
    /// Accepted only once and only after delayStart enabled skipping; isSkip makes any pending
    /// progress call do nothing.
    /// </summary>
    private void skip()
    {
		if(canSkipClicked){
			canSkipClicked = false;
			isSkip = true;
			StopCoroutine("progress");
			StartCoroutine(skipExe());
		}
    }
	
	/// <summary>
	/// Ends the scene at once: same endings as the end of progress, but modelList is dropped and
	/// every sound from soundList is destroyed first.
	/// </summary>
	IEnumerator skipExe(){
		yield return null;
		skipButton.SetActive(false);
		testSkipObj.SetActive(false);

        modelList = null;
		ServerData.cutSceneData = null;


		// A dialog still showing is hidden and the units it paused are resumed.
		if(cutsceneDialog != null && cutsceneDialog.gameObject.activeSelf)
		{
			cutsceneDialog.hideDialog();
			resume();
		}
		yield return null;

		ICollection collection = soundList.Keys;
		foreach (string key in collection)
		{
			AudioSource model = soundList[key] as AudioSource;
			if(model != null)
			{
				Destroy(model);
			}
		}
		// Each branch matches the one at the end of progress; only STAGESTART loads battle without
		// the half-second wait, and INTRO skips its wait here because isSkip is always true.
		if(currentType == CUTSCENETYPE.TOWN){
			yield return new WaitForSeconds(0.5f);
			ServerData.townCutScene = false;
			goTown();
		}
		else if(currentType == CUTSCENETYPE.STAGESTART)
		{
			JToken stageLoadedData = ServerData.stageLoadedData;
			string stageName = Lang.getString(stageLoadedData.Value<string>("stagename"), false);
			string narrationString = Lang.getString(stageLoadedData.Value<string>("stagelabel"), false);
			
			GameObject loadingPanel = GameObject.Find("LoadingPanel");
			EVNEREN.ServerData.deleteLoadingItem(loadingPanel);
			
			GameObject narrDialog = NGUITools.AddChild(loadingPanel, ResourceFactory.Load("prefabs/Common/battleNarrationPrefab") as GameObject);
			BattleNarrationManager narrationManager = narrDialog.GetComponent<BattleNarrationManager>();
			narrationManager.initLabel(stageName, narrationString);

            StartCoroutine(loadBattleSceneNextFrame());
		}
	    else if(currentType == CUTSCENETYPE.ENCYCLOPEDIAREWARD) {
			yield return new WaitForSeconds(0.5f);
            ServerData.ENCYCLOPEDIALOAD = true;
            reward();
        }
		else if(currentType == CUTSCENETYPE.ENCYCLOPEDIAREPLAY) {
			yield return new WaitForSeconds(0.5f);
			ServerData.ENCYCLOPEDIALOAD = true;
			goTown();
        }
		else if(currentType == CUTSCENETYPE.INTRO) {
		    if(!isSkip){
				yield return new WaitForSeconds(0.5f);
			}
			EVNEREN.ServerData.showTitleLogo();
			EVNEREN.ServerData.SKILLTUTORIALCHECK = true;
			StartCoroutine(delayTutorial());
		}
		else if(currentType == CUTSCENETYPE.INTROEND) {
			yield return new WaitForSeconds(0.5f);
			goTown();
		}
		else 
		{
			yield return new WaitForSeconds(0.5f);
			
			GameObject loadingPanel = GameObject.Find("LoadingPanel");
			Transform completeDlg = loadingPanel.transform.FindChild("StageclearDialog");
			
			// The stage clear dialog from the loading panel is moved into the dialog panel; its
			// buttons are disabled when a town cut scene is queued.
			if(completeDlg != null){
				completeDlg.transform.parent = dialogPanel.transform;
				completeDlg.gameObject.SetActive(true);
				bool buttonSet = true;
				if(ServerData.townCutSceneData != null){
					buttonSet = false;
				}
				completeDlg.GetComponent<StageCompleteDialog>().cutSceneInit(buttonSet);
				isBackButton = true;
			}else{
				CCLog.Log("not exist complete dialog");
			}
			
		}
		// Double speed must not carry into the next scene.
		Time.timeScale = 1.0f;
		
	}
	
    /// <summary>
    /// Runs one step: fetches the model at currentStep, executes it through modelFunc, then waits;
    /// for example with three models, calls run index 0, 1 and 2, and the fourth call sees
    /// currentStep 4 greater than 3 and takes the ending branch.
    /// </summary>
    IEnumerator progress() 
	{
		if(!isSkip){
			if (this.modelList != null && modelList.Length > 0 && this.currentStep <= modelList.Length) {
				this.currentModel = this.modelList[this.currentStep - 1];
				this.currentStep += 1;
				
				modelFunc(currentModel);
				// A dialog step stops the chain: after half a second the dialog waits for
				// dialogClicked, or in double speed is told to advance itself.
				if (currentModel.actiontype.CompareTo ( "dialog") == 0) {
					yield return new WaitForSeconds(0.5f);
					if( isDoubleSpeed && cutsceneDialog != null && cutsceneDialog.gameObject.activeInHierarchy){
						cutsceneDialog.setAutoNextClick();
					}
					clickedEvent = true;
				} else {
					clickedEvent = false;
					if(this.currentModel.nexttime > 0)
					{
						yield return new WaitForSeconds(this.currentModel.nexttime);
					}
					StartCoroutine(this.progress());
				}
			} else {
				skipButton.SetActive(false);
				testSkipObj.SetActive(false);
				ServerData.cutSceneData = null;
				
				if(cutsceneDialog != null && cutsceneDialog.gameObject.activeSelf)
				{
					cutsceneDialog.hideDialog();
					resume();
				}
				// Cleared so a skip pressed during the ending cannot run skipExe as well.
				canSkipClicked = false;
				yield return null;
				if(currentType == CUTSCENETYPE.TOWN){
					yield return new WaitForSeconds(0.5f);
					ServerData.townCutScene = false;
					goTown();
				}
				else if(currentType == CUTSCENETYPE.STAGESTART)
				{
					JToken stageLoadedData = ServerData.stageLoadedData;
					string stageName = Lang.getString(stageLoadedData.Value<string>("stagename"), false);
					string narrationString = Lang.getString(stageLoadedData.Value<string>("stagelabel"), false);
					
					GameObject loadingPanel = GameObject.Find("LoadingPanel");
					EVNEREN.ServerData.deleteLoadingItem(loadingPanel);
					
					GameObject narrDialog = NGUITools.AddChild(loadingPanel, ResourceFactory.Load("prefabs/Common/battleNarrationPrefab") as GameObject);
					BattleNarrationManager narrationManager = narrDialog.GetComponent<BattleNarrationManager>();
					narrationManager.initLabel(stageName, narrationString);

                    StartCoroutine(loadBattleSceneNextFrame());
				}
			    else if(currentType == CUTSCENETYPE.ENCYCLOPEDIAREWARD) {
					yield return new WaitForSeconds(0.5f);
                    ServerData.ENCYCLOPEDIALOAD = true;
                    reward();
                }
				else if(currentType == CUTSCENETYPE.ENCYCLOPEDIAREPLAY) {
					yield return new WaitForSeconds(0.5f);
                    ServerData.ENCYCLOPEDIALOAD = true;
                    goTown();
                }
				else if(currentType == CUTSCENETYPE.INTRO) {
				    if(!isSkip){
				        yield return new WaitForSeconds(0.5f);
				    }
				    EVNEREN.ServerData.showTitleLogo();
				    EVNEREN.ServerData.SKILLTUTORIALCHECK = true;
				    StartCoroutine(delayTutorial());
				}
				else if(currentType == CUTSCENETYPE.INTROEND) {
				    yield return new WaitForSeconds(0.5f);
				    goTown();
				}
				else 
				{
					yield return new WaitForSeconds(0.5f);
					
					GameObject loadingPanel = GameObject.Find("LoadingPanel");
					Transform completeDlg = loadingPanel.transform.FindChild("StageclearDialog");
					
					if(completeDlg != null){
						completeDlg.transform.parent = dialogPanel.transform;
						completeDlg.gameObject.SetActive(true);
						bool buttonSet = true;
						if(ServerData.townCutSceneData != null){
							buttonSet = false;
						}
						completeDlg.GetComponent<StageCompleteDialog>().cutSceneInit(buttonSet);
                        isBackButton = true;
					}else{
						CCLog.Log("not exist complete dialog");
					}
					
				}
				Time.timeScale = 1.0f;
			}
		}
    }

    
    
    /// <summary>
    /// Lets two frames pass so the narration panel the caller just added can appear before the
    /// blocking scene load.
    /// </summary>
    IEnumerator loadBattleSceneNextFrame() {
        yield return null;
        yield return null;
        // A path selection made for another stage is cleared before entering battle.
        if (ServerData.PATHLOAD && ServerData.selectPathStageNum != ServerData.currentStageNum) {
            ServerData.PATHLOAD = false;
            ServerData.selectPathStageNum = 0;
            ServerData.selectPathUnitId = 0;
            ServerData.selectPathItemid = null;
        }
	    Application.LoadLevel("battle");
    }

	/// <summary>
	/// Receives the map object once the asynchronous load started in the "map" step finishes; the
	/// next "map" step destroys it.
	/// </summary>
	[SkipRename]
	public void mapInstantiateCallback(GameObject instantiatedMapObj) {
		mapObj = instantiatedMapObj;
	}
    /// <summary>
    /// Carries out one step by its actiontype; steps aimed at a unit or effect look it up by key
    /// and only log or do nothing when it is missing, and an unknown actiontype is only logged.
    /// </summary>
    void modelFunc(CutSceneModel model) {
        switch (model.actiontype) {
            case "map":
                if (mapObj != null) {
                    Destroy(mapObj);
                }

				// Each map step resets field of view to 15 and shake to 1 before its branch
				// changes them.
				string mapPath = string.Empty;
				Vector3 mainCameraPosition = Vector3.zero;
				Vector3 rotation = Vector3.zero;
				this.fieldOfView = 15f;
                this.quakeValue = 1.0f;
                // Branches are tried in order and the first match wins, so a name containing
                // "newstage1" takes this branch even if it also contains a later pattern.
                if (model.mapPrefab.Contains("newstage1")) {
				    mainCameraPosition = new Vector3(38f, 23f, -70f);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 10f;
					bgZoomModifier = 0.3f;
					mapPath = "prefabs/battle/stagebg/stage1/" + model.mapPrefab;
                }
                else if (model.mapPrefab.Contains("newstage2")) {
					mainCameraPosition = new Vector3(11f, 0.2f, 0f);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 2.85f;
					bgZoomModifier = 0.1766f;
					mapPath = "prefabs/battle/stagebg/stage2/" + model.mapPrefab;
				}
				else if (model.mapPrefab.Contains("newstage3")) {
					mainCameraPosition = new Vector3(15f, 0f, 0f);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 2.6f;
					bgZoomModifier = 0.11f;
					mapPath = "prefabs/battle/stagebg/stage3/" + model.mapPrefab;
				}
				else if (model.mapPrefab.Contains("newstage4")) {
					mainCameraPosition = new Vector3(16f, 0f, 0f);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.13f;
					mapPath = "prefabs/battle/stagebg/stage4/" + model.mapPrefab;
				}
				else if (model.mapPrefab.Contains("newstage5")) {
					mainCameraPosition = new Vector3(8f, 0f, 0f);
				    rotation = new Vector3(10f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.08f;
					mapPath = "prefabs/battle/stagebg/stage5/" + model.mapPrefab;
				}
				else if (model.mapPrefab.Contains("newstage6")) {
					mainCameraPosition = new Vector3(7f, 0f, 0f);
				    rotation = new Vector3(10f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.1f;
					mapPath = "prefabs/battle/stagebg/stage6/" + model.mapPrefab;
				}
				else if (model.mapPrefab.Contains("newstage7")) {
					mainCameraPosition = new Vector3(8f, 0f, 0f);
				    rotation = new Vector3(10f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.08f;
					mapPath = "prefabs/battle/stagebg/stage7/" + model.mapPrefab;
				}
				else if (model.mapPrefab.Contains("newstage8")) {
					mainCameraPosition = new Vector3(8f, 0f, 0f);
				    rotation = new Vector3(10f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.08f;
					mapPath = "prefabs/battle/stagebg/stage8/" + model.mapPrefab;
				}
                else if (model.mapPrefab.Contains("newstage9")) {
					mainCameraPosition = new Vector3(58f, 0f, 0f);
				    rotation = new Vector3(10f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.08f;
					mapPath = "prefabs/battle/stagebg/stage9/" + model.mapPrefab;
				}
				else if(model.mapPrefab.Contains("GUILDCAMP"))
				{
					// The guild camp reuses the stage6 folder here, but the TOWN/GUILDCAMP check
					// below replaces this path.
					mainCameraPosition = new Vector3(600f, 300f, -600f);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 170f;
					bgZoomModifier = 0.08f;
					quakeValue = 50.0f;
					mapPath = "prefabs/battle/stagebg/stage6/" + model.mapPrefab;				
				}
				else if(model.mapPrefab.Contains("TOWN1"))
				{
					
					mainCamera.nearClipPlane = 0.3f;
					mainCamera.farClipPlane = 20000f;
					
					mainCameraPosition = new Vector3(0, 600, -3043);
				    rotation = new Vector3(10f,0,0);
					defaultCameraMoveSpeed = 170f;
					bgZoomModifier = 0.08f;
					fieldOfView = 8f;
					quakeValue = 50.0f;
				}
				else if(model.mapPrefab.Contains("TOWN2"))
				{
					
					mainCamera.nearClipPlane = 0.3f;
					mainCamera.farClipPlane = 20000f;
					
					mainCameraPosition = new Vector3(-1000f, 0f, -3390);
				    rotation = new Vector3(0f, 0, 0);
					defaultCameraMoveSpeed = 170f;
					bgZoomModifier = 0.08f;
					fieldOfView = 8f;
					quakeValue = 50.0f;
				}
				else if(model.mapPrefab.Contains("TOWN3"))
				{
					
					mainCamera.nearClipPlane = 0.3f;
					mainCamera.farClipPlane = 20000f;
					
					mainCameraPosition = new Vector3(0f, 539f, -5757f);
				    rotation = new Vector3(0f, 0, 0);
					defaultCameraMoveSpeed = 170f;
					bgZoomModifier = 0.08f;
					fieldOfView = 6f;
					quakeValue = 50.0f;
				}
				else if(model.mapPrefab.Contains("pvp_event"))
				{
					mainCameraPosition = new Vector3(45f, 0, 0);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 2.7f;
					bgZoomModifier = 0.07f;
					mapPath = "prefabs/battle/stagebg/pvp_event/" + model.mapPrefab;
				}
				else//develop test map
				{
					// Unmatched names keep the stage1 camera values and an empty path unless they
					// contain "GUILDCAMP" or "TOWN".
					mainCameraPosition = new Vector3(38f, 23f, -70f);
				    rotation = new Vector3(12f,0,0);
					defaultCameraMoveSpeed = 10f;
					bgZoomModifier = 0.3f;
				}
				
				
				// Town and guild camp maps load from a folder named after the prefab, for example
				// "TOWN2" becomes "prefabs/TOWN/town_bg/TOWN2/TOWN2".
				if(model.mapPrefab.Contains("GUILDCAMP") || model.mapPrefab.Contains("TOWN"))
				{
					mapPath = "prefabs/TOWN/town_bg/" + model.mapPrefab + "/"+ model.mapPrefab;
				}
				
				// The map loads asynchronously and comes back through mapInstantiateCallback; the
				// camera is set up now without waiting for it.
				ResourceFactory.instantiateAsyncBgMap(mapPath, this.gameObject);
			
		        currentBackGroundRotation = rotation.x;
				cameraTrans.localPosition = mainCameraPosition;
				cameraTrans.localRotation = Quaternion.Euler(rotation);
	
				back = cameraTrans.TransformDirection(Vector3.back);
				right = cameraTrans.TransformDirection(Vector3.right);
				up = cameraTrans.TransformDirection(Vector3.up);
				
				cameraTrans.GetComponent<Camera>().fieldOfView = fieldOfView;
			
				// Taken after positioning so later zooms measure from this map's camera height.
				mainCameraBaseY = mainCamera.transform.localPosition.y;
		        break;
            case "unitadd":
                GameObject tmpCharacterObj = null;
				// "hero" uses the player's first hero prefab, "littlehero" an NPC chosen from that
				// hero, names containing "IN_NPC" load that prefab directly, and any other id is
				// looked up in the unit stat table.
				if(model.unitid.CompareTo( "hero") == 0){
					tmpCharacterObj = NGUITools.AddChild(unitcontainer, ResourceFactory.Load("prefabs/battle/UNIT/" + EVNEREN.ServerData.firstHero) as GameObject);
				}
				else if(model.unitid.CompareTo("littlehero") == 0) {
                    // L003 and L007 map to one NPC prefab, L008 and L010 to another; any other
                    // hero leaves the name empty.
                    string npcPrefab = string.Empty;
                    if(EVNEREN.ServerData.firstHero.CompareTo("L003")==0) {
                        npcPrefab = "IN_NPC_6_2";
                    }
                    else if(EVNEREN.ServerData.firstHero.CompareTo("L007")==0) {
                        npcPrefab = "IN_NPC_6_2";
                    }
					else if(EVNEREN.ServerData.firstHero.CompareTo("L008")==0) {
                        npcPrefab = "IN_NPC_5_1";
                    }
					else if(EVNEREN.ServerData.firstHero.CompareTo("L010")==0) {
                        npcPrefab = "IN_NPC_5_1";
                    }
                    tmpCharacterObj = NGUITools.AddChild(unitcontainer, ResourceFactory.Load("prefabs/battle/UNIT/"+ npcPrefab) as GameObject);

				}
				else if(model.unitid.Contains("IN_NPC"))
				{
					tmpCharacterObj = NGUITools.AddChild(unitcontainer, ResourceFactory.Load("prefabs/battle/UNIT/"+ model.unitid) as GameObject);
				}
				else{
					UnitBaseStatModel unitbaseModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[model.unitid];
					string unitPrefabPath = UnitFactory.getUnitPrefabPath(unitbaseModel.prefabs);
					tmpCharacterObj = NGUITools.AddChild(unitcontainer, ResourceFactory.Load(unitPrefabPath) as GameObject);
				}
				// The battle UnitManager is swapped for CutSceneUnitManager, which takes the
				// unit's behaviour from the model.
				Destroy(tmpCharacterObj.GetComponent<UnitManager>());
				CutSceneUnitManager tmpUnitManager = tmpCharacterObj.AddComponent<CutSceneUnitManager>();
				tmpUnitManager.init(model,this);
				// Depth follows height: py of -50 puts the unit at z of -5.
				tmpCharacterObj.transform.localPosition = new Vector3(model.px, model.py, model.py / 10f);
				// Enemies face the other way by negating the X scale; with unitScale 1.2 and a
				// base X scale of 1, an enemy gets -1.2 and an ally 1.2.
				if(model.isEnemy) {
					Transform tmpTransform = tmpCharacterObj.transform.FindChild("animMon").FindChild("anim");
					tmpTransform.localScale = new Vector3(tmpTransform.localScale.x * -1.0f * model.unitScale, tmpTransform.localScale.y * model.unitScale, 1);
				}
				else {
					Transform tmpTransform = tmpCharacterObj.transform.FindChild("animMon").FindChild("anim");
					tmpTransform.localScale = new Vector3(tmpTransform.localScale.x * model.unitScale, tmpTransform.localScale.y * model.unitScale, 1);
				}
				if(unitList == null) {
					unitList = new BetterList<CutSceneUnitManager>();
				}
                unitList.Add(tmpUnitManager);
                break;
            case "dialog":
                // Units are paused only when a dialog first opens, not when an open dialog gets
                // its next line; "dialoghide" resumes them.
                if (cutsceneDialog == null || (cutsceneDialog != null && !cutsceneDialog.gameObject.activeSelf))
                {
                    this.pause();
                }

                if (cutsceneDialog != null) {
                    cutsceneDialog.init(model, this);
                } else {
					GameObject tmpDialogObj = NGUITools.AddChild(dialogPanel, ResourceFactory.Load("prefabs/Cutscene/cutSceneDialog") as GameObject);
                    cutsceneDialog = tmpDialogObj.GetComponent<CutSceneDialogManager>();
                    cutsceneDialog.init(model, this);
					cutsceneDialog.fadeIn();
                }
                break;
            case "illustsub":
                if (cutsceneDialog != null) {
                    cutsceneDialog.illustSubInit(model);
                }
                break;
            case "illustrecovery":
                if (cutsceneDialog != null) {
                    cutsceneDialog.recovery(model);
                }
                break;
            case "illustgray":
                if (cutsceneDialog != null) {
                    cutsceneDialog.gray(model);
                }
                break;
            case "dialoghide":
                
                if (cutsceneDialog != null) {
                    cutsceneDialog.hideDialog();
                    resume();
                }
              
                break;
            case "debuff":
                // Each unit step finds its target with findUnit by unituniquekey and only logs
                // when no unit matches.
                CutSceneUnitManager targetUnit = findUnit(model);
                if (targetUnit != null) {
                    targetUnit.setDebuff(model);
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "unitmove":
                CutSceneUnitManager targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.move(model);
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "unit_pause":
                targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.pause();
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "unit_resume":
                targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.resume();
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "unitwalk":
                targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.walk(model);
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "emoticon":
                targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.emoticonFunc(model);
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "movefixedanim":
                targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.moveFixedAnim(model);
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "playanim":
                CutSceneUnitManager targetUnit1 = findUnit(model);
                if (targetUnit1 != null) {
                    targetUnit1.playAnim(model);
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
                break;
            case "downquake":
                // The camera shakes scaled by quakeValue, so town maps (quakeValue 50) shake much
                // more, while this object always shakes by the base amount.
                iTween.ShakePosition(mainCamera.gameObject, new Vector3(0, -0.27777782f * this.quakeValue, 0), model.quaketime);
                iTween.ShakePosition(this.gameObject, new Vector3(0, -0.27777782f, 0), model.quaketime);
                break;
            case "sidequake":
                iTween.ShakePosition(mainCamera.gameObject, new Vector3(0.27777782f * this.quakeValue, 0, 0), model.quaketime);
                iTween.ShakePosition(this.gameObject, new Vector3(0.27777782f, 0, 0), model.quaketime);
                break;
            case "dialogquake":
                if (cutsceneDialog != null) {
                    iTween.ShakePosition(cutsceneDialog.gameObject, new Vector3(0, -50, 0), model.quaketime);
                }
                break;
            case "effect":
                // Effects go under the skill container, named after effectKey so later effect
                // steps can find them.
                GameObject tmpEffectObj = NGUITools.AddChild(this.unitskillcontainer, ResourceFactory.Load(model.effect) as GameObject);
                tmpEffectObj.transform.localPosition = new Vector3(model.effectX, model.effectY, 0);
                tmpEffectObj.name = model.effectKey;

                // Every component except Transform, SkeletonAnimation, MeshFilter, MeshRenderer
                // and UIPanel is removed, so the prefab's own scripts do not run and
                // CutSceneEffectManager alone drives it.
                Component[] tmpComponents = tmpEffectObj.GetComponents(typeof(Component));
                for (int i = 0; i < tmpComponents.Length; i++) {
                    if (!((tmpComponents[i] as Transform) is Transform) && !((tmpComponents[i] as SkeletonAnimation) is SkeletonAnimation) && !((tmpComponents[i] as MeshFilter) is MeshFilter) && !((tmpComponents[i] as MeshRenderer) is MeshRenderer) && !((tmpComponents[i] as UIPanel) is UIPanel))
                        Destroy(tmpComponents[i]);
                }
                CutSceneEffectManager cutsceneEffect = tmpEffectObj.AddComponent<CutSceneEffectManager>();
                cutsceneEffect.init(this, model);
				// effectZ becomes the sorting order, truncated to an integer (3.7 gives 3);
				// MeshRenderers are used when present, otherwise every Renderer.
				MeshRenderer[] mRenderers = tmpEffectObj.GetComponentsInChildren<MeshRenderer>();

				if(mRenderers.Length > 0){
					for(int i = 0; i < mRenderers.Length; i++){
						mRenderers[i].sortingOrder = (int)model.effectZ;
					}
				}else{
					Renderer[] tmpRenderers = tmpEffectObj.GetComponentsInChildren<Renderer>();
					for(int i = 0; i < tmpRenderers.Length; i++){
						tmpRenderers[i].sortingOrder = (int)model.effectZ;
					}
				}

				if(effectList == null) {
					effectList = new BetterList<GameObject>();
				}
                effectList.Add(tmpEffectObj);
                break;
            case "effect_move":
                tmpEffectObj = findEffect(model);
                if(tmpEffectObj != null) {
                    tmpEffectObj.GetComponent<CutSceneEffectManager>().move(model);
                }
                break;
            case "effect_move_parabola":
                tmpEffectObj = findEffect(model);
                if (tmpEffectObj != null) {
                    tmpEffectObj.GetComponent<CutSceneEffectManager>().moveParabola(model);
                }
                break;
            case "effect_delete":
                tmpEffectObj = findEffect(model);
                if (tmpEffectObj != null) {
                    tmpEffectObj.GetComponent<CutSceneEffectManager>().immediatelyDestroy();
                }
                break;
            case "effect_anim":
                tmpEffectObj = findEffect(model);
                if (tmpEffectObj != null) {
                    tmpEffectObj.GetComponent<CutSceneEffectManager>().playAnim(model);
                }
                break;
            case "effect_reversal":
                tmpEffectObj = findEffect(model);
                if (tmpEffectObj != null) {
                    tmpEffectObj.transform.localScale = new Vector3(tmpEffectObj.transform.localScale.x * -1, tmpEffectObj.transform.localScale.y, tmpEffectObj.transform.localScale.z);
                }
                break;
            case "chapterstart":
                // Chapter start and end toasts insert the chapter number into a localized format
                // string.
                ServerData.showToast(LangFormatString.formatString(Lang.getString("CL00421", false), new string[] { model.chapter.ToString() }), false);
                break;
            case "chapterend":
                ServerData.showToast(LangFormatString.formatString(Lang.getString("CL00422", false), new string[] { model.chapter.ToString() }), false);
                break;
			case "fadeout_black":
				EVNEREN.ServerData.cutSceneFadeOut(0, model);
				break;
            case "fadeout_white":
                EVNEREN.ServerData.cutSceneFadeOut(1, model);
                break;
			case "effectdelete":
				targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.effectDelete();
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
				break;
			case "deleteImmediatly":
				targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.deleteImmediatly();
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
				break;
			case "deletefadeout":
				targetUnit2 = findUnit(model);
                if (targetUnit2 != null) {
                    targetUnit2.deleteFadeout();
                }
                else {
					CCLog.Log ("unit " + model.unitid + "(" + model.unituniquekey + ") is null");
				}
				break;
            // Target is relative: with the scroll at x 100 and cameraMoveX -300, Update pans until
            // x reaches -200.
            case "cameramove":	
				movingDelta = model.cameraMoveSpeed;
				cameraTargetX = battleScrollTran.localPosition.x + model.cameraMoveX;
			
				cameraMove = true;
				break;
            case "camerazoom":
				tweenCameraZoomInAndOut(model.cameraScale, model.cameraZoomTime);
			break;
			case "soundadd":
				
				// Sounds are attached to the "Main Camera" object, found once and reused.
				if(soundSourceObj == null){
					soundSourceObj = GameObject.Find("Main Camera");
				}
				
				if(soundSourceObj != null){
					AudioSource audioSource = soundSourceObj.AddComponent<AudioSource>();
					// isContinuos of 1 loops the clip; any other value plays it once.
					if(model.isContinuos == 1)
					{
						audioSource.loop = true;
					}
					else
					{
						audioSource.loop = false;
					}
					audioSource.clip = ResourceFactory.Load (model.soundPath) as AudioClip;
					audioSource.Play();
					// Playback starts even when muted; volume is 1 only when both background music
					// and effect sound options are on, otherwise 0.
					if( ServerData.optionBGMOn && ServerData.optionEffectSoundOn )		//옵션값 확인
					{
						audioSource.volume = 1f;
					}
					else
					{
						audioSource.volume = 0;
					}					
					
					// Hashtable.Add throws on a key already present, so each soundKey can be added
					// only once per scene.
					soundList.Add(model.soundKey, audioSource);
				}
			break;
			case "soundoff":
				// A missing key gives null from the Hashtable, so the step does nothing.
				AudioSource audioSource2 = soundList[model.soundKey] as AudioSource;
				if(audioSource2 != null)
				{
					audioSource2.Stop();
				}
			break;
			case "soundon":
				audioSource2 = soundList[model.soundKey] as AudioSource;
				if(audioSource2 != null)
				{
					audioSource2.Play();
				}
			break;
            default:
                CCLog.Log("error : It is not in the usual function.");
                break;
        }
    }

    //카메라 줌
    void tweenCameraZoomInAndOut(float size, float time) {
		// Zooms by tweening four values at once, all ignoring timescale: unit camera size to size,
		// main camera field of view to size times the map field of view, main camera Y, and unit
		// container Y. Example on a stage1 map (fov 15, base Y 23, modifier 0.3, rotation 12,
		// speed 10) with size 1.2: fov goes to 18, camera Y to 23 + 3 × 0.3 = 23.9, and unit Y to
		// -(310 × 0.9 / 10) = -27.9.
		float i_tween_camera_zoom = (size - 1.0f) * this.fieldOfView + this.fieldOfView;
		float i_tween_main_camera_zoom = this.mainCameraBaseY; 
		float unitZPos = 0;
		
		if(i_tween_camera_zoom == fieldOfView){
			i_tween_main_camera_zoom = this.mainCameraBaseY;
		}
		else{
			// A smaller field of view lowers the camera and a larger one raises it, by the
			// difference times bgZoomModifier.
			i_tween_main_camera_zoom = this.mainCameraBaseY + (i_tween_camera_zoom - fieldOfView) * bgZoomModifier;
		}

		// Maps with rotation other than 12 or 10 (TOWN2, TOWN3) leave the unit container offset at
		// 0.
		if(currentBackGroundRotation == 12f){
			unitZPos = 310f * ( i_tween_main_camera_zoom - mainCameraBaseY ) / defaultCameraMoveSpeed;
		}
		else if(currentBackGroundRotation == 10f){
			unitZPos = 400f * ( i_tween_main_camera_zoom - mainCameraBaseY ) / defaultCameraMoveSpeed;			
		}
		unitZPos *= -1f;

		// Each tween calls back by name into the update methods below, which write the values onto
		// the cameras and container.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", unitCamera.orthographicSize,             
										   "to", size, 
										   "time", time,  
										   "onupdate", "cameraZoomUpdate", 
										   "onupdatetarget", gameObject,
										   "ignoretimescale", true, 
										   "easetype", iTween.EaseType.easeOutSine));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", mainCamera.fieldOfView, 
											   "to", i_tween_camera_zoom, 
											   "time", time, 
											   "onupdate", "bgCameraZoomUpdate", 
											   "onupdatetarget", gameObject,
											   "ignoretimescale", true, 
											   "easetype", iTween.EaseType.easeOutSine));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", mainCamera.transform.localPosition.y, 
											   "to", i_tween_main_camera_zoom, 
											   "time", time, 
											   "onupdate", "bgCameraYpositionUpdate", 
											   "onupdatetarget", gameObject,
											   "ignoretimescale", true, 
											   "easetype", iTween.EaseType.easeOutSine));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", unitcontainer.transform.localPosition.y, 
											   "to", unitZPos, 
											   "time", time, 
											   "onupdate", "unitYpositionUpdate", 
											   "onupdatetarget", gameObject,
											   "ignoretimescale", true, 
											   "easetype", iTween.EaseType.easeOutSine));
	}
	
	/// <summary>
	/// Tween callbacks: each writes one interpolated value onto its camera or transform, leaving
	/// the other components untouched.
	/// </summary>
	void cameraZoomUpdate(float val){
		unitCamera.orthographicSize = val;
	}
	
	void bgCameraZoomUpdate(float val){
		mainCamera.GetComponent<Camera>().fieldOfView = val;
	}
	
	void bgCameraYpositionUpdate(float val){
		Vector3 pos = mainCamera.transform.localPosition;
		pos.y = val;
		mainCamera.transform.localPosition = pos;
	}
	
	void unitYpositionUpdate(float val){
		Vector3 pos = unitcontainer.transform.localPosition;
		pos.y = val;
		unitcontainer.transform.localPosition = pos;
	}
	
    /// <summary>
    /// Both loops skip null entries, since units can be destroyed while still listed.
    /// </summary>
    void pause() {
        for (int i = 0; i < unitList.size; i++) {
            if(unitList[i]!=null)
                unitList[i].pause();
        }
    }
    void resume() {
		for (int i = 0; i < unitList.size; i++) {
			if(unitList[i]!=null)
                unitList[i].resume();
        }
    }

    /// <summary>
    /// Returns the first unit whose key equals the model's unituniquekey, or null when none
    /// matches.
    /// </summary>
    CutSceneUnitManager findUnit(CutSceneModel model) {
        CutSceneUnitManager unit = null; 
        for (int i = 0; i < unitList.size; i++) {
            if (unitList[i] != null && model.unituniquekey.CompareTo(unitList[i].getUniquekey()) == 0) {
                unit = unitList[i];
                break;
            }
        }
        return unit;
    }

    /// <summary>
    /// Returns the first effect object whose CutSceneEffectManager key equals the model's
    /// effectKey; objects without that component are passed over.
    /// </summary>
    GameObject findEffect(CutSceneModel model) {
        GameObject gameObject = null;
        for (int i = 0; i < effectList.size; i++) {
            CutSceneEffectManager effect = effectList[i].GetComponent<CutSceneEffectManager>();
            if (effect != null && model.effectKey.CompareTo(effect.getUniquekey()) == 0) {
                gameObject = effectList[i];
                break;
            }
        }

        return gameObject;
    }

    /// <summary>
    /// Lets a unit leave the list when it removes itself, so later lookups do not find it.
    /// </summary>
    public void deleteUnit(CutSceneUnitManager unit) {
        unitList.Remove(unit);
    }


	
	/// <summary>
	/// Shows a single-button notice whose handler, csvModifyResult, resets the game.
	/// </summary>
	public void csvModify(){
		ServerData.ConfirmOnlyDialog(this.gameObject, "csvModifyResult", "csv file is modify");
	}
	
	void csvModifyResult(){
		ServerData.resetGame(false);
	}

	/// <summary>
	/// First step of the table load: sets the language code used by later requests, then unpacks
	/// the saved language archive.
	/// </summary>
	void getLangData(){
		if(langType == LANGTYPE.EN){
			ServerData.lang = 86;
		}else{
			ServerData.lang = 7;
		}
		StartCoroutine(unZipLang());
	}

	/// <summary>
	/// On success the downloaded archive is written to persistent data; either way the server
	/// language version is stored and the unpack starts.
	/// </summary>
	IEnumerator downloadLang(string url){
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null){
			metadataErrorPopUp();
		}else{
			FileStream csvFile = File.Create(Application.persistentDataPath + "/" + langFileName);
			csvFile.Write(www.bytes, 0, www.bytes.Length);
			csvFile.Close();
		}
		PlayerPrefs.SetString("langversion", serverLangVersion);
		StartCoroutine(unZipLang());
	}

	/// <summary>
	/// Unpacks the language file named by ServerData into persistent data, adding a
	/// CompressionManager if needed and passing this object along.
	/// </summary>
	IEnumerator unZipLang(){
		yield return null;
		if(comp == null){
			comp = this.gameObject.AddComponent<CompressionManager>();
		}
		StartCoroutine(comp.unZipLangCutScene(Application.persistentDataPath + "/" + ServerData.getSaveLangFileName(), Application.persistentDataPath + "/", this));
	}

	/// <summary>
	/// Waits until all three language strings are set, parses them, and then moves on to the
	/// metadata unpack.
	/// </summary>
	public void checkDownloadLang(){
		if(csvString != null && tableString != null && clientString != null){
			FileDecryptManager decryptManager = new FileDecryptManager();
			decryptManager.parseToCsvString(csvString, 0);
			decryptManager.parseToTableString(tableString, 0);
			decryptManager.parseToClientString(clientString, 0);
			requestMetaData();
		}
	}
	
    /// <summary>
    /// Turns cutSceneData into modelList, preloads prefabs the steps will need, and starts progress
    /// from step 1.
    /// </summary>
    void cutSceneSet() {
		
		if(cutSceneData != null){
			CCLog.Log ("cutscenedata is not null");
		}else{
			CCLog.Log ("cutscenedata is null");
		}
		
		// Hero data is filled in from ServerData first when missing, since "hero" and "littlehero"
		// steps read firstHero.
		if(ServerData.heroid == null || ServerData.heroid.Length < 1)
		{
			ServerData.setServerDataValues();
		}
		CCLog.Log("cut1");
		
		// The first entry's id marks the scenario; ids "100" and "9999" each send a one-time
		// analytics event, guarded by a PlayerPrefs flag.
		if(ServerData.isTapjoyOn && cutSceneData != null)
		{
			string scenarioId = cutSceneData[0].Value<string>("id");
			
			if(scenarioId.CompareTo("100") == 0 && PlayerPrefs.GetInt("first_tutorscene") == 0)
			{
				PlayerPrefs.SetInt("first_tutorscene", 1);
				TapjoyUnityManager.trackEvent("20160530", "CC5_튜토 시작", 0);
			}
			else if(scenarioId.CompareTo("9999") == 0 && PlayerPrefs.GetInt("first_tutorend") == 0)
			{
				PlayerPrefs.SetInt("first_tutorend", 1);
				TapjoyUnityManager.trackEvent("20160530", "CC8_마을 직전", 0);
			}
		}
		
		
		CCLog.Log("cut2");
        currentStep = 1;

		// Each JSON entry becomes one model in the same order, so step N runs entry N-1.
		int cutCount = cutSceneData.Count;
        this.modelList = new CutSceneModel[cutCount];
        for (int i = 0; i < cutCount; i++) {
			CCLog.Log("cut2_" + i);
            CutSceneModel model = new CutSceneModel();
            model.setModel(cutSceneData[i]);
            this.modelList[i] = model;
        }
		
		CCLog.Log("cut3");
		
		if(!string.IsNullOrEmpty(EVNEREN.ServerData.firstHero))
		{
			ResourceFactory.preLoad("prefabs/battle/UNIT/" + EVNEREN.ServerData.firstHero);
		}
		
		CCLog.Log("cut4");
		
		// Each model's effect prefab is preloaded; a unit's prefab is preloaded only when the same
		// model also names an effect, using the same choice rules as the "unitadd" step.
		for(int i = 0; i < modelList.Length; i++)
		{	
			CutSceneModel model = modelList[i];
			if(!string.IsNullOrEmpty(model.effect))
			{
				ResourceFactory.preLoad(model.effect);
				if(!string.IsNullOrEmpty(model.unitid))
				{
					if(model.unitid.CompareTo( "littlehero") == 0) {
                        string npcPrefab = string.Empty;
                        if(EVNEREN.ServerData.firstHero.CompareTo("L003")==0) {
                            npcPrefab = "IN_NPC_6_2";
                        }
                        else if(EVNEREN.ServerData.firstHero.CompareTo("L007")==0) {
                            npcPrefab = "IN_NPC_6_2";
                        }
						else if(EVNEREN.ServerData.firstHero.CompareTo("L008")==0) {
                            npcPrefab = "IN_NPC_5_1";
                        }
						else if(EVNEREN.ServerData.firstHero.CompareTo("L010")==0) {
                            npcPrefab = "IN_NPC_5_1";
                        }

					    ResourceFactory.preLoad("prefabs/battle/UNIT/" + npcPrefab);

					}
					else if(model.unitid.Contains("IN_NPC"))
					{
						ResourceFactory.preLoad("prefabs/battle/UNIT/" + model.unitid );
					}
					else{
						UnitBaseStatModel unitbaseModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[model.unitid];
						string unitPrefabPath = UnitFactory.getUnitPrefabPath(unitbaseModel.prefabs);
						ResourceFactory.preLoad(unitPrefabPath);
					}
				}
			}
			CCLog.Log("cut5_" + i);
		}
	
	
		CCLog.Log("cut6");

		StartCoroutine(progress());
    }
	
	 /// <summary>
	 /// Loads the town scene through ServerData's loading transition with a 3 second value.
	 /// </summary>
	 void goTown()
	{
		EVNEREN.ServerData.SceneLoading(3.0f, "town", true);
    }
	
	/// <summary>
	/// Short wait before the tutorial battle so the title logo shown by the ending can appear.
	/// </summary>
	IEnumerator delayTutorial()
	{
        yield return new WaitForSeconds(0.6f);
        Application.LoadLevel("tutorialbattle");
    }
	
	IEnumerator delayTown()
	{
        yield return new WaitForSeconds(2f);
        goTown();
    }
	
	/// <summary>
	/// Pans while a "cameramove" step is active, then handles Escape. The scroll moves 320 ×
	/// deltaTime × movingDelta per frame toward cameraTargetX and the camera moves
	/// defaultCameraMoveSpeed × deltaTime × movingDelta in step, so both stay in proportion.
	/// </summary>
	void Update() {
		if(cameraMove)
		{
			// A 10 unit dead zone: once the scroll is within 10 of the target, the move ends
			// without a final step.
			if(battleScrollTran.localPosition.x > cameraTargetX + 10)
			{
				Vector3 pos = battleScrollTran.localPosition;
				Vector3 tmpBack = battleScrollTran.TransformDirection(Vector3.left);
				float movingAmount = Time.deltaTime * 320f;
				float rate = 1;
				
				pos += tmpBack * movingAmount * movingDelta;
				
				// On overshoot the scroll is clamped to the target and rate shrinks the camera's
				// last step to match. Example: a 6.4 step that overshoots by 2.4 gives rate (6.4 -
				// 2.4) / 6.4 = 0.625.
				if(pos.x <= cameraTargetX){
					float moveAmount = (tmpBack.x)* movingAmount * movingDelta;
					if(moveAmount < 0)
					{
						moveAmount *= -1;
					}
					float overAmount = cameraTargetX - pos.x;
					pos.x = cameraTargetX;
					
					rate = (moveAmount - overAmount) / moveAmount;
					
					cameraMove = false;
				}
				
				battleScrollTran.localPosition = pos;
				
                // The camera moves right while the scroll moves left, by the same rate.
                Vector3 camPos = cameraTrans.localPosition;
				Vector3 tmpRight = cameraTrans.TransformDirection(Vector3.right);
				movingAmount = Time.deltaTime * defaultCameraMoveSpeed;
				
				camPos += tmpRight * movingAmount * movingDelta * rate;
				
				cameraTrans.localPosition = camPos;
				
			}
			else if(battleScrollTran.localPosition.x < cameraTargetX - 10)
			{
				// Mirror case: the scroll moves right toward a target above it and the camera
				// moves left.
				Vector3 pos = battleScrollTran.localPosition;
				Vector3 tmpBack = battleScrollTran.TransformDirection(Vector3.right);
				float movingAmount = Time.deltaTime * 320f;
				float rate = 1;
				
				pos += tmpBack * movingAmount * movingDelta;
				
				if(pos.x >= cameraTargetX){
					float moveAmount = right.x * movingAmount * movingDelta;
					
					if(moveAmount < 0)
					{
						moveAmount *= -1;
					}
					
					float overAmount = pos.x - cameraTargetX;
					pos.x = cameraTargetX;
					
					rate = (moveAmount - overAmount) / moveAmount;
					
					cameraMove = false;
				}
				
				battleScrollTran.localPosition = pos;
				
                Vector3 camPos = cameraTrans.localPosition;
				Vector3 tmpRight = cameraTrans.TransformDirection(Vector3.left);
				movingAmount = Time.deltaTime * defaultCameraMoveSpeed;
				
				camPos += tmpRight * movingAmount * movingDelta * rate;
				
				cameraTrans.localPosition = camPos;
				
			}
			else
			{
				// Already within the dead zone, so the move ends.
				cameraMove = false;
			}
		}
        // After the stage clear dialog, Escape toggles the pause dialog only during a tutorial
        // dialog; before it, Escape asks to quit.
        if(Input.GetKeyDown(KeyCode.Escape)){
			if(isBackButton){
				if(EVNEREN.ServerData.isTutorialDialog){
					
					if(pauseDialog != null){
						pauseDialog.GetComponent<GamePauseManager>().close();
					}else{
						pauseDialog = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.LoadFromResource("gamePauseDialog") as GameObject);
					}
					
				}
			}else{
				// The dialog is given this object and the name "quit", the method defined below.
				EVNEREN.ServerData.gameOverDialog(this.gameObject, "quit", Lang.getString("CL00054",false),null,0);
			}
        }
    }
	
    [SkipRename]
    void quit()
    {
        Application.Quit();
    }

	
	/// <summary>
	/// Collects scene objects and decides how the scene starts. Only the "cutScene" level reads its
	/// type and steps from ServerData; town scenes get them later through townInit.
	/// </summary>
	void Awake () {
		ServerData.initTownReferences();
		
		// Releases NGUI draw calls no longer in use before this scene builds its own.
		UIDrawCall.ReleaseInactive();
		
		dialogPanel = GameObject.Find("DialogPanel");
		popUp = GameObject.Find("PopUp");
        this.unitList = new BetterList<CutSceneUnitManager>();

		cameraTrans = GameObject.Find("Main Camera").transform;
		battleScrollTran = this.transform;
		
		testSkipObj = GameObject.Find("testSkip");
		testSkipObj.SetActive(true);
		
		if(Application.loadedLevelName.CompareTo("cutScene") == 0) {
			currentType = ServerData.cutSceneType;
			
			mainCamera = cameraTrans.GetComponent<Camera>();
			unitCamera = GameObject.Find("CCRoot").transform.FindChild("Camera").GetComponent<Camera>();
			mainCameraBaseY = mainCamera.transform.localPosition.y;
			

			unitcontainer = this.transform.FindChild("unitcontainer").gameObject;
			unitskillcontainer = this.transform.FindChild("unitskillcontainer").gameObject;

			// Steps are taken over and cleared from ServerData so a later cut scene does not
			// replay them.
			cutSceneData = ServerData.cutSceneData;
			
			ServerData.cutSceneData = null;
		
			// An empty attack table means the game tables were never loaded, so the language and
			// metadata chain runs and ends in cutSceneSet or getinfo; otherwise Start waits for
			// preloading and begins.
			if(EVNEREN.ServerData.unitidAtkNum2AttackModelHash.Count <= 0)
			{
				ServerData.csvHashValue = csvHashValue;
				getLangData();
			}
			else
			{
				isCallDelayStart = true;
			}
		}

		// The skip button is optional; when present it also holds the double speed indicator and
		// label, and stays hidden until delayStart shows it.
		if(GameObject.Find("DialogPanel").transform.FindChild("skipButton")){
			skipButton = GameObject.Find("DialogPanel").transform.FindChild("skipButton").gameObject;
			doubleSpeedActive = skipButton.transform.FindChild("selectSprite").gameObject;
			skipButtonLabel = skipButton.transform.FindChild("speedLabel").GetComponent<UILabel>();
			skipButton.SetActive(false);
		}

		// Preloading starts at once; delayStart polls isPreloadComplete before starting the scene.
		StartCoroutine(delayPreloadAsset());
	}
	
	/// <summary>
	/// Preloads shared prefabs that many steps use: emoticons, the dialog, cut scene effects and
	/// two battle effects.
	/// </summary>
	void preLoadEffect(){
		ResourceFactory.preLoad("prefabs/Emoticon/Emoticon");
		ResourceFactory.preLoad("prefabs/Cutscene/cutSceneDialog");
		ResourceFactory.preLoad("prefabs/Cutscene/effect");
		ResourceFactory.preLoad("prefabs/battle/effect3D/freezeeffectPrefab");
		ResourceFactory.preLoad("prefabs/battle/spineeffect/doteffect");
	}

	/// <summary>
	/// On iPhone and Android, town asset bundles are unloaded and memory collected before the
	/// battle effect and sound bundles are loaded.
	/// </summary>
	IEnumerator delayPreloadAsset(){
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			BetterList<string> townList = new BetterList<string>();
			ICollection collection = ResourceFactory.getAllBundleValues();
			foreach (CCAssetBundle bundle in collection){
				if(bundle.loadingType == CCAssetBundle.LOADING_TYPE.TOWN){
					townList.Add(bundle.bundleName);
				}
			}
			for(int i = 0 ; i < townList.size ; i++){
				ResourceFactory.unloadAssetBundle(townList[i]);
			}
			System. GC.Collect();

			BetterList<string> bundleList = new BetterList<string>();
			bundleList.Add("prefabs/battle/effect3d.unity3d");
			bundleList.Add("sound/effectsound.unity3d");
			bundleList.Add("prefabs/battle/spineeffect.unity3d");
			bundleList.Add("prefabs/battle/hiteffect.unity3d");
			bundleList.Add("prefabs/battle/skilluseeffect.unity3d");
			bundleList.Add("prefabs/battle/skillbullet.unity3d");
			bundleList.Add("prefabs/battle/rangehittedeffect.unity3d");
			bundleList.Add("prefabs/battle/chargingeffect.unity3d");
			
			string url = HttpUrlFactory.getAssetBundleUrl();
			for(int i = 0 ; i < bundleList.size ; i++){
				string bundleName = bundleList[i];
				CCAssetBundle newBundle = ResourceFactory.getCCAssetBundle(bundleName);
				// Only bundles not yet loaded are fetched, from cache or the asset URL by their
				// version.
				if(newBundle.assetBundle == null){
					string path = Path.Combine(url, bundleName);
					WWW www = WWW.LoadFromCacheOrDownload (path, newBundle.version);
					
					while (!www.isDone)
						yield return null;
					
					// The first failed download is logged and stops the loop, so later bundles in
					// the list are not loaded.
					if(www.error != null){
						CCLog.LogError(path + "  " + www.error);
						newBundle.isDone = false;
						break;
					}
					newBundle.assetBundle = www.assetBundle;
					newBundle.isDone = true;
					www.Dispose();
				}
			}
		}
		// Runs on every platform and after a failed download too, so the scene always starts.
		preLoadEffect();
		
		isPreloadComplete = true;
	}

	/// <summary>
	/// Plays a cut scene over the town with the given steps; the town is hidden first, and the
	/// scene starts only when there is at least one step.
	/// </summary>
	public void townInit(JArray data){
		cutSceneData = data;
		EVNEREN.ServerData.setVisibleTown(false);
        
		if(cutSceneData != null && cutSceneData.Count > 0){
			currentType = CUTSCENETYPE.TOWN;
			EVNEREN.ServerData.townCutScene = true;
			cutSceneSet();
		}
	}
}
