/*
 * Fills a rune detail panel with the icon, grade frame, name, upgrade level, experience bar, a
 * gold price and up to five stat rows. Awake caches every widget by child path, so init works only
 * after it. init picks the price from one of ZodiacManager's five tables by the rune's rare value
 * and grade, sets the header and the bar, then calls setGoldLabel and setStateLabel. Row one shows
 * the main option with its level bonus; rows two to five show the random options.
 */
using System.Text;
using UnityEngine;
using EVNEREN;

public class RuneTradeInfo : MonoBehaviour
{
	private ZodiacManager zodiacManager;

	private RuneModel model;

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

	private bool isTween;

	private int addLevel;

	/// <summary>
	/// Gold shown in the panel; it keeps its previous value, zero at first, when rare is outside 1
	/// to 5.
	/// </summary>
	private int currentGoldPrice;

	public void init(RuneModel model, ZodiacManager zodiacManager)
	{
		this.model = model;
		this.zodiacManager = zodiacManager;
		// rare picks the table and grade indexes it, so rare 2 with grade 3 reads
		// runeTradePrice2[3].
		if (model.rare == 1)
		{
			currentGoldPrice = zodiacManager.runeTradePrice1[model.grade];
		}
		else if (model.rare == 2)
		{
			currentGoldPrice = zodiacManager.runeTradePrice2[model.grade];
		}
		else if (model.rare == 3)
		{
			currentGoldPrice = zodiacManager.runeTradePrice3[model.grade];
		}
		else if (model.rare == 4)
		{
			currentGoldPrice = zodiacManager.runeTradePrice4[model.grade];
		}
		else if (model.rare == 5)
		{
			currentGoldPrice = zodiacManager.runeTradePrice5[model.grade];
		}
		// The rune id also serves as the icon sprite name.
		runeSprite.spriteName = model.runeId;
		runeBgSprite.spriteName = "grade" + model.grade;
		runeNameLabel.text = Lang.getString(model.runeName, false);
		// Level 0 shows no upgrade text; level 4 shows +4.
		if (model.runeLevel > 0)
		{
			runeUpgradeLabel.text = "+" + model.runeLevel;
		}
		else
		{
			runeUpgradeLabel.text = string.Empty;
		}
		// At or above maxLevel the bar is full. Otherwise it shows current exp over the exp needed
		// at this level, and the label truncates: 30 of 120 gives 0.25 and 25%, while 119 of 120
		// shows 99%.
		if (model.runeLevel >= model.maxLevel)
		{
			expBar.value = 1f;
			expLabel.text = "100%";
		}
		else
		{
			expBar.value = model.runeExp / (float)model.getMaxExp(model.runeLevel);
			expLabel.text = (int)(expBar.value * 100f) + "%";
		}
		setGoldLabel();
		setStateLabel(model);
	}

	/// <summary>
	/// A price of zero or below prints 0 instead of going through the comma formatter.
	/// </summary>
	private void setGoldLabel()
	{
		if (currentGoldPrice > 0)
		{
			goldLabel.text = ServerData.getNumberFormatComma(currentGoldPrice);
		}
		else
		{
			goldLabel.text = "0";
		}
	}

