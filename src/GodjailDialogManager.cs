/*
 * Runs a fifteen-stage map dialog with normal and hard modes, using state sent by a server. Start
 * sends a "load" command, and ServerConnect turns the JSON reply into a dictionary of stage
 * models, a current stage number, a difficulty and one of two map pages. initMapObj builds the map
 * prefab and its eight stage buttons; it must run before refreshCurrentMap, which reads those
 * buttons and the dictionary together. Reset and reward requests come back through the same
 * callback, and short timed flags block repeated clicks. The map only appears once the opening
 * slide-in of the buttons has been launched.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using NPA;
using Beebyte.Obfuscator;

/*-----------------------------------------------------------------------------------
[GodJailDialogManager]
나우스 유적지 다이얼로그 매니져
-----------------------------------------------------------------------------------*/

public class GodJailDialogManager : MonoBehaviour {

    //오브젝트
    private GameObject addPanelObj;
    /// <summary>
    /// The map prefab created under the add panel; it is replaced on every load and reset, so every
    /// reference taken from it below is refreshed at the same time.
    /// </summary>
    private GameObject mapObj;
    /// <summary>
    /// Gets this dialog through init; it shows the reset counter and the difficulty button state.
    /// </summary>
    private GodJailMapManager mapManager;

    private GameObject leftButtonObj;
    private GameObject rightButtonObj;
    private GameObject closeButtonObj;

    private GameObject titleObj;
    private UILabel titleLabel;

    private GameObject helpButtonObj;

    //hottime
    private GameObject hotTimeObj;

    public int myPvpScore = 0;
    public int myPvpTier = 0;
    public int myPvpRank = 0;
    public int myPvpMark = 0;

    //변수
    public int selectedStageNum = 0;
    public int clearedMaxStageNum = 0;
    /// <summary>
    /// Resets left out of a fixed two, as sent by the server; 0 makes the reset button show a toast
    /// instead of a popup.
    /// </summary>
    private int resetRemainCount = 0;

    /// <summary>
    /// Used until the load reply supplies "resetprice"; the notice handler also compares a
    /// corrected price against 150 to decide whether to show the hot time button.
    /// </summary>
    private int resetPrice = 150; //리셋 가격

    /// <summary>
    /// Stage models keyed by the stage number as a string, e.g. "7" for normal stage 7 and "107"
    /// for hard stage 7. It is rebuilt from the server list on each load and reset, and read with
    /// the indexer, which throws if a stage is absent.
    /// </summary>
    private Dictionary<string, GodJailMapItemModel> stagenum2MapItemModelHash;

    /// <summary>
    /// The highest stage cleared in each mode as reported by the server; zero means nothing has
    /// been cleared in that mode.
    /// </summary>
    private int normalClearMaxStageNum = 0;
    private int difficultClearMaxStageNum = 0;

    /// <summary>
    /// The next stage to play: 1–15 in normal, 101–115 in hard, or one past the last (16 or 116)
    /// when the server's maximum is already 15.
    /// </summary>
    private int currentStageNum = 0;
    /// <summary>
    /// 0 for normal, 1 for hard; refreshCurrentMap adds 100 to stage numbers when this is 1.
    /// </summary>
    private int currentDifficulty = 0;
    /// <summary>
    /// Map page: 0 shows stages 1–7 and 1 shows stages 8–15 of the current difficulty.
    /// </summary>
    private int currentMapIndex = 0;

    //맵버튼 배치
    private Vector3[] stageButtonPosArray = new Vector3[15]{
        new Vector3(-480f, -70f, 0f),
        new Vector3(-325f, -160f, 0f),
        new Vector3(-130f, -195f, 0f),
        new Vector3(-155f, 20f, 0f),
        new Vector3(15f, 95f, 0f),
        new Vector3(210f, 30f, 0f),
        new Vector3(290f, 210f, 0f),
        new Vector3(-465f, -160f, 0f),
        new Vector3(-305f, -20f, 0f),
        new Vector3(-130f, -225f, 0f),
        new Vector3(-110f, -60f, 0f),
        new Vector3(-140f, 110f, 0f),
        new Vector3(50f, 10f, 0f),
        new Vector3(305f, 40f, 0f),
        new Vector3(400f, 160f, 0f)
    };

    //맵스프라이트
    private UISprite mapBgSprite;
    private UISprite mapFogSprite;

    private GameObject fogPanelObj;

    //아이템매니져
    private GodJailMapItemManager itemManager1;
    private GodJailMapItemManager itemManager2;
    private GodJailMapItemManager itemManager3;
    private GodJailMapItemManager itemManager4;
    private GodJailMapItemManager itemManager5;
    private GodJailMapItemManager itemManager6;
    private GodJailMapItemManager itemManager7;
    /// <summary>
    /// The eighth button is used only on page 1, which holds eight stages; page 0 holds seven.
    /// </summary>
    private GodJailMapItemManager itemManager8;

