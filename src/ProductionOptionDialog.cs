/*
 * Lets the player pick extra options for a recipe and then confirm production. init sets how many
 * options may be picked and requests the option list. ServerConnect builds one list button per
 * entry, and each button's click goes to setSelectOption, which keeps two slots and reports
 * changes to the parent. The production button opens a cost popup, whose ok calls doCombination.
 * doCombination checks materials and currency, sends the chosen ids to the parent and closes.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class ProductionOptionDialog : MonoBehaviour
{
	/// <summary>
	/// The first press with unpicked slots only shows a warning and sets this false. Later presses
	/// go on. Nothing in this class sets it back to true.
	/// </summary>
	private bool checkStuff = true;

	private recipeModel model;
	private ProductionItemDialog parent;

	/// <summary>
	/// Slots still free. It is public because each list button reads it to decide whether its
	/// highlight may turn on.
	/// </summary>
	public int selectLimit;

	private UILabel optionTitleLabel;
	private UILabel priceLabel;

	/// <summary>
	/// Slot 1 fills first. When slot 1 is freed, slot 2 moves into it.
	/// </summary>
	private string optionid1;
	private string optionid2;

	private int itemcount;

	private GameObject gridObj;
	private UIGrid grid;
	private UISprite productionButtonSprite;

	private UISprite goldIconSprite;

	/// <summary>
	/// Copy of the starting limit, used only for logging.
	/// </summary>
	private int selectFullLimit;

	private GameObject popUpObj;

	private void Awake()
	{
		optionTitleLabel = transform.FindChild("LabelPanel/OptionLabel").GetComponent<UILabel>();
		priceLabel = transform.FindChild("LabelPanel/priceLabel").GetComponent<UILabel>();

		gridObj = transform.FindChild("GridPanel/Grid").gameObject;
		grid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
		productionButtonSprite = transform.FindChild("ButtonPanel/ProductionButton/BackButton").GetComponent<UISprite>();
		goldIconSprite = transform.FindChild("BgPanelButton/goldIcon").GetComponent<UISprite>();
	}

	/// <summary>
	/// Works as a toggle. With a limit of 2: clicking A puts A in slot 1 (limit 1), and clicking B
	/// puts B in slot 2 (limit 0). Clicking A again gives back one slot, moves B into slot 1 and
	/// reports slot 1 as B. Clicking a new option when no slots remain only shows a toast.
	/// </summary>
	public void setSelectOption(string optionid, float minValue, float maxValue)
	{
		CCLog.Log("option 1 is : " + optionid1 + ", and option2 is : " + optionid2);

		if(selectLimit > 0 && !optionid.Equals(optionid1))
		{
			if (optionid1 == null)
			{
				optionid1 = optionid;
				parent.setoptionData(optionid, minValue, maxValue, 1);
				selectLimit--;
				setOptionLabel();
				CCLog.Log("option check 1 : " + optionid1);
			}
			else if (optionid2 == null && !optionid.Equals(optionid1))
			{
				optionid2 = optionid;
				parent.setoptionData(optionid, minValue, maxValue, 2);
				selectLimit--;
				setOptionLabel();
				CCLog.Log("option check 2 : " + optionid2);
			}
		}
		else
		{
			if(optionid.Equals(optionid1))
			{
				selectLimit++;
				setOptionLabel();
				optionid1 = null;
				if(optionid2 != null)
				{
					optionid1 = optionid2;
					optionid2 = null;
				}
				// Called after the shift, so the parent gets the new slot 1 id, or null when
				// nothing was left to move up.
				parent.disSetoptionData(optionid1, 1);
				CCLog.Log("option check 1 : " + optionid1);
			}
			else if(optionid.Equals(optionid2))
			{
				selectLimit++;
				setOptionLabel();
				// Called before slot 2 is cleared, so the parent still gets the id being removed.
				parent.disSetoptionData(optionid2, 2);
				optionid2 = null;
			}
			else
			{
				EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL03074", false), false);
			}
		}
	}

	public void init(ProductionItemDialog prParent, recipeModel prModel, int count)
	{
		parent = prParent;
		model = prModel;
		itemcount = count;
		// An advancedCraftingType of 3 allows 2 picks, and 1 allows none.
		selectLimit = model.advancedCraftingType - 1;

		getInfo(model.grade, model.productType);
		
		gameObject.transform.localPosition = new Vector3(260f, 0f, 0f);

		// The total price is count times the unit cost: 3 items at 500 show "1500".
		priceLabel.text = (count * model.cost).ToString();
		goldIconSprite.spriteName = model.costType;

		selectFullLimit = selectLimit;
		if (selectLimit > 0)
		{
			optionTitleLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL03079", false), new string[] { selectLimit.ToString(), "2", "2" });		// ※ {0}/{1}번 까지 추가옵션을 선택할 수 있습니다. (한 옵션당 {2}번씩 지정 가능)
		}
		else
		{
			optionTitleLabel.text = EVNEREN.Lang.getString("CL03078", false);																						// ※ 옵션 추가 없이 제조합니다.
		}

		// Grades below 5 replace the title text. selectLimit is left unchanged.
		if(model.grade < 5)
		{
			optionTitleLabel.text = EVNEREN.Lang.getString("CL03107", false);																					// ※ 다음은 추가 옵션 지원하지 않음
		}
	}
		
	/// <summary>
	/// Refreshes the title with the current number of free slots after each pick or removal.
	/// </summary>
	private void setOptionLabel()
	{
		CCLog.Log("full count is : " + selectFullLimit + ", now count is : " + selectLimit);
		optionTitleLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL03079", false), new string[] { selectLimit.ToString(), "2", "2" });
	}

	// 결과물 등급 , 제조 종류
	private void getInfo(int grade, int accType)
	{
		// Shows the loading indicator. The reply comes back by name to ServerConnect, which
		// removes it.
		EVNEREN.ServerData.ServerLoading();
		CCLog.Log("grade is : " + grade + ", type is : " + accType);
		Hashtable para = new Hashtable();
		para.Add("lang", EVNEREN.ServerData.lang);
		para.Add("svr", EVNEREN.ServerData.svr);
		para.Add("platform", EVNEREN.ServerData.platform);
		para.Add("uid", EVNEREN.ServerData.uid);
		para.Add("grade", grade);
		para.Add("type", accType);
		para.Add("command", "grindOptionList");
		string param = JsonWriter.Serialize(para);
		HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ACCESSORY, gameObject, param, 1, 0, "ServerConnect");
		StartCoroutine(req.send());
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void OnClickCombination()
	{
		// The popup goes under the shared popup panel. It is given this dialog so that its ok
		// button can call doCombination.
		popUpObj = NGUITools.AddChild(EVNEREN.ServerData.popUpPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionPopup") as GameObject);
		popUpObj.GetComponent<ProductionPopupManager>().init(model, itemcount, this);
	}

	/// <summary>
	/// Checks run in a fixed order: the unpicked-slot warning, materials, gold, ruby, then
	/// ELLAN_SEAL. A cost type not named here skips the currency checks. With cost 500, count 3 and
	/// gold 1200, the gold check fails because 1500 &gt; 1200.
	/// </summary>
	public void doCombination()
	{
		if (selectLimit > 0 && checkStuff)
		{
			checkStuff = false;
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL03077", false), false);		// ※ 선택하지 않은 옵션이 있습니다. 원하지 않으시면 제조버튼을 다시 눌러 진행해주시기 바랍니다.
			return;
		}
		CCLog.Log("costtype is : " + model.costType + ", cost is : " + (model.cost * itemcount) + ", and ellan is : " + EVNEREN.ServerData.ellan);
		if (!parent.chkMatCount(model, itemcount))
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02966", false), false);
		}
		else if(model.costType.Equals("GOLD") &&  model.cost * itemcount  > EVNEREN.ServerData.gold)
		{
			EVNEREN.ServerData.showToast(LangFormatString.formatString(EVNEREN.Lang.getString("CL02967", false), new string[] { EVNEREN.Lang.getString("CL00493", false) }), false);
		}
		else if (model.costType.Equals("RUBY") && model.cost * itemcount > EVNEREN.ServerData.cash)
		{
			EVNEREN.ServerData.showToast(LangFormatString.formatString(EVNEREN.Lang.getString("CL02967", false), new string[] { EVNEREN.Lang.getString("CL00237", false) }), false);
		}
		else
		{
			// This shortfall opens a dialog and returns early, so the popup and this dialog both
			// stay open. The earlier failures show a toast and still close.
			if(model.costType.Equals("ELLAN_SEAL") && model.cost * itemcount > EVNEREN.ServerData.ellan)
			{
				CCLog.Log("check confirm dialog");
				EVNEREN.ServerData.UserNotifyDialog(EVNEREN.Lang.getString("CL03105", false), null, null);	// 엘란이 부족합니다. 엘란 획득처에서 획득하세요. 
				return;
			}
			// Slots that were never filled are passed as null.
			parent.requestProduction(model.recipeId, itemcount, optionid1, optionid2);
		}
		// Reached both after a request and after the toast failures above, so the popup is gone
		// whichever way the checks ended.
		if (popUpObj != null)
		{
			Destroy(popUpObj);
			popUpObj = null;
		}
		close();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void close()
	{
		// The parent decides how to close. The object is destroyed later through callbackClose.
		parent.callcloseoptionSelect();
	}

	public void callbackClose()
	{
		Destroy(this.gameObject);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text)
	{
		EVNEREN.ServerData.ServerLoadingDelete();
		var result = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		string command = null;
		command = result.Value<string>("command");
		switch (command)
		{
			case "grindOptionList":
				CCLog.Log("option result is " + result.ToString());
				EVNEREN.ServerData.deleteItem(gridObj);

				var list = result.Value<Newtonsoft.Json.Linq.JArray>("list");
				Object prefab_btn = ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionOptionListButton");
				for (int i = 0; i < list.Count; i++)
				{
					GameObject btnObj = NGUITools.AddChild(gridObj, prefab_btn as GameObject);
					btnObj.GetComponent<ProductionOptionListButton>().init(this, list[i]);
				}
				grid.Reposition();
				break;
			case "notice":
				EVNEREN.ServerData.showToast(result.Value<string>("msg"), false);
				break;
		}
	}
}
