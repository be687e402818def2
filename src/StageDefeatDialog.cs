/*
 * Runs the stage-defeat popup. Start plays the fail sound, advances whichever defeat tutorial flag
 * is set, scales the dialog in and closes the chat panel. For auto-stage play it either turns auto
 * mode off or schedules a retry. A retry goes through requestStageJoin, which posts a load command
 * for the stage and names ServerConnect for the reply. ServerConnect either stores the returned
 * stage data, records the chapter and loads the battle scene, or shows the server message and
 * turns auto mode off on resource and requirement errors. The other handlers set ServerData flags
 * and load the town scene.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using System.Collections.Generic;
using Beebyte.Obfuscator;

public class StageDefeatDialog : MonoBehaviour {

	int nextStageNum;
	BetterList<UnitManager> totalMyUnitList, totalEnemyUnitList;
	bool isJoin = false;

	void Start () {
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/stage_fail") as AudioClip, 1f);

		// Only the first flag that is set counts; its branch selects that tutorial type, resets
		// its step to the first one and advances the tutorial.
		if(ServerData.defeatreward){
			TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.DEFEAT);			
			TutorialManager.tutorialmanager.currDEFEATStep = TutorialFactory.DEFEATSTEP.TUTO1;
			ServerData.nextTutorial (gameObject.name);
		}else if(ServerData.defeatreward2){
			TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.DEFEAT2);			
			TutorialManager.tutorialmanager.currDEFEAT2Step = TutorialFactory.DEFEAT2STEP.TUTO1;
			ServerData.nextTutorial (gameObject.name);
		}else if(ServerData.defeatreward3){
			TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.DEFEAT3);			
			TutorialManager.tutorialmanager.currDEFEAT3Step = TutorialFactory.DEFEAT3STEP.TUTO1;
			ServerData.nextTutorial (gameObject.name);
		}else if(ServerData.defeatreward4){
			TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.DEFEAT4);			
			TutorialManager.tutorialmanager.currDEFEAT4Step = TutorialFactory.DEFEAT4STEP.TUTO1;
			ServerData.nextTutorial (gameObject.name);
		}

		// The scale starts at 0.1 so the pop-up animation grows the dialog from small.
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(this.gameObject);

		// The static counter shows the StageFailed placement on every second consecutive failure
		// and then resets to zero.
		if (ServerData.isTapjoyOn) {
			TapjoyUnityManager.continousStageFailCount++;
			
			if (TapjoyUnityManager.continousStageFailCount >= 2) {
				TapjoyUnityManager.continousStageFailCount = 0;
				TapjoyUnityManager.showPlacement("StageFailed");
			}
		}

		GameObject chatObj = GameObject.Find("ChatPanel");
		if (chatObj != null) {
			chatObj.GetComponent<Chat>().multichatClose();
		}

		// With autoFailedCheck set, a defeat ends auto mode and stores it as off for this uid, so
		// the retry check below is skipped.
		if (ServerData.isAutoStage == true && ServerData.autoFailedCheck) {
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
		}

		if (ServerData.isAutoStage == true) {
			StartCoroutine(delayAutoStart());
		}
	}

	IEnumerator delayAutoStart () {
		yield return new WaitForSeconds(2.5f);
		gotoCurrentClicked2();
	}

	void gotoCurrentClicked2 ()
	{
		// A stored RequestStage value is used once and reset to -1; -1 falls back to the current
		// stage number.
		int requestStgNum = CommonExtension.GetCCPrefInt(this, "RequestStage", -1);
		CommonExtension.SetCCPrefInt(this, "RequestStage", -1);

		requestStageJoin (requestStgNum == -1 ? ServerData.currentStageNum : requestStgNum);
	}


	[SkipRename]
	void requestStageJoin(int stageNum) {
		// isJoin blocks repeat requests; it is cleared only by a failed load result or a notice
		// reply.
		if(!isJoin) {
			isJoin = true;

			ServerData.stageLoadedData = null;
			ServerData.ServerLoading();
			
			nextStageNum = stageNum;
			Hashtable param = new Hashtable();
			param.Add("lang", ServerData.lang);
			param.Add("svr", ServerData.svr);
			param.Add("platform", ServerData.platform);
			param.Add("uid", ServerData.uid);
			param.Add("stage", stageNum);
			
			// Booster and auto-stage options are sent only when set, as keys whose value repeats
			// the key name; the auto sub-options go only with auto mode.
			if(ServerData.isGoldUp){
				param.Add("isGoldUp", "isGoldUp");
			}
			if(ServerData.isItemUp){
				param.Add("isItemUp", "isItemUp");
			}
			if(ServerData.isUnitUp){
				param.Add("isUnitUp", "isUnitUp");
			}
			if (ServerData.isAutoStage) {
				param.Add("isAutoStage", "isAutoStage");
				if (ServerData.autoEquipmentCheck) {
					param.Add("autoEquipmentCheck", "autoEquipmentCheck");
				}
				if (ServerData.autoHeroCheck) {
					param.Add("autoHeroCheck", "autoHeroCheck");
				}
				if (ServerData.autoRuneCheck) {
					param.Add("autoRuneCheck", "autoRuneCheck");
				}
			}
			
			param.Add("command", "load");
			string sendData = JsonFx.Json.JsonWriter.Serialize(param);
			
			HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.STAGE, this.gameObject, sendData, 1, 0, "ServerConnect");
			StartCoroutine(request.send());
		}
	}
	
	[SkipRename]
	public void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		string command;
		// The reply is switched on its command field; an unlisted command does nothing beyond the
		// loading removal above.
		Newtonsoft.Json.Linq.JToken returnData = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		command = returnData.Value<string>("command");
		switch(command) {
		case "load":
			ServerData.ServerLoadingDelete();
			string result = returnData.Value<string>("result");
			if(result.Equals("success")) {

				// Stage numbers above 10000 take the chapter from the hundreds and thousands
				// digits (10523 gives 5), smaller ones by plain division (523 gives 5), and the
				// result is capped at 18.
				int _loacalChapterNum = (nextStageNum > 10000 ? (nextStageNum/100)%100 : nextStageNum/100);

				if(_loacalChapterNum > 18){
					_loacalChapterNum = 18;
				}

				if(nextStageNum > 10000){
					PlayerPrefs.SetInt(ServerData.uid+"chapterNumHard", _loacalChapterNum);
				}else{
					PlayerPrefs.SetInt(ServerData.uid+"chapterNum", _loacalChapterNum);
				}

				PlayerPrefs.Save();

				ServerData.currentStageNum = nextStageNum;
				ServerData.isPortal = 1;

				// stageLoadedData was cleared before the request and is set again only on a
				// successful load.
				ServerData.stageLoadedData = returnData;

				string battleNarrationName = Lang.getString(returnData.Value<string>("stagename"));
				string battleNarrationLabel = Lang.getString(returnData.Value<string>("stagelabel"));
				GameObject loadingPanelObj = GameObject.Find("LoadingPanel");
				GameObject battleNararationObj = NGUITools.AddChild(loadingPanelObj, ResourceFactory.Load("prefabs/Common/battleNarrationPrefab") as GameObject);
				BattleNarrationManager bnComponent = battleNararationObj.GetComponent<BattleNarrationManager>();
				bnComponent.initLabel(battleNarrationName, battleNarrationLabel);

				// The battle scene loads two frames after the narration prefab has been added.
				StartCoroutine(loadBattleSceneNextFrame());
			} else {	// 에러
				isJoin = false;
				ServerData.deleteLoadingItem(GameObject.Find ("LoadingPanel"));
				ServerData.UserNotifyDialog(returnData.Value<string>("msg"));
			}
			
			break;

		case "notice":
			isJoin = false;
			ServerData.showToast(returnData.Value<string>("msg"), false);
			break;

		// Each of these error replies opens a confirm dialog whose callback is named by string,
		// and also turns auto mode off for this uid.
		case "goldAndStaminaError" :
			ServerData.ConfirmDialog(this.gameObject, "staminaPurchase", EVNEREN.Lang.getString("CL02419"));
			
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
			break;

		case "goldError" :
			ServerData.ConfirmDialog(this.gameObject, "goldPurchase", EVNEREN.Lang.getString("CL02420"));
			
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
			break;

		case "staminaError" :
			ServerData.ConfirmDialog(this.gameObject, "staminaPurchase", EVNEREN.Lang.getString("CL02421"));
			
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
			break;

		case "heroError" :
			ServerData.ConfirmDialog(this.gameObject, "goUpgradeUnit", EVNEREN.Lang.getString("CL02525"));
			
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
			break;
		case "equipmentError" :
			ServerData.ConfirmDialog(this.gameObject, "goUpgradeUnit", EVNEREN.Lang.getString("CL02526"));
			
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
			break;

		case "runeError":
			ServerData.ConfirmDialog(this.gameObject, "goUpgradeUnit", EVNEREN.Lang.getString("CL02641"));
			
			ServerData.isAutoStage = false;
			PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
			break;
		}
	}

	[SkipRename]
	void goldPurchase () {
		ServerData.GOLDSHOPLOAD = true;
		gotoHomeClicked ();
	}

	[SkipRename]
	void staminaPurchase () {
		ServerData.STAMINASHOPLOAD = true;
		gotoHomeClicked ();
	}
	
	/// <summary>
	/// The unit lists are kept for battleInfoClicked, which passes them to the detail view.
	/// </summary>
	public void setData(bool isTimeOver, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList) {
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
	}
	
	[SkipRename]
	void battleInfoClicked() {
		GameObject battleDetailView = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load ("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
		battleDetailView.transform.localPosition = new Vector3(0f, 0f, -50f);
		battleDetailView.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
	}
	
	[SkipRename]
	void gotoHomeClicked() {
		// Only the DEFEAT and DEFEAT2 tutorials advance here; goldPurchase and staminaPurchase
		// also reach this path after setting their shop flags.
		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT){
			ServerData.nextTutorial (gameObject.name);
		}else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT2){
			ServerData.nextTutorial (gameObject.name);
		}

		ServerData.SceneLoading(3f, "town", true);
	}

	[SkipRename]
	void gotoNextClicked() {

	}

	[SkipRename]
	void summon () {

		// Each shortcut sets its own load flag, clears TOWERCHECK, deletes the PopUp object and
		// loads the town scene.
		if(TutorialManager.tutorialmanager != null  && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT4){
			ServerData.nextTutorial (gameObject.name);
		}

		ServerData.SUMMONLOAD = true;
		ServerData.TOWERCHECK = false;
		ServerData.deleteItem (GameObject.Find ("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
	
	[SkipRename]
	void goUpgradeUnit () {
		ServerData.UNITLOAD = true;
		ServerData.TOWERCHECK = false;
		ServerData.deleteItem (GameObject.Find ("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
	
	[SkipRename]
	void goEquipDialog () {
		ServerData.EQUIPLOAD = true;
		ServerData.TOWERCHECK = false;
		ServerData.deleteItem (GameObject.Find ("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}

	[SkipRename]
	void gotoSelectClicked() {
		ServerData.STAGELOAD = true;
		ServerData.SceneLoading(3f, "town", true);
	}

	[SkipRename]
	void gotoCurrentClicked() {
		// Copies the current stage into nextStageNum, sets NEXTSTAGELOAD and STAGELOAD and clears
		// UNITLOAD before loading the town scene.
		ServerData.nextStageNum = ServerData.currentStageNum;
		ServerData.NEXTSTAGELOAD = true;
		ServerData.UNITLOAD = false;
		ServerData.STAGELOAD = true;
		ServerData.SceneLoading(3f, "town", true);
	}

	IEnumerator loadBattleSceneNextFrame() {
		yield return null;
		yield return null;
		Application.LoadLevel("battle");
	}
}