    private SkeletonAnimation backgroundAni;

    /// <summary>
    /// Polled every 0.1 s by delayShowMap and delayShowDifficutyDialog; it is set right after the
    /// slide-in tweens start, not when they end.
    /// </summary>
    private bool isStartAniComplete = false; //시작에니메이션 완료여부
    /// <summary>
    /// A shared click lock for the help, difficulty and reset buttons; delayReleaseButtonLock
    /// releases it 0.2 s later, and every server reply also clears it.
    /// </summary>
    private bool isButtonClicked = false; //버튼 눌림여부
    /// <summary>
    /// Set for 0.2 s by registerRewarding each time a reward request goes out.
    /// </summary>
    private bool isRewarding = false; //보상요청여부
    /// <summary>
    /// Held between startBoxOpenAni and finishBoxOpenAniCallback; together with isRewarding it
    /// makes IsRewarding report true.
    /// </summary>
    private bool isOpeningBoxAni = false; 

    /// <summary>
    /// Read from the "ishottime" flag in the load reply.
    /// </summary>
    private bool isHotTime = false;

    /// <summary>
    /// The button whose reward request is in flight; the "reward" reply is passed to it, so a
    /// second request before the reply replaces the receiver.
    /// </summary>
    private GodJailMapItemManager currentRewardingItem = null;


    //==================================================================================//
    // 일반함수
    //==================================================================================//
    void Awake() {
        // These child paths must match the dialog prefab; if a child is missing, FindChild returns
        // null and the .gameObject access throws.
        addPanelObj = transform.FindChild("AddPanel").gameObject;

        leftButtonObj = transform.FindChild("ButtonPanel/LeftArrowButton").gameObject;
        rightButtonObj = transform.FindChild("ButtonPanel/RightArrowButton").gameObject;
        closeButtonObj = transform.FindChild("ButtonPanel/CloseButton").gameObject;
        helpButtonObj = transform.FindChild("ButtonPanel/HelpButton").gameObject;
        hotTimeObj = transform.FindChild("ButtonPanel/hotTimeButton").gameObject;

        titleObj = transform.FindChild("LabelPanel").gameObject;
        titleLabel = transform.FindChild("LabelPanel/WayLabel").GetComponent<UILabel>();

        backgroundAni = transform.FindChild("godjailBackground").GetComponent<SkeletonAnimation>();
    }

    void Start() {
        // Created before the first request so the reply handler has a dictionary to fill.
        stagenum2MapItemModelHash = new Dictionary<string, GodJailMapItemModel>();

        requestLoad();

        // Plays the two background clips back to back on track 0; delayShowButtons slides the
        // buttons in two seconds later.
        backgroundAni.state.SetAnimation(0, "animation1", false);
        backgroundAni.state.AddAnimation(0, "animation2", false, 0f);

        // Runs alongside the load request. The map can only appear after both the reply and this
        // coroutine's flag are in place, because delayShowMap is started by the reply and waits
        // for the flag.
        StartCoroutine(delayShowButtons());
    }

    //보상 채택중이냐
    public bool IsRewarding() {
        // True while a reward request is inside its 0.2 s lock or a box opening animation is
        // running.
        return isRewarding || isOpeningBoxAni;
    }

    public void startBoxOpenAni() {
        isOpeningBoxAni = true;
    }

    public void finishBoxOpenAniCallback() {
        isOpeningBoxAni = false;
    }

    /// <summary>
    /// After a reward popup closes, scans the fifteen stages of the current difficulty (1–15 or
    /// 101–115) for any model still flagged with a reward; if none remain, it spawns the clear
    /// effect.
    /// </summary>
    public void boxRewardPopupFinishCallback() {

        //노말모드는 15까지
        bool hasRewardRemain = false;

        // Only the range of the active difficulty is checked, and each key in that range must
        // exist in the dictionary.
        if (currentDifficulty == 0) {
            for (int stageNum = 1; stageNum <= 15; stageNum++) {
                GodJailMapItemModel model = stagenum2MapItemModelHash[stageNum.ToString()];
                if (model.hasReward > 0) {
                    hasRewardRemain = true;
                    break;
                }
            }
        }
        else {
            if (!hasRewardRemain) {
                for (int stageNum = 101; stageNum <= 115; stageNum++) {
                    GodJailMapItemModel model = stagenum2MapItemModelHash[stageNum.ToString()];
                    if (model.hasReward > 0) {
                        hasRewardRemain = true;
                        break;
                    }
                }
            }
        }

        if (!hasRewardRemain) {
            GameObject effectPrefab = ResourceFactory.Load("prefabs/GodjailDialog/godjailcleareffect") as GameObject;
            GameObject effectObj = NGUITools.AddChild(addPanelObj, effectPrefab);
            // The effect object is removed after four seconds.
            Destroy(effectObj, 4f);
        }
    }

