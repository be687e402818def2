/*
 * Shows a detail panel for one accessory. init stores the model, the owning list manager and the
 * unit context, runs setSpecialUnit and then initInfoFromModel, and finally plays a pop-in scale
 * tween. setSpecialUnit shows up to six unit icons tied to the accessory's special option, and
 * sets isSpecial when one of them is the current unit. initInfoFromModel reads that flag, so the
 * two must run in that order. It then writes the item art, name, grade and acquisition text, packs
 * every present stat option into seven label rows, and blanks the rows left over.
 */
using UnityEngine;
using EVNEREN;
using System.Text;
using System;

[Beebyte.Obfuscator.Skip]
public class UnitRecommendEquipInfoManager : MonoBehaviour
{
	/// <summary>
	/// Unit context passed in by init; setSpecialUnit compares its unitId against the accessory's
	/// special unit ids.
	/// </summary>
	private UnitCommonModel common;

	// Data
	public InvenAccessoryModel model{get;set;}

	private UnitRecommendEquipmentManager baseDialog;

	// Position Setup.
	private Transform myTrans;


	// Panel
	private Transform buttonPanelTrans;
	private Transform labelPanelTrans;
	private Transform spritePanelTrans;

	// Label
	private UILabel nameLabel;
	private UILabel gradeLabel;
	private UILabel getInfoLabel;
	/// <summary>
	/// Seven stat name labels at indices 0 to 6, filled from State1 to State7 in Awake;
	/// stateValueLabelList holds the matching value labels at the same indices.
	/// </summary>
	private BetterList<UILabel> stateLabelList;
	private BetterList<UILabel> stateValueLabelList;

	// Sprite
	private UISprite itemSprite;
	private UISprite frameSprite;
	private UISprite statelineSprite1;
	private UISprite statelineSprite2;
	private UISprite statelineSprite3;

	private GameObject closeButtonObj;

	// 다른모험단 전용
	private GameObject specialUnit1;
	private GameObject specialUnit2;
	private GameObject specialUnit3;
	private GameObject specialUnit4;
	private GameObject specialUnit5;
	private GameObject specialUnit6;
	private GameObject specialUnitDisable1;
	private GameObject specialUnitDisable2;
	private GameObject specialUnitDisable3;
	private GameObject specialUnitDisable4;
	private GameObject specialUnitDisable5;
	private GameObject specialUnitDisable6;
	private UISprite specialUnitSprite1;
	private UISprite specialUnitSprite2;
	private UISprite specialUnitSprite3;
	private UISprite specialUnitSprite4;
	private UISprite specialUnitSprite5;
	private UISprite specialUnitSprite6;
	/// <summary>
	/// Set by setSpecialUnit when the current unit is one of the accessory's special units; tells
	/// initInfoFromModel to add the special option row.
	/// </summary>
	private bool isSpecial;
	/// <summary>
	/// Index of the next free stat row while initInfoFromModel fills rows; when it finishes, it
	/// equals the number of rows used.
	/// </summary>
	private int labelCount;

