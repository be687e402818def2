using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The hero's level-up by feeding other heroes (UnitUpgradeDialog), opened from the growth page
/// (EquipPanel): the other heroes as cards (UnitUpItemButton), up to five picked as material. The
/// upgrade is sent to unit.jsp; on the reply the materials fly into the hero (UnitUpgradeItem) and
/// the result (UnitUpgradeResultDialog) compares the hero before and after.
/// </summary>
public class UnitUpgradeDialog : MonoBehaviour
{
	private const int MAX_MATERIAL = 5;

	public EquipPanel equipParent;
	/// <summary>Set while a card tap is handled or an upgrade runs; blocks other taps.</summary>
	public bool buttonFlag;
	public GameObject viewDragObj;
	public List<JToken> selectTokenList = new List<JToken>();
	public List<UnitUpItemButton> selectItemList = new List<UnitUpItemButton>();

	private UIGrid grid;
	private GameObject gridObj;
	private Transform selectPanel;
	private UILabel countLabel;
	private UILabel expLabel;
	private UILabel goldLabel;
	private UnitCommonModel beforeModel;

	void Awake()
	{
		grid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
		gridObj = grid.gameObject;
		viewDragObj = transform.FindChild("GridPanel/ViewDrag").gameObject;
		selectPanel = transform.FindChild("SelectPanel");
		countLabel = selectPanel.FindChild("CountLabel").GetComponent<UILabel>();
		expLabel = selectPanel.FindChild("ExpLabel").GetComponent<UILabel>();
		goldLabel = transform.FindChild("ButtonPanel/UpgradeButton/GoldLabel").GetComponent<UILabel>();
	}

	public void init(EquipPanel equipParent)
	{
		this.equipParent = equipParent;
		selectTokenList.Clear();
		refreshList();
	}

