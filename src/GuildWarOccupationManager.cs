/*
 * Lists the guild's current attack targets and occupied domains in the guild war, and lets the
 * guild give up a domain. Awake sends occupationload. The reply is routed to ServerConnect by
 * method name; it stores the target coordinates, the give-up price and both lists, then builds
 * rows with the current attack target first. sort swaps between an attack-first order and an
 * occupation-first order. Giving up takes two round trips. A row calls checkOccupation, and the
 * checkoccupation50per reply opens a ruby cost dialog. Confirming that dialog calls giveup by
 * name, and the giveup reply reloads the list.
 */
using System;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class GuildWarOccupationManager : MonoBehaviour {
  private Transform gridPanel;
  private UIGrid grid;
  private GameObject gridObject;
  private GameObject sortButton;
  private UILabel sortLabel;
  private UILabel occupationLabel;


  /// <summary>
  /// The cost shown in the give-up dialog. Each occupationload reply sets it, and it is 0 before
  /// the first reply.
  /// </summary>
  public int giveupPrice;

  /// <summary>
  /// These three numbers together identify the current attack target. An attack entry counts as the
  /// target only when all three match.
  /// </summary>
  public int targetAreaNum;

  public int targetDetailAreaNum;

  public int targetDomainNum;

  /// <summary>
  /// Stored from the occupationload reply.
  /// </summary>
  public int targetType;

  private JArray attackList;
  private JArray occupationList;

  /// <summary>
  /// True means the grid currently shows attack entries first. It starts true to match the order
  /// that ServerConnect builds on load.
  /// </summary>
  private bool isAttSort=true;
  private float debuffValue;

  /// <summary>
  /// Set from the last occupationload reply and false until one arrives. getDomainGiveUpButton
  /// exposes it.
  /// </summary>
  private bool domainGiveUpButton;

  /// <summary>
  /// The row chosen in checkOccupation; giveup reads its area numbers.
  /// </summary>
  private GuildWarBattleInfoAttItem guildWarBattleInfoAttItem;

public bool getDomainGiveUpButton() {
    return this.domainGiveUpButton;
}

  [Beebyte.Obfuscator.SkipRename]
  private void sort()
  {
    // Both lists are null until the first occupationload reply. This branch switches from
    // attack-first order to occupations first, then the target attack, then the remaining attacks.
    if (this.isAttSort)
    {
      this.isAttSort = false;
      ServerData.deleteItem(this.gridObject);
      GameObject original = ResourceFactory.Load("prefabs/GuildBattleDialog/battleStatsItemButton") as GameObject;
      for (int index = 0; index < this.occupationList.Count; ++index)
        NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().occupationInit(this.occupationList[index], this);
      for (int index = 0; index < this.attackList.Count; ++index)
      {
        int areaNum = this.attackList[index].Value<int>("areaNum");
        int detailAreaNum = this.attackList[index].Value<int>("detailAreaNum");
        int domainNum = this.attackList[index].Value<int>("domainNum");
        // The next loop's condition is the exact negation of this one, so every attack entry is
        // added exactly once: target matches first, then the rest in list order. With target
        // (2,1,3) and entries (1,1,1) and (2,1,3), the rows are (2,1,3) followed by (1,1,1).
        if (areaNum == this.targetAreaNum && detailAreaNum == this.targetDetailAreaNum && domainNum == this.targetDomainNum)
          NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().attInit(this.attackList[index], this);
      }
      for (int index = 0; index < this.attackList.Count; ++index)
      {
        int areaNum = this.attackList[index].Value<int>("areaNum");
        int detailAreaNum = this.attackList[index].Value<int>("detailAreaNum");
        int domainNum = this.attackList[index].Value<int>("domainNum");
        if (areaNum != this.targetAreaNum || detailAreaNum != this.targetDetailAreaNum || domainNum != this.targetDomainNum)
          NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().attInit(this.attackList[index], this);
      }
      this.sortLabel.text = Lang.getString("CL01951");
      this.grid.Reposition();
    }
    else
    {
      // Switches back to the order that ServerConnect builds: the target attack, the other
      // attacks, then occupations.
      this.isAttSort = true;
      ServerData.deleteItem(this.gridObject);
      GameObject original = ResourceFactory.Load("prefabs/GuildBattleDialog/battleStatsItemButton") as GameObject;
      for (int index = 0; index < this.attackList.Count; ++index)
      {
        int areaNum = this.attackList[index].Value<int>("areaNum");
        int detailAreaNum = this.attackList[index].Value<int>("detailAreaNum");
        int domainNum = this.attackList[index].Value<int>("domainNum");
        if (areaNum == this.targetAreaNum && detailAreaNum == this.targetDetailAreaNum && domainNum == this.targetDomainNum)
          NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().attInit(this.attackList[index], this);
      }      
      for (int index = 0; index < this.attackList.Count; ++index)
      {
        int areaNum = this.attackList[index].Value<int>("areaNum");
        int detailAreaNum = this.attackList[index].Value<int>("detailAreaNum");
        int domainNum = this.attackList[index].Value<int>("domainNum");
        if (areaNum != this.targetAreaNum || detailAreaNum != this.targetDetailAreaNum || domainNum != this.targetDomainNum)
          NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().attInit(this.attackList[index], this);
      }
      for (int index = 0; index < this.occupationList.Count; ++index)
        NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().occupationInit(this.occupationList[index], this);
      // This is the same label that ServerConnect sets for the attack-first order.
      this.sortLabel.text = Lang.getString("CL01952");
      this.grid.Reposition();
    }
  }

  private void getInfo()
  {
    ServerData.ServerLoading();
    Hashtable hashtable = new Hashtable();
    hashtable.Add("lang", ServerData.lang);
    hashtable.Add("svr", ServerData.svr);
    hashtable.Add("platform", ServerData.platform);
    hashtable.Add("uid", ServerData.uid);
    hashtable.Add("guild", ServerData.guild);
    hashtable.Add("command", "occupationload");
    string val = JsonWriter.Serialize(hashtable);
    this.StartCoroutine(new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, val, 1, 0, "ServerConnect").send());
  }

  /// <summary>
  /// Remembers the row so giveup can reuse its coordinates after the server's check, then sends
  /// that domain's coordinates for the check.
  /// </summary>
  public void checkOccupation(int areaNum, int detailAreaNum, int domainNum, GuildWarBattleInfoAttItem guildWarBattleInfoAttItem)
  {
    this.guildWarBattleInfoAttItem = guildWarBattleInfoAttItem;
    ServerData.ServerLoading();
    Hashtable hashtable = new Hashtable();
    hashtable.Add("lang", ServerData.lang);
    hashtable.Add("svr", ServerData.svr);
    hashtable.Add("platform", ServerData.platform);
    hashtable.Add("uid", ServerData.uid);
    hashtable.Add("areaNum", areaNum);
    hashtable.Add("detailAreaNum", detailAreaNum);
    hashtable.Add("domainNum", domainNum);
    hashtable.Add("guild", ServerData.guild);
    hashtable.Add("command", "checkoccupation50per");
    string val = JsonWriter.Serialize(hashtable);
    this.StartCoroutine(new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, val, 1, 0, "ServerConnect").send());
  }

  public void giveup()
  {
    // With no row stored by checkOccupation there is nothing to give up, so the call returns
    // without a request.
    if (!((UnityEngine.Object) this.guildWarBattleInfoAttItem != (UnityEngine.Object) null))
      return;
    ServerData.ServerLoading();
    Hashtable hashtable = new Hashtable();
    hashtable.Add("lang", ServerData.lang);
    hashtable.Add("svr", ServerData.svr);
    hashtable.Add("platform", ServerData.platform);
    hashtable.Add("uid", ServerData.uid);
    // The coordinates come from the stored row, not from the checkoccupation50per reply.
    hashtable.Add("areaNum", this.guildWarBattleInfoAttItem.getAreaNum());
    hashtable.Add("detailAreaNum", this.guildWarBattleInfoAttItem.getDetailAreaNum());
    hashtable.Add("domainNum", this.guildWarBattleInfoAttItem.getDomainNum());
    hashtable.Add("guild", ServerData.guild);
    hashtable.Add("command", "giveup");
    string val = JsonWriter.Serialize(hashtable);
    this.StartCoroutine(new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, val, 1, 0, "ServerConnect").send());
  }

  public void ServerConnect(string text)
  {
    ServerData.ServerLoadingDelete();
    JToken jsonToken = JsonConvert.DeserializeObject<JToken>(text);
    string command = jsonToken.Value<string>("command");
    switch (command)
    {
      case "occupationload":
        // Every field here is replaced on each load, including the price and target used by later
        // give-up and sort calls.
        this.giveupPrice = jsonToken.Value<int>("giveupPrice");
        this.targetAreaNum = jsonToken.Value<int>("targetAreaNum");
        this.targetDetailAreaNum = jsonToken.Value<int>("targetDetailAreaNum");
        this.targetDomainNum = jsonToken.Value<int>("targetDomainNum");
        this.targetType = jsonToken.Value<int>("targetType");
        this.domainGiveUpButton = jsonToken.Value<bool>("domainGiveUpButton");
        this.attackList = jsonToken.Value<JArray>("attackList");
        this.occupationList = jsonToken.Value<JArray>("occupationList");
        this.debuffValue = jsonToken.Value<float>("debuffValue");
        Debug.Log(Lang.getString("CL01943"));
        // Places the debuff value into a localized template, on the line below a fixed heading.
        this.occupationLabel.text = Lang.getString("CL01942") + "\n" + LangFormatString.formatString(Lang.getString("CL01943"), new string[1]{ this.debuffValue.ToString() });
        ServerData.deleteItem(this.gridObject);
        GameObject original = ResourceFactory.Load("prefabs/GuildBattleDialog/battleStatsItemButton") as GameObject;
        for (int index = 0; index < this.attackList.Count; ++index)
        {
          int areaNum = this.attackList[index].Value<int>("areaNum");
          int detailAreaNum = this.attackList[index].Value<int>("detailAreaNum");
          int domainNum = this.attackList[index].Value<int>("domainNum");
          if (areaNum == this.targetAreaNum && detailAreaNum == this.targetDetailAreaNum && domainNum == this.targetDomainNum)
            NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().attInit(this.attackList[index], this);
        }        
        for (int index = 0; index < this.attackList.Count; ++index)
        {
          int areaNum = this.attackList[index].Value<int>("areaNum");
          int detailAreaNum = this.attackList[index].Value<int>("detailAreaNum");
          int domainNum = this.attackList[index].Value<int>("domainNum");
          if (areaNum != this.targetAreaNum || detailAreaNum != this.targetDetailAreaNum || domainNum != this.targetDomainNum)
            NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().attInit(this.attackList[index], this);
        }        
        for (int index = 0; index < this.occupationList.Count; ++index)
          NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarBattleInfoAttItem>().occupationInit(this.occupationList[index], this);
        // Sorting is offered only when both lists have entries, since with one list empty both
        // orders would produce the same rows.
        if (this.attackList.Count > 0 && this.occupationList.Count > 0)
          this.sortButton.SetActive(true);
        else
          this.sortButton.SetActive(false);
        this.sortLabel.text = Lang.getString("CL01952");
        this.grid.Reposition();
        break;
      case "guildWarEntryBan":
        string type = jsonToken.Value<string>("type");
        if (type.Equals("free"))
          ServerData.showToast(Lang.getString("CL02166"), false);
        else
          ServerData.showToast(Lang.getString("CL02388"), false);
        ServerData.deleteItem(ServerData.dialogPanel);
        break;
      case "checkoccupation50per":
        int responseAreaNum = jsonToken.Value<int>("areaNum");
        int responseDetailAreaNum = jsonToken.Value<int>("detailAreaNum");
        int responseDomainNum = jsonToken.Value<int>("domainNum");
        // The dialog is bound to this GameObject with the callback name "giveup", so confirming it
        // calls giveup with the row saved in checkOccupation. The price shown is giveupPrice from
        // the last load.
        ServerData.consumeDialog(this.gameObject, "giveup", Lang.getString("CL02274"), "ruby", this.giveupPrice.ToString(), Lang.getString("CL02273"), Lang.getString("CL00588"), null);
        break;
      case "giveup":
        // This message is shown as received, not looked up as a localization key the way the
        // notice case does.
        ServerData.showToast(jsonToken.Value<string>("msg"), false);
        // Reloads so that the lists and price reflect the give-up.
        this.getInfo();
        break;
      case "notice":
        ServerData.showToast(Lang.getString(jsonToken.Value<string>("msg"), false), false);
        break;
    }
  }

  private void Awake()
  {
    this.gridPanel = this.transform.FindChild("GridPanel");
    this.grid = this.gridPanel.FindChild("Grid").GetComponent<UIGrid>();
    this.gridObject = this.grid.gameObject;
    // Widgets are found by fixed child paths, so renaming or moving a child in the prefab breaks
    // these lookups.
    this.sortLabel = this.transform.FindChild("ButtonPanel").FindChild("SortButton").FindChild("Label").GetComponent<UILabel>();
    this.sortButton = this.transform.FindChild("ButtonPanel").FindChild("SortButton").gameObject; 
    // The sort button stays hidden until a load reply with both lists non-empty shows it.
    this.sortButton.SetActive(false);
    this.occupationLabel = this.transform.FindChild("LabelPanel").FindChild("OccupationLabel").GetComponent<UILabel>();
    this.getInfo();
  }
}
