/*
 * Runs step-by-step in-game tutorials, with one step counter per tutorial kind, inside a
 * MonoBehaviour that other code reaches through the static tutorialmanager. Start restores the
 * counters from PlayerPrefs through setBaseStep. setTutorialType then chooses which counter every
 * switch-based helper reads and writes. UI code calls next(name) with the name of what was
 * touched. If a dialog is open and the name matches the step's end, the counter advances, is
 * saved, and the following dialog may open through checkTutorial; otherwise checkTutorial opens a
 * tutorialPrefab dialog under the PopUp object when the name matches the step's start. Some DEFEAT
 * steps send a server command instead, and ServerConnect applies the reply, flips shared reward
 * flags on EVNEREN.ServerData and may open the dialog itself.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Awake overwrites the static tutorialmanager, so when several instances exist, the last one to
/// wake is the one that next() uses when it hands over to the PVP tutorial.
/// </summary>
[Beebyte.Obfuscator.Skip]
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Awake. Other code and next() reach the manager through it.
	/// </summary>
	public static TutorialManager tutorialmanager;
	public TUTORIAL_TYPE tutorialType;
	/// <summary>
	/// Gate for checkTutorial: while it is true, no dialog opens. It is written by setTutorialType,
	/// setBaseStep, next when a counter reaches its end, and ServerConnect for reward replies. One
	/// flag serves every kind, so changing tutorialType without calling setTutorialType keeps the
	/// previous kind's value.
	/// </summary>
	bool tutorialComplete;

	/// <summary>
	/// Non-null while a dialog opened by this manager is showing. checkTutorial opens nothing while
	/// it is set, and next only advances a step while it is set.
	/// </summary>
	TutorialDialog currentDialog;

	/// <summary>
	/// Parent for tutorial dialogs and the account button, found lazily by the name PopUp and then
	/// cached. After that object is destroyed, Unity's null comparison is true again, so the next
	/// use looks it up afresh.
	/// </summary>
	GameObject addObj;

	/// <summary>
	/// One counter per TUTORIAL_TYPE member. The switch helpers below touch only the one matching
	/// tutorialType, so the other counters keep their values while a different kind is active. Each
	/// counter is stored under its own PlayerPrefs key with the uid appended.
	/// </summary>
	public TutorialFactory.TUTORIALSTEP currStep;
	public TutorialFactory.SLOTOPEN4STEP currSLOTOPEN4Step;
	public TutorialFactory.SLOTOPEN5STEP currSLOTOPEN5Step;
	public TutorialFactory.MISSIONSTEP currMISSIONStep;
	public TutorialFactory.RAIDSTEP currRAIDStep;
	public TutorialFactory.CHALLENGETOWERSTEP currCHALLENGETOWERStep;
	public TutorialFactory.PVPSTEP currPVPStep;
	public TutorialFactory.DAILYSTEP currDAILYStep;
	public TutorialFactory.BLACKMARKETSTEP currBLACKMARKETStep;
	public TutorialFactory.DEFEATSTEP currDEFEATStep;
	public TutorialFactory.DEFEAT2STEP currDEFEAT2Step;
	public TutorialFactory.DEFEAT3STEP currDEFEAT3Step;
	public TutorialFactory.TRAININGSTEP currTRAININGStep;
	public TutorialFactory.EQUIPMENTSTEP currEQUIPMENTStep;
	public TutorialFactory.GUIDESTEP currGUIDEStep;
	public TutorialFactory.DEFEAT4STEP currDEFEAT4Step;
	public TutorialFactory.DEFEATCOMPLETE1STEP currDEFEATCOMPLETE1Step;
	public TutorialFactory.DEFEATCOMPLETE2STEP currDEFEATCOMPLETE2Step;

	/// <summary>
	/// Each member selects one step field above and one case in every switch below. A member with
	/// no case falls to the defaults: step 0, null model, empty name, or no action.
	/// </summary>
	public enum TUTORIAL_TYPE{
		COMMON,
		SLOTOPEN4,
		SLOTOPEN5,
		MISSION,
		RAID,
		CHALLENGETOWER,
		PVP,
		DAILY,
		BLACKMARKET,
		DEFEAT,
		DEFEAT2,
		DEFEAT3,
		DEFEAT4,
		DEFEATCOMPLETE1,
		DEFEATCOMPLETE2,
		TRAINING,
		EQUIPMENT,
		GUIDE,
	}

	/// <summary>
	/// Makes tutorialType the active kind and recomputes tutorialComplete from that kind's counter:
	/// it is complete when the counter is at or past its TUTOEND member. Nothing is loaded or saved
	/// here, so the counter must already hold the right value from setBaseStep or setCurrentStep.
	/// </summary>
	public void setTutorialType(TUTORIAL_TYPE tutorialType){
		this.tutorialType = tutorialType;
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			if(currStep >= TutorialFactory.TUTORIALSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			if(currSLOTOPEN4Step >= TutorialFactory.SLOTOPEN4STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			if(currSLOTOPEN5Step >= TutorialFactory.SLOTOPEN5STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.MISSION:
			if(currMISSIONStep >= TutorialFactory.MISSIONSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.RAID:
			if(currRAIDStep >= TutorialFactory.RAIDSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			if(currCHALLENGETOWERStep >= TutorialFactory.CHALLENGETOWERSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.PVP:
			if(currPVPStep >= TutorialFactory.PVPSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DAILY:
			if(currDAILYStep >= TutorialFactory.DAILYSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			if(currBLACKMARKETStep >= TutorialFactory.BLACKMARKETSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DEFEAT:
			if(currDEFEATStep >= TutorialFactory.DEFEATSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			if(currDEFEAT2Step >= TutorialFactory.DEFEAT2STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			if(currDEFEAT3Step >= TutorialFactory.DEFEAT3STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.TRAINING:
			if(currTRAININGStep >= TutorialFactory.TRAININGSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			if(currEQUIPMENTStep >= TutorialFactory.EQUIPMENTSTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.GUIDE:
			if(currGUIDEStep >= TutorialFactory.GUIDESTEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			if(currDEFEAT4Step >= TutorialFactory.DEFEAT4STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			if(currDEFEATCOMPLETE1Step >= TutorialFactory.DEFEATCOMPLETE1STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			if(currDEFEATCOMPLETE2Step >= TutorialFactory.DEFEATCOMPLETE2STEP.TUTOEND){
				tutorialComplete = true;
			}else{
				tutorialComplete = false;
			}
			break;
		}
	}

	/// <summary>
	/// Skips the current step. EVNEREN.ServerData.deleteTutorial is given the PopUp object, then
	/// the active counter moves forward by one and is stored. Unlike next, this leaves
	/// currentDialog and tutorialComplete unchanged and opens nothing.
	/// </summary>
	public void managerSkip(){
		if(addObj == null){
			addObj = GameObject.Find("PopUp");
		}

		EVNEREN.ServerData.deleteTutorial(addObj);
		addStep(1);
		// The key prefixes differ by kind (some begin with newCurrentStep, others with
		// currentStep_). They must match setCurrentStep and setBaseStep, or a saved step is not
		// found on the next start.
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			PlayerPrefs.SetInt("newCurrentStep" + EVNEREN.ServerData.uid, (int)currStep);
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			PlayerPrefs.SetInt("newCurrentStep_SLOTOPEN4"+ EVNEREN.ServerData.uid, (int)currSLOTOPEN4Step);
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			PlayerPrefs.SetInt("newCurrentStep_SLOTOPEN5"+ EVNEREN.ServerData.uid, (int)currSLOTOPEN5Step);
			break;
		case TUTORIAL_TYPE.MISSION:
			PlayerPrefs.SetInt("newCurrentStep_MISSION"+ EVNEREN.ServerData.uid, (int)currMISSIONStep);
			break;
		case TUTORIAL_TYPE.RAID:
			PlayerPrefs.SetInt("currentStep_RAID"+ EVNEREN.ServerData.uid, (int)currRAIDStep);
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			PlayerPrefs.SetInt("newCurrentStep_CHALLENGETOWER"+ EVNEREN.ServerData.uid, (int)currCHALLENGETOWERStep);
			break;
		case TUTORIAL_TYPE.PVP:
			PlayerPrefs.SetInt("currentStep_PVP"+ EVNEREN.ServerData.uid, (int)currPVPStep);
			break;
		case TUTORIAL_TYPE.DAILY:
			PlayerPrefs.SetInt("currentStep_DAILY"+ EVNEREN.ServerData.uid, (int)currDAILYStep);
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			PlayerPrefs.SetInt("currentStep_BLACKMARKET"+ EVNEREN.ServerData.uid, (int)currBLACKMARKETStep);
			break;
		case TUTORIAL_TYPE.DEFEAT:
			PlayerPrefs.SetInt("currentStep_DEFEAT"+ EVNEREN.ServerData.uid, (int)currDEFEATStep);
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			PlayerPrefs.SetInt("currentStep_DEFEAT2"+ EVNEREN.ServerData.uid, (int)currDEFEAT2Step);
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			PlayerPrefs.SetInt("currentStep_DEFEAT3"+ EVNEREN.ServerData.uid, (int)currDEFEAT3Step);
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			PlayerPrefs.SetInt("currentStep_DEFEAT4"+ EVNEREN.ServerData.uid, (int)currDEFEAT4Step);
			break;
		case TUTORIAL_TYPE.TRAINING:
			PlayerPrefs.SetInt("currentStep_TRAINING"+ EVNEREN.ServerData.uid, (int)currTRAININGStep);
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			PlayerPrefs.SetInt("currentStep_EQUIPMENT"+ EVNEREN.ServerData.uid, (int)currEQUIPMENTStep);
			break;
		case TUTORIAL_TYPE.GUIDE:
			PlayerPrefs.SetInt("currentStep_GUIDE"+ EVNEREN.ServerData.uid, (int)currGUIDEStep);
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			PlayerPrefs.SetInt("currentStep_DEFEATCOMPLETE1"+ EVNEREN.ServerData.uid, (int)currDEFEATCOMPLETE1Step);
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			PlayerPrefs.SetInt("currentStep_DEFEATCOMPLETE2"+ EVNEREN.ServerData.uid, (int)currDEFEATCOMPLETE2Step);
			break;
		}
		// Save writes the keys to disk now rather than only when the application quits.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the active counter to step and stores it under the same key that managerSkip uses. The
	/// int is cast straight to the kind's enum with no range check, so any value is kept and saved
	/// as given. tutorialComplete is not recomputed. next calls this with the already-advanced
	/// value only to persist it.
	/// </summary>
	public void setCurrentStep(int step){
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			currStep = (TutorialFactory.TUTORIALSTEP)step;
			PlayerPrefs.SetInt("newCurrentStep" + EVNEREN.ServerData.uid, (int)currStep);
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			currSLOTOPEN4Step = (TutorialFactory.SLOTOPEN4STEP)step;
			PlayerPrefs.SetInt("newCurrentStep_SLOTOPEN4"+ EVNEREN.ServerData.uid, (int)currSLOTOPEN4Step);
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			currSLOTOPEN5Step = (TutorialFactory.SLOTOPEN5STEP)step;
			PlayerPrefs.SetInt("newCurrentStep_SLOTOPEN5"+ EVNEREN.ServerData.uid, (int)currSLOTOPEN5Step);
			break;
		case TUTORIAL_TYPE.MISSION:
			currMISSIONStep = (TutorialFactory.MISSIONSTEP)step;
			PlayerPrefs.SetInt("newCurrentStep_MISSION"+ EVNEREN.ServerData.uid, (int)currMISSIONStep);
			break;
		case TUTORIAL_TYPE.RAID:
			currRAIDStep = (TutorialFactory.RAIDSTEP)step;
			PlayerPrefs.SetInt("currentStep_RAID"+ EVNEREN.ServerData.uid, (int)currRAIDStep);
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			currCHALLENGETOWERStep = (TutorialFactory.CHALLENGETOWERSTEP)step;
			PlayerPrefs.SetInt("newCurrentStep_CHALLENGETOWER"+ EVNEREN.ServerData.uid, (int)currCHALLENGETOWERStep);
			break;
		case TUTORIAL_TYPE.PVP:
			currPVPStep = (TutorialFactory.PVPSTEP)step;
			PlayerPrefs.SetInt("currentStep_PVP"+ EVNEREN.ServerData.uid, (int)currPVPStep);
			break;
		case TUTORIAL_TYPE.DAILY:
			currDAILYStep = (TutorialFactory.DAILYSTEP)step;
			PlayerPrefs.SetInt("currentStep_DAILY"+ EVNEREN.ServerData.uid, (int)currDAILYStep);
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			currBLACKMARKETStep = (TutorialFactory.BLACKMARKETSTEP)step;
			PlayerPrefs.SetInt("currentStep_BLACKMARKET"+ EVNEREN.ServerData.uid, (int)currBLACKMARKETStep);
			break;
		case TUTORIAL_TYPE.DEFEAT:
			currDEFEATStep = (TutorialFactory.DEFEATSTEP)step;
			PlayerPrefs.SetInt("currentStep_DEFEAT"+ EVNEREN.ServerData.uid, (int)currDEFEATStep);
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			currDEFEAT2Step = (TutorialFactory.DEFEAT2STEP)step;
			PlayerPrefs.SetInt("currentStep_DEFEAT2"+ EVNEREN.ServerData.uid, (int)currDEFEAT2Step);
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			currDEFEAT3Step = (TutorialFactory.DEFEAT3STEP)step;
			PlayerPrefs.SetInt("currentStep_DEFEAT3"+ EVNEREN.ServerData.uid, (int)currDEFEAT3Step);
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			currDEFEAT4Step = (TutorialFactory.DEFEAT4STEP)step;
			PlayerPrefs.SetInt("currentStep_DEFEAT4"+ EVNEREN.ServerData.uid, (int)currDEFEAT4Step);
			break;
		case TUTORIAL_TYPE.TRAINING:
			currTRAININGStep = (TutorialFactory.TRAININGSTEP)step;
			PlayerPrefs.SetInt("currentStep_TRAINING"+ EVNEREN.ServerData.uid, (int)currTRAININGStep);
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			currEQUIPMENTStep = (TutorialFactory.EQUIPMENTSTEP)step;
			PlayerPrefs.SetInt("currentStep_EQUIPMENT"+ EVNEREN.ServerData.uid, (int)currEQUIPMENTStep);
			break;
		case TUTORIAL_TYPE.GUIDE:
			currGUIDEStep = (TutorialFactory.GUIDESTEP)step;
			PlayerPrefs.SetInt("currentStep_GUIDE"+ EVNEREN.ServerData.uid, (int)currGUIDEStep);
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			currDEFEATCOMPLETE1Step = (TutorialFactory.DEFEATCOMPLETE1STEP)step;
			PlayerPrefs.SetInt("currentStep_DEFEATCOMPLETE1"+ EVNEREN.ServerData.uid, (int)currDEFEATCOMPLETE1Step);
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			currDEFEATCOMPLETE2Step = (TutorialFactory.DEFEATCOMPLETE2STEP)step;
			PlayerPrefs.SetInt("currentStep_DEFEATCOMPLETE2"+ EVNEREN.ServerData.uid, (int)currDEFEATCOMPLETE2Step);
			break;
		}
		PlayerPrefs.Save();
	}

	void deleteItem(GameObject GridObject)
	{
		if(GridObject != null)
		{
			int cntChild = GridObject.transform.childCount;
			if ( cntChild > 0 ) {
				for ( var x = 0; x < cntChild; x++ ) {
					Transform childTrans = GridObject.transform.GetChild(0);

					if(childTrans == null)
						continue;

					GameObject childObj	 = childTrans.gameObject;
					if ( (childObj != null ) &&
					    !childObj.name.Contains("tutorialPrefab") )
					{
						if(childObj.name.Contains("worldMapDialogPrefab")){
							childObj.GetComponent<WorldMapDIalog>().close();
						}else{
							NGUITools.Destroy(childObj);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the dialog for the active step when name contains the step's startName. It opens
	/// nothing once the kind is complete, when the factory has no model for the step, or while a
	/// dialog is already open.
	/// </summary>
	public void checkTutorial(string name){
		TutorialModel model = getTutorialModel(getCurrentStepInteger());

		//check tutorial
		if(!tutorialComplete &&
		   model != null &&
		   currentDialog == null){
			// A name containing tutorialPrefab also passes this test; next relies on that to chain
			// straight into the following step's dialog.
			if(name.Contains(model.startName) || name.Contains("tutorialPrefab")){
				if(addObj == null){
					addObj = GameObject.Find("PopUp");
				}
				// At these DEFEAT2 and DEFEAT3 steps, the dialog waits for the server: the reward
				// request goes out instead, and for defeatreward2 the reply handler opens the
				// dialog. If the reward flag is false, getDefeatReward2 sends nothing and no
				// dialog opens on this call.
				if(tutorialType == TUTORIAL_TYPE.DEFEAT2 && currDEFEAT2Step == TutorialFactory.DEFEAT2STEP.TUTO2){
					getDefeatReward2();
				}else if(tutorialType == TUTORIAL_TYPE.DEFEAT3 && currDEFEAT3Step == TutorialFactory.DEFEAT3STEP.TUTO2 && EVNEREN.ServerData.defeatreward3){
					getDefeatReward3();
				}else{
					// The prefab is added as a child of PopUp. Its clone name,
					// tutorialPrefab(Clone), is how deleteTutorial finds it again.
					currentDialog = NGUITools.AddChild(addObj,  ResourceFactory.Load("prefabs/Tutorial/tutorialPrefab") as GameObject).GetComponent<TutorialDialog>();
					currentDialog.init(model);

					//add login button when tutorial in condition
					if(EVNEREN.ServerData.loginType.CompareTo("guest") == 0){
						if(model.pointerX > 450 && model.pointerY > 250)
						{
							GameObject tempObject = NGUITools.AddChild(addObj,  ResourceFactory.LoadFromResource("accountButton") as GameObject);
							tempObject.transform.localPosition = new Vector3(-580.0f,315.0f,0.0f);
						}
						else
						{
							GameObject tempObject = NGUITools.AddChild(addObj,  ResourceFactory.LoadFromResource("accountButton") as GameObject);
							tempObject.transform.localPosition = new Vector3(580.0f,315.0f,0.0f);
						}
					}
					tutorialComplete = false;
				}
			}
		}
	}

	/// <summary>
	/// Entry point for UI events. It first records tracking events, then either finishes the open
	/// step, when name matches its endName, tutorialPrefab or spriteDesc, or passes name to
	/// checkTutorial to try to open one.
	/// </summary>
	public void next(string name){
		//check others
		TutorialModel model = getTutorialModel(getCurrentStepInteger());
		if(model != null)
		  CCLog.Log("next tutorial is : " + name + ", and model name is : " + model.endName);

		//Event Trace CC
		if(EVNEREN.ServerData.isTapjoyOn) {
			//tuto
			if(tutorialType == TUTORIAL_TYPE.COMMON) {
				// Read before any advance below, so the event belongs to the step being left.
				int curStep = getCurrentStepInteger();
				CCLog.Log("******************now tuto step is : " + curStep);
				// These flags are keyed by step number only, with no uid, so each event fires once
				// per device. The flag is set after the switch for every step reached, including
				// steps with no event.
				if(PlayerPrefs.GetInt("first_tutor" + curStep) == 0) {
					switch(curStep) {
					case 1 : //타운
						TapjoyUnityManager.trackEvent("20160530", "CC9_마을 입장", 0); 
						break;
					case 3 : //소환
						TapjoyUnityManager.trackEvent("20160530", "CC10_뽑기", 0); 
						break;
					case 6 : //소환종료
						TapjoyUnityManager.trackEvent("20160530", "CC11_뽑기 종료", 0); 
						break;
					case 7 : //월드맵 1스테이지
						TapjoyUnityManager.trackEvent("20160530", "CC12_1-1입장", 0); 
						break;
					case 13 : //전투
						TapjoyUnityManager.trackEvent("20160530", "CC13_1-1탐험시작", 0); 
						break;
					case 18 : //월드맵 1스테이지 결과
						TapjoyUnityManager.trackEvent("20160530", "CC14_1-1결과", 0); 
						break;
					case 21 : //합성
						TapjoyUnityManager.trackEvent("20160530", "CC15_합성 튜토", 0); 
						break;
					case 25 : //캐릭강화
						TapjoyUnityManager.trackEvent("20160530", "CC16_능력치 튜토", 0); 
						break;
					case 32 : //월드맵 2스테이지
						TapjoyUnityManager.trackEvent("20160530", "CC17_1-2입장", 0); 
						break;
					case 33 : //월드맵 진입후 튜토리얼
						TapjoyUnityManager.trackEvent("20160530", "CC18_1-2결과", 0); 
						break;
					case 36 : //문장
						TapjoyUnityManager.trackEvent("20160530", "CC19_문장 튜토", 0); 
						break;
					case 40 : //장비강화
						TapjoyUnityManager.trackEvent("20160530", "CC20_트레이드 튜토", 0); 
						break;
					case 44 : //모험 시작
						TapjoyUnityManager.trackEvent("20160530", "CC21_모험입장", 0); 
						break;
					case 47 : //월드맵 3스테이지
						TapjoyUnityManager.trackEvent("20160530", "CC22_1-3입장", 0); 
						break;
					default : 
						break;
					}
					PlayerPrefs.SetInt("first_tutor" + curStep, 1);
				}
			}else if(tutorialType == TUTORIAL_TYPE.GUIDE) {
				int curStep = getCurrentStepInteger();
				CCLog.Log("******************now tuto guide 2 is : " + curStep);
				// Same once-per-step rule for the GUIDE kind, under separate guide_tutor keys.
				if(PlayerPrefs.GetInt("guide_tutor" + curStep) == 0) {
					switch(curStep) {
					case 2 : //월드맵 진입후 튜토리얼(3스테이지)
						TapjoyUnityManager.trackEvent("20160530", "CC23_1-3결과", 0); 
						break;
					default : 
						break;
					}

					PlayerPrefs.SetInt("guide_tutor" + curStep, 1);
				}
			}
		}

		//Event Trace CC
		if(tutorialType == TUTORIAL_TYPE.PVP) {	//pvp
			// Runs whether or not the tracking switch above is on. Start and end flags are keyed
			// by account, so on a given device step 1 sends its event only the first time; later
			// passes find the flag at 1 and skip it.
			int curStep =  getCurrentStepInteger();
			CCLog.Log("***** now pvp tuto step is : " + curStep);
			CCLog.Log("Event Trace pre CC65-1/CC65-2");
			switch(curStep) {
			case 1 : 
				if(PlayerPrefs.GetInt("PVPtrackStart"+EVNEREN.ServerData.account) == 0) {
					PlayerPrefs.SetInt("PVPtrackStart"+EVNEREN.ServerData.account,1);
					TapjoyUnityManager.trackEvent("20160530", "CC65-1_결투장 튜토 시작", 0); 
					CCLog.Log("Event Trace CC65-1");
				}
				break;
			case 11 : 
				if(PlayerPrefs.GetInt("PVPtrackEnd"+EVNEREN.ServerData.account) == 0) {
					PlayerPrefs.SetInt("PVPtrackEnd"+EVNEREN.ServerData.account,1);
					TapjoyUnityManager.trackEvent("20160530", "CC65-2_결투장 튜토 종료", 0); 
					CCLog.Log("Event Trace CC65-2");
				}
				break;
			default : 
				break;
			}
		}

		//Event Trace CC
		if(tutorialType == TUTORIAL_TYPE.RAID) {	//재앙
			// Same pattern as the PVP block, with the end event at step 10.
			int curStep = getCurrentStepInteger();
			CCLog.Log("****** now raid tuto step is : " + curStep);
			CCLog.Log("Event Trace pre CC45-1/CC45-2");
			switch(curStep) {
			case 1 : 
				if(PlayerPrefs.GetInt("RAIDtrackStart"+EVNEREN.ServerData.account) == 0) {
					PlayerPrefs.SetInt("RAIDtrackStart"+EVNEREN.ServerData.account,1);
					TapjoyUnityManager.trackEvent("20160530", "CC45-1_레이드 튜토 시작", 0); 
					CCLog.Log("Event Trace CC45-1");
				}
				break;
			case 10 : 
				if(PlayerPrefs.GetInt("RAIDtrackEnd"+EVNEREN.ServerData.account) == 0) {
					PlayerPrefs.SetInt("RAIDtrackEnd"+EVNEREN.ServerData.account,1);
					TapjoyUnityManager.trackEvent("20160530", "CC45-2_레이드 튜토 종료", 0); 
					CCLog.Log("Event Trace CC45-2");
				}
				break;
			default : 
				break;
			}
		}


		//Event Trace CC
		if(tutorialType == TUTORIAL_TYPE.GUIDE) {	//가이드
			// GUIDE start and end events at steps 1 and 6. These are separate from the GUIDE
			// step-2 event above, which only runs when the tracking switch is on.
			int curStep = getCurrentStepInteger();
			CCLog.Log("**** now guid tuto step is : " + curStep);
			CCLog.Log("Event Trace pre CC23-1/CC23-2");
			switch(curStep) {
			case 1 : 
				if(PlayerPrefs.GetInt("GUIDEtrackStart"+EVNEREN.ServerData.account) == 0) {
					PlayerPrefs.SetInt("GUIDEtrackStart"+EVNEREN.ServerData.account,1);
					TapjoyUnityManager.trackEvent("20160530", "CC23-1_교육 튜토 시작", 0); 
					CCLog.Log("Event Trace CC23-1");
				}
				break;
			case 6 : 
				if(PlayerPrefs.GetInt("GUIDEtrackEnd"+EVNEREN.ServerData.account) == 0) {
					PlayerPrefs.SetInt("GUIDEtrackEnd"+EVNEREN.ServerData.account,1);
					TapjoyUnityManager.trackEvent("20160530", "CC23-2_교육 튜토 종료", 0); 
					CCLog.Log("Event Trace CC23-2");
				}
				break;
			default : 
				break;
			}
		}


		// Finishing a step needs both an open dialog and a model. Without them, the event is
		// treated as a possible start instead.
		if(currentDialog != null && model != null){
			if(name.Contains(model.endName) || name.Contains("tutorialPrefab") || name.Contains("spriteDesc")){
				// The counter advances first and is then saved through setCurrentStep. The
				// completion checks and the chained checkTutorial below therefore see the new
				// step.
				addStep(1);
				setCurrentStep(getCurrentStepInteger());
				// The current dialog object is found before any chained dialog is added. Both
				// would be named tutorialPrefab(Clone), so finding it later could return the new
				// one.
				GameObject obj = deleteTutorial();
				currentDialog = null;

				// When the finished step unlocks a town icon beyond the server's current level,
				// only the unlock runs on this call. There is no chaining, no completion check and
				// no reward.
				if(model.iconUnLockStep > 0 && model.iconUnLockStep > EVNEREN.ServerData.iconUnLockStep){
					EVNEREN.ServerData.townmanager.info.setIconUnLock(model.iconUnLockStep);
				}else{
					//nextTutorial
					if(name.Contains("tutorialPrefab")){
						// model is still the step just finished; its isNext decides whether the
						// next dialog opens at once. checkTutorial then looks up the new step's
						// model itself.
						if(model != null && model.isNext){
							checkTutorial("tutorialPrefab");
						}
					}else if(name.Contains("spriteDesc")){
						if(model != null && model.isNext){
							checkTutorial("spriteDesc");
						}
					}
					
					CCLog.Log(getTutorialTypeName() + " : " + getCurrentStepInteger());
					CCLog.Log("MAX STEP : " + getMaxStep());
					if(tutorialType == TUTORIAL_TYPE.COMMON){
						// Reaching T43 after the advance starts the cutscene path instead of the
						// completion check, and only when cutscene data is present.
						if(currStep == TutorialFactory.TUTORIALSTEP.T43){
							if(EVNEREN.ServerData.cutSceneData != null){
								EVNEREN.ServerData.cutSceneLoading(0);
								StartCoroutine(loadCutSceneNextFrame());
							}
						}else if(getCurrentStepInteger() >= getMaxStep()){
							tutorialComplete = true; 	
						}
					}else if(getCurrentStepInteger() >= getMaxStep()){
						tutorialComplete = true; 	
					}

					// A completed DEFEAT or DEFEAT4 kind requests its server reward. The reply
					// also sets tutorialComplete.
					if(tutorialType == TUTORIAL_TYPE.DEFEAT && tutorialComplete){
						getDefeatReward();
					}else if(tutorialType == TUTORIAL_TYPE.DEFEAT4 && tutorialComplete){
						getDefeatReward4();
					}else if(tutorialType == TUTORIAL_TYPE.DEFEATCOMPLETE2 && tutorialComplete){
						// Finishing DEFEATCOMPLETE2 records a PVPTUTORIAL flag for the uid and
						// moves the manager to PVP step 1. setTutorialType computes
						// tutorialComplete from the PVP counter before setCurrentStep sets it to
						// 1, and setCurrentStep does not recompute it.
						PlayerPrefs.SetInt("PVPTUTORIAL_" + EVNEREN.ServerData.uid, 1);
						PlayerPrefs.Save();
						tutorialmanager.setTutorialType(TUTORIAL_TYPE.PVP);
						tutorialmanager.setCurrentStep(1);
					}
				}
					

				// Any guest account button is removed together with the dialog it was shown with.
				if(GameObject.Find("accountButton(Clone)") != null){
					GameObject.Destroy(GameObject.Find("accountButton(Clone)"));
				}
				// Unity's Destroy takes effect at the end of the frame, and obj may be null when
				// no clone was found.
				GameObject.Destroy(obj);
			}else{
				// Names that do not end the step may still start one.
				checkTutorial(name);
			}
		}else{
			checkTutorial(name);
		}
	}

	/// <summary>
	/// Waits 1.1 seconds of scaled game time, then marks the cutscene as the town type and loads
	/// the cutScene scene.
	/// </summary>
	IEnumerator loadCutSceneNextFrame(){
		yield return new WaitForSeconds(1.1f);
		EVNEREN.ServerData.cutSceneType = CutSceneManager.CUTSCENETYPE.TOWN;
		Application.LoadLevel("cutScene");
	}

	/// <summary>
	/// Sends the defeatreward command, but only while EVNEREN.ServerData.defeatreward is true.
	/// ServerConnect clears that flag and raises defeatreward2, so the four reward requests are
	/// unlocked one after another.
	/// </summary>
	void getDefeatReward(){
		if(EVNEREN.ServerData.defeatreward){
			//통신시작
			EVNEREN.ServerData.ServerLoading();
			
			//json 만들기
			Hashtable data = new Hashtable();
			data.Add("lang", EVNEREN.ServerData.lang);
			data.Add("svr", EVNEREN.ServerData.svr);	
			data.Add("platform", EVNEREN.ServerData.platform);	
			data.Add("uid", EVNEREN.ServerData.uid);
			data.Add("stage", EVNEREN.ServerData.currentStageNum);
			data.Add("command", "defeatreward");
			
			// The fields common to all four reward requests are serialized with JsonFx; only the
			// command value differs between them.
			string parameter = JsonWriter.Serialize(data);
			
			//request DefeatReward
			HttpRequest request = new HttpRequest(
				HttpUrlFactory.PLAYER,
				this.gameObject,
				parameter,
				1,
				0,
				"ServerConnect");
			// The request carries this GameObject and the method name ServerConnect, which is the
			// method that receives the reply, so that name must stay as it is.
			StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Second reward request, guarded by defeatreward2. Its reply opens the dialog that
	/// checkTutorial held back.
	/// </summary>
	void getDefeatReward2(){
		if(EVNEREN.ServerData.defeatreward2){
			//통신시작
			EVNEREN.ServerData.ServerLoading();

			//json 만들기
			Hashtable data = new Hashtable();
			data.Add("lang", EVNEREN.ServerData.lang);
			data.Add("svr", EVNEREN.ServerData.svr);	
			data.Add("platform", EVNEREN.ServerData.platform);	
			data.Add("uid", EVNEREN.ServerData.uid);
			data.Add("stage", EVNEREN.ServerData.currentStageNum);
			data.Add("command", "defeatreward2");
			
			string parameter = JsonWriter.Serialize(data);
			
			//request DefeatReward
			HttpRequest request = new HttpRequest(
				HttpUrlFactory.PLAYER,
				this.gameObject,
				parameter,
				1,
				0,
				"ServerConnect");
			StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Third reward request, guarded by defeatreward3.
	/// </summary>
	void getDefeatReward3(){
		if(EVNEREN.ServerData.defeatreward3){
//통신시작
			EVNEREN.ServerData.ServerLoading();

//json 만들기
			Hashtable data = new Hashtable();
			data.Add("lang", EVNEREN.ServerData.lang);
			data.Add("svr", EVNEREN.ServerData.svr);
			data.Add("platform", EVNEREN.ServerData.platform);	
			data.Add("uid", EVNEREN.ServerData.uid);
			data.Add("stage", EVNEREN.ServerData.currentStageNum);
			data.Add("command", "defeatreward3");

			string parameter = JsonWriter.Serialize(data);

//request DefeatReward
			HttpRequest request = new HttpRequest(
				HttpUrlFactory.PLAYER,
				this.gameObject,
				parameter,
				1,
				0,
				"ServerConnect");
			StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Fourth reward request, guarded by defeatreward4.
	/// </summary>
	void getDefeatReward4(){
		if(EVNEREN.ServerData.defeatreward4){
			//통신시작
			EVNEREN.ServerData.ServerLoading();
			
			//json 만들기
			Hashtable data = new Hashtable();
			data.Add("lang", EVNEREN.ServerData.lang);
			data.Add("svr", EVNEREN.ServerData.svr);	
			data.Add("platform", EVNEREN.ServerData.platform);	
			data.Add("uid", EVNEREN.ServerData.uid);
			data.Add("stage", EVNEREN.ServerData.currentStageNum);
			data.Add("command", "defeatreward4");
			
			string parameter = JsonWriter.Serialize(data);
			
			//request DefeatReward
			HttpRequest request = new HttpRequest(
				HttpUrlFactory.PLAYER,
				this.gameObject,
				parameter,
				1,
				0,
				"ServerConnect");
			StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Handles every reply to the reward requests. It removes the loading indicator, parses the
	/// JSON with Newtonsoft and branches on its command field. Unknown commands are ignored.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text){
		//통신끝
		EVNEREN.ServerData.ServerLoadingDelete();
			//초기화
			JToken data = JsonConvert.DeserializeObject<JToken>(text);
			
			//명령
			string commandData = data.Value<string>("command");
			
			//커멘드 체크
			switch(commandData){
			case "defeatreward":
				// Gold and cash are replaced with the server's totals, not added to, and then the
				// displayed values are refreshed.
				EVNEREN.ServerData.gold = data.Value<long>("gold");
				EVNEREN.ServerData.cash = data.Value<int>("cash");
				EVNEREN.ServerData.refreshGoldNCash();		

				EVNEREN.ServerData.defeatreward = false;
				EVNEREN.ServerData.defeatreward2 = true;

				EVNEREN.ServerData.showRewardListToast(data.Value<JArray>("toastreward"), null);

				// Any open unitDialog refreshes its gold display to the new total.
				GameObject unitDialogObj = GameObject.Find("unitDialog(Clone)");
				if(unitDialogObj != null){
					UnitDialog unitDialogScript = unitDialogObj.GetComponent<UnitDialog>();
					if(unitDialogScript != null){
						unitDialogScript.goldReset();
					}
				}
				tutorialComplete = true;
				break;
			case "defeatreward2":
				EVNEREN.ServerData.defeatreward2 = false;
				EVNEREN.ServerData.defeatreward3 = true;
				// The dialog is opened here, using the addObj that checkTutorial found before
				// sending the request, and the model for the current DEFEAT2 step.
				TutorialModel model = getTutorialModel(getCurrentStepInteger());
				currentDialog = NGUITools.AddChild(addObj,  ResourceFactory.Load("prefabs/Tutorial/tutorialPrefab") as GameObject).GetComponent<TutorialDialog>();
				currentDialog.init(model);

				break;
			case "defeatreward3":
				EVNEREN.ServerData.defeatreward3 = false;
				// The next reward flag is raised only from stage number 112 upward. For example,
				// stageNum 111 leaves defeatreward4 false.
				if(EVNEREN.ServerData.stageNum >= 112){
					EVNEREN.ServerData.defeatreward4 = true;
				}
				EVNEREN.ServerData.showRewardListToast(data.Value<JArray>("toastreward"), null);
				tutorialComplete = true;
				EVNEREN.ServerData.isTutorialDialog = false;
				CCLog.Log("defeatreward tutorial complete is " + tutorialComplete);

				break;
			case "defeatreward4":
				EVNEREN.ServerData.gold = data.Value<long>("gold");
				EVNEREN.ServerData.cash = data.Value<int>("cash");
				EVNEREN.ServerData.refreshGoldNCash();			
				EVNEREN.ServerData.defeatreward4 = false;
				EVNEREN.ServerData.showRewardListToast(data.Value<JArray>("toastreward"), null);
				tutorialComplete = true;
				break;
			// A notice reply only shows its message as a toast; no flags change.
			case "notice":
				EVNEREN.ServerData.showToast(data.Value<string>("msg"), false);
				break;
			default:
				break;
			}
	}
	
	//===============================================================================================
	//===============tutorial check==================================================================
	//===============================================================================================
	//현재 스텝
	public TutorialFactory.TUTORIALSTEP getCurrentStep(){
		// Always returns the COMMON counter, whatever tutorialType is. getCurrentStepInteger
		// returns the active one.
		return currStep;
	}

	/// <summary>
	/// Label used only in a log line in next. CHALLENGETOWER is shown as CHALLENGE.
	/// </summary>
	string getTutorialTypeName(){
		string tutorialName = string.Empty;
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			tutorialName = "COMMON";
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			tutorialName = "SLOTOPEN4";
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			tutorialName = "SLOTOPEN5";
			break;
		case TUTORIAL_TYPE.MISSION:
			tutorialName = "MISSION";
			break;
		case TUTORIAL_TYPE.RAID:
			tutorialName = "RAID";
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			tutorialName = "CHALLENGE";
			break;
		case TUTORIAL_TYPE.PVP:
			tutorialName = "PVP";
			break;
		case TUTORIAL_TYPE.DAILY:
			tutorialName = "DAILY";
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			tutorialName = "BLACKMARKET";
			break;
		case TUTORIAL_TYPE.DEFEAT:
			tutorialName = "DEFEAT";
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			tutorialName = "DEFEAT2";
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			tutorialName = "DEFEAT3";
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			tutorialName = "DEFEAT4";
			break;
		case TUTORIAL_TYPE.TRAINING:
			tutorialName = "TRAINING";
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			tutorialName = "EQUIPMENT";
			break;
		case TUTORIAL_TYPE.GUIDE:
			tutorialName = "GUIDE";
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			tutorialName = "DEFEATCOMPLETE1";
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			tutorialName = "DEFEATCOMPLETE2";
			break;
		default:
			break;
		}

		return tutorialName;
	}

	/// <summary>
	/// Enum arithmetic with no upper bound. Adding 1 at TUTOEND moves past it, and the at-or-past
	/// comparisons still treat that as complete.
	/// </summary>
	void addStep(int add){
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			currStep += add;
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			currSLOTOPEN4Step += add;
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			currSLOTOPEN5Step += add;
			break;
		case TUTORIAL_TYPE.MISSION:
			currMISSIONStep += add;
			break;
		case TUTORIAL_TYPE.RAID:
			currRAIDStep += add;
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			currCHALLENGETOWERStep += add;
			break;
		case TUTORIAL_TYPE.PVP:
			currPVPStep += add;
			break;
		case TUTORIAL_TYPE.DAILY:
			currDAILYStep += add;
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			currBLACKMARKETStep += add;
			break;
		case TUTORIAL_TYPE.DEFEAT:
			currDEFEATStep += add;
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			currDEFEAT2Step += add;
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			currDEFEAT3Step += add;
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			currDEFEAT4Step += add;
			break;
		case TUTORIAL_TYPE.TRAINING:
			currTRAININGStep += add;
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			currEQUIPMENTStep += add;
			break;
		case TUTORIAL_TYPE.GUIDE:
			currGUIDEStep += add;
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			currDEFEATCOMPLETE1Step += add;
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			currDEFEATCOMPLETE2Step += add;
			break;
		}
	}

	//현재 스텝 int 형으로
	public int getCurrentStepInteger(){
		// Gives 0 for a type with no case here. The tracking switches in next compare against
		// these raw numbers.
		int step = 0;

		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			step = (int)currStep;
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			step = (int)currSLOTOPEN4Step;
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			step = (int)currSLOTOPEN5Step;
			break;
		case TUTORIAL_TYPE.MISSION:
			step = (int)currMISSIONStep;
			break;
		case TUTORIAL_TYPE.RAID:
			step = (int)currRAIDStep;
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			step = (int)currCHALLENGETOWERStep;
			break;
		case TUTORIAL_TYPE.PVP:
			step = (int)currPVPStep;
			break;
		case TUTORIAL_TYPE.DAILY:
			step = (int)currDAILYStep;
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			step = (int)currBLACKMARKETStep;
			break;
		case TUTORIAL_TYPE.DEFEAT:
			step = (int)currDEFEATStep;
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			step = (int)currDEFEAT2Step;
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			step = (int)currDEFEAT3Step;
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			step = (int)currDEFEAT4Step;
			break;
		case TUTORIAL_TYPE.TRAINING:
			step = (int)currTRAININGStep;
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			step = (int)currEQUIPMENTStep;
			break;
		case TUTORIAL_TYPE.GUIDE:
			step = (int)currGUIDEStep;
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			step = (int)currDEFEATCOMPLETE1Step;
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			step = (int)currDEFEATCOMPLETE2Step;
			break;
		default:
			break;
		}

		return step;
	}

	//마지막 스텝
	int getMaxStep(){
		// Gives 0 for a type with no case here; next would then treat any step of 0 or more as
		// complete.
		int step = 0;
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			step = (int)TutorialFactory.TUTORIALSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			step = (int)TutorialFactory.SLOTOPEN4STEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			step = (int)TutorialFactory.SLOTOPEN5STEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.MISSION:
			step = (int)TutorialFactory.MISSIONSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.RAID:
			step = (int)TutorialFactory.RAIDSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			step = (int)TutorialFactory.CHALLENGETOWERSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.PVP:
			step = (int)TutorialFactory.PVPSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DAILY:
			step = (int)TutorialFactory.DAILYSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			step = (int)TutorialFactory.BLACKMARKETSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DEFEAT:
			step = (int)TutorialFactory.DEFEATSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			step = (int)TutorialFactory.DEFEAT2STEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			step = (int)TutorialFactory.DEFEAT3STEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			step = (int)TutorialFactory.DEFEAT4STEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.TRAINING:
			step = (int)TutorialFactory.TRAININGSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			step = (int)TutorialFactory.EQUIPMENTSTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.GUIDE:
			step = (int)TutorialFactory.GUIDESTEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			step = (int)TutorialFactory.DEFEATCOMPLETE1STEP.TUTOEND;
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			step = (int)TutorialFactory.DEFEATCOMPLETE2STEP.TUTOEND;
			break;
		default:
			break;
		}
		return step;


	}

	public bool getTutorialComplete(){
		return tutorialComplete;
	}

	/// <summary>
	/// Removes the open dialog when the step's model has isClose set. The COMMON counter currStep
	/// is cast to an int and then read under the active tutorialType.
	/// </summary>
	public void deleteTutorialFunc(){
		TutorialModel model = getTutorialModel((int)currStep);
		if(model != null){
			GameObject.Destroy(deleteTutorial(model.isClose));
		}
	}

	/// <summary>
	/// Passes the int to the factory lookup for the active kind. null means there is no dialog for
	/// that step, which makes checkTutorial and next do nothing.
	/// </summary>
	public TutorialModel getTutorialModel(int step){
		TutorialModel model = null;
		switch(tutorialType){
		case TUTORIAL_TYPE.COMMON:
			model = TutorialFactory.getTutorialModel((TutorialFactory.TUTORIALSTEP)step);
			break;
		case TUTORIAL_TYPE.SLOTOPEN4:
			model = TutorialFactory.getSLOTOPEN4Model((TutorialFactory.SLOTOPEN4STEP)step);
			break;
		case TUTORIAL_TYPE.SLOTOPEN5:
			model = TutorialFactory.getSLOTOPEN5Model((TutorialFactory.SLOTOPEN5STEP)step);
			break;
		case TUTORIAL_TYPE.MISSION:
			model = TutorialFactory.getMISSIONModel((TutorialFactory.MISSIONSTEP)step);
			break;
		case TUTORIAL_TYPE.RAID:
			model = TutorialFactory.getRAIDModel((TutorialFactory.RAIDSTEP)step);
			break;
		case TUTORIAL_TYPE.CHALLENGETOWER:
			model = TutorialFactory.getCHALLENGETOWERModel((TutorialFactory.CHALLENGETOWERSTEP)step);
			break;
		case TUTORIAL_TYPE.PVP:
			model = TutorialFactory.getPVPModel((TutorialFactory.PVPSTEP)step);
			break;
		case TUTORIAL_TYPE.DAILY:
			model = TutorialFactory.getDAILYModel((TutorialFactory.DAILYSTEP)step);
			break;
		case TUTORIAL_TYPE.BLACKMARKET:
			model = TutorialFactory.getBLACKMARKETModel((TutorialFactory.BLACKMARKETSTEP)step);
			break;
		case TUTORIAL_TYPE.DEFEAT:
			model = TutorialFactory.getDEFEATModel((TutorialFactory.DEFEATSTEP)step);
			break;
		case TUTORIAL_TYPE.DEFEAT2:
			model = TutorialFactory.getDEFEAT2Model((TutorialFactory.DEFEAT2STEP)step);
			break;
		case TUTORIAL_TYPE.DEFEAT3:
			model = TutorialFactory.getDEFEAT3Model((TutorialFactory.DEFEAT3STEP)step);
			break;
		case TUTORIAL_TYPE.DEFEAT4:
			model = TutorialFactory.getDEFEAT4Model((TutorialFactory.DEFEAT4STEP)step);
			break;
		case TUTORIAL_TYPE.TRAINING:
			model = TutorialFactory.getTRAININGModel((TutorialFactory.TRAININGSTEP)step);
			break;
		case TUTORIAL_TYPE.EQUIPMENT:
			model = TutorialFactory.getEQUIPMENTModel((TutorialFactory.EQUIPMENTSTEP)step);
			break;
		case TUTORIAL_TYPE.GUIDE:
			model = TutorialFactory.getGUIDEModel((TutorialFactory.GUIDESTEP)step);
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE1:
			model = TutorialFactory.getDEFEATCOMPLETE1Model((TutorialFactory.DEFEATCOMPLETE1STEP)step);
			break;
		case TUTORIAL_TYPE.DEFEATCOMPLETE2:
			model = TutorialFactory.getDEFEATCOMPLETE2Model((TutorialFactory.DEFEATCOMPLETE2STEP)step);
			break;
		default:
			break;
		}
		return model;

	}

	/// <summary>
	/// Returns the dialog object rather than destroying it, so the caller can choose when to
	/// destroy it. The result is null when isClose is false or no direct child of PopUp has the
	/// clone name.
	/// </summary>
	GameObject deleteTutorial(bool isClose = true){
		if(isClose){
			if(addObj == null){
				addObj = GameObject.Find("PopUp");
			}
			Transform tempTutorialDialog =  addObj.transform.FindChild("tutorialPrefab(Clone)");

			if(tempTutorialDialog != null)
				return tempTutorialDialog.gameObject;
		}
		return null;
	}

	//현재 스텝 세팅
	public void setBaseStep(){
		// isSet is never set to true in this method, so every block below runs.
		bool isSet = false;

		//커먼
		currStep = (TutorialFactory.TUTORIALSTEP)PlayerPrefs.GetInt("newCurrentStep" + EVNEREN.ServerData.uid);

		//슬릇 오픈4
		currSLOTOPEN4Step = (TutorialFactory.SLOTOPEN4STEP)PlayerPrefs.GetInt("newCurrentStep_SLOTOPEN4"+ EVNEREN.ServerData.uid);
		// A saved value other than TUTO0, including partial progress, counts as finished and is
		// raised to TUTOEND. PlayerPrefs.GetInt returns 0 for a missing key.
		if(currSLOTOPEN4Step != TutorialFactory.SLOTOPEN4STEP.TUTO0){
			currSLOTOPEN4Step = TutorialFactory.SLOTOPEN4STEP.TUTOEND;
			tutorialComplete = true;
		}

		//국왕가이드
		if(!isSet){
			// The same finished-or-not rule applies to each saved kind that follows. Each block
			// overwrites tutorialComplete, so when tutorialType is not COMMON, only the last block
			// decides its value.
			currGUIDEStep = (TutorialFactory.GUIDESTEP)PlayerPrefs.GetInt("currentStep_GUIDE"+ EVNEREN.ServerData.uid);
			if(currGUIDEStep != TutorialFactory.GUIDESTEP.TUTO0){
				currGUIDEStep = TutorialFactory.GUIDESTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//퀘스트
		if(!isSet){
			currMISSIONStep = (TutorialFactory.MISSIONSTEP)PlayerPrefs.GetInt("newCurrentStep_MISSION"+ EVNEREN.ServerData.uid);
			if(currMISSIONStep != TutorialFactory.MISSIONSTEP.TUTO0){
				currMISSIONStep = TutorialFactory.MISSIONSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//슬릇 오픈5
		if(!isSet){
			currSLOTOPEN5Step = (TutorialFactory.SLOTOPEN5STEP)PlayerPrefs.GetInt("newCurrentStep_SLOTOPEN5"+ EVNEREN.ServerData.uid);
			if(currSLOTOPEN5Step != TutorialFactory.SLOTOPEN5STEP.TUTO0){
				currSLOTOPEN5Step = TutorialFactory.SLOTOPEN5STEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//도전의탑
		if(!isSet){
			currCHALLENGETOWERStep = (TutorialFactory.CHALLENGETOWERSTEP)PlayerPrefs.GetInt("newCurrentStep_CHALLENGETOWER"+ EVNEREN.ServerData.uid);
			if(currCHALLENGETOWERStep != TutorialFactory.CHALLENGETOWERSTEP.TUTO0){
				currCHALLENGETOWERStep = TutorialFactory.CHALLENGETOWERSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//레이드
		if(!isSet){
			currRAIDStep = (TutorialFactory.RAIDSTEP)PlayerPrefs.GetInt("currentStep_RAID"+ EVNEREN.ServerData.uid);
			if(currRAIDStep != TutorialFactory.RAIDSTEP.TUTO0){
				currRAIDStep = TutorialFactory.RAIDSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//장비강화
		if(!isSet){
			currEQUIPMENTStep = (TutorialFactory.EQUIPMENTSTEP)PlayerPrefs.GetInt("currentStep_EQUIPMENT"+ EVNEREN.ServerData.uid);
			if(currEQUIPMENTStep != TutorialFactory.EQUIPMENTSTEP.TUTO0){
				currEQUIPMENTStep = TutorialFactory.EQUIPMENTSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//영웅소집
		if(!isSet){
			currTRAININGStep = (TutorialFactory.TRAININGSTEP)PlayerPrefs.GetInt("currentStep_TRAINING"+ EVNEREN.ServerData.uid);
			if(currTRAININGStep != TutorialFactory.TRAININGSTEP.TUTO0){
				currTRAININGStep = TutorialFactory.TRAININGSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//블랙마켓
		if(!isSet){
			currBLACKMARKETStep = (TutorialFactory.BLACKMARKETSTEP)PlayerPrefs.GetInt("currentStep_BLACKMARKET"+ EVNEREN.ServerData.uid);
			if(currBLACKMARKETStep != TutorialFactory.BLACKMARKETSTEP.TUTO0){
				currBLACKMARKETStep = TutorialFactory.BLACKMARKETSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//결투장
		if(!isSet){
			currPVPStep = (TutorialFactory.PVPSTEP)PlayerPrefs.GetInt("currentStep_PVP"+ EVNEREN.ServerData.uid);
			if(currPVPStep != TutorialFactory.PVPSTEP.TUTO0){
				currPVPStep = TutorialFactory.PVPSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//출석
		if(!isSet){
			currDAILYStep = (TutorialFactory.DAILYSTEP)PlayerPrefs.GetInt("currentStep_DAILY"+ EVNEREN.ServerData.uid);
			if(currDAILYStep != TutorialFactory.DAILYSTEP.TUTO0){
				currDAILYStep = TutorialFactory.DAILYSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//풍족
		if(!isSet){
			// The DEFEAT-family kinds are not read from PlayerPrefs. A counter below TUTO1 starts
			// at TUTO1; anything else becomes TUTOEND, so a second call after reaching TUTO1 marks
			// the kind done.
			if(currDEFEATStep < TutorialFactory.DEFEATSTEP.TUTO1){
				currDEFEATStep = TutorialFactory.DEFEATSTEP.TUTO1;
				tutorialComplete = false;
			}else{
				currDEFEATStep = TutorialFactory.DEFEATSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//편안의 즐거움
		if(!isSet){
			if(currDEFEAT2Step < TutorialFactory.DEFEAT2STEP.TUTO1){
				currDEFEAT2Step = TutorialFactory.DEFEAT2STEP.TUTO1;
				tutorialComplete = false;
			}else{
				currDEFEAT2Step = TutorialFactory.DEFEAT2STEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//신용
		if(!isSet){
			if(currDEFEAT3Step < TutorialFactory.DEFEAT3STEP.TUTO1){
				currDEFEAT3Step = TutorialFactory.DEFEAT3STEP.TUTO1;
				tutorialComplete = false;
				CCLog.Log("tutorial complete is : " + tutorialComplete);
			}else{
				currDEFEAT3Step = TutorialFactory.DEFEAT3STEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//정복
		if(!isSet){
			if(currDEFEAT4Step < TutorialFactory.DEFEAT4STEP.TUTO1){
				//auto set tuto
				currDEFEAT4Step = TutorialFactory.DEFEAT4STEP.TUTO1;
				tutorialComplete = false;
			}else{
				currDEFEAT4Step = TutorialFactory.DEFEAT4STEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//승리 끝 1
		if(!isSet){
			if(currDEFEATCOMPLETE1Step < TutorialFactory.DEFEATCOMPLETE1STEP.TUTO1){
				currDEFEATCOMPLETE1Step = TutorialFactory.DEFEATCOMPLETE1STEP.TUTO1;
				tutorialComplete = false;
			}else{
				currDEFEATCOMPLETE1Step = TutorialFactory.DEFEATCOMPLETE1STEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//승리 끝 2
		if(!isSet){
			if(currDEFEATCOMPLETE2Step < TutorialFactory.DEFEATCOMPLETE2STEP.TUTO1){
				currDEFEATCOMPLETE2Step = TutorialFactory.DEFEATCOMPLETE2STEP.TUTO1;
				tutorialComplete = false;
			}else{
				currDEFEATCOMPLETE2Step = TutorialFactory.DEFEATCOMPLETE2STEP.TUTOEND;
				tutorialComplete = true;
			}
		}

		//커먼
		if(tutorialType == TUTORIAL_TYPE.COMMON){
			// Saved COMMON progress resumes at a checkpoint of its range, relying on the enum's
			// declaration order. For example, a saved T5 resumes at T6, a saved T8 goes back to
			// T7, and a saved T20 resumes at T18.
			if(currStep <= TutorialFactory.TUTORIALSTEP.T3){
				currStep = TutorialFactory.TUTORIALSTEP.T1;
				tutorialComplete = false;
			}else if(currStep == TutorialFactory.TUTORIALSTEP.T4){
				currStep = TutorialFactory.TUTORIALSTEP.T4;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T5 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T6){
				currStep = TutorialFactory.TUTORIALSTEP.T6;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T7 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T8){
				currStep = TutorialFactory.TUTORIALSTEP.T7;
				tutorialComplete = false;
			}else if(currStep == TutorialFactory.TUTORIALSTEP.T9){
				currStep = TutorialFactory.TUTORIALSTEP.T9;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T10 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T12){
				currStep = TutorialFactory.TUTORIALSTEP.T10;
				tutorialComplete = false;
			}else if(currStep <= TutorialFactory.TUTORIALSTEP.T16){
				currStep = TutorialFactory.TUTORIALSTEP.T13;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T17 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T22){
				currStep = TutorialFactory.TUTORIALSTEP.T18;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T23 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T24){
				currStep = TutorialFactory.TUTORIALSTEP.T24;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T25 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T31){
				// The checkpoint can lie inside the range: a saved T25 moves forward to T27, while
				// a saved T31 goes back to T27.
				currStep = TutorialFactory.TUTORIALSTEP.T27;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T32 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T36){
				currStep = TutorialFactory.TUTORIALSTEP.T33;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T37 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T41){
				currStep = TutorialFactory.TUTORIALSTEP.T37;
				tutorialComplete = false;
			}else if(TutorialFactory.TUTORIALSTEP.T42 <= currStep && 
			   currStep <= TutorialFactory.TUTORIALSTEP.T45){
				currStep = TutorialFactory.TUTORIALSTEP.T43;
				tutorialComplete = false;
			}else{
				// Anything past T45, including TUTOEND itself, marks the common tutorial done.
				currStep = TutorialFactory.TUTORIALSTEP.TUTOEND;
				tutorialComplete = true;
			}
		}else{
			// Only the in-memory COMMON counter is moved to the end; its saved key is left
			// unchanged.
			currStep = TutorialFactory.TUTORIALSTEP.TUTOEND;
		}

		CCLog.Log("tutorialType : " + tutorialType);
		CCLog.Log("step : " + getCurrentStepInteger());
	}

	void Awake(){
		// Awake runs before any Start in the scene, so other scripts can use tutorialmanager from
		// their Start methods.
		tutorialmanager = this;
	}

	void Start(){
		// A scene with a tutorial resumes the player's saved steps.
		setBaseStep();
	}
}
