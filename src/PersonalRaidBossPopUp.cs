/*
 * Popup that shows either the normal or the chaos raid message. Its buttons first send a
 * "checkconnect" request to the PVP endpoint, naming ServerConnect as the response handler. ok and
 * close record which button was pressed, and the response then either returns to the town scene or
 * destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using JsonFx.Json;

public class PersonalRaidBossPopUp : MonoBehaviour {
    enum PanelKind {
        NormalPanel, ChaosPanel
    }
    /// <summary>
    /// Built in Awake in the same order as PanelKind, so the enum value cast to int indexes the
    /// matching panel.
    /// </summary>
    List<Transform> listPanel;

    /// <summary>
    /// true shows only the chaos panel and false shows only the normal panel. Awake must have run
    /// before this is set.
    /// </summary>
    public bool IsChaosMsg {
        set {
            PanelKind data = PanelKind.ChaosPanel;
            listPanel[(int)PanelKind.NormalPanel].gameObject.SetActive(!value);
            listPanel[(int)data].gameObject.SetActive(value == true);
        }
    }


    void Awake() {
        listPanel = new List<Transform>() {
            transform.FindChild("RoodNormalRaid"),
            transform.FindChild("RoodChaosRaid")
        };
    }
    private bool okcheck = false;
    private bool closecheck = false;
    void requestCheckConnect()
    {
        Hashtable parameters = new Hashtable();
        parameters.Add("lang", EVNEREN.ServerData.lang);
        parameters.Add("svr", EVNEREN.ServerData.svr);
        parameters.Add("platform", EVNEREN.ServerData.platform);
        parameters.Add("uid", EVNEREN.ServerData.uid);
        parameters.Add("account", EVNEREN.ServerData.account);
        parameters.Add("connectvalue", EVNEREN.ServerData.connectValue);
        parameters.Add("command", "checkconnect");

        string json = JsonWriter.Serialize(parameters);
        HTTPREQUEST.HttpRequest pvpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP, this.gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(pvpRequest.send());
    }

    /// <summary>
    /// Sets closecheck, then asks the server; the popup is removed only when the response arrives.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void close() {
        closecheck = true;
        requestCheckConnect();
    }

    /// <summary>
    /// Starts at one tenth scale so scaleUpDialog can grow the dialog into view.
    /// </summary>
    void Start() {
        transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        DialogPopUpAnimation.scaleUpDialog(this.gameObject);
    }
    [Beebyte.Obfuscator.SkipRename]
    void ok() {
        okcheck = true;
        requestCheckConnect();
    }

    /// <summary>
    /// Acts only on a "checkconnect" response whose concheck is false; a true result leaves the
    /// popup as it is. On ok it sets the raid-load flag, clears the selected boss to −1 and loads
    /// the town scene. On close it destroys this popup. The flags are never cleared, so if both
    /// were set, both actions run.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void ServerConnect(string text)
    {        
        string command = null;
        JToken json = JsonConvert.DeserializeObject<JToken>(text);

        command = json.Value<string>("command");
        switch (command)
        {
            case "checkconnect":
                bool concheck = json.Value<bool>("concheck");
                CCLog.Log("concheck is : " + concheck);
                if (concheck == false)
                {
                    if (okcheck == true)
                    {
                        EVNEREN.ServerData.PRAIDLOAD = true;
                        EVNEREN.ServerData.personalRaidBoss = -1;
                        EVNEREN.ServerData.SceneLoading(3.0f, "town", true);
                    }
                    if (closecheck == true)
                    {
                        Destroy(this.gameObject);
                    }
                }
                break;
        }
    }
    static Dictionary<string, int> amy;
}
