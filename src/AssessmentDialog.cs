/*
 * Runs a comment board for one unit. init stores the unit id and a check mode, then requests the
 * list. Each request goes to the same endpoint, and ServerConnect dispatches the reply on its
 * echoed command. A load reply rebuilds the grid with every entry of list, then entries of list2
 * up to limitCount, placing a more-view button when the limit is reached; moreViewClicked
 * continues from itemCount. Successful write, recommend and delete replies reload the list. check
 * selects between two prefab sets and titles, and only mode 0 has a text input.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic ;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;
using EVNEREN;

public class AssessmentDialog : MonoBehaviour {

    /// <summary>
    /// Sent with load and write requests; set only by init.
    /// </summary>
    string unitid;
    JToken mytoken;
    UIPanel gridPanel;
    UIGrid grid;
    GameObject gridObject;
    UIInput speechInput;
    /// <summary>
    /// Number of list2 entries after which the more-view button is placed. It becomes 5 on the
    /// first load, grows by 10 each time the button is placed and is never reset.
    /// </summary>
    int limitCount;
    /// <summary>
    /// Debounce shared by submit and more-view. Either one sets it, resetButtonFlag clears it one
    /// second later, and every load reply clears it too.
    /// </summary>
    bool buttonflag;
    GameObject moreViewObj;
    /// <summary>
    /// Entries of the last load reply: list is shown in full, list2 in pages.
    /// </summary>
    JArray list = new JArray();
    JArray list2 = new JArray();
    /// <summary>
    /// itemCount counts list2 entries placed so far. itemPositionY is the y of the next item, and
    /// each AssessmentItemButton.init moves it down by that item's height.
    /// </summary>
    public int itemCount{get;set;}
    public float itemPositionY{get;set;}
    
    /// <summary>
    /// 0 selects the assessment prefabs, title and input; any other value selects the EllanBless
    /// prefabs and finds no input.
    /// </summary>
    public int check{get;set;}

	// Use this for initialization
    void Awake() {
        Transform myTrans = transform;
        // Only the grid is found here; speechInput is found in init, and only for check 0.
        gridPanel = myTrans.FindChild("GridPanel").GetComponent<UIPanel>();
        grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
        gridObject = grid.gameObject;
    }

    void requestAsseLoad()
    {

        // Shows the loading indicator; ServerConnect removes it when a reply arrives.
        ServerData.ServerLoading();
        
        Hashtable reqData = new Hashtable();
        reqData.Add("lang", ServerData.lang);
        reqData.Add("svr", ServerData.svr);
        reqData.Add("platform", ServerData.platform);
        reqData.Add("uid", ServerData.uid);
        reqData.Add("unitid", unitid);
        reqData.Add("command", "assessmentload");
        
        string json = JsonWriter.Serialize(reqData);
        
        // Names ServerConnect on this object as the reply handler, as every request in this class
        // does.
        HttpRequest req = new HttpRequest(HttpUrlFactory.ACCESSMENT, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    /// <summary>
    /// reWrite is 0 for a first submit and 1 once the user confirms overwriting after a duplicate
    /// reply. The content comes from speechInput, which exists only in check 0.
    /// </summary>
    public void requestWrite(int reWrite = 0)
    {
        ServerData.ServerLoading();

        Hashtable reqData = new Hashtable();
        reqData.Add("lang", ServerData.lang);
        reqData.Add("svr", ServerData.svr);
        reqData.Add("platform", ServerData.platform);
        reqData.Add("uid", ServerData.uid);
        reqData.Add("unitid", unitid);
        reqData.Add("rewrite", reWrite);
        reqData.Add("content", speechInput.value);
        reqData.Add("command", "write");

        string json = JsonWriter.Serialize(reqData);

        HttpRequest req = new HttpRequest(HttpUrlFactory.ACCESSMENT, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    /// <summary>
    /// id is the server id of one entry, passed in from AssessmentItemButton.
    /// </summary>
    public void requestRecommend(long id)
    {
        ServerData.ServerLoading();

        Hashtable reqData = new Hashtable();
        reqData.Add("lang", ServerData.lang);
        reqData.Add("svr", ServerData.svr);
        reqData.Add("platform", ServerData.platform);
        reqData.Add("uid", ServerData.uid);
        reqData.Add("id", id);
        reqData.Add("command", "recommend");

        string json = JsonWriter.Serialize(reqData);

        HttpRequest req = new HttpRequest(HttpUrlFactory.ACCESSMENT, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }

    public void requestDelete(long id)
    {
        ServerData.ServerLoading();

        Hashtable reqData = new Hashtable();
        reqData.Add("lang", ServerData.lang);
        reqData.Add("svr", ServerData.svr);
        reqData.Add("platform", ServerData.platform);
        reqData.Add("uid", ServerData.uid);
        reqData.Add("id", id);
        reqData.Add("command", "delete");

        string json = JsonWriter.Serialize(reqData);

        HttpRequest req = new HttpRequest(HttpUrlFactory.ACCESSMENT, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }
    
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();

        string command;

        JToken json = JsonConvert.DeserializeObject<JToken>(text);
        command = json.Value<string>("command");
        switch (command)
        {
            case "assessmentload":
            {
                    // Paging and position restart because the grid is refilled from the top.
                    itemCount = 0;
                    itemPositionY = 0f;

                    // Cleared here so a finished reload re-enables submit and more-view without
                    // waiting for the timer.
                    buttonflag = false;
                    list = json.Value<JArray>("list");
                    list2 = json.Value<JArray>("list2");

                    ServerData.deleteItem(gridObject);

                    // Only the first load sets 5; later loads keep the raised limit. With 20 list2
                    // entries, the first load shows 5 and raises the limit to 15, and a reload
                    // then shows 15.
                    if(limitCount < 1)
                    {
                        limitCount = 5;
                    }

                    GameObject resObj = null;
                    if(check == 0)
                    {
                        resObj = ResourceFactory.Load("prefabs/Assessment/AssessmentItemButton") as GameObject;
                    }
                    else
                    {
                        resObj = ResourceFactory.Load("prefabs/EllanBlessDialog/EllanBlessAsseItemButton") as GameObject;
                    }

                    // Ranked entries from list are always shown in full and do not count toward
                    // itemCount.
                    for(int i=0;i<list.Count;i++)
                    {
                        GameObject itemObj = NGUITools.AddChild(gridObject, resObj);
                        itemObj.GetComponent<AssessmentItemButton>().init(this, list[i], true);
                    }

                    for(int i=0;i<list2.Count;i++)
                    {
                        GameObject itemObj = NGUITools.AddChild(gridObject, resObj);
                        itemObj.GetComponent<AssessmentItemButton>().init(this, list2[i], false);
                        itemCount++;
                        // Worked case: with limitCount 5 and 8 list2 entries, entries 0 to 4 are
                        // added and itemCount reaches 5. The button goes at the next y, the limit
                        // becomes 15 and the loop stops. The button is also placed when list2
                        // holds exactly limitCount entries.
                        if(limitCount <= itemCount)
                        {
                            if(check == 0)
                            {
                                moreViewObj = NGUITools.AddChild(gridObject, ResourceFactory.Load("prefabs/Assessment/MoreviewButton") as GameObject);
                            }
                            else
                            {
                                moreViewObj = NGUITools.AddChild(gridObject, ResourceFactory.Load("prefabs/EllanBlessDialog/MoreviewButton") as GameObject);
                            }

                            // itemPositionY already sits just below the last item, because each
                            // item's init moved it down.
                            moreViewObj.transform.localPosition = new Vector3(0f, itemPositionY, 0f);
                            UIButtonMessage buttonMessage = moreViewObj.GetComponent<UIButtonMessage>();
                            buttonMessage.target = gameObject;
                            limitCount += 10;
                            break;
                        }
                    }

                    // Lays out the children added above.
                    grid.Reposition();
                    break;
            }
            case "write":
            {
                    // Cleared for every result; a duplicate reply refills it below with the
                    // server's content.
                    speechInput.value = string.Empty;
                    if(json.Value<string>("result").Equals("success"))
                    {
                        ServerData.showToast(json.Value<string>("notice"), false);
                        requestAsseLoad();
                    }
                    else if(json.Value<string>("result").Equals("duplicate"))
                    {
                        // Accepting the confirm dialog calls reWrite on this object, which resends
                        // with rewrite 1.
                        ServerData.ConfirmDialog (gameObject, "reWrite", json.Value<string>("notice"),
                            null, 0);
                        speechInput.value = json.Value<string>("content");
                    }
                    else
                    {
                        ServerData.showToast(json.Value<string>("notice"), false);
                    }
                    break;
            }
            case "recommend":
            {
                ServerData.showToast(json.Value<string>("notice"), false);
                
                // Guarded because speechInput is only found when check is 0.
                if(speechInput != null)
                {
                    speechInput.value = string.Empty;
                }
                
                if(json.Value<string>("result").Equals("success"))
                {
                    requestAsseLoad();
                }
                break;
            }
            case "delete":
            {
                ServerData.showToast(json.Value<string>("notice"), false);
                
                speechInput.value = string.Empty;
                
                if(json.Value<string>("result").Equals("success"))
                {
                    requestAsseLoad();
                }
                break;
            }
        }
        
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void reWrite()
    {
        requestWrite(1);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void OnSubmit()
    {
        CCLog.Log("OnSubmit CAlled");
        // Empty input shows a toast and sends nothing.
        if(speechInput.value == null || speechInput.value == string.Empty)
        {
            ServerData.showToast(Lang.getString("CL00223"), false);
            return;
        }

        // Ignores presses made within a second of the last submit or more-view.
        if(buttonflag)
        {
            return;
        }
        buttonflag = true;
        requestWrite();
        StartCoroutine(resetButtonFlag());
    }

    /// <summary>
    /// Reopens submit and more-view after one second and lays the grid out again, placing any items
    /// added since the last layout.
    /// </summary>
    IEnumerator resetButtonFlag()
    {
        yield return new WaitForSeconds(1f);
        buttonflag = false;
        grid.Reposition();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void moreViewClicked()
    {
        if(buttonflag)
        {
            return;
        }

        buttonflag = true;

        // The old button is removed before more entries are appended, so only one button ends the
        // list.
        if(moreViewObj != null)
        {
            Destroy(moreViewObj);
        }

        // itemCount rises once per list2 entry placed and resets on each load, so it never exceeds
        // list2.Count; when the two are equal the loop adds nothing.
        if(itemCount <= list2.Count)
        {
            GameObject resObj = null;
            if(check == 0)
            {
                resObj = ResourceFactory.Load("prefabs/Assessment/AssessmentItemButton") as GameObject;
            }
            else
            {
                resObj = ResourceFactory.Load("prefabs/EllanBlessDialog/EllanBlessAsseItemButton") as GameObject;
            }

            // Continues from the first list2 entry not yet shown. With 20 entries after a first
            // load (limit now 15), entries 5 to 14 are added, a new button follows and the limit
            // becomes 25.
            int startIndex = itemCount;
            for(int i=startIndex;i<list2.Count;i++)
            {
                GameObject itemObj = NGUITools.AddChild(gridObject, resObj);
                itemObj.GetComponent<AssessmentItemButton>().init(this, list2[i], false);
                itemCount++;
                
                if(limitCount <= itemCount)
                {
                    if(check == 0)
                    {
                        moreViewObj = NGUITools.AddChild(gridObject, ResourceFactory.Load("prefabs/Assessment/MoreviewButton") as GameObject);
                    }
                    else
                    {
                        moreViewObj = NGUITools.AddChild(gridObject, ResourceFactory.Load("prefabs/EllanBlessDialog/MoreviewButton") as GameObject);
                    }

                    moreViewObj.transform.localPosition = new Vector3(0f, itemPositionY, 0f);
                    UIButtonMessage buttonMessage = moreViewObj.GetComponent<UIButtonMessage>();
                    buttonMessage.target = gameObject;
                    limitCount += 10;
                    break;
                }
            }
        }

        // Layout of the new items happens in resetButtonFlag after the delay, not here.
        StartCoroutine(resetButtonFlag());
    }

    /// <summary>
    /// Call once after creating the dialog: it sets the mode, the title and the input, then starts
    /// the first load.
    /// </summary>
    public void init(string unitid, int check = 0)
    {
        this.unitid = unitid;
        this.check = check;

        if(check == 0)
        {
            speechInput = transform.FindChild("SpeechButton").GetComponent<UIInput>();
            transform.FindChild("MainLabel").FindChild("Assessment").GetComponent<UILabel>().text = Lang.getString("CL00611");
        }
        else
        {
            transform.FindChild("MainLabel").FindChild("Assessment").GetComponent<UILabel>().text = Lang.getString("CL00613");
        }

        requestAsseLoad();
    }
}
