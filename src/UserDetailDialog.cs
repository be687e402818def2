/*
 * Shows another user's profile popup. init looks up its labels and panel, stores rankType and
 * selectUid, and sends a userDetailLoad request. ServerConnect handles the reply by command. A
 * userDetailLoad reply fills level, name, rank and battle point and adds a unitSmallItem for each
 * entry in "list". Other replies show toasts, delete the dialog panel, or close the popup and
 * return to the map.
 */
using System.Collections;
using UnityEngine;

using System;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using HTTPREQUEST;

#region ***** class definition *****
[Beebyte.Obfuscator.Skip()]
public class UserDetailDialog : MonoBehaviour {
    private Transform unitAddPanel;
    private UILabel battlePointLabel;
    private UILabel nameLabel;
    private UILabel rankLabel;

    private string rankType;
    private string selectUid;

    private int userlevel;
    private string myName;
    private int rank;
    private int battlepoint;

    #region 함수
    /// <summary>
    /// There is no Awake here, so the children are found in init, which must run before any reply
    /// arrives.
    /// </summary>
    public void init(string rankType, string selectUid) {
        unitAddPanel = transform.FindChild("UnitAddPanel");

        battlePointLabel = transform.FindChild("BattlePointLabel").GetComponent<UILabel>();
        nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
        rankLabel = transform.FindChild("RankLabel").GetComponent<UILabel>();
        
        this.rankType = rankType;
        this.selectUid = selectUid;
        
        getInfo();
    }
    #endregion
    #region 닫기
     
    public void close() {
        Destroy(gameObject);
    }
    #endregion
    #region 서버연결
    [Beebyte.Obfuscator.SkipRename()]
    void ServerConnect(string text) {
        string command;

        JToken jt = JsonConvert.DeserializeObject<JToken>(text);
        command = jt.Value<string>("command");
        switch(command) {
            case "userDetailLoad":
                userlevel = jt.Value<int>("userlevel");
                myName = jt.Value<string>("name");
                rank = jt.Value<int>("rank");
                battlepoint = jt.Value<int>("battlepoint");

                battlePointLabel.text = battlepoint.ToString();
                nameLabel.text = "Lv." + userlevel + " " + myName;
                // The rank number fills the placeholder of a localized format string.
                rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), new string[] { rank.ToString() });


                JArray list = jt.Value<JArray>("list");
                // The prefab is loaded once and reused for every entry in the list.
                GameObject bottom = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
                for(int i = 0; i < list.Count; i++) {

                    JToken childResult = list[i];
                    GameObject obj = NGUITools.AddChild(unitAddPanel.gameObject, bottom);
                    // Each item is initialized from its list entry with the flags false, false,
                    // true.
                    obj.GetComponent<UnitSmallItem>().init(childResult, false, false, true);
                    Vector3 temp = Vector3.zero;
                    // The first six items go at fixed x positions about 90 apart on y -110, so
                    // index 3 lands at x -84. Index 6 and later stay at Vector3.zero.
                    if(i == 0) {
                        temp.x = -355;
                        temp.y = -110;
                        temp.z = -5;
                    } else if(i == 1) {
                        temp.x = -265;
                        temp.y = -110;
                        temp.z = -5;
                    } else if(i == 2) {
                        temp.x = -174;
                        temp.y = -110;
                        temp.z = -5;
                    } else if(i == 3) {
                        temp.x = -84;
                        temp.y = -110;
                        temp.z = -5;
                    } else if(i == 4) {
                        temp.x = 6;
                        temp.y = -110;
                        temp.z = -5;
                    } else if(i == 5) {
                        temp.x = 96;
                        temp.y = -110;
                        temp.z = -5;
                    }
                    obj.transform.localPosition = temp;

                }

                break;
            case "guildWarEntryBan":
            // A "free" ban and any other ban type show different toasts; both delete the dialog
            // panel.
            string type = jt.Value<string>("type");
            if(type.Equals("free")) {
                ServerData.showToast(Lang.getString("CL02166"));
            } else {
                ServerData.showToast(Lang.getString("CL02388"));
            }
            ServerData.deleteItem(ServerData.dialogPanel);
            break;
            case "notice":
                // The message text is shown as sent, without a language lookup.
                ServerData.showToast(jt.Value<string>("msg"));
                break;
            case "notguild":
                // The map is shown first, then the message is looked up as a language key, and
                // then this popup is destroyed.
                ServerData.viewmap();
                ServerData.showToast(Lang.getString(jt.Value<string>("msg")));
                close();
                break;

        }
    }
    #endregion
    void getInfo() {
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("rankType", rankType);
        hash.Add("selectUid", selectUid);
        hash.Add("command", "userDetailLoad");

        String hashJsonString = JsonFx.Json.JsonWriter.Serialize(hash);
        HTTPREQUEST.HttpRequest httpRequest;
        // The reply returns by method name to ServerConnect, which is why that method carries
        // SkipRename.
        httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, hashJsonString, (int)HTTPREQUEST.ConnetionType.once, (int)HTTPREQUEST.ProgressType.no_progress, "ServerConnect");
        StartCoroutine(httpRequest.send());
    }
}
#endregion
