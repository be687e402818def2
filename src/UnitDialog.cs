using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// A hero's dialog (UnitDialog), opened from its card in the heroes' list (InvenHeroDialog): the
/// hero's picture, name, grade and six accessory slots, and one page at a time under AddPanel:
/// 0 the basic info (UnitEquipItemManager), 1 growth (EquipPanel: stat gear, upgrade, evolve,
/// limit break, trade, transcendence, runes), 2 accessories (UnitEquipAccessoryManager). The next
/// and previous buttons slide to the neighbour card through InvenHeroDialog.
/// </summary>
public class UnitDialog : MonoBehaviour
{
	/// <summary>A stat line that floats up over the hero, e.g. "ATK +120".</summary>
	public class upLabelStr
	{
		public string statName;
		public float value;
		public bool perCheck;
	}

	private static readonly string[] PAGE_PREFABS = {
		"prefabs/UnitDialog/unitEquipItemPanel",
		"prefabs/UnitDialog/EquipPanel",
		"prefabs/UnitDialog/unitEquipAccessoryPanel"
	};

	public UnitCommonModel common;
	public UnitBaseStatModel stat;
	public AttackModelManager atkManager;
	public InvenHeroDialog invenParent;
	/// <summary>Blocks taps while something plays over the dialog.</summary>
	public GameObject boxObj;
	public Transform animPanel;
	/// <summary>Stat lines the next info page floats up; that page empties it.</summary>
	public List<upLabelStr> upLabelList = new List<upLabelStr>();
	/// <summary>The page to open when the hero has been reloaded; -1 keeps the open one.</summary>
	public int autoClickNum = -1;
	/// <summary>The open page.</summary>
	public int tmpEquipNum;

	private Transform addPanel;
	private GameObject pageObj;
	private UILabel nameLabel;
	private UISprite starSprite;
	private UILabel goldLabel;
	private UILabel cashLabel;
	private UnitEquipAccessoryItem[] accItems = new UnitEquipAccessoryItem[6];
	private GameObject charDrawObj;

	void Awake()
	{
		Transform heroPanel = transform.FindChild("unitHeroPanel");
		Transform heroInfo = heroPanel.FindChild("heroInfo");
		nameLabel = heroInfo.FindChild("labelPanel/nameLabel").GetComponent<UILabel>();
		starSprite = heroInfo.FindChild("spritePanel/starSprite").GetComponent<UISprite>();
		for(int i = 0; i < accItems.Length; i++) {
			accItems[i] = heroInfo.FindChild("equipItemPanel/equipItem" + (i + 1)).GetComponent<UnitEquipAccessoryItem>();
		}
		animPanel = heroPanel.FindChild("animPanel");
		addPanel = transform.FindChild("AddPanel");
		boxObj = transform.FindChild("BoxObj").gameObject;
		goldLabel = transform.FindChild("ButtonPanel/goldButton/GoldLabel").GetComponent<UILabel>();
		cashLabel = transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
		boxObj.SetActive(false);
	}

	/// <summary>
	/// Shows the hero of card indexNum of the heroes' list.
	/// </summary>
	public void init(UnitCommonModel common, InvenHeroDialog invenParent, int indexNum)
	{
		this.invenParent = invenParent;
		setGoldLabel();
		refreshStat(common);
		refreshUnitAnimation();
		openPage(0);
	}

	/// <summary>
	/// Takes the hero's model again and redraws its stats, name, grade and slots.
	/// </summary>
	public void refreshStat(UnitCommonModel common)
	{
		this.common = common;
		string gradeCode = common.unitId + common.grade;
		stat = ServerData.unitidGrade2UnitBaseStatModelHash[gradeCode] as UnitBaseStatModel;
		atkManager = new AttackModelManager(gradeCode, null);
		common.equipItemStatSet();
		common.calculateUnitStat(stat, atkManager, false);

		string nick = stat.unitnickname;
		playerCostume costume = ServerData.getUseCostume(common.serverId);
		if(costume != null) {
			nick = Lang.getString(costume.modelData.nick_name);
		}
		nameLabel.text = ServerData.getUnitNameColor(common.grade) + "Lv." + common.level + "  " + nick + " " + stat.unitName
			+ (common.weapon_enchantLevel > 0 ? " +" + common.weapon_enchantLevel : string.Empty);
		starSprite.spriteName = common.transcendance == 0 ? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;

		InvenAccessoryModel[] worn = { common.accessory_item1, common.accessory_item2, common.accessory_item3,
			common.accessory_item4, common.accessory_item5, common.accessory_item6 };
		for(int i = 0; i < accItems.Length; i++) {
			accItems[i].init(worn[i], this, i + 1, common);
		}
	}

	/// <summary>
	/// Draws the hero's battle model (or its costume) standing in animPanel.
	/// </summary>
	public void refreshUnitAnimation()
	{
		if(charDrawObj != null) {
			Destroy(charDrawObj);
		}
		string prefabName = stat.prefabs;
		playerCostume costume = ServerData.getUseCostume(common.serverId);
		if(costume != null) {
			prefabName = costume.costume_id;
		}
		GameObject prefab = ResourceFactory.Load("prefabs/battle/UNIT/" + prefabName) as GameObject;
		if(prefab == null) {
			return;
		}
		charDrawObj = NGUITools.AddChild(animPanel.gameObject, prefab);
		Destroy(charDrawObj.GetComponent<UnitManager>());
		charDrawObj.name += "Button";
		SkeletonAnimation anim = charDrawObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
		anim.state.SetAnimation(0, "stand", true);
	}

