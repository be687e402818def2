/*
 * Runs one guild war battle scene: it builds the interface and stage, gets matchup data, spawns
 * both teams, plays an intro, runs the fight and reports the result to the server. Control goes
 * from Start to calculateMatchupData, then delayStart polls until preloading is done before
 * makeUnits and startBattle, whose intro coroutine ends in startFirstBattle. During the fight
 * Update drives enemy scrolling, camera tracking and zoom, while checkUnitHp refreshes both HP
 * bars every 0.2 seconds. When the enemy list empties, the win effect sends a victory request, and
 * ServerConnect turns server replies into a result dialog or a return to town. Flags such as
 * isBattleFinished, checkCamera and cameraMove are shared between Update and these callbacks, so
 * the order of calls matters.
 */
using UnityEngine;
using System.Collections;
using System;
using EVNEREN;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using Newtonsoft.Json;
using System.Collections.Generic;
using HTTPREQUEST;

public class GuildWarBattleManager : AbstractBattleManager {

	/// <summary>
	/// Same object as battleInterface, cast to the guild war type in Start; startBattle and
	/// setUnitHp expect it to be set.
	/// </summary>
	public GuildWarBattleInterface guildWarBattleInterface;

    /// <summary>
    /// Countdown in seconds for the position adjustment pass in Update, reloaded with
    /// DUPLICATE_CHECK_DELAY whenever it reaches zero; it starts at 0, so the first pass runs on
    /// the first unfinished frame.
    /// </summary>
    private float duplicateCheckDelta;

    /// <summary>
    /// Stage background path under prefabs/battle/stagebg/, picked from ServerData.areaNum in
    /// Start.
    /// </summary>
    protected string stage;

    private BetterList<GameObject> step1EnemyObjList;

    /// <summary>
    /// Enemy scroll state read by Update: while isScrolling is set, enemies slide left, and
    /// isScrollStoping makes the speed decay with scrollStopTime; makeUnits resets all three.
    /// </summary>
    private bool isScrolling = false;

    private bool isScrollStoping = false;

    private float scrollStopTime = 0f;

    private GameObject bossAppearEffectObj;

    protected GameObject chatObj;

    protected Transform interfacePanel;

    protected Transform bg3Dposition;

    /// <summary>
    /// Gates calculateMap in Update; startFirstBattle sets it through checkCameraStart and
    /// checkCameraEnd clears it.
    /// </summary>
    private bool checkCamera = false;

    /// <summary>
    /// Opponent id from the matchup data, sent with victory and defeat requests; null or empty
    /// means there is no opponent, which leads straight to a victory request.
    /// </summary>
    protected string enemyuid = null;

    protected GameObject vsAnim;

    private string enemyName;

    protected GameObject resultDialogObj = null;

    /// <summary>
    /// Stat penalty read from the matchup field debuff and passed to each enemy's setUnitInfo in
    /// makeEnemy, while own units get 0.
    /// </summary>
    private int enemyStatPenaly = 0;

    /// <summary>
    /// HP totals of living units at battle start, used as the denominators of the HP bar ratios;
    /// setUnitMaxHp fills them once by adding to their starting 0.
    /// </summary>
    private int mySumHpMax = 0;

    private int enemySumHpMax = 0;

    /// <summary>
    /// Server ids of own units that died, serialized into the victory and defeat requests.
    /// </summary>
    private JArray deadUnitList = new JArray();

    // Use this for initialization
    void Start () {
        currentBattleType = BATTLETYPE.GUILDWAR;
        // The interface prefab is parented to the scene's InterfacePanel, and the skill button
        // container is then found on it by child name.
        battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/BattleInterface")as GameObject);
        battleInterfaceGameObject.name = "BattleInterface";
        skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
        this.battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
        //guildwar
        if (battleInterface is GuildWarBattleInterface) {
            this.guildWarBattleInterface = (GuildWarBattleInterface)battleInterface;
        }
        //take autobattle value
        initAutoBattleFromPrefs();
        // Kept hidden until startBattle so nothing shows while the data loads.
        battleInterface.gameObject.SetActive(false);
        //chat
        chatObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/INTERFACE/ChatPanel")as GameObject);
        chatObj.name = "ChatPanel";
        chatObj.transform.localPosition = new Vector3(-44, -10, 0);
        chatObj.SetActive(false);
        bg3Dposition = bgScrollManager.transform;
        // An areaNum below 4 uses stage 1, 4 and 5 use stage 2, and 6 or more uses stage 3; for
        // example, areaNum 5 gives stage2/newstage2_1.
        if (ServerData.areaNum < 4) {
            stage = "stage1/newstage1_1";
        } else if (ServerData.areaNum < 6) {
            stage = "stage2/newstage2_1";
        } else {
            stage = "stage3/newstage3_1";
        }
        string prefabPath = "prefabs/battle/stagebg/" + stage;

        //MAP----------------------------------------
        ResourceFactory.instantiateAsyncBgMap(prefabPath);

        //음원
        ServerData.playBGM((AudioClip)ResourceFactory.Load("sound/BGM/battle1"));
        //guildwar
        if (ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
            downloadMeta("requestPvpInfo");
        } else {
            calculateMatchupData();
        }
        // deadAlpahList must exist before the first myUnitDeadCallback adds to it.
        deadAlpahList = new BetterList<UnitManager>();
        interfacePanel = GameObject.Find("InterfacePanel").transform;
        
    }

