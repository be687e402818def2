/*
 * Runs a solo raid against one server-defined boss: it joins the raid over HTTP, builds the
 * player's team and the boss from the JSON reply, scrolls the map in, and then keeps reporting
 * accumulated boss damage to the server until the raid ends. Control flows from Start to
 * requestRaidInfo (after a metadata download when attack models are missing), then through
 * ServerConnect's "joinRaid" reply into delayFirstShowUnits and delayFirstShowUnits1, which spawn
 * units, start the scroll, the boss attack ramp and the save watchdog, after which
 * scrollStopCallback releases both sides to fight. Damage reporting is a loop:
 * requestraidDamageSave sends MyBossDamageSum minus saveDamage, and the "saveDamage" reply commits
 * that amount, syncs boss HP, and then ends the raid, shows defeat, or schedules the next save no
 * sooner than 2 seconds after the last one. Update drives the boss HP bar, unit spacing, enemy
 * scrolling and camera tracking every frame.
 */
using UnityEngine;
using System.Collections;

using com.P31.RestKit;

using EVNEREN;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using Beebyte.Obfuscator;
using Tapjoy;
using System.Linq;

using HTTPREQUEST;

/// <summary>
/// Overrides the base battle manager's hooks for auto-battle and speed preferences, team loading
/// and death callbacks, and adds the raid's server round trips and end-of-raid handling.
/// </summary>
[Skip]
public class PersonalRaidBattleManager : AbstractBattleManager
{
    /// <summary>
    /// Countdown in seconds; when it reaches zero Update resets it to DUPLICATE_CHECK_DELAY and
    /// re-spaces the player's units if there are at least two.
    /// </summary>
    private float duplicateCheckDelta = 0;

    private PersonalRaidBattleInterface personalraidBattleInterface;
	private string stage;
	private BetterList<GameObject> step1EnemyObjList;
	private bool isScrolling;
	private bool isScrollStoping;
	private float scrollStopTime;
	private GameObject bossAppearEffectObj;
	private Transform bg3Dposition;
	
	private bool checkCamera = false;
	
	private UnitManager bossUnitManager;
	private UISlider bossHpBar;
	/// <summary>
	/// Damage total the server has confirmed. Each save request sends only the part of
	/// MyBossDamageSum above this value.
	/// </summary>
	private long saveDamage;
	/// <summary>
	/// Total that was sent with the in-flight save request; the "saveDamage" reply copies it into
	/// saveDamage. For example, with a sum of 5000 and 3000 saved, the request carries 2000, this
	/// field holds 5000, and the reply raises saveDamage to 5000.
	/// </summary>
	private long requestedSavedDamage;

	/// <summary>
	/// Value taken from every server reply and sent back with the next save request.
	/// </summary>
	private int counter;
	
	/// <summary>
	/// Boss attack bounds recorded at spawn; bossBerserk adds its growing bonus to these bases, so
	/// the bonus does not compound.
	/// </summary>
	private int baseBossMaxAtk = 0;
	private int baseBossMinAtk = 0;
	/// <summary>
	/// Seconds elapsed, counted by bossBerserk; it drives the boss attack ramp and is passed to the
	/// result dialog.
	/// </summary>
	private int flowSecond = 0;
	private float flowTime = 0.0f;

	private bool isEnd = false;
	private int rank = 0;
	
	/// <summary>
	/// Both HP fields are copied from the server's "maxhp" and "hp" values when the boss spawns.
	/// </summary>
	private int bossMaxHp = 0;
    private int firstBossHp = 0;

    private bool bossDead = false;
	private bool raidStart = false;
	private bool isRaidEnd = false;
	private bool isDefeated = false;
    private bool isSaveDamageLoading = false;

    /// <summary>
    /// Realtime timestamps of the last save request (or reply). At -1 the 2-second throttle checks
    /// pass at once.
    /// </summary>
    private float lastSaveDamageTime = -1.0f;
    private float previousSaveTime = -1.0f;

    private float saveDelta = 0.0f;

    /// <summary>
    /// Key received with "joinRaid" and echoed back with every save request.
    /// </summary>
    private string logDamageKey = "";

    /// <summary>
    /// Both keys are suffixed with ServerData.uid so that each account keeps its own setting on the
    /// device.
    /// </summary>
    private const string P_RAID_AUTOBATTLE_KEY = "personalraidautobattle";
    private const string P_RAID_SPEED_KEY = "praidspeedon";
	
	// Use this for initialization
	void Start ()
	{
		// Starts at the smallest zoom step that cameraMoveFunc and checkCameraEnd switch between.
		battleCameraScale = 1.2f;
		currentBattleType = BATTLETYPE.PRAID;
		battleInterfaceGameObject = NGUITools.AddChild (GameObject.Find("InterfacePanel"), ResourceFactory.Load ("prefabs/PersonalRaid/BattleInterface") as GameObject);
		
		battleInterfaceGameObject.name = "BattleInterface";
        skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
		
		battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();

		// The field is set only when the loaded prefab carries the raid interface; the next line
		// dereferences it without a check.
		if (battleInterface is PersonalRaidBattleInterface) {
			personalraidBattleInterface = (PersonalRaidBattleInterface) battleInterface;
		}

		bossHpBar = personalraidBattleInterface.getBossHpBar ();

		battleInterface.gameObject.SetActive (false);

		bg3Dposition = bgScrollManager.transform;

		// Builds "prefabs/battle/stagebg/GuildRaid/GuildRaid" and loads that background
		// asynchronously with no completion callback.
		stage = "GuildRaid";
		string bundlePath = "prefabs/battle/stagebg/" + "GuildRaid" + "/" + stage;
		ResourceFactory.instantiateAsyncBgMap (bundlePath, null);

		ServerData.playBGM (ResourceFactory.Load ("sound/BGM/raidboss_BGM") as AudioClip );

		// An empty attack-model table means metadata has not been downloaded yet, so the join
		// request is deferred and named as the step to run afterwards.
		if(ServerData.unitidAtkNum2AttackModelHash.Count <= 0){
			downloadMeta("requestRaidInfo");
		}else{
			requestRaidInfo();
		}

		deadAlpahList = new BetterList<UnitManager>();

        // Only the flags are restored here; the buttons and the battle speed are applied later in
        // delayFirstShowUnits1, once the interface is shown.
        initAutoBattleFromPrefs();
        initSpeed2BattleFromPrefs();
	}

	/// <summary>
	/// Loads "sound/BGM/battle" plus the number; this file uses 1 for the win, 2 for the fight and
	/// 3 for a special stage step.
	/// </summary>
	private void changeBgm(int bgmNum){
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle" + bgmNum) as AudioClip);
	}

	public int getFirstBossHp() {
		return this.firstBossHp;
	}
	
	public int getMaxBossHp() {
		return this.bossMaxHp;
	}