	private void openPage(int num)
	{
		if(pageObj != null) {
			Destroy(pageObj);
		}
		tmpEquipNum = num;
		pageObj = NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load(PAGE_PREFABS[num]) as GameObject);
		switch(num) {
		case 0:
			pageObj.GetComponent<UnitEquipItemManager>().init(common, this);
			break;
		case 1:
			pageObj.GetComponent<EquipPanel>().init(this);
			break;
		case 2:
			pageObj.GetComponent<UnitEquipAccessoryManager>().init(common, this);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void infoClicked()
	{
		openPage(0);
	}

	[Beebyte.Obfuscator.SkipRename]
	void equipClicked()
	{
		openPage(1);
	}

	[Beebyte.Obfuscator.SkipRename]
	void accessoryClicked()
	{
		openPage(2);
	}

	[Beebyte.Obfuscator.SkipRename]
	void statGraphClicked()
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/UnitDialog/statGraphPopup") as GameObject);
		obj.GetComponent<StatGraphScript>().init(this);
	}

	[Beebyte.Obfuscator.SkipRename]
	void costumeClicked()
	{
		GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/CostumeDialog/CostumeDialog") as GameObject, 50, Vector3.zero);
		obj.GetComponent<CostumeDialog>().init(gameObject);
		onShow(false);
	}

	[Beebyte.Obfuscator.SkipRename]
	void nextClicked()
	{
		invenParent.nextClicked(gameObject);
	}

	[Beebyte.Obfuscator.SkipRename]
	void previousClicked()
	{
		invenParent.previousClicked(gameObject);
	}

	/// <summary>
	/// Sent by InvenHeroDialog while this dialog slides away.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void boxObjSetTrue()
	{
		boxObj.SetActive(true);
	}

	public void onShow(bool show)
	{
		gameObject.SetActive(show);
	}

	public void setGoldLabel()
	{
		goldLabel.text = string.Format("{0:N0}", ServerData.gold);
		cashLabel.text = string.Format("{0:N0}", ServerData.cash);
	}

	public void goldReset()
	{
		setGoldLabel();
	}

	public void refreshAccItemModel(int type)
	{
		if(type >= 1 && type <= accItems.Length) {
			accItems[type - 1].refreshModelStat();
		}
		if(pageObj != null && pageObj.GetComponent<UnitEquipAccessoryManager>() != null) {
			pageObj.GetComponent<UnitEquipAccessoryManager>().refreshAccItemModel(type);
		}
	}

	/// <summary>
	/// The bag's accessories changed: each empty slot checks again whether one fits.
	/// </summary>
	public void refreshCanEquipItem()
	{
		foreach(UnitEquipAccessoryItem item in accItems) {
			item.refreshCanItem();
		}
	}

	public void skillLevelUpCallback()
	{
		requestOneUnitLoad();
	}

	/// <summary>
	/// Loads the heroes again and takes this hero's new state (and the bag's items and
	/// accessories); the page autoClickNum, or the open one, opens again (the growth page is refreshed).
	/// </summary>
	public void requestOneUnitLoad()
	{
		ServerData.request(this, HttpUrlFactory.UNIT_LOAD, "load");
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken reply = JsonConvert.DeserializeObject<JToken>(text);
		if(reply.Value<string>("command") != "load") {
			if(reply.Value<string>("msg") != null) {
				ServerData.showToast(reply.Value<string>("msg"), false);
			}
			return;
		}
		ServerData.readBalances(reply);
		JArray items = reply.Value<JArray>("itemlist");
		if(items != null) {
			ServerData.myInvenHash = new Hashtable();
			foreach(JToken item in items) {
				InvenItemModel model = new InvenItemModel(item);
				ServerData.myInvenHash[model.itemid] = model;
			}
		}
		JArray acces = reply.Value<JArray>("accelist");
		if(acces != null) {
			ServerData.myInvenAcceHash = new Hashtable();
			foreach(JToken acce in acces) {
				InvenAccessoryModel model = new InvenAccessoryModel(acce);
				ServerData.myInvenAcceHash[model.serverid] = model;
			}
		}
		JToken unit = findUnit(reply.Value<JArray>("list")) ?? findUnit(reply.Value<JArray>("list2"));
		if(unit != null) {
			UnitCommonModel model = new UnitCommonModel();
			model.setUnitInfo(unit);
			refreshStat(model);
			refreshUnitAnimation();
			invenParent.changeInfo(model);
		}
		setGoldLabel();
		// The growth page is refreshed in place: a dialog it opened (evolve, limit break) may still be
		// playing its result.
		int page = autoClickNum >= 0 ? autoClickNum : tmpEquipNum;
		if(page == 1 && tmpEquipNum == 1 && pageObj != null) {
			pageObj.GetComponent<EquipPanel>().init(this);
		} else {
			openPage(page);
		}
		autoClickNum = -1;
	}

	private JToken findUnit(JArray list)
	{
		if(list == null) {
			return null;
		}
		foreach(JToken token in list) {
			if(token.Value<long>("id") == common.serverId) {
				return token;
			}
		}
		return null;
	}

	[Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		invenParent.setViewDragObj(true);
		Destroy(gameObject);
	}

	/// <summary>
	/// The hero was traded or transcended away: the dialog closes and the list loads again.
	/// </summary>
	public void closeCallback()
	{
		close();
		invenParent.requestUnitLoad();
	}
}
