/*
 * Plays a level-up result popup for one unit. It reads before and after level and experience from
 * a result token, shows stat gains when the level rose, and spawns the unit's battle prefab as a
 * posed figure. It then animates the experience bar from the old value to the new one. Awake
 * caches the UI and sets the stat titles, so init must follow it. init turns the change into a
 * single progress amount measured in levels and starts increaseExpFunc, which reschedules itself
 * each step until that amount is used up, then snaps to the final values and sets isClose.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json.Linq;
using EVNEREN;

public class RuinsUnitLevelUpManager : MonoBehaviour {
	
	GameObject unitPanel;
	GameObject levelupEffectObj;
	UISprite starSprite;
	UISprite typeSprite;
	
	UILabel nameLabel;
	UILabel levelLabel;
	UILabel expLabel;
	UISlider expBar;
	
	long playerunit_id;
	string unitid;
	int grade;
	int maxBExp;
	
	int unitBlevel;
	int unitBexp;
	int unitBper;
	
	int maxAExp;
	
	int unitAlevel;
	int unitAexp;
	int unitAper;
	
	
	
	float increaseExp;
	float increaseValue;
	
	
	
	bool isLevelup = false;
	bool isClose = false;
	
	public UnitBaseStatModel stat {get;set;}
	public UnitCommonModel common {get;set;}
	public UnitCommonModel aCommon {get;set;}
	
	public void init(JToken result)
	{
		CCLog.Log("result : " + result);
		playerunit_id = result.Value<long>("playerunit_id");
		unitid = result.Value<string>("unitid");
		grade = result.Value<int>("grade");
		maxBExp = result.Value<int>("maxExp");
		unitBlevel = result.Value<int>("unitLevel");
		unitBexp = result.Value<int>("exp");
		
		maxAExp = result.Value<int>("maxAExp");
		unitAlevel = result.Value<int>("unitAlevel");
		unitAexp = result.Value<int>("unitAexp");
		
		// Experience becomes a whole-number percent of the level maximum, e.g. 30 of 120 gives 25.
		// Zero or negative experience gives 0 without dividing.
		if(unitBexp > 0)
		{
			unitBper = (unitBexp*100)/maxBExp;
		}
		else
			unitBper = 0;
		
		if(unitAexp > 0)
		{
			unitAper = (unitAexp*100)/maxAExp;
		}
		else
			unitAper = 0;
		
		// increaseExp is how far the bar must travel, in levels: the level difference plus the
		// percent difference over 100. For example, level 5 at 80% to level 7 at 20% gives 2 + (20
		// - 80) / 100 = 1.4.
		increaseExp = (unitAlevel - (float)unitBlevel) + ((unitAper - (float)unitBper) / 100f);
		
		// Both models come from the same unitData. common keeps the token's level while aCommon
		// gets unitAlevel, so their calculated stats give the before and after values.
		common = new UnitCommonModel();
		common.setUnitInfo(result.Value<JToken>("unitData"),false,0);
		
		if(common.unitId != null && common.unitId.Length > 0)
		{
			string searchData = common.unitId + common.grade;
			
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[searchData];
			AttackModelManager attackManager = new AttackModelManager(searchData);
			common.calculateUnitStat(stat, attackManager ,false);
		}
		
		aCommon = new UnitCommonModel();
		aCommon.setUnitInfo(result.Value<JToken>("unitData"),false,0);
		
		if(aCommon.unitId != null && aCommon.unitId.Length > 0)
		{
			aCommon.level = unitAlevel;
			
			string searchData = aCommon.unitId + aCommon.grade;
			
			// stat is left holding the entry for aCommon's id and grade, which the prefab load and
			// the name below use.
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[searchData];
			AttackModelManager attackManager = new AttackModelManager(searchData);
			aCommon.calculateUnitStat(stat, attackManager ,false);
		}
		
		
		// Stat gains are shown only when the level rose. Each After label shows aCommon minus
		// common, formatted by getNumberFormatComma.
		if(unitBlevel < unitAlevel)
		{
			bAtkLabel.text = "[ffb000]" + ServerData.getNumberFormatComma(common.calculatedUnitAtk);
			bDefLabel.text = "[ffb000]" + ServerData.getNumberFormatComma(common.calculatedUnitPDef);
			bHpLabel.text = "[ffb000]" + ServerData.getNumberFormatComma(common.calculatedUnitMaxHp);
			bMDefLabel.text = "[ffb000]" + ServerData.getNumberFormatComma(common.calculatedUnitMDef);
			bLevelLabel.text = "[ffb000]" + common.level;
			
			aLevelLabel.text = "(+" + (aCommon.level-common.level)  + ")";
			aHpLabel.text = "(+" + ServerData.getNumberFormatComma(aCommon.calculatedUnitMaxHp-common.calculatedUnitMaxHp) + ")";
			aAtkLabel.text = "(+" + ServerData.getNumberFormatComma(aCommon.calculatedUnitAtk-common.calculatedUnitAtk) + ")";
			aDefLabel.text = "(+" + ServerData.getNumberFormatComma(aCommon.calculatedUnitPDef-common.calculatedUnitPDef) + ")";
			aMDefLabel.text = "(+" + ServerData.getNumberFormatComma(aCommon.calculatedUnitMDef-common.calculatedUnitMDef) + ")";
			
			levelupTrans.gameObject.SetActive(true);
		}
		else
		{
			levelupTrans.gameObject.SetActive(false);
		}
		
		
		// The battle prefab is reused as a display figure. Its UnitManager component is removed,
		// and the body loops the "winer" animation on track 0.
		GameObject unitView = NGUITools.AddChild(unitPanel, ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject);
		Destroy(unitView.GetComponent<UnitManager>());
		
		SkeletonAnimation body = unitView.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
		body.state.SetAnimation(0,"winer", true);
		
		// Sorting order 10 and layer 11 are applied to the figure, the layer through
		// SetLayerRecursively.
		unitView.GetComponentInChildren<MeshRenderer>().sortingOrder = 10;
		ServerData.SetLayerRecursively(unitView, 11);
		
		//star
		int maxGrade = common.maxGrade;
		int unitGrade = common.grade;
		
		if(maxGrade < unitGrade)
		{
			maxGrade = unitGrade;
		}
		
		starSprite.spriteName = maxGrade + "Star" + unitGrade;
		
		typeSprite.spriteName = "position_" + common.type;
		nameLabel.text = ServerData.getUnitGradeColor(common.grade) + stat.unitName;
		levelLabel.text = "Lv." + unitBlevel.ToString();
		
		// The bar starts from the before state, e.g. 30 of 120 shows "25%" with slider value 0.25.
		expLabel.text = (int)((float)unitBexp / maxBExp * 100f) + "%";
		expBar.value = unitBexp / (float)maxBExp;
		
		// The speed is increaseExp raised to 1.05, so larger gains move the bar somewhat faster.
		// For example, 1.4 gives about 1.42, so the run lasts about 1.4 / 1.42 ≈ 0.99 s of summed
		// frame deltas.
		increaseValue = Mathf.Pow(increaseExp, 1.05f);
		CCLog.Log("increaseValue : " + increaseValue);
		StartCoroutine(increaseExpFunc());
	}
	
	/// <summary>
	/// Each step moves the bar by deltaTime times increaseValue and subtracts that same amount from
	/// increaseExp. The wait is half the frame delta.
	/// </summary>
	IEnumerator increaseExpFunc()
	{
		float delta = Time.deltaTime;
		float value = delta * increaseValue;
		yield return new WaitForSeconds(delta / 2f);
		increaseExp -= value;
		if(increaseExp > 0)
		{	
			float tmpValue = expBar.value;
			tmpValue += value;
			// Passing 1 wraps the bar and counts one level. This also marks that the level-up
			// effect should play at the end.
			if(tmpValue > 1)
			{
				tmpValue -= 1;
				unitBlevel++;
				isLevelup = true;
			}
			
			levelLabel.text = "Lv." + unitBlevel.ToString();
			expLabel.text = (int)(tmpValue * 100f) + "%";
			expBar.value = tmpValue;
			
			// Each step starts a new coroutine instead of looping, and the chain continues while
			// this component is alive.
			StartCoroutine(increaseExpFunc());
		
		}
		else
		{
			// At the end the display snaps to the exact after values from the token, replacing
			// whatever the stepped bar reached.
			levelLabel.text = "Lv." + unitAlevel.ToString();
			expLabel.text = (int)(unitAexp / (float)maxAExp * 100f) + "%";
			expBar.value = unitAexp / (float)maxAExp;
			
			if(isLevelup)
			{
				levelupEffectObj.SetActive(true);
			}
			
			isClose = true;
			
		}
	}
	
	
	#region button_event
	
	[Beebyte.Obfuscator.SkipRename()]
	void close()
	{
		// Taps before the animation finishes are ignored.
		if(isClose)
			Destroy(gameObject);
	}
	
	#endregion
	
	/// <summary>
	/// Before and After stat labels under LevelPanel. Awake sets the titles; init writes the values
	/// only when the level rose.
	/// </summary>
	Transform levelupTrans;
	UILabel bAtkTitleLabel;
	UILabel bAtkLabel;
	UILabel bDefTitleLabel;
	UILabel bDefLabel;
	UILabel bHpTitleLabel;
	UILabel bHpLabel;
	UILabel bMDefTitleLabel;
	UILabel bMDefLabel;
	UILabel bLevelTitleLabel;
	UILabel bLevelLabel;
	
	UILabel aAtkLabel;
	UILabel aDefLabel;
	UILabel aHpLabel;
	UILabel aMDefLabel;
	UILabel aLevelLabel;
	
	void Awake () 
	{
		unitPanel = transform.FindChild("unitPanel").gameObject;
		levelupEffectObj = unitPanel.transform.FindChild("UnitupgradeFinal").gameObject;
		Transform levelupPanel = transform.FindChild("DiapatchLevelUp");
		
		starSprite = levelupPanel.FindChild("starSprite").GetComponent<UISprite>();
		typeSprite = levelupPanel.FindChild("typeSprite").GetComponent<UISprite>();
		nameLabel = levelupPanel.FindChild("LabelPanel").FindChild("nameLabel").GetComponent<UILabel>();
		levelLabel = levelupPanel.FindChild("LabelPanel").FindChild("levelLabel").GetComponent<UILabel>();
		expLabel = levelupPanel.FindChild("LabelPanel").FindChild("expLabel").GetComponent<UILabel>();
		expBar = levelupPanel.FindChild("expBar").GetComponent<UISlider>();
		
		levelupTrans = transform.FindChild("LevelPanel");
		bAtkTitleLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Atk_title").GetComponent<UILabel>();
		bAtkLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Atk_value").GetComponent<UILabel>();
		bDefTitleLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Def_title").GetComponent<UILabel>();
		bDefLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Def_value").GetComponent<UILabel>();
		bHpTitleLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Hp_title").GetComponent<UILabel>();
		bHpLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Hp_value").GetComponent<UILabel>();
		bMDefTitleLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("MDef_title").GetComponent<UILabel>();
		bMDefLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("MDef_value").GetComponent<UILabel>();
		bLevelTitleLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Level_title").GetComponent<UILabel>();
		bLevelLabel = levelupTrans.FindChild("Before").FindChild("LabelPanel").FindChild("Level_value").GetComponent<UILabel>();
		
		// Only the titles are set here. The values are written in init.
		bHpTitleLabel.text = "[ffb000]" +  Lang.getString("CL00077");
		bAtkTitleLabel.text = "[ffb000]" + Lang.getString("CL00078");
		bDefTitleLabel.text = "[ffb000]" + Lang.getString("CL00079");
		bMDefTitleLabel.text = "[ffb000]" + Lang.getString("CL00080");
		bLevelTitleLabel.text = Lang.getString("CL00758");
		
		aAtkLabel = levelupTrans.FindChild("After").FindChild("LabelPanel").FindChild("Atk_value").GetComponent<UILabel>();
		aDefLabel = levelupTrans.FindChild("After").FindChild("LabelPanel").FindChild("Def_value").GetComponent<UILabel>();
		aHpLabel = levelupTrans.FindChild("After").FindChild("LabelPanel").FindChild("Hp_value").GetComponent<UILabel>();
		aMDefLabel = levelupTrans.FindChild("After").FindChild("LabelPanel").FindChild("MDef_value").GetComponent<UILabel>();
		aLevelLabel = levelupTrans.FindChild("After").FindChild("LabelPanel").FindChild("Level_value").GetComponent<UILabel>();
	}
}
