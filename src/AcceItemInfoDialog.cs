/*
 * Fills an accessory detail dialog from its model, built on the equipment dialog it extends. It
 * sets the item sprites, picks the equip or unequip captions and which action buttons show, draws
 * the experience gauge, and writes stat rows for base, random, special and unique options, plus an
 * optional skill panel. onAwake caches the extra child widgets that initInfoFromModel writes to,
 * so it has to run first. Each stat row goes to index labelCount in the inherited stateLabelList
 * and stateValueLabelList and is also added to tmpUpLabelList, and any rows left below five are
 * blanked at the end.
 */
using UnityEngine;
using System.Text;
using System;
using EVNEREN;

public class AcceItemInfoDialog : EquipItemInfoDialog
{
    UILabel skillOptionLabel = null;
    UILabel conditionLabel = null;
    GameObject skillPanel = null;
    UISprite iconSprite = null;

    protected override void onAwake()
    {
        // The children are found by fixed names, so renaming one in the prefab makes FindChild
        // return null and the GetComponent call throw; labelPanelTrans has to be assigned before
        // this runs.
        skillOptionLabel = labelPanelTrans.FindChild("SpecialOptionLabel").GetComponent<UILabel>();
        conditionLabel = labelPanelTrans.FindChild("ConditionLabel").GetComponent<UILabel>();
        skillPanel = this.transform.FindChild("SkillPanel").gameObject;
        iconSprite = skillPanel.transform.FindChild("SkillSprite").GetComponent<UISprite>();
    }

