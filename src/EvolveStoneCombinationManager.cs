/*
 * Runs the stone combination screen: Awake caches UI nodes and requests the inventory, and
 * ServerConnect handles each reply by its command field. Load and create replies both rebuild
 * ServerData.myInvenHash from the returned list, then setItme refreshes the counts and clamps the
 * create count, and setLabel shows count and cost. The create count is allowed only while ten
 * times it does not exceed the E3000 count. canClickedCombination blocks repeat requests from
 * sending until a create reply's animation ends or a notice arrives.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using EVNEREN;

public class EvolveStoneCombinationManager : MonoBehaviour {

	InvenItemInfo parent;

	GameObject select1;
	GameObject select2;
	GameObject select3;
	GameObject select4;
	GameObject select5;

	UILabel countLabel1;
	UILabel countLabel2;
	UILabel countLabel3;
	UILabel countLabel4;
	UILabel countLabel5;

	GameObject selectObj;
	UISprite selectSprite;

	UILabel createCountLabel;
	UILabel costLabel;

	UISlider stuffBar;
	UILabel stuffLabel;

	GameObject completeEffect1;
	GameObject completeEffect2;

	GameObject combinationButtonDisable;

	/// <summary>
	/// Price per unit from the load reply; the shown cost is currentCreateCount times this.
	/// </summary>
	int makePrice;
	string currentItemid;
	/// <summary>
	/// Count of E3000 in the inventory, 0 when absent; set only by setItme.
	/// </summary>
	int stuffCount;
	int currentCreateCount = 1;
	
	/// <summary>
	/// Cleared when a create request is sent; set again in Awake, after the create reply's
	/// animation, or on a notice reply.
	/// </summary>
	bool canClickedCombination;
	
	public void init(InvenItemInfo parent)
	{
		this.parent = parent;
	}

	void Awake()
	{
		canClickedCombination = true;

		select1 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton1").FindChild("SelectPanel").gameObject;
		select2 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton2").FindChild("SelectPanel").gameObject;
		select3 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton3").FindChild("SelectPanel").gameObject;
		select4 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton4").FindChild("SelectPanel").gameObject;
		select5 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton5").FindChild("SelectPanel").gameObject;

		countLabel1 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton1").FindChild("ItemPanel").FindChild("countLabel").GetComponent<UILabel>();
		countLabel2 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton2").FindChild("ItemPanel").FindChild("countLabel").GetComponent<UILabel>();
		countLabel3 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton3").FindChild("ItemPanel").FindChild("countLabel").GetComponent<UILabel>();
		countLabel4 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton4").FindChild("ItemPanel").FindChild("countLabel").GetComponent<UILabel>();
		countLabel5 = transform.FindChild("stoneItemPanel").FindChild("stoneItemButton5").FindChild("ItemPanel").FindChild("countLabel").GetComponent<UILabel>();

		stuffBar = transform.FindChild("combinationPanel").FindChild("BeforeItem").FindChild("ProgressBar").GetComponent<UISlider>();
		stuffLabel = stuffBar.transform.FindChild("AmountLabel").GetComponent<UILabel>();

		selectObj = transform.FindChild("combinationPanel").FindChild("AfterItem").gameObject;
		selectSprite = transform.FindChild("combinationPanel").FindChild("AfterItem").FindChild("ItemSprite").GetComponent<UISprite>();

		createCountLabel = transform.FindChild("combinationPanel").FindChild("LabelPanel").FindChild("countLabel").GetComponent<UILabel>();
		costLabel = transform.FindChild("combinationPanel").FindChild("LabelPanel").FindChild("costLabel").GetComponent<UILabel>();

		completeEffect1 = transform.FindChild("combinationPanel").FindChild("BeforeItem").FindChild("CompleteEffect").gameObject;
		completeEffect2 = transform.FindChild("combinationPanel").FindChild("AfterItem").FindChild("CompleteEffect").gameObject;
		combinationButtonDisable = transform.FindChild("ButtonPanel").FindChild("CombinationButton").FindChild("DisableSprite").gameObject;
		// getInfo runs last, after every reference is cached, because its reply handler writes to
		// them.
		getInfo();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text)
	{
		// The loading indicator shown by getInfo or combinationClicked is removed before any reply
		// is parsed.
		ServerData.ServerLoadingDelete();
		
		string command;
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");

		switch(command)
		{
		case "load_upgrade_stone":
		{
			makePrice = result.Value<int>("makePrice");
			JArray itemList = result.Value<JArray>("itemlist");
			// The inventory table is replaced whole, so items missing from the reply disappear;
			// entries without an itemid are skipped, and Hashtable.Add throws on a duplicate
			// itemid.
			ServerData.myInvenHash = new Hashtable();
			for (int i=0; i < itemList.Count; i++)
			{
				if(itemList[i].Value<string>("itemid") != null)
				{
					InvenItemModel invenModel = new InvenItemModel(itemList[i]);
					ServerData.myInvenHash.Add(invenModel.itemid, invenModel);
				}
			}
			
			setItme();
			setLabel();
			// Selecting slot 1 sets currentItemid to E3001 and shows its sprite.
			setSelect(1);
			break;
		}
		case "create_upgrade_stone":
		{
			// The new inventory is applied inside the coroutine, so counts update about two
			// seconds after the reply arrives.
			StartCoroutine(delayShow(result));
			if(ServerData.isTapjoyOn)
			{
				string countryName = null;
				// An id outside E3001 to E3005 leaves countryName null, and the concatenation
				// below then appends nothing.
				switch(currentItemid)
				{	
				case "E3001":
					countryName = "돌격";
					break;
				case "E3002":
					countryName = "방어";
					break;
				case "E3003":
					countryName = "마법";
					break;
				case "E3004":
					countryName = "사격";
					break;
				case "E3005":
					countryName = "지원";
					break;
				}

				JToken jtoken = result.Value<JToken>("tapjoygolddata");
				string gold_buyChannelType = "승급석조합_" + countryName;
				string gold_buyId = TapjoyUnityManager.getGoldParameter(jtoken);
				TapjoyUnityManager.trackEvent("Currency", "골드", gold_buyChannelType, gold_buyId, 0);

			}
			break;
		}
		case "notice":
		{
			ServerData.showToast(Lang.getString(result.Value<string>("msg"), false), false);
			// A notice re-enables combination so another request can be sent.
			canClickedCombination = true;
			break;
		}
		}
	}

	/// <summary>
	/// Plays the first effect, the second animation one second later, then after another second
	/// hides both and applies the reply; the button stays locked throughout.
	/// </summary>
	IEnumerator delayShow(JToken result)
	{
		completeEffect1.SetActive(true);

		yield return new WaitForSeconds(1f);

		completeEffect2.SetActive(true);
		completeEffect2.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "animation3", false);
		
		yield return new WaitForSeconds(1f);

		completeEffect1.SetActive(false);
		completeEffect2.SetActive(false);

		JArray itemList = result.Value<JArray>("itemlist");
		ServerData.myInvenHash = new Hashtable();
		for (int i=0; i < itemList.Count; i++)
		{
			if(itemList[i].Value<string>("itemid") != null)
			{
				InvenItemModel invenModel = new InvenItemModel(itemList[i]);
				ServerData.myInvenHash.Add(invenModel.itemid, invenModel);
				
			}
		}
		
		setItme();
		setLabel();
		
		canClickedCombination = true;

		// parent is set only through init; it receives the same raw item list.
		parent.itemParent.setItem(itemList);
		ServerData.showToast(Lang.getString("CL01763", false), false);
	}

	/// <summary>
	/// Writes each of the five stone counts as "x" plus its count, or "x0" when the id is absent,
	/// then reads E3000 to set the bar, label and button state.
	/// </summary>
	void setItme()
	{
		selectObj.SetActive(!string.IsNullOrEmpty(currentItemid));

		int itemCount = 0;
		
		if(ServerData.myInvenHash["E3001"]!=null)
		{
			itemCount += (ServerData.myInvenHash["E3001"] as InvenItemModel).count;
			countLabel1.text = "x"+itemCount;
		}
		else
		{
			countLabel1.text = "x0";
		}
		
		itemCount = 0;
		
		if(ServerData.myInvenHash["E3002"]!=null)
		{
			itemCount += (ServerData.myInvenHash["E3002"] as InvenItemModel).count;
			countLabel2.text = "x"+itemCount;
		}
		else
		{
			countLabel2.text = "x0";
		}
		
		itemCount = 0;
		
		if(ServerData.myInvenHash["E3003"]!=null)
		{
			itemCount += (ServerData.myInvenHash["E3003"] as InvenItemModel).count;
			countLabel3.text = "x"+itemCount;
		}
		else
		{
			countLabel3.text = "x0";
		}
		
		itemCount = 0;
		
		if(ServerData.myInvenHash["E3004"]!=null)
		{
			itemCount += (ServerData.myInvenHash["E3004"] as InvenItemModel).count;
			countLabel4.text = "x"+itemCount;
		}
		else
		{
			countLabel4.text = "x0";
		}
		
		itemCount = 0;
		
		if(ServerData.myInvenHash["E3005"]!=null)
		{
			itemCount += (ServerData.myInvenHash["E3005"] as InvenItemModel).count;
			countLabel5.text = "x"+itemCount;
		}
		else
		{
			countLabel5.text = "x0";
		}

		stuffCount = 0;

		if(ServerData.myInvenHash["E3000"]!=null)
		{
			stuffCount = (ServerData.myInvenHash["E3000"] as InvenItemModel).count;

			// Integer division clamps the count: with 25 stuff and a count of 3, 25/10 = 2, so it
			// drops to 2; with 7 stuff it drops to 0.
			if(currentCreateCount > stuffCount/10)	currentCreateCount = stuffCount/10;
			// After the clamp, the button is disabled when fewer than ten are held or the count
			// has fallen below 1.
			if(stuffCount < 10 || currentCreateCount*10 > stuffCount || currentCreateCount < 1)
			{
				combinationButtonDisable.SetActive(true);
			}
			else
			{
				combinationButtonDisable.SetActive(false);
			}

			stuffLabel.text = stuffCount+"/10";
			// The bar is stuffCount over ten, so 5 gives 0.5.
			if(stuffCount > 0)
				stuffBar.value = stuffCount / 10f;
			else
				stuffBar.value = 0f;
		}
		else
		{
			// Without an E3000 entry stuffCount is 0, so the count is clamped to 0.
			if(currentCreateCount > stuffCount/10)	currentCreateCount = stuffCount/10;
			stuffLabel.text = stuffCount+"/10";
			stuffBar.value = 0f;
			combinationButtonDisable.SetActive(true);
		}
	}

	/// <summary>
	/// Cost is count times makePrice, e.g. 2 and 500 show a cost of 1000.
	/// </summary>
	void setLabel()
	{
		createCountLabel.text = ServerData.getNumberFormatComma(currentCreateCount);
		costLabel.text = ServerData.getNumberFormatComma(currentCreateCount*makePrice);
	}

	/// <summary>
	/// Highlights only slot num and builds the id as "E300" plus num, so 3 gives E3003, which is
	/// also the sprite name.
	/// </summary>
	void setSelect(int num)
	{
		selectObj.SetActive(true);
		select1.SetActive(num==1);
		select2.SetActive(num==2);
		select3.SetActive(num==3);
		select4.SetActive(num==4);
		select5.SetActive(num==5);
		currentItemid = "E300"+num;
		selectSprite.spriteName = currentItemid;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void plus()
	{
		// Raises the count only while ten times the new value fits: with 25 stuff, going from 2 to
		// 3 is refused because 30 exceeds 25.
		if((currentCreateCount+1)*10 <= stuffCount)
		{
			currentCreateCount += 1;
			setLabel();
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void minus()
	{
		// Never lowers the count below 1.
		if(currentCreateCount>1)
		{
			currentCreateCount -= 1;
			setLabel();
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectClicked1()
	{
		setSelect(1);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectClicked2()
	{
		setSelect(2);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectClicked3()
	{
		setSelect(3);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectClicked4()
	{
		setSelect(4);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectClicked5()
	{
		setSelect(5);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void getInfo()
	{
		// The reply is delivered by method name to ServerConnect on this object.
		ServerData.ServerLoading();
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("command", "load_upgrade_stone");
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		HTTPREQUEST.HttpRequest httpReq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ITEM, gameObject, json, HTTPREQUEST.CONNECTION_TYPE.ITEM, HTTPREQUEST.CONNECTION_RETURN_METHOD.GET_STRING, "ServerConnect");
		StartCoroutine( httpReq.send() );
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void combinationClicked()
	{
		// Sends only when no request is pending and the count lies between 1 and stuffCount/10;
		// the flag is cleared first, so repeat clicks do nothing.
		if(canClickedCombination && currentCreateCount*10 <= stuffCount && currentCreateCount>0)
		{
			canClickedCombination = false;

			ServerData.ServerLoading();
			Hashtable hash = new Hashtable();
			hash.Add("lang", ServerData.lang);
			hash.Add("svr", ServerData.svr);
			hash.Add("platform", ServerData.platform);
			hash.Add("uid", ServerData.uid);
			hash.Add("createItemid", currentItemid);
			hash.Add("createCount", currentCreateCount);
			hash.Add("command", "create_upgrade_stone");
			string json = JsonFx.Json.JsonWriter.Serialize(hash);
			HTTPREQUEST.HttpRequest httpReq = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ITEM, gameObject, json, HTTPREQUEST.CONNECTION_TYPE.ITEM, HTTPREQUEST.CONNECTION_RETURN_METHOD.GET_STRING, "ServerConnect");
			StartCoroutine( httpReq.send() );
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		ServerData.viewmap();
		Destroy(gameObject);
	}
}
