/*
 * Shows the result of a unit training run. init reads the before and after level and experience
 * from a server result token. When the level rose, it builds two UnitCommonModel copies of the
 * unit to show the stat gains. It then spawns the unit's battle prefab as a looping display model
 * and starts increaseExpFunc to move the experience bar from the old value to the new one. Awake
 * must have cached the child widgets before init runs. The coroutine sets isClose when it
 * finishes, and close does nothing until then.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitTrainingResultManager : MonoBehaviour
{
	private GameObject unitPanel;
	private GameObject levelupEffectObj;
	private GameObject zodiacButtonObj;
	private UISprite starSprite;
	private UISprite typeSprite;
	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel expLabel;
	private UISlider expBar;
	private long playerunit_id = 0;
	private string unitid;
	private int grade = 0;
	/// <summary>
	/// maxBExp, unitBlevel, unitBexp and unitBper hold the cap, level, experience and whole percent
	/// read from "maxExp", "unitLevel" and "exp". The A fields below hold the same read from
	/// "maxAExp", "unitAlevel" and "unitAexp".
	/// </summary>
	private int maxBExp = 0;
	private int unitBlevel = 0;
	private int unitBexp = 0;
	private int unitBper = 0;
	private int maxAExp = 0;
	private int unitAlevel = 0;
	private int unitAexp = 0;
	private int unitAper = 0;
	/// <summary>
	/// Bar distance still to animate, where one unit is one full bar; increaseExpFunc counts it
	/// down to zero.
	/// </summary>
	private float increaseExp = 0.0f;
	/// <summary>
	/// Animation speed in bars per second of frame time, set once in init.
	/// </summary>
	private float increaseValue = 0.0f;
	private bool isLevelup = false;
	private bool isClose = false;
	public UnitCommonModel common { get; set; }
	public UnitCommonModel aCommon { get; set; }
	public UnitBaseStatModel stat { get; set; }
	private Transform levelupTrans;
	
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

	// Use this for initialization
	public void init (Newtonsoft.Json.Linq.JToken result)
	{
		zodiacButtonObj.SetActive (false);
		playerunit_id = result.Value<long> ("playerunit_id");
		unitid = result.Value<string> ("unitid");
		grade = result.Value<int> ("grade");

		maxBExp = result.Value<int> ("maxExp");
		unitBlevel = result.Value<int> ("unitLevel");
		unitBexp = result.Value<int> ("exp");
		
		maxAExp = result.Value<int> ("maxAExp");
		unitAlevel = result.Value<int> ("unitAlevel");
		unitAexp = result.Value<int> ("unitAexp");
		
		// Whole percent, truncated: 30 exp of a 120 cap gives 25. Zero or negative experience
		// becomes 0 without dividing.
		if (unitBexp > 0)
			unitBper = unitBexp * 100 / maxBExp;
		else
			unitBper = 0;

		if (unitAexp > 0)
			unitAper = unitAexp * 100 / maxAExp;
		else
			unitAper = 0;
		
		// Whole levels gained plus the change in bar fraction. Example: Lv5 at 40% to Lv6 at 20%
		// gives 1 + (20 - 40) / 100 = 0.8 bars to animate.
		increaseExp = (float)(unitAlevel - unitBlevel) + (float)(unitAper - unitBper) / 100;
		
		//####### Before ########//
		common = new UnitCommonModel ();
		// Both models are filled from the same unitData token. The second copy has its level
		// overwritten with unitAlevel before its stats are computed, so subtracting the two gives
		// the gains.
		common.setUnitInfo (result.Value<Newtonsoft.Json.Linq.JToken> ("unitData"), false, 0);
		if (common.unitId != null && common.unitId.Length > 0) 
		{
			string uid = common.unitId + common.grade;	
			// Base stats are keyed by unit id followed by grade. stat is overwritten by the second
			// block and is later used for the prefab name and the display name.
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [uid];
			AttackModelManager attackModelManager = new AttackModelManager (uid, null);
		
			common.calculateUnitStat (stat, attackModelManager, false);
		}
		//####### After #########//
		aCommon = new UnitCommonModel ();
		aCommon.setUnitInfo (result.Value<Newtonsoft.Json.Linq.JToken> ("unitData"), false, 0);
		if (aCommon.unitId != null && aCommon.unitId.Length > 0) 
		{
			aCommon.level = unitAlevel;
			string uid = aCommon.unitId + aCommon.grade;
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [uid];
			AttackModelManager attackModelManager = new AttackModelManager (uid, null);
			
			aCommon.calculateUnitStat (stat, attackModelManager, false);
		}
		
		// The comparison panel appears only if the level rose. The Before-panel value labels
		// receive the new totals and the After-panel labels receive the increases.
		if (unitBlevel < unitAlevel) 
		{
			bAtkLabel.text = "[ffb000]" + ServerData.getNumberFormatComma (aCommon.calculatedUnitAtk);
			bDefLabel.text = "[ffb000]" + ServerData.getNumberFormatComma (aCommon.calculatedUnitPDef);
			bHpLabel.text = "[ffb000]" + ServerData.getNumberFormatComma (aCommon.calculatedUnitMaxHp);
			bMDefLabel.text = "[ffb000]" + ServerData.getNumberFormatComma (aCommon.calculatedUnitMDef);
			bLevelLabel.text = "[ffb000]" + aCommon.level;
			aLevelLabel.text = "(+" + (aCommon.level - common.level) + ")";
			aHpLabel.text = "(+" + ServerData.getNumberFormatComma (aCommon.calculatedUnitMaxHp - common.calculatedUnitMaxHp) + ")";
			aAtkLabel.text = "(+" + ServerData.getNumberFormatComma (aCommon.calculatedUnitAtk - common.calculatedUnitAtk) + ")";
			aDefLabel.text = "(+" + ServerData.getNumberFormatComma (aCommon.calculatedUnitPDef - common.calculatedUnitPDef) + ")";
			aMDefLabel.text = "(+" + ServerData.getNumberFormatComma (aCommon.calculatedUnitMDef - common.calculatedUnitMDef) + ")";
			levelupTrans.gameObject.SetActive (true);
		} else
		{
			levelupTrans.gameObject.SetActive (false);	
		}
		
		
		// A costume in use for this unit replaces the default prefab name.
		string prefabsname = stat.prefabs;
		
		playerCostume costumeinfo = ServerData.getUseCostume (common.serverId);
		if (costumeinfo != null) 
		{
			prefabsname = costumeinfo.costume_id;
		}	
		
		GameObject unitObj = NGUITools.AddChild (unitPanel, ResourceFactory.Load ("prefabs/battle/UNIT/" + prefabsname) as GameObject);
		
		// The UnitManager component is removed from the spawned copy, leaving its model and
		// animation for display.
		Destroy (unitObj.GetComponent<UnitManager> ());
		
		SkeletonAnimation anim = unitObj.transform.FindChild ("animMon").FindChild ("anim").GetComponent<SkeletonAnimation> ();
		anim.state.SetAnimation (0, "winer", true);
		unitObj.GetComponentInChildren<MeshRenderer> ().sortingOrder = 5;
		ServerData.SetLayerRecursively (unitObj, 11);

		
		// Star sprite name is "<max>Star<grade>", with max raised to at least the current grade
		// (maxGrade 5, grade 6 gives "6Star6"). A nonzero transcendance switches it to
		// "7Star<transcendance>".
		int max = common.maxGrade;
		int now = common.grade;
		if(max < now)
			max = now;		
		
		if(common.transcendance == 0)
		{
			starSprite.spriteName = max.ToString () + "Star" + now.ToString();
		}else
		{
			starSprite.spriteName = "7Star" + common.transcendance;
		}
		
		typeSprite.spriteName = "position_" + common.type;
		nameLabel.text = ServerData.getUnitGradeColor (common.grade) + stat.unitName;
		levelLabel.text = "Lv." + unitBlevel.ToString ();
		// Label and bar start at the pre-training values; the coroutine moves them on from here.
		expLabel.text = (int)(unitBexp / (float)maxBExp * 100) + "%";
		expBar.value = unitBexp / (float)maxBExp;

		// The run covers g bars at g^1.05 per second, so it takes about g^-0.05 seconds of summed
		// frame time. For 0.8 bars the speed is about 0.79, which takes about 1.01 s. A gain of 0
		// gives speed 0 and ends on the first step.
		increaseValue = Mathf.Pow (increaseExp, 1.05F);

		StartCoroutine (increaseExpFunc ());
	}

	/// <summary>
	/// Each call advances the bar by one frame's share and then starts a fresh copy of itself for
	/// the next step instead of looping.
	/// </summary>
	IEnumerator increaseExpFunc ()
	{	
		// delta is sampled before the wait, so each step's advance uses the frame time from when
		// that step began.
		float delta = Time.deltaTime;
		float value = delta * increaseValue;
		yield return new WaitForSeconds (delta / 2);

		increaseExp -= value;
		if (increaseExp > 0) 
		{
			float tmpValue = expBar.value;
			tmpValue += value;
			// Passing 1 wraps the bar: 1.05 becomes 0.05, the shown level goes up by one, and
			// isLevelup makes the effect play at the end.
			if (tmpValue > 1) 
			{
				tmpValue--;
				unitBlevel++;
				isLevelup = true;
			}

			levelLabel.text = "Lv." + unitBlevel.ToString ();
			expLabel.text = (int)(tmpValue * 100) + "%";
			expBar.value = tmpValue;
			
			StartCoroutine (increaseExpFunc ());
		} else 
		{
			// Once the distance is used up, the display snaps to the exact post-training level and
			// percent, hiding rounding left by the per-frame steps.
			levelLabel.text = "Lv." + unitAlevel.ToString ();
			expLabel.text = (int)(unitAexp / (float)maxAExp * 100) + "%";
			expBar.value = unitAexp / (float)maxAExp;
			if (isLevelup)
				levelupEffectObj.SetActive (true);
			// From here on, close is allowed to destroy the popup.
			isClose = true;
			
			
			//유닛훈련 레벨 최대치 도달
			if(ServerData.unitMaxLevelRewardList != null)
				if(ServerData.unitMaxLevelRewardList.Count >0 )
					ServerData.unitMaxLevelPopUp();
			
			
			yield break;
		}
	}

	void close ()
	{
		// Ignored until the experience animation has finished.
		if (isClose) 
		{
			// During the training tutorial, closing the result also advances the tutorial step.
			if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.TRAINING)
				ServerData.nextTutorial (gameObject.name);
			
			Destroy (gameObject);
		}
	}
	

	/// <summary>
	/// Caches every child widget by hierarchy path and localizes the stat titles. Renaming a child
	/// in the prefab makes these lookups fail.
	/// </summary>
	void Awake ()
	{
		unitPanel = transform.FindChild ("unitPanel").gameObject;
		levelupEffectObj = unitPanel.transform.FindChild ("UnitupgradeFinal").gameObject;
		Transform diapatchLeveltupTrans = transform.FindChild ("DiapatchLevelUp");
		
		starSprite = diapatchLeveltupTrans.FindChild ("starSprite").GetComponent<UISprite> ();
		typeSprite = diapatchLeveltupTrans.FindChild ("typeSprite").GetComponent<UISprite> ();
		nameLabel = diapatchLeveltupTrans.FindChild ("LabelPanel").FindChild ("nameLabel").GetComponent<UILabel> ();
		levelLabel = diapatchLeveltupTrans.FindChild ("LabelPanel").FindChild ("levelLabel").GetComponent<UILabel> ();
		expLabel = diapatchLeveltupTrans.FindChild ("LabelPanel").FindChild ("expLabel").GetComponent<UILabel> ();
		expBar = diapatchLeveltupTrans.FindChild ("expBar").GetComponent<UISlider> ();
		
		levelupTrans = transform.FindChild ("LevelPanel");
		bAtkTitleLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Atk_title").GetComponent<UILabel> ();
		bAtkLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Atk_value").GetComponent<UILabel> ();
		
		bDefTitleLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Def_title").GetComponent<UILabel> ();
		bDefLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Def_value").GetComponent<UILabel> ();
		
		bHpTitleLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Hp_title").GetComponent<UILabel> ();
		bHpLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Hp_value").GetComponent<UILabel> ();
		
		bMDefTitleLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("MDef_title").GetComponent<UILabel> ();
		bMDefLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("MDef_value").GetComponent<UILabel> ();
		
		bLevelTitleLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Level_title").GetComponent<UILabel> ();
		bLevelLabel = levelupTrans.FindChild ("Before").FindChild ("LabelPanel").FindChild ("Level_value").GetComponent<UILabel> ();
		
		zodiacButtonObj = transform.FindChild("ButtonPanel").FindChild("zodiakButton").gameObject;
		
		bHpTitleLabel.text = "[ffb000]" + Lang.getString ("CL00077");
		bAtkTitleLabel.text = "[ffb000]" + Lang.getString ("CL00078");
		bDefTitleLabel.text = "[ffb000]" + Lang.getString ("CL00079");
		bMDefTitleLabel.text = "[ffb000]" + Lang.getString ("CL00080");
		bLevelTitleLabel.text = Lang.getString ("CL00758");

		aAtkLabel = levelupTrans.FindChild ("After").FindChild ("LabelPanel").FindChild ("Atk_value").GetComponent<UILabel> ();
		aDefLabel = levelupTrans.FindChild ("After").FindChild ("LabelPanel").FindChild ("Def_value").GetComponent<UILabel> ();
		aHpLabel = levelupTrans.FindChild ("After").FindChild ("LabelPanel").FindChild ("Hp_value").GetComponent<UILabel> ();
		aMDefLabel = levelupTrans.FindChild ("After").FindChild ("LabelPanel").FindChild ("MDef_value").GetComponent<UILabel> ();
		aLevelLabel = levelupTrans.FindChild ("After").FindChild ("LabelPanel").FindChild ("Level_value").GetComponent<UILabel> ();
	}
}
