/*
 * Picks and saves a battle team. init hides the calling screen, slides the dialog in and requests
 * "teamload". The reply builds one card per unit and stores each card in cards by serverid. Card
 * callbacks then add or remove units from teamUnitList, the relay order (unitOrderList) and the
 * attack score. ok sends "teamsave"; its reply either closes the dialog or passes control back to
 * parentObj, depending on currentTeamName. stageInit must be called before init, because init
 * sends stageNum with the load request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The team picker that every content opens before a battle (currentTeamName: STAGE, PVP, RELAYPVP,
/// GUILDWAR, GODJAIL, INFINITY, PRAID, SPECIALDUNGEON...). It loads the player's units and that
/// team, lets the unit cards (UnitItem, UnitItemStage) add and remove members up to maxTeamCount,
/// keeps the relay order (unitOrderList), saves the team and hands back to the screen that opened
/// it (parentObj): a stage goes on to its stamina check and battle.
/// </summary>
public class TeamDialog : MonoBehaviour
{
	/// <summary>
	/// init casts its int argument to this enum: 0 is MAIN_TEAM, 1 is RESERVE_TEAM and 2 is NONE.
	/// </summary>
	public enum PvpTeamType
	{
		MAIN_TEAM,
		RESERVE_TEAM,
		NONE
	}

	public GameObject parentObj { get; set; }
	public string currentTeamName { get; set; }
	public bool isFirstLoaded { get; set; }
	public PvpTeamType pvpTeam { get; set; }
	public int maxTeamCount { get; set; }
	/// <summary>
	/// Tokens of the picked units. Its count is held to maxTeamCount, and ok sends their serverids.
	/// </summary>
	public List<JToken> teamUnitList = new List<JToken>();
	/// <summary>
	/// The relay order. Each card's sequence is its 1-based place in this list.
	/// </summary>
	public List<UnitItem> unitOrderList = new List<UnitItem>();

	private int stageNum;
	private int attackScore;
	private bool isMercenery;
	/// <summary>
	/// Stays null when the teamload reply has no deadList.
	/// </summary>
	private BetterList<string> deadUnitIdList;
	private JArray banList;
	private JArray guildwarDefenseList;

	private UILabel attackScoreLabel;
	private UILabel countLabel;
	private GameObject gridObj;
	/// <summary>Each unit's card by server id.</summary>
	private Dictionary<long, Component> cards = new Dictionary<long, Component>();

	void Awake()
	{
		attackScoreLabel = transform.FindChild("AttackScoreLabel").GetComponent<UILabel>();
		countLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
		gridObj = transform.FindChild("UnitPanel").FindChild("Grid").gameObject;
	}

	/// <summary>
	/// The stage the team is picked for (before init).
	/// </summary>
	public void stageInit(int stageNum)
	{
		// Only stored here; init sends it as "stagenum".
		this.stageNum = stageNum;
	}

	public void init(GameObject parentObj, string teamName, int pvpTeam, bool isSlide)
	{
		this.parentObj = parentObj;
		currentTeamName = teamName;
		this.pvpTeam = (PvpTeamType)pvpTeam;
		isFirstLoaded = true;
		if(parentObj != null) {
			// close sends activeParentCallback to undo this.
			parentObj.SendMessage("deActiveParentCallback", SendMessageOptions.DontRequireReceiver);
		}
		if(isSlide) {
			// Slides the dialog to local y 0 over 0.3 s; without a slide it snaps to the origin.
			iTween.MoveTo(gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.3f));
		}
		else {
			transform.localPosition = Vector3.zero;
		}

		Hashtable hash = new Hashtable();
		hash.Add("teamname", currentTeamName);
		hash.Add("stagenum", stageNum);
		ServerData.request(this, HttpUrlFactory.UNIT, "teamload", hash);
	}

	private void setGridItem(JArray unitList, JArray teamList)
	{
		// Clears the old cards and totals, so a second load does not double-count units or score.
		ServerData.deleteItem(gridObj);
		teamUnitList.Clear();
		unitOrderList.Clear();
		cards.Clear();
		attackScore = 0;
		// The same STAGE test below picks the component type, so each card is either a
		// UnitItemStage or a UnitItem.
		GameObject prefab = ResourceFactory.Load(currentTeamName.Equals("STAGE") ? "prefabs/TeamDialog/UnitItemStage" : "prefabs/TeamDialog/UnitItem") as GameObject;
		for(int i = 0; i < unitList.Count; i++) {
			long serverid = unitList[i].Value<long>("serverid");
			bool isInTeam = false;
			// Scans the whole saved team for each unit; a serverid listed twice just sets the flag
			// again.
			for(int j = 0; j < teamList.Count; j++) {
				if(teamList[j].Value<long>() == serverid) {
					isInTeam = true;
				}
			}
			// 0 means not in the team, 1 in the team, 2 in the reserve team. Example: pvpTeam
			// RESERVE_TEAM with the unit listed gives 2.
			int arrange = isInTeam ? (pvpTeam == PvpTeamType.RESERVE_TEAM ? 2 : 1) : 0;
			if(isInTeam) {
				teamUnitList.Add(unitList[i]);
			}
			GameObject obj = NGUITools.AddChild(gridObj, prefab);
			// Index 7 gives "007" plus the prefab name, so card names sort in list order.
			obj.name = i.ToString("000") + obj.name;
			if(currentTeamName.Equals("STAGE")) {
				cards[serverid] = obj.GetComponent<UnitItemStage>();
				obj.GetComponent<UnitItemStage>().init(unitList[i], this, arrange);
			}
			else {
				cards[serverid] = obj.GetComponent<UnitItem>();
				obj.GetComponent<UnitItem>().init(unitList[i], this, arrange);
			}
			// Runs after the card is stored in cards, because battlePointOf looks it up there.
			if(isInTeam) {
				attackScore += battlePointOf(serverid);
			}
		}
		gridObj.GetComponent<UIGrid>().Reposition();
		isFirstLoaded = false;
		refreshLabels();
	}

	private void refreshLabels()
	{
		attackScoreLabel.text = ServerData.getNumberFormatComma(attackScore);
		// For example, "3/5".
		countLabel.text = teamUnitList.Count + "/" + maxTeamCount;
	}

	public void addAttackScore(int score)
	{
		attackScore += score;
		refreshLabels();
	}

	public void unitSelectCallback(JToken token, bool isMercenery = false)
	{
		// When the team is full the pick is dropped: the card is not marked and the score does not
		// change.
		if(teamUnitList.Count >= maxTeamCount) {
			return;
		}
		teamUnitList.Add(token);
		// Once any mercenary is picked the flag stays set until a mercenary is unselected.
		this.isMercenery |= isMercenery;
		long serverid = token.Value<long>("serverid");
		markCard(serverid, true);
		attackScore += battlePointOf(serverid);
		refreshLabels();
	}

	public void unitUnselectCallback(JToken token, bool isMercenery = false)
	{
		long serverid = token.Value<long>("serverid");
		// Removes every token with this serverid.
		teamUnitList.RemoveAll(t => t.Value<long>("serverid") == serverid);
		if(isMercenery) {
			this.isMercenery = false;
		}
		markCard(serverid, false);
		// Subtracts the same battle point that was added on select, so the score returns to its
		// earlier value.
		attackScore -= battlePointOf(serverid);
		refreshLabels();
	}

	/// <summary>
	/// Shows the unit's card picked or not.
	/// </summary>
	private void markCard(long serverid, bool picked)
	{
		Component card;
		if(!cards.TryGetValue(serverid, out card)) {
			return;
		}
		// Stage cards get arrange 1 or 0. Other cards get the inverted flag: changeArrange(true)
		// when unpicked.
		if(card is UnitItemStage) {
			((UnitItemStage)card).setArrange(picked ? 1 : 0);
		}
		else {
			((UnitItem)card).changeArrange(!picked);
		}
	}

	/// <summary>
	/// The battle point that the unit's card worked out (UnitCommonModel.calculateUnitStat).
	/// </summary>
	private int battlePointOf(long serverid)
	{
		Component card;
		if(!cards.TryGetValue(serverid, out card)) {
			return 0;
		}
		UnitCommonModel common = card is UnitItemStage ? ((UnitItemStage)card).common : ((UnitItem)card).common;
		// A card without a model counts as 0.
		return common != null ? common.battlePoint : 0;
	}

	/// <summary>
	/// Puts the unit last in the relay order.
	/// </summary>
	public void reorderTeamUnits(UnitItem item)
	{
		unitOrderList.Add(item);
		// Renumbers from 1. Adding C to [A, B] gives sequences 1, 2, 3.
		for(int i = 0; i < unitOrderList.Count; i++) {
			unitOrderList[i].sequence = i + 1;
		}
	}

	public void removeFromOrderList(UnitItem item)
	{
		unitOrderList.Remove(item);
		// Removing B from [A, B, C] moves C to sequence 2.
		for(int i = 0; i < unitOrderList.Count; i++) {
			unitOrderList[i].sequence = i + 1;
		}
	}

	public void removeFromOrderList(string unitId)
	{
		// Walks backwards so that removing an entry does not skip the next one; every card with
		// this unitid is removed.
		for(int i = unitOrderList.Count - 1; i >= 0; i--) {
			if(unitOrderList[i].token.Value<string>("unitid") == unitId) {
				removeFromOrderList(unitOrderList[i]);
			}
		}
	}

	public BetterList<string> getDeadUnitIdList()
	{
		return deadUnitIdList;
	}

	public JArray getBanList()
	{
		return banList;
	}

	public JArray getGuildwarDefenselist()
	{
		return guildwarDefenseList;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ok()
	{
		// An empty team is not saved.
		if(teamUnitList.Count < 1) {
			return;
		}
		JArray team = new JArray();
		for(int i = 0; i < teamUnitList.Count; i++) {
			team.Add(teamUnitList[i].Value<long>("serverid"));
		}
		JArray order = new JArray();
		for(int i = 0; i < unitOrderList.Count; i++) {
			order.Add(unitOrderList[i].token.Value<long>("serverid"));
		}
		Hashtable hash = new Hashtable();
		hash.Add("teamname", currentTeamName);
		// Sent as a compact JSON array such as [101,205].
		hash.Add("team", team.ToString(Formatting.None));
		// Only units added through reorderTeamUnits appear here, so this list can be shorter than
		// team.
		hash.Add("order", order.ToString(Formatting.None));
		ServerData.request(this, HttpUrlFactory.UNIT, "teamsave", hash);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch(result.Value<string>("command")) {
		case "teamload":
			maxTeamCount = result.Value<int>("maxcount");
			banList = result.Value<JArray>("banList");
			guildwarDefenseList = result.Value<JArray>("defenseList");
			JArray deadList = result.Value<JArray>("deadList");
			deadUnitIdList = null;
			if(deadList != null) {
				deadUnitIdList = new BetterList<string>();
				for(int i = 0; i < deadList.Count; i++) {
					deadUnitIdList.Add(deadList[i].ToString());
				}
			}
			// A missing teamList counts as empty, so every card starts unpicked.
			setGridItem(result.Value<JArray>("unitList"), result.Value<JArray>("teamList") ?? new JArray());
			break;
		case "teamsave":
			if(currentTeamName.Equals("STAGE") && parentObj != null) {
				// The stage dialog stays open; the parent runs its stamina check with the
				// mercenary flag.
				parentObj.SendMessage("requestok_stagecheck", isMercenery, SendMessageOptions.DontRequireReceiver);
			}
			else if((currentTeamName.Equals("INFINITY") || currentTeamName.StartsWith("SPECIALDUNGEON")) && parentObj != null) {
				// The daily dungeon enters its gate (and the gate's team choice goes on), the special
				// dungeon its floor, with the saved team.
				GameObject parent = parentObj;
				// close restores the parent first, then the parent is told to go on.
				close();
				parent.SendMessage(currentTeamName.Equals("INFINITY") ? "joinButtonClicked" : "startDungeon", SendMessageOptions.DontRequireReceiver);
			}
			else if((currentTeamName.Equals("GUILDWAR") || currentTeamName.Equals("PRAID")) && parentObj != null) {
				// The guild war's attack asks for its matchup, the personal raid for its boss fight, with the saved team.
				GameObject parent = parentObj;
				close();
				parent.SendMessage("requestjoinLoad", SendMessageOptions.DontRequireReceiver);
			}
			else {
				// Every other team simply closes after saving.
				close();
			}
			break;
		case "notice":
			// The dialog stays open, so the player can change the team and press ok again.
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void close()
	{
		if(parentObj != null) {
			parentObj.SendMessage("activeParentCallback", SendMessageOptions.DontRequireReceiver);
		}
		// The dialog is removed; a new one needs stageInit and init again.
		Destroy(gameObject);
	}
}
