/*
 * Runs the continuous-login reward dialog, from the server request through to closing. Awake shows
 * the loading indicator and caches widgets, and Start sends the "load" request. Every server reply
 * comes back through ServerConnect, whose name is passed to HttpRequest, and is dispatched on its
 * "command" field. A successful load sets the weekly claim flags, builds the row of day items, and
 * fills in the weekly reward picture and texts. It then either plays the appear animation or
 * closes the dialog. The contract button asks for the first claimable weekly reward. Closing
 * either sends an attendance check, when a TownLoader object exists, or destroys the dialog at
 * once.
 */
using System;
using System.Collections;

using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using HTTPREQUEST;
using JsonFx.Json;

using EVNEREN;

public class ContinuousLoginRewardDialog : MonoBehaviour
{
    private GameObject itemPanelObj;
    private GameObject posterObj;
    private Transform mainTran;

    private UISprite rewardUnitSprite;
    private UILabel unitTitleNameFont;
    private UILabel unitNameLabel;
    private UILabel posterLabel;
    private UISprite star5Img;
    private UISprite rewardUnitSprite2;
    private UILabel unitTitleNameFont2;
    private UILabel unitNameLabel2;
    private UILabel posterLabel2;
    private UISprite star5Img2;
    private UILabel rewardDescLabel;
    private GameObject firstOnObj;
    private GameObject secondOnObj;
    private GameObject firstRewardDescObj;
    private GameObject contractEffectObj;

    private GameObject weeksContractButton1;
    private GameObject weeksDescButton1;
    private GameObject weeksCompleteButton1;

    private UILabel labelTitle;
    private UILabel labelEndRewardTitle;

    /// <summary>
    /// Only one of these two roots is active at a time, chosen by the CurrentEventType setter.
    /// </summary>
    private Transform objectRootUnitReward = null;
    private Transform objectRootReturnReward = null;

    /// <summary>
    /// Set to true from the load reply when the server reports that the 7/14/21-day reward can be
    /// claimed. A successful getunit reply clears the matching flag.
    /// </summary>
    private bool has7Reward = false;
    private bool has14Reward = false;
    private bool has21Reward = false;

    /// <summary>
    /// Already-claimed flags from the load reply, set again locally when a getunit reply confirms a
    /// claim.
    /// </summary>
    private bool rewarded7 = false;
    private bool rewarded14 = false;
    private bool rewarded21 = false;
    /// <summary>
    /// Tracks which tab the poster is slid to, so each tab click only acts when it would switch
    /// tabs.
    /// </summary>
    private bool isFirstOn = true;
    private ContinuousLoginRewardItem weeksRewardItem;
    private UISprite rewardImage;

    /// <summary>
    /// Event type from the load reply. 0 shows the unit reward root and 1 shows the return reward
    /// root.
    /// </summary>
    private int currentType;
    private int currentContinueDay;

    private UnitBaseStatModel firstUnitModel;
    private UnitBaseStatModel secondUnitModel;

    private bool isContinueLogin;

    /// <summary>
    /// Holds the inverse of isCallFromUser from init. It decides whether a load reply with no
    /// reward today closes the dialog instead of showing it.
    /// </summary>
    private bool isShowCompleteEffect = false;

    /// <summary>
    /// The loading indicator started here is removed when the first server reply reaches
    /// ServerConnect. delayAppear removes it again before the dialog scales in.
    /// </summary>
    void Awake()
    {
        ServerData.ServerLoading();
        
        Transform tran = transform;

        mainTran = tran.FindChild("MainPanel");

        Transform labelTran = mainTran.FindChild("LabelPanel");

        labelTitle = labelTran.FindChild("Title").GetComponent<UILabel>();

        objectRootUnitReward = mainTran.FindChild("MainBGButton").FindChild("UnitReward");
        objectRootReturnReward = mainTran.FindChild("MainBGButton").FindChild("ReturnReward");

        labelEndRewardTitle = objectRootReturnReward.FindChild("Label").GetComponent<UILabel>();
        

        contractEffectObj = transform.FindChild("effect").gameObject;

        itemPanelObj = mainTran.FindChild("itemPanel").gameObject;

        firstOnObj = mainTran.FindChild("ButtonPanel").FindChild("FirstButton").FindChild("On").gameObject;
        secondOnObj = mainTran.FindChild("ButtonPanel").FindChild("SecondButton").FindChild("On").gameObject;
        rewardDescLabel = labelTran.FindChild("firstrewarddesc").GetComponent<UILabel>();


        weeksContractButton1 = mainTran.FindChild("ButtonPanel").FindChild("Weeks1").FindChild("RewardButton").gameObject;
        weeksDescButton1 = mainTran.FindChild("ButtonPanel").FindChild("Weeks1").FindChild("defaultButton").gameObject;
        weeksCompleteButton1 = mainTran.FindChild("ButtonPanel").FindChild("Weeks1").FindChild("completeButton").gameObject;

        rewardImage = mainTran.FindChild("MainBGButton/UnitReward/RewardUnit").GetComponent<UISprite>();
      
    }

