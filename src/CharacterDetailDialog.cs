/*
 * Runs the hero-selection screen and the account steps that follow it. Awake caches the panels,
 * labels and four Spine heroes and hides the panels; startTween then plays the intro, fades the
 * panels in and unlocks selection. Horizontal swipes turn the four heroes through four fixed
 * slots, and whichever hero stands in front selects the text, background colour and hero id.
 * Confirming either registers the hero at once or opens a name dialog. Every server reply comes
 * back through ServerConnect, which chains loadserverdata, then channelset, then viewmap, and
 * finally loads the intro cutscene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using HTTPREQUEST;
using Beebyte.Obfuscator;
using EVNEREN;

[SkipAttribute]
public class CharacterDetailDialog : MonoBehaviour
{
    /// <summary>
    /// Length of all four parallel hero arrays. The child order set in Awake (L007, L003, L008,
    /// L010) is the same index order that setText, setBGColor, returnCharID and getSelectedName use
    /// for viewSelectNum.
    /// </summary>
    const int heroMaxCount = 4;

    Transform[] heroTrans = new Transform[heroMaxCount];
    SkeletonAnimation[] heroAnim = new SkeletonAnimation[heroMaxCount];
    /// <summary>
    /// heroPos and heroScale describe slots, not heroes: slot 0 is the front-centre place, with the
    /// largest scale (0.8) and the nearest z (-3).
    /// </summary>
    Vector3[] heroPos = new Vector3[heroMaxCount];
    Vector3[] heroScale = new Vector3[heroMaxCount];

    Transform buttonPanel;
    Transform labelPanel;
    Transform frontBg;
    Transform mainBg;
    UILabel nameLabel;
    UILabel nameEngLabel;
    UILabel storyLabel;
    UILabel explainLabel;
    UILabel explainLabel2;
    UISprite bgSprite;
    /// <summary>
    /// selectNum is the rotation offset, kept in 0..3; viewSelectNum is the index of the hero now
    /// standing in slot 0.
    /// </summary>
    int selectNum;
    int viewSelectNum;
    UIPanel blackBackground;
    BoxCollider selectButtonCol;
    bool isSwipe;
    /// <summary>
    /// True while the name dialog is open; Update ignores swipes until nameDialogCallback clears
    /// it.
    /// </summary>
    bool isShowNamePopup;
    public Vector2 startPos;
    /// <summary>
    /// buttonflag blocks a new rotation while one is animating; clickedEvent stays false until the
    /// intro tween has finished.
    /// </summary>
    bool buttonflag;
    bool clickedEvent;
    /// <summary>
    /// Taken from the loadserverdata reply and handed to the cutscene system when the viewmap reply
    /// arrives.
    /// </summary>
    JArray eventsceneData;
    static Dictionary<string, int> aim;

    void Awake()
    {
        buttonPanel = transform.FindChild("ButtonPanel");
        labelPanel = transform.FindChild("LabelPanel");
        mainBg = transform.FindChild("MainBG");
        frontBg = transform.FindChild("FrontBG");
        // The black background is optional; blackfadein skips the fade when it is absent.
        if(transform.FindChild("blackBackground") != null)
        {
            blackBackground = transform.FindChild("blackBackground").GetComponent<UIPanel>();
        }
        
        buttonPanel.FindChild("SelectCharterButton").FindChild("Label1").GetComponent<UILabel>().text = Lang.getString("CL00854", false);
        selectButtonCol = buttonPanel.FindChild("SelectCharterButton").GetComponent<BoxCollider>();
        // The select button stays unclickable until tween() finishes.
        if(selectButtonCol != null)
        {
            selectButtonCol.enabled = false;
        }
        
        Transform labelPanelTrans = transform.FindChild("LabelPanel");
        nameLabel = labelPanelTrans.FindChild("nameLabel").GetComponent<UILabel>();
        nameEngLabel = labelPanelTrans.FindChild("subnameLabel").GetComponent<UILabel>();
        storyLabel = labelPanelTrans.FindChild("storyLabel").GetComponent<UILabel>();
        explainLabel = labelPanelTrans.FindChild("explainLabel").GetComponent<UILabel>();
        explainLabel2 = labelPanelTrans.FindChild("explain2Label").GetComponent<UILabel>();
        
        Transform heroPanelTrans = transform.FindChild("CharacterPanel");
        heroTrans[0] = heroPanelTrans.FindChild("L007");
        heroTrans[1] = heroPanelTrans.FindChild("L003");
        heroTrans[2] = heroPanelTrans.FindChild("L008");
        heroTrans[3] = heroPanelTrans.FindChild("L010");

        // Each hero transform needs an "anim" child holding a SkeletonAnimation.
        for(int i=0; i<heroTrans.Length; i+=1)
        {
            heroAnim[i] = heroTrans[i].FindChild("anim").GetComponent<SkeletonAnimation>();
        }

        heroPos[0] = new Vector3(-27, -25, -3);
        heroPos[1] = new Vector3(370, -70, -1);
        heroPos[2] = new Vector3(-170, -55, 0);
        heroPos[3] = new Vector3(-395, -60, -2);
        
        heroScale[0] = new Vector3(0.8f, 0.8f, 1);
        heroScale[1] = new Vector3(0.7f, 0.7f, 1);
        heroScale[2] = new Vector3(0.6f, 0.6f, 1);
        heroScale[3] = new Vector3(0.7f, 0.7f, 1);

        this.bgSprite = transform.FindChild("MainBG").FindChild("bgSprite").GetComponent<UISprite>();
        selectNum = 0;
        viewSelectNum = 0;
        // Hides all panels so that bgFadeIn can later fade them in from zero.
        setBg();
        isSwipe = true;
    }

    public void startTween()
    {
        StartCoroutine(tween());
    }

    /// <summary>
    /// The intro first slides the back heroes and then the front heroes out along x, staggered by
    /// 0.2 s, and fades in the black backdrop. One second later it starts fading in the panels.
    /// </summary>
    IEnumerator tween()
    {
        // 뒤
        iTween.MoveTo (heroTrans[3].gameObject, iTween.Hash("x", -493, "time", 0.5f, "islocal", true));
        yield return new WaitForSeconds(0.2f);
        iTween.MoveTo (heroTrans[2].gameObject, iTween.Hash("x", -170, "time", 0.5f, "islocal", true));
        yield return new WaitForSeconds(0.2f);
        // 앞
        iTween.MoveTo (heroTrans[0].gameObject, iTween.Hash("x", 108, "time", 0.5f, "islocal", true));
        yield return new WaitForSeconds(0.2f);
        iTween.MoveTo (heroTrans[1].gameObject, iTween.Hash("x", 494, "time", 0.5f, "islocal", true));
        yield return new WaitForSeconds(0.5f);
        blackbgFadeIn();
        yield return new WaitForSeconds(1);
        bgFadeIn();

        // The second phase moves every hero to the slot matching its own index, which is the same
        // layout firstLoad sets.
        iTween.MoveTo (heroTrans[3].gameObject, iTween.Hash("x", -395, "y", -60, "z", -2, "time", 2.2f, "islocal", true));
        iTween.ScaleTo (heroTrans[3].gameObject, iTween.Hash("x", 0.7, "y", 0.7, "time", 2.2f, "islocal", true));
        iTween.MoveTo (heroTrans[2].gameObject, iTween.Hash("x", -170, "y", -55, "z", 0, "time", 2.2f, "islocal", true));
        iTween.ScaleTo (heroTrans[2].gameObject, iTween.Hash("x", 0.6, "y", 0.6, "time", 2.2f, "islocal", true));
        iTween.MoveTo (heroTrans[0].gameObject, iTween.Hash("x", -27, "y", -25, "z", -3, "time", 2.2f, "islocal", true));
        iTween.ScaleTo (heroTrans[0].gameObject, iTween.Hash("x", 0.8, "y", 0.8, "time", 2.2f, "islocal", true));
        iTween.MoveTo (heroTrans[1].gameObject, iTween.Hash("x", 370, "y", -70, "z", -1, "time", 2.2f, "islocal", true));
        iTween.ScaleTo (heroTrans[1].gameObject, iTween.Hash("x", 0.7, "y", 0.7, "time", 2.2f, "islocal", true));

        // The wait is 0.2 s shorter than the 2.2 s tweens; heroSelect(0) then snaps every hero to
        // its exact slot values through firstLoad.
        yield return new WaitForSeconds(2);
        
        selectButtonCol.enabled = true;
        heroSelect(0);
        // Swipes and arrow clicks stay ignored until this flag is set.
        clickedEvent = true;
    }

    void setBg()
    {
        buttonPanel.GetComponent<UIPanel>().alpha = 0f;
        labelPanel.GetComponent<UIPanel>().alpha = 0f;
        if(mainBg.GetComponent<UIPanel>() != null)
        {
            mainBg.GetComponent<UIPanel>().alpha = 0f;
        }
        
        frontBg.GetComponent<UIPanel>().alpha = 0f;
    }

    void blackbgFadeIn()
    {
        StartCoroutine(blackfadein());
    }

    IEnumerator blackfadein()
    {
        // The delta is captured before the wait. Alpha grows by one frame's time per step, so the
        // fade takes about one second.
        float delta = Time.deltaTime;
        yield return new WaitForSeconds(delta);
        if(blackBackground != null)
        {
            blackBackground.alpha += delta;
            
            if(blackBackground.alpha < 1)
            {
                // Each step starts a fresh coroutine instead of looping; the chain stops once
                // alpha reaches 1.
                StartCoroutine(blackfadein());
            }
        }
    }

    void bgFadeIn()
    {
        StartCoroutine(fadein());
    }
    IEnumerator fadein()
    {
        float delta = Time.deltaTime;
        yield return new WaitForSeconds(delta);
        // Dividing by 1.2 stretches the fade to about 1.2 seconds; all four panels rise in step.
        buttonPanel.GetComponent<UIPanel>().alpha += delta / 1.2f;
        labelPanel.GetComponent<UIPanel>().alpha += delta / 1.2f;
        mainBg.GetComponent<UIPanel>().alpha += delta / 1.2f;
        frontBg.GetComponent<UIPanel>().alpha += delta / 1.2f;
        // Only buttonPanel's alpha ends the chain. Once the panels are fully visible, a guild camp
        // map instance, if present, is deactivated.
        if(buttonPanel.GetComponent<UIPanel>().alpha < 1)
        {
            StartCoroutine(fadein());
        }
        else
        {
            GameObject map = GameObject.Find("GUILDCAMP(Clone)");
            if(map != null)
            {
                map.SetActive(false);
            }
        }
    }

    void Start()
    {
        // GetInt returns 0 when the key is missing. Setting it to 1 makes this tracking event fire
        // only once per device.
        if(ServerData.isTapjoyOn && PlayerPrefs.GetInt("first_selecthero") == 0)
        {
            PlayerPrefs.SetInt("first_selecthero",1);
            TapjoyUnityManager.trackEvent("20160530", "CC7_영웅 선택", 0L);
        }
    }

    /// <summary>
    /// Places hero i in slot i and freezes the animations of heroes 1–3, so only hero 0 animates.
    /// This matches selectNum and viewSelectNum both being 0 at the initial load.
    /// </summary>
    void firstLoad()
    {
        for(int i=0; i<heroMaxCount; i+=1)
        {
            heroTrans[i].localPosition = heroPos[i];
            heroTrans[i].localScale = heroScale[i];

            if(i>0)
            {
                heroAnim[i].timeScale = 0;
            }
        }

        Vector3 bgColor = setBGColor();
        bgSprite.color = new Color(bgColor.x, bgColor.y, bgColor.z, 1);
        setText();
    }
    /// <summary>
    /// The bracketed hex prefix colours the name in NGUI label markup. A viewSelectNum outside 0..3
    /// leaves the labels unchanged.
    /// </summary>
    void setText()
    {
        switch(viewSelectNum)
        {
            case 0:
                nameLabel.text = "[FF3636]" + Lang.getString("CL00241", false);
                nameEngLabel.text = "Lone";
                storyLabel.text = Lang.getString("CL00869", false);
                explainLabel.text = Lang.getString("CL00862", false);
                explainLabel2.text = Lang.getString("CL00863", false);
                break;
            case 1:
                nameLabel.text = "[09cbfd]" + Lang.getString("CL00240", false);
                nameEngLabel.text = "Albento";
                storyLabel.text = Lang.getString("CL00868", false);
                explainLabel.text = Lang.getString("CL00860", false);
                explainLabel2.text = Lang.getString("CL00861", false);
                break;
            case 2:
                nameLabel.text = "[d929ff]" + Lang.getString("CL00242", false);
                nameEngLabel.text = "Karin";
                storyLabel.text = Lang.getString("CL00870", false);
                explainLabel.text = Lang.getString("CL00864", false);
                explainLabel2.text = Lang.getString("CL00865", false);
                break;
            case 3:
                nameLabel.text = "[7DFE74]" + Lang.getString("CL00243", false);
                nameEngLabel.text = "Masha";
                storyLabel.text = Lang.getString("CL00871", false);
                explainLabel.text = Lang.getString("CL00866", false);
                explainLabel2.text = Lang.getString("CL00867", false);
                break;
        }
    }

    /// <summary>
    /// Clears the texts during a rotation; endMove refills them for the new front hero.
    /// </summary>
    void invisibleText()
    {
        nameLabel.text = string.Empty;
        nameEngLabel.text = string.Empty;
        storyLabel.text = string.Empty;
        explainLabel.text = string.Empty;
        explainLabel2.text = string.Empty;
    }

    /// <summary>
    /// Adds value to selectNum and wraps it into 0..3. From 0, -1 gives -1 and wraps to 3; from 3,
    /// +1 gives 4 and wraps to 0.
    /// </summary>
    void heroSelect(int value)
    {
        selectNum += value;

        if(selectNum < 0)
        {
            selectNum = heroMaxCount-1;
        }
        else if(selectNum > heroMaxCount-1)
        {
            selectNum = 0;
        }

        // Zero is used only for the initial placement after the intro, which snaps without
        // animating; ±1 rotates with tweens.
        if(value == 0)
        {
            firstLoad();
        }
        else
        {
            invisibleText();
            rotationHeroTrans();
        }
    }

    /// <summary>
    /// Hero i moves to slot (selectNum + i) mod 4. Example: with selectNum 1, hero 0 goes to slot 1
    /// and hero 3 to slot 0, so viewSelectNum becomes 3. Whichever hero lands in slot 0 is the one
    /// that becomes selected.
    /// </summary>
    void rotationHeroTrans()
    {
        int loopSelectNum = selectNum;
        
        for(int i=0; i<heroMaxCount; i+=1)
        {
            iTween.MoveTo(heroTrans[i].gameObject, iTween.Hash("x", heroPos[loopSelectNum].x, "y", heroPos[loopSelectNum].y, "z", heroPos[loopSelectNum].z, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
            iTween.ScaleTo(heroTrans[i].gameObject, iTween.Hash("x", heroScale[loopSelectNum].x, "y", heroScale[loopSelectNum].y, "z", heroScale[loopSelectNum].z, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));

            // The hero arriving in front becomes the selection, resumes its animation and starts
            // the background colour blend.
            if(loopSelectNum == 0)
            {
                viewSelectNum = i;
                heroAnim[i].timeScale = 1;
                
                Vector3 startvec3 = new Vector3(bgSprite.color.r, bgSprite.color.g, bgSprite.color.b);

                // iTween calls changeBGColor by name on every update with the interpolated RGB
                // value, blending over the same 0.5 s as the movement.
                iTween.ValueTo(gameObject, iTween.Hash("from", startvec3, 
                                                       "to", setBGColor(),
                                                       "time", 0.5f, 
                                                       "onupdate", "changeBGColor"));
            }
            else
            {
                // Heroes whose skeleton has no "stand" animation fall back to "animation2". Either
                // way the pose is frozen by timeScale 0 below.
                if(heroAnim[i].skeleton.data.FindAnimation("stand") != null)
                {
                    heroAnim[i].state.SetAnimation(0, "stand", true);
                }
                else
                {
                    heroAnim[i].state.SetAnimation(0, "animation2", true);
                }

                heroAnim[i].timeScale = 0;
            }

            loopSelectNum+=1;
            
            if(loopSelectNum > heroMaxCount-1)
            {
                loopSelectNum = 0;
            }
        }

        StartCoroutine(endMove());
    }

    IEnumerator endMove()
    {
        yield return new WaitForSeconds(0.5f);
        // The 0.5 s wait matches the tween time, so new input is accepted only after the heroes
        // have settled.
        this.buttonflag = false;
        setText();
    }

    void changeBGColor(Vector3 vec3)
    {
        bgSprite.color = new Color(vec3.x, vec3.y, vec3.z, 1);
    }

    /// <summary>
    /// The first check drops input during a rotation; the second drops it before the intro has
    /// ended.
    /// </summary>
    void leftClicked()
    {
        if(buttonflag)
        {
            return;
        }

        if(clickedEvent)
        {
            buttonflag = true;
            heroSelect(-1);
        }
    }

    void rightClicked()
    {
        if(buttonflag)
        {
            return;
        }
        
        if(clickedEvent)
        {
            buttonflag = true;
            heroSelect(1);
        }
    }

    /// <summary>
    /// Confirmation ignores swipe state and goes straight to registration.
    /// </summary>
    void heroSelectClicked()
    {
        ok_complete();
    }

    [SkipRenameAttribute]
    public void ServerConnect(string text)
    {
        string command;
        JToken jColums = JsonConvert.DeserializeObject<JToken>(text);
        command = jColums.Value<string>("command");
        switch(command)
        {
        case "registherook":
            // After registration, the server data is loaded; heroSelected is set before that reply
            // arrives.
            requestLoadServerData();
            tabjoyLogUnits();
            ServerData.heroSelected = true;
            if (ServerData.isMATOn)
            {
                MATScript.measureEvent("Registration");
            }
            if(ServerData.isTapjoyOn)
            {
                CCLog.Log("Account Make Complete from character Detail Dialog");
                TapjoyUnityManager.trackEvent("20160530", "계정명생성후", 0L);
            }
            break;
        case "viewmap":
            ServerData.ServerLoadingDelete();
            // A missing "town" keeps the previous CurrentTown.
            ServerData.setUserinfo(jColums);
            if(jColums.Value<string>("town") != null)
                ServerData.CurrentTown = jColums.Value<string>("town").ToString();
            //cutscene
            ServerData.cutSceneData = eventsceneData;
            ServerData.cutSceneLoading(0);
            StartCoroutine(introAnim());
            break;
        case "inspection":
            // A maintenance notice and a ban are shown the same way; closing either dialog calls
            // banPlayerCallback, which quits the application.
            string MSG = jColums.Value<string>("content");
            ServerData.UserNotifyDialog(MSG, this.gameObject
                                        , "banPlayerCallback");
            break;
        case "ban":
            string banMSG = jColums.Value<string>("reason");
            ServerData.UserNotifyDialog(banMSG, this.gameObject
                                        , "banPlayerCallback");
            break;
        case "channelset":
            ServerData.ServerLoadingDelete();
            // The channel value and connect time are stored before the map request, which follows
            // after the tutorial steps are reset.
            ServerData.channel = jColums.Value<int>("channel");
            ServerData.connectTime = jColums.Value<long>("connecttime");
            // The null check covers both setCurrentStep and setBaseStep.
            if(TutorialManager.tutorialmanager != null)
            {
                TutorialManager.tutorialmanager.setCurrentStep(1);

                TutorialManager.tutorialmanager.setBaseStep();
            }
            viewmap();
            break;
        case "loadserverdata":
            ServerData.firstHero = jColums.Value<string>("firsthero");
            JArray tab = jColums.Value<JArray>("playerexptable");

            ServerData.iconUnLockStep = 1;

            CCLog.Log("ServerData.iconUnLockStep : " + ServerData.iconUnLockStep);

            // The table's length defines the maximum player level. long.Parse throws if an entry
            // is not a whole number.
            int playerLength = tab.Count;
            ServerData.PLAYERMAXLEVEL = playerLength;
            ServerData.playerExpTabel = new long[playerLength];
            for(int i = 0; i < playerLength; i++)
            {
                ServerData.playerExpTabel[i] = long.Parse(tab[i].ToString());
            }

            JArray jColumn = jColums.Value<JArray>("transcendancelevel_list");
            if(jColumn != null && jColumn.Count > 0)
            {
                for(int i = 0 ; i < jColumn.Count ; i++)
                {
                    int value = 0;
                    // An entry that fails to parse is added as 0. Values are appended to whatever
                    // UNITMAXLEVEL_ARRAY already holds.
                    int.TryParse(jColumn[i].ToString(), out value);

                    ServerData.UNITMAXLEVEL_ARRAY.Add(value);
                }
            }
            // Kept for the later viewmap reply; the channel request follows immediately.
            eventsceneData = jColums.Value<JArray> ("eventsceneData");
            requestsetchannel();
            break;
        case "notice":
            ServerData.ServerLoadingDelete();
            ServerData.showToast(jColums.Value<string>("msg"),false);
            break;
        }
    }
    void banPlayerCallback(){
        Application.Quit ();
    }
    IEnumerator introAnim()
    {
        // Waits one frame before loading the cutscene scene with the intro-end type.
        yield return null;
        ServerData.cutSceneType = CutSceneManager.CUTSCENETYPE.INTROEND;
        Application.LoadLevel("cutScene");
    }

    public void viewMapStart(){
        viewmap();
    }
    /// <summary>
    /// Requests the map for the current town; the reply returns as command "viewmap".
    /// </summary>
    void viewmap()
    {
        Hashtable send = new Hashtable();
        send.Add("lang", ServerData.lang);
        send.Add("svr", ServerData.svr);
        send.Add("platform", ServerData.platform);
        send.Add("os", ServerData.os);
        send.Add("uid", ServerData.uid);
        send.Add("account", ServerData.account);
        send.Add("connectvalue", ServerData.connectValue);
        send.Add("shardingsvr", ServerData.shardingServer);
        send.Add("logsvr", ServerData.logServer);
        send.Add("logkey", ServerData.logKey);
        send.Add("town", ServerData.CurrentTown);
        string sendData = JsonFx.Json.JsonWriter.Serialize(send);
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.VIEWMAP,this.gameObject, sendData, (int) HTTPREQUEST.HttpRequest.REQUESTTYPE.POST, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    void requestsetchannel()
    {
        Hashtable send = new Hashtable();
        send.Add("lang", ServerData.lang);
        send.Add("svr", ServerData.svr);
        send.Add("platform", ServerData.platform);
        send.Add("uid", ServerData.uid);
        send.Add("account", ServerData.account);
        send.Add("connectvalue", ServerData.connectValue);
        send.Add("command", "channelset");
        string sendData = JsonFx.Json.JsonWriter.Serialize(send);
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHANNEL, this.gameObject, sendData, (int) HTTPREQUEST.HttpRequest.REQUESTTYPE.POST, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    /// <summary>
    /// Shows the server loading indicator, which the channelset reply removes through
    /// ServerLoadingDelete.
    /// </summary>
    void requestLoadServerData()
    {
        ServerData.ServerLoading();
        Hashtable send = new Hashtable();
        send.Add("lang", ServerData.lang);
        send.Add("svr", ServerData.svr);
        send.Add("platform", ServerData.platform);
        send.Add("uid", ServerData.uid);
        send.Add("command", "loadserverdata");
        string sendData = JsonFx.Json.JsonWriter.Serialize(send);
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ACCOUNTMANAGE, this.gameObject, sendData, (int) HTTPREQUEST.HttpRequest.REQUESTTYPE.POST, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    /// <summary>
    /// Used when a player name already exists; it registers only the hero id of the front hero.
    /// </summary>
    void registheroOnly()
    {
        Hashtable send = new Hashtable();
        send.Add("lang", ServerData.lang);
        send.Add("svr", ServerData.svr);
        send.Add("platform", ServerData.platform);
        send.Add("uid", ServerData.uid);
        send.Add("account", ServerData.account);
        send.Add("connectvalue", ServerData.connectValue);
        send.Add("heroid", returnCharID());
        send.Add("server", ServerData.serverNum);
        send.Add("command", "registheroOnly");
        string sendData = JsonFx.Json.JsonWriter.Serialize(send);
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ACCOUNTMANAGE, this.gameObject, sendData, (int) HTTPREQUEST.HttpRequest.REQUESTTYPE.POST, 0, "ServerConnect");
        StartCoroutine(req.send());
    }
    /// <summary>
    /// A null or empty playerName opens the name dialog instead of registering.
    /// </summary>
    void ok_complete()
    {
        if(ServerData.playerName != null && ServerData.playerName.Length > 0)
        {
            registheroOnly();
        }
        else
        {
            isShowNamePopup = true;
            // The dialog is added under "BattleInterface" at z -150 and receives this component so
            // it can report back.
            GameObject nameObj = NGUITools.AddChild(GameObject.Find("BattleInterface"), ResourceFactory.Load("prefabs/intro/NameDialog") as GameObject);
            nameObj.transform.localPosition = new Vector3(0,0,-150);
            nameObj.GetComponent<NameDialog>().init(this);
            if(ServerData.isTapjoyOn)
            {
                CCLog.Log("Account Make Check");
                TapjoyUnityManager.trackEvent("20160530", "계정명생성전", 0L);
            }
        }
    }

    /// <summary>
    /// Resetting startPos to the closing touch keeps that touch from ending as a swipe.
    /// </summary>
    public void nameDialogCallback(Vector2 touchPos)
    {
        startPos = touchPos;
        isShowNamePopup = false;
    }

    /// <summary>
    /// Sends the nickname together with the front hero's id under command "registhero"; the reply
    /// is handled by ServerConnect.
    /// </summary>
    public void requestok_complete(string nickname)
    {
        Hashtable send = new Hashtable();
        send.Add("lang", ServerData.lang);
        send.Add("svr", ServerData.svr);
        send.Add("platform", ServerData.platform);
        send.Add("uid", ServerData.uid);
        send.Add("account", ServerData.account);
        send.Add("connectvalue", ServerData.connectValue);
        send.Add("name", nickname);
        send.Add("heroid", returnCharID());
        send.Add("server", ServerData.serverNum);
        send.Add("command", "registhero");
        string sendData = JsonFx.Json.JsonWriter.Serialize(send);
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ACCOUNTMANAGE, this.gameObject, sendData, (int) HTTPREQUEST.HttpRequest.REQUESTTYPE.POST, 0, "ServerConnect");
        StartCoroutine(req.send());
    }
    void close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// White is the fallback for an index outside 0..3.
    /// </summary>
    Vector3 setBGColor()
    {
        Vector3 bgColor = new Vector3(1, 1, 1);
        switch(viewSelectNum)
        {
            case 0:
                bgColor = new Vector3(0.2901961f, 0.09411765f, 0.09411765f);
                break;
            case 1:
                bgColor = new Vector3(0.14509805f, 0.17254902f, 0.23921569f);
                break;
            case 2:
                bgColor = new Vector3(0.26666668f, 0.33333334f, 0.26666668f);
                break;
            case 3:
                bgColor = new Vector3(0.06666667f, 0.26666668f, 0.26666668f);
                break;
        }
        return bgColor;
    }

    /// <summary>
    /// Returns the same ids as the child names in Awake, indexed by viewSelectNum; an index outside
    /// 0..3 gives an empty string.
    /// </summary>
    string returnCharID()
    {
        string charID = string.Empty;
        switch(viewSelectNum)
        {
            case 0:
                charID = "L007";
                break;
            case 1:
                charID = "L003";
                break;
            case 2:
                charID = "L008";
                break;
            case 3:
                charID = "L010";
                break;
        }
        return charID;
    }
    string getSelectedName()
    {
        string charName = string.Empty;
        switch(viewSelectNum)
        {
            case 0:
                charName = "론";
                break;
            case 1:
                charName = "알벤토";
                break;
            case 2:
                charName = "카린";
                break;
            case 3:
                charName = "마샤";
                break;
        }
        return charName;
    }

    protected void tabjoyLogUnits ()
    {
        string units = getSelectedName ();

        // Logs the chosen hero's name under an event name that carries the current language as a
        // suffix.
        TabJoyTrackEvent.trackEvent ("HERO_" + ServerData.lang, "StartHero", units);
    }

    void Update()
    {
        // Only the first touch is read, and only while isSwipe is true.
        if (Input.touchCount > 0 && isSwipe == true) {
            Touch touch = Input.touches [0];
            switch (touch.phase) {
            case TouchPhase.Began:
                startPos = touch.position;
                break;

            case TouchPhase.Moved:
                break;

            case TouchPhase.Stationary:
                break;

            case TouchPhase.Ended:{
                    Vector2 pos = touch.position;
                    if(!isShowNamePopup){
                        // A horizontal move of at least 100 pixels counts as a swipe: starting at
                        // x=300 and ending at x=450 is 150 to the right, so rightClicked runs.
                        // Vertical movement is ignored.
                        if(pos.x > startPos.x && pos.x - startPos.x >= 100.0f)
                        {
                            rightClicked();
                        }
                        else if(pos.x < startPos.x && startPos.x - pos.x >= 100.0f)
                        {
                            leftClicked();
                        } 
                    }
                }

                break;
            }
        }
    }
}
