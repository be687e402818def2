/*
 * Sets up a player-versus-player battle scene. Start builds the battle interface and a hidden chat
 * panel, loads the stage background and music, then requests match info, first calling
 * downloadMeta with the name "requestPvpInfo" when no attack models are cached. startBattle later
 * shows the interface, plays the player units' opening animations and speech, and logs analytics.
 * resultDelay waits, then opens the result dialog once.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;



public class PvpProto01BattleManager : PvpBattleManager {

	public float damageDecreaseRate = 0.5f; 

	// Use this for initialization
	void Start () {
		
		currentBattleType = BATTLETYPE.PVP;
		insertButtonList = new BetterList<PvpInsertButtonManager> ();
		battleInterfaceGameObject = NGUITools.AddChild (GameObject.Find ("InterfacePanel"), ResourceFactory.Load ("prefabs/PVP/proto01BattleInterface") as GameObject);
		battleInterfaceGameObject.name = "BattleInterface";
		skillButtonContainer = battleInterfaceGameObject.transform.FindChild ("skillbuttoncontainer");
		battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
		// startBattle calls pvpBattleInterface, so the prefab's BattleInterface component must be
		// a PvpProto01BattleInterface.
		if (battleInterface is PvpProto01BattleInterface) {
			pvpBattleInterface = (PvpProto01BattleInterface)battleInterface;
		}
		initAutoBattleFromPrefs ();
		battleInterface.gameObject.SetActive (false);
		
		chatObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load ("prefabs/INTERFACE/ChatPanel") as GameObject );
		chatObj.name = "ChatPanel";
		chatObj.transform.localPosition = new Vector3(-44,-10,0);
		chatObj.SetActive (false);
		bg3Dposition = bgScrollManager.transform;
		stage = "pvpstage";
		string bgpath = "prefabs/battle/stagebg/pvpstage/" + stage;
		ResourceFactory.instantiateAsyncBgMap (bgpath, null);
		ServerData.playBGM (ResourceFactory.Load ("sound/BGM/battle1") as AudioClip,1.0f);
		// An empty attack-model table means metadata has not been loaded yet.
		if (ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
			downloadMeta("requestPvpInfo");
		} else {
			requestPvpInfo();
		}
		deadAlpahList = new BetterList<UnitManager>();
		interfacePanel = GameObject.Find ("InterfacePanel").transform;
	}

	public override void startBattle(){
		// init
		isAutoBattle = false;
		pvpBattleInterface.setAutoBattleButton(isAutoBattle);
		battleInterface.gameObject.SetActive (true);
		chatObj.SetActive (false);
		vsAnim = NGUITools.AddChild(GameObject.Find ("InterfacePanel"),ResourceFactory.Load("prefabs/battleInterface/vsPrefabs") as GameObject);
		vsAnim.SetActive(false);
		
		
		// Each player unit loops the "winer" animation on track 0, with "stand" queued to follow
		// on the same track.
		foreach(UnitManager unit in myUnitList){
			unit.getMainAni().state.SetAnimation(0, "winer",true);
			unit.getMainAni().state.AddAnimation(0, "stand",true,0);
		}
		StartCoroutine(startSpeechAction());
		pvpBattleInterface.setAutoBattleEffectOn ();
		tabjoyLogUnits();
		tabjoyLogContentUserCount();
	}

	protected override IEnumerator resultDelay(Newtonsoft.Json.Linq.JToken result,bool win){
		yield return new WaitForSeconds(2.5f);
		// The null check keeps the result dialog from being created twice if this runs again.
		if (resultDialogObj == null) {
			resultDialogObj = NGUITools.AddChild (GameObject.Find ("InterfacePanel"), ResourceFactory.Load ("prefabs/PVP/pvpResultDialog") as GameObject);
			resultDialogObj.transform.localPosition = new Vector3 (0, 0, -40);
			resultDialogObj.GetComponent<PvpResultManager> ().pvpProto01Init (result, win,enemyuid);
		
			// Vibration happens only with the dialog's first creation and only when that server
			// setting is on.
			if (ServerData.stageClearVibration) {
				Handheld.Vibrate ();
			}	
		}
	}	

}