    /// <summary>
    /// The load request goes out from Start. The values set by init are only read when its reply is
    /// handled, so init has to be called before that reply arrives.
    /// </summary>
    void Start()
    {
        requestContinuousLoginLoad();

        firstUnitModel = ServerData.unitidGrade2UnitBaseStatModelHash["C00214"] as UnitBaseStatModel;
        secondUnitModel = ServerData.unitidGrade2UnitBaseStatModelHash["C00214"] as UnitBaseStatModel;
    }

    /// <summary>
    /// Caller-supplied mode flags. A user-opened dialog (isCallFromUser true) is always shown after
    /// loading. Otherwise it is shown only if the server reports a reward today or isContinueLogin
    /// is true.
    /// </summary>
    public void init(bool isCallFromUser, bool isContinueLogin)
    {
        isShowCompleteEffect = !isCallFromUser;
        this.isContinueLogin = isContinueLogin;
    }

    private void setButtonEffectOn(bool isOn)
    {
        if (isOn)
        {
            contractEffectObj.SetActive(true);
        }
        else
        {
            contractEffectObj.SetActive(false);
        }
    }

    /// <summary>
    /// Write-only: sets the title and which reward root is visible. A value of 1 shows the return
    /// reward root and 0 shows the unit root. Any other value, such as 2, hides both roots and uses
    /// the non-1 title.
    /// </summary>
    public int CurrentEventType
    {
        set
        {
            labelTitle.text = (value == 1) ? CommonExtension.Translate("CL02112") : CommonExtension.Translate("CL00007");

            objectRootUnitReward.gameObject.SetActive(value == 0);
            objectRootReturnReward.gameObject.SetActive(value == 1);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void firstOnClicked()
    {
        if (!isFirstOn)
        {
            iTween.Stop(posterObj);
            StartCoroutine(firstDelay());
        }
    }

    /// <summary>
    /// Waits one frame after iTween.Stop before changing the flag and starting the 0.3-second slide
    /// back to local x 0.
    /// </summary>
    IEnumerator firstDelay()
    {
        yield return null;
        isFirstOn = true;
        iTween.MoveTo(posterObj, iTween.Hash("x", 0, "time", 0.3f, "islocal", true));
    }

    [Beebyte.Obfuscator.SkipRename]
    void secondOnClicked()
    {
        if (isFirstOn)
        {
            iTween.Stop(posterObj);
            StartCoroutine(secondDelay());
        }
    }
    
    /// <summary>
    /// Slides the poster to local x -490 over 0.5 seconds, one frame after the previous tween was
    /// stopped.
    /// </summary>
    IEnumerator secondDelay()
    {
        yield return null;
        isFirstOn = false;
        iTween.MoveTo(posterObj, iTween.Hash("x", -490, "time", 0.5f, "islocal", true));
    }

    /// <summary>
    /// Waits two frames before removing the loading indicator and playing the scale-up, so the item
    /// row built in the same frame is in place first.
    /// </summary>
    IEnumerator delayAppear()
    {
        yield return null;
        yield return null;
        ServerData.ServerLoadingDelete();
        DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
    }

    [Beebyte.Obfuscator.SkipRename]
    void contractClicked()
    {
        if (has7Reward)
        {
            requestContinuousLoginUnitReward("7day");
        }
        else if (has14Reward)
        {
            requestContinuousLoginUnitReward("14day");
        }
        else if (has21Reward)
        {
            requestContinuousLoginUnitReward("21day");
        }
        else
        {
            ServerData.showToast(Lang.getString("CL00373"), false);
        }
    }

    /// <summary>
    /// Asks the attendance endpoint for a "rewardCheck". The reply is handled in ServerConnect,
    /// which destroys this dialog. Unlike the continuous-login requests, the body carries no
    /// connectvalue.
    /// </summary>
    void eventAttendance()
    {
        ServerData.ServerLoading();
        Hashtable ht = new Hashtable();
        ht.Add("lang", ServerData.lang);
        ht.Add("svr", ServerData.svr);
        ht.Add("platform", ServerData.platform);
        ht.Add("uid", ServerData.uid);
        ht.Add("command", "rewardCheck");

        string json = JsonWriter.Serialize(ht);
        HttpRequest req = new HttpRequest(HttpUrlFactory.EVENT_ATTENDANCE, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    [Beebyte.Obfuscator.SkipRename]
    void closeClicked()
    {
        GameObject obj = GameObject.Find("TownLoader");

        if (obj != null)
        {
            eventAttendance();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void close()
    {
        closeClicked();
    }

    /// <summary>
    /// Activates exactly one of the three weekly buttons in every branch: complete, contract or
    /// description. On continue-day 0, any claimed tier shows the complete button even if another
    /// tier is claimable. For example, rewarded7 with has14Reward still shows complete. On any
    /// other day the claimed flags are ignored, and the contract button shows whenever a tier is
    /// claimable.
    /// </summary>
    void refreshRewarded()
    {
        if (currentContinueDay == 0)
        {
            if ((rewarded7) || (rewarded14) || (rewarded21))
            {
                weeksContractButton1.SetActive(false);
                weeksDescButton1.SetActive(false);
                weeksCompleteButton1.SetActive(true);
            }
            else
            {
                if (has7Reward || has14Reward || has21Reward)
                {
                    weeksContractButton1.SetActive(true);
                    weeksDescButton1.SetActive(false);
                    weeksCompleteButton1.SetActive(false);
                }
                else
                {
                    weeksContractButton1.SetActive(false);
                    weeksDescButton1.SetActive(true);
                    weeksCompleteButton1.SetActive(false);
                }
            }

        }
        else
        {
            if (has7Reward || has14Reward || has21Reward)
            {
                weeksContractButton1.SetActive(true);
                weeksDescButton1.SetActive(false);
                weeksCompleteButton1.SetActive(false);
            }
            else
            {
                weeksContractButton1.SetActive(false);
                weeksDescButton1.SetActive(true);
                weeksCompleteButton1.SetActive(false);
            }
        }
    }

    /// <summary>
    /// After 0.5 seconds, turns the contract effect on if any weekly tier is claimable and off
    /// otherwise.
    /// </summary>
    IEnumerator delayEnableEffect()
    {
        yield return new WaitForSeconds(0.5f);
        setButtonEffectOn(has7Reward || has14Reward || has21Reward);
    }

    /// <summary>
    /// Builds LOGINDATA from each array element, reading only day, item1 and count1; the other item
    /// fields stay null and the counts stay 0. It then orders them by ascending day with a repeated
    /// minimum search, O(n²). For example, days [3, 1, 2] become [1, 2, 3]. An empty array gives an
    /// empty list.
    /// </summary>
    BetterList<LOGINDATA> sortList(JArray totalArray , int current)
    {
        BetterList<LOGINDATA> listA = new BetterList<LOGINDATA>();
        BetterList<LOGINDATA> orderList = new BetterList<LOGINDATA>();
        
        for (int i = 0; i < totalArray.Count; i++) 
        {
            LOGINDATA data = new LOGINDATA();
            JToken result = totalArray[i];
            data.day = result.Value<int>("day");
            data.item1 = result.Value<string>("item1");
            data.count1 = result.Value<int>("count1");
            listA.Add(data);
        }

        while (listA.size > 0)
        {
            int min_idx = 0;
            // The int.MaxValue starting point guarantees the first element is taken as the
            // minimum. The strict < keeps the earlier of two equal days first.
            int min_day = int.MaxValue;

            for (int i = 0; i < listA.size; ++i)
            {
                if (listA[i].day < min_day)
                {
                    min_day = listA[i].day;
                    min_idx = i;
                }
            }

            orderList.Add(listA[min_idx]);
            listA.RemoveAt(min_idx);
        }

        return orderList;
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(String text)
    {
        ServerData.ServerLoadingDelete();
        
        String command = null;

        JToken jsonToken = JsonConvert.DeserializeObject<JToken>(text);

        if (jsonToken.Value<String>("command") != null)
        {
            command = jsonToken.Value<String>("command");
        }

        switch (command)
        {
            case "load":
                if (jsonToken.Value<String>("result").CompareTo("success") == 0)
                {
                    currentContinueDay = jsonToken.Value<int>("continueday");
                    currentType = jsonToken.Value<int>("type");
                    // The server sends these flags as integers, and only 1 counts as true.
                    has7Reward = jsonToken.Value<int>("canget7reward") == 1;
                    has14Reward = jsonToken.Value<int>("canget14reward") == 1;
                    has21Reward = jsonToken.Value<int>("canget21reward") == 1;
                    rewarded7 = jsonToken.Value<int>("rewarded7") == 1;
                    rewarded14 = jsonToken.Value<int>("rewarded14") == 1;
                    rewarded21 = jsonToken.Value<int>("rewarded21") == 1;

                    CurrentEventType = currentType;
                    String weeks1reward = jsonToken.Value<String>("weeks1reward");
                    String weeks2reward = jsonToken.Value<String>("weeks2reward");
                    String weeks3reward = jsonToken.Value<String>("weeks3reward");

                    LOGINDATA weeksData = new LOGINDATA();

                    // Picks the weekly reward tier to present. Week 1 is chosen while neither the
                    // 14-day nor the 21-day reward is claimable or claimed. Week 2 is chosen once
                    // the 7-day reward is claimed and the 21-day reward is neither claimable nor
                    // claimed. Anything else gives week 3. For example, rewarded7 with has14Reward
                    // true fails the first test and passes the second, giving week 2.
                    if (!has14Reward && !rewarded14 && !has21Reward && !rewarded21)
                    {
                        weeksData.item1 = weeks1reward;
                        weeksData.week = 1;
                    }
                    else if (rewarded7 && !has21Reward && !rewarded21)
                    {
                        weeksData.item1 = weeks2reward;
                        weeksData.week = 2;
                    }
                    else
                    {
                        weeksData.item1 = weeks3reward;
                        weeksData.week = 3;
                    }

                    bool showCheck;
                    // True only on continue-day 7 when the chosen week's reward is already
                    // claimed. The row items are then given 8 as the current day, so every day
                    // below 8 is drawn as complete.
                    if (currentContinueDay == 7 && (weeksData.week == 1 && rewarded7 || weeksData.week == 2 && rewarded14 || weeksData.week == 3 && rewarded21))
                    {
                        showCheck = true;
                    }
                    else
                    {
                        showCheck = false;
                    }

                    JArray totalArray = jsonToken.Value<JArray>("totalreward");
                    BetterList<LOGINDATA> orderedList = sortList(totalArray, currentContinueDay);
                    // Item i is placed at x = -475 + 120·i, y -100; for example, the seventh item
                    // (i = 6) sits at x 245.
                    float itemWidth = 120.0f;
                    float item_start_x = -475.0f;

                    for (int i = 0; i < orderedList.size; ++i)
                    {
                        // Each item is instantiated under itemPanelObj from the prefab and set up
                        // with the sorted day data.
                        GameObject rewardItem = NGUITools.AddChild(itemPanelObj, ResourceFactory.Load("prefabs/Retention/loginRewardItem") as GameObject) as GameObject;
                        rewardItem.GetComponent<ContinuousLoginRewardItem>().init(orderedList[i], this, showCheck ? 8 : currentContinueDay, isShowCompleteEffect);
                        rewardItem.transform.localPosition = new Vector3(item_start_x + itemWidth * i, -100, 0);
                    }

                    // Day 8 is the value ContinuousLoginRewardItem.init treats as a weekly entry,
                    // labelled with the week number instead of a day.
                    weeksData.day = 8;
                    weeksData.count1 = 1;

                    refreshRewarded();

                    String name = null;
                    bool isUnit = false;
                    String unitId = String.Empty;

                    // IDs starting with "C", other than "CLEAR_TICKET", are units or costumes; an
                    // ID containing "S" is looked up in the costume list. Every other ID is
                    // treated as an item and must be present in the item model table.
                    if (weeksData.item1.StartsWith("C") && weeksData.item1.CompareTo("CLEAR_TICKET") != 0)
                    {
                        if (!weeksData.item1.Contains("S"))
                        {
                            Hashtable hash1 = ServerData.unitidGrade2UnitBaseStatModelHash;

                            foreach (object key in hash1.Keys)
                            {
                                Debug.Log(" ==> Key:" + key.ToString());
                            }

                            Hashtable hash = ServerData.itemId2BaseItemModelHash;

                            foreach (object key in hash.Keys)
                            {
                                Debug.Log(" ==> Key ItemBase:" + key.ToString());
                            }

                            // The ID must be a key in the unit table; a missing key gives null
                            // here and the unitName access below throws. The grade is the ID's
                            // last character, so an ID ending in 3 gives grade 3.
                            UnitBaseStatModel unitBaseModel = ServerData.unitidGrade2UnitBaseStatModelHash[weeksData.item1] as UnitBaseStatModel;
                            String grade = weeksData.item1.Substring(weeksData.item1.Length - 1);

                            name = LangFormatString.formatString(Lang.getString("CL01248"), new String[] { grade }) + " " + Lang.getString(unitBaseModel.unitName);
                            unitId = weeksData.item1;
                            isUnit = true;
                        }
                        else
                        {
                            // The loop does not stop at a match, so the last matching costume
                            // wins. With no match, name stays null and unitId stays empty.
                            for (int i = 0; i < ServerData.costumeList.size; ++i)
                            {
                                if (ServerData.costumeList[i].costume_id.Equals(weeksData.item1))
                                {
                                    name = Lang.getString(ServerData.costumeList[i].shopName);
                                    unitId = ServerData.costumeList[i].unit_id;
                                }
                            }
                        }
                    }
                    else
                    {
                        BaseItemModel itemModel = ServerData.itemId2BaseItemModelHash[weeksData.item1] as BaseItemModel;
                        name = Lang.getString(itemModel.itemName);
                    }

                    // For units, unitId equals the reward ID, so both branches pick the atlas from
                    // the reward ID. In every case the sprite name is the reward ID itself.
                    if (isUnit)
                    {
                        rewardImage.atlas = ServerData.changeStringToAtlas(unitId);
                        rewardImage.spriteName = weeksData.item1;
                    }
                    else
                    {
                        rewardImage.atlas = ServerData.changeStringToAtlas(weeksData.item1);
                        rewardImage.spriteName = weeksData.item1;
                    }

                    // The period text is the localized format filled with 7.
                    String reardMsg = LangFormatString.formatString(Lang.getString("CL02182"), new String[] { "7" });

                    // A non-zero event type describes the weekly reward by period and name; type 0
                    // uses a single fixed localized description.
                    if (currentType != 0)
                    {
                        rewardDescLabel.textThrow = LangFormatString.formatString(Lang.getString("CL02113"), new String[] { reardMsg, name });
                    }
                    else 
                    {
                        rewardDescLabel.text = Lang.getString("CL00508");
                    }

                    labelEndRewardTitle.textThrow = name;


                    String rewardid = Lang.getString("CL01318");
                    rewardid = LangFormatString.formatString(rewardid, new String[] { jsonToken.Value<String>("rewardid") });


                    // The dialog is shown if the server reports a reward today, if it was opened
                    // by the user, or if it is a continue-login showing. Any other load reply
                    // closes it.
                    if (jsonToken.Value<int>("todayreward") == 1 || !isShowCompleteEffect || isContinueLogin)
                    {
                        if (jsonToken.Value<int>("todayreward") == 1)
                        {
                            StartCoroutine(delayShowRewardToast());
                        }

                        // Resets the dialog to its parent's origin before the scale-up animation
                        // plays.
                        transform.localPosition = Vector3.zero;
                        StartCoroutine(delayAppear());
                    }
                    else 
                    {
                        close();
                    }
                }
                else
                {
                    // On a failed load, the server message is shown if present and the dialog
                    // closes. Closing may itself send the attendance request.
                    String msg = jsonToken.Value<String>("msg");

                    if (msg != null)
                    {
                        ServerData.showToast(msg, false);
                    }

                    close();
                }
                break;
            case "getunit":
                // Only the first tier reported as granted, in the order 7, 14, 21, is moved from
                // claimable to claimed. The buttons are then refreshed and the global
                // continue-login state is cleared. The contract effect is left as it is.
                if (jsonToken.Value<String>("result").CompareTo("success") == 0)
                {
                    if (jsonToken.Value<int>("get7reward") == 1)
                    {
                        rewarded7 = true;
                        has7Reward = false;
                    }
                    else if (jsonToken.Value<int>("get14reward") == 1)
                    {
                        rewarded14 = true;
                        has14Reward = false;
                    }
                    else if (jsonToken.Value<int>("get21reward") == 1)
                    {
                        rewarded21 = true;
                        has21Reward = false;
                    }

                    String rewardid = Lang.getString("CL01318");
                    rewardid = LangFormatString.formatString(rewardid, new String[] { jsonToken.Value<String>("rewardid") });

                    refreshRewarded();

                    ServerData.isContinueLogin = false;
                    ServerData.refreshAllIndicator();
                }
                else
                {
                    String msg = jsonToken.Value<String>("msg");

                    if (msg != null)
                    {
                        ServerData.showToast(msg, false);
                    }
                }
                break;
            case "rewardCheck":
                // The attendance list is forwarded only when isReward is true and a TownLoader
                // exists. The dialog is destroyed in every case.
                bool isReward = jsonToken.Value<bool>("isReward");

                if (isReward)
                {
                    GameObject townLoaderObj = GameObject.Find("TownLoader");

                    if (townLoaderObj != null)
                    {
                        townLoaderObj.GetComponent<TownLoader>().eventAttendance(jsonToken.Value<JArray>("list"));
                    }
                }

                Destroy(gameObject);
                break;
            case "event_not_exist":
                Destroy(gameObject);
                break;
            default:
                // Any unrecognised command only removes the loading indicator again and leaves the
                // dialog open.
                ServerData.ServerLoadingDelete();
                break;
        }
    }

    /// <summary>
    /// Shows the reward toast two seconds after a load reply reports a reward today. The toast
    /// never appears if the dialog is destroyed before then, since its coroutine stops.
    /// </summary>
    IEnumerator delayShowRewardToast()
    {
        yield return new WaitForSeconds(2.0f);
        ServerData.showToast(Lang.getString("CL00298"), false);
    }

    /// <summary>
    /// Shows the loading indicator, then posts the session fields with command "load". The reply is
    /// routed to ServerConnect on this object.
    /// </summary>
    private void requestContinuousLoginLoad()
    {

        ServerData.ServerLoading();

        Hashtable ht = new Hashtable();
        ht.Add("lang", ServerData.lang);
        ht.Add("svr", ServerData.svr);
        ht.Add("platform", ServerData.platform);
        ht.Add("uid", ServerData.uid);
        ht.Add("connectvalue", ServerData.connectValue);
        ht.Add("command", "load");


        string json = JsonWriter.Serialize(ht);
        HttpRequest req = new HttpRequest(HttpUrlFactory.CONTINUOUS_LOGIN, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    /// <summary>
    /// Asks for the weekly reward tier named by type ("7day", "14day" or "21day"). Unlike the load
    /// request, it does not show the loading indicator, and its reply arrives as the "getunit"
    /// command.
    /// </summary>
    private void requestContinuousLoginUnitReward(String type)
    {
        Hashtable ht = new Hashtable();
        ht.Add("lang", ServerData.lang);
        ht.Add("svr", ServerData.svr);
        ht.Add("platform", ServerData.platform);
        ht.Add("uid", ServerData.uid);
        ht.Add("connectvalue", ServerData.connectValue);
        ht.Add("rewardType", type);
        ht.Add("command", "getunit");

        string json = JsonWriter.Serialize(ht);
        HttpRequest req = new HttpRequest(HttpUrlFactory.CONTINUOUS_LOGIN, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    /// <summary>
    /// Value type, so every init call gets its own copy. Day 8 marks the weekly entry, for which
    /// week holds 1 to 3.
    /// </summary>
    public struct LOGINDATA
    {
        public int day;
        public int week;
        public String item1;
        public String item2;
        public String item3;
        public int count1;
        public int count2;
        public int count3;
    };
}