    /// <summary>
    /// Stores the choice per account and applies it right away; the speed setter below follows the
    /// same pattern.
    /// </summary>
    protected override void setAutoBattle(bool value)
    {
        isAutoBattle = value;
        PlayerPrefs.SetInt(P_RAID_AUTOBATTLE_KEY + ServerData.uid, value ? 1 : 0);
        PlayerPrefs.Save();
        refreshAutoManager();
    }

    protected override void setSpeed2Battle(bool value)
    {
        isSpeed2Battle = value;
        PlayerPrefs.SetInt(P_RAID_SPEED_KEY + ServerData.uid, value ? 1 : 0);
        PlayerPrefs.Save();

        refreshBattleSpeed();
    }

    protected override void initAutoBattleFromPrefs()
    {
        // GetInt returns 0 for a missing key, so a player with no saved value starts with
        // auto-battle off.
        int savedValue = PlayerPrefs.GetInt(P_RAID_AUTOBATTLE_KEY + ServerData.uid);
        isAutoBattle = (savedValue == 1);
    }

    protected override void initSpeed2BattleFromPrefs()
    {
        int savedValue = PlayerPrefs.GetInt(P_RAID_SPEED_KEY + ServerData.uid);
        isSpeed2Battle = (savedValue == 1);
    }

    /// <summary>
    /// When the join reply carried a quest object, the quest dialog is shown and given 1.5 seconds
    /// before the unit sequence starts.
    /// </summary>
    private IEnumerator delayFirstShowUnits(JToken questToken){
		if (questToken != null) {
			GameObject qtObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/NpcDialog/QuestCountDialog") as GameObject);
			qtObj.GetComponent<QuestCountDialog>().init(questToken);
			yield return new WaitForSeconds(1.5f);
		}

		StartCoroutine(delayFirstShowUnits1());
	}

	/// <summary>
	/// Waits frame by frame for isPreLoadComplete, then runs the intro timeline: the loading panel
	/// goes 0.3 s after spawning, then units run, the boss banner shows and the map scrolls; 1.5 s
	/// later analytics fire and the interface appears; 0.8 s later the scroll slows over 0.5 s; 0.7
	/// s after that the camera zooms and the first save is sent.
	/// </summary>
	private IEnumerator delayFirstShowUnits1(){
		while(!isPreLoadComplete){
			yield return null;
		}

		loadMyUnits();
		preLoadAllEnemy();
		yield return null;
		
		GameObject LoadingPanel = GameObject.Find("LoadingPanel");
		ServerData.deleteLoadingItem(LoadingPanel);
		
		yield return new WaitForSeconds(0.3f);
		
		int size = myUnitList.size;
		for(int i = 0; i < size; i++){
			myUnitList[i].setRunAction(true);
		}
		setmyUnitPosition();

		showBossAppearEffect();

		yield return new WaitForSeconds(0f);

		doMapScroll();
		
		// Raising stepCount from 0 to 1 makes makeEnemy pick enemyJsonData1, and makes
		// scrollStopCallback take the first-show branch because the count is below 2.
		stepCount ++;
		StartCoroutine(makeEnemy());

		StartCoroutine(bossBerserk());

		// With this set, Update slides the enemies left at 300 units per second so that they keep
		// pace with the scrolling background.
		isScrolling = true;
		yield return new WaitForSeconds(1.5f);
		
		
		tabjoyLogUnits();
		tabjoyLogContentUserCount();
		TabJoyTrackEvent.trackEvent("CONTENT_" + ServerData.lang, "Raid", bossUnitManager.baseStatModel.unitName + "_" + bossUnitManager.commonModel.level, ServerData.raidBossSummoner);
		
		CCLog.Log("isAutoBattle : " + isAutoBattle);
		personalraidBattleInterface.setAutoBattleButton(isAutoBattle);
        personalraidBattleInterface.setSpeed2Button(isSpeed2Battle);

        // Speed is applied only when the stored setting is on; otherwise the default speed stays.
        if( isSpeed2Battle )
            initBattleSpeed();

		battleInterface.gameObject.SetActive (true);

		skillButtonContainer.localPosition = new Vector3 (250f, -260f, 0.0f);
		skillButtonContainer.localScale = new Vector3 (0.9f, 0.9f, 1);
        
        // Calculating disciple bufs
        calculateDiscipleBuf();
        showDiscipleEffect();

        yield return new WaitForSeconds(0.8f);
		
		stopMapScrollSlowly(0.5f);

		// Update scales the enemy speed by scrollStopTime * 2 while this flag is on, so the 300
		// units/s drops toward zero over 0.5 s; with 0.25 s left the speed is 150.
		isScrollStoping = true;
		scrollStopTime = 0.5f;

		yield return new WaitForSeconds(0.7f);
		
		tweenCameraZoomInAndOut(1.3f, 1.0f);
		
		// Opens the save cycle without retries. Each "saveDamage" reply schedules the next save
		// through checkAndDoSaveDamage.
		requestraidDamageSave(true);

		// Starts the watchdog that resends a save when a reply is overdue.
		StartCoroutine(delayCheckAndSaveDamageOnNotConnected());
	}
	