    // 음악 변경
    private void changeBgm(int bgmNum) {
        ServerData.playBGM((AudioClip)ResourceFactory.Load("sound/BGM/battle" + bgmNum));
    }

    /// <summary>
    /// Places own units in posManager slots and subtracts the scroll's x so they land at the same
    /// screen spot wherever the scroll sits; for example, slot x 100 with the scroll at -600 gives
    /// a local x of 838. Depth z is a tenth of y, as in the other placements here.
    /// </summary>
    protected override void setmyUnitPosition() {
        int size = myUnitList.size;
        float originPos = battleScrollTran.localPosition.x;

        for (int i = 0; i < size; i++) {
            float[] posData = posManager.getPostion(i, size);
            myUnitList[i].MyTransform.localPosition = new Vector3(posData[0] - originPos + 138, posData[1], posData[1] / 10);
        }
    }

    public bool isPreloadBundleComplete() {
        return this.isPreLoadComplete;
    }

    /// <summary>
    /// Shows the interface and plays a victory pose followed by idle on own units, then starts the
    /// intro coroutine; the vs animation is created hidden so that startSpeechAction can show it.
    /// </summary>
    public virtual void startBattle() {
        guildWarBattleInterface.setAutoBattleButton(isAutoBattle);
        battleInterface.gameObject.SetActive(true);
        chatObj.SetActive(false);
        // vs 이펙트
        vsAnim = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/vsGuildBattle") as GameObject);
        vsAnim.SetActive(false);
       
        
        foreach (UnitManager unit in myUnitList) {
            unit.getMainAni().state.SetAnimation(0, "winer", true);
            unit.getMainAni().state.AddAnimation(0, "stand", true, 0);
        }
        StartCoroutine(startSpeechAction());
        guildWarBattleInterface.setAutoBattleEffectOn();
        tabjoyLogUnits();
        tabjoyLogContentUserCount();
    }

    /// <summary>
    /// Intro sequence: own speech, a 0.5 s pan to the enemy, enemy speech, then a 1 s pan back to
    /// the center with a zoom, the vs animation and passive effects, and startFirstBattle after 2 s
    /// more. The background moves by its default speed times distance/320, matching the 320 units
    /// per second scroll pace in Update; for example, a 1200 unit pan gives 3.75 times the default
    /// speed.
    /// </summary>
    protected IEnumerator startSpeechAction()
    {
        showMySpeech();
        yield return new WaitForSeconds(2);
        iTween.MoveTo(battleScrollTran.gameObject, Vector3.left * 1200 * ServerData.WorldScale, 0.5f);
        Vector3 originalPos = bg3Dposition.position;
        Vector3 rightPos = originalPos + (bg3Dposition.TransformDirection(Vector3.right) * bgScrollManager.getDefaultCameraMoveSpeed() * 1200 / 320);
        iTween.MoveTo(bg3Dposition.gameObject, rightPos, 0.5f);
        yield return new WaitForSeconds(0.5f);
        showEnemySpeech();
        yield return new WaitForSeconds(2);
        iTween.MoveTo(battleScrollTran.gameObject, Vector3.left * 600 * ServerData.WorldScale, 1f);
        // The center lies half as far as the first pan, 600 units, and is measured from the saved
        // original background position so the two moves do not add up.
        Vector3 centerPos = originalPos + (bg3Dposition.TransformDirection(Vector3.right) * bgScrollManager.getDefaultCameraMoveSpeed() * 600 / 320);
        iTween.MoveTo(bg3Dposition.gameObject, centerPos, 1f);
        tweenCameraZoomInAndOut(1.5f, 1f);
        vsAnim.SetActive(true);
        calculateDiscipleBuf();
        showDiscipleEffect();
        yield return new WaitForSeconds(2);

        
        vsAnim.SetActive(false);
        startFirstBattle();
        
    }

    private void cameraZoomUpdate(float val) {
        mainCamera.orthographicSize = val;
    }

