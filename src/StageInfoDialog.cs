/*
 * Shows the information popup for one stage over the world map and handles every action the player
 * can take from it. init posts a "stageload" request. ServerConnect receives the reply to every
 * request this class sends and switches on its "command": it fills the labels, stars, enemy and
 * reward grids and the player's summed battle power, then slides the dialog in. From there, join
 * leads through a free-slot check to joinExe, which opens a team dialog. clear1 and clear5 spend
 * sweep tickets through forceClearExe1 and forceClearExe5. chapterreward claims the chapter prize,
 * and the three boost toggles set flags in ServerData. Per-stage values such as rank, stamina
 * cost, tickets and inventory room are cached from the latest "stageload" reply, so getInfo
 * reloads the stage after a sweep or reward to keep them current.
 */
using System;
using UnityEngine;
using System.Collections;
using HTTPREQUEST;
using System.Collections.Generic;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

public class StageInfoDialog : MonoBehaviour
{
    /// <summary>
    /// The "AddPanel" child. Every unit, item and rune tile in the grids receives it through
    /// initAddPanel.
    /// </summary>
    public Transform addPanelTrans { get; set; }

    /// <summary>
    /// The map dialog that opened this popup. Swiping on it is turned off in init and turned back
    /// on in close, and activeParentCallback shows it again.
    /// </summary>
    WorldMapDIalog worldMapParent;
    GameObject unitPrefab;
    GameObject itemPrefab;
    GameObject runePrefab;

    Transform mainContainer;
    Transform labelPanelTrans;
    GameObject goodsObj;

    UIPanel itemGridPanel;
    UIGrid itemGrid;
    GameObject itemGridObject;

    UIPanel unitGridPanel;
    UIGrid unitGrid;
    GameObject unitGridObject;

    UILabel stageNameLabel;
    UILabel stageStaminaLabel;
    UILabel stageinfoLabel;
    UILabel stageNumberLabel;

    UILabel ticketLabel;
    UILabel staminaLabel;
    UILabel cashLabel;
    UILabel goldLabel;
    UILabel myBattlePowerLabel;
    UILabel recommendBattlePowerLabel;
    UILabel ticketUseCountLabel;

    UILabel goldUpCountLabel;
    UILabel itemUpCountLabel;
    UILabel unitUpCountLabel;
    UILabel itemTextLabel;

    UILabel repeatTitleLabel;
    UILabel repeatCountLabel;
    UILabel itemCountLabel;
    UILabel bonusLabel;

    UISlider repeatBar;
    UISprite repeatSprite;
    UISprite chapterRewardButtonSprite;
    GameObject itemGetEffect;

    GameObject goldUpSelectObj;
    GameObject itemUpSelectObj;
    GameObject unitUpSelectObj;
    GameObject bonusPanel;

    /// <summary>
    /// Filled from the "stageStarCondition" field of each stageload reply and shown by starinfo.
    /// </summary>
    BattleStarConditionModel starConditionModel = new BattleStarConditionModel();

    UISprite star1;
    UISprite star2;
    UISprite star3;
    UISprite bgImg;
    /// <summary>
    /// Starts as the value given to init, then is replaced by the server's stagenum and reduced
    /// below 10000 (10305 becomes 305). requeststageNum keeps the caller's value and is the number
    /// sent in every request.
    /// </summary>
    int stageNum;
    int requeststageNum;
    /// <summary>
    /// Star grade of the stage, 0 to 3. repeat needs more than 0, and both ticket sweeps need 3.
    /// </summary>
    int rank;
    /// <summary>
    /// Sweep tickets the player holds. Set from stageload and updated by each "clear" reply.
    /// </summary>
    int clearticket;
    /// <summary>
    /// Stamina cost of this stage, which is compared with the player's own ServerData.stamina
    /// before joining or sweeping.
    /// </summary>
    int stamina;
    string storyDesc;
    /// <summary>
    /// Recommended battle power. It is shown as text and is the reference for the green, yellow or
    /// red color of the player's power.
    /// </summary>
    int attackpower;
    /// <summary>
    /// The unit, accessory slot and rune counts and limits below are subtracted in pairs to find
    /// free room before a stage or sweep. Three or fewer free in any pair triggers a confirmation
    /// dialog.
    /// </summary>
    int currentUnitCount;
    int maxUnitCount;
    int currentAcceCount;
    int currentMaxSlot;
    int currentRuneCount;
    int currentRuneMaxCount;

    /// <summary>
    /// Tickets used by clear5. It appears in the button label built in Awake and is sent as the
    /// "clear" count in forceClearExe5, so one change moves both.
    /// </summary>
    int ticketUseCount = 5;
    /// <summary>
    /// Remaining uses of the gold, item and unit boosts for this stage. A boost can only be
    /// switched on while its count is above zero.
    /// </summary>
    int goldupCount;
    int itemupCount;
    int unitupCount;
    /// <summary>
    /// Gold needed to repeat the stage. repeat checks it, and joinExe checks it when auto-stage is
    /// on.
    /// </summary>
    int repeatGold;
    /// <summary>
    /// Chapter number and clear progress from stageload. When currentClearCount reaches
    /// chapterClearCount, the reward button is enabled and chapterreward may send its request.
    /// </summary>
    int currentChapter;
    int currentClearCount;
    int chapterClearCount;
    string chapterRewardItem;
    int chapterRewardItemCount;

    UISprite repeatButtonSprite;
    /// <summary>
    /// Blocks a second tap on join from opening another team dialog. It is set in joinExe and
    /// cleared after two seconds by delayButton, or by activeParentCallback.
    /// </summary>
    bool clickEvent;
    /// <summary>
    /// The current and previous selected boost type ("gold", "item" or "unit"). setDescLabel uses
    /// this short history to choose which description text to show.
    /// </summary>
    string cType;
    string bType;

    GameObject noticeBall; //보물상자 느낌표
    GameObject arrowDown;

    /// <summary>
    /// Passed in by the caller. When false, join, joinExe, clear1 and clear5 show a message instead
    /// of acting.
    /// </summary>
    bool isOpen = false;
    TeamDialog teamdialog;
    /// <summary>
    /// Set in Awake when ServerData.stageNum is below 112. repeat then returns at once.
    /// </summary>
    bool repeatoff = false;

    /// <summary>
    /// Stops duplicate chapter reward requests. getChapterReward sets it, and it is cleared by a
    /// "notice" reply or by delayScaleUp after the follow-up stageload.
    /// </summary>
    bool isReward;

    /// <summary>
    /// Names of the children that deActiveParentCallback hid, so activeParentCallback shows only
    /// those again.
    /// </summary>
    BetterList<String> activatedObjNameList = new BetterList<string>();

