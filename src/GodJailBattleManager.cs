/*
 * Runs one server-matched team battle: it shows intro speeches, fights a single wave of enemies
 * and reports each side's leftover HP, mana and cooldown back to the server. Start builds and
 * hides the battle interface, loads the map and music, then sends a "matchup" request (downloading
 * meta data first when the attack model table is empty). ServerConnect stores the reply: team and
 * enemy lists, formation slots, enemy stat multipliers and arrays of saved per-unit state keyed by
 * server id. delayStart then waits for preloading before makeUnits and startBattle; the intro
 * coroutine ends in startFirstBattle, which releases units and starts HP-bar polling. Update moves
 * the enemy wave while scrolling, respaces units and pans and zooms the camera to frame both
 * sides; clearing the last enemy leads through battleFinishCallback and showWinEffect to a "win"
 * request, whose reply opens the result dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EVNEREN;
using HTTPREQUEST;

//거신 확성전
public class GodJailBattleManager : AbstractBattleManager
{
	/// <summary>
	/// Both preference keys get ServerData.uid appended at use, so each account on a device keeps
	/// its own setting.
	/// </summary>
	private const string GODJAIL_AUTOBATTLE_KEY = "godautobattle";
	private const string GODJAIL_SPEED_KEY = "godspeedon";

	public GodJailBattleInterface godjailBattleInterface;

	/// <summary>
	/// Seconds left until the next adjustAllUnitPosition pass in Update; each time it reaches zero
	/// it is reset to DUPLICATE_CHECK_DELAY.
	/// </summary>
	private float duplicateCheckDelta;

	/// <summary>
	/// Server ids of own units that died this battle, appended by myUnitDeadCallback, which
	/// recreates the array if it is null.
	/// </summary>
	private JArray deadUnitList = new JArray();

	// 스크롤 관련 변수
	private bool isScrolling = false;
	/// <summary>
	/// While isScrolling is set, Update slides enemies left; once isScrollStoping is also set, the
	/// speed is scaled by scrollStopTime as it counts down.
	/// </summary>
	private bool isScrollStoping = false;
	private float scrollStopTime = 0f;

	/// <summary>
	/// Set through setRetryConfirmed; once true, requestVictory and requestDefeat send nothing.
	/// </summary>
	private bool isRetryConfirmed = false;

    GameObject bossAppearEffectObj;

	protected GameObject chatObj;
	protected Transform interfacePanel;
	protected Transform bg3Dposition;
	/// <summary>
	/// Gates calculateMap in Update, so the camera only follows the fight between checkCameraStart
	/// and checkCameraEnd.
	/// </summary>
	private bool checkCamera;
	/// <summary>
	/// Opponent uid from the matchup reply; null or empty ends the battle through gameOver, and
	/// requestDefeat sends it back to the server.
	/// </summary>
	protected string enemyuid;
	protected GameObject vsAnim;
	private string enemyName;
	/// <summary>
	/// Saved-state entries from the matchup reply ("use" and "enemyuse"), each read for "id", "hp",
	/// "mp" and "cool" and matched to units by server id.
	/// </summary>
	private JArray myUnitUsedArray;
	private JArray enemyUnitUsedArray;
	protected GameObject resultDialogObj;

	/// <summary>
	/// Enemy stat multipliers from the matchup reply, copied onto every enemy model in makeEnemy
	/// before its manager is set up.
	/// </summary>
	private float enemySkillCoolTimeMultiflier;
	private float enemyHpMultiflier;
	private float enemyManaMultiflier;
	private float enemyAtkSpeedMultiflier;
	private float enemyDamageMultiflier;
	private float enemyDotRegistMultiflier;
	private float enemyCCRegistMultiflier;
	private float enemyDefMultiflier;

	/// <summary>
	/// Combined current HP of living units on each side when startFirstBattle runs; setUnitHp
	/// divides by these to fill the HP bars.
	/// </summary>
	private int mySumHpMax;
	private int enemySumHpMax;

	/// <summary>
	/// Each result request is sent at most once per battle.
	/// </summary>
	private bool isVictoryCalled;
	private bool isDefeatCalled;

	public GodJailBattleManager () : base ()
	{

	}

	/// <summary>
	/// The interface is created hidden and only shown in startBattle. If the attack model table is
	/// still empty, downloadMeta gets the name of the load method so the matchup request follows
	/// the download; otherwise the request is sent at once.
	/// </summary>
	new void Start () {
        currentBattleType = BATTLETYPE.GODJAIL;
		//==battle Interface 세팅==//
		battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/GodjailDialog/BattleInterface") as GameObject);
		battleInterfaceGameObject.name = "BattleInterface";
		skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
		battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
		// The typed reference is filled only when the loaded component is the god-jail subtype;
		// later code uses it for the HP bars, the timer and the side buttons.
		if(battleInterface is GodJailBattleInterface)
		{
			godjailBattleInterface = (GodJailBattleInterface)battleInterface;
		}
		battleInterface.gameObject.SetActive (false);
		chatObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/INTERFACE/ChatPanel") as GameObject);
		chatObj.name = "ChatPanel";
		chatObj.transform.localPosition = new Vector3(-44,-10,0);
		chatObj.SetActive(false);
		//== battle Interface 세팅 끝 ==// 
		bg3Dposition = bgScrollManager.transform;

		// 현재 전투 맵을 로드한다.
		string bgMapStr = "prefabs/battle/stagebg/godjail/godjailstage";

		// 현재 전투 맵을 로드하고 위치를 세팅
		ResourceFactory.instantiateAsyncBgMap(bgMapStr, null);

		// bgm 설정.
        ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip, 1f);

		//==internal script prefab's initialize==//
		if( ServerData.unitidAtkNum2AttackModelHash.Count <= 0)
		{
			downloadMeta("requestGodJailBattleLoad");
		}
		else
		{
			requestGodJailBattleLoad();
		}

		// Receives own units that myUnitDeadCallback takes out of myUnitList.
		deadAlpahList = new BetterList<UnitManager>();
		interfacePanel = GameObject.Find("InterfacePanel").transform;

		// Preferences are read after the matchup request starts, but before any reply can arrive
		// and start the battle.
		initAutoBattleFromPrefs();
		initSpeed2BattleFromPrefs();
	}

	/// <summary>
	/// Leaves isAutoBattle as it is; startBattle turns auto battle off whatever value is stored.
	/// </summary>
	protected override void initAutoBattleFromPrefs()
	{
	}

	protected override void initSpeed2BattleFromPrefs()
	{
		// GetInt returns 0 for a missing key, so double speed is on only when 1 was saved.
		int iSpeed = PlayerPrefs.GetInt(GODJAIL_SPEED_KEY + ServerData.uid);
		isSpeed2Battle = iSpeed == 1;
	}

	protected override void setAutoBattle(bool value)
	{
		isAutoBattle = value;

		// Saved as 1 or 0 under the per-user key, then refreshAutoManager applies the new state to
		// the running battle.
		PlayerPrefs.SetInt(GODJAIL_AUTOBATTLE_KEY + ServerData.uid, value ? 1 : 0);
		PlayerPrefs.Save();

		refreshAutoManager();
		Debug.LogWarning("auto battle " + value);

	}

	protected override void setSpeed2Battle(bool value) {
		// Returns without doing anything when the value is unchanged, so no preference write and
		// no speed refresh happen.
		if (this.isSpeed2Battle != value) {
			this.isSpeed2Battle = value;
			PlayerPrefs.SetInt(GODJAIL_SPEED_KEY + ServerData.uid, value ? 1 : 0);
			PlayerPrefs.Save ();
			refreshBattleSpeed ();
			Debug.LogWarning("speed2 " + value);
		}
	}

	/// <summary>
	/// Builds the clip path from the number, e.g. 2 loads "sound/BGM/battle2".
	/// </summary>
	void changeBgm(int bgmNum)
	{
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle"+bgmNum) as AudioClip, 1f);
	}

	/// <summary>
	/// Places own units at their formation slots, offset by the current scroll so they stay put on
	/// screen. Example: slot (-200, 50) with scroll x -600 gives x = -200 + 600 + 138 = 538, y 50,
	/// z 5.
	/// </summary>
	protected override void setmyUnitPosition() {
		int count = myUnitList.size;
		float scX = battleScrollTran.localPosition.x;
		for(int i=0;i<count;i++)
		{
			float[] poss = posManager.getPostion(i, count);
			// z is y/10, so units lower or higher on the field get different depths from their y.
			myUnitList[i].MyTransform.localPosition = new Vector3(poss[0]-scX+138, poss[1], poss[1]/10f);
		}
	}

	public bool isPreloadBundleComplete() {
		return isPreLoadComplete;
	}

	/// <summary>
	/// Turns auto battle off, sets up the side buttons, shows the interface, plays the winner pose
	/// then loops the stand pose on own units, and starts the intro timeline.
	/// </summary>
	public virtual void startBattle()
	{
		setAutoBattle(false);

		//current battle side button allow
		this.godjailBattleInterface.setSpeed2Button(isSpeed2Battle);
		this.godjailBattleInterface.setDisableAutoBattleButton();

		battleInterface.gameObject.SetActive (true);
		chatObj.SetActive(false);

		vsAnim = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/GodjailDialog/vsGodjailBattle") as GameObject);
		vsAnim.SetActive(false);

		foreach(UnitManager myUnit in this.myUnitList) {
			myUnit.getMainAni().state.SetAnimation(0, "winer", true);
            myUnit.getMainAni().state.AddAnimation(0, "stand", true, 0f);
		}

		StartCoroutine (startSpeechAction());

		tabjoyLogUnits();
		tabjoyLogContentUserCount();
	}

	/// <summary>
	/// Timeline: own speech; after 2s, pan to the enemy side over 0.5s; enemy speech; after 2s
	/// more, pan back to the middle over 1s with a zoom pulse, show the VS animation and apply
	/// disciple buffs; after 2s more, hide it and start the fight.
	/// </summary>
	protected IEnumerator startSpeechAction() {
		showMySpeech();
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(battleScrollTran.gameObject, Vector3.left*1200f*ServerData.WorldScale, 0.5f);
		Vector3 originalPos = bg3Dposition.position;
		// The background shifts getDefaultCameraMoveSpeed/320 units per scroll unit, the same
		// ratio Update uses while the camera follows. Both targets are measured from originalPos,
		// which is taken before the first tween.
		Vector3 rightPos = originalPos + bg3Dposition.TransformDirection(Vector3.right) * bgScrollManager.getDefaultCameraMoveSpeed() *1200f/320f;
		iTween.MoveTo(bg3Dposition.gameObject, rightPos, 0.5f);
		yield return new WaitForSeconds(0.5f);
		showEnemySpeech();
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(battleScrollTran.gameObject, Vector3.left*600f*ServerData.WorldScale, 1f);
		Vector3 centerPos = originalPos + bg3Dposition.TransformDirection(Vector3.right) * bgScrollManager.getDefaultCameraMoveSpeed() *600f/320f;
		iTween.MoveTo(bg3Dposition.gameObject, centerPos, 1f);
		tweenCameraZoomInAndOut(1.5f, 1f);
		
		vsAnim.SetActive(true);

		calculateDiscipleBuf();
		showDiscipleEffect();

		yield return new WaitForSeconds(2f);
		vsAnim.SetActive(false);
		startFirstBattle();
	}

	// Camera Zoom 시키기 위한 함수
	void cameraZoomUpdate(float val) {
		// Sets the main camera's orthographic size directly; a larger value shows more of the
		// scene.
		this.mainCamera.orthographicSize = val;
	}

	/// <summary>
	/// Builds one manager per own team entry, skipping entries with no unitId. Stats and attack
	/// models are keyed by unitId followed by grade, and passives by unitId, "_" and grade; e.g.
	/// unitId "a12" with grade 5 gives "a125" and "a12_5". An active costume replaces the prefab
	/// name.
	/// </summary>
	protected override void loadMyUnits()
	{
		// 1차 나의 선정렬 버퍼.
        BetterList<UnitManager> myBufferList = new BetterList<UnitManager>();

		int count = myTeamJsonData.Count;
		for(int i=0;i<count;i++)
		{
			JToken unitJson = myTeamJsonData[i];
			UnitCommonModel unitModel = new UnitCommonModel();
			unitModel.setUnitInfo(unitJson, false, 0);

			if(unitModel.unitId != null && unitModel.unitId.Length > 0)
			{
				string key = unitModel.unitId + unitModel.grade;
				UnitBaseStatModel baseModel = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				AttackModelManager atkModelManager = new AttackModelManager(key, null);

				string key2 = unitModel.unitId +"_"+ unitModel.grade;
				PassiveBufModel passiveModel = ServerData.unitid2PassiveBufModelHash[key2] as PassiveBufModel;

				// 코스튬 여부에 따라 프리팹 변경
				string kName = baseModel.prefabs;

				playerCostume pc = ServerData.getUseCostume(unitModel.serverId);
				if (pc != null) {
					kName = pc.costume_id;
				}

				string prefab = UnitFactory.getUnitPrefabPath(kName);
                GameObject obj = NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefab) as GameObject);

				if(obj != null) {
					UnitManager uMgr = obj.GetComponent<UnitManager>();
					uMgr.setUnitInfo(this, unitModel, baseModel, atkModelManager, passiveModel, false, false);

					// Looks up saved state by server id; the first match is applied and the search
					// stops, and units with no match keep the values the model was given.
					for (int j = 0; j < myUnitUsedArray.Count; j++) {
						if (unitModel.serverId == myUnitUsedArray[j].Value<long>("id")) {
							JToken usedData = myUnitUsedArray[j];
							unitModel.godjailSavedHp = usedData.Value<int>("hp");
							unitModel.godjailSavedMana = usedData.Value<int>("mp");
							unitModel.godjailSavedSkillCoolTime = usedData.Value<float>("cool");
							uMgr.setGodJailSavedHpMp( unitModel.godjailSavedHp, unitModel.godjailSavedMana );
							break;
						}
					}

					myBufferList.Add(uMgr);
				}
			}
		}

		// 나의 유닛을 원거리~근거리 기준으로 바꾸어 버퍼에 저장되어있는것을 실제 대상에 모두 저장한다.
		orderMyUnitListByAtkRange(myBufferList);
		// Skill buttons are built only after orderMyUnitListByAtkRange has filled myUnitList from
		// the buffer, so they follow the sorted order.
		makeSkillButtons();
		orderMeleeUnits ();

		// 처음에 unit들 등장하는 부분.
		// 나와 적들의 위치 초기화 2.싸우기전 진형설정부분.
        count = myUnitList.size;
		for(int i=0;i<count;i++) {
			float[] poss = posManager.getPostion(i, count);
			// Starts each unit about 1800 units left of its slot, with up to 50 units of random
			// extra offset, so the team is off screen before the intro.
			myUnitList[i].transform.localPosition = new Vector3(poss[0]-1800f-UnityEngine.Random.value*50f, poss[1], poss[1]/10f);
		}


		// Snapshot taken before any deaths; myUnitDeadCallback removes units from myUnitList but
		// not from this copy, so result requests and the result dialog still cover the whole team.
		totalMyUnitList = myUnitList.Clone();

		// 유닛의 정보를 이제 초기화 한다.
		for (int i = 0; i < myUnitList.size; i++) {
			// Cooldowns are set and paused so they don't run during the intro. A saved cooldown of
			// zero or more is used as is; a negative one falls back to half the maximum, e.g. a
			// 20s maximum starts at 10s.
			myUnitList[i].setUnitWait(false);
			if (myUnitList[i].commonModel.godjailSavedSkillCoolTime >= 0.0f) {
				myUnitList[i].skillController.pauseSkillCoolDelay();
				myUnitList[i].showSkillDelayForGodJail (myUnitList[i].commonModel.godjailSavedSkillCoolTime);
			} else {
				myUnitList[i].skillController.pauseSkillCoolDelay();
				myUnitList[i].showSkillDelayForGodJail (myUnitList[i].getSkillMaxCoolTime() / 2.0f);
			}
		}
	}

    public void checkCameraStart()
    {
        checkCamera = true;
    }

    /// <summary>
    /// Stops following and, if the zoom was changed, returns it to scale 1.
    /// </summary>
    public void checkCameraEnd()
    {
        checkCamera = false;
		cameraMove = false;
		if( battleCameraScale != 1f)
		{
			tweenCameraZoomInAndOut(1f, 0f);
			battleCameraScale = 1f;
		}
    }

	/// <summary>
	/// Turns on camera following and the time limit, then activates always-on passives before
	/// enabling skills.
	/// </summary>
	void startFirstBattle() {
        checkCameraStart();
		battleInterface.startDeltaTimeLimit();

		// 나의 패시브 온 (올 타임)
		for(int i=0;i<myUnitList.size;i++)
		{
			myUnitList[i].passiveManager.passiveOnAlways(true);
		}

		for(int i=0;i<myUnitList.size;i++)
		{
			myUnitList[i].setUnitWait(false);
			// Applies the same cooldown rule as loadMyUnits and resumes the cooldowns that
			// loadMyUnits paused.
			if (myUnitList[i].commonModel.godjailSavedSkillCoolTime >= 0.0f) {
				myUnitList[i].setSkillEnableCallFromParent(true, myUnitList[i].commonModel.godjailSavedSkillCoolTime);
				myUnitList[i].skillController.resumeSkillCoolDelay ();
			} else {
				myUnitList[i].setSkillEnableCallFromParent(true, myUnitList[i].getSkillMaxCoolTime()/2.0f);
				myUnitList[i].skillController.resumeSkillCoolDelay ();
			}
			myUnitList[i].checkGodJailSavedHpMpOverMaxValue();
		}

		// Enemies use the same cooldown rule but get no resume call; makeEnemy never paused their
		// cooldowns.
		for(int i=0;i<enemyList.size;i++)
		{
			enemyList[i].setUnitWait(false);
			if (enemyList[i].commonModel.godjailSavedSkillCoolTime >= 0.0f) {
				enemyList[i].setSkillEnableCallFromParent(true, enemyList[i].commonModel.godjailSavedSkillCoolTime);
			} else {
				enemyList[i].setSkillEnableCallFromParent(true, enemyList[i].getSkillMaxCoolTime()/2.0f);
			}
			enemyList[i].checkGodJailSavedHpMpOverMaxValue();
		}

		changeBgm(2);
		isBattleStarted = true;

		// The auto-skill component is added only once and reused after that.
		if(autoManager == null) {
			autoManager = this.gameObject.AddComponent<AutoSkillManager>();
        }

		// setUnitMaxHp must run before the first poll of checkUnitHp, because it fills the totals
		// the HP bars divide by.
		setUnitMaxHp ();
		StartCoroutine(checkUnitHp());

		if (this.isSpeed2Battle) {
			this.initBattleSpeed();
		}
	}

	/// <summary>
	/// Adds to the running totals the current HP of every living unit, so restored low HP counts as
	/// a full bar at the start; dead or null units are skipped.
	/// </summary>
	void setUnitMaxHp() {
		for (int i = 0; i < myUnitList.size; i++) {
			UnitManager unit = myUnitList[i];
			if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
				mySumHpMax += unit.commonModel.currentHp;
			}
		}

		for (int i = 0; i < enemyList.size; i++) {
			UnitManager unit = enemyList[i];
			if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
				enemySumHpMax += unit.commonModel.currentHp;
			}
		}
	}

	/// <summary>
	/// Polls every 0.2s by starting a fresh copy of itself each time; the chain ends once
	/// isBattleFinished is set.
	/// </summary>
	IEnumerator checkUnitHp() {
		yield return new WaitForSeconds(0.2f);
		setUnitHp();
		if (!isBattleFinished) {
			StartCoroutine(checkUnitHp());
		}
	}

	/// <summary>
	/// Each side's fill is its living units' current HP over its starting total, e.g. 1500 left out
	/// of 2000 gives 0.75.
	/// </summary>
	void setUnitHp() {
		int myHp = 0, enemyHp = 0;
		for (int i = 0; i < myUnitList.size; i++) {
			UnitManager unit = myUnitList[i];
			if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
				myHp += unit.commonModel.currentHp;
			}
		}

		for (int i = 0; i < enemyList.size; i++) {
			UnitManager unit = enemyList[i];
			if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
				enemyHp += unit.commonModel.currentHp;
			}
		}

		godjailBattleInterface.setHpBar(myHp/(float)mySumHpMax, enemyHp/(float)enemySumHpMax);
	}

	/// <summary>
	/// Slows time to 0.15 for the finishing effect. WaitForSeconds counts scaled time, so the waits
	/// below stretch in real time while the scale stays below 1.
	/// </summary>
	IEnumerator showWinEffect() {
        Time.timeScale = 0.15f;
        showBattleFinishEffect();
        callDelayRecoverTimescale();

		yield return new WaitForSeconds(1.5f);

		changeBgm(1);
		GameObject obj = NGUITools.AddChild(this.battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
		obj.transform.localPosition = new Vector3(0, 25, 0);
		SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
		ani.state.SetAnimation(0, "animation2", false);

		// The server's "win" reply reaches ServerConnect, which opens the result dialog.
		requestVictory();
		chatObj.GetComponent<Chat> ().multichatClose ();

		yield return new WaitForSeconds(0.3f);
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/bm_buy") as AudioClip , 1f);
		
		yield return new WaitForSeconds(2.3f);
		ServerData.playBGM (ResourceFactory.Load ("sound/BGM/stage_clear_BGM") as AudioClip , 1f);
	}
	
	private void showBossAppearEffect() {
		bossAppearEffectObj = NGUITools.AddChild(this.battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
		SkeletonAnimation ani = bossAppearEffectObj.GetComponent<SkeletonAnimation>();
        
		ani.state.SetAnimation(0, "animation", false);
	}

	/// <summary>
	/// Acts only once the enemy list is empty and the battle isn't already finished, so repeat
	/// calls after a win do nothing.
	/// </summary>
	public override void battleFinishCallback() {
		if (this.enemyList.size < 1 && !this.isBattleFinished) {

			// 모드 끝
			for(int i=0;i<myUnitList.size;i++)
			{
				// Skills are turned off and cooldowns paused, so cooldowns stop advancing while
				// the win effect plays and before state is reported.
				myUnitList[i].setSkillEnableCallFromParent(false, 0);
				myUnitList[i].skillController.pauseSkillCoolDelay();
			}

			isBattleFinished = true;
			battleInterface.stopDeltaTimeLimit();
			isCheckingBattleMapMove = false;	// 맵이동 체크는 더이상 하지 않아도 된다.
			// A last HP bar update, then living units recover.
			setUnitHp();
			recoverHpMp();
			StartCoroutine(showWinEffect());
		}
	}

	/// <summary>
	/// Recovers living units with the difficult or normal amounts. The stage number divided by 100
	/// picks the set, e.g. stage 105 gives 1 (difficult) and stage 42 gives 0 (normal).
	/// </summary>
	void recoverHpMp() {
		int godjailStageNum = ServerData.godjailCurrentStageNum;
		int difficultStage = godjailStageNum / 100;
		for (int i = 0; i < myUnitList.size; i++) {
			UnitManager unit = myUnitList[i];
			// Skips units that are dead or at zero HP.
			if (unit.CurrentState != UnitManager.UNIT_STATE.DEAD && unit.commonModel.currentHp > 0) {
				if (difficultStage > 0) {
					unit.godjailRecoverMotion(ServerData.godJailRecoverDifficultHp, ServerData.godJailRecoverDifficultMp);
				} else {
					unit.godjailRecoverMotion(ServerData.godJailRecoverNormalHp, ServerData.godJailRecoverNormalMp);
				}
			}
		}
	}

	/// <summary>
	/// After the base handling, an empty enemy list marks every enemy as dead.
	/// </summary>
	public override void enemyDeadCallback(UnitManager enemy)
	{
		base.enemyDeadCallback (enemy);
		if (enemyList != null && enemyList.size <= 0)
		{
			_isEnemyAllDead = true;
		}
	}

	/// <summary>
	/// Records the dead unit's id and moves it from myUnitList to deadAlpahList. The last death
	/// stops camera following and ends the battle through gameOver; otherwise the survivors are
	/// re-sorted by range and melee order.
	/// </summary>
	public override void myUnitDeadCallback(UnitManager myUnit) {
		isMyUnitDead = true;
		if(deadUnitList == null) {
			deadUnitList = new JArray();
		}
		deadUnitList.Add(myUnit.commonModel.serverId);

		myUnitList.Remove(myUnit);
		deadAlpahList.Add(myUnit);
		Debug.LogWarning("===========dead call "+myUnitList.size);
		if(myUnitList.size == 0) {
			checkCameraEnd ();
			gameOver();
			chatObj.GetComponent<Chat>().multichatClose();
		} else {
			orderMyUnitListByAtkRange(myUnitList);
			orderMeleeUnits ();
		}
	}

	/// <summary>
	/// Creates the enemy wave for the current stepCount (1 to 3 choose enemyJsonData1 to 3). With
	/// no data for the step, no units are added but positions are still reapplied.
	/// </summary>
	private void makeEnemy()
	{
		if(enemyList == null) {
			enemyList = new BetterList<UnitManager>();
		}

		int count = 0;
		JArray unitJsonData = null;
		if(stepCount == 1) {
			unitJsonData = enemyJsonData1;
		} else if(stepCount == 2) {
			unitJsonData = enemyJsonData2;
		} else if(stepCount == 3) {
			unitJsonData = enemyJsonData3;
		}

		if(unitJsonData != null) {
			count = unitJsonData.Count;
			// Counts down once per entry, so it ends at the entry count, e.g. 4 entries give 8
			// here and 4 afterwards.
			remainEnemyCount = count*2;

			// 먼저 버퍼에 적유닛을 생성한다.
			BetterList<UnitManager> tempList = new BetterList<UnitManager>();
			for(int i=0;i<count;i++)
			{
				JToken unitJson = unitJsonData[i];
				UnitCommonModel unitModel = new UnitCommonModel();
				unitModel.setUnitInfo(unitJson, false, 0);
				// The multipliers go onto the model before the manager's setUnitInfo reads it.
				unitModel.godjailEnemySkillCoolMultiflier = this.enemySkillCoolTimeMultiflier;
				unitModel.godjailEnemyHpMultiflier = this.enemyHpMultiflier;
				unitModel.godjailEnemyMpMultiflier = this.enemyManaMultiflier;
				unitModel.godjailEnemyAtkSpeedMultiflier = this.enemyAtkSpeedMultiflier;
				unitModel.godjailEnemyDamageMultiflier = this.enemyDamageMultiflier;
				unitModel.godjailEnemyDotRegistMultiflier = this.enemyDotRegistMultiflier;
				unitModel.godjailEnemyCCRegistMultiflier = this.enemyCCRegistMultiflier;
				unitModel.godjailEnemyDefMultiflier = this.enemyDefMultiflier;

				if(unitModel.unitId != null && unitModel.unitId.Length > 0)
				{
					string key = unitModel.unitId + unitModel.grade;
					UnitBaseStatModel baseModel = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
					AttackModelManager atkModelManager = new AttackModelManager(key, null);

					string key2 = unitModel.unitId +"_"+ unitModel.grade;
					PassiveBufModel passiveModel = ServerData.unitid2PassiveBufModelHash[key2] as PassiveBufModel;

					// 적유닛 프리팹
					// 코스튬 여부에 따라 프리팹 변경
					string kName = baseModel.prefabs;

					playerCostume pc = ServerData.getUseEnemyCostume(unitModel.serverId);
					if (pc != null) {
						kName = pc.costume_id;
					}

					string prefab = UnitFactory.getUnitPrefabPath(kName);
					GameObject obj = NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefab) as GameObject);

					// 생성된 유닛이 비어있지 않다면 연결해준다.
					if(obj != null) {
						UnitManager uMgr = obj.GetComponent<UnitManager>();
						// Spawns at appearX + 1400 minus the scroll offset, to the right of the
						// view, with depth y/10; setEnemyUnitPosition then shifts it by its
						// formation slot.
						uMgr.MyTransform.localPosition = new Vector3(unitModel.appearX + 1400f - battleScrollTran.localPosition.x, unitModel.appearY, unitModel.appearY/10.0f );
						uMgr.setUnitInfo (this, unitModel, baseModel, atkModelManager, passiveModel, true, false);

						for (int j = 0; j < enemyUnitUsedArray.Count; j++) {
							if (unitModel.serverId == enemyUnitUsedArray [j].Value<long>("id")) {
								JToken usedData = enemyUnitUsedArray[j];
								unitModel.godjailSavedHp = usedData.Value<int>("hp");
								unitModel.godjailSavedMana = usedData.Value<int>("mp");
								unitModel.godjailSavedSkillCoolTime = usedData.Value<float>("cool");
								uMgr.setGodJailSavedHpMp( unitModel.godjailSavedHp, unitModel.godjailSavedMana );
								break;
							}
						}
						// The very large detection range lets each enemy find targets anywhere on
						// the field; waiting holds it until startFirstBattle releases it.
						uMgr.setEnemyDetectingRange(10000f);
						uMgr.setUnitWait(true);
						tempList.Add(uMgr);
					}
				}
				remainEnemyCount--;
			}

			// 정렬을 간편하게 하기위해 임시로 버퍼에 넣어 놓고 유닛의 리치에 따라 정렬을 시킨다.
			// 최종적으로 원거리 유닛 -> 근거리 유닛으로 저장
			BetterList<UnitManager> tempList2 = new BetterList<UnitManager>();
			// Selection sort by normal attack range, shortest first: each pass takes the strictly
			// smallest range, so ties keep their input order, e.g. ranges 300, 100, 300 come out
			// as 100, 300, 300.
			while((tempList.size) > 0)
			{
				float minAtkRange = 2000f;
				int minIdx = 0;
				for(int i=0;i<tempList.size;i++)
				{
					if(tempList[i].atkModelManager.normalAttackModel.attackRange < minAtkRange)
					{
						minIdx = i;
						minAtkRange = tempList[i].atkModelManager.normalAttackModel.attackRange;
					}
				}

				tempList2.Add(tempList[minIdx]);
				tempList.RemoveAt(minIdx);
			}

			// 버퍼에 제대로 배치된 몬스터들을 최종 저장소에 넣어준다.
			for(int i=0;i<tempList2.size;i++) {
				// Added to both lists; the total list keeps enemies after they die, for the defeat
				// report and the result dialog.
				enemyList.Add(tempList2[i]);
				totalEnemyUnitList.Add(tempList2[i]);
			}

			// 모두 저장되면 패시브도 먹여준다.
			for(int i=0;i<enemyList.size;i++) {
				// Passives are called only after the whole wave is in enemyList.
				enemyList[i].enemyPassiveCall();
			}
		}

		// Runs even when no data existed for this step.
		setEnemyUnitPosition();
	}

	/// <summary>
	/// Shifts each enemy right by the absolute x of its formation slot minus 500 and down or up by
	/// the slot y, then sets depth from the new y. Example: slot (-150, 40) moves it 350 left and
	/// 40 in y.
	/// </summary>
	protected override void setEnemyUnitPosition() {
		int count = enemyList.size;
		for(int i=0;i<count;i++)
		{
			float[] poss = posManager.getPostion(i, count);

			// 거리에 따라 앞뒤가 달라지므로, 거리를 계산하여 적 최초 등장좌표를 결정한다.
			float dist = Mathf.Abs(poss[0]);
			enemyList[i].MyTransform.localPosition = new Vector3(enemyList[i].MyTransform.localPosition.x + dist - 500f, enemyList[i].MyTransform.localPosition.y + poss[1], (enemyList[i].MyTransform.localPosition.y + poss[1])/10f);

		}
	}

	/// <summary>
	/// Finds the leftmost own unit and the rightmost enemy, then aims the scroll at the negative
	/// midpoint between them. Example: minPos 200 and maxEnemyPos 1400 give a distance of 1200 and
	/// a target of -(600 + 200) = -800.
	/// </summary>
	private void calculateMap() {
		float minPos = float.MaxValue;
		float maxPos = float.MinValue;
		float maxEnemyPos = float.MinValue;
		bool isMyUnitAlive = false;
		bool isEnemyUnitAlive = false;
		for (int i = 0; i < MyUnitList.size; i++) {
			if (MyUnitList[i].MyTransform != null) {
				float value = MyUnitList[i].MyTransform.localPosition.x;
				if (value < minPos) {
					minPos = value;
				}
				if (value > maxPos) {
					maxPos = value;
				}
				isMyUnitAlive = true;
			}
		}

		for (int i = 0; i < EnemyList.size; i++) {
			if (EnemyList[i].MyTransform != null) {
				float value = EnemyList[i].MyTransform.localPosition.x;
				if (value > maxEnemyPos) {
					maxEnemyPos = value;
				}
				isEnemyUnitAlive = true;
			}
		}

		if (isMyUnitAlive && isEnemyUnitAlive) {
			// The distance is worked out only when both sides have a unit with a transform;
			// otherwise the camera keeps its last target.
			battleDistanceX = maxEnemyPos - minPos;
			cameraTargetX = (battleDistanceX/2 + minPos) * -1;
			if (Mathf.Abs(battleScrollTran.localPosition.x - cameraTargetX) > 10 && checkCamera)
			{
				cameraMove = true;
			}
			cameraMoveFunc();
		}
	}

	private void cameraMoveFunc() {
		float defaultDistX = 1000f;
		// Zooms out in bands of 100 units above 1000: below 1000 the scale is 1, 1000 to 1100
		// tweens to 1.15, and so on up to 1.55 below 1500. A distance of 1500 or more leaves the
		// zoom unchanged. Example: 1250 tweens to 1.35 and records 1.3. The recorded scale stops
		// the same tween from restarting every frame.
		if (battleDistanceX < defaultDistX) {
			if (battleCameraScale != 1f) {
				tweenCameraZoomInAndOut(1f, 0f);
				battleCameraScale = 1f;
			}
		} else if (battleDistanceX >= defaultDistX && battleDistanceX < defaultDistX*1.1f) {
			if (battleCameraScale != 1.1f) {
				tweenCameraZoomInAndOut(1.15f, 0f);
				battleCameraScale = 1.1f;
			}
		}
		else if (battleDistanceX >= defaultDistX*1.1f && battleDistanceX < defaultDistX*1.2f) {
			if (battleCameraScale != 1.2f) {
				tweenCameraZoomInAndOut(1.25f, 0f);
				battleCameraScale = 1.2f;
			}
		} else if (battleDistanceX >= defaultDistX*1.2f && battleDistanceX < defaultDistX*1.3f) {
			if (battleCameraScale != 1.3f) {
				tweenCameraZoomInAndOut(1.35f, 0f);
				battleCameraScale = 1.3f;
			}
		} else if (battleDistanceX >= defaultDistX*1.3f && battleDistanceX < defaultDistX*1.4f) {
			if (battleCameraScale != 1.4f) {
				tweenCameraZoomInAndOut(1.45f, 0f);
				battleCameraScale = 1.4f;
			}
		} else if (battleDistanceX >= defaultDistX*1.4f && battleDistanceX < defaultDistX*1.5f) {
			if (battleCameraScale != 1.5f) {
				tweenCameraZoomInAndOut(1.55f, 0f);
				battleCameraScale = 1.5f;
			}
		}
	}

	/// <summary>
	/// Each frame: respaces own units on a timer, slides enemies while scrolling, refreshes the
	/// camera target, then pans toward it.
	/// </summary>
	void Update()
	{
		if (!isBattleFinished) {
			this.duplicateCheckDelta -= Time.deltaTime;
			if (this.duplicateCheckDelta <= 0f) {
				this.duplicateCheckDelta = DUPLICATE_CHECK_DELAY;
				if (this.myUnitList.size > 1) {
					this.adjustAllUnitPosition();
				}
			}
		}
		// 스크롤 시작이면
		if (isScrolling && enemyList.size > 0) {
			// Enemies slide left at 300 units per second; while stopping, the speed is multiplied
			// by twice the remaining stop time, e.g. 0.25s left gives 150 per second.
			float time = 300f;
			float deltaTime = Time.deltaTime;
			if (isScrollStoping) {
				scrollStopTime -= deltaTime;
				time *= scrollStopTime * 2;
			}
			for(int i=0; i<enemyList.size; i++) 
			{
				Vector3 enemyPos = enemyList[i].MyTransform.localPosition;
				enemyPos.x -= deltaTime * time;
				enemyList[i].MyTransform.localPosition = enemyPos;
			}
		}

		if (this.checkCamera) {
			calculateMap();
		}

        if (cameraMove) {
            // Pans 240 units per second (320 × 3/4) toward the target and moves the background the
            // opposite way at 3/4 of its default speed. Following stops once the scroll is within
            // 10 units of the target.
            if (battleScrollTran.localPosition.x > cameraTargetX + 10) {
                Vector3 localPosition = battleScrollTran.localPosition;
                Vector3 direction = battleScrollTran.TransformDirection(Vector3.left);
                float distance = Time.deltaTime * 320f;
                localPosition += direction * distance * 3f/4f;
                battleScrollTran.localPosition = localPosition;
                Vector3 localPosition2 = bg3Dposition.localPosition;
                Vector3 direction2 = bg3Dposition.TransformDirection(Vector3.right);
                float distance2 = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed();
                localPosition2 += direction2 * distance2 * 3f/4f;
                bg3Dposition.localPosition = localPosition2;
            } else if (battleScrollTran.localPosition.x < cameraTargetX - 10) {
                Vector3 localPosition = battleScrollTran.localPosition;
                Vector3 direction = battleScrollTran.TransformDirection(Vector3.right);
                float distance = Time.deltaTime * 320f;
                localPosition += direction * distance * 3f/4f;
                battleScrollTran.localPosition = localPosition;
                Vector3 localPosition2 = bg3Dposition.localPosition;
                Vector3 direction2 = bg3Dposition.TransformDirection(Vector3.left);
                float distance2 = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed();
                localPosition2 += direction2 * distance2 * 3f/4f;
                bg3Dposition.localPosition = localPosition2;
            } else {
				cameraMove = false;
			}
        }
	}
	
	/// <summary>
	/// The bubble is created under the first own unit with the player's name in its text, then
	/// moved under the interface panel.
	/// </summary>
	void showMySpeech() {
		BattleSpeechDialog battleSpeechDialog = NGUITools.AddChild(myUnitList [0].gameObject, ResourceFactory.Load ("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog> ();
		battleSpeechDialog.pvpInit (myUnitList [0], LangFormatString.formatString (Lang.getString ("CL00601"), ServerData.playerName), false);
		battleSpeechDialog.transform.parent = interfacePanel;
    }
	
	void showEnemySpeech() {
		foreach (UnitManager myUnit in this.enemyList) {
			myUnit.getMainAni().state.SetAnimation(0, "winer", true);
            myUnit.getMainAni().state.AddAnimation(0, "stand", true, 0f);
		}
		// Uses the last enemy in the list, which after makeEnemy's sort has the longest normal
		// attack range among the wave.
		BattleSpeechDialog battleSpeechDialog = NGUITools.AddChild(enemyList [enemyList.size - 1].gameObject, ResourceFactory.Load ("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog> ();
		battleSpeechDialog.pvpInit (enemyList [enemyList.size - 1], LangFormatString.formatString (Lang.getString ("CL00602"), enemyName), false);
		battleSpeechDialog.transform.parent = interfacePanel;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	protected void requestGodJailBattleLoad()
	{
		// Sends the "matchup" command for the current stage; the reply is handed to ServerConnect
		// on this object.
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("stagenum", ServerData.godjailCurrentStageNum);
		hash.Add("command", "matchup");
		string jsonString = JsonWriter.Serialize(hash);

		HttpRequest request = new HttpRequest(HttpUrlFactory.GODJAIL_MATCH, this.gameObject, jsonString, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Sends "win" with every unit from the battle-start snapshot, dead ones included, using
	/// current HP, mana and the skill button's remaining cooldown. isVictoryCalled stops a second
	/// send.
	/// </summary>
	public void requestVictory() {
		if(!isVictoryCalled && !isRetryConfirmed) 
        {
            isVictoryCalled = true;
            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);
            hash.Add("stagenum", ServerData.godjailCurrentStageNum);

			ArrayList myUses = new ArrayList ();
			// Each entry carries "id", "unitid", "hp", "mp" and "cool", the same fields matchup
			// returns in "use" for the next battle.
			for (int i = 0; i < totalMyUnitList.size; i++) {
				Hashtable unit = new Hashtable ();
				unit.Add ("id", totalMyUnitList[i].commonModel.serverId);
				unit.Add ("unitid", totalMyUnitList[i].commonModel.unitId);
				unit.Add ("hp", totalMyUnitList[i].commonModel.currentHp);
				unit.Add ("mp", totalMyUnitList[i].commonModel.currentMana);
				unit.Add ("cool", totalMyUnitList[i].getSkillButtonManager().getRemainSkillCoolTime ());
				myUses.Add (unit);
			}
			hash.Add ("use", myUses);
			hash.Add("command", "win");
			string jsonString = JsonWriter.Serialize(hash);

            HttpRequest request = new HttpRequest(HttpUrlFactory.GODJAIL, this.gameObject, jsonString, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Sends "defeat" with the opponent uid and both full rosters; own cooldowns here come from
	/// skillController.CoolDelay.
	/// </summary>
	public void requestDefeat() {
		if(!isDefeatCalled && !isRetryConfirmed) {
            isDefeatCalled = true;
            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);
			hash.Add("enemyuid", enemyuid);
			hash.Add("stagenum", ServerData.godjailCurrentStageNum);
			ArrayList myUses = new ArrayList ();
			for (int i = 0; i < totalMyUnitList.size; i++) {
				Hashtable unit = new Hashtable ();
				unit.Add ("id", totalMyUnitList[i].commonModel.serverId);
				unit.Add ("unitid", totalMyUnitList[i].commonModel.unitId);
				unit.Add ("hp", totalMyUnitList[i].commonModel.currentHp);
				unit.Add ("mp", totalMyUnitList[i].commonModel.currentMana);
				unit.Add ("cool", totalMyUnitList[i].skillController.CoolDelay);
				myUses.Add (unit);
			}
			hash.Add ("use", myUses);

			ArrayList myEnemyUses = new ArrayList ();
			// Enemy entries have no "unitid", only id, hp, mp and cool.
			for (int i = 0; i < totalEnemyUnitList.size; i++) {
				Hashtable enemyUnit = new Hashtable ();
				enemyUnit.Add ("id", totalEnemyUnitList[i].commonModel.serverId);
				enemyUnit.Add ("hp", totalEnemyUnitList[i].commonModel.currentHp);
				enemyUnit.Add ("mp", totalEnemyUnitList[i].commonModel.currentMana);
				enemyUnit.Add ("cool", totalEnemyUnitList[i].skillController.CoolDelay);
				myEnemyUses.Add (enemyUnit);
			}
			hash.Add ("enemyuse", myEnemyUses);

			hash.Add("command", "defeat");
			string jsonString = JsonWriter.Serialize(hash);

			HttpRequest request = new HttpRequest(HttpUrlFactory.GODJAIL, this.gameObject, jsonString, 1, 0, "ServerConnect");
			StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Shows the result dialog as a loss after the 1.5s delay.
	/// </summary>
	public void resultGiveUp() {
		StartCoroutine (resultDelay (false));
	}

	/// <summary>
	/// After 1.5s, opens the result dialog with the win flag and both full rosters, unless one
	/// already exists; both branches build the same dialog.
	/// </summary>
	protected virtual IEnumerator resultDelay (bool win) 
    {
		yield return new WaitForSeconds (1.5f);
		if (this.resultDialogObj == null) {
			if (this.isGiveUp)
            {
				this.resultDialogObj = NGUITools.AddChild (GameObject.Find ("InterfacePanel"), ResourceFactory.Load ("prefabs/GodjailDialog/godjailResultDialog") as GameObject);
				this.resultDialogObj.GetComponent<GodJailResultManager> ().init (win, totalMyUnitList, totalEnemyUnitList);
			} 
            else
            {
				this.resultDialogObj = NGUITools.AddChild (GameObject.Find ("InterfacePanel"), ResourceFactory.Load ("prefabs/GodjailDialog/godjailResultDialog") as GameObject);
				this.resultDialogObj.GetComponent<GodJailResultManager> ().init (win, totalMyUnitList, totalEnemyUnitList);
			}
			//Vibrate After Battle 처리
			if (ServerData.stageClearVibration) {
				// Vibrates only when the player's clear-vibration setting is on.
				Handheld.Vibrate ();
			}
		}
	}

	/// <summary>
	/// Loads own units, preloads enemies and places the team. stepCount is increased before
	/// makeEnemy reads it, e.g. 0 becomes 1 and selects enemyJsonData1. Then it resets scrolling
	/// and holds every unit until the fight starts.
	/// </summary>
	public void makeUnits() {
		GameObject loadingPanel = GameObject.Find("LoadingPanel");
		ServerData.deleteLoadingItem(loadingPanel);

		loadMyUnits();
		preLoadAllEnemy();
		setmyUnitPosition();
        
		stepCount++;
		
		makeEnemy();
		// 첫 전투 시작전 스킬버튼이 움직이는 예출
		this.skillButtonContainer.localPosition = new Vector3 (300f, -260f, 0);
		this.skillButtonContainer.localScale = new Vector3 (0.9f, 0.9f, 1f);
		this.isScrolling = false;
		this.isScrollStoping = false;
		this.scrollStopTime = 0f;
		foreach(UnitManager unit in myUnitList) {
			unit.setUnitWait(true);
		}
		foreach (UnitManager enemyUnit in enemyList) {
			enemyUnit.setUnitWait(true);
		}
	}

	/// <summary>
	/// Waits in 0.1s steps, each retry starting a new copy, until preloading is done; then after 1s
	/// fills in both players' info, builds the units and starts the battle.
	/// </summary>
	IEnumerator delayStart(JToken result) {
		//로딩 끝 스타트
		yield return new WaitForSeconds(0.1f);
		if (this.isPreLoadComplete) {
			yield return new WaitForSeconds (1f);
			this.godjailBattleInterface.setMyInfo(ServerData.heroid, ServerData.playerName, ServerData.heroCostumeid);
			this.godjailBattleInterface.setEnemyInfo(result.Value<string>("enemy_leaderid"), this.enemyName, result.Value<string>("enemy_costume"));
			this.makeUnits();
			GameObject loadingPanel = GameObject.Find("LoadingPanel");
			ServerData.deleteLoadingItem(loadingPanel);
			this.startBattle();
		} else {
			StartCoroutine (delayStart (result));
		}
	}
	
	//== Http Connect Access Point ==//
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{
		// Sends each reply to a handler by its "command" field. A matchup reply with no opponent
		// uid or an empty enemy list ends the battle instead of starting it.
		ServerData.ServerLoadingDelete ();
		string command;
		JToken resultJson = JsonConvert.DeserializeObject<JToken>(text);
		command = resultJson.Value<string>("command");
		Debug.LogError (command);
		switch (command) {
		case "matchup":
			enemyName = Lang.getString( resultJson.Value<string>("enemy_name") );
			enemyuid = resultJson.Value<string>("enemy_uid");
			myTeamJsonData = resultJson.Value<JArray>("my_list"); 

			posManager = new PositionModelManager();
			JToken positionData = resultJson.Value<JToken>("position");
			posManager.setData(positionData);

			enemyJsonData1 = resultJson.Value<JArray>("enemy_list");
			int battletime = resultJson.Value<int>("battletime");

			myUnitUsedArray = resultJson.Value<JArray>("use");
			enemyUnitUsedArray = resultJson.Value<JArray>("enemyuse");
			enemySkillCoolTimeMultiflier = resultJson.Value<float>("skillcool");
			enemyHpMultiflier = resultJson.Value<float>("enemyhp");
			enemyManaMultiflier = resultJson.Value<float>("enemymp");
			enemyAtkSpeedMultiflier = resultJson.Value<float>("enemyspeed");
			enemyDamageMultiflier = resultJson.Value<float>("enemydamage");
			enemyDotRegistMultiflier = resultJson.Value<float>("dotreg");
			enemyCCRegistMultiflier = resultJson.Value<float>("ccreg");
			enemyDefMultiflier = resultJson.Value<float>("enemydef");

			godjailBattleInterface.setBattleTime(battletime);

			JArray costumeListTemp = resultJson.Value<JArray>("enemy_costumelist");
			ServerData.addEnemyCostume (costumeListTemp, ServerData.costumeList);
                
			// 데이터 0개
			if (this.enemyuid == null || (this.enemyuid != null && this.enemyuid.Length < 1) || (enemyJsonData1 == null || (enemyJsonData1 != null && enemyJsonData1.Count < 1))) {
				// Triggered when the opponent uid is null or empty, or the enemy list is null or
				// has no entries.
				this.gameOver();
			}
			else {
				StartCoroutine (delayStart(resultJson));
			}
			break;
		case "win":
			// The coin value is read from the reply; the result dialog follows after resultDelay's
			// 1.5s wait.
			int getC = resultJson.Value<int> ("getcoin");

			this.StartCoroutine(resultDelay(true));
			break;
		case "defeat":
			// A defeat reply opens the result dialog right away, without the delay a win has.
			GameObject resultDialog = NGUITools.AddChild (GameObject.Find ("InterfacePanel"), ResourceFactory.Load ("prefabs/GodjailDialog/godjailResultDialog") as GameObject);
			resultDialog.GetComponent<GodJailResultManager> ().init (false, totalMyUnitList, totalEnemyUnitList);
			break;
		case "town":
			//GTCL00011 = 신수 > 대기실로 입장할 수 있는 레벨이 아닙니다.
			//GTCL00012 = 신수 > 이미 전투중인 상대 입니다.
			//GTCL00013 = 신수 > 선수금이 부족합니다.
			ServerData.showToast(Lang.getString(resultJson.Value<string>("msg")), false);
			// The message key is translated through Lang, then the town scene loads after 1s.
			StartCoroutine(delayLoadTown());
			break;
		case "notice":
		case "error":
			// Notice and error replies do anything only when a "msg" is present, and that text is
			// shown as sent, without translation.
			if(resultJson.Value<string>("msg") != null) {
				GameObject LoadingPanel = GameObject.Find("LoadingPanel");
                ServerData.deleteLoadingItem(LoadingPanel);
				ServerData.showToast(resultJson.Value<string>("msg"), false);
				StartCoroutine(delayLoadTown());
			}
			break;
		}
    }

	/// <summary>
	/// Waits 1s so the message can be seen, then loads the town scene.
	/// </summary>
	IEnumerator delayLoadTown() {
		yield return new WaitForSeconds (1f);
		ServerData.SceneLoading(3f, "town", true);
	}

	protected override void showSkillButtons() {
		// Slides the skill buttons to local y -260 over 1s, the same y makeUnits sets at setup.
		iTween.MoveTo(this.skillButtonContainer.gameObject, iTween.Hash("y", -260, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

	}

	protected override void hideSkillButtons() {

		// Slides the skill buttons down to local y -430 over 1s, below the shown position.
		iTween.MoveTo(this.skillButtonContainer.gameObject, iTween.Hash("y", -430, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

	}

	/// <summary>
	/// Once set, it stays set for the rest of the battle.
	/// </summary>
	public void setRetryConfirmed() {
		this.isRetryConfirmed = true;
	}
}
