/*
 * Shows a read-only preview of the item a production recipe makes. init fills the icon, grade,
 * name and unit card from the recipe model and local lookups, then sends a "getoneiteminfo"
 * request. The reply comes back by name to ServerConnect, which passes it to setNormalOptionValue
 * to fill the base, special and unique option rows. setOptionValue and resetOptionValue let a
 * caller show up to two chosen extra options in rows 4 and 5 as converted min~max ranges, and
 * remove them again. Awake must have cached the labels before init runs. The parent's buttonFlag
 * is raised by init and cleared by close and callbackClose.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class ProductionItemInfoDialog : MonoBehaviour
{
	/// <summary>
	/// Set in init. Its buttonFlag stays true while this dialog is open, and its itemInfoObj slot
	/// may be pointed at this object.
	/// </summary>
	private ProductionItemDialog parent;
	/// <summary>
	/// Set only by init. getInfo reads productionItemId and grade from it, so no request can be
	/// sent before init.
	/// </summary>
	private recipeModel model;

	/// <summary>
	/// Extra option held in slot 1 (row 4), with its raw bounds before conversion. A null id means
	/// the slot is empty, and resetOptionValue uses that to decide whether slot 2 moves up.
	/// </summary>
	private string addoptionid1 = null;
	private float addMinValue1 = 0f;
	private float addMaxValue1 = 0f;

	/// <summary>
	/// Extra option held in slot 2 (row 5), kept the same way as slot 1.
	/// </summary>
	private string addoptionid2 = null;
	private float addMinValue2 = 0f;
	private float addMaxValue2 = 0f;

	private UILabel gradeLabel;
	private UILabel nameLabel;

	/// <summary>
	/// Only Unit1 stays visible; init hides the other five.
	/// </summary>
	private GameObject unit1Obj;
	private GameObject unit2Obj;
	private GameObject unit3Obj;
	private GameObject unit4Obj;
	private GameObject unit5Obj;
	private GameObject unit6Obj;

	private UISprite itemSprite;
	private UISprite outLineSprite;
	private UISprite starSprite;

	public GameObject itemPanelObj;

	/// <summary>
	/// Rows 1-3 show the item's base options from itemdata. A row is hidden when its option id is
	/// empty.
	/// </summary>
	private UILabel state1;
	private UILabel state2;
	private UILabel state3;
	private UILabel stateValue1;
	private UILabel stateValue2;
	private UILabel stateValue3;

	/// <summary>
	/// Rows 4-5 show the extra options chosen through setOptionValue. They start hidden.
	/// </summary>
	private UILabel state4;
	private UILabel state5;
	private UILabel stateValue4;
	private UILabel stateValue5;

	/// <summary>
	/// Row 6 shows the special option from spdata, and row 7 shows the unique option from itemdata.
	/// </summary>
	private UILabel state6;
	private UILabel stateValue6;
	private UILabel state7;
	private UILabel stateValue7;
	/// <summary>
	/// These are the same scene objects as ranLabel and ranValLabel. They are kept as GameObjects
	/// so the row can be toggled.
	/// </summary>
	private GameObject optionStateObj;
	private GameObject optionStateValueObj;

	/// <summary>
	/// One icon per weapon type. They are used only when the recipe's productType is 4.
	/// </summary>
	private GameObject weaponitemObj;
	private GameObject weapon1Obj;
	private GameObject weapon2Obj;
	private GameObject weapon3Obj;

	private UISprite unitSprite;
	private UISprite unitCard;
	private GameObject disable;

	private UILabel info1Label;
	private UILabel info2Label;
	private UILabel info3Label;
	private UILabel info4Label;
	private UILabel ranLabel;
	private UILabel ranValLabel;

	private void Awake()
	{
		// Every path must match the prefab hierarchy. A missing child makes the GetComponent or
		// gameObject access throw during Awake.
		gradeLabel = transform.FindChild("ItemPanel/LabelPanel/Grade").GetComponent<UILabel>();
		nameLabel = transform.FindChild("ItemPanel/LabelPanel/Name").GetComponent<UILabel>();

		unit1Obj = transform.FindChild("ItemPanel/UnitOptionPanel/Unit1").gameObject;
		unit2Obj = transform.FindChild("ItemPanel/UnitOptionPanel/Unit2").gameObject;
		unit3Obj = transform.FindChild("ItemPanel/UnitOptionPanel/Unit3").gameObject;
		unit4Obj = transform.FindChild("ItemPanel/UnitOptionPanel/Unit4").gameObject;
		unit5Obj = transform.FindChild("ItemPanel/UnitOptionPanel/Unit5").gameObject;
		unit6Obj = transform.FindChild("ItemPanel/UnitOptionPanel/Unit6").gameObject;

		itemPanelObj = transform.FindChild("ItemPanel").gameObject;

		itemSprite = transform.FindChild("ItemPanel/Item/itemSprite").GetComponent<UISprite>();
		outLineSprite = transform.FindChild("ItemPanel/Item/outline").GetComponent<UISprite>();
		starSprite = transform.FindChild("ItemPanel/Item/starSprite").GetComponent<UISprite>();

		state1 = transform.FindChild("ItemPanel/LabelPanel/State/State1").GetComponent<UILabel>();
		state2 = transform.FindChild("ItemPanel/LabelPanel/State/State2").GetComponent<UILabel>();
		state3 = transform.FindChild("ItemPanel/LabelPanel/State/State3").GetComponent<UILabel>();

		stateValue1 = transform.FindChild("ItemPanel/LabelPanel/State/State1Value").GetComponent<UILabel>();
		stateValue2 = transform.FindChild("ItemPanel/LabelPanel/State/State2Value").GetComponent<UILabel>();
		stateValue3 = transform.FindChild("ItemPanel/LabelPanel/State/State3Value").GetComponent<UILabel>();

		state4 = transform.FindChild("ItemPanel/LabelPanel/State/State4").GetComponent<UILabel>();
		state5 = transform.FindChild("ItemPanel/LabelPanel/State/State5").GetComponent<UILabel>();

		stateValue4 = transform.FindChild("ItemPanel/LabelPanel/State/State4Value").GetComponent<UILabel>();
		stateValue5 = transform.FindChild("ItemPanel/LabelPanel/State/State5Value").GetComponent<UILabel>();

		state6 = transform.FindChild("ItemPanel/LabelPanel/State/State6").GetComponent<UILabel>();
		state7 = transform.FindChild("ItemPanel/LabelPanel/State/State7").GetComponent<UILabel>();

		stateValue6 = transform.FindChild("ItemPanel/LabelPanel/State/State6Value").GetComponent<UILabel>();
		stateValue7 = transform.FindChild("ItemPanel/LabelPanel/State/State7Value").GetComponent<UILabel>();
		optionStateObj = transform.FindChild("ItemPanel/LabelPanel/State/option").gameObject;
		optionStateValueObj = transform.FindChild("ItemPanel/LabelPanel/State/optionValue").gameObject;

		weaponitemObj = transform.FindChild("ItemPanel/weaponInfoPanel").gameObject;
		weapon1Obj = transform.FindChild("ItemPanel/weaponInfoPanel/weapon1/weaponIcon").gameObject;
		weapon2Obj = transform.FindChild("ItemPanel/weaponInfoPanel/weapon2/weaponIcon").gameObject;
		weapon3Obj = transform.FindChild("ItemPanel/weaponInfoPanel/weapon3/weaponIcon").gameObject;

		// The unit sprite, card outline and disable overlay all sit under Unit1, the only unit
		// slot this dialog keeps shown.
		unitSprite = transform.FindChild("ItemPanel/UnitOptionPanel/Unit1/UnitSprite").GetComponent<UISprite>();
		unitCard = transform.FindChild("ItemPanel/UnitOptionPanel/Unit1/Sprite_outline").GetComponent<UISprite>();
		disable = transform.FindChild("ItemPanel/UnitOptionPanel/Unit1/Disable").gameObject;

		info1Label = transform.FindChild("ItemPanel/LabelPanel/InfoLabel1").GetComponent<UILabel>();
		info2Label = transform.FindChild("ItemPanel/LabelPanel/InfoLabel2").GetComponent<UILabel>();
		info3Label = transform.FindChild("ItemPanel/LabelPanel/InfoLabel3").GetComponent<UILabel>();
		info4Label = transform.FindChild("ItemPanel/LabelPanel/InfoLabel4").GetComponent<UILabel>();

		// These are looked up a second time as UILabels to set text, while optionStateObj and
		// optionStateValueObj toggle their visibility.
		ranLabel = transform.FindChild("ItemPanel/LabelPanel/State/option").GetComponent<UILabel>();
		ranValLabel = transform.FindChild("ItemPanel/LabelPanel/State/optionValue").GetComponent<UILabel>();
	}

	private void getInfo()
	{
		// Shows the loading indicator, which ServerConnect removes. The request names
		// "ServerConnect" as the method to call on this gameObject with the reply.
		EVNEREN.ServerData.ServerLoading();
		Hashtable para = new Hashtable();
		para.Add("lang", EVNEREN.ServerData.lang);
		para.Add("svr", EVNEREN.ServerData.svr);
		para.Add("platform", EVNEREN.ServerData.platform);
		para.Add("uid", EVNEREN.ServerData.uid);
		para.Add("itemid", model.productionItemId);
		para.Add("grade", model.grade);
		para.Add("command", "getoneiteminfo");
		string param = JsonWriter.Serialize(para);
		HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ITEM, gameObject, param, 1, 0, "ServerConnect");
		StartCoroutine(req.send());
	}

	private void setNormalOptionValue(Newtonsoft.Json.Linq.JToken result)
	{
		// Each option row follows one pattern. A non-empty id shows the name from changeStateName
		// and the value from changeStateValue. Percent stats are formatted to one decimal with "%"
		// appended: a converted 12.34 becomes "12.3%". Other stats use the float's default text,
		// so 5 becomes "5".
		Newtonsoft.Json.Linq.JToken itemdata = result.Value<Newtonsoft.Json.Linq.JToken>("itemdata");
		// Read before any branch, but used only in the productType 4 block below.
		int safildType = itemdata.Value<int>("weapontype");

		Newtonsoft.Json.Linq.JToken spdata = result.Value<Newtonsoft.Json.Linq.JToken>("spdata");
		string optionid;
		string stateStr;
		float value;
		bool isPercent;
		System.Text.StringBuilder tempStr;

		optionid = itemdata.Value<string>("option1id");
		if (!string.IsNullOrEmpty(optionid))
		{
			stateStr = EVNEREN.ServerData.changeStateName(optionid);
			value = EVNEREN.ServerData.changeStateValue(optionid, itemdata.Value<float>("option1value"));
			isPercent = EVNEREN.ServerData.statePercent(optionid);
			state1.text = stateStr;
			tempStr = new System.Text.StringBuilder();
			if (isPercent) tempStr.Append(string.Format("{0:F1}", value));
			else tempStr.Append(value);     
			if (isPercent) tempStr.Append("%");
			stateValue1.text = tempStr.ToString();
		}
		else
		{
			// An empty or missing id hides both the name and the value of the row.
			stateValue1.gameObject.SetActive(false);
			state1.gameObject.SetActive(false);
		}
		optionid = itemdata.Value<string>("option2id");
		if (!string.IsNullOrEmpty(optionid))
		{
			stateStr = EVNEREN.ServerData.changeStateName(optionid);
			value = EVNEREN.ServerData.changeStateValue(optionid, itemdata.Value<float>("option2value"));
			isPercent = EVNEREN.ServerData.statePercent(optionid);
			state2.text = stateStr;
			tempStr = new System.Text.StringBuilder();
			if (isPercent) tempStr.Append(string.Format("{0:F1}", value));
			else tempStr.Append(value);     
			if (isPercent) tempStr.Append("%");
			stateValue2.text = tempStr.ToString();
		}
		else
		{
			stateValue2.gameObject.SetActive(false);
			state2.gameObject.SetActive(false);
		}
		optionid = itemdata.Value<string>("option3id");
		if (!string.IsNullOrEmpty(optionid))
		{
			stateStr = EVNEREN.ServerData.changeStateName(optionid);
			value = EVNEREN.ServerData.changeStateValue(optionid, itemdata.Value<float>("option3value"));
			isPercent = EVNEREN.ServerData.statePercent(optionid);
			state3.text = stateStr;
			tempStr = new System.Text.StringBuilder();
			if (isPercent) tempStr.Append(string.Format("{0:F1}", value));
			else tempStr.Append(value);     
			if (isPercent) tempStr.Append("%");
			stateValue3.text = tempStr.ToString();
		}
		else
		{
			stateValue3.gameObject.SetActive(false);
			state3.gameObject.SetActive(false);
		}

		// spdata has no else branch. When it has no special option, row 6 keeps whatever
		// visibility and text the prefab gave it.
		optionid = spdata.Value<string>("spoptionid");
		if (!string.IsNullOrEmpty(optionid))
		{
			stateStr = EVNEREN.ServerData.changeStateName(optionid);
			value = EVNEREN.ServerData.changeStateValue(optionid, spdata.Value<float>("spoptionvalue"));
			isPercent = EVNEREN.ServerData.statePercent(optionid);
			// The label tint is reset to white so that the inline color tag put in front of the
			// name sets the visible color.
			state6.color = Color.white;
			state6.text = "[FFF700FF]" + stateStr;
			tempStr = new System.Text.StringBuilder();
			if (isPercent) tempStr.Append(string.Format("{0:F1}", value));
			else tempStr.Append(value);
			if (isPercent) tempStr.Append("%");
			stateValue6.text = tempStr.ToString();
		}

		// For productType 4 the weapon panel is shown with exactly one icon for weapontype 1, 2 or
		// 3. Any other weapontype leaves the icons as they were.
		if (model.productType == 4)
		{
			weaponitemObj.SetActive(true);
			if (safildType == 1)
			{
				weapon1Obj.SetActive(true);
				weapon2Obj.SetActive(false);
				weapon3Obj.SetActive(false);
			}
			else if (safildType == 2)
			{
				weapon1Obj.SetActive(false);
				weapon2Obj.SetActive(true);
				weapon3Obj.SetActive(false);
			}
			else if (safildType == 3)
			{
				weapon1Obj.SetActive(false);
				weapon2Obj.SetActive(false);
				weapon3Obj.SetActive(true);
			}
		}

		CCLog.Log("result is : " + result.ToString());
		// The unique option is gated by the unique_option_enable flag being above zero, not by
		// whether its id is empty.
		optionid = itemdata.Value<string>("unique_option_id");
		int hasOption = itemdata.Value<int>("unique_option_enable");

		if (hasOption > 0)
		{
			stateStr = EVNEREN.ServerData.changeStateName(optionid);
			CCLog.Log("statName is : " + stateStr);

			float statValue = EVNEREN.ServerData.changeStateValue(optionid, itemdata.Value<float>("unique_option_value"));
			isPercent = EVNEREN.ServerData.statePercent(optionid);
			state7.text = stateStr;
			tempStr = new System.Text.StringBuilder();
			if (isPercent) tempStr.Append(string.Format("{0:F1}", statValue));
			else tempStr.Append(statValue);
			if (isPercent) tempStr.Append("%");
			stateValue7.text = tempStr.ToString();
		}
		else
		{
			state7.gameObject.SetActive(false);
			stateValue7.gameObject.SetActive(false);
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void ServerConnect(string text)
	{
		EVNEREN.ServerData.ServerLoadingDelete();
		string command = null;
		// Called by name with the raw reply text. The loading indicator is cleared before parsing.
		// Only "getoneiteminfo" is handled; other commands are ignored.
		Newtonsoft.Json.Linq.JToken result = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		command = result.Value<string>("command");

		switch(command)
		{
			case "getoneiteminfo":
				setNormalOptionValue(result);
				break;
		}
	}

	/// <summary>
	/// Must run after Awake, because every label and sprite comes from fields cached there. It sets
	/// buttonFlag on the parent so the parent knows a dialog is open.
	/// </summary>
	public void init(ProductionItemDialog prParent, recipeModel prModel)
	{
		parent = prParent;
		model = prModel;
		parent.buttonFlag = true;

		unit2Obj.SetActive(false);
		unit3Obj.SetActive(false);
		unit4Obj.SetActive(false);
		unit5Obj.SetActive(false);
		unit6Obj.SetActive(false);
		disable.SetActive(false);

		// The key is the unit id with "6" appended as text, so unitId "U10" looks up "U106". A
		// missing key gives null, and the unitModel.prefabs read two lines below then throws.
		UnitBaseStatModel unitModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[(model.unitId + "6")];
		unitSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.unitId);
		unitSprite.spriteName = unitModel.prefabs;

		itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.productionItemId);
		// The sprite name is the item id followed by the grade. Item "ITEM01" at grade 5 uses
		// "ITEM015".
		itemSprite.spriteName = model.productionItemId + model.grade;

		outLineSprite.spriteName = EVNEREN.ServerData.getItemGradeFrame(model.productionItemId);
		starSprite.spriteName = "Star" + model.grade;

		gradeLabel.text = EVNEREN.ServerData.getItemGradeName(model.productionItemId);
		CCLog.Log("grade label is : " + EVNEREN.ServerData.getItemGradeName(model.productionItemId));

		nameLabel.text = EVNEREN.Lang.getString(model.productName, false);

		// The extra-option rows stay hidden until setOptionValue fills them.
		state4.gameObject.SetActive(false);
		stateValue4.gameObject.SetActive(false);
		state5.gameObject.SetActive(false);
		stateValue5.gameObject.SetActive(false);

		// advancedCraftingType 0 or 1 shows the option row; 2 or more hides it.
		if (model.advancedCraftingType < 2)
		{
			optionStateObj.SetActive(true);
			optionStateValueObj.SetActive(true);
		}
		else
		{
			optionStateObj.SetActive(false);
			optionStateValueObj.SetActive(false);
		}

		// The reply arrives later through ServerConnect, so the text set after this call is in
		// place long before the option rows are filled.
		getInfo();

		info1Label.text = EVNEREN.Lang.getString("CL03043", false);			// 상기는 기본 옵션 결과물이며, 제조 결과물과는 차이가 있을 수 있습니다.
		info2Label.text = EVNEREN.Lang.getString("CL03044", false);			// 제조를 통해 옵션 값을 변경할 수 있습니다.
		info3Label.text = EVNEREN.Lang.getString("CL03045", false);			// 옵션 값은 현재 결과물에 따라 결정됩니다.
		info4Label.text = EVNEREN.Lang.getString("CL03046", false);			// 각 옵션은 아래 값을 더한 수치로 최종 결정 됩니다.

		// The option row reuses the same text key as info2Label, with a fixed value text.
		ranLabel.text = EVNEREN.Lang.getString("CL03044", false);
		ranValLabel.text = "2";

		// Only an empty slot is filled, so a second instance never replaces the object already
		// registered with the parent.
		if(parent.itemInfoObj == null)
		{
			parent.itemInfoObj = this.gameObject;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void close()
	{
		// Only clears the flag and hands closing to the parent. The object itself is destroyed
		// later in callbackClose.
		parent.buttonFlag = false;
		parent.callcloseoptionSelect();
	}

	public void callbackClose()
	{
		parent.buttonFlag = false;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// num 1 fills row 4 and num 2 fills row 5; any other num changes nothing. The raw bounds are
	/// stored so resetOptionValue can replay them. The row shows changeStateValue of each bound
	/// joined by " ~ ".
	/// </summary>
	public void setOptionValue(string optionid, float minValue, float maxValue, int num)
	{
		if(num ==1)
		{
			state4.gameObject.SetActive(true);
			stateValue4.gameObject.SetActive(true);
			addoptionid1 = optionid;
			addMinValue1 = minValue;
			addMaxValue1 = maxValue;

			string option = addoptionid1;
			string state = EVNEREN.ServerData.changeStateName(option);
			float value = EVNEREN.ServerData.changeStateValue(option, addMinValue1);
			float value2 = EVNEREN.ServerData.changeStateValue(option, addMaxValue1);
			
			state4.text = "[A1DB00]" + state;
			stateValue4.text = value.ToString() + " ~ " + value2.ToString();
		}

		if (num == 2)
		{
			state5.gameObject.SetActive(true);
			stateValue5.gameObject.SetActive(true);
			addoptionid2 = optionid;
			addMinValue2 = minValue;
			addMaxValue2 = maxValue;
			
			string option = addoptionid2;
			string state = EVNEREN.ServerData.changeStateName(option);
			float value = EVNEREN.ServerData.changeStateValue(option, addMinValue2);
			float value2 = EVNEREN.ServerData.changeStateValue(option, addMaxValue2);
			
			state5.text = "[A1DB00]" + state;
			stateValue5.text = value.ToString() + " ~ " + value2.ToString();
		}
	}

	/// <summary>
	/// Removing slot 1 while slot 2 is filled shifts slot 2 up. With A in slot 1 and B in slot 2,
	/// resetting 1 replays B into row 4, clears slot 2 and hides row 5. Without a slot 2, removing
	/// 1 just clears and hides row 4. Removing 2 clears and hides row 5.
	/// </summary>
	public void resetOptionValue(string optionid, int num)
	{
		if (num == 1 && addoptionid2 != null)
		{
			setOptionValue(addoptionid2, addMinValue2, addMaxValue2, 1);
			addoptionid2 = null;
			addMinValue2 = 0f;
			addMaxValue2 = 0f;

			state5.gameObject.SetActive(false);
			stateValue5.gameObject.SetActive(false);
			state4.gameObject.SetActive(true);
			stateValue4.gameObject.SetActive(true);

		}
		else if (num == 1)
		{
			addoptionid1 = null;
			addMinValue1 = 0f;
			addMaxValue1 = 0f;

			state4.gameObject.SetActive(false);
			stateValue4.gameObject.SetActive(false);
		}
		else if (num == 2)
		{
			addoptionid2 = null;
			addMinValue2 = 0f;
			addMaxValue2 = 0f;

			state5.gameObject.SetActive(false);
			stateValue5.gameObject.SetActive(false);
		}
	}
}
