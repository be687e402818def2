/*
 * Confirms the sale of one unit and handles the server reply. init must run after Awake has cached
 * the gold label; it stores the unit and its owning UnitDialog and shows the price. ok sends a
 * "sellunit" request whose reply reaches ServerConnect. On a sale, ServerConnect updates gold and
 * cash, closes the unit dialog, removes the unit from the inventory and destroys this popup; on a
 * notice it shows a toast and closes.
 */
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

/**
* @description 유닛 판매 
* @see
*/
public class UnitSellConfirmManager : MonoBehaviour
{
    // ui
    private UILabel goldLabel;
    private UnitCommonModel common;
    private UnitDialog rootParent;
    public UnitSellConfirmManager() { }

    public void init(UnitCommonModel common, UnitDialog rootParent, int gold)
    {
        this.common = common;
        this.rootParent = rootParent;

        // The price is prefixed with a colour tag so it renders tinted inside the localized
        // sentence.
        goldLabel.text =  LangFormatString.formatString(Lang.getString("CL00239"), new string[] {"[ffbb33]"+gold});
    }
    
    // 서버 통신
    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        // Clears the loading indicator raised in ok before branching, so it is removed whatever
        // command comes back.
        ServerData.ServerLoadingDelete();

        string command;
        JToken data = JsonConvert.DeserializeObject<JToken>(text);

        command = data.Value<string>("command");

        // Commands other than the two below are ignored and leave this popup open.
        switch(command)
        {
            case "sellunit" : 
            {
                ServerData.gold = data.Value<long>("gold");    
                ServerData.cash = data.Value<int>("cash");    
                ServerData.refreshGoldNCash();
                rootParent.close();
                rootParent.invenParent.deleteUnitItem (common);
                close ();
                break;
            }
            case "notice":
            {
                ServerData.showToast(data.Value<string>("msg"), false);
                close();
                break;
            }
        }
    }


    [Beebyte.Obfuscator.SkipRename]
    private void close()
    {
        Destroy(gameObject); 
    }

    // 판매 버튼 클릭
    [Beebyte.Obfuscator.SkipRename]
    private void ok()
    {
        ServerData.ServerLoading();

        Hashtable hash = new Hashtable();

        hash.Add("lang", ServerData.lang);    
        hash.Add("svr", ServerData.svr);    
        hash.Add("platform", ServerData.platform);    
        hash.Add("uid", ServerData.uid);    
        hash.Add("playerunit_id", common.serverId);   
        hash.Add("command", "sellunit");   

        string sendMsg = JsonFx.Json.JsonWriter.Serialize(hash);
        // The reply is routed to the method named "ServerConnect" on this game object, so renaming
        // that method breaks the response path.
        HTTPREQUEST.HttpRequest msg = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, sendMsg, 1, 0, "ServerConnect");
        StartCoroutine(msg.send());
    }

    void Awake()
    {
        goldLabel = transform.FindChild("GoldLabel").GetComponent<UILabel>();    
    }
}
