/*
 * Runs an accessory and equipment screen in Unity with NGUI, pairing one or two item-info dialogs
 * with either a unit list or the detail panel of the selected hero. Awake caches child objects by
 * fixed hierarchy paths. init or initbase then takes the owning InvenEquipDialogManager (parent)
 * and a JArray of items, opens the left (x = -300) or right (x = +300) info dialog, and either
 * shows the unit list or redraws the hero that parent already has selected. requestAcceUp and
 * requestGrind slide a dialog aside and grow an upgrade or grind dialog beside it, while
 * buttonflag blocks hero-panel clicks until a close method clears it.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;


public partial class equipItemBaseDialog : MonoBehaviour
{
	/// <summary>
	/// The grid objects under ContentPanel are emptied through deleteItem and repositioned on every
	/// init, initbase, reset and tab click.
	/// </summary>
	private UIPanel gridPanel;
	private UIGrid grid;
	private GameObject gridObj;
	
	public InvenEquipDialogManager parent;
	/// <summary>
	/// The item list last passed to init, initbase or reset; initbase reads one entry from it by
	/// index.
	/// </summary>
	JArray AcceList;
	
	/// <summary>
	/// Left ("main") info dialog, created by opendetailpanel at local x = -300; null until then.
	/// Many methods branch on whether it exists and is active.
	/// </summary>
	public GameObject equipInfodialog;
	private GameObject contentPanel;
	/// <summary>
	/// Right info dialog, created by openrigntpanel at local x = +300; null until then.
	/// </summary>
	public GameObject equipinforight;
	
	GameObject disablePanel;
	
	/// <summary>
	/// Set to true only when requestAcceUp opens an UPGRADE dialog. Nothing in this class sets it
	/// back to false.
	/// </summary>
	public bool isUpgrade;
	
	/// <summary>
	/// Set by opendetailpanel to the EquipItemInfoDialog on equipInfodialog.
	/// </summary>
	public EquipItemInfoDialog mainItem;
	public EquipItemInfoDialog leftItem;
	
	private UISprite AllSprite;
	private UISprite type1Sprite;
	private UISprite type2Sprite;
	private UISprite type3Sprite;
	
	private UILabel AllLabel;
	private UILabel type1Label;
	private UILabel type2Label;
	private UILabel type3Label;
	private UILabel sortButton;
	private UILabel slotLabel;
	
	/// <summary>
	/// Tab label colours: the selected tab's label gets this gold tint, and every other tab's label
	/// gets enableColor (opaque white).
	/// </summary>
	private Color activeColor = new Color(246/255f, 207/255f, 100/255f);
	private Color enableColor = new Color(1,1,1,1);
	
	private Transform tapButton;
	private UILabel labelPanel;
	private UILabel cashLabel;
	private UILabel goldLabel;
	
	
	/// <summary>
	/// Sub-dialogs opened beside an info dialog. Opening one destroys the other if it is active, so
	/// at most one is meant to be shown at a time.
	/// </summary>
	private GameObject grindDlgObj;
	private GameObject acceUpObj;
	
	private GameObject unitGridObj;
	
	public InvenAccessoryModel mainInfoModel;
	
	private GameObject unitPanel;
	private GameObject unitHeropanel;
	
	private UIGrid unitGrid;
	private UIScrollView unitScroll;
	private Transform unitScrollCameraTrans;
	private UIPanel unitGridPanel;
	private Transform heroInfo;
	private Transform animPanel;
	private Transform skillPanel;
	private Transform heroButtonPanel;
	private Transform discipleBuffPanel;
	/// <summary>
	/// Set by requestAcceUp and cleared by setEquipcloseRightAccUpDlg and setEquipCloseGrindDlg.
	/// While true, setHeroPanel, heroclose and the skill and buff click handlers return at once.
	/// </summary>
	public bool buttonflag;
	
	/// <summary>
	/// The hero's six accessory slots, filled by setHeroPanel with slot indices 1 to 6 in this
	/// order.
	/// </summary>
	UnitEquipAccessoryItem accitem1;
	UnitEquipAccessoryItem accitem2;
	UnitEquipAccessoryItem accitem3;
	UnitEquipAccessoryItem accitem4;
	UnitEquipAccessoryItem accitem5;
	UnitEquipAccessoryItem accitem6;
	
	private GameObject specialHeroBufObj1;
	private GameObject specialHeroBufObj2;
	private GameObject specialHeroSpriteObj;
	
	private UILabel nameLabel;
	private UISprite starSprite;
	private GameObject enchentEffectObj;
	private GameObject enchentEffectObj2;
	
	private Transform skillButtonTrans;
	private GameObject activeObj;
	private GameObject skillObj1;
	private GameObject skillObj2;
	private GameObject skillObj3;
	private UISprite activeSprite;
	private UISprite skillSprite1;
	private UISprite skillSprite2;
	private UISprite skillSprite3;
	
	private UISprite activeLinkSprite;
	private UISprite skillLinkSprite1;
	private UISprite skillLinkSprite2;
	private UISprite skillLinkSprite3;
	
	private UILabel activeLabel;
	private UILabel skillLabel1;
	private UILabel skillLabel2;
	private UILabel skillLabel3;
	
	private UILabel activeLevelLabel;
	private UILabel skillLevelLabel1;
	private UILabel skillLevelLabel2;
	private UILabel skillLevelLabel3;
	
	private UILabel heroSortLabel;
	
	GameObject charDrawObj;
	
	/// <summary>
	/// Aura drawn behind a transcended hero; replaced on each successful resetCharacterDraw.
	/// </summary>
	GameObject transcendanceAuraObj;
	
	JArray unitList;
	/// <summary>
	/// The model last drawn by setHeroPanel. close redraws it, and the popup handlers pass it on.
	/// </summary>
	public UnitCommonModel nowbaseSelectUnit;
	
	/// <summary>
	/// Rebuilt by each setHeroPanel call and read later by the click handlers, so they describe the
	/// hero last drawn; they are null before the first draw.
	/// </summary>
	AttackModelManager atkManager;
	UnitBaseStatModel stat;
	PassiveBufModel passiveModel;
	
	/// <summary>
	/// Makes the unit-list setup in init and initbase run only on the first of those calls for this
	/// object.
	/// </summary>
	private bool initUnit;
	
	// Use this for initialization
	void Awake () 
	{
		// Every lookup below uses a fixed path. If a child is renamed, FindChild returns null and
		// the chained GetComponent or gameObject access throws a NullReferenceException.
		grid = (UIGrid)(transform.FindChild("ContentPanel/equipItemPrefab/GridPanel/Grid").GetComponent(typeof(UIGrid)));
		gridPanel = (UIPanel)(transform.FindChild("ContentPanel/equipItemPrefab/GridPanel").GetComponent(typeof(UIPanel)));
		gridObj = transform.FindChild("ContentPanel/equipItemPrefab/GridPanel/Grid").gameObject;
		
		contentPanel = transform.FindChild("ContentPanel").gameObject;
		disablePanel = contentPanel.transform.FindChild("equipItemPrefab/disablePanel").gameObject;
		// The disable overlay starts switched on; nothing in this class switches it off.
		disablePanel.SetActive(true);
		
		tapButton = contentPanel.transform.FindChild("equipItemPrefab/TapButton");

		AllSprite = (UISprite)tapButton.FindChild("AllButton/sprite").GetComponent(typeof(UISprite));
		type1Sprite =(UISprite)tapButton.FindChild("WeaponButton/sprite").GetComponent(typeof(UISprite));
		type2Sprite = (UISprite)tapButton.FindChild("CoatButton/sprite").GetComponent(typeof(UISprite));
		type3Sprite = (UISprite)tapButton.FindChild("AssistantButton/sprite").GetComponent(typeof(UISprite));
		
		AllLabel = (UILabel)tapButton.FindChild("AllButton/label").GetComponent(typeof(UILabel));
		type1Label = (UILabel)tapButton.FindChild("WeaponButton/label").GetComponent(typeof(UILabel));
		type2Label = (UILabel)tapButton.FindChild("CoatButton/label").GetComponent(typeof(UILabel));
		type3Label = (UILabel)tapButton.FindChild("AssistantButton/label").GetComponent(typeof(UILabel));
		
		
		cashLabel = (UILabel)transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent(typeof(UILabel));
		goldLabel = (UILabel)transform.FindChild("ButtonPanel/goldButton/GoldLabel").GetComponent(typeof(UILabel));
		
		sortButton = (UILabel)contentPanel.transform.FindChild("equipItemPrefab/ButtonPanel/GradeSortButton/shEnableLabel").GetComponent(typeof(UILabel));
		
		labelPanel = (UILabel)contentPanel.transform.FindChild("equipItemPrefab/LabelPanel/EquipLabel").GetComponent(typeof(UILabel));
		
		slotLabel = (UILabel)contentPanel.transform.FindChild("equipItemPrefab/ButtonPanel/SlotButton/countLabel").GetComponent(typeof(UILabel));
		
		unitPanel = transform.FindChild("UnitPanel").gameObject;
		unitHeropanel = transform.FindChild("unitHeroPanel").gameObject;
		
		unitGridPanel = (UIPanel)unitPanel.transform.FindChild("GridPanel").GetComponent(typeof(UIPanel));
		unitScroll = (UIScrollView)unitPanel.transform.FindChild("GridPanel").GetComponent(typeof(UIScrollView));
		// Detaching the vertical scroll bar means the unit list scrolls without one.
		unitScroll.verticalScrollBar = null;
		
		unitScrollCameraTrans = unitPanel.transform.FindChild("ScrollCameraButton");
		unitGrid = (UIGrid)unitPanel.transform.FindChild("GridPanel/Grid").GetComponent(typeof(UIGrid));
		unitGridObj = unitGrid.gameObject;
		
		
		heroInfo = unitHeropanel.transform.FindChild("heroInfo");
		animPanel = unitHeropanel.transform.FindChild("animPanel");
		skillPanel = unitHeropanel.transform.FindChild("skillPanel");
		heroButtonPanel = unitHeropanel.transform.FindChild("ButtonPanel");
		discipleBuffPanel = unitHeropanel.transform.FindChild("DiscipleBuffPanel");
		
		nameLabel = (UILabel)heroInfo.FindChild("labelPanel").FindChild("nameLabel").GetComponent(typeof(UILabel));
		starSprite = (UISprite)heroInfo.FindChild("spritePanel").FindChild("starSprite").GetComponent(typeof(UISprite));
		
		enchentEffectObj = animPanel.FindChild("UnitupgradeFinal").gameObject;
		enchentEffectObj2 = animPanel.FindChild("Upgrade(Anim)").gameObject;//강화1단계 관련 애니메이션
		
		skillButtonTrans = transform.FindChild("unitHeroPanel").FindChild("skillPanel");
		activeObj = skillButtonTrans.FindChild("activeSkillButton").gameObject;		
		skillObj1 = skillButtonTrans.FindChild("skillButton1").gameObject;
		skillObj2 = skillButtonTrans.FindChild("skillButton2").gameObject;
		skillObj3 = skillButtonTrans.FindChild("skillButton3").gameObject;
		activeSprite = (UISprite)activeObj.transform.FindChild("skillIcon").GetComponent(typeof(UISprite));
		skillSprite1 = (UISprite)skillObj1.transform.FindChild("skillIcon").GetComponent(typeof(UISprite));
		// Skill buttons 2 and 3 keep their icon on a child named "Sprite", while the active button
		// and skill button 1 use "skillIcon"; keep the paths as they are.
		skillSprite2 = (UISprite)skillObj2.transform.FindChild("Sprite").GetComponent(typeof(UISprite));
		skillSprite3 = (UISprite)skillObj3.transform.FindChild("Sprite").GetComponent(typeof(UISprite));
		activeLinkSprite = (UISprite)activeObj.transform.FindChild("Sprite_Acc").GetComponent(typeof(UISprite));
		skillLinkSprite1 = (UISprite)skillObj1.transform.FindChild("Sprite_Acc").GetComponent(typeof(UISprite));
		skillLinkSprite2 = (UISprite)skillObj2.transform.FindChild("Sprite_Acc").GetComponent(typeof(UISprite));
		skillLinkSprite3 = (UISprite)skillObj3.transform.FindChild("Sprite_Acc").GetComponent(typeof(UISprite));
		
		activeLabel = (UILabel)skillButtonTrans.FindChild("labelPanel").FindChild("activeSkillLabel").GetComponent(typeof(UILabel));
		
		skillLabel1 = (UILabel)skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel1").GetComponent(typeof(UILabel));
		skillLabel2 = (UILabel)skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel2").GetComponent(typeof(UILabel));
		skillLabel3 = (UILabel)skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel3").GetComponent(typeof(UILabel));
		activeLevelLabel =(UILabel)skillButtonTrans.FindChild("activeSkillButton").FindChild("activeSkillLevel").GetComponent(typeof(UILabel));
		
		skillLevelLabel1 = (UILabel)skillButtonTrans.FindChild("skillButton1").FindChild("skillLevel1").GetComponent(typeof(UILabel));
		skillLevelLabel2 = (UILabel)skillButtonTrans.FindChild("skillButton2").FindChild("skillLevel2").GetComponent(typeof(UILabel));
		skillLevelLabel3 = (UILabel)skillButtonTrans.FindChild("skillButton3").FindChild("skillLevel3").GetComponent(typeof(UILabel));
		// The hero panel is switched on for the slot and buff lookups below and switched off again
		// at the end of Awake, so it starts hidden until setHeroPanel shows it.
		unitHeropanel.gameObject.SetActive(true);
		accitem1 = unitHeropanel.transform.FindChild("heroInfo").FindChild("equipItemPanel").FindChild("equipItem1").GetComponent<UnitEquipAccessoryItem>();
		accitem2 = unitHeropanel.transform.FindChild("heroInfo").FindChild("equipItemPanel").FindChild("equipItem2").GetComponent<UnitEquipAccessoryItem>();
		accitem3 = unitHeropanel.transform.FindChild("heroInfo").FindChild("equipItemPanel").FindChild("equipItem3").GetComponent<UnitEquipAccessoryItem>();
		accitem4 = unitHeropanel.transform.FindChild("heroInfo").FindChild("equipItemPanel").FindChild("equipItem4").GetComponent<UnitEquipAccessoryItem>();
		accitem5 = unitHeropanel.transform.FindChild("heroInfo").FindChild("equipItemPanel").FindChild("equipItem5").GetComponent<UnitEquipAccessoryItem>();
		accitem6 = unitHeropanel.transform.FindChild("heroInfo").FindChild("equipItemPanel").FindChild("equipItem6").GetComponent<UnitEquipAccessoryItem>();
		
		specialHeroBufObj1 = unitHeropanel.transform.FindChild("DisciplesBuffPanel/BuffItem1").gameObject;
		specialHeroBufObj2 = unitHeropanel.transform.FindChild("DisciplesBuffPanel/BuffItem2").gameObject;
		specialHeroSpriteObj = unitHeropanel.transform.FindChild("DisciplesBuffPanel/BuffItem2/BuffIcon").gameObject;
		
		heroSortLabel = (UILabel)unitPanel.transform.FindChild("ButtonPanel/GradeSortButton/shEnableLabel").GetComponent(typeof(UILabel));
		
		unitHeropanel.SetActive(false);
		
	}
	
	void offUnitPanel()
	{
		unitPanel.SetActive(false);
	}
	
	void onUnitPanel()
	{
		unitPanel.SetActive(true);
	}
	
	void changeItemInfoDlg()
	{
		if(equipinforight != null)
		{
			equipinforight.GetComponent<EquipItemInfoDialog>().changeUnitLoad(false);
		}
	}
	
	
	
	/// <summary>
	/// Redraws the hero detail panel for model and records it as selected both here and in parent.
	/// Base stats are found by joining unitId and grade with no separator (unitId "u10", grade 3
	/// gives "u103"). The passive table uses unitId, an underscore and maxGrade ("u10_6"). Skill
	/// buttons are shown according to the max-grade unlock count but greyed according to the
	/// current grade.
	/// </summary>
	public void setHeroPanel(UnitCommonModel model)
	{
		if(buttonflag)
			return;
		CCLog.Log ("redraw image");
		nowbaseSelectUnit = model;
		parent.nowSelectHeroModel = model;
		string gradeCode = model.unitId + model.grade;
		stat = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[gradeCode];
		atkManager = new AttackModelManager(gradeCode, null);
		
		string gradeCode2 = model.unitId+"_"+model.maxGrade;
		passiveModel = (PassiveBufModel) EVNEREN.ServerData.unitid2PassiveBufModelHash[gradeCode2];
		
		// Not transcended: maxGrade, "Star", grade, so maxGrade 6 and grade 4 give "6Star4".
		// Transcended: "7Star" plus the level, so level 2 gives "7Star2".
		if( model.transcendance == 0 ) {
			starSprite.spriteName = stat.maxGrade + "Star" + model.grade;
		} else {
			starSprite.spriteName = "7Star"+model.transcendance;
		}
		
		resetCharacterDraw(model, stat);
		
		// The active skill button needs both a first skill attack model and a passive table entry;
		// otherwise it is hidden.
		if(atkManager.skillAttackModel1 != null && passiveModel != null)
		{
			activeObj.SetActive(true);
			activeSprite.spriteName = passiveModel.skillIcon1;
		}
		else
		{
			activeObj.SetActive(false);
		}
		
		if(passiveModel != null)
		{
			// The unlock count at max grade decides which passive buttons exist at all. With max =
			// 2, buttons 1 and 2 are shown and button 3 is hidden.
			UnitBaseStatModel maxStat = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[model.unitId + model.maxGrade];
			int max = maxStat.unlockPassiveNum;
			
			skillObj1.SetActive((max > 0));
			skillObj2.SetActive((max > 1));
			skillObj3.SetActive((max > 2));
			
			skillSprite1.spriteName = passiveModel.passiveIcon1;
			skillSprite2.spriteName = passiveModel.passiveIcon2;
			skillSprite3.spriteName = passiveModel.passiveIcon3;
			
			// The link overlay is always hidden on the active skill; only the three passive
			// buttons show link icons.
			activeLinkSprite.gameObject.SetActive(false);
			skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
			skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
			skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;
			
			activeLevelLabel.text = "Lv." + model.skillLevel;
			skillLevelLabel1.text = "Lv." + model.passiveLevel1;
			skillLevelLabel2.text = "Lv." + model.passiveLevel2;
			skillLevelLabel3.text = "Lv." + model.passiveLevel3;
		}
		
		// The unlock count at the current grade decides the look. Slot n stays white only when
		// unlockPassiveNum >= n. For example, a count of 1 leaves slot 1 white and greys slots 2
		// and 3, blanking their level labels and hiding their "Teduri" child.
		if(stat.unlockPassiveNum < 1) //0
		{
			skillSprite1.color = Color.gray;
			skillLinkSprite1.color = Color.gray;
			skillLabel1.color = Color.gray;
			skillLevelLabel1.text = string.Empty;
			skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
		}
		else
		{
			skillSprite1.color = Color.white;
			skillLinkSprite1.color = Color.white;
			skillLabel1.color = Color.white;
			skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(true);
		}
		if(stat.unlockPassiveNum < 2)
		{
			skillSprite2.color = Color.gray;
			skillLinkSprite2.color = Color.gray;
			skillLabel2.color = Color.gray;
			skillLevelLabel2.text = string.Empty;
			skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
		}
		else
		{
			skillSprite2.color = Color.white;
			skillLinkSprite2.color = Color.white;
			skillLabel2.color = Color.white;
			skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(true);
		}
		if(stat.unlockPassiveNum < 3)
		{
			skillSprite3.color = Color.gray;
			skillLinkSprite3.color = Color.gray;
			skillLabel3.color = Color.gray;
			skillLevelLabel3.text = string.Empty;
			skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
		}
		else
		{
			skillSprite3.color = Color.white;
			skillLinkSprite3.color = Color.white;
			skillLabel3.color = Color.white;
			skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(true);
		}
		
		
		
		// Each slot is initialised whether or not it holds an item, so an empty slot is reset
		// rather than keeping the previous hero's item.
		if(model.accessory_item1 != null)
		{
			accitem1.init_hero(model.accessory_item1, parent, 1, model);
		} else {
			accitem1.init_hero(null, parent, 1 , model);
		}
		
		if(model.accessory_item2 != null)
		{
			accitem2.init_hero(model.accessory_item2, parent, 2, model);
		} else {
			accitem2.init_hero(null, parent, 2, model);
		}
		
		if(model.accessory_item3 != null)
		{
			accitem3.init_hero(model.accessory_item3, parent, 3, model);
		} else {
			accitem3.init_hero(null, parent, 3, model);
		}
		
		if(model.accessory_item4 != null)
		{
			accitem4.init_hero(model.accessory_item4, parent, 4, model);
		} else {
			accitem4.init_hero(null, parent, 4, model);
		}
		
		if(model.accessory_item5 != null)
		{
			accitem5.init_hero(model.accessory_item5, parent, 5, model);
		} else {	
			accitem5.init_hero(null, parent, 5, model);
		}
		
		if(model.accessory_item6 != null)
		{
			accitem6.init_hero(model.accessory_item6, parent, 6, model);
		} else {
			accitem6.init_hero(null, parent, 6, model);
		}
		
		
		
		// The first buff item needs a non-empty apo_buf1. The second appears only from grade 6 up
		// and uses a sprite named unitId + "2".
		if(string.IsNullOrEmpty (stat.apo_buf1) == false) {
			specialHeroBufObj1.gameObject.SetActive(true);
			if(model.grade < 6) { // 6성만 두번째 발동
				specialHeroBufObj2.gameObject.SetActive(false);
			} else {
				specialHeroSpriteObj.GetComponent<UISprite>().spriteName = model.unitId+"2";
				specialHeroBufObj2.gameObject.SetActive(true);
			}
		} else {
			specialHeroBufObj1.gameObject.SetActive(false);
			specialHeroBufObj2.gameObject.SetActive(false);
		}
		
		
		// Order matters here. The unit list is hidden first, then the right dialog is told
		// changeUnitLoad(false), and chkisEquipPanel may hide the skill buttons just enabled above
		// before the panel is shown.
		offUnitPanel();
		changeItemInfoDlg();
		chkisEquipPanel();
		unitHeropanel.SetActive(true);
	}
	
	
	/// <summary>
	/// Replaces the drawn character and name label for model. The stat argument is overwritten by a
	/// fresh lookup on unitId + grade, so the value passed in is not used.
	/// </summary>
	public void resetCharacterDraw(UnitCommonModel model, UnitBaseStatModel stat)
	{
		if(charDrawObj != null)
			Destroy (charDrawObj);
		
		string gradeCode = model.unitId + model.grade;
		stat = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[gradeCode];
		// A costume in use overrides both the display nickname and the prefab name, which are
		// looked up separately below.
		string playerName = stat.unitnickname;
		playerCostume costu = EVNEREN.ServerData.getUseCostume(model.serverId);
		if(costu != null)
			playerName = EVNEREN.Lang.getString(costu.modelData.nick_name);
		
		// The label is a colour prefix, "Lv." and level, two spaces, the nickname, the unit name
		// and, for a weapon enchant above 0, " +N". Level 30 with enchant 2 ends in "... +2".
		if(model.weapon_enchantLevel > 0)
			nameLabel.text = EVNEREN.ServerData.getUnitNameColor(model.grade) + "Lv." + model.level + "  " + playerName + " " + stat.unitName + " +" + model.weapon_enchantLevel;
		else 
			nameLabel.text = EVNEREN.ServerData.getUnitNameColor(model.grade) + "Lv." + model.level + "  " + playerName + " " + stat.unitName;
		
		string prefabsname = stat.prefabs;
		costu = EVNEREN.ServerData.getUseCostume(model.serverId);
		if(costu != null)
			prefabsname = costu.costume_id;
		
		// If the prefab fails to load, nothing is drawn, and the old aura is left in place because
		// it is only replaced inside this branch.
		GameObject child = (ResourceFactory.Load("prefabs/battle/UNIT/" + prefabsname) as GameObject);
		
		if(child != null)
		{
			charDrawObj = NGUITools.AddChild(animPanel.gameObject, child) as GameObject;
			
			// The copied battle prefab loses its UnitManager and gains UnitClickedEvent and a
			// BoxCollider, whose 220 x 300 box is centred 70 units up so clicks land on the
			// character.
			Destroy(charDrawObj.GetComponent<UnitManager>());
			charDrawObj.AddComponent<UnitClickedEvent>();
			charDrawObj.AddComponent<BoxCollider>();
			MeshRenderer[] render = charDrawObj.GetComponentsInChildren<MeshRenderer>();
			// Assumes the prefab has at least one MeshRenderer; the first one found is drawn with
			// sorting order 2.
			render[0].sortingOrder = 2;
			
			
			BoxCollider bc = charDrawObj.GetComponent<BoxCollider>();
			bc.center = new Vector3(0f, 70f, 0f);
			bc.size = new Vector3(220f, 300f, 0f);
			charDrawObj.name += "Button";
			
			SkeletonAnimation anim = charDrawObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			anim.state.SetAnimation(0, "stand", true);
			
			if(transcendanceAuraObj != null)
			{
				Destroy (transcendanceAuraObj);
			}
			
			if(model.transcendance > 0)
			{
				string path = UnitFactory.getTranscendanceAuraPath(model.transcendance);
				transcendanceAuraObj = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load(path) as GameObject);
				
				SkeletonAnimation auraanim = transcendanceAuraObj.transform.GetComponentInChildren<SkeletonAnimation>();
				MeshRenderer[] aurarender = transcendanceAuraObj.GetComponentsInChildren<MeshRenderer>();
				aurarender[0].sortingOrder = 2;
				
				// The aura animation is named after the transcendance level "1" to "5"; any other
				// level leaves the prefab's default animation.
				if(model.transcendance == 1)
					auraanim.state.SetAnimation(0, "1", true);
				if(model.transcendance == 2)
					auraanim.state.SetAnimation(0, "2", true);
				if(model.transcendance == 3)
					auraanim.state.SetAnimation(0, "3", true);
				if(model.transcendance == 4)
					auraanim.state.SetAnimation(0, "4", true);
				if(model.transcendance == 5)
					auraanim.state.SetAnimation(0, "5", true);
			}
		}
	}

	/// <summary>
	/// Undoes setHeroPanel: shows the unit list again, tells the right dialog changeUnitLoad(true)
	/// and hides the hero panel. It is ignored while buttonflag is set.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void heroclose()
	{
		if(buttonflag)
			return;
		
		onUnitPanel();
		if(equipinforight != null)
		{
			equipinforight.GetComponent<EquipItemInfoDialog>().changeUnitLoad(true);
		}
		unitHeropanel.SetActive(false);
	}
	
	
	/// <summary>
	/// Highlights the tab matching parent.currentType (0 All, 1 to 3 the three type tabs). The
	/// selected tab gets sprite "SubTap2" and the gold label, and the others get "SubTap1" and
	/// white. A type outside 0 to 3 changes nothing.
	/// </summary>
	private void setSubpanel()
	{
		bool nowTapEquip = parent.nowTapEquip;
		int type = parent.currentType;
		if(nowTapEquip)
		{
			if(type == 0)
			{
				AllSprite.spriteName = "SubTap2";
				type1Sprite.spriteName = "SubTap1";
				type2Sprite.spriteName = "SubTap1";
				type3Sprite.spriteName = "SubTap1";
				
				AllLabel.color = activeColor;
				type1Label.color = enableColor;
				type2Label.color = enableColor;
				type3Label.color = enableColor;
			}
			else if(type == 1)
			{
				AllSprite.spriteName = "SubTap1";
				type1Sprite.spriteName = "SubTap2";
				type2Sprite.spriteName = "SubTap1";
				type3Sprite.spriteName = "SubTap1";
				
				AllLabel.color = enableColor;
				type1Label.color = activeColor;
				type2Label.color = enableColor;
				type3Label.color = enableColor;
			}
			else if(type == 2)
			{
				AllSprite.spriteName = "SubTap1";
				type1Sprite.spriteName = "SubTap1";
				type2Sprite.spriteName = "SubTap2";
				type3Sprite.spriteName = "SubTap1";
				
				AllLabel.color = enableColor;
				type1Label.color = enableColor;
				type2Label.color = activeColor;
				type3Label.color = enableColor;
			}
			else if(type == 3)
			{
				AllSprite.spriteName = "SubTap1";
				type1Sprite.spriteName = "SubTap1";
				type2Sprite.spriteName = "SubTap1";
				type3Sprite.spriteName = "SubTap2";
				
				AllLabel.color = enableColor;
				type1Label.color = enableColor;
				type2Label.color = enableColor;
				type3Label.color = activeColor;
			}
		}
		else
		{
			if(type == 0)
			{
				AllSprite.spriteName = "SubTap2";
				type1Sprite.spriteName = "SubTap1";
				type2Sprite.spriteName = "SubTap1";
				type3Sprite.spriteName = "SubTap1";
				
				AllLabel.color = activeColor;
				type1Label.color = enableColor;
				type2Label.color = enableColor;
				type3Label.color = enableColor;
			}
			else if(type == 1)
			{
				AllSprite.spriteName = "SubTap1";
				type1Sprite.spriteName = "SubTap2";
				type2Sprite.spriteName = "SubTap1";
				type3Sprite.spriteName = "SubTap1";
				
				AllLabel.color = enableColor;
				type1Label.color = activeColor;
				type2Label.color = enableColor;
				type3Label.color = enableColor;
			}
			else if(type == 2)
			{
				AllSprite.spriteName = "SubTap1";
				type1Sprite.spriteName = "SubTap1";
				type2Sprite.spriteName = "SubTap2";
				type3Sprite.spriteName = "SubTap1";
				
				AllLabel.color = enableColor;
				type1Label.color = enableColor;
				type2Label.color = activeColor;
				type3Label.color = enableColor;
			}
			else if(type == 3)
			{
				AllSprite.spriteName = "SubTap1";
				type1Sprite.spriteName = "SubTap1";
				type2Sprite.spriteName = "SubTap1";
				type3Sprite.spriteName = "SubTap2";
				
				AllLabel.color = enableColor;
				type1Label.color = enableColor;
				type2Label.color = enableColor;
				type3Label.color = activeColor;
			}
			
			// Only when parent.nowTapEquip is false are the three tab titles and the header label
			// replaced with localized strings.
			type1Label.text = EVNEREN.Lang.getString("CL00341");//무기
			type2Label.text = EVNEREN.Lang.getString("CL00342");//망토
			type3Label.text = EVNEREN.Lang.getString("CL00343");//보조장비
			
			labelPanel.text = EVNEREN.Lang.getString("CL01256");//악세서리
		}
	}
	
	/// <summary>
	/// setSubpanel reads parent, so it runs from a coroutine that resumes on a later frame after a
	/// 0.001 s wait rather than directly in Start.
	/// </summary>
	void Start () {
		setMoneyLabel();
		StartCoroutine(delaySubpanel());
	}
	
	
	public void setMoneyLabel()
	{
		// "{0:N0}" adds group separators with no decimals, so 1234567 shows as "1,234,567" under a
		// culture that uses commas.
		cashLabel.text = string.Format("{0:N0}", EVNEREN.ServerData.cash);
		goldLabel.text = string.Format("{0:N0}", EVNEREN.ServerData.gold);
	}
	
	private IEnumerator delaySubpanel()
	{
		yield return new WaitForSeconds(0.001f);
		setSubpanel();
	}
	
	/// <summary>
	/// Counts the accessories in the inventory table whose equip_id is below 1 and shows that count
	/// against the inventory maximum. With 10 items, 3 of them with equip_id &gt;= 1, and a maximum
	/// of 50, the label reads "7 / 50".
	/// </summary>
	public void setSlotLabel()
	{
		int slotCount = 0;
		foreach(InvenAccessoryModel model in EVNEREN.ServerData.myInvenAcceHash.Values)
		{
			if(model.equip_id < 1)
				slotCount++;
		}

		slotLabel.text = slotCount + " / " + EVNEREN.ServerData.accessoryMaxInven;
	}
	
	
	
	/// <summary>
	/// Rebinds parent and the list and refreshes the grid and slot count without opening any
	/// dialog.
	/// </summary>
	public void reset(JArray acceList, InvenEquipDialogManager parent)
	{
		this.parent = parent;
		AcceList = acceList;
		
		EVNEREN.ServerData.deleteItem(gridObj);
		setSlotLabel();
		grid.Reposition();
	}
	
	
	/// <summary>
	/// Opens the right info dialog for AcceList[indx]; an index outside the list throws from
	/// JArray. It then either shows the unit list or, when parent already has a selected hero,
	/// redraws that hero.
	/// </summary>
	public void initbase(int indx, JArray acceList, InvenEquipDialogManager parent, bool checkleft = false)
	{
		this.parent = parent;
		AcceList = acceList;
		
		// The sort button caption follows parent.acceSortGrade.
		if(parent.acceSortGrade)
			sortButton.text = EVNEREN.Lang.getString("CL01626"); //급수 정렬 타이틀약
		else
			sortButton.text = EVNEREN.Lang.getString("CL01898");
		
		EVNEREN.ServerData.deleteItem(gridObj);
		setSlotLabel();
		grid.Reposition();
		
		InvenAccessoryModel model = new InvenAccessoryModel(AcceList[indx]);
		mainInfoModel = model;
		
		openrigntpanel(model);
		
		getparentHeroList();
		// On the first call only, parent's own unit grid is hidden and this dialog builds its unit
		// panel with setUnitPanel.
		if (!initUnit) {
			parent.offUnitGrid();
			initUnit = true;
			setUnitPanel();
		}
		
		bool isExist = chkParentHero();
		
		if(isExist == false)
		{
			unitPanel.SetActive(true);
		}
		else
		{
			// setHeroPanel already hides the unit list through offUnitPanel, and it returns early
			// while buttonflag is set. The line after it keeps the list hidden in either case.
			parent.offHeroPanel();
			setHeroPanel(parent.nowSelectHeroModel);
			unitPanel.SetActive(false);
		}
	}
	
	
	void getparentHeroList()
	{
		unitList = parent.getUnitList();
	}
	
	bool chkParentHero()
	{
		if( parent.nowSelectHeroModel != null)
			return true;
		
		return false;
	}
	
	
	/// <summary>
	/// Hides all four skill buttons when the left info dialog exists and is active; otherwise the
	/// buttons are left as they are.
	/// </summary>
	void chkisEquipPanel()
	{
		bool disableIs = true;
		
		if(equipInfodialog == null)
			disableIs = false;
		else if(equipInfodialog.activeSelf == false)
			disableIs = false;
	
		if(disableIs)
		{
			skillObj1.SetActive(false);
			skillObj2.SetActive(false);
			skillObj3.SetActive(false);
			activeObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same flow as initbase, but the model is passed in and the left dialog is opened. In the hero
	/// branch the skill buttons are hidden again after setHeroPanel, which may have re-enabled
	/// them.
	/// </summary>
	public void init(InvenAccessoryModel model, JArray acceList, InvenEquipDialogManager parent, bool checkleft = false)
	{
		this.parent = parent;
		AcceList = acceList;
		
		if(parent.acceSortGrade)
			sortButton.text = EVNEREN.Lang.getString("CL01626"); //급수 정렬 타이틀약
		else
			sortButton.text = EVNEREN.Lang.getString("CL01898");
		
		EVNEREN.ServerData.deleteItem(gridObj);
		setSlotLabel();
		grid.Reposition();
		
		mainInfoModel = model;
		opendetailpanel(model);
		
		getparentHeroList();
		if (!initUnit) {
			parent.offUnitGrid();
			initUnit = true;
			setUnitPanel();
		}
		
		bool isExist = chkParentHero();
		
		if(isExist == false)
		{
			unitPanel.SetActive(true);
		}
		else
		{
			parent.offHeroPanel();
			setHeroPanel(parent.nowSelectHeroModel);
			unitPanel.SetActive(false);
			skillObj1.SetActive(false);
			skillObj2.SetActive(false);
			skillObj3.SetActive(false);
			activeObj.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Clears and repositions the grid and refreshes the slot count after a tab change.
	/// </summary>
	void resetGrid(JArray acceList)
	{
		EVNEREN.ServerData.deleteItem(gridObj);
		setSlotLabel();
		grid.Reposition();
	}

	/// <summary>
	/// One-shot guards: each side's info dialog is created at most once per instance of this
	/// dialog.
	/// </summary>
	public bool mainOn;
	public bool rightOn;
	
	/// <summary>
	/// Creates the left info dialog and initialises it with flag false and this as owner. A type
	/// above 3 loads the item prefab, and 3 or below loads the accessory prefab, so type 2 gives
	/// acceEquipInfoDialog. It returns at once if the dialog was already opened.
	/// </summary>
	public void opendetailpanel(InvenAccessoryModel tmpmodel)
	{
		if(mainOn)
			return;
		else
			mainOn = true;
		UnitAcceTableModel dataTableModel = parent.dataTableModel;
		
		mainInfoModel = tmpmodel;
		int type = tmpmodel.type;
		
		if(type > 3)
			equipInfodialog = NGUITools.AddChild(contentPanel, ResourceFactory.Load("prefabs/InvenItem/equipItemInfoDialog") as GameObject);
		else
			equipInfodialog = NGUITools.AddChild(contentPanel, ResourceFactory.Load("prefabs/InvenAccItem/acceEquipInfoDialog") as GameObject);
		
		equipInfodialog.transform.localPosition = new Vector3(-300f, 0f ,0f);
		equipInfodialog.GetComponent<EquipItemInfoDialog>().init(tmpmodel, dataTableModel, false, this);
		mainItem = equipInfodialog.GetComponent<EquipItemInfoDialog>();
		if (chkParentHero()) {
			unitPanel.SetActive(false);
			skillObj1.SetActive(false);
			skillObj2.SetActive(false);
			skillObj3.SetActive(false);
			activeObj.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Mirror of opendetailpanel for the right side, at x = +300 with flag true. Unlike the left
	/// side, it hides the skill buttons whether or not a hero is selected.
	/// </summary>
	public void openrigntpanel(InvenAccessoryModel tmpmodel)
	{
		if(rightOn)
			return;
		else
			rightOn = true;
		
		UnitAcceTableModel dataTableModel = parent.dataTableModel;
		
		int type = tmpmodel.type;
		
		if(type > 3)
			equipinforight = NGUITools.AddChild(contentPanel, ResourceFactory.Load("prefabs/InvenItem/equipItemInfoDialog") as GameObject);
		else
			equipinforight = NGUITools.AddChild(contentPanel, ResourceFactory.Load("prefabs/InvenAccItem/acceEquipInfoDialog") as GameObject);
		
		equipinforight.transform.localPosition = new Vector3(300f, 0f ,0f);
		equipinforight.GetComponent<EquipItemInfoDialog>().init(tmpmodel, dataTableModel, true, this);
		equipinforight.SetActive(true);
		skillObj1.SetActive(false);
		skillObj2.SetActive(false);
		skillObj3.SetActive(false);
		activeObj.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Closing the hero panel first redraws it with nowbaseSelectUnit. The object is destroyed only
	/// when either info dialog is missing or both are hidden; while one is still shown, the call
	/// does nothing more. Before destroying, it hands control back to parent: gold refresh, lefton
	/// cleared, unit grid shown and, if the hero panel was up, parent's own hero panel drawn.
	/// </summary>
	public void close()
	{
		bool skillShowFlag = false;
		
		if(unitHeropanel.activeSelf)
		{
			setHeroPanel(nowbaseSelectUnit);
		}

		if(equipinforight == null || equipInfodialog == null)
		{
			parent.goldReset();
			parent.lefton = false;
			parent.onUnitGrid();
			
			if(unitHeropanel.activeSelf)
			{
				parent.setHeroPanel(parent.nowSelectHeroModel);
			}
			
			Destroy(gameObject);
		}
		else if(equipinforight.activeSelf == false && equipInfodialog.activeSelf == false) 
		{
			parent.goldReset();
			parent.lefton = false;
			parent.onUnitGrid();
			
			if(unitHeropanel.activeSelf)
			{
				parent.setHeroPanel(parent.nowSelectHeroModel);
			}
			
			Destroy(gameObject);
		}
	}

	
	
	/// <summary>
	/// Hides the four skill buttons 0.3 s later, and only if parent has a selected hero at that
	/// moment.
	/// </summary>
	public void setHeroSkillDisable()
	{
		StartCoroutine(delaySkillDisable());
	}
	
	private IEnumerator delaySkillDisable()
	{
		yield return new WaitForSeconds(0.3f);
		
		if(chkParentHero())
		{
			skillObj1.SetActive(false);
			skillObj2.SetActive(false);
			skillObj3.SetActive(false);
			activeObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows all four skill buttons at once when parent has a selected hero.
	/// </summary>
	public void setHeroSkillEnable()
	{
		if(chkParentHero())
		{
			skillObj1.SetActive(true);
			skillObj2.SetActive(true);
			skillObj3.SetActive(true);
			activeObj.SetActive(true);
		}
	}
	
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void goldReset()
	{
		setMoneyLabel();
	}
	
	/// <summary>
	/// Shows or hides this whole dialog object.
	/// </summary>
	public void onoff(bool swt)
	{
		if(swt)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hands a cash click to the InterfaceManager on the scene object named "Interface" and
	/// registers this object through addBeforeUiObject. Nothing happens if either is missing.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void OnClickRuby()
	{
		GameObject interfaceObj = GameObject.Find("Interface");
		
		if(interfaceObj != null)
		{
			InterfaceManager manager = interfaceObj.GetComponent<InterfaceManager>();
			if(manager != null)
			{
				manager.stageCashClicked(gameObject);
				EVNEREN.ServerData.addBeforeUiObject(gameObject); 
			}
		}
		
	}
	
	
	
	
	/// <summary>
	/// Prefers the active left dialog, then the active right one, and returns null when neither is
	/// shown.
	/// </summary>
	public EquipItemInfoDialog getMainInfoDialog()
	{
		if(equipInfodialog != null && equipInfodialog.activeSelf)
		{
			return equipInfodialog.GetComponent<EquipItemInfoDialog>();
		}
		
		else if(equipinforight != null && equipinforight.activeSelf)
		{
			return equipinforight.GetComponent<EquipItemInfoDialog>();
		}
		
		return null;

	}
	
	/// <summary>
	/// Same result as getMainInfoDialog.
	/// </summary>
	public EquipItemInfoDialog getEquipDialog()
	{
		return getMainInfoDialog();
	}

	
	/// <summary>
	/// Opens the upgrade dialog for the dialog on the requesting side (inputRight false means
	/// left). The other side's dialog is hidden and any active grind dialog is destroyed. The
	/// requesting dialog must exist, because its model is read from it.
	/// </summary>
	public EquipItemUpDialog requestAcceUp(EquipItemUpDialog.ACC_UP_TYPE type, UnitAcceTableModel dataTableModel, bool inputRight, bool isRealAcce = false)
	{
		buttonflag = true;
		
		if(!inputRight)
		{
			if( equipinforight != null && equipinforight.activeInHierarchy)
				equipinforight.SetActive(false);
		}
		else
		{
			if( equipInfodialog != null && equipInfodialog.activeInHierarchy)
				equipInfodialog.SetActive(false);
		}
		
		if( grindDlgObj != null && grindDlgObj.activeInHierarchy)
		{
			Destroy(grindDlgObj);
			grindDlgObj = null;
		}
		
		if(type == EquipItemUpDialog.ACC_UP_TYPE.UPGRADE)
		{
			isUpgrade = true;
		}
		
		EquipItemInfoDialog diag = new EquipItemInfoDialog();
		if(!inputRight)
		{
			diag= equipInfodialog.GetComponent<EquipItemInfoDialog>();
		}
		else
		{
			diag= equipinforight.GetComponent<EquipItemInfoDialog>();
		}
		
		acceUpObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/InvenItem/EquipItemUpDialog") as GameObject);
		EquipItemUpDialog script = acceUpObj.GetComponent<EquipItemUpDialog>();
		
		script.init_equip(diag.model, diag, type, dataTableModel);
			
		if(!inputRight)
		{
			setHeroSkillDisable();
			// The left dialog already sits at x = -300, so it stays put, while the right one
			// slides from +300 to -300 over 0.5 s, freeing the right side for the new dialog.
			iTween.MoveTo(equipInfodialog, iTween.Hash("x", -300,"time", 0.5f,"islocal",true));
		}
		else
		{
			setHeroSkillDisable();
			iTween.MoveTo(equipinforight, iTween.Hash("x", -300,"time", 0.5f,"islocal",true));
		}

		// The new dialog starts at (260, 0, -4) at scale 0.01 and grows to full size over 0.3 s.
		acceUpObj.transform.localPosition = new Vector3(260f, 0f, -4f);
		acceUpObj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		iTween.ScaleTo(acceUpObj, iTween.Hash("x", 1f, "y", 1f,"islocal",true,"time", 0.3f));
		return script;
	}
	
	
	/// <summary>
	/// Same layout as requestAcceUp but for the grind option dialog. Any active upgrade dialog is
	/// destroyed first, and buttonflag is not set.
	/// </summary>
	public void requestGrind(InvenAccessoryModel model, bool inputRight)
	{
		if( acceUpObj != null && acceUpObj.activeInHierarchy)
		{
			Destroy(acceUpObj);
			acceUpObj = null;
		}
		
		if(!inputRight)
		{
			if( equipinforight != null && equipinforight.activeInHierarchy)
				equipinforight.SetActive(false);
		}
		else
		{
			if( equipInfodialog != null && equipInfodialog.activeInHierarchy)
				equipInfodialog.SetActive(false);
		}
		
		grindDlgObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/InvenItem/grindoptionselect") as GameObject);
		InvenGrindOptionSelectDialog script = grindDlgObj.GetComponent<InvenGrindOptionSelectDialog>();
		
		script.init_equip(model, this);
		
		if(!inputRight)
		{
			setHeroSkillDisable();
			iTween.MoveTo(equipInfodialog, iTween.Hash("x", -300,"time", 0.5f,"islocal",true));
		}
		else
		{
			setHeroSkillDisable();
			iTween.MoveTo(equipinforight, iTween.Hash("x", -300,"time", 0.5f,"islocal",true));
		}

		grindDlgObj.transform.localPosition = new Vector3(260f, 0f, -4f);
		grindDlgObj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 1f, "y", 1f,"islocal",true,"time", 0.3f));
	}
	
	
	/// <summary>
	/// Clears buttonflag and, if the upgrade dialog is active, shrinks it over 0.3 s. iTween then
	/// calls rightAccUpScaleDownComplete by name on this object to destroy it. The info dialogs are
	/// not moved or re-shown here.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setEquipcloseRightAccUpDlg()
	{
		buttonflag = false;
		if( acceUpObj != null && acceUpObj.activeInHierarchy)
		{
			iTween.ScaleTo(acceUpObj, iTween.Hash("x", 0.01f, "y", 0.01f, "islocal",true, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "rightAccUpScaleDownComplete"));
			setHeroSkillEnable();
		}
		
	}
	
	/// <summary>
	/// Invoked by name as the iTween oncomplete callback, so its name must match the string passed
	/// there.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void rightAccUpScaleDownComplete()
	{
		Destroy(acceUpObj);
		acceUpObj = null;
	}
	
	
	/// <summary>
	/// Shrinks an active grind dialog and destroys it on completion; unlike setEquipCloseGrindDlg,
	/// it leaves buttonflag and the info dialogs alone.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setEquipCloseRightGrindDlg()
	{
		if( grindDlgObj != null && grindDlgObj.activeInHierarchy)
		{
			iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 0.01f, "y", 0.01f, "islocal",true,"time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "rightGrindScaleDownComplete"));
		}
	}
	
	/// <summary>
	/// iTween completion callback for both grind close methods, looked up by this exact name.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void rightGrindScaleDownComplete()
	{
		Destroy(grindDlgObj);
		grindDlgObj = null;
	}
	
	/// <summary>
	/// Gold-button counterpart of OnClickRuby.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickGold()
	{
		GameObject interfaceObj = GameObject.Find("Interface");
		
		if(interfaceObj != null)
		{
			InterfaceManager manager = interfaceObj.GetComponent<InterfaceManager>();
			if(manager != null)
			{
				manager.goldClicked(gameObject);
				EVNEREN.ServerData.addBeforeUiObject(gameObject); 
			}
		}
		
	}
	
	/// <summary>
	/// Clears buttonflag and shrinks the grind dialog without checking it exists. Each info dialog
	/// still shown goes back to its home position (left -300, right +300), and the skill buttons
	/// are re-enabled.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setEquipCloseGrindDlg()
	{
		buttonflag = false;
		iTween.ScaleTo(grindDlgObj, iTween.Hash("x", 0.01f, "y", 0.01f, "time", 0.3f, "islocal",true, "oncompletetarget", gameObject, "oncomplete", "rightGrindScaleDownComplete"));
		
		if(equipInfodialog != null && equipInfodialog.activeSelf)
		{
			setHeroSkillEnable();
			iTween.MoveTo(equipInfodialog, iTween.Hash("x", -300,"time", 0.5f,"islocal",true));
		}
		
		if(equipinforight != null && equipinforight.activeSelf)
		{
			setHeroSkillEnable();
			iTween.MoveTo(equipinforight, iTween.Hash("x", 300,"time", 0.5f,"islocal",true));
		}
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Each tab handler asks parent to apply its filter, highlights its own tab as setSubpanel
	/// would, then rebuilds the grid from parent.accelist. Red maps to the weapon tab, blue to the
	/// coat tab and yellow to the assistant tab.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void allClicked()
	{
		parent.allClicked();
		
		AllLabel.color = activeColor;
		type1Label.color = enableColor;
		type2Label.color = enableColor;
		type3Label.color = enableColor;
		
		AllSprite.spriteName = "SubTap2";
		type1Sprite.spriteName = "SubTap1";
		type2Sprite.spriteName = "SubTap1";
		type3Sprite.spriteName = "SubTap1";
		
		resetGrid(parent.accelist);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void redClicked()
	{
		parent.redClicked();
		
		AllLabel.color = enableColor;
		type1Label.color = activeColor;
		type2Label.color = enableColor;
		type3Label.color = enableColor;
		
		AllSprite.spriteName = "SubTap1";
		type1Sprite.spriteName = "SubTap2";
		type2Sprite.spriteName = "SubTap1";
		type3Sprite.spriteName = "SubTap1";
		
		resetGrid(parent.accelist);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void blueClicked()
	{
		parent.blueClicked();
		
		AllLabel.color = enableColor;
		type1Label.color = enableColor;
		type2Label.color = activeColor;
		type3Label.color = enableColor;
		
		AllSprite.spriteName = "SubTap1";
		type1Sprite.spriteName = "SubTap1";
		type2Sprite.spriteName = "SubTap2";
		type3Sprite.spriteName = "SubTap1";
		
		resetGrid(parent.accelist);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void yellowClicked()
	{
		parent.yellowClicked();

		AllLabel.color = enableColor;
		type1Label.color = enableColor;
		type2Label.color = enableColor;
		type3Label.color = activeColor;
		
		AllSprite.spriteName = "SubTap1";
		type1Sprite.spriteName = "SubTap1";
		type2Sprite.spriteName = "SubTap1";
		type3Sprite.spriteName = "SubTap2";
		
		resetGrid(parent.accelist);
	}
	
	/// <summary>
	/// Selling and slot expansion are handled entirely by parent.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void sellClicked()
	{
		parent.sellClicked();
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void expansionSlotClicked()
	{
		parent.expansionSlotClicked();
	}
	
	/// <summary>
	/// Opens the buff description popup 400 units above the active skill button for the hero last
	/// drawn; true selects the first buff, and the second handler passes false.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickSHBuf1()
	{
		if(buttonflag)
			return;
		GameObject bufObj = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesDesc") as GameObject);
		bufObj.transform.localPosition = new Vector3(0f, 400f, 0f);
		
		bufObj.GetComponent<SpecialHeroBufCommentPopUp>().initBufInfo(stat, true);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickSHBuf2()
	{
		if(buttonflag)
			return;
		GameObject bufObj = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesDesc") as GameObject);
		bufObj.transform.localPosition = new Vector3(0f, 400f, 0f);
		
		bufObj.GetComponent<SpecialHeroBufCommentPopUp>().initBufInfo(stat, false);
	}
	
	/// <summary>
	/// Shows the active skill popup built from the models cached by the last setHeroPanel.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void activeClicked()
	{
		if(buttonflag)
			return;
		
		GameObject popupObj2 = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/UnitDialog/SkillPopupButton") as GameObject);
		popupObj2.GetComponent<SkillPopupScript>().init(atkManager.skillAttackModel1, passiveModel, nowbaseSelectUnit, 1, true);
	}
	
	/// <summary>
	/// The three passive handlers differ only in the passive index (1, 2 or 3) passed to
	/// makePassiveDesc and in the button they attach to; each passes 1 as the last argument of
	/// PassivePopupButton.init.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void passive1Clicked()
	{
		if(buttonflag)
			return;
		
		string desc = EVNEREN.ServerData.makePassiveDesc(passiveModel,stat,nowbaseSelectUnit,1);
		GameObject popupObj2 = NGUITools.AddChild(skillObj1, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		popupObj2.GetComponent<PassivePopupButton>().init(desc, PassivePopupButton.TYPE.COMMON, 1);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void passive2Clicked()
	{
		if(buttonflag)
			return;
		
		string desc = EVNEREN.ServerData.makePassiveDesc(passiveModel,stat,nowbaseSelectUnit,2);
		GameObject popupObj2 = NGUITools.AddChild(skillObj2, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		popupObj2.GetComponent<PassivePopupButton>().init(desc, PassivePopupButton.TYPE.COMMON, 1);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void passive3Clicked()
	{
		if(buttonflag)
			return;
		
		string desc = EVNEREN.ServerData.makePassiveDesc(passiveModel,stat,nowbaseSelectUnit,3);
		GameObject popupObj2 = NGUITools.AddChild(skillObj3, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		popupObj2.GetComponent<PassivePopupButton>().init(desc, PassivePopupButton.TYPE.COMMON, 1);
	}
}