    /// <summary>
    /// Caches every widget by its path in the prefab, so renaming a child in the prefab makes the
    /// matching FindChild return null and the chained call throw. It also fills the currency labels
    /// and loads the auto-stage options.
    /// </summary>
    void Awake()
    {
        mainContainer = this.transform.FindChild("container");
        labelPanelTrans = mainContainer.FindChild("LabelPanel");
        addPanelTrans = mainContainer.FindChild("AddPanel");
        bgImg = this.transform.FindChild("bgalpha").GetComponent<UISprite>();

        stageNameLabel = labelPanelTrans.FindChild("StageNameLabel").GetComponent<UILabel>();
        stageinfoLabel = labelPanelTrans.FindChild("StageInfoLabel").GetComponent<UILabel>();
        stageStaminaLabel = labelPanelTrans.FindChild("SpendStaminaLabel").GetComponent<UILabel>();
        stageNumberLabel = labelPanelTrans.FindChild("StageNumberLabel").GetComponent<UILabel>();
        ticketLabel = labelPanelTrans.FindChild("TicketLabel").GetComponent<UILabel>();
        myBattlePowerLabel = labelPanelTrans.FindChild("myBattlePowerLabel").GetComponent<UILabel>();
        recommendBattlePowerLabel = labelPanelTrans.FindChild("recommendBattlePowerLabel").GetComponent<UILabel>();
        
        ticketUseCountLabel = mainContainer.FindChild("ButtonPanel").FindChild("5TicketButton").FindChild("Label").GetComponent<UILabel>();
        // Builds the multi-ticket button text from ticketUseCount through a localized format
        // string.
        ticketUseCountLabel.text = LangFormatString.formatString(Lang.getString("CL01232"), new string[] { ticketUseCount.ToString() });
        
        itemTextLabel = mainContainer.FindChild("ItemUsePanel").FindChild("LabelPanel").FindChild("itemtextLabel").GetComponent<UILabel>();
        itemTextLabel.text = Lang.getString("CL01234");

        goldUpCountLabel = mainContainer.FindChild("ItemUsePanel").FindChild("ItemInfo").FindChild("Golditem").FindChild("CountLabel").GetComponent<UILabel>();
        goldUpSelectObj = mainContainer.FindChild("ItemUsePanel").FindChild("ItemInfo").FindChild("Golditem").FindChild("SelectSprite").gameObject;
        itemUpCountLabel = mainContainer.FindChild("ItemUsePanel").FindChild("ItemInfo").FindChild("Itemitem").FindChild("CountLabel").GetComponent<UILabel>();
        itemUpSelectObj = mainContainer.FindChild("ItemUsePanel").FindChild("ItemInfo").FindChild("Itemitem").FindChild("SelectSprite").gameObject;
        unitUpCountLabel = mainContainer.FindChild("ItemUsePanel").FindChild("ItemInfo").FindChild("Heroitem").FindChild("CountLabel").GetComponent<UILabel>();
        unitUpSelectObj = mainContainer.FindChild("ItemUsePanel").FindChild("ItemInfo").FindChild("Heroitem").FindChild("SelectSprite").gameObject;

        itemGridPanel = mainContainer.FindChild("ItemGridPanel").GetComponent<UIPanel>();
        itemGrid = itemGridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
        itemGridObject = itemGrid.gameObject;

        unitGridPanel = mainContainer.FindChild("UnitGridPanel").GetComponent<UIPanel>();
        unitGrid = unitGridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
        unitGridObject = unitGrid.gameObject;

        //repeat controll

        Transform repeatPanel = mainContainer.FindChild("RepeatPanel");

        itemGetEffect = repeatPanel.FindChild("ItemGetEffect").gameObject;

        repeatTitleLabel = repeatPanel.FindChild("LabelPanel").FindChild("repeatLabel").GetComponent<UILabel>();
        repeatCountLabel = repeatPanel.FindChild("LabelPanel").FindChild("countLabel").GetComponent<UILabel>();

        itemCountLabel = repeatPanel.FindChild("itemSprite").FindChild("itemCountLabel").GetComponent<UILabel>();
        repeatSprite = repeatPanel.FindChild("itemSprite").FindChild("repeatSprite").GetComponent<UISprite>();
        repeatBar = repeatPanel.FindChild("repeatBar").GetComponent<UISlider>();
        chapterRewardButtonSprite = repeatPanel.FindChild("ButtonPanel").FindChild("RewardButton").FindChild("background").GetComponent<UISprite>();

        bonusPanel = mainContainer.FindChild("BonusPanel").gameObject;
        noticeBall = mainContainer.FindChild("BonusPanel/NoticeEquip").gameObject;
        arrowDown = mainContainer.FindChild("BonusPanel/arrow").gameObject;
        bonusLabel = bonusPanel.transform.FindChild("Label").GetComponent<UILabel>();

        star1 = mainContainer.FindChildComponent<UISprite>("Star1");
        star2 = mainContainer.FindChildComponent<UISprite>("Star2");
        star3 = mainContainer.FindChildComponent<UISprite>("Star3");

        //goods
        Transform goodsTrans = this.transform.FindChild("goodsPanel");
        goodsObj = goodsTrans.gameObject;
        staminaLabel = goodsTrans.FindChild("StaminaButton").FindChild("LabelPanel").FindChild("StaminaLabel").GetComponent<UILabel>();
        cashLabel = goodsTrans.FindChild("CashButton").FindChild("LabelPanel").FindChild("CashLabel").GetComponent<UILabel>();
        goldLabel = goodsTrans.FindChild("GoldButton").FindChild("LabelPanel").FindChild("GoldLabel").GetComponent<UILabel>();

        // The "{0:N0}" format adds group separators; in an English culture 1234567 is shown as
        // 1,234,567.
        staminaLabel.text = "x" + ServerData.stamina;
        cashLabel.text = string.Format("{0:N0}", ServerData.cash);
        goldLabel.text = string.Format("{0:N0}", ServerData.gold);

        // The backdrop starts invisible. delayScaleUp fades it to full alpha once the stage data
        // has arrived.
        bgImg.alpha = 0;
        unitPrefab = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
        itemPrefab = ResourceFactory.Load("prefabs/Guild/itemSmallItem") as GameObject;
        runePrefab = ResourceFactory.Load("prefabs/ZodiacDialog/runeSmallItem") as GameObject;

        repeatButtonSprite = mainContainer.FindChild("ButtonPanel/RepeatButton/ButtonBG").GetComponent<UISprite>();

        #region autostage info load

        // Each auto-stage option is stored per uid as an int. PlayerPrefs.GetInt returns 0 for a
        // key never written, so 0 means first run: the key is seeded with 1 and the option turned
        // on. After that, 1 means on and any other value means off. The same pattern repeats for
        // all six options.
        int intValue = PlayerPrefs.GetInt("AUTOSTAGE_HERO" + ServerData.uid);
        if (intValue == 0) { //첫실행,기본값
            PlayerPrefs.SetInt("AUTOSTAGE_HERO" + ServerData.uid, 1);
            ServerData.autoHeroCheck = true;
        } else {
            ServerData.autoHeroCheck = (intValue == 1)?true:false;
        }

        intValue = PlayerPrefs.GetInt("AUTOSTAGE_MAXLV" + ServerData.uid);
        if (intValue == 0) { //첫실행,기본값
            PlayerPrefs.SetInt("AUTOSTAGE_MAXLV" + ServerData.uid, 1);
            ServerData.maxLvCheck = true;
        } else {
            ServerData.maxLvCheck = (intValue == 1)?true:false;
        }

        intValue = PlayerPrefs.GetInt("AUTOSTAGE_EQUIPMENT" + ServerData.uid);
        if (intValue == 0) { //첫실행,기본값
            PlayerPrefs.SetInt("AUTOSTAGE_EQUIPMENT" + ServerData.uid, 1);
            ServerData.autoEquipmentCheck = true;
        } else {
            ServerData.autoEquipmentCheck = (intValue == 1)?true:false;
        }

        intValue = PlayerPrefs.GetInt("AUTOSTAGE_RAID" + ServerData.uid);
        if (intValue == 0) { //첫실행,기본값
            PlayerPrefs.SetInt("AUTOSTAGE_RAID" + ServerData.uid, 1);
            ServerData.autoRaidCheck = true;
        } else {
            ServerData.autoRaidCheck = (intValue == 1)?true:false;
        }

        intValue = PlayerPrefs.GetInt("AUTOSTAGE_FAILED" + ServerData.uid);
        if (intValue == 0) { //첫실행,기본값
            PlayerPrefs.SetInt("AUTOSTAGE_FAILED" + ServerData.uid, 1);
            ServerData.autoFailedCheck = true;
        } else {
            ServerData.autoFailedCheck = (intValue == 1)?true:false;
        }

        intValue = PlayerPrefs.GetInt("AUTOSTAGE_RUNE" + ServerData.uid);
        if (intValue == 0) { //첫실행,기본값
            PlayerPrefs.SetInt("AUTOSTAGE_RUNE" + ServerData.uid, 1);
            ServerData.autoRuneCheck = true;
        } else {
            ServerData.autoRuneCheck = (intValue == 1)?true:false;
        }

        // The repeat button is greyed and repeat() disabled while ServerData.stageNum is below
        // 112. For example, 111 gives off and 112 leaves it available.
        if (ServerData.stageNum < 112) {
            repeatButtonSprite.spriteName = "GrayButton2";
            repeatoff = true;
        }

        #endregion
    }

    /// <summary>
    /// Returns the localized story text from the last stageload reply. It is null until the first
    /// reply arrives.
    /// </summary>
    public string getStoryDesc()
    {
        return storyDesc;
    }

    [SkipRename]
    void repeat()
    {
        CCLog.Log("repeat text is : " + Lang.getString("CL02527"));

        if (repeatoff) {
            return;
        }

        // The checks run in order, so the combined shortage message is chosen before either
        // single-resource message.
        if (rank > 0) {
            if (repeatGold >= ServerData.gold && stamina >= ServerData.stamina) {
                ServerData.showToast(Lang.getString("CL02530"), false);
            } else if (repeatGold > ServerData.gold) {
                ServerData.showToast(Lang.getString("CL02528"), false);
            } else if (stamina > ServerData.stamina) {
                ServerData.showToast(Lang.getString("CL02529"), false);
            } else {
                GameObject repeatOptionObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/StageInfoDialog/repeatOptionPopup") as GameObject);
                repeatOptionObj.GetComponent<StageRepeatOptionManager>().init(repeatGold, stamina, this);
            }
        } else {
            ServerData.showToast(Lang.getString("CL02527"), false);
        }
    }

