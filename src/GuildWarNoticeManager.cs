/*
 * Runs the guild-war notice board, which has two tabs: posted notices and guild history. Awake
 * caches the widgets and sends noticeload. write posts the input text as noticeinput, and the
 * reply to that triggers a reload. ServerConnect is reached by method name from the HTTP request;
 * it rebuilds both grids from the reply and clears the new-notice indicator. history and notice
 * switch which grid and buttons are visible, and currentType tracks which tab is showing.
 */
using System;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class GuildWarNoticeManager : MonoBehaviour {
  private UISprite languageSprite;
  private UIInput inputButton;
  private Transform gridPanel;
  private UIGrid grid;
  private GameObject gridObject;

  private Transform historyGridPanel;
  private UIGrid historyGrid;
  private GameObject historyGridObject;

  private GameObject noticeButtonObj;
  private GameObject historyButtonObj;
  private GameObject chatInputButton;
  private GameObject languageButton;

  private JArray list;
  private JArray historyList;

  /// <summary>
  /// Defaults to NOTICE, the first enum member, until history is called.
  /// </summary>
  private GuildWarNoticeManager.TYPE currentType;

  private void Awake()
  {
    this.inputButton = this.transform.FindChild("ButtonPanel/ChatInputButton").GetComponent<UIInput>();
    this.inputButton.GetComponentInChildren<UILabel>().text = Lang.getString("CL02387");
    this.gridPanel = this.transform.FindChild("GridPanel");
    this.grid = this.gridPanel.FindChild("Grid").GetComponent<UIGrid>();
    this.gridObject = this.grid.gameObject;
    this.historyGridPanel = this.transform.FindChild("GridPanel2");
    this.historyGrid = this.historyGridPanel.FindChild("Grid").GetComponent<UIGrid>();
    this.historyGridObject = this.historyGrid.gameObject;
    this.noticeButtonObj = this.transform.FindChild("ButtonPanel/GuildBoardButton/BG").gameObject;
    this.historyButtonObj = this.transform.FindChild("ButtonPanel/GuildHistoryButton/BG").gameObject;
    this.chatInputButton = this.transform.FindChild("ButtonPanel/ChatInputButton").gameObject;
    this.getInfo();
    // Because currentType starts as NOTICE, this call hits the guard in notice and returns without
    // changing any panel.
    this.notice();
  }

  [Beebyte.Obfuscator.SkipRename]
  private void getInfo()
  {
    ServerData.ServerLoading();
    Hashtable hashtable = new Hashtable();
    hashtable.Add("lang", ServerData.lang);
    hashtable.Add("svr", ServerData.svr);
    hashtable.Add("platform", ServerData.platform);
    hashtable.Add("uid", ServerData.uid);
    hashtable.Add("command", "noticeload");
    string val = JsonWriter.Serialize(hashtable);
    this.StartCoroutine(new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject,val, 1, 0, "ServerConnect").send());
  }

  [Beebyte.Obfuscator.SkipRename]
  private void close()
  {
    // Destroying the GameObject removes the whole dialog along with this component.
    UnityEngine.Object.Destroy(this.gameObject);
  }

  [Beebyte.Obfuscator.SkipRename]
  public void write()
  {
    // Empty input sends nothing; a request goes out only when there is text.
    if (string.IsNullOrEmpty(this.inputButton.value))
      return;
    Hashtable hashtable = new Hashtable();
    hashtable.Add("lang", ServerData.lang);
    hashtable.Add("svr", ServerData.svr);
    hashtable.Add("platform", ServerData.platform);
    hashtable.Add("uid", ServerData.uid);
    hashtable.Add("notice", this.inputButton.value);
    hashtable.Add("command", "noticeinput");
    string val = JsonWriter.Serialize(hashtable);
    this.StartCoroutine(new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject,val, 1, 0, "ServerConnect").send());
  }

  public void ServerConnect(string text)
  {
    ServerData.ServerLoadingDelete();
    JToken jsonToken = JsonConvert.DeserializeObject<JToken>(text);
    string command = jsonToken.Value<string>("command");
    switch (command)
    {
      case "noticeload":
        // Both grids are passed to deleteItem before rebuilding, so the rows laid out afterwards
        // are the ones from this reply.
        ServerData.deleteItem(this.gridObject);
        ServerData.deleteItem(this.historyGridObject);
        this.list = jsonToken.Value<JArray>("list");
        this.historyList = jsonToken.Value<JArray>("historyList");
        GameObject original = ResourceFactory.Load("prefabs/GuildBattleDialog/guildBoardItemButton") as GameObject;
        // Rows are added from the last entry to the first, so the grid shows the server's list in
        // reverse order. The reply must contain both list and historyList.
        for (int index = this.list.Count - 1; index >= 0; --index)
          NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarNoticeItem>().init(this.list[index]);
        this.grid.Reposition();
        original = ResourceFactory.Load("prefabs/GuildBattleDialog/guildHistoryItemButton") as GameObject;
        for (int index = this.historyList.Count - 1; index >= 0; --index)
          NGUITools.AddChild(this.historyGridObject, original).GetComponent<GuildWarHistoryButton>().init(this.historyList[index]);
        this.historyGrid.Reposition();
        // Loading the board counts as seeing it, so the new-notice flag is cleared and all
        // indicators are refreshed.
        ServerData.newGuildwarNotice=false;
        ServerData.refreshAllIndicator();
        // RefreshAnim is sent to any open guild dialog or guild-battle dialog. DontRequireReceiver
        // keeps SendMessage from complaining when no component handles it.
        if (GameObject.Find("guildDialog(Clone)") != null)
          GameObject.Find("guildDialog(Clone)").SendMessage("RefreshAnim", SendMessageOptions.DontRequireReceiver);
        if (GameObject.Find("guildBattleDialog(Clone)") != null)
        {
          GameObject.Find("guildBattleDialog(Clone)").SendMessage("RefreshAnim", SendMessageOptions.DontRequireReceiver);
          break;
        }
        break;
      case "noticeinput":
        // Clears the input so the same text is not posted again, then reloads so the new post
        // appears in the grid.
        this.inputButton.value = string.Empty;
        this.getInfo();
        break;
      case "guildWarEntryBan":
        string type = jsonToken.Value<string>("type");
        if (type.Equals("free"))
          ServerData.showToast(Lang.getString("CL02166"), false);
        else
          ServerData.showToast(Lang.getString("CL02388"), false);
        ServerData.deleteItem(ServerData.dialogPanel);
        break;
      case "notguild":
        // For a player who is not in a guild, the game returns to the map view, shows the
        // localized message and closes this dialog.
        ServerData.viewmap();
        ServerData.showToast(Lang.getString(jsonToken.Value<string>("msg"), false), false);
        this.close();
        break;
      case "notice":
        ServerData.showToast(Lang.getString(jsonToken.Value<string>("msg"), false), false);
        break;
    }
  }

  [Beebyte.Obfuscator.SkipRename]
  private void history()
  {
    // A one-way switch that acts only while the notice tab is showing, so repeated taps on the
    // history tab do nothing.
    if (this.currentType != TYPE.NOTICE)
      return;
    this.currentType = TYPE.HISTORY;
    this.gridPanel.gameObject.SetActive(false);
    this.historyGridPanel.gameObject.SetActive(true);
    this.chatInputButton.SetActive(false);
    this.noticeButtonObj.SetActive(false);
    this.historyButtonObj.SetActive(true);
  }

  [Beebyte.Obfuscator.SkipRename]
  private void notice()
  {
    // The reverse of history: it acts only while the history tab is showing.
    if (this.currentType != TYPE.HISTORY)
      return;


    this.currentType = TYPE.NOTICE;
    this.gridPanel.gameObject.SetActive(true);
    this.historyGridPanel.gameObject.SetActive(false);
    this.chatInputButton.SetActive(true);
    this.noticeButtonObj.SetActive(true);
    this.historyButtonObj.SetActive(false);
  }

  private enum TYPE
  {
    NOTICE,
    HISTORY,
  }
}
