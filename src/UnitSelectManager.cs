/*
 * Shows a selectable list of units and a detail panel for the chosen one, and reports the
 * confirmed choice back to the parent panel. Awake caches every widget by child path and hides the
 * detail panel and contract button. init then fills the grid with one button per JSON entry.
 * setCurrentUnit stores the chosen unit's models and redraws the name, star, type, skill and buff
 * widgets plus a live animation. The click handlers and getunit read those stored models, so they
 * depend on setCurrentUnit having run first.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class UnitSelectManager : MonoBehaviour
{

	//===============================================================
	private MessageAddPanel parent;

	private Transform gridPanel;

	private UIGrid grid;
	private GameObject gridObject;
	private Transform unitHeroPanel;
	private Transform heroInfoPanel;

	private Transform animPanel;

	private UILabel nameLabel;
	private UILabel unitTypeLabel;
	private UILabel skillTypeLabel;
	private UILabel unitClassLabel;
	private UISprite unitTypeSprite;
	private UISprite skillTypeSprite;
	private UISprite unitClassSprite;
	private UISprite starSprite;

	private SkeletonAnimation anim;

	//skillPanel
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

	private PassiveBufModel passiveModel;

	private Transform skillButtonTrans;

	private BetterList<int> skillBeforeList;
	private BetterList<int> skillAfterList;
	private int skillResultNum;
	//disciplesBufPanel
	private GameObject specialHeroBufObj1;
	private GameObject specialHeroBufObj2;
	private GameObject specialHeroSpriteObj;
	//버튼
	private GameObject contractButton;

	/// <summary>
	/// Holds one button per entry passed to init; setCurrentUnit walks it to re-enable every button
	/// whenever a new unit is chosen.
	/// </summary>
	BetterList<UnitSelectItemButton> buttonList;

	/// <summary>
	/// A null value means no unit is selected; cancleSelectedUnit clears it, and getunit then does
	/// nothing.
	/// </summary>
	private UnitCommonModel common;
	private UnitBaseStatModel stat;
	private AttackModelManager atkManager;

	//파라미터로
	private int num;

	/// <summary>
	/// When true, setCurrentUnit overwrites the unit's transcendance with 2, so the star sprite
	/// always shows the "7Star2" form.
	/// </summary>
	public bool checkTrans = false;
	
	//////////////////////
	//Custom
	//UNIT 선택하면 정보 설정
	public void setCurrentUnit(UnitCommonModel common, UnitBaseStatModel stat, AttackModelManager atkManager, PassiveBufModel passiveModel)
	{
		// These four models are kept because the popup click handlers, refreshSpecialHeroBuf and
		// getunit read them later instead of taking arguments.
		this.common = common;
		this.stat = stat;
		this.atkManager = atkManager;
		this.passiveModel = passiveModel;

		for(int i = 0; i < buttonList.size; i++)
		{
			buttonList[i].selectEnable();
		}
		//name
		string unitNick = stat.unitnickname;
		// A costume in use replaces the stat nickname with the costume model's localized nick
		// name.
		playerCostume costume = ServerData.getUseCostume(common.serverId);
		if(costume != null){
			unitNick = Lang.getString(costume.modelData.nick_name,false);
		}

		// Example: with grade color prefix C, level 30, nick N, unitName U and enchant 3, the
		// label becomes "CLv.30  N U +3"; at enchant 0 the " +3" part is dropped.
		if(common.weapon_enchantLevel > 0)
		{
			nameLabel.text = ServerData.getUnitNameColor(common.grade) + "Lv." + common.level + "  " +  unitNick + " " + stat.unitName + " +" + common.weapon_enchantLevel;
		}
		else
		{
			nameLabel.text = ServerData.getUnitNameColor(common.grade) + "Lv." + common.level + "  " +  unitNick + " " + stat.unitName;
		}

		//type
		unitTypeLabel.text = ServerData.getUnitTypeName(common.type);
		unitTypeSprite.spriteName = "position_" + common.type;		//atlas
		//star - 박스에서 돌파 가능한 이미지 출력
		if(checkTrans)
		{
			// This writes into the caller's model, not a copy, so the forced value stays on that
			// object after this call.
			common.transcendance = 2;
		}
		
		// Example: transcendance 0, maxGrade 6 and grade 5 give "6Star5"; transcendance 2 gives
		// "7Star2" whatever the grade.
		starSprite.spriteName = (common.transcendance == 0)? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;
		//class
		unitClassLabel.text = ServerData.getUnitClassName(stat.sex);
		unitClassSprite.spriteName = ServerData.getUnitClassSpriteName(stat.sex);

		// Only the first matching flag is used, in this order: toggle, skill toggle, aim, charge.
		// Both toggle kinds show the same sprite and text, and a unit with none of the flags gets
		// the basic style.
		if(common.isToggleControlUnit)	//토글
		{	
			skillTypeSprite.gameObject.SetActive(true);
			skillTypeSprite.spriteName = "toggle";
			skillTypeLabel.text = Lang.getString("CL00378");
		}
		else if(common.isSkillToggleControlUnit){
			skillTypeSprite.gameObject.SetActive(true);
			skillTypeSprite.spriteName = "toggle";
			skillTypeLabel.text = Lang.getString("CL00378");

		}
		else if(common.isAimControlUnit)	//조준
		{
			skillTypeSprite.gameObject.SetActive(true);
			skillTypeSprite.spriteName = "aim";
			skillTypeLabel.text = Lang.getString("CL00379");
		}
		else if(common.isChargingUnit)	//차지
		{
			skillTypeSprite.gameObject.SetActive(true);
			skillTypeSprite.spriteName = "charge";
			skillTypeLabel.text = Lang.getString("CL00380");

		}
		else							//기본
		{
			skillTypeSprite.gameObject.SetActive(true);
			skillTypeSprite.spriteName = "basic";
			skillTypeLabel.text = Lang.getString("CL00381");
		}

		//active
		if(atkManager.skillAttackModel1 != null && passiveModel!=null){
			activeObj.SetActive(true);
			activeSprite.spriteName = passiveModel.skillIcon1;
		}else{
			activeObj.SetActive(false);		
		}

		//passive
		if(passiveModel != null)
		{
			// The unlock count comes from the table entry keyed by unitId and maxGrade, not from
			// the current stat. Slot visibility therefore reflects the most the unit can ever
			// unlock.
			UnitBaseStatModel tempStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade];
			int unlockPassiveNum = tempStat.unlockPassiveNum;


			skillObj1.SetActive(unlockPassiveNum > 0);
			skillObj2.SetActive(unlockPassiveNum > 1);
			skillObj3.SetActive(unlockPassiveNum > 2);

			skillSprite1.spriteName = passiveModel.passiveIcon1;
			skillSprite2.spriteName = passiveModel.passiveIcon2;
			skillSprite3.spriteName = passiveModel.passiveIcon3;

			activeLinkSprite.gameObject.SetActive(false);
			skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
			skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
			skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;

			activeLevelLabel.text = "Lv." + common.skillLevel;
			skillLevelLabel1.text = "Lv." + common.passiveLevel1;
			skillLevelLabel2.text = "Lv." + common.passiveLevel2;
			skillLevelLabel3.text = "Lv." + common.passiveLevel3;
		}

		// Graying uses the current stat's unlock count. A slot can be visible yet gray: with 3
		// unlocks at max grade and 1 now, slots 2 and 3 show gray with an empty level. This block
		// runs even when passiveModel is null.
		if(stat.unlockPassiveNum < 1){
			skillSprite1.color = Color.gray;
			skillLinkSprite1.color = Color.gray;
			skillLabel1.color = Color.gray;
			skillLevelLabel1.text = string.Empty;
			skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
		}else{
			skillSprite1.color = Color.white;
			skillLinkSprite1.color = Color.white;
			skillLabel1.color = Color.white;
			skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(true);
		}
		
		if(stat.unlockPassiveNum < 2){
			skillSprite2.color = Color.gray;
			skillLinkSprite2.color = Color.gray;
			skillLabel2.color = Color.gray;
			skillLevelLabel2.text = string.Empty;
			skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
		}else{
			skillSprite2.color = Color.white;
			skillLinkSprite2.color = Color.white;
			skillLabel2.color = Color.white;
			skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(true);
		}
		
		if(stat.unlockPassiveNum < 3){
			skillSprite3.color = Color.gray;
			skillLinkSprite3.color = Color.gray;
			skillLabel3.color = Color.gray;
			skillLevelLabel3.text = string.Empty;
			skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
		}else{
			skillSprite3.color = Color.white;
			skillLinkSprite3.color = Color.white;
			skillLabel3.color = Color.white;
			skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(true);
		}
		//애니매이션
		GameObject unitResource = ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject;
		// If the prefab fails to load, the previous unit's animation is left in place.
		if(unitResource != null)
		{
			// Clears animPanel before the new unit is added, so only one unit model is shown
			// there.
			ServerData.deleteItem(animPanel.gameObject);
			GameObject unitObj = NGUITools.AddChild(animPanel.gameObject, unitResource) as GameObject;
			// The battle UnitManager is removed so the preview does not run battle logic. A click
			// handler and box collider are added so the model can be clicked.
			Object.Destroy(unitObj.GetComponent<UnitManager>());
			unitObj.AddComponent<UnitClickedEvent>();
			unitObj.AddComponent<BoxCollider>();
			unitObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 5;
			BoxCollider col = unitObj.GetComponent<BoxCollider>();
			// The collider is offset upward by 70 and sized 220 by 300 to cover the figure above
			// its origin point.
			col.center = new Vector3(0, 70, 0);
			col.size = new Vector3(220, 300, 0);
			anim = unitObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			anim.state.SetAnimation(0, "stand", true);
		}
		
		refreshSpecialHeroBuf(common);
		unitHeroPanel.gameObject.SetActive(true);
		contractButton.SetActive(true);
	}	

	/// <summary>
	/// Hides the detail panel and contract button and clears the selection, so a later getunit call
	/// is ignored.
	/// </summary>
	public void cancleSelectedUnit()
	{
		common = null;
		unitHeroPanel.gameObject.SetActive(false);
		contractButton.SetActive(false);
	}

	/// <summary>
	/// Reads apo_buf1 from the stored stat field rather than from the parameter, so it expects the
	/// stat set by setCurrentUnit. The second buff appears only for grade 6 and above, and its icon
	/// sprite is named unitId followed by "2".
	/// </summary>
	private void refreshSpecialHeroBuf(UnitCommonModel common)
	{
		if(!string.IsNullOrEmpty(stat.apo_buf1)){
			specialHeroBufObj1.gameObject.SetActive(true);
			if(common.grade < 6){
				specialHeroBufObj2.gameObject.SetActive(false);
			}else{
				specialHeroSpriteObj.GetComponent<UISprite>().spriteName = common.unitId + "2";
				specialHeroBufObj2.gameObject.SetActive(true);
			}
		}else{
			specialHeroBufObj1.gameObject.SetActive(false);
			specialHeroBufObj2.gameObject.SetActive(false);
		}
	}

	//Init
	public void init(JArray result ,MessageAddPanel parent ,int num ,bool chktrans = false)
	{
		// num is kept only to be passed back to the parent in getunit, alongside the chosen unit.
		this.parent = parent;
		this.num = num;
		checkTrans = chktrans;
		buttonList = new BetterList<UnitSelectItemButton>();

		GameObject itemPrefab = ResourceFactory.Load("prefabs/ShopDialog/selectHeroItemButton") as GameObject;

		// Only the first button created gets true, so at most one item is initialized as the first
		// entry; an empty array creates no buttons.
		bool isFirst = true;
		for(int i = 0; i < result.Count; i++)
		{
			UnitSelectItemButton item = NGUITools.AddChild(gridObject, itemPrefab).GetComponent<UnitSelectItemButton>();
			item.init(result[i], this, isFirst);
			buttonList.Add(item);
			isFirst = false;
		}

		// Reposition lays out the buttons that were just added to the grid.
		grid.Reposition();

	
		StartCoroutine(delaySet());
	}

	/// <summary>
	/// Waits one frame, then resets the list panel to y = -15 and zeroes its clip offset, so the
	/// list shows from its start after the frame's layout runs.
	/// </summary>
	IEnumerator delaySet()
	{
		yield return null;

		gridPanel.transform.localPosition = new Vector3(0, -15, 0);
		gridPanel.GetComponent<global::UIPanel>().clipOffset = Vector2.zero;
	}

	/// <summary>
	/// Opens the description popup for the first special buff under the active-skill object, placed
	/// 400 units up; the second handler differs only in passing false.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
    void OnClickSHBuf1()
    {
		GameObject popupObject = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesDesc") as GameObject);
        popupObject.transform.localPosition = new Vector3(0, 400, 0);
	    popupObject.GetComponent<SpecialHeroBufCommentPopUp>().initBufInfo(stat ,true);
    }

	[Beebyte.Obfuscator.SkipRename]
   void OnClickSHBuf2()
    {
		GameObject popupObject = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesDesc") as GameObject);
        popupObject.transform.localPosition = new Vector3(0, 400, 0);
	    popupObject.GetComponent<SpecialHeroBufCommentPopUp>().initBufInfo(stat ,false);
    }

	/// <summary>
	/// Opens the active-skill popup for the first skill attack model of the stored unit as a child
	/// of the active slot.
	/// </summary>
	void activeClicked()
	{
		GameObject popobject = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/UnitDialog/SkillPopupButton") as GameObject);
		popobject.GetComponent<SkillPopupScript>().init(atkManager.skillAttackModel1,passiveModel,common ,1, true, SkillPopupScript.TYPE.COMMON, false);		
	}

	/// <summary>
	/// Builds the description for passive 1 from the stored models and shows it in a popup under
	/// slot 1; the next two handlers do the same for indexes 2 and 3.
	/// </summary>
	void passive1Clicked()
	{
		string desc = ServerData.makePassiveDesc(passiveModel ,stat ,common ,1);				
		GameObject popobject = NGUITools.AddChild(skillObj1, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		popobject.GetComponent<PassivePopupButton>().init(desc , PassivePopupButton.TYPE.COMMON, 1);
	}
	void passive2Clicked()
	{
		string desc = ServerData.makePassiveDesc(passiveModel ,stat ,common ,2);				
		GameObject popobject = NGUITools.AddChild(skillObj2, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		popobject.GetComponent<PassivePopupButton>().init(desc , PassivePopupButton.TYPE.COMMON, 1);	
	}
	void passive3Clicked()
	{
		string desc = ServerData.makePassiveDesc(passiveModel ,stat ,common ,3);				
		GameObject popobject = NGUITools.AddChild(skillObj3, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		popobject.GetComponent<PassivePopupButton>().init(desc , PassivePopupButton.TYPE.COMMON, 1);	
	}
	

	/// <summary>
	/// Confirms the choice. With a unit selected, it sends num, unitId and grade to the parent and
	/// then destroys this dialog.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
    void getunit()
	{
		if(common != null)
		{	
			parent.getSelectUnit(num, common.unitId, common.grade);
			close();		
		}
	}

	[Beebyte.Obfuscator.SkipRename]
    void close()
    {
        Destroy(gameObject);
    }

	/// <summary>
	/// Unity calls Awake when the object is created, so these lookups are already done when init or
	/// setCurrentUnit runs. Any renamed child path makes a lookup here return null and break later
	/// calls.
	/// </summary>
	void Awake()
	{
		gridPanel = transform.FindChild("HeroListPanel/GridPanel");
		grid = gridPanel.FindChild("Grid").GetComponent<UIGrid>();
		gridObject  = grid.gameObject;
		unitHeroPanel = transform.FindChild("unitHeroPanel");
		unitHeroPanel.gameObject.SetActive(false);
		heroInfoPanel = unitHeroPanel.FindChild("heroInfo");
		animPanel = unitHeroPanel.FindChild("animPanel");


		nameLabel = heroInfoPanel.FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
		unitTypeLabel = heroInfoPanel.FindChild("labelPanel").FindChild("unitTypeLabel").GetComponent<UILabel>();
		skillTypeLabel = heroInfoPanel.FindChild("labelPanel").FindChild("skillTypeLabel").GetComponent<UILabel>();
		unitClassLabel = heroInfoPanel.FindChild("labelPanel").FindChild("unitClassLabel").GetComponent<UILabel>();
		unitTypeSprite = heroInfoPanel.FindChild("spritePanel").FindChild("unitTypeSprite").GetComponent<UISprite>();
		skillTypeSprite = heroInfoPanel.FindChild("spritePanel").FindChild("skillTypeSprite").GetComponent<UISprite>();
		unitClassSprite = heroInfoPanel.FindChild("spritePanel").FindChild("unitClassSprite").GetComponent<UISprite>();
		starSprite = heroInfoPanel.FindChild("spritePanel").FindChild("starSprite").GetComponent<UISprite>();

		skillButtonTrans = transform.FindChild("unitHeroPanel").FindChild("skillPanel");
		activeObj = skillButtonTrans.FindChild("activeSkillButton").gameObject;
		skillObj1 = skillButtonTrans.FindChild("skillButton1").gameObject;
		skillObj2 = skillButtonTrans.FindChild("skillButton2").gameObject;
		skillObj3 = skillButtonTrans.FindChild("skillButton3").gameObject;
		
		activeSprite = activeObj.transform.FindChild("skillIcon").GetComponent<UISprite>();
		skillSprite1 = skillObj1.transform.FindChild("skillIcon").GetComponent<UISprite>();
		// Slots 2 and 3 look up their icon under a child named "Sprite", while slot 1 and the
		// active slot use "skillIcon".
		skillSprite2 = skillObj2.transform.FindChild("Sprite").GetComponent<UISprite>();
		skillSprite3 = skillObj3.transform.FindChild("Sprite").GetComponent<UISprite>();
		activeLinkSprite = activeObj.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite1 = skillObj1.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite2 = skillObj2.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite3 = skillObj3.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();

		activeLabel = skillButtonTrans.FindChild("labelPanel").FindChild("activeSkillLabel").GetComponent<UILabel>();
		skillLabel1 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel1").GetComponent<UILabel>();
		skillLabel2 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel2").GetComponent<UILabel>();
		skillLabel3 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel3").GetComponent<UILabel>();
		activeLevelLabel = skillButtonTrans.FindChild("activeSkillButton").FindChild("activeSkillLevel").GetComponent<UILabel>();
		skillLevelLabel1 = skillButtonTrans.FindChild("skillButton1").FindChild("skillLevel1").GetComponent<UILabel>();
		skillLevelLabel2 = skillButtonTrans.FindChild("skillButton2").FindChild("skillLevel2").GetComponent<UILabel>();
		skillLevelLabel3 = skillButtonTrans.FindChild("skillButton3").FindChild("skillLevel3").GetComponent<UILabel>();

		//disciplesBufPanel
        specialHeroBufObj1 = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem1").gameObject;
        specialHeroBufObj2 = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem2").gameObject;
        specialHeroSpriteObj = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem2/BuffIcon").gameObject;
		
		contractButton = transform.FindChild("ButtonPanel/ContractButton").gameObject;
		contractButton.SetActive(false);
	}
}
