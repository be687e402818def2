/*
 * Loads the shop's recommend tab from the server and rebuilds its contents from the reply.
 * requestSummonLoad posts a "recommendload" command with the player's identity fields, shows the
 * loading overlay and names ServerConnect as the handler for the reply. ServerConnect branches on
 * the reply's "command": a "recommendload" reply sets the mileage bar, the tier overlays and the
 * slot counts, then fills gridObj with costume, premium and summon buttons. A "mileage_reward"
 * reply shows a toast and requests the whole tab again. init stores shopParent before the first
 * request, because the buttons built from the reply are handed shopParent.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using EVNEREN;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;


/* ShopRecommendPanel */
public class ShopRecommendPanel : ShopSummonPanel
{
	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		string command;
		
		// The whole reply is parsed as one JToken. A command that matches no case does nothing,
		// and the loading overlay is not removed for it.
		JToken json = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
		command = json.Value<string>("command");
		
		switch(command) {
		case "recommendload" :
			// Removes the loading overlay that requestSummonLoad put up.
			ServerData.ServerLoadingDelete();
			maxUnitCount = json.Value<int>("maxUnitCount");
			currentUnitCount = json.Value<int>("currentUnitCount");
			ServerData.accessoryMaxInven = ServerData.accessoryMaxInven = json.Value<int>("maxacceslot");
			ServerData.accessoryMaxPage = json.Value<int>("maxpage");
			currentAcceCount = json.Value<int>("currentaccecount");
			// 마일리지
			mileage = json.Value<int>("mileage");
			maxMileage = json.Value<int>("maxMileage");
			needMileageC = json.Value<int>("needMileageC");
			needMileageB = json.Value<int>("needMileageB");
			needMileageA = json.Value<int>("needMileageA");
			needMileageS = json.Value<int>("needMileageS");
			itemidC = json.Value<string>("itemidC");
			itemidB = json.Value<string>("itemidB");
			itemidA = json.Value<string>("itemidA");
			itemidS = json.Value<string>("itemidS");
			// The cast to float keeps the fraction: mileage 30 with maxMileage 120 gives a bar
			// value of 0.25, where integer division would give 0.
			mileageBar.value = mileage / (float)maxMileage;
			// Each of the four tiers shows either its disable overlay or its effect, never both.
			// With mileage 50, needMileageC 30 and needMileageB 60, tier 1 shows its effect and
			// tier 2 shows its overlay.
			mileageDisable1.SetActive(mileage < needMileageC);
			mileageDisable2.SetActive(mileage < needMileageB);
			mileageDisable3.SetActive(mileage < needMileageA);
			mileageDisable4.SetActive(mileage < needMileageS);
			mileageEffect1.SetActive(mileage >= needMileageC);
			mileageEffect2.SetActive(mileage >= needMileageB);
			mileageEffect3.SetActive(mileage >= needMileageA);
			mileageEffect4.SetActive(mileage >= needMileageS);
			mileagePointLabel.text = "" + mileage;
			mileage1Label.text = json.Value<string>("mileagemax1");
			mileage2Label.text = json.Value<string>("mileagemax2");
			mileage3Label.text = json.Value<string>("mileagemax3");
			mileage4Label.text = json.Value<string>("mileagemax4");
			// The reward overlay follows the lowest tier, so it is shown only while mileage is
			// below needMileageC.
			rewardDisable.SetActive(mileageDisable1.activeSelf);
			
			// Runs before any button is added, so the grid is rebuilt from this reply's lists in
			// order: costumes, then premium goods, then summon entries.
			ServerData.deleteItem(gridObj);

			JArray costumeList = json.Value<JArray>("costumelist");
			if(costumeList != null) {
				for(int i = 0; i < costumeList.Count; i++) {
					JToken list = costumeList.GetItem(i);
					if(list != null) {
						// Only costume entries whose isopen is 1 get a button; entries with any
						// other value are skipped.
						int isopen = list.Value<int>("isopen");
						if (isopen == 1)
						{
							GameObject costumeButton = ResourceFactory.Load("prefabs/ShopDialog/ShopCostumeItemButton") as GameObject;
							GameObject tempCostume = NGUITools.AddChild(gridObj, costumeButton);
							ShopCostumeItemButton costumeItem = tempCostume.GetComponent<ShopCostumeItemButton>();
							costumeItem.init(shopParent, list);
							tempCostume.transform.localScale = new Vector3(1,1,1);
						}
					}
				}
			}
			
			// Unlike costumelist, premiumlist is not null-checked here, so the reply must carry
			// it.
			JArray contentList = json.Value<JArray>("premiumlist");
			
			GameObject item_obj = ResourceFactory.Load("prefabs/ShopDialog/ShopItemButton") as GameObject;
			// 재화 상품
			for(int i = 0; i < contentList.Count; i++) {
				// A premium entry without an "id" is skipped.
				if(contentList[i].Value<string>("id") != null) {
					GameObject tempCategory = NGUITools.AddChild(gridObj, item_obj);
					ShopItem itemSetting = tempCategory.GetComponent<ShopItem>();
					itemSetting.init(contentList[i], null, shopParent);
					tempCategory.transform.localScale = new Vector3(1,1,1);
				}
			}
			
			// The "list" array must be present too, and it reuses item_obj for the summon button
			// prefab.
			JArray randomList = json.Value<JArray>("list");
			item_obj = ResourceFactory.Load("prefabs/ShopDialog/ShopSummonItemButton") as GameObject;
			
			for(int i = 0; i < randomList.Count; i++) {
				// The listed kinds all share the summon button, with this panel passed as its
				// owner. "premium" entries get a random box button instead, and any other kind is
				// ignored.
				switch(randomList[i].Value<string>("kind")) {
				case "unit":
				case "accessory":
				case "item":
				case "soci_unit":
				case "char_unit":
				case "mage_unit":
				case "defe_unit":
				case "supp_unit":
				case "rang_unit":
				case "rename":
					GameObject item_button = NGUITools.AddChild(gridObj, item_obj);
					ShopSummonItemButton item = item_button.GetComponent<ShopSummonItemButton>();
					item.init(this, randomList[i]);
					item_button.transform.localScale = new Vector3(1,1,1);
					break;
				case "premium":
					JToken cumsList = randomList[i];
					// A premium box is shown only while its restDate is zero or more.
					if(cumsList != null && cumsList.Value<int>("restDate") >= 0)
					{
						GameObject randomButton = ResourceFactory.Load("prefabs/ShopDialog/shopRandomBoxButton") as GameObject;
						GameObject tempButton = NGUITools.AddChild(this.gridObj, randomButton);
						ShopRandomBoxButton randomBox = tempButton.GetComponent<ShopRandomBoxButton>();
						randomBox.init(shopParent, this, cumsList);
						tempButton.transform.localScale = new Vector3(1,1,1);
					}
					break;
				}
			}

			// Repositioning runs once, after every child has been added, so the grid lays out the
			// complete set.
			grid.repositionNow = true;
			grid.Reposition();
			callDelayInitMoveButtonActive();
			
			ServerData.nextTutorial(this.gameObject.name);
			// While the tutorial is at step 4 or earlier, scrolling of the grid panel is turned
			// off.
			if((int)TutorialManager.tutorialmanager.getCurrentStep() <= 4)
			{
				gridPanel.GetComponent<UIScrollView>().enabled = false;
			}
			break;
		case "mileage_reward":
			ServerData.ServerLoadingDelete();
			// The reward message is shown as sent, whereas the "notice" message below is first
			// looked up through Lang.
			ServerData.showToast(json.Value<string>("msg"), false);
			// Requests the tab again so the mileage bar and tier states reflect the spent mileage.
			requestSummonLoad();
			break;
		case "notice" :
			ServerData.ServerLoadingDelete();
			ServerData.showToast(Lang.getString(json.Value<string>("msg")), false);
			break;
		}

	}

	private static Dictionary<string, int> aop;

	public ShopRecommendPanel()
	{
	}

	public void init(ShopDialog shopParent)
	{
		this.shopParent=shopParent;
		// shopParent has to be set before the request goes out, because the reply handler passes
		// it to the costume, premium and random box buttons.
		requestSummonLoad();
	}

	public override void requestSummonLoad()
	{
		// The overlay shown here is removed by ServerLoadingDelete when a known command comes
		// back.
		ServerData.ServerLoading();
		Hashtable param = new Hashtable();
		param.Add("lang", ServerData.lang);
		param.Add("svr", ServerData.svr);
		param.Add("platform", ServerData.platform);
		param.Add("uid", ServerData.uid);
		param.Add("command", "recommendload");
		string jsonData = JsonWriter.Serialize(param);
		
		HTTPREQUEST.HttpRequest http = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SHOP, gameObject, jsonData, HTTPREQUEST.HttpRequestType.POST, 0, "ServerConnect");
		StartCoroutine(http.send());
	}
}
