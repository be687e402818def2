using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The equipment bag (invenEquipDialog): the accessories (tab false) or the heroes' gear (tab true)
/// in pages of 100, filtered by type (0 all, 1 to 3), with the heroes' list beside them. Picking a
/// hero shows what it wears; a tile or a worn item opens equipItemBaseDialog over this screen. The
/// sell panel (EquipItemSellManager), slot expansion and the production workshop start here.
/// </summary>
public class InvenEquipDialogManager : MonoBehaviour
{
	/// <summary>A floating stat line of the equipment screen.</summary>
	public class upLabelStr : UnitDialog.upLabelStr
	{
	}

	public enum eSortType
	{
		Grade,
		Level
	}

	public enum eSortUpDown
	{
		DESC,
		ASC
	}

	private const int PAGE_SIZE = 100;

	public UnitCommonModel nowSelectHeroModel;
	public int currentType;
	public bool nowTapEquip;
	public bool acceSortGrade = true;
	public bool lefton;
	public bool isSpecial;
	public JArray sellList = new JArray();
	/// <summary>The shown tab, filtered and sorted; tile n shows entry n.</summary>
	public JArray accelist = new JArray();
	public UnitAcceTableModel dataTableModel;
	/// <summary>Accessories not worn by any hero: they fill the bag's slots.</summary>
	public int invencount;

	private JArray allAcceList = new JArray();
	private JArray unitList = new JArray();
	private int nowpage;
	private int maxExpansionSlot;
	private int baseExpansionSlot;
	private eSortUpDown heroSortUpDown = eSortUpDown.DESC;
	private eSortType heroSortType = eSortType.Grade;

	private GameObject itemGridObj;
	private UIGrid itemGrid;
	private GameObject unitPanel;
	private GameObject unitGridObj;
	private UIGrid unitGrid;
	private GameObject heroPanel;
	private UILabel heroNameLabel;
	private UnitEquipAccessoryItem[] heroItems = new UnitEquipAccessoryItem[6];
	private UILabel cashLabel;
	private UILabel goldLabel;
	private UILabel slotLabel;
	private GameObject sellPanelObj;
	private GameObject baseDialogObj;

	public bool isSell
	{
		get { return sellPanelObj != null; }
	}

	void Awake()
	{
		itemGrid = transform.FindChild("ItemPanel/GridPanel/Grid").GetComponent<UIGrid>();
		itemGridObj = itemGrid.gameObject;
		slotLabel = transform.FindChild("ItemPanel/ButtonPanel/SlotButton/countLabel").GetComponent<UILabel>();
		unitPanel = transform.FindChild("UnitPanel").gameObject;
		unitGrid = unitPanel.transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
		unitGridObj = unitGrid.gameObject;
		heroPanel = transform.FindChild("HeroPanel").gameObject;
		heroNameLabel = heroPanel.transform.FindChild("nameLabel").GetComponent<UILabel>();
		for(int i = 0; i < heroItems.Length; i++) {
			heroItems[i] = heroPanel.transform.FindChild("equipItemPanel/equipItem" + (i + 1)).GetComponent<UnitEquipAccessoryItem>();
		}
		cashLabel = transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
		goldLabel = transform.FindChild("ButtonPanel/goldButton/GoldLabel").GetComponent<UILabel>();
		heroPanel.SetActive(false);
	}

	/// <summary>
	/// From the town's production button (PRODUCTIONLOAD) the workshop opens over this screen at
	/// once, and the bag loads when it closes (reset).
	/// </summary>
	void Start()
	{
		goldReset();
		if(ServerData.PRODUCTIONLOAD) {
			ServerData.PRODUCTIONLOAD = false;
			productionClicked();
			return;
		}
		requestLoad();
	}

	private void requestLoad()
	{
		requestAcceLoad();
		ServerData.request(this, HttpUrlFactory.UNIT_LOAD, "load");
	}

