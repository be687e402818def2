/*
 * Shows one unit as a selectable card in either the trade dialog or the transcendence dialog,
 * built from a JSON token. Awake caches child sprites and labels by name, so it must run before
 * either init, which writes into them. Each init parses the token into a UnitCommonModel, looks up
 * base stats by unit id plus grade, fills the labels and sprites, and sets CurrentType to 0 for
 * trade or 1 for transcendence. In trade mode, clicked screens the unit and then reaches
 * selectItem, either directly or by passing its name to a confirm dialog. selectItem reports the
 * unit's serverId to the trade dialog and shows the selection marker.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitTradeItemButton : MonoBehaviour
{
	//attachment
	Transform mytrans;
	JArray teamlist;

	UISprite unitSprite;
	UISprite starSprite;
	UILabel levelLabel;
	UILabel f_nameLabel;
	UILabel upgradeLabel;
	UILabel unitTitleLabel;
	UISprite typeSprite;
	UISprite teduriSprite;
	UISprite skillTypeSprite;
	UISprite selectSprite;
	UISprite unitCardBgSprite;
	GameObject mineLabel;

    GameObject specialAddSpriteObj;

	//value
	string unitId;
	int level;
	int isNew;
	string myName;
	string type;

	/// <summary>
	/// Set to 0 by the trade init and 1 by the transcendence init; clicked, selectItem and
	/// notSelect branch on it, and in this class the 1 branches hold no code.
	/// </summary>
	public int CurrentType;


	public UnitTradeDialog unitTradeParent{get;set;}
    public UnitTranscendanceDialog unitTranScendParent{get;set;}

	public JToken token{get;set;}
	public UnitCommonModel common{get;set;}
	public UnitBaseStatModel stat{get;set;}
	
	/// <summary>
	/// Every child name looked up here must exist under this object, or the following GetComponent
	/// calls fail.
	/// </summary>
	void Awake() {
		mytrans = transform;

		// attachment
		unitSprite = ((Transform)(transform.FindChild("UnitSprite"))).GetComponent<UISprite>();
		starSprite= ((Transform)(transform.FindChild("StarSprite"))).GetComponent<UISprite>();
		typeSprite = ((Transform)(transform.FindChild("UnitType"))).GetComponent<UISprite>();
		teduriSprite = ((Transform)(transform.FindChild("teduriSprite"))).GetComponent<UISprite>();
		skillTypeSprite = ((Transform)(transform.FindChild("SkillType"))).GetComponent<UISprite>();
		selectSprite = ((Transform)mytrans.FindChild("SelectSprite")).GetComponent<UISprite>();

        Transform label_trans = transform.FindChild("Label");
        levelLabel = ((Transform)label_trans.FindChild("Level_Value")).GetComponent<UILabel>();
        upgradeLabel = ((Transform)label_trans.FindChild("Upgrade_Value")).GetComponent<UILabel>();
        f_nameLabel = ((Transform)label_trans.FindChild("Name")).GetComponent<UILabel>();
        unitTitleLabel = ((Transform)mytrans.FindChild("Label").FindChild("NameTitle")).GetComponent<UILabel>();
		mineLabel = ((Transform)transform.FindChild("Label").FindChild("mineLabel")).gameObject;
        unitCardBgSprite = ((Transform)transform.FindChild("UnitcardBG")).GetComponent<UISprite>();

        specialAddSpriteObj = ((Transform)transform.FindChild("DisciplesBG")).gameObject;
	}

	[SkipRename]
	void clicked() {
	
		// Units in the TRAINING team and units with accessory slot 1 filled are rejected with a
		// toast before any selection happens.
		if (CurrentType == 0) {

			if (common.currentTeam != null && common.currentTeam.Equals ("TRAINING")) {
				ServerData.showToast(Lang.getString("CL01431"));
				return;
			}

			if (common.accessory_id1 > 0) {
				ServerData.showToast(Lang.getString("CL00805"));
				return;
			}

			// Because slot 1 already returned above, the confirmation only appears when one of
			// slots 2 to 6 holds an accessory; ConfirmDialog receives this game object and the
			// method name selectItem.
			if (common.accessory_id1 > 0 || common.accessory_id2 > 0 || common.accessory_id3 > 0 || common.accessory_id4 > 0 || common.accessory_id5 > 0 || common.accessory_id6 > 0) {
				ServerData.ConfirmDialog(gameObject, "selectItem", Lang.getString ("CL01275"), null, 0);
			} else {
				selectItem ();
			}
		
		} else if (CurrentType == 1) {
			
		}
	}

	[SkipRename]
	void selectItem() {

		if (CurrentType == 0) {
			// tutorial code(60)
			if(TutorialManager.tutorialmanager != null && (TutorialManager.tutorialmanager.getCurrentStep()) == TutorialFactory.TUTORIALSTEP.T40)
			{
				ServerData.nextTutorial(gameObject.name);
			}

			// The parent dialog is told which unit by serverId, and the marker on this card is
			// shown.
			unitTradeParent.setSelect(common.serverId);
			selectSprite.gameObject.SetActive(true);

		} else if (CurrentType == 1) {
			
		}
	}
	
	/// <summary>
	/// Hides the selection marker, except on TRAINING units, so the marker that init turns on for
	/// them stays visible.
	/// </summary>
	public void notSelect() {
		if (CurrentType == 0) {
			if (common.currentTeam == null || !common.currentTeam.Equals ("TRAINING"))
				if (selectSprite != null)
					selectSprite.gameObject.SetActive (false);

		} else if (CurrentType == 1) {
			
		}
	}

	public void init(UnitTradeDialog unitTradeParent, JToken token) {
		this.unitTradeParent = unitTradeParent;
		this.token = token;

		// Requires the trade dialog's equipParent, unitParent and invenParent chain to be set
		// before init is called.
		teamlist = unitTradeParent.equipParent.unitParent.invenParent.teamlist;

		CurrentType = 0;

		common = new UnitCommonModel();
		stat = new UnitBaseStatModel();
		common.setUnitInfo(token, false, 0);
		
		// With no unit id, stat stays the empty model created above, so the name, nickname and
		// image below come from its default fields.
		if(common.unitId != null && common.unitId.Length > 0)
		{

			// The lookup key is the id with the grade appended, for example id "u10" at grade 5
			// gives "u105".
			string unitIdGrade = common.unitId + common.grade;	
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];	
			AttackModelManager attackModelManager = new AttackModelManager(unitIdGrade, null);
			common.calculateUnitStat(stat, attackModelManager, false);

		}
		
		unitId = common.unitId;
		myName = stat.unitName;
		level = common.level;
		
		
		levelLabel.text = "Lv."+level.ToString();
		f_nameLabel.text = ServerData.getUnitGradeColor(common.grade) + myName;
        unitTitleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;
		// An enchant level of 0 clears the label; 3 shows "+3".
		if(common.weapon_enchantLevel == 0)
		{
			upgradeLabel.text = string.Empty;
		}
		else
		{
			upgradeLabel.text = "+"+common.weapon_enchantLevel;
		}
		
		// 제자
		if (string.IsNullOrEmpty(stat.apo_buf1) == false)
			specialAddSpriteObj.gameObject.SetActive(true);
		else
			specialAddSpriteObj.gameObject.SetActive(false);

		// 봉인 card
		int count = 0;
		// Counts the open accessory flags, 0 to 3; a count of 2 selects "LimitBG2", and 0 leaves
		// the background sprite as it was.
		if(common.isAccOpen1)
			count++;
		
		if(common.isAccOpen2)
			count++;
		
		if(common.isAccOpen3)
			count++;
		
		if( count > 0 ){
			unitCardBgSprite.spriteName = "LimitBG"+count;
		}
		
		typeSprite.spriteName = common.type;
		unitSprite.atlas = ServerData.changeStringToAtlas( unitId );
		
		string imgStr = null;
		// An equipped costume's id replaces the stat prefab name as the card image.
		playerCostume playerCostumeModel = ServerData.getUseCostume(common.serverId);
		if(playerCostumeModel != null)
		{
			imgStr = playerCostumeModel.modelData.costume_id;
		}
		else
		{
			imgStr = stat.prefabs;
		}
		unitSprite.spriteName = imgStr;
		teduriSprite.spriteName = "unitcard"+common.grade;
		
		// Raising maxGrade to at least grade keeps the star name consistent, for example max 4 and
		// grade 5 gives "5Star5".
		int maxGrade = common.maxGrade;
		int grade = common.grade;
		if (maxGrade < grade)
			maxGrade = grade;

		// A nonzero transcendance overrides the grade stars, for example transcendance 2 gives
		// "7Star2".
		starSprite.spriteName = common.transcendance == 0 ? String.Format("{0}Star{1}", maxGrade, grade) : String.Format("7Star{0}", common.transcendance);

		// Toggle takes priority over aim, and aim over charge; with none of them the icon object
		// is hidden, and nothing here shows it again.
		if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
		{
			skillTypeSprite.spriteName = "toggle";
		}
		else if(common.isAimControlUnit)
		{
			skillTypeSprite.spriteName = "aim";
		}
		else if(common.isChargingUnit)
		{
			skillTypeSprite.spriteName = "charge";
		}
		else
		{
			skillTypeSprite.gameObject.SetActive(false);
		}
		

		// TRAINING units start marked and labelled as mine; all others get the marker cleared
		// through notSelect.
		if (common.currentTeam != null && common.currentTeam.Equals ("TRAINING")) {
			selectSprite.gameObject.SetActive (true);
			mineLabel.SetActive(true);
		} else {
			mineLabel.SetActive(false);
			 notSelect ();
		}
		
	}

	/// <summary>
	/// Same display steps as the trade init, but the star name ignores transcendance and uses
	/// maxGrade and grade only.
	/// </summary>
	public void init(UnitTranscendanceDialog unitTranScendParent, JToken token){
        this.unitTranScendParent = unitTranScendParent;
        this.token = token;
        
        teamlist = unitTranScendParent.equipParent.unitParent.invenParent.teamlist;
        
        CurrentType = 1;
        
        common = new UnitCommonModel();
        stat = new UnitBaseStatModel();
        common.setUnitInfo(token, false, 0);
        
        if(common.unitId != null && common.unitId.Length > 0)
        {
            string unitIdGrade = common.unitId + common.grade;
            stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];	
            AttackModelManager attackModelManager = new AttackModelManager(unitIdGrade, null);
            common.calculateUnitStat(stat, attackModelManager, false);
            
        }
        
        unitId = common.unitId;
        myName = stat.unitName;
        level = common.level;
        
        levelLabel.text = "Lv."+level.ToString();
        f_nameLabel.text = ServerData.getUnitGradeColor(common.grade) + myName;
        unitTitleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;

        // 제자
        if (string.IsNullOrEmpty(stat.apo_buf1) == false)
            specialAddSpriteObj.gameObject.SetActive(true);
        else
            specialAddSpriteObj.gameObject.SetActive(false);

        if(common.weapon_enchantLevel == 0)
        {
            upgradeLabel.text = string.Empty;
        }
        else
        {
            upgradeLabel.text = "+"+common.weapon_enchantLevel;
        }
        
        int count = 0;
        if(common.isAccOpen1)
            count++;
        
        if(common.isAccOpen2)
            count++;
        
        if(common.isAccOpen3)
            count++;
        
        if( count > 0 ){
            unitCardBgSprite.spriteName = "LimitBG"+count;
        }
        
        typeSprite.spriteName = common.type;
        unitSprite.atlas = ServerData.changeStringToAtlas( unitId );
        
        string imgStr = null;
        playerCostume playerCostumeModel = ServerData.getUseCostume(common.serverId);
        if(playerCostumeModel != null)
        {
            imgStr = playerCostumeModel.modelData.costume_id;
        }
        else
        {
            imgStr = stat.prefabs;
        }
        unitSprite.spriteName = imgStr;
        teduriSprite.spriteName = "unitcard"+common.grade;
        
        int maxGrade = common.maxGrade;
        int grade = common.grade;
        if (maxGrade < grade)
            maxGrade = grade;
        starSprite.spriteName = maxGrade+"Star"+grade;
        
        if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
        {
            skillTypeSprite.spriteName = "toggle";
        }
        else if(common.isAimControlUnit)
        {
            skillTypeSprite.spriteName = "aim";
        }
        else if(common.isChargingUnit)
        {
            skillTypeSprite.spriteName = "charge";
        }
        else
        {
            skillTypeSprite.gameObject.SetActive(false);
        }
        
        if (common.currentTeam != null && common.currentTeam.Equals ("TRAINING")) {
            selectSprite.gameObject.SetActive (true);
            mineLabel.SetActive(true);
        } else {
            mineLabel.SetActive(false);
            // With CurrentType set to 1, notSelect changes nothing, so the marker keeps its prior
            // state.
            notSelect ();
        }
	}
}