    //Loading stage Info
    public void init(int stageNum, int requestStageNum, WorldMapDIalog parent, bool isOpen)
    {
        this.worldMapParent = parent;
        this.stageNum = stageNum;
        this.requeststageNum = requestStageNum;
        this.isOpen = isOpen;
        mainContainer.localScale = new Vector3(0.1f, 0.1f, 1);
        mainContainer.localPosition = new Vector3(0, 2000f, 0);

        // The currency bar stays hidden until delayScaleUp has finished its animation.
        goodsObj.SetActive(false);

        if (parent != null) {
            parent.isSwipe = false;
        }

        // While a gold or fragment hot-time event is on, the matching boost flag is cleared;
        // goldUpClicked and itemUpClicked also refuse to turn it on during the event.
        if (ServerData.getHotTimeModel("gold").isOn) {
            ServerData.isGoldUp = false;
        }

        if (ServerData.getHotTimeModel("fragment").isOn) {
            ServerData.isItemUp = false;
        }

        // Shows the loading indicator; ServerConnect removes it as the first thing it does with
        // any reply.
        ServerData.ServerLoading();

        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("stagenum", requestStageNum);
        hash.Add("account", ServerData.account);

        hash.Add("connectvalue", ServerData.connectValue);
        hash.Add("command", "stageload");

        string postData = JsonWriter.Serialize(hash);

        // In the development scene against the TEST server the request goes to the test URL;
        // otherwise it goes to the live one. The same switch is repeated in every request method,
        // and each names ServerConnect as the reply handler.
        if (Application.loadedLevelName.CompareTo("DevelopmentScene") == 0 && ServerData.serverType == CCNetworkType.TEST) {
            HttpRequest request = new HttpRequest(HttpUrlFactory.TESTSTAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        } else {
            HttpRequest request = new HttpRequest(HttpUrlFactory.STAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        }
    }

    //renewal StageInfo
    void getInfo()
    {
        ServerData.ServerLoading();

        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("stagenum", requeststageNum);

        hash.Add("command", "stageload");

        string postData = JsonWriter.Serialize(hash);

        if (Application.loadedLevelName.CompareTo("DevelopmentScene") == 0 && ServerData.serverType == CCNetworkType.TEST) {
            HttpRequest request = new HttpRequest(HttpUrlFactory.TESTSTAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        } else {
            HttpRequest request = new HttpRequest(HttpUrlFactory.STAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        }
    }

    /// <summary>
    /// Asks for the chapter's clear-count prize once. isReward stays true until the follow-up
    /// stageload finishes or a "notice" reply arrives, so repeated taps send nothing.
    /// </summary>
    void getChapterReward()
    {
        if (!isReward) {
            isReward = true;
            ServerData.ServerLoading();

            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);
            // The chapter is the stage number divided by 100 using integer division: 305 gives 3
            // and 10305 gives 103.
            hash.Add("chapter", requeststageNum / 100);

            hash.Add("command", "chapterreward");

            string postData = JsonWriter.Serialize(hash);

            if (Application.loadedLevelName.CompareTo("DevelopmentScene") == 0 && ServerData.serverType == CCNetworkType.TEST) {
                HttpRequest request = new HttpRequest(HttpUrlFactory.TESTSTAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
                StartCoroutine(request.send());
            } else {
                HttpRequest request = new HttpRequest(HttpUrlFactory.STAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
                StartCoroutine(request.send());
            }
        }

    }

    [SkipRename]
    public void setMyPower(string power)
    {
        int myPower = int.Parse(power);

        Color labelcolor = Color.white;

        if (myPower > attackpower + (myPower * 5 / 100)) {
            labelcolor = Color.green;
        } else if (myPower <= attackpower + (myPower * 5 / 100) && myPower >= attackpower - (myPower * 5 / 100)) {
            labelcolor = Color.yellow;
        } else {
            labelcolor = Color.red;
        }

        myBattlePowerLabel.text = myPower.ToString();
        myBattlePowerLabel.color = labelcolor;
    }

    //strat battle
    IEnumerator loadBattleSceneNextFrame()
    {
        yield return null;

        if (ServerData.PATHLOAD) {
            if (ServerData.selectPathStageNum != this.stageNum) {
                ServerData.PATHLOAD = false;
                ServerData.selectPathStageNum = 0;
                ServerData.selectPathUnitId = 0;
                ServerData.selectPathItemid = null;
            }
        }

        // The chapter is currentStageNum / 100. Chapters up to 7 map to TOWN2, 8 to 12 to TOWN1,
        // and 13 to 20 to TOWN3. Anything higher, such as 103 from stage 10305, leaves CurrentTown
        // as it was.
        if (ServerData.currentStageNum / 100 <= 7) { //TOWN2 : white/tropical
            ServerData.CurrentTown = "TOWN2";
        } else
        if (ServerData.currentStageNum / 100 <= 12) { //TOWN1 : forest
            ServerData.CurrentTown = "TOWN1";
        } else
        if (ServerData.currentStageNum / 100 <= 18) { //TOWN3 : indastrial
            ServerData.CurrentTown = "TOWN3";
        } else
        if (ServerData.currentStageNum / 100 <= 20) { //ruin
            ServerData.CurrentTown = "TOWN3";
        }

        Application.LoadLevel("battle");

    }

    /// <summary>
    /// Used when the load reply carries start scenario data. It waits 1.1 seconds, marks the cut
    /// scene as a stage start and loads the "cutScene" scene.
    /// </summary>
    IEnumerator loadCutSceneNextFrame()
    {
        yield return new WaitForSeconds(1.1f);
        ServerData.cutSceneType = CutSceneManager.CUTSCENETYPE.STAGESTART;
        Application.LoadLevel("cutScene");
    }

    [SkipRename]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();

        string command;
        JToken N = JsonConvert.DeserializeObject<JToken>(text);
        command = N.Value<string>("command");

        switch (command) {
            // Reply to requestok_stagecheck. On success the whole reply is kept in
            // ServerData.stageLoadedData and the game moves to either the cut scene or the
            // narration and battle scene. On failure the loading items are removed and the
            // server's message is shown. The tutorial step advances in both cases.
            case "load": { //stage play
                    ServerData.ServerLoadingDelete();
                    ServerData.isCurrentStageCleared = false;
                    string result = N.Value<string>("result");
                    // The current stage is recorded before the result is checked, so it changes
                    // even when the server refuses the load.
                    ServerData.currentStageNum = this.requeststageNum;
                    if (result.Equals("success")) {
                        int stageNumValue = this.stageNum;
                        if (this.stageNum > 10000) {
                            stageNumValue = ((this.stageNum / 100) % 100);
                        } else {
                            stageNumValue = (this.stageNum / 100);
                        }
                        ServerData.isPortal = 1;

                        ServerData.stageLoadedData = N;

                        if (N.Value<JArray>("scenarioStartData") != null) {
                            ServerData.cutSceneData = N.Value<JArray>("scenarioStartData");
                            ServerData.cutSceneLoading(0);
                            StartCoroutine(this.loadCutSceneNextFrame());

                        } else {
                            // No start scenario: a narration overlay with the stage name and label
                            // is added under LoadingPanel, then the battle scene loads on the next
                            // frame.
                            string bgTitle = Lang.getString(N.Value<string>("stagename"));
                            string bgDesc = Lang.getString(N.Value<string>("stagelabel"));
                            GameObject background = GameObject.Find("LoadingPanel");
                            GameObject bgobject = NGUITools.AddChild(background, ResourceFactory.Load("prefabs/Common/battleNarrationPrefab") as GameObject);
                            BattleNarrationManager narrationManager = bgobject.GetComponent<BattleNarrationManager>();
                            narrationManager.initLabel(bgTitle, bgDesc);

                            StartCoroutine(loadBattleSceneNextFrame());
                        }

                        ServerData.isCurrentStageCleared = (N.Value<int>("currentclear") == 1) ? true : false;

                        ServerData.tmpQALogId = N.Value<string>("logid");
                    } else {
                        ServerData.deleteLoadingItem(GameObject.Find("LoadingPanel"));
                        ServerData.UserNotifyDialog(N.Value<string>("msg"));
                    }
                    ServerData.nextTutorial(this.gameObject.name);

                    // Analytics events. Entering stages 103 and 104 is reported only once per
                    // device, guarded by PlayerPrefs flags. Every join is reported with a chapter
                    // label built from currentChapter and stageNum % 100; for example chapter 3
                    // and stage 305 give a "3-5" suffix.
                    if (ServerData.isTapjoyOn) {
                        if (stageNum == 103 && PlayerPrefs.GetInt("first_stage3") == 0) {
                            CCLog.Log("tapjoy / 17_던전 1-3 입장");
                            PlayerPrefs.SetInt("first_stage3", 1);
                            TapjoyUnityManager.trackEvent("New User Funnel", "17_던전 1-3 입장", 0);
                        }
                        if (stageNum == 104 && PlayerPrefs.GetInt("first_stage4") == 0) {
                            CCLog.Log("tapjoy / 19_던전 1-4 입장");
                            PlayerPrefs.SetInt("first_stage4", 1);
                            TapjoyUnityManager.trackEvent("New User Funnel", "19_던전 1-4 입장", 0);
                        }

                        long tapjoy_idx = N.Value<long>("tapjoy_idx");

                        string chapterName = "던전" + currentChapter + "-" + stageNum % 100;
                        string parameter = TapjoyUnityManager.getDungeonParameter("join", tapjoy_idx);
                        TapjoyUnityManager.trackEvent("Scenario", "던전", chapterName, parameter, 0);

                        // The stamina spend is reported only when the reply includes its stamina
                        // data.
                        JToken tapjoyStaminaData = N.Value<JToken>("tapjoystaminadata");
                        if (tapjoyStaminaData != null) {
                            chapterName = "모험지역 " + currentChapter + "-" + stageNum % 100;
                            parameter = TapjoyUnityManager.getSocietyParameter(tapjoyStaminaData);
                            TapjoyUnityManager.trackEvent("Currency", "스테미나", chapterName, parameter, 0);
                        }
                    }

                    break;
                }
            // Reply to a ticket sweep. It opens the clear result dialog with the full reply,
            // updates tickets, stamina, gold and cash with their labels, and refreshes the push
            // reminder for stamina. It refreshes an open unit dialog, shows mission toasts, then
            // reloads this stage through getInfo.
            case "clear": {

                    ServerData.currentStageNum = this.requeststageNum;
                    if (N.Value<JArray>("unitMaxLevelRewardList") != null) {
                        ServerData.unitMaxLevelRewardList = N.Value<JArray>("unitMaxLevelRewardList");
                    }
                    // The result dialog is placed at z -380 under DialogPanel.
                    GameObject stageManagerObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/StageInfoDialog/StageClearDIalog") as GameObject);
                    stageManagerObj.GetComponent<StageClearManager>().init(N);
                    stageManagerObj.transform.localPosition = new Vector3(0, 0, -380f);

                    this.clearticket = N.Value<int>("clearticket");
                    ticketLabel.text = clearticket.ToString();
                    ServerData.stamina = N.Value<int>("stamina");
                    staminaLabel.text = "x" + ServerData.stamina;


                    ServerData.gold = N.Value<long>("gold");
                    ServerData.cash = N.Value<int>("cash");

                    ServerData.playerSetting();

                    ServerData.refreshStaminaLocalPush();

                    goldLabel.text = string.Format("{0:N0}", ServerData.gold);
                    cashLabel.text = string.Format("{0:N0}", ServerData.cash);


                    // An open unit dialog is found by its clone name and asked to reload the unit
                    // it last equipped.
                    GameObject unitDialogManager = GameObject.Find("unitDialog(Clone)");
                    if (unitDialogManager != null) {
                        UnitDialog unitDialog = unitDialogManager.GetComponent<UnitDialog>();
                        unitDialog.autoClickNum = unitDialog.tmpEquipNum;
                        unitDialog.requestOneUnitLoad();
                    }


                    // With a null list, delayQuestCount skips its loop and only calls
                    // ServerData.npcrefresh.
                    JArray familyList = null;
                    StartCoroutine(delayQuestCount(familyList));


                    getInfo();


                    JArray familycomple = N.Value<JArray>("familycomple");
                    if (familycomple != null) {
                        MissionCompleteToastFactory.showFamillyMissionToast(familycomple, 0);
                    }

                    ServerData.guideMission = N.Value<JToken>("guideMission");
                    ServerData.addGuideMissionProgress();

                    if (N.Value<int>("newEncyclopedia") == 1) {
                        ServerData.newEncyclopedia = true;
                    } else {
                        ServerData.newEncyclopedia = false;
                    }

                    ServerData.refreshAllIndicator();


                    // Adds the cleared count to a per-uid daily counter, with separate keys for
                    // normal stages (below 10000) and hard stages. For example, a stored 7 plus
                    // clearCount 5 gives 12.
                    int clearCount = N.Value<int>("clearCount");


                    if (ServerData.currentStageNum < 10000) {
                        int dailylimitCount = PlayerPrefs.GetInt("DailyStageClear" + ServerData.uid);
                        PlayerPrefs.SetInt("DailyStageClear" + ServerData.uid, dailylimitCount + clearCount);

                    } else {
                        int dailylimitCount = PlayerPrefs.GetInt("DailyStageClearHard" + ServerData.uid);
                        PlayerPrefs.SetInt("DailyStageClearHard" + ServerData.uid, dailylimitCount + clearCount);
                    }

                    if (ServerData.isTapjoyOn) {
                        JToken currencyGoldData = N.Value<JToken>("tapjoygolddata");
                        string gart = "소탕";
                        string garp = TapjoyUnityManager.getGoldParameter(currencyGoldData);
                        TapjoyUnityManager.trackEvent("Currency", "골드", gart, garp, 0);

                        // Reports tickets as old count, change and new count: with 10 left after
                        // clearing 5 the text is "15; -5; 10". A placement is shown when no
                        // tickets remain.
                        garp = (clearticket + clearCount) + "; " + (-clearCount) + "; " + (clearticket);
                        TapjoyUnityManager.trackEvent("Currency", "소탕권", gart, garp, 0);

                        if (clearticket == 0) {
                            TapjoyUnityManager.showPlacement("NotEnoughStamina");
                        }
                    }
                    break;
                }
            // Server error reply: only its "result" text is logged.
            case "error": {
                    ServerData.ServerLoadingDelete();
                    CCLog.Log(N.Value<string>("result"));
                    break;
                }
            // Fills the whole dialog from a stage's data. It is the reply to init and to getInfo,
            // and it ends by revealing the dialog and handling tutorial steps.
            case "stageload": {
                    JToken stageinfo = N.Value<JToken>("obj");
                    JArray unitArray = N.Value<JArray>("unitlist");
                    JArray bossArray = new JArray();
                    JArray mobArray = new JArray();
                    JArray championArray = new JArray();
                    // Sorts enemies by role so the grid shows bosses first, then champions, then
                    // every other role.
                    for (int unitIndex = 0; unitIndex < unitArray.Count; unitIndex++) {
                        JToken obj = unitArray[unitIndex];
                        if (obj.Value<string>("role").CompareTo("boss") == 0) {
                            bossArray.Add(obj);
                        } else if (obj.Value<string>("role").CompareTo("champion") == 0) {
                            championArray.Add(obj);
                        } else {
                            mobArray.Add(obj);
                        }
                    }
                    JArray itemArray = N.Value<JArray>("itemlist");
                    JArray runeArray = N.Value<JArray>("runelist");

                    maxUnitCount = N.Value<int>("maxUnitCount");
                    currentUnitCount = N.Value<int>("currentUnitCount");
                    currentMaxSlot = N.Value<int>("currentMaxSlot");
                    currentAcceCount = N.Value<int>("currentAcceCount");

                    currentRuneCount = N.Value<int>("currentRuneCount");
                    currentRuneMaxCount = N.Value<int>("currentRuneMaxCount");

                    stageNum = stageinfo.Value<int>("stagenum");
                    rank = stageinfo.Value<int>("rank");

                    // A stage not yet cleared cannot be auto-played: the flag is cleared in memory
                    // and saved as 0 for this uid.
                    if (rank < 1) {
                        ServerData.isAutoStage = false;
                        PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
                    }

                    clearticket = stageinfo.Value<int>("clearticket");
                    stamina = stageinfo.Value<int>("stamina");
                    attackpower = stageinfo.Value<int>("attackpower");
                    repeatGold = stageinfo.Value<int>("repeat_gold");
                    // The stage number and localized name go on one label, and the separate name
                    // label is emptied.
                    stageNumberLabel.text = stageinfo.Value<string>("stageinfo") + "(" + Lang.getString(stageinfo.Value<string>("name")) + ")";
                    stageNameLabel.text = string.Empty;
                    storyDesc = Lang.getString(stageinfo.Value<string>("stagelabel"));

                    currentChapter = N.Value<int>("currentChapter");
                    currentClearCount = N.Value<int>("currentClearCount");
                    chapterClearCount = N.Value<int>("chapterClearCount");

                    chapterRewardItem = N.Value<string>("chapterRewardItem");
                    chapterRewardItemCount = N.Value<int>("chapterRewardItemCount");
                    // The reward button is orange and the glow is on once progress reaches the
                    // target, for example 10 of 10; below that the button is grey.
                    if (currentClearCount >= chapterClearCount) {
                        chapterRewardButtonSprite.spriteName = "OrangeButton_135x60";
                        itemGetEffect.SetActive(true);
                    } else {
                        chapterRewardButtonSprite.spriteName = "GrayButton2";
                        itemGetEffect.SetActive(false);
                    }

                    // Chapters above 100 are shown without the hundreds: 103 is shown as 3.
                    if (currentChapter > 100) {
                        repeatTitleLabel.text = LangFormatString.formatString(Lang.getString("CL01238"), new string[] { (currentChapter % 100).ToString() });
                    } else {
                        repeatTitleLabel.text = LangFormatString.formatString(Lang.getString("CL01238"), new string[] { currentChapter.ToString() });
                    }

                    repeatCountLabel.text = (currentClearCount) + "/" + chapterClearCount;

                    // The cast gives a fraction instead of integer division: 4 of 10 clears fill
                    // the bar to 0.4.
                    repeatBar.value = currentClearCount / (float)chapterClearCount;

                    // Without a reward item, the sprite and count are hidden and the glow is
                    // turned off, even if progress just turned it on.
                    if (!String.IsNullOrEmpty(chapterRewardItem)) {
                        repeatSprite.atlas = ServerData.changeStringToAtlas(chapterRewardItem);
                        repeatSprite.spriteName = chapterRewardItem;
                        itemCountLabel.text = "x" + chapterRewardItemCount;
                    } else {
                        repeatSprite.enabled = false;
                        itemCountLabel.text = string.Empty;
                        itemGetEffect.SetActive(false);
                    }

                    // Hard stage numbers are brought into the normal range (10305 becomes 305) so
                    // the position within the chapter, stageNum % 100, works the same for both.
                    stageNum = (stageNum > 10000) ? stageNum % 10000 : stageNum;

                    // The bonus banner depends on the position in the chapter: 5 shows GOLD, 10
                    // shows HERO, and 6 or 12 show EQUIP with the notice mark instead of the
                    // arrow. For example, stage 305 gives 5, so GOLD. Other positions hide the
                    // panel.
                    if (stageNum % 100 == 5) {
                        bonusPanel.SetActive(true);
                        bonusLabel.text = "GOLD";
                    } else if (stageNum % 100 == 10) {
                        bonusPanel.SetActive(true);
                        bonusLabel.text = "HERO";
                    } else if (stageNum % 100 == 6 || stageNum % 100 == 12) {
                        bonusPanel.SetActive(true);
                        bonusLabel.text = "EQUIP";
                        arrowDown.SetActive(false);
                        noticeBall.SetActive(true);
                    } else {
                        bonusPanel.SetActive(false);
                    }

                    // A boost flag carried over in ServerData stays on only if this stage still
                    // has uses of it; otherwise it is cleared. In both cases the selection mark
                    // and description are brought in line.
                    goldupCount = stageinfo.Value<int>("goldup");
                    if (ServerData.isGoldUp && goldupCount > 0) {
                        goldUpSelectObj.SetActive(true);
                        setDescLabel("gold", ServerData.isGoldUp);
                    } else {
                        ServerData.isGoldUp = false;
                        goldUpSelectObj.SetActive(false);
                        setDescLabel("gold", ServerData.isGoldUp);
                    }

                    itemupCount = stageinfo.Value<int>("itemup");
                    if (ServerData.isItemUp && itemupCount > 0) {
                        itemUpSelectObj.SetActive(true);
                        setDescLabel("item", ServerData.isItemUp);
                    } else {
                        ServerData.isItemUp = false;
                        itemUpSelectObj.SetActive(false);
                        setDescLabel("item", ServerData.isItemUp);
                    }

                    unitupCount = stageinfo.Value<int>("unitup");
                    if (ServerData.isUnitUp && unitupCount > 0) {
                        unitUpSelectObj.SetActive(true);
                        setDescLabel("unit", ServerData.isUnitUp);
                    } else {
                        ServerData.isUnitUp = false;
                        unitUpSelectObj.SetActive(false);
                        setDescLabel("unit", ServerData.isUnitUp);
                    }

                    goldUpCountLabel.text = "x" + goldupCount;
                    itemUpCountLabel.text = "x" + itemupCount;
                    unitUpCountLabel.text = "x" + unitupCount;

                    stageinfoLabel.text = storyDesc;
                    stageStaminaLabel.text = stamina.ToString();
                    ticketLabel.text = clearticket.ToString();

                    // Lights as many stars as the rank. Values outside 0 to 3 leave the sprites as
                    // they were.
                    if (rank == 0) {
                        star1.spriteName = "StageGradeStar2";
                        star2.spriteName = "StageGradeStar2";
                        star3.spriteName = "StageGradeStar2";
                    } else if (rank == 1) {
                        star1.spriteName = "StageGradeStar1";
                        star2.spriteName = "StageGradeStar2";
                        star3.spriteName = "StageGradeStar2";
                    } else if (rank == 2) {
                        star1.spriteName = "StageGradeStar1";
                        star2.spriteName = "StageGradeStar1";
                        star3.spriteName = "StageGradeStar2";
                    } else if (rank == 3) {
                        star1.spriteName = "StageGradeStar1";
                        star2.spriteName = "StageGradeStar1";
                        star3.spriteName = "StageGradeStar1";
                    }

                    // Both grids are emptied, then refilled from the reply. Items and runes share
                    // the item grid. Setting repositionNow makes the NGUI grid lay out the new
                    // children.
                    ServerData.deleteItem(unitGridObject);
                    GameObject go = unitPrefab;
                    int i;
                    int unitArraysize;
                    for (i = 0, unitArraysize = bossArray.Count; i < unitArraysize; i++) {
                        GameObject unitObj = NGUITools.AddChild(unitGridObject, go);
                        UnitSmallItem usi = unitObj.GetComponent<UnitSmallItem>();
                        usi.init(bossArray[i], false, false, true);
                        usi.initAddPanel(addPanelTrans.gameObject);
                    }

                    for (i = 0, unitArraysize = championArray.Count; i < unitArraysize; i++) {
                        GameObject unitObj = NGUITools.AddChild(unitGridObject, go);
                        UnitSmallItem usi = unitObj.GetComponent<UnitSmallItem>();
                        usi.init(championArray[i], false, false, true);
                        usi.initAddPanel(addPanelTrans.gameObject);
                    }

                    for (i = 0, unitArraysize = mobArray.Count; i < unitArraysize; i++) {
                        GameObject unitObj = NGUITools.AddChild(unitGridObject, go);
                        UnitSmallItem usi = unitObj.GetComponent<UnitSmallItem>();
                        usi.init(mobArray[i], false, false, true);
                        usi.initAddPanel(addPanelTrans.gameObject);
                    }
                    unitGrid.repositionNow = true;

                    ServerData.deleteItem(itemGridObject);
                    GameObject go2 = itemPrefab;
                    int itemArraysize;
                    for (i = 0, itemArraysize = itemArray.Count; i < itemArraysize; i++) {
                        GameObject itemObj2 = NGUITools.AddChild(itemGridObject, go2);
                        ItemSmallItem item = itemObj2.GetComponent<ItemSmallItem>();
                        item.init(itemArray[i].Value<string>("itemid"), 0, true);
                        item.initAddPanel(addPanelTrans.gameObject);
                    }

                    GameObject go3 = runePrefab;
                    int runeArraysize;
                    for (i = 0, runeArraysize = runeArray.Count; i < runeArraysize; i++) {
                        GameObject itemObj = NGUITools.AddChild(itemGridObject, go3);
                        RuneSmallItem item = itemObj.GetComponent<RuneSmallItem>();
                        item.init(runeArray[i].ToString());
                        item.initAddPanel(addPanelTrans.gameObject);
                    }
                    itemGrid.repositionNow = true;



                    // The player's power is the sum of battlePoint over the units in myunitlist.
                    // Each unit's stats are computed from the base model found under its unitId
                    // concatenated with its grade. Entries with no unitId add nothing.
                    JArray unitList = N.Value<JArray>("myunitlist");
                    int jsonListSize = unitList.Count;
                    int tempPower = 0;
                    for (i = 0; i < jsonListSize; i++) {
                        JToken obj = unitList[i];
                        UnitCommonModel unit = new UnitCommonModel();
                        unit.setUnitInfo(obj, false, 0);

                        if (unit.unitId != null && unit.unitId.Length > 0) {
                            string unitArrayHashKey = unit.unitId + unit.grade;
                            UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[unitArrayHashKey] as UnitBaseStatModel;
                            AttackModelManager unitAttacK = new AttackModelManager(unitArrayHashKey, null);

                            unit.calculateUnitStat(model, unitAttacK, false);
                            UnitFactory.setRangeDefaultProperty(unit);
                            tempPower += unit.battlePoint;
                        }
                    }

                    // Uses the same 5 percent band as setMyPower.
                    Color labelcolor = Color.white;

                    if (tempPower > attackpower + (tempPower * 5 / 100)) {
                        labelcolor = Color.green;
                    } else if (tempPower <= attackpower + (tempPower * 5 / 100) && tempPower >= attackpower - (tempPower * 5 / 100)) {
                        labelcolor = Color.yellow;
                    } else {
                        labelcolor = Color.red;
                    }

                    myBattlePowerLabel.text = tempPower.ToString();
                    myBattlePowerLabel.color = labelcolor;
                    recommendBattlePowerLabel.text = attackpower.ToString();
                    starConditionModel.setModel(N.Value<JToken>("stageStarCondition"));
                    ServerData.nextTutorial(this.gameObject.name);

                    StartCoroutine(delayScaleUp());

                    // During the common tutorial, step T10 goes straight to join. Steps T13 and
                    // T31 remove the loading panel and request the stage load directly, without
                    // the team dialog.
                    if (TutorialManager.tutorialmanager != null) {
                        if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.COMMON) {
                            if (TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T10) {
                                join();
                            } else if (TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T13 ||
                                TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T31) {
                                GameObject deleteObj = GameObject.Find("LoadingPanel");
                                if (deleteObj != null) {
                                    ServerData.deleteItem(deleteObj);
                                }
                                requestok_stagecheck(false);
                            }

                        }
                    }
                    break;
                }
            // Reply to getChapterReward. It shows the reward toast, or a named toast built from
            // the unit or item model when no toast data is sent. It then updates gold and cash and
            // reloads the stage, which refreshes the progress bar and clears isReward.
            case "chapterreward": {

                    ServerData.checkNewPresent(N);

                    JToken reward = N.Value<JToken>("toastreward");

                    if (reward != null) {
                        ServerData.showRewardToast(reward);

                        if (ServerData.isTapjoyOn) {
                            string chapterName = "스테이지반복보상_" + currentChapter + "-" + stageNum % 100;
                            string value = string.Empty;
                            string parameter = string.Empty;

                            string rewardId = reward.Value<string>("id");
                            // Only GOLD and RUBY rewards are reported as currency events.
                            if (rewardId.CompareTo("GOLD") == 0 || rewardId.CompareTo("RUBY") == 0) {
                                long rewardCount = reward.Value<long>("cnt");
                                if (rewardId.CompareTo("GOLD") == 0) {
                                    parameter = "골드";
                                } else {
                                    parameter = "루비";
                                }
                                value = parameter + "; " + rewardCount;
                                Debug.Log(chapterName + " / " + value);
                                TapjoyUnityManager.trackEvent("Currency", parameter, chapterName, value, 0);
                            }
                        }
                    } else {
                        string rewardType = N.Value<string>("rewardtype");
                        string rewardId = N.Value<string>("reward");

                        // The name comes from the unit base stat hash when the reward type is
                        // "unit", and from the item hash for any other type.
                        if (rewardType.CompareTo("unit") == 0) {
                            UnitBaseStatModel unitBaseStatModel = ServerData.unitidGrade2UnitBaseStatModelHash[rewardId] as UnitBaseStatModel;
                            ServerData.showToast(LangFormatString.formatString(Lang.getString("CL01376"), new string[] { unitBaseStatModel.unitName }), false);
                        } else {
                            BaseItemModel itemModel = ServerData.itemId2BaseItemModelHash[rewardId] as BaseItemModel;
                            ServerData.showToast(LangFormatString.formatString(Lang.getString("CL01376"), new string[] { itemModel.itemName }), false);
                        }
                    }

                    ServerData.gold = N.Value<long>("gold");
                    ServerData.cash = N.Value<int>("cash");
                    ServerData.refreshGoldNCash();
                    cashLabel.text = string.Format("{0:N0}", ServerData.cash);
                    goldLabel.text = string.Format("{0:N0}", ServerData.gold);

                    getInfo();
                    break;
                }
            // A notice reply clears isReward so the reward can be tried again, then shows the
            // message.
            case "notice": {
                    isReward = false;
                    ServerData.showToast(N.Value<string>("msg"), false);
                    break;
                }
            case "goldError": {
                    ServerData.showToast(N.Value<string>("msg"), false);
                    break;
                }
        }
    }

    /// <summary>
    /// Reveals the dialog. After one frame it fades the backdrop in over 0.15 seconds, moves the
    /// container back from its parked spot and runs the scale-up animation. After 0.25 seconds it
    /// shows the currency bar and allows another chapter reward request.
    /// </summary>
    IEnumerator delayScaleUp()
    {
        yield return null;

        TweenAlpha.Begin(bgImg.gameObject, 0.15f, 1);
        mainContainer.transform.localPosition = Vector3.zero;
        DialogPopUpAnimation.scaleUpDialog(mainContainer.gameObject, true, false);
        yield return new WaitForSeconds(0.25f);

        goodsObj.SetActive(true);
        isReward = false;
    }

    /// <summary>
    /// Opens one quest count popup under "PopUp" for each non-null entry, two seconds apart; the
    /// wait also happens for null entries. It then refreshes NPCs, and a null list refreshes at
    /// once.
    /// </summary>
    IEnumerator delayQuestCount(JArray list)
    {
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i] != null) {
                    GameObject questCountObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/NpcDialog/QuestCountDialog") as GameObject);
                    questCountObj.GetComponent<QuestCountDialog>().init(list[i]);
                }

                yield return new WaitForSeconds(2f);
            }
        }
        ServerData.npcrefresh();
    }

    [SkipRename]
    void goldReset()
    {
        goldLabel.text = ServerData.getNumberFormatComma(ServerData.gold);
        cashLabel.text = ServerData.getNumberFormatComma(ServerData.cash);
        staminaLabel.text = "x" + ServerData.stamina;
    }

    [SkipRename]
    void chapterrewarddesc()
    {
        if (chapterRewardItem != null) {
            NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject).GetComponent<ItemDescItem>().init(chapterRewardItem, 0, false, null, null);
        }
    }

    [SkipRename]
    void chapterreward()
    {
        if (currentClearCount >= chapterClearCount) {
            getChapterReward();
        }
    }

    [SkipRename]
    public void join()
    {
        if (isOpen) {
            staminaLabel.text = "x" + ServerData.stamina;
            if (stamina <= ServerData.stamina) {
                int posibleUnitAddCount = maxUnitCount - currentUnitCount;
                int posibleItemAddCount = currentMaxSlot - currentAcceCount;
                int posibleRuneAddCount = currentRuneMaxCount - currentRuneCount;

                // Free room of 3 or fewer counts as short. For example, maxUnitCount 100 with
                // currentUnitCount 98 leaves 2, so units are short.
                if (posibleUnitAddCount > 3 && posibleItemAddCount > 3 && posibleRuneAddCount > 3) {
                    joinExe();
                } else if (posibleUnitAddCount <= 3 && posibleItemAddCount <= 3 && posibleRuneAddCount <= 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL02639"), stageNum, 1);
                } else if (posibleUnitAddCount <= 3 && posibleItemAddCount <= 3 && posibleRuneAddCount > 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL01826"), stageNum, 1);
                } else if (posibleUnitAddCount <= 3 && posibleItemAddCount > 3 && posibleRuneAddCount <= 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL02637"), stageNum, 1);
                } else if (posibleUnitAddCount > 3 && posibleItemAddCount <= 3 && posibleRuneAddCount <= 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL02638"), stageNum, 1);
                } else if (posibleUnitAddCount > 3 && posibleItemAddCount > 3 && posibleRuneAddCount <= 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL02636"), stageNum, 2);
                } else if (posibleUnitAddCount <= 3 && posibleItemAddCount > 3 && posibleRuneAddCount > 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL01824"), stageNum, 1);
                } else if (posibleUnitAddCount > 3 && posibleItemAddCount <= 3 && posibleRuneAddCount > 3) {
                    ServerData.slotConfirmDialog(gameObject, "joinExe", Lang.getString("CL01825"), stageNum, 3);
                } else {
                    joinExe();
                }
            } else {
                GameObject buyObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/staminaPurchasePrefab") as GameObject);
                buyObj.GetComponent<StaminaPurchaseManager>().init(this.gameObject);
                if (ServerData.isTapjoyOn) {
                    TapjoyUnityManager.showPlacement("NotEnoughStamina");
                }
            }
        } else {
            ServerData.showToast(Lang.getString("CL00559"), false);
        }
    }

    [SkipRename]
    void starinfo()
    {
        ServerData.stageStarConditionDialog(starConditionModel);
    }

    [SkipRename]
    void joinExe()
    {
        if (isOpen) {
            if (!ServerData.isAutoStage || (ServerData.isAutoStage && repeatGold <= ServerData.gold)) {
                if (!clickEvent) {
                    clickEvent = true;
                    ServerData.ServerLoading();
                    GameObject teamdialogObj = NGUITools.AddChild(GameObject.Find("TeamDialogPanel"), ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject);
                    teamdialogObj.transform.localPosition = new Vector3(0, -810, 0);
                    teamdialog = teamdialogObj.GetComponent<TeamDialog>();
                    teamdialog.stageInit(this.stageNum);
                    teamdialog.init(this.gameObject, "STAGE", 0, true);
                    ServerData.nextTutorial(this.gameObject.name);
                    StartCoroutine(delayButton());
                }
            } else {
                ServerData.showToast(Lang.getString("CL00110"), false);
            }
        } else {
            ServerData.showToast(Lang.getString("CL00559"), false);
        }
    }

    /// <summary>
    /// Allows join to open a team dialog again two seconds after the last one.
    /// </summary>
    IEnumerator delayButton()
    {
        yield return new WaitForSeconds(2f);
        clickEvent = false;
    }

    [SkipRename]
    void activeParentCallback()
    {
        clickEvent = false;
        worldMapParent.gameObject.SetActive(true);
        for (int i = 0, childCount = this.transform.childCount; i < childCount; i++) {
            GameObject childObject = this.transform.GetChild(i).gameObject;
            if (activatedObjNameList.Contains(childObject.name)) {
                childObject.SetActive(true);
            }
        }
        activatedObjNameList.Clear();
    }

    [SkipRename]
    void deActiveParentCallback()
    {
        for (int i = 0, childCount = this.transform.childCount; i < childCount; i++) {
            GameObject childObject = this.transform.GetChild(i).gameObject;
            if (childObject.activeInHierarchy) {
                activatedObjNameList.Add(childObject.name);
                childObject.SetActive(false);
            }
        }
    }

    [SkipRename]
    public void close()
    {
        if (TutorialManager.tutorialmanager != null) {
            TutorialManager.tutorialmanager.deleteTutorialFunc();
        }
        if (worldMapParent != null && Input.touchCount > 0) {
            worldMapParent.startPos = Input.touches[0].position;
            worldMapParent.isSwipe = true;
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// NGUI sends OnClick when this object's own collider is tapped, so tapping the backdrop closes
    /// the dialog.
    /// </summary>
    void OnClick()
    {
        close();
    }

    [SkipRename]
    void clear5()
    {
        if (isOpen) {
            if (rank < 3) {
                ServerData.UserNotifyDialog(Lang.getString("CL00561"));
            } else if (clearticket < 5) {
                ServerData.showToast(Lang.getString("CL00562"), false);
            } else if (ServerData.isGoldUp && goldupCount < 5 || ServerData.isItemUp && itemupCount < 5 || ServerData.isUnitUp && unitupCount < 5) {
                ServerData.showToast(Lang.getString("CL01307"), false);
            } else if (ServerData.stamina < this.stamina) {
                ServerData.ConfirmDialog(gameObject, "gotoStaminaShop", Lang.getString("CL01270"));
            } else {
                forceClear5();
            }
            if (ServerData.isTapjoyOn) {
                TapjoyUnityManager.showPlacement("UseTicketClick");
            }
        } else {
            ServerData.showToast(Lang.getString("CL00559"), false);
        }
    }

    [SkipRename]
    void forceClear5()
    {
        int posibleUnitAddCount = maxUnitCount - currentUnitCount;
        int posibleItemAddCount = currentMaxSlot - currentAcceCount;
        int posibleRuneAddCount = currentRuneMaxCount - currentRuneCount;

        if (posibleUnitAddCount > 3 && posibleItemAddCount > 3 && posibleRuneAddCount > 3) {
            forceClearExe5();
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount <= 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL02639"), stageNum, 1);
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount <= 3 && posibleRuneAddCount > 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL01826"), stageNum, 1);
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount > 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL02637"), stageNum, 1);
        } else if (posibleUnitAddCount > 3 && posibleItemAddCount <= 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL02638"), stageNum, 1);
        } else if (posibleUnitAddCount > 3 && posibleItemAddCount > 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL02636"), stageNum, 2);
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount > 3 && posibleRuneAddCount > 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL01824"), stageNum, 1);
        } else if (posibleUnitAddCount > 3 && posibleItemAddCount <= 3 && posibleRuneAddCount > 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe5", Lang.getString("CL01825"), stageNum, 3);
        } else {
            forceClearExe5();
        }
    }

    [SkipRename]
    void forceClearExe5()
    {
        ServerData.ServerLoading();

        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);

        hash.Add("clear", this.ticketUseCount);

        hash.Add("stage", this.requeststageNum);

        if (ServerData.isGoldUp) {
            hash.Add("isGoldUp", "isGoldUp");
        }

        if (ServerData.isItemUp) {
            hash.Add("isItemUp", "isItemUp");
        }

        if (ServerData.isUnitUp) {
            hash.Add("isUnitUp", "isUnitUp");
        }

        if (ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.STAGE_CLEAR)) {
            hash.Add("guidemission", ServerData.guideModel.id);
        }

        hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
        hash.Add("command", "clear");

        if (ServerData.serverType == CCNetworkType.TEST) {
            hash.Add("test", 1);
        }

        string postData = JsonWriter.Serialize(hash);

        if (Application.loadedLevelName.CompareTo("DevelopmentScene") == 0 && ServerData.serverType == CCNetworkType.TEST) {
            HttpRequest request = new HttpRequest(HttpUrlFactory.TESTSTAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        } else {
            HttpRequest request = new HttpRequest(HttpUrlFactory.STAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        }
    }


    [SkipRename]
    void clear1()
    {
        if (isOpen) {
            if (rank < 3) {
                ServerData.UserNotifyDialog(Lang.getString("CL00561"));
            } else if (clearticket < 1) {
                ServerData.showToast(Lang.getString("CL00562"), false);
            } else if (ServerData.stamina < this.stamina) {
                ServerData.ConfirmDialog(gameObject, "gotoStaminaShop", Lang.getString("CL01270"));
            } else {
                forceClear1();
            }
            if (ServerData.isTapjoyOn) {
                TapjoyUnityManager.showPlacement("UseTicketClick");
            }
        } else {
            ServerData.showToast(Lang.getString("CL00559"), false);
        }
    }

    [SkipRename]
    void forceClear1()
    {
        int posibleUnitAddCount = maxUnitCount - currentUnitCount;
        int posibleItemAddCount = currentMaxSlot - currentAcceCount;
        int posibleRuneAddCount = currentRuneMaxCount - currentRuneCount;

        if (posibleUnitAddCount > 3 && posibleItemAddCount > 3 && posibleRuneAddCount > 3) {
            forceClearExe1();
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount <= 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL02639"), stageNum, 1);
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount <= 3 && posibleRuneAddCount > 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL01826"), stageNum, 1);
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount > 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL02637"), stageNum, 1);
        } else if (posibleUnitAddCount > 3 && posibleItemAddCount <= 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL02638"), stageNum, 1);
        } else if (posibleUnitAddCount > 3 && posibleItemAddCount > 3 && posibleRuneAddCount <= 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL02636"), stageNum, 2);
        } else if (posibleUnitAddCount <= 3 && posibleItemAddCount > 3 && posibleRuneAddCount > 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL01824"), stageNum, 1);
        } else if (posibleUnitAddCount > 3 && posibleItemAddCount <= 3 && posibleRuneAddCount > 3) {
            ServerData.slotConfirmDialog(gameObject, "forceClearExe1", Lang.getString("CL01825"), stageNum, 3);
        } else {
            forceClearExe1();
        }
    }

    [SkipRename]
    void forceClearExe1()
    {
        ServerData.ServerLoading();

        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("clear", 1);
        hash.Add("stage", this.requeststageNum);

        if (ServerData.isGoldUp) {
            hash.Add("isGoldUp", "isGoldUp");
        }

        if (ServerData.isItemUp) {
            hash.Add("isItemUp", "isItemUp");
        }

        if (ServerData.isUnitUp) {
            hash.Add("isUnitUp", "isUnitUp");
        }

        hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
        hash.Add("command", "clear");

        if (ServerData.serverType == CCNetworkType.TEST) {
            hash.Add("test", 1);
        }

        string postData = JsonWriter.Serialize(hash);

        if (Application.loadedLevelName.CompareTo("DevelopmentScene") == 0 && ServerData.serverType == CCNetworkType.TEST) {
            HttpRequest request = new HttpRequest(HttpUrlFactory.TESTSTAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        } else {
            HttpRequest request = new HttpRequest(HttpUrlFactory.STAGELOAD, gameObject, postData, 1, 0, "ServerConnect");
            StartCoroutine(request.send());
        }
    }

    [SkipRename]
    void gotoStaminaShop()
    {
        ServerData.beforeUiObject = this.gameObject;
        GameObject shopdialog = null;
        shopdialog = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject);
        ShopDialog sd = shopdialog.GetComponent<ShopDialog>();
        sd.initbuy("stamina", null);
    }

    [SkipRename]
    void goldUpClicked()
    {
        if (!ServerData.getHotTimeModel("gold").isOn) {
            if (ServerData.isGoldUp) {
                goldUpSelectObj.SetActive(false);
                ServerData.isGoldUp = false;
                setDescLabel("gold", ServerData.isGoldUp);
            } else {
                if (goldupCount > 0) {
                    goldUpSelectObj.SetActive(true);
                    ServerData.isGoldUp = true;
                    setDescLabel("gold", ServerData.isGoldUp);
                } else {
                    ServerData.showToast(Lang.getString("CL01233"), false);
                    itemTextLabel.text = Lang.getString("CL01235");
                }
            }
        } else {
            ServerData.showToast(Lang.getString("CL01606"), false);
        }

    }

    [SkipRename]
    void itemUpClicked()
    {
        if (!ServerData.getHotTimeModel("fragment").isOn) {
            if (ServerData.isItemUp) {
                itemUpSelectObj.SetActive(false);
                ServerData.isItemUp = false;
                setDescLabel("item", ServerData.isItemUp);
            } else {
                if (itemupCount > 0) {
                    itemUpSelectObj.SetActive(true);
                    ServerData.isItemUp = true;
                    setDescLabel("item", ServerData.isItemUp);
                } else {
                    ServerData.showToast(Lang.getString("CL01233"), false);
                    itemTextLabel.text = Lang.getString("CL01237");
                }
            }
        } else {
            ServerData.showToast(Lang.getString("CL01606"), false);
        }
    }

    [SkipRename]
    void unitUpClicked()
    {
        if (ServerData.isUnitUp) {
            unitUpSelectObj.SetActive(false);
            ServerData.isUnitUp = false;
            setDescLabel("unit", ServerData.isUnitUp);
        } else {
            if (unitupCount > 0) {
                unitUpSelectObj.SetActive(true);
                ServerData.isUnitUp = true;
                setDescLabel("unit", ServerData.isUnitUp);
            } else {
                ServerData.showToast(Lang.getString("CL01233"), false);
                itemTextLabel.text = Lang.getString("CL01236");
            }
        }
    }

    /// <summary>
    /// Keeps the last two selected boost types. For example, selecting gold then item gives current
    /// "item" and previous "gold". Deselecting item restores "gold" and drops the previous one.
    /// Deselecting gold then leaves no current type.
    /// </summary>
    void setDescLabel(string type, bool select)
    {
        if (select) {
            this.bType = this.cType;
            this.cType = type;
        } else {
            this.cType = this.bType;
            this.bType = null;
        }

        // With no current type, the text follows the first flag still set in the order gold, item,
        // unit, or falls back to the default text.
        if (this.cType == null || this.cType.Length < 1) {
            if (ServerData.isGoldUp) {
                itemTextLabel.text = Lang.getString("CL01235");
            } else if (ServerData.isItemUp) {
                itemTextLabel.text = Lang.getString("CL01237");
            } else if (ServerData.isUnitUp) {
                itemTextLabel.text = Lang.getString("CL01236");
            } else {
                itemTextLabel.text = Lang.getString("CL01234");
            }
        } else if (this.cType.CompareTo("gold") == 0) {
            itemTextLabel.text = Lang.getString("CL01235");
        } else if (this.cType.CompareTo("item") == 0) {
            itemTextLabel.text = Lang.getString("CL01237");
        } else if (this.cType.CompareTo("unit") == 0) {
            itemTextLabel.text = Lang.getString("CL01236");
        }
    }

    [SkipRename]
    void requestok_stagecheck(bool isMercenery)
    {
        if (stamina <= ServerData.stamina) {
            ServerData.stageLoadedData = null;
            ServerData.ServerLoading();

            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);

            hash.Add("stage", this.requeststageNum);

            if (ServerData.isGoldUp) {
                hash.Add("isGoldUp", "isGoldUp");
            }

            if (ServerData.isItemUp) {
                hash.Add("isItemUp", "isItemUp");
            }

            if (ServerData.isUnitUp) {
                hash.Add("isUnitUp", "isUnitUp");
            }

            if (isMercenery) {//mercenary
                hash.Add("isMercenery", "isMercenery");
            }
            EVNEREN.CommonExtension.SetCCPrefInt(this, "RequestStage", this.requeststageNum);
            hash.Add("stagenum", this.requeststageNum);

            if (ServerData.isAutoStage) {
                hash.Add("isAutoStage", "isAutoStage");
            }
            hash.Add("command", "load");

            string postData = JsonWriter.Serialize(hash);

            if (Application.loadedLevelName.CompareTo("DevelopmentScene") == 0 && ServerData.serverType == CCNetworkType.TEST) {
                HttpRequest request = new HttpRequest(HttpUrlFactory.TESTSTAGE, gameObject, postData, 1, 0, "ServerConnect");
                StartCoroutine(request.send());
            } else {
                HttpRequest request = new HttpRequest(HttpUrlFactory.STAGE, gameObject, postData, 1, 0, "ServerConnect");
                StartCoroutine(request.send());
            }
        } else {
            ServerData.ServerLoadingDelete();
            teamdialog.close();
            if (ServerData.cash >= 5) {
                GameObject buyObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/staminaPurchasePrefab") as GameObject);
            } else {
                ServerData.rubyPurchaseDialog(this.gameObject);
            }
        }
    }

    [SkipRename]
    void cashClicked()
    {
        GameObject inerfaceObj = GameObject.Find("Interface");
        if (inerfaceObj != null) {
            InterfaceManager im = inerfaceObj.GetComponent<InterfaceManager>();
            if (im != null) {
                im.stageCashClicked(this.gameObject);
                ServerData.addBeforeUiObject(this.gameObject);
            }
        }
    }

    [SkipRename]
    void staminaClicked()
    {
        GameObject inerfaceObj = GameObject.Find("Interface");
        if (inerfaceObj != null) {
            InterfaceManager im = inerfaceObj.GetComponent<InterfaceManager>();
            if (im != null) {
                im.stageStaminaClicked(this.gameObject);
                ServerData.addBeforeUiObject(this.gameObject);
            }
        }
    }

    [SkipRename]
    void goldClicked()
    {
        GameObject inerfaceObj = GameObject.Find("Interface");
        if (inerfaceObj != null) {
            InterfaceManager im = inerfaceObj.GetComponent<InterfaceManager>();
            if (im != null) {
                im.goldClicked(this.gameObject);
                ServerData.addBeforeUiObject(this.gameObject);
            }
        }
    }
}
