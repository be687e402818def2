/*
 * Runs the popup for picking materials to upgrade, evolve or trade a target accessory. init_equip
 * stores the target model, its parent info dialog and the mode, then setStartlist filters the
 * accessory list into acceList and loadEquipList builds grid buttons for a 100-entry page, adding
 * gem or upgrade-stone buttons where the mode allows. Item buttons call registerItemSelected_equip
 * and the stone panel calls registerUpStone; each call changes the gold cost shown here and the
 * exp gauge on equipBaseInfoPaent. upgradeClicked sends the request through the parent and sets
 * the isProcessingNow lock. After an upgrade, upgradeTweenStart animates the selected buttons,
 * requestAcceLoad fetches the list again, and ServerConnect rebuilds acceList, re-sorts it and
 * shows page 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using EVNEREN;

public class EquipItemUpDialog : MonoBehaviour
{
	public int SelectedUpStone =0;
	/// <summary>
	/// Chooses the title, hint and button texts in init_equip and the filter in setStartlist and
	/// ServerConnect: UPGRADE accepts any free material, EVOLVE needs the same grade, max level and
	/// same itemid, and TRADE needs the same grade and max level.
	/// </summary>
	public enum ACC_UP_TYPE
	{
		UPGRADE = 0,
		EVOLVE,
		TRADE
	};

    /// <summary>
    /// One entry per acceList item, built by dynamicSortEquipAcce. idx keeps the item's position
    /// before sorting, so the JSON entries can be put back in sorted order. elite is 1 for
    /// Elite_Item or Apostle_Item frames and 0 otherwise.
    /// </summary>
    private struct SortObj
    {
        public int grade;
        public int level;
        public int idx;
        public int elite;
    }
	
	/// <summary>
	/// Candidate materials after filtering. The target itself, equipped items and locked items are
	/// left out. setStartlist and ServerConnect replace it, and the sort reorders it. Pages are
	/// 100-entry windows over it.
	/// </summary>
	private JArray acceList = new JArray();
	private InvenAccessoryModel model;
	private UnitAcceTableModel dataTableModel;
	/// <summary>
	/// Compared with ServerData.accessoryMaxInven in setPageButton to decide which icon a locked
	/// page button hides.
	/// </summary>
	private int maxExpansionSlot;
	/// <summary>
	/// Set by SetAccUpButtonLock when a request is sent and cleared by releaseButtonLock. The page
	/// methods do nothing while it is set.
	/// </summary>
	private bool isProcessingNow = false;
	
	private Transform buttonPanelTrans;
	private Transform labelPanelTrans;
	private Transform spritePanelTrans;
	private UIPanel gridPanel;
	private GameObject tweenItemParentObj;

	private UIGrid grid;

	private GameObject gridObj;

	private UILabel textLabel;
	private UILabel upButtonLabel;
	private UILabel goldLabel;
	private UILabel slotLabel;
	private UILabel titleLabel;

	private UISprite upButtonSprite;

	public ACC_UP_TYPE type;
	/// <summary>
	/// Running cost shown in goldLabel. Each reserved material or stone adds one gold-table entry
	/// for the target's grade and level. Evolve and trade replace it with a single table value.
	/// </summary>
	private int gold = 0;
    private BetterList<InvenAcceItemButton> selectedAccItemList = new BetterList<InvenAcceItemButton>();
    /// <summary>
    /// Material buttons currently chosen on this page. loadEquipList clears it, so changing page,
    /// sorting or reloading drops all selections.
    /// </summary>
    private BetterList<EquipAcceItemButton> selectedAccItemList_equip = new BetterList<EquipAcceItemButton>();
    private GameObject optionPanel;
	/// <summary>
	/// Index i in stateLabelList and index i in stateValueLabelList form one option row. Awake adds
	/// seven rows, and setOptionPanel fills them in order.
	/// </summary>
	private BetterList<UILabel> stateLabelList;
	private BetterList<UILabel> stateValueLabelList;

	private GameObject skillPanel;
	private UISprite skillSprite;
	private UILabel skillLabel;
	private UILabel conditionLabel;

	private GameObject page1SelObj;
	private GameObject page2SelObj;
	private GameObject page3SelObj;
	private GameObject page4SelObj;
	private GameObject page5SelObj;

	private GameObject page1LockObj;
	private GameObject page2LockObj;
	private GameObject page3LockObj;
	private GameObject page4LockObj;
	private GameObject page5LockObj;

	private GameObject page1LockIconObj;
	private GameObject page2LockIconObj;
	private GameObject page3LockIconObj;
	private GameObject page4LockIconObj;
	private GameObject page5LockIconObj;

	private GameObject page1PlusObj;
	private GameObject page2PlusObj;
	private GameObject page3PlusObj;
	private GameObject page4PlusObj;
	private GameObject page5PlusObj;

	private UILabel sortLabel;

	private UIScrollView acceScrollView;

	private GameObject acceUpStonePanel;
	/// <summary>
	/// Number of upgrade stones reserved. Their gold and exp have already been pushed through
	/// registerUpStone or registerUpStoneAll, so only UnregisterUpStoneAll should set it back to
	/// zero.
	/// </summary>
	public int acceUpstoneCount = 0;
	private UILabel useUpGemLabel;


	/// <summary>
	/// Stone button that opened the stone panel. cancle, and ok with no stones, deselect it again.
	/// </summary>
	private EquipAcceItemButton chkButon;
	/// <summary>
	/// Server capacity saved before the page methods overwrite ServerData.accessoryMaxInven with
	/// 100, so the last page can put it back.
	/// </summary>
	private int tempMaxInven;

    public EquipItemInfoDialog equipBaseInfoPaent { get; set; }
    public InvenAcceItemButton composeItem { get; set; }
    public EquipAcceItemButton composeItem_equip { get; set; }

	/// <summary>
	/// Zero-based page index. loadEquipList shows entries nowpage*100 up to, but not including,
	/// (nowpage+1)*100.
	/// </summary>
	private int nowpage;
	private int tempnowInven = 0 ;
	private int invencount = 0;
	/// <summary>
	/// While true, setSlotLabel takes its count from the whole acceList and not from the current
	/// page; the first call clears it.
	/// </summary>
	private bool firstcount = true;
	private bool isfirst = true;

	/// <summary>
	/// Toggled by every sort. If it is true on entry, the sort is grade-first and it becomes false;
	/// otherwise the sort is level-first and it becomes true. Starting from false, the first sort
	/// is level-first.
	/// </summary>
	private bool isGrade = false;
	/// <summary>
	/// Press states for the stone plus and minus buttons: 0 idle, 1 held, 2 just released. Update
	/// consumes them, and both share upDeltaTime and timeDelay.
	/// </summary>
	private int plusCheck = 0;
	private int minusCheck = 0;
	/// <summary>
	/// upDeltaTime counts down to the next auto-repeat while a button is held. timeDelay is the
	/// next interval and shrinks with each repeat.
	/// </summary>
	private float upDeltaTime = 0;
	private float timeDelay = 1f;
	/// <summary>
	/// Number of stones owned, read from upgradeGemInven in loadEquipList. It is the upper bound
	/// for acceUpstoneCount in Update and max.
	/// </summary>
	private int fullgemCount = 0;

	/// <summary>
	/// Stone button created by loadEquipList. upgradeTweenStart appends it to the selection so it
	/// is animated with the materials.
	/// </summary>
	private EquipAcceItemButton AcceUpStoneButton;


    /// <summary>
    /// Caches child objects and components by their path in the prefab. Transform.FindChild returns
    /// null for a missing path, so renaming a child makes the GetComponent or gameObject call that
    /// follows throw. It also resets the labels, the gold and the repeat timer.
    /// </summary>
    void Awake()
    {
		buttonPanelTrans = transform.FindChild("ButtonPanel");
		labelPanelTrans = transform.FindChild("LabelPanel");
		gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		gridObj = grid.gameObject;
		tweenItemParentObj = transform.FindChild("tweenitemPanel").gameObject;

		upButtonSprite = buttonPanelTrans.FindChild("UpgradeButton").FindChild("Background").GetComponent<UISprite>();

		textLabel = labelPanelTrans.FindChild("Text").GetComponent<UILabel>();
		upButtonLabel = labelPanelTrans.FindChild("Button").GetComponent<UILabel>();
		goldLabel = labelPanelTrans.FindChild("Gold").GetComponent<UILabel>();
		titleLabel = labelPanelTrans.FindChild("Title").GetComponent<UILabel>();

		slotLabel = buttonPanelTrans.FindChild("SlotButton").FindChild("SlotCountLabel").GetComponent<UILabel>();

		optionPanel = transform.FindChild("optionPanel").gameObject;
		stateLabelList = new BetterList<UILabel>();

		stateValueLabelList = new BetterList<UILabel>();

		Transform statePanel = optionPanel.transform.FindChild("State");

		// Exactly seven rows are registered, so setOptionPanel can write to indices 0 to 6 and
		// blanks the rest.
		stateLabelList.Add(statePanel.FindChild("State1").GetComponent<UILabel>());
		stateLabelList.Add(statePanel.FindChild("State2").GetComponent<UILabel>());
		stateLabelList.Add(statePanel.FindChild("State3").GetComponent<UILabel>());
		stateLabelList.Add(statePanel.FindChild("State4").GetComponent<UILabel>());
		stateLabelList.Add(statePanel.FindChild("State5").GetComponent<UILabel>());
		stateLabelList.Add(statePanel.FindChild("State6").GetComponent<UILabel>());
		stateLabelList.Add(statePanel.FindChild("State7").GetComponent<UILabel>());

		stateValueLabelList.Add(statePanel.FindChild("State1Value").GetComponent<UILabel>());
		stateValueLabelList.Add(statePanel.FindChild("State2Value").GetComponent<UILabel>());
		stateValueLabelList.Add(statePanel.FindChild("State3Value").GetComponent<UILabel>());
		stateValueLabelList.Add(statePanel.FindChild("State4Value").GetComponent<UILabel>());
		stateValueLabelList.Add(statePanel.FindChild("State5Value").GetComponent<UILabel>());
		stateValueLabelList.Add(statePanel.FindChild("State6Value").GetComponent<UILabel>());
		stateValueLabelList.Add(statePanel.FindChild("State7Value").GetComponent<UILabel>());

		skillPanel = transform.FindChild("optionPanel/SkillPanel").gameObject;
		skillSprite = transform.FindChild("optionPanel/SkillPanel/SkillSprite").GetComponent<UISprite>();
		skillLabel = transform.FindChild("optionPanel/SkillPanel/SpecialOptionLabel").GetComponent<UILabel>();
		conditionLabel = transform.FindChild("optionPanel/SkillPanel/ConditionLabel").GetComponent<UILabel>();


		page1SelObj = transform.FindChild("ButtonPanel/PageButton1/SelectPanel").gameObject;
		page2SelObj = transform.FindChild("ButtonPanel/PageButton2/SelectPanel").gameObject;
		page3SelObj = transform.FindChild("ButtonPanel/PageButton3/SelectPanel").gameObject;
		page4SelObj = transform.FindChild("ButtonPanel/PageButton4/SelectPanel").gameObject;
		page5SelObj = transform.FindChild("ButtonPanel/PageButton5/SelectPanel").gameObject;

		page1LockObj = transform.FindChild("ButtonPanel/PageButton1/LockPanel").gameObject;
		page2LockObj = transform.FindChild("ButtonPanel/PageButton2/LockPanel").gameObject;
		page3LockObj = transform.FindChild("ButtonPanel/PageButton3/LockPanel").gameObject;
		page4LockObj = transform.FindChild("ButtonPanel/PageButton4/LockPanel").gameObject;
		page5LockObj = transform.FindChild("ButtonPanel/PageButton5/LockPanel").gameObject;

		page1LockIconObj = transform.FindChild("ButtonPanel/PageButton1/LockPanel/lockicon").gameObject;
		page2LockIconObj = transform.FindChild("ButtonPanel/PageButton2/LockPanel/lockicon").gameObject;
		page3LockIconObj = transform.FindChild("ButtonPanel/PageButton3/LockPanel/lockicon").gameObject;
		page4LockIconObj = transform.FindChild("ButtonPanel/PageButton4/LockPanel/lockicon").gameObject;
		page5LockIconObj = transform.FindChild("ButtonPanel/PageButton5/LockPanel/lockicon").gameObject;

		page1PlusObj = transform.FindChild("ButtonPanel/PageButton1/LockPanel/plusicon").gameObject;
		page2PlusObj = transform.FindChild("ButtonPanel/PageButton2/LockPanel/plusicon").gameObject;
		page3PlusObj = transform.FindChild("ButtonPanel/PageButton3/LockPanel/plusicon").gameObject;
		page4PlusObj = transform.FindChild("ButtonPanel/PageButton4/LockPanel/plusicon").gameObject;
		page5PlusObj = transform.FindChild("ButtonPanel/PageButton5/LockPanel/plusicon").gameObject;



		acceUpStonePanel = transform.FindChild("upgradeStonePanel").gameObject;
		sortLabel = transform.FindChild("ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel>();
		acceScrollView = transform.FindChild("GridPanel").GetComponent<UIScrollView>();
		useUpGemLabel = transform.FindChild("upgradeStonePanel/LabelPanel/countLabel").GetComponent<UILabel>();
        textLabel.text = string.Empty;
        upButtonLabel.text = Lang.getString("CL00262");
        goldLabel.text = "0";
		gold = 0;


		// The first auto-repeat of a held plus or minus button fires after one second.
		timeDelay = 1.0f;
		upDeltaTime = timeDelay;
    }

    public GameObject getTweenItemParent()
    {
        return tweenItemParentObj;
    }



	/// <summary>
	/// Called with the stone button when it is selected. It opens the stone panel, and min() clears
	/// earlier reservations and then reserves one stone if there is exp room and at least one stone
	/// is owned.
	/// </summary>
	public void OnUpgradeStone( EquipAcceItemButton check )
	{
		chkButon = check;
	      
		useUpGemLabel.text = "0";
		acceUpStonePanel.SetActive(true);
		min();

	}


	public void OffUpgradeStone( )
	{
		acceUpStonePanel.SetActive(false);
	}


	/// <summary>
	/// Entry point after the dialog is instantiated. model, dataTableModel and equipBaseInfoPaent
	/// are null until it runs, so the other methods depend on it being called first.
	/// </summary>
	public void init_equip(InvenAccessoryModel equipmodel, EquipItemInfoDialog euqipInfoParent, ACC_UP_TYPE type, UnitAcceTableModel dataTableModel)
    {
        // Scales the dialog up from 1% of its size to its current size over 0.5 seconds.
        iTween.ScaleFrom(gameObject, iTween.Hash("x", 0.01F, "y", 0.01F, "time", 0.5F, "islocal", true));
        this.dataTableModel = dataTableModel;
        equipBaseInfoPaent = euqipInfoParent;
        model = equipmodel;
        this.type = type;
		// Tells the parent info dialog that an accessory-up popup is open. close() clears the flag
		// again.
		equipBaseInfoPaent.setAccUp(true);
        if(this.type == ACC_UP_TYPE.UPGRADE)
        {
            titleLabel.text = Lang.getString("CL01495");
            textLabel.text = Lang.getString("CL00270");
            upButtonLabel.text = Lang.getString("CL00262");
        }
        else if (this.type == ACC_UP_TYPE.EVOLVE)
        {
            titleLabel.text = Lang.getString("CL01477");
            textLabel.text = Lang.getString("CL00609");
            upButtonLabel.text = Lang.getString("CL00109");
        }
        else if (this.type == ACC_UP_TYPE.TRADE)
        {
            titleLabel.text = Lang.getString("CL01476");
            textLabel.text = Lang.getString("CL00608");
            upButtonLabel.text = Lang.getString("CL00815");
        }

		// Must run after this.type is set, because the filter in setStartlist branches on the
		// mode.
		setStartlist();
    }


    /// <summary>
    /// Posts an accessoryload command with the session fields and menuType; delayUpgradeTween
    /// passes the target's type. The request is given this gameObject and the method name
    /// ServerConnect, which handles the accessoryload reply.
    /// </summary>
    private void requestAcceLoad(int menuType)
    {
        // Shows the server loading indicator; ServerConnect removes it when the reply arrives.
        ServerData.ServerLoading();
        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("type", menuType);
        param.Add("command", "accessoryload");
        string json = JsonWriter.Serialize(param);
        HttpRequest hr = new HttpRequest(HttpUrlFactory.ACCESSORY, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(hr.send());

    }

	/// <summary>
	/// On the first call it uses the full list size. After that it uses invencount, which
	/// loadEquipList sets to the number of buttons on the current page. Example: with 250 entries
	/// the first call gives 250, which is clamped to "100 / capacity"; page 3 later shows 50.
	/// </summary>
	private void setSlotLabel()
	{
		if(firstcount)
		{
			tempnowInven = acceList.Count;
			invencount = acceList.Count;
			firstcount = false;
		}

		if(invencount>100)
		{
			invencount = 100;
		}

		slotLabel.text = invencount + " / " + ServerData.accessoryMaxInven;
	}


	/// <summary>
	/// Any reserved stones are cancelled first. The sort rebuilds the grid through loadEquipList,
	/// which also empties the material selection, so the gold total is zeroed to match.
	/// </summary>
	[SkipRename]
	public void sortClicked()
	{
		if(acceUpstoneCount>0)
		{
			cancle();
		}

		gold = 0;
		goldLabel.text="0";

		dynamicSortEquipAcce();
	}

	/// <summary>
	/// Builds SortObj keys for every entry, insertion-sorts them in descending order, rebuilds
	/// acceList from the sorted indices and reloads the current page. The key order, grade-first or
	/// level-first, alternates on every call.
	/// </summary>
	private void dynamicSortEquipAcce( )
	{
		JArray sortedList = acceList;

		BetterList<SortObj> bufferList = new BetterList<SortObj>();

		for(int i = 0 ; i < acceList.Count ; i++)
		{
			
			JToken jt = acceList[i];
			SortObj obj = new SortObj();;
			obj.grade = acceList[i].Value<int>("grade");
			obj.level = acceList[i].Value<int>("level");
			obj.idx = i;

			// An entry counts as elite when its grade frame equals Elite_Item or Apostle_Item,
			// ignoring case.
			if(string.Compare(ServerData.getItemGradeFrame(acceList[i].Value<string>("itemid").ToString()),"Elite_Item",true ) == 0
			   || string.Compare(ServerData.getItemGradeFrame(acceList[i].Value<string>("itemid").ToString()),"Apostle_Item",true ) == 0 )
			{
				obj.elite = 1;
			}
			else
			{
				obj.elite = 0;
			}

			bufferList.Add(obj);
		}

		BetterList<SortObj> sortedBufferList = new BetterList<SortObj>();

		if(isGrade)
		{
			isGrade = false;
			sortLabel.text = Lang.getString("CL01898");



			// For each item the loop scans the sorted list until it finds the first entry the item
			// outranks on grade, then level, then elite, and inserts the item before it. Items
			// that tie on every key go after existing ones, so ties keep their original order.
			// Example: sorted grades [5,3]; inserting grade 4 moves past 5 (sortedIdx 1), breaks
			// at 3, and gives [5,4,3].
			for(int i=0; i<bufferList.size; i++)
			{
				int sortedIdx = 0;
				for(int j=0; j<sortedBufferList.size; j++)
				{
					if(bufferList[i].grade > sortedBufferList[j].grade)
					{
						break;
					}
					else if(bufferList[i].grade == sortedBufferList[j].grade)
					{
						if(bufferList[i].level > sortedBufferList[j].level)
						{
							break;
						}
						else if(bufferList[i].level == sortedBufferList[j].level)
						{
							if(bufferList[i].elite > sortedBufferList[j].elite)
							{
								break;
							}
						}
					}
					sortedIdx++;
				}

				sortedBufferList.Insert(sortedIdx,bufferList[i]);
			}
		}
		else
		{
			isGrade = true;
			sortLabel.text = Lang.getString("CL02724");

			// Same insertion scheme, with level compared first, then grade, then elite.
			for(int i=0; i<bufferList.size; i++)
			{
				int sortedIdx = 0;

				for(int j=0; j<sortedBufferList.size; j++)
				{
					if(bufferList[i].level > sortedBufferList[j].level)
					{
						break;
					}
					else if(bufferList[i].level == sortedBufferList[j].level)
					{
						if(bufferList[i].grade > sortedBufferList[j].grade)
						{
							break;
						}
						else if(bufferList[i].grade == sortedBufferList[j].grade)
						{
							if(bufferList[i].elite > sortedBufferList[j].elite)
							{
								break;
							}
						}
					}
					sortedIdx++;
				}

				sortedBufferList.Insert(sortedIdx,bufferList[i]);
			}
		}


		JArray resultList = new JArray();

		for(int i = 0 ; i < sortedBufferList.size ; i++)
		{
			// idx still refers to the old acceList, which is valid because the field is replaced
			// only after this loop ends.
			resultList.Add( acceList[ sortedBufferList[i].idx]);
		}

		sortedBufferList.Clear();

		acceList = resultList;

		// nowpage is unchanged, so the same page is shown again with its new contents.
		loadEquipList();

	}

    /// <summary>
    /// Page 1 is always unlocked and selected. Page k (2 to 5) is unlocked when accessoryMaxPage is
    /// greater than k-2. Otherwise a page whose k-2 equals accessoryMaxPage hides its lock icon
    /// when accessoryMaxInven equals maxExpansionSlot, and every other locked page hides its plus
    /// icon. Example: maxPage 1 unlocks page 2, and page 3 hides its lock icon only if capacity
    /// equals maxExpansionSlot. Objects are only ever deactivated here, never reactivated.
    /// </summary>
    private void setPageButton()
    {
        page1LockObj.SetActive(false);
        page1SelObj.SetActive(true);

        if (ServerData.accessoryMaxPage > 0)
        {
            page2LockObj.SetActive(false);
        }
        else
        {
            if (ServerData.accessoryMaxPage == 0 && ServerData.accessoryMaxInven == maxExpansionSlot)
            {
                page2LockIconObj.SetActive(false);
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
            }
            else
            {
                page5PlusObj.SetActive(false);
            }
        }
    }
	/// <summary>
	/// Reads the accessory list, the table model and the max expansion slot from the parent's
	/// parent. It filters the list into acceList, builds the grid, releases the lock and opens page
	/// 1. A candidate must be in the same type group as the target (above 3, or below 4), must not
	/// be the target itself (serverid), must not be equipped (equip_id 0) and must be unlocked.
	/// </summary>
	private void setStartlist()
	{
		JArray equipAcceList = equipBaseInfoPaent.parent.parent.getAcceList();
		dataTableModel = equipBaseInfoPaent.parent.parent.getTableModel();
		maxExpansionSlot = equipBaseInfoPaent.parent.parent.getMaxSlot();

		// Saved before page1 can overwrite the shared capacity with 100.
		tempMaxInven = ServerData.accessoryMaxInven;

		if (model.type > 3)
        {
            for (int i = 0; i < equipAcceList.Count; i++)
            {
                InvenAccessoryModel equipAcceModel = new InvenAccessoryModel(equipAcceList[i]);
                if (equipAcceModel.type > 3 && equipAcceModel.serverid != model.serverid && equipAcceModel.equip_id == 0)
                {
                    if (this.type == ACC_UP_TYPE.UPGRADE && !equipAcceModel.itemLock)
                    {
                        acceList.Add(equipAcceList[i]);
                    }
                    else if (this.type == ACC_UP_TYPE.EVOLVE && !equipAcceModel.itemLock)
                    {
                        if (equipAcceModel.grade == model.grade && equipAcceModel.level == ServerData.ACCESSORYMAXLEVEL && model.itemid == equipAcceModel.itemid)
                        {
                            acceList.Add(equipAcceList[i]);
                        }
                    }
                    else if (this.type == ACC_UP_TYPE.TRADE && !equipAcceModel.itemLock)
                    {
                        if (equipAcceModel.grade == model.grade && equipAcceModel.level == ServerData.ACCESSORYMAXLEVEL)
                        {
                            acceList.Add(equipAcceList[i]);
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < equipAcceList.Count; i++)
            {
                InvenAccessoryModel equipAcceModel = new InvenAccessoryModel(equipAcceList[i]);
                if (equipAcceModel.type < 4 && equipAcceModel.serverid != model.serverid && equipAcceModel.equip_id == 0)
                {
                    if (this.type == ACC_UP_TYPE.UPGRADE && !equipAcceModel.itemLock)
                    {
                        acceList.Add(equipAcceList[i]);
                    }
                    else if (this.type == ACC_UP_TYPE.EVOLVE && !equipAcceModel.itemLock)
                    {
                        if (equipAcceModel.grade == model.grade && equipAcceModel.level == ServerData.ACCESSORYMAXLEVEL && model.itemid == equipAcceModel.itemid)
                        {
                            acceList.Add(equipAcceList[i]);
                        }
                    }
                    else if (this.type == ACC_UP_TYPE.TRADE && !equipAcceModel.itemLock)
                    {
                        if (equipAcceModel.grade == model.grade && equipAcceModel.level == ServerData.ACCESSORYMAXLEVEL)
                        {
                            acceList.Add(equipAcceList[i]);
                        }
                    }
                }
            }
        }

		if(equipBaseInfoPaent!=null)
		{
			loadEquipList();
		}

		// Released before page1, because page1 returns without doing anything while the lock is
		// set.
		releaseButtonLock();
       
		page1();
		setPageButton();
    }




	/// <summary>
	/// Drives press-and-hold for the stone plus and minus buttons. While a button is held (state
	/// 1), each time the countdown expires the count changes by one, and the next interval shrinks
	/// by 0.2 seconds until timeDelay is 0.1 or less, after which it stays at 0.1. Releasing (state
	/// 2) changes the count by one only if no repeat has fired yet, which is detected by timeDelay
	/// still being exactly 1.
	/// </summary>
	void Update()
	{
		if(plusCheck==1)
		{
			upDeltaTime -= Time.deltaTime;
			if(upDeltaTime <= 0)
			{

				// Once every owned stone is reserved, the hold stops, the timer resets and a toast
				// is shown; the count is not increased.
				if(fullgemCount <= acceUpstoneCount)
				{
					timeDelay = 1f;
					upDeltaTime = timeDelay;
					plusCheck = 0;
					ServerData.showToast(Lang.getString("CL00294"),false);
					return;
				}

				// The countdown is rearmed with the current interval before the interval shrinks,
				// so intervals run 1.0, 1.0, 0.8, 0.6, 0.4, 0.2 seconds and then continue
				// shrinking toward the 0.1 floor.
				upDeltaTime = timeDelay;
				if(timeDelay>0.1f)
				{
					timeDelay-=0.2f;
				}
				else
				{
					timeDelay=0.1f;
				}
				// When the reserved exp already reaches max level, the timer keeps running but no
				// stone is added.
				if(!isMaxLevelRegistered())
				{
					acceUpstoneCount++;
					useUpGemLabel.text = acceUpstoneCount.ToString();
					registerUpStone(null, true);
				}

				CCLog.Log("acce up stone count 1 is : " + acceUpstoneCount);
			}
		}else if(plusCheck==2)
		{
			// timeDelay is still 1 only if the button was released before the first repeat, so a
			// quick tap adds exactly one stone.
			if(timeDelay==1f)
			{
				if(fullgemCount <= acceUpstoneCount)
				{
					timeDelay = 1f;
					upDeltaTime = timeDelay;
					plusCheck = 0;
					ServerData.showToast(Lang.getString("CL00294"),false);
					return;
				}


				if(!isMaxLevelRegistered())
				{
					acceUpstoneCount++;
					useUpGemLabel.text = acceUpstoneCount.ToString();
					registerUpStone(null, true);
				}
				CCLog.Log("acce up stone count 2 is : " + acceUpstoneCount);
			}
			timeDelay = 1f;

			upDeltaTime = timeDelay;

			plusCheck=0;

		}
		if(minusCheck==1)
		{
			upDeltaTime -= Time.deltaTime;
			if(upDeltaTime <= 0)
			{
				// The minus path never goes below one stone. Only cancle or min, through
				// UnregisterUpStoneAll, brings the count to zero.
				if(1>=acceUpstoneCount)
				{
					timeDelay = 1f;
					upDeltaTime = timeDelay;
					minusCheck = 0;
					return;
				}

				upDeltaTime = timeDelay;
				if(timeDelay>0.1f)
				{
					timeDelay-=0.2f;
				}
				else
				{
					timeDelay=0.1f;
				}

				acceUpstoneCount--;

				useUpGemLabel.text = acceUpstoneCount.ToString();

				registerUpStone(null, false);


				CCLog.Log("acce up stone count 3 is : " + acceUpstoneCount);
			}
		}else if(minusCheck==2)
		{
			// A tap shorter than the first repeat removes one stone, unless only one remains.
			if(timeDelay==1f)
			{
				if(1>=acceUpstoneCount)
				{
					timeDelay = 1f;
					upDeltaTime = timeDelay;
					minusCheck = 0;
					return;
				}

				acceUpstoneCount--;
				useUpGemLabel.text = acceUpstoneCount.ToString();
				registerUpStone(null, false);
				
				CCLog.Log("acce up stone count 4 is : " + acceUpstoneCount);
			}

			timeDelay = 1f;

			upDeltaTime = timeDelay;
			
			minusCheck=0;
			
		}
	}


	/// <summary>
	/// Press hook for the stone plus button; Update does the counting.
	/// </summary>
	[SkipRename]
	public void plusClicked(){
		
		plusCheck = 1;
	}

	[SkipRename]
	public void plusRelease()
	{
		// Release hook; Update handles state 2 on the next frame and then returns to idle.
		plusCheck = 2;
	}

	[SkipRename]
	public void minusClicked()
	{
		minusCheck = 1;
	}
	
	[SkipRename]
	public void minusRelease()
	{
		minusCheck = 2;
	}


	/// <summary>
	/// Reserves as many stones as fit, which is the smaller of the exp room from checkMaxStoneCount
	/// and fullgemCount. Only the difference from the current count is registered. Example: room
	/// for 7 stones, 5 owned, 2 already reserved, so 3 more add three gold steps and 3 times the
	/// stone exp.
	/// </summary>
	[SkipRename]
	public void max()
	{
		int maxCnt = checkMaxStoneCount();
		if(fullgemCount <= maxCnt)
		{
			maxCnt = fullgemCount;
		}

		int more = maxCnt - acceUpstoneCount;

		acceUpstoneCount = maxCnt;

		useUpGemLabel.text = acceUpstoneCount.ToString();

		registerUpStoneAll(more);

	}

	/// <summary>
	/// Clears all reservations and then reserves exactly one stone when exp room remains and at
	/// least one stone is owned. The panel therefore starts at 1, and this button returns it to 1.
	/// </summary>
	[SkipRename]
	public void min()
	{
		UnregisterUpStoneAll();

		if(!isMaxLevelRegistered() && fullgemCount>0)
		{
			acceUpstoneCount++;
			useUpGemLabel.text = acceUpstoneCount.ToString();
			registerUpStone(null, true);
		}

	}


	/// <summary>
	/// Undoes every reserved stone, closes the panel, deselects the stone button and releases the
	/// lock. It relies on chkButon having been set by OnUpgradeStone.
	/// </summary>
	[SkipRename]
	public void cancle()
	{
		UnregisterUpStoneAll();
		
		acceUpStonePanel.SetActive(false);
		chkButon.isSelect = false;
		chkButon.changeSelect();
		releaseButtonLock();
	}


	/// <summary>
	/// Keeps the reservations and closes the panel. With zero stones the stone button is
	/// deselected, so the grid does not show it as chosen.
	/// </summary>
	[SkipRename]
	public void ok()
	{
		acceUpStonePanel.SetActive(false);
		releaseButtonLock();
		if(acceUpstoneCount==0)
		{
			chkButon.isSelect = false;
			chkButon.changeSelect();
		}
		
	}


    /// <summary>
    /// Handles server replies; only the accessoryload command is acted on. It refreshes the table
    /// model, rebuilds acceList with the mode filter used in setStartlist (no type-group condition
    /// is applied here), updates the capacity fields, re-sorts, releases the lock and shows page 1.
    /// </summary>
    [SkipRename]
    public void ServerConnect(string text)
    {
        JToken data = JsonConvert.DeserializeObject<JToken>(text);
        string command = data.Value<string>("command");
        switch (command)
        {
            case "accessoryload":
			   acceList = new JArray();
                ServerData.ServerLoadingDelete();
                dataTableModel.init(data);
                JArray ja = data.Value<JArray>("list");
                for (int i = 0; i < ja.Count; i++)
                {
                    InvenAccessoryModel equipAcceModel = new InvenAccessoryModel(ja[i]);
                    if (equipAcceModel.serverid != model.serverid && equipAcceModel.equip_id == 0)
                    {
                        if (this.type == ACC_UP_TYPE.UPGRADE && !equipAcceModel.itemLock)
                        {
                            acceList.Add(ja[i]);
                        }
                        else if (this.type == ACC_UP_TYPE.EVOLVE && !equipAcceModel.itemLock)
                        {
                            if (equipAcceModel.grade == model.grade && equipAcceModel.level == ServerData.ACCESSORYMAXLEVEL && model.itemid == equipAcceModel.itemid)
                            {
                                acceList.Add(ja[i]);
                            }
                        }
                        else if (this.type == ACC_UP_TYPE.TRADE && !equipAcceModel.itemLock)
                        {
                            if (equipAcceModel.grade == model.grade && equipAcceModel.level == ServerData.ACCESSORYMAXLEVEL)
                            {
                                acceList.Add(ja[i]);
                            }
                        }
                    }
                }
				
				// Capacity and page count are written to shared ServerData fields, and
				// tempMaxInven is re-saved so the page methods restore the new capacity.
				ServerData.accessoryMaxInven = data.Value<int>("maxinven");
				ServerData.accessoryMaxPage = data.Value<int>("maxpage");
				maxExpansionSlot = data.Value<int>("maxexpansion");

				tempMaxInven = ServerData.accessoryMaxInven;


				if(equipBaseInfoPaent!=null)
				{
					loadEquipList();
				}


				// sortClicked toggles isGrade, so the sort key after each reload is the opposite
				// of the one used before it.
				sortClicked();
				releaseButtonLock();
				// page1 runs after releaseButtonLock, because it does nothing while the lock set
				// by upgradeClicked is still active.
				page1();
				setPageButton();

                break;
        }
    }


	/// <summary>
	/// Each page method returns early while a request is in progress. Page k needs accessoryMaxPage
	/// of at least k-1. It cancels stones, zeroes the gold and rebuilds the grid for its window. It
	/// then sets the shared capacity to 100 when a later page exists and restores tempMaxInven on
	/// the last page. Example: maxPage 2 and saved capacity 260 give "/ 100" on pages 1 and 2 and
	/// "/ 260" on page 3.
	/// </summary>
	[SkipRename]
	public void page1()
	{
		if(getIsProcessingNow())
		{
			return;
		}


		// Must be set before loadEquipList, which uses it to choose the window of entries.
		nowpage = 0;

		if(acceUpstoneCount>0)
		{
			cancle();
		}

		gold = 0;
		goldLabel.text="0";
		
		loadEquipList();

		if(ServerData.accessoryMaxPage>0)
		{
			ServerData.accessoryMaxInven=100;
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

	[SkipRename]
	public void page2()
	{
		if(getIsProcessingNow())
		{
			return;
		}

		if(ServerData.accessoryMaxPage>0)
		{
			nowpage = 1;
			if(acceUpstoneCount>0)
			{
				cancle();
			}
			
			gold = 0;
			goldLabel.text="0";
			
			loadEquipList();
			
			if(ServerData.accessoryMaxPage>1)
			{
				ServerData.accessoryMaxInven=100;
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
		
	}

	[SkipRename]
	public void page3()
	{
		if(getIsProcessingNow())
		{
			return;
		}

		if(ServerData.accessoryMaxPage>1)
		{
			nowpage = 2;
			if(acceUpstoneCount>0)
			{
				cancle();
			}
			
			gold = 0;
			goldLabel.text="0";
			
			loadEquipList();
			
			if(ServerData.accessoryMaxPage>2)
			{
				ServerData.accessoryMaxInven=100;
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


	}

	[SkipRename]
	public void page4()
	{
		if(getIsProcessingNow())
		{
			return;
		}

		if(ServerData.accessoryMaxPage>2)
		{
			nowpage = 3;
			if(acceUpstoneCount>0)
			{
				cancle();
			}
			
			gold = 0;
			goldLabel.text="0";
			
			loadEquipList();
			
			if(ServerData.accessoryMaxPage>3)
			{
				ServerData.accessoryMaxInven=100;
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

	}
	
	[SkipRename]
	public void page5()
	{
		if(getIsProcessingNow())
		{
			return;
		}
		
	
		if( ServerData.accessoryMaxPage>3 )
		{
			nowpage = 4;
			if(acceUpstoneCount>0)
			{
				cancle();
			}
			
			gold = 0;
			goldLabel.text="0";
			
			loadEquipList();
			
			if(ServerData.accessoryMaxPage>4)
			{
				ServerData.accessoryMaxInven=100;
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
	}

    /// <summary>
    /// Clears the material selection and the parent's level-up gauge, destroys the grid's children
    /// and creates buttons for the current 100-entry window. In UPGRADE mode, for targets with type
    /// below 4, an upgrade-stone button is added before the items. In EVOLVE mode, gem buttons are
    /// added after them.
    /// </summary>
    private void loadEquipList()
    {
        selectedAccItemList_equip.Clear();
        equipBaseInfoPaent.resetLevelUpGage();
        ServerData.deleteItem(gridObj);

		// Example: 250 entries on nowpage 2 give start 200 and an end of 300 clamped to 250, so 50
		// buttons are created and invencount becomes 50.
		int startCount = nowpage * 100;
		int endCount = (nowpage + 1) * 100;

		if(endCount>acceList.Count)
		{
			endCount = acceList.Count;
		}

		invencount = 0;

		if (this.type == ACC_UP_TYPE.UPGRADE && dataTableModel != null && dataTableModel.upgradeGemInven != null)
        {
            string itemId = null;
            int itemCount = 0; 
            bool isExist = false; 

            if (model.type < 4)
            {
               
               if(dataTableModel.upgradeGemInven["E5005"] != null)
               {
                   itemId = "E5005";
                    // TryParse leaves itemCount at 0 when the value does not parse. fullgemCount
                    // changes only when the inventory entry exists and otherwise keeps its
                    // previous value.
                    int.TryParse( dataTableModel.upgradeGemInven["E5005"].ToString(), out itemCount);
				   fullgemCount = itemCount;
                   isExist = itemCount >= 1 ? true : false;
               }

                if (itemId != null && isExist)
                {
                    GameObject button = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject);
                    button.GetComponent<EquipAcceItemButton>().gemInit(this, itemId, itemCount);
					AcceUpStoneButton = button.GetComponent<EquipAcceItemButton>();
                }
            }
        }

		for(int i = startCount ; i<endCount ; i++)
		{
			invencount++;
			InvenAccessoryModel errr = new InvenAccessoryModel(acceList[i]);

			GameObject button = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject);
			button.GetComponent<EquipAcceItemButton>().init_acceup(errr,this);
			button.name = errr.grade + button.name;


		}
        

        if (this.type == ACC_UP_TYPE.EVOLVE && dataTableModel != null && dataTableModel.upgradeGemInven != null)
        {
            // The character at index 2 of the target's itemid chooses the gem: "0", "1" or "2",
            // and any other value adds no gem button. Substring throws if itemid is shorter than
            // three characters.
            string isMulti = model.itemid.Substring(2, 1);
            string itemId = null;
            int itemCount = 0;
            bool isExist = false; 

            if (model.type >= 4)
            {
                switch (isMulti)
                {
                    case "0":
                        if(dataTableModel.upgradeGemInven["E5001"] != null)
                        {
                            itemId = "E5001";
                            int.TryParse( dataTableModel.upgradeGemInven["E5001"].ToString(), out itemCount);
                            // A gem button appears only if the owned count reaches the requirement
                            // for the target's grade. The lists are indexed grade-1, so grade 3
                            // reads index 2, and grade must be at least 1.
                            isExist = itemCount >= dataTableModel.upgradeNormalGemList[model.grade - 1];
                        }
                        break;
                    case "1":
                        if(dataTableModel.upgradeGemInven["E5002"] != null)
                        {
                            itemId = "E5002";
                            int.TryParse( dataTableModel.upgradeGemInven["E5002"].ToString(), out itemCount);
                            isExist = itemCount >= dataTableModel.upgradeEliteGemList[model.grade - 1];
                        }
                        break;
                    case "2":
                        if(dataTableModel.upgradeGemInven["E5003"] != null)
                        {
                            itemId = "E5003";
                            int.TryParse (dataTableModel.upgradeGemInven["E5003"].ToString(), out itemCount);
                            isExist = itemCount >= dataTableModel.upgradeDiscipleGemList[model.grade - 1];
                        }
                        break;
                }

                if (itemId != null && isExist)
                {
                    GameObject button_1 = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject);
                    button_1.GetComponent<EquipAcceItemButton>().gemInit(this, itemId, itemCount);
                }

                // For targets of type 4 or above whose index-2 character is not "0", an extra gem
                // button is added when enough of that gem is owned.
                if (isMulti != "0")
                {
                    if(dataTableModel.upgradeGemInven["E5004"] != null)
                    {
                        int itemCount_1 = 0;
                        int.TryParse (dataTableModel.upgradeGemInven["E5004"].ToString(), out itemCount_1);
                        isExist = itemCount_1 >= dataTableModel.upgradeMultiGemList[model.grade - 1];

                        if (itemCount_1 > 0 && isExist)
                        {
                            GameObject button_2 = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject);
                            button_2.GetComponent<EquipAcceItemButton>().gemInit(this, "E5004", itemCount_1);
                        }
                    }
                }
            }
            else
            {
                switch (isMulti)
                {
                    case "0":
                        if(dataTableModel.upgradeGemInven["E5010"] != null)
                        {
                            itemId = "E5010";
                            int.TryParse( dataTableModel.upgradeGemInven["E5010"].ToString(), out itemCount);
                            isExist = itemCount >= dataTableModel.upgradeAcceNormalGemList[model.grade - 1];
                        }
                        break;
                    case "1":
                        if(dataTableModel.upgradeGemInven["E5011"] != null)
                        {
                            itemId = "E5011";
                            int.TryParse (dataTableModel.upgradeGemInven["E5011"].ToString(), out itemCount);
                            isExist = itemCount >= dataTableModel.upgradeAcceEliteGemList[model.grade - 1];
                        }
                        break;
                    case "2":
                        if(dataTableModel.upgradeGemInven["E5012"] != null)
                        {
                            itemId = "E5012";
                            int.TryParse( dataTableModel.upgradeGemInven["E5012"].ToString(), out itemCount);
                            isExist = itemCount >= dataTableModel.upgradeAcceDiscipleGemList[model.grade - 1];
                        }
                        break;
                }

                if (itemId != null && isExist)
                {
                    GameObject button_1 = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject);
                    button_1.GetComponent<EquipAcceItemButton>().gemInit(this, itemId, itemCount);
                }
            }
        }

        // Buttons were added this frame, so the grid is laid out again and the scroll view is
        // reset to the top of the new page.
        grid.repositionNow = true;
		acceScrollView.ResetPosition();
    }


	public void SetAccUpButtonLock()
	{
		isProcessingNow = true;
	}

	public void releaseButtonLock()
	{
		isProcessingNow = false;
	}

	public bool getIsProcessingNow()
	{
		return isProcessingNow;
	}

    /// <summary>
    /// In UPGRADE mode it needs at least one material or stone. It sends the selected materials'
    /// server ids and the stone count through the parent, which is told to show loading. EVOLVE and
    /// TRADE need a chosen compose item and use composeItem_equip; for evolve, a gem button sends a
    /// gem request instead. The lock is set before each request so page switches are blocked until
    /// it is released.
    /// </summary>
    [SkipRename]
    private void upgradeClicked()
    {
        if (this.type == ACC_UP_TYPE.UPGRADE)
        {
            if (selectedAccItemList.size <= 0 && selectedAccItemList_equip.size <= 0 && acceUpstoneCount<=0)
            {
                ServerData.showToast(Lang.getString("CL00270"));
                return;
            }

			SetAccUpButtonLock();

            JArray array = new JArray();

            if (equipBaseInfoPaent != null)
            {
                foreach (EquipAcceItemButton t in selectedAccItemList_equip)
                {
                    array.Add(t.model.serverid);
                }
            }

            if(equipBaseInfoPaent != null)
            {
                equipBaseInfoPaent.needLoading = true;
				equipBaseInfoPaent.requestAcceUpgrade(array,acceUpstoneCount);
            }
        }
        else if (this.type == ACC_UP_TYPE.EVOLVE)
        {
            if (composeItem == null && composeItem_equip == null)
            {
                ServerData.showToast(Lang.getString("CL00609"));
                return;
            }
			SetAccUpButtonLock();

            if (equipBaseInfoPaent != null)
            {
				if(composeItem_equip.getIsGetmButton())
				{
					equipBaseInfoPaent.requestUseGemEvolve( composeItem_equip.getGemItemId() );
				}
				else
				{
					equipBaseInfoPaent.requestAccEvolve(composeItem_equip.model.serverid);
				}
            }
           
        }
        else if (this.type == ACC_UP_TYPE.TRADE)
        {
            if (composeItem == null && composeItem_equip == null)
            {
                ServerData.showToast(Lang.getString("CL00608"));
                return;
            }
			SetAccUpButtonLock();

            if (equipBaseInfoPaent != null)
            {
                equipBaseInfoPaent.requestAccTrade(composeItem_equip.model.serverid);
            }
        }
    }



	/// <summary>
	/// tweeningItemList_equip holds a copy of the buttons still animating after an upgrade.
	/// tweenCompleteCallback removes finished ones and clears the selection when the copy is empty.
	/// </summary>
	private BetterList<InvenAcceItemButton> tweeningItemList;
	private BetterList<EquipAcceItemButton> tweeningItemList_equip;





	/// <summary>
	/// Returns how many stones fit between the target's current total exp and max level, after the
	/// selected materials' exp. Reserved stones are not counted, so max() treats the result as an
	/// absolute count. Integer division rounds down. Example: level 2 with per-level maxima 100 and
	/// 150 plus exp 30 gives 280 already earned; a level-3 maximum of 200 gives a total of 450;
	/// with 50 material exp and a stone exp of 40, (450-280-50)/40 = 3.
	/// </summary>
	public int checkMaxStoneCount()
	{
		int ret = 0;
		int itemExps = 0;
		for (int i = 0; i < selectedAccItemList_equip.size; i++)
		{
			itemExps += dataTableModel.getGradeExp(selectedAccItemList_equip[i].model);
		}
		// The target's values come from the parent's model; the default-constructed model is used
		// only when there is no parent.
		InvenAccessoryModel meterialAccItemMeterial = new InvenAccessoryModel();
		if(equipBaseInfoPaent != null)
		{
			meterialAccItemMeterial = equipBaseInfoPaent.model;
		}
		
		int alreadyExp = 0;
		for(int i = 0 ; i < meterialAccItemMeterial.level ; i++)
		{
			int alreadyEx = dataTableModel.getMaxExp(meterialAccItemMeterial.type, meterialAccItemMeterial.grade,i);
			alreadyExp+= alreadyEx;
		}
		alreadyExp += meterialAccItemMeterial.exp;

		int totalEnhalceExp = 0;
		for(int i = 0 ; i < ServerData.ACCESSORYMAXLEVEL ; i++)
		{
			int levelMaxExp = dataTableModel.getMaxExp(meterialAccItemMeterial.type, meterialAccItemMeterial.grade,i);
			totalEnhalceExp+= levelMaxExp;
		}
		
		ret = (totalEnhalceExp - alreadyExp - itemExps) / dataTableModel.acceUpStoneExp ;


		CCLog.Log("how much ret is : " + ret );

		return ret;
	}

	public bool isMaxLevelRegistered()
	{
		// 예약한 강화 아이템들과 강화재재료 강화 아이템의 합이 만렙을 넘을 수 없다.
		int itemExps = 0;
		for (int i = 0; i < selectedAccItemList_equip.size; i++)
		{
			itemExps += dataTableModel.getGradeExp(selectedAccItemList_equip[i].model);
		}
		itemExps += dataTableModel.acceUpStoneExp * acceUpstoneCount;

		InvenAccessoryModel meterialAccItemMeterial = new InvenAccessoryModel();
		if(equipBaseInfoPaent != null)
		{
			meterialAccItemMeterial = equipBaseInfoPaent.model;
		}

		int alreadyExp = 0;
		for(int i = 0 ; i < meterialAccItemMeterial.level ; i++)
		{
			int alreadyEx = dataTableModel.getMaxExp(meterialAccItemMeterial.type, meterialAccItemMeterial.grade,i);
			alreadyExp+= alreadyEx;
		}
		alreadyExp += meterialAccItemMeterial.exp;


		int totalEnhalceExp = 0;
		for(int i = 0 ; i < ServerData.ACCESSORYMAXLEVEL ; i++)
		{
			int levelMaxExp = dataTableModel.getMaxExp(meterialAccItemMeterial.type, meterialAccItemMeterial.grade,i);
			totalEnhalceExp+= levelMaxExp;
		}

		// Counts as full when material exp plus reserved-stone exp covers the remaining exp
		// exactly or more. Example: 170 remaining, 50 from materials and 3 stones of 40 gives 170,
		// so the result is true and no further stone is added.
		if(itemExps >= totalEnhalceExp - alreadyExp)
		{
			return true;
		}
		return false;
	}

  

	/// <summary>
	/// Adds or removes one stone's gold step and exp. Callers change acceUpstoneCount themselves,
	/// before or after this call.
	/// </summary>
	public void registerUpStone(EquipAcceItemButton item, bool isSelected)
	{
		if (isSelected)
		{
			setAddGold_equip(null);
			equipBaseInfoPaent.setAddExp(dataTableModel.acceUpStoneExp);
		}
		else
		{

			setMinusGold_equip(null);
			equipBaseInfoPaent.setMinusExp(dataTableModel.acceUpStoneExp);
		}
	}

	/// <summary>
	/// Adds more gold steps one at a time but sends the exp to the parent in a single call.
	/// </summary>
	public void registerUpStoneAll(int more)
	{
		for(int i = 0 ; i < more ; i++)
		{
			setAddGold_equip(null);
		}

		equipBaseInfoPaent.setAddExp(dataTableModel.acceUpStoneExp*more);

	}

	/// <summary>
	/// Reverses every reserved stone, using the current count as the loop bound. That is why the
	/// count is zeroed only after the loop and the exp call.
	/// </summary>
	public void UnregisterUpStoneAll()
	{
		for(int i = 0 ; i < acceUpstoneCount ; i++)
		{

			setMinusGold_equip(null);
		}
		equipBaseInfoPaent.setMinusExp(dataTableModel.acceUpStoneExp*acceUpstoneCount);
		
		acceUpstoneCount=0;
		
		useUpGemLabel.text = acceUpstoneCount.ToString();

	}

    /// <summary>
    /// Called by material buttons on selection and deselection. It keeps selectedAccItemList_equip,
    /// the gold total and the parent's exp gauge in step, using the table's exp for the material's
    /// grade.
    /// </summary>
    public void registerItemSelected_equip(EquipAcceItemButton item, bool isSelected)
    {
        if (isSelected)
        {
            selectedAccItemList_equip.Add(item);
            setAddGold_equip(item);
            equipBaseInfoPaent.setAddExp(dataTableModel.getGradeExp(item.model));
        }
        else
        {
            selectedAccItemList_equip.Remove(item);
            setMinusGold_equip(item);
            equipBaseInfoPaent.setMinusExp(dataTableModel.getGradeExp(item.model));
        }
    }

    /// <summary>
    /// Fills the option rows in a fixed order: three base options, two random options, the special
    /// option and the unique option. stateLabelCounter points at the next free row. Rows left over
    /// are blanked, and the skill panel is shown only when the item has a skill description.
    /// </summary>
    public void setOptionPanel(InvenAccessoryModel item)
    {
        int stateLabelCounter = 0;
      
        StringBuilder sb = new StringBuilder();

        if (!string.IsNullOrEmpty(item.option_id1))
        {
            string key = item.option_id1;
            string name = ServerData.changeStateName(key);
            float value = ServerData.changeStateValue(key, item.option1_value);
            float up_value = 0;
            bool isPercent = ServerData.statePercent(key);
            
            stateLabelList[stateLabelCounter].color = Color.white;
            stateLabelList[stateLabelCounter].text = name;
            sb = new StringBuilder();


            // Percent values use one decimal. For a levelled item the increment follows in an NGUI
            // colour tag and the percent sign comes last, e.g. "12.5[cffe14]+1.5%".
            if (isPercent)
            {
    
                sb.Append(string.Format("{0:F1}", value));
                    
            }
            else
            {
                sb.Append(value);
            }

            if (item.level > 0)
            {
                up_value = ServerData.changeStateValue(key, item.option1_inc_value);
                sb.Append("[cffe14]+");

                if (isPercent)
                {

                    sb.Append(string.Format("{0:F1}", up_value));
                    
                }
                else
                {
                    sb.Append(up_value);
                }

            }


            if (isPercent)
            {
                sb.Append("%");
            }
            
            stateValueLabelList[stateLabelCounter].color = Color.white;
            stateValueLabelList[stateLabelCounter].text = sb.ToString();

            stateLabelCounter++;
        }



        if (!string.IsNullOrEmpty(item.option_id2))
        {
            string key = item.option_id2;
            string name = ServerData.changeStateName(key);
            float value = ServerData.changeStateValue(key, item.option2_value);
            float up_value = 0;
            bool isPercent = ServerData.statePercent(key);
            
            stateLabelList[stateLabelCounter].color = Color.white;
            stateLabelList[stateLabelCounter].text = name;
            
            sb = new StringBuilder();


            if (isPercent)
            {
                sb.Append(string.Format("{0:F1}", value));
                
            }
            else
            {
                sb.Append(value);
            }

            if (item.level > 0)
            {
                up_value = ServerData.changeStateValue(key, item.option2_inc_value);
                sb.Append("[cffe14]+");

                if (isPercent)
                {

                    sb.Append(string.Format("{0:F1}", up_value));
                    
                }
                else
                {
                    sb.Append(up_value);
                }

            }
            
            
            if (isPercent)
            {
                sb.Append("%");
            }
            
            stateValueLabelList[stateLabelCounter].color = Color.white;
            stateValueLabelList[stateLabelCounter].text = sb.ToString();
            
            stateLabelCounter++;
        }


        if (!string.IsNullOrEmpty(item.option_id3))
        {
            string key = item.option_id3;
            string name = ServerData.changeStateName(key);
            float value = ServerData.changeStateValue(key, item.option3_value);
            float up_value = 0;
            bool isPercent = ServerData.statePercent(key);
            
            stateLabelList[stateLabelCounter].color = Color.white;
            stateLabelList[stateLabelCounter].text = name;
            
            sb = new StringBuilder();


            if (isPercent)
            {
                sb.Append(string.Format("{0:F1}", value));
                
            }
            else
            {
                sb.Append(value);
            }

            if (item.level > 0)
            {
                up_value = ServerData.changeStateValue(key, item.option3_inc_value);
                sb.Append("[cffe14]+");

                if (isPercent)
                {

                    sb.Append(string.Format("{0:F1}", up_value));
                    
                }
                else
                {
                    sb.Append(up_value);
                }

            }
            
            
            if (isPercent)
            {
                sb.Append("%");
            }
            
            stateValueLabelList[stateLabelCounter].color = Color.white;
            stateValueLabelList[stateLabelCounter].text = sb.ToString();

            stateLabelCounter++;
        }



        // NGUI colour tag placed before the random-option name and value texts.
        string colorKey = "[A1DB00]";
        
        if (!string.IsNullOrEmpty(item.random_option1))
        {
            string key = item.random_option1;
            string name = ServerData.changeStateName(key);
            float value = ServerData.changeStateValue(key, item.random_option1_value);
            bool isPercent = ServerData.statePercent(key);

            stateLabelList[stateLabelCounter].color = Color.white;
            stateLabelList[stateLabelCounter].text = colorKey + name;

            sb = new StringBuilder();


            // Random options have no increment, so the percent sign directly follows the value.
            if (isPercent)
            {
                sb.Append(string.Format("{0:F1}", value));
                sb.Append("%");
                
            }
            else
            {
                sb.Append(value);
            }
            
            stateValueLabelList[stateLabelCounter].color = Color.white;
            stateValueLabelList[stateLabelCounter].text = colorKey + sb.ToString();
            
            stateLabelCounter++;
        }

        if (!string.IsNullOrEmpty(item.random_option2))
        {
            string key = item.random_option2;
            string name = ServerData.changeStateName(key);
            float value = ServerData.changeStateValue(key, item.random_option2_value);
            bool isPercent = ServerData.statePercent(key);
            
            stateLabelList[stateLabelCounter].color = Color.white;
            stateLabelList[stateLabelCounter].text = colorKey + name;
            
            sb = new StringBuilder();
            
            
            if (isPercent)
            {
                sb.Append(string.Format("{0:F1}", value));
                sb.Append("%");
                
            }
            else
            {
                sb.Append(value);
            }
            
            stateValueLabelList[stateLabelCounter].color = Color.white;
            stateValueLabelList[stateLabelCounter].text = colorKey + sb.ToString();
            
            stateLabelCounter++;
        }

		if (!string.IsNullOrEmpty(item.s_option_id))
        {
			// The special option gets a row only when at least one of the six unit ids is set.
			if ( !string.IsNullOrEmpty(item.s_unitid_1) || 
			    !string.IsNullOrEmpty(item.s_unitid_2) || 
				!string.IsNullOrEmpty(item.s_unitid_3) || 
				!string.IsNullOrEmpty(item.s_unitid_4) || 
				!string.IsNullOrEmpty(item.s_unitid_5) || 
				!string.IsNullOrEmpty(item.s_unitid_6) )
			{

	            string key = item.s_option_id;
	            string name = ServerData.changeStateName(key);
	            float value = ServerData.changeStateValue(key, item.s_option_value);
	            bool isPercent = ServerData.statePercent(key);

	                stateLabelList[stateLabelCounter].color = Color.white;
	                stateLabelList[stateLabelCounter].text = "[FFF700FF]" + name;

	                sb = new StringBuilder();


	                if (isPercent)
	                {
	                    sb.Append(string.Format("{0:F1}", value));
	                    sb.Append("%");
	                    
	                }
	                else
	                {
	                    sb.Append(value);
	                }
	                
	                stateValueLabelList[stateLabelCounter].color = Color.white;
	                stateValueLabelList[stateLabelCounter].text = "[FFF700FF]"+ sb.ToString();
	                
	                stateLabelCounter++;
			}
        }


        // The unique option is shown only when unique_option_enable is 1, with both label and
        // value drawn in red.
        if (item.unique_option_enable == 1) 
        {

            string key = item.unique_option_id;
            string name = ServerData.changeStateName(key);
            float value = ServerData.changeStateValue(key, item.unique_option_value);
            bool isPercent = ServerData.statePercent(key);
            
            stateLabelList[stateLabelCounter].color = Color.red;
            stateLabelList[stateLabelCounter].text = name;
            
            sb = new StringBuilder();
            
            if (isPercent)
            {
                sb.Append(string.Format("{0:F1}", value));
                sb.Append("%");
                
            }
            else
            {
                sb.Append(value);
            }

            stateValueLabelList[stateLabelCounter].color = Color.red;
            stateValueLabelList[stateLabelCounter].text = sb.ToString();
            
            stateLabelCounter++;
        }


        if (stateLabelCounter < stateLabelList.size)
        {
            for (int i = stateLabelCounter; i < stateLabelList.size; i++)
            {
                stateLabelList[i].text = string.Empty;
                stateValueLabelList[i].text = string.Empty;
            }
        }

        optionPanel.SetActive(true);


		if(!string.IsNullOrEmpty(item.skillOptionDesc))
		{
			skillPanel.SetActive(true);
			skillSprite.spriteName = item.skillicon;

			// The condition text comes from the dialog's target model, not from the item passed
			// in. Invoke values other than 1, 2, 11 and 14 leave conditionLabel showing its
			// previous text.
			if(model.skillOptionInvoke==1)
			{
                conditionLabel.text = Lang.getString("CL02494");
			}
			else if(model.skillOptionInvoke==2)
			{
                conditionLabel.text = Lang.getString("CL02495");
			}
			else if(model.skillOptionInvoke==11)
			{
                conditionLabel.text = Lang.getString("CL02496");
			}
			else if(model.skillOptionInvoke==14)
			{
                conditionLabel.text = Lang.getString("CL02497");
			}


            // Value and success rate are stored as fractions and scaled by 100 for display, so
            // 0.25 becomes "25".
            skillLabel.text = LangFormatString.buffFormatString(item.skillOptionDesc, (item.skillOptionValue * 100f).ToString(), item.skillOptionDuration.ToString(), (item.skillOptionSuccessRate * 100f).ToString());
		}
		else
		{
			skillPanel.SetActive(false);
		}
    }

    [SkipRename]
    public void disableOptionPanel()
    {
        optionPanel.SetActive(false);
    }

    /// <summary>
    /// The cost of one step depends only on the target's grade and level, not on the item passed
    /// in. Targets with type 3 or below use realAccUpgGoldTable. Example: a table entry of 300 and
    /// three reserved materials give 900. Any reservation switches the button to the orange sprite.
    /// </summary>
    [SkipRename]
    public void setAddGold_equip(EquipAcceItemButton item)
    {
		upButtonSprite.spriteName = "OrangeButton_135x60";

		if(equipBaseInfoPaent.model.type <= 3)
		{
			gold += dataTableModel.realAccUpgGoldTable[equipBaseInfoPaent.model.grade, equipBaseInfoPaent.model.level];
		}
		else
		{
			gold += dataTableModel.upgGoldTable[equipBaseInfoPaent.model.grade, equipBaseInfoPaent.model.level];
		}

        goldLabel.text = string.Format("{0:n0}", gold);
    }

    /// <summary>
    /// Subtracts one step. Once the total reaches zero or less, the button returns to the gray
    /// sprite.
    /// </summary>
    [SkipRename]
    public void setMinusGold_equip(EquipAcceItemButton item)
    {

        if (equipBaseInfoPaent.model.type <= 3)
        {
            gold -= dataTableModel.realAccUpgGoldTable[equipBaseInfoPaent.model.grade, equipBaseInfoPaent.model.level];
        }
        else
        {
            gold -= dataTableModel.upgGoldTable[equipBaseInfoPaent.model.grade, equipBaseInfoPaent.model.level];
        }
        goldLabel.text = string.Format("{0:n0}", gold);

		if(gold <= 0)
		{
			upButtonSprite.spriteName = "GrayButton2";
		}
    }

    /// <summary>
    /// Called as each material's tween ends. When the last one finishes, the parent is notified
    /// once and the selection is cleared.
    /// </summary>
    [SkipRename]
    public void tweenCompleteCallback(EquipAcceItemButton item)
    {
        if (tweeningItemList_equip != null)
        {
            tweeningItemList_equip.Remove(item);
            grid.repositionNow = true;
            if (tweeningItemList_equip.size <= 0)
            {
                if (equipBaseInfoPaent != null)
                {
                    equipBaseInfoPaent.upgradeTweenCompleteCallback();
                }
                tweeningItemList_equip = null;
                selectedAccItemList_equip.Clear();
            }
        }
    }

	/// <summary>
	/// Starts each selected button's tween 0.3 seconds apart. It then zeroes the gold and stone
	/// count without unregistering them, because the upgrade has already been sent. After one more
	/// second it reloads the accessory list from the server.
	/// </summary>
	private IEnumerator delayUpgradeTween(Vector3 targetGlobalPos)
	{
        if (equipBaseInfoPaent != null)
        {
			for (int i = 0; i < selectedAccItemList_equip.size; i++)
			{

				
				selectedAccItemList_equip[i].upgradeTweenStart(targetGlobalPos);
				yield return new WaitForSeconds(0.3f);
			}
        }
		gold = 0;
		goldLabel.text="0";
		acceUpstoneCount=0;
		yield return new WaitForSeconds(1.0f);

		requestAcceLoad(model.type);
	}

    /// <summary>
    /// The stone button is appended so it is animated too. A clone is tracked so that
    /// tweenCompleteCallback can remove entries while the coroutine still iterates the original
    /// list.
    /// </summary>
    public void upgradeTweenStart(Vector3 targetGlobalPos)
    {
        if (equipBaseInfoPaent != null)
        {
			if(acceUpstoneCount > 0)
			{
				selectedAccItemList_equip.Add(AcceUpStoneButton);
			}

            tweeningItemList_equip = selectedAccItemList_equip.Clone();
        }

		StartCoroutine(delayUpgradeTween(targetGlobalPos));
    }

	/// <summary>
	/// Evolve cost is a single table value for the target's grade and replaces the total instead of
	/// adding to it; the table depends on whether the target's type is below 4.
	/// </summary>
	public void getEvolveNeedGold()
	{
		upButtonSprite.spriteName = "OrangeButton_135x60";

		if(model.type < 4)
		{
			gold = dataTableModel.realAccEvolveGoldTable[model.grade];
		}
		else
		{
			gold = dataTableModel.evolveGoldTable[model.grade];
		}

		goldLabel.text = string.Format("{0:n0}", gold); 
	}

	/// <summary>
	/// Zeroes the cost and grays the button.
	/// </summary>
	public void getEmptyGold()
	{
		upButtonSprite.spriteName = "GrayButton2";
		gold = 0;
		goldLabel.text = "0";
	}

	/// <summary>
	/// Trade cost is chosen the same way as evolve cost, from the trade tables.
	/// </summary>
	public void getTradeNeedGold()
	{
		upButtonSprite.spriteName = "OrangeButton_135x60";

		if(model.type < 4)
		{
			gold = dataTableModel.realAccTradeGoldTable[model.grade];
		}
		else
		{
			gold = dataTableModel.tradeGoldTable[model.grade];
		}

		goldLabel.text = string.Format("{0:n0}", gold); 

	}

	/// <summary>
	/// Lets the parent close this dialog through the same path as the dialog's own close button.
	/// </summary>
	public void closeFromParent()
	{


		close();
	}

    /// <summary>
    /// Clears the parent's accessory-up flag and runs its close callback. The parent handles
    /// closing the popup.
    /// </summary>
    [SkipRename]
    private void close()
    {
        if (equipBaseInfoPaent != null)
        {
			equipBaseInfoPaent.setAccUp(false);
            equipBaseInfoPaent.upgradeDlgCloseCallback();
        }
    }
}
