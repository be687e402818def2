/*
 * Runs a sell panel for unequipped accessories. It lists inventory items filtered by a category
 * tab, tracks which items the player has marked for sale, totals their price and sends a sell
 * request to the server. Awake looks up every widget the other methods use, then init picks the
 * tab scheme and builds the grid. addSellList and subSellList keep sellList and tempSellList in
 * step, and each change recomputes the gold total and the isSpecial flag, which decides whether a
 * confirmation prompt appears. A successful "sell" reply rebuilds the whole accessory inventory in
 * ServerData from the server's list, refreshes the grid and clears the selection.
 */
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EVNEREN;

[Skip]
public class UnitAccSellManager : MonoBehaviour
{
	/// <summary>
	/// Owning dialog: refreshed when this panel closes, and asked to update its slot label after a
	/// sale.
	/// </summary>
	private UnitAcceAddDialog parent;
	private Transform containerTran;
	/// <summary>
	/// Either 0 or 1; it decides how tab codes map to item types in changeButton and refreshItems,
	/// and a value of 1 makes init relabel three tabs.
	/// </summary>
	private int sellEquipType = 0;
	private UIPanel gridPanel;
	private GameObject gridObject;
	private UIGrid grid;
	private UIScrollView scroll;
	private UISprite allButtonSprite;
	private UISprite weaponButtonSprite;
	private UISprite coatButtonSprite;
	private UISprite assistantButtonSprite;
	private UILabel allButtonLabel;
	private UILabel weaponButtonLabel;
	private UILabel coatButtonLabel;
	private UILabel assistantButtonLabel;
	private UILabel sellGoldLabel;
	private int sellGold;
	/// <summary>
	/// Tab code: 0 for all, and 4, 5 or 6 set by the weapon, coat and assistant tab handlers.
	/// </summary>
	private int currentAccessoryType;
	/// <summary>
	/// True when any selected item has a level above 0 or a grade of 4 or more; sellClicked then
	/// asks for confirmation before selling.
	/// </summary>
	private bool isSpecial = false;
	private GameObject optionPanel;
	/// <summary>
	/// Seven rows that Awake fills in order from State1 to State7; stateValueLabelList holds the
	/// matching value labels at the same indexes.
	/// </summary>
	private BetterList<UILabel> stateLabelList;
	private BetterList<UILabel> stateValueLabelList;
	private GameObject skillPanel;
	private UISprite skillSprite;
	private UILabel skillLabel;
	private UILabel conditionLabel;
	/// <summary>
	/// Selected server ids, written into the request as JSON text; after a removal it is rebuilt in
	/// tempSellList's order.
	/// </summary>
	private JArray sellList = new JArray();
	/// <summary>
	/// Created in init, so init must run before addSellList or subSellList.
	/// </summary>
	private List<long> tempSellList;