    /// <summary>
    /// Blocks further reward requests for 0.2 s; the release runs on its own coroutine so the
    /// caller returns at once.
    /// </summary>
    private void registerRewarding() {
        isRewarding = true;
        StartCoroutine(delayReleaseRewardButtonLock());
    }

    private IEnumerator delayReleaseRewardButtonLock() {
        yield return new WaitForSeconds(0.2f);
        isRewarding = false;
    }

    /// <summary>
    /// Waits two seconds for the background intro, then slides the side buttons to local x -605,
    /// 605, -595 and 590 and the title to y 0, each over 0.6 s.
    /// </summary>
    private IEnumerator delayShowButtons() {

        yield return new WaitForSeconds(2f);

        iTween.MoveTo(leftButtonObj, iTween.Hash(
            "x", -605,
            "islocal", true,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeOutCirc
        ));

        iTween.MoveTo(rightButtonObj, iTween.Hash(
            "x", 605,
            "islocal", true,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeOutCirc
        ));

        iTween.MoveTo(closeButtonObj, iTween.Hash(
            "x", -595,
            "islocal", true,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeOutCirc
        ));

        iTween.MoveTo(helpButtonObj, iTween.Hash(
            "x", 590,
            "islocal", true,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeOutCirc
        ));

        iTween.MoveTo(titleObj, iTween.Hash(
            "y", 0,
            "islocal", true,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeOutCirc
        ));

        // Set without waiting for the 0.6 s tweens, so the map can start scaling in while the
        // buttons are still moving.
        isStartAniComplete = true;
    }

    //보스맵 생성
    private void initMapObj() {
        
        // Called again on every reset, so the previous map is destroyed first and only one map
        // sits under the add panel.
        if (mapObj != null) {
            Destroy(mapObj);
            mapObj = null;
        }

        GameObject mapPrefab = ResourceFactory.Load("prefabs/GodjailDialog/godjailMapPrefab") as GameObject;
        mapObj = NGUITools.AddChild(addPanelObj, mapPrefab);
        // The map starts tiny and far to the right (x 2000), so it stays out of view until
        // delayShowMap moves it to the centre and scales it to full size.
        mapObj.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        mapObj.transform.localPosition = new Vector3(2000f, 0f, 0f);

        mapManager = mapObj.GetComponent<GodJailMapManager>();
        // Hands this dialog to the map so its reset and difficulty controls can call back here.
        mapManager.init(this);

        mapBgSprite = mapObj.transform.FindChild("SpriteBG/godjailmap").GetComponent<UISprite>();

        fogPanelObj = mapObj.transform.FindChild("FogPanel").gameObject;
        mapFogSprite = mapObj.transform.FindChild("FogPanel/fog").GetComponent<UISprite>();

        // The eight buttons serve both pages; refreshCurrentMap re-inits and moves them whenever
        // the page or the difficulty changes.
        itemManager1 = mapObj.transform.FindChild("MapPanel/button1").GetComponent<GodJailMapItemManager>();
        itemManager2 = mapObj.transform.FindChild("MapPanel/button2").GetComponent<GodJailMapItemManager>();
        itemManager3 = mapObj.transform.FindChild("MapPanel/button3").GetComponent<GodJailMapItemManager>();
        itemManager4 = mapObj.transform.FindChild("MapPanel/button4").GetComponent<GodJailMapItemManager>();
        itemManager5 = mapObj.transform.FindChild("MapPanel/button5").GetComponent<GodJailMapItemManager>();
        itemManager6 = mapObj.transform.FindChild("MapPanel/button6").GetComponent<GodJailMapItemManager>();
        itemManager7 = mapObj.transform.FindChild("MapPanel/button7").GetComponent<GodJailMapItemManager>();
        itemManager8 = mapObj.transform.FindChild("MapPanel/button8").GetComponent<GodJailMapItemManager>();
    }

    //보스맵 나타내기
    private IEnumerator delayShowMap() {
        // Polls until the intro has launched. On a reset the flag is already true, so the map
        // moves into place in the same frame the coroutine is started.
        while (!isStartAniComplete) {
            yield return new WaitForSeconds(0.1f);
        }

        mapObj.transform.localPosition = new Vector3(0f, 0f, 0f);

        // Grows from 0.1 to full scale in 0.5 s.
        iTween.ScaleTo(mapObj, iTween.Hash(
            "x", 1,
            "y", 1,
            "islocal", true,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutCirc
        ));
    }

    private IEnumerator delayShowDifficutyDialog() {
        while (!isStartAniComplete) {
            yield return new WaitForSeconds(0.1f);
        }

        showSelectDifficultyDialog();
    }

    /// <summary>
    /// A player who has cleared neither mode's first stage gets the difficulty picker; everyone
    /// else goes straight to the map.
    /// </summary>
    private void showDifficultyDialogOrMap() {
        if (isNeedShowDifficultySelectDialg()) {
            StartCoroutine(delayShowDifficutyDialog());
        }
        else {
            StartCoroutine(delayShowMap());
        }
    }

