/*
 * Runs the guild creation screen. Awake builds the mark buttons and shows the dialog; setMark
 * records the chosen mark and enables the create button. createPopUp requires a chosen mark and at
 * least 100000 gold before opening the name popup, which calls create. create sends the request
 * with the current mark, and the reply comes back by name to ServerConnect, which updates gold and
 * guild data and notifies the GuildManager given to init.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class GuildCreateManager : MonoBehaviour{

    private GuildManager manager;
    private int markMaxCount = 10;
    private Transform markListPanel;
    private UIGrid grid;
    private GameObject gridObject;
    /// <summary>
    /// Holds the buttons made by addMark; setMark walks it to highlight one.
    /// </summary>
    private BetterList<GuildMarkItem> markList = new BetterList<GuildMarkItem>();

    /// <summary>
    /// 0 means no mark is chosen yet; marks run from 1 to markMaxCount.
    /// </summary>
    private int currentMark;

    private GameObject diableObj;

    /// <summary>
    /// Hides the disable overlay on the create button, then highlights only the item whose mark
    /// matches, e.g. mark 4 highlights the fourth button, since marks start at 1.
    /// </summary>
    public void setMark(int mark){
        diableObj.SetActive(false);
        currentMark = mark;
        for (int i = 0; i < this.markList.size; i++){
            markList[i].setSelectSprite( mark == markList[i].getMark());
        }
    }

    /// <summary>
    /// Receives the server reply as JSON text; the loading indicator is removed first, so it is
    /// cleared for every command, including unknown ones that fall to default.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text) {
        
        EVNEREN.ServerData.ServerLoadingDelete();
        string command;
        JToken result = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
        command = result.Value<string>("command");
        switch(command) {
            case "create":
                // On create, the new gold total, guild name and grade 0 are stored and the gold
                // display refreshed before the manager is told of the success.
                EVNEREN.ServerData.gold = result.Value<long>("gold");
                EVNEREN.ServerData.refreshGoldNCash();
                EVNEREN.ServerData.guild = result.Value<string>("guild");
                EVNEREN.ServerData.guild_grade = 0;
                EVNEREN.ServerData.showToast(EVNEREN.Lang.getString(result.Value<string>("msg")), false);
                manager.guildCreateSuccessCallback();

                // When tracking is on, the gold change read from tapjoygolddata is reported as a
                // currency event.
                if(EVNEREN.ServerData.isTapjoyOn) {
                    JToken tapjoyGoldData = result.Value<JToken>("tapjoygolddata");
                    string name = "길드 창설";

                    string magnitude = TapjoyUnityManager.getGoldParameter(tapjoyGoldData);

                    TapjoyUnityManager.trackEvent("Currency", "골드", name, magnitude, 0);
                }
                break;
            case "notice":
                EVNEREN.ServerData.showToast(EVNEREN.Lang.getString(result.Value<string>("msg")), false);
                break;
            default:
                break;
        }

        
    }

    public void init(GuildManager manager) {
        this.manager = manager;
    }

    /// <summary>
    /// Replaces markList with a new list, then creates buttons with marks 1 to markMaxCount, each
    /// initialized with this manager and its mark number.
    /// </summary>
    private void addMark() {
        markList = new BetterList<GuildMarkItem>();
        GameObject obj = ResourceFactory.Load("prefabs/Guild/guildMarkItemButton") as GameObject;
        for (int i = 1; i <= markMaxCount; i++) {
            GuildMarkItem item = NGUITools.AddChild(gridObject, obj).GetComponent<GuildMarkItem>();
            item.init(this, i);
            markList.Add(item);
        }
        grid.Reposition();
    }

    

    [Beebyte.Obfuscator.SkipRename]
    void createPopUp() {
        // The mark is checked before gold; each failed check shows its own toast and opens
        // nothing.
        if(currentMark > 0) {
            if(EVNEREN.ServerData.gold >= 100000) {
                GameObject popUpObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Guild/guildCreatPopup") as GameObject);
                popUpObj.GetComponent<GuildCreatePopUp>().init(this);
            }
            else {
                EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00110"), false);
            }
        }
        else {
            EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01621"), false);
        }
    }

    /// <summary>
    /// Shows the loading indicator and sends the request; HttpRequest gets this gameObject and the
    /// method name ServerConnect as its reply target.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void create(string guild) {
        EVNEREN.ServerData.ServerLoading();
        Hashtable variables = new Hashtable();
        variables.Add("lang", EVNEREN.ServerData.lang);
        variables.Add("svr", EVNEREN.ServerData.svr);
        variables.Add("platform", EVNEREN.ServerData.platform);

        variables.Add("mark", this.currentMark);
        variables.Add("uid", EVNEREN.ServerData.uid);
        variables.Add("guild", guild);
        variables.Add("command", "create");

        string jsonString = JsonFx.Json.JsonWriter.Serialize(variables);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(
            HttpUrlFactory.GUILD,
            gameObject,
            jsonString,
            1,
            0,
            "ServerConnect"
            );
        
        StartCoroutine(request.send());
    }
    /// <summary>
    /// addMark runs here, so the mark buttons exist before init or setMark is called.
    /// </summary>
    void Awake() {
        markListPanel = transform.FindChild("markListPanel");
        grid = markListPanel.FindChild("grid").GetComponent<UIGrid>();
        gridObject = grid.gameObject;
        diableObj = transform.FindChild("buttonPanel").FindChild("createButton").FindChild("disable").gameObject;
        addMark();
        EVNEREN.ServerData.dialogFadeIn(false);
    }
}
