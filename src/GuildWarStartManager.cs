/*
 * Handles the dialog for one chosen defender in a guild-war domain. init copies the defender's
 * fields from a JToken, shows the name and level, and builds the leader unit's prefab as a
 * mirrored standing animation. It also opens a ban-help popup while the per-user preference is
 * still 0. The ok button spends the ticket state held on the parent manager: with tickets it asks
 * the server for checkEnemyState, and without tickets it offers a purchase if the limit allows.
 * Every request names ServerConnect as its callback, which switches on the reply's "command". A
 * checkEnemyState reply opens the team dialog, a matchup reply stores the target in ServerData and
 * loads the battle scene, and a ticketpurchase reply updates the parent's counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using PN;

#region ***** class definition *****
public class GuildWarStartManager : MonoBehaviour {
    private GuildWarDomainDetailManager parent;
    private GameObject animPanel;

    private UILabel nameLabel;
    private UILabel levelLabel;

    private int level;
    private string userName;
    private string leaderid;
    private string costumeId;
    private int defenseNum;
    private bool isDead;
    private bool isDummy;

    private SkeletonAnimation anim;

    private bool isClicked = false;

    /// <summary>
    /// Sent with both server requests to identify the defender.
    /// </summary>
    private string enemyuid;

    /// <summary>
    /// Guards ok for 2 seconds per tap, whatever the server replies.
    /// </summary>
    private bool teamClicked = false;

    #region 함수
    
    public void init(GuildWarDomainDetailManager parent, JToken result) {
        this.parent = parent;

        level = result.Value<int>("level");
        userName = result.Value<string>("name");
        leaderid = result.Value<string>("leaderid");
        costumeId = result.Value<string>("costume");
        defenseNum = result.Value<int>("defenseNum");
        // Only status 1 counts as alive; every other value marks the defender dead.
        isDead = result.Value<int>("status") == 1 ? false : true;
        isDummy = result.Value<int>("isDummy") == 1 ? true : false;
        enemyuid = result.Value<string>("enemyuid");
        
        // Dummy names are language keys and are looked up; real player names are shown as given.
        nameLabel.text = isDummy ? Lang.getString(userName) : userName;
        levelLabel.text = "Lv." + level;

        // If the lookup yields nothing of type UnitBaseStatModel, ubg is null and no unit model is
        // built.
        UnitBaseStatModel ubg = ServerData.unitidGrade2UnitBaseStatModelHash[leaderid] as UnitBaseStatModel;

        if (ubg != null) {           
            string spritePath = null;
            // A costume id takes priority over the unit's base prefab name.
            if(!String.IsNullOrEmpty(costumeId)) {
                spritePath = costumeId;
            } else {
                spritePath = ubg.prefabs;
            }

            GameObject temp = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + spritePath) as GameObject);
            // The whole spawned hierarchy is moved to layer 12.
            ServerData.SetLayerRecursively(temp, 12);
            // Removing UnitManager leaves the prefab as a display model; Unity removes the
            // component at the end of the frame.
            Destroy(temp.GetComponent<UnitManager>());

            anim = temp.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
            anim.state.SetAnimation(0, "stand", true);
            // Negating the x scale mirrors the model horizontally.
            anim.transform.localScale = new Vector3(-anim.transform.localScale.x, anim.transform.localScale.y, anim.transform.localScale.z);
            
            temp.GetComponentInChildren<Renderer>().sortingOrder = 7;
        }

        // GetInt returns 0 for a missing key, so the popup shows per uid until some other code
        // stores a non-zero value.
        int check = PlayerPrefs.GetInt("GUILDWAR_BAN_TUTORIAL" + ServerData.uid);
        if(check == 0) {
            NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Tutorial/BanHelpPopup") as GameObject);
        }
    }
       
    #endregion

    #region 닫기
    [Beebyte.Obfuscator.SkipRename()]
    void close() {
        Destroy(gameObject);
    }
    #endregion

    #region 입장하기
    [Beebyte.Obfuscator.SkipRename()]
    void ok() {
        if(!teamClicked) {
            // Having a ticket sends checkEnemyState and starts the 2-second cooldown. Having none
            // shows either a purchase dialog or a toast, depending on the purchase limit.
            if(parent.ticketCount > 0) { //이용권있음
                teamClicked = true;
                checkEnemyState();
                StartCoroutine(delayButton());
                
            } else { //이용권없음
                if(parent.purchaseCount < parent.maxPurchaseCount) { //구매가능
                    // The "ticketPurchase" string matches the name of the handler below, and the
                    // price comes from the parent.
                    ServerData.consumeDialog(gameObject, "ticketPurchase", Lang.getString("CL02163"), "RUBY", parent.ticketPrice.ToString(), Lang.getString("CL02164"), Lang.getString("CL00437"));
                } else { //구매불가능
                    ServerData.showToast(Lang.getString("CL02266"));
                }
            }
        }      
    }

    /// <summary>
    /// Sends the domain's three numbers, the defender number and enemyuid; the reply arrives in
    /// ServerConnect under "checkEnemyState".
    /// </summary>
    void checkEnemyState() {
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("areaNum", parent.areaNum);
        hash.Add("detailAreaNum", parent.detailAreaNum);
        hash.Add("domainNum", parent.domainNum);
        hash.Add("defenseNum", defenseNum);
        hash.Add("enemyuid", enemyuid);
        hash.Add("command", "checkEnemyState");



        string hashJsonString = JsonFx.Json.JsonWriter.Serialize(hash);
        // The callback is looked up by method name, which is why ServerConnect carries SkipRename.
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, hashJsonString, (int)HTTPREQUEST.ConnetionType.once, (int)HTTPREQUEST.ProgressType.no_progress, "ServerConnect");

        StartCoroutine(httpRequest.send());

    }

    IEnumerator delayButton() {
        yield return new WaitForSeconds(2f);
        teamClicked = false;
    }
    #endregion

    #region 소환수참가하기
    [Beebyte.Obfuscator.SkipRename()]
    void requestjoinLoad() {
        // isClicked is reset only by a "notice" reply, so after a successful matchup the button
        // stays locked while the battle scene loads.
        if(!isClicked) {
            isClicked = true;
            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);
            hash.Add("areaNum", parent.areaNum);
            hash.Add("detailAreaNum", parent.detailAreaNum);
            hash.Add("domainNum", parent.domainNum);
            hash.Add("defenseNum", defenseNum);
            hash.Add("enemyuid", enemyuid);
            hash.Add("command", "matchup");



            string hashJsonString = JsonFx.Json.JsonWriter.Serialize(hash);
            HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR_MATCHUP, gameObject, hashJsonString, (int)HTTPREQUEST.ConnetionType.once, (int)HTTPREQUEST.ProgressType.no_progress, "ServerConnect");
            StartCoroutine(httpRequest.send());

        }
    }
    #endregion
    [Beebyte.Obfuscator.SkipRename()]
    void ticketPurchase() {
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("command", "ticketpurchase");

        string hashJsonString = JsonFx.Json.JsonWriter.Serialize(hash);
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, hashJsonString, (int)HTTPREQUEST.ConnetionType.once, (int)HTTPREQUEST.ProgressType.no_progress, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }
    #region 서버연결
    [Beebyte.Obfuscator.SkipRename()]
    void ServerConnect(string text) {
        // The loading indicator is removed before the reply is handled.
        ServerData.ServerLoadingDelete();
        string command;

        JToken jt = JsonConvert.DeserializeObject<JToken>(text);
        command = jt.Value<string>("command");

        switch(command) {
            case "matchup":
                // The target is copied into ServerData before the scene load, together with the
                // raw matchup reply.
                ServerData.areaNum = parent.areaNum;
                ServerData.detailAreaNum = parent.detailAreaNum;
                ServerData.domainNum = parent.domainNum;
                ServerData.defenseNum = defenseNum;
                ServerData.GUILDWARCHECK = true;
                ServerData.guildwarMatchupData = jt;
                ServerData.SceneLoading(3.0f, "guildwarbattle", true);
                break;
            case "ticketpurchase":
                // The reply overwrites the parent's ticket state, and setTicketSprite then
                // refreshes the parent's display.
                parent.ticketPrice = jt.Value<int>("ticketPrice");
                parent.purchaseCount = jt.Value<int>("purchaseCount");
                parent.ticketCount = jt.Value<int>("ticketCount");
                parent.setTicketSprite();
                break;
            case "guildWarEntryBan":
            string type = jt.Value<string>("type");
            // "free" and any other ban type show different toasts; in both cases the dialog panel
            // is deleted.
            if(type.Equals("free")) {
                ServerData.showToast(Lang.getString("CL02166"));
            } else {
                ServerData.showToast(Lang.getString("CL02388"));
            }
            ServerData.deleteItem(ServerData.dialogPanel);
            break;
            case "checkEnemyState":
                Debug.Log("callback checkEnemyState");
                GameObject teamDialog = NGUITools.AddChild(ServerData.teamDialogPanel, ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject);
                // TeamDialog receives this gameObject, the mode "GUILDWAR", 0 and true.
                teamDialog.GetComponent<TeamDialog>().init(gameObject, "GUILDWAR", 0, true);
                teamDialog.transform.localPosition = new Vector3(0f, -800f, -50f);
                break;
            case "defenseTeamNotExist":
                ServerData.showToast(Lang.getString("CL02386"));
                break;
            case "notice":
                isClicked = false;
                // A notice without "msg" still unlocks requestjoinLoad but shows no toast.
                if(jt.Value<string>("msg") != null) {                
                    ServerData.showToast(jt.Value<string>("msg"));
                }
                break;
        }
    }
    #endregion


    // Use this for initialization
    void Awake () {
        // The children are cached in Awake so they exist before init is called.
        animPanel = transform.FindChild("AnimPanel").gameObject;

        nameLabel = transform.FindChild("UnitInfoPanel").FindChild("NameLabel").GetComponent<UILabel>();
        levelLabel = transform.FindChild("UnitInfoPanel").FindChild("LevelLabel").GetComponent<UILabel>();
    }   
    #endregion
}
