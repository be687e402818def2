/*
 * Shows one slot of a special summon board and lets the player open it. init reads the slot's JSON
 * token and the parent dialog's daily count. For an opened slot it shows either the Unit or the
 * Item sub-object and fills its sprites from the item id and item type. open does nothing for an
 * opened slot apart from logging, and otherwise spawns one of two popups depending on the count
 * taken at init. OpenStart passes the slot index and an optional selection to the parent's
 * requestOpen.
 */
using UnityEngine;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mathfx;
using UnityEngine.UI;
using EVNEREN;

public class SpecialSummonItemButton : MonoBehaviour {

	/// <summary>
	/// Unit and Item are alternative displays, and each branch in init turns on exactly one of
	/// them.
	/// </summary>
	GameObject unitObj;
	GameObject itemObj;
	GameObject baseObj;
	int num;
	public SpecialSummonDialog parent;
	UISprite unitSprite;
	UISprite outLine;
	UISprite unitBg;
	UISprite starSprite;
	UISprite typeSprite;
	UISprite itemSprite;
	UISprite itemOutLine;
	UISprite itemStarSprite;
	UISprite itemBGSprite;

	JToken myToken;

	bool isOpen;
	bool isRuby;
	bool isAnother;
	/// <summary>
	/// Copy of parent.todaycount taken in init and not refreshed afterwards, so open uses the value
	/// from when the slot was set up.
	/// </summary>
	int nowcount;
	
	void Awake()
	{
		unitObj = transform.FindChild("Unit").gameObject;
		itemObj = transform.FindChild("Item").gameObject;
		unitSprite = transform.FindChild("Unit/unitSprite").GetComponent<UISprite>();
		outLine = transform.FindChild("Unit/outline").GetComponent<UISprite>();
		unitBg = transform.FindChild("Unit/unitBG").GetComponent<UISprite>();
		starSprite = transform.FindChild("Unit/starSprite").GetComponent<UISprite>();
		typeSprite = transform.FindChild("Unit/typeSprite").GetComponent<UISprite>();
		itemSprite = transform.FindChild("Item/itemSprite").GetComponent<UISprite>();
		itemOutLine = transform.FindChild("Item/outline").GetComponent<UISprite>();
		itemStarSprite = transform.FindChild("Item/starSprite").GetComponent<UISprite>();
		itemBGSprite = transform.FindChild("Item/itemBG").GetComponent<UISprite>();
	}
	
	public void init(SpecialSummonDialog spParent, JToken token)
	{
		myToken = token;
		num = myToken.Value<int>("idx");
		parent = spParent;
		isOpen = token.Value<bool>("isopen");
		nowcount = spParent.todaycount;

		if(isOpen)
		{
			string itemId = token.Value<string>("itemid");

			string itemType = token.Value<string>("itemtype");

			// Grade is the id's last character read as a digit, e.g. an id ending in 4 gives 4.
			// Types containing MAKING keep 0, and for other types int.Parse throws if that
			// character is not a digit.
			int itemgrade = 0;		

			if(!itemType.Contains("MAKING"))
				itemgrade = int.Parse(itemId.Substring(itemId.Length-1,1));

			// Branches are tested in order, so the id prefix checks (C or L for units, E for
			// items) win over the colour-name and item-type checks below.
			if(itemId.StartsWith("C")||itemId.StartsWith("L"))
			{
				unitObj.SetActive(true);
				itemObj.SetActive(false);
			
				UnitBaseStatModel unitStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[itemId];
				string heroItemID = unitStat.prefabs;
				unitSprite.atlas = ServerData.changeStringToAtlas(heroItemID);
				unitSprite.spriteName = heroItemID;	
				// Joins the unit's max grade with this slot's grade, e.g. maxGrade 6 and grade 4
				// give "6Star4".
				starSprite.spriteName = unitStat.maxGrade + "Star"+ itemgrade;

				outLine.spriteName = "unitcard" + itemgrade;
				unitBg.spriteName = "UnitBG";
				typeSprite.spriteName =unitStat.type;
			}else if(itemId.StartsWith("E"))
			{
				unitObj.SetActive(false);
				itemObj.SetActive(true);
				itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
				itemSprite.spriteName = itemId;	
				itemStarSprite.enabled = false;
			}else if(itemId.Contains("RED") || itemId.Contains("BLUE") || itemId.Contains("YELLOW") || itemId.Contains("SPECIAL"))
			{
				unitObj.SetActive(false);
				itemObj.SetActive(true);
				itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
				itemSprite.spriteName = itemId;	
				itemBGSprite.atlas = ServerData.changeStringToAtlas(itemId);
				
				string[] type = itemId.Split('_');
				// Grade is the first character of the third underscore-separated part of the id,
				// e.g. "A_B_3x" gives 3, and it picks the background sprite.
				int grade = int.Parse(type[2][0].ToString());
				
				itemBGSprite.spriteName = "grade" + grade;
				
				itemStarSprite.gameObject.SetActive(false);
			}else if(itemType.Contains("GOLD_BOX"))
			{
				unitObj.SetActive(false);
				itemObj.SetActive(true);
				itemSprite.atlas = ServerData.changeStringToAtlas("gold");
				itemSprite.spriteName = "GOLD";	
				itemStarSprite.gameObject.SetActive(false);
			}else if(itemType.Contains("STAMINA_BOX"))
			{
				unitObj.SetActive(false);
				itemObj.SetActive(true);
				itemSprite.atlas = ServerData.changeStringToAtlas("POSION_EN");
				itemSprite.spriteName = "POSION_EN";	
				itemStarSprite.gameObject.SetActive(false);
			}else{
				unitObj.SetActive(false);
				itemObj.SetActive(true);
				itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
				itemSprite.spriteName = itemId;	
				itemOutLine.spriteName = ServerData.getItemGradeFrame(itemId);
				itemStarSprite.spriteName = "Star" + itemgrade;
			}
		}

	}
	
	/// <summary>
	/// For an unopened slot whose nowcount is 3, spawns the selection popup under the dialog panel.
	/// For any other count it spawns the normal popup under the PopUp object and passes it
	/// nowcount.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void open()
	{
		if(!isOpen)
		{
			if(nowcount == 3)
			{
				GameObject part1 = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonSelectPopup") as GameObject);
				part1.GetComponent<specialSummonSelectPopupManager>().init(this);
			}
			else
			{
				GameObject part1 = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonPopup") as GameObject);
				part1.GetComponent<specialSummonPopupManager>().init_open(this,nowcount);
			}
		}

		CCLog.Log("my num is : " + num);
	}
	
	/// <summary>
	/// selectellan defaults to 0, so a call without a selection sends 0 together with this slot's
	/// idx.
	/// </summary>
	public void OpenStart(int selectellan = 0)
	{
		parent.requestOpen(num,selectellan);
	}
}
