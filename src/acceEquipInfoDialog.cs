/*
 * Fills an accessory detail dialog from an item model, as a subclass of EquipItemInfoDialog that
 * overrides its awake and init steps. onAwake caches the skill panel widgets and adds a sixth stat
 * row. initInfoFromModel sets the icon, the equip state, the button and title texts, the level
 * gauge and the price. It then writes one stat row for each option that is present, in a fixed
 * order: three base options, two random options, the special option and the unique option.
 * labelCount tracks the next free row, each filled row also adds an entry to tmpUpLabelList, and
 * rows past labelCount are cleared at the end.
 */
using UnityEngine;
using System.Text;
using System.Linq;
using EVNEREN;

public class acceEquipInfoDialog : EquipItemInfoDialog 
{
	UILabel skillOptionLabel;
	UILabel conditionLabel;
	GameObject skillPanel;
	UISprite iconSprite;

	protected override void onAwake ()
	{
		skillOptionLabel = labelPanelTrans.FindChild("SpecialOptionLabel").GetComponent<UILabel>();
		conditionLabel = labelPanelTrans.FindChild("ConditionLabel").GetComponent<UILabel>();
		skillPanel = transform.FindChild("SkillPanel").gameObject;
		iconSprite = skillPanel.transform.FindChild("SkillSprite").GetComponent<UISprite>();

		// Appends one more label and value pair to stateLabelList and stateValueLabelList; the
		// clearing loop at the end of initInfoFromModel indexes rows up to 5, so six pairs are
		// expected.
		Transform statTrans = labelPanelTrans.FindChild("State");
		stateLabelList.Add(statTrans.FindChild("State6").GetComponent<UILabel>());
		stateValueLabelList.Add(statTrans.FindChild("State6Value").GetComponent<UILabel>());
	}


