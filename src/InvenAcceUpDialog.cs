/*
 * Runs a popup where the player spends material accessories, upgrade stones or gems on one target
 * accessory in one of three modes: upgrade, evolve or trade. init records the mode and the target,
 * then setStartlist filters the parent's accessory JSON into acceList. loadList draws one
 * 100-entry page of that list, plus any gem buttons, into an NGUI grid. Selecting items or
 * changing the stone count adjusts a running gold cost here and reports experience to the parent
 * InvenAcceInfoDialog. upgradeClicked locks the dialog and sends the request through the parent;
 * upgradeTweenStart then animates the spent buttons away and sends a fresh accessoryload request,
 * whose reply ServerConnect uses to rebuild the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using HTTPREQUEST;


/// <summary>
/// 악세 강화창
/// </summary>
public class InvenAcceUpDialog : MonoBehaviour
{
	/// <summary>
	/// Mode fixed by init. It picks the title and button texts, the material filter in setStartlist
	/// and ServerConnect, which gem buttons loadList adds, and which parent request upgradeClicked
	/// sends.
	/// </summary>
	public enum ACC_UP_TYPE
    {
        /// <summary>
        /// 강화
        /// </summary>
        UPGRADE,

        /// <summary>
        /// 승급
        /// </summary>
        EVOLVE,

        /// <summary>
        /// 교환
        /// </summary>
        TRADE,
    }


    #region public properties
    /// <summary>
    /// Set by init. loadList, setAddGold, setMinusGold and the stone registration methods
    /// dereference it without a null check, so the dialog works only after init has run.
    /// </summary>
    public InvenAcceInfoDialog unitAcceInfoParent { get; set; }
    /// <summary>
    /// Material chosen for evolve or trade. In those modes upgradeClicked reads either its gem id
    /// or its accessory server id, so it must be set before the action button is pressed.
    /// </summary>
    public InvenAcceItemButton composeItem {get;set;}
	public EquipAcceItemButton composeItem_equip {get;set;}

    #endregion

    /// <summary>
    /// Target accessory passed to init. Its type, grade, serverid and itemid drive the material
    /// filter, the choice of gem buttons, the evolve and trade gold, and the type sent by
    /// requestAcceLoad.
    /// </summary>
    private InvenAccessoryModel model;
    /// <summary>
    /// Filtered JSON entries for every page. setStartlist and ServerConnect replace it,
    /// dynamicSortEquipAcce reorders it, and loadList reads one 100-entry window of it selected by
    /// nowpage.
    /// </summary>
    private JArray acceList = new JArray();
    /// <summary>
    /// init stores the argument here, but setStartlist then overwrites it with the equip dialog's
    /// table model. It supplies the experience and gold tables and the gem inventory counts.
    /// </summary>
    private UnitAcceTableModel dataTableModel;
    /// <summary>
    /// Set when an action request is sent and cleared by ok or cancle; other code can read it
    /// through getIsProcessingNow.
    /// </summary>
    private bool isProcessingNow;

    private Transform buttonPanelTrans;
    private Transform labelPanelTrans;
    private Transform spritePanelTrans;

    /// <summary>
    /// Expansion limit from the equip dialog or the server reply. setPageButton compares it with
    /// ServerData.accessoryMaxInven.
    /// </summary>
    private int maxExpansionSlot;

    private UIPanel gridPanel;
    /// <summary>
    /// Returned by getTweenItemParent, so item buttons can reparent themselves under it while they
    /// animate.
    /// </summary>
    private GameObject tweenItemParentObj;

    private UIGrid grid;
    private GameObject gridObj;
    private UILabel textLabel;
    private UILabel upButtonLabel;
    private UILabel goldLabel;
    private UILabel slotLabel;
    private UILabel titleLabel;

    private UISprite upButtonSprite;
    /// <summary>
    /// Public copy of the mode, assigned in init and read by every mode-dependent branch below.
    /// </summary>
    public ACC_UP_TYPE type;

    //900이상인 제단아이템들 처리를 위해 int로 만든 임시 버전
    private int gold;

    private GameObject optionPanel;
    /// <summary>
    /// Seven name labels paired by index with stateValueLabelList; setOptionPanel fills up to seven
    /// rows and blanks the rest.
    /// </summary>
    private BetterList<UILabel> stateLabelList;
    private BetterList<UILabel> stateValueLabelList;

	private GameObject skillPanel;
	private UISprite skillSprite;
	private UILabel skillLabel;
	private UILabel conditionLabel;
	
    /// <summary>
    /// Highlight markers for the five page buttons. Each pageN method turns on only its own marker.
    /// </summary>
    private GameObject page1SelObj;
    private GameObject page2SelObj;
    private GameObject page3SelObj;
    private GameObject page4SelObj;
    private GameObject page5SelObj;

    /// <summary>
    /// Lock overlays for the page buttons. setPageButton hides them for unlocked pages and never
    /// shows them again.
    /// </summary>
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

	/// <summary>
	/// Inventory accessories currently chosen as upgrade material. upgradeClicked sends their
	/// server ids, the experience checks total their grade experience, and loadList clears the list
	/// on every redraw.
	/// </summary>
	private BetterList<InvenAcceItemButton> selectedAccItemList = new BetterList<InvenAcceItemButton>();
	/// <summary>
	/// Equipped-item selection. checkMaxStoneCount adds its experience, and upgradeClicked treats
	/// the selection as empty only when both lists are empty.
	/// </summary>
	private BetterList<EquipAcceItemButton> selectedAccItemList_equip = new BetterList<EquipAcceItemButton>();

    private UILabel sortLabel;

    private UIScrollView acceScroll;

    private GameObject acceUpStonePanel;
    /// <summary>
    /// Number of upgrade stones registered. The register methods keep gold and parent experience in
    /// step with it; Update never steps it below 1, min resets it to 1, and UnregisterUpStoneAll
    /// resets it to 0.
    /// </summary>
    public int acceUpstoneCount;
    private UILabel useUpGemLabel;
    /// <summary>
    /// Stone button passed to OnUpgradeStone. cancle and ok deselect it, so OnUpgradeStone must run
    /// before either of them.
    /// </summary>
    private InvenAcceItemButton chkButton;

    /// <summary>
    /// Snapshot of the real inventory capacity. The page methods overwrite
    /// ServerData.accessoryMaxInven with 100 on full pages, and this value restores it on the last
    /// unlocked page.
    /// </summary>
    private int tempMaxInven;
    /// <summary>
    /// Zero-based page index. loadList shows entries from nowpage*100 up to but not including
    /// (nowpage+1)*100.
    /// </summary>
    private int nowpage;
    private int tempnowInven;
    /// <summary>
    /// Count of accessory buttons drawn by the last loadList call; setSlotLabel displays it.
    /// </summary>
    private int invencount;
    /// <summary>
    /// True until the first setSlotLabel call. That call seeds the counters from the full acceList
    /// length instead of the page count.
    /// </summary>
    private bool firstcount = true;
    /// <summary>
    /// Sort toggle. dynamicSortEquipAcce sorts by grade when this is true and by level when false,
    /// then flips it, so the first sort after opening is by level.
    /// </summary>
    private bool isGrade = false;
    /// <summary>
    /// Passed to the parent by close. It starts true and becomes false once upgradeClicked has sent
    /// any request.
    /// </summary>
    private bool chknorefresh = true;

    //Max up
    private int plusCheck = 0;
    /// <summary>
    /// plusCheck and minusCheck share one scheme: 0 idle, 1 button held, 2 button just released.
    /// Update polls them every frame.
    /// </summary>
    private int minusCheck = 0;
    /// <summary>
    /// Countdown to the next automatic step while a plus or minus button is held; both buttons
    /// share it.
    /// </summary>
    private float upDeltaTime = 0f;
    /// <summary>
    /// Wait before the following step. It shrinks while a button is held and is reset to 1 second
    /// when the button is released.
    /// </summary>
    private float timeDelay = 0f;
    /// <summary>
    /// Upgrade stones owned, read from the gem inventory by loadList in upgrade mode. It caps max
    /// and the plus repeat.
    /// </summary>
    private int fullgemCount;

	/// <summary>
	/// Gem button created by loadList in upgrade mode. upgradeTweenStart adds it to the animated
	/// list when any stones are registered.
	/// </summary>
	private InvenAcceItemButton AcceUpStoneButton;
	/// <summary>
	/// Buttons still animating after an upgrade. tweenCompleteCallback removes each one and
	/// finishes the sequence when the list becomes empty.
	/// </summary>
	private BetterList<InvenAcceItemButton> tweeningItemList;
	private BetterList<EquipAcceItemButton> tweeningItemList_equip;
	
	/// <summary>
	/// Sort key for one acceList entry. idx keeps the entry's original position so the sorted order
	/// can be mapped back to the JSON tokens.
	/// </summary>
	private struct SortObj
	{
		public int grade;
		public int level;
		public int idx;
        public int elite;
	};
	
	private static Dictionary<string, int> ale = new Dictionary<string, int>{ { "ATK", 0}, { "DEF", 1}, { "Health", 2}, { "Heal", 3}, { "MveSpd", 4}, { "AtkSpd", 5}, { "SkillDmg", 6}, { "SkillRate", 7}, { "SkillCooltime", 8}, { "CriticalResist", 9}, { "Critical", 10}, { "CriticalPercent", 11}, { "SkillEff", 12}, { "DefCrack", 13}, { "Anger_gauge_up", 14}, { "Sweap_Block", 15}, { "Super_Armor", 16}, { "Proc_CriticalHit", 17}, { "Proc_Immortal", 18}, { "Proc_StunBlock", 19}, { "Proc_DreadBlock", 20}, { "Proc_IceBlock", 21}, { "Proc_SlowBlock", 22}, { "Proc_PoisonBlock", 23}, { "Proc_AirborneBlock", 24}, { "Proc_SilenceBlock", 25}, { "Proc_BurnBlock", 26}, { "Proc_UntargetBlock", 27}, { "Proc_TurnBackBlock", 28}, { "Proc_DebuffBlock", 29}, { "invincible", 30}, { "Proc_Bat", 31}, { "Proc_UntargetBlock_10sec", 32}, { "Proc_Poison_Recovery", 33}, { "Proc_Stun_MoveSpd", 34}, { "ReflectionPercent", 35}, { "PartyBuffSkillEffect", 36}, { "MgcAtkUp", 37}, { "MgcRvsUp", 38}, { "Anger_gra_in", 39}, { "Anger_sec", 40}};
	private static Dictionary<string, int> alf = new Dictionary<string, int>{ { "Anger_gra_in", 0}, { "Anger_sec", 1}, { "ATK", 2}, { "AtkSpd", 3}, { "Critical", 4}, { "CriticalPercent", 5}, { "CriticalResist", 6}, { "DefCrack", 7}, { "DefCrackLv", 8}, { "Heal", 9}, { "Health", 10}, { "MveSpd", 11}, { "Proc_AirborneBlock", 12}, { "Proc_BurnBlock", 13}, { "Proc_CriticalHit", 14}, { "Proc_DebuffBlock", 15}, { "Proc_Dread", 16}, { "Proc_DreadBlock", 17}, { "Proc_Ice", 18}, { "Proc_IceBlock", 19}, { "Proc_Immortal", 20}, { "Proc_NaturalHealth", 21}, { "Proc_Poison", 22}, { "Proc_PoisonBlock", 23}, { "Proc_PoisonRecovery", 24}, { "Proc_Bat", 25}, { "Proc_Slow", 26}, { "Proc_SlowBlock", 27}, { "Proc_Stun", 28}, { "Proc_Stun_MoveSpd", 29}, { "Proc_StunBlock", 30}, { "Proc_TurnBackBlock", 31}, { "Proc_Untarget", 32}, { "Proc_UntargetBlock", 33}, { "Proc_UntargetBlock_10sec", 34}, { "SkillCooltime", 35}, { "SkillDmg", 36}, { "SkillEff", 37}, { "SkillRate", 38}, { "Sweap_Block", 39}, { "Super_Armor", 40}, { "PartyBuffSkillEffect",41}, { "Proc_Silence",42}, { "Proc_DebuffDispel",43}, { "Proc_Draw_Debuff",44}, { "Proc_DebuffDispel_ATK",45}, { "Proc_DebuffDispel_Def",46}, { "Proc_DebuffDispel_CriticalRate",47}, { "Proc_DebuffDispel_SkillCRate",48},{"Proc_SilenceBlock",49},{"CriticalResistLv",50},{"Immune_Silence",51},{"Juggling",52},{"SwitchingDoT",53},{"SwitchingDebuff",54},{"InvincibleHit15_off",55},{"Proc_DebuffDispel_Multi",56}};
	private static Dictionary<string, int> alg = new Dictionary<string, int>{ { "ATK", 0}, { "DEF", 1}, { "Health", 2}, { "Heal", 3}, { "MveSpd", 4}, { "AtkSpd", 5}, { "SkillDmg", 6}, { "SkillRate", 7}, { "SkillCooltime", 8}, { "CriticalResist", 9}, { "Critical", 10}, { "CriticalPercent", 11}, { "SkillEff", 12}, { "DefCrack", 13}, { "Anger_gauge_up", 14}, { "Sweap_Block", 15}, { "Super_Armor", 16}, { "Proc_CriticalHit", 17}, { "Proc_Immortal", 18}, { "Proc_StunBlock", 19}, { "Proc_DreadBlock", 20}, { "Proc_IceBlock", 21}, { "Proc_SlowBlock", 22}, { "Proc_PoisonBlock", 23}, { "Proc_AirborneBlock", 24}, { "Proc_SilenceBlock", 25}, { "Proc_BurnBlock", 26}, { "Proc_UntargetBlock", 27}, { "Proc_TurnBackBlock", 28}, { "Proc_DebuffBlock", 29}, { "invincible", 30}, { "Proc_Bat", 31}, { "Proc_UntargetBlock_10sec", 32}, { "Proc_Poison_Recovery", 33}, { "Proc_Stun_MoveSpd", 34}, { "ReflectionPercent", 35}, { "PartyBuffSkillEffect", 36}, { "MgcAtkUp", 37}, { "MgcRvsUp", 38}, { "Anger_gra_in", 39}, { "Anger_sec", 40}};

	/// <summary>
	/// Caches child objects by their path in the prefab. A renamed or missing child makes Find
	/// return null, and the following GetComponent or gameObject access then throws during Awake.
	/// </summary>
	void Awake()
	{
		//UI 요소들 찾아와서 변수에 담아두기
		buttonPanelTrans = transform.Find("ButtonPanel");
		labelPanelTrans = transform.Find("LabelPanel");
		
		gridPanel = transform.Find("GridPanel").GetComponent<UIPanel>();
		grid = gridPanel.transform.Find("Grid").GetComponent<UIGrid>();
		gridObj = grid.gameObject;
		tweenItemParentObj = transform.Find("tweenitemPanel").gameObject;

		upButtonSprite = buttonPanelTrans.Find("UpgradeButton").Find("Background").GetComponent<UISprite>();
		
		textLabel = labelPanelTrans.Find("Text").GetComponent<UILabel>();
		upButtonLabel = labelPanelTrans.Find("Button").GetComponent<UILabel>();
		goldLabel = labelPanelTrans.Find("Gold").GetComponent<UILabel>();
		titleLabel = labelPanelTrans.Find("Title").GetComponent<UILabel>();
		
		slotLabel = buttonPanelTrans.Find("SlotButton").Find("SlotCountLabel").GetComponent<UILabel>();


		optionPanel = transform.Find("optionPanel").gameObject;


		stateLabelList = new BetterList<UILabel>();
		stateValueLabelList = new BetterList<UILabel>();
		
		//좌측에 보이는 여러가지 능력치들
		Transform stateParentTrans = optionPanel.transform.Find("State");	
		stateLabelList.Add(stateParentTrans.Find("State1").GetComponent<UILabel>());
		stateLabelList.Add(stateParentTrans.Find("State2").GetComponent<UILabel>());
		stateLabelList.Add(stateParentTrans.Find("State3").GetComponent<UILabel>());
		stateLabelList.Add(stateParentTrans.Find("State4").GetComponent<UILabel>());
		stateLabelList.Add(stateParentTrans.Find("State5").GetComponent<UILabel>());
		stateLabelList.Add(stateParentTrans.Find("State6").GetComponent<UILabel>());
		stateLabelList.Add(stateParentTrans.Find("State7").GetComponent<UILabel>());
		
		stateValueLabelList.Add(stateParentTrans.Find("State1Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateParentTrans.Find("State2Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateParentTrans.Find("State3Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateParentTrans.Find("State4Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateParentTrans.Find("State5Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateParentTrans.Find("State6Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateParentTrans.Find("State7Value").GetComponent<UILabel>());

		skillPanel = transform.Find("optionPanel/SkillPanel").gameObject;
		skillSprite = transform.Find("optionPanel/SkillPanel/SkillSprite").GetComponent<UISprite>();
		skillLabel = transform.Find("optionPanel/SkillPanel/SpecialOptionLabel").GetComponent<UILabel>();
		conditionLabel = transform.Find("optionPanel/SkillPanel/ConditionLabel").GetComponent<UILabel>();
		
		page1SelObj = transform.Find("ButtonPanel/PageButton1/SelectPanel").gameObject;
		page2SelObj = transform.Find("ButtonPanel/PageButton2/SelectPanel").gameObject;
		page3SelObj = transform.Find("ButtonPanel/PageButton3/SelectPanel").gameObject;
		page4SelObj = transform.Find("ButtonPanel/PageButton4/SelectPanel").gameObject;
		page5SelObj = transform.Find("ButtonPanel/PageButton5/SelectPanel").gameObject;


		page1LockObj = transform.Find("ButtonPanel/PageButton1/LockPanel").gameObject;
		page2LockObj = transform.Find("ButtonPanel/PageButton2/LockPanel").gameObject;
		page3LockObj = transform.Find("ButtonPanel/PageButton3/LockPanel").gameObject;
		page4LockObj = transform.Find("ButtonPanel/PageButton4/LockPanel").gameObject;
		page5LockObj = transform.Find("ButtonPanel/PageButton5/LockPanel").gameObject;

		page1LockIconObj = transform.Find("ButtonPanel/PageButton1/LockPanel/lockicon").gameObject;
		page2LockIconObj = transform.Find("ButtonPanel/PageButton2/LockPanel/lockicon").gameObject;
		page3LockIconObj = transform.Find("ButtonPanel/PageButton3/LockPanel/lockicon").gameObject;
		page4LockIconObj = transform.Find("ButtonPanel/PageButton4/LockPanel/lockicon").gameObject;
		page5LockIconObj = transform.Find("ButtonPanel/PageButton5/LockPanel/lockicon").gameObject;

		page1PlusObj = transform.Find("ButtonPanel/PageButton1/LockPanel/plusicon").gameObject;
		page2PlusObj = transform.Find("ButtonPanel/PageButton2/LockPanel/plusicon").gameObject;
		page3PlusObj = transform.Find("ButtonPanel/PageButton3/LockPanel/plusicon").gameObject;
		page4PlusObj = transform.Find("ButtonPanel/PageButton4/LockPanel/plusicon").gameObject;
		page5PlusObj = transform.Find("ButtonPanel/PageButton5/LockPanel/plusicon").gameObject;

		sortLabel = transform.Find("ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel>();
		acceScroll = transform.Find("GridPanel").GetComponent<UIScrollView>();

        acceUpStonePanel = transform.Find("upgradeStonePanel").gameObject;
        useUpGemLabel = transform.Find("upgradeStonePanel/LabelPanel/countLabel").GetComponent<UILabel>();


        // Starts with an empty hint, zero gold and the default button text until init sets the
        // mode-specific texts.
        textLabel.text = string.Empty;
		upButtonLabel.text = Lang.getString("CL00262", false);
        goldLabel.text = "0";
		gold = 0;

        // Both timers start at 1 second. The Update release branch uses timeDelay == 1.0f to tell
        // a short tap from a hold.
        timeDelay = 1.0f;
        upDeltaTime = timeDelay;
	}


    public GameObject getTweenItemParent()
    {
        return tweenItemParentObj;
    }

    /// <summary>
    /// Opens the stone panel for the given button. min() then clears any earlier stones and
    /// registers one stone if the target is not already filled and a stone is owned.
    /// </summary>
    public void OnUpgradeStone(InvenAcceItemButton check)
    {
        chkButton = check;
        useUpGemLabel.text = "0";
        acceUpStonePanel.SetActive(true);
        min();
    }



    /// <summary>
    /// Must run before any other public method. It records the target, the mode and the parent,
    /// marks the parent as being in this dialog, sets texts for the mode and builds the first list.
    /// </summary>
    public void init(InvenAccessoryModel model, InvenAcceInfoDialog acceInfoParent, InvenAcceUpDialog.ACC_UP_TYPE type, UnitAcceTableModel dataTableModel)
    {
        // Pop-in effect: the dialog scales from 1% of its size to its current local scale over
        // half a second.
        iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 0.01f, "y", 0.01f,   "time", 0.5f, "islocal", true));
        this.dataTableModel = dataTableModel;
        
        unitAcceInfoParent = acceInfoParent;
        this.model = model;
        
        this.type = type;
        // Matched by setAccUp(false) in close.
        unitAcceInfoParent.setAccUp(true);
        
        if (type == ACC_UP_TYPE.UPGRADE)
        {
			titleLabel.text = Lang.getString("CL01495", false);
            textLabel.text = Lang.getString("CL00270", false);
            upButtonLabel.text = Lang.getString("CL00262", false);
        }
        else if (type == ACC_UP_TYPE.EVOLVE)
        {
			titleLabel.text = Lang.getString("CL01477", false);
            textLabel.text = Lang.getString("CL00609", false);
            upButtonLabel.text = Lang.getString("CL00109", false);
        }
        else if (type == ACC_UP_TYPE.TRADE)
        {
			titleLabel.text = Lang.getString("CL01476", false);
            textLabel.text = Lang.getString("CL00608", false);
            upButtonLabel.text = Lang.getString("CL00815", false);
        }

        // Builds acceList from the parent's cached data, so the dialog opens without a server
        // round trip.
        setStartlist();
    }
    
    
    
    //서버에서 악세 리스트 요청(서버에서 아이템 로드 안시키기 위한 새 요청)
    private void requestAcceLoad(int menuType)
    {
        // Shows the loading indicator; the accessoryload branch of ServerConnect removes it when
        // the reply arrives.
        ServerData.ServerLoading();        
        Hashtable data = new Hashtable();        
        data.Add("lang", ServerData.lang);        
        data.Add("svr", ServerData.svr);        
        data.Add("platform", ServerData.platform);        
        data.Add("uid", ServerData.uid);        
        data.Add("type", menuType);        
        data.Add("command", "accessoryload");        
        // The reply is routed to the method named by the last HttpRequest argument, so
        // ServerConnect must keep that name.
        string sendData = JsonFx.Json.JsonWriter.Serialize(data);        
        HttpRequest hr = new HttpRequest(HttpUrlFactory.ACCESSORY, this.gameObject, sendData, 1, 0, "ServerConnect");        
        StartCoroutine(hr.send());
    }
    
    
    
    //합치기 버튼에 보여줄 라벨들 셋팅
    private void setSlotLabel()
    {
        // The first call seeds both counters from the full list length. After that, invencount
        // holds the count from the last loadList call.
        if (firstcount)
        {
            tempnowInven = this.acceList.Count;
            invencount = this.acceList.Count;
            firstcount = false;
        }
        // A page never holds more than 100 entries, so the shown count is capped at 100.
        if (invencount > 100)
        {
            invencount = 100;
        }
        // For example, 37 entries on the last page with a capacity of 120 shows "37 / 120".
        slotLabel.text = invencount + " / " + ServerData.accessoryMaxInven;
    }
    




    [Beebyte.Obfuscator.SkipRename]
    public void sortClicked()
    {
        // Sorting redraws the grid, so registered stones are released and the gold cost is reset
        // first.
        if (acceUpstoneCount > 0)
        {
            cancle();
        }

        gold = 0;
        goldLabel.text = "0";
        dynamicSortEquipAcce();
    }



    private void dynamicSortEquipAcce()
    {
        // Holds the unsorted array so each SortObj.idx still points at the right token after
        // acceList is replaced below.
        JArray tmpAcceArray = this.acceList;
        BetterList<SortObj> tmpList = new BetterList<SortObj>();
        for (int i = 0; i < this.acceList.Count; ++i)
        {
            JToken acceObj = this.acceList[i];
            SortObj tmp;
            tmp = new SortObj();
            tmp.grade = this.acceList[i].Value<int>("grade");
            tmp.level = this.acceList[i].Value<int>("level");
            tmp.idx = i;

            // Elite flag is 1 when the item's grade frame equals either of the two names, compared
            // without regard to case; it is the last tie-breaker in both sort orders.
            if (string.Compare(ServerData.getItemGradeFrame(this.acceList[i].Value<string>("itemid").ToString()), "Elite_Item", true) == 0 ||
                string.Compare(ServerData.getItemGradeFrame(this.acceList[i].Value<string>("itemid").ToString()), "Apostle_Item", true) == 0)
            {
                tmp.elite = 1;
            }
            else
            {
                tmp.elite = 0;
            }
            tmpList.Add(tmp);
        }	
        
        BetterList<SortObj> tmpSortedList = new BetterList<SortObj>();

        // Grade order: grade descending, then level descending, then elite before non-elite. The
        // toggle is flipped here so the next click uses the other order.
        if (isGrade)
        {
            // 등급정렬
            isGrade = false;
			sortLabel.text = Lang.getString("CL01898", false);
            for (int i = 0; i < tmpList.size; ++i)
            {
                int idx = 0;
                // Insertion sort that walks the sorted list and stops at the first entry the new
                // item outranks. Equal items go after existing ones, so ties keep their original
                // order. Example: (grade 3, level 10), (5, 2), (5, 7) become (5, 7), (5, 2), (3,
                // 10).
                for (int j = 0; j < tmpSortedList.size; ++j)
                {
                    if (tmpList[i].grade > tmpSortedList[j].grade)
                        break;
                    
                    if (tmpList[i].grade == tmpSortedList[j].grade &&
                        tmpList[i].level > tmpSortedList[j].level)
                        break;
                    
                    if (tmpList[i].grade == tmpSortedList[j].grade &&
                        tmpList[i].level == tmpSortedList[j].level &&
                        tmpList[i].elite > tmpSortedList[j].elite)
                        break;
                    
                    ++idx;
                }
                
                tmpSortedList.Insert(idx, tmpList[i]);
            }
        }
        else
        {
            // 레벨정렬
            isGrade = true;
			// Level order: level descending, then grade descending, then elite first when both
			// grade and level match.
			sortLabel.text = Lang.getString("CL02724", false);
            for (int i = 0; i < tmpList.size; ++i)
            {
                int idx = 0;
                for (int j = 0; j < tmpSortedList.size; ++j)
                {
                    if (tmpList[i].level > tmpSortedList[j].level)
                        break;
                    
                    if (tmpList[i].level == tmpSortedList[j].level &&
                        tmpList[i].grade > tmpSortedList[j].grade)
                        break;

                    if (tmpList[i].grade == tmpSortedList[j].grade &&
                        tmpList[i].level == tmpSortedList[j].level &&
                        tmpList[i].elite > tmpSortedList[j].elite)
                        break;

                    ++idx;
                }

                tmpSortedList.Insert(idx, tmpList[i]);
            }
        }
        // Rebuilds the JSON array in sorted order from the saved indexes, replaces acceList and
        // redraws the current page.
        JArray tmpArray = new JArray();
        for (int i=0; i<tmpSortedList.size; i++)
        {
            tmpArray.Add(tmpAcceArray[tmpSortedList[i].idx]);
        }
        tmpSortedList.Clear();
        acceList = tmpArray;
        loadList(); 
    }

    private void setPageButton()
    {

        // Page 1 is always open and selected. Page N (2 to 5) is unlocked when
        // ServerData.accessoryMaxPage is greater than N-2; for example, a value of 2 unlocks pages
        // 2 and 3.
        page1LockObj.SetActive(false);
        page1SelObj.SetActive(true);

        page2PlusObj.SetActive(false);
        // Every branch in these page blocks hides the plus icon, so the unlocked page count
        // changes only the lock overlay.
        if (ServerData.accessoryMaxPage > 0)
        {
            //인벤 페이지 2 해금 
            page2LockObj.SetActive(false);
            page2PlusObj.SetActive(false);
        }
        else if(ServerData.accessoryMaxPage == 0 && ServerData.accessoryMaxInven == maxExpansionSlot)
        {
            page2PlusObj.SetActive(false);
        }
        else
        {
            page2PlusObj.SetActive(false);
        }

        if (ServerData.accessoryMaxPage > 1)
        {
            //인벤 3 해금
            page3LockObj.SetActive(false);
            page3PlusObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 1 && ServerData.accessoryMaxInven == maxExpansionSlot)
        {
            page3PlusObj.SetActive(false);
        }
        else
        {
            page3PlusObj.SetActive(false);
        }

        if (ServerData.accessoryMaxPage > 2)
        {
            //인벤 4 해금
            page4LockObj.SetActive(false);
            page4PlusObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 2 && ServerData.accessoryMaxInven == maxExpansionSlot)
        {
            page4PlusObj.SetActive(false);
        }
        else
        {
            page4PlusObj.SetActive(false);
        }

        if (ServerData.accessoryMaxPage > 3)
        {
            //인벤 5 해금
            page5LockObj.SetActive(false);
            page5PlusObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 3 && ServerData.accessoryMaxInven == maxExpansionSlot)
        {
            page5PlusObj.SetActive(false);
        }
        else
        {
            page5PlusObj.SetActive(false);
        }
    }




    private void setStartlist()
	{
		// Reads the accessory list, table model and expansion limit from the equip dialog reached
		// through the parent. tempMaxInven snapshots the capacity before the page methods change
		// it.
		JArray instList = unitAcceInfoParent.baseDialog.equipDialog.getAcceList();
		dataTableModel = unitAcceInfoParent.baseDialog.equipDialog.getTableModel();
		maxExpansionSlot = unitAcceInfoParent.baseDialog.equipDialog.getMaxSlot();
		tempMaxInven = ServerData.accessoryMaxInven;

		this.acceList = new JArray();
		// Accessories split into two families by type: above 3 and below 4. Materials must come
		// from the same family as the target.
		if (model.type > 3) //300 이상이 2차 스킬
		{
			for (int i = 0; i < instList.Count; i++)
			{
				InvenAccessoryModel item = new InvenAccessoryModel(instList[i]);
				if (item.type > 3)
				{
					// The target itself and any equipped accessory are always excluded, and locked
					// items are skipped in every mode.
					if (item.serverid != model.serverid && item.equip_id == 0)
					{
						// Upgrade accepts any remaining item. Evolve requires the same grade,
						// maximum level and the same itemid. Trade requires the same grade and
						// maximum level.
						if (type == ACC_UP_TYPE.UPGRADE)
						{
							//강화
							if (!item.itemLock)
							{
								this.acceList.Add(instList[i]);
							}
						}
						else if (type == ACC_UP_TYPE.EVOLVE)
						{
							//승급
							if (!item.itemLock)
							{
								//비슷한 아이템
								if (item.grade == model.grade && item.level == ServerData.ACCESSORYMAXLEVEL && model.itemid == item.itemid)
								{
									this.acceList.Add(instList[i]);
								}
							}
						}
						else if (type == ACC_UP_TYPE.TRADE)
						{
							//특성바꾸기 같은등급 100레벨
							if (!item.itemLock)
							{
								if (item.grade == model.grade && item.level == ServerData.ACCESSORYMAXLEVEL)
								{
									this.acceList.Add(instList[i]);
								}
							}
						}
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < instList.Count; i++)
			{
				InvenAccessoryModel item = new InvenAccessoryModel(instList[i]);
				if (item.type < 4)
				{
					if (item.serverid != model.serverid && item.equip_id == 0)
					{
						if (type == ACC_UP_TYPE.UPGRADE)
						{
							//강화
							if (!item.itemLock)
							{
								this.acceList.Add(instList[i]);
							}
						}
						else if (type == ACC_UP_TYPE.EVOLVE)
						{
							//승급
							if (!item.itemLock)
							{
								//비슷한 아이템
								if (item.grade == model.grade && item.level == ServerData.ACCESSORYMAXLEVEL && model.itemid == item.itemid)
								{
									this.acceList.Add(instList[i]);
								}
							}
						}
						else if (type == ACC_UP_TYPE.TRADE)
						{
							//특성바꾸기 같은등급 100레벨
							if (!item.itemLock)
							{
								if (item.grade == model.grade && item.level == ServerData.ACCESSORYMAXLEVEL)
								{
									this.acceList.Add(instList[i]);
								}
							}
						}
					}
				}
			}
		}

        // loadList dereferences the parent unconditionally, so the list is drawn only when a
        // parent is present.
        if (unitAcceInfoParent != null)
        {
            loadList();
        }
        

        
        // page1 resets the page index, redraws the list, sets the capacity shown and updates the
        // slot label; setPageButton then sets the lock overlays.
        page1();  //1 페이지 클릭과 동일하게 맵핑
        setPageButton();//페이지선택 버튼 세팅
    }


    void Update()
    {
        // Held plus button: a step fires each time the countdown expires. With no earlier steps
        // the waits run 1.0, 1.0, 0.8, 0.6, 0.4, 0.2 s, then about one frame, then 0.1 s for each
        // later step.
        if (plusCheck == 1)
        {
            upDeltaTime -= Time.deltaTime;
            if (upDeltaTime <= 0)
            {
                // Stops repeating and shows a toast once the registered count reaches the owned
                // stones.
                if (fullgemCount <= acceUpstoneCount)
                {
                    timeDelay = 1.0f;
                    upDeltaTime = timeDelay;
                    plusCheck = 0;
					ServerData.showToast(Lang.getString("CL00294", false), false);
                    return;
                }
                // The countdown is reloaded with the current wait before the wait shrinks, which
                // is why the first two waits are both 1 second.
                upDeltaTime = timeDelay;

                if(timeDelay > 0.1f)
                    timeDelay -= 0.2f;
                else
                    timeDelay = 0.1f;


                // When the selected materials and stones already fill the target to maximum level,
                // the count is left unchanged and no toast is shown.
                if(!isMaxLevelRegistered())
                {
                    this.acceUpstoneCount++;
                    useUpGemLabel.text = this.acceUpstoneCount.ToString();
                    registerUpStone(null, true);
                }
                CCLog.Log("acce up stone count 1 is : " + this.acceUpstoneCount);
            }
        }
        else if (plusCheck == 2)
        {
            // On release, timeDelay is still 1.0 only if no timed step ran, so a short tap adds
            // exactly one stone and releasing after a hold adds none.
            if (timeDelay == 1.0f)
            {
                if (fullgemCount <= acceUpstoneCount)
                {
                    timeDelay = 1.0f;
                    upDeltaTime = timeDelay;
                    plusCheck = 0;
					ServerData.showToast(Lang.getString("CL00294", false), false);
                    return;
                }

                if (!isMaxLevelRegistered())
                {
                    this.acceUpstoneCount++;
                    useUpGemLabel.text = this.acceUpstoneCount.ToString();
                    registerUpStone(null, true);
                }
                CCLog.Log("acce up stone count 2 is : " + this.acceUpstoneCount);
            }

            // Resetting the timers here lets the next press start again with a full 1-second wait.
            timeDelay = 1.0f;
            upDeltaTime = timeDelay;
            plusCheck = 0;
        }

        //MinusClicked
        if (minusCheck == 1)
        {
            upDeltaTime -= Time.deltaTime;
            if (upDeltaTime <= 0)
            {
                // Minus never takes the count below 1; only UnregisterUpStoneAll clears it to 0.
                if (1 >= acceUpstoneCount)
                {
                    timeDelay = 1.0f;
                    upDeltaTime = timeDelay;
                    minusCheck = 0;
                    return;
                }

                upDeltaTime = timeDelay;

                if (timeDelay > 0.1f)
                    timeDelay -= 0.2f;
                else
                    timeDelay = 0.1f;


                this.acceUpstoneCount--;
                useUpGemLabel.text = this.acceUpstoneCount.ToString();
                registerUpStone(null, false);
                CCLog.Log("acce up stone count 3 is : " + this.acceUpstoneCount);
            }
        }
        else if (minusCheck == 2)
        {
            if (timeDelay == 1.0f)
            {
                if (1 >= acceUpstoneCount)
                {
                    timeDelay = 1.0f;
                    upDeltaTime = timeDelay;
                    minusCheck = 0;
                    return;
                }

                this.acceUpstoneCount--;
                useUpGemLabel.text = this.acceUpstoneCount.ToString();
                registerUpStone(null, false);
                CCLog.Log("acce up stone count 4 is : " + this.acceUpstoneCount);
            }

            timeDelay = 1.0f;
            upDeltaTime = timeDelay;
            minusCheck = 0;
        }
    }

    
    [Beebyte.Obfuscator.SkipRename]
    public void plusClicked()
    {
        plusCheck = 1;
    }


    [Beebyte.Obfuscator.SkipRename]
    public void plusRelease()
    {
        plusCheck = 2;
    }


    [Beebyte.Obfuscator.SkipRename]
    public void minusClicked()
    {
        minusCheck = 1;
    }


    [Beebyte.Obfuscator.SkipRename]
    public void minusRelease()
    {
        minusCheck = 2;
    }


    [Beebyte.Obfuscator.SkipRename]
    public void max()
    {
        // Upper bound is the stones that still fit before maximum level, capped by the stones
        // owned. Example: 12 fit, 50 owned, 1 registered, so the count becomes 12 and
        // registerUpStoneAll receives 11.
        int maxStoneCount = checkMaxStoneCount();
        if (fullgemCount <= maxStoneCount)
        {
            maxStoneCount = fullgemCount;
        }
        int more = maxStoneCount - this.acceUpstoneCount;
        this.acceUpstoneCount = maxStoneCount;
        useUpGemLabel.text = this.acceUpstoneCount.ToString();

        registerUpStoneAll(more);

    }

    [Beebyte.Obfuscator.SkipRename]
    public void min()
    {
        // Clears every registered stone, then registers one stone when the target has room and at
        // least one stone is owned. The count therefore ends at 1 or 0.
        UnregisterUpStoneAll();
        if (!isMaxLevelRegistered())
        {
            if (fullgemCount <= 0)
                return;
            
            this.acceUpstoneCount++;
            useUpGemLabel.text = this.acceUpstoneCount.ToString();
            registerUpStone(null, true);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    public void cancle()
    {
        // Drops every registered stone, closes the panel, deselects the stone button and releases
        // the action lock.
        UnregisterUpStoneAll();
        acceUpStonePanel.SetActive(false);
        chkButton.isSelect = false;
        chkButton.changeSelect();

        releaseButtonLock();
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ok()
    {
        // Keeps the registered stones and closes the panel. The stone button is deselected only
        // when no stones ended up registered.
        acceUpStonePanel.SetActive(false);
        releaseButtonLock();

        if (acceUpstoneCount == 0)
        {
            chkButton.isSelect = false;
            chkButton.changeSelect();
        }
    }


    
    
    

    //================================================================================================

    
    
    
    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        // Server replies come here as JSON text; the command field selects the handler, and other
        // commands are ignored.
        JToken token = JsonConvert.DeserializeObject<JToken>(text);
        string command = token.Value<string>("command");
        
        switch (command)
        {
            case "accessoryload":
            {
                // 데이터 테이블의 정보를 로드
                this.acceList = new JArray();
                ServerData.ServerLoadingDelete();
                // Refreshes the table model, including the gem inventory counts loadList reads,
                // from the reply before the list is rebuilt.
                dataTableModel.init(token);
                
                JArray instList = token.Value<JArray>("list");
                for (int i = 0; i < instList.Count; i++) {
                    InvenAccessoryModel item = new InvenAccessoryModel(instList[i]);
                    
                    // Same exclusions and mode rules as setStartlist, but without the split by
                    // type family.
                    if (item.serverid != model.serverid && item.equip_id == 0)
                    {
                        if (type == ACC_UP_TYPE.UPGRADE) //강화
                        {
                            if (!item.itemLock) {
                                this.acceList.Add(instList[i]);
                            }
                        }
                        else if (type == ACC_UP_TYPE.EVOLVE) //승급
                        {
                            if (!item.itemLock)
                            {
                                //비슷한 아이템
                                if (item.grade == model.grade && item.level == ServerData.ACCESSORYMAXLEVEL && model.itemid == item.itemid)
                                {
                                    this.acceList.Add(instList[i]);
                                }
                            }
                        }
                        else if (type == ACC_UP_TYPE.TRADE) //특성바꾸기 같은등급 100레벨
                        {
                            if (!item.itemLock)
                            {
                                if (item.grade == model.grade && item.level == ServerData.ACCESSORYMAXLEVEL)
                                {
                                    this.acceList.Add(instList[i]);
                                }
                            }
                        }
                    }
                }
                
                // Stores the capacity, the page count and the expansion limit from the reply in
                // shared ServerData, and snapshots the capacity again.
                ServerData.accessoryMaxInven = token.Value<int>("maxinven");
                ServerData.accessoryMaxPage = token.Value<int>("maxpage");
                maxExpansionSlot = token.Value<int>("maxexpansion");
                tempMaxInven = ServerData.accessoryMaxInven;
                
                if (unitAcceInfoParent != null)
                {
                    loadList();
                }
                
                // sortClicked flips the sort toggle and redraws; page1 then returns to the first
                // page and redraws again.
                sortClicked();
                page1();  //1 페이지 클릭과 동일하게 맵핑
                setPageButton();//페이지선택 버튼 세팅
                break;
            }
        }
    }







    [Beebyte.Obfuscator.SkipRename]
    public void page1()
    {
        // Page 1 is always reachable. Registered stones are released and the gold cost is reset
        // because loadList rebuilds every button.
        nowpage = 0;
        if (acceUpstoneCount > 0)
        {
            cancle();
        }

        gold = 0;
        goldLabel.text = "0";

        loadList();
        // Shows a capacity of 100 when a later page exists, otherwise the real capacity.
        // ServerData.accessoryMaxInven is shared, so other readers see this adjusted value until
        // it is set again.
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

    [Beebyte.Obfuscator.SkipRename]
    public void page2()
    {
        // Does nothing unless at least two pages are unlocked. The body matches page1 with index
        // 1.
        if (ServerData.accessoryMaxPage > 0)
        {
            nowpage = 1;
            if (acceUpstoneCount > 0)
            {
                cancle();
            }

            gold = 0;
            goldLabel.text = "0";

            loadList();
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
    }

    [Beebyte.Obfuscator.SkipRename]
    public void page3()
    {
        // Requires three unlocked pages; the body matches page1 with index 2.
        if (ServerData.accessoryMaxPage > 1)
        {
            nowpage = 2;
            if (acceUpstoneCount > 0)
            {
                cancle();
            }

            gold = 0;
            goldLabel.text = "0";

            loadList();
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
    }

    [Beebyte.Obfuscator.SkipRename]
    public void page4()
    {
        // Requires four unlocked pages; the body matches page1 with index 3.
        if (ServerData.accessoryMaxPage > 2)
        {
            nowpage = 3;
            if (acceUpstoneCount > 0)
            {
                cancle();
            }

            gold = 0;
            goldLabel.text = "0";

            loadList();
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
    }

    [Beebyte.Obfuscator.SkipRename]
    public void page5()
    {
        // Requires five unlocked pages; this is the last page, so it shows 100 only if
        // accessoryMaxPage exceeds 4.
        if (ServerData.accessoryMaxPage > 3)
        {
            nowpage = 4;
            if (acceUpstoneCount > 0)
            {
                cancle();
            }

            gold = 0;
            goldLabel.text = "0";

            loadList();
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
    }


    private void loadList()
    {
        // Clears the selection list and resets the parent's level-up gauge before destroying every
        // button in the grid. The gold cost is left to the callers to reset.
        selectedAccItemList.Clear();
        unitAcceInfoParent.resetLevelUpGage();
        ServerData.deleteItem(gridObj);
		
		// Page window. Example: 230 entries on page index 2 gives indexes 200 to 229. A page past
		// the end draws no accessory buttons.
		int tmpFirstidx = nowpage * 100;
		int tmpLastidx = (nowpage + 1) * 100;
		if (tmpLastidx > this.acceList.Count)
		{
			tmpLastidx = this.acceList.Count;
		}

        invencount = 0;

        if (type == ACC_UP_TYPE.UPGRADE)
        {
            {
                if (dataTableModel != null)
                {
                    if (dataTableModel.upgradeGemInven != null)
                    {
                        string itemId = null;
                        int gemCount = 0;
                        bool showItem = false;
                        // Only targets with type below 4 get the stone button. The owned count
                        // from the gem inventory becomes fullgemCount, and the button appears only
                        // when at least one stone is owned.
                        if (model.type < 4)
                        {
                            if (dataTableModel.upgradeGemInven["E5005"] != null)
                            {
                                itemId = "E5005";
                                int.TryParse(dataTableModel.upgradeGemInven["E5005"].ToString(), out gemCount);
                                fullgemCount = gemCount;
                                showItem = gemCount >= 1;
                            }
                        }
                        
                        if (itemId != null && showItem)
                        {
                            GameObject tmpItemButton = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemButton") as GameObject);
                            tmpItemButton.GetComponent<InvenAcceItemButton>().gemInit(this, itemId, gemCount);

							AcceUpStoneButton = tmpItemButton.GetComponent<InvenAcceItemButton>();
                        }
                    }
                } 
            }
        }



        // Each drawn accessory adds one to invencount, which setSlotLabel shows for the current
        // page.
        for (int i = tmpFirstidx; i < tmpLastidx; i++)
        {
            invencount++;
            InvenAccessoryModel item = new InvenAccessoryModel(this.acceList[i]);
			
            GameObject tmpItemButton = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemButton") as GameObject);
            tmpItemButton.GetComponent<InvenAcceItemButton>().init(item, this);
			// Prefixes the object name with the grade number.
			tmpItemButton.name = item.grade + tmpItemButton.name;
        }

        //////////////////////////////////
        //능력치 결정석
        {
            if (type == ACC_UP_TYPE.EVOLVE)
            {
                {
                    if (dataTableModel != null)
                    {
                        if (dataTableModel.upgradeGemInven != null)
                        {
                            // The third character of the target's itemid chooses which gem
                            // applies, so itemid must be at least three characters long here.
                            // Characters other than "0", "1" or "2" add no gem button.
                            string tempEvovle = model.itemid.Substring(2, 1);
                            string itemId = null;
                            int gemCount = 0;
                            bool showItem = false;
                            if (model.type >= 4)
                            {
                                switch (tempEvovle)
                                {
                                case "0":
                                    if (dataTableModel.upgradeGemInven["E5001"] != null)
                                    {
                                        itemId = "E5001";
                                        int.TryParse(dataTableModel.upgradeGemInven["E5001"].ToString(), out gemCount);
                                        // The required count comes from a per-grade list indexed
                                        // by grade minus one, so grades start at 1. The gem button
                                        // appears only when the owned count meets the requirement.
                                        showItem = gemCount >= dataTableModel.upgradeNormalGemList[model.grade - 1];
                                    }
                                    break;
                                case "1":
                                    if (dataTableModel.upgradeGemInven["E5002"] != null)
                                    {
                                        itemId = "E5002";
                                        int.TryParse(dataTableModel.upgradeGemInven["E5002"].ToString(), out gemCount);
                                        showItem = gemCount >= dataTableModel.upgradeEliteGemList[model.grade - 1];
                                    }
                                    break;
                                case "2":
                                    if (dataTableModel.upgradeGemInven["E5003"] != null)
                                    {
                                        itemId = "E5003";
                                        int.TryParse(dataTableModel.upgradeGemInven["E5003"].ToString(), out gemCount);
                                        showItem = gemCount >= dataTableModel.upgradeDiscipleGemList[model.grade - 1];
                                    }
                                    break;
                                }
                                
                                if (itemId != null && showItem)
                                {
                                    GameObject tmpItemButton = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemButton") as GameObject);
                                    tmpItemButton.GetComponent<InvenAcceItemButton>().gemInit(this, itemId, gemCount);
                                }

								// For this type family, any itemid whose third character is not
								// "0" also offers the E5004 gem when enough are owned.
								if(tempEvovle.CompareTo("0") != 0)
								{
									if (dataTableModel.upgradeGemInven["E5004"] != null)
									{
										int tempGemCount = 0;
										int.TryParse(dataTableModel.upgradeGemInven["E5004"].ToString(), out tempGemCount);
										showItem = tempGemCount >= dataTableModel.upgradeMultiGemList[model.grade - 1];
	                                    if (tempGemCount > 0 && showItem)
	                                    {
	                                        GameObject tmpItemButton = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemButton") as GameObject);
											tmpItemButton.GetComponent<InvenAcceItemButton>().gemInit(this, "E5004", tempGemCount);
	                                    }
									}
								}
                            }
                            else
                            {
                                switch (tempEvovle)
                                {
                                case "0":
                                    if (dataTableModel.upgradeGemInven["E5010"] != null)
                                    {
                                        itemId = "E5010";
                                        int.TryParse(dataTableModel.upgradeGemInven["E5010"].ToString(), out gemCount);
                                        showItem = gemCount >= dataTableModel.upgradeAcceNormalGemList[model.grade - 1];
                                    }
                                    break;
                                case "1":
                                    if (dataTableModel.upgradeGemInven["E5011"] != null)
                                    {
                                        itemId = "E5011";
                                        int.TryParse(dataTableModel.upgradeGemInven["E5011"].ToString(), out gemCount);
                                        showItem = gemCount >= dataTableModel.upgradeAcceEliteGemList[model.grade - 1];
                                    }
                                    break;
                                case "2":
                                    if (dataTableModel.upgradeGemInven["E5012"] != null)
                                    {
                                        itemId = "E5012";
                                        int.TryParse(dataTableModel.upgradeGemInven["E5012"].ToString(), out gemCount);
                                        showItem = gemCount >= dataTableModel.upgradeAcceDiscipleGemList[model.grade - 1];
                                    }
                                    break;
                                }
                                
                                if (itemId != null && showItem)
                                {
                                    GameObject tmpItemButton = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemButton") as GameObject);
                                    tmpItemButton.GetComponent<InvenAcceItemButton>().gemInit(this, itemId, gemCount);
                                }
                            }
                        }
                    } 
                }
            }
        }
        /////////////////////////////////
		
        grid.repositionNow = true; //인벤위치 다시 잡기
        // The grid is rebuilt, so it is re-laid out and the scroll view returns to its start.
        acceScroll.ResetPosition(); //인벤 위치 원상복구
    }

    /// <summary>
    /// 해당버튼락걸기
    /// </summary>
    public void SetAccUpButtonLock()
    {
        // Called just before a request is sent; ok and cancle clear it.
        isProcessingNow = true;
    }

    /// <summary>
    /// 해당버튼락풀기
    /// </summary>
    public void releaseButtonLock()
    {
        isProcessingNow = false;
    }

    public bool getIsProcessingNow()
    {
        return isProcessingNow;
    }

    [Beebyte.Obfuscator.SkipRename]
    private void upgradeClicked()
    {
        if (type == ACC_UP_TYPE.UPGRADE)
        {
            // Upgrade needs at least one selected item or registered stone. Only the inventory
            // selection's server ids are sent, along with the stone count.
            if (selectedAccItemList.size <= 0 && selectedAccItemList_equip.size <= 0 && acceUpstoneCount <= 0)
            {
				ServerData.showToast(Lang.getString("CL00270", false), false);
                return;
            }
            SetAccUpButtonLock();
            JArray selectArray = new JArray();
            
            if (unitAcceInfoParent != null)
            {
				foreach (InvenAcceItemButton item in selectedAccItemList) {
                    selectArray.Add(item.accModel.serverid);
                }
                
                if (unitAcceInfoParent != null)
                {
                    // Marks that a request went out; close later reports this flag to the parent.
                    chknorefresh = false;
                    unitAcceInfoParent.requestAcceUpgrade(selectArray, acceUpstoneCount);
                }
            }
        }
        else if (type == ACC_UP_TYPE.EVOLVE)
        {
            if (composeItem == null && composeItem_equip == null)
            {
				ServerData.showToast(Lang.getString("CL00609", false), false);
                return;
            }
            SetAccUpButtonLock();
            if (unitAcceInfoParent != null)
            {   
				// A gem chosen as material is sent by gem id; an accessory is sent by its server
				// id.
				if(composeItem.getIsGemButton())
				{
					chknorefresh = false;
					unitAcceInfoParent.requestUseGemEvolve(composeItem.getGemItemId());
				}
				else
				{
					chknorefresh = false;
					unitAcceInfoParent.requestAccEvolve(composeItem.accModel.serverid);
				}
            
            }
        }
        else if (type == ACC_UP_TYPE.TRADE)
        {
            if (composeItem == null && composeItem_equip == null)
            {
				ServerData.showToast(Lang.getString("CL00608", false), false);
                return;
            }
            SetAccUpButtonLock();
            if (unitAcceInfoParent != null)
            {   
                chknorefresh = false;
                unitAcceInfoParent.requestAccTrade(composeItem.accModel.serverid);
            }
        }
    }

    public int checkMaxStoneCount()
    {
        // Returns how many stones fit before the target reaches maximum level: (experience to max
        // - experience already earned - experience of selected materials) / stone experience,
        // using integer division. Example: 10000 - 3500 - 1200 = 5300, and 5300 / 500 gives 10
        // stones.
        int maxStoneCount = 0;
        int accUpgradeGaugePoint = 0;

        // Counts exp from selectedAccItemList, as isMaxLevelRegistered does, plus
        // selectedAccItemList_equip.
        for (int i = 0; i < selectedAccItemList.size; ++i)
        {
            accUpgradeGaugePoint += dataTableModel.getGradeExp(selectedAccItemList[i].accModel);
        }
        for (int i = 0; i < selectedAccItemList_equip.size; ++i)
        {
            accUpgradeGaugePoint += dataTableModel.getGradeExp(selectedAccItemList_equip[i].model); 
        }

        // Local model shadows the field and is taken from the parent. It stays a blank model only
        // when no parent is set.
        InvenAccessoryModel model = new InvenAccessoryModel();

        if (unitAcceInfoParent != null)
        {
            model = unitAcceInfoParent.model;
        }


        int tmpAddedExpPoint=0;
        // Experience already earned is the total cost of every level completed so far plus the
        // experience inside the current level.
        for(int i=0; i<model.level; i++)
        {
            int tmp = dataTableModel.getMaxExp(model.type, model.grade, i);
            tmpAddedExpPoint += tmp;
        }

        tmpAddedExpPoint += model.exp;

        int maxExpPoint = 0;
        for (int i = 0; i < ServerData.ACCESSORYMAXLEVEL; ++i)
        {
            int tmp = dataTableModel.getMaxExp(model.type, model.grade, i);
            maxExpPoint += tmp;
        }

		// acceUpStoneExp must be nonzero. The result can be negative when the selected materials
		// already exceed the remaining experience.
		maxStoneCount = (maxExpPoint - tmpAddedExpPoint - accUpgradeGaugePoint) / dataTableModel.acceUpStoneExp;


        CCLog.Log("how much ret is : " + maxStoneCount);
        return maxStoneCount;
    }




    public bool isMaxLevelRegistered()
    {
        // Totals the inventory selection plus every registered stone and compares the sum with the
        // experience still missing. Example: 3 stones at 500 plus 1200 from materials gives 2700,
        // enough when 2500 is missing.
        int accUpgradeGaugePoint = 0;

        for (int i = 0; i < selectedAccItemList.size; ++i)
        {
            accUpgradeGaugePoint += dataTableModel.getGradeExp(selectedAccItemList[i].accModel);
        }

        accUpgradeGaugePoint += dataTableModel.acceUpStoneExp*this.acceUpstoneCount;
        
        InvenAccessoryModel model = new InvenAccessoryModel();
        
        if (unitAcceInfoParent != null)
        {
            model = unitAcceInfoParent.model;
        }

        int tmpAddedExpPoint = 0;
        for (int i = 0; i < model.level; i++)
        {
            int tmp = dataTableModel.getMaxExp(model.type, model.grade, i);
            tmpAddedExpPoint += tmp;
        }

        tmpAddedExpPoint += model.exp;

        int maxExpPoint = 0;
        for (int i = 0; i < ServerData.ACCESSORYMAXLEVEL; ++i)
        {
            int tmp = dataTableModel.getMaxExp(model.type, model.grade, i);
            maxExpPoint += tmp;
        }

		// Reaching exactly the remaining experience counts as full.
		if (accUpgradeGaugePoint >= (maxExpPoint - tmpAddedExpPoint))
            return true;

        return false;
    }

    /// <summary>
    /// 강화석 등록 및 해제
    /// </summary>
    /// <param name="item"></param>
    /// <param name="isSelected"></param>
    public void registerUpStone(EquipAcceItemButton item, bool isSelected)
    {
        // One stone per call: true adds one unit of gold and one stone's experience, false removes
        // them. The item argument is not read.
        if (isSelected)
        {
            //Plus
            setAddGold(null);
            unitAcceInfoParent.setAddExp(dataTableModel.acceUpStoneExp);
        }
        else
        {
            //Minus
            setMinusGold(null);
            unitAcceInfoParent.setMinusExp(dataTableModel.acceUpStoneExp);
        }
    }

    /// <summary>
    /// 강화석 초과된 만큼 등록
    /// </summary>
    /// <param name="more"></param>
	public void registerUpStoneAll(int more)
	{
		// Adds gold once per stone, then reports all of their experience to the parent in a single
		// call.
		for(int i =0; i < more; i++)
		{
			setAddGold(null);
		}
		unitAcceInfoParent.setAddExp(dataTableModel.acceUpStoneExp * more);
	}

    /// <summary>
    /// 등록된 강화석 전부 해제
    /// </summary>
    public void UnregisterUpStoneAll()
    {
        // Reverses every registered stone's gold and experience, then zeroes the count and its
        // label.
        for (long i = 0; i < this.acceUpstoneCount; i++)
        {
            setMinusGold(null);
        }
        unitAcceInfoParent.setMinusExp(dataTableModel.acceUpStoneExp * this.acceUpstoneCount);
        this.acceUpstoneCount = 0;
        useUpGemLabel.text = this.acceUpstoneCount.ToString();
    }

    public void registerItemSelected(InvenAcceItemButton item, bool isSelected)
    {
        // Called when an accessory is selected or deselected. It adds or removes the item, one
        // unit of gold, and its grade experience in the parent's gauge.
        if(isSelected)
        {
            selectedAccItemList.Add(item);
            setAddGold(item);
            unitAcceInfoParent.setAddExp(dataTableModel.getGradeExp(item.accModel));
        }
        else
        {
            selectedAccItemList.Remove(item);
            setMinusGold(item);
            unitAcceInfoParent.setMinusExp(dataTableModel.getGradeExp(item.accModel));
        }
    }

    public void setOptionPanel(InvenAccessoryModel item)
    {
        // Fills rows in a fixed order: up to three base options, two random options, one special
        // option and one unique option. That is at most seven rows, matching the seven label
        // pairs.
        int index = 0;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        if (!string.IsNullOrEmpty(item.option_id1))
        {
            string optionstr = item.option_id1;
            string statename = ServerData.changeStateName(optionstr);
            float state_value = ServerData.changeStateValue(optionstr, item.option1_value);
            float increase_value = 0.0f;
            bool ispercent = ServerData.statePercent(optionstr);
            
            this.stateLabelList[index].text = statename;
			
            sb = new System.Text.StringBuilder();
            if (ispercent)
            {
                sb.Append(string.Format("{0:F1}", state_value));
            }
            else
            {
                sb.Append(state_value);
            }

            // For a levelled item, the increase follows the base value inside a color tag, and the
            // percent sign comes last. Example: "12.5[cffe14]+3.0%".
            if (item.level > 0)
            {
                increase_value = ServerData.changeStateValue(optionstr, item.option1_inc_value);
                sb.Append("[cffe14]+");
                
                if (ispercent)
                {
                    sb.Append(string.Format("{0:F1}", increase_value));
                }
                else
                {
                    sb.Append(increase_value);
                }
            }

            if (ispercent)
            {
                sb.Append("%");
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = sb.ToString();
            index++;
        }
        if (!string.IsNullOrEmpty(item.option_id2))
        {
            string optionstr = item.option_id2;
            string statename = ServerData.changeStateName(optionstr);
            float state_value = ServerData.changeStateValue(optionstr, item.option2_value);
            float increase_value = 0.0f;
            bool ispercent = ServerData.statePercent(optionstr);
            
            this.stateLabelList[index].text = statename;
            sb = new System.Text.StringBuilder();
            if (ispercent)
            {
                sb.Append(string.Format("{0:F1}", state_value));
            }
            else
            {
                sb.Append(state_value);
            }

            if (item.level > 0)
            {
                increase_value = ServerData.changeStateValue(optionstr, item.option2_inc_value);
                sb.Append("[cffe14]+");
                
                if (ispercent)
                {
                    sb.Append(string.Format("{0:F1}", increase_value));
                }
                else
                {
                    sb.Append(increase_value);
                }
            }
            
            if (ispercent)
            {
                sb.Append("%");
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = sb.ToString();
            index++;
        }
        if (!string.IsNullOrEmpty(item.option_id3))
        {
            string optionstr = item.option_id3;
            string statename = ServerData.changeStateName(optionstr);
            float state_value = ServerData.changeStateValue(optionstr, item.option3_value);
            float increase_value = 0.0f;
            bool ispercent = ServerData.statePercent(optionstr);
            
            this.stateLabelList[index].text = statename;
            sb = new System.Text.StringBuilder();
            if (ispercent)
            {
                sb.Append(string.Format("{0:F1}", state_value));
            }
            else
            {
                sb.Append(state_value);
            }

            if (item.level > 0)
            {
                increase_value = ServerData.changeStateValue(optionstr, item.option3_inc_value);
                sb.Append("[cffe14]+");
                
                if (ispercent)
                {
                    sb.Append(string.Format("{0:F1}", increase_value));
                }
                else
                {
                    sb.Append(increase_value);
                }
            }
            
            if (ispercent)
            {
                sb.Append("%");
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = sb.ToString();
            index++;
        }

        // Random options carry this color code on both the name and the value, and the percent
        // sign follows the value directly.
        string colorCode = "[A1DB00]";
        if (!string.IsNullOrEmpty(item.random_option1))
        {
            string optionstr = item.random_option1;
            string statename = ServerData.changeStateName(optionstr);
            float state_value = ServerData.changeStateValue(optionstr, item.random_option1_value);
            bool ispercent = ServerData.statePercent(optionstr);
            
            this.stateLabelList[index].text = colorCode + statename;
            sb = new System.Text.StringBuilder();
            if (ispercent)
            {
                sb.Append(string.Format("{0:F1}", state_value));
                sb.Append("%");
            }
            else
            {
                sb.Append(state_value);
            }
            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = colorCode + sb.ToString();
            index++;
        }
        if (!string.IsNullOrEmpty(item.random_option2))
        {
            string optionstr = item.random_option2;
            string statename = ServerData.changeStateName(optionstr);
            float state_value = ServerData.changeStateValue(optionstr, item.random_option2_value);
            bool ispercent = ServerData.statePercent(optionstr);
            
            this.stateLabelList[index].color = Color.white;
            this.stateLabelList[index].text = colorCode + statename;
            sb = new System.Text.StringBuilder();
            if (ispercent)
            {
                sb.Append(string.Format("{0:F1}", state_value));
                sb.Append("%");
            }
            else
            {
                sb.Append(state_value);
            }
            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = colorCode + sb.ToString();
            index++;
        }
		
        if (!string.IsNullOrEmpty(item.s_option_id))
        {
			// The special option shows only when its id is set and at least one of the six unit
			// ids is present.
			if (!string.IsNullOrEmpty(item.s_unitid_1) || !string.IsNullOrEmpty(item.s_unitid_2) || !string.IsNullOrEmpty(item.s_unitid_3) || !string.IsNullOrEmpty(item.s_unitid_4) || !string.IsNullOrEmpty(item.s_unitid_5) || !string.IsNullOrEmpty(item.s_unitid_6))
			{
				string optionstr = item.s_option_id;
				string statename = ServerData.changeStateName(optionstr);
	            float state_value = ServerData.changeStateValue(optionstr, item.s_option_value);
	            bool ispercent = ServerData.statePercent(optionstr);
	            
	            this.stateLabelList[index].color = Color.white;
				this.stateLabelList[index].text = "[FFF700FF]" + statename;
				
	            sb = new System.Text.StringBuilder();
	            if (ispercent)
	            {
	                sb.Append(string.Format("{0:F1}", state_value));
	                sb.Append("%");
	            }
	            else
	            {
	                sb.Append(state_value);
	            }
	            this.stateValueLabelList[index].color = Color.white;
				this.stateValueLabelList[index].text = "[FFF700FF]" + sb.ToString();
	            index++;
			}
        }

        // The unique option is shown only when enabled, with both its name and its value in red.
        if (item.unique_option_enable == 1)
        {
            string optionstr = item.unique_option_id;
            string statename = ServerData.changeStateName(optionstr);
            float state_value = ServerData.changeStateValue(optionstr, item.unique_option_value);
            bool ispercent = ServerData.statePercent(optionstr);
            this.stateLabelList[index].color = Color.red;
            this.stateLabelList[index].text = statename;
            sb = new System.Text.StringBuilder();
            if (ispercent)
            {
                sb.Append(string.Format("{0:F1}", state_value));
                sb.Append("%");
            }
            else
            {
                sb.Append(state_value);
            }
            this.stateValueLabelList[index].color = Color.red;
            this.stateValueLabelList[index].text = sb.ToString();
            index++;
        }

        // Clears rows left from a previously shown item with more options.
        if (index < stateLabelList.size)
        {
            for (int i = index; i < stateLabelList.size; i++)
            {
                this.stateLabelList[i].text = string.Empty;
                this.stateValueLabelList[i].text = string.Empty;
            }
        }        
        
        optionPanel.SetActive(true);

		if (!string.IsNullOrEmpty(item.skillOptionDesc))
		{
			skillPanel.SetActive(true);
			skillSprite.spriteName = item.skillicon;
			// Only invoke codes 1, 2, 11 and 14 set the condition text; any other code leaves
			// whatever the label showed before.
			if(item.skillOptionInvoke == 1)
			{
				conditionLabel.text = Lang.getString("CL02494", false);
			}
			else if(item.skillOptionInvoke == 2)
			{
				conditionLabel.text = Lang.getString("CL02495", false);
			}
			else if(item.skillOptionInvoke == 11)
			{
				conditionLabel.text = Lang.getString("CL02496", false);
			}
			else if(item.skillOptionInvoke == 14)
			{
				conditionLabel.text = Lang.getString("CL02497", false);
			}
			// Value and success rate are scaled by 100 for display. Example: a value of 0.15 is
			// shown as 15.
			skillLabel.text = LangFormatString.buffFormatString(item.skillOptionDesc, new string[]{(item.skillOptionValue * 100).ToString(), item.skillOptionDuration.ToString(), (item.skillOptionSuccessRate * 100).ToString()});
		}
		else
		{
			skillPanel.SetActive(false);
		}
    }

    [Beebyte.Obfuscator.SkipRename]
    public void disableOptionPanel()
    {
        optionPanel.SetActive(false);
    }

    //900이상 제단 아이템 처리를 위한 임시 버전.
    [Beebyte.Obfuscator.SkipRename]
    public void setAddGold(InvenAcceItemButton item)
    {
		// Turns the action button orange and adds one unit of cost, looked up by the target's
		// grade and current level; a separate table applies to targets with type 3 or lower.
		// Example: an entry of 1200 and three materials give 3600, shown with group separators by
		// {0:n0}.
		upButtonSprite.spriteName = "OrangeButton_135x60";
        if (unitAcceInfoParent.model.type <= 3)
        {
            gold += dataTableModel.realAccUpgGoldTable[unitAcceInfoParent.model.grade, unitAcceInfoParent.model.level];            
        }
        else
        {
            gold += dataTableModel.upgGoldTable[unitAcceInfoParent.model.grade, unitAcceInfoParent.model.level];
        }

        goldLabel.text = string.Format("{0:n0}",gold);
    }

    //900이상 제단 아이템 처리를 위한 임시 버전.
    [Beebyte.Obfuscator.SkipRename]
    public void setMinusGold(InvenAcceItemButton item)
    {
        if (unitAcceInfoParent.model.type <= 3)
        {
            gold -= dataTableModel.realAccUpgGoldTable[unitAcceInfoParent.model.grade, unitAcceInfoParent.model.level];
        }
        else
        {
            gold -= dataTableModel.upgGoldTable[unitAcceInfoParent.model.grade, unitAcceInfoParent.model.level];
        }

        goldLabel.text = string.Format("{0:n0}",gold);    
        

        // Once the cost drops to zero or below, the action button turns gray again.
        if (gold <= 0)
        {
            upButtonSprite.spriteName = "GrayButton2";
        }
    }	
	
	
	public void tweenCompleteCallback(InvenAcceItemButton item)
	{
		// Each finished button leaves the list and the grid is re-laid out. When the last one
		// finishes, the parent is notified once and the selection is cleared.
		if (tweeningItemList != null)
		{
			tweeningItemList.Remove(item);
			grid.repositionNow = true;
			if (tweeningItemList.size <= 0)
			{
				//last
				if (unitAcceInfoParent != null)
				{
					unitAcceInfoParent.upgradeTweenCompleteCallback();	
				}
				
				tweeningItemList = null;
				
				selectedAccItemList.Clear();
			}
		}		
	}
	
	IEnumerator delayUpgradeTween(Vector3 targetGlobalPos)
	{
        if (unitAcceInfoParent != null)
        { 
            // Starts each selected button's animation 0.3 s apart. Example: with four buttons the
            // last starts at 0.9 s, the counters reset at 1.2 s and the reload is requested at 2.2
            // s.
            for (int i = 0; i < selectedAccItemList.size; i++)
            {
                selectedAccItemList[i].upgradeTweenStart(targetGlobalPos);
                yield return new WaitForSeconds(0.3f);
            }
        }
        {
            // Zeroes the cost and the stone count; the stone count label is not updated here.
            gold = 0;
            goldLabel.text = "0";
            acceUpstoneCount = 0;
        }
		
		yield return new WaitForSeconds(1.0f);
		
		// Asks the server for a fresh list; the accessoryload branch of ServerConnect rebuilds and
		// redraws it.
		requestAcceLoad(model.type);
	}
	public void upgradeTweenStart(Vector3 targetGlobalPos)
	{
		if (unitAcceInfoParent != null)
		{
            // Registered stones are animated too, through the stone button stored by loadList.
            if (acceUpstoneCount > 0)
            {
                selectedAccItemList.Add(AcceUpStoneButton);
            }
            // The copy lets tweenCompleteCallback remove finished buttons without changing the
            // list the coroutine walks.
            tweeningItemList = selectedAccItemList.Clone();
		}
		StartCoroutine(delayUpgradeTween(targetGlobalPos));
	}

    //@강화 제단
    public void getEvolveNeedGold()
    {
        upButtonSprite.spriteName = "OrangeButton_135x60";

        // Replaces the cost instead of adding to it, using a per-grade evolve table chosen by the
        // type family of the field model.
        if (model.type < 4)
        {
            gold = dataTableModel.realAccEvolveGoldTable[model.grade];
        }
        else
        {
            gold = dataTableModel.evolveGoldTable[model.grade];
        }

        goldLabel.text = string.Format("{0:n0}",gold);   
    }
	
	public void getEmptyGold()
    {
        // Resets the cost to zero and grays the action button, for example when the evolve or
        // trade material is deselected.
        upButtonSprite.spriteName = "GrayButton2";
        gold = 0;
        goldLabel.text = "0";   
    }
    //@강화제단
    public void getTradeNeedGold()
    {
        upButtonSprite.spriteName = "OrangeButton_135x60";
        // Same as getEvolveNeedGold but with the trade tables.
        if (model.type < 4)
        {
            gold = dataTableModel.realAccTradeGoldTable[model.grade];            
        }
        else
        {
            gold = dataTableModel.tradeGoldTable[model.grade];
        }

        goldLabel.text = string.Format("{0:n0}",gold);   
    }

    public void closeFromParent()
    {
        // Lets the parent close the dialog through the same path as the dialog's own close.
        close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void close()
    {
        if (unitAcceInfoParent != null)
        {
            // Clears the parent's dialog flag and hands back chknorefresh, which is false once any
            // request has been sent. The GameObject is not destroyed here.
            unitAcceInfoParent.setAccUp(false);
            unitAcceInfoParent.upgradeDlgCloseCallback(chknorefresh);
        }
    }
}
