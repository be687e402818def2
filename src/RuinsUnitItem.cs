/*
 * Fills one selectable unit card in the ruins unit picker from a unit token and reports a click
 * back to the RuinsUnitSelectManager. Awake caches the card's sprites and labels. init then builds
 * a UnitCommonModel from the token, looks up base stats by unit id plus grade, and draws name,
 * level, enchant, stars, type and skill-control icon. A token without a unit id deactivates the
 * whole card. clicked hands the stored token to setUnit on the parent.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class RuinsUnitItem : MonoBehaviour {
	
	Transform mytrans;
	
	public RuinsUnitSelectManager teamparent {get;set;}
	
	UISprite unitSprite;
	UISprite starSprite;
	UILabel levelLabel;
	UILabel f_nameLabel;
	UILabel unitTitleLabel;
	UILabel upgradeLabel;
	
	UISprite unitBGSprite;
	UISprite newSprite;
	
	UISprite typeSprite;
	UISprite skillTypeSprite;
	UISprite teduriSprite;
	
	GameObject selectSprite;
	
	public UnitCommonModel common {get;set;}
	public UnitBaseStatModel stat {get;set;}
	
	public JToken token {get;set;}
	
	string unitId;
	
	int level;
	string myName;
	
	Vector3 scaleVec;
	
	public int position {get;set;}

	public float range {get;set;}
	
	// Use this for initialization

	void Awake () 
	{
		mytrans = transform;
		unitSprite = mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
		unitBGSprite = mytrans.FindChild("UnitBG").GetComponent<UISprite>();
		teduriSprite = mytrans.FindChild("CardBg").GetComponent<UISprite>();
		f_nameLabel = mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		unitTitleLabel = mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();
		levelLabel = mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
		upgradeLabel = mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
		typeSprite = mytrans.FindChild("TypeSprite").GetComponent<UISprite>();
		skillTypeSprite = mytrans.FindChild("SkillType").GetComponent<UISprite>();
		starSprite = mytrans.FindChild("StarSprite").GetComponent<UISprite>();
		newSprite = mytrans.FindChild("NewSprite").GetComponent<UISprite>();
		selectSprite = mytrans.FindChild("SelectSprite").gameObject;
	}
	
	public void init(JToken result, RuinsUnitSelectManager parent,int arrange=0)
	{
		teamparent = parent;
		token = result;
		Newtonsoft.Json.Linq.JToken unit = result;
		
		common = new UnitCommonModel();
		common.setUnitInfo(unit,false,0);
		if(common.unitId != null && common.unitId.Length > 0)
		{
			// The stat table key is the unit id with the grade appended, e.g. id "u10" at grade 3
			// gives "u103".
			string searchData = common.unitId + common.grade;
			
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[searchData];
			AttackModelManager attackManager = new AttackModelManager(searchData);
			common.calculateUnitStat(stat, attackManager ,false);
			// range comes from the normal attack model built for the same key.
			range = attackManager.normalAttackModel.attackRange;
			
			//range의 default 값을 정한다.
			UnitFactory.setRangeDefaultProperty(common);
		}
		
		
		// The card is shown only when the token yields a unit id. Otherwise the object is
		// deactivated, so an empty slot leaves no visible card.
		if(result != null && common.unitId != null && common.unitId.Length > 0)
		{
			newSprite.enabled = false;
			gameObject.SetActive(true);
			unitId = common.unitId;
			
			level = common.level;
			myName = stat.unitName;
			
			
			levelLabel.text = "Lv." + level.ToString();
			f_nameLabel.text = ServerData.getUnitGradeColor(common.grade) + myName;
			unitTitleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;
			
			// Enchant level 0 leaves the label blank, and any other value shows as "+N".
			if(common.weapon_enchantLevel == 0)
			{
				upgradeLabel.text = string.Empty;
			}else{
				upgradeLabel.text = "+" + common.weapon_enchantLevel;
			}
			
			//selected unit
			if(arrange==1)
			{
				selectSprite.SetActive(true);
			}else
			{
				selectSprite.SetActive(false);
			}
			
			//star
			int maxGrade = common.maxGrade;
			int unitGrade = common.grade;
			
			// maxGrade is raised to at least the current grade, so the sprite never has fewer
			// slots than filled stars. For example, maxGrade 4 with grade 5 gives "5Star5", and
			// maxGrade 5 with grade 3 gives "5Star3".
			if(maxGrade < unitGrade)
			{
				maxGrade = unitGrade;
			}
			
			starSprite.spriteName = maxGrade + "Star" + unitGrade;
			
			unitSprite.atlas = ServerData.changeStringToAtlas(unitId);
			
			// The background shares the unit's atlas. Its first sprite name is overwritten below
			// with unitBG plus the grade.
			unitBGSprite.atlas = unitSprite.atlas;
			unitBGSprite.spriteName = "unitcardBG1";
		
			unitSprite.spriteName = stat.prefabs;
			typeSprite.spriteName = common.type;
			
			unitBGSprite.spriteName = "unitBG" + unitGrade;
			teduriSprite.spriteName = "unitcard" + unitGrade;
			
			// At most one skill icon is shown: toggle wins over aim, and aim over charge. A unit
			// with none hides the icon.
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
			
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	#region button_event
	
	[Beebyte.Obfuscator.SkipRename()]
	void clicked()
	{
		// The token is passed on unchanged so the parent can forward it to the start dialog.
		teamparent.setUnit(token);
	}
	
	#endregion
}