    /// <summary>
    /// Builds own units from myTeamJsonData and skips entries with an empty unitId. Base stats are
    /// looked up by unitId+grade, and passives by unitId_grade.
    /// </summary>
    protected override void loadMyUnits() {
        var tempList = new BetterList<UnitManager>();
        int size = myTeamJsonData.Count;

        for (int i = 0; i < size; i++) {
            var obj = myTeamJsonData[i];
            var commonModel = new UnitCommonModel();
            commonModel.setUnitInfo(obj, false, 0);
            if (commonModel.unitId != null && commonModel.unitId.Length > 0) {

                //baseUnitModel 생성
                string hashKey = commonModel.unitId + commonModel.grade;
                UnitBaseStatModel baseUnitModel
            = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[hashKey];

                //공격모델 생성
                AttackModelManager _atkModelManager
                    = new AttackModelManager(hashKey);

                //정신력 패시브모델 생성
                string passiveHashKey = commonModel.unitId + "_" + commonModel.grade;
                PassiveBufModel discipleModel
            = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[passiveHashKey];

                //prefab 생성
                string protoman = baseUnitModel.prefabs;
                // Costume lookup by server id; when a costume is in use, its costume_id replaces
                // the base prefab name.
                playerCostume costumeData = ServerData.getUseCostume(commonModel.serverId);

                if (costumeData != null)
                {
                    //코스튬 prefab명 교체
                    protoman = costumeData.costume_id;
                }

                string prefabPath = UnitFactory.getUnitPrefabPath(protoman);
                var unitObj = NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabPath) as GameObject);
                if (unitObj != null) {
                    var unitManager = unitObj.GetComponent<UnitManager>();
                    unitManager.setUnitInfo(this, commonModel, baseUnitModel, _atkModelManager, discipleModel, false, false);
                    tempList.Add(unitManager);
                }
            }
        }
        //원거리 근거리 배치를 위해 분리해준다.
        orderMyUnitListByAtkRange(tempList);

        //skill Button 그림과 cooltimegage 매칭
        makeSkillButtons();
        orderMeleeUnits();
        // Units start 1800 units left of their slot, with up to 50 units of random jitter;
        // makeUnits calls setmyUnitPosition right after, which sets their x again.
        size = myUnitList.size;
        for (int i = 0; i < size; i++) {
            float[] posData = posManager.getPostion(i, size);
            myUnitList[i].transform.localPosition
        = new Vector3(posData[0] - 1800 - UnityEngine.Random.value * 50, posData[1], posData[1] / 10);
        }
        // The copy is taken before any death, so the result dialogs get the full roster after
        // myUnitDeadCallback has removed units from myUnitList.
        totalMyUnitList = myUnitList.Clone();
    }

    public void checkCameraStart() {
        this.checkCamera = true;
    }

    /// <summary>
    /// Stops tracking and, if the camera is zoomed, asks for scale 1 so the next zoom decision
    /// starts from normal.
    /// </summary>
    public void checkCameraEnd() {
        this.checkCamera = false;
        this.cameraMove = false;
        if (this.battleCameraScale != 1f) {
            tweenCameraZoomInAndOut(1f, 0f);
            this.battleCameraScale = 1f;
        }
    }

    /// <summary>
    /// Releases both teams: always-on passives start, units leave wait mode, and skills are enabled
    /// with half the maximum cooldown as the second argument, so a maximum of 10 gives 5. Then
    /// battle BGM 2 starts, the started flag is set and an AutoSkillManager is added only if none
    /// exists.
    /// </summary>
    void startFirstBattle() {
        this.checkCameraStart();
        this.battleInterface.startDeltaTimeLimit();
        for (int i = 0; i < myUnitList.size; i++) {
            myUnitList[i].passiveManager.passiveOnAlways(true);
        }

        for (int i = 0; i < myUnitList.size; i++) {
            myUnitList[i].setUnitWait(false);
			myUnitList[i].setSkillEnableCallFromParent(true, myUnitList[i].getSkillMaxCoolTime() / 2);
        }

        for (int i = 0; i < this.enemyList.size; i++) {
            this.enemyList[i].setUnitWait(false);
			enemyList[i].setSkillEnableCallFromParent(true, enemyList[i].getSkillMaxCoolTime() / 2);
        }

        changeBgm(2);
        isBattleStarted = true;
        if(autoManager == null) {
            autoManager = gameObject.AddComponent<AutoSkillManager>();
        }
        // Runs after the units are released and before checkUnitHp starts, so the bar ratios have
        // their denominators.
        this.setUnitMaxHp();
        StartCoroutine(checkUnitHp());
    }


    /// <summary>
    /// Null or dead entries are left out of both totals.
    /// </summary>
    private void setUnitMaxHp() {
        for (int i = 0; i < this.myUnitList.size; i++) {
            UnitManager unit = this.myUnitList[i];
            if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
                mySumHpMax += unit.commonModel.currentHp;

            }
        }

        for (int i = 0; i < this.enemyList.size; i++) {
            UnitManager unit = this.enemyList[i];
            if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
                enemySumHpMax += unit.commonModel.currentHp;
            }
        }
    }


    /// <summary>
    /// Polls every 0.2 seconds by restarting itself until isBattleFinished is set;
    /// battleFinishCallback makes one last setUnitHp call itself.
    /// </summary>
    private IEnumerator checkUnitHp() {
        yield return new WaitForSeconds(0.2f);
        setUnitHp();
        if (isBattleFinished == false) {
            StartCoroutine(checkUnitHp());
        }
    }

    /// <summary>
    /// Divides the current HP of living units by the totals from setUnitMaxHp; for example, 1500
    /// left out of 3000 puts that side's bar at 0.5.
    /// </summary>
    private void setUnitHp() {
        int mySumHp = 0;
        int enemySumHp = 0;
        for (int i = 0; i < this.myUnitList.size; i++) {
            UnitManager unit = this.myUnitList[i];
            if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
                mySumHp += unit.commonModel.currentHp;

            }
        }

        for (int i = 0; i < this.enemyList.size; i++) {
            UnitManager unit = this.enemyList[i];
            if (unit != null && unit.currentState != UnitManager.UNIT_STATE.DEAD) {
                enemySumHp += unit.commonModel.currentHp;
            }
        }
        guildWarBattleInterface.setHpBar((float) mySumHp / mySumHpMax, (float) enemySumHp / enemySumHpMax);
    }

    /// <summary>
    /// Win sequence: time slows to 0.15, and after the wait the BGM changes, the win animation
    /// plays, the victory request is sent and chat closes. WaitForSeconds counts scaled time, so
    /// its waits last longer in real time while the slowdown holds.
    /// </summary>
    IEnumerator showWinEffect() {
        Time.timeScale = 0.15f;
        showBattleFinishEffect();
        this.callDelayRecoverTimescale();
        yield return new WaitForSeconds(1.5f);
        changeBgm(1);
        GameObject obj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
        obj.transform.localPosition = new Vector3(0, 25, 0);
        var ani = obj.GetComponent<SkeletonAnimation>();
        ani.state.SetAnimation(0, "animation", false);
        // The reply to this request reaches ServerConnect, whose victory case opens the result
        // dialog.
        requestVictory();
        chatObj.GetComponent<Chat>().multichatClose();
        yield return new WaitForSeconds(0.3f);
        ServerData.playEffectSound((AudioClip)ResourceFactory.Load("sound/Effect/bm_buy"));
        yield return new WaitForSeconds(2.3f);
        ServerData.playBGM((AudioClip)ResourceFactory.Load("sound/BGM/stage_clear_BGM"));
    }

    private void showBossAppearEffect() {
        bossAppearEffectObj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
        var ani = bossAppearEffectObj.GetComponent<SkeletonAnimation>();
        ani.state.SetAnimation(0, "animation", false);
    }

    /// <summary>
    /// Ends the battle only when no enemy is left and it has not ended already; the flag makes
    /// later calls do nothing. Own skills are disabled, the timer stops, map-move checks stop, and
    /// the HP bar gets a final update before the win effect.
    /// </summary>
    public override void battleFinishCallback() {
        //자기위치에서 적 한명이 존재하면 배틀 파이널이 아님
        //적이 한명도 없어야 캠페인 배틀 파이널이고 자기위치에서 일어난 배틀 파이널과는 별개이다
        if (enemyList.size < 1 && !this.isBattleFinished) {
            //빡종합쪽에서 몰릴때도 이리와서 체크됨. 이를 방지하는 코드.
            for (int i = 0; i < myUnitList.size; i++) {
                myUnitList[i].setSkillEnableCallFromParent(false, 0);
            }
            this.isBattleFinished = true;
            this.battleInterface.stopDeltaTimeLimit();
            this.isCheckingBattleMapMove = false;

            setUnitHp();
            StartCoroutine(showWinEffect());
        }
    }
    /// <summary>
    /// The base class handles the dead enemy first, then all enemies are marked dead once the list
    /// is empty.
    /// </summary>
    public override void enemyDeadCallback(UnitManager enemy) {
        base.enemyDeadCallback(enemy);
        if (enemyList != null && enemyList.size <= 0) {
            _isEnemyAllDead = true;
        }
    }

	/// <summary>
	/// Records the unit's server id for the result request and moves the unit from myUnitList to
	/// deadAlpahList. With no units left, the camera resets, gameOver runs and chat closes;
	/// otherwise the survivors are regrouped by attack range.
	/// </summary>
	public override void myUnitDeadCallback(UnitManager myUnit) {
		this.isMyUnitDead = true;
        if(deadUnitList == null) {
            deadUnitList = new JArray();
        }
        deadUnitList.Add(myUnit.commonModel.serverId);
        myUnitList.Remove(myUnit);
        deadAlpahList.Add(myUnit);

		if (myUnitList.size == 0) {
            this.checkCameraEnd();
            gameOver();
            chatObj.GetComponent<Chat>().multichatClose();
		} else {
			orderMyUnitListByAtkRange(myUnitList);
			orderMeleeUnits();
		}
	}
    
    //맵을 넓게 출력하면 적 유닛의 생산과 memcompare 를 하지 않고 자신의 세팅값에 따라 한정된 열의
    //적군을 출력하는 형식으로 전투가 진행될때 적군의 몬스터 x좌표를 캠페인모드와 동일한 체계로 맞춰줌.
    private void makeEnemy() {
		// stepCount 1, 2 or 3 picks enemyJsonData1 to 3, and makeUnits raises stepCount just
		// before calling this; any other step spawns nothing but still runs the repositioning.
		if (enemyList == null) {
			enemyList = new BetterList<UnitManager>();
		}

        int size = 0;
        JArray temp = null;
        if (stepCount == 1) {
            temp = this.enemyJsonData1;
        } else if (stepCount == 2) {
            temp = this.enemyJsonData2;
        } else if (stepCount == 3) {
            temp = this.enemyJsonData3;
        }
        if (temp != null) {
            size = temp.Count;
			// Set to twice the entry count and lowered once per entry, so it ends equal to the
			// count; for example, 3 entries give 6, then 3.
			remainEnemyCount = size * 2;
			BetterList<UnitManager> tempEnemyList = new BetterList<UnitManager>();
            //-----------------------
            //size 조절
            for (int i = 0; i < size; i++) {
                var obj = temp[i];
                var commonModel = new UnitCommonModel();
                commonModel.setUnitInfo(obj, false, this.enemyStatPenaly);

                if (commonModel.unitId != null && commonModel.unitId.Length > 0) {
                    //baseUnitModel 생성
                    string hashKey = commonModel.unitId + commonModel.grade;

                    UnitBaseStatModel baseUnitModel
                = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[hashKey];

                    //공격모델 생성
                    AttackModelManager _atkModelManager
                 = new AttackModelManager(hashKey);

                    //정신력 패시브모델 생성
                    string passiveHashKey = commonModel.unitId + "_" + commonModel.grade;

                    PassiveBufModel discipleModel
                = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[passiveHashKey];
                    string protoman = baseUnitModel.prefabs;


                    // Enemy costumes come from the list that ServerData.addEnemyCostume filled
                    // during matchup.
                    playerCostume costumeData = ServerData.getUseEnemyCostume(commonModel.serverId);

                    if (costumeData != null)
                    {
                        //코스튬 prefab명 교체
                        protoman = costumeData.costume_id;
                    }
					string prefabPath = UnitFactory.getUnitPrefabPath(protoman);
                    var unitObj = NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabPath) as GameObject);
                    if (unitObj != null) {
                        var unitManager = unitObj.GetComponent<UnitManager>();
                        // 생성 위치 재조정
                        unitManager.MyTransform.localPosition = new Vector3(commonModel.appearX + 1400 - battleScrollTran.localPosition.x, commonModel.appearY, commonModel.appearY / 10);
                        unitManager.setUnitInfo(this, commonModel, baseUnitModel, _atkModelManager, discipleModel, true, false);
                        unitManager.setEnemyDetectingRange(10000);
                        unitManager.setUnitWait(true);
						tempEnemyList.Add(unitManager);
                    }
                }
				remainEnemyCount--;
            }//end of enemyjson for
			
			//리스트 위치 정렬
			BetterList<UnitManager> tempSortedEnemyList = new BetterList<UnitManager>();
			
			// Selection sort by normal attack range, shortest first; ties keep data order because
			// only a strictly smaller range wins. lowRange starts at 2000, so if every remaining
			// range is 2000 or more, index 0 is taken. For example, ranges 300, 100, 300 come out
			// as 100, 300, 300.
			while(tempEnemyList.size > 0) {
				float lowRange = 2000;
				int lowIndex = 0;
                for (int i=0; i<tempEnemyList.size; i++) {
					if(tempEnemyList[i].atkModelManager.normalAttackModel.attackRange < lowRange) {
						lowIndex = i;
						lowRange = tempEnemyList[i].atkModelManager.normalAttackModel.attackRange;
					}
				}
				
				tempSortedEnemyList.Add(tempEnemyList[lowIndex]);
				tempEnemyList.RemoveAt(lowIndex);
			}
			
            // Sorted enemies go to both the live list and totalEnemyUnitList, the full roster for
            // the result dialog; passives start only once the whole list is filled.
            for (int i = 0; i < tempSortedEnemyList.size; i++) {
				enemyList.Add(tempSortedEnemyList[i]);
				totalEnemyUnitList.Add(tempSortedEnemyList[i]);
			}
            for (int i=0 ; i < enemyList.size ; i++) {
				enemyList[i].enemyPassiveCall();
			}
        }//end of if
        setEnemyUnitPosition();
    }

    /// <summary>
    /// Offsets each enemy from its spawn spot by its slot: x grows by |slot x| - 500, y grows by
    /// slot y, and z follows the new y. For example, spawn x 1600 and slot x -120 give 1220.
    /// </summary>
    protected override void setEnemyUnitPosition() {
        for(int i = 0, size = this.enemyList.size; i < size; i++) {
			float[] posData = posManager.getPostion(i, size);
			float absData = Mathf.Abs(posData[0]);
			//앞 오브젝트를 출력하는 코드가 정자열인데 이 좌표는 역이다. 앞 오브젝트 기준으로 출력했던 기존 스테이지 때문에
			//이 코드도 기존 몬스터 출력 방식으로 하게되면 뒷 몬스터 기준이 되는데 guildwar에서는 사용하지 않는게 나을 듯 하다. 
			enemyList[i].MyTransform.localPosition = new Vector3(enemyList[i].MyTransform.localPosition.x + absData - 500,
				enemyList[i].MyTransform.localPosition.y + posData[1],
				(enemyList[i].MyTransform.localPosition.y + posData[1]) / 10);
		}
    }

    /// <summary>
    /// Finds the leftmost own unit and the rightmost enemy, uses their gap as battleDistanceX and
    /// the negated midpoint as the scroll target. For example, own leftmost -200 and enemy
    /// rightmost 800 give a distance of 1000 and a target of -300. Movement starts only when
    /// tracking is on and the scroll is more than 10 units off, while zoom is decided on each call
    /// once both sides have a unit.
    /// </summary>
    private void calculateMap() {
        float lowestValue = float.MaxValue;
        float highestValue = float.MinValue;
        float enemyLow = float.MinValue;
        bool isMyUnitExist = false;
        bool isEnemyUnitExist = false;
        for (int i = 0; i < this.MyUnitList.size; i++) {
            if (this.MyUnitList[i].MyTransform != null) {
                float unitposx = this.MyUnitList[i].MyTransform.localPosition.x;
                if (unitposx < lowestValue) {
                    lowestValue = unitposx;
                }
                if (unitposx > highestValue) {
                    highestValue = unitposx;
                }
                isMyUnitExist = true;
            }
        }

        for (int i = 0; i < this.EnemyList.size; i++) {
            if (this.EnemyList[i].MyTransform != null) {
                float unitposx = this.EnemyList[i].MyTransform.localPosition.x;
                if (unitposx > enemyLow) {
                    enemyLow = unitposx;
                }
                isEnemyUnitExist = true;
            }

        }
        if (isMyUnitExist && isEnemyUnitExist) {
            this.battleDistanceX = enemyLow - lowestValue;
            this.cameraTargetX = ((battleDistanceX / 2) + lowestValue) * -1;
            if (Mathf.Abs(battleScrollTran.localPosition.x - cameraTargetX) > 10 && checkCamera ) {
                this.cameraMove = true;
            }
            cameraMoveFunc();
        }
    }


    /// <summary>
    /// Picks zoom by distance in 100 unit bands from 1000: scale 1 below 1000, then 1.15, 1.25,
    /// 1.35, 1.45 and 1.55 up to 1499. battleCameraScale stores the band key (1.1 to 1.5), not the
    /// zoom value, and a tween runs only when that key changes. At 1500 or more no band matches, so
    /// the zoom stays as it was.
    /// </summary>
    private void cameraMoveFunc() {
        float standard = 1000f;
        
        if (battleDistanceX < standard) {
            // < 1000 원래 사이즈
            if (battleCameraScale != 1f) {
                tweenCameraZoomInAndOut(1f, 0f);
                battleCameraScale = 1f;
            }
        } else if (battleDistanceX >= standard && battleDistanceX < standard * 1.1f) {
            // 1000 ~ 1099 1.15배
            if (battleCameraScale != 1.1f) {
                tweenCameraZoomInAndOut(1.15f, 0f);
                battleCameraScale = 1.1f;
            }
        } else if (battleDistanceX >= standard * 1.1f && battleDistanceX < standard * 1.2f) {
            // 1100 ~ 1199 1.25배
            if (battleCameraScale != 1.2f) {
                tweenCameraZoomInAndOut(1.25f, 0f);
                battleCameraScale = 1.2f;
            }
        } else if (battleDistanceX >= standard * 1.2f && battleDistanceX < standard * 1.3f) {
            // 1200 ~ 1299 1.35배
            if (battleCameraScale != 1.3f) {
                tweenCameraZoomInAndOut(1.35f, 0f);
                battleCameraScale = 1.3f;
            }
        } else if (battleDistanceX >= standard * 1.3f && battleDistanceX < standard * 1.4f) {
            // 1300 ~ 1399 1.45배
            if (battleCameraScale != 1.4f) {
                tweenCameraZoomInAndOut(1.45f, 0f);
                battleCameraScale = 1.4f;
            }
        } else if (battleDistanceX >= standard * 1.4f && battleDistanceX < standard * 1.5f) {
            // 1400 ~ 1499 1.55배
            if (battleCameraScale != 1.5f) {
                tweenCameraZoomInAndOut(1.55f, 0f);
                battleCameraScale = 1.5f;
            }
        }
    }


    //최적화 관련 함수
    void Update() {
       
        // Runs the overlap adjustment every DUPLICATE_CHECK_DELAY seconds during the fight, and
        // only when there are two or more own units.
        if (!isBattleFinished) {
            duplicateCheckDelta -= Time.deltaTime;

            if (duplicateCheckDelta <= 0) {
                duplicateCheckDelta = DUPLICATE_CHECK_DELAY;

                if (myUnitList.size > 1) {
                    this.adjustAllUnitPosition();
                }
            }
        }
        // Slides enemies left at 300 units per second; while stopping, the speed is 300 times
        // twice the remaining stop time, so 0.25 s left gives 150.
        if (isScrolling && enemyList.size > 0) {
            float moveSpeed = 300;
            float time = Time.deltaTime;
            if (isScrollStoping) {
                scrollStopTime -= time;
                moveSpeed *= scrollStopTime * 2;
            }
            for (int i = 0; i < enemyList.size; i++) {
                Vector3 unitPos = enemyList[i].MyTransform.localPosition;
                unitPos.x -= time * moveSpeed;
                enemyList[i].MyTransform.localPosition = unitPos;
            }
        }

        if (checkCamera) {
            calculateMap();
        }
        // Steps the scroll toward cameraTargetX at 240 units per second (320 times 0.75) and moves
        // the background the opposite way at 0.75 of its default speed so the two stay in step.
        // Within 10 units of the target movement stops, the same margin calculateMap uses to start
        // it.
        if (cameraMove) {
            //스크롤을 움직이는데 이동하는 것은 아군이니 방향으로 생각하고 코드 해야 함
            if (battleScrollTran.localPosition.x > cameraTargetX + 10) {
                Vector3 pos = battleScrollTran.localPosition;
                Vector3 dir = battleScrollTran.TransformDirection(Vector3.left);
                float moveSpeed = Time.deltaTime * 320;
                pos += dir * moveSpeed * 0.75f;
                battleScrollTran.localPosition = pos;
                Vector3 Dpos = bg3Dposition.localPosition;
                Dpos += bg3Dposition.TransformDirection(Vector3.right) * Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed() * 0.75f;
                bg3Dposition.localPosition = Dpos;
            } else if (battleScrollTran.localPosition.x < cameraTargetX - 10) {
                Vector3 pos = battleScrollTran.localPosition;
                Vector3 dir = battleScrollTran.TransformDirection(Vector3.right);
                float moveSpeed = Time.deltaTime * 320;
                pos += dir * moveSpeed * 0.75f;
                battleScrollTran.localPosition = pos;
                Vector3 Dpos = bg3Dposition.localPosition;
                Dpos += bg3Dposition.TransformDirection(Vector3.left) * Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed() * 0.75f;
                bg3Dposition.localPosition = Dpos;
            } else {
                cameraMove = false;
            }
        }

    }

    /// <summary>
    /// Needs at least one own unit; the speech box is created under the first unit, initialized
    /// with that unit and the player's name, then reparented to InterfacePanel.
    /// </summary>
    private void showMySpeech() {
        var speech = NGUITools.AddChild(myUnitList[0].gameObject, ResourceFactory.Load("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog>();
        speech.pvpInit(myUnitList[0], LangFormatString.formatString(
            EVNEREN.Lang.getString("CL00601"), new string[] { EVNEREN.ServerData.playerName }));
        speech.transform.parent = interfacePanel;
    }

    /// <summary>
    /// Poses every enemy, then speaks from the last one, which after makeEnemy's sort has the
    /// longest attack range; enemyList must not be empty.
    /// </summary>
    private void showEnemySpeech() {
        foreach (UnitManager unit in enemyList) {
            unit.getMainAni().state.SetAnimation(0, "winer", true);
            unit.getMainAni().state.AddAnimation(0, "stand", true, 0);
        }
        var speech = NGUITools.AddChild(enemyList[enemyList.size - 1].gameObject, ResourceFactory.Load("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog>();
        speech.pvpInit(enemyList[enemyList.size - 1], LangFormatString.formatString(
            EVNEREN.Lang.getString("CL00602"), new string[] { enemyName }));
        speech.transform.parent = interfacePanel;
    }

    #region server

    /// <summary>
    /// Start hands this method's name to downloadMeta as a string, so the name must stay as it is.
    /// The matchup request carries the player's area, domain and defense numbers.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    protected void requestPvpInfo()
    {

		Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("areaNum", ServerData.areaNum);
        param.Add("detailAreaNum", ServerData.detailAreaNum);
        param.Add("domainNum", ServerData.domainNum);
        param.Add("defenseNum", ServerData.defenseNum);
        param.Add("command", "matchup");
        
        string body = JsonWriter.Serialize(param);
        HttpRequest http = new HttpRequest(HttpUrlFactory.GUILDWAR_MATCHUP, gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(http.send());

    }

    /// <summary>
    /// Reports a win with the opponent id and the dead unit list serialized as a JSON string;
    /// ServerConnect's victory case shows the coins that come back.
    /// </summary>
    public void requestVictory() {
        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("enemyuid", enemyuid);
        param.Add("areaNum", ServerData.areaNum);
        param.Add("detailAreaNum", ServerData.detailAreaNum);
        param.Add("domainNum", ServerData.domainNum);
        param.Add("defenseNum", ServerData.defenseNum);
        param.Add("deadUnitList", deadUnitList.ToString());
        param.Add("command", "victory");
        string body = JsonWriter.Serialize(param);
        HttpRequest http = new HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(http.send());
    }
    /// <summary>
    /// Sends the same payload as requestVictory, with the command defeat.
    /// </summary>
    public void requestDefeat() {
        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("enemyuid", enemyuid);
        param.Add("areaNum", ServerData.areaNum);
        param.Add("detailAreaNum", ServerData.detailAreaNum);
        param.Add("domainNum", ServerData.domainNum);
        param.Add("defenseNum", ServerData.defenseNum);
        param.Add("deadUnitList", deadUnitList.ToString());
        param.Add("command", "defeat");
        string body = JsonWriter.Serialize(param);
        HttpRequest http = new HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(http.send());
    }

    /// <summary>
    /// Waits, then opens one result dialog; the null check stops a second call from stacking
    /// another. isGiveUp chooses the give-up dialog over the normal result, and both get the full
    /// rosters.
    /// </summary>
    IEnumerator resultDelay(int coin, bool win, float delay = 2.5f) {
        yield return new WaitForSeconds(delay);
        if (resultDialogObj == null) {
            if (isGiveUp) {
                resultDialogObj = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleGiveupDialog") as GameObject);
                resultDialogObj.GetComponent<GuildBattleGiveUpManager>().init(coin, win, totalMyUnitList, totalEnemyUnitList);
            } else {
                resultDialogObj = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleResultDialog") as GameObject);
                resultDialogObj.GetComponent<GuildWarResultManager>().init(coin, win, totalMyUnitList, totalEnemyUnitList);
            }
            if (ServerData.stageClearVibration) {
                Handheld.Vibrate();
            }
        }
    }

    /// <summary>
    /// Give-up result: no coins, a loss, shown after 1 second.
    /// </summary>
    public void resultGiveUp() {
        StartCoroutine(resultDelay(0, false, 1f));
    }

    /// <summary>
    /// Order matters: own units are built, enemies preloaded and own units placed, then stepCount
    /// is raised so makeEnemy reads the next enemy set. Everything is left waiting with scrolling
    /// reset, and startFirstBattle later releases the units.
    /// </summary>
    public void makeUnits() {
        GameObject LoadingPanel = GameObject.Find("LoadingPanel");
        ServerData.deleteLoadingItem(LoadingPanel);
        loadMyUnits();
        preLoadAllEnemy();
        this.setmyUnitPosition();
        this.stepCount++;
        this.makeEnemy();
        this.skillButtonContainer.localPosition = new Vector3(300, -260, 0);
        this.skillButtonContainer.localScale = new Vector3(0.9f, 0.9f, 1f);

        isScrolling = false;
        isScrollStoping = false;
        scrollStopTime = 0;
        foreach (UnitManager myUnit in myUnitList) {
            myUnit.setUnitWait(true);
        }
        foreach(UnitManager enemy in enemyList) {
            enemy.setUnitWait(true);
        }
    }

    /// <summary>
    /// Polls every 0.1 seconds by restarting itself until preloading is done, then waits 1 s more,
    /// fills both name panels, builds the units, removes the loading panel and starts the battle.
    /// </summary>
    IEnumerator delayStart(JToken result) {
        yield return new WaitForSeconds(0.1f);
        if (isPreLoadComplete) {
            yield return new WaitForSeconds(1f);
            this.guildWarBattleInterface.setMyInfo(ServerData.heroid, ServerData.playerName, ServerData.heroCostumeid);
            guildWarBattleInterface.setEnemyInfo(result.Value<string>("enemy_leaderid"), enemyName, result.Value<string>("enemy_costume"));
            makeUnits();
            GameObject LoadingPanel = GameObject.Find("LoadingPanel");
            ServerData.deleteLoadingItem(LoadingPanel);
            startBattle();
        } else {
            StartCoroutine(delayStart(result));
        }
    }

    /// <summary>
    /// Consumes the matchup data once by clearing ServerData.guildwarMatchupData. A matchup sets
    /// the opponent, own team, formation, first enemy set, enemy penalty, time limit and enemy
    /// costumes. A notice shows its message and returns to town, and missing data shows a localized
    /// message and returns to town.
    /// </summary>
    private void calculateMatchupData() {
        if (ServerData.guildwarMatchupData != null) {
            var temp = ServerData.guildwarMatchupData;
            ServerData.guildwarMatchupData = null;

            string command = temp.Value<string>("command");
            switch (command) {
                case "matchup":
                    enemyName = EVNEREN.Lang.getString(temp.Value<string>("enemy_name"));
                    enemyuid = temp.Value<string>("enemy_uid");
                    myTeamJsonData = temp.Value<JArray>("my_list");
                    posManager = new PositionModelManager();
                    JToken positionObj = temp.Value<JToken>("position");
                    posManager.setData(positionObj);
                    enemyJsonData1 = temp.Value<JArray>("enemy_list");
                    enemyStatPenaly = temp.Value<int>("debuff");
                    int battleTime = temp.Value<int>("battletime");
                    guildWarBattleInterface.setBattleTime(battleTime);
                    var enemyCostume = temp.Value<JArray>("enemy_costumelist");
                    ServerData.addEnemyCostume(enemyCostume, ServerData.costumeList);

                    // With no opponent or an empty enemy list, the battle is skipped and a victory
                    // is reported at once; the loading panel that delayStart would have removed is
                    // removed in ServerConnect instead.
                    if(enemyuid == null || (enemyuid != null && enemyuid.Length < 1) || (enemyJsonData1 == null || (enemyJsonData1 != null && enemyJsonData1.Count < 1))) {
                        requestVictory();
                    } else {
                        StartCoroutine(delayStart(temp));
                    }
                    break;
                case "notice":
                    if (temp.Value<string>("msg") != null)
                    {
                        GameObject LoadingPanel = GameObject.Find("LoadingPanel");
                        ServerData.deleteLoadingItem(LoadingPanel);
                        ServerData.showToast(temp.Value<string>("msg"));
                        StartCoroutine(delayLoadTown());
                    }
                    break;
            }
        } else {
            //만약 Loading 도중에 ping패킷을 잘못보내서 json이 삭제된다면?
            GameObject LoadingPanel = GameObject.Find("LoadingPanel");
            ServerData.deleteLoadingItem(LoadingPanel);
            ServerData.showToast(EVNEREN.Lang.getString("WINGS01509"));
            StartCoroutine(delayLoadTown());
        }
    }
    #region server connect

    /// <summary>
    /// Handles reply text for the requests in this class, each of which is built with this method's
    /// name. The reply's command decides the outcome: victory with coins, defeat, or a town or
    /// notice message that returns to town after a second.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        string command;
        JToken jsonData = JsonConvert.DeserializeObject<JToken>(text);

        command = jsonData.Value<string>("command");
        switch (command)
        {
            case "victory":
                // A skipped-battle victory still has the loading panel up, so it is removed here.
                if (enemyuid == null || (enemyuid != null && enemyuid.Length < 1) || (enemyJsonData1 == null || (enemyJsonData1 != null && enemyJsonData1.Count < 1))) {
                    GameObject LoadingPanel = GameObject.Find("LoadingPanel");
                    ServerData.deleteLoadingItem(LoadingPanel);
                }
                int getCoin = jsonData.Value<int>("getcoin");
                StartCoroutine(resultDelay(getCoin, true, 2.5f));
                break;
            case "defeat":
                StartCoroutine(resultDelay(0, false, 2.5f));
                break;
            case "town":
                ServerData.showToast(EVNEREN.Lang.getString(jsonData.Value<string>("msg")));
                StartCoroutine(delayLoadTown());
                break;
            case "notice":
                if (jsonData.Value<string>("msg") != null)
                {
                    GameObject LoadingPanel = GameObject.Find("LoadingPanel");
                    ServerData.deleteLoadingItem(LoadingPanel);
                    ServerData.showToast(jsonData.Value<string>("msg"));
                    StartCoroutine(delayLoadTown());
                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// Gives the toast a second on screen before the town scene loads.
    /// </summary>
    IEnumerator delayLoadTown() {
        yield return new WaitForSeconds(1f);
        ServerData.SceneLoading(3f, "town", true);
    }
    #endregion end of server

    /// <summary>
    /// Slides the skill buttons to y -260, the spot makeUnits gives them, over 1 s.
    /// </summary>
    protected override void showSkillButtons() {


        iTween.MoveTo(skillButtonContainer.gameObject, iTween.Hash("y", -260, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// Slides the skill buttons down to y -430 over 1 s.
    /// </summary>
    protected override void hideSkillButtons() {
        iTween.MoveTo(skillButtonContainer.gameObject, iTween.Hash("y", -430, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }
}
