/*
 * Drives the rune dialog as a request-and-reload loop. Each action builds a Hashtable and passes
 * it through request to the rune endpoint. ServerConnect reads every reply, updates the balance
 * labels and then switches on the reply's "command"; most branches end in getInfo, and the "load"
 * reply rebuilds both grids and re-inits whichever rune page is open. Between a request and its
 * reply, the hero, rune, info panel and zodiac id wait in fields. sellList and currentDialogType
 * together hold the sell selection mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The rune (zodiac) dialog (zodiacDialog): the heroes (ZodiacUnitItemButton) and the rune bag
/// (RuneItemButton). A picked hero shows its zodiac board (RuneEquipPrefab), where runes are put on
/// and taken off and the zodiac is changed or bought; a rune opens its info (RuneItemInfoManager)
/// and from there the level-up, trade and evolve pages. Everything is sent to rune.jsp and the
/// dialog loads again (getInfo) after each change.
/// </summary>
public class ZodiacManager : MonoBehaviour
{
	/// <summary>
	/// sellClicked toggles between these two modes, and a successful "sell" reply always sets
	/// MAIN_SELECT again.
	/// </summary>
	public enum DAILOG_TYPE
	{
		MAIN_SELECT,
		SELL_SELECT
	}

	public UnitCommonModel selectUnitModel;
	public DAILOG_TYPE currentDialogType = DAILOG_TYPE.MAIN_SELECT;
	/// <summary>The open zodiac board, or null.</summary>
	public GameObject equipPanel;

	// Gold by rune grade, one table per rarity (1 to 5).
	public int[] runeLevelUpPrice1, runeLevelUpPrice2, runeLevelUpPrice3, runeLevelUpPrice4, runeLevelUpPrice5;
	/// <summary>
	/// Filled by takeLoad on every load. A key missing from the reply yields an empty array, never
	/// null.
	/// </summary>
	public int[] runeTradePrice1, runeTradePrice2, runeTradePrice3, runeTradePrice4, runeTradePrice5;
	public int[] runeEvolvePrice1, runeEvolvePrice2, runeEvolvePrice3, runeEvolvePrice4, runeEvolvePrice5;
	/// <summary>
	/// Indexed by rune grade in calculateRuneReleasePrice, with the grade clamped into the table's
	/// range.
	/// </summary>
	private int[] runeReleasePrice;

	/// <summary>
	/// -1 means no hero was asked for. setUnitList sets it back to -1 after building the cards, so
	/// only the cards of the first load after setSelectUnit can see the requested id.
	/// </summary>
	private long firstSelectServerId = -1;
	/// <summary>
	/// These three lists are empty until the first load and are replaced whole by each later load.
	/// A missing list in the reply becomes an empty array.
	/// </summary>
	private JArray unitList = new JArray();
	private JArray runeList = new JArray();
	private JArray equipRuneList = new JArray();
	/// <summary>
	/// These come from the load reply and are handed unchanged to the expansion popup.
	/// </summary>
	private int maxRuneCount;
	private int expandPrice;
	private int expandValue;
	/// <summary>
	/// Server ids of the runes marked for sale. selectAdd keeps them free of duplicates.
	/// </summary>
	private List<long> sellList = new List<long>();

	private GameObject viewDragObj;
	private GameObject unitGridObj;
	private UIGrid unitGrid;
	private GameObject runeGridObj;
	private UIGrid runeGrid;
	private UILabel countLabel;
	private UILabel goldLabel;
	private UILabel cashLabel;
	private GameObject addPanel;
	private RuneEquipPrefab runeEquipPrefab;
	private GameObject pageObj;
	private RuneLevelUpManager levelUpManager;
	private RuneTradeManager tradeManager;
	private RuneEvolveManager evolveManager;
	/// <summary>
	/// These hold the request's context until the equip or release reply arrives, because
	/// ServerConnect receives only the reply text.
	/// </summary>
	private RuneItemInfoManager pendingInfo;
	private RuneModel pendingRune;
	private string pendingZodiacId;

	void Awake()
	{
		viewDragObj = transform.FindChild("ViewDrag").gameObject;
		unitGrid = transform.FindChild("UnitPanel/GridPanel/Grid").GetComponent<UIGrid>();
		unitGridObj = unitGrid.gameObject;
		runeGrid = transform.FindChild("RunePanel/GridPanel/Grid").GetComponent<UIGrid>();
		runeGridObj = runeGrid.gameObject;
		countLabel = transform.FindChild("RunePanel/CountLabel").GetComponent<UILabel>();
		goldLabel = transform.FindChild("ButtonPanel/goldButton/GoldLabel").GetComponent<UILabel>();
		cashLabel = transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
		addPanel = transform.FindChild("AddPanel").gameObject;
	}

	/// <summary>
	/// Opens the dialog on the hero of that server id (-1: none) and loads it.
	/// </summary>
	public void setSelectUnit(long serverId, UnitCommonModel common)
	{
		// Stored before the load is requested, because the reply is what builds the hero cards
		// that read it.
		firstSelectServerId = serverId;
		selectUnitModel = common;
		getInfo();
	}

	public long getFirstSelectServerId()
	{
		return firstSelectServerId;
	}

	public RuneEquipPrefab getRuneEquipPrefab()
	{
		return runeEquipPrefab;
	}

	public GameObject getAddPanel()
	{
		return addPanel;
	}

	/// <summary>
	/// Counts the rune bag of the last load, so it is 0 before the first reply.
	/// </summary>
	public int getCurrentRuneCount()
	{
		return runeList.Count;
	}

	public int getMaxRuneCount()
	{
		return maxRuneCount;
	}

	public void setViewDragObj(bool active)
	{
		viewDragObj.SetActive(active);
	}

	#region requests
	/// <summary>
	/// Every command goes to the same rune endpoint, and the reply comes back to ServerConnect,
	/// which tells commands apart by the "command" field.
	/// </summary>
	private void request(string command, Hashtable extra)
	{
		ServerData.request(this, HttpUrlFactory.RUNE, command, extra);
	}

	/// <summary>
	/// Loads the heroes, the rune bag and the price tables again.
	/// </summary>
	public void getInfo()
	{
		request("load", null);
	}

	public void equip(RuneModel model, RuneItemInfoManager info)
	{
		// Without a hero selected (for example after the board closes), a toast is shown and
		// nothing is sent.
		if(selectUnitModel == null) {
			ServerData.showToast(Lang.getString("CL02606"), false);
			return;
		}
		// Kept so the reply can close this info panel and play the slot effect on the board.
		pendingInfo = info;
		pendingRune = model;
		Hashtable extra = new Hashtable();
		extra.Add("playerunit_id", selectUnitModel.serverId);
		extra.Add("serverid", model.serverid);
		request("equip", extra);
	}

	public void release(RuneModel model, RuneItemInfoManager info)
	{
		// Checked locally against the last loaded release table. Before any load the price is 0,
		// so the check passes. When gold is short, the shop confirm calls goldPurchase instead of
		// sending a request.
		if(ServerData.gold < calculateRuneReleasePrice(model)) {
			ServerData.ShopConfirmDialog(gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));
			return;
		}
		// pendingRune is not set here, so a release reply plays no slot effect.
		pendingInfo = info;
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		request("release", extra);
	}

	/// <summary>
	/// Feeds the material runes to the rune of that server id.
	/// </summary>
	public void runeUpgrade(Dictionary<long, RuneModel> stuffDic, long serverid)
	{
		// Only the dictionary's keys (server ids) are sent, as a compact JSON string. For example,
		// keys 12 and 34 give "[12,34]", and an empty dictionary gives "[]".
		JArray stuff = new JArray();
		foreach(long id in stuffDic.Keys) {
			stuff.Add(id);
		}
		Hashtable extra = new Hashtable();
		extra.Add("serverid", serverid);
		extra.Add("stuffList", stuff.ToString(Formatting.None));
		request("upgrade", extra);
	}

	public void runeEvlove(long serverid, long stuffid)
	{
		requestWithStuff("evolve", serverid, stuffid);
	}

	public void runeTrade(long serverid, long stuffid)
	{
		requestWithStuff("trade", serverid, stuffid);
	}

	/// <summary>
	/// Evolves or trades the rune of that server id, eating the rune stuffid.
	/// </summary>
	private void requestWithStuff(string command, long serverid, long stuffid)
	{
		Hashtable extra = new Hashtable();
		extra.Add("serverid", serverid);
		extra.Add("stuffid", stuffid);
		request(command, extra);
	}

	/// <summary>
	/// Asks before changing the hero's zodiac; every rune on it comes off for gold (price already
	/// includes that).
	/// </summary>
	public void zodiacChange(string zodiacId, string priceType, int price, string name)
	{
		// Stored because the confirm callback takes no arguments. If a second dialog is asked for
		// before the first is confirmed, the later id is the one sent.
		pendingZodiacId = zodiacId;
		ServerData.consumeDialog(gameObject, "zodiacChangeConfirmed", name, priceType, price.ToString(), Lang.getString("CL02614"), string.Empty, null);
	}

	public void zodiacPurchase(string zodiacId, int price, string priceType, string name)
	{
		pendingZodiacId = zodiacId;
		ServerData.consumeDialog(gameObject, "zodiacPurchaseConfirmed", name, priceType, price.ToString(), Lang.getString("CL02615"), string.Empty, null);
	}

	[Beebyte.Obfuscator.SkipRename]
	void zodiacChangeConfirmed()
	{
		requestZodiac("zodiacchange");
	}

	[Beebyte.Obfuscator.SkipRename]
	void zodiacPurchaseConfirmed()
	{
		requestZodiac("zodiacpurchase");
	}

	/// <summary>
	/// Changes or buys the asked zodiac (pendingZodiacId) for the selected hero.
	/// </summary>
	private void requestZodiac(string command)
	{
		Hashtable extra = new Hashtable();
		// Reads selectUnitModel at confirm time, so a hero must still be selected then.
		extra.Add("playerunit_id", selectUnitModel.serverId);
		extra.Add("zodiacId", pendingZodiacId);
		request(command, extra);
	}

	/// <summary>
	/// Buys more rune bag slots for ruby (asked in ZodiacExpansionManager).
	/// </summary>
	public void invenaddExe()
	{
		request("invenadd", null);
	}

	[Beebyte.Obfuscator.SkipRename]
	void sellConfirmed()
	{
		// The marked ids go out as one compact JSON string, in the order they were marked.
		JArray list = new JArray();
		foreach(long id in sellList) {
			list.Add(id);
		}
		Hashtable extra = new Hashtable();
		extra.Add("sellList", list.ToString(Formatting.None));
		request("sell", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void goldPurchase()
	{
		ServerData.townmanager.info.goldClicked(gameObject);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		// The loading indicator is removed before anything else, so it disappears on a failed
		// reply too.
		ServerData.ServerLoadingDelete();
		JToken reply = JsonConvert.DeserializeObject<JToken>(text);
		string command = reply.Value<string>("command");
		// A notice or failure only shows its message. Balances are not read, and pendingInfo and
		// pendingRune keep their values.
		if(command == "notice" || reply.Value<string>("result") == "fail") {
			ServerData.showToast(reply.Value<string>("msg"), false);
			return;
		}
		// Balances are read before the switch, so the gold and ruby labels update for every
		// successful command.
		ServerData.readBalances(reply);
		setMoneyLabel();
		switch(command) {
		case "load":
			takeLoad(reply);
			break;
		case "equip":
			// The info panel closes, the board plays its effect on the "slotNum" from the reply,
			// and the pending fields are cleared before the reload.
			if(pendingInfo != null) {
				pendingInfo.closeCallback();
			}
			if(runeEquipPrefab != null && pendingRune != null) {
				runeEquipPrefab.showRuneEquipEffect(reply.Value<int>("slotNum"));
			}
			pendingInfo = null;
			pendingRune = null;
			getInfo();
			break;
		case "release":
			if(pendingInfo != null) {
				pendingInfo.closeCallback();
			}
			pendingInfo = null;
			getInfo();
			break;
		case "upgrade":
			// With the level-up page open, the page's upgrade animation plays in place of an
			// immediate reload.
			if(levelUpManager != null) {
				levelUpManager.tweenUpgradeItem();
			} else {
				getInfo();
			}
			break;
		case "evolve":
			// The result popup receives this manager. Per tradeCloseCallback, the reload happens
			// when that popup closes, not here.
			showComposeResult(reply, RuneComposeResultManaer.TargetUI.EVOLVE);
			break;
		case "trade":
			showComposeResult(reply, RuneComposeResultManaer.TargetUI.TRADE);
			break;
		case "sell":
			// The reload rebuilds the rune buttons, which also drops their selection marks.
			sellList.Clear();
			currentDialogType = DAILOG_TYPE.MAIN_SELECT;
			getInfo();
			break;
		case "invenadd":
			ServerData.showToast(Lang.getString("CL01306"), false);
			getInfo();
			break;
		// zodiacchange, zodiacpurchase and any other successful command simply reload.
		default:
			getInfo();
			break;
		}
	}

	private void showComposeResult(JToken reply, RuneComposeResultManaer.TargetUI target)
	{
		GameObject obj = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/ZodiacDialog/runeComposeResult") as GameObject);
		obj.GetComponent<RuneComposeResultManaer>().init(reply.Value<JToken>("rune"), this, target);
	}

	private static int[] readTable(JToken reply, string key)
	{
		// A missing key gives an empty table. Otherwise each element is read as an int; for
		// example, [100,200] becomes {100,200}.
		JArray array = reply.Value<JArray>(key);
		if(array == null) {
			return new int[0];
		}
		int[] table = new int[array.Count];
		for(int i = 0; i < array.Count; i++) {
			table[i] = array[i].Value<int>();
		}
		return table;
	}

	private void takeLoad(JToken reply)
	{
		// Every table is replaced on each load, so prices always follow the latest reply.
		runeLevelUpPrice1 = readTable(reply, "runeLevelUpPrice1");
		runeLevelUpPrice2 = readTable(reply, "runeLevelUpPrice2");
		runeLevelUpPrice3 = readTable(reply, "runeLevelUpPrice3");
		runeLevelUpPrice4 = readTable(reply, "runeLevelUpPrice4");
		runeLevelUpPrice5 = readTable(reply, "runeLevelUpPrice5");
		runeTradePrice1 = readTable(reply, "runeTradePrice1");
		runeTradePrice2 = readTable(reply, "runeTradePrice2");
		runeTradePrice3 = readTable(reply, "runeTradePrice3");
		runeTradePrice4 = readTable(reply, "runeTradePrice4");
		runeTradePrice5 = readTable(reply, "runeTradePrice5");
		runeEvolvePrice1 = readTable(reply, "runeEvolvePrice1");
		runeEvolvePrice2 = readTable(reply, "runeEvolvePrice2");
		runeEvolvePrice3 = readTable(reply, "runeEvolvePrice3");
		runeEvolvePrice4 = readTable(reply, "runeEvolvePrice4");
		runeEvolvePrice5 = readTable(reply, "runeEvolvePrice5");
		runeReleasePrice = readTable(reply, "runeReleasePrice");
		maxRuneCount = reply.Value<int>("maxrune");
		expandPrice = reply.Value<int>("expandPrice");
		expandValue = reply.Value<int>("expandValue");
		unitList = reply.Value<JArray>("unitlist") ?? new JArray();
		runeList = reply.Value<JArray>("runelist") ?? new JArray();
		equipRuneList = reply.Value<JArray>("equiprunelist") ?? new JArray();

		// The rune grid is built first. setUnitList runs second and clears firstSelectServerId
		// when it finishes.
		setRuneList();
		setUnitList();
		// closePage nulls all three managers, so at most one is non-null here. That open page is
		// re-initialised with the new lists; the level-up page gets no preselected rune.
		if(levelUpManager != null) {
			levelUpManager.init(this, runeList, equipRuneList, null, true);
		} else if(tradeManager != null) {
			tradeManager.init(this, runeList, equipRuneList);
		} else if(evolveManager != null) {
			evolveManager.init(this, runeList, equipRuneList);
		}
	}

	private void setMoneyLabel()
	{
		// N0 adds group separators of the current culture and no decimals; for example, 1234567
		// shows as "1,234,567".
		goldLabel.text = string.Format("{0:N0}", ServerData.gold);
		cashLabel.text = string.Format("{0:N0}", ServerData.cash);
	}

	private void setRuneList()
	{
		ServerData.deleteItem(runeGridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/ZodiacDialog/runeItemButton") as GameObject;
		for(int i = 0; i < runeList.Count; i++) {
			GameObject obj = NGUITools.AddChild(runeGridObj, prefab);
			// The zero-padded index, such as "007runeItemButton", makes the names compare by name
			// in list order.
			obj.name = i.ToString("000") + "runeItemButton";
			obj.GetComponent<RuneItemButton>().init(this, new RuneModel(runeList[i]));
		}
		runeGrid.Reposition();
		// Shows the bag as used over capacity, for example "37/50".
		countLabel.text = getCurrentRuneCount() + "/" + getMaxRuneCount();
	}

	/// <summary>
	/// Each hero card selects itself when it is the hero asked for, or refreshes the open board.
	/// </summary>
	private void setUnitList()
	{
		ServerData.deleteItem(unitGridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/ZodiacDialog/zodiacUnitItemButton") as GameObject;
		for(int i = 0; i < unitList.Count; i++) {
			GameObject obj = NGUITools.AddChild(unitGridObj, prefab);
			obj.name = i.ToString("000") + "zodiacUnitItemButton";
			obj.GetComponent<ZodiacUnitItemButton>().init(unitList[i], this);
		}
		unitGrid.Reposition();
		firstSelectServerId = -1;
	}
	#endregion

	#region hero and board
	/// <summary>
	/// Shows the hero's zodiac board and marks its card.
	/// </summary>
	public void selectUnit(UnitCommonModel common)
	{
		selectUnitModel = common;
		// The board is created once and reused while it stays open. runeEquipPrefabCloseCallback
		// clears the reference, so the next selection creates a new board.
		if(runeEquipPrefab == null) {
			equipPanel = NGUITools.AddChild(addPanel, ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipPrefab") as GameObject);
			runeEquipPrefab = equipPanel.GetComponent<RuneEquipPrefab>();
		}
		runeEquipPrefab.init(this, common);
		runeEquipPrefab.refreshZodiacSelectManager();
		foreach(ZodiacUnitItemButton button in unitGridObj.GetComponentsInChildren<ZodiacUnitItemButton>()) {
			// A card is marked only when its token's "id" equals the hero's serverId; every other
			// card is unmarked.
			button.setSelect(button.parent == this && button.token != null && button.token.Value<long>("id") == common.serverId);
		}
	}

	public void runeEquipPrefabCloseCallback()
	{
		// Clearing selectUnitModel here makes equip refuse with a toast until a hero is picked
		// again.
		runeEquipPrefab = null;
		equipPanel = null;
		selectUnitModel = null;
		foreach(ZodiacUnitItemButton button in unitGridObj.GetComponentsInChildren<ZodiacUnitItemButton>()) {
			button.setSelect(false);
		}
	}

	/// <summary>
	/// Gold to take one rune off, by its grade.
	/// </summary>
	public int calculateRuneReleasePrice(RuneModel model)
	{
		// An empty slot (null model) or a missing table costs 0. The grade is clamped into the
		// table; for example, grade 7 with a 5-entry table uses index 4, and grade -1 uses index
		// 0.
		if(model == null || runeReleasePrice == null || runeReleasePrice.Length == 0) {
			return 0;
		}
		return runeReleasePrice[Mathf.Clamp(model.grade, 0, runeReleasePrice.Length - 1)];
	}

	/// <summary>
	/// Gold to take every rune off the hero, e.g. before its zodiac changes.
	/// </summary>
	public int calculateUnitAllRuneReleasePrice(UnitCommonModel common)
	{
		// All fourteen slots are summed. Empty slots are null and add 0.
		RuneModel[] runes = { common.runeModel1, common.runeModel2, common.runeModel3, common.runeModel4, common.runeModel5,
			common.runeModel6, common.runeModel7, common.runeModel8, common.runeModel9, common.runeModel10,
			common.runeModel11, common.runeModel12, common.runeModel13, common.runeModel14 };
		int price = 0;
		foreach(RuneModel rune in runes) {
			price += calculateRuneReleasePrice(rune);
		}
		return price;
	}
	#endregion

	#region rune pages
	private void closePage()
	{
		// The page references are cleared as well, so takeLoad never re-inits a page that was
		// destroyed.
		if(pageObj != null) {
			Destroy(pageObj);
		}
		pageObj = null;
		levelUpManager = null;
		tradeManager = null;
		evolveManager = null;
	}

	private GameObject openPage(string prefab)
	{
		// Opening any page first closes the current one, which keeps at most one page alive.
		closePage();
		pageObj = NGUITools.AddChild(addPanel, ResourceFactory.Load(prefab) as GameObject);
		return pageObj;
	}

	public void selectLevelUpTap(RuneModel model)
	{
		levelUpManager = openPage("prefabs/ZodiacDialog/runeLevelUpDialog").GetComponent<RuneLevelUpManager>();
		levelUpManager.init(this, runeList, equipRuneList, model, true);
	}

	public void selectTradeTap(RuneModel model)
	{
		tradeManager = openPage("prefabs/ZodiacDialog/runeTradeDialog").GetComponent<RuneTradeManager>();
		tradeManager.init(this, runeList, equipRuneList, model);
	}

	public void selectEvolveTab(RuneModel model)
	{
		evolveManager = openPage("prefabs/ZodiacDialog/runeEvolveDialog").GetComponent<RuneEvolveManager>();
		evolveManager.init(this, runeList, equipRuneList, model);
	}

	[Beebyte.Obfuscator.SkipRename]
	void levelUpTabClicked()
	{
		// The tab buttons open their page with no rune chosen (null model).
		selectLevelUpTap(null);
	}

	[Beebyte.Obfuscator.SkipRename]
	void tradeTabClicked()
	{
		selectTradeTap(null);
	}

	[Beebyte.Obfuscator.SkipRename]
	void evolveTabClicked()
	{
		selectEvolveTab(null);
	}

	[Beebyte.Obfuscator.SkipRename]
	void pageCloseClicked()
	{
		closePage();
	}

	/// <summary>
	/// The trade or evolve result closed: everything loads again.
	/// </summary>
	public void tradeCloseCallback()
	{
		getInfo();
	}
	#endregion

	#region selling
	[Beebyte.Obfuscator.SkipRename]
	void sellClicked()
	{
		// The first press enters selection with an empty list. A second press with nothing marked
		// leaves the mode and clears the marks. With runes marked, a confirm is asked, and it
		// calls sellConfirmed.
		if(currentDialogType == DAILOG_TYPE.MAIN_SELECT) {
			currentDialogType = DAILOG_TYPE.SELL_SELECT;
			sellList.Clear();
			return;
		}
		if(sellList.Count == 0) {
			currentDialogType = DAILOG_TYPE.MAIN_SELECT;
			foreach(RuneItemButton button in runeGridObj.GetComponentsInChildren<RuneItemButton>()) {
				button.resetSelectObj();
			}
			return;
		}
		ServerData.ConfirmDialog(gameObject, "sellConfirmed", Lang.getString("CL02616"));
	}

	public bool selectAdd(RuneModel model)
	{
		// Returns false when the rune is already marked, so it is not added twice. selectSub
		// likewise returns false when the id was not marked.
		if(sellList.Contains(model.serverid)) {
			return false;
		}
		sellList.Add(model.serverid);
		return true;
	}

	public bool selectSub(RuneModel model)
	{
		return sellList.Remove(model.serverid);
	}
	#endregion

	[Beebyte.Obfuscator.SkipRename]
	void expansionClicked()
	{
		// The popup is given the expansion price, the slots it adds and the current maximum, all
		// from the last load.
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ZodiacDialog/zodiacExpansionPopup") as GameObject);
		obj.GetComponent<ZodiacExpansionManager>().init(this, expandPrice, expandValue, maxRuneCount);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		// Before the dialog is destroyed, an open UnitDialog is asked to reload its hero, so that
		// it shows the rune changes made here.
		UnitDialog opener = ServerData.dialogPanel.GetComponentInChildren<UnitDialog>();
		if(opener != null) {
			opener.requestOneUnitLoad();
		}
		Destroy(gameObject);
	}
}