	/// <summary>
	/// Each row is blank when its option id is null or empty. hit and evade are converted with
	/// ServerData.changeStateIncValue and every other id with changeStateValue. Percent stats print
	/// one decimal and a trailing %, so 12.34 shows as 12.3%; other stats print the float as it is.
	/// </summary>
	private void setStateLabel(RuneModel model)
	{
		if (!string.IsNullOrEmpty(model.optionId))
		{
			string text = model.optionId;
			stateLabel1.text = ServerData.changeStateName(text);
			string id = model.optionId;
			float value1 = ServerData.changeStateValue(id, model.optionValue);
			CCLog.Log("inc data is : " + model.optionIncBaseValue + ", and runelevel is : " + model.runeLevel);
			value1 = ((!id.Equals("hit") && !id.Equals("evade")) ? ServerData.changeStateValue(text, model.optionValue) : ServerData.changeStateIncValue(id, model.optionValue));
			float bonus1 = 0f;
			bool isPercent1 = ServerData.statePercent(id);
			// Each row gets its own builder so that its parts append in order: value, optional
			// bonus, then optional %.
			StringBuilder stringBuilder = new StringBuilder();
			if (isPercent1)
			{
				stringBuilder.Append($"{value1:F1}");
			}
			else
			{
				stringBuilder.Append(value1);
			}
			// Only the main row shows a level bonus: optionIncBaseValue times runeLevel, converted
			// the same way and printed after an NGUI colour tag, so the bonus and any trailing %
			// take that colour. The main row is shown even when its value is zero.
			if (model.runeLevel > 0)
			{
				bonus1 = ((!id.Equals("hit") && !id.Equals("evade")) ? ServerData.changeStateValue(id, model.optionIncBaseValue * model.runeLevel) : ServerData.changeStateIncValue(id, model.optionIncBaseValue * model.runeLevel));
				stringBuilder.Append("[cffe14]+");
				if (isPercent1)
				{
					stringBuilder.Append($"{bonus1:F1}");
				}
				else
				{
					stringBuilder.Append(bonus1);
				}
			}
			if (isPercent1)
			{
				stringBuilder.Append("%");
			}
			stateValueLabel1.text = stringBuilder.ToString();
		}
		else
		{
			stateLabel1.text = string.Empty;
			stateValueLabel1.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption1))
		{
			// randomOptionValue1 pairs with randomOption1, and the same index pairing holds for
			// the later rows.
			stateLabel2.text = ServerData.changeStateName(model.randomOption1);
			string id2 = model.randomOption1;
			float value2 = ServerData.changeStateValue(id2, model.randomOptionValue1);
			value2 = ((!id2.Equals("hit") && !id2.Equals("evade")) ? ServerData.changeStateValue(id2, model.randomOptionValue1) : ServerData.changeStateIncValue(id2, model.randomOptionValue1));
			bool isPercent2 = ServerData.statePercent(id2);
			StringBuilder stringBuilder2 = new StringBuilder();
			if (isPercent2)
			{
				stringBuilder2.Append($"{value2:F1}");
			}
			else
			{
				stringBuilder2.Append(value2);
			}
			if (isPercent2)
			{
				stringBuilder2.Append("%");
			}
			// Random rows keep their stat name but blank the value when it converts to zero or
			// less.
			if (value2 > 0f)
			{
				stateValueLabel2.text = stringBuilder2.ToString();
			}
			else
			{
				stateValueLabel2.text = string.Empty;
			}
		}
		else
		{
			stateLabel2.text = string.Empty;
			stateValueLabel2.text = string.Empty;
		}
		// Rows three to five repeat row two's steps for randomOption2 to randomOption4.
		if (!string.IsNullOrEmpty(model.randomOption2))
		{
			stateLabel3.text = ServerData.changeStateName(model.randomOption2);
			string id3 = model.randomOption2;
			float value3 = 0f;
			value3 = ((!id3.Equals("hit") && !id3.Equals("evade")) ? ServerData.changeStateValue(id3, model.randomOptionValue2) : ServerData.changeStateIncValue(id3, model.randomOptionValue2));
			bool isPercent3 = ServerData.statePercent(id3);
			StringBuilder stringBuilder3 = new StringBuilder();
			if (isPercent3)
			{
				stringBuilder3.Append($"{value3:F1}");
			}
			else
			{
				stringBuilder3.Append(value3);
			}
			if (isPercent3)
			{
				stringBuilder3.Append("%");
			}
			if (value3 > 0f)
			{
				stateValueLabel3.text = stringBuilder3.ToString();
			}
			else
			{
				stateValueLabel3.text = string.Empty;
			}
		}
		else
		{
			stateLabel3.text = string.Empty;
			stateValueLabel3.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption3))
		{
			stateLabel4.text = ServerData.changeStateName(model.randomOption3);
			string id4 = model.randomOption3;
			float value4 = 0f;
			value4 = ((!id4.Equals("hit") && !id4.Equals("evade")) ? ServerData.changeStateValue(id4, model.randomOptionValue3) : ServerData.changeStateIncValue(id4, model.randomOptionValue3));
			bool isPercent4 = ServerData.statePercent(id4);
			StringBuilder stringBuilder4 = new StringBuilder();
			if (isPercent4)
			{
				stringBuilder4.Append($"{value4:F1}");
			}
			else
			{
				stringBuilder4.Append(value4);
			}
			if (isPercent4)
			{
				stringBuilder4.Append("%");
			}
			if (value4 > 0f)
			{
				stateValueLabel4.text = stringBuilder4.ToString();
			}
			else
			{
				stateValueLabel4.text = string.Empty;
			}
		}
		else
		{
			stateLabel4.text = string.Empty;
			stateValueLabel4.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption4))
		{
			stateLabel5.text = ServerData.changeStateName(model.randomOption4);
			string id5 = model.randomOption4;
			float value5 = 0f;
			value5 = ((!id5.Equals("hit") && !id5.Equals("evade")) ? ServerData.changeStateValue(id5, model.randomOptionValue4) : ServerData.changeStateIncValue(id5, model.randomOptionValue4));
			bool isPercent5 = ServerData.statePercent(id5);
			StringBuilder stringBuilder5 = new StringBuilder();
			if (isPercent5)
			{
				stringBuilder5.Append($"{value5:F1}");
			}
			else
			{
				stringBuilder5.Append(value5);
			}
			if (isPercent5)
			{
				stringBuilder5.Append("%");
			}
			if (value5 > 0f)
			{
				stateValueLabel5.text = stringBuilder5.ToString();
			}
			else
			{
				stateValueLabel5.text = string.Empty;
			}
		}
		else
		{
			stateLabel5.text = string.Empty;
			stateValueLabel5.text = string.Empty;
		}
	}

	/// <summary>
	/// Child paths must match the prefab; a missing child throws here in Awake rather than later.
	/// </summary>
	private void Awake()
	{
		runeSprite = base.transform.Find("runeItem/ItemSprite").GetComponent<UISprite>();
		runeBgSprite = base.transform.Find("runeItem/ItemBG").GetComponent<UISprite>();
		runeUpgradeLabel = base.transform.Find("runeItem/UpgradeLabel").GetComponent<UILabel>();
		runeNameLabel = base.transform.Find("LabelPanel/RuneLabel").GetComponent<UILabel>();
		expBar = base.transform.Find("ProgressBar").GetComponent<UISlider>();
		expLabel = base.transform.Find("ProgressBar/LevelGageLabel").GetComponent<UILabel>();
		goldLabel = base.transform.Find("GoldPanel/GoldLabel").GetComponent<UILabel>();
		stateLabel1 = base.transform.Find("LabelPanel/State/State1").GetComponent<UILabel>();
		stateLabel2 = base.transform.Find("LabelPanel/State/State2").GetComponent<UILabel>();
		stateLabel3 = base.transform.Find("LabelPanel/State/State3").GetComponent<UILabel>();
		stateLabel4 = base.transform.Find("LabelPanel/State/State4").GetComponent<UILabel>();
		stateLabel5 = base.transform.Find("LabelPanel/State/State5").GetComponent<UILabel>();
		stateValueLabel1 = base.transform.Find("LabelPanel/State/State1Value").GetComponent<UILabel>();
		stateValueLabel2 = base.transform.Find("LabelPanel/State/State2Value").GetComponent<UILabel>();
		stateValueLabel3 = base.transform.Find("LabelPanel/State/State3Value").GetComponent<UILabel>();
		stateValueLabel4 = base.transform.Find("LabelPanel/State/State4Value").GetComponent<UILabel>();
		stateValueLabel5 = base.transform.Find("LabelPanel/State/State5Value").GetComponent<UILabel>();
	}
}
