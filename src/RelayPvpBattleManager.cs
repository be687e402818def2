/*
 * Runs a relay PvP battle scene. Start builds the interface and asks the server for a match, and
 * every server reply comes back through ServerConnect, which acts on the reply's "command" field.
 * A "matchup" reply stores both teams, both reserve lists and formation data, which makeUnits
 * turns into units; a "checkconnect" reply leads through gobattle and the intro coroutine into
 * startFirstBattle. During the fight, death callbacks from UnitManager refill each side from its
 * wait list, Update steers and zooms the camera toward the fighting units, and a polling coroutine
 * keeps both team HP bars current. Clearing every enemy plays the win effect and sends a victory
 * request, and that reply opens the result dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using JsonFx.Json;
using EVNEREN;



public class RelayPvpBattleManager : AbstractBattleManager
{
    #region define
    /// <summary>
    /// Prefix of the PlayerPrefs key for the double-speed setting. The user's uid is appended, so
    /// each account on the device keeps its own value, and a stored 1 means double speed.
    /// </summary>
    const string RELAY_SPEED_KEY = "relayspeedon";
    /// <summary>
    /// Seconds left until the next adjustAllUnitPosition pass. Update counts it down and refills it
    /// with DUPLICATE_CHECK_DELAY.
    /// </summary>
    float duplicateCheckDelta;

    #endregion

    #region property
    public RelayPvPBattleInterface pvpBattleInterface;
    
    PvpRematchLoadingManager rematchLoading;
    
    
    string stage;
    
    BetterList<GameObject> step1EnemyObjList;
    
    /// <summary>
    /// Read by Update, which slides every enemy left at 300 units per second while isScrolling is
    /// set; while isScrollStoping is also set, the speed is scaled by scrollStopTime * 2 as that
    /// time counts down.
    /// </summary>
    bool isScrolling = false;
    bool isScrollStoping = false;
    float scrollStopTime = 0;
    
    GameObject bossAppearEffectObj;
    
    GameObject chatObj;
    
    Transform interfacePanel;
    
    Transform bg3Dposition;
    
    /// <summary>
    /// Gates calculateMap in Update. checkCameraStart sets it when the first battle starts and
    /// checkCameraEnd clears it when the team is wiped out.
    /// </summary>
    bool checkCamera = false;

    /// <summary>
    /// Opponent uid taken from the matchup reply. It is sent with victory and defeat requests and
    /// passed to the result dialog, and a missing or empty value makes the matchup handler claim
    /// victory at once.
    /// </summary>
    string enemyuid;

    GameObject vsAnim;

    string enemyName;

    /// <summary>
    /// Result dialog. resultDelay creates it only while this is null, so a second victory or defeat
    /// reply does not open another dialog.
    /// </summary>
    GameObject resultDialogObj;

    /// <summary>
    /// Sum of calculatedUnitMaxHp over the living units on each side. setUnitMaxHp recomputes both
    /// fields whenever a side's roster changes, and setUnitHp divides by them to fill the HP bars.
    /// </summary>
    int mySumHpMax;

    int enemySumHpMax;

    #endregion

    
    /**
     * Game World Start
     */
    void Start()
    {
        // The wait lists are created here, before any server reply, because loadMyWaitList and
        // loadEnemyWaitList only append to them.
        this.currentBattleType = BATTLETYPE.RELAYPVP;
        this.myWaitUnitList = new BetterList<UnitCommonModel>();
        this.enemyWaitUnitList = new BetterList<UnitCommonModel>();
        asq = new BetterList<RelayUnitItem>();

        //make battleinterface
        this.battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/RelayPvP/BattleInterface") as GameObject);
        this.battleInterfaceGameObject.name = "BattleInterface";
        // The skill button container is looked up once. showSkillButtons and hideSkillButtons move
        // it by local y, and Unit_refresh_SkillButtons rebuilds its children.
        this.skillButtonContainer = this.battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
        this.battleInterface = this.battleInterfaceGameObject.GetComponent<BattleInterface>();

        // pvpBattleInterface is set only when the prefab's BattleInterface component is the relay
        // subclass, and most relay-specific calls below go through it.
        if (this.battleInterface is RelayPvPBattleInterface)
        {
            this.pvpBattleInterface = (RelayPvPBattleInterface)this.battleInterface;
        }

        initAutoBattleFromPrefs();
        // The interface stays hidden until gobattle shows it, after the server has confirmed the
        // connection.
        this.battleInterface.gameObject.SetActive(false);

        // Setting chat object
        this.chatObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/INTERFACE/ChatPanel") as GameObject);
        this.chatObj.name = "ChatPanel";
        this.chatObj.transform.localPosition = new Vector3(-44, -10, 0);
        this.chatObj.SetActive(false);
        // The background scroll transform. The intro and Update move it in the opposite direction
        // to battleScrollTran so the two layers scroll together.
        bg3Dposition = this.bgScrollManager.transform;

        stage = "pvpstage";
        string BG_PATH = Convert.ToString( "prefabs/battle/stagebg/pvpstage/" + stage );
        
        ResourceFactory.instantiateAsyncBgMap(BG_PATH);

        // Play BGM
        EVNEREN.ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip);

        // When the attack-model table is still empty, metadata is downloaded first and the name
        // "requestPvpInfo" is handed to downloadMeta. Otherwise the match request goes out right
        // away.
        if ( ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
            downloadMeta("requestPvpInfo");
        } else {
            requestPvpInfo();
        }

        this.deadAlpahList = new BetterList<UnitManager>();
        interfacePanel = GameObject.Find("InterfacePanel").transform;

        vsAnim = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/RelayPvP/relayVsPrefab") as GameObject);
        vsAnim.SetActive(false);

        // PlayerPrefs.GetInt returns 0 for a missing key, so a user with no saved choice sees the
        // speed button off.
        int isSpeed2 = PlayerPrefs.GetInt(RELAY_SPEED_KEY + EVNEREN.ServerData.uid);
        this.battleInterface.setSpeed2Button(isSpeed2 == 1);
    }

    /// <summary>
    /// Re-reads the saved speed and applies it through setSpeed2Battle, so the same value is
    /// written back and the battle speed is refreshed. The intro coroutine calls this just before
    /// the first battle.
    /// </summary>
    protected override void initSpeed2BattleFromPrefs() 
    {
        int isSpeed2 = PlayerPrefs.GetInt(RELAY_SPEED_KEY + EVNEREN.ServerData.uid);
        this.isSpeed2Battle = isSpeed2 == 1;
        this.setSpeed2Battle(this.isSpeed2Battle);
    }

    /// <summary>
    /// The choice is saved with PlayerPrefs.Save as soon as it changes, so it survives a scene
    /// change, and refreshBattleSpeed applies it to the running battle.
    /// </summary>
    protected override void setSpeed2Battle(bool value) 
    {
        this.isSpeed2Battle = value;
        PlayerPrefs.SetInt(RELAY_SPEED_KEY + EVNEREN.ServerData.uid, (value) ? 1 : 0);
        PlayerPrefs.Save();

        refreshBattleSpeed();
    }

    void changeBgm(int bgmNum)
    {
        EVNEREN.ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle" + bgmNum) as AudioClip);
    }

    /// <summary>
    /// Moves each unit to its formation slot in container-local x. Subtracting the container's x
    /// cancels its scroll offset and 138 shifts the whole formation. Example: slot x -200 with
    /// container x -600 gives -200 + 600 + 138 = 538. z is y / 10, so depth follows the vertical
    /// position.
    /// </summary>
    protected override void setmyUnitPosition() 
    {
        int size = this.myUnitList.size;
        float containerAmountX = this.battleScrollTran.localPosition.x;

        for (int i = 0; i < size; i++)
        {
            float[] pos = this.posManager.getPostion(i, size);

            this.myUnitList[i].MyTransform.localPosition
                = new Vector3(
                    pos[0] - containerAmountX + 138,
                    pos[1], pos[1] / 10);
        }
    }

    /// <summary>
    /// Reached from the "checkconnect" reply. It shows the interface, plays a looping "winer"
    /// animation on every own unit with "stand" queued after it, and starts the intro timeline.
    /// </summary>
    void gobattle()
    {
        CCLog.Log("go relay battle start?");
                
        this.pvpBattleInterface.setAutoBattleButton(this.isAutoBattle );
        this.battleInterface.gameObject.SetActive(true);
        
        foreach (UnitManager myUnit in myUnitList)
        {
            myUnit.getMainAni().state.SetAnimation(0, "winer", true);
            myUnit.getMainAni().state.AddAnimation(0, "stand", true, 0f);
        }
        
        StartCoroutine( this.startSpeechAction() );
        this.pvpBattleInterface.setAutoBattleEffectOn();

    }
    
    /// <summary>
    /// Only sends the connection check. The battle itself continues when ServerConnect receives the
    /// "checkconnect" reply.
    /// </summary>
    public void startBattle()
    {
        this.requestCheckConnect();
    }
    
    /// <summary>
    /// Refreshes the HP bars every 0.2 seconds and reschedules itself until isBattleFinished is
    /// set. startFirstBattle starts the chain once.
    /// </summary>
    IEnumerator checkUnitHp () {
        yield return new WaitForSeconds (0.2f); 
        this.setUnitHp ();
        if (!this.isBattleFinished) {
            this.StartCoroutine (checkUnitHp ());
        }
    }
    
    /// <summary>
    /// Swaps asq for an empty list and hides the reserve panel on the next frame. With asq empty,
    /// the next wipe of the fielded team goes to gameOver instead of bringing in reserves.
    /// </summary>
    public void giveUp() {
        asq = new BetterList<RelayUnitItem>();
        StartCoroutine( delayGiveUp() );
    }
    
    IEnumerator delayGiveUp() {
        yield return null;
        this.pvpBattleInterface.hideRelayUnitPanel();
    }
    
    /// <summary>
    /// Both totals are reset to zero and then summed over units that are not DEAD. Example: living
    /// units with max HP 400 and 200 give 600. The totals are recomputed after every insertion, so
    /// the bar measures the current roster and not the starting one.
    /// </summary>
    void setUnitMaxHp()
    {
        this.mySumHpMax = 0;
        this.enemySumHpMax = 0;
        for ( int i = 0; i < myUnitList.size; i++ )
        {
            UnitManager unitManager = myUnitList[i];
            if ( unitManager != null && unitManager.currentState != UnitManager.UNIT_STATE.DEAD ) {
                this.mySumHpMax += unitManager.commonModel.calculatedUnitMaxHp;
            }
            
        }
        
        for ( int i = 0; i < enemyList.size; i++ )
        {
            UnitManager unitManager = enemyList[i];
            if ( unitManager != null && unitManager.currentState != UnitManager.UNIT_STATE.DEAD ) {
                this.enemySumHpMax += unitManager.commonModel.calculatedUnitMaxHp;
            }
        }
    }
    
    /// <summary>
    /// Sums currentHp over living units and passes each side's ratio to the HP bar. Example: 450
    /// current against a max of 600 gives 0.75. Dead units are left out of both the sum and the
    /// max.
    /// </summary>
    void setUnitHp () {
        int mySumHp = 0;
        int enemySumHp = 0;
        for ( int i = 0; i < myUnitList.size; i++ )
        {
            UnitManager unitManager = myUnitList[i];
            if ( unitManager != null && unitManager.currentState != UnitManager.UNIT_STATE.DEAD ) {
                mySumHp += unitManager.commonModel.currentHp;
            }
            
        }
        
        for ( int i = 0; i < enemyList.size; i++ )
        {
            UnitManager unitManager = enemyList[i];
            if ( unitManager != null && unitManager.currentState != UnitManager.UNIT_STATE.DEAD ) {
                enemySumHp += unitManager.commonModel.currentHp;
            }
        }

        this.pvpBattleInterface.setHpBar( (float)mySumHp / mySumHpMax, (float)enemySumHp / enemySumHpMax);
    }

    /// <summary>
    /// Intro timeline: the player's speech shows for 2 seconds, then the view pans toward the
    /// enemy, shows the enemy speech, pans back to the middle with a zoom and the VS animation, and
    /// only then starts the first battle.
    /// </summary>
    IEnumerator startSpeechAction() {
        showMySpeech();
        
        yield return new WaitForSeconds(2f);
        
        // The battle layer moves 1200 * WorldScale left while the background moves right by
        // default speed * 1200 / 320. That matches Update's ratio of 320 battle units per unit of
        // background speed, so the layers stay aligned.
        iTween.MoveTo (this.battleScrollTran.gameObject, Vector3.left * 1200 * ServerData.WorldScale, 0.5f);
        Vector3 originalPos = bg3Dposition.position;
        Vector3 rightPos = originalPos + bg3Dposition.TransformDirection(Vector3.right) * bgScrollManager.getDefaultCameraMoveSpeed() * 1200 / 320;
        iTween.MoveTo (bg3Dposition.gameObject, rightPos, 0.5f);
        
        yield return new WaitForSeconds(0.5f);
        
        showEnemySpeech();
        
        yield return new WaitForSeconds(2f);
        
        // Returns halfway, to 600, on the same 320 ratio so the camera frames both teams, and
        // zooms out and in over 1 second.
        iTween.MoveTo (this.battleScrollTran.gameObject, Vector3.left * 600 * ServerData.WorldScale, 1f);
        Vector3 centerPos = originalPos + bg3Dposition.TransformDirection(Vector3.right) * bgScrollManager.getDefaultCameraMoveSpeed() * 600 / 320;
        iTween.MoveTo (bg3Dposition.gameObject, centerPos, 1f);
        this.tweenCameraZoomInAndOut(1.5f, 1f);
        
        vsAnim.SetActive(true);
        // The disciple buffs are calculated while the VS animation plays, before any unit is
        // released from waiting.
        this.calculateDiscipleBuf();
        this.showDiscipleEffect();
        
        yield return new WaitForSeconds(2f);
        
        this.initSpeed2BattleFromPrefs();
        vsAnim.SetActive(false);

        // The reserve items are built before startFirstBattle so the relay panel it may open
        // already has content.
        setMyWaitUnitList();
        startFirstBattle();

    }
    
    
    private void cameraZoomUpdate(float val) {
        mainCamera.orthographicSize = val;
    }



    /// <summary>
    /// Builds the fielded team from myTeamJsonData. Entries with an empty unitId are skipped, a
    /// costume in use replaces the base prefab, and a prefab that fails to instantiate is skipped.
    /// Each spawned unit also gets a LogDamageModel holding its max attack for the damage log.
    /// </summary>
    protected override void loadMyUnits()
    {
        BetterList<UnitManager> participationUnitList = new BetterList<UnitManager> ();
        /* load my units */
        int myUnitCount = myTeamJsonData.Count;
        for (int i = 0; i < myUnitCount; i++)
        {
            JToken unitJson = myTeamJsonData[i];
            
            UnitCommonModel unitCommonModel = new UnitCommonModel ();
            unitCommonModel.setUnitInfo(unitJson, false, 0);
            
            if ( unitCommonModel.unitId != null && unitCommonModel.unitId.Length > 0 ) {
                // Two lookup keys are built: unitId + grade with no separator, used for base stats
                // and attack models, and the underscored form, used for passive buffs. Example:
                // unitId "0002" with grade 1 gives "00021".
                string tmp_unit_hash_id = unitCommonModel.unitId + unitCommonModel.grade;
                string unitTemplateHash = unitCommonModel.unitId + "_" + unitCommonModel.grade; //0002_1
    
    
                UnitBaseStatModel unitBaseStatModel
                = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmp_unit_hash_id];
                AttackModelManager modelManager = new AttackModelManager(tmp_unit_hash_id);
                PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitTemplateHash];
    
                string realUnitId = unitBaseStatModel.prefabs;
                playerCostume useCostume = ServerData.getUseCostume( unitCommonModel.serverId );
                if ( useCostume != null ) {
                    realUnitId = useCostume.costume_id;
                }

                string prefabpath = UnitFactory.getUnitPrefabPath( realUnitId);
                GameObject unitObject =  NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabpath) as GameObject);

                if(unitObject != null){ 
                    UnitManager unitManager = unitObject.GetComponent<global::UnitManager> ();
                    unitManager.setUnitInfo(this, unitCommonModel, unitBaseStatModel, modelManager, passiveBufModel,false);
                    participationUnitList.Add (unitManager);
                    
                    
                    LogDamageModel logDamageModel = new LogDamageModel();
                    logDamageModel.unitid      = unitManager.commonModel.unitId;
                    logDamageModel.grade       = unitManager.commonModel.grade;
                    logDamageModel.maxatk      = unitManager.getLogMaxAtk();
                    this.logModelList.Add( logDamageModel );
                }
            }
        }
        
        // Count is read again from myUnitList after ordering, because units that failed to spawn
        // never reached the list.
        orderMyUnitListByAtkRange(participationUnitList);
        makeSkillButtons ();
        orderMeleeUnits();
        
        myUnitCount = this.myUnitList.size;
        
        for ( int i = 0; i < myUnitCount; i++)
        {
            // Each unit starts 1800 units, plus 0–50 of random jitter, left of its formation slot,
            // and setmyUnitPosition later snaps it into place.
            float[] arr = this.posManager.getPostion( i, myUnitCount );
            this.myUnitList[i].transform.localPosition
                = new Vector3(arr [0] - 1800 - UnityEngine.Random.value * 50f
                              , arr [1], arr [1] / 10);
        }
        
        // A snapshot of every unit that started. Deaths remove units from myUnitList but not from
        // this copy, which resultDelay hands to the result dialog.
        this.totalMyUnitList = this.myUnitList.Clone();

    }
    
    public void checkCameraStart() {
        checkCamera = true;
    }
    
    /// <summary>
    /// Stops camera tracking and any glide in progress. If the view is zoomed, it snaps back to
    /// scale 1 with a zero-length tween.
    /// </summary>
    public void checkCameraEnd() {
        checkCamera = false;
        cameraMove = false;
        if (battleCameraScale != 1) {
            tweenCameraZoomInAndOut(1, 0);
            battleCameraScale = 1;
        }
    }

    /// <summary>
    /// Camera tracking and the time limit start first. The always-on passives are applied, then
    /// both sides are released from waiting with skills starting at half their max cooldown.
    /// </summary>
    void startFirstBattle()
    {
        checkCameraStart();
        
        battleInterface.startDeltaTimeLimit();

        for (int i = 0; i < myUnitList.size; i++)
        {
            myUnitList[i].passiveManager.passiveOnAlways(true);
        }
        
        for (int i = 0; i < myUnitList.size; i++)
        {
            myUnitList [i].setUnitWait (false);
            myUnitList [i].setSkillEnableCallFromParent (true, myUnitList [i].getSkillMaxCoolTime() / 2);
        }

        for (int i = 0; i < enemyList.size; i++)
        {
            enemyList [i].setUnitWait (false);
            enemyList [i].setSkillEnableCallFromParent (true, enemyList [i].getSkillMaxCoolTime() / 2);
        }
        changeBgm(2);
        
        isBattleStarted = true;
        
        // The AutoSkillManager is added only once, even if this runs again.
        if ( autoManager == null ) {
            autoManager = this.gameObject.AddComponent<AutoSkillManager>();
        }

        // Five is the fielded limit, so with fewer than five units the relay panel opens and
        // reserves can be added.
        if ( myUnitList.size < 5 ){
            this.pvpBattleInterface.setRelayUnitPanel(true);
        }
        
        
        
        // The max HP totals must exist before polling starts, because setUnitHp divides by them.
        this.setUnitMaxHp();
        StartCoroutine(checkUnitHp());
        
        this.requestLogMaxAtk();
    }

    /// <summary>
    /// The slow motion runs at timeScale 0.15. WaitForSeconds counts scaled time, so the waits
    /// below last longer in real time until callDelayRecoverTimescale restores the scale.
    /// </summary>
    IEnumerator showWinEffect()
    {
        Time.timeScale = 0.15f;
        this.showBattleFinishEffect();
        this.callDelayRecoverTimescale();
        
        yield return new WaitForSeconds(1.5f);
        changeBgm(1);


        // Make Win object from prefab
        GameObject obj = NGUITools.AddChild(this.battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
        obj.transform.localPosition = new Vector3(0, 25, 0);
        SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
        ani.state.SetAnimation(0, "animation2", false);

        // The stats log is sent first, then the victory request, whose reply opens the result
        // dialog through ServerConnect.
        this.requestLogStat();
        this.requestVictory();
        this.chatObj.GetComponent<Chat>().multichatClose();


        // Wait until animation ended
        yield return new WaitForSeconds(0.3f);
        EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/bm_buy") as AudioClip, 1.0f);

        yield return new WaitForSeconds(2.3f);
        
        EVNEREN.ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip);
    }
    
    void showBossAppearEffect()
    {
        bossAppearEffectObj = NGUITools.AddChild(this.battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
        SkeletonAnimation ani = bossAppearEffectObj.GetComponent<SkeletonAnimation>();
        ani.state.SetAnimation(0, "animation", false);
    }

    //called from UnitManager
    public override void battleFinishCallback()
    {

        // The win needs an empty field, no win already recorded, and remainEnemyCount at zero or
        // below, so enemies still due to arrive hold the win back. Setting isBattleFinished also
        // ends checkUnitHp and the position checks in Update.
        if(enemyList.size < 1 && !isBattleFinished ) {
            if( remainEnemyCount <= 0 ) {
                for( int i = 0; i < myUnitList.size; i++ )
                {
                    myUnitList[ i ].setSkillEnableCallFromParent( false, 0f );
                }
                isBattleFinished = true;
                battleInterface.stopDeltaTimeLimit();
                isCheckingBattleMapMove = false;
                StartCoroutine( showWinEffect() );
            } 
        }
    }

    //called from UnitManager
    public override void enemyDeadCallback(UnitManager enemy)
    {
        // The dead enemy's type is captured before base.enemyDeadCallback runs. With fewer than
        // five enemies and reserves left, a replacement of that type is preferred; otherwise
        // remainEnemyCount drops by one. Example: three initial enemies leave the count at 3 after
        // makeEnemy, so three deaths without refills bring it to 0.
        CCLog.LogWarning( "enemy dead" );
        string enemyType = enemy.baseStatModel.type;
        base.enemyDeadCallback(enemy);
        
        if ( enemyList.size < 5 && enemyWaitUnitList.size > 0) {
            makeMoreEnemy(enemyType);
        } else {
            remainEnemyCount--;
        }
    } 

    //called from UnitManager
    public override void myUnitDeadCallback(UnitManager myUnit)
    {
        // The dead unit moves from myUnitList to deadAlpahList, so the counts below already
        // exclude it.
        isMyUnitDead = true;
        
        myUnitList.Remove(myUnit);
        deadAlpahList.Add(myUnit);
        
        if (myUnitList.size == 0)
        {
            // When the whole fielded team is gone, up to five reserves come in. The count is fixed
            // and capped on entry, and each insertion rebuilds asq through setMyWaitUnitList, so
            // asq[0] is read again on every pass. With no reserves left, the battle ends in
            // gameOver.
            if ( asq.size > 0 ) {
                int cnt = asq.size;
                int j = 0;
                if ( cnt > 5 ) {
                    cnt = 5;
                }
                for ( ; j < cnt ; j++ ) {
                    this.insertMyUnit( asq[0].getCommon() );
                }
            } else {
                checkCameraEnd();
                this.gameOver();
                this.chatObj.GetComponent<Chat>().multichatClose();

            }
        } else {
            // Survivors are reordered by attack range and the relay panel opens so a reserve can
            // fill the empty slot.
            orderMyUnitListByAtkRange(myUnitList);
            orderMeleeUnits();
            this.pvpBattleInterface.setRelayUnitPanel(true);
        }
    }

    /// <summary>
    /// Does nothing while five units are fielded. myWaitListParticipation supplies the model to
    /// spawn, or null, in which case nothing is spawned. The passive reset at the end runs either
    /// way.
    /// </summary>
    public void insertMyUnit( UnitCommonModel unit ) {
        if ( this.myUnitList.size < 5 ) {
            UnitCommonModel unitCommonModel = this.myWaitListParticipation( unit );
            if ( unitCommonModel != null ) {
                string tmp_unit_hash_id = unitCommonModel.unitId + unitCommonModel.grade;


                UnitBaseStatModel unitBaseStatModel
                        = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmp_unit_hash_id];
                AttackModelManager modelManager = new AttackModelManager(tmp_unit_hash_id);

                string realUnitId = unitBaseStatModel.prefabs;
                playerCostume useCostume = ServerData.getUseCostume( unitCommonModel.serverId );
                if ( useCostume != null ) {
                    realUnitId = useCostume.costume_id;
                }
                string prefabpath = UnitFactory.getUnitPrefabPath( realUnitId);
                
                string unitTemplateHash = unitCommonModel.unitId + "_" + unitCommonModel.grade; //0002_1
                PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitTemplateHash];
                GameObject unitObject =  NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabpath) as GameObject);

                UnitManager unitManager = null;
                if (unitObject != null) {
                    unitManager = unitObject.GetComponent<global::UnitManager>();
                    unitManager.setUnitInfo(this, unitCommonModel, unitBaseStatModel, modelManager, passiveBufModel,false);
                    // A detecting range of 10000 lets the new unit find a target anywhere on the
                    // field.
                    unitManager.setEnemyDetectingRange(10000);
                    myUnitList.Add(unitManager);
                }
                
                
                BetterList<UnitManager> tmpMyUnitList = new BetterList<UnitManager>();

                BetterList<UnitManager> orderedList = new BetterList<UnitManager>();
                // tmpMyUnitList is the same list as myUnitList, so the selection loop below
                // empties myUnitList while it fills orderedList, which then replaces it.
                tmpMyUnitList = myUnitList;

                while (tmpMyUnitList.size > 0) {
                    
                    // Picks the shortest attack range on each pass, and the first of any tied
                    // units. A range of 2000 or more never beats the start value, so minIdx 0 is
                    // taken. Example: ranges [300, 100, 2500] give the order 100, 300, 2500.
                    float minTmpRange = 2000;
                    int minIdx = 0;
                    
                    for (int i = 0; i < tmpMyUnitList.size ; i++ )
                    {
                        
                        if (tmpMyUnitList[i].atkModelManager.normalAttackModel.attackRange < minTmpRange)
                        {
                            
                            minIdx = i;
                            minTmpRange = tmpMyUnitList[i].atkModelManager.normalAttackModel.attackRange;
                            
                        }
                        
                    }
                    orderedList.Add(tmpMyUnitList[minIdx]);
                    tmpMyUnitList.RemoveAt(minIdx);
                }

                this.myUnitList = orderedList;

                // Only the new unit is moved. Negating the container's x turns the scroll offset
                // into container coordinates, so the unit enters 800 units left of that point at
                // its appearY.
                for ( int i = this.myUnitList.size, j = 0; j < i ; j++ ) {
                    if ( this.myUnitList[j].commonModel.serverId == unitCommonModel.serverId) {
                        this.myUnitList[ j ].MyTransform.localPosition = new Vector3(this.battleScrollTran.localPosition.x * -1 - 800, unitCommonModel.appearY, unitCommonModel.appearY / 10);
                    }
                }

                // The max HP totals are rebased on the new roster, and the reserve items are
                // rebuilt without the unit just fielded.
                this.setUnitMaxHp();
                this.setMyWaitUnitList();
                // Skill buttons are rebuilt in a coroutine so the hide tween can play first.
                StartCoroutine( Unit_refresh_SkillButtons( unitManager ) );
                
                if ( myUnitList.size >= 5 ){
                    this.pvpBattleInterface.setRelayUnitPanel(false);
                }
                
                // The new unit gets the team's special hero buffs, which units present at the
                // start received before this point.
                this.setSubUnitSpecialHeroBuf(unitManager, false);
            }
        }
        
        // After any insertion attempt, the always-on passives of both sides are re-applied with
        // false.
        if ( enemyList != null ) {
            for (int i = 0; i < enemyList.size; i++)
            {
                enemyList[i].passiveManager.passiveOnAlways(false);
            }
        }

        if ( myUnitList != null ) {
            for (int i = 0; i < myUnitList.size; i++)
            {
                myUnitList[i].passiveManager.passiveOnAlways(false);
            }
        }
        
    }

    /// <summary>
    /// Destroys every existing reserve item, then builds one RelayUnitItem per non-null model in
    /// myWaitUnitList under the reserve panel. With no items left, the relay panel closes.
    /// </summary>
    public void setMyWaitUnitList() {
        for ( int i = 0; i < asq.size; i++ ) {
            Destroy ( asq[i].gameObject );
        }
        asq = new BetterList<RelayUnitItem>();
        for ( int i = 0; i < this.myWaitUnitList.size; i++ )
        {
            UnitCommonModel unit = this.myWaitUnitList[i];
            if ( unit != null ) {
                GameObject obj = NGUITools.AddChild( this.pvpBattleInterface.getReserveTeamAddPanel() ,ResourceFactory.Load("prefabs/RELAYPVP/relayUnitItem") as GameObject);
                RelayUnitItem item = obj.GetComponent<RelayUnitItem>();
                item.init( this, unit );
                asq.Add( item );
            }
        }
        
        if ( asq.size < 1 ) {
            this.pvpBattleInterface.setRelayUnitPanel(false);
        }

        // Unity destroys objects at the end of the frame, so the grid is repositioned a frame
        // later, once the old items are gone.
        StartCoroutine( delayReposition() );
    }

    IEnumerator delayReposition() {
        yield return null;
        this.pvpBattleInterface.getReserveTeamGrid().Reposition();
    }
    
    /// <summary>
    /// Hides the buttons, waits 0.9 seconds (just under the 1 second hide tween), deletes the
    /// container's contents and builds a fresh button list. It then snaps the container to the
    /// hidden y of -430, enables every unit's skill with no cooldown and slides the buttons back
    /// in.
    /// </summary>
    IEnumerator Unit_refresh_SkillButtons (UnitManager insertUnit) {
        hideSkillButtons();
        yield return new WaitForSeconds(0.9F);
        ServerData.deleteItem (this.skillButtonContainer.gameObject);
        this.skillButtonManagerList = new BetterList<SkillButtonManager>();
        makeSkillButtons ();

        this.skillButtonContainer.localPosition = new Vector3(250, -430, 0);
        for( int i = 0; i < myUnitList.size; i++ ) {
            UnitManager tmp = myUnitList[i];
            tmp.setSkillEnableCallFromParent( true, 0 );
        }
        showSkillButtons();

        setClickFalse();
    }
    
    /// <summary>
    /// stepCount picks which enemy array to spawn from (1–3). Any other value spawns nothing, but
    /// the enemies already present are still repositioned.
    /// </summary>
    void makeEnemy()
    {
        //allot enemy jsondata
        string path = "";

        if (this.enemyList==null)
        {
            this.enemyList = new BetterList<UnitManager>();
        }
        
        int numOfUnit = 0;
        
        JArray tmpJsonData = null;
        
        if (stepCount==1)
        {
            tmpJsonData = this.enemyJsonData1;
        }
        else if (stepCount==2)
        {
            tmpJsonData = this.enemyJsonData2;
        }
        else if (stepCount==3)
        {
            tmpJsonData = this.enemyJsonData3;
        }
        
        if (tmpJsonData != null) {
            numOfUnit = tmpJsonData.Count;
            // Starts at twice the entry count and the loop subtracts one per entry, valid or not,
            // so it ends equal to the entry count. Example: 3 entries give 6, then 3.
            // enemyDeadCallback counts it down from there.
            this.remainEnemyCount = numOfUnit * 2;
            
            
            BetterList<UnitManager> attackRangeArrayedParticipationList = new BetterList<UnitManager>();
            
            
            for (int i=0; i<numOfUnit; i++) {
                JToken unitJson = tmpJsonData[i];
                
                //Make My Unit Common Model
                UnitCommonModel commonModel = new UnitCommonModel ();
                commonModel.setUnitInfo(unitJson, false, 0);
                
                if ( commonModel.unitId!= null && commonModel.unitId.Length > 0 ) {
                    string tmp_unit_hash_id = commonModel.unitId + commonModel.grade;
                    UnitBaseStatModel unitBaseStatModel
                    = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmp_unit_hash_id];
                    AttackModelManager modelManager = new AttackModelManager(tmp_unit_hash_id);
                    string unitTemplateHash = commonModel.unitId + "_" + commonModel.grade; //0002_1
                    PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitTemplateHash];
                    path = unitBaseStatModel.prefabs;
    
                    playerCostume useCostume = ServerData.getUseEnemyCostume( commonModel.serverId );
                    if ( useCostume != null ) {
                        path = useCostume.costume_id;
                    }


                    string prefabloadpath = UnitFactory.getUnitPrefabPath( path );
                    GameObject unitObject =  NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabloadpath) as GameObject);
                    
                    if (unitObject != null) {
                        UnitManager unitManager = unitObject.GetComponent<global::UnitManager>();
                        // The enemy is first placed 1400 units right of its appearX, corrected for
                        // the scroll offset. setEnemyUnitPosition then shifts it further by its
                        // formation slot.
                        unitManager.MyTransform.localPosition = new Vector3(commonModel.appearX + 1400 - this.battleScrollTran.localPosition.x ,commonModel.appearY , commonModel.appearY / 10);
                        unitManager.setUnitInfo(this, commonModel, unitBaseStatModel, modelManager, passiveBufModel, true);
                        unitManager.setEnemyDetectingRange(10000);
                        // Enemies wait until startFirstBattle releases them.
                        unitManager.setUnitWait(true);

                        attackRangeArrayedParticipationList.Add(unitManager);
                        
                        // Records the lowest getLogDef value among the spawned enemies.
                        if(unitManager.getLogDef() < this.minEnemyDef) {
                            this.minEnemyDef = unitManager.getLogDef();
                        }
                    }
                }
                this.remainEnemyCount--;
                
            }
            // The same selection by shortest attack range as in insertMyUnit, draining the spawned
            // list into orderedList.
            BetterList<UnitManager> tmpEnemyUnitList = attackRangeArrayedParticipationList;
            BetterList<UnitManager> orderedList = new BetterList<UnitManager>();
            while (tmpEnemyUnitList.size > 0) {
                
                float minTmpRange = 2000;
                int minIdx = 0;
                
                for (int i = 0; i < tmpEnemyUnitList.size ; i++ )
                {
                    
                    if (tmpEnemyUnitList[i].atkModelManager.normalAttackModel.attackRange < minTmpRange)
                    {
                        
                        minIdx = i;
                        minTmpRange = tmpEnemyUnitList[i].atkModelManager.normalAttackModel.attackRange;
                        
                    }
                    
                }
                orderedList.Add(tmpEnemyUnitList[minIdx]);
                tmpEnemyUnitList.RemoveAt(minIdx);
            }
            
            for (int i = 0; i < orderedList.size ; i++ )
            {
                this.enemyList.Add( orderedList[ i ] );
                this.totalEnemyUnitList.Add( orderedList[ i ] );
            }
            
            // Calls enemyPassiveCall on every enemy in enemyList, including any that were already
            // there.
            for ( int i = 0; i < this.enemyList.size; i++ ) {
                this.enemyList[ i ].enemyPassiveCall();
            }
            
        }

        this.setEnemyUnitPosition();
    }
    
    /// <summary>
    /// Spawns a single reserve enemy. With a unitType given, the first waiting enemy whose base
    /// type matches is taken; otherwise Pop takes the last entry. The new enemy is active at once,
    /// with skills at no cooldown and the side's special hero buffs.
    /// </summary>
    void makeMoreEnemy(string unitType = null)
    {
        if (enemyWaitUnitList.size > 0)
        {
            UnitCommonModel enemyCommonModel = null;
            if( unitType != null ) {
                UnitCommonModel tmpEnemyModel = null;
                for (int i = 0; i < enemyWaitUnitList.size; i++)
                {
                    tmpEnemyModel = enemyWaitUnitList[i];
                        string tmp_unit_hash_id = tmpEnemyModel.unitId + tmpEnemyModel.grade;
                        UnitBaseStatModel unitBaseStatModel
                                = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmp_unit_hash_id];
                        // CompareTo returning 0 means the two type strings are equal, and only
                        // that first match is removed from the wait list.
                        if ( unitBaseStatModel.type.CompareTo(unitType) == 0 ) {
                        enemyCommonModel = tmpEnemyModel;
                        enemyWaitUnitList.RemoveAt(i);
                        break;
                    }
                }
            }
            
            if ( enemyCommonModel == null ) {
                enemyCommonModel = enemyWaitUnitList.Pop();
            }
            
            if ( enemyCommonModel != null && enemyCommonModel.unitId != null && enemyCommonModel.unitId.Length > 0 ) {
                string tmp_unit_hash_id = enemyCommonModel.unitId + enemyCommonModel.grade;
                UnitBaseStatModel unitBaseStatModel
                        = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmp_unit_hash_id];
                AttackModelManager modelManager = new AttackModelManager(tmp_unit_hash_id);
                string unitTemplateHash = enemyCommonModel.unitId + "_" + enemyCommonModel.grade; //0002_1
                PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitTemplateHash];
                string path = unitBaseStatModel.prefabs;

                playerCostume useCostume = ServerData.getUseEnemyCostume( enemyCommonModel.serverId );
                if ( useCostume != null ) {
                    path = useCostume.costume_id;
                }
                string prefabpath = UnitFactory.getUnitPrefabPath( path );
                GameObject unitObject =  NGUITools.AddChild(unitContainer, ResourceFactory.Load(prefabpath) as GameObject);
                
                if (unitObject != null) {
                    UnitManager unitManager = unitObject.GetComponent<global::UnitManager>();
                    // A reserve enters 1000 units right of its appearX, closer than the 1400 used
                    // for the first wave, and no formation shift is applied afterwards.
                    unitManager.MyTransform.localPosition = new Vector3(enemyCommonModel.appearX + 1000 - this.battleScrollTran.localPosition.x, enemyCommonModel.appearY , enemyCommonModel.appearY / 10);
                    unitManager.setUnitInfo(this, enemyCommonModel, unitBaseStatModel, modelManager, passiveBufModel, true);
                    unitManager.setEnemyDetectingRange(10000);
                    unitManager.setUnitWait(false);
                    enemyList.Add(unitManager);
                    
                    totalEnemyUnitList.Add(unitManager);
                    unitManager.enemyPassiveCall();
                    unitManager.setSkillEnableCallFromParent(true, 0);
                    
                    this.setSubUnitSpecialHeroBuf(unitManager, true);
                }
            } else {
                // An unusable wait entry still counts as consumed, so it cannot hold back the win
                // check.
                this.remainEnemyCount--;
            }
        }
        
        
        if ( enemyList != null ) {
            for (int i = 0; i < enemyList.size; i++)
            {
                enemyList[i].passiveManager.passiveOnAlways(false);
            }
        }
        if ( myUnitList != null ) {
            for (int i = 0; i < myUnitList.size; i++)
            {
                myUnitList[i].passiveManager.passiveOnAlways(false);
            }
        }
    }


    /// <summary>
    /// Adds each unit's formation offset to its current position rather than setting it: x gains
    /// |pos[0]| - 500 and y gains pos[1]. Example: a unit at (1500, 20) with slot (-200, 50) moves
    /// to (1200, 70) with z 7. makeEnemy calls this after spawning.
    /// </summary>
    protected override void setEnemyUnitPosition()
    {

        BetterList<UnitManager> tmpUnitList = this.enemyList;

        for ( int i = tmpUnitList.size, j = 0; j < i ; j++ ) {
            float[] pos = posManager.getPostion( j, i );
            
            float quaterposx = Mathf.Abs( pos[0] );
            tmpUnitList[j].MyTransform.localPosition
                = new Vector3(tmpUnitList[j].MyTransform.localPosition.x + quaterposx - 500, tmpUnitList[j].MyTransform.localPosition.y + pos[1]
                              , (tmpUnitList[j].MyTransform.localPosition.y + pos[1]) / 10);
        }

    }
    
    /// <summary>
    /// Measures the spread from the leftmost own unit to the rightmost enemy and aims the camera at
    /// its middle. Example: leftmost -400 and rightmost 800 give a distance of 1200 and a target of
    /// -(600 - 400) = -200. Units without a transform are skipped, and both sides need at least one
    /// unit.
    /// </summary>
    void calculateMap() 
    {
        // my unit smallest x
        float myUnitLeftmostPos = float.MaxValue;
        
        // my unit larget x
        float myUnitRightmostPos = float.MinValue;
        
        // enemy unit largest x
        float enemyUnitRightmostPos = float.MinValue;
        
        bool myUnitChecked = false, enemyUnitChecked = false;

        // my unit smallest x
        for (int i = 0; i < MyUnitList.size; i++) {
            if (MyUnitList [i].MyTransform != null) {
                float posX = MyUnitList [i].MyTransform.localPosition.x;

                if (posX < myUnitLeftmostPos) {
                    myUnitLeftmostPos = posX;
                }

                if (posX > myUnitRightmostPos) {
                    myUnitRightmostPos = posX;
                }

                myUnitChecked = true;
            }
        }

        // enemy unit largest x
        for (int i = 0; i < EnemyList.size; i++) {
            if (EnemyList [i].MyTransform != null) {
                float posX = EnemyList [i].MyTransform.localPosition.x;

                if (posX > enemyUnitRightmostPos) {
                    enemyUnitRightmostPos = posX;
                }

                enemyUnitChecked = true;
            }
        }

        

        // calc
        if (myUnitChecked && enemyUnitChecked) {
            battleDistanceX = enemyUnitRightmostPos - myUnitLeftmostPos;
            cameraTargetX = (battleDistanceX / 2 + myUnitLeftmostPos) * -1;


            // move battle_frame_normal object if current BF position and target are different
            if (Mathf.Abs(battleScrollTran.localPosition.x - cameraTargetX) > 10 && checkCamera)
            {
                cameraMove = true;
            }

            this.cameraMoveFunc();
        }

    }

    /// <summary>
    /// Maps the battle spread to a zoom band and tweens only when the band changes. Example: a
    /// distance of 1250 falls in the 1200–1300 band, so the zoom goes to 1.35 and the scale is
    /// stored as 1.3. Distances of 1500 or more leave the zoom as it is.
    /// </summary>
    private void cameraMoveFunc() {
        if (battleDistanceX < 1000 && battleCameraScale != 1)  {
            tweenCameraZoomInAndOut(1, 0);
            battleCameraScale = 1;
        }
        else if (battleDistanceX >= 1000 && battleDistanceX < 1100 && battleCameraScale != 1.1f)  {
            tweenCameraZoomInAndOut(1.15f, 0);
            battleCameraScale = 1.1f;
        }
        else if (battleDistanceX >= 1100 && battleDistanceX < 1200 && battleCameraScale != 1.2f)  {
            tweenCameraZoomInAndOut(1.25f, 0);
            battleCameraScale = 1.2f;
        }
        else if (battleDistanceX >= 1200 && battleDistanceX < 1300 && battleCameraScale != 1.3f)  {
            tweenCameraZoomInAndOut(1.35f, 0);
            battleCameraScale = 1.3f;
        }
        else if (battleDistanceX >= 1300 && battleDistanceX < 1400 && battleCameraScale != 1.4f)  {
            tweenCameraZoomInAndOut(1.45f, 0);
            battleCameraScale = 1.4f;
        } else if (battleDistanceX >= 1400 && battleDistanceX < 1500 && battleCameraScale != 1.5f)  {
            tweenCameraZoomInAndOut(1.55f, 0);
            battleCameraScale = 1.5f;
        }
    }

    void Update()
    {
        if ( !isBattleFinished ) {
            this.duplicateCheckDelta -= Time.deltaTime;
            // Overlap correction runs only while the battle is live and more than one own unit is
            // fielded.
            if ( this.duplicateCheckDelta <= 0 ) {
                this.duplicateCheckDelta = DUPLICATE_CHECK_DELAY;
                if ( this.myUnitList.size > 1 ) {
                    this.adjustAllUnitPosition();
                }
            }
        }

        if (isScrolling)
        {
            if (enemyList.size > 0)
            {
                float speed = 300;
                float tmpDeltaTime = Time.deltaTime;
                if(isScrollStoping){
                    scrollStopTime -= tmpDeltaTime;
                    speed *= scrollStopTime*2;
                }
                for (int i = 0; i < enemyList.size; i++)
                {

                    Vector3 pos = enemyList[i].MyTransform.localPosition;
                    pos.x -= tmpDeltaTime * speed;

                    enemyList[i].MyTransform.localPosition = pos;
                }
            }
        }
        if( checkCamera ) {
            calculateMap();
        }
        
        if (cameraMove) {
            // The battle layer glides at 320 * 0.75 = 240 units per second toward cameraTargetX,
            // and the background moves the opposite way at 0.75 times its default speed. The
            // 10-unit band on either side of the target stops the motion from swinging back and
            // forth.
            if (battleScrollTran.localPosition.x > cameraTargetX + 10) {
                
                // Move
                Vector3 currentBattleScrollTranPosition = battleScrollTran.localPosition;

                Vector3 direction = battleScrollTran.TransformDirection(Vector3.left);
                // My unit is at the right on screen
                float moveDistanceX = (Time.deltaTime) * 320 * 1f; //800 / 2.5f

                // Translate the position of battle_frame object by direction * moveDistance
                currentBattleScrollTranPosition += direction * moveDistanceX * 0.75f;

                battleScrollTran.localPosition = currentBattleScrollTranPosition;
                
                Vector3 currentBG3DPosition = bg3Dposition.localPosition;
                direction = bg3Dposition.TransformDirection (Vector3.right);
                moveDistanceX = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed ();
                currentBG3DPosition += direction * moveDistanceX * 0.75f;
                bg3Dposition.localPosition = currentBG3DPosition;
            }
            else if (battleScrollTran.localPosition.x < cameraTargetX - 10) {
                // Move
                Vector3 currentBattleScrollTranPosition = battleScrollTran.localPosition;
                
                Vector3 direction = battleScrollTran.TransformDirection(Vector3.right);
                // My unit is at the left on screen
                float moveDistanceX = (Time.deltaTime) * 320 * 1f; //800 / 2.5f


                // Translate the position of battle_frame object by direction * moveDistance
                currentBattleScrollTranPosition += direction * moveDistanceX * 0.75f;
                
                battleScrollTran.localPosition = currentBattleScrollTranPosition;
                
                Vector3 currentBG3DPosition = bg3Dposition.localPosition;
                direction = bg3Dposition.TransformDirection (Vector3.left);
                moveDistanceX = Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed();
                currentBG3DPosition += direction * moveDistanceX * 0.75f;
                bg3Dposition.localPosition = currentBG3DPosition;
            }
            else {
                // Inside the 10-unit band the glide ends, until calculateMap finds a larger gap.
                cameraMove = false;
            }
        }
    }
    
    
    /// <summary>
    /// The speech box is attached to the first fielded own unit and then moved under the interface
    /// panel, with the player's name formatted into the line.
    /// </summary>
    void showMySpeech() {
        BattleSpeechDialog speech = NGUITools.AddChild(this.myUnitList[0].gameObject, ResourceFactory.Load("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog>();
        speech.pvpInit(this.myUnitList[0], LangFormatString.formatString( Lang.getString("CL00601"),                 new string[] { ServerData.playerName }),false);
        speech.transform.parent = this.interfacePanel;
    }
    
    void showEnemySpeech() {
        
        foreach ( UnitManager unitManager in this.enemyList ) {
            unitManager.getMainAni().state.SetAnimation(0, "winer", true);
            unitManager.getMainAni().state.AddAnimation(0, "stand", true, 0f);
        }
        
        // The enemy's speech box uses the last enemy in enemyList, after every enemy has been set
        // to its "winer" pose.
        BattleSpeechDialog speech = NGUITools.AddChild(this.enemyList[this.enemyList.size-1].gameObject, ResourceFactory.Load("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog>();
        speech.pvpInit(this.enemyList[this.enemyList.size-1], LangFormatString.formatString( Lang.getString("CL00602"),                 new string[] { this.enemyName }),false);
        speech.transform.parent = this.interfacePanel;
        
    }

    /// <summary>
    /// Order matters here: loadMyUnits fills myUnitList before setmyUnitPosition places it, and
    /// stepCount is raised before makeEnemy so that step 1 reads enemyJsonData1. Every unit is then
    /// held waiting until startFirstBattle.
    /// </summary>
    public void makeUnits()
    {
        GameObject impactPanel = GameObject.Find("LoadingPanel");
        ServerData.deleteLoadingItem(impactPanel);

        this.loadMyUnits();
        this.loadMyWaitList();
        this.loadEnemyWaitList();
        this.preLoadAllEnemy();
        this.setmyUnitPosition ();
        
        stepCount++;
        this.makeEnemy();

        this.skillButtonContainer.localPosition = new Vector3(300, -260, 0);
        this.skillButtonContainer.localScale = new Vector3(0.9F, 0.9F, 1F);
        scrollStopTime = 0;

        foreach (UnitManager unitManager in this.myUnitList)
        {
            unitManager.setUnitWait(true);
        }

        foreach (UnitManager unitManager in this.enemyList)
        {
            unitManager.setUnitWait(true);
        }
    }

    public bool isPreloadBundleComplete() {
        return this.isPreLoadComplete;
    }

    /// <summary>
    /// The rematch loading overlay is created once and then reused. The "matchup" or "notice" reply
    /// deletes it.
    /// </summary>
    public void reMatch() {
        if ( rematchLoading == null ) {
            GameObject impactPanel = GameObject.Find("LoadingPanel");
            GameObject loading = NGUITools.AddChild(impactPanel, ResourceFactory.Load("prefabs/PVP/pvpRematchLoadingPrefab") as GameObject);
            rematchLoading = loading.GetComponent<PvpRematchLoadingManager>();
        }
        rematchLoading.init( Lang.getString("CL00848") );
        requestReMatchInfo();
    }

    [Beebyte.Obfuscator.SkipRename]
    void requestReMatchInfo ()
    {
        // Differs from requestPvpInfo only in the "rematch" field. Both replies come back through
        // ServerConnect, which the request names as a string, so renaming that method would stop
        // responses from being handled.
        Hashtable hash = new Hashtable();
        hash.Add ("lang", ServerData.lang); 
        hash.Add ("svr", ServerData.svr);   
        hash.Add ("platform", ServerData.platform);     
        hash.Add ("uid", ServerData.uid);   
        hash.Add ("rematch", "rematch");   
        hash.Add ("relay", "relay");   
        hash.Add ("command", "matchup"); 
        
        string post = JsonWriter.Serialize(hash);
        
        
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.RELAY_PVP_MATCHUP, base.gameObject, post, 1, 0, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }

    [Beebyte.Obfuscator.SkipRename]
    void requestPvpInfo ()
    {
        Hashtable hash = new Hashtable();
        hash.Add ("lang", ServerData.lang); 
        hash.Add ("svr", ServerData.svr);   
        hash.Add ("platform", ServerData.platform);   
        hash.Add ("uid", ServerData.uid);   
        hash.Add ("relay", "relay");   
        hash.Add ("command", "matchup"); 
        
        string post = JsonWriter.Serialize(hash);
        
        
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.RELAY_PVP_MATCHUP, base.gameObject, post, 1, 0, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }

    /// <summary>
    /// Also called from the matchup handler when no opponent was found, in which case enemyuid may
    /// be null or empty.
    /// </summary>
    public void requestVictory() {
        Hashtable hash = new Hashtable();
        hash.Add ("lang", ServerData.lang); 
        hash.Add ("svr", ServerData.svr);   
        hash.Add ("platform", ServerData.platform);   
        hash.Add ("uid", ServerData.uid);   
        hash.Add ("enemyuid", this.enemyuid);   
        hash.Add ("command", "victory"); 

        string post = JsonWriter.Serialize(hash);

        
        
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.RELAY_PVP, base.gameObject, post, 1, 0, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }
    
    void requestCheckConnect() {
        // The server loading indicator shown here is removed at the top of ServerConnect when any
        // reply arrives.
        ServerData.ServerLoading();
        
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("account", ServerData.account);
        hash.Add("connectvalue", ServerData.connectValue);
        hash.Add("command", "checkconnect");
        
        string post = JsonWriter.Serialize(hash);
        
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP, base.gameObject, post, 1, 0, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }

    public void requestDefeat() {
        Hashtable hash = new Hashtable();
        hash.Add ("lang", ServerData.lang); 
        hash.Add ("svr", ServerData.svr);   
        hash.Add ("platform", ServerData.platform);   
        hash.Add ("uid", ServerData.uid);   
        hash.Add ("enemyuid", this.enemyuid);   
        hash.Add ("command", "defeat"); 

        string post = JsonWriter.Serialize(hash);

        
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.RELAY_PVP, base.gameObject, post, 1, 0, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }

    /// <summary>
    /// Appends each entry with a non-empty unitId to myWaitUnitList, which setMyWaitUnitList and
    /// insertMyUnit read from.
    /// </summary>
    void loadMyWaitList()
    {
        for (int i = 0; i < myWaitUnitJsonData.Count; i++)
        {
            JToken unitJson = myWaitUnitJsonData[i];
            
            UnitCommonModel unitCommonModel = new UnitCommonModel ();
            unitCommonModel.setUnitInfo(unitJson, false, 0);
            
            if ( unitCommonModel.unitId != null && unitCommonModel.unitId.Length > 0 ) {
                myWaitUnitList.Add(unitCommonModel);
            }
        }
    }
    
    void loadEnemyWaitList()
    {
        
        for (int i = 0; i < this.enemyWaitUnitJsonData.Count; i++)
        {
            JToken unitJson = this.enemyWaitUnitJsonData[i];
            
            UnitCommonModel commonModel = new UnitCommonModel();
            commonModel.setUnitInfo(unitJson, false, 0);
            
            if ( commonModel.unitId != null && commonModel.unitId.Length > 0 ) {
                
                enemyWaitUnitList.Add(commonModel);
            }
        }
    }


    /// <summary>
    /// Waits 2.5 seconds of scaled time so the win or loss effects play first, then opens the
    /// result dialog with both full rosters.
    /// </summary>
    IEnumerator resultDelay(JToken result, bool win) {
        yield return new WaitForSeconds(2.5f);
        
        if ( resultDialogObj == null ) {
            resultDialogObj = NGUITools.AddChild(GameObject.Find("InterfacePanel") ,ResourceFactory.Load("prefabs/RelayPvP/relayPvPResultDialog") as GameObject);
            resultDialogObj.transform.localPosition = new Vector3( 0, 0, -40f);
            resultDialogObj.GetComponent<RelayPvPResultDialog>().relayInit( result, win, enemyuid, totalMyUnitList, totalEnemyUnitList );
        }
    }

    /// <summary>
    /// Replaces the team and reserve arrays. loadMyUnits and loadMyWaitList read them, so it has to
    /// run before makeUnits.
    /// </summary>
    public void setMyTeam( JToken result) {
        this.myTeamJsonData = result.Value<JArray>("my_list");
        this.myWaitUnitJsonData = result.Value<JArray>("my_wait_unit");
    }

    [Beebyte.Obfuscator.SkipRename]
    void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        string command;
        // Every reply is parsed as JSON and dispatched on its "command" field. A command not
        // listed here is ignored.
        JToken result = JsonConvert.DeserializeObject<JToken>(text);
        command =  result.Value<string>("command");
        switch(command){
            case "checkconnect":

                gobattle();

                break;
            case "matchup":
                this.enemyName = result.Value<string>("enemy_name");
                this.enemyuid = result.Value<string>("enemy_uid");
                this.myTeamJsonData = result.Value<JArray>("my_list");
                this.posManager = new PositionModelManager();
                JToken position = result.Value<JToken>("position");
                this.posManager.setData(position);
                
                this.enemyJsonData1 = result.Value<JArray>("enemy_list");
                this.myWaitUnitJsonData = result.Value<JArray>("my_wait_unit");
                this.enemyWaitUnitJsonData = result.Value<JArray>("enemy_wait_unit");
                JArray costumelist = result.Value<JArray>("enemy_costumelist");
                ServerData.addEnemyCostume( costumelist, ServerData.costumeList );
                GameObject impactPanel = GameObject.Find("LoadingPanel");
                ServerData.deleteLoadingItem(impactPanel);
                // With no opponent uid or an empty first enemy wave, there is nobody to fight, so
                // a victory is requested straight away instead of opening the start dialog.
                if ( enemyuid == null || (enemyuid != null && enemyuid.Length < 1) || ( enemyJsonData1 == null || (enemyJsonData1 != null && enemyJsonData1.Count < 1)) )  {
                    this.requestVictory();
                } else {
                    GameObject obj = NGUITools.AddChild(dialogPanel, ResourceFactory.Load("prefabs/RelayPvP/relayPvPStartDialog") as GameObject);
                    obj.transform.localPosition = new Vector3( 0, 0, -50);
                    obj.GetComponent<RelayPvPStartDialog>().init( this, result );
                }
                
                if ( this.rematchLoading != null ) {
                    this.rematchLoading.delete();
                    this.rematchLoading = null;
                }
                // Family mission completions included in the reply are shown as toasts.
                JArray missions = result.Value<JArray>("familycomple");
                if (missions != null) {
                    MissionCompleteToastFactory.showFamillyMissionToast(missions, 0);
                }
                
                break;
            case "victory":
                StartCoroutine( resultDelay( result, true ) );
                break;
            case "defeat":
                StartCoroutine( resultDelay( result, false ) );
                break;
            case "logatk":
                string logkey = result.Value<string>( "logkey" );
                if( !string.IsNullOrEmpty( logkey ) ) {
                    this.logMaxAtkLogKey = logkey;
                }
                break;
            case "notice":
                // A server notice is shown as a toast, sets RELAYPVPLOAD, clears any rematch
                // overlay and returns to town after a 1 second delay.
                if ( result.Value<string>("msg") != null ) {
                    ServerData.showToast(result.Value<string>("msg"), false);
                    ServerData.RELAYPVPLOAD = true;
                    if ( this.rematchLoading != null ) {
                        this.rematchLoading.delete();
                        this.rematchLoading = null;
                    }
                    this.StartCoroutine( delayLoadTown() );
                }
                break;
        }

    }

    IEnumerator delayLoadTown() {
        yield return new WaitForSeconds(1f);
        ServerData.SceneLoading( 3f, "town", true );
    }

    /// <summary>
    /// Slides the skill bar up to local y -260 over 1 second. hideSkillButtons sends it down to
    /// -430, the same y that Unit_refresh_SkillButtons snaps to.
    /// </summary>
    protected override void showSkillButtons()
    {
        iTween.MoveTo (this.skillButtonContainer.gameObject, iTween.Hash(
                "y", -260,
                "time", 1.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad        ));
        
    }
    
    protected override void hideSkillButtons()
    {
        iTween.MoveTo (this.skillButtonContainer.gameObject, iTween.Hash(
                "y", -430,
                "time", 1.0f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad        ));
    }

    /// <summary>
    /// Applies the side's special hero buff list to a unit that joins after the start, through
    /// bufOrDebufMotion, and logs the steps only for the player's own side. If the unit has
    /// apo_buf1 with a non-empty is_apobuf, the shared special hero passive is also run for it.
    /// </summary>
    private void setSubUnitSpecialHeroBuf(UnitManager targetSubUnit, bool isEnemy)
    {
        BetterList<BufCompnentData> heroBufDataList = (!isEnemy) ? this.mySpecialBufList : this.enemySpecialBufList;
        if ( !isEnemy ) {
            CCLog.Log("!@#$ / setSubUnitSpecialHeroBuf");
        }
        if (heroBufDataList != null) {
            if ( !isEnemy ) {
                CCLog.Log("!@#$ / setSubUnitSpecialHeroBuf / specialUnitList.size[" + heroBufDataList.size + "]");
            }
            for (int j = 0; j < heroBufDataList.size; j++)
            {
                if ( !isEnemy ) {
                    CCLog.Log("!@#$ / setSubUnitSpecialHeroBuf / j[" + j + "] - " + heroBufDataList[ j ] + " / bufid[" + heroBufDataList[ j ].bufId + "]");
                }
                targetSubUnit.bufOrDebufMotion(null, heroBufDataList[ j ], true
                                               , 0);
            }
        }
        
        
        if ( targetSubUnit.passiveManager.apo_buf1 != null && !String.IsNullOrEmpty( targetSubUnit.passiveManager.apo_buf1.is_apobuf)) {
            targetSubUnit.passiveManager.passiveOnCommonSpecialHero( targetSubUnit );
        }
    }    

}