	/// <summary>
	/// The parent is refreshed before this object is destroyed, so its view reflects any items sold
	/// here.
	/// </summary>
	private void close()
	{
		this.parent.refreshItems();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Fills up to seven stat rows in fixed order: three base options, two random options, the set
	/// option, then the unique option. row is the next free row, and rows past it are blanked so
	/// that a previous item's stats do not linger.
	/// </summary>
	public void setOptionPanel(InvenAccessoryModel item)
	{
		// row advances only when an option is present, so missing options leave no gaps between
		// filled rows.
		int row = 0;
		StringBuilder stringBuilder = new StringBuilder();
		if (!string.IsNullOrEmpty(item.option_id1))
		{
			string optionId = item.option_id1;
			string key = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.option1_value);
			float bonus = 0f;
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].color = Color.white;
			this.stateLabelList[row].text = key;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
			}
			else
			{
				stringBuilder.Append(value);
			}
			// For a levelled item the increment follows the base value in coloured markup. If
			// changeStateValue returns 12.5 and 3 for a percent option, the text reads
			// "12.5[cffe14]+3.0%", with the sign added after the bonus.
			if (item.level > 0)
			{
				bonus = ServerData.changeStateValue(optionId, item.option1_inc_value);
				stringBuilder.Append("[cffe14]+");
				if (isPercent)
				{
					stringBuilder.Append($"{bonus:F1}");
				}
				else
				{
					stringBuilder.Append(bonus);
				}
			}
			if (isPercent)
			{
				stringBuilder.Append("%");
			}
			this.stateValueLabelList[row].color = Color.white;
			this.stateValueLabelList[row].text = stringBuilder.ToString();
			row++;
		}
		if (!string.IsNullOrEmpty(item.option_id2))
		{
			string optionId = item.option_id2;
			string key = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.option2_value);
			float bonus = 0f;
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].color = Color.white;
			this.stateLabelList[row].text = key;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
			}
			else
			{
				stringBuilder.Append(value);
			}
			if (item.level > 0)
			{
				bonus = ServerData.changeStateValue(optionId, item.option2_inc_value);
				stringBuilder.Append("[cffe14]+");
				if (isPercent)
				{
					stringBuilder.Append($"{bonus:F1}");
				}
				else
				{
					stringBuilder.Append(bonus);
				}
			}
			if (isPercent)
			{
				stringBuilder.Append("%");
			}
			this.stateValueLabelList[row].color = Color.white;
			this.stateValueLabelList[row].text = stringBuilder.ToString();
			row++;
		}
		if (!string.IsNullOrEmpty(item.option_id3))
		{
			string optionId = item.option_id3;
			string key = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.option3_value);
			float bonus = 0f;
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].color = Color.white;
			this.stateLabelList[row].text = key;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
			}
			else
			{
				stringBuilder.Append(value);
			}
			if (item.level > 0)
			{
				bonus = ServerData.changeStateValue(optionId, item.option3_inc_value);
				stringBuilder.Append("[cffe14]+");
				if (isPercent)
				{
					stringBuilder.Append($"{bonus:F1}");
				}
				else
				{
					stringBuilder.Append(bonus);
				}
			}
			if (isPercent)
			{
				stringBuilder.Append("%");
			}
			this.stateValueLabelList[row].color = Color.white;
			this.stateValueLabelList[row].text = stringBuilder.ToString();
			row++;
		}
		// Random options prefix this colour markup to the row name; the second random option also
		// prefixes it to the value text.
		string randomColor = "[A1DB00]";
		if (!string.IsNullOrEmpty(item.random_option1))
		{
			string optionId = item.random_option1;
			string stateName = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.random_option1_value);
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].text = randomColor + stateName;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
				stringBuilder.Append("%");
			}
			else
			{
				stringBuilder.Append(value);
			}
			this.stateValueLabelList[row].text = stringBuilder.ToString();
			row++;
		}
		if (!string.IsNullOrEmpty(item.random_option2))
		{
			string optionId = item.random_option2;
			string stateName = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.random_option2_value);
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].color = Color.white;
			this.stateLabelList[row].text = randomColor + stateName;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
				stringBuilder.Append("%");
			}
			else
			{
				stringBuilder.Append(value);
			}
			this.stateValueLabelList[row].color = Color.white;
			this.stateValueLabelList[row].text = randomColor + stringBuilder.ToString();
			row++;
		}
		// The set option is shown only when its id is present and at least one of the six unit id
		// fields is non-empty.
		if (!string.IsNullOrEmpty(item.s_option_id) && (!string.IsNullOrEmpty(item.s_unitid_1) || !string.IsNullOrEmpty(item.s_unitid_2) || !string.IsNullOrEmpty(item.s_unitid_3) || !string.IsNullOrEmpty(item.s_unitid_4) || !string.IsNullOrEmpty(item.s_unitid_5) || !string.IsNullOrEmpty(item.s_unitid_6)))
		{
			string optionId = item.s_option_id;
			string stateName = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.s_option_value);
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].color = Color.white;
			this.stateLabelList[row].text = "[FFF700FF]" + stateName;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
				stringBuilder.Append("%");
			}
			else
			{
				stringBuilder.Append(value);
			}
			this.stateValueLabelList[row].text = "[FFF700FF]" + stringBuilder.ToString();
			row++;
		}
		// The unique option is shown in red, and only when the flag equals exactly 1.
		if (item.unique_option_enable == 1)
		{
			string optionId = item.unique_option_id;
			string key = ServerData.changeStateName(optionId);
			float value = ServerData.changeStateValue(optionId, item.unique_option_value);
			bool isPercent = ServerData.statePercent(optionId);
			this.stateLabelList[row].color = Color.red;
			this.stateLabelList[row].text = key;
			stringBuilder = new StringBuilder();
			if (isPercent)
			{
				stringBuilder.Append($"{value:F1}");
				stringBuilder.Append("%");
			}
			else
			{
				stringBuilder.Append(value);
			}
			this.stateValueLabelList[row].color = Color.red;
			this.stateValueLabelList[row].text = stringBuilder.ToString();
			row++;
		}
		// Rows after the last filled one are cleared. Three options, for example, leave rows 3 to
		// 6 empty.
		if (row < this.stateLabelList.size)
		{
			for (int i = row; i < this.stateLabelList.size; i++)
			{
				this.stateLabelList[i].text = string.Empty;
				this.stateValueLabelList[i].text = string.Empty;
			}
		}
		this.optionPanel.SetActive(value: true);
		// The skill panel is shown only for a non-empty description. conditionLabel is set only
		// for invoke codes 1, 2, 11 and 14; any other code leaves its previous text.
		if (!string.IsNullOrEmpty(item.skillOptionDesc))
		{
			this.skillPanel.SetActive(value: true);
			this.skillSprite.spriteName = item.skillicon;
			if (item.skillOptionInvoke == 1)
			{
				this.conditionLabel.text = Lang.getString("CL02494", force: false);
			}
			else if (item.skillOptionInvoke == 2)
			{
				this.conditionLabel.text = Lang.getString("CL02495", force: false);
			}
			else if (item.skillOptionInvoke == 11)
			{
				this.conditionLabel.text = Lang.getString("CL02496", force: false);
			}
			else if (item.skillOptionInvoke == 14)
			{
				this.conditionLabel.text = Lang.getString("CL02497", force: false);
			}
			// The value and the success rate are scaled by 100 before formatting, so 0.15 becomes
			// "15"; the duration is passed unchanged.
			this.skillLabel.text = LangFormatString.buffFormatString(item.skillOptionDesc, new string[]
			{
				(item.skillOptionValue * 100f).ToString(),
				item.skillOptionDuration.ToString(),
				(item.skillOptionSuccessRate * 100f).ToString()
			});
		}
		else
		{
			this.skillPanel.SetActive(value: false);
		}
	}

	/// <summary>
	/// Hides the stat panel that setOptionPanel shows.
	/// </summary>
	[SkipRename]
	public void disableOptionPanel()
	{
		this.optionPanel.SetActive(value: false);
	}

	/// <summary>
	/// Stores the parent and the mode, then applies the tab highlight and builds the grid. Mode 1
	/// also replaces the labels of the three category tabs.
	/// </summary>
	public void init(UnitAcceAddDialog parent, int selltype = 0)
	{
		this.tempSellList = new List<long>();
		this.parent = parent;
		this.sellEquipType = selltype;
		if (this.sellEquipType == 1)
		{
			UILabel obj = this.weaponButtonLabel;
			obj.textThrow = string.Empty + Lang.getString("CL00341", force: false);
			UILabel obj2 = this.coatButtonLabel;
			obj2.textThrow = string.Empty + Lang.getString("CL00342", force: false);
			UILabel obj3 = this.assistantButtonLabel;
			obj3.textThrow = string.Empty + Lang.getString("CL00343", force: false);
		}
		this.changeButton(this.currentAccessoryType);
		this.refreshItems();
	}

	/// <summary>
	/// Adds the id to both lists, then recomputes the gold total and the special flag so the label
	/// and the confirmation rule match the new selection.
	/// </summary>
	public void addSellList(long serverid)
	{
		if (!this.sellList.Contains(serverid))
		{
			this.sellList.Add(serverid);
			this.tempSellList.Add(serverid);
			this.calculateGoldandSetLabel();
			this.checkSpeicalEquiment();
		}
	}

	/// <summary>
	/// Removal is driven by tempSellList, which holds plain longs. sellList is then rebuilt from it
	/// in the same order, and the total and flag are recomputed.
	/// </summary>
	public void subSellList(long serverid)
	{
		if (this.tempSellList.Contains(serverid))
		{
			this.tempSellList.Remove(serverid);
			this.sellList.Clear();
			for (int i = 0; i < this.tempSellList.Count; i++)
			{
				this.sellList.Add(this.tempSellList[i]);
			}
			this.calculateGoldandSetLabel();
			this.checkSpeicalEquiment();
		}
	}

	/// <summary>
	/// Each id is parsed back from its JSON token text to look up the inventory entry. Entries that
	/// are missing or not accessories add nothing. Prices of 100 and 250 show as 350, formatted by
	/// getNumberFormatComma.
	/// </summary>
	private void calculateGoldandSetLabel()
	{
		this.sellGold = 0;
		for (int i = 0; i < this.sellList.Count; i++)
		{
			InvenAccessoryModel invenAccessoryModel = ServerData.myInvenAcceHash[long.Parse(this.sellList[i].ToString())] as InvenAccessoryModel;
			if (invenAccessoryModel != null)
			{
				this.sellGold += invenAccessoryModel.price;
			}
		}
		this.sellGoldLabel.text = ServerData.getNumberFormatComma(this.sellGold);
	}

	/// <summary>
	/// Stops at the first item that has a level above 0 or a grade of 4 or more. The flag is
	/// cleared only when no selected item qualifies, including when the selection is empty.
	/// </summary>
	private void checkSpeicalEquiment()
	{
		for (int i = 0; i < this.sellList.Count; i++)
		{
			InvenAccessoryModel invenAccessoryModel = ServerData.myInvenAcceHash[long.Parse(this.sellList[i].ToString())] as InvenAccessoryModel;
			if (invenAccessoryModel != null && (invenAccessoryModel.level > 0 || invenAccessoryModel.grade >= 4))
			{
				this.isSpecial = true;
				return;
			}
		}
		this.isSpecial = false;
	}

	/// <summary>
	/// Reply handler named in sellExe's request. It removes the loading indicator, parses the reply
	/// as JSON and dispatches on its "command" field; unknown commands do nothing more.
	/// </summary>
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		string command;
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");
		switch (command)
		{
		default:
			return;
		case "sell":
			// Only a "success" result updates gold, the inventory and the selection; any other
			// result falls through to break with no change.
			if (result.Value<string>("result").Equals("success"))
			{
				ServerData.ServerLoadingDelete();
				ServerData.showToast(Lang.getString("CL01852", force: false));
				ServerData.gold = result.Value<long>("gold");
				ServerData.refreshGoldNCash();
				if (ServerData.dialogPanel != null)
				{
					UnitDialog componentInChildren = ServerData.dialogPanel.GetComponentInChildren<UnitDialog>();
					if (componentInChildren != null)
					{
						componentInChildren.goldReset();
					}
				}
				// Insertion sort by descending grade: each incoming item goes before the first
				// kept entry with a lower grade, so equal grades keep server order. Grades 3, 5,
				// 3, 5 give [3], then [5,3], then [5,3,3], then [5,5,3,3].
				JArray value = result.Value<JArray>("accList");
				JArray jArray = new JArray();
				for (int i = 0; i < value.Count; i++)
				{
					int insertIndex = 0;
					foreach (JToken item in jArray)
					{
						if (item.Value<int>("grade") < value[i].Value<int>("grade"))
						{
							break;
						}
						insertIndex++;
					}
					jArray.Insert(insertIndex, value[i]);
				}
				// The hash is replaced outright, so only accessories present in accList remain in
				// the client inventory.
				ServerData.myInvenAcceHash = new Hashtable();
				for (int j = 0; j < jArray.Count; j++)
				{
					InvenAccessoryModel invenAccessoryModel = new InvenAccessoryModel(jArray[j]);
					ServerData.myInvenAcceHash.Add(invenAccessoryModel.serverid, invenAccessoryModel);
				}
				this.refreshItems();
				if (ServerData.isTapjoyOn)
				{
					JToken value2 = result.Value<JToken>("tapjoygolddata");
					string eventName = "장비 판매";
					string eventImg = TapjoyUnityManager.getGoldParameter(value2);
					TapjoyUnityManager.trackEvent("Currency", "골드", eventName, eventImg, 0L);
				}
				// The selection is cleared after the grid has been rebuilt, and the scroll view
				// returns to its start because the item list has changed.
				this.sellList = new JArray();
				this.tempSellList.Clear();
				this.sellGold = 0;
				this.sellGoldLabel.text = "0";
				this.parent.setSlotLabel();
				this.scroll.ResetPosition();
			}
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"));
			break;
		case "error":
			ServerData.showToast(result.Value<string>("msg"));
			break;
		}
	}

	/// <summary>
	/// With a special item selected, the sale goes through ConfirmDialog, which gets this object
	/// and the name "sellExe"; otherwise the request is sent at once. An empty selection only shows
	/// a toast.
	/// </summary>
	private void sellClicked()
	{
		if (this.sellList.Count > 0)
		{
			if (this.isSpecial)
			{
				ServerData.ConfirmDialog(base.gameObject, "sellExe", Lang.getString("CL01853", force: false));
			}
			else
			{
				this.sellExe();
			}
		}
		else
		{
			ServerData.showToast(Lang.getString("CL01851", force: false));
		}
	}

	/// <summary>
	/// Shows the loading indicator and posts the sell command with the session fields. sellList
	/// goes in as JSON text inside the JSON body, and the reply is routed to ServerConnect by name.
	/// </summary>
	private void sellExe()
	{
		ServerData.ServerLoading();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("sellList", this.sellList.ToString());
		hashtable.Add("command", "sell");
		string body = JsonWriter.Serialize(hashtable);
		HttpRequest www = new HttpRequest(HttpUrlFactory.ACCESSORY, base.gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}

	/// <summary>
	/// Takes the tab from currentAccessoryType. In mode 0 codes 4, 5 and 6 become 1, 2 and 3; in
	/// mode 1 they stay as they are. Each button matches both forms, so the highlight works in
	/// either mode. The selected tab gets "SubTap2" and a white label, and the others get "SubTap1"
	/// and grey at two thirds.
	/// </summary>
	private void changeButton(int accessoryType)
	{
		int tab = this.currentAccessoryType;
		if (this.sellEquipType == 0 && tab != 0)
		{
			tab -= 3;
		}
		this.allButtonSprite.spriteName = ((tab == 0) ? "SubTap2" : "SubTap1");
		this.allButtonLabel.color = ((tab == 0) ? new Color(1f, 1f, 1f, 1f) : new Color(2f / 3f, 2f / 3f, 2f / 3f, 1f));
		this.weaponButtonSprite.spriteName = ((tab == 4 || tab == 1) ? "SubTap2" : "SubTap1");
		this.weaponButtonLabel.color = ((tab == 4 || tab == 1) ? new Color(1f, 1f, 1f, 1f) : new Color(2f / 3f, 2f / 3f, 2f / 3f, 1f));
		this.coatButtonSprite.spriteName = ((tab == 5 || tab == 2) ? "SubTap2" : "SubTap1");
		this.coatButtonLabel.color = ((tab == 5 || tab == 2) ? new Color(1f, 1f, 1f, 1f) : new Color(2f / 3f, 2f / 3f, 2f / 3f, 1f));
		this.assistantButtonSprite.spriteName = ((tab == 6 || tab == 3) ? "SubTap2" : "SubTap1");
		this.assistantButtonLabel.color = ((tab == 6 || tab == 3) ? new Color(1f, 1f, 1f, 1f) : new Color(2f / 3f, 2f / 3f, 2f / 3f, 1f));
	}

	/// <summary>
	/// Clears the selection and resets the gold label, so items chosen under one tab are not sold
	/// after switching to another.
	/// </summary>
	private void sellListReset()
	{
		this.sellList = new JArray();
		this.sellGold = 0;
		this.tempSellList.Clear();
		this.sellGoldLabel.text = ServerData.getNumberFormatComma(this.sellGold);
	}

	/// <summary>
	/// Each tab handler sets its code, then updates the highlight, rebuilds the grid and clears the
	/// selection, in that order.
	/// </summary>
	private void allClicked()
	{
		this.currentAccessoryType = 0;
		this.changeButton(this.currentAccessoryType);
		this.refreshItems();
		this.sellListReset();
	}

	private void weaponClicked()
	{
		this.currentAccessoryType = 4;
		this.changeButton(this.currentAccessoryType);
		this.refreshItems();
		this.sellListReset();
	}

	private void coatClicked()
	{
		this.currentAccessoryType = 5;
		this.changeButton(this.currentAccessoryType);
		this.refreshItems();
		this.sellListReset();
	}

	private void assistantClicked()
	{
		this.currentAccessoryType = 6;
		this.changeButton(this.currentAccessoryType);
		this.refreshItems();
		this.sellListReset();
	}

	/// <summary>
	/// Rebuilds the grid from unequipped accessories, those whose equip_id is 0. In mode 1, codes
	/// 4, 5 and 6 map to item types 1, 2 and 3; in mode 0 the code is compared as it stands. A
	/// matching, unlocked item is listed. Under the all tab, mode 1 lists unlocked items of type 3
	/// or below, and mode 0 lists every unequipped item.
	/// </summary>
	public void refreshItems()
	{
		ServerData.deleteItem(this.gridObject);
		BetterList<InvenAccessoryModel> betterList = new BetterList<InvenAccessoryModel>();
		int itemType = this.currentAccessoryType;
		if (this.sellEquipType == 1 && itemType != 0)
		{
			itemType -= 3;
		}
		foreach (InvenAccessoryModel value in ServerData.myInvenAcceHash.Values)
		{
			if (value.equip_id == 0L)
			{
				if (value.type == itemType && !value.itemLock)
				{
					betterList.Add(value);
				}
				else if (itemType == 0)
				{
					if (this.sellEquipType == 1)
					{
						if (value.type <= 3 && !value.itemLock)
						{
							betterList.Add(value);
						}
					}
					else if (this.sellEquipType == 0)
					{
						betterList.Add(value);
					}
					else if (value.type > 3 && !value.itemLock)
					{
						betterList.Add(value);
					}
				}
			}
		}
		// Selection sort: each pass swaps in the highest grade left, breaking ties by higher
		// level. Grade and level pairs (3,1), (4,0) and (3,2) become (4,0), (3,2), (3,1).
		int maxIndex = 0;
		for (int i = 0; i < betterList.size; i++)
		{
			InvenAccessoryModel invenAccessoryModel = betterList[i];
			maxIndex = i;
			for (int j = i + 1; j < betterList.size; j++)
			{
				if (invenAccessoryModel.grade < betterList[j].grade)
				{
					invenAccessoryModel = betterList[j];
					maxIndex = j;
				}
				else if (invenAccessoryModel.grade == betterList[j].grade && invenAccessoryModel.level < betterList[j].level)
				{
					invenAccessoryModel = betterList[j];
					maxIndex = j;
				}
			}
			if (maxIndex != i)
			{
				betterList[maxIndex] = betterList[i];
				betterList[i] = invenAccessoryModel;
			}
		}
		// One button is created for each unlocked item; any locked item that passed the filter
		// above is skipped here.
		GameObject original = ResourceFactory.Load("prefabs/UnitDialog/UnitAccSellButton") as GameObject;
		foreach (InvenAccessoryModel item in betterList)
		{
			if (!item.itemLock)
			{
				GameObject gameObject = NGUITools.AddChild(this.gridObject, original);
				gameObject.GetComponent<UnitAccSellButton>().init(this, item);
			}
		}
		// Lays out the new children after they are all added.
		this.grid.Reposition();
	}

	/// <summary>
	/// Looks up every widget by its hierarchy path; a missing node makes the lookup chain throw
	/// here. The seven State rows found here set how many stat rows setOptionPanel can fill.
	/// </summary>
	private void Awake()
	{
		this.containerTran = base.transform.FindChild("container");
		this.gridPanel = this.containerTran.FindChild("gridPanel").GetComponent<UIPanel>();
		this.gridObject = this.gridPanel.transform.FindChild("grid").gameObject;
		this.grid = this.gridObject.GetComponent<UIGrid>();
		this.scroll = this.containerTran.FindChild("gridPanel").GetComponent<UIScrollView>();
		Transform transform = this.containerTran.FindChild("buttonPanel");
		this.allButtonSprite = transform.FindChild("AllButton").GetComponentInChildren<UISprite>();
		this.allButtonLabel = transform.FindChild("AllButton").GetComponentInChildren<UILabel>();
		this.weaponButtonSprite = transform.FindChild("WeaponButton").GetComponentInChildren<UISprite>();
		this.weaponButtonLabel = transform.FindChild("WeaponButton").GetComponentInChildren<UILabel>();
		this.coatButtonSprite = transform.FindChild("CoatButton").GetComponentInChildren<UISprite>();
		this.coatButtonLabel = transform.FindChild("CoatButton").GetComponentInChildren<UILabel>();
		this.assistantButtonSprite = transform.FindChild("AssistantButton").GetComponentInChildren<UISprite>();
		this.assistantButtonLabel = transform.FindChild("AssistantButton").GetComponentInChildren<UILabel>();
		this.sellGoldLabel = this.containerTran.FindChild("sellInfoPanel").FindChild("GoldLabel").GetComponent<UILabel>();
		this.sellGoldLabel.text = this.sellGold.ToString();
		this.optionPanel = base.transform.FindChild("container/OptionPanel").gameObject;
		this.stateLabelList = new BetterList<UILabel>();
		this.stateValueLabelList = new BetterList<UILabel>();
		Transform transform2 = this.optionPanel.transform.FindChild("State");
		this.stateLabelList.Add(transform2.FindChild("State1").GetComponent<UILabel>());
		this.stateLabelList.Add(transform2.FindChild("State2").GetComponent<UILabel>());
		this.stateLabelList.Add(transform2.FindChild("State3").GetComponent<UILabel>());
		this.stateLabelList.Add(transform2.FindChild("State4").GetComponent<UILabel>());
		this.stateLabelList.Add(transform2.FindChild("State5").GetComponent<UILabel>());
		this.stateLabelList.Add(transform2.FindChild("State6").GetComponent<UILabel>());
		this.stateLabelList.Add(transform2.FindChild("State7").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State1Value").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State2Value").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State3Value").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State4Value").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State5Value").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State6Value").GetComponent<UILabel>());
		this.stateValueLabelList.Add(transform2.FindChild("State7Value").GetComponent<UILabel>());
		this.skillPanel = base.transform.FindChild("container/OptionPanel/SkillPanel").gameObject;
		this.skillSprite = base.transform.FindChild("container/OptionPanel/SkillPanel/SkillSprite").GetComponent<UISprite>();
		this.skillLabel = base.transform.FindChild("container/OptionPanel/SkillPanel/SpecialOptionLabel").GetComponent<UILabel>();
		this.conditionLabel = base.transform.FindChild("container/OptionPanel/SkillPanel/ConditionLabel").GetComponent<UILabel>();
	}
}
