/*
 * Shows the guild's member contribution ranking for the guild war and switches between a today
 * view and a season view. Awake caches the child widgets and posts a rankload request. The reply
 * is routed by method name to ServerConnect, which stores memberList and calls sort. sort flips
 * isSeason, orders the stored members by the chosen contribution from highest to lowest, rebuilds
 * one row per member with its 1-based rank, and fills the header labels from myToken. setMyRank
 * supplies myToken along with the player's own rank, name and leader portrait, so it has to have
 * run before sort reaches its header labels.
 */
using System;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class GuildWarMemberRankManager : MonoBehaviour {
  private Transform gridPanel;
  private UIGrid grid;
  private GameObject gridObject;
  private UILabel rankLabel;
  private UISprite rankSprite;
  private UILabel nameLabel;
  private UILabel contributionLabel;
  private UILabel contributionTitleLabel;
  private UILabel seasonContributionLabel;
  private UILabel seasonContributionTitleLabel;
  private UISprite unitSprite;
  private GameObject todayButton;
  private GameObject nowseasonButton;

  private UILabel todayLabel;


  /// <summary>
  /// Member entries from the last rankload reply. sort replaces this with a reordered copy, so each
  /// later call starts from the previous order.
  /// </summary>
  private JArray myList = new JArray();

  /// <summary>
  /// A value of 0 shows today's figures and 1 shows the season's. sort flips it before using it, so
  /// the view that sort builds is the opposite of the mode it was called in.
  /// </summary>
  public int isSeason;

  /// <summary>
  /// The player's own entry, stored by setMyRank and read by sort for the header numbers.
  /// </summary>
  private JToken myToken;

  private void getInfo() {
    // This ServerLoading call is paired with the ServerLoadingDelete call at the start of
    // ServerConnect.
    ServerData.ServerLoading();
    Hashtable hashtable = new Hashtable();
    hashtable.Add("lang", ServerData.lang);
    hashtable.Add("svr", ServerData.svr);
    hashtable.Add("platform", ServerData.platform);
    hashtable.Add("uid", ServerData.uid);
    hashtable.Add("guild", ServerData.guild);
    hashtable.Add("command", "rankload");
    string val = JsonWriter.Serialize(hashtable);
    // The reply comes back through the method named "ServerConnect" on this GameObject, not as a
    // return value.
    this.StartCoroutine(new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject,val, 1, 0, "ServerConnect").send());
  }

  [Beebyte.Obfuscator.SkipRename]
  public void sort()
  {
    // The toggle happens first. Starting from 0, the rebuild below shows season figures and
    // activates the season button; starting from 1, it shows today's figures.
    if (this.isSeason == 0)
    {
      this.isSeason = 1;
      this.nowseasonButton.SetActive(true);
      this.todayButton.SetActive(false);
    }
    else
    {
      this.isSeason = 0;
      this.nowseasonButton.SetActive(false);
      this.todayButton.SetActive(true);
    }
    ServerData.deleteItem(this.gridObject);
    // Holds the order from before the sort. SortObj.idx points into it, and myList is replaced
    // only after the reordered copy has been built.
    JArray sourceList = this.myList;
    BetterList<SortObj> list = new BetterList<SortObj>();
    for (int index = 0; index < this.myList.Count; ++index)
    {
      var from = this.myList[index];
      SortObj sortObj = new SortObj();
      sortObj.idx = index;
      // Today mode ranks members by dailyContribution and season mode ranks them by contribution.
      if (this.isSeason == 0)
        sortObj.count = from.Value<int>("dailyContribution");
      else
        sortObj.count = from.Value<int>("contribution");
      list.Add(sortObj);
    }
    // This is an insertion sort. Each entry goes after every entry whose count is greater or
    // equal, which gives descending order and keeps ties in input order. For counts 5, 8, 5 the
    // list becomes [5], then [8,5] because 8 stops at the first 5, then [8,5,5] because the second
    // 5 passes both entries. Since the inner scan is linear, n members take up to about n²/2
    // comparisons.
    BetterList<SortObj> sortedList = new BetterList<SortObj>();
    for (int index1 = 0; index1 < list.size; ++index1)
    {
      var index2 = 0;
      for (int index3 = 0; index3 < sortedList.size; ++index3)
      {
        if (list[index1].count <= sortedList[index3].count)
          ++index2;
        else
          break;
      }
      sortedList.Insert(index2, list[index1]);
    }
    JArray items = new JArray();
    for (int index = 0; index < sortedList.size; ++index)
      items.Add(sourceList[sortedList[index].idx]);
    sortedList.Clear();    
    this.myList = items;
    GameObject original = ResourceFactory.Load("prefabs/GuildBattleDialog/contributeItemButton") as GameObject;
    for (int idx = 0; idx < this.myList.Count; ++idx)
      NGUITools.AddChild(this.gridObject, original).GetComponent<GuildWarMemberRankItem>().init(this, this.myList[idx], idx + 1);
    this.grid.Reposition();
    // Season mode shows the season join count and season contribution; today mode shows today's
    // join count and daily contribution. Both branches read myToken, so setMyRank must already
    // have set it.
    if (this.isSeason == 1)
    {
      this.contributionTitleLabel.text = Lang.getString("CL02812");
      this.seasonContributionTitleLabel.text = Lang.getString("CL01961");
      this.contributionLabel.text = ServerData.getNumberFormatComma(this.myToken.Value<int>("seasonguildwarjoin"));
      this.seasonContributionLabel.text = ServerData.getNumberFormatComma(this.myToken.Value<int>("contribution"));
    }
    else
    {
      this.contributionTitleLabel.text = Lang.getString("CL02811");
      this.seasonContributionTitleLabel.text = Lang.getString("CL01960");
      this.contributionLabel.text = ServerData.getNumberFormatComma(this.myToken.Value<int>("todayguildwarjoin"));
      this.seasonContributionLabel.text = ServerData.getNumberFormatComma(this.myToken.Value<int>("dailyContribution"));
    }
  }

  /// <summary>
  /// Fills the player's own row. Ranks 1 to 3 clear the text and show the Rank1 to Rank3 sprite.
  /// Any other rank hides the sprite and formats the number into a localized string. The header
  /// labels here are always written with season figures, and the next sort rewrites them for the
  /// current mode.
  /// </summary>
  public void setMyRank(JToken result, int rank)
  {
    this.myToken = result;
    if (rank == 1)
    {
      this.rankLabel.text = string.Empty;
      this.rankSprite.spriteName = "Rank1";
      this.rankSprite.gameObject.SetActive(true);
    }
    else if (rank == 2)
    {
      this.rankLabel.text = string.Empty;
      this.rankSprite.spriteName = "Rank2";
      this.rankSprite.gameObject.SetActive(true);
    }
    else if (rank == 3)
    {
      this.rankLabel.text = string.Empty;
      this.rankSprite.spriteName = "Rank3";
      this.rankSprite.gameObject.SetActive(true);
    }
    else
    {
      this.rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), new string[1]
      {
        rank.ToString()
      });
      this.rankSprite.gameObject.SetActive(false);
    }
    this.nameLabel.text = result.Value<string>("name");
    this.contributionTitleLabel.text = Lang.getString("CL02812");
    this.seasonContributionTitleLabel.text = Lang.getString("CL01961");
    this.contributionLabel.text = ServerData.getNumberFormatComma(result.Value<int>("seasonguildwarjoin"));
    this.seasonContributionLabel.text = ServerData.getNumberFormatComma(result.Value<int>("contribution"));
    // The leader id must be a key in unitidGrade2UnitBaseStatModelHash, because the matching
    // model's prefabs value chooses the atlas.
    UnitBaseStatModel baseStatModel = ServerData.unitidGrade2UnitBaseStatModelHash[result.Value<string>("leaderid")] as UnitBaseStatModel;
    this.unitSprite.atlas = ServerData.changeStringToAtlas(baseStatModel.prefabs);
    UISprite unitSprite = this.unitSprite;
    string costume = result.Value<string>("costume");
    // A costume replaces only the sprite name. The atlas still comes from the leader's prefabs, so
    // a costume sprite has to be in that atlas.
    string costumeOrPrefab = costume != null ? costume : baseStatModel.prefabs;
    unitSprite.spriteName = costumeOrPrefab;
  }

  /// <summary>
  /// Dispatches on the reply's command field and ignores any command that isn't listed.
  /// </summary>
  public void ServerConnect(string text) {
    ServerData.ServerLoadingDelete();
    JToken jsonToken = JsonConvert.DeserializeObject<JToken>(text);
    string command=jsonToken.Value<string>("command");
    switch (command)
    {
      case "rankload":
        JArray jArray=jsonToken.Value<JArray>("memberList");
        this.myList = jArray;
        // The buttons are set for the season view here. With isSeason at its default of 0, sort
        // flips to season mode and sets these same states again.
        this.nowseasonButton.SetActive(true);
        this.todayButton.SetActive(false);
        this.todayLabel.text = Lang.getString("CL02813");
        this.sort();
        break;
      case "guildWarEntryBan":
        // A "free" ban type and any other type show different localized toasts. In either case the
        // dialog panel is removed afterwards.
        string type = jsonToken.Value<string>("type");
        if (type.Equals("free"))
          ServerData.showToast(Lang.getString("CL02166"), false);
        else
          ServerData.showToast(Lang.getString("CL02388"), false);
        ServerData.deleteItem(ServerData.dialogPanel);
        break;
      case "notice":
        // The msg field is a localization key, not display text.
        ServerData.showToast(Lang.getString(jsonToken.Value<string>("msg"), false), false);
        break;
    }
  }

  private void Awake()
  {
    // Widgets are found by fixed child paths, so renaming or moving a child in the prefab breaks
    // these lookups.
    this.gridPanel = this.transform.FindChild("GridPanel");
    this.grid = this.gridPanel.FindChild("Grid").GetComponent<UIGrid>();
    this.gridObject = this.grid.gameObject;
    this.rankLabel = this.transform.FindChild("LabelPanel").FindChild("RankLabel").GetComponent<UILabel>();
    this.rankSprite = this.transform.FindChild("LabelPanel").FindChild("RankIcon").GetComponent<UISprite>();
    this.nameLabel = this.transform.FindChild("LabelPanel").FindChild("UserNameLabel").GetComponent<UILabel>();
    this.contributionLabel = this.transform.FindChild("LabelPanel").FindChild("ContributionLabel").GetComponent<UILabel>();
    this.seasonContributionLabel = this.transform.FindChild("LabelPanel").FindChild("SeasonLabel").GetComponent<UILabel>();
    this.unitSprite = this.transform.FindChild("UnitInfoPanel").FindChild("UnitSprite").GetComponent<UISprite>();
    this.contributionTitleLabel = this.transform.FindChild("LabelPanel/ContributionTextLabel").GetComponent<UILabel>();
    this.seasonContributionTitleLabel = this.transform.FindChild("LabelPanel/SeasonTitleLabel").GetComponent<UILabel>();
    this.todayButton = this.transform.FindChild("ButtonPanel/todayButton/BackButton").gameObject;
    this.nowseasonButton = this.transform.FindChild("ButtonPanel/seasonButton/BackButton").gameObject;
    this.todayLabel = this.transform.FindChild("ButtonPanel/todayButton/Label").GetComponent<UILabel>();
    // The request is sent last, after every widget that ServerConnect and sort write to has been
    // cached.
    this.getInfo();
  }

  /// <summary>
  /// Pairs a member's position in myList with the contribution value it is ranked by.
  /// </summary>
  private struct SortObj
  {
    public int idx;
    public int count;
  }
}
