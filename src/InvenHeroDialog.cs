/*
 * Shows the player's heroes in a scrolling NGUI grid that can be filtered by role tab and by a
 * type filter, and sorted by grade or level. Start calls firstLoad, which sends a "load" request.
 * ServerConnect receives the reply, fills the ServerData inventories, the team id arrays and the
 * cost and experience tables, and merges and sorts the hero list. setUnitList then filters that
 * list and setGridItem builds the buttons. ServerConnect is the single reply handler for every
 * request sent here, and it reports trade, evolve and transcend outcomes through evolveID. When
 * the GameObject has any other name than the normal clone name, the component runs in sell mode:
 * it hides locked and content-assigned heroes, tracks the chosen heroes and their total price, and
 * sends them in one bulk sell.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using EVNEREN;

/// <summary>
/// Awake finds every child by a fixed path, so the prefab hierarchy must contain all the named
/// children or Awake throws before any other setup runs.
/// </summary>
public class InvenHeroDialog : MonoBehaviour
{
	/// <summary>
	/// Server ids of teams whose content_name is "STAGE", stored at the same index as in teamlist.
	/// Indexes that belong to other teams stay 0.
	/// </summary>
	private long[] myTeamServerIdArray;
	/// <summary>
	/// Server ids of teams whose content_name is anything other than "STAGE", aligned with teamlist
	/// the same way; the STAGE indexes stay 0.
	/// </summary>
	private long[] myMineServerIdArray;
	public JArray teamlist;
	private Transform unitPanelTrans;
	private Transform buttonPanelTrans;
	private UIPanel unitPanel;
	private Transform ScrollCameraTrans;
	private CameraDragSet cameraDragSet;
	private GameObject viewDragObj;
	private GameObject allButtonObj;
	private GameObject longButtonObj;
	private GameObject shortButtonObj;
	private GameObject supportButtonObj;
	private GameObject tankerButtonObj;
	private GameObject mageButtonObj;
	private UILabel allButtonLabel;
	private UILabel longButtonLabel;
	private UILabel shortButtonLabel;
	private UILabel supportButtonLabel;
	private UILabel tankerButtonLabel;
	private UILabel mageButtonLabel;
	private UISprite bgImg;
	private GameObject gridItem;
	private Transform cameraTransPos;
	/// <summary>
	/// Index into invenUnitItemList of the hero that is currently open. nextClicked and
	/// previousClicked step from it.
	/// </summary>
	private int selectNum;
	private UnitEvolveDialog evolveDialog;
	private UnitTradeDialog tradeDialog;
	private UnitTranscendanceDialog transcendanceDialog;
	private UILabel countLabel;
	/// <summary>
	/// Number of heroes shown as the left side of "current / max". deleteUnitItem lowers it by one
	/// for each removed button.
	/// </summary>
	private int currentUnitCount;
	private int maxUnitCount;
	/// <summary>
	/// Cash price of the next slot expansion. invenadd compares it with ServerData.cash, and the
	/// invenadd reply refreshes it.
	/// </summary>
	private int expandPrice;
	/// <summary>
	/// The merged "list" plus "list2" from the last load reply. In sell mode it holds only the
	/// entries whose "contents" is empty.
	/// </summary>
	private JArray unitList;
	/// <summary>
	/// False until the first grid build finishes. The first build fades the whole dialog in; later
	/// builds only tween the list panel's alpha.
	/// </summary>
	private bool isFirstLoaded;
	/// <summary>
	/// Blocks a second team or sell transition once the slide-out has started. It is never reset
	/// because the dialog destroys itself afterwards.
	/// </summary>
	private bool isTeamClicked;
	private UILabel sortTypeChangeLebel;
	private GameObject typeAddPanel;
	private UISprite sortTypeSprite;
	/// <summary>
	/// Set when a tutorial step's required hero is found. sortAllUnits and setUnitList use it to
	/// choose between nextTutorial and deleteTutorialFunc.
	/// </summary>
	private bool tutorialCondition;
	private GameObject tempCurrentGridObj;
	/// <summary>
	/// The filtered view of sortedList for the current tab and type filter, in sorted order.
	/// setGridItem builds one button per entry.
	/// </summary>
	public JArray allunitJtokenList = new JArray();
	/// <summary>
	/// Indexed [grade, level] and filled from keys named "grade_level". The fill loops run up to
	/// ACCESSORYMAXGRADE and ACCESSORYMAXLEVEL inclusive, so those must stay at most 6 and 5 to fit
	/// this 7 by 6 array.
	/// </summary>
	public int[,] acceExpTable = new int[7, 6];
	public int[,] realAcceExpTable = new int[7, 6];
	/// <summary>
	/// Colour of the selected tab label, RGB 246, 207, 100 scaled to 0..1. The other labels use
	/// enableColor (white).
	/// </summary>
	private Color activeColor = new Color(246.0f / 255, 207.0f / 255, 100.0f / 255);
	private Color enableColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Visibility to give the drag view when the next load reply arrives. requestUnitLoad sets it,
	/// and the load reply applies it and then sets it back to true.
	/// </summary>
	private bool viewDragActive = true;
	/// <summary>
	/// True from requestTrade until its reply, so a second trade cannot be sent while one is
	/// pending.
	/// </summary>
	private bool isTrade;
	/// <summary>
	/// True from requestUnitTranscendance until its reply, with the same purpose as isTrade.
	/// </summary>
	private bool isTranScend;
	/// <summary>
	/// Server ids of the heroes chosen for sale. OnClickSellHero builds it and sellMultiExe sends
	/// it, so it must be filled before sellMultiExe runs.
	/// </summary>
	private JArray heroCommonArr;
	/// <summary>
	/// Chosen sell heroes keyed by the string form of their "id". Null in normal mode, because only
	/// initSellInfo creates it.
	/// </summary>
	public Dictionary<string, JToken> sellTempHerosDic;
	/// <summary>
	/// The same selection as UnitCommonModel objects. It drives the confirmation checks, the id
	/// list that is sent, and the button removal after a sale.
	/// </summary>
	public Dictionary<string, UnitCommonModel> sellUnitDic;
	private GameObject goldLabel;
	/// <summary>
	/// Running total of the chosen heroes' sell price shown in the gold label. It is set to 0 after
	/// a sale and whenever the selection is cleared.
	/// </summary>
	private int tempSellMoney;

	/// <summary>
	/// Set to 5 in Awake.
	/// </summary>
	public int unitMaxGrade {
		get;
		set;
	}

	public int unitMaxEnchantLevel {
		get;
		set;
	}

	/// <summary>
	/// The full hero list after sorting and any tutorial reordering. It stays null until the first
	/// load reply, and firstLoad uses that null to decide whether to request from the server.
	/// </summary>
	public JArray sortedList {
		get;
		set;
	}
	public InvenHeroDialog.TABTYPE currentTabUnitType {
		get;
		set;
	}

	public InvenHeroDialog.UNITTYPE currentSortUnitType {
		get;
		set;
	}

	/// <summary>
	/// Filled with int.Parse even though the array holds longs, so each server value must fit in
	/// the int range or the load handler throws.
	/// </summary>
	public long[] goldTable {
		get;
		set;
	}

	public long[] enchantGoldTable1 {
		get;
		set;
	}

	public long[] enchantGoldTable2 {
		get;
		set;
	}

	public long[] enchantGoldTable3 {
		get;
		set;
	}

	public long[] enchantGoldTable4 {
		get;
		set;
	}

	public long[] enchantGoldTable5 {
		get;
		set;
	}

	public long[] enchantGoldTable6 {
		get;
		set;
	}

	public int[] sellGoldTable {
		get;
		set;
	}

	public int[] evolveMedalTable {
		get;
		set;
	}

	public int[] evolveGoldTable {
		get;
		set;
	}

	public int[] reTradeRubyTale {
		get;
		set;
	}

	public int[] tradeGoldTable {
		get;
		set;
	}

	public int[] levelupExpTable {
		get;
		set;
	}

	public int[] speciallevelupExpTable {
		get;
		set;
	}

	public int[] makeNeedCount {
		get;
		set;
	}

	public int unitLimitPrice {
		get;
		set;
	}

	/// <summary>
	/// Result channel for trade, evolve and transcend. The request methods set it to null, a
	/// success reply sets it to the returned unit id, and a failure sets it to "fail". A successful
	/// transcendance leaves it null.
	/// </summary>
	public string evolveID {
		get;
		set;
	}

	public int[] unitTranscendanceGoldTable {
		get;
		set;
	}
	/// <summary>
	/// Copied from invenUnitItemList.Count in repositionGrid. The next and previous stepping stops
	/// at index maxItemCount - 1.
	/// </summary>
	public int maxItemCount {
		get;
		set;
	}
	/// <summary>
	/// The live hero buttons in display order. Their GameObject names carry the same index
	/// zero-padded, which keeps the alphabetic table in list order.
	/// </summary>
	public List<InvenUnitItemButton> invenUnitItemList {
		get;
		set;
	}

	/// <summary>
	/// True while a slide tween from nextClicked or previousClicked is running. destroyTargetObj
	/// clears it when the tween completes.
	/// </summary>
	public bool isNextMove {
		get;
		set;
	}

	void Awake()
    {
		// This result is replaced further down by the same UnitPanel lookup.
		unitPanelTrans = transform.FindChild ("UnitPanel").transform;
		buttonPanelTrans = transform.FindChild ("ButtonPanel");
		Transform tapButtonTrans = transform.FindChild ("TapButton").FindChild ("_ButtonBG");
		bgImg = transform.FindChild ("TapButton").FindChild ("bg").GetComponent<UISprite> ();
		allButtonObj = tapButtonTrans.FindChild ("AllButton").gameObject;
		longButtonObj = tapButtonTrans.FindChild ("LongButton").gameObject;
		shortButtonObj = tapButtonTrans.FindChild ("ShortButton").gameObject;
		supportButtonObj = tapButtonTrans.FindChild ("SupportButton").gameObject;
		tankerButtonObj = tapButtonTrans.FindChild ("TankerButton").gameObject;
		mageButtonObj = tapButtonTrans.FindChild ("MageButton").gameObject;

		Transform tapButtonLabelTrans = transform.FindChild ("TapButton").FindChild ("_ButtonLabel");
		allButtonLabel = tapButtonLabelTrans.transform.FindChild ("All").GetComponent<UILabel> ();
		longButtonLabel = tapButtonLabelTrans.transform.FindChild ("Long").GetComponent<UILabel> ();
		shortButtonLabel = tapButtonLabelTrans.transform.FindChild ("Short").GetComponent<UILabel> ();
		supportButtonLabel = tapButtonLabelTrans.transform.FindChild ("Support").GetComponent<UILabel> ();
		tankerButtonLabel = tapButtonLabelTrans.transform.FindChild ("Tanker").GetComponent<UILabel> ();
		mageButtonLabel = tapButtonLabelTrans.transform.FindChild ("Mage").GetComponent<UILabel> ();

		Transform labelPanel = transform.FindChild ("LabelPanel");
		countLabel = labelPanel.FindChild ("countLabel").GetComponent<UILabel> ();

		allButtonLabel.text = Lang.getString ("CL00228");
		longButtonLabel.text = Lang.getString ("CL00225");
		shortButtonLabel.text = Lang.getString ("CL00226");
		supportButtonLabel.text = Lang.getString ("CL00227");
		tankerButtonLabel.text = Lang.getString ("CL00229");
		mageButtonLabel.text = Lang.getString ("CL00235");

		unitPanelTrans = transform.FindChild ("UnitPanel");
		ScrollCameraTrans = unitPanelTrans.FindChild ("ScrollCameraButton");

		viewDragObj = transform.FindChild ("ViewDrag").gameObject;
		// The drag prefab is instantiated under ViewDrag, and the drag set is bound to the scroll
		// camera child of UnitPanel.
		GameObject dragSet = NGUITools.AddChild (viewDragObj, ResourceFactory.Load ("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
		cameraDragSet = dragSet.GetComponent<CameraDragSet> ();
		cameraDragSet.Setting (ScrollCameraTrans);
		// Buttons are named like "009InvenUnitItemButton" and "010InvenUnitItemButton". Alphabetic
		// sorting therefore matches list order, which plain numbers would not (for example, "10"
		// sorts before "9").
		cameraDragSet.panelObj.GetComponent<UITable> ().sorting = UITable.Sorting.Alphabetic;

		sortTypeChangeLebel = transform.FindChild ("ButtonPanel").FindChild ("GradeSortButton").FindChild ("shEnableLabel").GetComponent<UILabel> ();
		sortTypeChangeLebel.text = Lang.getString ("CL01898");
		typeAddPanel = transform.FindChild ("ButtonPanel/TypeButton/AddPanel").gameObject;
		sortTypeSprite = transform.FindChild ("ButtonPanel/TypeButton/TypeIcon").GetComponent<UISprite> ();

		// Default sort is grade, descending. The load reply reads CurrentSortType to choose the
		// sort mode.
		CurrentSortType = eSortType.Grade;
		CurrentSortUPDwon = eSortUpDown.DESC;

		currentTabUnitType = TABTYPE.ALL;
		currentSortUnitType = UNITTYPE.ALL;

        // Must run before initSellInfo, which only sets up the sell state when currentDialogType
        // is already SELL.
        initInterfaceType();
		initSellInfo ();
        
		ServerData.newUnit = false;
		unitMaxGrade = 5;
		// unitMaxEnchantLevel is copied from the ServerData constant. evolveID starts null,
		// meaning no result yet.
		unitMaxEnchantLevel = ServerData.UNITENCHANTMAX;
		evolveID = null;
		// The loaded object is discarded here; setGridItem loads the same path again when it
		// builds buttons.
		ResourceFactory.Load ("prefabs/InvenHero/InvenUnitItemButton");
	}

    /// <summary>
    /// NORMAL is the browsing dialog. SELL is the multi-select sale dialog, which filters out
    /// locked and content-assigned heroes.
    /// </summary>
    enum DIALOGTYPE
    {
        NORMAL,
        SELL,
    }
    DIALOGTYPE currentDialogType;

    /// <summary>
    /// Unity names an instantiated prefab copy with a "(Clone)" suffix. Only an object named
    /// exactly "InvenHeroDialog(Clone)" is NORMAL; any other name, including a renamed copy, gets
    /// SELL.
    /// </summary>
    void initInterfaceType()
    {
        if (this.gameObject.name.Equals("InvenHeroDialog(Clone)"))
        {
            currentDialogType = DIALOGTYPE.NORMAL;
        }
        else
        {
            currentDialogType = DIALOGTYPE.SELL;
        }
    }

	/// <summary>
	/// Rebuilds the grid from the current sortedList without sorting it again.
	/// </summary>
	[SkipRename]
	private void tutorialCheck()
	{
		setUnitList ();
	}


	public bool getViewDragActiveSelf() {
		return viewDragObj.activeSelf;
	}

    /// <summary>
    /// The two unit dialog prefabs are preloaded here and released in OnDestroy. The Tapjoy
    /// placement is shown only when Tapjoy is on and the player level is above 3.
    /// </summary>
    void Start()
    {
		ResourceFactory.preLoadAsync("prefabs/UnitDialog/unitDialog");
		ResourceFactory.preLoadAsync("prefabs/UnitDialog/EquipPanel");

		firstLoad ();
		ServerData.setCharacterInfoPanel (true);
		ServerData.addInterfaceFunc(this.gameObject);
		if(ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement("EnterHeroList");
		}
    }

	/// <summary>
	/// Releases the two assets preloaded in Start, then forces a garbage collection.
	/// </summary>
	void OnDestroy() {

		ResourceFactory.unloadPreloadedAsset ("prefabs/UnitDialog/unitDialog");
		ResourceFactory.unloadPreloadedAsset ("prefabs/UnitDialog/EquipPanel");

		System.GC.Collect ();
	}
    
	/// <summary>
	/// Writes text such as "12 / 40" using the cached counts.
	/// </summary>
	private void setUnitCountLabel() {
		countLabel.text = currentUnitCount + " / " +  maxUnitCount;
	}

	/// <summary>
	/// The same "current / max" text as the label, for callers outside this class.
	/// </summary>
	public string getInvenCountString() {
		return currentUnitCount + " / " +  maxUnitCount;
	}

	/// <summary>
	/// Single callback for every request sent from this class; each request passes the name
	/// "ServerConnect" to HttpRequest. The reply is parsed once and dispatched on its "command"
	/// value, and a command with no matching case does nothing.
	/// </summary>
	[SkipRename]
	public void ServerConnect(string text) {

        ServerData.ServerLoadingDelete ();
		string command;
		JToken model = JsonConvert.DeserializeObject<JToken> (text);
		command = model.Value<string> ("command");
		switch (command) {
		case "load":
			// Applies the visibility requested in requestUnitLoad, then sets the flag back to true
			// so the next load shows the view unless told otherwise.
			viewDragObj.SetActive(viewDragActive);
			viewDragActive = true;

			ServerData.ServerLoadingDelete();
			ServerData.grindDiscountRate = model.Value<float>("grinddiscount");
			JArray itemList = model.Value<JArray>("itemlist");


			currentUnitCount = model.Value<int>("unitCount");
			maxUnitCount = model.Value<int>("maxUnitCount");
			expandPrice = model.Value<int>("expandPrice");
			unitLimitPrice = model.Value<int>("unitLimitPrice");
			setUnitCountLabel();

			//=======Item
			ServerData.myInvenHash = new Hashtable();
			for(int i = 0 ; i < itemList.Count ; i++) {
				InvenItemModel invenItemModel = new InvenItemModel(itemList[i]);
				ServerData.myInvenHash.Add(invenItemModel.itemid, invenItemModel);
			}

			//=======Acce
			JArray acceList = model.Value<JArray>("accelist");
			// Accessories are keyed by serverid, and a duplicate serverid throws in the same way.
			ServerData.myInvenAcceHash = new Hashtable();
			for(int i = 0 ; i < acceList.Count ; i++) {
				InvenAccessoryModel acceModel = new InvenAccessoryModel(acceList[i]);

				ServerData.myInvenAcceHash.Add(acceModel.serverid, acceModel);

			}
			
			//==== TeamList
			teamlist = model.Value<JArray>("teamlist");
			// Both arrays are as long as teamlist, and each index is filled in exactly one of
			// them. For teams [STAGE id 5, other id 9], the results are team [5, 0] and mine [0,
			// 9]. sortAllUnits passes both arrays to the sorter.
			myTeamServerIdArray = new long[teamlist.Count];
			myMineServerIdArray = new long[teamlist.Count];
			for (int i = 0; i < teamlist.Count; i++) {
				if(teamlist[i].Value<string>("content_name").CompareTo("STAGE") == 0) {
					myTeamServerIdArray[i] = teamlist[i].Value<long>("serverid");
				} else {
					myMineServerIdArray[i] = teamlist[i].Value<long>("serverid");
				}
			}
            
			//==== Price
			JArray goldList = model.Value<JArray>("goldtable");
			// Each cost table below is rebuilt at the length the server sends, so indexing code
			// elsewhere depends on the server's sizes.
			goldTable = new long[goldList.Count];
			for (int i = 0; i < goldList.Count; i++) {
				goldTable[i] = int.Parse(goldList[i].ToString());
			}

			//==== Price1
			JArray enchantGoldList = model.Value<JArray>("enchantgoldtable1");
			enchantGoldTable1 = new long[enchantGoldList.Count];
			for (int i = 0; i < enchantGoldList.Count; i++) {
				enchantGoldTable1[i] = long.Parse(enchantGoldList[i].ToString());
			}
			//==== Price2
			enchantGoldList = model.Value<JArray>("enchantgoldtable2");
			enchantGoldTable2 = new long[enchantGoldList.Count];
			for (int i = 0; i < enchantGoldList.Count; i++) {
				enchantGoldTable2[i] = long.Parse(enchantGoldList[i].ToString());
			}
			//====Price3
			enchantGoldList = model.Value<JArray>("enchantgoldtable3");
			enchantGoldTable3 = new long[enchantGoldList.Count];
			for (int i = 0; i < enchantGoldList.Count; i++) {
				enchantGoldTable3[i] = long.Parse(enchantGoldList[i].ToString());
			}
			//====Price4
			enchantGoldList = model.Value<JArray>("enchantgoldtable4");
			enchantGoldTable4 = new long[enchantGoldList.Count];
			for (int i = 0; i < enchantGoldList.Count; i++) {
				enchantGoldTable4[i] = long.Parse(enchantGoldList[i].ToString());
			}
			//====Price5
			enchantGoldList = model.Value<JArray>("enchantgoldtable5");
			enchantGoldTable5 = new long[enchantGoldList.Count];
			for (int i = 0; i < enchantGoldList.Count; i++) {
				enchantGoldTable5[i] = long.Parse(enchantGoldList[i].ToString());
			}
			//====Price6
			enchantGoldList = model.Value<JArray>("enchantgoldtable6");
			enchantGoldTable6 = new long[enchantGoldList.Count];
			for (int i = 0; i < enchantGoldList.Count; i++) {
				enchantGoldTable6[i] = long.Parse(enchantGoldList[i].ToString());
			}

			//==== Price
			JArray sellList = model.Value<JArray>("sellgoldtable");
			// The remaining tables are parsed with int.Parse, so their values must fit in an int.
			sellGoldTable = new int[sellList.Count];
			for (int i = 0; i < sellList.Count; i++) {
				sellGoldTable[i] = int.Parse(sellList[i].ToString());
			}
			
			//==== Price
			JArray evolveMedalList = model.Value<JArray>("evolveMedalTable");
			evolveMedalTable = new int[evolveMedalList.Count];
			for (int i = 0; i < evolveMedalList.Count; i++) {
				evolveMedalTable[i] = int.Parse(evolveMedalList[i].ToString());
			}
			
			//==== Price
			JArray evolveGoldList = model.Value<JArray>("evolveGoldList");
			evolveGoldTable = new int[evolveGoldList.Count];
			for (int i = 0; i < evolveGoldList.Count; i++) {
				evolveGoldTable[i] = int.Parse(evolveGoldList[i].ToString());
			}
			
			//==== Price
			JArray reTradeRubyList = model.Value<JArray>("reTradeRubyList");
			reTradeRubyTale = new int[reTradeRubyList.Count];
			for (int i = 0; i < reTradeRubyList.Count; i++) {
				reTradeRubyTale[i] = int.Parse(reTradeRubyList[i].ToString());
			}

			//==== Price
			JArray tradeGoldList = model.Value<JArray>("tradeGoldList");
			tradeGoldTable = new int[tradeGoldList.Count];
			for (int i = 0; i < tradeGoldList.Count; i++) {
				tradeGoldTable[i] = int.Parse(tradeGoldList[i].ToString());
			}

			//==== Price
			JArray tranList = model.Value<JArray>("transcendanceGoldList");
			unitTranscendanceGoldTable = new int[tranList.Count];
			for (int i = 0; i < tranList.Count; i++) {
				unitTranscendanceGoldTable[i] = int.Parse(tranList[i].ToString());
			}

			JArray levelupExpList = model.Value<JArray>("levelupExpList");
			levelupExpTable = new int[levelupExpList.Count];
			for (int i = 0; i < levelupExpList.Count; i++) {
				levelupExpTable[i] = int.Parse(levelupExpList[i].ToString());
			}

			JArray spcialLevelupExpList = model.Value<JArray>("speciallevelupExpList");
			speciallevelupExpTable = new int[spcialLevelupExpList.Count];
			for (int i = 0; i < spcialLevelupExpList.Count; i++) {
				speciallevelupExpTable[i] = int.Parse(spcialLevelupExpList[i].ToString());
			}

			JArray makeneedcount = model.Value<JArray>("makeneedcount");
			makeNeedCount = new int[makeneedcount.Count];
			for (int i = 0; i < makeneedcount.Count; i++) {
				makeNeedCount[i] = int.Parse(makeneedcount[i].ToString());
			}
			
			// Keys are built as "grade_level"; grade 2 and level 3 read "2_3". When the token is
			// absent, the table keeps the values it already had.
			JToken jsonToken = model.Value<JToken>("acceExpTable");
			for(int i = 0; i <= ServerData.ACCESSORYMAXGRADE; i++) {
				for(int j = 0; j <= ServerData.ACCESSORYMAXLEVEL; j++) {
					if(jsonToken != null) {
						acceExpTable[i, j] = jsonToken.Value<int>(i + "_" + j);
					}
				}
			}
			
			// Filled the same way as acceExpTable, from a separate server table.
			jsonToken = model.Value<JToken>("realAcceExpTable");
			for(int i = 0; i <= ServerData.ACCESSORYMAXGRADE; i++) {
				for(int j = 0; j <= ServerData.ACCESSORYMAXLEVEL; j++) {
					if(jsonToken != null) {
						realAcceExpTable[i, j] = jsonToken.Value<int>(i + "_" + j);
					}
				}
			}
			
			// "list2" entries are appended after "list", so the merged array holds both before
			// sorting.
			unitList = model.Value<JArray>("list");
			JArray unitList2 = model.Value<JArray>("list2");
			for (int i = 0; i < unitList2.Count; i++) {
				unitList.Add(unitList2[i]);
			}

            // In sell mode only heroes with a missing or empty "contents" value are kept. The
            // filtered array then replaces unitList.
            if (currentDialogType == DIALOGTYPE.SELL)
            {
                JArray tmpUnitList = new JArray();

                for (int i = 0; i < unitList.Count; i++)
                {
                    JToken unitModel = unitList[i];
                    string tmpContents = unitModel.Value<string>("contents");

                    if (string.IsNullOrEmpty(tmpContents))
                    {
                        tmpUnitList.Add(unitModel);
                    }
                }
                unitList.Clear();
                unitList = tmpUnitList;
            }

			// The sorter takes 1 for level order and 0 for grade order. Because this follows the
			// current sort choice, a reload keeps the order the player picked.
			if(CurrentSortType == eSortType.Level) {
				sortAllUnits (unitList, 1);
			}else {
				sortAllUnits (unitList, 0);
			}

			// setUnitList filters the sorted list and starts the grid coroutine; the tutorial
			// checks below then run against that state.
			setUnitList ();


			ServerData.playerSetting ();

			// Advances the tutorial when it is in the DEFEAT, EQUIPMENT or DEFEAT2 type, keyed by
			// this object's name.
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT) {
				ServerData.nextTutorial(this.gameObject.name);
			}else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT) {
				ServerData.nextTutorial(this.gameObject.name);
			}else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT2) {
				ServerData.nextTutorial(this.gameObject.name);
			}
			// A zero drag scale stops the list from scrolling, which keeps the tutorial target
			// button in place during steps T34 and T19.
			if(TutorialManager.tutorialmanager != null) {
				if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T34 || TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T19) {
					cameraDragSet.myDragCamera.scale = Vector2.zero;
				}
			}

			// Scrolling is also frozen at EQUIPMENT step 3 and while a DEFEAT or DEFEAT2 tutorial
			// is unfinished.
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT && TutorialManager.tutorialmanager.getCurrentStepInteger() == 3) {
				cameraDragSet.myDragCamera.scale = Vector2.zero;
			}
			else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT && !TutorialManager.tutorialmanager.getTutorialComplete()) {
				cameraDragSet.myDragCamera.scale = Vector2.zero;
			}
			else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT2 && !TutorialManager.tutorialmanager.getTutorialComplete()) {
				cameraDragSet.myDragCamera.scale = Vector2.zero;
			}
			break;
		// On success the new transcendance count and the level needed for the next one go to the
		// dialog stored by requestUnitTranscendance, and gold is refreshed.
		case "transcendance":
			ServerData.ServerLoadingDelete();
			if (model.Value<string> ("result").Equals ("success")) {

				int curTranscndance = model.Value<int> ("transcendance");
				int nextTranscendanceLevel = model.Value<int>("nextTranscedanceNeedLevel");
				transcendanceDialog.transcendanceStart (curTranscndance , nextTranscendanceLevel);
				ServerData.gold = model.Value<long> ("gold");
				ServerData.refreshGoldNCash ();
				JArray compleArr = model.Value<JArray> ("familycomple");
				if (compleArr != null) {
					MissionCompleteToastFactory.showFamillyMissionToast(compleArr);
				}

				if (ServerData.isTapjoyOn) {
					ServerData.myUnitCountLog = model.Value<int>("unitCount");
					string actionId = ServerData.level.ToString();
					JToken tapjoytoken = model.Value<JToken>("tapjoydata");
					string parameters = TapjoyUnityManager.getTranscendanceParameter(tapjoytoken);
					// The Tapjoy calls log one hero event and one gold event. The gold event's
					// action id combines the fixed label with the new transcendance count.
					TapjoyUnityManager.trackEvent("Hero", "초월", actionId, parameters, 0);

					//골드
					JToken tapjoygoldtoken = model.Value<JToken>("tapjoygolddata");
					actionId = "초월" + "_" + curTranscndance + "회";
					parameters = TapjoyUnityManager.getGoldParameter(tapjoygoldtoken);
					TapjoyUnityManager.trackEvent("Currency", "골드", actionId, parameters, 0);
				}
			} else {
				ServerData.showToast (model.Value<string> ("msg"), false);
				evolveID = "fail";
			}
			// Cleared whether the reply succeeded or failed, so a new transcendance can be sent.
			isTranScend = false;
			break;
        case "trade":
            ServerData.ServerLoadingDelete();
            if (model.Value<string>("result").Equals("success"))
            {

                // The returned unit id goes both into evolveID and to the trade dialog, along with
                // the returned server id.
                evolveID = model.Value<string>("unitid");
                tradeDialog.tradeStart(evolveID, model.Value<string>("tradeServerid"));

                ServerData.gold = model.Value<long>("gold");
                ServerData.refreshGoldNCash();
                JArray compleArr = model.Value<JArray>("familycomple");
                if (compleArr != null)
                {
					MissionCompleteToastFactory.showFamillyMissionToast(compleArr);
                }

                if (ServerData.isTapjoyOn)
                {
                    //수용량
                    ServerData.myUnitCountLog = model.Value<int>("unitCount");
                    string actionId = ServerData.level.ToString();
                    JToken tapjoytoken = model.Value<JToken>("tapjoydata");

					if(tapjoytoken != null) {
	                    string parameters = TapjoyUnityManager.getTradeParameter(tapjoytoken);
	                    TapjoyUnityManager.trackEvent("Hero", "트레이드", actionId, parameters, 0);
	                    
	                    // The last character of the unit id is parsed as a number and reduced by
	                    // one for the event label. An id ending in "4" gives 3, and a non-digit
	                    // ending gives -1 because TryParse leaves 0.
	                    string evolveLevel = evolveID.Substring(evolveID.Length - 1);
	                    int evolveInt = 0;
	
	                    if (evolveLevel != null)
	                    {
	                        int.TryParse(evolveLevel, out evolveInt);
	                        evolveInt -= 1;
	                    }
	
	                    //골드
	                    JToken tapjoygoldtoken = model.Value<JToken>("tapjoygolddata");
	                    actionId = "트레이드" + "_" + evolveInt + "성";
	                    parameters = TapjoyUnityManager.getGoldParameter(tapjoygoldtoken);
	                    TapjoyUnityManager.trackEvent("Currency", "골드", actionId, parameters, 0);
					}
                }

                // The guide mission is updated only after a successful trade.
                ServerData.guideMission = model.Value<JToken>("guideMission");
                ServerData.addGuideMissionProgress();
            }
            else
            {
                ServerData.showToast(model.Value<string>("msg"), false);
                evolveID = "fail";
            }
			// Cleared for both success and failure so trading can be used again.
			isTrade = false;
            break;
        case "evolve":
			ServerData.ServerLoadingDelete ();
			if(model.Value<string>("result").Equals("success")) {
				evolveID = model.Value<string>("unitid");
				// On success the evolve dialog is started, and it can read the new unit id from
				// evolveID.
				evolveDialog.evolveStart();

				ServerData.gold = model.Value<long>("gold");

				CCLog.Log("InvenHeroDialog / evolve Success / my Gold [" + ServerData.gold + "]");

				ServerData.refreshGoldNCash();

				if (ServerData.isTapjoyOn)
				{
					//수용량
					ServerData.myUnitCountLog = model.Value<int>("unitCount");
					
					JToken tapjoytoken = model.Value<JToken>("tapjoydata");
					string actionId = ServerData.level.ToString();
					string parameters = TapjoyUnityManager.getEvolveParameter(tapjoytoken);
					TapjoyUnityManager.trackEvent("Hero", "승급", actionId, parameters, 0);

					//골드
					JToken tapjoygoldtoken = model.Value<JToken>("tapjoygolddata");
					actionId = "승급";
					parameters = TapjoyUnityManager.getGoldParameter(tapjoygoldtoken);
					TapjoyUnityManager.trackEvent("Currency", "골드", actionId, parameters, 0);
				}
			}else {
                ServerData.showToast(model.Value<string>("msg"), false);
				evolveID = "fail";
			}
			// Quest refresh and family mission toasts are handled whatever the evolve result was.
			if (model.Value<bool>("quest")) {
				ServerData.npcrefresh (model.Value<JToken>("questObj"));
			}
			
			//=======진형 퀘스트
			JArray compleArr1 = model.Value<JArray>("familycomple");
			if(compleArr1 != null) {
				MissionCompleteToastFactory.showFamillyMissionToast(compleArr1);
			}
			break;
		case "invenadd":
			// Stores the new price and cap from the reply, then shows a confirmation toast.
			expandPrice = model.Value<int>("expandPrice");
			maxUnitCount = model.Value<int>("maxCount");
			countLabel.text = currentUnitCount + "/" + maxUnitCount;
			ServerData.cash = model.Value<int>("cash");

            ServerData.refreshGoldNCash();
			ServerData.showToast(Lang.getString ("CL01306"), false);

			if(ServerData.isTapjoyOn)
			{
				JToken tapjoytoken = model.Value<JToken>("tapjoycashdata");
				string actionId = "유닛슬롯 확장";
				string parameters = TapjoyUnityManager.getCashParameter(tapjoytoken);
				TapjoyUnityManager.trackEvent("Currency", "루비", actionId, parameters, 0);
			}
			break;
		case "notice":
			// The "msg" value here is a language key that is looked up before it is shown.
			ServerData.showToast(Lang.getString(model.Value<string>("msg")), false);
			break;
        case "sellmultiunit":
            
            ServerData.ServerLoadingDelete();
            ServerData.gold = model.Value<long>("gold");
            ServerData.cash = model.Value<int>("cash");
            ServerData.refreshGoldNCash();
            // Removes the sold buttons and shows the server's message. The running total is reset
            // just below.
            httpResUnitSellMulti(model.Value<string>("completeMsg"));
            if (ServerData.isTapjoyOn)
            {
                JToken tapjoytoken = model.Value<JToken>("tapjoygolddata");
                string actionId = "유닛판매";
                string parameters = TapjoyUnityManager.getGoldParameter(tapjoytoken);
                TapjoyUnityManager.trackEvent("Currency", "골드", actionId, parameters, 0);
            }
            tempSellMoney = 0;
            break;
		// The reply reports the outcome to the evolve dialog through evolveID, like "evolve".
		case "transcend":
			ServerData.ServerLoadingDelete();
			if(model.Value<string>("result").Equals("success")) {
				evolveID = model.Value<string>("unitid");
				evolveDialog.evolveStart();
			} else {
				ServerData.showToast(model.Value<string>("msg"), false);
				evolveID = "fail";
			}
			break;
		}
	}

	/// <summary>
	/// Hides the drag view and opens the storage dialog with this dialog as its owner.
	/// </summary>
	[SkipRename]
	private void storage() {

		setViewDragObj(false);
		var dialog = NGUITools.AddChild (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/InvenHero/heroStorageDialog") as GameObject);
		HeroStorageManager manager = dialog.GetComponent<HeroStorageManager>();
		manager.init (this);
	}
	
	/// <summary>
	/// Public entry that rebuilds the grid from the current sortedList.
	/// </summary>
	public void setUnitListCall() {
		setUnitList ();
	}

	/// <summary>
	/// Rebuilds sortedList from the given list and the team id arrays. During some tutorial
	/// steps it then moves one qualifying hero to index 0, so that hero gets the first button.
	/// </summary>
	public void sortAllUnits(JArray unitListm, int sortType = 0) {
		// Cleared first so a step that finds no qualifying hero does not keep a stale true from an
		// earlier call.
		tutorialCondition = false;
		sortedList = SortUnitJArray.sortUnitJArrayInInvenHero (unitListm, myTeamServerIdArray, myMineServerIdArray, sortType);
		
		if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T19) {
			for(int count = 0; count < sortedList.Count; count++) {
				// Step T19 needs the first hero at grade 3 and at least 12 of one inventory item,
				// chosen by which id fragment the hero id contains. A count of 12 qualifies and 11
				// does not; a missing item counts as 0.
				if(sortedList[count].Value<string>("unitid").CompareTo(ServerData.firstHero) == 0 && sortedList[count].Value<int>("grade") == 3) {
					//catalystcount
					int teleposion = 0;
					if(ServerData.firstHero.Contains("L003")) {
						InvenItemModel item = ServerData.myInvenHash["E2001"] as InvenItemModel;
						if(item != null) {
							teleposion += item.count;
						}
					}else if(ServerData.firstHero.Contains("L007")) {
						InvenItemModel item = ServerData.myInvenHash["E2001"] as InvenItemModel;
						if(item != null) {
							teleposion += item.count;
						}
					}else if(ServerData.firstHero.Contains("L010")) {
						InvenItemModel item = ServerData.myInvenHash["E2003"] as InvenItemModel;
						if(item != null) {
							teleposion += item.count;
						}
					}else if(ServerData.firstHero.Contains("L008")) {
						InvenItemModel item = ServerData.myInvenHash["E2004"] as InvenItemModel;
						if(item != null) {
							teleposion += item.count;
						}
					}

					if(teleposion >= 12) {
						tutorialCondition = true;
						JToken move = sortedList[count];
						sortedList.RemoveAt(count);
						sortedList.Insert(0, move);
						break;
					}
				}
			}
		}else if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T34) {

			for(int count = 0; count < sortedList.Count; count++) {
				// Step T34 looks for a hero whose id contains "C0080" with grade 2 and weapon
				// enchant level 5.
				if(sortedList[count].Value<string>("unitid").Contains("C0080") && sortedList[count].Value<int>("grade") == 2 && sortedList[count].Value<int>("weaponenlev") == 5) {
					tutorialCondition = true;
					JToken move = sortedList[count];
					sortedList.RemoveAt(count);
					sortedList.Insert(0, move);
					break;
				}
			}
		}else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT2) {
			// The DEFEAT2 move does not set tutorialCondition, so this branch alone still ends in
			// deleteTutorialFunc.
			for(int count = 0; count < sortedList.Count; count++) {
				if(sortedList[count].Value<string>("unitid").Contains("C0094") && sortedList[count].Value<int>("grade") == 3) {
					JToken move = sortedList[count];
					sortedList.RemoveAt(count);
					sortedList.Insert(0, move);
					break;
				}
			}
		}

		
		if(tutorialCondition) {
			ServerData.nextTutorial(this.gameObject.name + "-itemCondition");
		}else if(TutorialManager.tutorialmanager != null) {
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}
	}

	/// <summary>
	/// Maps the tab to a type string and the filter to a sex code, where -1 means any. It then
	/// fills allunitJtokenList in sorted order and starts the grid coroutine.
	/// </summary>
	private void setUnitList() 
	{
		string selectedUnitType = string.Empty;
		int selectedUnitSex = 0;
		switch (currentTabUnitType) {
			case TABTYPE.ALL:
				selectedUnitType = "all";
				break;
			case TABTYPE.LONG:
				selectedUnitType = "long";
				break;
			case TABTYPE.SHORT:
				selectedUnitType = "short";
				break;
			case TABTYPE.SUPPORT:
				selectedUnitType = "support";
				break;
			case TABTYPE.TANKER:
				selectedUnitType = "tanker";
				break;
			case TABTYPE.MAGE:
				selectedUnitType = "mage";
				break;
		}

		switch (currentSortUnitType) {
			case UNITTYPE.ALL:
				selectedUnitSex = -1;
				break;
			case UNITTYPE.MAN:
				selectedUnitSex = 0;
				break;
			case UNITTYPE.WOMAN:
				selectedUnitSex = 1;
				break;
			case UNITTYPE.BEAST:
				selectedUnitSex = 2;
				break;
			case UNITTYPE.DEMON:
				selectedUnitSex = 3;
				break;
			case UNITTYPE.SOUL:
				selectedUnitSex = 4;
				break;
			case UNITTYPE.MACHINE:
				selectedUnitSex = 5;
				break;
		}
		
		//전체 유닛
		if (selectedUnitType.Equals ("all")) {
			allunitJtokenList.Clear();
			for(int i = 0; i < sortedList.Count; i++) {

				JToken BanList = sortedList[i];
				string unitId = BanList.Value<string>("unitid");
				int grade = BanList.Value<int>("grade");
				UnitBaseStatModel unitBase = null;
				unitBase = ServerData.unitidGrade2UnitBaseStatModelHash[unitId + grade] as UnitBaseStatModel;
				if (selectedUnitSex == -1 || unitBase.sex == selectedUnitSex) {
					allunitJtokenList.Add (sortedList [i]);
				}
			}
		} else {

			// Only this typed branch recomputes tutorialCondition. The "all" branch keeps whatever
			// value sortAllUnits left.
			bool firstCheck = false;
			allunitJtokenList.Clear ();
			for (int i = 0; i < sortedList.Count; i++) {
				JToken BanList = sortedList[i];
				string unitId = BanList.Value<string>("unitid");
				int grade = BanList.Value<int>("grade");
				UnitBaseStatModel unitBase = null;

				unitBase = ServerData.unitidGrade2UnitBaseStatModelHash[unitId + grade] as UnitBaseStatModel;
				if (unitBase != null && selectedUnitType.CompareTo (unitBase.type) == 0) {
					if (selectedUnitSex == -1 || unitBase.sex == selectedUnitSex) {
						
						
						// At T19 the flag needs the first hero at grade 3 in this tab. At T34 any
						// hero that passes the filter sets it.
						if (TutorialManager.tutorialmanager.getCurrentStep () == TutorialFactory.TUTORIALSTEP.T19 && unitId.CompareTo (ServerData.firstHero) == 0 && grade == 3) {
							firstCheck = true;
						} else if (TutorialManager.tutorialmanager.getCurrentStep () == TutorialFactory.TUTORIALSTEP.T34) {
							firstCheck = true;
						}
						allunitJtokenList.Add (sortedList [i]);
						continue;
					}
				}
				// Logs each hero the filter leaves out, showing its index, the wanted type and the
				// hero's actual type.
				CCLog.LogWarning (" compare " + i + "  " + selectedUnitType + "  " + (unitBase != null ? unitBase.type : "null"));
			}
			tutorialCondition = firstCheck;
			CCLog.LogWarning (" unit size " + allunitJtokenList.Count + " " + sortedList.Count);
		}
		if(tutorialCondition) {
			ServerData.nextTutorial(this.gameObject.name + "-itemCondition");
		}else if(TutorialManager.tutorialmanager != null) {
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}
		
		// The grid is rebuilt in a coroutine, so the buttons appear a frame or more after this
		// call.
		StartCoroutine (setGridItem ());
	}

	/// <summary>
	/// Finds the first button with the same server id, swaps in the new model and token, and
	/// redraws it. The drag view is made visible afterwards whether or not a match was found.
	/// </summary>
	public void changeInfo(UnitCommonModel common) {
    	
    	for(int i = 0 ; i < invenUnitItemList.Count ; i++) {
    		if(common.serverId == invenUnitItemList[i].common.serverId) {
				invenUnitItemList[i].common = common;
				invenUnitItemList[i].token = common.token;
				invenUnitItemList[i].spriteReset ();
				break;
			}
		}
		viewDragObj.SetActive (true);
	}
    
    /// <summary>
    /// Removes the matching button and its sortedList entry, updates the count, and renames the
    /// remaining buttons in sequence so the alphabetic table stays gap-free. After deleting "001",
    /// the former "002" becomes "001".
    /// </summary>
    public void deleteUnitItem(UnitCommonModel common) {
    	for(int i = 0 ; i < invenUnitItemList.Count ; i++) {
    		if(common.serverId == invenUnitItemList[i].common.serverId) {
    			InvenUnitItemButton item = invenUnitItemList[i];
    			invenUnitItemList.Remove(item);
				// Destroy only takes effect at the end of the frame. Detaching first keeps the
				// reposition below from laying out the dying button.
				item.transform.parent = null;
				currentUnitCount -= 1;
				setUnitCountLabel ();
				GameObject.Destroy(item.gameObject);
				repositionGrid ();
				break;
			}
		}
    	for(int i = 0 ; i < sortedList.Count ; i++) {
			JToken unitToken = sortedList[i];
			if(common.serverId == unitToken.Value<long>("id")) {
				sortedList.Remove(unitToken);
				break;
			}
		}
		for(int i = 0 ; i < invenUnitItemList.Count ; i++) {
			invenUnitItemList[i].name = i.ToString("D3") + "InvenUnitItemButton";
		}
	}
	
	/// <summary>
	/// Same removal as the model overload, matched by a raw server id.
	/// </summary>
	public void deleteUnitItem(long serverid) {
    	for(int i = 0 ; i < invenUnitItemList.Count ; i++) {
    		if(serverid == invenUnitItemList[i].common.serverId) {
    			InvenUnitItemButton item = invenUnitItemList[i];
    			invenUnitItemList.Remove(item);
				item.transform.parent = null;
				GameObject.Destroy(item.gameObject);
				currentUnitCount -= 1;
				setUnitCountLabel ();
				repositionGrid ();
				break;
			}
		}
    	for(int i = 0 ; i < sortedList.Count ; i++) {
			JToken unitToken = sortedList[i];
			if(serverid == unitToken.Value<long>("id")) {
				sortedList.Remove(unitToken);
				break;
			}
		}

		for(int i = 0 ; i < invenUnitItemList.Count ; i++) {
			invenUnitItemList[i].name = i.ToString("D3") + "InvenUnitItemButton";
		}
	}
	
	
	/// <summary>
	/// Lays the table out as seven columns with fixed padding and asks NGUI to reposition on its
	/// next update. The new marks are checked a frame later.
	/// </summary>
	private void repositionGrid() {
		maxItemCount = invenUnitItemList.Count;
		cameraDragSet.ui_table.padding.x = 11;
		cameraDragSet.ui_table.padding.y = 7;
		cameraDragSet.ui_table.columns = 7;
		cameraDragSet.ui_table.repositionNow = true;
		
		StartCoroutine(delayShowNewMark ());
	}
	
	/// <summary>
	/// Waits one frame so the table has repositioned, then lets each of the first maxItemCount
	/// buttons decide whether to show its new mark.
	/// </summary>
	private IEnumerator delayShowNewMark() {
		
		yield return null;

		for(int i = 0 ; i < maxItemCount ; i++) {
			invenUnitItemList[i].checkShowNewMark();
		}
	}

	/// <summary>
	/// Hides the list and resets the camera to the top. It then builds the buttons: in normal mode,
	/// existing buttons are reused when their server id matches; otherwise new ones are created.
	/// Buttons that were not reused are destroyed, and the list fades back in.
	/// </summary>
	private IEnumerator setGridItem()
    {
    	
		UIPanel unitPanel =  cameraDragSet.panelObj.GetComponent<UIPanel>();
		if(unitPanel != null) {
			unitPanel.alpha = 0.0f;
		}
    	
		cameraTransPos = cameraDragSet.myDragCamera.transform;

		cameraTransPos.localPosition = new Vector3(615, -220, 0f);
		cameraDragSet.myDragCamera.Press (true);
    	
    	
    	gridItem = ResourceFactory.Load ("prefabs/InvenHero/InvenUnitItemButton") as GameObject;
		if(invenUnitItemList == null) {
			invenUnitItemList = new List<InvenUnitItemButton>();
		}

		List<InvenUnitItemButton> newUnitButtonList = new List<InvenUnitItemButton>();
		for (int i = 0; i < allunitJtokenList.Count; i++) {

            JToken tmpToken = allunitJtokenList[i];

            bool isLockUnit = false;
            // The lock flag is compared as the string "true", so a missing value or any other
            // value counts as unlocked.
            if (tmpToken.Value<string>("islock") != null && tmpToken.Value<string>("islock").CompareTo("true") == 0)
            {
                isLockUnit = true;
            }
            
            // Locked heroes never get a button in sell mode.
            if (currentDialogType == DIALOGTYPE.SELL && isLockUnit)
            {
                continue;
            }

            InvenUnitItemButton unit = null;

			long serverid = allunitJtokenList[i].Value<long>("id");
    		
    		bool exist = false;
    		
    		for(int j = 0; j < invenUnitItemList.Count; j++) {

    			if(serverid == invenUnitItemList[j].common.serverId) {
    				unit = invenUnitItemList[j];
    				exist = true;
    				break;
    			}
    		}

            // Reuse happens only in normal mode. In sell mode every rebuild creates fresh buttons,
            // and the old ones are destroyed below, which drops their check marks.
            if (exist && currentDialogType == DIALOGTYPE.NORMAL)
            {
                invenUnitItemList.Remove(unit);
                // The name uses the index in allunitJtokenList. When sell mode skips locked heroes
                // the numbers can have gaps (for example 000, 002, 003), but they still sort in
                // list order.
                unit.name = i.ToString("D3") + "InvenUnitItemButton";
                unit.init(allunitJtokenList[i], this, false);
                newUnitButtonList.Add(unit);
            }
    		else {
				GameObject gridObj = NGUITools.AddChild(cameraDragSet.panelObj , gridItem);
				InvenUnitItemButton tmpItemButton = gridObj.GetComponent<InvenUnitItemButton>();
                gridObj.name = i.ToString("D3") + "InvenUnitItemButton";

                if (currentDialogType == DIALOGTYPE.SELL)
                {
                    tempCurrentGridObj = gridObj;
                    tmpItemButton.init(allunitJtokenList[i], this, true);
                }
                else
                {
                    tmpItemButton.init(allunitJtokenList[i], this, false);
                }
				if(tmpItemButton) {
					newUnitButtonList.Add(tmpItemButton);
				}

				// Each new button drags the shared camera, so swiping on a button scrolls the
				// list.
				gridObj.GetComponent<UIDragCamera>().draggableCamera = cameraDragSet.myDragCamera;
    		}
    	}
    	
    	// Whatever is still in the old list matched no hero in the new view, so it is detached and
    	// destroyed.
    	while (invenUnitItemList.Count > 0) {
    		InvenUnitItemButton unit = invenUnitItemList[0];
    		invenUnitItemList.RemoveAt(0);
			
			unit.transform.parent = null;
    		GameObject.Destroy(unit.gameObject);
    	}
    	
    	invenUnitItemList = newUnitButtonList;
    	
		repositionGrid ();
    	
        setUnitCountLabel();

		// Waits one frame so the table layout is applied before the panel becomes visible.
		yield return null;

		// The first build fades the whole dialog in and hides the town. Later builds only fade the
		// list panel in over 0.3 seconds.
		if (!isFirstLoaded) {
			ServerData.dialogFadeIn (false, true);
			ServerData.setVisibleTown (false);
			unitPanel.alpha = 1.0f;
			yield return new WaitForSeconds (0.2f);
			isFirstLoaded = true;
		} else {
			TweenAlpha.Begin(unitPanel.gameObject, 0.3f, 1.0f);
		}

    }

	/// <summary>
	/// Sorts unitList again with the default grade order and reruns the tutorial checks, without
	/// rebuilding the grid.
	/// </summary>
	[SkipRename]
	private void checkTutorial() {
		sortAllUnits (unitList);
	}

	[SkipRename]
	private void help() {
		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load ("prefabs/HelpDialog/helpMenuPopup") as GameObject);
	}

	/// <summary>
	/// delayClose destroys the dialog only after 0.3 seconds, so the cleanup calls below, including
	/// checkNewUpgradeUnit, still run against live buttons.
	/// </summary>
	[SkipRename]
	public void close() {
		StartCoroutine(delayClose());
		if (!ServerData.returnUiObject()) {
			ServerData.setCharacterInfoPanel (false);
		}
		TutorialManager tutmanager = TutorialManager.tutorialmanager;
		if(tutmanager != null) {
			tutmanager.deleteTutorialFunc ();
		}
		ServerData.nextTutorial(this.gameObject.name);
		ServerData.viewmap ();
		ServerData.familyNewCheck ();
		viewDragObj.GetComponent<UIPanel>().alpha = 0.0f;
		TweenAlpha.Begin(bgImg.gameObject, 0.3f, 0.0f);
		checkNewUpgradeUnit();
	}

	[SkipRename]
	private void checkNewUpgradeUnit() {
		for(int count = 0; count < invenUnitItemList.Count; count++) {
			if(invenUnitItemList[count] != null) {
				if(invenUnitItemList[count].common.equipCheck()) {
					ServerData.newUnitEquipCheck = true;
					ServerData.refreshAllIndicator();
					return;
				}
			}
		}
		ServerData.newUnitEquipCheck = false;
		ServerData.refreshAllIndicator();
	}
	
	/// <summary>
	/// Fades out, shows the town again and destroys the dialog. Destroy is deferred, so the rest of
	/// this step still runs. At most one pending navigation runs, in the order mission, quest,
	/// stage; a pending max-level stage load is first turned into a stage load.
	/// </summary>
	private IEnumerator delayClose() {
		ServerData.dialogFadeIn (true, true);
		yield return new WaitForSeconds(0.3f);
		ServerData.setVisibleTown (true);
		Destroy (this.gameObject);
		ServerData.dialogFadeIn (false, true);
		if (ServerData.MAXLVSTAGELOAD) {
			ServerData.STAGELOAD = true;
			ServerData.MAXLVSTAGELOAD = false;
		}
		if (ServerData.MISSIONLOAD) {
			ServerData.MISSIONLOAD = false;
			ServerData.townmanager.info.dailyMissionSelect("dailymission");
		} else if (ServerData.QUESTLOAD) {
			ServerData.QUESTLOAD = false;
			ServerData.townmanager.info.familyMissionClicked();
		} else if (ServerData.STAGELOAD) {
			ServerData.STAGELOAD = false;
			ServerData.townmanager.info.adventure (ServerData.selectedStageNum, false);
			ServerData.selectedStageNum = 0;
		}
		ServerData.packageFirstPopUpCheck (false);
	}

	/// <summary>
	/// Selects the "all" tab. If no list is cached it requests a load with the drag view visible;
	/// otherwise it rebuilds from the cached sortedList.
	/// </summary>
	[SkipRename]
	private void firstLoad() {
		currentTabUnitType = TABTYPE.ALL;
		buttonSet (1);
		allButtonLabel.color = activeColor;
		longButtonLabel.color = enableColor;
		shortButtonLabel.color = enableColor;
		supportButtonLabel.color = enableColor;
		tankerButtonLabel.color = enableColor;
		mageButtonLabel.color = enableColor;
		if (sortedList == null) {
			requestUnitLoad (true);
		} else {
			setUnitList();
		}
	}

	/// <summary>
	/// Each tab handler sets the tab, highlights its button, colours its label and rebuilds the
	/// list. In sell mode it also clears the current selection and total.
	/// </summary>
	[SkipRename]
	private void allButtonClicked() {
		currentTabUnitType = TABTYPE.ALL;
		// buttonSet numbers follow the button layout (1 all, 2 long, 3 short, 4 support, 5 tanker,
		// 6 mage), not the order of the TABTYPE values.
		buttonSet (1);
		allButtonLabel.color = activeColor;
		longButtonLabel.color = enableColor;
		shortButtonLabel.color = enableColor;
		supportButtonLabel.color = enableColor;
		tankerButtonLabel.color = enableColor;
		mageButtonLabel.color = enableColor;
		setUnitList();

        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
	}
	
	[SkipRename]
	private void tankerButtonClicked() {
		currentTabUnitType = TABTYPE.TANKER;
		buttonSet (5);
		allButtonLabel.color = enableColor;
		longButtonLabel.color = enableColor;
		shortButtonLabel.color = enableColor;
		supportButtonLabel.color = enableColor;
		tankerButtonLabel.color = activeColor;
		mageButtonLabel.color = enableColor;
		setUnitList();
		if(ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement("HeroList_Defense");
		}

        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
	}
	
	[SkipRename]
	private void shortButtonClicked() {
		currentTabUnitType = TABTYPE.SHORT;
		buttonSet (3);
		allButtonLabel.color = enableColor;
		longButtonLabel.color = enableColor;
		shortButtonLabel.color = activeColor;
		supportButtonLabel.color = enableColor;
		tankerButtonLabel.color = enableColor;
		mageButtonLabel.color = enableColor;
		setUnitList();
		if(ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement("HeroList_Charge");
		}

        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
	}
	
	[SkipRename]
	private void mageButtonClicked() {
		currentTabUnitType = TABTYPE.MAGE;
		buttonSet (6);
		allButtonLabel.color = enableColor;
		longButtonLabel.color = enableColor;
		shortButtonLabel.color = enableColor;
		supportButtonLabel.color = enableColor;
		tankerButtonLabel.color = enableColor;
		mageButtonLabel.color = activeColor;
		setUnitList();
		if(ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement("HeroList_Magic");
		}
        
        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
	}

	[SkipRename]
	private void longButtonClicked() {
		currentTabUnitType = TABTYPE.LONG;
		buttonSet (2);
		allButtonLabel.color = enableColor;
		longButtonLabel.color = activeColor;
		shortButtonLabel.color = enableColor;
		supportButtonLabel.color = enableColor;
		tankerButtonLabel.color = enableColor;
		mageButtonLabel.color = enableColor;
		setUnitList();
		if(ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement("HeroList_Ranged");
		}


        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
	}

	[SkipRename]
	private void supportButtonClicked() {
		currentTabUnitType = TABTYPE.SUPPORT;
		buttonSet (4);
		allButtonLabel.color = enableColor;
		longButtonLabel.color = enableColor;
		shortButtonLabel.color = enableColor;
		supportButtonLabel.color = activeColor;
		tankerButtonLabel.color = enableColor;
		mageButtonLabel.color = enableColor;
		setUnitList();
		if(ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement("HeroList_Supporter");
		}
        
        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
	}
	
	/// <summary>
	/// Turns off all six tab highlights and then turns on the one for num. Any number outside 1 to
	/// 6 leaves no tab highlighted.
	/// </summary>
	private void buttonSet(int num) {
		allButtonObj.SetActive (false);
		longButtonObj.SetActive (false);
		shortButtonObj.SetActive (false);
		supportButtonObj.SetActive (false);
		tankerButtonObj.SetActive (false);
		mageButtonObj.SetActive (false);
		switch (num) {
			case 1:
				allButtonObj.SetActive (true);
				break;
			case 2:
				longButtonObj.SetActive (true);
				break;
			case 3:
				shortButtonObj.SetActive (true);
				break;
			case 4:
				supportButtonObj.SetActive (true);
				break;
			case 5:
				tankerButtonObj.SetActive (true);
				break;
			case 6:
				mageButtonObj.SetActive (true);
				break;
		}
	}

	public void setSelectNum(int num) {
		selectNum = num;
	}
	
	/// <summary>
	/// obj is the panel on screen. It slides out to x -1600 and is destroyed when the tween
	/// completes. Training heroes are skipped by moving selectNum forward and recursing: from 3,
	/// with 4 and 5 training, hero 6 opens. If every later hero is training, the recursion reaches
	/// maxItemCount - 1 and nothing happens.
	/// </summary>
	public void nextClicked(GameObject obj) {
		if (selectNum >= maxItemCount - 1) {
			return;
		} else {
			if (isNextMove) {
				return;
			}
			int tempNum = selectNum + 1;
			if (tempNum >= invenUnitItemList.Count) {
				tempNum = invenUnitItemList.Count - 1;
			} else if (tempNum < 0) {
				tempNum = 0;
			}
			InvenUnitItemButton btn = invenUnitItemList[tempNum];
			if (!btn.getIsTraining()) {
				isNextMove= true;
				// The tween calls destroyTargetObj on this object when it completes, which also
				// clears isNextMove so another slide can start.
				iTween.MoveTo(obj, iTween.Hash("x", -1600.0f, "time", 1.0f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic, "oncompletetarget", gameObject, "oncomplete", "destroyTargetObj", "oncompleteparams", obj));
				obj.SendMessage("boxObjSetTrue", SendMessageOptions.DontRequireReceiver);
				if (btn != null) {
					btn.autoClicked(true);
				}
			} else {
				selectNum = tempNum;
				nextClicked(obj);
			}
		}
	}

	/// <summary>
	/// Walks forward like nextClicked but changes no state. It returns whether any hero after
	/// selectNum is not training.
	/// </summary>
	public bool checkNextUnitExist() {

		if (selectNum >= maxItemCount - 1) {
			return false;
		} else {
			int tempNum = selectNum + 1;
			if (tempNum >= invenUnitItemList.Count) {
				tempNum = invenUnitItemList.Count - 1;
			} else if (tempNum < 0) {
				tempNum = 0;
			}
			InvenUnitItemButton btn = invenUnitItemList[tempNum];

			if (!btn.getIsTraining()) {

				return true;

			} else {

				return checkNextUnitExistRoutine(tempNum);
			}
		}
	}

	/// <summary>
	/// Recursive step for checkNextUnitExist. It stops with false at index maxItemCount - 1 and
	/// with true at the first hero that is not training.
	/// </summary>
	private bool checkNextUnitExistRoutine(int index) {

		if (index >= maxItemCount - 1) {
			return false;
		} else {
			index++;
			if (index >= invenUnitItemList.Count) {
				index = invenUnitItemList.Count - 1;
			} else if (index < 0) {
				index = 0;
			}
			InvenUnitItemButton btn = invenUnitItemList[index];

			if (!btn.getIsTraining()) {
				return true;
			} else {
				return checkNextUnitExistRoutine(index);
			}
		}
	}

	/// <summary>
	/// Mirrors nextClicked in the other direction: the panel slides to x +1600 and it stops at
	/// index 0.
	/// </summary>
	public void previousClicked(GameObject obj) {
		if (selectNum <= 0) {
			return;
		} else {
			if (isNextMove) {
				return;
			}
			int tempNum = selectNum - 1;
			if (tempNum >= invenUnitItemList.Count) {
				tempNum = invenUnitItemList.Count - 1;
			} else if (tempNum < 0) {
				tempNum = 0;
			}
			InvenUnitItemButton btn = invenUnitItemList[tempNum];
			if (!btn.getIsTraining()) {
				isNextMove= true;
				iTween.MoveTo(obj, iTween.Hash("x", 1600.0f, "time", 1.0f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic, "oncompletetarget", gameObject, "oncomplete", "destroyTargetObj", "oncompleteparams", obj));
				obj.SendMessage("boxObjSetTrue", SendMessageOptions.DontRequireReceiver);
				if (btn != null) {
					btn.autoClicked(false);
				}
			} else {
				selectNum = tempNum;
				previousClicked(obj);
			}
		}
	}
	
	/// <summary>
	/// Called by name when the iTween move completes. It clears the slide guard and destroys the
	/// panel that slid out.
	/// </summary>
	[SkipRename]
	private void destroyTargetObj(GameObject obj) {
		isNextMove = false;
		Destroy(obj);
	}


	/// <summary>
	/// Records whether the drag view should be shown once the reply arrives, shows the loading
	/// overlay, and posts the "load" command. The reply goes to ServerConnect.
	/// </summary>
	public void requestUnitLoad(bool viewDragActive = true) {
		this.viewDragActive = viewDragActive;
		ServerData.ServerLoading ();
		Hashtable jsonData = new Hashtable ();
		jsonData.Add ("lang", ServerData.lang);
		jsonData.Add ("svr", ServerData.svr);
		jsonData.Add ("platform", ServerData.platform);
		jsonData.Add ("uid", ServerData.uid);
		jsonData.Add ("command", "load");
		string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
		HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT_LOAD, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(rq.send());
	}
	
	/// <summary>
	/// Ignored while a trade is pending. It stores the dialog that the reply will report to, clears
	/// evolveID, and adds the tutorial flag and the guide mission id only when they apply.
	/// </summary>
	public void requestTrade(long baseid, long stuffid, UnitTradeDialog tradeDialog, bool isTutorial = false) {
		if (!isTrade) {
			isTrade = true;
			ServerData.ServerLoading ();
			this.tradeDialog = tradeDialog;
			evolveID = null;
			
			Hashtable jsonData = new Hashtable ();

			jsonData.Add ("lang", ServerData.lang);
			jsonData.Add ("svr", ServerData.svr);
			jsonData.Add ("platform", ServerData.platform);
			jsonData.Add ("uid", ServerData.uid);
			jsonData.Add ("baseid", baseid);
			jsonData.Add ("stuffid", stuffid);
			if(isTutorial) {
				jsonData.Add ("isTutorial", "isTutorial");
			}
			if(ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.UNIT_TRADE)) {
				jsonData.Add ("guidemission", ServerData.guideModel.id);
			}

            jsonData.Add("langchannel", ServerData.channel + ServerData.langChannel);
				
			jsonData.Add ("command", "trade");
			string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
			HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
			StartCoroutine(rq.send());
		}
	}

	/// <summary>
	/// Guarded by isTranScend in the same way as trade. The reply starts the stored transcendance
	/// dialog.
	/// </summary>
	public void requestUnitTranscendance(long baseid, long stuffid, UnitTranscendanceDialog tranDialog, bool isTutorial = false) {
		if (!isTranScend) {
			isTranScend = true;
			ServerData.ServerLoading ();
			transcendanceDialog = tranDialog;
			evolveID = null;
			
			Hashtable jsonData = new Hashtable ();
			
			jsonData.Add ("lang", ServerData.lang);
			jsonData.Add ("svr", ServerData.svr);
			jsonData.Add ("platform", ServerData.platform);
			jsonData.Add ("uid", ServerData.uid);
			jsonData.Add ("baseid", baseid);
			jsonData.Add ("stuffid", stuffid);

            jsonData.Add("langchannel", ServerData.channel + ServerData.langChannel);
				
			jsonData.Add ("command", "transcendance");
			string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
			HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT_TRANSCENDANCE, gameObject, json, 1, 0, "ServerConnect");
			StartCoroutine(rq.send());
		}
	}

	/// <summary>
	/// Has no pending-request guard, unlike trade and transcendance. The reply reports to the
	/// stored evolve dialog through evolveID.
	/// </summary>
	public void requestEvolve(long baseid, UnitEvolveDialog evolveDialog) {
		ServerData.ServerLoading ();
		this.evolveDialog = evolveDialog;
		evolveID = null;

		Hashtable jsonData = new Hashtable ();
		
		jsonData.Add ("lang", ServerData.lang);
		jsonData.Add ("svr", ServerData.svr);
		jsonData.Add ("platform", ServerData.platform);
		jsonData.Add ("uid", ServerData.uid);
		jsonData.Add ("baseid", baseid);

        jsonData.Add("langchannel", ServerData.channel + ServerData.langChannel);

		jsonData.Add ("command", "evolve");
		string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
		HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(rq.send());
	}
	/// <summary>
	/// Sends the "transcend" command to the unit endpoint. Its reply is handled like evolve,
	/// through the same evolve dialog.
	/// </summary>
	public void requestTranscend(long baseid, UnitEvolveDialog evolveDialog) {
		ServerData.ServerLoading ();
		this.evolveDialog = evolveDialog;
		evolveID = null;

		Hashtable jsonData = new Hashtable ();
		
		jsonData.Add ("lang", ServerData.lang);
		jsonData.Add ("svr", ServerData.svr);
		jsonData.Add ("platform", ServerData.platform);
		jsonData.Add ("uid", ServerData.uid);
		jsonData.Add ("baseid", baseid);

        jsonData.Add("langchannel", ServerData.channel + ServerData.langChannel);

		jsonData.Add ("command", "transcend");
		string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
		HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(rq.send());
	}
	
	public int getExpandPrice() {
		return expandPrice;
	}
	
	/// <summary>
	/// At the slot cap it shows a toast. Without enough cash it opens the ruby purchase dialog.
	/// Otherwise it opens the expansion popup with this dialog and the current cap; invenaddExe
	/// sends the actual request.
	/// </summary>
	[SkipRename]
	private void invenadd() {
		if (maxUnitCount < ServerData.UNITMAXCOUNT) {
			if (ServerData.cash >= expandPrice) {
				GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load ("prefabs/InvenHero/slotExpansionPopup") as GameObject);
				SlotExpansionManager exManager = obj.GetComponent<SlotExpansionManager>();
				exManager.init(this, maxUnitCount);
			} else {
				ServerData.rubyPurchaseDialog (gameObject);
			}
		} else {
			ServerData.showToast(Lang.getString ("CL01291"), false);
		}
	}

	[SkipRename]
	public void invenaddExe() {
		ServerData.ServerLoading ();
		Hashtable jsonData = new Hashtable ();
		jsonData.Add ("lang", ServerData.lang);
		jsonData.Add ("svr", ServerData.svr);
		jsonData.Add ("platform", ServerData.platform);
		jsonData.Add ("uid", ServerData.uid);
		jsonData.Add ("command", "invenadd");

		string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
		HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(rq.send());
	}
	
	/// <summary>
	/// Returns 0 when every material is available, 1 when no material slot is set, and 2 when some
	/// are missing. It starts from the highest set slot and subtracts one for each slot the
	/// inventory covers. With slots 1 to 3 set and enough of slots 1 and 3: 3 - 2 = 1, so it
	/// returns 2. With no slots set it starts at 5 and returns 1.
	/// </summary>
	public int materialCheck(BaseItemModel item) {
		
		int itemCount = 5;
		
		if(item.materialItemId4 != null && item.materialItemId4 != "0" && item.materialItemId4 != string.Empty) {
			itemCount = 4;
		}else if(item.materialItemId3 != null && item.materialItemId3 != "0" && item.materialItemId3 != string.Empty) {
			itemCount = 3;
		}else if(item.materialItemId2 != null && item.materialItemId2 != "0" && item.materialItemId2 != string.Empty) {
			itemCount = 2;
		}else if(item.materialItemId1 != null && item.materialItemId1 != "0" && item.materialItemId1 != string.Empty) {
			itemCount = 1;
		} else {
			itemCount = 5;
		}
		
		// Hashtable returns null for a missing key, so an absent or "0" material id simply does
		// not reduce the count.
		if(item.materialItemId1 != null && ServerData.myInvenHash[item.materialItemId1] != null && (ServerData.myInvenHash[item.materialItemId1] as InvenItemModel).count >= item.materialItemCount1) {
			itemCount--;
		}
		
		if(item.materialItemId2 != null && ServerData.myInvenHash[item.materialItemId2] != null && (ServerData.myInvenHash[item.materialItemId2] as InvenItemModel).count >= item.materialItemCount2) {
			itemCount--;
		}
		
		if(item.materialItemId3 != null && ServerData.myInvenHash[item.materialItemId3] != null && (ServerData.myInvenHash[item.materialItemId3] as InvenItemModel).count >= item.materialItemCount3) {
			itemCount--;
		}
		
		if(item.materialItemId4 != null && ServerData.myInvenHash[item.materialItemId4] != null && (ServerData.myInvenHash[item.materialItemId4] as InvenItemModel).count >= item.materialItemCount4) {
			itemCount--;
		}
		
		if(itemCount <= 0) {
			return 0;
		}else if(itemCount == 5) {
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// False only hides the drag view. True shows it, clears the grid through ServerData, sorts the
	/// cached list again in grade order, and rebuilds it.
	/// </summary>
	[SkipRename]
	public void panelView(bool check) {
		if(!check) {
			viewDragObj.SetActive(false);
		}else {
			viewDragObj.SetActive(true);
			ServerData.deleteItem(cameraDragSet.panelObj);
			sortAllUnits(sortedList);
			setUnitList();
		}
	}
	
	
	/// <summary>
	/// After a trade or transcendance result, the whole list is reloaded from the server.
	/// </summary>
	[SkipRename]
	public void unitTradeResultCallback() {
		requestUnitLoad ();
	}
	[SkipRename]
	public void unitTranscendanceResultCallback() {
		requestUnitLoad ();
	}
	/// <summary>
	/// Slides the dialog down, hides the list and fades the background. After 0.35 seconds it opens
	/// the team dialog, and this dialog is destroyed shortly after.
	/// </summary>
	[SkipRename]
	private void showTeamClicked() {
		if(!isTeamClicked) {
			isTeamClicked = true;
			ServerData.viewmap ();
			ServerData.familyNewCheck ();
			
			
			iTween.MoveTo (gameObject, iTween.Hash("y", -800, "islocal", true, "time", 0.3f));
			viewDragObj.GetComponent<UIPanel>().alpha = 0.0f;
			StartCoroutine(delayShowTeamDialog());
			TweenAlpha.Begin(bgImg.gameObject, 0.3f, 0.0f);
		}
	}

    /// <summary>
    /// The same transition as showTeamClicked, except that it opens the sell dialog.
    /// </summary>
    [SkipRename]
    private void showSellHeroClicked()
    {
        if (!isTeamClicked)
        {
            isTeamClicked = true;
            ServerData.viewmap();
            ServerData.familyNewCheck();


            iTween.MoveTo(gameObject, iTween.Hash("y", -800, "islocal", true, "time", 0.3f));
            viewDragObj.GetComponent<UIPanel>().alpha = 0.0f;
            StartCoroutine(delayShowSellHeroDialog());
            TweenAlpha.Begin(bgImg.gameObject, 0.3f, 0.0f);
        }
    }

	/// <summary>
	/// The team dialog is placed at y -810, matching the slide-down, and receives this object as
	/// its first init argument before this dialog is destroyed.
	/// </summary>
	private IEnumerator delayShowTeamDialog() {
		
		yield return new WaitForSeconds (0.35f);
		ServerData.ServerLoading ();
		GameObject obj = NGUITools.AddChild(ServerData.teamDialogPanel, ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject);
		obj.transform.localPosition = new Vector3 (0.0f, -810, 0.0f);
		obj.GetComponent<TeamDialog>().init(gameObject, "STAGE", 0, true);
		yield return new WaitForSeconds (0.05f);
		Destroy (this.gameObject);
	}

    /// <summary>
    /// The sell dialog is created under this dialog's parent so it survives when this object is
    /// destroyed.
    /// </summary>
    private IEnumerator delayShowSellHeroDialog()
    {
        yield return new WaitForSeconds(0.35f);
        ServerData.ServerLoading();
        GameObject gameObj = this.gameObject.transform.parent.gameObject;
        GameObject obj = NGUITools.AddChild(gameObj, ResourceFactory.Load("prefabs/InvenHero/sellHeroDialog") as GameObject);
        yield return new WaitForSeconds(0.05f);
        Destroy(this.gameObject);
    }

	/// <summary>
	/// Refreshes every button's marks, then clamps the camera to the lowest row. For 30 buttons: 30
	/// / 7 = 4 rows, div = 2, maxHeight = -231 - 425 = -656; a camera below that snaps to -656. The
	/// (0, 1) scale then allows vertical dragging only.
	/// </summary>
	[SkipRename]
	public void refreshEquipCheck() {
		if(invenUnitItemList != null && invenUnitItemList.Count > 0) {
			foreach(InvenUnitItemButton button in invenUnitItemList) {
				button.checkEquipMark();
				button.spriteReset();
			}
		}
		

		int div = invenUnitItemList.Count / 7 - 2;
		if(div < 0) {
			div = 0;
		}
		float maxHeight = -231 - 212.5f*div;
		if(cameraTransPos.localPosition.y < maxHeight) {
			cameraTransPos = cameraDragSet.myDragCamera.transform;
			cameraTransPos.localPosition = new Vector3 (632.58f, maxHeight, 0.0f);
			cameraDragSet.myDragCamera.Press (true);
		}
		cameraDragSet.myDragCamera.scale = new Vector2(0,1);
	}
		

	#region 정렬

	/// <summary>
	/// Starts as Grade in Awake and is switched only by OnClickSortTypeSelect.
	/// </summary>
	private eSortType CurrentSortType {
		get;
		set;
	}

	/// <summary>
	/// Set to DESC in Awake and not changed anywhere in this class.
	/// </summary>
	private eSortUpDown CurrentSortUPDwon {
		get;
		set;
	}

	public enum TABTYPE { 
		ALL, 
		TANKER, 
		SHORT, 
		LONG, 
		SUPPORT, 
		MAGE}

	/// <summary>
	/// setUnitList maps these to sex codes: MAN through MACHINE become 0 through 5, and ALL becomes
	/// -1, which matches every hero.
	/// </summary>
	public enum UNITTYPE
	{
		ALL,
		MAN,
		WOMAN,
		BEAST,
		DEMON,
		SOUL,
		MACHINE
	}

	public enum eSortType
	{
		Grade,
		Level
	}

	public enum eSortUpDown
	{
		NONE,
		DESC,
		ASC
	}

	#endregion

    #region 용병 판매

    /// <summary>
    /// Only sell mode creates the selection dictionaries and finds the gold label by its scene-wide
    /// name. In normal mode they stay null.
    /// </summary>
    void initSellInfo()
    {
        if (currentDialogType == DIALOGTYPE.SELL)
        {
            sellTempHerosDic = new Dictionary<string, JToken>();
            sellUnitDic = new Dictionary<string, UnitCommonModel>();

            goldLabel = GameObject.Find("SellHeroGoldLabel");
            goldLabel.GetComponent<UILabel>().text = string.Empty + 0;

            CurrentSortType = eSortType.Grade;
            CurrentSortUPDwon = eSortUpDown.DESC;
        }
    }

    /// <summary>
    /// Replaces the selection dictionaries and shows 0, but does not reset tempSellMoney; the
    /// callers reset it themselves.
    /// </summary>
    void resetSellInfo()
    {
        if (currentDialogType == DIALOGTYPE.SELL)
        {
            sellTempHerosDic = new Dictionary<string, JToken>();
            sellUnitDic = new Dictionary<string, UnitCommonModel>();

            goldLabel.GetComponent<UILabel>().text = string.Empty + 0;
        }
    }

    /// <summary>
    /// Adds or subtracts one hero's price from the running total and shows it. Adding 300 to 0
    /// gives 300, and subtracting it again gives 0.
    /// </summary>
    public void updateSellMoney(int money, bool isAddMoney)
    {
        if (isAddMoney)
        {
            tempSellMoney += money;
            goldLabel.GetComponent<UILabel>().text = string.Empty + tempSellMoney;
        }
        else
        {
            tempSellMoney -= money;

            goldLabel.GetComponent<UILabel>().text = string.Empty + tempSellMoney;
        }
    }

    [SkipRename]
    private void sortClicked()
    {
        OnClickSortTypeSelect();
    }

    /// <summary>
    /// Opens or closes the type filter panel.
    /// </summary>
    [SkipRename]
    private void typeClicked()
    {
        typeAddPanel.SetActive(!typeAddPanel.activeSelf);
    }

    /// <summary>
    /// Each filter handler closes the panel, swaps the icon and resizes it to the sprite, sets the
    /// filter and rebuilds the list.
    /// </summary>
    [SkipRename]
	private void manTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Man";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.MAN;
		setUnitList();
	}
	
	[SkipRename]
	private void womanTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Woman";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.WOMAN;
		setUnitList();
	}
	
	[SkipRename]
	private void beastTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Beast";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.BEAST;
		setUnitList();
	}
	
	[SkipRename]
	private void soulTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Soul";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.SOUL;
		setUnitList();
	}
	
	[SkipRename]
	private void devilTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Demon";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.DEMON;
		setUnitList();
	}
	
	[SkipRename]
	private void machineTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Machine";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.MACHINE;
		setUnitList();
	}

	[SkipRename]
	private void allTypeClicked() {
		typeAddPanel.SetActive(false);
		
		sortTypeSprite.spriteName = "Icon_All";
		sortTypeSprite.MakePixelPerfect();
		currentSortUnitType = UNITTYPE.ALL;
        setUnitList();
	}

	/// <summary>
	/// Switches between grade and level order, relabels the button, sorts sortedList again in the
	/// current direction (DESC unless changed) and rebuilds the list. In sell mode it also clears
	/// the selection.
	/// </summary>
	[SkipRename]
	private void OnClickSortTypeSelect() {

		switch(CurrentSortType) {

		case eSortType.Grade:
				
			CurrentSortType = eSortType.Level;
			sortTypeChangeLebel.text = Lang.getString ("CL01626");
            sortedList = SortUnitJArray.dynamicSortSellInvenHero(sortedList, CurrentSortUPDwon, eSortType.Level);
            setUnitList();
            break;
		case eSortType.Level:
				
			CurrentSortType = eSortType.Grade;
			sortTypeChangeLebel.text = Lang.getString ("CL01898");
            sortedList = SortUnitJArray.dynamicSortSellInvenHero(sortedList, CurrentSortUPDwon, eSortType.Grade);
            setUnitList();
            break;
		}
        if (currentDialogType == DIALOGTYPE.SELL)
        {
            refreshUnitItem();
        }
			
	}

    /// <summary>
    /// Unchecks every button, hides its selection mark and removes its entry from sellTempHerosDic.
    /// resetSellInfo then replaces both dictionaries, and the total goes back to 0.
    /// </summary>
    private void refreshUnitItem()
    {
        for (int i = 0; i < invenUnitItemList.Count; i++)
        {
            invenUnitItemList[i].SetItemChecked(false);
            invenUnitItemList[i].GetSelectedItem().SetActive(false);

            sellTempHerosDic[invenUnitItemList[i].token.Value<JToken>("id").ToString()] = invenUnitItemList[i].token;
            sellTempHerosDic.Remove(invenUnitItemList[i].token.Value<JToken>("id").ToString());
        }

        resetSellInfo();
        tempSellMoney = 0;
        goldLabel.GetComponent<UILabel>().text = string.Empty + tempSellMoney;
    }
    /// <summary>
    /// Does nothing with an empty selection. Otherwise it collects the chosen server ids and asks
    /// for confirmation when the selection includes a special unit or a high-grade hero;
    /// sellMultiExe runs on confirm or straight away.
    /// </summary>
    [SkipRename]
    private void OnClickSellHero()
    {
        if (sellTempHerosDic != null && sellTempHerosDic.Count > 0)
        {
            JArray heros = new JArray();

            foreach (KeyValuePair<string, JToken> pair in sellTempHerosDic)
            {
                heros.Add(pair.Value);
            }

            bool isDialonOpen = false;
            bool sellDialog = false;

            heroCommonArr = new JArray();

            foreach (KeyValuePair<string, UnitCommonModel> pair in sellUnitDic)
            {
                heroCommonArr.Add(pair.Value.serverId);
            }

            // The loop stops at the first entry that matches either rule, so dictionary order
            // picks the message. If a grade 5 hero comes before a "C0135" hero, the grade warning
            // is shown.
            foreach (KeyValuePair<string, UnitCommonModel> pair in sellUnitDic)
            {
                if (pair.Value.unitId.Equals("C0135") || pair.Value.unitId.Equals("C0136"))
                {
                    sellDialog = true;
                    break;
                }
                // grade - 1 >= 3 means grade 4 or higher; a grade 3 hero does not trigger the
                // warning.
                if (pair.Value.grade - 1 >= 3) //3성이상 가격표시 얼럿팝업
                {
                    isDialonOpen = true;
                    break;
                }
            }
            if (sellDialog)
            {
                ServerData.ConfirmDialog(this.gameObject, "sellMultiExe", Lang.getString("CL02886"));
            }
            else if (isDialonOpen)
            {
                ServerData.ConfirmDialog(this.gameObject, "sellMultiExe", Lang.getString("CL01899"));
            }
            else {
                sellMultiExe();
            }
        }    
    }
	
	
	/// <summary>
	/// Removes each sold hero's button and list entry through deleteUnitItem, which also lowers the
	/// count. It then moves the camera back near the top, clears the selection and shows the server
	/// message.
	/// </summary>
	private void httpResUnitSellMulti(string msg)
    {
		foreach(KeyValuePair<string, UnitCommonModel> pair in sellUnitDic)
		{
            deleteUnitItem(pair.Value);
        }

		cameraTransPos = cameraDragSet.myDragCamera.transform;

		cameraTransPos.localPosition = new Vector3(601, -220, 0f);

        resetSellInfo();
        ServerData.showToast(msg, false);
    }

	/// <summary>
	/// The ids are sent as the JSON text of heroCommonArr inside the request, so OnClickSellHero
	/// must have built that array first.
	/// </summary>
	public void sellMultiExe() {
		ServerData.ServerLoading ();
		Hashtable jsonData = new Hashtable ();
		jsonData.Add ("lang", ServerData.lang);
		jsonData.Add ("svr", ServerData.svr);
		jsonData.Add ("platform", ServerData.platform);
		jsonData.Add ("uid", ServerData.uid);
		jsonData.Add ("itemlist", heroCommonArr.ToString());
		jsonData.Add ("command", "sellmultiunit");
		string json = JsonFx.Json.JsonWriter.Serialize(jsonData);
		HTTPREQUEST.HttpRequest rq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(rq.send());
	}

    #endregion



    /// <summary>
    /// Shows or hides the drag view directly. storage uses it to hide the list while the storage
    /// dialog is open.
    /// </summary>
    public void setViewDragObj(bool active) {
		viewDragObj.SetActive(active);
	}
}
