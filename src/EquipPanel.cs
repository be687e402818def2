using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The growth page of the hero dialog (EquipPanel): the four stat gear rows (UnitEquipmentItem:
/// attack, defense, magic defense, HP) levelled up for gold one level at a time, held down to
/// repeat, or to the top at once; and the buttons that open the hero's upgrade, evolve, limit
/// break, trade, transcendence and rune dialogs.
/// </summary>
public class EquipPanel : MonoBehaviour
{
	private const float PRESS_REPEAT = 0.2f;
	private static readonly int[] EQUIP_NUMS = { 1, 2, 3, 5 };

	public UnitDialog unitParent;
	public UnitCommonModel common;
	public UnitBaseStatModel stat;

	private Transform itemPanel;
	private Transform addPanel;
	private UnitEquipmentItem[] items = new UnitEquipmentItem[4];
	private GameObject subDialogObj;

	private int currentEquipNum;
	private bool isPress;
	private float pressTime;
	private bool isRequesting;

	void Awake()
	{
		itemPanel = transform.FindChild("ItemPanel");
		addPanel = transform.FindChild("AddPanel");
		for(int i = 0; i < items.Length; i++) {
			items[i] = itemPanel.FindChild("equipItem" + (i + 1)).GetComponent<UnitEquipmentItem>();
		}
	}

	public void init(UnitDialog unitParent)
	{
		this.unitParent = unitParent;
		common = unitParent.common;
		stat = unitParent.stat;
		refreshItems();
	}

	private UnitStatUpModel modelOf(int equipNum)
	{
		switch(equipNum) {
		case 1:
			return common.statupAtkModel;
		case 2:
			return common.statupDefModel;
		case 3:
			return common.statupMdefModel;
		case 5:
			return common.statupHpModel;
		}
		return null;
	}

	private void refreshItems()
	{
		for(int i = 0; i < items.Length; i++) {
			items[i].init(modelOf(EQUIP_NUMS[i]), this);
			if(EQUIP_NUMS[i] == currentEquipNum) {
				items[i].setLevelupTrue();
			}
		}
	}

	/// <summary>
	/// Opens the level-up panel of one gear row and closes the others.
	/// </summary>
	public void setEquipLevelUp(int equipNum)
	{
		currentEquipNum = equipNum;
		for(int i = 0; i < items.Length; i++) {
			if(EQUIP_NUMS[i] == equipNum) {
				items[i].setLevelupTrue();
			} else {
				items[i].setLevelupFalse();
			}
		}
	}

	/// <summary>
	/// The row the next level-up goes to.
	/// </summary>
	public void selectLevelUp(int equipNum)
	{
		currentEquipNum = equipNum;
	}

	/// <summary>
	/// While the level-up button is held, a level is bought every 0.2 seconds.
	/// </summary>
	public void setLevelUpPress(bool isPress)
	{
		this.isPress = isPress;
		pressTime = 0f;
	}

	void Update()
	{
		if(!isPress) {
			return;
		}
		pressTime += Time.deltaTime;
		if(pressTime >= PRESS_REPEAT) {
			pressTime = 0f;
			if(!isRequesting) {
				levelup();
			}
		}
	}

	public void levelup()
	{
		requestLevelUp("itemLevelUp");
	}

	public void maxLevelup()
	{
		requestLevelUp("itemMaxLevelUp");
	}

	/// <summary>
	/// A row at the hero's level cannot rise; it only shows a toast. Gold short of the price opens
	/// the gold shop question.
	/// </summary>
	private void requestLevelUp(string command)
	{
		UnitStatUpModel model = modelOf(currentEquipNum);
		if(model == null) {
			return;
		}
		if(!model.isLevelUp()) {
			isPress = false;
			ServerData.showToast(Lang.getString("CL00377", false), false);
			return;
		}
		if(ServerData.gold < model.getLevelUpPrice()) {
			isPress = false;
			ServerData.ShopConfirmDialog(unitParent.gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));
			return;
		}
		isRequesting = true;
		Hashtable extra = new Hashtable();
		extra.Add("playerunit_id", common.serverId);
		extra.Add("equipNum", currentEquipNum);
		ServerData.request(this, HttpUrlFactory.UNIT, command, extra);
	}

	/// <summary>
	/// The reply holds the hero as it is now ("unit") and the gold left; the risen row floats its
	/// gain.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		isRequesting = false;
		JToken reply = JsonConvert.DeserializeObject<JToken>(text);
		string command = reply.Value<string>("command");
		if(command != "itemLevelUp" && command != "itemMaxLevelUp") {
			isPress = false;
			ServerData.showToast(reply.Value<string>("msg"), false);
			return;
		}
		UnitStatUpModel before = modelOf(currentEquipNum);
		int beforeLevel = before != null ? before.level : 0;
		ServerData.gold = reply.Value<long>("gold");
		ServerData.refreshGoldNCash();
		common.setUnitInfo(reply.Value<JToken>("unit"));
		UnitStatUpModel after = modelOf(currentEquipNum);
		if(after != null && after.level > beforeLevel) {
			after.clearUpStat();
			after.setLevelUpStat(after.level - beforeLevel);
		}
		unitParent.refreshStat(common);
		unitParent.setGoldLabel();
		refreshItems();
		for(int i = 0; i < items.Length; i++) {
			if(EQUIP_NUMS[i] == currentEquipNum) {
				items[i].setEffect();
			}
		}
	}

	private void openSubDialog(string prefab)
	{
		if(subDialogObj != null) {
			Destroy(subDialogObj);
		}
		subDialogObj = NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load(prefab) as GameObject);
	}

	[Beebyte.Obfuscator.SkipRename]
	void upgradeClicked()
	{
		openSubDialog("prefabs/UnitDialog/UnitUpgradeDialog");
		subDialogObj.GetComponent<UnitUpgradeDialog>().init(this);
	}

	[Beebyte.Obfuscator.SkipRename]
	void evolveClicked()
	{
		openSubDialog("prefabs/UnitDialog/UnitEvolveDialog");
		subDialogObj.GetComponent<UnitEvolveDialog>().init(this);
	}

	[Beebyte.Obfuscator.SkipRename]
	void limitClicked()
	{
		openSubDialog("prefabs/UnitDialog/UnitLimitDialog");
		subDialogObj.GetComponent<UnitLimitDialog>().init(this);
	}

	[Beebyte.Obfuscator.SkipRename]
	void tradeClicked()
	{
		openSubDialog("prefabs/UnitDialog/UnitTradeDialog");
		subDialogObj.GetComponent<UnitTradeDialog>().init(this);
	}

	[Beebyte.Obfuscator.SkipRename]
	void transcendanceClicked()
	{
		openSubDialog("prefabs/UnitDialog/UnitTranscendanceDialog");
		subDialogObj.GetComponent<UnitTranscendanceDialog>().init(this);
	}

	/// <summary>
	/// Opens the rune (zodiac) dialog on this hero.
	/// </summary>
	public void rune()
	{
		GameObject obj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ZodiacDialog/zodiacDialog") as GameObject);
		obj.GetComponent<ZodiacManager>().setSelectUnit(common.serverId, common);
	}
}
