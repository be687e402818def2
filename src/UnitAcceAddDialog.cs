/*
 * Drives the accessory picker that opens beside a unit dialog: it loads the account's accessories
 * from the server, keeps them in ServerData.myInvenAcceHash and shows the unequipped ones of the
 * chosen slot type as buttons in a paged grid of 100 per page. Every server call posts JSON to the
 * accessory endpoint, and each reply returns to ServerConnect, which switches on its "command"
 * field. Load, sell, slot expansion and page expansion replies each update shared ServerData
 * values and then rebuild the page buttons, the slot label and the grid. Item clicks, tab clicks
 * and sort clicks change selectedAccessoryId, currentAccessoryType and acceSortGrade, then call
 * refreshItems. The info panels themselves are built by the parent InvenAcceBaseDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Beebyte.Obfuscator;
using HTTPREQUEST;
using EVNEREN;

[Skip]
public class UnitAcceAddDialog : MonoBehaviour
{

	/// <summary>
	/// Filled from the "accessoryload" reply, which supplies its expansionCashTable, and passed to
	/// the base dialog whenever an info panel is built.
	/// </summary>
	protected UnitAcceTableModel dataTableModel;
	protected InvenAcceBaseDialog baseDialog;
	protected Transform labelPanelTans;
	protected Transform containerTran;

	protected string sellAccessoryName;


	protected bool buttonFlag = false;
	/// <summary>
	/// 1 when init received a type of 3 or less, otherwise 0; passed on to the sell dialog.
	/// </summary>
	int nAccessoryType;
	protected UIPanel gridPanel;
	protected GameObject gridObject;
	protected UIGrid grid;

	protected UISprite allButtonSprite;
	protected UILabel allButtonLabel;

	UISprite weaponButtonSprite;
	UILabel weaponButtonLabel;

	UISprite coatButtonSprite;
	UILabel coatButtonLabel;

	UISprite assistantButtonSprite;
	UILabel assistantButtonLabel;

	protected UILabel textLabel;
	protected UILabel textLabel2;
	protected UILabel textLabel3;
	protected UILabel slotLabel;

	protected GameObject leftAccInfoPanelObj;
	protected GameObject rightAccInfoPanelObj;
	protected GameObject sellButtonObj;

	/// <summary>
	/// Slot type whose accessories are listed: 1–6 select one type, 0 lists types 1–3, and 7 lists
	/// types above 3.
	/// </summary>
	protected int currentAccessoryType;

	protected int maxExpansionSlot;
	protected int baseExpansionSlot;

	protected GameObject equipInvenButton;
	protected UILabel toEquip;
	protected JArray itemList;

	protected UILabel itemSortLabel;

	protected GameObject page1SelObj;
	protected GameObject page2SelObj;
	protected GameObject page3SelObj;
	protected GameObject page4SelObj;
	protected GameObject page5SelObj;

	protected GameObject page1LockObj;
	protected GameObject page2LockObj;
	protected GameObject page3LockObj;
	protected GameObject page4LockObj;
	protected GameObject page5LockObj;

	protected GameObject page1LockIconObj;
	protected GameObject page2LockIconObj;
	protected GameObject page3LockIconObj;
	protected GameObject page4LockIconObj;
	protected GameObject page5LockIconObj;

	protected GameObject page1PlusObj;
	protected GameObject page2PlusObj;
	protected GameObject page3PlusObj;
	protected GameObject page4PlusObj;
	protected GameObject page5PlusObj;

	protected UIScrollView acceScroll;

	/// <summary>
	/// Zero-based page index; refreshItems shows items nowpage*100 up to (nowpage+1)*100.
	/// </summary>
	protected int nowpage = 0;

	protected long selectedAccessoryId;
	bool isFirst = true;
	/// <summary>
	/// Read and then flipped by dynamicSortEqupAcce on every sorted refresh; true means the next
	/// sort orders by grade first, false by level first.
	/// </summary>
	protected bool acceSortGrade = true;
	/// <summary>
	/// Maps an accessory serverid to the button GameObject built for it on the current page;
	/// rebuilt from empty by each refreshItems.
	/// </summary>
	protected Hashtable modelId2UnitAcceItemButtonHash;

	/// <summary>
	/// Last "maxinven" value received from the server; the page methods use it because they
	/// overwrite ServerData.accessoryMaxInven with 100.
	/// </summary>
	protected int tempMaxInven = 0; // 기본 슬롯 수
	/// <summary>
	/// Set to the number of buttons built by refreshItems and shown by setSlotLabel.
	/// </summary>
	protected int invencount = 0; //현재 슬롯 수
	/// <summary>
	/// Makes setSlotLabel count the unequipped accessories across all types only once, on its first
	/// call.
	/// </summary>
	protected bool firstcount = true;
	protected int tempnowInven = 0;
	/// <summary>
	/// One entry per accessory in dynamicSortEqupAcce; idx keeps the item's position in the input
	/// list so the sorted order can be mapped back to models.
	/// </summary>
	private struct SortObj
	{
		public int grade;
		public int level;
		public int idx;
		public int elite;
	}
	private static Dictionary<string, int> aqa;

	public UnitDialog unitParent{get;set;}

	/// <summary>
	/// Resolves every child widget by its hierarchy path before init can use them, then lets
	/// subclasses look up extra buttons in onAwake.
	/// </summary>
	void Awake()
	{
		// The paths used here must match the prefab's hierarchy exactly; a missing child makes the
		// following GetComponent call throw.
		containerTran = transform.FindChild("container");
		labelPanelTans = containerTran.FindChild("LabelPanel");
		gridPanel = containerTran.FindChild("GridPanel").GetComponent<UIPanel>();
		gridObject = gridPanel.transform.FindChild("Grid").gameObject;
		grid = gridObject.GetComponent<UIGrid>();


		Transform UpperButtonTran = containerTran.FindChild("ButtonPanel");

		allButtonSprite = UpperButtonTran.FindChild("AllButton").GetComponentInChildren<UISprite>();
		allButtonLabel = UpperButtonTran.FindChild("AllButton").GetComponentInChildren<UILabel>();

		slotLabel = UpperButtonTran.FindChild("SlotButton").FindChild("SlotCountLabel").GetComponent<UILabel>();

		sellButtonObj = UpperButtonTran.FindChild("SellButton").gameObject;

		textLabel = labelPanelTans.FindChild("Text").GetComponent<UILabel>();
		textLabel2 = labelPanelTans.FindChild("Text2").GetComponent<UILabel>();
		textLabel3 = labelPanelTans.FindChild("Text3").GetComponent<UILabel>();

		toEquip = UpperButtonTran.FindChild("EquipInvenButton/Label").GetComponent<UILabel>();
		itemSortLabel = UpperButtonTran.FindChild("GradeSortButton/shEnableLabel").GetComponent<UILabel>();


		page1SelObj = containerTran.FindChild("ButtonPanel/PageButton1/SelectPanel").gameObject;
		page2SelObj = containerTran.FindChild("ButtonPanel/PageButton2/SelectPanel").gameObject;
		page3SelObj = containerTran.FindChild("ButtonPanel/PageButton3/SelectPanel").gameObject;
		page4SelObj = containerTran.FindChild("ButtonPanel/PageButton4/SelectPanel").gameObject;
		page5SelObj = containerTran.FindChild("ButtonPanel/PageButton5/SelectPanel").gameObject;

		page1LockObj = containerTran.FindChild("ButtonPanel/PageButton1/LockPanel").gameObject;
		page2LockObj = containerTran.FindChild("ButtonPanel/PageButton2/LockPanel").gameObject;
		page3LockObj = containerTran.FindChild("ButtonPanel/PageButton3/LockPanel").gameObject;
		page4LockObj = containerTran.FindChild("ButtonPanel/PageButton4/LockPanel").gameObject;
		page5LockObj = containerTran.FindChild("ButtonPanel/PageButton5/LockPanel").gameObject;

		page1LockIconObj = containerTran.FindChild("ButtonPanel/PageButton1/LockPanel/lockicon").gameObject;
		page2LockIconObj = containerTran.FindChild("ButtonPanel/PageButton2/LockPanel/lockicon").gameObject;
		page3LockIconObj = containerTran.FindChild("ButtonPanel/PageButton3/LockPanel/lockicon").gameObject;
		page4LockIconObj = containerTran.FindChild("ButtonPanel/PageButton4/LockPanel/lockicon").gameObject;
		page5LockIconObj = containerTran.FindChild("ButtonPanel/PageButton5/LockPanel/lockicon").gameObject;

		page1PlusObj = containerTran.FindChild("ButtonPanel/PageButton1/LockPanel/plusicon").gameObject;
		page2PlusObj = containerTran.FindChild("ButtonPanel/PageButton2/LockPanel/plusicon").gameObject;
		page3PlusObj = containerTran.FindChild("ButtonPanel/PageButton3/LockPanel/plusicon").gameObject;
		page4PlusObj = containerTran.FindChild("ButtonPanel/PageButton4/LockPanel/plusicon").gameObject;
		page5PlusObj = containerTran.FindChild("ButtonPanel/PageButton5/LockPanel/plusicon").gameObject;

		acceScroll = containerTran.FindChild("GridPanel").GetComponent<UIScrollView>();
		// Subclasses override onAwake; the base version fills in the weapon, coat and assistant
		// tab widgets that changeButton needs.
		onAwake();
	}

	[SkipRename]
	private void equipInvenClicked()
	{
		StartCoroutine(delayShowEquip());
	}

	/// <summary>
	/// Fades the screen in, waits 0.3 seconds, then hands the current unit to the town equip screen
	/// and closes the inventory dialog, the unit dialog and this dialog.
	/// </summary>
	private IEnumerator delayShowEquip()
	{
		ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		// These four load flags are all cleared before the equip screen opens.
		ServerData.QUESTLOAD = false;
		ServerData.MISSIONLOAD = false;
		ServerData.STAGELOAD = false;
		ServerData.MAXLVSTAGELOAD = false;
		ServerData.nowSeletedHeroUnitId = unitParent.common.serverId;
		ServerData.townmanager.info.equip();
		unitParent.invenParent.close();
		unitParent.close();
		close();
	}

	/// <summary>
	/// Each click sorts again and therefore toggles between grade-first and level-first order,
	/// because dynamicSortEqupAcce flips acceSortGrade on every call.
	/// </summary>
	[SkipRename]
	public void sortClicked()
	{
		refreshItems();
	}

	/// <summary>
	/// Sorts the list in descending order with an insertion sort and flips acceSortGrade. In grade
	/// mode it compares grade, then level, then the elite flag; otherwise level, then grade, then
	/// the elite flag. Example in grade mode with (grade 3, level 5), (grade 5, level 1) and (grade
	/// 3, level 7): the result is (5,1), (3,7), (3,5).
	/// </summary>
	BetterList<InvenAccessoryModel> dynamicSortEqupAcce(BetterList<InvenAccessoryModel> tmpArray)
	{
		BetterList<InvenAccessoryModel> tmpResult1 = tmpArray;
		
		BetterList<SortObj> tmpMap = new BetterList<SortObj>();
		for (int i = 0; i < tmpResult1.size; i ++)
		{
			InvenAccessoryModel obj = tmpArray[i];
			SortObj objMap;
			objMap = new SortObj();
			objMap.grade = tmpArray[i].grade;
			objMap.level = tmpArray[i].level;
			objMap.idx = i;
			// An item counts as elite when its grade frame name equals "Elite_Item" or
			// "Apostle_Item", ignoring case; elite items come before equal non-elite ones.
			if (string.Compare(ServerData.getItemGradeFrame(tmpArray[i].itemid.ToString()), "Elite_Item", true) == 0 || string.Compare(ServerData.getItemGradeFrame(tmpArray[i].itemid.ToString()), "Apostle_Item", true) == 0)
			{
				objMap.elite = 1;
			}
			else
			{
				objMap.elite = 0;
			}

			tmpMap.Add(objMap);

		}

		BetterList<SortObj> tmpResult = new BetterList<SortObj>();

		if (acceSortGrade == true)
		{
			acceSortGrade = false;
			// The button label is updated together with the mode switch, so it shows the mode the
			// next click will apply.
			itemSortLabel.text = Lang.getString("CL01898");

			for (int i = 0; i < tmpMap.size; i++)
			{
				int j = 0;
				// Scans for the first placed entry that the new item outranks. Ties do not break
				// the scan, so equal items stay in their input order.
				for (; j < tmpResult.size; j++)
				{
					if (tmpMap[i].grade > tmpResult[j].grade)
					{
						break;
					}
					else if (tmpMap[i].grade == tmpResult[j].grade)
					{
						if (tmpMap[i].level > tmpResult[j].level)
						{
							break;
						}
						else if (tmpMap[i].level == tmpResult[j].level)
						{
							if (tmpMap[i].elite > tmpResult[j].elite)
							{
								break;
							}
						}
					}
				}
				// If nothing is outranked, j equals tmpResult.size and the item is appended at the
				// end.
				tmpResult.Insert(j, tmpMap[i]);
			}

		}
		else
		{
			acceSortGrade = true;
			itemSortLabel.text = Lang.getString("CL02724");
			for (int i = 0; i < tmpMap.size; i++)
			{
				int j = 0;
				for (; j < tmpResult.size; j++)
				{
					if (tmpMap[i].level > tmpResult[j].level)
					{
						break;
					}
					else if (tmpMap[i].level == tmpResult[j].level)
					{
						if (tmpMap[i].grade > tmpResult[j].grade)
						{
							break;
						}
						else if (tmpMap[i].grade == tmpResult[j].grade)
						{
							if (tmpMap[i].elite > tmpResult[j].elite)
							{
								break;
							}
						}

						

					}
				}
				tmpResult.Insert(j, tmpMap[i]);

			}
		}

		BetterList<InvenAccessoryModel> ret = new BetterList<InvenAccessoryModel>();

		// Maps the sorted SortObj indexes back to the original models; the input list itself is
		// left unchanged.
		for (int i = 0; i < tmpResult.size; i++)
		{
			ret.Add(tmpArray[tmpResult[i].idx]);
		}
		tmpResult.Clear();

		return ret;
	}

	/// <summary>
	/// Refreshes the lock display of one grid button. If the map has never been built, the whole
	/// grid is rebuilt first.
	/// </summary>
	public void refreshOneAcceItem(long key, bool _lock)
	{
		if (modelId2UnitAcceItemButtonHash == null)
		{
			refreshItems();
		}


		// A Hashtable indexer returns null for a missing key, so an id that is not on the current
		// page reaches no button.
		GameObject item = modelId2UnitAcceItemButtonHash[key] as GameObject;
		if (item)
		{
			UnitAcceItemButton itemButton = item.GetComponent<UnitAcceItemButton>();
			if (itemButton)
			{
				itemButton.refresh(_lock);
			}
		}

	}

	/// <summary>
	/// Removes the button of a consumed accessory from the grid and from the id map. Setting
	/// repositionNow makes the grid lay out the remaining buttons again on its next update.
	/// </summary>
	public void composeCompleteCallback(long deleteItemId)
	{
		GameObject item = (GameObject)modelId2UnitAcceItemButtonHash[deleteItemId];
		if (item != null)
		{
			Destroy(item);
			modelId2UnitAcceItemButtonHash.Remove(deleteItemId);
		}
		grid.repositionNow = true;
	}

	[SkipRename]
	public void unitAccUpDialogCloseCallback()
	{
		CCLog.LogWarning("unitAccUpDialogCloseCallback");
	}

	[SkipRename]
	public void unitAccInfoPanelCloseCallback(UnitAcceInfoPanel accInfoDlg)
	{
		CCLog.LogWarning("unitAccInfoPanelCloseCallback");
	}

	/// <summary>
	/// Highlights only the button whose accessory has this serverId and clears every other one.
	/// Returns true when that button was already highlighted, which clears it instead. A serverId
	/// of 0 or less changes nothing and returns false.
	/// </summary>
	bool selectItem(long serverId) {
		bool canceled = false;
		if(serverId > 0){
			foreach(long key in modelId2UnitAcceItemButtonHash.Keys) {
				if(modelId2UnitAcceItemButtonHash[key] != null) {

					UnitAcceItemButton item = ((GameObject)modelId2UnitAcceItemButtonHash[key]).GetComponent<UnitAcceItemButton>();
					bool isSelected = item.getAccessoryServerId() == serverId;
					if(isSelected && item.selecteSprite.activeSelf) {
						canceled = true;
						item.selecteSprite.SetActive(false);
					}
					else {
						item.selecteSprite.SetActive(isSelected);
					}
				}
			}
		}

		return canceled;
	}

	void OnEnable() {
	}

	public void setSelectedAccessoryId(long id)
	{
		selectedAccessoryId = id;
	}

	/// <summary>
	/// Called by a grid button. A new selection stores the id and opens an info panel for the
	/// clicked model. A repeated click on the same item clears the selection and shows the unit's
	/// own accessory for this slot again.
	/// </summary>
	public void equipAcceItemClickCallback(UnitAcceItemButton item, InvenAccessoryModel model, int accType)
	{	
		bool isCanceled = selectItem(model.serverid);

		if(!isCanceled) {
			selectedAccessoryId = model.serverid;

			// With no panel open, the clicked item is shown through the left-info builder.
			if(leftAccInfoPanelObj == null)
			{
				if (model.type > 3)
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(model, dataTableModel);
				}
				else
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(model, dataTableModel);
				}	
			}
			else {
				long now_hero_acce;
				// Picks the unit's equipped accessory id for the current slot type; types 0 and 7
				// fall to default, giving 0.
				switch (currentAccessoryType)
				{
					case 1:
						now_hero_acce = unitParent.common.accessory_id1;
						break;
					case 2:
						now_hero_acce = unitParent.common.accessory_id2;
						break;
					case 3:
						now_hero_acce = unitParent.common.accessory_id3;
						break;
					case 4:
						now_hero_acce = unitParent.common.accessory_id4;
						break;
					case 5:
						now_hero_acce = unitParent.common.accessory_id5;
						break;
					case 6:
						now_hero_acce = unitParent.common.accessory_id6;
						break;
					default:
						now_hero_acce = 0;
						break;
				}

				// When the unit holds an item in this slot that is still in the inventory map, a
				// different base-dialog builder is used for the clicked model.
				if(now_hero_acce != 0 && ServerData.myInvenAcceHash[now_hero_acce] != null){
					if (model.type > 3)
					{
						leftAccInfoPanelObj = baseDialog.setHeroAddRightInfoAtLeftInfo(model, dataTableModel);
					}
					else
					{
						leftAccInfoPanelObj = baseDialog.setHeroAddRightInfoAtLeftInfo(model, dataTableModel);
					}	
				}
				else {
					if (model.type > 3)
					{
						leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(model, dataTableModel);
					}
					else
					{
						leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(model, dataTableModel);
					}	
				}
			}
		}
		else {
			selectedAccessoryId = 0;
			long now_hero_acce;
			switch (currentAccessoryType)
			{
				case 1:
					now_hero_acce = unitParent.common.accessory_id1;
					break;
				case 2:
					now_hero_acce = unitParent.common.accessory_id2;
					break;
				case 3:
					now_hero_acce = unitParent.common.accessory_id3;
					break;
				case 4:
					now_hero_acce = unitParent.common.accessory_id4;
					break;
				case 5:
					now_hero_acce = unitParent.common.accessory_id5;
					break;
				case 6:
					now_hero_acce = unitParent.common.accessory_id6;
					break;
				default:
					now_hero_acce = 0;
					break;
			}

			// On cancel, the unit's own item is shown again only if its equip_id still points at
			// this unit.
			if(now_hero_acce != 0 && ServerData.myInvenAcceHash[now_hero_acce] != null){
				InvenAccessoryModel mod = ServerData.myInvenAcceHash[now_hero_acce] as InvenAccessoryModel;
				if (mod.equip_id == unitParent.common.serverId)
				{
					if (mod.type > 3)
					{
						leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
					}
					else
					{
						leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
					}	
				}
			}
		}
	}

	public void upgradeClickCallback(InvenAcceUpDialog.ACC_UP_TYPE type)
	{
		baseDialog.setHeroAddRightUpAtLeftInfo(type, dataTableModel,false);
	}

	
	/// <summary>
	/// Must be called after Awake, because it writes to the labels found there. It needs the parent
	/// transform to carry an InvenAcceBaseDialog, and it ends by starting the server load.
	/// </summary>
	public void init(UnitDialog unitParent, int type)
	{
		this.unitParent = unitParent;
		currentAccessoryType = type;

		if (type <= 3)
		{
			nAccessoryType = 1;
		}
		else
		{
			nAccessoryType = 0;
		}

		// Types 0 and 7 match neither group, so the three labels keep their prefab text.
		if (currentAccessoryType == 1 || currentAccessoryType == 2 || currentAccessoryType == 3)
		{
			textLabel.text = Lang.getString("CL01254");
			textLabel2.text = Lang.getString("CL01255");
			textLabel3.text = Lang.getString("CL01256");
		}
		else if (currentAccessoryType == 4 || currentAccessoryType == 5 || currentAccessoryType == 6)
		{
			textLabel.text = Lang.getString("CL01257");
			textLabel2.text = Lang.getString("CL01258");
			textLabel3.text = Lang.getString("CL01259");
		}

		baseDialog = transform.parent.GetComponent<InvenAcceBaseDialog>();

		changeButton(currentAccessoryType);

		requestLoad();
	}

	public void refreshEquipPanelModel()
	{
		unitParent.refreshAccItemModel(currentAccessoryType);
	}

	/// <summary>
	/// Clears the grid and shows the loading overlay; the reply is delivered to ServerConnect by
	/// method name on this GameObject.
	/// </summary>
	public void requestLoad()
	{
		ServerData.ServerLoading();
		ServerData.deleteItem(gridObject);
		Hashtable paramObject = new Hashtable(); 
		paramObject.Add("lang", ServerData.lang);
		paramObject.Add("svr", ServerData.svr);
        paramObject.Add("platform", ServerData.platform);
		paramObject.Add("uid", ServerData.uid);
		paramObject.Add("command", "accessoryload");
		
		string jsonObjString = JsonFx.Json.JsonWriter.Serialize(paramObject);

		HttpRequest request = new HttpRequest(HttpUrlFactory.ACCESSORY, this.gameObject, jsonObjString, HTTPREQUEST.HttpRequest.ParameterPostType.REQUEST_BODY, 0, "ServerConnect");
		StartCoroutine(request.send());

	}

	

	/// <summary>
	/// Clears the highlight of every button on the current page without changing
	/// selectedAccessoryId.
	/// </summary>
	public void resetAllSelect() {
		foreach(long key in modelId2UnitAcceItemButtonHash.Keys) {
			if(modelId2UnitAcceItemButtonHash[key] != null) {
				
				UnitAcceItemButton item = ((GameObject)modelId2UnitAcceItemButtonHash[key]).GetComponent<UnitAcceItemButton>();
				item.selecteSprite.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds the grid for nowpage from ServerData.myInvenAcceHash. Only unequipped items
	/// (equip_id 0) of the current type filter are kept. They are sorted on every call except the
	/// first, and each of up to 100 buttons is registered in the id map.
	/// </summary>
	public virtual void refreshItems()
	{
		ServerData.deleteItem(gridObject);


		//주인없는거 걸러내기
		BetterList<InvenAccessoryModel> array = new BetterList<InvenAccessoryModel>();
		// currentAccessoryType 0 keeps items of types up to 3, and 7 keeps types above 3; any
		// other value keeps only items of exactly that type.
		foreach (InvenAccessoryModel mod in ServerData.myInvenAcceHash.Values) {
			if (mod.equip_id == 0)
            {
				if (mod.type == currentAccessoryType)
				{
					array.Add(mod);
				}
				else if(currentAccessoryType == 0)
                {
					if(mod.type <= 3)
                    {
						array.Add(mod);
					}
                }
				else if (currentAccessoryType == 7 && mod.type > 3)
				{
					array.Add(mod);
				}
			}
		}

		int count = 0;

		if (array.size > 0)
		{
			// Text2 stays visible only when the filtered list is empty.
			textLabel2.gameObject.SetActive(false);
		}
		else
        {
			textLabel2.gameObject.SetActive(true);
		}

		// The first refresh, run from the load reply, keeps the order in which the items were read
		// from myInvenAcceHash; later refreshes sort.
		if(isFirst == false) {
			array = dynamicSortEqupAcce(array);
		}
		else {
			isFirst = false;
		}

		modelId2UnitAcceItemButtonHash = new Hashtable();
		GameObject buttonObj = null;
		// Types up to 3, which include 0, use the inventory item prefab; higher types use the unit
		// dialog prefab.
		if (currentAccessoryType <= 3)
		{
			buttonObj = ResourceFactory.Load("prefabs/InvenAccItem/acceItemButton") as GameObject;
		}
		else
		{
			buttonObj = ResourceFactory.Load("prefabs/UnitDialog/UnitAcceItemButton") as GameObject;
		}
		
		bool checkScrollPos = true;


		// Example: nowpage 1 with 150 items gives start 100 and end 150. If start is not below
		// end, no buttons are built and invencount stays 0.
		int start = nowpage * 100;
		int end = (nowpage + 1) * 100;
		if (end > array.size) end = array.size;

		invencount = 0;

		for (int i = start; i < end; i++)
		{
			InvenAccessoryModel mod = array[i];

			GameObject button = NGUITools.AddChild(gridObject, buttonObj) as GameObject;
			// Only one button receives a true scroll flag: the first non-type-4 item, or the first
			// type-4 item whose weaponType matches the unit's. Type-4 items before that match get
			// false.
			if (checkScrollPos == true)
			{
				if (mod.type == 4)
				{
					if (mod.weaponType == unitParent.common.weaponType)
					{
						button.GetComponent<UnitAcceItemButton>().init(mod, currentAccessoryType, this, checkScrollPos);
						checkScrollPos = false;

						invencount++;
					}
					else
					{
						button.GetComponent<UnitAcceItemButton>().init(mod, currentAccessoryType, this,false);
						invencount++;
					}
				}
				else
				{
					button.GetComponent<UnitAcceItemButton>().init(mod, currentAccessoryType, this, checkScrollPos);
					checkScrollPos = false;
					invencount++;
				}
			}
			else
			{
				button.GetComponent<UnitAcceItemButton>().init(mod, currentAccessoryType, this, false);
				invencount++;
			}

			// Hashtable.Add throws on a duplicate key; myInvenAcceHash is keyed by the same
			// serverid, so each id appears at most once.
			modelId2UnitAcceItemButtonHash.Add(mod.serverid, button);

		}

		grid.repositionNow = true;
		// The scroll view is reset to its start after every rebuild, including page changes.
		acceScroll.ResetPosition();

	}

	public UnitAcceTableModel getTableModel()
	{
		return dataTableModel;
	}

	public JArray getAcceList()
	{
		return itemList;
	}

	public int getMaxSlot()
	{
		return maxExpansionSlot;
	}

	/// <summary>
	/// Opens the left info panel for the accessory the unit holds in the current slot, and only
	/// when that item is in the inventory map and its equip_id still points at this unit. Types 0
	/// and 7 leave accessoryId at 0, so no panel opens.
	/// </summary>
	public void setLeftPanel()
    {
		long accessoryId = 0;
		
		if (currentAccessoryType == 1)
		{
			accessoryId = unitParent.common.accessory_id1;
		}
		else if (currentAccessoryType == 2)
		{
			accessoryId = unitParent.common.accessory_id2;
		}
		else if (currentAccessoryType == 3)
		{
			accessoryId = unitParent.common.accessory_id3;
		}
		else if (currentAccessoryType == 4)
		{
			accessoryId = unitParent.common.accessory_id4;
		}
		else if (currentAccessoryType == 5)
		{
			accessoryId = unitParent.common.accessory_id5;
		}
		else if (currentAccessoryType == 6)
        {
			accessoryId = unitParent.common.accessory_id6;
		}
		
		if (accessoryId != 0 && ServerData.myInvenAcceHash[accessoryId] != null)
		{
			InvenAccessoryModel mod = ServerData.myInvenAcceHash[accessoryId] as InvenAccessoryModel;
			if (mod.equip_id == unitParent.common.serverId)
			{
				if (mod.type > 3)
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
				else
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}	
			}
		}
	}


	/// <summary>
	/// Single handler for every reply posted from this dialog; it removes the loading overlay and
	/// then acts on the "command" value. An "error" reply and any unknown command do nothing more.
	/// </summary>
	[SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		
		string cmd;
		JToken obj = JsonConvert.DeserializeObject<JToken>(text);
		cmd = obj.Value<string> ("command");
		switch (cmd)
		{
		case "accessoryload":
		{
			// Load limits, page data and expansion prices are stored globally on ServerData, where
			// the page and expansion methods read them.
			ServerData.ACCESSORYMAXGRADE = obj.Value<int>("maxgrade");
			ServerData.ACCESSORYMAXLEVEL = obj.Value<int>("maxlevel");
			ServerData.accessoryMaxInven = obj.Value<int>("maxinven");
			ServerData.accessoryMaxPage = obj.Value<int>("maxpage");
			ServerData.MaxExpansionPage = obj.Value<int>("maxexpansionpage");
			ServerData.PageExpansionCash = obj.Value<int>("pageexpansioncash");
            tempMaxInven = ServerData.accessoryMaxInven;


			maxExpansionSlot = obj.Value<int>("maxexpansion");
			baseExpansionSlot = obj.Value<int>("baseexpansion");

			setPageButton();

			// The table model is created once and filled again from each load reply.
			if(dataTableModel == null)
				dataTableModel = new UnitAcceTableModel();
			dataTableModel.init(obj);

			JArray origin = obj.Value<JArray>("list");

			itemList = origin;

			JArray sorted = new JArray();

			// Insertion sort by grade, descending: each item goes before the first entry of lower
			// grade, so equal grades keep their server order.
			for (int i = 0; i < origin.Count; i ++)
			{
				int j = 0;
				foreach (JToken t in sorted)
				{
					if (t.Value<int>("grade") < origin[i].Value<int>("grade"))
					{
						break;
					}
					j++;
				}
				sorted.Insert(j, origin[i]);
			}

			// The inventory map is replaced rather than merged, so accessories missing from this
			// reply disappear from it.
			ServerData.myInvenAcceHash = new Hashtable();
			for(int i = 0; i < sorted.Count; i++)
			{
				InvenAccessoryModel model = new InvenAccessoryModel(sorted[i]);
				ServerData.myInvenAcceHash.Add(model.serverid, model);
			}
			// Order matters: the first setSlotLabel counts unequipped items from the new map,
			// refreshItems builds an unsorted first page, and page1 then flips the sort flag and
			// rebuilds page 0 sorted.
			setSlotLabel();
            setLeftPanel();
			refreshItems();
			page1();

			StartCoroutine(delayShow());
			break;
		}

		case "sell":
		{
			ServerData.ServerLoadingDelete();
			// A missing "result" field makes this call throw; any value other than "success" shows
			// the server's notice text.
			if (obj.Value<string> ("result").Equals("success"))
			{
				ServerData.showToast(LangFormatString.formatString(Lang.getString("CL00271"),
					new string[] {
						sellAccessoryName
					}), false);
				
				long gold = obj.Value<long> ("gold");
				// The gold value is applied only when it is greater than the local amount.
				if (ServerData.gold < gold)
				{
					ServerData.gold = gold;
					unitParent.setGoldLabel();
					
					ServerData.refreshGoldNCash();
				}
				
				
				// Reloading the whole list after a sale also rebuilds the grid without the sold
				// item. The reload happens when no panel is open or the open panel is an
				// InvenAcceInfoDialog.
				if (leftAccInfoPanelObj != null)
				{
					if (leftAccInfoPanelObj.GetComponent<InvenAcceInfoDialog>() != null)
					{
						leftAccInfoPanelObj.GetComponent<InvenAcceInfoDialog>().close();
						leftAccInfoPanelObj = null;					
						requestLoad();
					}
				}		
				else
				{
					requestLoad();
				}

				// Sends an analytics event with the gold data from the reply, but only when the
				// global flag is on.
				if (ServerData.isTapjoyOn)
				{
					//tapjoy
					JToken tapjoyVars = obj.Value<JToken>("tapjoygolddata");
					string strType = "장비 판매";
					string strParam = TapjoyUnityManager.getGoldParameter(tapjoyVars);
					TapjoyUnityManager.trackEvent("Currency", "골드", strType, strParam, 0);

				}

			}
			else
			{
				ServerData.showToast(obj.Value<string> ("notice"), false);	
			}
			break;
		}
			
		// A bought slot expansion updates cash and the stored slot limit, then re-runs the current
		// page method so the buttons, label and grid reflect the new limit.
		case "expansioninven":
		{
			ServerData.cash = obj.Value<int> ("cash");
			ServerData.refreshGoldNCash();

			ServerData.accessoryMaxInven = obj.Value<int>("maxinven");
            tempMaxInven = ServerData.accessoryMaxInven;
			int nInvenCount = ServerData.myInvenAcceHash.Keys.Count;
			setPageButton();

			setSlotLabel();
			// Re-running the page method also flips acceSortGrade, which refreshItems flips back,
			// so the sort mode is kept.
			switch (nowpage)
			{
				case 0: page1(); break;
				case 1: page2(); break;
				case 2: page3(); break;
				case 3: page4(); break;
				case 4: page5(); break;
			}
			ServerData.showToast(Lang.getString("CL01337"), false);

			if (ServerData.isTapjoyOn)
			{
				//tapjoy
				JToken tapjoyVars = obj.Value<JToken>("tapjoycashdata");
				string strType = "장비슬롯 확장";
				string strParam = TapjoyUnityManager.getCashParameter(tapjoyVars);
				TapjoyUnityManager.trackEvent("Currency", "루비", strType, strParam, 0);
			}
			break;
		}
		// A new page resets the view to page 1 after updating the page count and limits.
		case "expansioninvenpage":
		{
			ServerData.cash = obj.Value<int> ("cash");
			ServerData.refreshGoldNCash();

			ServerData.accessoryMaxPage = obj.Value<int> ("maxpage");
			ServerData.accessoryMaxInven = obj.Value<int>("maxinven");
            tempMaxInven = ServerData.accessoryMaxInven;
			setPageButton();
			page1();
			ServerData.showToast(Lang.getString("CL03116"), false);
				
			break;
		}
		case "notice":
		{
			ServerData.showToast(obj.Value<string> ("msg"), false);
			break;
		}

		case "error":
			break;
		}
	}

	/// <summary>
	/// Waits one frame before the pop-up animation. While the raid tutorial is unfinished, it sets
	/// custom scroll movement of zero, which stops the grid from scrolling.
	/// </summary>
	IEnumerator delayShow() {
		yield return null;
		DialogPopUpAnimation.scaleUpDialog (gameObject,true);

		if (TutorialManager.tutorialmanager != null) {
			if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID && !TutorialManager.tutorialmanager.getTutorialComplete ()) {
				gridPanel.GetComponent<UIScrollView> ().movement = UIScrollView.Movement.Custom;
				gridPanel.GetComponent<UIScrollView> ().customMovement = new Vector2 (0, 0);
			}
		}
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so transform.parent is still valid when the
	/// parent receives closeCallback; the parent needs no such method.
	/// </summary>
	public void close()
	{
		Destroy(gameObject);
		transform.parent.gameObject.SendMessage("closeCallback", SendMessageOptions.DontRequireReceiver);
	}

	public void resetfunc(long serverid) {
	
	}

	/// <summary>
	/// Each page method flips acceSortGrade before refreshItems flips it back, so changing pages
	/// keeps the current sort order instead of toggling it.
	/// </summary>
	[SkipRename]
	public void page1()
	{
		nowpage = 0;

		if (acceSortGrade == true)
		{
			acceSortGrade = false;
		}
		else
		{
			acceSortGrade = true;
		}

		refreshItems();

		// When further pages exist, the label shows 100 as this page's capacity; otherwise it
		// shows the purchased slot limit.
		if (ServerData.accessoryMaxPage > 0)
        {
			ServerData.accessoryMaxInven = 100;
		}
		else
        {
			ServerData.accessoryMaxInven = tempMaxInven;
		}

		setSlotLabel();


		page1SelObj.SetActive(true);
		page2SelObj.SetActive(false);
		page3SelObj.SetActive(false);
		page4SelObj.SetActive(false);
		page5SelObj.SetActive(false);
	}

	/// <summary>
	/// Page 2 opens once accessoryMaxPage is at least 1. With no extra pages and every slot bought
	/// (tempMaxInven equals maxExpansionSlot), a click offers a page purchase; otherwise it shows a
	/// toast.
	/// </summary>
	[SkipRename]
	public void page2()
	{
		if (ServerData.accessoryMaxPage > 0)
		{
			nowpage = 1;

			if (acceSortGrade == true)
			{
				acceSortGrade = false;
			}
			else
			{
				acceSortGrade = true;
			}

			refreshItems();

			if (ServerData.accessoryMaxPage > 1)
			{
				ServerData.accessoryMaxInven = 100;
			}
			else
			{
				ServerData.accessoryMaxInven = tempMaxInven;
			}

			setSlotLabel();

			page1SelObj.SetActive(false);
			page2SelObj.SetActive(true);
			page3SelObj.SetActive(false);
			page4SelObj.SetActive(false);
			page5SelObj.SetActive(false);
		}
		else if (ServerData.accessoryMaxPage == 0 && tempMaxInven == maxExpansionSlot)
		{
			expansionPageClicked();
		}
		else
		{
			ServerData.showToast(Lang.getString("CL03124"), false);
		}
	}

	/// <summary>
	/// Same pattern as page2, one step up: it opens once accessoryMaxPage is above 1 and offers a
	/// purchase when it is exactly 1 and all slots are bought.
	/// </summary>
	[SkipRename]
	public void page3()
    {
		if (ServerData.accessoryMaxPage > 1)
		{
			nowpage = 2;
			if (acceSortGrade == true)
			{
				acceSortGrade = false;
			}
			else
			{
				acceSortGrade = true;
			}

			refreshItems();

			if (ServerData.accessoryMaxPage > 2)
			{
				ServerData.accessoryMaxInven = 100;
			}
			else
			{
				ServerData.accessoryMaxInven = tempMaxInven;
			}

			setSlotLabel();

			page1SelObj.SetActive(false);
			page2SelObj.SetActive(false);
			page3SelObj.SetActive(true);
			page4SelObj.SetActive(false);
			page5SelObj.SetActive(false);
		}
		else if (ServerData.accessoryMaxPage == 1 && tempMaxInven == maxExpansionSlot)
		{
			expansionPageClicked();
		}
		else
		{
			ServerData.showToast(Lang.getString("CL03124"), false);
		}
	}

	/// <summary>
	/// Opens once accessoryMaxPage is above 2; with exactly 2 and all slots bought, a click offers
	/// the page purchase.
	/// </summary>
	[SkipRename]
	public void page4()
    {
		if (ServerData.accessoryMaxPage > 2)
		{
			nowpage = 3;
			if (acceSortGrade == true)
			{
				acceSortGrade = false;
			}
			else
			{
				acceSortGrade = true;
			}

			refreshItems();

			if (ServerData.accessoryMaxPage > 3)
			{
				ServerData.accessoryMaxInven = 100;
			}
			else
			{
				ServerData.accessoryMaxInven = tempMaxInven;
			}

			setSlotLabel();

			page1SelObj.SetActive(false);
			page2SelObj.SetActive(false);
			page3SelObj.SetActive(false);
			page4SelObj.SetActive(true);
			page5SelObj.SetActive(false);
		}
		else if (ServerData.accessoryMaxPage == 2 && tempMaxInven == maxExpansionSlot)
		{
			expansionPageClicked();
		}
		else
		{
			ServerData.showToast(Lang.getString("CL03124"), false);
		}
	}

	/// <summary>
	/// Highest page the dialog has; it opens once accessoryMaxPage is above 3, and with exactly 3
	/// and all slots bought a click offers the purchase.
	/// </summary>
	[SkipRename]
	public void page5()
    {
		if (ServerData.accessoryMaxPage > 3)
		{
			nowpage = 4;
			if (acceSortGrade == true)
			{
				acceSortGrade = false;
			}
			else
			{
				acceSortGrade = true;
			}
			refreshItems();

			if (ServerData.accessoryMaxPage > 4)
			{
				ServerData.accessoryMaxInven = 100;
			}
			else
			{
				ServerData.accessoryMaxInven = tempMaxInven;
			}
			setSlotLabel();

			page1SelObj.SetActive(false);
			page2SelObj.SetActive(false);
			page3SelObj.SetActive(false);
			page4SelObj.SetActive(false);
			page5SelObj.SetActive(true);
		}
		else if (ServerData.accessoryMaxPage == 3 && tempMaxInven == maxExpansionSlot)
		{
			expansionPageClicked();
		}
		else
		{
			ServerData.showToast(Lang.getString("CL03124"), false);
		}
	}

	/// <summary>
	/// Shows "count / max". On the first call, the unequipped accessories of every type are added
	/// to invencount; later calls use the count refreshItems left for the current page. The shown
	/// count is capped at 100, the size of one page.
	/// </summary>
	public void setSlotLabel()
    {
		if (firstcount == true)
        {
            foreach (InvenAccessoryModel mod in ServerData.myInvenAcceHash.Values)
            {
                if (mod.equip_id < 1)
                {
					invencount++;
                }
            }
			tempnowInven = invencount;

			firstcount = false;
        }

		if (invencount > 100) invencount = 100;
		slotLabel.text = invencount + " / " +ServerData.accessoryMaxInven;
		
	}

	/// <summary>
	/// Base hook run at the end of Awake; it finds the weapon, coat and assistant tab sprites and
	/// labels used by changeButton.
	/// </summary>
	protected virtual void onAwake()
	{
		Transform UpperButtonTran = containerTran.FindChild("ButtonPanel");
		weaponButtonSprite = UpperButtonTran.FindChild("WeaponButton").GetComponentInChildren<UISprite>();
		weaponButtonLabel = UpperButtonTran.FindChild("WeaponButton").GetComponentInChildren<UILabel>();

		coatButtonSprite = UpperButtonTran.FindChild("CoatButton").GetComponentInChildren<UISprite>();
		coatButtonLabel = UpperButtonTran.FindChild("CoatButton").GetComponentInChildren<UILabel>();

		assistantButtonSprite = UpperButtonTran.FindChild("AssistantButton").GetComponentInChildren<UISprite>();
		assistantButtonLabel = UpperButtonTran.FindChild("AssistantButton").GetComponentInChildren<UILabel>();
	}

	/// <summary>
	/// Page 1 is always unlocked. Page k+2 is unlocked when accessoryMaxPage exceeds k. The single
	/// page right after the last unlocked one shows a plus icon instead of a lock when
	/// ServerData.accessoryMaxInven equals maxExpansionSlot. Example: maxPage 1 with all slots
	/// bought unlocks page 2 and puts the plus on page 3.
	/// </summary>
	protected void setPageButton()
    {
		// Lock panels are only switched off here, never back on.
		page1LockObj.SetActive(false);
		page1SelObj.SetActive(true);

		// 다음 페이지 확장 판단
		if (ServerData.accessoryMaxPage > 0)
		{
			page2LockObj.SetActive(false);
		}
		else
		{
			if (ServerData.accessoryMaxPage == 0 && ServerData.accessoryMaxInven == maxExpansionSlot)
			{
				page2LockIconObj.SetActive(false);
				page2PlusObj.SetActive(true);
			}
			else
			{
				page2PlusObj.SetActive(false);
			}
		}

		if (ServerData.accessoryMaxPage > 1)
		{
			page3LockObj.SetActive(false);
		}
		else
		{
			if (ServerData.accessoryMaxPage == 1 && ServerData.accessoryMaxInven == maxExpansionSlot)
			{
				page3LockIconObj.SetActive(false);
				page3PlusObj.SetActive(true);
			}
			else
			{
				page3PlusObj.SetActive(false);
			}
		}

		if (ServerData.accessoryMaxPage > 2)
		{
			page4LockObj.SetActive(false);
		}
		else
		{
			if (ServerData.accessoryMaxPage == 2 && ServerData.accessoryMaxInven == maxExpansionSlot)
			{
				page4LockIconObj.SetActive(false);
				page4PlusObj.SetActive(true);
			}
			else
			{
				page4PlusObj.SetActive(false);
			}
		}

		if (ServerData.accessoryMaxPage > 3)
		{
			page5LockObj.SetActive(false);
		}
		else
		{
			if (ServerData.accessoryMaxPage == 3 && ServerData.accessoryMaxInven == maxExpansionSlot)
			{
				page5LockIconObj.SetActive(false);
				page5PlusObj.SetActive(true);
			}
			else
			{
				page5PlusObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Highlights the matching tab with sprite "SubTap2" and a white label; the other tabs get
	/// "SubTap1" and grey. Weapon covers types 1 and 4, coat 2 and 5, assistant 3 and 6, and the
	/// all tab type 7.
	/// </summary>
	protected virtual void changeButton(int accessoryType)
	{
		allButtonSprite.spriteName = accessoryType == 7? "SubTap2" : "SubTap1";
		allButtonLabel.color = accessoryType == 7? new Color(1f, 1f, 1f, 1f) : new Color(170 / 255f, 170 / 255f, 170 / 255f ,1f);

		weaponButtonSprite.spriteName = (accessoryType == 1 || accessoryType == 4)? "SubTap2" : "SubTap1";
		weaponButtonLabel.color = (accessoryType == 1 || accessoryType == 4)? new Color(1f, 1f, 1f, 1f) : new Color(170 / 255f, 170 / 255f, 170 / 255f ,1f);

		coatButtonSprite.spriteName = (accessoryType == 2 || accessoryType == 5)? "SubTap2" : "SubTap1";
		coatButtonLabel.color = (accessoryType == 2 || accessoryType == 5)? new Color(1f, 1f, 1f, 1f) : new Color(170 / 255f, 170 / 255f, 170 / 255f ,1f);

		assistantButtonSprite.spriteName = (accessoryType == 3 || accessoryType == 6)? "SubTap2" : "SubTap1";
		assistantButtonLabel.color = (accessoryType == 3 || accessoryType == 6)? new Color(1f, 1f, 1f, 1f) : new Color(170 / 255f, 170 / 255f, 170 / 255f ,1f);
	}

	/// <summary>
	/// Switches to type 7, which lists every unequipped item of type above 3. Both info panels are
	/// closed and no equipped item is shown.
	/// </summary>
	protected virtual void allClicked()
	{
		if (rightAccInfoPanelObj != null)
		{
			Destroy(rightAccInfoPanelObj);
			rightAccInfoPanelObj = null;
		}

		if (leftAccInfoPanelObj != null)
		{
			Destroy(leftAccInfoPanelObj);
			leftAccInfoPanelObj = null;
		}

		currentAccessoryType = 7;

		changeButton(currentAccessoryType);

		refreshItems();
		setSlotLabel();
	}

	/// <summary>
	/// Switches to type 4, closes both panels, clears the selection, and shows the unit's slot-4
	/// accessory when it is equipped by this unit, before rebuilding the grid.
	/// </summary>
	protected virtual void weaponClicked()
	{
		if (rightAccInfoPanelObj != null)
		{
			Destroy(rightAccInfoPanelObj);
			rightAccInfoPanelObj = null;
		}

		if (leftAccInfoPanelObj != null)
		{
			Destroy(leftAccInfoPanelObj);
			leftAccInfoPanelObj = null;
		}

		currentAccessoryType = 4;

		changeButton(currentAccessoryType);

		// 편성용 설정
		long accessoryId = unitParent.common.accessory_id4;

		selectedAccessoryId = 0;
		if (accessoryId != 0 && ServerData.myInvenAcceHash[accessoryId] != null)
		{
			InvenAccessoryModel mod = ServerData.myInvenAcceHash[accessoryId] as InvenAccessoryModel;
			if (mod.equip_id == unitParent.common.serverId)
			{
				if (mod.type > 3)
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
				else
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
			}
		}

		refreshItems();
		setSlotLabel();
	}

	/// <summary>
	/// Coat tab: the same steps as weaponClicked, using type 5 and accessory_id5.
	/// </summary>
	protected virtual void coatClicked()
	{
		if (rightAccInfoPanelObj != null)
		{
			Destroy(rightAccInfoPanelObj);
			rightAccInfoPanelObj = null;
		}

		if (leftAccInfoPanelObj != null)
		{
			Destroy(leftAccInfoPanelObj);
			leftAccInfoPanelObj = null;
		}

		currentAccessoryType = 5;
		
		changeButton(currentAccessoryType);

		long accessoryId = unitParent.common.accessory_id5;

		selectedAccessoryId = 0;
		if (accessoryId != 0 && ServerData.myInvenAcceHash[accessoryId] != null)
		{
			InvenAccessoryModel mod = ServerData.myInvenAcceHash[accessoryId] as InvenAccessoryModel;
			if (mod.equip_id == unitParent.common.serverId)
			{
				if (mod.type > 3)
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
				else
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
			}
		}
		refreshItems();
		setSlotLabel();
	}

	/// <summary>
	/// Assistant tab: the same steps as weaponClicked, using type 6 and accessory_id6.
	/// </summary>
	protected virtual void assistantClicked()
	{
		if (rightAccInfoPanelObj != null)
		{
			Destroy(rightAccInfoPanelObj);
			rightAccInfoPanelObj = null;
		}

		if (leftAccInfoPanelObj != null)
		{
			Destroy(leftAccInfoPanelObj);
			leftAccInfoPanelObj = null;
		}

		currentAccessoryType = 6;
		
		changeButton(currentAccessoryType);

		long accessoryId = unitParent.common.accessory_id6;

		selectedAccessoryId = 0;
		if (accessoryId != 0 && ServerData.myInvenAcceHash[accessoryId] != null)
		{
			InvenAccessoryModel mod = ServerData.myInvenAcceHash[accessoryId] as InvenAccessoryModel;
			if (mod.equip_id == unitParent.common.serverId)
			{
				if (mod.type > 3)
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
				else
				{
					leftAccInfoPanelObj = baseDialog.setHeroAddLeftInfoAtRightEquipDlg(mod, dataTableModel);
				}
			}
		}

		refreshItems();
		setSlotLabel();
	}

	/// <summary>
	/// Closes the left panel before the sell dialog opens, unless that panel is an
	/// InvenAcceInfoDialog whose model is equipped. The sell dialog is placed at local x 260.
	/// </summary>
	void sellClicked()
	{
		if (leftAccInfoPanelObj != null)
		{
			if (leftAccInfoPanelObj.GetComponent<InvenAcceInfoDialog>() != null)
			{
				if (!leftAccInfoPanelObj.GetComponent<InvenAcceInfoDialog>().model.isEquip)
				{
					Destroy(leftAccInfoPanelObj);
					leftAccInfoPanelObj = null;
				}
			}
			else
			{
				Destroy(leftAccInfoPanelObj);
				leftAccInfoPanelObj = null;
			}
		}

		GameObject newObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/equipItemSellDialog") as GameObject);
		newObj.GetComponent<UnitAccSellManager>().init(this,nAccessoryType);
		newObj.transform.localPosition = new Vector3(260, 0, 0);

	}

	/// <summary>
	/// Sends the sale for selectedAccessoryId and clears buttonFlag.
	/// </summary>
	void sellClickedConfirmed()
	{
		requestSell();
		buttonFlag = false;

	}

	void sellClickedCanceled()
	{
		buttonFlag = false;
	}
	
	/// <summary>
	/// Does nothing when accessoryMaxPage has reached MaxExpansionPage. Otherwise it checks cash
	/// against the page price, then requires every slot bought, before opening a confirmation popup
	/// with this object and the name "requestExpansionPage".
	/// </summary>
	public void expansionPageClicked()
	{
		CCLog.Log("maxpage is : " + ServerData.accessoryMaxPage + ", maxExpansion is : " + ServerData.MaxExpansionPage + ", pageexpansioncash is : " + ServerData.PageExpansionCash + ", server");
		if (ServerData.accessoryMaxPage >= ServerData.MaxExpansionPage)
        {
			
        }
		else if (ServerData.cash < ServerData.PageExpansionCash)
        {
			ServerData.showToast(Lang.getString("CL00269"), false);
		}
		else if (tempMaxInven < maxExpansionSlot)
        {
			ServerData.showToast(Lang.getString("CL03124"), false);
		}
		else
        {
			GameObject newObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/InvenItem/slotpageExpansionPopup") as GameObject);
			newObj.GetComponent<AccePageExpansionPopup>().init(gameObject, "requestExpansionPage", ServerData.PageExpansionCash);
		}



	}

	/// <summary>
	/// Prices the next slot expansion from expansionCashTable by how far the limit is past the
	/// base. Example: base 50 and limit 65 give (65-50)/5 = 3, so entry 3 is used; a limit at or
	/// below the base uses entry 0.
	/// </summary>
	void expansionSlotClicked()
	{


		int loca = (ServerData.accessoryMaxInven - baseExpansionSlot) > 0 ? (ServerData.accessoryMaxInven - baseExpansionSlot) / 5 : 0;

		// Once the limit has reached maxExpansionSlot, a toast is shown and no popup opens.
		if (maxExpansionSlot <= ServerData.accessoryMaxInven)
		{
			ServerData.showToast(Lang.getString("CL01291"), false);
		}
		else if (ServerData.cash < dataTableModel.expansionCashTable[loca])
		{
			ServerData.showToast(Lang.getString("CL00269"), false);
		}
		else
		{


			GameObject popUp = ResourceFactory.Load("prefabs/InvenItem/acceSlotExpansionPopup") as GameObject;
			GameObject newObj = NGUITools.AddChild(GameObject.Find("PopUp"), popUp);

			newObj.GetComponent<AccePageExpansionPopup>().init(this.gameObject, "requestExpansionInven", dataTableModel.expansionCashTable[loca]);
		}
	}

	/// <summary>
	/// Posts a "sell" command with selectedAccessoryId; the result is handled in ServerConnect's
	/// "sell" case.
	/// </summary>
	public void requestSell()
	{
		ServerData.ServerLoading();
		Hashtable paramObject = new Hashtable(); 
		paramObject.Add("lang", ServerData.lang);
		paramObject.Add("svr", ServerData.svr);
        paramObject.Add("platform", ServerData.platform);
		paramObject.Add("uid", ServerData.uid);

		paramObject.Add("acceid", selectedAccessoryId);
		paramObject.Add("command", "sell");
		
		string jsonObjString = JsonFx.Json.JsonWriter.Serialize(paramObject);

		HttpRequest request = new HttpRequest(HttpUrlFactory.ACCESSORY, this.gameObject, jsonObjString, HTTPREQUEST.HttpRequest.ParameterPostType.REQUEST_BODY, 0, "ServerConnect");
		StartCoroutine(request.send());
		
	}

	/// <summary>
	/// Sends the current limit as "currentmax"; the reply's "maxinven" becomes the new limit in
	/// ServerConnect.
	/// </summary>
	void requestExpansionInven()
	{
		ServerData.ServerLoading();
		Hashtable paramObject = new Hashtable();
		paramObject.Add("lang", ServerData.lang);
		paramObject.Add("svr", ServerData.svr);
        paramObject.Add("platform", ServerData.platform);
		paramObject.Add("uid", ServerData.uid);
		paramObject.Add("currentmax", ServerData.accessoryMaxInven);

		paramObject.Add("command", "expansioninven");

		string jsonObjString = JsonFx.Json.JsonWriter.Serialize(paramObject);

		HttpRequest request = new HttpRequest(HttpUrlFactory.ACCESSORY, this.gameObject, jsonObjString, HTTPREQUEST.HttpRequest.ParameterPostType.REQUEST_BODY, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Run through the expansion popup, which gets this object and the method name from
	/// expansionPageClicked. It posts "expansioninvenpage", and ServerConnect applies the new page
	/// count.
	/// </summary>
	[SkipRename]
	void requestExpansionPage()
	{
		ServerData.ServerLoading();
		Hashtable paramObject = new Hashtable();
		paramObject.Add("lang", ServerData.lang);
		paramObject.Add("svr", ServerData.svr);
        paramObject.Add("platform", ServerData.platform);
		paramObject.Add("uid", ServerData.uid);

		paramObject.Add("command", "expansioninvenpage");

		string jsonObjString = JsonFx.Json.JsonWriter.Serialize(paramObject);

		HttpRequest request = new HttpRequest(HttpUrlFactory.ACCESSORY, this.gameObject, jsonObjString, HTTPREQUEST.HttpRequest.ParameterPostType.REQUEST_BODY, 0, "ServerConnect");
		StartCoroutine(request.send());
	}


}