	/// <summary>
	/// Records a death of a player unit. Illusions are excluded from the star-rating death count.
	/// When the last unit falls the game is over and a defeat event is logged; otherwise the
	/// survivors are reordered so that melee units keep the front.
	/// </summary>
	public override void myUnitDeadCallback(UnitManager myUnit){
		isMyUnitDead = true;
		myUnitList.Remove(myUnit);
		
		deadAlpahList.Add(myUnit);
		
		if (!myUnit.commonModel.isIllusion) {
			battleStarCheckManager.adddeadCount ();
		}

		if(myUnitList.size == 0){
			gameOver();

			if (ServerData.isTapjoyOn) {
		        string paraName = ServerData.raidBossSummoner;
		        string paraValue = TapjoyUnityManager.getPersonalRaidParameter ("defeat", 0, GetSkillCancelCount()); 
		        TapjoyUnityManager.trackEvent ("Scenario", "레이드", paraName, paraValue, 0);
			}
		}else{
			orderMyUnitListByAtkRange(myUnitList);
			orderMeleeUnits();
		}
	}
	
	
	/// <summary>
	/// Builds the player's team from the "myunitlist" JSON. Stat and attack-model lookups use the
	/// key unitId+grade, while the passive lookup uses unitId_grade. An equipped costume replaces
	/// the stat prefab. Entries with an empty unitId or a prefab that fails to load are skipped.
	/// </summary>
	protected override void loadMyUnits(){
		BetterList<UnitManager> myUnits = new BetterList<UnitManager>();
		
		int size = myTeamJsonData.Count;
		for(int i = 0; i < size; i++){
			JToken item = myTeamJsonData[i];
			UnitCommonModel commonModel = new UnitCommonModel ();
			commonModel.setUnitInfo(item, false);
			if(commonModel.unitId != null && commonModel.unitId.Length > 0){
				string refcol = commonModel.unitId + commonModel.grade;
				
				UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [refcol];
				
				AttackModelManager atkManager = new AttackModelManager(refcol, null);
				
				string pasRefcol = commonModel.unitId + "_" + commonModel.grade;
				PassiveBufModel pasModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash [pasRefcol];
				
				string prefabPath = stat.prefabs;
				playerCostume costume = ServerData.getUseCostume(commonModel.serverId);
				if(costume != null){
					prefabPath = costume.costume_id;
				}
				
				string path = UnitFactory.getUnitPrefabPath ( prefabPath );				
				GameObject unitGameObject = NGUITools.AddChild(unitContainer, ResourceFactory.Load(path) as GameObject);
				if( unitGameObject != null ){
					UnitManager unitManager = unitGameObject.GetComponent<UnitManager> ();
					unitManager.setUnitInfo(this, commonModel, stat, atkManager, pasModel, false, false);
					
					myUnits.Add(unitManager);
				}
			}
		}

		// The positioning loop below reads myUnitList rather than the local myUnits list.
		orderMyUnitListByAtkRange(myUnits);
		
		makeSkillButtons();

		orderMeleeUnits();
		
		// set position
		size = myUnitList.size;
		for(int i = 0; i < size; i++){
			float[] pos = posManager.getPostion(i, size);
			// Places each unit about 1800 units left of its formation slot, with up to 50 more at
			// random, so that the team starts off screen; z is y/10 for depth. A slot at (100,
			// -50) becomes x between -1750 and -1700, with z -5.
			myUnitList[i].transform.localPosition = new Vector3( pos[0] - 1800 - Random.value * 50, pos[1], pos[1]/10 );
		}
		// Snapshot taken before any deaths, so the result dialog can list the whole team.
		totalMyUnitList = myUnitList.Clone();
	}

    /// <summary>
    /// Turns on per-frame camera tracking through calculateMap in Update.
    /// </summary>
    public void checkCameraStart(){
        checkCamera = true;
    }

	/// <summary>
	/// Stops tracking, cancels any camera glide, and returns the zoom to the 1.2 step if it had
	/// widened.
	/// </summary>
	public void checkCameraEnd(){
        checkCamera = false;
        cameraMove = false;
		if(battleCameraScale != 1.2f){
			tweenCameraZoomInAndOut(1.25f, 0.0f);
			battleCameraScale = 1.2f;
		}
    }

	
	/// <summary>
	/// First scroll stop: units hold for 1 s, then tracking and the battle timer start, always-on
	/// passives fire, both sides are released with skills enabled, the fight music plays, and an
	/// AutoSkillManager is added if there is none yet.
	/// </summary>
	private IEnumerator delayFirstShowUnitsAfterStopScroll(){
		isScrolling = false;
		isScrollStoping = false;
		scrollStopTime = 0.0f;

		for(int i = 0; i < myUnitList.size; i++){
			myUnitList[i].setUnitWait(true);
		}
		
		yield return new WaitForSeconds(1.0f);

		checkCameraStart();

		battleInterface.startDeltaTimeLimit();

		for(int i = 0; i < myUnitList.size; i++){
			myUnitList[i].passiveManager.passiveOnAlways(true);
		}

		for(int i = 0; i < myUnitList.size; i++){
            myUnitList[i].setUnitWait(false);
			myUnitList[i].setSkillEnableCallFromParent(true, 0.0f);
		}

		for(int i = 0; i < enemyList.size; i++){
            enemyList[i].setUnitWait(false);
			enemyList[i].setSkillEnableCallFromParent(true, 0.0f);
		}

		changeBgm(2);

		isBattleStarted = true;

		if (autoManager == null) {
			autoManager = gameObject.AddComponent<AutoSkillManager>();
        }
	}
	
	private IEnumerator delayMoveNextAfterStopScroll(){
		isScrolling = false;
		isScrollStoping = false;
		scrollStopTime = 0.0f;
		for(int i = 0; i < myUnitList.size; i++){
			myUnitList[i].setUnitWait(true);
		}
		
		yield return new WaitForSeconds(1.0f);
		
		startBattle();
	}

	/// <summary>
	/// Later steps repeat the release without the passive call. Taking currentStageNum modulo 100
	/// keeps its last two digits, so stage 1012 at step 3 gets track 3 and every other case gets
	/// track 2.
	/// </summary>
	private void startBattle(){

		checkCameraStart();

		battleInterface.startDeltaTimeLimit();

		for(int i = 0; i < myUnitList.size; i++){
			myUnitList[i].setUnitWait(false);
			myUnitList[i].setSkillEnableCallFromParent(true, 0.0f);
		}

		for(int i = 0; i < enemyList.size; i++){
			enemyList[i].setUnitWait(false);
			enemyList[i].setSkillEnableCallFromParent(true, 0.0f);
		}
		int temp = ServerData.currentStageNum % 100;
		if(temp == 12 && stepCount == 3){
			changeBgm(3);
		}else{
			changeBgm(2);
		}
	}
	
	[SkipRename]
	protected override void scrollStopCallback(){
		// The count is 1 after the first spawn, so the first stop takes the first-show path; any
		// higher count takes the next-step path.
		if(stepCount < 2){
			StartCoroutine(delayFirstShowUnitsAfterStopScroll());
		}else{
			StartCoroutine(delayMoveNextAfterStopScroll());
		}
	}

	/// <summary>
	/// Public entry point that the slow-motion finish calls to start the delayed win animation.
	/// </summary>
	public void battleFinishSlowMotionFinishCallback(){
		StartCoroutine (showWinEffect ());
	}

	/// <summary>
	/// Waits 1 s, switches to the win music and plays the win animation once, 25 units above
	/// centre; the sound and the vibration follow in delayWinEffectFinished.
	/// </summary>
	private IEnumerator showWinEffect(){
		yield return new WaitForSeconds (1f);

		changeBgm(1);
		
		GameObject obj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load ("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
		obj.transform.localPosition = new Vector3(0, 25, 0);

		SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
		ani.state.SetAnimation (0, "animation", false);

		StartCoroutine (delayWinEffectFinished ());
	}
	
	private IEnumerator delayWinEffectFinished(){
		yield return new WaitForSeconds (0.4f);
		
		ServerData.playEffectSound(ResourceFactory.Load ("sound/Effect/bm_buy") as AudioClip);
		yield return new WaitForSeconds (2.3f);

		ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip);

		if (ServerData.stageClearVibration) {
			Handheld.Vibrate ();
		}
	}
	
