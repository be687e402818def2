/*
 * Runs the scripted three-step tutorial battle. Start builds the interface and scenery, then
 * reaches startTutorial, either directly or through the meta download callback. startTutorial
 * parses the JSON strings set on this component. delayFirstShowUnits spawns both teams and scrolls
 * the map, and scrollStopCallback hands off to a speech bubble. startFirstBattle releases the
 * units and enables camera tracking, after which Update keeps the camera on the fight.
 * battleFinishCallback, delayMoveNext and close then advance or end the tutorial, with stepCount
 * selecting each wave's enemy data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EVNEREN;
using Beebyte.Obfuscator;

	//=========================================================
	public class TutorialBattleManager : AbstractBattleManager
	{
		#region private field

		const string STAGE_AUTOBATTLE_KEY = "tutorialautobattle";

		private float duplicateCheckDelta = 0;

		/// <summary>
		/// Set only when the loaded interface component is the tutorial subclass; later calls
		/// through it assume that.
		/// </summary>
		private TutorialBattleInterface tutorialBattleInterface;
		
		/// <summary>
		/// Raw JSON: the hero array, the first wave's enemies and the position layout.
		/// startTutorial parses all three.
		/// </summary>
		public string myUnitData;
	
		public string enemyUnitData;
		
		public string positionData;
		
		string stage;
		
		private BetterList<GameObject> step1EnemyObjList;
		
		private BetterList<GameObject> step2EnemyObjList;
		
		private BetterList<GameObject> step3EnemyObjList;
		
		/// <summary>
		/// While true, Update slides every enemy left at 300 units per second to match the map
		/// scroll.
		/// </summary>
		private bool isScrolling = false;
		
		private bool isScrollStoping = false;
		
		/// <summary>
		/// Countdown used to ease the enemy slide to a stop; set to 0.5 together with
		/// stopMapScrollSlowly(0.5f).
		/// </summary>
		private float scrollStopTime = 0;
		
		private GameObject bossAppearEffectObj;
		
		private Transform bg3Dposition;
		
		/// <summary>
		/// Gates calculateMap in Update, so the camera only tracks the fight between
		/// checkCameraStart and checkCameraEnd.
		/// </summary>
		private bool checkCamera;
		
		private TutorialSpeechManager tutorialspeechmanager;

		#endregion

		#region property state method

		#endregion

		#region base class method

	    void Start()
	    {
			currentBattleType = BATTLETYPE.TUTORIAL;

			battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"),ResourceFactory.Load("prefabs/Tutorial/BattleInterface") as GameObject);
			battleInterfaceGameObject.name = "BattleInterface";
			skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
			battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
			if(battleInterface is TutorialBattleInterface)
			{
				tutorialBattleInterface = (TutorialBattleInterface)battleInterface;
			}
			battleInterfaceGameObject.SetActive(false);

			bg3Dposition = bgScrollManager.transform;
			string bgpath = "prefabs/TOWN/town_bg/GUILDCAMP/GUILDCAMP";
			ResourceFactory.instantiateAsyncBgMap(bgpath,null);
			ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip,1.0f);
			// With no attack models cached, the meta is downloaded first and then
			// requestLoadServerData is named as the follow-up; otherwise it runs at once. Either
			// way the flow reaches startTutorial.
			if(ServerData.unitidAtkNum2AttackModelHash.Count <= 0)
			{
				downloadMeta("requestLoadServerData");
			}
			else
			{
				requestLoadServerData();
			}
			deadAlpahList = new BetterList<UnitManager>();

			// Each prefab is instantiated and destroyed straight away, so it is loaded here
			// without remaining in the scene.
			GameObject tmpLOader = null;
			tmpLOader = UnityEngine.Object.Instantiate(ResourceFactory.Load("prefabs/Heroillust/L003")) as GameObject ;
			UnityEngine.Object.Destroy(tmpLOader);
			tmpLOader = UnityEngine.Object.Instantiate(ResourceFactory.Load("prefabs/Heroillust/L007")) as GameObject ;
			UnityEngine.Object.Destroy(tmpLOader);
			tmpLOader = UnityEngine.Object.Instantiate(ResourceFactory.Load("prefabs/Heroillust/L008")) as GameObject ;
			UnityEngine.Object.Destroy(tmpLOader);
			tmpLOader = UnityEngine.Object.Instantiate(ResourceFactory.Load("prefabs/Heroillust/L010")) as GameObject ;
			UnityEngine.Object.Destroy(tmpLOader);
			tmpLOader = UnityEngine.Object.Instantiate(ResourceFactory.Load("prefabs/battle/UNIT/C0023")) as GameObject ;
			UnityEngine.Object.Destroy(tmpLOader);
			
			if(ServerData.loginType.CompareTo("guest")==0){
	    		GameObject mobileUI = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.LoadFromResource("accountButton") as GameObject);
		    	mobileUI.transform.localPosition = new Vector3(580,315,0);
	    	}
	    }
		
		
		private void changeBgm(int bgmNum)
		{
			ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle" + bgmNum) as AudioClip,1.0f);
		}
	
	
		IEnumerator delayFirstShowUnits(){
			// Spawning must wait until preloading finishes, checked once per frame.
			while(isPreLoadComplete == false){
				yield return null;
			}

			if(ServerData.isTapjoyOn==true) {
				// The stored flag makes this tracking event fire only the first time on a device.
				if(PlayerPrefs.GetInt("first_skilltutor") == 0)
				{
					PlayerPrefs.SetInt("first_skilltutor",1);
					TapjoyUnityManager.trackEvent("20160530","CC6_스킬 사용",0);
				}

			}
				
			if(ServerData.isMATOn==true){
				MATScript.measureEvent("Tutorial start");
			}

			preLoadAllEnemy();
			loadMyUnits();

			yield return null;
			
			ServerData.deleteTitleLogo();

			// Units run in place while the map scrolls, and they are then snapped to their
			// formation relative to the current scroll offset.
			int tmp = myUnitList.size;
			for(int i=0; i < tmp ; i++){
				myUnitList[i].setRunAction(true);
			}
			setmyUnitPosition();
			
			yield return new WaitForSeconds(0f);
			doMapScroll();
			

	        // makeEnemy picks its JSON by stepCount, so the step must be advanced before it
	        // starts.
	        stepCount++;
	        StartCoroutine(makeEnemy());
		
			isScrolling = true;
			
			yield return new WaitForSeconds(0.5f);
	 		
			yield return new WaitForSeconds(1f);
				
			tutorialBattleInterface.setAutoBattleButton(isAutoBattle);	 		
			battleInterfaceGameObject.SetActive(true);
			skillButtonContainer.localPosition = new Vector3 (0f, -260f, 0f);
			
			tutorialBattleInterface.setStepTween(1, 1f);
			
			yield return new WaitForSeconds(0.8f);
			
			// The map and the enemy slide in Update decelerate over the same 0.5 seconds.
			stopMapScrollSlowly(0.5f);
			isScrollStoping = true;
			scrollStopTime = 0.5f;
		}
		
		
		
		protected override void setmyUnitPosition(){
			int allUnitHero = myUnitList.size;
			float basicMapPosition = battleScrollTran.localPosition.x;


			
			// Subtracting the scroll container's x turns formation positions into container-local
			// ones, shifted 200 further left. Depth is y/10, so units lower on screen draw in a
			// consistent order.
			for(int i=0; i < allUnitHero; i ++){
				float[] position = posManager.getPostion(i, allUnitHero);

				myUnitList[i].MyTransform.localPosition = new Vector3(position[0] - basicMapPosition - 200, position[1], position[1]/10);	
			}
		}
		
		public void defeat()
		{
			GameObject resultDialog = NGUITools.AddChild(battleInterfaceGameObject,ResourceFactory.Load("prefabs/ChallengeTower/ChallengeResultDialog") as GameObject);
			ChallengeResultManager crm = resultDialog.GetComponent<ChallengeResultManager>();
			// Uses the total lists, so units already removed from the live lists on death still
			// appear in the result.
			crm.defeatInit(totalMyUnitList,totalEnemyUnitList);
			resultDialog.transform.localPosition = new Vector3(0,0,-20); 
		}
		
		protected override void loadMyUnits(){
			
			BetterList<UnitManager> tmpMyUnitList = new BetterList<UnitManager>();
			
			// Entries with an empty unitId are skipped, so the team can be smaller than the JSON
			// array.
			int allUnitHero = myTeamJsonData.Count;
			for(int i = 0; i < allUnitHero; i ++){
				JToken token = myTeamJsonData[i];
				
				UnitCommonModel commonMdl = new UnitCommonModel();
				commonMdl.setUnitInfo(token,false,0);
				
				if(commonMdl.unitId != null && commonMdl.unitId.Length > 0 )
				{
					string refcol = commonMdl.unitId + commonMdl.grade;
					
					UnitBaseStatModel statMdl = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[refcol];
					
					AttackModelManager atkManager = new AttackModelManager(refcol,null);
					
					string pasRefcol = commonMdl.unitId +"_" + commonMdl.grade;
					
					PassiveBufModel pasModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[pasRefcol];
					
					string prefabPath = UnitFactory.getUnitPrefabPath(statMdl.prefabs);
					
					GameObject unitObj = NGUITools.AddChild(unitContainer,ResourceFactory.Load(prefabPath) as GameObject);
					
					if(unitObj != null ){
						UnitManager unit = unitObj.GetComponent<UnitManager>();
						unit.setUnitInfo(this,commonMdl,statMdl,atkManager,pasModel,false,false);
						// Tutorial heroes get thirty times their computed max HP and start at full
						// health; for example, 1000 becomes 30000.
						unit.commonModel.calculatedUnitMaxHp = unit.commonModel.calculatedUnitMaxHp*30;
						unit.commonModel.currentHp = unit.commonModel.calculatedUnitMaxHp;
						tmpMyUnitList.Add(unit);
					}

				}
			}
			
			// The loop below reads myUnitList, which is ordered from tmpMyUnitList here, so it
			// must come after this call.
			orderMyUnitListByAtkRange(tmpMyUnitList);
			makeSkillButtons();
			
			orderMeleeUnits();

			allUnitHero = myUnitList.size;
			for(int i=0;i<allUnitHero;i++){
				float[] posi = posManager.getPostion(i, allUnitHero);
				// Start 1800 units left of formation, plus up to 50 of random jitter, so heroes
				// begin off to the side before setmyUnitPosition places them.
				myUnitList[i].transform.localPosition = new Vector3(posi[0]-1800-UnityEngine.Random.value*50, posi[1], posi[1]/10);
			}
			
			// A snapshot taken before any deaths; myUnitDeadCallback later removes units only from
			// myUnitList.
			totalMyUnitList = myUnitList.Clone();
		}
	
	
		
		public void checkCameraStart()
		{
			checkCamera = true;
		}
		
		/// <summary>
		/// Stops tracking and cancels any camera move in progress. Any zoom is tweened back to 1.0.
		/// </summary>
		public void checkCameraEnd()
		{
			checkCamera = false;
			cameraMove = false;
			
			if(battleCameraScale != 1.0f)
			{
				tweenCameraZoomInAndOut(1.0f, 0);
				battleCameraScale = 1.0f;
			}
		}
		IEnumerator delayFirstShowUnitsAfterStopScroll()
		{
			
			// Clearing these flags stops Update from sliding enemies, so they rest where the
			// deceleration left them.
			isScrolling = false;
			isScrollStoping = false;
			scrollStopTime = 0;
			
			// Heroes are held until the speech sequence releases the battle through
			// startFirstBattle.
			for(int i=0; i<myUnitList.size;i++){
				myUnitList[i].setUnitWait(true);
			}
		
			yield return new WaitForSeconds(1f);
			
			GameObject speechbuble = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/Tutorial/tutorialSpeechPrefab") as GameObject);
			speechbuble.transform.localPosition = new Vector3(0,0,-100);
			tutorialspeechmanager = speechbuble.GetComponent<TutorialSpeechManager>();
			tutorialspeechmanager.startSpeech(this);
		}
		
		/// <summary>
		/// A special buff hero gets an interval of 1.0, which makes specialHeroBufEvent play its
		/// presentation; otherwise 0.01 skips straight to the fight.
		/// </summary>
		public void startFirstBattle()
		{	
			currentBufHero = battleStartWithSpecialHeroCommonBuf(myUnitList, false);
			
			if(currentBufHero != null ){
				specialInterval = 1.0f;
			}else{
				specialInterval = 0.01f;
			}
			StartCoroutine(specialHeroBufEvent());
		}
		IEnumerator specialHeroBufEvent(){
			
						
			if(specialInterval >= 1.0f){
				
				GameObject specialHeroBox = NGUITools.AddChild(battleInterfaceGameObject,ResourceFactory.Load("prefabs/battleInterface/disciplesEffectPrefab") as GameObject);
				GameObject ani = specialHeroBox.transform.FindChild("container/AnimPanel/Anim").gameObject;
				UILabel label = specialHeroBox.transform.FindChild("container/MainPanel/LabelPanel/DisciplesName").gameObject.GetComponent<UILabel>();
				label.text = currentBufHero.baseStatModel.unitnickname +" "+currentBufHero.baseStatModel.unitName;
				GameObject broad = specialHeroBox.transform.FindChild("container/AnimPanel").gameObject;
				
				GameObject specialHeroIllust = NGUITools.AddChild(ani,ResourceFactory.Load("prefabs/Heroillust/" + getSpecialHeroillust()) as GameObject);
				heroAnim = specialHeroIllust.transform.FindChild("Panel").GetChild(0).GetComponent<SkeletonAnimation>();
				
				heroAnim.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;
				// iTween calls heroUnitFadeout on this object with each interpolated value. The
				// illustration dims to 0.75 over 0.1 s, holds 2 s, then fades 1 to 0 over 0.6 s.
				// The box is destroyed after a further 0.9 s.
				iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.75f, "time", 0.1f, "easetype"
						,"linear","onupdate","heroUnitFadeout"));
				yield return new WaitForSeconds(2.0f);
				
				
				
				iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.6f, "easetype"
	               ,"linear","onupdate","heroUnitFadeout"));
	               
	            yield return new WaitForSeconds(0.9f);
	            
				DestroyObject(specialHeroBox);
			}
			
			yield return new WaitForSeconds(0.01f);
			
			// The battle begins: camera tracking and the time limit start, passives apply, and
			// both sides stop waiting.
			checkCameraStart();
			battleInterface.startDeltaTimeLimit();
			
			for(int i=0;i<myUnitList.size;i++){
				myUnitList[i].passiveManager.passiveOnAlways(false);
			}
		
			for(int i=0; i<myUnitList.size;i++){
				myUnitList[i].setUnitWait(false);
			}
			for(int i=0; i<enemyList.size;i++){
				enemyList[i].setUnitWait(false);
			}
			
			changeBgm(2);
			StartCoroutine(skillTutorialStart());
		}

		/// <summary>
		/// After a 2 second delay, the skill tutorial overlay opens under PopUp and every hero's
		/// skill is enabled.
		/// </summary>
		IEnumerator skillTutorialStart(){
			yield return new WaitForSeconds(2f);
			
			GameObject speechbuble = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Tutorial/tutorialSkillPrefab") as GameObject);
			
			speechbuble.GetComponent<TutorialSkillManager>().init(this);
			
			for(int i=0; i<myUnitList.size;i++){
				myUnitList[i].setSkillEnableCallFromParent(true, 0 );
			}
		}
		
		[SkipRename]
		protected override void scrollStopCallback()
		{
			StartCoroutine(delayFirstShowUnitsAfterStopScroll());
		}

		#endregion

		#region public method
		
		public void battleFinishSlowMotionFinishCallback()
		{
			StartCoroutine(showWinEffect());
		}
		
		IEnumerator showWinEffect()
		{
			yield return new WaitForSeconds(1.0f);
			changeBgm(1);
			GameObject winEffect = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
			winEffect.transform.localPosition = new Vector3(0,25,0);
			SkeletonAnimation ani = winEffect.GetComponent<SkeletonAnimation>();
			ani.state.SetAnimation(0, "animation" , false);
			
			StartCoroutine(delayWinEffectFinished());
		}
		
		IEnumerator delayWinEffectFinished()
		{
			yield return new WaitForSeconds(2.7f);
		}
		
		private void showBossAppearEffect()
		{
			bossAppearEffectObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
			SkeletonAnimation ani = bossAppearEffectObj.GetComponent<SkeletonAnimation>();
			ani.state.SetAnimation(0, "animation" , false);
		}
		
		/// <summary>
		/// Moves to the next wave: stops the timer, advances stepCount, spawns that wave and
		/// scrolls the map again. isBattleFinished is cleared so battleFinishCallback can fire for
		/// the new wave.
		/// </summary>
		public IEnumerator delayMoveNext()
		{
			cameraMove = false;
			battleInterface.stopDeltaTimeLimit();
			changeBgm(1);
			yield return new WaitForSeconds(2f);
			isBattleFinished = false;
	        stepCount++;
			tutorialBattleInterface.setStepTween(stepCount, 3.5f);
	        StartCoroutine(makeEnemy());
        	isScrolling = true;
			
			// Only the last two digits of the stage number count. For example, 312 % 100 gives 12,
			// which shows the boss banner on step 3, and the banner is removed a second later.
			int stageNum = ServerData.currentStageNum % 100;
			if(stageNum == 12 && stepCount == 3) {
				showBossAppearEffect();
			}
			
			yield return new WaitForSeconds(1f);
			if(bossAppearEffectObj != null)
			{
				GameObject.Destroy(bossAppearEffectObj);
			}
			
			
			stopMapScrollSlowly(0.5f);
			isScrollStoping = true;
			scrollStopTime = 0.5f;
		}
		
		public override void battleFinishCallback()
		{
			// A wave is over only when no enemy is alive and none is still queued in makeEnemy.
			// The isBattleFinished guard stops the end speech from being created twice.
			if(enemyList.size < 1 && isBattleFinished == false && remainEnemyCount <= 0)
			{	
				for(int i=0;i<myUnitList.size;i++){
					myUnitList[i].setSkillEnableCallFromParent(false, 0 );
				}
				isBattleFinished = true;
				battleInterface.stopDeltaTimeLimit();
				isCheckingBattleMapMove = false;
				
				GameObject speechbuble = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/Tutorial/tutorialSpeechPrefab") as GameObject);
				speechbuble.transform.localPosition = new Vector3(0,0,-100);
				tutorialspeechmanager = speechbuble.GetComponent<TutorialSpeechManager>();
				tutorialspeechmanager.endSpeech(this);	
				
				if(ServerData.isMATOn==true){
					MATScript.measureEvent("Tutorial Complete");
				}	
		
			}
		}
		
		public void hideMyUnits(){
			for(int i=0;i<myUnitList.size;i++){
				myUnitList[i].gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// When the last enemy of step 3 dies, time runs at 15% speed while the finish effect
		/// plays, until callDelayRecoverTimescale restores it.
		/// </summary>
		public override void enemyDeadCallback(UnitManager enemy)
		{
			base.enemyDeadCallback(enemy);

			if(stepCount == 3 && enemyList.size == 0)
			{
				Time.timeScale = 0.15f;
				
				showBattleFinishEffect();
				callDelayRecoverTimescale();
			}
		}
	    public override void myUnitDeadCallback(UnitManager myUnit)
		{
			isMyUnitDead = true;
			// The unit is kept in deadAlpahList. Survivors are re-sorted so range and melee
			// ordering reflect who is left; with none left, camera tracking stops.
			myUnitList.Remove(myUnit);
			deadAlpahList.Add(myUnit);
			if(myUnitList.size <= 0)
			{
				checkCameraEnd();
			}
			else
			{
				orderMyUnitListByAtkRange(myUnitList);
				orderMeleeUnits();
			}
		}
		IEnumerator makeEnemy(){
			if(enemyList == null )
			{
				enemyList = new BetterList<UnitManager>();	
			}
			
			int arrayLoopLength = 0;
			JArray tmpJsonArray = null;
			// Steps 1 to 3 map to the three enemy arrays; any other step leaves tmpJsonArray null
			// and spawns nothing.
			if(stepCount == 1)
			{
				tmpJsonArray = enemyJsonData1;
			}else if(stepCount == 2)
			{
				tmpJsonArray = enemyJsonData2;
			}else if(stepCount == 3)
			{
				tmpJsonArray = enemyJsonData3;
			}
			if(tmpJsonArray != null)
			{
				arrayLoopLength = tmpJsonArray.Count;
			
				// Counts down once per JSON entry, including skipped ones, so battleFinishCallback
				// cannot end the wave while later spawns are still pending.
				remainEnemyCount = arrayLoopLength;
				float previousAppSec = 0;
				for(int i = 0; i < arrayLoopLength; i ++){
					JToken token = tmpJsonArray[i];
					
					UnitCommonModel commonMdl = new UnitCommonModel();
					commonMdl.setUnitInfo(token,true,0);
					
					// appearSec is absolute, so only the gap to the previous entry is waited.
					// Times 0, 1.5, 1.5 wait 0, 1.5, then nothing, and a decreasing time spawns
					// immediately.
					float delay = commonMdl.appearSec - previousAppSec;
					if(delay > 0)
					{
						yield return new WaitForSeconds(delay);
					}
					previousAppSec = commonMdl.appearSec;
					
					if(commonMdl.unitId != null && commonMdl.unitId.Length > 0 )
					{
						
						string refcol = commonMdl.unitId + commonMdl.grade;
						
						UnitBaseStatModel statMdl = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[refcol];
						
						// Enemies take their attack model and passive from enemyAttackModelUnitId,
						// while stats and prefab come from unitId.
						AttackModelManager atkManager = new AttackModelManager(refcol,commonMdl.enemyAttackModelUnitId + commonMdl.grade);
						
						string pasRefcol = commonMdl.enemyAttackModelUnitId +"_" + commonMdl.grade;
						

						PassiveBufModel pasModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[pasRefcol];
						
						string prefabPath = UnitFactory.getUnitPrefabPath(statMdl.prefabs);
						
						GameObject unitObj = NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabPath) as GameObject);
						
						if(unitObj != null ){
							UnitManager unit = unitObj.GetComponent<UnitManager>();
							
							if(stepCount == 1)
							{
								// Positions are made container-local by subtracting the scroll
								// offset; wave 1 appears 1000 to the right of appearX and later
								// waves 1200.
								unit.MyTransform.localPosition = new Vector3(commonMdl.appearX + 1000 - battleScrollTran.localPosition.x , commonMdl.appearY, commonMdl.appearY/10);
							}else{
								unit.MyTransform.localPosition = new Vector3(commonMdl.appearX + 1200 - battleScrollTran.localPosition.x , commonMdl.appearY, commonMdl.appearY/10);
							}
							
							
							enemyList.Add(unit);
							
							unit.setUnitInfo(this,commonMdl,statMdl,atkManager,pasModel,true,false);
							unit.setUnitWait(true);
							
							totalEnemyUnitList.Add(unit);
							
							// Units whose enemyRole is boss get double max HP and start full.
							if(unit.commonModel.enemyRole != null && unit.commonModel.enemyRole.Equals("boss"))
							{
								unit.commonModel.calculatedUnitMaxHp = unit.commonModel.calculatedUnitMaxHp*2;
								unit.commonModel.currentHp = unit.commonModel.calculatedUnitMaxHp;
							}
							
							CCLog.Log("unit.commonModel.enemyRole : " + unit.commonModel.enemyRole);
							CCLog.Log("level : " + commonMdl.level);
							CCLog.Log("base def : " + commonMdl.unitOnlyPDef);
							CCLog.Log("accessory_itemUnitPDef : " + commonMdl.accessory_itemUnitPDef);
							CCLog.Log("calculatedIncUnitPDef : " + commonMdl.calculatedIncUnitPDef);
							CCLog.Log("equipItemUnitPDef : " + commonMdl.statupUnitPDef);
							CCLog.Log("weapon_itemUnitPDef : " + commonMdl.mark_itemUnitPDef);
							CCLog.Log("def : " + commonMdl.calculatedUnitPDef);
							CCLog.Log("M def : " + commonMdl.calculatedUnitMDef);
							CCLog.Log("HP : " + unit.commonModel.currentHp);
						}
					}
					--remainEnemyCount;
				}
				
				// Passives are triggered only after the whole wave has spawned, so each call sees
				// the complete enemy list.
				for(int i = 0; i < enemyList.size; i ++){
					
					enemyList[i].enemyPassiveCall();
				}
			}
		}
		
		void doMapScroll(){
			bgScrollManager.startScrollFoward();
		}
		
		void calculateMap(){
			// calcX1 ends as the leftmost hero x and calcEnemyX as the rightmost enemy x; units
			// without a transform are ignored.
			float calcX1 = float.MaxValue;
			float calcX2 = float.MinValue;
			
			float calcEnemyX = float.MinValue;
			bool existMyunit = false;
			
			for(int i = 0 ; i < MyUnitList.size;i++){
				if(MyUnitList[i].MyTransform != null)
				{
					float tmpX = MyUnitList[i].MyTransform.localPosition.x;
					
					if(tmpX < calcX1)
					{
						calcX1 = tmpX;
					}
					
					if(tmpX > calcX2)
					{
						calcX2 = tmpX;
					}
					existMyunit = true;
				}
			}
			
			bool existEnemyunit = false;
			for(int i = 0 ; i < EnemyList.size;i++){
				if(EnemyList[i].MyTransform != null)
				{
					float tmpX = EnemyList[i].MyTransform.localPosition.x;
				
					if(tmpX > calcEnemyX){
						calcEnemyX = tmpX;
					}
					existEnemyunit = true;
				}
			}
			
			if(existMyunit && existEnemyunit){
				battleDistanceX = calcEnemyX - calcX1;
				// The target is the negated midpoint of the fight. For a hero at -200 and an enemy
				// at 600, the distance is 800 and the target is -200.
				cameraTargetX = ((battleDistanceX/2) + calcX1) *-1;
	            
	            float tmpDistance = Mathf.Abs(battleScrollTran.localPosition.x - cameraTargetX);
				// A move starts only if the scroll is more than 10 away from the target, matching
				// the dead zone used in Update.
				if(tmpDistance > 10f && checkCamera == true)
		  		{
					cameraMove= true;
				}
			}
		}
		
		void cameraMoveFunc(){
		  		float cameraValue = 1000f;
		        // Each 10% band of battleDistanceX above 1000 picks a zoom. battleCameraScale
		        // records the band, so the tween is not restarted every frame. For example, 1250
		        // tweens to 1.35 and records 1.3. Distances of 1500 or more leave the zoom as it
		        // is.
		        if(battleDistanceX < cameraValue && battleCameraScale != 1.0f)
		        {	
		        	tweenCameraZoomInAndOut(1.0f, 0);
		        	battleCameraScale = 1.0f;
		        }
		        else if(battleDistanceX >= cameraValue && battleDistanceX < cameraValue * 1.1f && battleCameraScale != 1.1f)
		        {
		        	tweenCameraZoomInAndOut(1.15f, 0);
		        	battleCameraScale = 1.1f;
		        }
				else if(battleDistanceX >= cameraValue * 1.1f && battleDistanceX < cameraValue * 1.2f && battleCameraScale != 1.2f)
		        {
		        	tweenCameraZoomInAndOut(1.25f, 0);
		        	battleCameraScale = 1.2f;
		        }
			    else if(battleDistanceX >= cameraValue * 1.2f && battleDistanceX < cameraValue * 1.3f && battleCameraScale != 1.3f)
		        {
		        	tweenCameraZoomInAndOut(1.35f, 0);
		        	battleCameraScale = 1.3f;
		        }
		        else if(battleDistanceX >= cameraValue * 1.3f && battleDistanceX < cameraValue * 1.4f && battleCameraScale != 1.4f)
		        {
		        	tweenCameraZoomInAndOut(1.45f, 0);
		        	battleCameraScale = 1.4f;
		        }
		        else if(battleDistanceX >= cameraValue * 1.4f && battleDistanceX < cameraValue * 1.5f && battleCameraScale != 1.5f)
		        {
		        	tweenCameraZoomInAndOut(1.55f, 0);
		        	battleCameraScale = 1.5f;
		        }
		  		
		  		
		}
		
		void Update(){
			
			if(isScrolling)
			{
				if(enemyList.size > 0)
				{
					float moveValue = 300;
					float dt = Time.deltaTime;
					if(isScrollStoping)
					{
						scrollStopTime -= dt;
						// scrollStopTime starts at 0.5, so the factor falls from 1 toward 0. After
						// 0.25 s the enemies move at 150 instead of 300.
						moveValue *= (scrollStopTime * 2);
					}
					for(int i = 0 ; i < enemyList.size;i++){
						Vector3 pos = enemyList[i].MyTransform.localPosition;
						pos.x -= dt * moveValue;
						enemyList[i].MyTransform.localPosition = pos;
					}
				}
			}
			if(checkCamera == true)
		  	{
		      calculateMap();
		    }
			if(cameraMove)
			{
				// The battle container moves at 350 units per second toward the target, stopping
				// inside a 10 unit band. The 3D background shifts the opposite way at half its
				// default speed.
				if(battleScrollTran.localPosition.x > cameraTargetX + 10)
				{
					Vector3 bp = battleScrollTran.localPosition;
			        Vector3 dir = battleScrollTran.TransformDirection(Vector3.left);
			        float moveValue = Time.deltaTime * 700;
		         	
		         	bp += (dir * moveValue *0.5f);
		            battleScrollTran.localPosition = bp;
		            
		            bp = bg3Dposition.localPosition;
			        dir = bg3Dposition.TransformDirection(Vector3.right);
			        moveValue = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed();

		         	bp += (dir * moveValue *0.5f);
		            bg3Dposition.localPosition = bp;
				}
				else if(battleScrollTran.localPosition.x < cameraTargetX - 10)
				{
					Vector3 bp = battleScrollTran.localPosition;
			        Vector3 dir = battleScrollTran.TransformDirection(Vector3.right);
			        float moveValue = Time.deltaTime * 700;
		         	
		         	bp += (dir * moveValue *0.5f);
		            battleScrollTran.localPosition = bp;
		            
		            bp = bg3Dposition.localPosition;
			        dir = bg3Dposition.TransformDirection(Vector3.left);
			        moveValue = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed();

		         	bp += (dir * moveValue *0.5f);
		            bg3Dposition.localPosition = bp;
				}
				else
				{
		            cameraMove = false;
				}
			}
		}
		
		#endregion

		#region private method
		[SkipRename]
		public void close()
		{
			StartCoroutine(delayClose());
		}

		/// <summary>
		/// After 2 seconds, the PopUp contents are removed and the intro scene is loaded.
		/// </summary>
		IEnumerator delayClose()
		{
			yield return new WaitForSeconds (2.0f);
			ServerData.deleteItem (GameObject.Find("PopUp"));
			ServerData.SceneLoading (3.0f, "intro", true);
		}

		[SkipRename]
		private void ServerConnect(string text)
		{
			ServerData.ServerLoadingDelete ();
			
			string command;
			
			// Replies are dispatched on their command field; a notice needs no handling.
			JToken data = JsonConvert.DeserializeObject<JToken>(text);
			
			command = data.Value<string>("command");
			
			switch(command){
				case "loadserverdata":
				
					JArray playerJsonArray = data.Value<JArray>("playerexptable");
					JArray unitJsonArray = data.Value<JArray>("unitexptable");
					ServerData.iconUnLockStep = 1;
					CCLog.Log("ServerData.iconUnLockStep : " + ServerData.iconUnLockStep );
					
					// The player table length becomes the maximum player level.
					int playerExpC = playerJsonArray.Count;
					ServerData.PLAYERMAXLEVEL = playerExpC;
					ServerData.playerExpTabel = new long [playerExpC];
					for(int i = 0; i < playerExpC; i ++){
						ServerData.playerExpTabel[i] = long.Parse(playerJsonArray[i].ToString());
					}
					
					// The column count comes from the first row, so every row is expected to be at
					// least that long, and an empty array fails here.
					ServerData.expTable = new long[unitJsonArray.Count, unitJsonArray[0].Value<JArray>().Count];
					for(int i = 0; i < unitJsonArray.Count; i++){
						////전체 배열
						JArray arrayData = unitJsonArray[i].Value<JArray>();
						for(int j = 0; j < arrayData.Count; j++){
							////내부 배열
							ServerData.expTable[i, j] = long.Parse(arrayData[j].ToString());
						}
					}
				
					startTutorial();
				break;
				//처리 할게 없어.
				case "notice":
				break;
			}
		}
		/// <summary>
		/// Skips any server request and starts the tutorial from the local JSON fields.
		/// </summary>
		[SkipRename]	
		private void requestLoadServerData()
		{
			startTutorial ();
		}
		
		private void startTutorial()
		{
			myTeamJsonData = JsonConvert.DeserializeObject<JArray>(myUnitData);
			posManager = new PositionModelManager();
			JToken posData = JsonConvert.DeserializeObject<JToken>(positionData);
			posManager.setData(posData);
			
			// Only the first wave's enemy data is parsed from the component here.
			enemyJsonData1 = JsonConvert.DeserializeObject<JArray>(enemyUnitData);
			
			StartCoroutine(delayFirstShowUnits());
		}
		
		/// <summary>
		/// Adds the two tutorial overlay prefabs to the base preload set, so they are loaded before
		/// delayFirstShowUnits proceeds.
		/// </summary>
		protected override void preLoadEffect()
		{
			base.preLoadEffect();
			ResourceFactory.preLoad("prefabs/Tutorial/tutorialSkillPrefab");
			ResourceFactory.preLoad("prefabs/Tutorial/tutorialSpeechPrefab");
		}
		#endregion
	}
