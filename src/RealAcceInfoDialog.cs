/*
 * Fills an accessory detail dialog from its model and extends the base dialog with a skill panel
 * and a sixth stat row. onAwake must run first: it finds the extra widgets and appends that row,
 * because the refresh writes into rows 0 to 5 by index. initInfoFromModel then sets the sprites,
 * the equip state and the title. It switches the action buttons by view (inventory or not, hero
 * side panel or not) and by level and grade caps, and draws the experience gauge. Finally it
 * writes one stat row per present option in a fixed order using the shared labelCount cursor,
 * fills the skill panel and blanks unused rows.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class RealAcceInfoDialog : InvenAcceInfoDialog
{
    /// <summary>
    /// Extra widgets found once in onAwake; the refresh uses them for the skill panel and its text.
    /// </summary>
    UILabel skillOptionLabel;
    UILabel conditionLabel;
    GameObject skillPanel;
    UISprite iconSprite;
    
    protected override void onAwake()
    {
        // Lookups are by child name, so renaming a child in the hierarchy breaks this: FindChild
        // returns null and the following call throws.
        skillOptionLabel = labelPanelTrans.FindChild ("SpecialOptionLabel").GetComponent<UILabel>();
        conditionLabel = labelPanelTrans.FindChild ("ConditionLabel").GetComponent<UILabel>();
        skillPanel = transform.FindChild ("SkillPanel").gameObject;
        iconSprite = skillPanel.transform.FindChild ("SkillSprite").GetComponent<UISprite> ();

        // Rows are appended to the inherited lists, so this row becomes the last one; the final
        // loop in initInfoFromModel clears up to index 5 and needs six rows to exist by then.
        Transform tmpTrans = labelPanelTrans.FindChild("State");
        stateLabelList.Add(tmpTrans.FindChild("State6").GetComponent<UILabel>());
        stateValueLabelList.Add(tmpTrans.FindChild("State6Value").GetComponent<UILabel>());
    }

    protected override void initInfoFromModel ()
    {
        // labelCount is the row cursor: each option block below writes into row labelCount and
        // then increments it, so present options fill rows from the top without gaps, e.g. only
        // options 1 and 3 present gives rows 0 and 1.
        labelCount = 0;
        
        // Atlas and frame are chosen from the item id alone, while the sprite name below adds the
        // grade.
        itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);

        // Sprite name is the item id followed by the grade, e.g. id X at grade 2 gives X2; the
        // star sprite follows the same pattern, giving Star2.
        itemSprite.spriteName = model.itemid + model.grade;

        starSprite.spriteName = "Star" + model.grade;
        teduriSprite.spriteName = ServerData.getItemGradeFrame(model.itemid);

        unlockCheck ();

        addExp=0;

        // In the inventory view the accessory is always shown as not equipped; elsewhere it counts
        // as equipped only when the viewed unit's server id equals the model's equip_id. The
        // result is written back into the model.
        if(!isInvenDialog&&unitCommonModel.serverId==model.equip_id)
        {
            model.isEquip=true;
        }
        else
        {
            model.isEquip = false;
        }
        
        if(model.isEquip)
        {
            equipButtonLabel.text = Lang.getString("CL00107");
            // Types 1 to 3 pick the attack titles and any other type picks the defense titles,
            // giving four title strings across the two branches.
            if(model.type ==1||model.type ==2||model.type ==3)//공격형
            {
                titleLabel.text = Lang.getString("CL00264");//장착-공격
            }
            else
            {
                titleLabel.text = Lang.getString("CL01263");//장착-방어
            }
        }
        else
        {
            equipButtonLabel.text = Lang.getString("CL00100");
            if(model.type ==1||model.type ==2||model.type ==3)
            {
                titleLabel.text = Lang.getString("CL00261");//미장착-공격
            }
            else
            {
                titleLabel.text = Lang.getString("CL01264");//미장착-방어
            }
        }
        
        // Button visibility is set in layers: these view-dependent blocks come first, then the
        // level-cap block below sets levelup, trade and evolve again in every case, so it decides
        // their final state. For example, in the inventory view below level cap but at max grade,
        // grind keeps the skillOptionId check from this layer while levelup is taken from the
        // later one.
        if(isInvenDialog)
        {
            if(model.level<ServerData.ACCESSORYMAXLEVEL||model.grade< ServerData.ACCESSORYMAXGRADE)
            {
                levelupButtonObj.SetActive(!isHeroRightInfo);
                tradeButtonObj.SetActive(false);
                evolveButtonObj.SetActive(false);
            }
            
            if(model.grade>=ServerData.ACCESSORYMAXGRADE)
            {
                //연마 너무 잘되어있는걸 방지..
                bool activeCheck = model.skillOptionId != null && model.skillOptionId.Length > 0;
                grindButtonObj.SetActive(activeCheck);
                tradeButtonObj.SetActive(false);
                evolveButtonObj.SetActive(false);
            }
        }
        else
        {
            // The hero side panel view sets none of the upgrade buttons here; the equip button is
            // shown in every non-inventory view.
            if(!isHeroRightInfo)
            {
                if(model.level<ServerData.ACCESSORYMAXLEVEL||model.grade< ServerData.ACCESSORYMAXGRADE)
                {
                    levelupButtonObj.SetActive(true);
                    tradeButtonObj.SetActive(false);
                    evolveButtonObj.SetActive(false);
                }
                
                if(model.grade>=ServerData.ACCESSORYMAXGRADE)
                {
                    //연마 너무 잘되어있는걸 방지..
                    bool activeCheck = model.skillOptionId != null && model.skillOptionId.Length > 0;
                    grindButtonObj.SetActive(activeCheck);
                    tradeButtonObj.SetActive(false);
                    evolveButtonObj.SetActive(false);
                    
                    levelupButtonObj.SetActive(false);
                }
            }
            
            equipButtonObj.SetActive(true);
        }
        
        // 최대레벨
        if(model.level>=ServerData.ACCESSORYMAXLEVEL)
        {
            // At level cap the grade decides the path: max grade offers grinding, otherwise trade
            // and evolve, each hidden in the hero side panel. Levelup is hidden here and the gauge
            // shows MAX at full fill.
            if(model.grade>=ServerData.ACCESSORYMAXGRADE)
            {
                grindButtonObj.SetActive(!isHeroRightInfo);
                tradeButtonObj.SetActive(false);
                evolveButtonObj.SetActive(false);
            }
            else
            {
                grindButtonObj.SetActive(false);
                tradeButtonObj.SetActive(!isHeroRightInfo);
                // Trade is also hidden when the third character of the item id is '3'; the id
                // needs at least three characters or this index throws.
                if (model.itemid[2].Equals('3')) {
                    tradeButtonObj.SetActive(false);
                }
                evolveButtonObj.SetActive(!isHeroRightInfo);
            }
            
            levelupButtonObj.SetActive(false);
            levelUpGageLabel.text = "MAX";
            levelUpGageSprite.fillAmount = 1;
        }
        else
        {
            // Below level cap only levelup may show, and trade and evolve are forced hidden
            // whatever the earlier blocks set.
            levelupButtonObj.SetActive(!isHeroRightInfo);
            tradeButtonObj.SetActive(false);
            evolveButtonObj.SetActive(false);
            
            // Gauge ratio is current exp over the table entry for this grade and level, e.g. exp
            // 30 against 120 gives 0.25, shown as 25% and a quarter-filled sprite; grade and level
            // must both be valid indices of the table.
            float tmpCheck = model.exp/(float)dataTableModel.realAcceExpTable[model.grade,model.level];
            levelUpGageLabel.text = Mathf.Round(tmpCheck*100).ToString()+"%";
            levelUpGageSprite.fillAmount = tmpCheck;
        }
        
        gradeLabel.text=ServerData.getItemGradeName(model.itemid);
        System.Text.StringBuilder tmpSb = new System.Text.StringBuilder();
        nameLabel.text = model.acceName;
        
        // Level 0 shows no text; any positive level shows a plus sign, e.g. 5 becomes +5.
        if(model.level>0)
        {
            levelLabel.text = "+"+model.level;
        }
        else
        {
            levelLabel.text = string.Empty;
        }
        
        // n0 formats the price with group separators and no decimals under the current culture,
        // e.g. 12500 as 12,500 with an English culture.
        sellGoldLabel.text = string.Format("{0:n0}",model.price);
        
        // One upLabelStr is built per present option and appended to the inherited tmpUpLabelList;
        // each block replaces upLabels first so no field from an earlier option carries into the
        // next entry.
        UnitDialog.upLabelStr upLabels = new UnitDialog.upLabelStr();
        
        // Fixed options 1 to 3 show the base value and, when the accessory has a level, a colored
        // plus and the increment. Percent stats use one decimal and a trailing percent sign, e.g.
        // base 5 and increment 1.5 give 5.0[cffe14]+1.5%; other stats use the default float text.
        if(!string.IsNullOrEmpty(model.option_id1))
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.option_id1;
            string opstname = ServerData.changeStateName(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.option1_value);
            float subOptionVal = 0;
            bool isPerStat = ServerData.statePercent(tmpOptionId);
            if(!isPerStat)
            {
                optionval = ServerData.changeStateValue(tmpOptionId,model.option1_value);
            }
            
            stateLabelList[labelCount].text = opstname;
            tmpSb = new System.Text.StringBuilder();
            
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
            }
            else
            {
                tmpSb.Append(optionval);
            }
            
            // Below level 1 the increment stays 0, so the summed value is just the base.
            if(model.level>0)
            {
                subOptionVal = ServerData.changeStateValue(tmpOptionId,model.option1_inc_value);
                tmpSb.Append("[cffe14]+");
                if(isPerStat)
                {
                    tmpSb.Append(string.Format("{0:F1}",subOptionVal));
                }
                else
                {
                    tmpSb.Append(subOptionVal);
                }
            }
            
            if(isPerStat)
            {
                tmpSb.Append("%");
            }
            
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            
            upLabels.statName = ServerData.changeStateName(tmpOptionId);
            
            // The summed value is rounded to one decimal by formatting and parsing back, e.g. 5
            // plus 1.46 gives 6.5; both steps use the current culture, so the parse reads the same
            // separator the format wrote.
            float tmpAllValue = optionval+subOptionVal;
            upLabels.value = float.Parse(String.Format("{0:F1}",tmpAllValue));
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }
        
        // Same layout as option 1, reading the option 2 values.
        if(!string.IsNullOrEmpty(model.option_id2))
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.option_id2;
            string opstname = ServerData.changeStateName(tmpOptionId);
            bool isPerStat = ServerData.statePercent(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.option2_value);
            if(!isPerStat)
            {
                optionval = ServerData.changeStateValue(tmpOptionId,model.option2_value);
            }
            float subOptionVal = 0;
            
            stateLabelList[labelCount].text = opstname;
            tmpSb = new System.Text.StringBuilder();
            
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
            }
            else
            {
                tmpSb.Append(optionval);
            }
            
            if(model.level>0)
            {
                subOptionVal = ServerData.changeStateValue(tmpOptionId,model.option2_inc_value);
                tmpSb.Append("[cffe14]+");
                if(isPerStat)
                {
                    tmpSb.Append(string.Format("{0:F1}",subOptionVal));
                }
                else
                {
                    tmpSb.Append(subOptionVal);
                }
            }
            
            if(isPerStat)
            {
                tmpSb.Append("%");
            }
            
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            
            upLabels.statName = ServerData.changeStateName(tmpOptionId);
            
            float tmpAllValue = optionval+subOptionVal;
            upLabels.value = float.Parse(String.Format("{0:F1}",tmpAllValue));
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }
        
        // Option 3 is also skipped when its id is the text null in any letter case.
        if(!string.IsNullOrEmpty(model.option_id3)&&!model.option_id3.ToLower().Equals("null"))
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.option_id3;
            string opstname = ServerData.changeStateName(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.option3_value);
            float subOptionVal = 0;
            
            bool isPerStat = ServerData.statePercent(tmpOptionId);
            if(!isPerStat)
            {
                optionval = ServerData.changeStateValue(tmpOptionId,model.option3_value);
            }
            
            stateLabelList[labelCount].text = opstname;
            tmpSb = new System.Text.StringBuilder();
            
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
            }
            else
            {
                tmpSb.Append(optionval);
            }
            
            if(model.level>0)
            {
                subOptionVal = ServerData.changeStateValue(tmpOptionId,model.option3_inc_value);
                tmpSb.Append("[cffe14]+");
                if(isPerStat)
                {
                    tmpSb.Append(string.Format("{0:F1}",subOptionVal));
                }
                else
                {
                    tmpSb.Append(subOptionVal);
                }
            }
            
            if(isPerStat)
            {
                tmpSb.Append("%");
            }
            
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            
            upLabels.statName = ServerData.changeStateName(tmpOptionId);
            
            float tmpAllValue = optionval+subOptionVal;
            upLabels.value = float.Parse(String.Format("{0:F1}",tmpAllValue));
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }
        
        // Random options use this markup prefix on the name, have no increment part, and put the
        // percent sign straight after the value. Their name color is reset to white because labels
        // are reused between refreshes and the unique-option row sets red.
        string beginStr = "[A1DB00]";
        if(!string.IsNullOrEmpty(model.random_option1))
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.random_option1;
            string opstname = ServerData.changeStateName(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.random_option1_value);
            bool isPerStat = ServerData.statePercent(tmpOptionId);
            if(!isPerStat)
            {
                optionval = ServerData.changeStateValue(tmpOptionId,model.random_option1_value);
            }
            
            stateLabelList[labelCount].color=Color.white;
            stateLabelList[labelCount].text = beginStr+opstname;
            tmpSb = new System.Text.StringBuilder();
            
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
                tmpSb.Append("%");
            }
            else
            {
                tmpSb.Append(optionval);
            }
            
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            
            upLabels.statName = opstname;
            upLabels.value = float.Parse(String.Format("{0:F1}",optionval));
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }
        
        // Same as the first random option, using the second option's id and value.
        if(!string.IsNullOrEmpty(model.random_option2))
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.random_option2;
            string opstname = ServerData.changeStateName(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.random_option2_value);
            bool isPerStat = ServerData.statePercent(tmpOptionId);
            if(!isPerStat)
            {
                optionval = ServerData.changeStateValue(tmpOptionId,model.random_option2_value);
            }
            
            stateLabelList[labelCount].color=Color.white;
            stateLabelList[labelCount].text = beginStr+opstname;
            tmpSb = new System.Text.StringBuilder();
            
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
                tmpSb.Append("%");
            }
            else
            {
                tmpSb.Append(optionval);
            }
            
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            
            upLabels.statName = opstname;
            upLabels.value = float.Parse(String.Format("{0:F1}",optionval));
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }
        
        // When isSpecial is set, the special option gets its own row with a different markup
        // prefix and the same value layout as the random options.
        if(isSpecial)
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.s_option_id;
            string opstname = ServerData.changeStateName(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.s_option_value);
            bool isPerStat = ServerData.statePercent(tmpOptionId);
            if(!isPerStat)
            {
                optionval = ServerData.changeStateValue(tmpOptionId,model.s_option_value);
            }
            
            stateLabelList[labelCount].color=Color.white;
            stateLabelList[labelCount].text = "[FFF700FF]"+opstname;
            tmpSb = new System.Text.StringBuilder();
            
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
                tmpSb.Append("%");
            }
            else
            {
                tmpSb.Append(optionval);
            }
            
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            
            upLabels.statName = opstname;
            upLabels.value = float.Parse(String.Format("{0:F1}",optionval));
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }

        // The unique option shows only when its enable flag is exactly 1; name and value turn red,
        // and its summary value is stored unrounded, unlike the other rows.
        if(model.unique_option_enable == 1)
        {
            upLabels = new UnitDialog.upLabelStr();
            string tmpOptionId = model.unique_option_id;
            string opstname = ServerData.changeStateName(tmpOptionId);
            float optionval = ServerData.changeStateValue(tmpOptionId,model.unique_option_value);
            bool isPerStat = ServerData.statePercent(tmpOptionId);

            stateLabelList[labelCount].text = opstname;
            stateLabelList[labelCount].color = Color.red;

            tmpSb = new System.Text.StringBuilder();
            if(isPerStat)
            {
                tmpSb.Append(string.Format("{0:F1}",optionval));
                tmpSb.Append("%");
            }
            else
            {
                tmpSb.Append(optionval);
            }
            stateValueLabelList[labelCount].text = tmpSb.ToString();
            stateValueLabelList[labelCount].color = Color.red;

            upLabels.statName = opstname;
            upLabels.value = optionval;
            upLabels.perCheck = isPerStat;
            tmpUpLabelList.Add(upLabels);
            labelCount++;
        }
        // The skill panel shows only when a skill description exists. Invoke codes 1, 2, 11 and 14
        // pick a condition text; any other code leaves the condition label's previous text in
        // place.
        if(!string.IsNullOrEmpty(model.skillOptionDesc))
        {
            skillPanel.SetActive(true);
            iconSprite.spriteName=model.skillicon;

            if(model.skillOptionInvoke==1)
            {
                conditionLabel.text = Lang.getString("CL02494");
            }
            else if(model.skillOptionInvoke==2)
            {
                conditionLabel.text = Lang.getString("CL02495");
            }
            else if(model.skillOptionInvoke==11)
            {
                conditionLabel.text = Lang.getString("CL02496");
            }
            else if(model.skillOptionInvoke==14)
            {
                conditionLabel.text = Lang.getString("CL02497");
            }
            // The description gets three format arguments: value times 100, duration, and success
            // rate times 100, e.g. a value of 0.5 becomes 50.
            skillOptionLabel.text =LangFormatString.buffFormatString(model.skillOptionDesc,new string[]{""+model.skillOptionValue*100, ""+model.skillOptionDuration, ""+model.skillOptionSuccessRate*100});
        }
        else
        {
            skillPanel.SetActive(false);
            skillOptionLabel.text=string.Empty;
        }

        // Rows from labelCount to 5 are blanked so text from a previously shown item doesn't
        // remain; present options must not exceed six, the number of rows the blocks above can
        // write into.
        if(labelCount<6)
        {
            for(int index =labelCount; index <6; index++)
            {
                stateLabelList[index].text=string.Empty;
                stateValueLabelList[index].text=string.Empty;
            }
        }
    }
}