	/// <summary>
	/// Every hero of the list except this one; a card rebuilt for a picked hero comes back picked.
	/// </summary>
	private void refreshList()
	{
		selectItemList.Clear();
		ServerData.deleteItem(gridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/UnitDialog/UnitUpItemButton") as GameObject;
		JArray list = equipParent.unitParent.invenParent.sortedList;
		for(int i = 0; i < list.Count; i++) {
			if(list[i].Value<long>("id") == equipParent.common.serverId) {
				continue;
			}
			GameObject obj = NGUITools.AddChild(gridObj, prefab);
			obj.name = i.ToString("000") + "UnitUpItemButton";
			obj.GetComponent<UnitUpItemButton>().init(this, list[i]);
		}
		grid.Reposition();
		refreshLabels();
	}

	/// <summary>
	/// A disciple hero (one with a disciple buff) is asked before eating the disciple stone C0137.
	/// </summary>
	public bool getIsDiscipleUnit()
	{
		return equipParent.stat != null && !string.IsNullOrEmpty(equipParent.stat.apo_buf1);
	}

	/// <summary>
	/// Picks a card as material; special materials (the exp heroes) count their own exp table.
	/// </summary>
	public void inputItem(UnitUpItemButton item, bool isSpecial)
	{
		buttonFlag = false;
		if(selectItemList.Count >= MAX_MATERIAL) {
			ServerData.showToast(Lang.getString("CL00828"), false);
			return;
		}
		if(equipParent.common.level >= ServerData.UNITMAXLEVEL) {
			ServerData.showToast(Lang.getString("CL00377"), false);
			return;
		}
		item.selectedFrameObj.SetActive(true);
		selectItemList.Add(item);
		selectTokenList.Add(item.getToken());
		refreshLabels();
	}

	public void exitItem(UnitUpItemButton item)
	{
		buttonFlag = false;
		selectItemList.Remove(item);
		JToken token = item.getToken();
		selectTokenList.RemoveAll(t => t.Value<long>("id") == token.Value<long>("id"));
		refreshLabels();
	}

	/// <summary>
	/// Exp a material gives by its grade: the special table for the exp heroes.
	/// </summary>
	private int materialExp(UnitUpItemButton item)
	{
		UnitCommonModel material = item.getCommonModel();
		string id = material.unitId;
		bool special = id == "C0094" || id == "C00941" || id == "C00942" || id == "C00943" || id == "C00944";
		int[] table = special ? equipParent.unitParent.invenParent.speciallevelupExpTable : equipParent.unitParent.invenParent.levelupExpTable;
		if(table == null || table.Length == 0) {
			return 0;
		}
		return table[Mathf.Clamp(material.grade - 1, 0, table.Length - 1)];
	}

	/// <summary>
	/// Gold for the upgrade: each material costs the entry of its grade.
	/// </summary>
	private long upgradeGold()
	{
		long[] table = equipParent.unitParent.invenParent.goldTable;
		if(table == null || table.Length == 0) {
			return 0;
		}
		long gold = 0;
		foreach(UnitUpItemButton item in selectItemList) {
			gold += table[Mathf.Clamp(item.getCommonModel().grade - 1, 0, table.Length - 1)];
		}
		return gold;
	}

	private void refreshLabels()
	{
		int exp = 0;
		foreach(UnitUpItemButton item in selectItemList) {
			exp += materialExp(item);
		}
		countLabel.text = selectItemList.Count + "/" + MAX_MATERIAL;
		expLabel.text = "+" + exp;
		goldLabel.text = ServerData.getNumberFormatComma(upgradeGold());
	}

	[Beebyte.Obfuscator.SkipRename]
	void upgradeClicked()
	{
		if(buttonFlag) {
			return;
		}
		if(selectItemList.Count == 0) {
			ServerData.showToast(Lang.getString("CL00270"), false);
			return;
		}
		if(ServerData.gold < upgradeGold()) {
			ServerData.ShopConfirmDialog(gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));
			return;
		}
		buttonFlag = true;
		beforeModel = new UnitCommonModel();
		beforeModel.setUnitInfo(equipParent.common.token);
		beforeModel.calculateUnitStat(equipParent.stat, equipParent.unitParent.atkManager, false);

		JArray stuff = new JArray();
		foreach(JToken token in selectTokenList) {
			stuff.Add(token.Value<long>("id"));
		}
		Hashtable extra = new Hashtable();
		extra.Add("baseid", equipParent.common.serverId);
		extra.Add("stuffList", stuff.ToString(Formatting.None));
		ServerData.request(this, HttpUrlFactory.UNIT, "levelup", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void goldPurchase()
	{
		ServerData.townmanager.info.goldClicked(gameObject);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken reply = JsonConvert.DeserializeObject<JToken>(text);
		if(reply.Value<string>("command") != "levelup" || reply.Value<string>("result") == "fail") {
			buttonFlag = false;
			ServerData.showToast(reply.Value<string>("msg"), false);
			return;
		}
		ServerData.gold = reply.Value<long>("gold");
		ServerData.refreshGoldNCash();
		StartCoroutine(playUpgrade(reply));
	}

	/// <summary>
	/// The eaten heroes leave the list and fly into the hero; then the result shows.
	/// </summary>
	private IEnumerator playUpgrade(JToken reply)
	{
		InvenHeroDialog invenParent = equipParent.unitParent.invenParent;
		Vector3 target = equipParent.unitParent.animPanel.position;
		GameObject prefab = ResourceFactory.Load("prefabs/UnitDialog/UnitUpgradeItem") as GameObject;
		foreach(UnitUpItemButton item in selectItemList) {
			GameObject obj = NGUITools.AddChild(equipParent.unitParent.animPanel.gameObject, prefab);
			obj.transform.position = item.transform.position;
			UnitUpgradeItem upItem = obj.GetComponent<UnitUpgradeItem>();
			upItem.init(this, item.getToken());
			upItem.moveObj(target);
			invenParent.deleteUnitItem(item.getCommonModel().serverId);
		}
		yield return new WaitForSeconds(1.5f);

		UnitCommonModel afterModel = new UnitCommonModel();
		afterModel.setUnitInfo(reply.Value<JToken>("unit"));
		equipParent.unitParent.refreshStat(afterModel);
		afterModel = equipParent.unitParent.common;
		invenParent.changeInfo(afterModel);
		equipParent.unitParent.setGoldLabel();

		GameObject result = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/UnitDialog/UnitUpgradeResultDialog") as GameObject);
		result.GetComponent<UnitUpgradeResultDialog>().init(beforeModel, afterModel, this, reply.Value<int>("successLevel"));
	}

	/// <summary>
	/// The result closed: the dialog takes taps again over the new list.
	/// </summary>
	public void recoveryClickedEvent()
	{
		buttonFlag = false;
		selectTokenList.Clear();
		equipParent.common = equipParent.unitParent.common;
		refreshList();
	}

	public void immediClose()
	{
		Destroy(gameObject);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		if(!buttonFlag) {
			Destroy(gameObject);
		}
	}
}