    //난이도 선택다이얼로그 보여줄건지
    private bool isNeedShowDifficultySelectDialg() {
        // Needs stages "1" and "101" in the loaded list. Returns true only when both are
        // uncleared, so a player with normal stage 1 cleared skips the picker.
        GodJailMapItemModel model = stagenum2MapItemModelHash["1"];  //노말첫판 안깼을때
        if (model.isClear == 0) {
            model = stagenum2MapItemModelHash["101"]; //하드첫판 안깼을때
            if (model.isClear == 0) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Spawns the picker under the add panel and hands it this dialog through init. No map is shown
    /// on this path until a select callback starts delayShowMap.
    /// </summary>
    private void showSelectDifficultyDialog() {
        GameObject rankPrefab = ResourceFactory.Load("prefabs/GodjailDialog/godjailModeSelectPrefab") as GameObject;
        GameObject selectDialogObj = NGUITools.AddChild(addPanelObj, rankPrefab);
        GodJailDifficultSelectDialog dialogManager = selectDialogObj.GetComponent<GodJailDifficultSelectDialog>();

        dialogManager.init(this);
    }

    [SkipRename]
    private void hottimeClicked() {
        // Unlike the other requests, this one shows no loading overlay.
        requestHottimeUrl();
    }

    //==================================================================================//
    // 서버
    //==================================================================================//
    [SkipRename]
    private void requestLoad() {
        // Shows the loading overlay; ServerConnect removes it when any reply arrives.
        ServerData.ServerLoading();

        // Each request carries the same identity fields plus a "command". The reply's "command"
        // picks the branch in ServerConnect, and "notice" or "error" can come back instead.
        Hashtable info = new Hashtable();
        info.Add("lang", ServerData.lang);
        info.Add("svr", ServerData.svr);
        info.Add("platform", ServerData.platform);
        info.Add("uid", ServerData.uid);
        info.Add("connectvalue", ServerData.connectValue);
        info.Add("command", "load");
        string json = JsonFx.Json.JsonWriter.Serialize(info);

        // The request is given this object and the method name "ServerConnect" to receive the
        // reply text.
        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GODJAIL, gameObject, json,
            (int)HTTPREQUEST.RequestType.POST, 0, "ServerConnect");

        StartCoroutine(request.send());
    }

    /// <summary>
    /// Sends the remaining count and the price the client holds. A "notice" reply with pricewrong
    /// set carries a corrected price and count, and ServerConnect stores them.
    /// </summary>
    private void requestReset() {

        ServerData.ServerLoading();

        Hashtable info = new Hashtable();
        info.Add("lang", ServerData.lang);
        info.Add("svr", ServerData.svr);
        info.Add("platform", ServerData.platform);
        info.Add("uid", ServerData.uid);
        info.Add("connectvalue", ServerData.connectValue);
        info.Add("remain", resetRemainCount);
        info.Add("rubyprice", resetPrice);
        info.Add("command", "reset");
        string json = JsonFx.Json.JsonWriter.Serialize(info);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GODJAIL, gameObject, json,
            (int)HTTPREQUEST.RequestType.POST, 0, "ServerConnect");

        StartCoroutine(request.send());
    }

    /// <summary>
    /// Locks reward clicks, shows the loading overlay and remembers the button, so that the
    /// "reward" branch can hand the reply back to it.
    /// </summary>
    public void requestReward(int stageNum , GodJailMapItemManager item) {
        registerRewarding();

        ServerData.ServerLoading();

        currentRewardingItem = item;

        Hashtable info = new Hashtable();
        info.Add("lang", ServerData.lang);
        info.Add("svr", ServerData.svr);
        info.Add("platform", ServerData.platform);
        info.Add("uid", ServerData.uid);
        info.Add("stagenum", stageNum);
        info.Add("connectvalue", ServerData.connectValue);
        info.Add("command", "reward");
        string json = JsonFx.Json.JsonWriter.Serialize(info);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GODJAIL, gameObject, json,
            (int)HTTPREQUEST.RequestType.POST, 0, "ServerConnect");