	/// <summary>
	/// Plays the boss appearance animation once on the dialog panel; the object is kept in
	/// bossAppearEffectObj.
	/// </summary>
	private void showBossAppearEffect(){
		bossAppearEffectObj = NGUITools.AddChild (dialogPanel.gameObject, ResourceFactory.Load ("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
		
		SkeletonAnimation ani = bossAppearEffectObj.GetComponent<SkeletonAnimation>();
		ani.state.SetAnimation (0, "animation", false);
	}
	
	/// <summary>
	/// Shows a toast after 2.1 s, then 3 s later sets the raid reload flags and loads the town
	/// scene with a 3-second loading delay.
	/// </summary>
	private IEnumerator close(){
		yield return new WaitForSeconds(2.1f);
		ServerData.showToast( Lang.getString ("CL00575"), false);
		yield return new WaitForSeconds(3f);
		ServerData.PRAIDLOAD = true;
		ServerData.RAIDCHECK = false;
		ServerData.SceneLoading(3.0f, "town");
	}

	/// <summary>
	/// The first death of the raid boss slows time to 15%, plays the finish effect and schedules
	/// the time-scale recovery; bossDead stops a second boss death from repeating this. Other
	/// enemies go to the base handling.
	/// </summary>
	public override void enemyDeadCallback (UnitManager enemy)
	{
		if(enemy.IsRaidBoss && !bossDead){
			_isEnemyAllDead = true;
			
			Time.timeScale = 0.15f;
			
			showBattleFinishEffect();
			
			callDelayRecoverTimescale();

			bossDead = true;
		}else{
			base.enemyDeadCallback(enemy);
		}
	}

	/// <summary>
	/// Spawns the enemies for the current step. Each entry waits for the gap between its appearSec
	/// and the previous one, so appearSec 0, 2 and 5 give waits of 0, 2 and 3 seconds. Every
	/// spawned entry is tagged as the boss and takes its stats from the server token.
	/// </summary>
	private IEnumerator makeEnemy(){
		if(enemyList == null){
			enemyList = new BetterList<UnitManager>();
		}
		
		int size = 0;
		JArray tmpArray = null;
		if(stepCount == 1){
			tmpArray = enemyJsonData1;
		}else if(stepCount == 2){
			tmpArray = enemyJsonData2;
		}
		else if (stepCount == 3) {
			tmpArray = enemyJsonData3;
		}
		
		if(tmpArray != null){
			size = tmpArray.Count;
			// Counts down once per entry, including entries that were skipped, so it reaches zero
			// when the loop ends.
			remainEnemyCount = size;
			
			float previousAppSec = 0.0f;
			for(int i = 0; i < size; i++){
				JToken token = tmpArray[i];
				UnitCommonModel common = new UnitCommonModel ();
				common.setUnitInfo(token, true);
				common.enemyRole = "boss";
				
				float delay = common.appearSec - previousAppSec;
				if ( delay > 0f )
					yield return new WaitForSeconds( delay );
				previousAppSec = common.appearSec;
				
				if(common.unitId != null && common.unitId.Length > 0){
					
					string refcol = common.unitId + common.grade;
					
					UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [refcol];
					
					AttackModelManager atkManager = new AttackModelManager(refcol, common.enemyAttackModelUnitId + common.grade);
					
					string pasRefcol = common.enemyAttackModelUnitId + "_" + common.grade;
					PassiveBufModel pasModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash [pasRefcol];
					
					string prefabPath = UnitFactory.getUnitPrefabPath ( stat.prefabs );
					GameObject unitObj = NGUITools.AddChild(unitContainer, ResourceFactory.Load( prefabPath ) as GameObject);
					if(unitObj != null){
						UnitManager unit = unitObj.GetComponent<UnitManager> ();
						// appearX + 1200 places the unit to the right of the view; subtracting the
						// current scroll offset converts that into unit-container coordinates.
						unit.MyTransform.localPosition = new Vector3(common.appearX + 1200 - battleScrollTran.localPosition.x, common.appearY - 40, common.appearY/10);
						
						enemyList.Add (unit);
						
						unit.setUnitInfo(this, common, stat, atkManager, pasModel, true, false);
						// The server HP values overwrite what setUnitInfo computed. With several
						// entries, the last boss spawned sets firstBossHp and bossMaxHp.
						unit.commonModel.currentHp = token.Value<int>("hp");
                        firstBossHp = unit.commonModel.currentHp;
						unit.commonModel.calculatedUnitMaxHp = token.Value<int>("maxhp");
                        bossMaxHp = unit.commonModel.calculatedUnitMaxHp;
						
						// Attack becomes a ±10% range around the server value: an atk of 1000
						// gives a min of 900 and a max of 1100.
						unit.commonModel.calculatedMinAtk = Mathf.RoundToInt(token.Value<int>("atk") * 0.9f);
						unit.commonModel.calculatedMaxAtk = Mathf.RoundToInt(token.Value<int>("atk") * 1.1f);
						unit.commonModel.calculatedUnitPDef = token.Value<int>("pdef");
						unit.commonModel.calculatedUnitMDef = token.Value<int>("mdef");
						unit.commonModel.calculatedEvadeRate = token.Value<float>("evade");
						
						float scale = token.Value<float>("scale");
						Vector3 originScale = new Vector3(1.0f * scale, 1.0f * scale, 1.0f * scale);
						unit.getMainAni().transform.localScale = originScale;
						unit.OriginalScale = originScale;
						unit.IsRaidBoss = true;
						
						// Removes the limit on consecutive hits, and the detection range below
						// lets the boss see targets across the whole field.
						unit.setMaxContinueHitCount(int.MaxValue);
						
						unit.DuplicateTargetY = -50.0f;
						
						unit.setEnemyDetectingRange(10000.0f);
						
						bossUnitManager = unit;
						baseBossMaxAtk = unit.commonModel.calculatedMaxAtk;
						baseBossMinAtk = unit.commonModel.calculatedMinAtk;
						
						personalraidBattleInterface.setBossLabel(common.level, unit.baseStatModel.unitName, stat.prefabs, common.unitId);
						
						bossHpBar.gameObject.SetActive(true);
						
						// The boss holds until a scroll-stop path releases it.
						unit.setUnitWait(true);
						
						totalEnemyUnitList.Add(unit);
					}
				}
				
				remainEnemyCount--;
			}
			
			// Enemy passives fire only after every entry of the step has been spawned.
			for(int i = 0; i < enemyList.size; i++){
				enemyList[i].enemyPassiveCall();
			}
		}
	}
	
	private void doMapScroll(){
		bgScrollManager.startScrollFoward();
	}

	/// <summary>
	/// Finds the leftmost player unit and the rightmost enemy, then aims the camera at their
	/// midpoint, negated because battleScrollTran moves opposite to the view. With a min of -300
	/// and max2 of 900, the distance is 1200 and the target is -((600) + (-300)) = -300. A glide
	/// starts only when tracking is on and the view is more than 10 off.
	/// </summary>
	private void calculateMap(){
		float min = float.MaxValue;
		float max = float.MinValue;
		float max2 = float.MinValue;
		bool aliveMyUnit = false;
		bool aliveEnemyUnit = false;
		for (int i = 0; i < MyUnitList.size; i++) {
			if(MyUnitList[i].MyTransform != null){
				float dis = MyUnitList[i].MyTransform.localPosition.x;
				if(dis < min){
					min = dis;
				}
				if(dis > max){
					max = dis;
				}
				
				aliveMyUnit = true;
			}
		}
		
		for (int i = 0; i < EnemyList.size; i++) {
			if(EnemyList[i].MyTransform != null){
				float dis = EnemyList[i].MyTransform.localPosition.x;
				if(dis > max2){
					max2 = dis;
				}
				
				aliveEnemyUnit = true;
			}
		}
		
		if(aliveMyUnit && aliveEnemyUnit){
			battleDistanceX = max2 - min;
			cameraTargetX = ((battleDistanceX / 2) + min) * -1;
			if(Mathf.Abs(battleScrollTran.localPosition.x - cameraTargetX) > 10 && checkCamera){
				cameraMove = true;
			}
			cameraMoveFunc();
		}
		
	}
	
	/// <summary>
	/// Maps the battle width to a zoom step: below 1200 gives 1.2, below 1300 gives 1.3, below 1400
	/// gives 1.4, and below 1500 gives 1.5. A width of 1250 tweens to 1.35 and stores 1.3. A step
	/// is applied only when it differs from the current one, and widths of 1500 or more leave the
	/// zoom unchanged.
	/// </summary>
	private void cameraMoveFunc(){
		float defaultWidth = 1000.0f;
		if(battleDistanceX < defaultWidth * 1.2f && battleCameraScale != 1.2f){		//1200
			tweenCameraZoomInAndOut(1.25f, 0.0f);
			battleCameraScale = 1.2f;
		}
		else if(battleDistanceX >= defaultWidth*1.2f && battleDistanceX < defaultWidth*1.3f && battleCameraScale != 1.3f){	//1300
			tweenCameraZoomInAndOut(1.35f, 0.0f);
			battleCameraScale = 1.3f;
		}
		else if(battleDistanceX >= defaultWidth*1.3f && battleDistanceX < defaultWidth*1.4f && battleCameraScale != 1.4f){	//1400
			tweenCameraZoomInAndOut(1.45f, 0.0f);
			battleCameraScale = 1.4f;
		}
		else if(battleDistanceX >= defaultWidth*1.4f && battleDistanceX < defaultWidth*1.5f && battleCameraScale != 1.5f){	//1500
			tweenCameraZoomInAndOut(1.55f, 0.0f);
			battleCameraScale = 1.5f;
		}
	}
	
	private void Update(){
		if (!isBattleFinished) {
			float delta = Time.deltaTime;
			// While the fight runs, flowTime accumulates and the HP bar is redrawn every frame
			// from the boss's current HP.
			if(bossHpBar != null && bossUnitManager != null){
				flowTime += delta;

				setBossHpBar(bossUnitManager.commonModel.calculatedUnitMaxHp, bossUnitManager.commonModel.currentHp);
			}

			duplicateCheckDelta -= delta;
			if (duplicateCheckDelta <= 0)
			{
				duplicateCheckDelta = DUPLICATE_CHECK_DELAY;
				if (myUnitList.size > 1)
					adjustAllUnitPosition();
			}
		}
		
		// During the intro scroll, enemies are moved left by hand, since they are not children of
		// the scrolling background.
		if(isScrolling && enemyList.size > 0){
			float speed = 300.0f;
			float deltaTime = Time.deltaTime;
			if( isScrollStoping ){
				scrollStopTime -= deltaTime;
				speed *= scrollStopTime * 2f;
			}

			for (int i = 0; i < enemyList.size; i++) {
				Vector3 pos = enemyList[i].MyTransform.localPosition;
				pos.x -= deltaTime * speed;
				enemyList[i].MyTransform.localPosition = pos;
			}
		}

		if (checkCamera) {
			calculateMap();		
		}

		// Glides the battle layer toward cameraTargetX at 240 units/s (320 × 0.75) and moves the
		// 3D background the opposite way at its own default speed × 0.75. Once within the ±10 dead
		// zone the glide stops.
		if(cameraMove){
			if(battleScrollTran.localPosition.x > cameraTargetX + 10){
				Vector3 pos = battleScrollTran.localPosition;
				Vector3 direction = battleScrollTran.TransformDirection(Vector3.left);
				float distance = Time.deltaTime * 320;
				pos += direction * distance * 0.75f;
				battleScrollTran.localPosition = pos;
				
				Vector3 pos2 = this.bg3Dposition.localPosition;
				direction = this.bg3Dposition.TransformDirection(Vector3.right);
				distance = Time.deltaTime * this.bgScrollManager.getDefaultCameraMoveSpeed();
				pos2 += direction * distance * 0.75f;
				bg3Dposition.localPosition = pos2;
			}else if(battleScrollTran.localPosition.x < cameraTargetX - 10){
				Vector3 pos = battleScrollTran.localPosition;
				Vector3 direction = battleScrollTran.TransformDirection(Vector3.right);
				float distance = Time.deltaTime * 320;
				pos += direction * distance * 0.75f;
				battleScrollTran.localPosition = pos;
				
				Vector3 pos2 = bg3Dposition.localPosition;
				direction = bg3Dposition.TransformDirection(Vector3.left);
				distance = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed();
				pos2 += direction * distance * 0.75f;
				bg3Dposition.localPosition = pos2;
			}
			else{
				cameraMove = false;
			}
		}
	}

	[SkipRename]
	private void requestRaidInfo(){ 
		Hashtable requestObj = new Hashtable ();
		requestObj.Add ("lang", ServerData.lang);
		requestObj.Add ("svr", ServerData.svr);
		requestObj.Add ("platform", ServerData.platform);
		requestObj.Add ("uid", ServerData.uid);
		requestObj.Add ("bossid", ServerData.personalRaidBoss);
		if ( ServerData.checkGuideMissionProgress( GuideMissionModel.TYPE.RAID_JOIN ) )
			requestObj.Add ("guidemission", ServerData.guideModel.id);
		requestObj.Add ("command", "joinRaid");

		string body = JsonFx.Json.JsonWriter.Serialize (requestObj);

		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest (HttpUrlFactory.PRAID, gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine (httpRequest.send ());
	}

	/// <summary>
	/// Only sets a flag. The result dialog appears on the next "saveDamage" reply, so the final
	/// damage is reported first.
	/// </summary>
	public void defeat(){
		isDefeated = true;
	}

	/// <summary>
	/// Shows the defeat result. saveDamage is capped at the boss's max HP first, so a stored 12000
	/// against a 10000-HP boss is reported as 10000.
	/// </summary>
	private void defeatCallback(){
		if (ServerData.stageClearVibration) {
			Handheld.Vibrate ();
		}

		GameObject obj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/PersonalRaid/personalRaidResultDialog") as GameObject);
		
		obj.transform.localPosition = new Vector3(0, 0, -40f);
		
		if( saveDamage > bossUnitManager.commonModel.calculatedUnitMaxHp ){
			saveDamage = bossUnitManager.commonModel.calculatedUnitMaxHp;
		}
		
		obj.GetComponent<PersonalRaidResultManager>().init(saveDamage, rank, flowSecond, false, "PERSONALRAID", totalMyUnitList);
		
		battleInterface.stopDeltaTimeLimit();
	}

	/// <summary>
	/// Sends the unsaved part of the damage unless the raid has ended. The running sum is first
	/// capped at the boss's max HP: a sum of 12000 becomes 10000, and with 7000 already saved the
	/// request carries 3000. The method then stamps both timestamps, marks a request as
	/// outstanding, and remembers the sent total for the reply.
	/// </summary>
	private void requestraidDamageSave(bool ignoreRetry = false){
		if (!isRaidEnd) {
			if(MyBossDamageSum >= bossUnitManager.commonModel.calculatedUnitMaxHp){
				MyBossDamageSum = bossUnitManager.commonModel.calculatedUnitMaxHp;
			}
	
			long damage = MyBossDamageSum - saveDamage;
			
			CCLog.Log("MyBossDamageSum : " + MyBossDamageSum);
	        CCLog.Log("saveDamage : " + saveDamage);
	        CCLog.Log("damage : " + damage);
	

	        Hashtable requestObj = new Hashtable();
			requestObj.Add("lang", ServerData.lang);
			requestObj.Add("svr", ServerData.svr);
			requestObj.Add("platform", ServerData.platform);
			requestObj.Add("uid", ServerData.uid);
			requestObj.Add("damage", damage);
			requestObj.Add("guild", ServerData.guild);
			requestObj.Add("counter", this.counter);
			requestObj.Add("bossid", ServerData.personalRaidBoss);
			requestObj.Add("logdamagekey", logDamageKey);
			if ( ServerData.checkGuideMissionProgress( GuideMissionModel.TYPE.RAID_KILL ) )
				requestObj.Add ("guidemission", ServerData.guideModel.id);
			requestObj.Add("command", "saveDamage");
			
			string body = JsonFx.Json.JsonWriter.Serialize(requestObj);
			
			HTTPREQUEST.HttpRequest httpRequest;
			
			// The no-retry variant, used for the first save, also passes a different numeric
			// argument to the request.
			if(ignoreRetry){
				httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PRAID, gameObject, body, 0, 0, "ServerConnect");
				httpRequest.setIgnoreRetry();
			}else{
				httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PRAID, gameObject, body, 1, 0, "ServerConnect");
			}
			
			StartCoroutine(httpRequest.send());

			previousSaveTime = Time.realtimeSinceStartup;
			lastSaveDamageTime = Time.realtimeSinceStartup;
			isSaveDamageLoading = true;
			
			requestedSavedDamage = MyBossDamageSum;
		}
	}

	/// <summary>
	/// Throttles saves to one per 2 seconds: it sends at once if the last send was long enough ago;
	/// otherwise a coroutine polls every 0.2 s until the gap passes.
	/// </summary>
	private void checkAndDoSaveDamage(){
		float currentTime = Time.realtimeSinceStartup;
		
		if (currentTime > previousSaveTime + 2f) {
			requestraidDamageSave();
		} else {
			saveDelta = currentTime - previousSaveTime;
			
			StartCoroutine(delaySaveDamage());
		}
	}

	private IEnumerator delaySaveDamage(){
		while (true) {
			float currentTime = Time.realtimeSinceStartup;
			
			if ( currentTime > previousSaveTime + 2f)
				break;
			
			yield return new WaitForSeconds(0.2f);
		}
		requestraidDamageSave();
	}

	/// <summary>
	/// Watchdog that wakes every 0.2 s. When a save has been outstanding for more than 3 s since
	/// the last send or reply, it resends and shows a reconnect toast. The resend resets
	/// previousSaveTime, so the next pass takes a waiting branch instead of looping without a
	/// yield. The watchdog exits once the raid ends.
	/// </summary>
	private IEnumerator delayCheckAndSaveDamageOnNotConnected(){
		while (true) {
			float currentTime = Time.realtimeSinceStartup;
			
			if (currentTime > previousSaveTime + 2f) {
				if (!isRaidEnd) {
					if( isSaveDamageLoading && currentTime > lastSaveDamageTime + 3f ){
						requestraidDamageSave();

						ServerData.showToast( "Network failure. Trying to reconnect...", false );
					} else {
						yield return new WaitForSeconds(0.2f);
					}
				} else {
					break;
				}
			} else {
				yield return new WaitForSeconds(0.2f);
			}
		}
	}

	/// <summary>
	/// Each second the boss's attack becomes its base plus (flowSecond / 3)^1.6: at flowSecond 30
	/// that is 10^1.6 ≈ 39.8, so +39. The coroutine restarts itself until isRaidEnd is set.
	/// </summary>
	private IEnumerator bossBerserk(){
		yield return new WaitForSeconds(1f);
		if( bossUnitManager != null){
			bossUnitManager.commonModel.calculatedMaxAtk = (int)(baseBossMaxAtk + Mathf.Pow(flowSecond / 3.0f, 1.6f));
			bossUnitManager.commonModel.calculatedMinAtk = (int)(baseBossMinAtk + Mathf.Pow(flowSecond / 3.0f, 1.6f));
		}
		flowSecond ++;
		
		if (!isRaidEnd) {
			StartCoroutine(bossBerserk());
		}
	}

	/// <summary>
	/// Draws the boss HP as five stacked segments. With a max of 10000, one segment is 2000; a
	/// current HP of 7300 gives the label x3 and a fill of 1300/2000 = 0.65. At full HP the count
	/// is 5 and the remainder is 0, so the fill is forced to 1. Each count has its own foreground
	/// colour, with the next lower segment's colour behind it; at 0 the background is transparent.
	/// </summary>
	private void setBossHpBar(int maxhp, int currenthp) {
		int onebarhp = maxhp / 5;
		int barcounter = currenthp / onebarhp;
		bossHpBar.value = (float)(currenthp % onebarhp) / onebarhp;

		personalraidBattleInterface.updateTotalDamageLabel ();

		if (barcounter == 5) {
			bossHpBar.value = 1;
		}

		UISprite backgroundSprite = bossHpBar.transform.FindChild("Background").GetComponent<UISprite>();
		UISprite foregroundSprite = bossHpBar.transform.FindChild("Foreground").GetComponent<UISprite>();
		UILabel countLabel = bossHpBar.transform.FindChild("CountLabel").GetComponent<UILabel>();

		countLabel.text = "x" + barcounter;

		if (barcounter >= 4) {
			foregroundSprite.color = new Color(117.0f / 255.0f, 24.0f / 255.0f, 177.0f / 255.0f);
			backgroundSprite.color = new Color(24.0f / 255.0f, 85.0f / 255.0f, 177.0f / 255.0f);
		} else if (barcounter >= 3) {
			foregroundSprite.color = new Color(24.0f / 255.0f, 85.0f / 255.0f, 177.0f / 255.0f);
			backgroundSprite.color = new Color(107.0f / 255.0f, 177.0f / 255.0f, 24.0f / 255.0f);
		} else if (barcounter >= 2) {
			foregroundSprite.color = new Color(107.0f / 255.0f, 177.0f / 255.0f, 24.0f / 255.0f);
			backgroundSprite.color = new Color(214.0f / 255.0f, 109.0f / 255.0f, 7.0f / 255.0f);
		} else if (barcounter >= 1) {
			foregroundSprite.color = new Color(214.0f / 255.0f, 109.0f / 255.0f, 7.0f / 255.0f);
			backgroundSprite.color = new Color(154.0f / 255.0f, 12.0f / 255.0f, 12.0f / 255.0f);
		} else if (barcounter >= 0) {
			foregroundSprite.color = new Color(154.0f / 255.0f, 12.0f / 255.0f, 12.0f / 255.0f);
			backgroundSprite.color = new Color(0, 0, 0, 0);
		}
	}

	/// <summary>
	/// Spawns the extra enemies from a "servantInfo" reply, with table stats instead of server
	/// stats and staggered by appearSec. Only batches that arrive before the first one has finished
	/// are held in wait. The batch is then sorted by ascending normal attack range.
	/// </summary>
	private IEnumerator servantAdd(JArray enemy) {
		BetterList<UnitManager> managerList = new BetterList<UnitManager>();
		BetterList<UnitManager> sortedList = new BetterList<UnitManager>();
		int size = 0;
		
		JArray tmpArray = enemy;
		
		if (tmpArray != null) {
			size = tmpArray.Count;
			remainEnemyCount = size;
			
			float previousAppSec = 0.0f;
			for (int i = 0; i < size; i++) {
				JToken token = tmpArray [i];
				UnitCommonModel common = new UnitCommonModel ();
				common.setUnitInfo (token, true);
				
				float delay = common.appearSec - previousAppSec;
				if (delay > 0)
					yield return new WaitForSeconds (delay);
				previousAppSec = common.appearSec;
				
				if (common.unitId != null && common.unitId.Length > 0) {
					
					string refcol = common.unitId + common.grade;
					
					UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [refcol];
					
					AttackModelManager atkManager = new AttackModelManager (refcol, null);
					
					
					string pasRefcol = common.unitId + "_" + common.grade;
					PassiveBufModel pasModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash [pasRefcol];
					
					string prefabPath = UnitFactory.getUnitPrefabPath (stat.prefabs);
					GameObject unitObj = NGUITools.AddChild (unitContainer, ResourceFactory.Load (prefabPath) as GameObject);
					
					if (unitObj != null) {
						UnitManager unit = unitObj.GetComponent<UnitManager> ();
						unit.setUnitInfo (this, common, stat, atkManager, pasModel, true, false);
						
						unit.setEnemyDetectingRange (10000.0f);
						
						if( !raidStart )
							unit.setUnitWait (true);
						
						managerList.Add (unit);
					}
				}
				
				remainEnemyCount--;
			}
			
			
			while (managerList.size > 0) {
				// Selection sort: each pass takes the shortest range below 2000. When no remaining
				// unit is below 2000, index 0 is taken.
				float minRange = 2000f;
				int minIdx = 0;
				for( int i = 0; i < managerList.size; i++ ){
					if( managerList[i].atkModelManager.normalAttackModel.attackRange < minRange ){
						minIdx = i;
						minRange = managerList[i].atkModelManager.normalAttackModel.attackRange;
					}
				}
				
				sortedList.Add( managerList[minIdx] );
				managerList.RemoveAt(minIdx);
			}
			
			size = sortedList.size;
			
			float diffX = battleScrollTran.localPosition.x;
			
			for(int i = 0; i < size; i++){
				// Random.Range(0, 151) gives an integer from 0 to 150, so y runs from -104 to 46.
				// x is placed 350 to just under 749 right of the boss, shifted by the scroll
				// offset.
				float appearY = Random.Range(0, 151) - 104;
				sortedList[i].transform.localPosition = new Vector3(((bossUnitManager.MyTransform.localPosition.x) + 350.0f + (Random.value * Random.Range(0, 400))) - diffX, appearY, appearY/10);
				enemyList.Add (sortedList[i]);
			}
			
			
			for(int i = 0; i < size; i++){
				sortedList[i].enemyPassiveCall();
			}
			
			raidStart = true;
		}
	}

	[SkipRename]
	private void ServerConnect(string text){
		ServerData.ServerLoadingDelete ();
		

		string command;
		bool quest = false;
		JToken questToken = null;

		JToken jsonRoot = JsonConvert.DeserializeObject<JToken>(text);
		
		command = jsonRoot.Value<string>("command");
		switch (command) {
		case "joinRaid":{
			this.logDamageKey = jsonRoot.Value<string>( "logdamagekey" );
			
			// Both totals start at the server's recorded damage, so later saves send only new
			// damage.
			MyBossDamageSum = jsonRoot.Value<long>("totaldamage");
			
			this.saveDamage = MyBossDamageSum;
			
			myTeamJsonData = jsonRoot.Value<JArray> ("myunitlist");
			
			posManager = new PositionModelManager();
			JToken position = jsonRoot.Value<JToken>("position");
			posManager.setData(position);
			
			enemyJsonData1 = jsonRoot.Value<JArray> ("enemyunitlist");

			this.counter = jsonRoot.Value<int>( "counter" );

			CCLog.Log("MyBossDamageSum : " + MyBossDamageSum);
			CCLog.Log("counter : " + counter);
			
			JArray preLoadResourceArray = jsonRoot.Value<JArray>("resourceList");
			// Each listed resource is instantiated and destroyed at once, which loads it before
			// the battle begins.
			for(int i = 0; i < preLoadResourceArray.Count; i++){
				
				GameObject tmpObj = GameObject.Instantiate(ResourceFactory.Load(preLoadResourceArray[i].Value<string>("path"))) as GameObject;
				if(tmpObj != null){
					GameObject.Destroy(tmpObj);
				}
			}
			
			// The field is read as a string first, so a missing "quest" key leaves quest false
			// instead of failing the bool conversion.
			if( jsonRoot.Value<string>("quest") != null ){
				quest = jsonRoot.Value<bool>("quest");
			}
			if (quest) {
				questToken = jsonRoot.Value<JToken>("questObj");
			}			
			
			
			JArray resultArray = jsonRoot.Value<JArray>("familycomple");
			if(resultArray != null){
				MissionCompleteToastFactory.showFamillyMissionToast(resultArray, 0f);
			}
			
			StartCoroutine( delayFirstShowUnits (questToken) );

			ServerData.guideMission = jsonRoot.Value<JToken>("guideMission");
			
			break;
		}case "saveDamage":
		{
			// The reply confirms the amount that was sent, so the confirmed total moves up to it
			// and the request is no longer outstanding.
			this.saveDamage = this.requestedSavedDamage;
			isSaveDamageLoading = false;
			lastSaveDamageTime = Time.realtimeSinceStartup;
			
			this.counter = jsonRoot.Value<int>( "counter" );
			
			rank = jsonRoot.Value<int>("rank");
			// Ranks below 1 from the server are shown as 1.
			if(rank < 1){
				rank = 1;
			}
			
			if( bossUnitManager != null ){
				int hp = jsonRoot.Value<int>("hp");

				// The server still sees HP left while the local boss is already dead, so another
				// save is sent to report the rest.
				if (hp > 0 && bossUnitManager.currentState == UnitManager.UNIT_STATE.DEAD) {
					requestraidDamageSave ();
				} else {
					// Local HP can only be lowered to the server value, never raised, so local
					// damage that is not yet saved is kept.
					if (bossUnitManager.commonModel.currentHp > hp) {
						bossUnitManager.commonModel.currentHp = hp;
					}
					
					// The server reports the boss dead: a final save is sent, then the boss and
					// every remaining enemy are killed and the victory sequence starts.
					if( hp <= 0 && !isRaidEnd ){
						requestraidDamageSave ();

						bossUnitManager.commonModel.currentHp = hp;
						
						StopCoroutine ("bossBerserk");
						bossUnitManager.forcedDie();
						enemyList.Remove(bossUnitManager);
						deadAlpahList.Add(bossUnitManager);
						
						for(int i = 0; i < enemyList.size; i++){
							UnitManager enemy = enemyList[i];
							if(enemy != null){
								enemy.forcedDie();
								deadAlpahList.Add(enemy);
							}
						}
						
						StartCoroutine(startEndVictory());

						JArray resultArray = jsonRoot.Value<JArray>("familycomple");
						if(resultArray != null){
							MissionCompleteToastFactory.showFamillyMissionToast(resultArray, 0f);
						}

						ServerData.guideMission = jsonRoot.Value<JToken>("guideMission");
						ServerData.addGuideMissionProgress();
					}
					else if( bossUnitManager.commonModel.currentHp < 1 ) {
						if( !isRaidEnd ){
							StartCoroutine(startEndVictory());

							JArray resultArray = jsonRoot.Value<JArray>("familycomple");
							if(resultArray != null){
								MissionCompleteToastFactory.showFamillyMissionToast(resultArray, 0f);
							}
							
							ServerData.guideMission = jsonRoot.Value<JToken>("guideMission");
							ServerData.addGuideMissionProgress();
						}
					}
					else {
						// Otherwise the raid goes on: a pending defeat shows the result, else the
						// next save is scheduled. After the raid has ended, only a defeat result
						// is still shown.
						if( !isRaidEnd ){
							if( isDefeated ){
								defeatCallback();
							} else {
								checkAndDoSaveDamage();
							}
						} else {
							if( isDefeated ){
								defeatCallback();
							}
						}
					}
				}
			} else {
				// A save reply that arrives before any boss has spawned goes straight to the
				// victory sequence.
				if( !isRaidEnd )
					StartCoroutine(startEndVictory());
			}
			break;
		}case "servantInfo" : {
			StartCoroutine( servantAdd( jsonRoot.Value<JArray>("enemyunitlist") ) );
			break;
		}case "tmpError": {
			CCLog.Log ("tmpError called");
			break;
		}case "notice": {
			ServerData.showToast( Lang.getString( jsonRoot.Value<string>("msg") ), false );
			break;
		}
		default:
		{
			break;
		}}		
	}

	/// <summary>
	/// Setting isRaidEnd before the first yield makes later calls return at once, and it also stops
	/// the berserk loop, further saves and the watchdog. The win animation and music play only when
	/// the local boss HP is below 1. The result dialog always gets saveDamage capped at the boss's
	/// max HP.
	/// </summary>
	private IEnumerator startEndVictory(){
		if (!isRaidEnd) {
			if (ServerData.stageClearVibration) {
				Handheld.Vibrate ();
			}

			if (ServerData.isTapjoyOn) {
		        string param1Txt = ServerData.raidBossSummoner;
		        string param2Txt = TapjoyUnityManager.getPersonalRaidParameter ("win", 0, GetSkillCancelCount()); 
		        TapjoyUnityManager.trackEvent ("Scenario", "레이드", param1Txt, param2Txt, 0);
			}

			isRaidEnd = true;
			battleInterface.stopDeltaTimeLimit();
			
			yield return new WaitForSeconds(1.0f);
			
			// ここにアニメがいる。
			if( bossUnitManager.commonModel.currentHp < 1 ){
				changeBgm(1);
				
				GameObject obj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load ("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
				
				obj.transform.localPosition = new Vector3(0, 25, 0);
				
				SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
				ani.state.SetAnimation (0, "animation", false);
				
				yield return new WaitForSeconds(0.3f);
				
				ServerData.playEffectSound(ResourceFactory.Load ("sound/Effect/bm_buy") as AudioClip);
				yield return new WaitForSeconds(2.3f);
				
				ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip);
			}
			
			
			GameObject obj2 = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/PersonalRaid/personalRaidResultDialog") as GameObject);
			obj2.transform.localPosition = new Vector3(0, 0, -40f);
			
			if( saveDamage > bossUnitManager.commonModel.calculatedUnitMaxHp ){
				saveDamage = bossUnitManager.commonModel.calculatedUnitMaxHp;
			}
			
			obj2.GetComponent<PersonalRaidResultManager>().init(saveDamage, rank, flowSecond, true, "PERSONALRAID", totalMyUnitList);
		}
	}
	
	/// <summary>
	/// When no enemies remain and the battle is not yet finished, the timer stops and skills are
	/// disabled before the base finish logic runs.
	/// </summary>
	public override void battleFinishCallback(){
		if (enemyList.size <= 0 && !isBattleFinished) {
			battleInterface.stopDeltaTimeLimit();
			for(int i = 0; i < myUnitList.size; i++){
				myUnitList[i].setSkillEnableCallFromParent(false, 0.0f);
			}
		}
		base.battleFinishCallback();
	}

	/// <summary>
	/// Returns the rank from the latest save reply, or 0 if no reply has arrived yet.
	/// </summary>
	public int getMyRankd() {
		return rank;
	}
}
