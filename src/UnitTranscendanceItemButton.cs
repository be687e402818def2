/*
 * Builds one unit card in the transcendence selection dialog from a JSON unit token and passes
 * clicks on to the parent dialog. Awake caches the child widgets, and init must run after it. init
 * fills a UnitCommonModel from the token, looks up base stats by unit ID plus grade, then sets the
 * labels, the sprites and the selection state. clicked refuses units in "TRAINING" and units with
 * accessory slot 1 set, and asks for confirmation when only other slots are set. selectItem
 * reports the server ID to the parent through setSelect and shows the highlight, which the parent
 * can clear through notSelect.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitTranscendanceItemButton : MonoBehaviour
{
	public UnitTranscendanceDialog unitTranscendanceParent {get;set;}
	public JToken token {get;set;}
	public UnitCommonModel common {get;set;}
	public UnitBaseStatModel stat {get;set;}
	
	private Transform mytrans;
	
	private JArray teamlist;
	private UISprite unitSprite;
	private UISprite starSprite;
	private UILabel levelLabel;
	private UILabel f_nameLabel;
	private UILabel upgradeLabel;
	private UILabel unitTitleLabel;
	private UISprite typeSprite;
	private UISprite teduriSprite;
	private UISprite skillTypeSprite;
	private UISprite selectSprite;
	private UISprite unitCardBgSprite;
	
	private GameObject mineLabel;
	
	private GameObject specialAddSpriteObj;
	
	private string unitId;
	
	private int level;
	
	private int isNew;

	private string myName;

	private string type;

	void Awake()
	{
		mytrans = transform;
		// Each lookup assumes a child with exactly this name under this transform or under Label;
		// if one is missing, the chained GetComponent call throws.
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();

		typeSprite = transform.FindChild("UnitType").GetComponent<UISprite>();
		teduriSprite = transform.FindChild("teduriSprite").GetComponent<UISprite>();
		skillTypeSprite = transform.FindChild("SkillType").GetComponent<UISprite>();	// 스킬타입
		selectSprite = mytrans.FindChild("SelectSprite").GetComponent<UISprite>();
		
		Transform LabelPanelObject = transform.FindChild("Label");
		levelLabel = LabelPanelObject.FindChild("Level_Value").GetComponent<UILabel>();
		upgradeLabel = LabelPanelObject.FindChild("Upgrade_Value").GetComponent<UILabel>();
		f_nameLabel = LabelPanelObject.FindChild("Name").GetComponent<UILabel>();
		unitTitleLabel = mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();
		mineLabel = transform.FindChild("Label").FindChild("mineLabel").gameObject;
		unitCardBgSprite = transform.FindChild("UnitcardBG").GetComponent<UISprite>();
		// 제자 보조 스킬
		specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;
	}

	[Beebyte.Obfuscator.SkipRename]
	private void clicked() 
	{
		// 스태미나 제련/환생 사용 유닛 체크
		if ( common.currentTeam != null && common.currentTeam.Equals("TRAINING") )
		{
			ServerData.showToast(Lang.getString("CL01431"), false);
			return;		// end - clicked
		}

		// Order matters: slot 1 is tested first and blocks outright, so the combined test below
		// reaches the confirm dialog only when slot 1 is empty and any of slots 2 to 6 is
		// positive.
		if( common.accessory_id1 > 0 )
		{
			ServerData.showToast(Lang.getString("CL00805"), false);
			return;
		}
		else if( common.accessory_id1 > 0 || common.accessory_id2 > 0 || common.accessory_id3 > 0 || common.accessory_id4 > 0 ||  
			     common.accessory_id5 > 0 || common.accessory_id6 > 0 )
		{
			// The method name "selectItem" is passed to the confirm dialog, so selection waits on
			// that dialog instead of running below.
			ServerData.ConfirmDialog(gameObject, "selectItem", Lang.getString("CL02239"), null);
			return;
		}
		
		selectItem();
		
	}// end of clicked()

	[Beebyte.Obfuscator.SkipRename]
	private void selectItem() 
	{
		// The manager is null-checked first, so outside the tutorial this step is skipped; the
		// tutorial advances only at step T40.
		if( TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T40 ) 
			ServerData.nextTutorial(gameObject.name);		// 제련 튜토리얼
		
		unitTranscendanceParent.setSelect( common.serverId );
		selectSprite.gameObject.SetActive(true);
		
	}


	/// <summary>
	/// Training units keep the highlight init gave them; any other card has it hidden.
	/// </summary>
	public void notSelect()
	{
		if( common.currentTeam != null && common.currentTeam.Equals("TRAINING") )
			return;
		else if( selectSprite != null )
			selectSprite.gameObject.SetActive(false);
	}
	
	public void init(UnitTranscendanceDialog unitTranscendanceParent, JToken token)
	{
		this.unitTranscendanceParent = unitTranscendanceParent;
		this.token = token;
		
		// Read through the parent chain, so every link from the dialog down to invenParent must
		// already be set.
		teamlist = unitTranscendanceParent.equipParent.unitParent.invenParent.teamlist;
		
		common = new UnitCommonModel();	
		stat = new UnitBaseStatModel();
		
		common.setUnitInfo(token);
		// Stats are looked up only for a non-empty unit ID; the key joins ID and grade, so ID "X"
		// at grade 5 gives "X5". Otherwise stat stays the blank model created above.
		if (common.unitId != null && common.unitId.Length > 0)
		{
			string unitIdGrade 	= common.unitId + common.grade;
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];
			
			AttackModelManager attackModelManager = new AttackModelManager( unitIdGrade, null );
			common.calculateUnitStat(stat, attackModelManager,false);
		}
		
		unitId = common.unitId;
		myName = stat.unitName;
		level = common.level ;
		
		levelLabel.text = "Lv." + level.ToString();
		f_nameLabel.text = ServerData.getUnitGradeColor( common.grade ) + myName;
		unitTitleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;

		if (!string.IsNullOrEmpty( stat.apo_buf1 ))
		{
			specialAddSpriteObj.gameObject.SetActive(true);
		}
		else
		{
			specialAddSpriteObj.gameObject.SetActive(false);
		}
		if (common.weapon_enchantLevel == 0) {
			upgradeLabel.text = string.Empty;
		} else {
			upgradeLabel.text = "+" + common.weapon_enchantLevel;
		}

		// Counts the open flags among three slots; two open gives "LimitBG2", and with none the
		// prefab's background is left unchanged.
		int accessoryOpenCount = 0;

		if( common.isAccOpen1 ) 
			accessoryOpenCount ++;
		if( common.isAccOpen2 ) 
			accessoryOpenCount ++;
		if( common.isAccOpen3 ) 
			accessoryOpenCount ++;

		if( accessoryOpenCount > 0 ) 
			unitCardBgSprite.spriteName = "LimitBG" + accessoryOpenCount;

		typeSprite.spriteName = common.type;
		unitSprite.atlas = ServerData.changeStringToAtlas( unitId );
		string spriteString = null;

		// An equipped costume replaces the base portrait from stat.prefabs.
		playerCostume cosInfo = ServerData.getUseCostume( common.serverId);
		if( cosInfo != null ) {
			spriteString = cosInfo.modelData.costume_id;
		}else {
			spriteString = stat.prefabs;
		}

		unitSprite.spriteName = spriteString;
		teduriSprite.spriteName = ("unitcard" + common.grade);

		int maxGrade = common.maxGrade;

		int grade = common.grade;

		// maxGrade is raised to at least grade; without transcendence, max 6 and grade 4 give
		// "6Star4", while transcendence 2 gives "7Star2".
		if( maxGrade < grade ) 
			maxGrade = grade;
		starSprite.spriteName = common.transcendance == 0 ? maxGrade + "Star" + grade : "7Star" + common.transcendance;

		// 해당 유닛 기능
		if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
			skillTypeSprite.spriteName = "toggle";						// 토글
		else if(common.isAimControlUnit)
			skillTypeSprite.spriteName = "aim";							// 조준
		else if(common.isChargingUnit)
			skillTypeSprite.spriteName = "charge";						// 차지
		else
			skillTypeSprite.gameObject.SetActive(false);


		// Training units start highlighted and show the mine label; all others go through
		// notSelect, which hides the highlight.
		if( common.currentTeam != null && common.currentTeam.Equals("TRAINING") )
		{
			selectSprite.gameObject.SetActive(true);
			mineLabel.SetActive(true);
		}
		else
		{
			mineLabel.SetActive(false);
			notSelect();
		}
	}
	
}