        StartCoroutine(request.send());
    }

    /// <summary>
    /// Goes to the hot time service instead of the map service, and sends the server number in
    /// place of connectvalue.
    /// </summary>
    private void requestHottimeUrl() {
        Hashtable info = new Hashtable();
        info.Add("lang", ServerData.lang);
        info.Add("svr", ServerData.svr);
        info.Add("platform", ServerData.platform);
        info.Add("uid", ServerData.uid);
        info.Add("server", ServerData.serverNum);
        info.Add("command", "loadhottime");
        string json = JsonFx.Json.JsonWriter.Serialize(info);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.HOTTIMEURL, gameObject, json,
            (int)HTTPREQUEST.RequestType.POST, 0, "ServerConnect");

        StartCoroutine(request.send());
    }

    [SkipRename]
    private void ServerConnect(string text) {
        // Any reply, including a notice or an error, releases the click lock and removes the
        // loading overlay before its command is handled.
        isButtonClicked = false;
        ServerData.ServerLoadingDelete();

        string command = null;
        // Parses the whole reply as a JToken; each branch reads its fields by name with Value<T>.
        Newtonsoft.Json.Linq.JToken token = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
        command = token.Value<string>("command");

        switch (command) {
            case "load" :
                // Must run before setResetCount and refreshCurrentMap below, because it assigns
                // mapManager and the button managers they use.
                initMapObj();

                resetPrice = token.Value<Int32>("resetprice");
                myPvpScore = token.Value<Int32>("score");
                myPvpTier = token.Value<Int32>("tier");
                myPvpMark = token.Value<Int32>("mark");
                ServerData.godJailRecoverNormalHp = token.Value<float>("recovernormalhp");
                ServerData.godJailRecoverNormalMp = token.Value<float>("recovernormalmp");
                ServerData.godJailRecoverDifficultHp = token.Value<float>("recoverdifficulthp");
                ServerData.godJailRecoverDifficultMp = token.Value<float>("recoverdifficultmp");
                normalClearMaxStageNum = token.Value<Int32>("normalmax");
                difficultClearMaxStageNum = token.Value<Int32>("difficultmax");

                Newtonsoft.Json.Linq.JArray itemList = token.Value<Newtonsoft.Json.Linq.JArray>("list");

                resetRemainCount = token.Value<Int32>("resetremain");
                // Shown as remaining over a fixed two, e.g. "1/2".
                mapManager.setResetCount(resetRemainCount + "/" + 2);

                // Derives the next stage, with normal progress taking priority over hard. For
                // example, normalmax 5 gives 6; normalmax 0 with difficultmax 3 gives 103 and then
                // 104; both at 0 give 1.
                if (normalClearMaxStageNum > 0) {
                    currentStageNum = normalClearMaxStageNum;
                }
                else if (difficultClearMaxStageNum > 0) {
                    currentStageNum = 100 + difficultClearMaxStageNum;
                }

                if (currentStageNum == 0) { //1스테이지 부터 깰수 있음
                    currentStageNum = 1;
                }
                else {
                    currentStageNum++;
                }

                isHotTime = (token.Value<Int32>("ishottime") == 1);

                ServerData.godjailCurrentStageNum = currentStageNum;

                // The title shows the stage within its mode, e.g. 104 as "(4/15)"; a finished mode
                // (16 or 116) is capped at "(15/15)".
                if (currentStageNum > 100) {
                    if (currentStageNum > 115) {
                        titleLabel.text = Lang.getString("CL02661") + " (15/15)";
                    }
                    else {
                        titleLabel.text = Lang.getString("CL02661") +
                            " (" + (currentStageNum - 100).ToString() + "/15)";
                    }
                }
                else {
                    if (currentStageNum > 15) {
                        titleLabel.text = Lang.getString("CL02661") + " (15/15)";
                    }
                    else {
                        titleLabel.text = Lang.getString("CL02661") + " (" + currentStageNum + "/15)";
                    }
                }

                // Rebuilt from scratch; Add throws if the list repeats a stage number.
                stagenum2MapItemModelHash.Clear();

                for (int i = 0; i < itemList.Count; i++) {
                    GodJailMapItemModel itemModel = new GodJailMapItemModel();
                    itemModel.init(itemList[i]);
                    stagenum2MapItemModelHash.Add(itemModel.stageNum.ToString(), itemModel);
                }

                // This call only starts coroutines that wait for the intro flag. On first load,
                // the difficulty and page set below are therefore in place before anything is
                // shown.
                showDifficultyDialogOrMap();

                // Stage numbers above 100 mean hard mode.
                if (currentStageNum > 100) {
                    currentDifficulty = 1;
                    mapManager.setDifficutyButton(true);
                }
                else {
                    currentDifficulty = 0;
                    mapManager.setDifficutyButton(false);
                }

                // Page 1 starts at stage 8 (or 108); for example, 110 gives page 1 and 5 gives
                // page 0.
                if (currentDifficulty == 1) {
                    if (currentStageNum < 108) {
                        currentMapIndex = 0;
                    }
                    else {
                        currentMapIndex = 1;
                    }
                }
                else {
                    if (currentStageNum < 8) {
                        currentMapIndex = 0;
                    }
                    else {
                        currentMapIndex = 1;
                    }
                }


                // Shows or hides the hot time button from the same flag stored in isHotTime.
                if (token.Value<Int32>("ishottime") == 1) {
                    hotTimeObj.SetActive(true);
                }
                else {
                    hotTimeObj.SetActive(false);
                }
                
                refreshCurrentMap();
                break;
            case "reset" :
                // Stores 0 under the "godjailhelp" preference and saves it immediately.
                PlayerPrefs.SetInt("godjailhelp", 0);
                PlayerPrefs.Save();

                // Builds a fresh map, discarding the old one and its buttons.
                initMapObj();

                // Cleared first so the derivation below starts from zero, as on the first load.
                currentStageNum = 0;

                // The ruby balance in the reply replaces the local cash, and the currency display
                // is refreshed.
                int ruby = token.Value<Int32>("ruby");
                ServerData.cash = ruby;
                ServerData.refreshGoldNCash();

                myPvpScore = token.Value<Int32>("score");
                
                normalClearMaxStageNum = token.Value<Int32>("normalmax");
                difficultClearMaxStageNum = token.Value<Int32>("difficultmax");

                itemList = token.Value<Newtonsoft.Json.Linq.JArray>("list");

                resetRemainCount = token.Value<Int32>("resetremain");
                mapManager.setResetCount(resetRemainCount + "/" + 2);

                // Same derivation as in the load branch: normal progress first, then hard plus
                // 100, then one past the maximum.
                if (normalClearMaxStageNum > 0) {
                    currentStageNum = normalClearMaxStageNum;
                }
                else if (difficultClearMaxStageNum > 0) {
                    currentStageNum = 100 + difficultClearMaxStageNum;
                }

                if (currentStageNum == 0) { //1스테이지 부터 깰수 있음
                    currentStageNum = 1;
                }
                else {
                    currentStageNum++;
                }

                ServerData.godjailCurrentStageNum = currentStageNum;

                titleLabel.text = Lang.getString("CL02661") + " (" + currentStageNum + "/15)";

                stagenum2MapItemModelHash.Clear();

                for (int i = 0; i < itemList.Count; i++) {
                    GodJailMapItemModel itemModel = new GodJailMapItemModel();
                    itemModel.init(itemList[i]);
                    stagenum2MapItemModelHash.Add(itemModel.stageNum.ToString(), itemModel);
                }

                showDifficultyDialogOrMap();

                if (currentStageNum > 100) {
                    currentDifficulty = 1;
                    mapManager.setDifficutyButton(true);
                }
                else {
                    currentDifficulty = 0;
                    mapManager.setDifficutyButton(false);
                }

                if (currentDifficulty == 1) {
                    if (currentStageNum < 108) {
                        currentMapIndex = 0;
                    }
                    else {
                        currentMapIndex = 1;
                    }
                }
                else {
                    if (currentStageNum < 8) {
                        currentMapIndex = 0;
                    }
                    else {
                        currentMapIndex = 1;
                    }
                }

                refreshCurrentMap();
                break;
            case "reward":
                // Sets the new message flag and refreshes indicators before the remembered button
                // handles the reply.
                ServerData.newMessage = true;
                ServerData.refreshAllIndicator();

                // The reply goes to the button that requestReward remembered.
                currentRewardingItem.showBoxOpenCallback(token);
                break;
            case "loadhottime":
                string url = token.Value<string>("url");
                // The page opens only when the reply holds a non-empty URL.
                if (url != null && url != "") {
                    NPAccount.Instance.ShowWeb(string.Empty, url);
                    Debug.LogWarning("===hottime " + url);
                }
                break;
            case "notice" :
                ServerData.showToast(token.Value<string>("msg"), false);

                // With pricewrong set, the notice also carries the correct reset price and
                // remaining count. A price below 150 shows the hot time button; any other price
                // hides it.
                if (token.Value<Int32>("pricewrong") == 1) {
                    resetPrice = token.Value<Int32>("price");
                    if (resetPrice < 150) {
                        hotTimeObj.SetActive(true);
                    }
                    else {
                        hotTimeObj.SetActive(false);
                    }

                    resetRemainCount = token.Value<Int32>("resetremain");

                    mapManager.setResetCount(resetRemainCount + "/" + 2);
                }
                break;
            case "error":
                // An error shows its message and then closes the whole dialog.
                ServerData.showToast(token.Value<string>("msg"), false);

                close();
                break;
            default :
                break;
        }
    }
    //==================================================================================//
    // 함수
    //==================================================================================//
    [SkipRename]
    public void close() {
        // Runs as a coroutine so the fade can play before the dialog is destroyed.
        StartCoroutine(delayClose());
    }

    private IEnumerator delayClose() {

        // Starts the dialog fade and waits 0.15 s. It then calls fight on the InterfaceManager of
        // the "Interface" object if both exist, waits again, ends the fade and destroys this
        // dialog.
        ServerData.dialogFadeIn(true, true);
        yield return new WaitForSeconds(0.15f);

        GameObject tmp = GameObject.Find("Interface");
        if (tmp != null) {
            InterfaceManager townInterface = tmp.GetComponent<InterfaceManager>();
            if (townInterface != null) {
                townInterface.fight();
            }
        }

        yield return new WaitForSeconds(0.15f);
        ServerData.dialogFadeIn(false, true);
        Destroy(gameObject);
    }

    [SkipRename]
    void helpClicked() {
        // Help opens at most once per 0.2 s lock window; the help dialog is added under
        // "DialogPanel".
        if (!isButtonClicked) {
            isButtonClicked = true;

            GameObject prefab = ResourceFactory.Load("prefabs/HelpDialog/godjailHelpDialog") as GameObject;
            GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), prefab);

            StartCoroutine(delayReleaseButtonLock());
        }
    }

    [SkipRename]
    void leftClicked() {
        // Only pages 0 and 1 exist, so a press past either end does nothing.
        if (currentMapIndex > 0) {
            currentMapIndex--;
            refreshCurrentMap();
        }
    }

    [SkipRename]
    void rightClicked() {
        if (currentMapIndex < 1) {
            currentMapIndex++;
            refreshCurrentMap();
        }
    }

    /// <summary>
    /// The hard choice locks clicks, jumps to stage 101 on page 0 and then brings the map in;
    /// normalSelectCallback does the same with stage 1.
    /// </summary>
    public void difficultySelectCallback() {
        if (!isButtonClicked) {
            isButtonClicked = true;
            setDifficulty(true);
            StartCoroutine(delayReleaseButtonLock());
            StartCoroutine(delayShowMap());
        }
    }

    public void normalSelectCallback() {
        if (!isButtonClicked) {
            isButtonClicked = true;
            setDifficulty(false);
            StartCoroutine(delayReleaseButtonLock());
            StartCoroutine(delayShowMap());
        }
    }

    /// <summary>
    /// Points the player at the first stage of the chosen mode on page 0 and keeps
    /// ServerData.godjailCurrentStageNum in step. It then refreshes the buttons and switches the
    /// map's difficulty control.
    /// </summary>
    private void setDifficulty(bool isDiffilcult) {
        if (isDiffilcult) {
            currentDifficulty = 1;
            currentStageNum = 101;
            ServerData.godjailCurrentStageNum = currentStageNum;
            currentMapIndex = 0;
            refreshCurrentMap();
            mapManager.changeDifficultyButton(true);
        }
        else {
            currentDifficulty = 0;
            currentStageNum = 1;
            ServerData.godjailCurrentStageNum = currentStageNum;
            currentMapIndex = 0;
            refreshCurrentMap();
            mapManager.changeDifficultyButton(false);
        }
    }

    /// <summary>
    /// With two resets left the reset is free, and with one left it costs resetPrice. For example,
    /// one reset left, resetPrice 150 and cash 100 open the ruby purchase dialog instead of
    /// initialising the confirm popup.
    /// </summary>
    public void resetClickedCallback() {
        if (resetRemainCount > 0) {
            if (!isButtonClicked) {
                isButtonClicked = true;

                GameObject prefab = ResourceFactory.Load("prefabs/GodjailDialog/godjailRepeatPopup") as GameObject;
                GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), prefab);

                int priceNeed = 0;
                if (resetRemainCount == 1) {
                    priceNeed = resetPrice; //서버에서 받은 리셋 가격 적용
                }

                if (ServerData.cash >= priceNeed) {
                    // The confirm popup is given this object and the method name
                    // "resetConfirmedUsingRuby" to call back.
                    obj.GetComponent<GodJailResetConfirmDialog>().init(priceNeed.ToString(), gameObject, "resetConfirmedUsingRuby");
                } else {
                    ServerData.rubyPurchaseDialog(gameObject);
                }

                StartCoroutine(delayReleaseButtonLock());
            }
        }
        else {
            // With no resets left, only a toast is shown.
            ServerData.showToast(Lang.getString("CL02690"), false);
        }
    }

    [SkipRename]
    private void resetConfirmedUsingRuby() {

        // A reset is sent straight away unless some cleared stage still holds an unclaimed reward.
        // In that case a confirmation dialog must be accepted first, and it calls
        // resetRemainRewardConfirmCallback.
        bool canHaveReward = false;

        foreach(GodJailMapItemModel model in stagenum2MapItemModelHash.Values) {
            if ((model.isClear > 0) && (model.hasReward > 0)) {
                canHaveReward = true;
                break;
            }
        }

        if (!canHaveReward) {
            requestReset();
        }
        else {
            ServerData.ConfirmDialog(gameObject, "resetRemainRewardConfirmCallback",
                Lang.getString("CL02831"));
        }
    }

    [SkipRename]
    private void resetRemainRewardConfirmCallback() {
        requestReset();
    }

    /// <summary>
    /// Shared by the help, difficulty and reset buttons to release the click lock after 0.2 s.
    /// </summary>
    private IEnumerator delayReleaseButtonLock() {
        yield return new WaitForSeconds(0.2f);
        isButtonClicked = false;
    }

    /// <summary>
    /// Fills the eight buttons for the current page and difficulty, sets the page background and
    /// arrows, and chooses the fog from currentStageNum.
    /// </summary>
    private void refreshCurrentMap() {

        // Does nothing until initMapObj has assigned the buttons, and does nothing for any page
        // outside 0–1.
        if (currentMapIndex >= 0 && currentMapIndex <= 1 && itemManager1 != null) {

            // Page 0 starts at stage 1 and position 0; page 1 starts at stage 8 and position 7.
            // For example, hard page 1 begins with key "108".
            int stageNum = (currentMapIndex * 7) + 1;
            int currentButtonPosIndex = (currentMapIndex * 7);

            if (currentDifficulty == 1) {
                stageNum += 100;
            }

            itemManager1.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager1.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            itemManager2.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager2.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            itemManager3.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager3.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            itemManager4.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager4.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            itemManager5.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager5.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            itemManager6.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager6.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            itemManager7.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
            itemManager7.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];

            // After seven buttons the position index is 7 on page 0 and 14 on page 1. Only page 1
            // therefore shows the eighth button, at position 14, for stage 15 or 115.
            if (currentButtonPosIndex >= 13) {
                itemManager8.gameObject.SetActive(true);
                itemManager8.init(stagenum2MapItemModelHash[(stageNum++).ToString()], this);
                itemManager8.transform.localPosition = stageButtonPosArray[currentButtonPosIndex++];
            }
            else {
                itemManager8.gameObject.SetActive(false);
            }

            // Hides the arrow that would leave the two-page range and picks the background for the
            // page.
            switch (currentMapIndex) {
                case 0:
                    leftButtonObj.SetActive(false);
                    rightButtonObj.SetActive(true);
                    mapBgSprite.spriteName = "godjailmap1";
                    break;
                case 1:
                    leftButtonObj.SetActive(true);
                    rightButtonObj.SetActive(false);
                    mapBgSprite.spriteName = "godjailmap2";
                    break;
            }

            // Fog lifts in steps as currentStageNum advances. Normal page 0: stage 3 or 4 gives
            // fog2, and stage 7 or beyond gives 4. Page 1: stage 7 or below gives fog0, and stage
            // 10 gives fog2; hard mode uses the same steps plus 100.
            int fogIndex = 0;

            if (currentDifficulty == 1) {
                if (currentMapIndex == 0) {
                    if (currentStageNum <= 102) {
                        fogIndex = 1;
                    }
                    else if (currentStageNum <= 104) {
                        fogIndex = 2;
                    }
                    else if (currentStageNum <= 106) {
                        fogIndex = 3;
                    }
                    else {
                        fogIndex = 4;
                    }
                }
                else {
                    if (currentStageNum <= 107) {
                        fogIndex = 0;
                    }
                    else if (currentStageNum <= 109) {
                        fogIndex = 1;
                    }
                    else if (currentStageNum <= 111) {
                        fogIndex = 2;
                    }
                    else if (currentStageNum <= 113) {
                        fogIndex = 3;
                    }
                    else {
                        fogIndex = 4;
                    }
                }
            }
            else {
                if (currentMapIndex == 0) {
                    if (currentStageNum <= 2) {
                        fogIndex = 1;
                    }
                    else if (currentStageNum <= 4) {
                        fogIndex = 2;
                    }
                    else if (currentStageNum <= 6) {
                        fogIndex = 3;
                    }
                    else {
                        fogIndex = 4;
                    }
                }
                else {
                    if (currentStageNum <= 7) {
                        fogIndex = 0;
                    }
                    else if (currentStageNum <= 9) {
                        fogIndex = 1;
                    }
                    else if (currentStageNum <= 11) {
                        fogIndex = 2;
                    }
                    else if (currentStageNum <= 13) {
                        fogIndex = 3;
                    }
                    else {
                        fogIndex = 4;
                    }
                }
            }

            // On the DEV3 server type the fog panel is hidden whatever the stage.
            if (ServerData.serverType == ServerData.SERVER_TYPE.DEV3) {
                fogPanelObj.SetActive(false);
            }
            else {
                switch (fogIndex) {
                    case 0:
                        fogPanelObj.SetActive(true);
                        mapFogSprite.spriteName = "fog0";
                        break;
                    case 1:
                        fogPanelObj.SetActive(true);
                        mapFogSprite.spriteName = "fog1";
                        break;
                    case 2:
                        fogPanelObj.SetActive(true);
                        mapFogSprite.spriteName = "fog2";
                        break;
                    case 3:
                        fogPanelObj.SetActive(true);
                        mapFogSprite.spriteName = "fog3";
                        break;
                    case 4:
                        // Index 4 means the whole page is revealed, so the fog panel is hidden
                        // instead of given a sprite.
                        fogPanelObj.SetActive(false);

                        break;
                    default:
                        break;
                }
            }
        }
    }
}