    protected override void initInfoFromModel()
    {
        // labelCount is the index of the next free stat row, so resetting it makes every call
        // rewrite the rows from the first one.
        labelCount = 0;
        itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
        // The sprite name is the item id followed by the grade, so the atlas needs a separate
        // sprite for each grade of an item.
        itemSprite.spriteName = model.itemid + model.grade;
        starSprite.spriteName = "Star" + model.grade;
        teduriSprite.spriteName = ServerData.getItemGradeFrame(model.itemid);

        unlockCheck();
        addExp = 0;
        // isEquip is worked out again on each call: it is true only when a hero is selected,
        // unitCommonModel is set and its serverId matches this item's equip_id.
        if (this.parent.parent.nowSelectHeroModel != null && unitCommonModel != null)
        {
            if (unitCommonModel.serverId == model.equip_id)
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
        if (model.isEquip)
        {
            equipButtonLabel.text = Lang.getString("CL00107");
            // Types 1, 2 and 3 share one pair of title keys, and every other type uses the other
            // pair.
            if (model.type == 1 || model.type == 2 || model.type == 3)
                titleLabel.text = Lang.getString("CL00264");
            else
                titleLabel.text = Lang.getString("CL01263");
        }
        else
        {
            equipButtonLabel.text = Lang.getString("CL00100");
            if (model.type == 1 || model.type == 2 || model.type == 3)
                titleLabel.text = Lang.getString("CL00261"); //;액세서리 정보
            else
                titleLabel.text = Lang.getString("CL01264");
        }

        // These two blocks only run for the inventory view; the level check below then sets every
        // button except one again, so its result wins wherever the two disagree.
        if (!isHeroRightInfo)
        {
            if (model.level < ServerData.ACCESSORYMAXLEVEL || model.grade < ServerData.ACCESSORYMAXGRADE)
            {
				CCLog.Log("levelup button here init info from model");
                levelupButtonObj.SetActive(true);
                tradeButtonObj.SetActive(false);
                evolveButtonObj.SetActive(false);
                grindButtonObj.SetActive(false);
            }
            if (model.grade >= ServerData.ACCESSORYMAXGRADE)
            {
                grindButtonObj.SetActive(true);
                tradeButtonObj.SetActive(false);
                evolveButtonObj.SetActive(false);
                levelupButtonObj.SetActive(false);
            }
        }

        if (this.parent.parent.nowSelectHeroModel != null)
        {
            CCLog.Log("weapon type is : " + model.weaponType + ", and now select hero weapon type is : " + this.parent.parent.nowSelectHeroModel.weaponType);
            // A type 4 item can only be equipped when its weaponType matches the selected hero's,
            // and with no hero selected the equip button stays hidden.
            if (model.type == 4 && model.weaponType != this.parent.parent.nowSelectHeroModel.weaponType)
            {
                equipButtonObj.SetActive(false);
            }
            else
            {
                equipButtonObj.SetActive(true);
            }
        }
        else
        {
            equipButtonObj.SetActive(false);
        }

        // At max level with max grade only grind can show; at max level below max grade trade and
        // evolve show instead. Below max level this block leaves grind as it was, so an item at
        // max grade but not max level keeps the grind button set above.
        if (model.level >= ServerData.ACCESSORYMAXLEVEL)
        {
            if (model.grade >= ServerData.ACCESSORYMAXGRADE)
            {
                grindButtonObj.SetActive(!isHeroRightInfo);

                tradeButtonObj.SetActive(false);
                evolveButtonObj.SetActive(false);
            }
            else
            {
                grindButtonObj.SetActive(false);

                tradeButtonObj.SetActive(!isHeroRightInfo);
                evolveButtonObj.SetActive(!isHeroRightInfo);
            }
            levelupButtonObj.SetActive(false);
            levelUpGageLabel.text = "MAX";
            levelUpGageSprite.fillAmount = 1.0f;
        }
        else
        {
            levelupButtonObj.SetActive(!isHeroRightInfo);
            tradeButtonObj.SetActive(false);
            evolveButtonObj.SetActive(false);
            // The gauge is current exp over the table entry for this grade and level, e.g. exp 30
            // against 120 gives 0.25 and the label "25%"; grade and level must both fall inside
            // the table's bounds.
            float fillAmount = model.exp / (float)dataTableModel.realAcceExpTable[model.grade, model.level];
            levelUpGageLabel.text = Mathf.Round(fillAmount * 100) + "%";
            levelUpGageSprite.fillAmount = fillAmount;
        }
        gradeLabel.text = ServerData.getItemGradeName(model.itemid);
        StringBuilder msgBuilder = new StringBuilder();
        nameLabel.text = model.acceName;
        if (model.level > 0)
            levelLabel.text = "+" + model.level.ToString();
        else
            levelLabel.text = string.Empty;
        sellGoldLabel.text = string.Format("{0:n0}",model.price.ToString());
        InvenEquipDialogManager.upLabelStr tmpUpLabel = new InvenEquipDialogManager.upLabelStr();

        // For a non-percent stat the value is converted again from the int-cast raw value, which
        // drops the fraction. Percent stats print one decimal, and a leveled item adds the
        // increase after a "+" with its markup prefix. For example 12.34% with an increase of 1.5
        // shows "12.3", then the prefix and "+1.5%", and stores 13.8 in the up-label.
        if (!String.IsNullOrEmpty(model.option_id1))
        {
            tmpUpLabel = new InvenEquipDialogManager.upLabelStr();
            string option_id = model.option_id1;
            string state = ServerData.changeStateName(option_id);
            float value = ServerData.changeStateValue(option_id, model.option1_value);
            float inc_value = 0;
            bool isPer = ServerData.statePercent(option_id);
            if (!isPer)
                value = ServerData.changeStateValue(option_id, (int)model.option1_value);
            stateLabelList[labelCount].text = state;
            msgBuilder = new StringBuilder();
            if (isPer)
                msgBuilder.Append(string.Format("{0:F1}",value));
            else
                msgBuilder.Append(value);
            if (model.level > 0)
            {
                inc_value = ServerData.changeStateValue(option_id, model.option1_inc_value);
                msgBuilder.Append("[cffe14]+");
                if (isPer)
                    msgBuilder.Append(string.Format("{0:F1}",inc_value));
                else
                    msgBuilder.Append(inc_value);
            }
            if (isPer)
                msgBuilder.Append("%");
            stateValueLabelList[labelCount].text = msgBuilder.ToString();

            tmpUpLabel.statName = ServerData.changeStateName(option_id);
            float totalVal = value + inc_value;
            // Formatting to one decimal and parsing back rounds the stored total, so 13.84 is
            // stored as 13.8.
            tmpUpLabel.value = float.Parse(string.Format("{0:F1}", (totalVal)));
            tmpUpLabel.perCheck = isPer;
            tmpUpLabelList.Add(tmpUpLabel);
            labelCount++;
        }

        // Same steps as the first option, but reading the option2 fields.
        if (!String.IsNullOrEmpty(model.option_id2))
        {
            tmpUpLabel = new InvenEquipDialogManager.upLabelStr();
            string option_id = model.option_id2;
            string state = ServerData.changeStateName(option_id);
            bool isPer = ServerData.statePercent(option_id);
            float value = ServerData.changeStateValue(option_id, model.option2_value);
            if (!isPer)
                value = ServerData.changeStateValue(option_id, (int)model.option2_value);
            float inc_value = 0;
            stateLabelList[labelCount].text = state;
            msgBuilder = new StringBuilder();
            if (isPer)
                msgBuilder.Append(string.Format("{0:F1}",value));
            else
                msgBuilder.Append(value);
            if (model.level > 0)
            {
                inc_value = ServerData.changeStateValue(option_id, model.option2_inc_value);
                msgBuilder.Append("[cffe14]+");
                if (isPer)
                    msgBuilder.Append(string.Format("{0:F1}",inc_value));
                else
                    msgBuilder.Append(inc_value);
            }
            if (isPer)
                msgBuilder.Append("%");
            stateValueLabelList[labelCount].text = msgBuilder.ToString();

            tmpUpLabel.statName = ServerData.changeStateName(option_id);
            float totalVal = value + inc_value;
            tmpUpLabel.value = float.Parse(string.Format("{0:F1}", (totalVal)));
            tmpUpLabel.perCheck = isPer;
            tmpUpLabelList.Add(tmpUpLabel);
            labelCount++;
        }

        // Same steps as the first option, but reading the option3 fields.
        if (!String.IsNullOrEmpty(model.option_id3))
        {
            tmpUpLabel = new InvenEquipDialogManager.upLabelStr();
            string option_id = model.option_id3;
            string state = ServerData.changeStateName(option_id);
            float value = ServerData.changeStateValue(option_id, model.option3_value);
            float inc_value = 0;
            bool isPer = ServerData.statePercent(option_id);
            if (!isPer)
                value = ServerData.changeStateValue(option_id, (int)model.option3_value);
            stateLabelList[labelCount].text = state;
            msgBuilder = new StringBuilder();
            if (isPer)
                msgBuilder.Append(string.Format("{0:F1}",value));
            else
                msgBuilder.Append(value);
            if (model.level > 0)
            {
                inc_value = ServerData.changeStateValue(option_id, model.option3_inc_value);
                msgBuilder.Append("[cffe14]+");
                if (isPer)
                    msgBuilder.Append(string.Format("{0:F1}",inc_value));
                else
                    msgBuilder.Append(inc_value);
            }
            if (isPer)
                msgBuilder.Append("%");
            stateValueLabelList[labelCount].text = msgBuilder.ToString();

            tmpUpLabel.statName = ServerData.changeStateName(option_id);
            float totalVal = value + inc_value;
            tmpUpLabel.value = float.Parse(string.Format("{0:F1}", (totalVal)));
            tmpUpLabel.perCheck = isPer;
            tmpUpLabelList.Add(tmpUpLabel);
            labelCount++;
        }

        //랜덤옵션
        string randomColorCode = ("[A1DB00]");
        // Random options have no level increase. The name gets the colour prefix only on the
        // label, while the up-label keeps the plain name.
        if (!String.IsNullOrEmpty(model.random_option1))
        {
            tmpUpLabel = new InvenEquipDialogManager.upLabelStr();
            string option_id = model.random_option1;
            string state = ServerData.changeStateName(option_id);
            float value = ServerData.changeStateValue(option_id, model.random_option1_value);
            bool isPer = ServerData.statePercent(option_id);
            if (!isPer)
                value = ServerData.changeStateValue(option_id, (int)model.random_option1_value);
            stateLabelList[labelCount].text = randomColorCode + state;
            msgBuilder = new StringBuilder();
            if (isPer)
            {
                msgBuilder.Append(string.Format("{0:F1}",value));
                msgBuilder.Append("%");
            }
            else
                msgBuilder.Append(value);
            stateValueLabelList[labelCount].text = msgBuilder.ToString();
            tmpUpLabel.statName = state;
            tmpUpLabel.value = float.Parse(string.Format("{0:F1}", (value)));
            tmpUpLabel.perCheck = isPer;
            tmpUpLabelList.Add(tmpUpLabel);
            labelCount++;
        }
        //스페셜
        if (isSpecial)
        {
            tmpUpLabel = new InvenEquipDialogManager.upLabelStr();
            string option_id = model.s_option_id;
            string state = ServerData.changeStateName(option_id);
            float value = ServerData.changeStateValue(option_id, model.s_option_value);
            bool isPer = ServerData.statePercent(option_id);
            if (!isPer)
                value = ServerData.changeStateValue(option_id, (int)model.s_option_value);
            // The label colour is set back to white so that only the inline colour tag in front of
            // the name shows.
            stateLabelList[labelCount].color = Color.white;
            stateLabelList[labelCount].text = "[FFF700FF]" + state;
            msgBuilder = new StringBuilder();
            if (isPer)
            {
                msgBuilder.Append(string.Format("{0:F1}",value));
                msgBuilder.Append("%");
            }
            else
                msgBuilder.Append(value);
            stateValueLabelList[labelCount].text = msgBuilder.ToString();
            tmpUpLabel.statName = state;
            tmpUpLabel.value = float.Parse(string.Format("{0:F1}", (value)));
            tmpUpLabel.perCheck = isPer;
            tmpUpLabelList.Add(tmpUpLabel);
            labelCount++;
        }

        //유니크
        if (model.unique_option_enable == 1)
        {
            tmpUpLabel = new InvenEquipDialogManager.upLabelStr();
            string option_id = model.unique_option_id;
            string state = ServerData.changeStateName(option_id);
            float value = ServerData.changeStateValue(option_id, model.unique_option_value);

            bool isPer = ServerData.statePercent(option_id);

            stateLabelList[labelCount].text = state;
            stateLabelList[labelCount].color = Color.red;

            msgBuilder = new StringBuilder();
            if (isPer)
            {
                msgBuilder.Append(string.Format("{0:F1}",value));
                msgBuilder.Append("%");
            }
            else
                msgBuilder.Append(value);
            stateValueLabelList[labelCount].text = msgBuilder.ToString();
            stateValueLabelList[labelCount].color = Color.red;

            tmpUpLabel.statName = state;
            tmpUpLabel.value = value;
            tmpUpLabel.perCheck = isPer;
            tmpUpLabelList.Add(tmpUpLabel);
            labelCount++;
        }

        // The skill panel shows only when the model has a skill description.
        if (!string.IsNullOrEmpty(model.skillOptionDesc))
        {
            skillPanel.SetActive(true);
            iconSprite.spriteName = model.skillicon;

            // Only invoke codes 1, 2, 11 and 14 have a condition text; any other code leaves
            // conditionLabel as it was.
            if (model.skillOptionInvoke == 1)
            {
                conditionLabel.text = Lang.getString("CL02494");
            }
            else if (model.skillOptionInvoke == 2)
            {
                conditionLabel.text = Lang.getString("CL02495");
            }
            else if (model.skillOptionInvoke == 11)
            {
                conditionLabel.text = Lang.getString("CL02496");
            }
            else if (model.skillOptionInvoke == 14)
            {
                conditionLabel.text = Lang.getString("CL02497");
            }

            // Value and success rate are multiplied by 100 before formatting, e.g. 0.15 becomes
            // "15", while duration is passed through unchanged.
            skillOptionLabel.text = LangFormatString.buffFormatString(model.skillOptionDesc, (model.skillOptionValue * 100).ToString(), model.skillOptionDuration.ToString(), (model.skillOptionSuccessRate *100).ToString());
        }
        else
        {
            skillPanel.SetActive(false);
            skillOptionLabel.text = string.Empty;
        }

        // The dialog has five stat rows; the rows from labelCount up to index 4 are blanked so
        // that text from an earlier item does not stay.
        if (labelCount < 5)
        { 
            for (int i = labelCount; i < 5; i ++)
            {
                stateLabelList[i].text = string.Empty;
                stateValueLabelList[i].text = string.Empty;
            }
        }
    }
}