	#region requests
	public void requestAcceLoad()
	{
		ServerData.request(this, HttpUrlFactory.ACCESSORY, "accessoryload");
	}

	[Beebyte.Obfuscator.SkipRename]
	void requestExpansionInven()
	{
		Hashtable extra = new Hashtable();
		extra.Add("currentmax", ServerData.accessoryMaxInven);
		ServerData.request(this, HttpUrlFactory.ACCESSORY, "expansioninven", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void sellConfirmed()
	{
		Hashtable extra = new Hashtable();
		extra.Add("sellList", sellList.ToString(Formatting.None));
		ServerData.request(this, HttpUrlFactory.ACCESSORY, "sell", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken obj = JsonConvert.DeserializeObject<JToken>(text);
		switch(obj.Value<string>("command")) {
		case "accessoryload":
			ServerData.ACCESSORYMAXGRADE = obj.Value<int>("maxgrade");
			ServerData.ACCESSORYMAXLEVEL = obj.Value<int>("maxlevel");
			ServerData.accessoryMaxInven = obj.Value<int>("maxinven");
			ServerData.accessoryMaxPage = obj.Value<int>("maxpage");
			maxExpansionSlot = obj.Value<int>("maxexpansion");
			baseExpansionSlot = obj.Value<int>("baseexpansion");
			if(dataTableModel == null) {
				dataTableModel = new UnitAcceTableModel();
			}
			dataTableModel.init(obj);
			allAcceList = obj.Value<JArray>("list") ?? new JArray();
			ServerData.myInvenAcceHash = new Hashtable();
			foreach(JToken token in allAcceList) {
				InvenAccessoryModel model = new InvenAccessoryModel(token);
				ServerData.myInvenAcceHash[model.serverid] = model;
			}
			refreshList();
			break;
		case "load":
			unitList = obj.Value<JArray>("list") ?? new JArray();
			JArray list2 = obj.Value<JArray>("list2");
			if(list2 != null) {
				foreach(JToken token in list2) {
					unitList.Add(token);
				}
			}
			setUnitList();
			break;
		case "sell":
			if(obj.Value<string>("result") == "success") {
				ServerData.gold = obj.Value<long>("gold");
				ServerData.refreshGoldNCash();
				goldReset();
				sellList = new JArray();
				requestAcceLoad();
			} else {
				ServerData.showToast(obj.Value<string>("msg"), false);
			}
			break;
		case "expansioninven":
			ServerData.cash = obj.Value<int>("cash");
			ServerData.accessoryMaxInven = obj.Value<int>("maxinven");
			ServerData.refreshGoldNCash();
			goldReset();
			setSlotLabel();
			ServerData.showToast(Lang.getString("CL01337"), false);
			break;
		case "notice":
			ServerData.showToast(obj.Value<string>("msg"), false);
			break;
		}
	}
	#endregion

	#region lists
	/// <summary>
	/// Accessories are types 1 to 3, gear 4 and up; tab type n keeps type n (gear: n + 3). Worn
	/// items stay out of the bag. Sorted by grade or level, highest first.
	/// </summary>
	private void refreshList()
	{
		List<JToken> shown = new List<JToken>();
		invencount = 0;
		foreach(JToken token in allAcceList) {
			if(token.Value<long>("equip_id") > 0) {
				continue;
			}
			invencount++;
			int type = token.Value<int>("type");
			bool isGear = type > 3;
			if(isGear != nowTapEquip) {
				continue;
			}
			if(currentType != 0 && type != (nowTapEquip ? currentType + 3 : currentType)) {
				continue;
			}
			shown.Add(token);
		}
		string firstKey = acceSortGrade ? "grade" : "level";
		string secondKey = acceSortGrade ? "level" : "grade";
		shown.Sort((a, b) => {
			int c = b.Value<int>(firstKey).CompareTo(a.Value<int>(firstKey));
			return c != 0 ? c : b.Value<int>(secondKey).CompareTo(a.Value<int>(secondKey));
		});
		accelist = new JArray();
		foreach(JToken token in shown) {
			accelist.Add(token);
		}

		ServerData.deleteItem(itemGridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject;
		int end = Mathf.Min((nowpage + 1) * PAGE_SIZE, accelist.Count);
		for(int i = nowpage * PAGE_SIZE; i < end; i++) {
			GameObject button = NGUITools.AddChild(itemGridObj, prefab);
			button.name = i.ToString("000") + "EquipAcceItemButton";
			button.GetComponent<EquipAcceItemButton>().init(new InvenAccessoryModel(accelist[i]), i, this);
		}
		itemGrid.Reposition();
		setSlotLabel();
	}

	private void setSlotLabel()
	{
		slotLabel.text = invencount + " / " + ServerData.accessoryMaxInven;
	}

	private void setUnitList()
	{
		unitList = SortUnitJArray.dynamicSortEquipInvenHero(unitList, heroSortUpDown, heroSortType);
		ServerData.deleteItem(unitGridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/InvenItem/EquipUnitItemButton") as GameObject;
		for(int i = 0; i < unitList.Count; i++) {
			GameObject button = NGUITools.AddChild(unitGridObj, prefab);
			button.name = i.ToString("000") + "EquipUnitItemButton";
			button.GetComponent<EquipUnitItemButton>().init(unitList[i], this);
		}
		unitGrid.Reposition();
	}

	public JArray getUnitList()
	{
		return unitList;
	}

	public JArray getAcceList()
	{
		return allAcceList;
	}

	public UnitAcceTableModel getTableModel()
	{
		return dataTableModel;
	}

	public int getMaxSlot()
	{
		return maxExpansionSlot;
	}

	public int getNowSlot()
	{
		return ServerData.accessoryMaxInven;
	}
	#endregion

	#region hero
	/// <summary>
	/// Shows the hero's six worn items; a tap on one comes back as OnHeroDetail.
	/// </summary>
	public void setHeroPanel(UnitCommonModel model)
	{
		nowSelectHeroModel = model;
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[model.unitId + model.grade] as UnitBaseStatModel;
		heroNameLabel.text = ServerData.getUnitNameColor(model.grade) + "Lv." + model.level + "  " + (stat != null ? stat.unitName : model.unitId);
		InvenAccessoryModel[] worn = { model.accessory_item1, model.accessory_item2, model.accessory_item3,
			model.accessory_item4, model.accessory_item5, model.accessory_item6 };
		for(int i = 0; i < heroItems.Length; i++) {
			heroItems[i].init_hero(worn[i], this, i + 1, model);
		}
		heroPanel.SetActive(true);
		offUnitGrid();
		refreshList();
	}

	public void offUnitGrid()
	{
		unitPanel.SetActive(false);
	}

	public void onUnitGrid()
	{
		unitPanel.SetActive(true);
	}

	public void offHeroPanel()
	{
		heroPanel.SetActive(false);
	}

	[Beebyte.Obfuscator.SkipRename]
	void heroClose()
	{
		nowSelectHeroModel = null;
		offHeroPanel();
		onUnitGrid();
		refreshList();
	}

	[Beebyte.Obfuscator.SkipRename]
	void heroSortClicked()
	{
		heroSortType = heroSortType == eSortType.Grade ? eSortType.Level : eSortType.Grade;
		setUnitList();
	}
	#endregion

	#region detail
	private equipItemBaseDialog openBaseDialog()
	{
		if(baseDialogObj != null) {
			Destroy(baseDialogObj);
		}
		baseDialogObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/equipItemBaseDialog") as GameObject);
		return baseDialogObj.GetComponent<equipItemBaseDialog>();
	}

	/// <summary>
	/// A bag tile was tapped: entry indx of accelist opens beside the hero.
	/// </summary>
	public void OnAcceDetail(int indx)
	{
		openBaseDialog().initbase(indx, accelist, this);
	}

	/// <summary>
	/// A worn slot of the hero was tapped: its item opens; an empty slot shows the bag tab of its
	/// type (1 to 3 accessories, 4 to 6 gear).
	/// </summary>
	public void OnHeroDetail(InvenAccessoryModel item, int type)
	{
		if(item == null) {
			nowTapEquip = type > 3;
			currentType = nowTapEquip ? type - 3 : type;
			nowpage = 0;
			refreshList();
			return;
		}
		lefton = true;
		openBaseDialog().init(item, accelist, this);
	}

	/// <summary>
	/// Back from the production workshop: the bag loads again.
	/// </summary>
	public void reset()
	{
		gameObject.SetActive(true);
		goldReset();
		requestLoad();
	}

	public void goldReset()
	{
		cashLabel.text = string.Format("{0:N0}", ServerData.cash);
		goldLabel.text = string.Format("{0:N0}", ServerData.gold);
	}
	#endregion

	#region buttons
	[Beebyte.Obfuscator.SkipRename]
	void accessoryTabClicked()
	{
		nowTapEquip = false;
		allClicked();
	}

	[Beebyte.Obfuscator.SkipRename]
	void equipTabClicked()
	{
		nowTapEquip = true;
		allClicked();
	}

	private void setType(int type)
	{
		currentType = type;
		nowpage = 0;
		refreshList();
	}

	[Beebyte.Obfuscator.SkipRename]
	public void allClicked()
	{
		setType(0);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void redClicked()
	{
		setType(1);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void blueClicked()
	{
		setType(2);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void yellowClicked()
	{
		setType(3);
	}

	[Beebyte.Obfuscator.SkipRename]
	void sortClicked()
	{
		acceSortGrade = !acceSortGrade;
		refreshList();
	}

	private void setPage(int page)
	{
		if(page > ServerData.accessoryMaxPage) {
			return;
		}
		nowpage = page;
		refreshList();
	}

	[Beebyte.Obfuscator.SkipRename]
	public void page1()
	{
		setPage(0);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void page2()
	{
		setPage(1);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void page3()
	{
		setPage(2);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void page4()
	{
		setPage(3);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void page5()
	{
		setPage(4);
	}

	/// <summary>
	/// With no sell panel up, opens it on the shown page. The sell panel calls back with sellList
	/// and isSpecial set: items above level 0 or of grade 4 and up ask for a confirmation first.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void sellClicked()
	{
		if(sellPanelObj == null) {
			sellPanelObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/equipItemSellPanel") as GameObject);
			sellPanelObj.GetComponent<EquipItemSellManager>().init(accelist, this, nowpage);
			return;
		}
		if(sellList == null || sellList.Count == 0) {
			return;
		}
		if(isSpecial) {
			ServerData.ConfirmDialog(gameObject, "sellConfirmed", Lang.getString("CL00272"));
		} else {
			sellConfirmed();
		}
	}

	/// <summary>
	/// Buys five more bag slots for ruby, at the price of the next step of the table.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void expansionSlotClicked()
	{
		int step = ServerData.accessoryMaxInven > baseExpansionSlot ? (ServerData.accessoryMaxInven - baseExpansionSlot) / 5 : 0;
		if(maxExpansionSlot <= ServerData.accessoryMaxInven) {
			ServerData.showToast(Lang.getString("CL01291"), false);
		} else if(ServerData.cash < dataTableModel.expansionCashTable[step]) {
			ServerData.showToast(Lang.getString("CL00269"), false);
		} else {
			GameObject popUp = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/InvenItem/acceSlotExpansionPopup") as GameObject);
			popUp.GetComponent<AccePageExpansionPopup>().init(gameObject, "requestExpansionInven", dataTableModel.expansionCashTable[step]);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void productionClicked()
	{
		GameObject obj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionItemDialog") as GameObject);
		obj.GetComponent<ProductionItemDialog>().init(this);
		gameObject.SetActive(false);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		if(baseDialogObj != null) {
			Destroy(baseDialogObj);
		}
		Destroy(gameObject);
	}
	#endregion
}
