/*
 * Runs one challenge-tower battle scene. Start builds the interface, chat panel and background,
 * then sends the tower-info request, first calling downloadMeta with the name requestTowerInfo
 * when the attack-model table is empty. ServerConnect takes the reply and fills the team, the
 * formation positions and up to three enemy step arrays, then delayFirstShowUnits spawns the team,
 * scrolls in and spawns step 1. When a scroll stops, scrollStopCallback starts the fight; when a
 * step is cleared, battleFinishCallback either advances through delayMoveNext or, once maxStep is
 * reached, plays the win effect and sends a win request whose reply opens the result dialog.
 * Update shares stepCount, isScrolling, isScrollStoping, scrollStopTime and cameraMove with these
 * coroutines to slide enemies and pan the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using JsonFx.Json;

[Beebyte.Obfuscator.Skip]
public class TowerBattleManager_20150104 : TowerBattleManager {
	/// <summary>
	/// PlayerPrefs key that holds the auto-battle choice as 1 or 0; setAutoBattle writes it and
	/// initAutoBattleFromPrefs reads it.
	/// </summary>
	private const string STAGE_AUTOBATTLE_KEY = "towerautobattle";
	/// <summary>
	/// Countdown in seconds until Update next calls adjustAllUnitPosition; it starts at 0, so the
	/// first unfinished frame runs the adjustment at once.
	/// </summary>
	private float duplicateCheckDelta;

	private TowerBattleInterface towerBattleInterface;

	public TowerBattleManager_20150104 () {
	}

	private string stage;

	private BetterList<GameObject> step1EnemyObjList;
	private BetterList<GameObject> step2EnemyObjList;
	private BetterList<GameObject> step3EnemyObjList;

	/// <summary>
	/// While true, Update slides every live enemy left so they move with the scrolling map.
	/// </summary>
	private bool isScrolling;
	private bool isScrollStoping;
	/// <summary>
	/// Seconds left in the scroll slowdown; Update scales enemy speed by scrollStopTime * 2, so a
	/// start value of 0.5 gives a factor of 1 that falls toward 0.
	/// </summary>
	private float scrollStopTime;

	private GameObject bossAppearEffectObj;
	private GameObject chatObj;
	private Transform bg3Dposition;

	/// <summary>
	/// Gates calculateMap in Update; it is set by checkCameraStart and cleared by checkCameraEnd.
	/// </summary>
	private bool checkCamera;
	/// <summary>
	/// Number of non-null step arrays in the server reply, counted in ServerConnect;
	/// battleFinishCallback compares stepCount with it to decide between the next step and the win.
	/// </summary>
	private int maxStep;
	
	void Start () {

		currentBattleType = BATTLETYPE.TOWER;
		battleInterfaceGameObject = NGUITools.AddChild (GameObject.Find ("InterfacePanel"), ResourceFactory.Load ("prefabs/ChallengeTower/BattleInterface") as GameObject);
		battleInterfaceGameObject.name = "BattleInterface";
		skillButtonContainer = battleInterfaceGameObject.transform.FindChild ("skillbuttoncontainer");
		battleInterface = battleInterfaceGameObject.GetComponent <BattleInterface> ();
		// The typed reference is only set when the prefab's component really is a
		// TowerBattleInterface; it is later used for the stage name, the step tween and the auto
		// button.
		if (battleInterface is TowerBattleInterface) {
			towerBattleInterface = (TowerBattleInterface)battleInterface;
		}
		// Reads the stored auto flag early; delayFirstShowUnits pushes it to the button once the
		// interface is shown.
		initAutoBattleFromPrefs ();
		// The interface and the chat panel stay hidden until the second wait in
		// delayFirstShowUnits.
		battleInterface.gameObject.SetActive (false);
		chatObj = NGUITools.AddChild (battleInterfaceGameObject , ResourceFactory.Load ("prefabs/INTERFACE/ChatPanel") as GameObject);
		chatObj.name = "ChatPanel";
		chatObj.transform.localPosition = new Vector3(-26.61f, 60, 0);
		chatObj.SetActive (false);

		bg3Dposition = bgScrollManager.transform;

		stage = "towerbg";
		string stagePath = "prefabs/battle/stagebg/towerbg/" + stage;
		ResourceFactory.instantiateAsyncBgMap(stagePath, null); 

		EVNEREN.ServerData.playBGM(ResourceFactory.Load ("sound/BGM/battle1") as AudioClip, 1f);

		// An empty attack-model table means the metadata is not loaded yet, so it is fetched
		// first; otherwise the tower request goes out at once.
		if (ServerData.unitidAtkNum2AttackModelHash.Count<=0) {
			downloadMeta("requestTowerInfo");
		}else{
			requestTowerInfo();
		}

		// Collects units that died; calculateMap still counts their positions, and bgScrollManager
		// receives the list between steps.
		deadAlpahList = new BetterList<UnitManager>();
	}

	private void changeBgm(int bgmNum){
		EVNEREN.ServerData.playBGM(ResourceFactory.Load ("sound/BGM/battle"+bgmNum) as AudioClip, 1f);
	}

	protected override void setAutoBattle (bool value)
	{
		// The flag is saved right away, so the choice persists into the next tower battle, and
		// refreshAutoManager applies it.
		isAutoBattle = value;
		PlayerPrefs.SetInt(STAGE_AUTOBATTLE_KEY, value ? 1 : 0);
		PlayerPrefs.Save();
		refreshAutoManager ();
	}
	
	protected override void initAutoBattleFromPrefs ()
	{
		// GetInt returns 0 for a missing key, so auto battle starts off on first use.
		int autoBattleValue = PlayerPrefs.GetInt(STAGE_AUTOBATTLE_KEY);
		isAutoBattle = autoBattleValue == 1;
	}

	/// <summary>
	/// Timeline: units load, then after 0.8 s they run and the map scrolls; after 1 more second the
	/// interface appears; after 0.3 s more the scroll starts slowing over 0.5 s.
	/// </summary>
	private IEnumerator delayFirstShowUnits() {
		GameObject LoadingPanel = GameObject.Find("LoadingPanel");
		EVNEREN.ServerData.deleteLoadingItem(LoadingPanel);

		loadMyUnits ();
		preLoadAllEnemy ();
		
		yield return new WaitForSeconds (0.8f);

		int myUnitCount = myUnitList.size;
		for (int i = 0; i < myUnitCount; i++) {
			myUnitList [i].setRunAction (true);
		}
		setmyUnitPosition ();
		doMapScroll ();
		// stepCount goes from 0 to 1 here, before makeEnemy reads it to pick enemyJsonData1;
		// swapping these lines would spawn no enemies.
		stepCount++;
		StartCoroutine (makeEnemy());
		isScrolling = true;
		towerBattleInterface.showStageName();

		
		yield return new WaitForSeconds (1f);

		towerBattleInterface.setAutoBattleButton (isAutoBattle);
		battleInterface.gameObject.SetActive(true);
		chatObj.SetActive (true);
		skillButtonContainer.localPosition = new Vector3 (250f, -260f, 0f);
		skillButtonContainer.localScale = new Vector3 (0.9f, 0.9f, 1f);
		towerBattleInterface.setStepTween(1,1f);

		yield return new WaitForSeconds (0.3f);
		
		// The same 0.5 s goes to the background slowdown and to scrollStopTime, which Update uses
		// to slow the enemy slide.
		stopMapScrollSlowly (0.5f);
		isScrollStoping = true;
		scrollStopTime = 0.5f;
	}

	public void defeat(){
		GameObject popobj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load ("prefabs/ChallengeTower/ChallengeResultDialog") as GameObject);
		ChallengeResultManager result = popobj.GetComponent<ChallengeResultManager>();
		// Opens the tower result dialog in its defeat form on the battle interface, drawn in front
		// at z -20.
		result.defeatInit(totalMyUnitList, totalMyUnitList);
		popobj.transform.localPosition = new Vector3 (0, 0, -20);
	}

	protected override void loadMyUnits ()
	{
		// Builds each unit from its team entry. Stats are looked up by unitId + grade and the
		// passive by unitId + "_" + grade, so unit "A" at grade 3 uses keys "A3" and "A_3".
		// Entries with an empty unitId, or whose prefab fails to load, are skipped.
		BetterList<UnitManager> tempList = new BetterList<UnitManager> ();
		int myUnitCount = myTeamJsonData.Count;
		
		for (int i = 0; i < myUnitCount; i++) {
			JToken token = myTeamJsonData [i];
			
			// 공통정보 셋팅
			UnitCommonModel common = new UnitCommonModel ();
			common.setUnitInfo (token, false, 0);

			if (common.unitId != null && common.unitId.Length > 0) {
				
				string refcol = common.unitId + common.grade;
				
				UnitBaseStatModel stat = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash [refcol] as UnitBaseStatModel;
				
				AttackModelManager atkManager = new AttackModelManager (refcol, null);
				
				string pasRefcol = common.unitId + "_" + common.grade;
				PassiveBufModel pasModel = EVNEREN.ServerData.unitid2PassiveBufModelHash [pasRefcol] as PassiveBufModel;

				string prefapath = stat.prefabs;
				// An equipped costume replaces the stat prefab name before the prefab path is
				// resolved.
				playerCostume costumeCheck = ServerData.getUseCostume(common.serverId);
				if(costumeCheck != null)
				{
					prefapath = costumeCheck.costume_id;
				}
				string prefabPath = UnitFactory.getUnitPrefabPath(prefapath);

				GameObject unitObj = NGUITools.AddChild (unitContainer, ResourceFactory.Load (prefabPath) as GameObject);
				
				if (unitObj != null) {
					UnitManager unit = unitObj.GetComponent <UnitManager> ();
					
					unit.setUnitInfo (this, common, stat, atkManager, pasModel, false, false);
					tempList.Add (unit);
				}
			}
		}
		
		// The loops below read myUnitList, not tempList, so this ordering call is what fills the
		// list they use.
		orderMyUnitListByAtkRange (tempList);
		makeSkillButtons ();
		orderMeleeUnits();

		myUnitCount = myUnitList.size;
		
		for (int i = 0; i < myUnitCount; i++) {
			float[] temp = posManager.getPostion(i,myUnitCount);
			// Each unit starts 1800 to the left of its formation slot, minus up to 50 at random,
			// with z = y / 10; slot (100, -40) gives x between -1750 and -1700 and z = -4.
			myUnitList [i].transform.localPosition = new Vector3 (temp[0] - 1800f - (Random.value * 50f) , temp [1], temp[1]/10f);
		}

		// Snapshot taken before any deaths remove units; the result dialogs get the full team from
		// it.
		totalMyUnitList = myUnitList.Clone();
	}

	public void checkCameraStart(){
		checkCamera = true;
	}
	
	/// <summary>
	/// Stops calculateMap and panning, and returns the zoom to 1 if it was changed.
	/// </summary>
	public void checkCameraEnd(){
		checkCamera = false;
		cameraMove = false;
		if (battleCameraScale != 1){
			tweenCameraZoomInAndOut(1f, 0f);
			battleCameraScale = 1f;
		}
	}

	/// <summary>
	/// First-step path: resets the scroll state, holds the team in place for 1 s, then starts the
	/// fight.
	/// </summary>
	private IEnumerator delayFirstShowUnitsAfterStopScroll() {

		isScrolling = false;
		isScrollStoping = false;
		scrollStopTime = 0f;

		int size = myUnitList.size;
		for (int i = 0; i < size; i++) {
			myUnitList [i].setUnitWait (true);
		}
		
		yield return new WaitForSeconds (1f);

		startFirstBattle ();
	}
	
	/// <summary>
	/// Differs from startBattle by switching on always-on passives once and adding AutoSkillManager
	/// the first time.
	/// </summary>
	private void startFirstBattle(){
		checkCameraStart();
		battleInterface.startDeltaTimeLimit ();
		
		// 여기서 버프 적용!
		for(int k=0; k<myUnitList.size; k++)
		{
			myUnitList[k].passiveManager.passiveOnAlways(false);
			
		}
		
		int myUnitCount = myUnitList.size;
		for (int i = 0; i < myUnitCount; i++) {
			myUnitList [i].setUnitWait (false);
			myUnitList [i].setSkillEnableCallFromParent (true, 0);
		}
		
		int enemyCount = enemyList.size;
		for (int i = 0; i < enemyCount; i++) {
			enemyList [i].setUnitWait (false);
			enemyList [i].setSkillEnableCallFromParent (true, 0);
		}
		
		changeBgm(2);
		isBattleStarted = true;
		if (autoManager == null) {
			autoManager = gameObject.AddComponent<AutoSkillManager>();
		}
	}

	private IEnumerator delayMoveNextAfterStopScroll() {
		
		isScrolling = false;
		isScrollStoping = false;
		scrollStopTime = 0;

		int size = myUnitList.size;
		for (int i = 0; i < size; i++) {
			myUnitList [i].setUnitWait (true);
		}
		
		yield return new WaitForSeconds (1f);
		
		startBattle ();
	}
	
	/// <summary>
	/// Later-step start: releases both sides and picks the BGM without reapplying passives.
	/// </summary>
	private void startBattle(){
		
		checkCameraStart();

		battleInterface.startDeltaTimeLimit ();
		
	
		int myUnitCount = myUnitList.size;
		for (int i = 0; i < myUnitCount; i++) {
			myUnitList [i].setUnitWait (false);
			myUnitList [i].setSkillEnableCallFromParent (true, 0);
		}
		
		int enemyCount = enemyList.size;
		for (int i = 0; i < enemyCount; i++) {
			enemyList [i].setUnitWait (false);
			enemyList [i].setSkillEnableCallFromParent (true, 0);
		}
		// Keeps the last two digits of the stage number; for 1012 val is 12, so step 3 plays
		// battle3 and every other case plays battle2.
		int val = ServerData.currentStageNum % 100;


		if(val ==  12 && stepCount == 3) 
			changeBgm(3);
		else
			changeBgm(2);

	}
	
	[Beebyte.Obfuscator.SkipRename]
	protected override void scrollStopCallback(){
		// stepCount is 1 after the opening scroll, so only that scroll takes the first-battle
		// path; steps 2 and 3 take the later one.
		if (stepCount < 2) {
			StartCoroutine (delayFirstShowUnitsAfterStopScroll ());
		} else {
			StartCoroutine(delayMoveNextAfterStopScroll());
		}
	}
	
	public void battleFinishSlowMotionFinishCallback() {
		StartCoroutine (showWinEffect ());	
	}

	/// <summary>
	/// Waits 1 s, switches to BGM 1, plays the win animation once, and 2.2 s after that sends the
	/// win request.
	/// </summary>
	IEnumerator showWinEffect(){

		yield return new WaitForSeconds (1f);
		changeBgm(1);

		GameObject obj = NGUITools.AddChild (battleInterface.gameObject, ResourceFactory.Load ("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
		obj.transform.localPosition = new Vector3 (0, 25f, 0);
		SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
		ani.state.SetAnimation (0, "animation", false);


		StartCoroutine (delayWinEffectFinished ());
	}

	IEnumerator delayWinEffectFinished(){
		yield return new WaitForSeconds (2.2f);
		completeTower ();
	}

	private void showBossAppearEffect() {
		bossAppearEffectObj = NGUITools.AddChild (battleInterface.gameObject, ResourceFactory.Load ("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
		SkeletonAnimation ani = bossAppearEffectObj.GetComponent<SkeletonAnimation>();
		ani.state.SetAnimation (0, "animation", false);
	}
	
	/// <summary>
	/// Sets the tower flags, deletes the PopUp object and loads the town scene.
	/// </summary>
	IEnumerator delayClose() { 
		yield return new WaitForSeconds (2f);

		ServerData.TOWERLOAD = true;
		ServerData.TOWERCHECK = false;
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3,"town",true);
	}
	
	/// <summary>
	/// Between steps: stops the timer, waits 2 s, then clears isBattleFinished so
	/// battleFinishCallback can fire for the next step. stepCount rises before makeEnemy and the
	/// step tween read it.
	/// </summary>
	public IEnumerator delayMoveNext(){
		
		cameraMove = false; 
		 
		battleInterface.stopDeltaTimeLimit ();
		
		changeBgm(1);
		
		yield return new WaitForSeconds (2f);
		
		isBattleFinished = false;

		stepCount++;

	
		towerBattleInterface.setStepTween(stepCount, 3.5f);
		
		StartCoroutine (makeEnemy());
		
		isScrolling = true;

		int val = ServerData.currentStageNum % 100;

		// The boss effect lives only through the 1 s wait below and is destroyed before the scroll
		// slows.
		if(val ==  12 && stepCount == 3)
			showBossAppearEffect ();

		yield return new WaitForSeconds (1f);
		
		if (bossAppearEffectObj != null) {
			Destroy (bossAppearEffectObj);
		}
		
		stopMapScrollSlowly (0.5f);
		isScrollStoping = true;
		scrollStopTime = 0.5f;
	}
	
	public override void battleFinishCallback(){
		// Fires once per step, and only when no enemy is alive, none is still waiting to spawn and
		// the step is not already finished. The remainEnemyCount check matters because makeEnemy
		// spawns with delays, so enemyList can be empty while a spawn is pending.
		if (enemyList.size < 1 && !isBattleFinished && remainEnemyCount <= 0) {

			int tempSize = myUnitList.size;
			for (int i=0; i<tempSize; i++) {
				myUnitList [i].setSkillEnableCallFromParent (false, 0);
			}
			isBattleFinished = true;
			
			battleInterface.stopDeltaTimeLimit ();
			
			isCheckingBattleMapMove = false;

			// With two step arrays, maxStep is 2, so clearing step 2 goes straight to the win
			// effect.
			if (stepCount >= maxStep) {
				this.battleFinishSlowMotionFinishCallback();
			} else {
				bgScrollManager.setScrollUnitList(deadAlpahList);

				StartCoroutine (delayMoveNext());
			}
			
		}
	}
	
	public override void enemyDeadCallback(UnitManager enemy){

		base.enemyDeadCallback(enemy);

		//마지막 스텝의 마지막 몬스터
		if (stepCount == 3 && enemyList.size == 0) {
			Time.timeScale = 0.15f;
			showBattleFinishEffect ();
			callDelayRecoverTimescale();
		}
	}

	public override void myUnitDeadCallback(UnitManager myUnit){
		isMyUnitDead = true;
		// The dead unit moves from the live list to deadAlpahList; if none remain it is game over
		// and the chat closes, otherwise the survivors are re-ordered.
		myUnitList.Remove (myUnit);
		deadAlpahList.Add (myUnit);

		if (myUnitList.size == 0) {
			checkCameraEnd();
			gameOver ();
			chatObj.GetComponent<Chat>().multichatClose();
		} else {
			orderMyUnitListByAtkRange (myUnitList);
			orderMeleeUnits ();
		}
	}

	IEnumerator makeEnemy() {

		// Spawns the current step's entries in order, waiting the gap between consecutive
		// appearSec values; 0, 1.5 and 4 give waits of 0, 1.5 and 2.5 s. A zero or negative gap
		// spawns at once.
		if (enemyList == null) {
			enemyList = new BetterList<UnitManager>();
		}
		
		int size=0;

		JArray tmpArray = null;

		if (stepCount == 1) {
			tmpArray = enemyJsonData1;
		} else if (stepCount == 2){
			tmpArray = enemyJsonData2;
		} else if (stepCount == 3){
			tmpArray = enemyJsonData3;
		}

		if(tmpArray != null) {

		size = tmpArray.Count;
		// remainEnemyCount counts down once per entry, skipped ones included, so
		// battleFinishCallback waits until the whole array has been walked.
		remainEnemyCount = size;

		float previousAppSec = 0;
		for (int i=0; i<size; i++) {
			JToken token = tmpArray[i];
			// 공통정보 셋팅
			UnitCommonModel common = new UnitCommonModel ();
			common.setUnitInfo (token, true, 0);

			float delay = common.appearSec - previousAppSec;
			
			if (delay > 0) {
				yield return new WaitForSeconds (delay);
			}

			previousAppSec = common.appearSec;
						
			if (common.unitId != null && common.unitId.Length > 0) {
				
				string refcol = common.unitId + common.grade;
				
				UnitBaseStatModel stat = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash [refcol] as UnitBaseStatModel;
				
				// Stats and prefab come from unitId, but the attack models and the passive come
				// from enemyAttackModelUnitId.
				AttackModelManager atkManager = new AttackModelManager (refcol, common.enemyAttackModelUnitId + common.grade);
				
				string pasRefcol = common.enemyAttackModelUnitId + "_" + common.grade;
				PassiveBufModel pasModel = EVNEREN.ServerData.unitid2PassiveBufModelHash [pasRefcol] as PassiveBufModel;

				string prefabPath = UnitFactory.getUnitPrefabPath(stat.prefabs);
				
				GameObject unitObj = NGUITools.AddChild (unitContainer, ResourceFactory.Load (prefabPath) as GameObject);
				
				if (unitObj != null) {
					UnitManager unit = unitObj.GetComponent <UnitManager> ();

					if (stepCount == 1) {
						// Subtracting the scroll offset places enemies relative to the current
						// view; appearX 100 with a scroll x of -500 puts step 1 at 1600 and later
						// steps at 1800.
						unit.MyTransform.localPosition = new Vector3 (common.appearX + 1000 - battleScrollTran.localPosition.x, common.appearY, common.appearY / 10f);
					} else {
						unit.MyTransform.localPosition = new Vector3 (common.appearX + 1200 - battleScrollTran.localPosition.x, common.appearY, common.appearY / 10f);
					}

					enemyList.Add(unit);		
					unit.setUnitInfo (this, common, stat, atkManager, pasModel, true, false);

					// Spawned enemies wait until startFirstBattle or startBattle releases them.
					unit.setUnitWait(true);

					totalEnemyUnitList.Add(unit);
				}
			}

			remainEnemyCount--;
		}
		
		// Enemy passives are triggered only after the whole step has spawned, so every enemy of
		// the step is in the list.
		size = enemyList.size;
		for(int k=0;k<size;k++)
		{
			enemyList[k].enemyPassiveCall();
		}

		}
	}
	
	private void doMapScroll() {
		bgScrollManager.startScrollFoward ();
	}
	
	/// <summary>
	/// Skipped during perfect-cancel zooming. The camera target is the negative midpoint between
	/// the leftmost player unit and the rightmost enemy, dead units included; myMinX -300 and
	/// enemyMaxX 900 give a distance of 1200 and a target of -300.
	/// </summary>
	private void calculateMap(){

		if(isPerfectCancelZooming)
			return;

		float myMinX = float.MaxValue;
		float myMaxX = float.MinValue;
		float enemyMaxX = float.MinValue;
		
		bool hasMyUnit = false; 
		bool hasEnemy = false;
		
		int size = MyUnitList.size;
		for (int i=0; i<size; i++) {
			if (MyUnitList [i].MyTransform != null) {
				float unitX = MyUnitList [i].MyTransform.localPosition.x;
				if (unitX < myMinX) {
					myMinX = unitX;
				}
				if (unitX > myMaxX) {
					myMaxX = unitX;
				}		
				hasMyUnit = true;
			}
		}
		size = EnemyList.size;
		for (int i=0; i<size; i++) {
			if (EnemyList [i].MyTransform != null) {
				// The first enemy with a transform always counts; after that, enemies outside the
				// camera are ignored.
				if ( (!hasEnemy) || (EnemyList [i].IsNotInCamera == false) ) {
					float unitX = EnemyList [i].MyTransform.localPosition.x;
					if (unitX > enemyMaxX) {
						enemyMaxX = unitX;
					}		
					hasEnemy = true;
				}
			}
		}
		
		size = deadAlpahList.size;
		for (int i=0; i<size; i++) {
			UnitManager deadUnit = deadAlpahList[i];

			
			if (deadUnit.MyTransform != null) {
				float unitX = deadUnit.MyTransform.localPosition.x;
				if (deadUnit.IsEnemy) {
					if (unitX > enemyMaxX) {
						enemyMaxX = unitX;
					}		
					hasEnemy = true;
				} else {
					if (unitX < myMinX) {
						myMinX = unitX;
					}
					if (unitX > myMaxX) {
						myMaxX = unitX;
					}		
					hasMyUnit = true;
				}
				
			}
			
		}
		
		if (hasMyUnit && hasEnemy) {
			battleDistanceX = enemyMaxX - myMinX;
			cameraTargetX = (battleDistanceX / 2 + myMinX) * - 1f;
			float moveX = Mathf.Abs (battleScrollTran.localPosition.x - cameraTargetX);
			// A move over 10 starts panning only while checkCamera is set; a move over 200 also
			// sets the double-speed flag.
			if (moveX > 10 && checkCamera) {
				cameraMove = true;
				if (moveX > 200) {
					needCameraMoveDoubleSpeed = true;
				} else {
					needCameraMoveDoubleSpeed = false;
				}
			}
			calculateZoomInAndOut();
		}
		
	}
	
	private void calculateZoomInAndOut () {
		
		// Zoom bands: below 1000 gives 1, up to 1350 gives 1.2, up to 1450 gives 1.3, and above
		// that 1.4. A tween runs only when the band changes; a distance of 1200 gives 1.2.
		float standard = 1000;
		if (battleDistanceX < standard && battleCameraScale != 1f) {
			tweenCameraZoomInAndOut(1f, 0f);
			battleCameraScale = 1f;
		} else if (battleDistanceX >= standard * 1f && battleDistanceX < standard * 1.35f && battleCameraScale != 1.2f) {
			tweenCameraZoomInAndOut(1.2f, 0f);
			battleCameraScale = 1.2f;
		} else if (battleDistanceX >= standard * 1.35f && battleDistanceX < standard * 1.45f && battleCameraScale != 1.3f) {
			tweenCameraZoomInAndOut(1.3f, 0f);
			battleCameraScale = 1.3f;
		} else if (battleDistanceX >= standard * 1.45f && battleCameraScale != 1.4f) {
			tweenCameraZoomInAndOut(1.4f, 0f);
			battleCameraScale = 1.4f;
		}
		
	}
	
	void Update () {
		if (!isBattleFinished) {
			duplicateCheckDelta -= Time.deltaTime;
			if (duplicateCheckDelta  <= 0) {
				duplicateCheckDelta = DUPLICATE_CHECK_DELAY;	
				if (myUnitList.size > 1) {
					adjustAllUnitPosition();
				}
			}
		}

		if (isScrolling) {
			if (enemyList.size > 0) {
				float speed = 470;
				
				float deltaTime = Time.deltaTime;

				if (isScrollStoping) {
					scrollStopTime -= deltaTime;
					// The base speed of 470 shrinks with the remaining time: 470 at 0.5 s, 235 at
					// 0.25 s, and 0 when scrollStopTime reaches 0.
					speed = speed * scrollStopTime * 2;
				}
								
				int enemyCount = enemyList.size;
				for (int i = 0; i < enemyCount; i++) {
					Vector3 unitVect = enemyList [i].MyTransform.localPosition;
					unitVect.x -= deltaTime * speed;
					enemyList [i].MyTransform.localPosition = unitVect;
				}
			}
		}

		if(checkCamera){
			calculateMap();
		}

		if(cameraMove)
		{
			// A 10-unit dead band around the target ends panning. The battle layer moves 240 per
			// second (320 * 0.75), and the 3D background moves the opposite way at 0.75 of its
			// default speed.
			if(battleScrollTran.localPosition.x > cameraTargetX+10f)
			{
				
				Vector3 fowardVector = battleScrollTran.localPosition;
				Vector3 direction = (battleScrollTran.TransformDirection (Vector3.left));         
				float distance = Time.deltaTime * 320;            
				fowardVector += direction * distance*0.75f;    
				battleScrollTran.localPosition = fowardVector;
				
				Vector3 bgfowardVector = bg3Dposition.localPosition;
				Vector3 direction2 = (bg3Dposition.TransformDirection (Vector3.right));      
				float  distance2 = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed(); 
				bgfowardVector += direction2 * distance2*0.75f;            
				bg3Dposition.localPosition = bgfowardVector;	
				
			}else if(battleScrollTran.localPosition.x < cameraTargetX-10f){
				
				Vector3 fowardVector = battleScrollTran.localPosition;
				Vector3 direction = (battleScrollTran.TransformDirection (Vector3.right));         
				float distance = Time.deltaTime * 320;            
				fowardVector += direction * distance*0.75f;    
				battleScrollTran.localPosition = fowardVector;
				
				
				Vector3 bgfowardVector = bg3Dposition.localPosition;
				Vector3 direction2 = (bg3Dposition.TransformDirection (Vector3.left));      
				float  distance2 = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed(); 
				bgfowardVector += direction2 * distance2*0.75f;            
				bg3Dposition.localPosition = bgfowardVector;
				
			}else{
				cameraMove = false;
			}
		}

	}

	[Beebyte.Obfuscator.SkipRename]
	private void requestTowerInfo(){
		
		ServerData.ServerLoading();
		
		Hashtable param = new Hashtable();
		param.Add("lang",ServerData.lang);
		param.Add("svr",ServerData.svr);
		param.Add("platform",ServerData.platform);
		param.Add("uid",ServerData.uid);
		param.Add("oriuid",ServerData.uid);
		
		param.Add("myfloor",ServerData.challengeNowFloor);
		
		param["command"] = "challbattleload";
		
		string json = JsonWriter.Serialize(param);
		
		HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHALLENGETOWER, this.gameObject, json, 1, 0, "ServerConnect");
		
		StartCoroutine(req.send());
	}

	/// <summary>
	/// Posts the win command for the current floor; the reply reaches ServerConnect's "win" case.
	/// </summary>
	private void completeTower(){
		
		ServerData.ServerLoading();
		
		Hashtable param = new Hashtable();
		param.Add("lang",ServerData.lang);
		param.Add("svr",ServerData.svr);
		param.Add("platform",ServerData.platform);
		param.Add("uid",ServerData.uid);
		param.Add("oriuid",ServerData.uid);
		
		param.Add("nowfloor",ServerData.challengeNowFloor);
		
		param["command"] = "win";
		
		string json = JsonWriter.Serialize(param);
		
		HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHALLENGETOWER, this.gameObject, json, 1, 0, "ServerConnect");
		
		StartCoroutine(req.send());
	}

	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text){
		ServerData.ServerLoadingDelete();
		
		string command;
		JToken jsonData = JsonConvert.DeserializeObject<JToken> (text);
		
		command = jsonData.Value<string> ("command");

		switch(command) {
			case "challbattleload":
				int level = 0;
				// TryParse leaves level at 0 when the field is missing or not numeric.
				int.TryParse(jsonData.Value<string> ("playerlevel"), out level);
				ServerData.level = level;
				myTeamJsonData = jsonData.Value<JArray> ("myunitlist");
				
				posManager = new PositionModelManager();
				JToken token = jsonData.Value<JToken>("position");
				posManager.setData(token);

				// Each step array present adds one to maxStep, so a reply with only step1 and
				// step2 ends the tower after two steps.
				enemyJsonData1 = jsonData.Value<JArray>("step1");
				if (enemyJsonData1 != null)
					maxStep++;
				enemyJsonData2 = jsonData.Value<JArray>("step2");
				if (enemyJsonData2 != null)
					maxStep++;
				enemyJsonData3 = jsonData.Value<JArray>("step3");
				if (enemyJsonData3 != null)
					maxStep++;

				GameObject LoadingPanel = GameObject.Find("LoadingPanel");
				EVNEREN.ServerData.deleteLoadingItem(LoadingPanel);
				StartCoroutine (delayFirstShowUnits ());
				break;
			case "win":
				StartCoroutine (createResultDialog (jsonData));
				break;
			case "notice":
				ServerData.showToast(jsonData.Value<string> ("msg"), false);
				break;
		}
	}

	IEnumerator createResultDialog(JToken result) {
		// Closes the chat and waits 2 s. When the quest flag is set, it shows the quest dialog and
		// waits 2 s more, then opens the win result dialog at z -50.
		chatObj.GetComponent<Chat>().multichatClose();
		yield return new WaitForSeconds (2f);
	
		bool questCheck = result.Value<bool> ("quest");
		if(questCheck == true)
		{
			GameObject qtObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load ("prefabs/NpcDialog/QuestCountDialog") as GameObject);
			qtObj.GetComponent<QuestCountDialog>().init(result.Value<JToken> ("questObj"));

		yield return new WaitForSeconds (2f);
		}


		GameObject item = NGUITools.AddChild (battleInterfaceGameObject, ResourceFactory.Load("prefabs/ChallengeTower/ChallengeResultDialog") as GameObject);
		ChallengeResultManager info = item.GetComponent<ChallengeResultManager>();			
		info.winInit(result, totalMyUnitList, totalEnemyUnitList);
		item.transform.localPosition = new Vector3(0,0,-50);
	}
}
