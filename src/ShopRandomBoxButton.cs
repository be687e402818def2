/*
 * Drives one summon-box button in the shop. init fills the title, days left and used/maximum count
 * from a server token. clicked checks the panel's accessory and unit limits against summonCount
 * plus bonusCount, the remaining count and the player's cash, then opens a confirm dialog that
 * calls requestcashClicked by name. requestcashClicked posts a "summon" command, and the reply
 * arrives in ServerConnect. On success, ServerConnect stores the new currency values and opens the
 * ten-pick dialog with the result list. It then sends analytics events and refreshes the map,
 * quests and parent labels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;

public class ShopRandomBoxButton : MonoBehaviour
{
    private ShopDialog ShopDlgParent;
    private ShopSummonPanel shopParent;
    private UILabel titleLabel, textLabel, dailyLabel, countLabel;
    private GameObject limitedMark;
    private UISprite mainSprite;
    private UILabel priceLabel;
    private int category;
    private int isOpen;
    private int endDays;
    /// <summary>
    /// Server field "mycount"; clicked treats it as the number of summons left and needs at least
    /// 1.
    /// </summary>
    private int count;
    private string mark;
    private int price;
    private string name;
    private GameObject textAlphaObj;
    private int my_id;
    private int maxcount;
    private int summonCount, bonusCount;
    private static Dictionary<string, int> aos;

    void Awake()
    {
        titleLabel = transform.FindChild("LabelPanel/Title").GetComponent<UILabel>();
        textLabel = transform.FindChild("LabelPanel/TextLabel").GetComponent<UILabel>();
        limitedMark = transform.FindChild("AddPanel").gameObject;
        dailyLabel = transform.FindChild("LabelPanel/DayLabel").GetComponent<UILabel>();
        countLabel = transform.FindChild("LabelPanel/CountLabel").GetComponent<UILabel>();
        priceLabel = transform.FindChild("ButtonPanel/SummonButton/priceLabel").GetComponent<UILabel>();
    }

    public void init(ShopDialog parent, ShopSummonPanel shopParent, JToken token)
    {
        this.ShopDlgParent = parent;
        this.shopParent = shopParent;
        titleLabel.text = string.Empty;
        if (token != null)
        {
            my_id = token.Value<int>("id");
            CCLog.Log("my id is : " + my_id.ToString());
            name = token.Value<string>("name");
            titleLabel.text = Lang.getString(name);
            price = token.Value<int>("price");

            endDays = token.Value<int>("restDate");
            count = token.Value<int>("mycount");
            maxcount = token.Value<int>("maxcount");
            // Fills the days-left text using "restDate".
            dailyLabel.text = LangFormatString.formatString(Lang.getString("CL02498"), new string[] { (endDays.ToString()) });

            summonCount = token.Value<int>("summon_count");
            bonusCount = token.Value<int>("bonus_count");
            CCLog.Log("Max count is : " + maxcount + ", and my rest count is : " + count + ", and Lang is : " + Lang.getString("CL02796"));
            // The localized count text must contain a '/' so the split gives two halves. Each half
            // is formatted separately, e.g. maxcount 10 and count 3 show "7" and "10" joined by
            // "/".
            char[] charlist = new char[] { '/' };
            string[] stringlist = Lang.getString("CL02796").Split(charlist);
            countLabel.text = LangFormatString.formatString(stringlist[0], new string[] { (maxcount - count).ToString() }) + "/" + LangFormatString.formatString(stringlist[1], new string[] { (maxcount).ToString() });
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void clicked()
    {
        // Both limit checks use the total number of items one summon gives, the summoned items
        // plus the bonus items.
        bool isAccessoryOn = shopParent.isGetAccessory(summonCount + bonusCount);
        bool isUnitOn = shopParent.isGetUnit(summonCount + bonusCount);
        int restCount = count;
        CCLog.Log("summoncount is : " + summonCount + ", and bonuscount is : " + bonusCount + ", and isAccessoryOn :" + isAccessoryOn + ", and isuniton : " + isUnitOn + ", and count is : " + restCount);
        // The toasts below are checked in order: no summons left comes first, then the accessory
        // limit, then the unit limit.
        if (isAccessoryOn && isUnitOn && restCount >= 1)
        {
            if (ServerData.cash >= price)
            {
                string dialogText = LangFormatString.formatString(Lang.getString("CL00587"), new string[] { Lang.getString(name) });
                // The confirm dialog calls requestcashClicked on this object by its method name,
                // so renaming that method breaks the purchase.
                ServerData.consumeDialog(gameObject, "requestcashClicked",
                    Lang.getString(name), "ruby", price.ToString(),
                    dialogText, Lang.getString("CL00588"), null);
            }
            else
            {
                // Not enough cash opens the purchase dialog on the shop dialog instead.
                ServerData.rubyPurchaseDialog(ShopDlgParent.gameObject);
            }
        }
        else if (restCount < 1) ServerData.showToast(Lang.getString("CL02803"), false);
        else if (!isAccessoryOn) ServerData.showToast(Lang.getString("CL02802"), false);
        else if (!isUnitOn) ServerData.showToast(Lang.getString("CL02801"), false);
    }


    [Beebyte.Obfuscator.SkipRenameAttribute]
    void requestcashClicked()
    {
        // Shows the loading overlay; ServerConnect removes it for both "summon" and "notice"
        // replies.
        ServerData.ServerLoading();

        Hashtable Data = new Hashtable();
        Data.Add("lang", ServerData.lang);
        Data.Add("svr", ServerData.svr);
        Data.Add("platform", ServerData.platform);
        Data.Add("uid", ServerData.uid);
        Data.Add("id", my_id);
        Data.Add("langchannel", ServerData.channel + ServerData.langChannel);

        Data.Add("command", "summon");

        string str = JsonWriter.Serialize(Data);

        // The reply is sent back to the "ServerConnect" method on this object.
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(
            HttpUrlFactory.SHOP, gameObject, str, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void ServerConnect(string text)
    {
        JToken jObject = JsonConvert.DeserializeObject<JToken>(text);
        String theCommand;
        theCommand = jObject.Value<string>("command");

        switch (theCommand)
        {
            case "summon":

                ServerData.ServerLoadingDelete();
                bool isExpireDate = false;

                // An "expireDate" of "1" shows a toast and skips everything else in this case.
                if (jObject.Value<string>("expireDate") != null && jObject.Value<string>("expireDate").Equals("1"))
                {
                    ServerData.showToast(Lang.getString("CL02804"), false);
                    isExpireDate = true;
                }
                else
                {

                    CCLog.Log("result is : " + text.ToString());

                    JArray aos = null;

                    // On failure, the server message is shown, but tracking, map refresh and label
                    // update below still run, with aos left null.
                    if (jObject.Value<string>("result") == "success")
                    {
                        aos = jObject.Value<JArray>("list");
                        ServerData.gold = jObject.Value<long>("gold");
                        ServerData.cash = jObject.Value<int>("cash");
                        ServerData.societypoint = jObject.Value<int>("society");

                        StartCoroutine(delayShowDialog(aos));
                    }
                    else
                    {
                        ServerData.UserNotifyDialog(jObject.Value<string>("msg"), null, null);
                    }

                    string trackParam = string.Empty;
                    if (ServerData.isTapjoyOn)
                    {
                        string _event = null;
                        trackParam = TapjoyUnityManager.getGachaParameter();

                        // Box id 14 gets its own event label; every other id uses the generic one.
                        switch (my_id)
                        {
                            case 14:
                                _event = "랜덤박스_11개";
                                break;
                            default:
                                _event = "소환";
                                break;
                        }

                        TapjoyUnityManager.trackEvent("Gacha", "가챠", _event, trackParam, 0);

                        if (aos != null)
                        {
                            trackParam = string.Empty;
                            for (int i = 0; i < aos.Count; i++)
                            {
                                // Builds one "rangrade_maintype; " entry per result, e.g.
                                // "S_RBX_unit; C_RBX_gold; ".
                                trackParam = trackParam + aos[i].Value<string>("rangrade") + "_" + aos[i].Value<string>("maintype") + "; ";
                            }
                        }
                        TapjoyUnityManager.trackEvent("RandomBox", "랜덤가챠11", _event, trackParam, 0);


                    }


                    if (aos != null)
                    {
                        trackParam = string.Empty;
                        for (int i = 0; i < aos.Count; i++)
                        {
                            trackParam = trackParam + aos[i].Value<string>("rangrade") + "_" + aos[i].Value<string>("maintype") + "; ";
                        }
                        CCLog.Log("param 2 is : " + trackParam);
                    }


                    ServerData.viewmap();

                    // Quest data is refreshed only when the reply flags "quest".
                    if (jObject.Value<bool>("quest"))
                    {
                        ServerData.npcrefresh(jObject.Value<JToken>("questObj"));
                    }
                       
                    shopParent.shopParent.setLabel();
                }
                break;

            // A "notice" reply just clears the loading overlay and shows its message.
            case "notice":
                ServerData.ServerLoadingDelete();
                ServerData.showToast(jObject.Value<string>("msg"), false);
                break;
        }
    }

    IEnumerator delayShowDialog(JArray list)
    {
        // Fades the dialog layer in and waits 0.3 seconds before creating the ten-pick dialog. The
        // dialog gets the result list and the summon panel.
        ServerData.dialogFadeIn(true, true);

        yield return new WaitForSeconds(.3f);
        GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel,
            ResourceFactory.Load("prefabs/ShopDialog/shopRandom10PickDialog") as GameObject);
        obj.GetComponent<shopRandom10PickDialog>().init(list, shopParent);
    }
}
