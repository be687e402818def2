/*
 * Drives the guild mission screen. Awake caches its UI references and asks the server for mission
 * data, and every server reply arrives in ServerConnect, which branches on the reply's command
 * field. A missionLoad reply fills the progress panel from the accepted mission, kept in
 * acceptModel, and rebuilds the list of mission rows; accept and cancel replies show a toast and
 * trigger a fresh load. remainTime and isMissionLoad are set by a load and read by Update, which
 * counts the timer down each frame. Each request shows the loading indicator, and ServerConnect
 * clears it before parsing.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;


public class GuildMissionManager : MonoBehaviour
{

    Transform missionGridPanel;
    UIGrid grid;
    GameObject gridObject;
    Transform progressMissionPanel;
    Transform progressInfo;
    GameObject emptyLabel;

    UILabel missionTitleLabel;
    UILabel conditionLabel;
    UILabel memberLabel;
    UILabel levelLabel;
    UILabel timeLabel;
    UISprite missionSprite;
    UISlider missionGageBar;

    GameObject reward1;
    GameObject reward2;
    GameObject reward3;

    UISprite rewardSprite1;
    UISprite rewardSprite2;
    UISprite rewardSprite3;

    UILabel rewardLabel1;
    UILabel rewardLabel2;
    UILabel rewardLabel3;

    /// <summary>
    /// Accepted mission from the last missionLoad. When no mission is accepted it is replaced by an
    /// empty model, so its id is then the default 0 that the list passes compare against.
    /// </summary>
    GuildMissionModel acceptModel = new GuildMissionModel();

    BetterList<GuildMissionModel> missionList = new BetterList<GuildMissionModel>();

    /// <summary>
    /// Seconds left on the accepted mission, taken from the missionLoad reply and lowered by Update
    /// each frame.
    /// </summary>
    float remainTime;

    /// <summary>
    /// Set after each missionLoad so Update runs the countdown; Update clears it when remainTime
    /// runs out.
    /// </summary>
    bool isMissionLoad;

    [SkipRenameAttribute]
    public void ServerConnect(string text){
        // Clears the loading indicator shown by whichever request produced this reply, before any
        // parsing.
        ServerData.ServerLoadingDelete();
        JToken res = JsonConvert.DeserializeObject<JToken>(text);
        string command = res.Value<string>("command");

        switch(command){
            case "missionLoad":
                JToken missionModel = res.Value<JToken>("myMission");

                // myMission may be absent or JSON null; both mean no mission is accepted and take
                // the else branch.
                if(missionModel != null && missionModel.Type != JTokenType.Null){
                    progressInfo.gameObject.SetActive(true);
                    emptyLabel.SetActive(false);

                    // Passes true so the model's isAccet flag marks it as the accepted mission.
                    acceptModel.init(missionModel, true);

                    missionTitleLabel.text = acceptModel.title;
                    conditionLabel.text = acceptModel.condition;
                    levelLabel.text = LangFormatString.formatString(Lang.getString("CL01681"), new string[]{acceptModel.level.ToString()});
                    memberLabel.text = LangFormatString.formatString(Lang.getString("CL01682"), new string[]{acceptModel.membercount.ToString()});

                    remainTime = res.Value<float>("remainTime");
                    // The label is emptied here and filled by Update from the next frame on, while
                    // remainTime stays positive.
                    timeLabel.text = string.Empty;

                    missionSprite.spriteName = acceptModel.cleartype;
                    // The slider value is the completed fraction, e.g. progress 3 of clearcount 4
                    // gives 0.75.
                    missionGageBar.value = (acceptModel.progress / (float)acceptModel.clearcount);
                    // Integer arithmetic truncates the percent: 3 of 4 gives 300 / 4 = 75%, and 1
                    // of 3 gives 100 / 3 = 33%.
                    missionGageBar.GetComponentInChildren<UILabel>().text = ((acceptModel.progress * 100) / acceptModel.clearcount) + "%";

                    // The first reward slot always shows the experience amount; slots two and
                    // three depend on the optional reward ids.
                    rewardSprite1.spriteName = "EXP";
                    rewardLabel1.text = "X " + acceptModel.exp;

                    // An empty or missing reward1 hides slot two.
                    if(!string.IsNullOrEmpty(acceptModel.reward1)){
                        reward2.SetActive(true);
                        rewardSprite2.atlas = ServerData.changeStringToAtlas(acceptModel.reward1);
                        rewardSprite2.spriteName = acceptModel.reward1;

                        // These ids are shown as a bare count. Any other id is treated as an item
                        // id, and its name is looked up in the item table.
                        if(acceptModel.reward1.CompareTo("RUBY") == 0
                            || acceptModel.reward1.CompareTo("GOLD") == 0
                            || acceptModel.reward1.CompareTo("POSION_EN") == 0
                            ){
                                rewardLabel2.text = "X " + acceptModel.rewardcount1;

                        }else{
                            // reward1 is the key into itemId2BaseItemModelHash, and itemName from
                            // the result gives text like "name X5".
                            BaseItemModel model = ServerData.itemId2BaseItemModelHash[acceptModel.reward1] as BaseItemModel;                        
                            rewardLabel2.text = model.itemName + " X" + acceptModel.rewardcount1;
                        }
                    }else{
                        reward2.SetActive(false);
                    }

                    if(!string.IsNullOrEmpty(acceptModel.reward2)){
                        reward3.SetActive(true);
                        rewardSprite3.atlas = ServerData.changeStringToAtlas(acceptModel.reward2);
                        rewardSprite3.spriteName = acceptModel.reward2;

                        // Slot three shows a bare count only for RUBY and GOLD; every other id,
                        // POSION_EN included, goes through the item name lookup.
                        if(acceptModel.reward2.CompareTo("RUBY") == 0 || acceptModel.reward2.CompareTo("GOLD") == 0){
                            rewardLabel3.text = "X " + acceptModel.rewardcount2;
                        }else{
                            BaseItemModel model = ServerData.itemId2BaseItemModelHash[acceptModel.reward2] as BaseItemModel;
                            // Here the count goes on a second line under the item name.
                            rewardLabel3.text = model.itemName + "\nX " + acceptModel.rewardcount2;
                        }
                    }else{
                        reward3.SetActive(false);
                    }
                    
                }else{
                    // Reset so the list passes below see no accepted id left over from an earlier
                    // load.
                    acceptModel = new GuildMissionModel();
                    progressInfo.gameObject.SetActive(false);
                    emptyLabel.SetActive(true);
                }

                // Removes the previous rows under the grid before rebuilding.
                ServerData.deleteItem(gridObject);
                        
                JArray serverList = res.Value<JArray>("list");
                GameObject missionTemp = ResourceFactory.Load("prefabs/Guild/guildMissionItemButton") as GameObject;

                // Two passes over the same list put the accepted mission's row first, initialised
                // with true, and then every other row in server order. Each pass parses its own
                // model from the JSON.
                for(int i = 0; i < serverList.Count; i++){
                    GuildMissionModel model = new GuildMissionModel();
                    model.init(serverList[i]);

                    if(model.id == acceptModel.id){
                        GameObject missionObject = NGUITools.AddChild(gridObject, missionTemp);
                        missionObject.GetComponent<GuildMissionItem>().init(model, this, true);     
                    }
                }

                for(int i = 0; i < serverList.Count; i++){
                    GuildMissionModel model = new GuildMissionModel();
                    model.init(serverList[i]);

                    if(model.id != acceptModel.id){
                        GameObject missionObject = NGUITools.AddChild(gridObject, missionTemp);
                        missionObject.GetComponent<GuildMissionItem>().init(model, this, false);  
                    }
                }

                // Lays out the new rows after all of them have been added.
                grid.Reposition();

                // Slides this panel to the origin over 0.3 seconds; close moves it back out the
                // same way.
                TweenPosition.Begin(gameObject, 0.3f, Vector3.zero);

                // Starts the countdown in Update.
                isMissionLoad = true;

                break;

            case "missionAccept":
                ServerData.showToast(Lang.getString("CL01700"), false);
                // Reloads so the panel and the list reflect the changed acceptance state.
                getInfo();
                break;

            case "missionCancel":
                ServerData.showToast(Lang.getString("CL01701"), false);
                getInfo();
                break;

            case "notice":
                ServerData.showToast(Lang.getString(res.Value<string>("msg")), false);
                break;

            // The player is not in a guild: return to the map, show the server's message and close
            // this screen.
            case "notguild":
                ServerData.viewmap();
                ServerData.showToast(Lang.getString(res.Value<string>("msg")), false);
                close();
                break;
        }
    }

   
    /// <summary>
    /// Resolves every UI reference by fixed child path before the first load, because ServerConnect
    /// writes to them without null checks. If a child name in the prefab changes, FindChild returns
    /// null and the chained call throws.
    /// </summary>
    private void Awake()
    {
        missionGridPanel = transform.FindChild("requestMissionPanel").FindChild("missionGridPanel");
        grid = missionGridPanel.FindChild("grid").GetComponent<UIGrid>();
        gridObject = grid.gameObject;

        progressMissionPanel = transform.FindChild("progressMissionPanel");
        Transform labelPanel = progressMissionPanel.FindChild("labelPanel");
        emptyLabel = labelPanel.FindChild("emptyLabel").gameObject;

        progressInfo = progressMissionPanel.FindChild("progressInfo");
        labelPanel = progressInfo.FindChild("labelPanel");
        missionTitleLabel = labelPanel.FindChild("missionTitleLabel").GetComponent<UILabel>();
        conditionLabel = labelPanel.FindChild("conditionLabel").GetComponent<UILabel>();
        memberLabel = labelPanel.FindChild("memberLabel").GetComponent<UILabel>();
        levelLabel = labelPanel.FindChild("levelLabel").GetComponent<UILabel>();
        timeLabel = labelPanel.FindChild("timeLabel").GetComponent<UILabel>();
        missionSprite = progressInfo.FindChild("missionIcon").FindChild("missionIconSprite").GetComponent<UISprite>();
        missionGageBar = progressInfo.FindChild("missionGageBar").GetComponent<UISlider>();

        Transform requestInfo = progressInfo.FindChild("requestInfo");

        reward1 = requestInfo.FindChild("rewardItem").FindChild("Item1").gameObject;
        reward2 = requestInfo.FindChild("rewardItem").FindChild("Item2").gameObject;
        reward3 = requestInfo.FindChild("rewardItem").FindChild("Item3").gameObject;

        rewardSprite1 = reward1.transform.FindChild("itemIcon").GetComponent<UISprite>();
        rewardLabel1 = reward1.transform.FindChild("rewardLabel").GetComponent<UILabel>();

        rewardSprite2 = reward2.transform.FindChild("itemIcon").GetComponent<UISprite>();
        rewardLabel2 = reward2.transform.FindChild("rewardLabel").GetComponent<UILabel>();

        rewardSprite3 = reward3.transform.FindChild("itemIcon").GetComponent<UISprite>();
        rewardLabel3 = reward3.transform.FindChild("rewardLabel").GetComponent<UILabel>();

        // Starts the first missionLoad once all references exist.
        getInfo();

    }

    /// <summary>
    /// Asks for confirmation first. The dialog gets this object and the name of missionCancelExe,
    /// the method that sends the actual cancel request.
    /// </summary>
    [SkipRenameAttribute]
    void missionCancel()
    {
        ServerData.ConfirmDialog(gameObject, "missionCancelExe", Lang.getString("CL01698"));
    }

    [SkipRenameAttribute]
    void missionCancelExe(){
        ServerData.ServerLoading();

        Hashtable questData = new System.Collections.Hashtable();
        questData.Add("lang", ServerData.lang);
        questData.Add("svr", ServerData.svr);
        questData.Add("platform", ServerData.platform);
        questData.Add("uid", ServerData.uid);
        questData.Add("guild", ServerData.guild);

        questData.Add("command", "missionCancel");

        string Json = JsonWriter.Serialize(questData);

        // The reply is routed to the method named ServerConnect on this gameObject.
        HTTPREQUEST.HttpRequest HR = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, gameObject, Json, 1, 0, "ServerConnect");
        StartCoroutine(HR.send());
    }

    /// <summary>
    /// Requests the missionLoad data. The payload carries language, server, platform, player uid
    /// and guild, plus the command name the reply is answered under.
    /// </summary>
    public void getInfo(){
        ServerData.ServerLoading();
        Hashtable questData = new System.Collections.Hashtable();
        questData.Add("lang", ServerData.lang);
        questData.Add("svr", ServerData.svr);
        questData.Add("platform", ServerData.platform);
        questData.Add("uid", ServerData.uid);
        questData.Add("guild", ServerData.guild);

        questData.Add("command", "missionLoad");

        string Json = JsonWriter.Serialize(questData);

        HTTPREQUEST.HttpRequest HR = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, gameObject, Json, 1, 0, "ServerConnect");
        StartCoroutine(HR.send());
    }

    /// <summary>
    /// Sends missionAccept for the given mission id. On a reply ServerConnect shows a toast and
    /// calls getInfo, so the accepted row is drawn first in the rebuilt list.
    /// </summary>
    public void accept(int id){
        ServerData.ServerLoading();

        Hashtable questData = new System.Collections.Hashtable();
        questData.Add("lang", ServerData.lang);
        questData.Add("svr", ServerData.svr);
        questData.Add("platform", ServerData.platform);
        questData.Add("uid", ServerData.uid);
        questData.Add("guild", ServerData.guild);

        questData.Add("id", id);

        questData.Add("command", "missionAccept");

        string Json = JsonWriter.Serialize(questData);

        HTTPREQUEST.HttpRequest HR = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, gameObject, Json, 1, 0, "ServerConnect");
        StartCoroutine(HR.send());
    }

    /// <summary>
    /// While a load is active, counts remainTime down by frame time. The label shows the value
    /// before the subtraction, and once remainTime is zero or below the flag is cleared, so the
    /// countdown stops until the next load.
    /// </summary>
    void Update()
    {
        if(isMissionLoad){
            if(remainTime > 0){
                timeLabel.text = ServerData.TimeText(remainTime);
                remainTime -= Time.deltaTime;
            }else{
                isMissionLoad = false;
                timeLabel.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Slides the panel 1000 units down over 0.3 seconds and destroys it at 0.31 seconds, just
    /// after the tween ends.
    /// </summary>
    [SkipRenameAttribute]
    void close()
    {
        TweenPosition.Begin(gameObject, 0.3f, new Vector3(0f, -1000f, 0f));

        Destroy(gameObject, 0.31f);
    }

   
}
