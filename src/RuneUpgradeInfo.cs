/*
 * Shows one rune's upgrade preview: icon, level badge, experience bar, running gold cost and up to
 * five stat lines. init loads a RuneModel into tmpModel, and that model is then changed in place
 * as material runes are added or removed. addExp and subExp start coroutines that add or remove
 * the material's upgradePoint, move levels up or down, add or subtract a gold price per material,
 * and end by redrawing the stat lines through setStateLabel. isTween blocks a second change while
 * one is running, so callers must check the bool that addExp and subExp return. Awake must run
 * first because it caches every widget the other methods write to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EVNEREN;

public class RuneUpgradeInfo : MonoBehaviour {
	
	
	/// <summary>
	/// Holds the gold price tables, indexed by rune grade; it is replaced on every init.
	/// </summary>
	private ZodiacManager zodiacManager;
	
	/// <summary>
	/// The rune being previewed. addExpTween and subExpTween change its level and exp directly. It
	/// is null after reset until the next init.
	/// </summary>
	private RuneModel tmpModel;
	
	private UISprite runeSprite;
	private UISprite runeBgSprite;
	private UILabel runeUpgradeLabel;

	private UILabel runeNameLabel;
	
	private UISlider expBar;
	private UILabel expLabel;
	private UILabel goldLabel;
	
	private UILabel stateLabel1;
	private UILabel stateLabel2;
	private UILabel stateLabel3;
	private UILabel stateLabel4;
	private UILabel stateLabel5;
	
	private UILabel stateValueLabel1;
	private UILabel stateValueLabel2;
	private UILabel stateValueLabel3;
	private UILabel stateValueLabel4;
	private UILabel stateValueLabel5;
	
	/// <summary>
	/// True while an add or remove coroutine runs; addExp and subExp refuse to start another until
	/// it clears.
	/// </summary>
	private bool isTween = false;
	
	private int addLevel = 0;
	
	/// <summary>
	/// Gold cost summed over the materials added since the last init. Each add adds one table price
	/// and each remove subtracts one.
	/// </summary>
	private int	currentGoldPrice = 0;
	/// <summary>
	/// Rune level at the previous init, used to tell whether a later init with isLevelUp shows a
	/// rise. reset puts it back to 0.
	/// </summary>
	private int baseLevel = 0;
	
	/// <summary>
	/// Exp left over after the rune reached maxLevel in addExpTween. subExpTween takes removed exp
	/// from here before it lowers runeExp.
	/// </summary>
	private int	remainExp = 0;
	
// ================================================================================================================
// public ========================================================================================================
// ================================================================================================================
	public bool getIsTween() {
		return isTween;		
	}
	
	/// <summary>
	/// Clears the model and the level baseline, so an init with isLevelUp right after this counts
	/// the rune's whole level as gained.
	/// </summary>
	public void reset() {
		tmpModel = null;
		baseLevel = 0;
		isTween = false;
	}
	
	/// <summary>
	/// Loads a rune into the view and clears the running gold and leftover exp. When isLevelUp is
	/// set and the level rose since the last init, a floating stat label shows the main option's
	/// gain. For example, going from baseLevel 3 to runeLevel 5 with optionIncBaseValue 2 gives a
	/// raw gain of (5 - 3) * 2 = 4 before ServerData converts it.
	/// </summary>
	public void init(RuneModel model, ZodiacManager zodiacManager, bool isLevelUp) {
		currentGoldPrice = 0;
		remainExp = 0;
		this.zodiacManager = zodiacManager;
		if (isLevelUp && (model.runeLevel > baseLevel)) {
			GameObject parent = transform.FindChild("runeItem").gameObject;
			GameObject child = ResourceFactory.Load("prefabs/UnitDialog/StatUpLabel") as GameObject;
			GameObject go = NGUITools.AddChild(parent, child);
				
			bool isPercent = ServerData.statePercent(model.optionId);
				
			float optionValue = ((model.runeLevel - baseLevel) * model.optionIncBaseValue);
			if (isPercent) {
				optionValue = ServerData.changeStateValue(model.optionId, optionValue);
			} else {
				// hit and evade convert through changeStateIncValue, matching setStateLabel; other
				// non-percent stats use changeStateValue.
				if (model.optionId.Equals("hit") || model.optionId.Equals("evade"))
				{
					optionValue = ServerData.changeStateIncValue(model.optionId, optionValue);
				}
				else
				{
					optionValue = ServerData.changeStateValue(model.optionId, optionValue);
				}
			}
				
			go.GetComponent<StatUpLabel>().init(ServerData.changeStateName(model.optionId), optionValue, isPercent, new Vector2(0, 0));
			// Gives a scale punch to the first stat line, which holds the main option that just
			// grew.
			iTween.PunchScale(stateValueLabel1.gameObject, new Vector3(2f, 2f, 2f), 0.6f);
		}
			
		// Recorded before the view is drawn so the next init measures its gain from this level.
		baseLevel = model.runeLevel;
			
		tmpModel = model;
		runeSprite.spriteName = model.runeId;
		runeBgSprite.spriteName = "grade" + model.grade;
		runeNameLabel.text = Lang.getString(model.runeName, false);
			
		if (model.runeLevel > 0) {
			runeUpgradeLabel.text = "+" + model.runeLevel;
		}
		else {
			runeUpgradeLabel.text = string.Empty;
		}
			
		if (model.runeLevel >= model.maxLevel) {
			expBar.value = 1;
			expLabel.text = "100%";
		} else {
			// Bar fill is the fraction of this level's requirement. The percent text truncates, so
			// a fill of 0.456 shows 45%.
			expBar.value = (float) model.runeExp/ model.getMaxExp(model.runeLevel);
			expLabel.text = (int)(expBar.value * 100) + "%";
		}
		
		goldLabel.text = "0";
		setStateLabel(model);
	}

	private void setGoldLabel() {
		if (currentGoldPrice > 0) {
			goldLabel.text = ServerData.getNumberFormatComma(currentGoldPrice);
		} else {
			goldLabel.text = "0";
		}
	}
	
	/// <summary>
	/// True only when runeType is the string "4". Must follow init because it reads tmpModel.
	/// </summary>
	public bool CheckSpecialRune()
	{
		if(tmpModel.runeType.Equals("4"))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Starts adding the material's upgradePoint and returns true. Returns false with no change
	/// while an animation runs, and shows a toast when the rune is already at maxLevel. Callers use
	/// the result to decide whether to mark the material selected.
	/// </summary>
	public bool addExp(RuneModel model) {
		int exp = model.upgradePoint;
		
		if (!isTween) {
			if (tmpModel.runeLevel < tmpModel.maxLevel) {
				StartCoroutine(addExpTween(exp));
				return true;
			} else {
				ServerData.showToast(Lang.getString("CL02604", false), false);
				return false;
			}
		}
		return false;
		
	}
	
	/// <summary>
	/// Charges gold and resolves the final level and exp at once. It then animates the bar toward
	/// that result in steps of 0.2 of a bar, and writes the resolved values back at the end.
	/// </summary>
	private IEnumerator addExpTween(int exp) {
		
		// The price row is chosen by rare 1 to 5 and the column by grade; any other rare adds no
		// gold.
		if(tmpModel.rare == 1)
		{
			currentGoldPrice += zodiacManager.runeLevelUpPrice1[tmpModel.grade];
		}
		else if(tmpModel.rare == 2)
		{
			currentGoldPrice += zodiacManager.runeLevelUpPrice2[tmpModel.grade];
		}
		else if(tmpModel.rare == 3)
		{
			currentGoldPrice += zodiacManager.runeLevelUpPrice3[tmpModel.grade];
		}
		else if(tmpModel.rare == 4)
		{
			currentGoldPrice += zodiacManager.runeLevelUpPrice4[tmpModel.grade];
		}
		else if(tmpModel.rare == 5)
		{
			currentGoldPrice += zodiacManager.runeLevelUpPrice5[tmpModel.grade];
		}
		setGoldLabel();
		
		isTween = true;
		
		float moveDistance = 0;
		// Bar fraction already filled, so the animation does not replay it.
		float firstValue = (float)tmpModel.runeExp / tmpModel.getMaxExp(tmpModel.runeLevel);
		tmpModel.runeExp = tmpModel.runeExp + exp;
		int resultLevel = tmpModel.runeLevel;
		// Consumes whole level requirements from the pooled exp. moveDistance counts bar widths to
		// animate: each level gained adds 1, and the first level gained also subtracts the part
		// already filled. Example: 30 of 100 at level 2 plus 150 gives 180; one level is paid,
		// leaving 80, and moveDistance is 1 - 0.3 = 0.7.
		while (true) {
			if (resultLevel >= tmpModel.maxLevel) {
				// At maxLevel all remaining exp is parked in remainExp, so a later removal takes
				// it back first, and the bar stays full.
				remainExp = tmpModel.runeExp;
				tmpModel.runeExp = 0;
				
				resultLevel = tmpModel.maxLevel;
				break;
			} else {
				if (tmpModel.getMaxExp(resultLevel) <= tmpModel.runeExp) {
					tmpModel.runeExp = tmpModel.runeExp - tmpModel.getMaxExp(resultLevel);
					resultLevel++;
					moveDistance++;
					if (firstValue > 0) {
						moveDistance -= firstValue;
						firstValue = 0;
					}
				} else {
					break;
				}
			}
		}
		
		// Adds the fill of the final level. When less than one width has been counted, firstValue
		// is subtracted here instead; it is already 0 if a level was gained. Continuing the
		// example, 0.7 + 80/100 = 1.5 widths. With no level gained, 30 of 100 plus 30 gives 0.6 -
		// 0.3 = 0.3.
		if (moveDistance >= 1) {
			moveDistance += (float)tmpModel.runeExp / tmpModel.getMaxExp(resultLevel);
		} else {
			moveDistance += (float)tmpModel.runeExp / tmpModel.getMaxExp(resultLevel) - firstValue;
			firstValue = 0;
		}
		
		
		if (tmpModel.runeLevel > 0) {
			runeUpgradeLabel.text = "+" + tmpModel.runeLevel;
		}
		else {
			runeUpgradeLabel.text = string.Empty;
		}
		
		// Each pass moves at most 0.2 of a bar and waits about a frame. Crossing a full bar below
		// maxLevel wraps the bar and raises the level badge.
		float moveValue = 0.2f;
		while(moveDistance > 0) {
			if (moveValue > moveDistance) {
				moveValue = moveDistance;
			}
			expBar.value = expBar.value + moveValue;
			moveDistance -= moveValue;
			
			if (expBar.value >= 1 && tmpModel.runeLevel < tmpModel.maxLevel) {
				expBar.value = expBar.value - 1;
				
				tmpModel.runeLevel++;
			
				runeUpgradeLabel.text = "+" + tmpModel.runeLevel;
			}
			
			expLabel.text = ((int)(expBar.value * 100)) + "%";
			yield return new WaitForSeconds(0.001f);
			
			// A full bar at maxLevel ends the animation even if some distance remains.
			if (expBar.value >= 1 && tmpModel.runeLevel >= tmpModel.maxLevel) {
				break;
			}
		}
		
		// Writes the resolved level back over the one stepped during the animation, then redraws
		// the bar from the model, which clears any rounding left by the 0.2 steps.
		if (resultLevel >= tmpModel.maxLevel) {
			resultLevel = tmpModel.maxLevel;
		}
		
		tmpModel.runeLevel = resultLevel;
		
		runeUpgradeLabel.text = "+" + resultLevel;
		if (tmpModel.runeLevel >= tmpModel.maxLevel) {
			expBar.value = 1;
			expLabel.text = "100%";
		} else {
			expBar.value = (float)tmpModel.runeExp / tmpModel.getMaxExp(tmpModel.runeLevel);
			expLabel.text = (int)(expBar.value * 100) + "%";
		}

		isTween = false;

		// Runs after the final level is written, because the main option's bonus is computed from
		// runeLevel.
		setStateLabel(tmpModel);
	}
	
	/// <summary>
	/// Has no level limit check, unlike addExp; it returns false only while an animation runs.
	/// </summary>
	public bool subExp(RuneModel model) {
		int exp = model.upgradePoint;
		
		if (!isTween) {
			StartCoroutine(subExpTween(exp));
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Refunds the material's table price, removes its exp and drops levels as needed, then sets
	/// the bar directly without stepping.
	/// </summary>
	private IEnumerator subExpTween(int exp) {
		if(tmpModel.rare == 1)
		{
			currentGoldPrice -= zodiacManager.runeLevelUpPrice1[tmpModel.grade];
		}
		else if(tmpModel.rare == 2)
		{
			currentGoldPrice -= zodiacManager.runeLevelUpPrice2[tmpModel.grade];
		}
		else if(tmpModel.rare == 3)
		{
			currentGoldPrice -= zodiacManager.runeLevelUpPrice3[tmpModel.grade];
		}
		else if(tmpModel.rare == 4)
		{
			currentGoldPrice -= zodiacManager.runeLevelUpPrice4[tmpModel.grade];
		}
		else if(tmpModel.rare == 5)
		{
			currentGoldPrice -= zodiacManager.runeLevelUpPrice5[tmpModel.grade];
		}
		setGoldLabel();
		
		isTween = true;
		
		// Removed exp comes out of the overflow parked at maxLevel first. Example: remainExp 40
		// and exp 100 leave remainExp at 0 and 60 still to take from runeExp.
		if (exp <= remainExp) {
			remainExp = remainExp - exp;
			exp = 0;
		}
		else {
			exp = exp - remainExp;
			remainExp = 0;
		}
		
		tmpModel.runeExp = tmpModel.runeExp - exp;
		
		float moveDistance = 0;
		
		// Each lost level adds back the requirement of the level dropped to. For example, runeExp
		// 20 at level 3 minus 60 is -40; dropping to level 2 with a requirement of 100 gives 60.
		while (tmpModel.runeExp < 0) {
			tmpModel.runeLevel--;
			tmpModel.runeExp = tmpModel.runeExp + tmpModel.getMaxExp(tmpModel.runeLevel);
		}
		
		if (tmpModel.runeLevel < 0) {
			tmpModel.runeLevel = 0;
		}
		
		if (tmpModel.runeExp < 0) {
			tmpModel.runeExp = 0;
		}
		
		// One frame passes with isTween set before the labels change.
		yield return null;
		
		if (tmpModel.runeLevel > 0) {
			runeUpgradeLabel.text = "+" + tmpModel.runeLevel;
		}
		else {
			runeUpgradeLabel.text = string.Empty;
		}
			
		if (tmpModel.runeLevel >= tmpModel.maxLevel) {
			expBar.value = 1;
			expLabel.text = "100%";
		} else {
			expBar.value = (float)tmpModel.runeExp / tmpModel.getMaxExp(tmpModel.runeLevel);
			expLabel.text = (int)(expBar.value * 100) + "%";
		}

		isTween = false;

		

		setStateLabel(tmpModel);
	}
	
	/// <summary>
	/// Fills the five stat rows. Row 1 is the main option: its converted base value, plus, above
	/// level 0, a bonus of optionIncBaseValue times runeLevel shown after a markup prefix and '+'.
	/// Rows 2 to 5 show randomOption1 to 4 without a bonus. An empty option id blanks both the name
	/// and the value of its row.
	/// </summary>
	private void setStateLabel(RuneModel model) {
		if (!string.IsNullOrEmpty(model.optionId)) {
			stateLabel1.text = ServerData.changeStateName(model.optionId);
			string key = model.optionId;
			float baseValue = ServerData.changeStateValue(key, model.optionValue);
			CCLog.Log("inc data is : " + model.optionIncBaseValue + ", and runelevel is : " + model.runeLevel);
			if(key.Equals("hit") || key.Equals("evade"))
				baseValue = ServerData.changeStateIncValue(key, model.optionValue);
			else
				baseValue = ServerData.changeStateValue(key, model.optionValue);
				
			float incValue = 0;
				
			// Percent stats print with one decimal and a trailing '%', so a base of 12.5 with a
			// bonus of 3 reads "12.5[cffe14]+3.0%".
			bool isPC = ServerData.statePercent(key);
			
			StringBuilder sb = new StringBuilder();
			if (isPC) {
				sb.Append(string.Format("{0:F1}", baseValue));
			} else {
				sb.Append(baseValue);
			}
			if (model.runeLevel > 0) {
				if(key.Equals("hit") || key.Equals("evade"))
					incValue = ServerData.changeStateIncValue(key, model.optionIncBaseValue * model.runeLevel);
				else
					incValue = ServerData.changeStateValue(key, model.optionIncBaseValue * model.runeLevel);
				sb.Append("[cffe14]+");
				if (isPC) {
					sb.Append(string.Format("{0:F1}", incValue));
				} else {					
					sb.Append(incValue);
				}
			}		
			
			if (isPC) {
				sb.Append("%");
			}
			
			stateValueLabel1.text = sb.ToString();
		}
		else {
			stateLabel1.text = string.Empty;
			stateValueLabel1.text = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(model.randomOption1)) {
			stateLabel2.text = ServerData.changeStateName(model.randomOption1);
			string key = model.randomOption1;
			float baseValue = ServerData.changeStateValue(key, model.randomOptionValue1);
			if(key.Equals("hit") || key.Equals("evade"))
				baseValue = ServerData.changeStateIncValue(key, model.randomOptionValue1);
			else
				baseValue = ServerData.changeStateValue(key, model.randomOptionValue1);
			
			bool isPC = ServerData.statePercent(key);
			
			StringBuilder sb = new StringBuilder();
			if (isPC) {
				sb.Append(string.Format("{0:F1}", baseValue));
			} else {
				sb.Append(baseValue);
			}
			if (isPC) {
				sb.Append("%");
			}
			
			// A random option whose converted value is 0 or less keeps its name but shows no
			// value.
			if (baseValue > 0) {
				stateValueLabel2.text = sb.ToString();				
			} else {
				stateValueLabel2.text = string.Empty;				
			}
		}
		else {
			stateLabel2.text = string.Empty;
			stateValueLabel2.text = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(model.randomOption2)) {
			stateLabel3.text = ServerData.changeStateName(model.randomOption2);
			string key = model.randomOption2;
			float baseValue = 0;
			if(key.Equals("hit") || key.Equals("evade"))
				baseValue = ServerData.changeStateIncValue(key, model.randomOptionValue2);
			else
				baseValue = ServerData.changeStateValue(key, model.randomOptionValue2);
			
			bool isPC = ServerData.statePercent(key);
			
			StringBuilder sb = new StringBuilder();
			if (isPC) {
				sb.Append(string.Format("{0:F1}", baseValue));
			} else {
				sb.Append(baseValue);
			}
			if (isPC) {
				sb.Append("%");
			}
			
			if (baseValue > 0) {
				stateValueLabel3.text = sb.ToString();				
			} else {
				stateValueLabel3.text = string.Empty;				
			}
		}
		else {
			stateLabel3.text = string.Empty;
			stateValueLabel3.text = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(model.randomOption3)) {
			stateLabel4.text = ServerData.changeStateName(model.randomOption3);
			string key = model.randomOption3;
			float baseValue = 0;
			if(key.Equals("hit") || key.Equals("evade"))
				baseValue = ServerData.changeStateIncValue(key, model.randomOptionValue3);
			else
				baseValue = ServerData.changeStateValue(key, model.randomOptionValue3);
			
			bool isPC = ServerData.statePercent(key);
			
			StringBuilder sb = new StringBuilder();
			if (isPC) {
				sb.Append(string.Format("{0:F1}", baseValue));
			} else {
				sb.Append(baseValue);
			}
			if (isPC) {
				sb.Append("%");
			}
			
			if (baseValue > 0) {
				stateValueLabel4.text = sb.ToString();				
			} else {
				stateValueLabel4.text = string.Empty;				
			}
		}
		else {
			stateLabel4.text = string.Empty;
			stateValueLabel4.text = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(model.randomOption4)) {
			stateLabel5.text = ServerData.changeStateName(model.randomOption4);
			string key = model.randomOption4;
			float baseValue = 0;
			if(key.Equals("hit") || key.Equals("evade"))
				baseValue = ServerData.changeStateIncValue(key, model.randomOptionValue4);
			else
				baseValue = ServerData.changeStateValue(key, model.randomOptionValue4);
			
			bool isPC = ServerData.statePercent(key);
			
			StringBuilder sb = new StringBuilder();
			if (isPC) {
				sb.Append(string.Format("{0:F1}", baseValue));
			} else {
				sb.Append(baseValue);
			}
			if (isPC) {
				sb.Append("%");
			}
			
			if (baseValue > 0) {
				stateValueLabel5.text = sb.ToString();				
			} else {
				stateValueLabel5.text = string.Empty;				
			}
		}
		else {
			stateLabel5.text = string.Empty;
			stateValueLabel5.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Caches every widget by child path. A renamed child makes FindChild return null, and Awake
	/// then throws.
	/// </summary>
	void Awake() {
		runeSprite = transform.FindChild("runeItem/ItemSprite").GetComponent<UISprite>();
		runeBgSprite = transform.FindChild("runeItem/ItemBG").GetComponent<UISprite>();
		runeUpgradeLabel = transform.FindChild("runeItem/UpgradeLabel").GetComponent<UILabel>();
		runeNameLabel = transform.FindChild("LabelPanel/RuneLabel").GetComponent<UILabel>();
		
		expBar = transform.FindChild("ProgressBar").GetComponent<UISlider>();
		expLabel = transform.FindChild("ProgressBar/LevelGageLabel").GetComponent<UILabel>();
		
		goldLabel = transform.FindChild("GoldPanel/GoldLabel").GetComponent<UILabel>();

		stateLabel1 = transform.FindChild("LabelPanel/State/State1").GetComponent<UILabel>();
		stateLabel2 = transform.FindChild("LabelPanel/State/State2").GetComponent<UILabel>();
		stateLabel3 = transform.FindChild("LabelPanel/State/State3").GetComponent<UILabel>();
		stateLabel4 = transform.FindChild("LabelPanel/State/State4").GetComponent<UILabel>();
		stateLabel5 = transform.FindChild("LabelPanel/State/State5").GetComponent<UILabel>();

		stateValueLabel1 = transform.FindChild("LabelPanel/State/State1Value").GetComponent<UILabel>();
		stateValueLabel2 = transform.FindChild("LabelPanel/State/State2Value").GetComponent<UILabel>();
		stateValueLabel3 = transform.FindChild("LabelPanel/State/State3Value").GetComponent<UILabel>();
		stateValueLabel4 = transform.FindChild("LabelPanel/State/State4Value").GetComponent<UILabel>();
		stateValueLabel5 = transform.FindChild("LabelPanel/State/State5Value").GetComponent<UILabel>();
	}
}
