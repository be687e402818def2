/*
 * Runs a five-tab shop dialog (GOLD, HONOR, ADVENTURE, GUILD, GODJAIL) that talks mainly to the
 * BLACKMARKET endpoint. init highlights the starting tab, parks the dialog 800 units below its
 * rest position and sends an allLoad request. Every request is a JSON POST that passes this
 * GameObject and the handler name ServerConnect, which switches on the reply's command field. The
 * allLoad reply is cached in result, and tab clicks redraw from that cache through delayChangeList
 * without a new server call. delayChangeList creates one add-panel prefab per tab group on first
 * use, and its first run after init starts appearDialogTween, which slides the dialog into view.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;

[global::Beebyte.Obfuscator.Skip]
public class BlackMarketDialog : MonoBehaviour
{

    /// <summary>
    /// Set when the dialog is opened from an NPC. When it is null, init fades in the dialog's own
    /// background and close skips returnDialog.
    /// </summary>
    private NpcDialog npcParent;

    /// <summary>
    /// These balances are overwritten from each buy or guildbuy reply. The honor and adventure
    /// coins are read as int and widened into these Int64 properties.
    /// </summary>
    public System.Int64 mygold { get; set; }
    public System.Int64 myHonor { get; set; }
    public System.Int64 myAdvCoin { get; set; }

    public string type { get; set; }

    /// <summary>
    /// Both prices are read again at the start of every delayChangeList call, so they follow
    /// whichever reply was drawn last, cached allLoad or fresh load.
    /// </summary>
    public int refreshPrice { get; set; }
    public int refreshPrice2 { get; set; }

    private Transform myTrans;

    private Transform addPanelTrans;

    /// <summary>
    /// labelChangeNum cycles 1, 2, 3, 1 and advances each time labelChangeTime counts down from 4
    /// seconds in Update.
    /// </summary>
    private int labelChangeNum = 1;
    private float labelChangeTime = 4;

    private UIPanel alphaGridPanel;
    private UIPanel alphaButtonPanel;

    private UILabel goldLabel;
    private UILabel honorLabel;
    private UILabel adventureLabel;
    private UILabel guildLabel;
    private UILabel godjailLabel;

    /// <summary>
    /// Colour of the selected tab label, about RGB (246, 207, 100) out of 255 at full alpha.
    /// Unselected labels are plain white.
    /// </summary>
    private Color activeColor = new Color(0.9647059f, 0.8117647f, 0.39215687f);
    private Color inactiveColor = new Color(1f, 1f, 1f, 1f);

    private GameObject aniObj;

    string npcName;

    /// <summary>
    /// Cleared by init and set by the first delayChangeList run, so the slide-in plays once per
    /// init and later list changes only fade the panel.
    /// </summary>
    bool isFirstTweenDone;

    Transform goldButton;

    Transform honorButton;

    Transform advenButton;

    Transform guildButton;

    Transform godjailButton;

    /// <summary>
    /// Badge objects for the three tabs whose refresh flags live in ServerData. The guild and
    /// godjail badges are switched off in Awake and have no field.
    /// </summary>
    GameObject goldButtonNew;

    GameObject honorButtonNew;

    GameObject advenButtonNew;


    /// <summary>
    /// Last allLoad reply, reused by every tab click. Load replies are drawn but not stored here.
    /// </summary>
    JToken result;

    /// <summary>
    /// flowStart turns on at the first allLoad reply. flowTime then counts seconds since the most
    /// recent allLoad reply, because each one resets it to 0.
    /// </summary>
    bool flowStart;

    float flowTime;

    public float FlowTime
    {
        get
        {
            return flowTime;
        }
    }

    void Awake()
    {
        // Caches the child hierarchy by exact name. A renamed child in the prefab makes the
        // .gameObject or GetComponent access here fail at creation.
        this.myTrans = this.transform;

        this.background = this.myTrans.FindChild("background").gameObject;
        aniObj = myTrans.FindChild("anim").gameObject;

        addPanelTrans = myTrans.FindChild("AddPanel");
        tutorialPrefab = myTrans.FindChild("tutorialPrefab").gameObject;
        pointer = myTrans.FindChild("pointer").gameObject;
        Transform tapButton = this.transform.FindChild("TapButton");
        goldButton = tapButton.FindChild("GoldButton");
        goldButtonNew = goldButton.FindChild("newAnim").gameObject;
        this.goldLabel = goldButton.FindChild("Label").GetComponent<UILabel>();
        honorButton = tapButton.FindChild("HonorButton");
        honorButtonNew = honorButton.FindChild("newAnim").gameObject;
        this.honorLabel = honorButton.FindChild("Label").GetComponent<UILabel>();
        advenButton = tapButton.FindChild("AdvenButton");
        advenButtonNew = advenButton.FindChild("newAnim").gameObject;
        this.adventureLabel = advenButton.FindChild("Label").GetComponent<UILabel>();
        guildButton = tapButton.FindChild("GuildButton");
        this.guildLabel = guildButton.FindChild("Label").GetComponent<UILabel>();
        // The guild and godjail badges are hidden once here; showDialog manages only the other
        // three.
        guildButton.FindChild("newAnim").gameObject.SetActive(false);
        godjailButton = tapButton.FindChild("GodjailButton");
        this.godjailLabel = godjailButton.FindChild("Label").GetComponent<UILabel>();
        godjailButton.FindChild("newAnim").gameObject.SetActive(false);

        // Only four tab captions are set from Lang keys; the godjail label keeps the prefab's
        // text.
        this.goldLabel.text = Lang.getString("CL00493");
        this.honorLabel.text = Lang.getString("CL01489");
        this.adventureLabel.text = Lang.getString("CL01044");
        this.guildLabel.text = Lang.getString("CL01970");

        // Keeps FlowTime at zero until the first allLoad reply arrives.
        flowStart = false;

        // When the server flag enables Tapjoy, a placement is shown each time a dialog is created.
        if (ServerData.isTapjoyOn)
        {
            TapjoyUnityManager.showPlacement("ClickMonoShop");        
        }
    }

    /// <summary>
    /// Called from appearDialogTween on the first list display. It plays the NPC voice only when
    /// ServerData.lang equals 7 and registers this dialog as an interface object. It then copies
    /// the three ServerData refresh flags onto the badges and clears the flags. For example,
    /// goldRefresh true turns goldButtonNew on and is then reset to false, so the badge shows once
    /// per refresh.
    /// </summary>
    void showDialog()
    {

        if (ServerData.lang == 7)
        {
            ServerData.playUnitStoppableSound(gameObject, (AudioClip)ResourceFactory.Load("sound/voice/mono_npc_trade"), 1f);
        }
        ServerData.setCharacterInfoPanel(true);
        ServerData.addInterfaceFunc(gameObject);

        if (ServerData.advRefresh)
        {
            advenButtonNew.SetActive(true);

        }
        else
        {
            advenButtonNew.SetActive(false);
        }

        if (ServerData.goldRefresh)
        {
            goldButtonNew.SetActive(true);
        }
        else
        {
            goldButtonNew.SetActive(false);
        }

        if (ServerData.honorRefresh)
        {
            honorButtonNew.SetActive(true);
        }
        else
        {
            honorButtonNew.SetActive(false);
        }
        ServerData.goldRefresh = false;
        ServerData.honorRefresh = false;

        ServerData.advRefresh = false;



    }

    GameObject background;

    /// <summary>
    /// Must run after Awake, because it uses the cached buttons and labels. A tab is highlighted
    /// only when firstType matches its name exactly. A value that matches no tab leaves all five
    /// off, while delayChangeList still falls back to the gold panel. The allLoad reply then drives
    /// the first list, the badges and the slide-in.
    /// </summary>
    public void init(NpcDialog npcParent, string npcName, string firstType="GOLD")
    {
        isFirstTweenDone = false;
        this.npcParent = npcParent;
        this.npcName = npcName;
        this.type = firstType;

        bool isGold = type.CompareTo("GOLD") == 0;
        bool isHonor = type.CompareTo("HONOR") == 0;
        bool isAdventure = type.CompareTo("ADVENTURE") == 0;
        bool isGuild = type.CompareTo("GUILD") == 0;
        bool isGodjail = type.CompareTo("GODJAIL") == 0;
        this.goldLabel.color = isGold ? activeColor : inactiveColor;
        this.honorLabel.color = isHonor ? activeColor : inactiveColor;
        this.adventureLabel.color = isAdventure ? activeColor : inactiveColor;
        this.guildLabel.color = isGuild ? activeColor : inactiveColor;
        this.godjailLabel.color = isGodjail ? activeColor : inactiveColor;

        goldButton.FindChild("tap_on").gameObject.SetActive(isGold);
        goldButton.FindChild("tap_off").gameObject.SetActive(!isGold);
        honorButton.FindChild("tap_on").gameObject.SetActive(isHonor);
        honorButton.FindChild("tap_off").gameObject.SetActive(!isHonor);
        advenButton.FindChild("tap_on").gameObject.SetActive(isAdventure);
        advenButton.FindChild("tap_off").gameObject.SetActive(!isAdventure);

        guildButton.FindChild("tap_on").gameObject.SetActive(isGuild);
        guildButton.FindChild("tap_off").gameObject.SetActive(!isGuild);

        godjailButton.FindChild("tap_on").gameObject.SetActive(isGodjail);
        godjailButton.FindChild("tap_off").gameObject.SetActive(!isGodjail);


        requestAllLoad();
        // With no NPC parent behind it, the dialog fades its own background to full alpha over 0.5
        // seconds.
        if (npcParent == null)
        {
            TweenAlpha.Begin(background, 0.5f, 1);
        }
        // If the black-market tutorial is running, opening the dialog advances its step.
        if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
        {
            ServerData.nextTutorial(gameObject.name);
        }

        // Parks the dialog 800 units below centre; appearDialogTween later moves local y to 0 over
        // 0.3 seconds.
        transform.localPosition = new Vector3(0, -800, 0);
    }

    /// <summary>
    /// A click on the tab already selected is ignored. Otherwise the labels and tap_on/tap_off
    /// sprites switch to GOLD, and the list is redrawn from the cached result without a server
    /// call. This handler clears goldRefresh but leaves the badge objects as they are.
    /// </summary>
    void goldClicked()
    {
        if (this.type.CompareTo("GOLD") != 0)
        {
            this.type = "GOLD";
            goldLabel.color = activeColor;
            honorLabel.color = inactiveColor;
            adventureLabel.color = inactiveColor;
            guildLabel.color = inactiveColor;
            godjailLabel.color = inactiveColor;

            goldButton.FindChild("tap_on").gameObject.SetActive(true);
            goldButton.FindChild("tap_off").gameObject.SetActive(false);
            honorButton.FindChild("tap_on").gameObject.SetActive(false);
            honorButton.FindChild("tap_off").gameObject.SetActive(true);
            advenButton.FindChild("tap_on").gameObject.SetActive(false);
            advenButton.FindChild("tap_off").gameObject.SetActive(true);
            guildButton.FindChild("tap_on").gameObject.SetActive(false);
            guildButton.FindChild("tap_off").gameObject.SetActive(true);
            godjailButton.FindChild("tap_on").gameObject.SetActive(false);
            godjailButton.FindChild("tap_off").gameObject.SetActive(true);

            ServerData.goldRefresh = false;
            StartCoroutine(delayChangeList(result, true));
        }
    }
    /// <summary>
    /// Same pattern as goldClicked for HONOR. It also hides the gold and honor badges and clears
    /// honorRefresh after the redraw starts.
    /// </summary>
    public void honorClicked()
    {
        if (this.type.CompareTo("HONOR") != 0)
        {
            this.type = "HONOR";
            goldLabel.color = inactiveColor;
            honorLabel.color = activeColor;
            adventureLabel.color = inactiveColor;
            guildLabel.color = inactiveColor;
            godjailLabel.color = inactiveColor;

            goldButton.FindChild("tap_on").gameObject.SetActive(false);
            goldButton.FindChild("tap_off").gameObject.SetActive(true);
            honorButton.FindChild("tap_on").gameObject.SetActive(true);
            honorButton.FindChild("tap_off").gameObject.SetActive(false);
            advenButton.FindChild("tap_on").gameObject.SetActive(false);
            advenButton.FindChild("tap_off").gameObject.SetActive(true);
            guildButton.FindChild("tap_on").gameObject.SetActive(false);
            guildButton.FindChild("tap_off").gameObject.SetActive(true);
            godjailButton.FindChild("tap_on").gameObject.SetActive(false);
            godjailButton.FindChild("tap_off").gameObject.SetActive(true);

            StartCoroutine(delayChangeList(result, true));
            goldButtonNew.SetActive(false);
            honorButtonNew.SetActive(false);
            ServerData.honorRefresh = false;
        }
    }
    /// <summary>
    /// Same pattern for ADVENTURE. It hides the gold and adventure badges and clears advRefresh.
    /// </summary>
    public void adventureClicked()
    {
        if (this.type.CompareTo("ADVENTURE") != 0)
        {
            this.type = "ADVENTURE";
            goldLabel.color = inactiveColor;
            honorLabel.color = inactiveColor;
            adventureLabel.color = activeColor;
            guildLabel.color = inactiveColor;
            godjailLabel.color = inactiveColor;

            goldButton.FindChild("tap_on").gameObject.SetActive(false);
            goldButton.FindChild("tap_off").gameObject.SetActive(true);
            honorButton.FindChild("tap_on").gameObject.SetActive(false);
            honorButton.FindChild("tap_off").gameObject.SetActive(true);
            advenButton.FindChild("tap_on").gameObject.SetActive(true);
            advenButton.FindChild("tap_off").gameObject.SetActive(false);
            guildButton.FindChild("tap_on").gameObject.SetActive(false);
            guildButton.FindChild("tap_off").gameObject.SetActive(true);
            godjailButton.FindChild("tap_on").gameObject.SetActive(false);
            godjailButton.FindChild("tap_off").gameObject.SetActive(true);
            StartCoroutine(delayChangeList(result, true));
            goldButtonNew.SetActive(false);
            advenButtonNew.SetActive(false);
            ServerData.advRefresh = false;
        }
    }

    /// <summary>
    /// The tab is gated by stage progress. When ServerData.stageNum is below GODJAILTABBLOCK, only
    /// a toast appears and the current type is kept; for example, stageNum 4 against a block of 5
    /// leaves the previous tab selected.
    /// </summary>
    public void godjailClicked()
    {
        if (ServerData.stageNum >= ServerData.GODJAILTABBLOCK)
        {
            if (this.type.CompareTo("GODJAIL") != 0)
            {
                this.type = "GODJAIL";
                goldLabel.color = inactiveColor;
                honorLabel.color = inactiveColor;
                adventureLabel.color = inactiveColor;
                guildLabel.color = inactiveColor;
                godjailLabel.color = activeColor;

                goldButton.FindChild("tap_on").gameObject.SetActive(false);
                goldButton.FindChild("tap_off").gameObject.SetActive(true);
                honorButton.FindChild("tap_on").gameObject.SetActive(false);
                honorButton.FindChild("tap_off").gameObject.SetActive(true);
                advenButton.FindChild("tap_on").gameObject.SetActive(false);
                advenButton.FindChild("tap_off").gameObject.SetActive(true);
                guildButton.FindChild("tap_on").gameObject.SetActive(false);
                guildButton.FindChild("tap_off").gameObject.SetActive(true);
                godjailButton.FindChild("tap_on").gameObject.SetActive(true);
                godjailButton.FindChild("tap_off").gameObject.SetActive(false);

                StartCoroutine(delayChangeList(result, true));
                goldButtonNew.SetActive(false);
            }
        }
        else
        {
            ServerData.showToast(Lang.getString("CL02698"), false);
        }
    }

    /// <summary>
    /// Same pattern for GUILD. Setting this type makes delayChangeList swap in the guild panel.
    /// </summary>
    void guildClicked()
    {
        if (this.type.CompareTo("GUILD") != 0)
        {
            this.type = "GUILD";
            goldLabel.color = inactiveColor;
            honorLabel.color = inactiveColor;
            adventureLabel.color = inactiveColor;
            guildLabel.color = activeColor;
            godjailLabel.color = inactiveColor;

            goldButton.FindChild("tap_on").gameObject.SetActive(false);
            goldButton.FindChild("tap_off").gameObject.SetActive(true);
            honorButton.FindChild("tap_on").gameObject.SetActive(false);
            honorButton.FindChild("tap_off").gameObject.SetActive(true);
            advenButton.FindChild("tap_on").gameObject.SetActive(false);
            advenButton.FindChild("tap_off").gameObject.SetActive(true);
            guildButton.FindChild("tap_on").gameObject.SetActive(true);
            guildButton.FindChild("tap_off").gameObject.SetActive(false);
            godjailButton.FindChild("tap_on").gameObject.SetActive(false);
            godjailButton.FindChild("tap_off").gameObject.SetActive(true);

            StartCoroutine(delayChangeList(result, true));
            goldButtonNew.SetActive(false);
        }
    }

    /// <summary>
    /// Asks only for the current tab. Its reply, command load, is drawn but not cached in result.
    /// It is sent again after create and error replies.
    /// </summary>
    public void requestLoad()
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("type", type);
        param.Add("command", "load");

        string serializedData = JsonFx.Json.JsonWriter.Serialize(param);

        HttpRequest r = new HttpRequest(HttpUrlFactory.BLACKMARKET, this.gameObject, serializedData, Method.POST, 0, "ServerConnect");
        StartCoroutine(r.send());
    }


    /// <summary>
    /// Fetches the data for all tabs at once. The reply, command allLoad, replaces the cached
    /// result that tab clicks read.
    /// </summary>
    public void requestAllLoad()
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("command", "allLoad");

        string serializedData = JsonFx.Json.JsonWriter.Serialize(param);

        HttpRequest r = new HttpRequest(HttpUrlFactory.BLACKMARKET, this.gameObject, serializedData, Method.POST, 0, "ServerConnect");
        StartCoroutine(r.send());
    }


    /// <summary>
    /// A guild refresh goes out as a typed refresh command. Every other tab sends allLoad with the
    /// tab name under "refresh", so its reply comes back through the allLoad branch and replaces
    /// the whole cache.
    /// </summary>
    public void requestRefresh()
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);

        if (type.CompareTo("GUILD") == 0)
        {
            param.Add("type", type);
            param.Add("command", "refresh");
        }
        else
        {
            param.Add("refresh", type);
            param.Add("command", "allLoad");
        }

        string serializedData = JsonFx.Json.JsonWriter.Serialize(param);

        HttpRequest r = new HttpRequest(HttpUrlFactory.BLACKMARKET, this.gameObject, serializedData, Method.POST, 0, "ServerConnect");
        StartCoroutine(r.send());
    }


    /// <summary>
    /// Sends the current tab type with num, itemid and count, where count defaults to 1. The reply
    /// arrives in ServerConnect under buy.
    /// </summary>
    public void requestBuy(int num, string itemid, int count = 1)
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("type", type);
        param.Add("num", num);
        param.Add("itemid", itemid);
        param.Add("count", count);
        // During the black-market tutorial the request carries the freePurchase flag.
        if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
        {
            param.Add("freePurchase", "freePurchase");
        }
        // Attaches the guide mission id when ServerData.checkGuideMissionProgress accepts the
        // BLACKMARKET_PURCHASE type.
        if (ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.BLACKMARKET_PURCHASE))
        {
            param.Add("guidemission", ServerData.guideModel.id);
        }
        param.Add("command", "buy");

        string serializedData = JsonFx.Json.JsonWriter.Serialize(param);

        HttpRequest r = new HttpRequest(HttpUrlFactory.BLACKMARKET, this.gameObject, serializedData, Method.POST, 0, "ServerConnect");
        StartCoroutine(r.send());

        // This tracking event fires as soon as the request is sent, before the server answers.
        TabJoyTrackEvent.trackEvent("CONTENT_" + ServerData.lang, "MonoShop", itemid, type);
    }

    /// <summary>
    /// Guild twin of requestBuy, without the tutorial or guide-mission fields. Its reply comes back
    /// under guildbuy, which also updates the guild coin and points in ServerData.
    /// </summary>
    public void requestGuildBuy(int num, string itemid, int count = 1)
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("type", type);
        param.Add("num", num);
        param.Add("itemid", itemid);
        param.Add("count", count);
        param.Add("command", "guildbuy");

        string serializedData = JsonFx.Json.JsonWriter.Serialize(param);

        HttpRequest r = new HttpRequest(HttpUrlFactory.BLACKMARKET, this.gameObject, serializedData, Method.POST, 0, "ServerConnect");
        StartCoroutine(r.send());

        TabJoyTrackEvent.trackEvent("CONTENT_" + ServerData.lang, "MonoShop", itemid, type);
    }

    /// <summary>
    /// Goes to the ITEM endpoint rather than BLACKMARKET, with unitid null, num 0 and itemcheck 5.
    /// Its create reply triggers requestLoad for the current tab.
    /// </summary>
    public void requestgetCreate(BaseItemModel item)
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("unitid", null);
        param.Add("itemid", item.itemId);
        param.Add("num", 0);
        param.Add("itemcheck", 5);
        param.Add("command", "create");
        string serializedData = JsonFx.Json.JsonWriter.Serialize(param);

        HttpRequest r = new HttpRequest(HttpUrlFactory.ITEM, this.gameObject, serializedData, Method.POST, 0, "ServerConnect");
        StartCoroutine(r.send());
    }

    void tweenPanelAlpha(GameObject obj, float alpha, float duration)
    {
        TweenAlpha.Begin(obj, duration, alpha);
    }

    /// <summary>
    /// obj must carry a UIPanel component.
    /// </summary>
    void setPanelAlpha(GameObject obj, float alpha)
    {
        obj.GetComponent<UIPanel>().alpha = alpha;
    }


    /// <summary>
    /// One panel instance per tab group, created under addPanelTrans on first use and afterwards
    /// only toggled, so returning to a tab reuses the earlier instance.
    /// </summary>
    GameObject goldAddPanelObj;
    GameObject guildAddPanelObj;
    GameObject godjailAddPanelObj;

    /// <summary>
    /// Picks the panel by type. GUILD and GODJAIL have their own prefabs, and every other type,
    /// including HONOR and ADVENTURE, shares the gold panel. The chosen panel is instantiated or
    /// reactivated and the other two are deactivated. The chosen panel is then given this dialog
    /// and the passed reply, and its drag position is reset.
    /// </summary>
    IEnumerator delayChangeList(JToken result, bool reset = false)
    {
        float tweenTime = 0.2f;

        refreshPrice = result.Value<int>("refreshPrice");
        refreshPrice2 = result.Value<int>("refreshPrice2");
        if (type.Equals("GUILD"))
        {
            if (goldAddPanelObj != null)
                goldAddPanelObj.SetActive(false);
            if (godjailAddPanelObj != null)
                godjailAddPanelObj.SetActive(false);

            if (guildAddPanelObj == null)
            {
                guildAddPanelObj = NGUITools.AddChild(addPanelTrans.gameObject, ResourceFactory.Load("prefabs/BlackMarket/BM_GuildAddPanel") as GameObject);
            }
            else
            {
                guildAddPanelObj.SetActive(true);
            }

            guildAddPanelObj.GetComponent<BM_GuildAddPanel>().init(this, result);
            guildAddPanelObj.GetComponent<BM_GuildAddPanel>().resetDrag();

        }
        else if (type.Equals("GODJAIL"))
        {
            if (goldAddPanelObj != null)
                goldAddPanelObj.SetActive(false);
            if (guildAddPanelObj != null)
                guildAddPanelObj.SetActive(false);

            if (godjailAddPanelObj == null)
            {
                godjailAddPanelObj = NGUITools.AddChild(addPanelTrans.gameObject, ResourceFactory.Load("prefabs/BlackMarket/BM_GodjailAddPanel") as GameObject);
            }
            else
            {
                godjailAddPanelObj.SetActive(true);
            }

            godjailAddPanelObj.GetComponent<BM_GodjailAddPanel>().init(this, result);
            godjailAddPanelObj.GetComponent<BM_GodjailAddPanel>().resetDrag();
        }
        else
        {
            if (guildAddPanelObj != null)
                guildAddPanelObj.SetActive(false);
            if (godjailAddPanelObj != null)
                godjailAddPanelObj.SetActive(false);

            if (goldAddPanelObj == null)
            {
                goldAddPanelObj = NGUITools.AddChild(addPanelTrans.gameObject, ResourceFactory.Load("prefabs/BlackMarket/BM_GoldAddPanel") as GameObject);
            }
            else
            {
                goldAddPanelObj.SetActive(true);
            }
            goldAddPanelObj.GetComponent<BM_GoldAddPanel>().init(this, result);
            goldAddPanelObj.GetComponent<BM_GoldAddPanel>().resetDrag();
        }



        // On the first display after init, appearDialogTween takes over the badges, the loading
        // removal and the slide-in.
        if (!isFirstTweenDone)
        {

            isFirstTweenDone = true;
            StartCoroutine(appearDialogTween());
        }
        else
        {
            // On later displays the loading indicator is cleared here. This also covers allLoad
            // replies, whose branch in ServerConnect does not clear it.
            ServerData.ServerLoadingDelete();
            // Snaps the first child of addPanelTrans to transparent, waits one frame, then fades
            // it to full alpha over 0.4 seconds.
            addPanelTrans.GetChild(0).GetComponent<UIPanel>().alpha = 0;
            yield return null;
            tweenTime = 0.4f;
            tweenPanelAlpha(addPanelTrans.GetChild(0).gameObject, 1, tweenTime);

            SkeletonAnimation ani = aniObj.GetComponent<SkeletonAnimation>();
        }

    }

    /// <summary>
    /// Runs showDialog, then lets two frames pass before removing the loading indicator and
    /// starting the move. The town is hidden as the 0.3-second move to local y 0 begins. After the
    /// same 0.3 seconds, "stand1" is queued looping on track 0 of the spine animation with no
    /// delay.
    /// </summary>
    IEnumerator appearDialogTween()
    {
        showDialog();
        yield return null;
        yield return null;
        ServerData.ServerLoadingDelete();
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.3f));
        ServerData.setVisibleTown(false);
        yield return new WaitForSeconds(0.3f);

        SkeletonAnimation ani = aniObj.GetComponent<SkeletonAnimation>();
        ani.state.AddAnimation(0, "stand1", true, 0);


    }

    /// <summary>
    /// Re-fetches all tabs 0.45 seconds after a buy or guildbuy reply, so the cached result and the
    /// list pick up the purchase.
    /// </summary>
    IEnumerator delayRequestAllAfterBuy()
    {
        yield return new WaitForSeconds(0.45f);

        requestAllLoad();
    }

    /// <summary>
    /// Reset to false by load and allLoad replies.
    /// </summary>
    bool firstItemInit;


    #region ServerMsg
    //서버에서 받은 데이터 파싱
    public void ServerConnect(string text)
    {
        // Receives the raw reply text and dispatches on its command field. A missing or unknown
        // command matches no case and does nothing. load and allLoad redraw the list, and buy and
        // guildbuy report the purchase and schedule a full reload. create and error trigger
        // requestLoad, and notice only shows its message.
        string command;

        // deserialize the object
        JToken response = JsonConvert.DeserializeObject<JToken>(text);

        command = response.Value<string>("command");

        switch (command)
        {
            case "load":
                {
                    ServerData.ServerLoadingDelete();
                    firstItemInit = false;

                    // The fresh single-tab reply is drawn directly, while result keeps the last
                    // allLoad reply, so a later tab click shows the cached data again.
                    StartCoroutine(delayChangeList(response));
                    ServerData.viewmap();
                    // Family mission completions in the reply, when present, are shown as toasts.
                    JArray tempar = response.Value<JArray>("familycomple");
                    if (tempar != null)
                    {
                        MissionCompleteToastFactory.showFamillyMissionToast(tempar);
                    }

                    if (ServerData.isTapjoyOn)
                    {

                        JToken tapjoydata = response.Value<JToken>("tapjoycashdata");
                        if (tapjoydata != null)
                        {
                            // The currency event label gets a suffix only for GOLD, HONOR or
                            // ADVENTURE; GUILD and GODJAIL keep the base label.
                            string param1txt = "암시장리프레쉬";
                            string point = TapjoyUnityManager.getCashParameter(tapjoydata);
                            switch (type)
                            {
                                case "GOLD":
                                    param1txt += "_골드";
                                    break;
                                case "HONOR":
                                    param1txt += "_명예배지";
                                    break;
                                case "ADVENTURE":
                                    param1txt += "_탐험배지";
                                    break;
                            }

                            TapjoyUnityManager.trackEvent("Currency", "루비", param1txt, point);
                        }
                    }


                }
                break;
            case "allLoad":
                {
                    // FlowTime restarts from zero at each allLoad reply.
                    flowStart = true;
                    flowTime = 0;
                    // Cached before the redraw, so any later tab click reads this reply.
                    result = response;
                    firstItemInit = false;
                    // This branch does not clear the loading indicator; delayChangeList or
                    // appearDialogTween does.
                    StartCoroutine(delayChangeList(result));
                    ServerData.viewmap();
                    JArray tempar = response.Value<JArray>("familycomple");
                    if (tempar != null)
                    {
                        MissionCompleteToastFactory.showFamillyMissionToast(tempar);
                    }

                    if (ServerData.isTapjoyOn)
                    {

                        JToken tapjoydata = response.Value<JToken>("tapjoycashdata");
                        if (tapjoydata != null)
                        {
                            string param1txt = "암시장리프레쉬";
                            string point = TapjoyUnityManager.getCashParameter(tapjoydata);
                            switch (type)
                            {
                                case "GOLD":
                                    param1txt += "_골드";
                                    break;
                                case "HONOR":
                                    param1txt += "_명예배지";
                                    break;
                                case "ADVENTURE":
                                    param1txt += "_탐험배지";
                                    break;
                            }
                            CCLog.Log("param1Txt - > [" + param1txt + "]");
                            TapjoyUnityManager.trackEvent("Currency", "루비", param1txt, point);
                        }
                    }
                }
                break;
            case "buy":
                {

                    ServerData.ServerLoadingDelete();
                    bool isHero = false;
                    // A "rand" result shows a toast naming the item from the item table, without
                    // the purchase sound.
                    if (response.Value<string>("result").CompareTo("rand") == 0)
                    {
                        string itemid = response.Value<string>("itemid");
                        int count = response.Value<int>("buycount");

                        BaseItemModel baseitem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
                        ServerData.showToast(LangFormatString.formatString(Lang.getString("CL01376"), new string[] { baseitem.itemName }), false);
                    }
                    else
                    {
                        // Only "success" plays the purchase sound; the item-and-count toast
                        // follows for any result other than "rand".
                        if (response.Value<string>("result").CompareTo("success") == 0)
                        {
                            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/buy_item") as AudioClip, 1.0f);
                        }
                        string itemid = response.Value<string>("itemid");
                        int count = response.Value<int>("buycount");
                        string itemName = string.Empty;

                        // An id starting with C or L that lacks TICKET is looked up in the unit
                        // table and marks the purchase as a hero for tracking. An id starting with
                        // L that contains TICKET, like every other id, is named from the item
                        // table.
                        if (itemid[0] == 'C' || itemid[0] == 'L')
                        {
                            if (!itemid.Contains("TICKET"))
                            {

                                UnitBaseStatModel unitmodel = ServerData.unitidGrade2UnitBaseStatModelHash[itemid] as UnitBaseStatModel;
                                itemName = unitmodel.unitName;
                                isHero = true;
                            }
                            else
                            {
                                BaseItemModel baseitem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
                                itemName = baseitem.itemName;
                            }
                        }
                        else
                        {
                            BaseItemModel baseitem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
                            itemName = baseitem.itemName;

                        }

                        ServerData.showToast(LangFormatString.formatString(Lang.getString("CL00638"), new string[] { itemName, count.ToString() }), false);

                    }

                    // The full reload is scheduled before the currency values are read, and it
                    // starts 0.45 seconds later.
                    StartCoroutine(delayRequestAllAfterBuy());

                    // gold is read as Int64, while hcoin and advcoin are read as int and widened.
                    mygold = response.Value<System.Int64>("gold");
                    myHonor = response.Value<int>("hcoin");
                    myAdvCoin = response.Value<int>("advcoin");
                    // When the quest flag is set, the NPC state is refreshed from questObj.
                    if (response.Value<bool>("quest"))
                    {
                        ServerData.npcrefresh(response.Value<JToken>("questObj"));
                    }


                    ServerData.viewmap();

                    JArray tempar = response.Value<JArray>("familycomple");
                    if (tempar != null)
                    {
                        MissionCompleteToastFactory.showFamillyMissionToast(tempar);
                    }
                    // A purchase during the black-market tutorial moves the tutorial to its next
                    // step.
                    if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
                    {
                        ServerData.nextTutorial(gameObject.name);
                    }

                    if (ServerData.isTapjoyOn)
                    {
                        string param1txt = response.Value<string>("itemidlog");
                        string point = TapjoyUnityManager.getPurchaseParameter();

                        TapjoyUnityManager.trackEvent("Purchase", "암시장 구매", param1txt, point);

                        // A hero purchase adds a second tracking event built from the reply's
                        // tapjoyunitdata.
                        if (isHero)
                        {
                            string unitdata = response.Value<string>("tapjoyunitdata");
                            point = TapjoyUnityManager.getSummonUnitParameter(unitdata);
                            TapjoyUnityManager.trackEvent("Hero", "영웅소환", param1txt, point);
                        }

                        JToken tapjoydata = response.Value<JToken>("tapjoydata");
                        if (tapjoydata != null)
                        {
                            param1txt = "암시장";
                            // This local type hides the tab type field inside this block, so the
                            // switch uses the reply's "gold" or "cash" value, not the tab.
                            string type = tapjoydata.Value<string>("type");
                            switch (type)
                            {
                                case "gold":

                                    point = TapjoyUnityManager.getGoldParameter(tapjoydata);    
                                    TapjoyUnityManager.trackEvent("Currency", "골드", param1txt, point);
                                    break;
                                case "cash":
                                    point = TapjoyUnityManager.getCashParameter(tapjoydata);
                                    TapjoyUnityManager.trackEvent("Currency", "루비", param1txt, point);

                                    break;
                            }

                        }
                    }
                    // Every buy reply replaces the guide mission data and advances its progress.
                    ServerData.guideMission = response.Value<JToken>("guideMission");
                    ServerData.addGuideMissionProgress();

                    // Counted at most once per day for content-usage tracking.
                    TabJoyTrackEvent.trackEventPerOneDay("CONTENT_" + ServerData.lang, "ContentUsers", "Monoshop", "Monoshop");
                }
                break;
            case "guildbuy":
                {

                    ServerData.ServerLoadingDelete();
                    if (response.Value<string>("result").CompareTo("rand") == 0)
                    {
                        string itemid = response.Value<string>("itemid");
                        int count = response.Value<int>("buycount");

                        BaseItemModel baseitem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
                        ServerData.showToast(LangFormatString.formatString(Lang.getString("CL01376"), new string[] { baseitem.itemName }), false);
                    }
                    else
                    {
                        if (response.Value<string>("result").CompareTo("success") == 0)
                        {
                            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/buy_item") as AudioClip, 1.0f);
                        }
                        else if (response.Value<string>("result").CompareTo("fail") == 0)
                        {
                            ServerData.showToast(response.Value<string>("msg"), false);
                            return;
                        }
                        string itemid = response.Value<string>("itemid");
                        int count = response.Value<int>("buycount");
                        string itemName = string.Empty;

                        if (itemid[0] == 'C' || itemid[0] == 'L')
                        {
                            if (!itemid.Contains("TICKET"))
                            {

                                UnitBaseStatModel unitmodel = ServerData.unitidGrade2UnitBaseStatModelHash[itemid] as UnitBaseStatModel;
                                itemName = unitmodel.unitName;
                            }
                            else
                            {
                                BaseItemModel baseitem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
                                itemName = baseitem.itemName;
                            }
                        }
                        else
                        {
                            BaseItemModel baseitem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
                            itemName = baseitem.itemName;

                        }

                        ServerData.showToast(LangFormatString.formatString(Lang.getString("CL00638"), new string[] { itemName, count.ToString() }), false);

                    }

                    StartCoroutine(delayRequestAllAfterBuy());

                    mygold = response.Value<System.Int64>("gold");
                    myHonor = response.Value<int>("hcoin");
                    myAdvCoin = response.Value<int>("advcoin");
                    // Guild coin and guild points are stored in ServerData, not on this dialog.
                    ServerData.guildcoin = response.Value<int>("guildcoin");
                    ServerData.guildPoint = response.Value<int>("guildpoint");
                    ServerData.viewmap();

                    TabJoyTrackEvent.trackEventPerOneDay("CONTENT_" + ServerData.lang, "ContentUsers", "Monoshop", "Monoshop");
                }
                break;
            case "create":
                {

                    ServerData.ServerLoadingDelete();
                    // After a create reply the current tab is reloaded, and then the fixed
                    // completion toast is shown.
                    requestLoad();
                    ServerData.showToast("CREATE COMPLETE!!", false);
                }
                break;
            case "error":
                {
                    ServerData.ServerLoadingDelete();
                    ServerData.showToast(response.Value<string>("msg"), false);
                    // An error shows the server message and then reloads only the current tab.
                    requestLoad();
                }
                break;
            case "notice":
                {
                    ServerData.ServerLoadingDelete();
                    ServerData.showToast(response.Value<string>("msg"), false);
                }
                break;
        }
    }
    #endregion


    /// <summary>
    /// Advances the label cycle and the flow timer once per frame.
    /// </summary>
    void Update()
    {
        float delta = Time.deltaTime;

        this.labelChangeTime -= delta;

        if (labelChangeTime <= 0)
        {
            // At 60 frames per second, labelChangeTime drops about 0.0167 per frame and reaches 0
            // after about 4 seconds. labelChangeNum goes from 1 to 2 then, reaches 3 at 8 seconds
            // and wraps to 1 at 12.
            labelChangeTime = 4.0f;
            this.labelChangeNum++;
            if (labelChangeNum > 3)
                this.labelChangeNum = 1;
        }

        // The timer runs only after the first allLoad reply.
        if (flowStart)
        {
            flowTime += delta;
        }

    }

    private GameObject tutorialPrefab;
    private GameObject pointer;

    /// <summary>
    /// Restores the town and hands control back to the NPC dialog if there is one. If
    /// ServerData.returnUiObject returns false, the character info panel is hidden and a pending
    /// daily mission view is opened. A pending family mission view opens only when no daily mission
    /// is pending. Otherwise both pending flags are just cleared, and the GameObject is destroyed
    /// in every case.
    /// </summary>
    void close()
    {
        ServerData.setVisibleTown(true);
        if (npcParent != null)
        {
            npcParent.returnDialog();
        }
        if (!ServerData.returnUiObject())
        {
            ServerData.setCharacterInfoPanel(false);
            if (ServerData.MISSIONLOAD)
            {
                ServerData.MISSIONLOAD = false;
                ServerData.townmanager.info.dailyMissionSelect("dailymission");
            }
            else if (ServerData.QUESTLOAD)
            {
                ServerData.QUESTLOAD = false;
                ServerData.townmanager.info.familyMissionClicked();
            }
        }
        else
        {
            ServerData.MISSIONLOAD = false;
            ServerData.QUESTLOAD = false;
        }

        Destroy(this.gameObject);
    }
    /// <summary>
    /// Clears both pending flags and destroys the dialog without notifying npcParent or touching
    /// the character info panel.
    /// </summary>
    public void simpleClose()
    {
        ServerData.setVisibleTown(true);
        ServerData.MISSIONLOAD = false;
        ServerData.QUESTLOAD = false;

        Destroy(this.gameObject);
    }
    /// <summary>
    /// Closes the NPC dialog too, through npcParent.close instead of returnDialog, and leaves the
    /// pending mission flags as they are.
    /// </summary>
    public void closeAll()
    {
        ServerData.setVisibleTown(true);
        if (npcParent != null)
        {
            npcParent.close();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Destroys the dialog without restoring town visibility or clearing any ServerData flags.
    /// </summary>
    private void destroyObj()
    {
        Destroy(this.gameObject);
    }
}