	private void Awake() 
	{
		// Position Setup.
		myTrans = transform;
		// Every lookup relies on child names in the dialog prefab. A renamed or missing child
		// makes FindChild return null, and the chained call then throws here in Awake.
		buttonPanelTrans = myTrans.FindChild("ButtonPanel");
		labelPanelTrans = myTrans.FindChild("LabelPanel");
		spritePanelTrans = myTrans.FindChild("SpritePanel");

		nameLabel = labelPanelTrans.FindChild("Name").GetComponent<UILabel>();
		gradeLabel = labelPanelTrans.FindChild("Grade").GetComponent<UILabel>();
		getInfoLabel = transform.FindChild("GetInfoPanel").FindChild("GetInfoLabel").GetComponent<UILabel>();
		stateLabelList = new BetterList<UILabel>();
		stateValueLabelList = new BetterList<UILabel>();
		Transform stateTrans = labelPanelTrans.FindChild("State");
		stateLabelList.Add(stateTrans.FindChild("State1").GetComponent<UILabel>());
		stateLabelList.Add(stateTrans.FindChild("State2").GetComponent<UILabel>());
		stateLabelList.Add(stateTrans.FindChild("State3").GetComponent<UILabel>());
		stateLabelList.Add(stateTrans.FindChild("State4").GetComponent<UILabel>());
		stateLabelList.Add(stateTrans.FindChild("State5").GetComponent<UILabel>());
		stateLabelList.Add(stateTrans.FindChild("State6").GetComponent<UILabel>());
		stateLabelList.Add(stateTrans.FindChild("State7").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State1Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State2Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State3Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State4Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State5Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State6Value").GetComponent<UILabel>());
		stateValueLabelList.Add(stateTrans.FindChild("State7Value").GetComponent<UILabel>());

		itemSprite = spritePanelTrans.FindChild("Item").FindChild("Sprite").GetComponent<UISprite>();
		frameSprite = spritePanelTrans.FindChild("Item").FindChild("Teduri").GetComponent<UISprite>();
		Transform statelineTrans = spritePanelTrans.FindChild("StateLine");
		statelineSprite1 = statelineTrans.FindChild("Sprite1").GetComponent<UISprite>();
		statelineSprite2 = statelineTrans.FindChild("Sprite2").GetComponent<UISprite>();
		statelineSprite3 = statelineTrans.FindChild("Sprite3").GetComponent<UISprite>();
		statelineSprite1.enabled = false;
		statelineSprite2.enabled = false;
		statelineSprite3.enabled = false;
		closeButtonObj = buttonPanelTrans.FindChild("CloseButton").gameObject;
		Transform optionTrans = transform.FindChild("UnitOptionPanel");
		// Six fixed slots for special units; each setSpecialUnit call shows or hides every slot
		// and its Disable overlay again.
		specialUnit1 = optionTrans.FindChild("Unit1").gameObject;
		specialUnit2 = optionTrans.FindChild("Unit2").gameObject;
		specialUnit3 = optionTrans.FindChild("Unit3").gameObject;
		specialUnit4 = optionTrans.FindChild("Unit4").gameObject;
		specialUnit5 = optionTrans.FindChild("Unit5").gameObject;
		specialUnit6 = optionTrans.FindChild("Unit6").gameObject;
		specialUnitDisable1 = specialUnit1.transform.FindChild("Disable").gameObject;
		specialUnitDisable2 = specialUnit2.transform.FindChild("Disable").gameObject;
		specialUnitDisable3 = specialUnit3.transform.FindChild("Disable").gameObject;
		specialUnitDisable4 = specialUnit4.transform.FindChild("Disable").gameObject;
		specialUnitDisable5 = specialUnit5.transform.FindChild("Disable").gameObject;
		specialUnitDisable6 = specialUnit6.transform.FindChild("Disable").gameObject;
		specialUnitSprite1 = specialUnit1.transform.FindChild("UnitSprite").GetComponent<UISprite>();
		specialUnitSprite2 = specialUnit2.transform.FindChild("UnitSprite").GetComponent<UISprite>();
		specialUnitSprite3 = specialUnit3.transform.FindChild("UnitSprite").GetComponent<UISprite>();
		specialUnitSprite4 = specialUnit4.transform.FindChild("UnitSprite").GetComponent<UISprite>();
		specialUnitSprite5 = specialUnit5.transform.FindChild("UnitSprite").GetComponent<UISprite>();
		specialUnitSprite6 = specialUnit6.transform.FindChild("UnitSprite").GetComponent<UISprite>();
	}

	public void close()
	{
	}

	/// <summary>
	/// Inits the info from model.
	/// </summary>
	private void initInfoFromModel()
	{
		// UnitRecommendEquipmentManager.setInfoDialog reuses the same dialog object. The row
		// cursor and the red and yellow colors left by an earlier accessory's unique or special
		// rows are therefore reset to white before refilling.
		labelCount = 0;
		for(int i=0; i<7; ++i)
		{
			stateLabelList[i].color = Color.white;
			stateValueLabelList[i].color = Color.white;
		}

		// The icon sprite name joins item id and grade, so id X with grade 3 gives X3; the atlas
		// and frame both come from ServerData by item id.
		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
		itemSprite.spriteName = model.itemid + model.grade;
		frameSprite.spriteName = ServerData.getItemGradeFrame(model.itemid);

		// Clears isEquip on the model instance passed in, which is the same object the clicked
		// list row holds.
		model.isEquip = false;

		gradeLabel.text = ServerData.getItemGradeName(model.itemid);
		StringBuilder valueString = new StringBuilder();
		nameLabel.text = model.acceName;

		// The acquisition text uses the model's getinfo key when present, and a fixed fallback key
		// otherwise.
		if(model.getinfo != null)
		{
			getInfoLabel.text = Lang.getString(model.getinfo);
		}else{
			getInfoLabel.text = Lang.getString("CL01341");
		}

		UnitDialog.upLabelStr tmpStr;
		tmpStr = new UnitDialog.upLabelStr();

		// Fixed options 1 to 3 each take the next free row only when their id is non-empty, so
		// rows stay packed with no gaps; with only option 1 and option 3 set, they land in rows 0
		// and 1.
		if(model.option_id1 != null && !model.option_id1.Equals(string.Empty))
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.option_id1;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.option1_value);
			float incValue = 0f;
			bool percentCheck = ServerData.statePercent(stateId);

			stateLabelList[labelCount].text = stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			// Above level 0, the level increment follows a color tag, and the percent sign is
			// added once at the very end; base 5, increment 2 and a percent stat give
			// 5[cffe14]+2%.
			if(model.level > 0)
			{
				incValue = ServerData.changeStateValue(stateId, model.option1_inc_value);
				valueString.Append("[cffe14]+");
				valueString.Append(incValue);
			}

			if(percentCheck)
			{
				valueString.Append("%");
			}

			stateValueLabelList[labelCount].text = valueString.ToString();

			tmpStr.statName = ServerData.changeStateName(stateId);
			tmpStr.value = stateValue + incValue;
			tmpStr.perCheck = percentCheck;

			labelCount++;
		}