	protected override void initInfoFromModel ()
	{
		// labelCount restarts at 0 on each call, so the rows are rewritten from the top every time
		// a model is shown.
		labelCount = 0;
		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
		itemSprite.spriteName = model.itemid + model.grade;
		starSprite.spriteName = "Star" + model.grade;
		
		teduriSprite.spriteName = ServerData.getItemGradeFrame(model.itemid);
			
		unlockCheck();
		addExp=0;
		// The item counts as equipped only when a unit is set and its serverId equals the item's
		// equip_id; the result is written back into model.isEquip.
		if(unitCommonModel != null)
		{
			if(unitCommonModel.serverId == model.equip_id)
			{
				model.isEquip = true;
			}
			else
			{
				model.isEquip = false;
			}
		}
		else
		{
			model.isEquip = false;
		}
		
		if(model.isEquip == true)
		{
			equipButtonLabel.text = Lang.getString("CL00107");

			// Types 1 to 3 share one pair of title strings and every other type uses another pair;
			// the button text depends only on the equip state.
			if(model.type == 1 || model.type == 2 || model.type == 3)
			{
				titleLabel.text = Lang.getString("CL00264");
			}
			else
			{
				titleLabel.text = Lang.getString("CL01263");
			}
		}
		else
		{
			equipButtonLabel.text = Lang.getString("CL00100");

			if(model.type == 1 || model.type == 2 || model.type == 3)
			{
				titleLabel.text = Lang.getString("CL00261");
			}
			else
			{
				titleLabel.text = Lang.getString("CL01264");
			}
		}
		
		buttonSet();

		// With no selected hero the equip button is hidden. Otherwise it shows for an equipped
		// item or any item whose type is not 4; a type 4 item shows it only when its weaponType
		// matches the hero's.
		if (parent.parent.nowSelectHeroModel != null)
		{
			if (model.isEquip == true)
			{
				equipButtonObj.SetActive(true);
			}
			else
			{
				if(model.type != 4)
					equipButtonObj.SetActive(true);
				else if (model.weaponType == parent.parent.nowSelectHeroModel.weaponType)
				{
					equipButtonObj.SetActive(true);
				}
				else
				{
					equipButtonObj.SetActive(false);
				}
			}
		}
		else
		{
			equipButtonObj.SetActive(false);
		}
		
		// At or above ACCESSORYMAXLEVEL the gauge reads MAX and is full. Below that, the fill is
		// exp divided by the table entry for this grade and level, e.g. exp 30 against 120 gives
		// 0.25 and the label 25%.
		if(model.level >= ServerData.ACCESSORYMAXLEVEL)
		{
			levelUpGageLabel.text = "MAX";
			levelUpGageSprite.fillAmount = 1;
		}
		else
		{
			float per = (model.exp / (float)dataTableModel.realAcceExpTable[model.grade, model.level]);
			
			levelUpGageLabel.text = Mathf.Round(per * 100f).ToString() + "%";
			
			levelUpGageSprite.fillAmount = per;
		}
		
		
		gradeLabel.text = ServerData.getItemGradeName(model.itemid);
		
		StringBuilder tempSb = new StringBuilder();
		nameLabel.text = model.acceName;
		
		if(model.level > 0)
			levelLabel.text = "+" + model.level;
		else
			levelLabel.text = string.Empty;
		
		sellGoldLabel.text = string.Format("{0:n0}", model.price.ToString());
		
		
		InvenEquipDialogManager.upLabelStr upStr;
		upStr = new InvenEquipDialogManager.upLabelStr ();
		
		//  스킬 옵션
		
		//  스탯 개수
		//  이하 length는 length를 label count가 담당.
		if (!string.IsNullOrEmpty(model.option_id1))
		{
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stateTemp = model.option_id1;
			string nameTemp = ServerData.changeStateName(stateTemp);
			float origin = ServerData.changeStateValue(stateTemp, model.option1_value);
			float plus = 0;
			
			bool per = ServerData.statePercent(stateTemp);
			
			if (!per)
			{
				//  근데 퍼센트가 아닐수도 있지.
				origin = ServerData.changeStateValue(stateTemp, model.option1_value);
			}

			stateLabelList[labelCount].text = nameTemp;
			tempSb = new StringBuilder();
			if(per == true)
				tempSb.Append(string.Format("{0:F1}", origin));
			else
				tempSb.Append(origin);
			
			if (model.level > 0)
			{
				plus = ServerData.changeStateValue(stateTemp, model.option1_inc_value);
				tempSb.Append("[cffe14]+");
				if(per == true)
					tempSb.Append(string.Format("{0:F1}", plus));
				else
					tempSb.Append(plus);
			}
			
			if (per)
			{
				tempSb.Append("%");
			}
			
			
			stateValueLabelList[labelCount].text = tempSb.ToString();
			
			// The tmpUpLabelList entry holds the base plus the increase, passed through a
			// one-decimal string, e.g. 5 + 1.5 gives 6.5.
			upStr.statName = ServerData.changeStateName(stateTemp);
			float total = origin + plus;
			upStr.value = float.Parse(string.Format("{0:F1}", total));
			upStr.perCheck = per;
			tmpUpLabelList.Add(upStr);
			
			labelCount++;
		}
		
		if (!string.IsNullOrEmpty(model.option_id2))
		{
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stateTemp = model.option_id2;
			string nameTemp = ServerData.changeStateName(stateTemp);
			bool per = ServerData.statePercent(stateTemp);
			float origin = ServerData.changeStateValue(stateTemp,model.option2_value);
			
			if (!per)
			{
				origin = ServerData.changeStateValue(stateTemp, model.option2_value);
			}
			
			float plus = 0;
			
			stateLabelList[labelCount].text = nameTemp;
			tempSb = new StringBuilder();
			if(per == true)
				tempSb.Append(string.Format("{0:F1}", origin));
			else
				tempSb.Append(origin);
			
			if (model.level > 0)
			{
				plus = ServerData.changeStateValue(stateTemp, model.option2_inc_value);
				tempSb.Append("[cffe14]+");
				if(per == true)
					tempSb.Append(string.Format("{0:F1}", plus));
				else
					tempSb.Append(plus);
			}
			
			if (per)
			{
				tempSb.Append("%");
			}
			
			stateValueLabelList[labelCount].text = tempSb.ToString();
			
			upStr.statName = ServerData.changeStateName(stateTemp);
			float total = origin + plus;
			upStr.value = float.Parse(string.Format("{0:F1}", total));
			upStr.perCheck = per;
			tmpUpLabelList.Add(upStr);
			
			labelCount++;
		}
		
		// Besides an empty id, a third option id spelled null in any letter case is treated as
		// absent.
		if (!string.IsNullOrEmpty(model.option_id3) && !model.option_id3.ToLower().Equals("null") )
		{
			CCLog.Log("model option 3 is  not null " + model.option_id3);
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stateTemp = model.option_id3;
			string nameTemp = ServerData.changeStateName(stateTemp);
			
			float origin = ServerData.changeStateValue(stateTemp, model.option3_value);
			
			float plus = 0;
			bool per = ServerData.statePercent(stateTemp);
			
			if (!per)
			{
				origin = ServerData.changeStateValue(stateTemp,model.option3_value);
			}
			
			stateLabelList[labelCount].text = nameTemp;
			tempSb = new StringBuilder();
			if(per == true)
				tempSb.Append(string.Format("{0:F1}", origin));
			else
				tempSb.Append(origin);

			
			if (model.level > 0)
			{
				plus = ServerData.changeStateValue(stateTemp, model.option3_inc_value);
				tempSb.Append("[cffe14]+");
				if(per == true)
					tempSb.Append(string.Format("{0:F1}", plus));
				else
					tempSb.Append(plus);
			}
			
			if (per)
			{
				tempSb.Append("%");
			}
			
			stateValueLabelList[labelCount].text = tempSb.ToString();
			
			upStr.statName = ServerData.changeStateName(stateTemp);
			float total = origin + plus;
			upStr.value = float.Parse(string.Format("{0:F1}", total));
			upStr.perCheck = per;
			tmpUpLabelList.Add(upStr);
			
			labelCount++;
		}
		
		// Random options show only their value, with no level increase; their name carries this
		// color tag and the label tint is reset to white.
		string optionColor = "[A1DB00]";
		
		if (!string.IsNullOrEmpty(model.random_option1))
		{
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stateTemp = model.random_option1;
			string nameTemp = ServerData.changeStateName(stateTemp);
			
			
			float origin = ServerData.changeStateValue(stateTemp, model.random_option1_value);
			bool per = ServerData.statePercent(stateTemp);
			
			if (!per)
			{
				origin = ServerData.changeStateValue(stateTemp, model.random_option1_value);
			}
			
			stateLabelList[labelCount].color = Color.white;
			stateLabelList[labelCount].text = optionColor + nameTemp;
			tempSb = new StringBuilder();
			if(per == true)
				tempSb.Append(string.Format("{0:F1}", origin));
			else
				tempSb.Append(origin);
			if(per == true )
			{
				tempSb.Append("%");
			}
			stateValueLabelList[labelCount].text = tempSb.ToString();

			upStr.statName = nameTemp;
			upStr.value = float.Parse(string.Format("{0:F1}", origin));
			upStr.perCheck = per;
			tmpUpLabelList.Add(upStr);
			labelCount++;
		}

		if (!string.IsNullOrEmpty(model.random_option2))
		{
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stateTemp = model.random_option2;
			string nameTemp = ServerData.changeStateName(stateTemp);
			float origin = ServerData.changeStateValue(stateTemp, model.random_option2_value);
			bool per = ServerData.statePercent(stateTemp);

			if (!per)
			{
				origin = ServerData.changeStateValue(stateTemp, model.random_option2_value);
			}
			stateLabelList[labelCount].color = Color.white;
			stateLabelList[labelCount].text = optionColor + nameTemp;
			tempSb = new StringBuilder();
			if(per == true)
				tempSb.Append(string.Format("{0:F1}", origin));
			else
				tempSb.Append(origin);
			if(per == true )
			{
				tempSb.Append("%");
			}
			stateValueLabelList[labelCount].color = Color.white;
			stateValueLabelList[labelCount].text = tempSb.ToString();

			upStr.statName = nameTemp;
			upStr.value = float.Parse(string.Format("{0:F1}", origin));
			upStr.perCheck = per;
			tmpUpLabelList.Add(upStr);
			
			labelCount++;
		}

		// The special row depends on isSpecial rather than on an empty check of s_option_id, and
		// it uses its own name color.
		if (isSpecial == true)
		{
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stateTemp = model.s_option_id;
			string nameTemp = ServerData.changeStateName(stateTemp);
			
			
			float origin = ServerData.changeStateValue(stateTemp, model.s_option_value);
			bool per = ServerData.statePercent(stateTemp);
			
			if (!per)
			{
				origin = ServerData.changeStateValue(stateTemp, model.s_option_value);
			}
			
			stateLabelList[labelCount].color = Color.white;
			stateLabelList[labelCount].text = "[FFF700FF]" + nameTemp;
			tempSb = new StringBuilder();
			if(per == true)
				tempSb.Append(string.Format("{0:F1}", origin));
			else
				tempSb.Append(origin);
			if(per == true )
			{
				tempSb.Append("%");
			}
			stateValueLabelList[labelCount].text = tempSb.ToString();

			upStr.statName = nameTemp;
			upStr.value = float.Parse(string.Format("{0:F1}", origin));
			upStr.perCheck = per;
			tmpUpLabelList.Add(upStr);
			
			labelCount++;
		}

		// The unique option is drawn in red. Its tmpUpLabelList entry stores the unrounded value,
		// while the rows above round theirs to one decimal.
		if(model.unique_option_enable == 1)
		{
			upStr = new InvenEquipDialogManager.upLabelStr ();
			string stat = model.unique_option_id;
			string statName = ServerData.changeStateName(stat);
			float value = ServerData.changeStateValue(stat, model.unique_option_value);
			bool isPersent = ServerData.statePercent(stat);
			
			stateLabelList[labelCount].text = statName;
			stateLabelList[labelCount].color = Color.red; 
			tempSb = new StringBuilder ();
			if(isPersent == true)
			{
				tempSb.Append(string.Format("{0:F1}", value));
				tempSb.Append("%");
			}
			else
				tempSb.Append(value);
			stateValueLabelList[labelCount].text = tempSb.ToString();
			stateValueLabelList[labelCount].color = Color.red; 

			upStr.statName = statName;
			upStr.value = value;
			upStr.perCheck = isPersent;
			tmpUpLabelList.Add(upStr);
			
			labelCount++;
		}
		// 스킬 옵션 attr
		if (!string.IsNullOrEmpty(model.skillOptionDesc))
		{
			skillPanel.SetActive(true);
			iconSprite.spriteName = model.skillicon;
			//  발동조건
			if(model.skillOptionInvoke == 1)
				conditionLabel.text = Lang.getString("CL02494");
			else if(model.skillOptionInvoke == 2)
				conditionLabel.text = Lang.getString("CL02495");
			else if(model.skillOptionInvoke == 11)
				conditionLabel.text = Lang.getString("CL02496");
			else if(model.skillOptionInvoke == 14)
				conditionLabel.text = Lang.getString("CL02497");
			
			
			skillOptionLabel.text = LangFormatString.buffFormatString(model.skillOptionDesc, model.skillOptionValue * 100f + "", model.skillOptionDuration + "", model.skillOptionSuccessRate * 100f + "");
		}
		else
		{
			skillPanel.SetActive(false);
			skillOptionLabel.text = string.Empty;
		}
		
		//  빈 라벨, labelcount를 초과하는 라벨을 초기화 한다.
		if (labelCount < 6)
		{
			for(int i = labelCount; i < 6; i++)
			{
				stateLabelList[i].text = string.Empty;
				stateValueLabelList[i].text = string.Empty;
			}
		}
	}
}
