/*
 * Runs the result screen shown after a stage is won. setJson takes the server's clear data and
 * battle lists, works out player exp and gold, splits drops into unit drops, a tracked path item
 * and counted stacks, and fills the labels. Start then runs delayShow, a timed sequence that
 * builds the item grid, star effects and unit cards while Update animates the exp bar, then picks
 * the level-up dialog, a tutorial step or the raid-boss popup before showing the buttons. Button
 * handlers and ServerConnect, which handles stage-load and scenario replies, share state through
 * ServerData statics and per-uid PlayerPrefs keys; setJson must run before Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// Expects a dialog object whose child hierarchy matches the paths read in Awake; each FindChild
/// result is used at once, so a missing child throws there.
/// </summary>
public class StageCompleteDialog : MonoBehaviour {

    /// <summary>
    /// Passed unchanged to ServerData.stageStarConditionDialog when the star-condition button is
    /// pressed after the show ends.
    /// </summary>
    BattleStarConditionModel starConditionModel;

    Transform addTran;

    /// <summary>
    /// Raw clear result; read for the dropAccList array and the getGuildExp text.
    /// </summary>
    JToken stageClearResult;

    //미션업데이트 불러오기
    JArray missionCompleteArray;

    int playerGainGold;

    /// <summary>
    /// Player exp after the clear as given by the caller, or the first-clear currentexp when a
    /// first-clear token is supplied.
    /// </summary>
    long playerCurrentExp;
    /// <summary>
    /// Start value of the bar tween: computed in startCompleteSet as current minus gained, wrapped
    /// into the previous level when negative, and reset to 0 by Update when the bar passes a level
    /// boundary.
    /// </summary>
    long playerPreviousExp;

    int playerGainExp;

    int serverLevel;
    /// <summary>
    /// serverPreviousLevel is the level the bar animates from; Update increments it for each
    /// boundary crossed, and it indexes ServerData.playerExpTabel as level minus one, so it must be
    /// at least 1.
    /// </summary>
    int serverPreviousLevel;
    int unitExp;

    /// <summary>
    /// True only when a first-clear token reports clearcnt of exactly 1; it gates the first-reward
    /// panel, the first-clear toast and most tutorial checks.
    /// </summary>
    bool isShowFirstClear;
    JToken firstClearResultToken;

    JArray allUnitArray;

    JArray myTeamJsonArray;
    BetterList<UnitManager> totalMyUnitList;
    BetterList<UnitManager> totalEnemyUnitList;

    /// <summary>
    /// itemIdArray and itemCountArray are parallel: slot i of each holds one distinct dropped item
    /// and its count. Only itemIdArray is trimmed later, so loops bounded by its length stay within
    /// the counts.
    /// </summary>
    string[] itemIdArray;
    int[] itemCountArray;

    GameObject unitPrefab;
    GameObject unitContainerPrefab;
    GameObject unitContainerObj;

    GameObject notTouchForTutorialBoxCol;
    /// <summary>
    /// Mirrors whether the tutorial blocker collider is shown; set in setJson, cleared in
    /// delayShow.
    /// </summary>
    bool isTutorialBoxColActive = false;

    BetterList<StageCompleteUnitItem> unitManagerList;

    UILabel nickLabel;
    UILabel totalExpLabel;
    UISprite totalExpForeImg;
    UILabel gainExpLabel;
    UILabel gainGoldLabel;
    UIGrid itemGrid;

    UILabel levelLabel;

    UISprite star1;
    UISprite star2;
    UISprite star3;

    UILabel itemvalueLabel;
    UILabel timelabel;
    UILabel comboLabel;
    UILabel skillCancelCountLabel;

    /// <summary>
    /// Number of stars to animate, copied from rank in startCompleteSet; any value of 3 or more
    /// plays all three stars.
    /// </summary>
    int starRank = 0;

    /// <summary>
    /// Seconds the exp bar tween takes; Update divides elapsed time by this to get t.
    /// </summary>
    float tweenMax = 1f;

    GameObject guildExpPaenl;
    UILabel guildExpLabel;

    /// <summary>
    /// Upper and lower exp bounds of the level the bar currently shows; on a level crossing Update
    /// moves min to the old max and reads the next max from the table.
    /// </summary>
    long playerMaxExp;
    long playerMinExp;

    /// <summary>
    /// Set when any unit card reports it can equip something; turns on the hero button's newAnim
    /// child at the end of delayShow.
    /// </summary>
    bool canUnitEquip = false;

    /// <summary>
    /// isExpTweeing enables the Update animation, deltaTime accumulates elapsed seconds, and
    /// minusExp holds the gained exp already spent reaching the last level boundary so later frames
    /// subtract it.
    /// </summary>
    bool isExpTweeing;
    float deltaTime;
    float minusExp;

    int comboCount;
    int skillCancelCount;

    GameObject stageButton;
    GameObject repeatButton;
    GameObject nextButton;
    GameObject heroButton;

    GameObject goldBonusObj;
    GameObject itemBonustObj;
    GameObject unitBonusObj;

    /// <summary>
    /// Each navigation handler destroys it, if set, after acting.
    /// </summary>
    GameObject freeAdvDialog;
    GameObject buttonPanelObj;

    /// <summary>
    /// levelupContent from the first-clear token; a non-empty value makes delayShow open the
    /// account level-up dialog.
    /// </summary>
    JToken accountToken;
    /// <summary>
    /// Battle duration, formatted for the time label by ServerData.TimeText2.
    /// </summary>
    int time;

    /// <summary>
    /// Ids of dropped units; showItem turns each into a unit tile and then nulls the list.
    /// </summary>
    BetterList<string> dropUnitList;
    /// <summary>
    /// The path item matching ServerData.selectPathItemid is kept out of the counted arrays; each
    /// copy dropped adds one to selectItemCount.
    /// </summary>
    string selectItemId;
    int selectItemCount;
    /// <summary>
    /// First unit tile added to the grid; delayPosition sets its y after the grid has laid out.
    /// </summary>
    GameObject dropUnitItem;

    /// <summary>
    /// Set as the last step of delayShow; the star-condition and battle-info handlers do nothing
    /// before it.
    /// </summary>
    bool isShowEnd;

    JArray dropItemIdArray;
    JArray dropAccArray;
    
    /// <summary>
    /// Caches prefabs and child references, hides the button panel until delayShow finishes, and
    /// shows the auto button only while auto-stage mode is on.
    /// </summary>
    void Awake()
    {
        unitPrefab = ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/StageUnitItemButton") as GameObject;
        unitContainerPrefab = ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageclearunitcontainer") as GameObject;

        notTouchForTutorialBoxCol = transform.FindChild("notTouchForTutorial").gameObject;

        addTran = transform.FindChild("AddPanel");
        
        Transform battleInfoTran = addTran.FindChild("BattleInfo");

        goldBonusObj = battleInfoTran.FindChild("GoldBonusPanel").gameObject;
        itemBonustObj = battleInfoTran.FindChild("ItemBonusPanel").gameObject;
        unitBonusObj = battleInfoTran.FindChild("UnitBonusPanel").gameObject;

        Transform expTran = battleInfoTran.FindChild("Exp");
        itemGrid = battleInfoTran.FindChild("itemPanel").GetChild(0).GetComponent<UIGrid>();

        totalExpLabel = expTran.FindChild("expnumlabel").GetComponent<UILabel>();
        totalExpForeImg = expTran.FindChild("expfore").GetComponent<UISprite>();

        Transform labelTran = battleInfoTran.FindChild("Label");
        
        itemvalueLabel = labelTran.FindChild("itemvalue").GetComponent<UILabel>();

        levelLabel = labelTran.FindChild("level").GetComponent<UILabel>();

        nickLabel = labelTran.FindChild("nick").GetComponent<UILabel>();
        gainExpLabel = labelTran.FindChild("expvalue").GetComponent<UILabel>();
        gainGoldLabel = labelTran.FindChild("goldvalue").GetComponent<UILabel>();
        timelabel = labelTran.FindChild("timelabel").GetComponent<UILabel>();
        comboLabel = transform.FindChild("ComboInfo").FindChild("comboLabel").GetComponent<UILabel>();
        skillCancelCountLabel = labelTran.FindChild("calnclevalue").GetComponent<UILabel>();

        buttonPanelObj = transform.FindChild("Button").gameObject;

        stageButton = buttonPanelObj.transform.FindChild("StageButton").gameObject;
        repeatButton = buttonPanelObj.transform.FindChild("RepeatButton").gameObject;
        nextButton = buttonPanelObj.transform.FindChild("NextButton").gameObject;
        heroButton = buttonPanelObj.transform.FindChild("HeroButton").gameObject;

        // Buttons stay hidden during the reward animation; delayShow re-enables the panel near its
        // end.
        buttonPanelObj.SetActive(false);

        guildExpPaenl = transform.FindChild("AddPanel").FindChild("BattleInfo").FindChild("GuildExpPaenl").gameObject;
        guildExpLabel = guildExpPaenl.transform.FindChild("guildExpLabel").GetComponent<UILabel>();


        autoButton = transform.FindChild("Button/autoButton").gameObject;
        autoButton.SetActive(ServerData.isAutoStage);

        autoButtonSprite = transform.FindChild("Button/autoButton/Sprite (BasicButton1)").GetComponent<UISprite>();        

        preLoad();

        // A clear resets the static count of consecutive stage failures.
        TapjoyUnityManager.continousStageFailCount = 0;
    }

    /// <summary>
    /// Starts the show sequence, shows mission toasts when setJson supplied any, and bumps a
    /// per-uid daily clear counter.
    /// </summary>
    void Start()
    {
        StartCoroutine(delayShow());

        //미션업데이트
        if (missionCompleteArray != null)
        {
            MissionCompleteToastFactory.showFamillyMissionToast(missionCompleteArray, 0f);
        }

        // Stage numbers below 10000 count toward the normal counter, the rest toward the hard one;
        // each key is suffixed with the uid, e.g. the first normal clear of the day moves
        // DailyStageClear plus uid from 0 to 1.
        if (EVNEREN.ServerData.currentStageNum < 10000)
        { //일반

            int dailyClearNormalCount = PlayerPrefs.GetInt("DailyStageClear" + EVNEREN.ServerData.uid);

            PlayerPrefs.SetInt("DailyStageClear" + EVNEREN.ServerData.uid, dailyClearNormalCount + 1);
            PlayerPrefs.Save();
        }
        else
        { //하드
            int dailyClearHardCount = PlayerPrefs.GetInt("DailyStageClearHard" + EVNEREN.ServerData.uid);

            PlayerPrefs.SetInt("DailyStageClearHard" + EVNEREN.ServerData.uid, dailyClearHardCount + 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Loads the star effect, sounds, small item prefab, icon atlas and level-up effect up front;
    /// the returned objects are discarded and the same paths are loaded again where used.
    /// </summary>
    void preLoad()
    {
        ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/rankstareffect");
        ResourceFactory.Load("sound/Effect/stage_clear_star");
        ResourceFactory.Load("sound/BGM/stage_clear_BGM");

        ResourceFactory.Load("prefabs/Guild/itemSmallItem");
        ResourceFactory.Load("prefabs/atlas/StuffItemIcon");

        ResourceFactory.Load("sound/Effect/unit_levelup");
        ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageunitlevelupeffect");
    }

    /// <summary>
    /// Spawns one star effect per earned star at three fixed slots left to right, 0.5 s apart, each
    /// with the star sound; with starRank 0 nothing appears, with 2 the first two appear at 0 s and
    /// 0.5 s.
    /// </summary>
    IEnumerator showRankStar()
    {
        GameObject rankStarPrefab = ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/rankstareffect") as GameObject;

        if (starRank >= 1)
        {
            GameObject starObj = NGUITools.AddChild(addTran.gameObject, rankStarPrefab) as GameObject;
            starObj.transform.localPosition = new Vector3(-101.94f, 296.5f, -10f);
            starObj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/stage_clear_star") as AudioClip);
        }

        if (starRank >= 2)
        {
            yield return new WaitForSeconds(0.5f);
            GameObject starObj = NGUITools.AddChild(addTran.gameObject, rankStarPrefab) as GameObject;
            starObj.transform.localPosition = new Vector3(0.1f, 296.5f, -10f);
            starObj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/stage_clear_star") as AudioClip);
        }

        if (starRank >= 3)
        {
            yield return new WaitForSeconds(0.5f);
            GameObject starObj = NGUITools.AddChild(addTran.gameObject, rankStarPrefab) as GameObject;
            starObj.transform.localPosition = new Vector3(102.1f, 296.5f, -10f);
            starObj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/stage_clear_star") as AudioClip);
        }
    }

    void showLevelUp()
    {
        iTween.PunchScale(levelLabel.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 1f);
    }

    /// <summary>
    /// Timeline: at 0 s the dialog scales in and the item grid is built; at 1 s the stars start,
    /// the unit cards slide in and the exp tween begins; at 3 s the tutorial blocker is lifted and
    /// the follow-up popups are chosen, after which the buttons appear.
    /// </summary>
    IEnumerator delayShow()
    {
        if(ServerData.stageClearVibration)
        {
            Handheld.Vibrate();
        }

        ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip);
        // Scales up to 1 over 0.4 s from whatever size the dialog had, such as the 0.01 set by
        // cutSceneInit.
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "islocal", true));

        showItem();
        yield return new WaitForSeconds(1f);

        StartCoroutine(showRankStar());

        isExpTweeing = true;
        showUnitExpUp();

        if (isShowFirstClear)
        {
            ServerData.showToast(Lang.getString("CL01057"));
        }
        
        yield return new WaitForSeconds(2f);

        // isLevelUp marks that the account level-up dialog opened, tutorial that a tutorial step
        // claimed the screen, and canLevelUpPopUp turns false when the level-up dialog or raid
        // popup is shown, which suppresses the unit max-level reward popup below.
        bool isLevelUp = false;

        // The tutorial blocker is removed here whatever setJson decided.
        isTutorialBoxColActive = false;
        notTouchForTutorialBoxCol.SetActive(false);

        bool tutorial = false;

        bool canLevelUpPopUp = true;

        // With a raid boss pending, the per-uid raid tutorial flag picks the path: while it is 0,
        // the level-up dialog or a tutorial check runs and no raid popup is made in this block.
        if (isBossPopUp)
        {
            int check = PlayerPrefs.GetInt("RAIDTUTORIAL_" + ServerData.uid);
            if (check == 0)
            {
                if (accountToken != null && accountToken.ToString().Length > 0)
                {
                    ServerData.accountLevelUpDialog(accountToken, isShowFirstClear, this);
                    isLevelUp = true;
                    canLevelUpPopUp = false;
                }
                else
                {
                    tutorial = checkStartTutorial();
                }
            }
            else
            {
                // Once the raid tutorial flag is set, a first clear of a feature-unlock stage
                // takes the level-up or tutorial path; every other clear gets the raid popup
                // below.
                if (isShowFirstClear && (ServerData.currentStageNum == ServerData.TRAININGLOCK || ServerData.currentStageNum == ServerData.BLACKMARKETLOCK
                    || ServerData.currentStageNum == ServerData.PVPLOCK || ServerData.currentStageNum == ServerData.DAILYLOCK || ServerData.currentStageNum == ServerData.RAIDLOCK))
                {
                    if (accountToken != null && accountToken.ToString().Length > 0)
                    {
                        ServerData.accountLevelUpDialog(accountToken, isShowFirstClear, this);
                        isLevelUp = true;
                        canLevelUpPopUp = false;
                    }
                    else
                    {
                        tutorial = checkStartTutorial();
                    }
                }
                // Together the nested checks mean: not a first clear of TRAININGLOCK,
                // BLACKMARKETLOCK, PVPLOCK, DAILYLOCK or RAIDLOCK.
                if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.TRAININGLOCK))
                {
                    if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.BLACKMARKETLOCK))
                    {
                        if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.PVPLOCK))
                        {
                            if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.DAILYLOCK))
                            {
                                if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.RAIDLOCK))
                                {
                                    GameObject objectPopup = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/PersonalRaid/personalRaidPopup") as GameObject);
                                    popupRaid = objectPopup.GetComponent<PersonalRaidBossPopUp>();
                                    popupRaid.IsChaosMsg = isChaos;
                                    canLevelUpPopUp = false;

                                    //AutoPlay해제 - 레이드 보스 팝업이 뜰때 AutoPlay해제.
                                    if (ServerData.isAutoStage && ServerData.autoRaidCheck)
                                    {
                                        // When auto play is set to stop at raid popups, auto mode
                                        // is turned off in memory and in the stored AUTOSTAGE flag
                                        // so both agree.
                                        ServerData.isAutoStage = false;
                                        PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Without a raid boss, a level-up takes priority; the tutorial check only runs on a
            // first clear.
            if (accountToken != null && accountToken.ToString().Length > 0 && !isBossPopUp)
            {
                ServerData.accountLevelUpDialog(accountToken, isShowFirstClear, this);
                isLevelUp = true;
                canLevelUpPopUp = false;
            }
            else if (isShowFirstClear)
            {
                tutorial = checkStartTutorial();
            }
        }

        if (canLevelUpPopUp && ServerData.unitMaxLevelRewardList != null && ServerData.unitMaxLevelRewardList.Count > 0)
        {
            ServerData.unitMaxLevelPopUp();
        }

        // Advances the tutorial with this dialog's name when nothing else took over; a claimed
        // tutorial still advances when the current type is DEFEATCOMPLETE2.
        if (!isLevelUp && !tutorial)
        {
            ServerData.nextTutorial(gameObject.name);
        }
        else if (!isLevelUp && tutorial && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEATCOMPLETE2)
        {
            ServerData.nextTutorial(gameObject.name);
        }

        if (canUnitEquip)
        {
            heroButton.transform.FindChild("newAnim").gameObject.SetActive(true);
        }

        // While a town cutscene is queued, the stage, next, repeat and hero buttons are all
        // hidden.
        if (ServerData.townCutSceneData != null)
        {
            stageButton.SetActive(false);
            nextButton.SetActive(false);
            repeatButton.SetActive(false);

            heroButton.SetActive(false);
        }

        //go to next에서 마지막 스테이지 넘어가는거 처리.
        if (ServerData.currentStageNum > 10000)
        {
            // Hard stages are offset by 10000, so the last hard stage is MAXSTAGENUM + 10000; at
            // or beyond the last stage of either mode Next is hidden.
            if (ServerData.currentStageNum >= ServerData.MAXSTAGENUM + 10000)
            {
                nextButton.SetActive(false);
            }
        }
        else
        {
            if (ServerData.currentStageNum >= ServerData.MAXSTAGENUM)
            {
                nextButton.SetActive(false);
            }
        }

        // Second raid-popup pass, not tied to the raid tutorial flag: it acts only when
        // DialogPanel has fewer than two children, passes PopUp to ServerData.deleteItem when a
        // raid popup already sits under it, then adds a new one.
        if (isBossPopUp)
        {
            if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.TRAININGLOCK))
            {
                if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.BLACKMARKETLOCK))
                {
                    if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.PVPLOCK))
                    {
                        if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.DAILYLOCK))
                        {
                            if (!(isShowFirstClear && ServerData.currentStageNum == ServerData.RAIDLOCK))
                            {
                                Transform dialogPanel = GameObject.Find("DialogPanel").transform;
                                Transform PopUp = GameObject.Find("PopUp").transform;

                                if (dialogPanel.childCount < 2)
                                {
                                    //팝업이 2개 뜨는 경우가 있어 1개만 있도록 예외처리.
                                    if (PopUp != null && PopUp.GetComponentInChildren<PersonalRaidBossPopUp>() != null)
                                    {
                                        ServerData.deleteItem(PopUp.gameObject);
                                    }
                                    GameObject objectPopup = NGUITools.AddChild(PopUp.gameObject, ResourceFactory.Load("prefabs/PersonalRaid/personalRaidPopup") as GameObject);
                                    popupRaid = objectPopup.GetComponent<PersonalRaidBossPopUp>();
                                    popupRaid.IsChaosMsg = isChaos;

                                    //AutoPlay해제 - 레이드 보스 팝업이 뜰때 AutoPlay해제.
                                    if (ServerData.isAutoStage && ServerData.autoRaidCheck)
                                    {
                                        ServerData.isAutoStage = false;
                                        PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                                    }
                                }                                
                            }
                        }
                    }
                }
            }
        }

        ServerData.addGuideMissionProgress();

        // A first clear of stage 112, 412 or 612 opens the store-page prompt when the ServerData
        // flag for it is on and the per-uid flag is still 0.
        if (isShowFirstClear)
        {
            if (ServerData.currentStageNum == 112 || ServerData.currentStageNum == 412 || ServerData.currentStageNum == 612)
            {
                if (ServerData.androidReview && PlayerPrefs.GetInt("REVIEW" + ServerData.uid) == 0)
                {
                    GameObject dialog = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/reviewAlertPopup") as GameObject);
                    dialog.GetComponent<ReviewManager>().init(gameObject, "review");
                }
            } 
        }

        // A stage number ending in 12 shows a placement named Clear plus the stage number, with a
        // leading 0 below 1000: 312 gives Clear0312, 1012 gives Clear1012.
        if (ServerData.isTapjoyOn)
        {
            if (ServerData.currentStageNum % 100 == 12)
            {
                string stageTxt = ServerData.currentStageNum < 1000 ? "0" + ServerData.currentStageNum : "" + ServerData.currentStageNum;
                TapjoyUnityManager.showPlacement("Clear" + stageTxt);
            }
        }

        buttonPanelObj.SetActive(true);
        isShowEnd = true;

        // In auto mode the same stage is requested again after delayAutoStart's wait.
        if (ServerData.isAutoStage)
        {
            StartCoroutine(delayAutoStart());
        }
    }

    /// <summary>
    /// Waits 2.5 s, hides any raid popup, greys the auto button and destroys its UIButtonMessage
    /// and UIButtonScale so it no longer responds, then re-enters the stage through
    /// gotoCurrentClicked.
    /// </summary>
    IEnumerator delayAutoStart()
    {
        yield return new WaitForSeconds(2.5f);

        if (popupRaid)
        {
            popupRaid.gameObject.SetActive(false);
        }

        autoButtonSprite.spriteName = "GrayButton2";
        Destroy(autoButton.GetComponent<UIButtonMessage>());
        Destroy(autoButton.GetComponent<UIButtonScale>());        

        gotoCurrentClicked();
    }

    /// <summary>
    /// Opens ServerData.marketUrl and, a frame later, stores the per-uid flag that stops delayShow
    /// from opening the store prompt again, then shows a notice.
    /// </summary>
    [SkipRename]
    void review()
    {
        Application.OpenURL(ServerData.marketUrl);
        StartCoroutine(delayMsg());
    }

    IEnumerator delayMsg()
    {
        yield return null;
        PlayerPrefs.SetInt("REVIEW" + ServerData.uid, 1);
        ServerData.UserNotifyDialog(Lang.getString("CL01722"));
    }

    /// <summary>
    /// Starts at most one tutorial for the stage just cleared and reports whether one claimed the
    /// screen; the !tutorial guards skip later branches once one fired. Lock-stage branches write a
    /// per-uid flag, e.g. the first CHALLENGELOCK clear sets CHALLENGETOWERTUTORIAL_ to 1, sets the
    /// type and step 1, and starts it.
    /// </summary>
    bool checkStartTutorial()
    {
        bool tutorial = false;

        // Stages 103, 104 and 108 start their tutorial only on a first clear with the current step
        // at 1; they write no flag.
        if (ServerData.currentStageNum == 103 && isShowFirstClear && TutorialManager.tutorialmanager.getCurrentStepInteger() == 1)
        {
            tutorial = true;
            ServerData.nextTutorial("TUTORIAL_TYPE.GUIDE_START");
        }
        if (ServerData.currentStageNum == 104 && isShowFirstClear && TutorialManager.tutorialmanager.getCurrentStepInteger() == 1)
        {
            tutorial = true;
            ServerData.nextTutorial("TUTORIAL_TYPE.SLOTOPEN4_START");
        }
        if (ServerData.currentStageNum == 108 && isShowFirstClear)
        {
            CCLog.Log(TutorialManager.tutorialmanager.getCurrentStepInteger());
            if (TutorialManager.tutorialmanager.getCurrentStepInteger() == 1)
            {
                tutorial = true;
                ServerData.nextTutorial("TUTORIAL_TYPE.SLOTOPEN5_START");
            }
        }
        if (ServerData.currentStageNum == ServerData.CHALLENGELOCK && isShowFirstClear && !tutorial)
        {
            int check = PlayerPrefs.GetInt("CHALLENGETOWERTUTORIAL_" + ServerData.uid);
            if (check == 0)
            {
                PlayerPrefs.SetInt("CHALLENGETOWERTUTORIAL_" + ServerData.uid, 1);
                PlayerPrefs.Save();

                TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.CHALLENGETOWER);
                TutorialManager.tutorialmanager.setCurrentStep(1);

                ServerData.nextTutorial("TUTORIAL_TYPE.CHALLENGETOWER");

                tutorial = true;
            }
        }
        // Clearing RAIDLOCK with a boss pending sets ServerData.personalRaidBoss to -1 whether or
        // not the raid tutorial then starts.
        if (isBossPopUp && ServerData.currentStageNum == ServerData.RAIDLOCK && isShowFirstClear && !tutorial)
        {
            ServerData.personalRaidBoss = -1;
            int check = PlayerPrefs.GetInt("RAIDTUTORIAL_" + ServerData.uid);
            if (check == 0)
            {
                PlayerPrefs.SetInt("RAIDTUTORIAL_" + ServerData.uid, 1);
                PlayerPrefs.Save();

                TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.RAID);
                TutorialManager.tutorialmanager.setCurrentStep(1);

                ServerData.nextTutorial("TUTORIAL_TYPE.RAID");

                tutorial = true;
            }
        }
        if (ServerData.currentStageNum == ServerData.DAILYLOCK && isShowFirstClear && !tutorial)
        {
            int check = PlayerPrefs.GetInt("DAILYTUTORIAL_" + ServerData.uid);
            if (check == 0)
            {
                PlayerPrefs.SetInt("DAILYTUTORIAL_" + ServerData.uid, 0);
                tutorial = true;
            }
        }

        if (ServerData.currentStageNum == ServerData.BLACKMARKETLOCK && isShowFirstClear && !tutorial)
        {
            int check = PlayerPrefs.GetInt("BLACKMARKETTUTORIAL_" + ServerData.uid);

            check = 0;
            if (check == 0)
            {
                PlayerPrefs.SetInt("BLACKMARKETTUTORIAL_" + ServerData.uid, 1);
                ServerData.nextTutorial("TUTORIAL_TYPE.BLACKMARKET");
                tutorial = true;
            }
        }

        // The PVP branch starts nothing here; returning true only keeps delayShow from advancing
        // the tutorial itself.
        if (ServerData.currentStageNum == ServerData.PVPLOCK && isShowFirstClear && !tutorial)
        {
            //2019.03.01 - ArenaIntroDialog isFirst 처리.
            int check = PlayerPrefs.GetInt("PVPTUTORIAL_" + ServerData.uid);
            if (check == 0)
            {
                tutorial = true;
            }
        }

        return tutorial;
    }

    /// <summary>
    /// Advances a COMMON tutorial with this dialog's name; otherwise, on a first clear, reruns the
    /// tutorial checks and ignores their result.
    /// </summary>
    [SkipRename]
    public void checkTutorial()
    {
        if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.COMMON)
        {
            ServerData.nextTutorial(gameObject.name);
        }
        else
        {
            if (isShowFirstClear)
            {
                checkStartTutorial();
            }
        }
    }

    /// <summary>
    /// Opens the star-condition dialog only after the show has ended; earlier clicks are ignored.
    /// </summary>
    [SkipRename]
    void starConditionClicked()
    {
        if (isShowEnd)
        {
            ServerData.stageStarConditionDialog(starConditionModel);
        }

        if (freeAdvDialog != null)
        {
            Destroy(freeAdvDialog);
            freeAdvDialog = null;
        }
    }

    /// <summary>
    /// Ends auto repetition in memory and in the stored flag, then returns to stage selection.
    /// </summary>
    [SkipRename]
    void repeatEnd()
    {
        ServerData.isAutoStage = false;
        PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);

        gotoSelectClicked();
    }

    /// <summary>
    /// Animates the exp bar from playerPreviousExp toward playerPreviousExp + playerGainExp over
    /// tweenMax seconds, rolling the level at each boundary; at max level it pins the bar full and
    /// stops.
    /// </summary>
    void Update()
    {
        if(isExpTweeing)
        {
            if(serverPreviousLevel >= ServerData.PLAYERMAXLEVEL)
            {
                totalExpForeImg.fillAmount = 1f;
                isExpTweeing = false;
                return;
            }

            deltaTime += Time.deltaTime;
            float t = deltaTime / tweenMax;

            if (t >= 1f)
            {
                t = 1f;

                isExpTweeing = false;
            }

            // Crossing example: previous 80, gain 50, max 100; at t = 0.4 currentGainExp is 20 and
            // teamExp 100, so the level rises, previous resets to 0 and minusExp becomes 20 - 0 =
            // 20, making later frames show currentGainExp - 20, e.g. 30 at t = 1.
            int currentGainExp = Mathf.RoundToInt(playerGainExp * t);

            float currentExp = playerPreviousExp + (playerGainExp * t);

            long teamExp = playerPreviousExp + currentGainExp;
            teamExp -= (long)minusExp;

            if (teamExp >= playerMaxExp)
            {
                ++serverPreviousLevel;
                playerPreviousExp = 0;
                minusExp = currentGainExp - (teamExp - playerMaxExp);
                levelLabel.text = "Lv. " + serverPreviousLevel;
                showLevelUp();

                //250604. 경험치바 계산 보정.
                playerMinExp = playerMaxExp;

                // At the cap there is no next table entry, so playerMaxExp keeps its value and the
                // MAX branch below takes over.
                if (serverPreviousLevel < ServerData.PLAYERMAXLEVEL)
                {
                    playerMaxExp = ServerData.playerExpTabel[serverPreviousLevel - 1];
                }
            }

            //250604. 경험치바 계산 보정.
            float calcExp = currentExp - playerMinExp;
            //default preformat의 경향 데이터 보정.
            if (calcExp < 0)
            {
                // Clamped so the fill never drops below empty when the current value sits under
                // the new level's minimum.
                calcExp = 0;
            }

            if (serverPreviousLevel < ServerData.PLAYERMAXLEVEL)
            {
                totalExpForeImg.fillAmount = calcExp / (playerMaxExp - playerMinExp);
                totalExpLabel.text = teamExp + " / " + playerMaxExp;
            }
            else
            {
                totalExpLabel.text = "MAX";
                totalExpForeImg.fillAmount = 1f;
            }
        }
    }

    static Dictionary<string, int> aow;

    /// <summary>
    /// autoButton and its sprite are disabled in delayAutoStart; popupRaid is the raid popup made
    /// in delayShow and hidden before an auto restart.
    /// </summary>
    GameObject autoButton;
    UISprite autoButtonSprite;
    PersonalRaidBossPopUp popupRaid;

    /// <summary>
    /// 스테이지 모든 과정이 끝났을때 호출. 데이터 셋팅만 하고 각 프리팹들에 분리 시키는 방향으로
    /// </summary>
    /// <param name="result">스테이지 클리어 성공 정보</param>
    /// <param name="allUnitList">내가 소지하고 있는 모든 유닛</param>
    /// <param name="myList">내가 내보낸 유닛</param>
    /// <param name="enemyList">적이 내보낸 유닛</param>
    /// <param name="idArray">획득한 아이템</param>
    /// <param name="unitExp">획득한 유닛 경험치</param>
    /// <param name="playerCurrentExp">유저가 획득하기 전 경험치</param>
    /// <param name="playerGainExp">획득한 유저 경험치</param>
    /// <param name="playerGold">획득한 골드</param>
    /// <param name="playerLevel">현재 유저 레벨</param>
    /// <param name="playerPreviousLevel">이전 유저 레벨</param>
    /// <param name="rank">받은 별갯수</param>
    /// <param name="starConditionModel">별 획득조건 리스트</param>
    /// <param name="time">몇초 클리어했는지</param>
    /// <param name="comboCount">콤보수</param>
    /// <param name="firstClearResult">처음 스테이지 클리어 했을시의 정보</param>

    //2019.01.11 레이드 뽑기에서 자동레이드시 직진하도록 디렉팅.
    //2019.02.19 자유재단 레이드 악운 보스 팝업이 뜨도록 추가.
    //2019.05.21 자동레이드 처리 추가.
    bool isBossPopUp;
    /// <summary>
    /// isChaos is copied onto the raid popup's IsChaosMsg; isBossPopUp enables the raid paths in
    /// delayShow and checkStartTutorial.
    /// </summary>
    bool isChaos;
    /// <summary>
    /// Stores the clear data, overrides exp, gold and levels with the first-clear token's string
    /// fields when one is given, then builds the drop tables and labels, arms the tutorial blocker
    /// and sets the bonus and guild panels.
    /// </summary>
    public void setJson(JToken stageClearResult, JArray allUnitArray, BetterList<UnitManager> myList, BetterList<UnitManager> enemyList, JArray idArray, int unitExp, 
        long playerCurrentExp, int playerGainExp, int playerGold, int playerLevel, int playerPreviousLevel, int rank,  
        BattleStarConditionModel starConditionModel, int time, int comboCount, int skillCancelCount, JToken firstClearResult = null, bool isBossPopUp = false, bool isChaos = false, JArray missionCompleteArray = null)
    {
        Debug.Log("ISCHAOS-->" + isChaos + " IsBOSSPOPUP-->" + isBossPopUp);
        this.stageClearResult = stageClearResult;
        this.missionCompleteArray = missionCompleteArray;
        this.allUnitArray = allUnitArray;
        this.playerCurrentExp = playerCurrentExp;
        this.playerGainExp = playerGainExp;
        playerGainGold = playerGold;
        serverLevel = playerLevel;
        serverPreviousLevel = playerPreviousLevel;
        this.unitExp = unitExp;
        this.firstClearResultToken = firstClearResult;
        this.starConditionModel = starConditionModel;
        totalMyUnitList = myList;
        totalEnemyUnitList = enemyList;
        dropItemIdArray = idArray;
        this.rank = rank;
        this.isBossPopUp = isBossPopUp;
        this.isChaos = isChaos;
        this.time = time; //전투시간
        this.comboCount = comboCount;
        this.skillCancelCount = skillCancelCount;

        // Read before the first-clear branch; showItem matches accessory drops against it.
        dropAccArray = stageClearResult.Value<JArray>("dropAccList");

        // Each field goes through TryParse, so a missing or non-numeric value yields 0 instead of
        // throwing; e.g. a playerlevel of abc sets serverLevel to 0.
        if (firstClearResult != null) 
        {
            int intValue = 0;

            long longValue = 0;
            long.TryParse(firstClearResult.Value<string>("currentexp"), out longValue);
            this.playerCurrentExp = longValue;

            int.TryParse(firstClearResult.Value<string>("gainexp"), out intValue);
            this.playerGainExp = intValue;

            int.TryParse(firstClearResult.Value<string>("gaingold"), out intValue);
            this.playerGainGold = intValue;

            int.TryParse(firstClearResult.Value<string>("playerlevel"), out intValue);
            serverLevel = intValue;

            int.TryParse(firstClearResult.Value<string>("playerpreviouslevel"), out intValue);
            serverPreviousLevel = intValue;

            int firstClearCount = 0;
            int.TryParse(firstClearResult.Value<string>("clearcnt"), out firstClearCount);

            accountToken = firstClearResult.Value<JToken>("levelupContent");
            
            if (firstClearCount == 1) 
            {
                isShowFirstClear = true;
            }
        }

        // Runs after the overrides so labels and bar use the first-clear values.
        startCompleteSet();

        //튜토리얼에 보여주고 싶은게 있다면 튜토리얼을 진행시켜 주기
        if (TutorialManager.tutorialmanager != null)
        {
            if (!TutorialManager.tutorialmanager.getTutorialComplete())
            {
                TutorialModel model = TutorialFactory.getTutorialModel(TutorialManager.tutorialmanager.getCurrentStep());

                if (model != null && this.gameObject.name.Contains(model.startName))
                {
                    notTouchForTutorialBoxCol.SetActive(true);
                    isTutorialBoxColActive = true;
                }
            }
        }

        goldBonusObj.SetActive(ServerData.isGoldUp);

        // With both bonuses bought both panels show and the unit panel moves to a fixed position;
        // otherwise each follows its own flag.
        if (ServerData.isItemUp && ServerData.isUnitUp)        
        {
            itemBonustObj.SetActive(true);
            unitBonusObj.SetActive(true);
            //2018.11.06 - 보상 - 유닛경험치 올라가는 옵션을 샀을 경우, 통합경험치 보너스.
            unitBonusObj.transform.localPosition = new Vector3(445f, -35f, 0f);
        }
        else
        {
            itemBonustObj.SetActive(ServerData.isItemUp);
            unitBonusObj.SetActive(ServerData.isUnitUp);
        }

        // Guild exp shows only when ServerData.guild is non-empty, as the server's getGuildExp
        // text.
        if (!string.IsNullOrEmpty(ServerData.guild))
        {
            //2018.11.12 - Guild.
            guildExpPaenl.SetActive(true);
            guildExpLabel.text = stageClearResult.Value<string>("getGuildExp");
        }
        else
        {
            guildExpPaenl.SetActive(false);
        }
    }

    /// <summary>
    /// Stars earned, as passed to setJson.
    /// </summary>
    int rank; //별갯수
    /// <summary>
    /// Turns true once any shown item reports it can be equipped.
    /// </summary>
    bool hasCanEquipItem = false; //장착할수 있는 아이템?

    /// <summary>
    /// Splits drop ids into units, the path item and counted stacks, then fills labels and sets the
    /// bar's start. Example: drops [A1, B2, A1] pop A1 first and remove its other copy, giving ids
    /// [A1, B2] with counts [2, 1].
    /// </summary>
    void startCompleteSet()
    {
        // Room for 11 distinct counted items.
        itemIdArray = new string[11];
        itemCountArray = new int[11];

        //순수 드롭 아이템 파싱
        BetterList<string> dropItemIdList = new BetterList<string>();
        for(int i=0; i<dropItemIdArray.Count; i++)
        {
            dropItemIdList.Add(dropItemIdArray[i].ToObject<string>());
        }

        int itemIndex = 0;

        //유닛이 드랍되서 이리로
        dropUnitList = new BetterList<string>();

        //Selected Pathitem 은 따로 분류하여 아이템을 기록하도록 합니다.
        while (dropItemIdList.size > 0)
        {
            string itemId = dropItemIdList.Pop();

            //획득한 아이템 중 유닛이 있다면, 그것이 튜토리얼 유닛인가 체크, 아니라면 넣어줍니다
            if (itemId[0] == 'C' || itemId[0] == 'L')
            {
                if (!itemId.Contains("TICKET"))
                {
                    dropUnitList.Add(itemId);
                    continue;
                }
            }

            //획득한 아이템이 Selected Pathitem 인지 확인
            if (ServerData.PATHLOAD && ServerData.selectPathItemid != null && ServerData.selectPathItemid.CompareTo(itemId) == 0)
            {
                selectItemId = itemId;
                selectItemCount++;
            }
            else
            {
                //획득 아이템 갯수 계산
                int itemDropCount = 1;

                // i-- after RemoveAt rechecks the element that shifted into slot i, so adjacent
                // duplicates are all caught.
                for (int i = 0; i < dropItemIdList.size; i++)
                {
                    if (itemId.CompareTo(dropItemIdList[i]) == 0)
                    {
                        dropItemIdList.RemoveAt(i);
                        itemDropCount++;
                        i--;
                    }
                }

                itemIdArray[itemIndex] = itemId;
                itemCountArray[itemIndex] = itemDropCount;

                itemIndex++;
            }
        }

        //카운트 횟수만큼 들어간 배열을 다시 리셋하여 복사
        string[] newItemIdArray = new string[itemIndex];

        // Only the ids are trimmed to itemIndex; counts keep 11 slots but stay aligned by index.
        for (int i = 0; i < itemIndex; i++)
        {
            newItemIdArray[i] = itemIdArray[i];
        }

        itemIdArray = newItemIdArray;

        starRank = rank;

        gainExpLabel.text = playerGainExp.ToString();
        gainGoldLabel.text = playerGainGold.ToString();
        nickLabel.text = ServerData.playerName;
        levelLabel.text = "Lv. " + serverPreviousLevel;

        // Table entry level - 1 holds the exp that finishes that level; level 1 reads index 0.
        playerMaxExp = ServerData.playerExpTabel[serverPreviousLevel - 1];
        playerMinExp = 0;

        timelabel.text = ServerData.TimeText2(time);
        comboLabel.text = comboCount + " hits";
        skillCancelCountLabel.text = LangFormatString.formatString(Lang.getString("CL00645"), skillCancelCount.ToString());

        if (serverPreviousLevel < ServerData.PLAYERMAXLEVEL)
        {
            totalExpLabel.text = playerPreviousExp + " / " + playerMaxExp;
            totalExpForeImg.fillAmount = playerPreviousExp / (float)playerMaxExp;
        }
        else
        {
            totalExpLabel.text = "MAX";
            totalExpForeImg.fillAmount = 1f;
        }

        // If the gain exceeds current exp the clear crossed a level, so the rest comes from the
        // previous level's max: current 30, gain 50, max 100 gives 100 - 20 = 80.
        playerPreviousExp = playerCurrentExp - playerGainExp;
        if (playerPreviousExp < 0)
        {
            playerPreviousExp = playerMaxExp + playerPreviousExp;
        }

        totalExpForeImg.fillAmount = playerCurrentExp / (float)playerMaxExp;
    }

    /// <summary>
    /// Shows or hides the four navigation buttons, keeping Next off at or beyond MAXSTAGENUM when
    /// showing, and shrinks the dialog to 0.01 so delayShow's scale tween grows it in.
    /// </summary>
    public void cutSceneInit(bool buttonSetActive)
    {
        stageButton.SetActive(buttonSetActive);
        if (!buttonSetActive || (buttonSetActive && ServerData.currentStageNum < ServerData.MAXSTAGENUM))
        {
            nextButton.SetActive(buttonSetActive);
        }

        repeatButton.SetActive(buttonSetActive);

        heroButton.SetActive(buttonSetActive);

        this.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
    }

    /// <summary>
    /// Adds the first-reward panel with the firstgem count to the unit container, doing nothing
    /// until makeMyUnits has made it. With the ServerData tracking flag on it also records the gems
    /// as a currency event labelled with the stored chapter and stage % 100.
    /// </summary>
    void showFirstClearDialog()
    {
        if (unitContainerObj != null)
        {
            GameObject firstObj = NGUITools.AddChild(unitContainerObj, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/firstreward") as GameObject);

            int diamondValue = 0;
            int.TryParse(firstClearResultToken.Value<string>("firstgem"), out diamondValue);
            int firstDiamond = diamondValue;

            UILabel firstDiamondLabel = firstObj.transform.FindChild("LabelValue").GetComponent<UILabel>();
            firstDiamondLabel.text = "x" + firstDiamond;

            firstObj.transform.localPosition = new Vector3(-44f, -270f, 1f);

            if (ServerData.isTapjoyOn)
            {
                int stageNum = ServerData.currentStageNum;
                int tapjoyStageNum = stageNum % 100;
                string itemId = "스테이지최초클리어 " + PlayerPrefs.GetInt(ServerData.uid + "chapterNum") + "-" + tapjoyStageNum;
                string itemQuantity = firstDiamond.ToString();
                TapjoyUnityManager.trackEvent("Currency", "루비", itemId, itemQuantity);

                Debug.logger.Log(itemId + " / " + itemQuantity);
            }
        }
    }

    void showUnitExpUp()
    {
        makeMyUnits(unitExp);
    }

    /// <summary>
    /// One card per deployed unit, 200 apart and centred: x starts at 290 - 100 × (n - 1), so 3
    /// units sit at 90, 290 and 490; six or more leave x at 0 for every card. The container starts
    /// at x -800 and slides to -292.
    /// </summary>
    void makeMyUnits(int exp)
    {
        unitContainerObj = NGUITools.AddChild(addTran.gameObject, unitContainerPrefab);
        unitContainerObj.transform.localPosition = new Vector3(-800f, 35f, 0f);

        unitManagerList = new BetterList<StageCompleteUnitItem>();
        int totalMyUnitSize = totalMyUnitList.size;
        float posx = 0f;
        float posy = 0f;

        for (int index = 0; index < totalMyUnitSize; ++index)
        {
            // Y轴位置
            posy = 89f;

            // 因为英雄数量影响 X轴位置
            if (totalMyUnitSize == 1)
            {
                posx = 290f;
            }
            else if (totalMyUnitSize == 2)
            {
                posx = 190f + (200 * index);
            }
            else if (totalMyUnitSize == 3)
            {
                posx = 90f + (200 * index);
            }
            else if (totalMyUnitSize == 4)
            {
                posx = -10f + (200 * index);
            }
            else if (totalMyUnitSize == 5)
            {
                posx = -110f + (200 * index);
            }

            UnitManager myUnit = totalMyUnitList[index];
            GameObject unitObj = NGUITools.AddChild(unitContainerObj, unitPrefab);
            StageCompleteUnitItem manager = unitObj.GetComponent<StageCompleteUnitItem>();

            
            // Every card gets the same unit exp and drop ids; its canEquip feeds canUnitEquip.
            manager.setModel(myUnit, exp, dropItemIdArray);
            unitObj.transform.localPosition = new Vector3(posx, posy, -1f);
            unitManagerList.Add(manager);

            if (manager.canEquip)
            {
                canUnitEquip = true;
            }
        }

        // The first-reward panel is added here because it needs the container just created.
        if (isShowFirstClear)
        {
            showFirstClearDialog();
        }

        iTween.MoveTo(unitContainerObj, iTween.Hash("x", -292, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// Rebuilds the reward grid: the path item, unit drops, then counted stacks as rune or item
    /// tiles, with equippable stacks first and every count added into the total label.
    /// </summary>
    void showItem()
    {
        GameObject itemPanel = itemGrid.gameObject;
        ServerData.deleteItem(itemPanel);

        GameObject itemPrefab = ResourceFactory.Load("prefabs/battleinterface/stagecleardialog/stageItemSmall") as GameObject;
        GameObject unitPrefab = ResourceFactory.Load("prefabs/battleinterface/stagecleardialog/stageUnitSmall") as GameObject;
        GameObject runePrefab = ResourceFactory.Load("prefabs/ZodiacDialog/stageruneItemSmall") as GameObject;

        int totalItemCount = 0;

        //정렬
        string temp = null;
        // Partition pass: each id some owned unit could equip is swapped to slot j along with its
        // count, so those ids come first in their original order; the others may change order.
        int j = 0;
        for (int i = 0; i < itemIdArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(itemIdArray[i]) && isCanEquipItem(itemIdArray[i], allUnitArray))
            {
                temp = itemIdArray[j];
                itemIdArray[j] = itemIdArray[i];
                itemIdArray[i] = temp;
                int tempCount = itemCountArray[j];
                itemCountArray[j] = itemCountArray[i];
                itemCountArray[i] = tempCount;
                j++;
            }
        }

        if (selectItemId != null && selectItemId.Length > 0)
        {
            GameObject obj = NGUITools.AddChild(itemPanel, itemPrefab) as GameObject;
            NGUITools.SetLayer(obj, LayerMask.NameToLayer("BattleInterface"));
            obj.GetComponent<ItemSmallItem>().init(selectItemId, selectItemCount);

            bool isCanEquip = obj.GetComponent<ItemSmallItem>().showCanEquip(allUnitArray);
            if (hasCanEquipItem == false && isCanEquip == true)
            {
                hasCanEquipItem = true;
            }

            totalItemCount += selectItemCount;

            obj.GetComponent<ItemSmallItem>().setPathItem();
        }

        // Unit tiles are built once; the list is then cleared and nulled, and units are not
        // counted in the total.
        if (dropUnitList != null && dropUnitList.size > 0)
        {
            for (int i = 0; i < dropUnitList.size; i++)
            {
                GameObject obj = NGUITools.AddChild(itemPanel, unitPrefab) as GameObject;
                NGUITools.SetLayer(obj, LayerMask.NameToLayer("BattleInterface"));
                obj.GetComponent<UnitSmallItem>().init(dropUnitList[i]);

                if (dropUnitItem == null)
                {
                    dropUnitItem = obj;
                }
            }
            dropUnitList.Clear();
            dropUnitList = null;
        }

        for (int i = 0; i < itemIdArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(itemIdArray[i]))
            {
                // Ids containing red, blue, yellow or special in any case become rune tiles, which
                // take no count and skip the equip check, though their count still enters the
                // total.
                if (itemIdArray[i].ToLower().Contains("red") || itemIdArray[i].ToLower().Contains("blue") || itemIdArray[i].ToLower().Contains("yellow") || itemIdArray[i].ToLower().Contains("special"))
                {
                    GameObject obj = NGUITools.AddChild(itemPanel, runePrefab) as GameObject;
                    NGUITools.SetLayer(obj, LayerMask.NameToLayer("BattleInterface"));
                    obj.GetComponent<StageRuneSmallItemManager>().init(itemIdArray[i]);
                }
                else
                {
                    GameObject obj = NGUITools.AddChild(itemPanel, itemPrefab) as GameObject;
                    NGUITools.SetLayer(obj, LayerMask.NameToLayer("BattleInterface"));
                    obj.GetComponent<ItemSmallItem>().init(itemIdArray[i], itemCountArray[i]);
                    bool isCanEquip = obj.GetComponent<ItemSmallItem>().showCanEquip(allUnitArray);
                    if (hasCanEquipItem == false && isCanEquip == true)
                    {
                        hasCanEquipItem = true;
                    }

                    // An accessory id starting with A equals a dropAccList entry's itemid followed
                    // by its grade; the first match's token is attached to the tile.
                    if (itemIdArray[i].StartsWith("A"))
                    {//장신구 장착 제한
                        for (int accIndex = 0; accIndex < dropAccArray.Count; accIndex++)
                        {
                            JToken dropAcc = dropAccArray.GetItem(accIndex);
                            string accId = dropAcc.Value<string>("itemid") + dropAcc.Value<string>("grade");

                            CCLog.Log("stageCompleteDialog / itemIdArray[" + i + "] = " + itemIdArray[i] + " / dropAcc.itemid[" + accId + "]");
                            if (accId != null && accId.CompareTo(itemIdArray[i]) == 0)
                            {
                                obj.GetComponent<ItemSmallItem>().setDropAccinfo(dropAcc);
                                break;
                            }
                        }                            
                    }
                }

                totalItemCount += itemCountArray[i];
            }
        }

        itemvalueLabel.text = LangFormatString.formatString(Lang.getString("CL00064"), totalItemCount.ToString());
        itemGrid.repositionNow = true;

        StartCoroutine(delayPosition());
    }

    /// <summary>
    /// Waits one frame so the grid can apply repositionNow, then sets the first unit tile's y to 0.
    /// </summary>
    IEnumerator delayPosition()
    {
        yield return null;

        if (dropUnitItem)
        {
            dropUnitItem.transform.localPosition = new Vector3(dropUnitItem.transform.localPosition.x, 0f, dropUnitItem.transform.localPosition.z);
        }
    }

    /// <summary>
    /// True when any owned unit has the id in one of its six item slots with that slot not
    /// equipped; a model is built per unit per call, so cost grows with the unit count.
    /// </summary>
    bool isCanEquipItem(string checkItem, JArray allUnitListArray)
    {
        if (string.IsNullOrEmpty(checkItem)) return false;

        for (int i = 0; i < allUnitListArray.Count; i++)
        {
            UnitCommonModel model = new UnitCommonModel();
            model.setItemInfoOnly(allUnitListArray[i]);

            if ((model.markModel.itemid1.CompareTo(checkItem) == 0 && !model.markModel.item1.isEquip) ||
              (model.markModel.itemid2.CompareTo(checkItem) == 0 && !model.markModel.item2.isEquip) ||
              (model.markModel.itemid3.CompareTo(checkItem) == 0 && !model.markModel.item3.isEquip) ||
              (model.markModel.itemid4.CompareTo(checkItem) == 0 && !model.markModel.item4.isEquip) ||
              (model.markModel.itemid5.CompareTo(checkItem) == 0 && !model.markModel.item5.isEquip) ||
              (model.markModel.itemid6.CompareTo(checkItem) == 0 && !model.markModel.item6.isEquip))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads town with UNITLOAD set.
    /// </summary>
    [SkipRename]
    void heroClicked()
    {
        ServerData.UNITLOAD = true;
        ServerData.SceneLoading(3f, "town");

        if (freeAdvDialog != null)
        {
            Destroy(freeAdvDialog);
            freeAdvDialog = null;
        }
    }

    /// <summary>
    /// After the show ends, opens the detail dialog in front at z -50 with both sides' unit lists.
    /// </summary>
    [SkipRename]
    void battleInfoClicked()
    {        
        if (isShowEnd)
        {
            GameObject obj = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
            obj.transform.localPosition = new Vector3(0, 0, -50);
            obj.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
        }

        if (freeAdvDialog != null)
        {
            Destroy(freeAdvDialog);
            freeAdvDialog = null;
        }
    }

    /// <summary>
    /// With a town cutscene pending and the tutorial at STAGE3_CLEAR24 or later, asks the server to
    /// advance the scenario, whose increase reply loads the cutscene; otherwise advances the
    /// tutorial and loads town with gonexttuto set.
    /// </summary>
    [SkipRename]
    void gotoHomeClicked()
    {
        if (ServerData.townCutSceneData != null && TutorialManager.tutorialmanager.getCurrentStep() >= TUTORIAL_SCRIPT.STAGE3_CLEAR24)
        {
            increaseScenarioId();
        }
        else
        {
            ServerData.UNITLOAD = false;
            ServerData.nextTutorial(this.gameObject.name);
            ServerData.SceneLoading(3f, "town");
            ServerData.gonexttuto = true;
        }

        if (freeAdvDialog != null)
        {
            Destroy(freeAdvDialog);
            freeAdvDialog = null;
        }
    }

    /// <summary>
    /// Loads the cutScene scene 1.1 s after the increase reply, with the town cutscene type.
    /// </summary>
    IEnumerator loadCutSceneNextFrame()
    {
        yield return new WaitForSeconds(1.1f);
        

        ServerData.cutSceneType = CutSceneManager.CUTSCENETYPE.TOWN;
        Application.LoadLevel("cutScene");
    }

    /// <summary>
    /// Works out the next stage: 305 gives 306; from the 12th, 312 gives 401 and hard 10512 gives
    /// 10601. The chapter is stage / 100 for normal and stage / 100 % 100 for hard (10601 gives 6),
    /// capped at 21, stored under the mode's key before town loads with STAGELOAD and NEXTSTAGELOAD
    /// set.
    /// </summary>
    [SkipRename]
    void gotoNextClicked()
    {
        ServerData.loadingType = SceneChangeFadeInManager.LOADING_TYPE.BATTLE;


        ServerData.UNITLOAD = false;
        int stageNum = ServerData.currentStageNum;

        int stageEnd = stageNum % 100;

        if (stageEnd < 12)
        {
            ServerData.nextStageNum = stageNum + 1;
        }
        else
        {
            ServerData.nextStageNum = ((stageNum / 100) + 1) * 100 + 1;
        }

        int currentPosition = ServerData.nextStageNum > 10000 ? ServerData.nextStageNum / 100 % 100 : ServerData.nextStageNum / 100;

        // 21챕터 이상은 무조건 21 으로 고정
        if (currentPosition > 21)
        {
            currentPosition = 21;
        }

        if (ServerData.nextStageNum > 10000)
        {
            PlayerPrefs.SetInt(ServerData.uid + "chapterNumHard", currentPosition);
        }
        else
        {
            PlayerPrefs.SetInt(ServerData.uid + "chapterNum", currentPosition);
        }

        Debug.Log("hard : " + PlayerPrefs.GetInt(ServerData.uid + "chapterNumHard"));
        Debug.Log("normal : " + PlayerPrefs.GetInt(ServerData.uid + "chapterNum"));

        PlayerPrefs.Save();

        //2018.11.13
        ServerData.NEXTSTAGELOAD = true;

        ServerData.STAGELOAD = true;
        // Moving on to the next stage drops any path-item tracking.
        if (ServerData.PATHLOAD)
        {
            ServerData.PATHLOAD = false;
            ServerData.selectPathStageNum = 0;
            ServerData.selectPathUnitId = 0;
            ServerData.selectPathItemid = null;
        }

        if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.SLOTOPEN4)
        {
            ServerData.nextTutorial(this.gameObject.name);
        }
        else if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.SLOTOPEN5)
        {
            ServerData.nextTutorial(this.gameObject.name);
        }

        ServerData.SceneLoading(3f, "town");

        if (freeAdvDialog != null)
        {
            Destroy(freeAdvDialog);
            freeAdvDialog = null;
        }
    }

    [SkipRename]
    void gotoSelectClicked()
    {
        ServerData.loadingType = SceneChangeFadeInManager.LOADING_TYPE.BATTLE;

        ServerData.UNITLOAD = false;
        ServerData.STAGELOAD = true;
        
        ServerData.SceneLoading(3f, "town");

        if (freeAdvDialog != null)
        {
            Destroy(freeAdvDialog);
            freeAdvDialog = null;
        }
    }

    /// <summary>
    /// Replays the current stage, or one stored under RequestStage; the key is reset to -1 at once
    /// so a stored request is used only once.
    /// </summary>
    [SkipRename]
    void gotoCurrentClicked()
    {
        int requestStage = CommonExtension.GetCCPrefInt(this, "RequestStage", -1);
        CommonExtension.SetCCPrefInt(this, "RequestStage", -1);

        requestStageJoin(requestStage == -1 ? ServerData.currentStageNum : requestStage);
    }

    /// <summary>
    /// Waits two frames, then loads the battle scene.
    /// </summary>
    IEnumerator loadBattleSceneNextFrame()
    {
        yield return null;
        yield return null;
        Application.LoadLevel("battle");
    }

    /// <summary>
    /// Sends the increase command to the scenario endpoint; the reply arrives in ServerConnect.
    /// </summary>
    void increaseScenarioId() 
    {
        ServerData.ServerLoading();

        Hashtable commandInfo = new Hashtable();

        commandInfo.Add("lang", ServerData.lang);

        commandInfo.Add("svr", ServerData.svr);
        commandInfo.Add("platform", ServerData.platform);
        commandInfo.Add("uid", ServerData.uid);
        commandInfo.Add("command", "increase");

        string jsonText = JsonFx.Json.JsonWriter.Serialize(commandInfo);

        HttpRequest g2 = new HttpRequest(HttpUrlFactory.SCENARIO, gameObject, jsonText, 1, 0, "ServerConnect");
        StartCoroutine(g2.send());
    }

    /// <summary>
    /// Stage asked for by requestStageJoin; becomes currentStageNum on success and
    /// ServerData.stageNum on the max-level upgrade route.
    /// </summary>
    int nextStageNum;

    /// <summary>
    /// Blocks a second load request while one is pending; reset on a failed load or a notice reply.
    /// </summary>
    bool isJoin = false;

    /// <summary>
    /// Posts a load request for stageNum with the bonus flags, adding the auto sub-flags only in
    /// auto mode; each flag is a key whose value repeats its name, and unset ones are left out.
    /// stageLoadedData is cleared first so only the reply sets it.
    /// </summary>
    [SkipRename]
    void requestStageJoin(int stageNum) {

        if (!isJoin)
        {
            isJoin = true;
            ServerData.stageLoadedData = null;
            ServerData.ServerLoading();

            nextStageNum = stageNum;

            Hashtable sendData = new Hashtable();

            sendData.Add("lang", ServerData.lang);
            sendData.Add("svr", ServerData.svr);
            sendData.Add("platform", ServerData.platform);
            sendData.Add("uid", ServerData.uid);
            sendData.Add("stage", stageNum);

            if (ServerData.isGoldUp)
            {
                sendData.Add("isGoldUp", "isGoldUp");
            }
            if (ServerData.isItemUp)
            {
                sendData.Add("isItemUp", "isItemUp");
            }
            if (ServerData.isUnitUp)
            {
                sendData.Add("isUnitUp", "isUnitUp");
            }

            if (ServerData.isAutoStage)
            {
                sendData.Add("isAutoStage", "isAutoStage");

                if (ServerData.autoEquipmentCheck)
                {
                    sendData.Add("autoEquipmentCheck", "autoEquipmentCheck");
                }

                if (ServerData.autoHeroCheck)
                {
                    sendData.Add("autoHeroCheck", "autoHeroCheck");
                }

                if (ServerData.autoRuneCheck)
                {
                    sendData.Add("autoRuneCheck", "autoRuneCheck");
                }
            }

            sendData.Add("command", "load");

            string jsonText = JsonWriter.Serialize(sendData);
            HttpRequest g = new HttpRequest(HttpUrlFactory.STAGE, gameObject, jsonText, 1, 0, "ServerConnect");
            
            StartCoroutine(g.send());
        }
    }

    bool checkMaxlv = false;

    /// <summary>
    /// Dispatches replies by command. A successful load either stops for the max-level upgrade
    /// prompt or commits the stage and loads battle; error commands turn auto play off in memory
    /// and storage and open a confirm dialog whose callback name picks the follow-up.
    /// </summary>
    [SkipRename]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        string command = null;

        JToken obj = JsonConvert.DeserializeObject<JToken>(text);
        command = obj.Value<string>("command");

        switch (command)
        {
            case "load":
                ServerData.ServerLoadingDelete();
                string result = obj.Value<string>("result");

                if (result.Equals("success"))
                {
                    bool check = false;

                    // In auto mode with the max-level check on, each team unit in
                    // ServerData.tmpTeamList is matched to a battle unit by serverId; if the
                    // stored level is under the cap for its transcendance while the battle unit is
                    // at or above it, auto stops and the upgrade prompt replaces the battle.
                    if (ServerData.maxLvCheck && ServerData.isAutoStage && ServerData.tmpTeamList != null)
                    {
                        for (int i = 0; i < ServerData.tmpTeamList.Count; i++)
                        {
                            JToken teamToken = ServerData.tmpTeamList[i];

                            UnitCommonModel unitModel = new UnitCommonModel();
                            unitModel.setUnitInfo(teamToken, false, 0);

                            for (int j = 0; j < totalMyUnitList.size; j++)
                            {
                                CCLog.Log("now my unit lv data is : " + totalMyUnitList[j].commonModel.level);

                                if (totalMyUnitList[j].commonModel.serverId.Equals(unitModel.serverId))
                                {
                                    if (unitModel.level < ServerData.UNITMAXLEVEL_ARRAY[unitModel.transcendance] && totalMyUnitList[j].commonModel.level >= ServerData.UNITMAXLEVEL_ARRAY[totalMyUnitList[j].commonModel.transcendance])
                                    {
                                        check = true;
                                    }
                                }
                            }
                        }

                        if (check)
                        {
                            ServerData.ConfirmDialog(gameObject, "goUpgradeUnit", Lang.getString("CL02687"));
                            ServerData.isAutoStage = false;

                            checkMaxlv = true;
                            PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                        }
                    }

                    if (!check)
                    {
                        ServerData.isCurrentStageCleared = false;

                        // Same chapter derivation as gotoNextClicked, capped at 18 here.
                        int currentPosition = nextStageNum > 10000 ? nextStageNum / 100 % 100 : nextStageNum / 100;

                        // 18챕터 이상은 무조건 18 으로 고정
                        if (currentPosition > 18)
                        {
                            currentPosition = 18;
                        }

                        if (nextStageNum > 10000)
                        {
                            PlayerPrefs.SetInt(ServerData.uid + "chapterNumHard", currentPosition);
                        }
                        else
                        {
                            PlayerPrefs.SetInt(ServerData.uid + "chapterNum", currentPosition);
                        }

                        PlayerPrefs.Save();

                        ServerData.currentStageNum = nextStageNum;
                        ServerData.isPortal = 1;
                        ServerData.stageLoadedData = obj;

                        string title = Lang.getString(obj.Value<string>("stagename"));
                        string subTitle = Lang.getString(obj.Value<string>("stagelabel"));
                        // A currentclear of 1 marks the stage as already cleared.
                        int stageCleared = obj.Value<int>("currentclear");
                        ServerData.isCurrentStageCleared = (stageCleared == 1 ? true : false);

                        GameObject loadingPanel = GameObject.Find("LoadingPanel");
                        GameObject LoadingNarrationPanel = NGUITools.AddChild(loadingPanel, ResourceFactory.Load("prefabs/Common/battleNarrationPrefab") as GameObject);
                        BattleNarrationManager battleNarrationManager = LoadingNarrationPanel.GetComponent<BattleNarrationManager>();

                        battleNarrationManager.initLabel(title, subTitle);

                        StartCoroutine(loadBattleSceneNextFrame());
                    }
                }
                else
                {
                    // A failed load re-enables requests so the player can retry.
                    isJoin = false;
                    ServerData.deleteLoadingItem(GameObject.Find("LoadingPanel"));
                    ServerData.UserNotifyDialog(obj.Value<string>("msg"));
                }

                break;
            case "increase":
                ServerData.cutSceneData = ServerData.townCutSceneData;
                ServerData.cutSceneLoading(0);
                StartCoroutine(loadCutSceneNextFrame());
                break;

            case "notice":

                isJoin = false;
                ServerData.showToast(obj.Value<string>("msg"));

                break;
            // goldError and staminaError point the dialog at the shop callbacks; the hero,
            // equipment and rune errors point at goUpgradeUnit, with errorchk set to 1 or 2 for
            // equipment and rune and left as is for hero.
            case "goldError":

                ServerData.ConfirmDialog(gameObject, "goldPurchase", Lang.getString("CL02420"));
                ServerData.isAutoStage = false;
                PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);

                break;

            case "staminaError":

                ServerData.ConfirmDialog(gameObject, "staminaPurchase", Lang.getString("CL02421"));
                ServerData.isAutoStage = false;
                PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);

                break;
            case "heroError":

                ServerData.ConfirmDialog(gameObject, "goUpgradeUnit", Lang.getString("CL02525"));
                ServerData.isAutoStage = false;
                PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                break;
            case "equipmentError":

                ServerData.ConfirmDialog(gameObject, "goUpgradeUnit", Lang.getString("CL02526"));
                ServerData.isAutoStage = false;
                PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                errorchk = 1;
                break;
            case "runeError":

                ServerData.ConfirmDialog(gameObject, "goUpgradeUnit", Lang.getString("CL02641"));
                ServerData.isAutoStage = false;
                PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                errorchk = 2;
                break;
        }
    }

    /// <summary>
    /// Picks goUpgradeUnit's route: 0 sets UNITLOAD, 1 EQUIPLOAD, 2 ZODIACLOAD; checkMaxlv outranks
    /// it.
    /// </summary>
    int errorchk = 0;

    /// <summary>
    /// checkMaxlv wins, also storing nextStageNum as ServerData.stageNum with MAXLVSTAGELOAD;
    /// otherwise errorchk picks the town flag. Each path passes PopUp to ServerData.deleteItem and
    /// loads town.
    /// </summary>
    [SkipRename]
    void goUpgradeUnit() {
        if (checkMaxlv)
        {
            ServerData.MAXLVSTAGELOAD = true;
            ServerData.stageNum = nextStageNum;

            ServerData.UNITLOAD = true;
            ServerData.TOWERCHECK = false;
            ServerData.deleteItem(GameObject.Find("PopUp"));
            ServerData.SceneLoading(3f, "town");
        }
        else if (errorchk == 0)
        {
            ServerData.UNITLOAD = true;
            ServerData.TOWERCHECK = false;
            ServerData.deleteItem(GameObject.Find("PopUp"));
            ServerData.SceneLoading(3f, "town");
        }
        else if (errorchk == 1)
        {
            ServerData.EQUIPLOAD = true;
            ServerData.TOWERCHECK = false;
            ServerData.deleteItem(GameObject.Find("PopUp"));
            ServerData.SceneLoading(3f, "town");
        }
        else if (errorchk == 2)
        {
            ServerData.UNITLOAD = false;
            ServerData.ZODIACLOAD = true;
            ServerData.deleteItem(GameObject.Find("PopUp"));
            ServerData.SceneLoading(3f, "town");
        }
    }

    /// <summary>
    /// Sets the gold shop flag and leaves through gotoHomeClicked, which starts the scenario
    /// request instead when a town cutscene is pending at a late enough tutorial step.
    /// </summary>
    [SkipRename]
    void goldPurchase() {
        ServerData.GOLDSHOPLOAD = true;

        gotoHomeClicked();
    }

    /// <summary>
    /// Same as goldPurchase, with the stamina shop flag.
    /// </summary>
    [SkipRename]
    void staminaPurchase() {
        ServerData.STAMINASHOPLOAD = true;

        gotoHomeClicked();
    }
}