		if(model.option_id2 != null && !model.option_id2.Equals(string.Empty))
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.option_id2;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.option2_value);
			float incValue = 0f;
			bool percentCheck = ServerData.statePercent(stateId);
			
			stateLabelList[labelCount].text = stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(model.level > 0)
			{
				incValue = ServerData.changeStateValue(stateId, model.option2_inc_value);
				valueString.Append("[cffe14]+");
				valueString.Append(incValue);
			}
			
			if(percentCheck)
			{
				valueString.Append("%");
			}
			
			stateValueLabelList[labelCount].text = valueString.ToString();

			tmpStr.statName = ServerData.changeStateName(stateId);
			tmpStr.value = stateValue + incValue;
			tmpStr.perCheck = percentCheck;
			
			labelCount++;
		}

		if(model.option_id3 != null && !model.option_id3.Equals(string.Empty))
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.option_id3;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.option3_value);
			float incValue = 0f;
			bool percentCheck = ServerData.statePercent(stateId);
			
			stateLabelList[labelCount].text = stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(model.level > 0)
			{
				incValue = ServerData.changeStateValue(stateId, model.option3_inc_value);
				valueString.Append("[cffe14]+");
				valueString.Append(incValue);
			}
			
			if(percentCheck)
			{
				valueString.Append("%");
			}
			
			stateValueLabelList[labelCount].text = valueString.ToString();
			stateValueLabelList[labelCount].color = Color.white;

			tmpStr.statName = ServerData.changeStateName(stateId);
			tmpStr.value = stateValue + incValue;
			tmpStr.perCheck = percentCheck;

			labelCount++;
		}

		// Random options have no level increment. Their name is prefixed with this color tag, and
		// the value shows only the base number plus an optional percent sign.
		string colorGreen = "[A1DB00]";

		if(model.random_option1 != null && !model.random_option1.Equals(string.Empty))
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.random_option1;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.random_option1_value);
			bool percentCheck = ServerData.statePercent(stateId);

			stateLabelList[labelCount].text = colorGreen + stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(percentCheck)
			{
				valueString.Append("%");
			}

			stateValueLabelList[labelCount].text = valueString.ToString();

			tmpStr.statName = stateName;
			tmpStr.value = stateValue;
			tmpStr.perCheck = percentCheck;

			labelCount++;
		}

		if(model.random_option2 != null && !model.random_option2.Equals(string.Empty))
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.random_option2;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.random_option2_value);
			bool percentCheck = ServerData.statePercent(stateId);
			
			stateLabelList[labelCount].text = colorGreen + stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(percentCheck)
			{
				valueString.Append("%");
			}
			
			stateValueLabelList[labelCount].text = valueString.ToString();

			tmpStr.statName = stateName;
			tmpStr.value = stateValue;
			tmpStr.perCheck = percentCheck;
			
			labelCount++;
		}

		if(model.random_option3 != null && !model.random_option3.Equals(string.Empty))
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.random_option3;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.random_option3_value);
			bool percentCheck = ServerData.statePercent(stateId);
			
			stateLabelList[labelCount].text = colorGreen + stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(percentCheck)
			{
				valueString.Append("%");
			}
			
			stateValueLabelList[labelCount].text = valueString.ToString();

			tmpStr.statName = stateName;
			tmpStr.value = stateValue;
			tmpStr.perCheck = percentCheck;
			
			labelCount++;
		}

		// The special row appears only when setSpecialUnit matched the current unit, and it uses
		// the shared s_option id and value. Its value label turns yellow, which the reset loop at
		// the top undoes on the next call.
		if(isSpecial)
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.s_option_id;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.s_option_value);
			bool percentCheck = ServerData.statePercent(stateId);
			
			stateLabelList[labelCount].color = Color.white;
			stateLabelList[labelCount].text = "[FFF700FF]" + stateName;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(percentCheck)
			{
				valueString.Append("%");
			}
			
			stateValueLabelList[labelCount].text = valueString.ToString();
			stateValueLabelList[labelCount].color = Color.yellow;

			tmpStr.statName = stateName;
			tmpStr.value = stateValue;
			tmpStr.perCheck = percentCheck;
			
			labelCount++;
		}

		// The unique option is gated by an enable flag equal to 1 rather than by a non-empty id;
		// both of its labels are tinted red.
		if(model.unique_option_enable == 1)
		{
			tmpStr = new UnitDialog.upLabelStr();
			string stateId = model.unique_option_id;
			string stateName = ServerData.changeStateName(stateId);
			float stateValue = ServerData.changeStateValue(stateId, model.unique_option_value);
			bool percentCheck = ServerData.statePercent(stateId);
			
			stateLabelList[labelCount].text = stateName;
			stateLabelList[labelCount].color = Color.red;
			valueString = new StringBuilder();
			valueString.Append(stateValue);
			if(percentCheck)
			{
				valueString.Append("%");
			}
			
			stateValueLabelList[labelCount].text = valueString.ToString();
			stateValueLabelList[labelCount].color = Color.red;

			tmpStr.statName = stateName;
			tmpStr.value = stateValue;
			tmpStr.perCheck = percentCheck;
			
			labelCount++;
		}

		// Rows past the last filled one are blanked so text from an earlier accessory does not
		// remain; with labelCount 3, rows 3 to 6 are cleared.
		if(labelCount < 7)
		{
			for(int i=labelCount; i<7; ++i)
			{
				stateLabelList[i].text = string.Empty;
				stateValueLabelList[i].text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Must run before initInfoFromModel because it recomputes isSpecial from false for the current
	/// model and unit.
	/// </summary>
	private void setSpecialUnit()
	{
		isSpecial = false;

		// 이벤트 장착중인 유닛
		if(!string.IsNullOrEmpty(model.s_unitid_1))
		{
			specialUnit1.SetActive(true);
			specialUnit1.GetComponent<AccSpecialOptionClickManager>().init(model.s_unitid_1, model.s_option_id, model.s_option_value);
			if(!string.IsNullOrEmpty(common.unitId))
			{
				if(common.unitId.Equals(model.s_unitid_1))
				{
					specialUnitDisable1.SetActive(false);
					isSpecial = true;
				}else{
					specialUnitDisable1.SetActive(true);
				}
			}else{
				specialUnitDisable1.SetActive(true);
			}
			specialUnitSprite1.atlas = ServerData.changeStringToAtlas(model.s_unitid_1);
			specialUnitSprite1.spriteName = model.s_unitid_1;
		}else{
			specialUnit1.SetActive(false);
		}

		if(!string.IsNullOrEmpty(model.s_unitid_2))
		{
			specialUnit2.SetActive(true);
			specialUnit2.GetComponent<AccSpecialOptionClickManager>().init(model.s_unitid_2, model.s_option_id, model.s_option_value);
			if(!string.IsNullOrEmpty(common.unitId))
			{
				if(common.unitId.Equals(model.s_unitid_2))
				{
					specialUnitDisable2.SetActive(false);
					isSpecial = true;
				}else{
					specialUnitDisable2.SetActive(true);
				}
			}else{
				specialUnitDisable2.SetActive(true);
			}
			specialUnitSprite2.atlas = ServerData.changeStringToAtlas(model.s_unitid_2);
			specialUnitSprite2.spriteName = model.s_unitid_2;
		}else{
			specialUnit2.SetActive(false);
		}

		if(!string.IsNullOrEmpty(model.s_unitid_3))
		{
			specialUnit3.SetActive(true);
			specialUnit3.GetComponent<AccSpecialOptionClickManager>().init(model.s_unitid_3, model.s_option_id, model.s_option_value);
			if(!string.IsNullOrEmpty(common.unitId))
			{
				if(common.unitId.Equals(model.s_unitid_3))
				{
					specialUnitDisable3.SetActive(false);
					isSpecial = true;
				}else{
					specialUnitDisable3.SetActive(true);
				}
			}else{
				specialUnitDisable3.SetActive(true);
			}
			specialUnitSprite3.atlas = ServerData.changeStringToAtlas(model.s_unitid_3);
			specialUnitSprite3.spriteName = model.s_unitid_3;
		}else
		{
			specialUnit3.SetActive(false);
		}

		if(!string.IsNullOrEmpty(model.s_unitid_4))
		{
			specialUnit4.SetActive(true);
			specialUnit4.GetComponent<AccSpecialOptionClickManager>().init(model.s_unitid_4, model.s_option_id, model.s_option_value);
			if(!string.IsNullOrEmpty(common.unitId))
			{
				if(common.unitId.Equals(model.s_unitid_4))
				{
					specialUnitDisable4.SetActive(false);
					isSpecial = true;
				}else{
					specialUnitDisable4.SetActive(true);
				}
			}else{
				specialUnitDisable4.SetActive(true);
			}
			specialUnitSprite4.atlas = ServerData.changeStringToAtlas(model.s_unitid_4);
			specialUnitSprite4.spriteName = model.s_unitid_4;
		}else{
			specialUnit4.SetActive(false);
		}

		if(!string.IsNullOrEmpty(model.s_unitid_5))
		{
			specialUnit5.SetActive(true);
			specialUnit5.GetComponent<AccSpecialOptionClickManager>().init(model.s_unitid_5, model.s_option_id, model.s_option_value);
			if(!string.IsNullOrEmpty(common.unitId))
			{
				if(common.unitId.Equals(model.s_unitid_5))
				{
					specialUnitDisable5.SetActive(false);
					isSpecial = true;
				}else{
					specialUnitDisable5.SetActive(true);
				}
			}else{
				specialUnitDisable5.SetActive(true);
			}
			specialUnitSprite5.atlas = ServerData.changeStringToAtlas(model.s_unitid_5);
			specialUnitSprite5.spriteName = model.s_unitid_5;
		}else{
			specialUnit5.SetActive(false);
		}

		if(!string.IsNullOrEmpty(model.s_unitid_6))
		{
			specialUnit6.SetActive(true);
			specialUnit6.GetComponent<AccSpecialOptionClickManager>().init(model.s_unitid_6, model.s_option_id, model.s_option_value);
			if(!string.IsNullOrEmpty(common.unitId))
			{
				if(common.unitId.Equals(model.s_unitid_6))
				{
					specialUnitDisable6.SetActive(false);
					isSpecial = true;
				}else{
					specialUnitDisable6.SetActive(true);
				}
			}else{
				specialUnitDisable6.SetActive(true);
			}
			specialUnitSprite6.atlas = ServerData.changeStringToAtlas(model.s_unitid_6);
			specialUnitSprite6.spriteName = model.s_unitid_6;
		}else{
			specialUnit6.SetActive(false);
		}
	}


	void shop()
	{
		ServerData.townmanager.info.summonClickeFuncCheck(false);
	}

	/// <summary>
	/// init never re-enables the close button, so after this call it stays hidden for later
	/// accessories shown in the same reused dialog.
	/// </summary>
	public void setCloseButtonDisable()
	{
		closeButtonObj.SetActive(false);
	}

	/// <summary>
	/// Called from UnitRecommendEquipmentManager.setInfoDialog, possibly many times on the same
	/// instance; each call rebuilds all content for the new model.
	/// </summary>
	public void init(InvenAccessoryModel model, UnitRecommendEquipmentManager baseDialog, UnitCommonModel common)
	{
		this.model = model;
		this.baseDialog = baseDialog;
		this.common = common;

		setSpecialUnit();
		
		initInfoFromModel();

		// Starts at one tenth scale and tweens x and y back to 1 in local space over 0.3 seconds,
		// so the pop-in replays on every init.
		this.transform.localScale = new Vector3(0.1f, 0.1f, 1f);

		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "islocal", true, "time", 0.3f));
	}
}
