/*
 * Fills one production-result entry from a JSON token with the item's icon, grade star, frame,
 * grade name and localized name. For item types below 4 it also fills a skill panel with a trigger
 * condition and formatted effect text. Awake caches every child widget by path, so it must run
 * before init.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using AssetBundles;

public class ProductionResultItem : MonoBehaviour {
	GameObject skillObj;
	UISprite itemSprite;
	UISprite outlineSprite;
	UISprite starSprite;
	UILabel gradeLabel;
	UILabel nameLabel;

	UISprite skillSprite;
	UILabel conditionLabel;
	UILabel specialOptionLabel;


	/// <summary>
	/// Each path is relative to this object, so a renamed or missing child makes this lookup fail
	/// here rather than later in init.
	/// </summary>
	void Awake () {
		skillObj = transform.FindChild ("SkillPanel").gameObject;

		itemSprite = transform.FindChild ("EquipItemInfoPanel/itemSprite").GetComponent<UISprite>();
		outlineSprite = transform.FindChild ("EquipItemInfoPanel/outline").GetComponent<UISprite>();
		starSprite = transform.FindChild ("EquipItemInfoPanel/starSprite").GetComponent<UISprite>();
		gradeLabel = transform.FindChild ("EquipItemInfoPanel/LabelPanel/gradeLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild ("EquipItemInfoPanel/LabelPanel/nameLabel").GetComponent<UILabel>();
		
		skillSprite = transform.FindChild ("SkillPanel/SkillSprite").GetComponent<UISprite>();
		conditionLabel = transform.FindChild ("SkillPanel/ConditionLabel").GetComponent<UILabel>();
		specialOptionLabel = transform.FindChild ("SkillPanel/SpecialOptionLabel").GetComponent<UILabel>();
	}

	public void init(JToken token) {
		string id = token.Value<string>("itemid");
		int grade = token.Value<int>("grade");
		int type = token.Value<int>("type");
		string name = token.Value<string>("name");

		itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(id);
		// The sprite name joins the id and the grade, so id "X1" at grade 3 selects sprite "X13"
		// and star sprite "Star3".
		itemSprite.spriteName = id + grade.ToString();
		starSprite.spriteName = "Star"+grade;
		outlineSprite.spriteName = EVNEREN.ServerData.getItemGradeFrame(id);
		gradeLabel.text = EVNEREN.ServerData.getItemGradeName(id);
		nameLabel.text = EVNEREN.Lang.getString(name);

		// The skill panel is shown only for types below 4. The skill fields are read only in this
		// branch, so tokens for other types need not carry them.
		if (type < 4) {
			skillObj.SetActive (true);
			string optionID = token.Value<string>("skilloptionid");
			string skillIcon = token.Value<string>("skillicon");
			float skillValue = token.Value<float>("skillvalue");
			float skillSuccess = token.Value<float>("skillsuccess");
			float skillDuration = token.Value<float>("skillduration");
			int skillInvoke = token.Value<int>("skillinvoke");
			string skillDesc = token.Value<string>("skilldesc");
			// Value and success rate are scaled by 100 before formatting, so 0.5 becomes "50";
			// duration is passed unscaled.
			string desc = LangFormatString.buffFormatString(EVNEREN.Lang.getString(skillDesc), new string[]{(skillValue * 100).ToString(),skillDuration.ToString(), (skillSuccess*100).ToString()});

			// Only invoke codes 1, 2, 11 and 14 set the condition text; any other code leaves the
			// label as it was.
			if(skillInvoke == 1) {
				conditionLabel.text = EVNEREN.Lang.getString("CL02494");
			}else if(skillInvoke == 2) {
				conditionLabel.text = EVNEREN.Lang.getString("CL02495");
			}else if(skillInvoke == 11) {
				conditionLabel.text = EVNEREN.Lang.getString("CL02496");
			}else if(skillInvoke == 14) {
				conditionLabel.text = EVNEREN.Lang.getString("CL02497");
			}
			// The bracketed hex prefix is an NGUI color tag that tints the description.
			specialOptionLabel.text = "[00FF95FF]"+desc;
			skillSprite.spriteName = skillIcon;
		} else {
			skillObj.SetActive (false);
		}

	}
}
