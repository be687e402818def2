/*
 * Runs a dialog where the player picks another maximum-grade unit from the inventory to use up, so
 * that the current unit can open an accessory slot. init takes the current unit's models and the
 * sorted inventory from the EquipPanel, fills the left card, spawns the left battle model and
 * calls setGrid, which builds one UnitLimitItemButton per eligible entry. A button pick comes back
 * through setSelect, which clears the other highlights and calls setStuffUnit to show the chosen
 * unit and store stuffid. limitClicked checks the gold price and opens a slot-selection popup,
 * which is given this dialog. accOpenExe sends the accOpen request, and ServerConnect handles the
 * reply and closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitLimitDialog : MonoBehaviour
{
	Transform girdPanel;
	UIGrid grid;

	public EquipPanel equipParent
	{
		get;
		set;
	}

	/// <summary>
	/// gridObject is the parent of the item buttons. leftAnimPanel holds the hero illustration,
	/// which slides in from off-screen.
	/// </summary>
	GameObject gridObject, unitBoxObj, textBoxObj, leftAnimPanel, unitAnimPanel;

	/// <summary>
	/// Set 1 shows the current unit; set 2 shows the unit chosen to be used up and is filled by
	/// setStuffUnit.
	/// </summary>
	GameObject unitObj1, unitObj2;
	UISprite typeSprite1, starSprite1;
	UILabel nameLabel1, upgradeLabel1;
	UISprite typeSprite2, starSprite2;
	UILabel nameLabel2, upgradeLabel2;

	UILabel mygoldLabel;
	UILabel mycashLabel;
	UILabel goldPriceLabel;

	UnitCommonModel common;
	UnitBaseStatModel stat;

	/// <summary>
	/// The inventory JSON array; itemList is indexed the same way.
	/// </summary>
	JArray list;

	/// <summary>
	/// baseAnim is created once for the current unit. stuffAnim is replaced on every pick, and
	/// while it is null limitClicked treats nothing as picked.
	/// </summary>
	SkeletonAnimation baseAnim, stuffAnim;

	/// <summary>
	/// Has one slot per list entry; entries filtered out by setGrid stay null.
	/// </summary>
	UnitLimitItemButton[] itemList;
	SkeletonAnimation heroAnim;

	UISprite limitButtonSprite;

	/// <summary>
	/// Server id of the picked unit. It is sent with the request, deleted from the inventory on
	/// success and then reset to 0.
	/// </summary>
	long stuffid;
	bool isAccOpen;

	void appearHero()
	{
		// Slides the panel from the local x of -1500 set in Awake to -380 over half a second.
		iTween.MoveTo (leftAnimPanel.gameObject, iTween.Hash ("x", -380, "time", 0.5f, "islocal", true));
	}

	private void Awake()
	{
		//List Prefab
		girdPanel = transform.FindChild ("MainBG").FindChild ("UnitBox").FindChild ("dragPanel");
		grid = girdPanel.FindChild ("grid").GetComponent<UIGrid> ();
		gridObject = grid.gameObject;
		
		unitBoxObj = transform.FindChild ("MainBG").gameObject;
		textBoxObj = transform.FindChild ("TextPanel").gameObject;

		leftAnimPanel = transform.FindChild ("leftAnimPanel").gameObject;
		// Starts far off to the left so that appearHero can slide it in.
		leftAnimPanel.transform.localPosition = new Vector3 (-1500, -25, -2);
		GameObject heroAnimObj = NGUITools.AddChild (leftAnimPanel, ResourceFactory.Load ("prefabs/Heroillust/" + ServerData.firstHero) as GameObject);

		// One above this panel's sorting order, so the illustration draws over the dialog.
		int panelLayer = this.GetComponent<UIPanel>().sortingOrder + 1;
		heroAnimObj.GetComponentInChildren<Renderer>().sortingOrder = panelLayer;

		heroAnim = heroAnimObj.GetComponentInChildren<SkeletonAnimation>();

		unitAnimPanel = transform.FindChild ("limitPanel").FindChild ("unitAnimPanel").gameObject;

		unitObj1 = transform.FindChild ("limitPanel").FindChild ("BG_SpritePanel").FindChild ("Unit1").gameObject;
		unitObj2 = transform.FindChild ("limitPanel").FindChild ("BG_SpritePanel").FindChild ("Unit2").gameObject;

		typeSprite1 = unitObj1.transform.FindChild ("typeSprite").GetComponent<UISprite> ();
		starSprite1 = unitObj1.transform.FindChild ("StarSpite").GetComponent<UISprite> ();
		nameLabel1 = unitObj1.transform.FindChild ("Name").GetComponent<UILabel> ();
		upgradeLabel1 = unitObj1.transform.FindChild ("UpgradeCount").GetComponent<UILabel> ();
		
		typeSprite2 = unitObj2.transform.FindChild ("typeSprite").GetComponent<UISprite> ();
		starSprite2 = unitObj2.transform.FindChild ("StarSpite").GetComponent<UISprite> ();
		nameLabel2 = unitObj2.transform.FindChild ("Name").GetComponent<UILabel> ();
		upgradeLabel2 = unitObj2.transform.FindChild ("UpgradeCount").GetComponent<UILabel> ();

		mygoldLabel = transform.FindChild("limitPanel").FindChild("ButtonPanel").FindChild("GoldButton").FindChild("GoldLabel").GetComponent<UILabel>();
		mycashLabel = transform.FindChild("limitPanel").FindChild("ButtonPanel").FindChild("CashButton").FindChild("CashLabel").GetComponent<UILabel>();
		goldPriceLabel = transform.FindChild("MainBG").FindChild("UnitBox").FindChild("LabelChild").FindChild("GOLD").GetComponent<UILabel>();

		Transform limitButtonSpriteObj = transform.FindChild("MainBG").FindChild("UnitBox").FindChild("ButtonChild").FindChild("limitButton");
		limitButtonSprite = limitButtonSpriteObj.FindChild("Sprite").GetComponent<UISprite> ();

		ServerData.setVisibleTown(true);
	}

	//Init EquipPanel
	public void init(EquipPanel equipParent)
	{
		this.equipParent = equipParent;
	
		common = equipParent.common;
		stat = equipParent.stat;
		list = equipParent.unitParent.invenParent.sortedList;

		// limitClicked compares this same price with ServerData.gold.
		goldPriceLabel.text = ServerData.getWealthFormatComma(equipParent.unitParent.invenParent.unitLimitPrice);
		mygoldLabel.text = string.Format ("{0:N0}", ServerData.gold);
		mycashLabel.text = string.Format ("{0:N0}", ServerData.cash);

		// 속성
		typeSprite1.spriteName = "position_" + common.type;
		
		// 유닛 등급
		if(common.transcendance == 0)
		{
			// For example, maxGrade 5 and grade 3 give "5Star3". A transcended unit uses "7Star"
			// plus its transcendence level instead.
			starSprite1.spriteName = stat.maxGrade + "Star" + common.grade;
		}
		else
		{
			starSprite1.spriteName = "7Star" + common.transcendance;
		}
		
		nameLabel1.text = stat.unitName;
		upgradeLabel1.text = "+" + common.weapon_enchantLevel;

		// The left model is spawned only on the first init; later calls reuse it.
		if (baseAnim == null)
		{
			string prefabName = null;
			// An equipped costume replaces the unit's own prefab name.
			playerCostume useCostume = ServerData.getUseCostume(common.serverId);
			if(useCostume != null){
				prefabName = useCostume.modelData.costume_id;
			}else{
				prefabName = stat.prefabs;
			}

			GameObject tempUnitPrefabs = ResourceFactory.Load("prefabs/battle/UNIT/" + prefabName) as GameObject;

			if(tempUnitPrefabs != null)
			{
				GameObject baseObj = NGUITools.AddChild(unitAnimPanel, tempUnitPrefabs);
				// Removes the UnitManager component from the copy, leaving only the model and its
				// animation for display.
				Destroy(baseObj.GetComponent<UnitManager>());
				// The current unit stands at x 60 and the picked unit at x 420 in the same panel.
				baseObj.transform.localPosition = new Vector3(60, 135, 0);
				baseAnim = baseObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				baseAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			}

			baseAnim.state.SetAnimation (0, "stand", true);
		}

		appearHero ();
		setGrid ();

		limitButtonSprite.spriteName = "GrayButton2";
	}

	void setGrid()
	{
		GameObject unitLimitItemButton = ResourceFactory.Load ("prefabs/UnitDialog/UnitLimitItemButton") as GameObject;

		// Sized to the whole list so that itemList[i] matches list[i]; this is why setSelect and
		// setStuffUnit skip null entries.
		itemList = new UnitLimitItemButton[list.Count];

		for (int i = 0; i < list.Count; i++) {

			JToken token = list [i];

			// A unit counts as locked only when "islock" is the exact string "true"; a missing key
			// leaves it unlocked.
			bool isLock = token.Value<string>("islock") != null && token.Value<string>("islock").CompareTo("true") == 0;
			string contentsType = token.Value<string> ("contents");

			// An entry is listed only if it is not the current unit, has grade UNITMAXGRADE, has
			// empty contents or contents other than "STAGE" and "GUILDWARDEFENSE", and is not
			// locked. For example, a max-grade unit with contents "STAGE" is skipped.
			if(token.Value<long>("id") != common.serverId && token.Value<int> ("grade") == ServerData.UNITMAXGRADE)
			{
				if(string.IsNullOrEmpty (contentsType) || (!contentsType.Equals ("STAGE") && !contentsType.Equals ("GUILDWARDEFENSE")))
				{
					if(!isLock)
					{
						GameObject itemobj = NGUITools.AddChild (gridObject, unitLimitItemButton);
						UnitLimitItemButton unitBtn = itemobj.GetComponent<UnitLimitItemButton>();
						unitBtn.init (this, token);

						itemList[i] = unitBtn;

						itemobj.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
					}
				}
			}
		}

		// Lays out all the added children in one pass once the loop is done.
		grid.Reposition ();
	}

	public void setSelect(long serverid)
	{
		// Un-highlights every listed button except the picked one. The picked button turns on its
		// own highlight after this returns.
		for(int i = 0; i < itemList.Length; i++)
		{
			if(itemList[i] != null && itemList[i].common.serverId != serverid){
				itemList[i].notSelect();

				// Set inside the loop, so it turns orange only when at least one other listed
				// button exists.
				limitButtonSprite.spriteName = "OrangeButton_135x60";
			}
		}

		setStuffUnit(serverid);
	}

	void setStuffUnit(long serverid)
	{
		unitObj2.SetActive(true);

		// stuffAnim sits at animMon/anim under the spawned root, so parent.parent is that root.
		// The whole previous model is destroyed before the new one is spawned.
		if(stuffAnim != null) {
			Destroy(stuffAnim.transform.parent.parent.gameObject);

			stuffAnim = null;
		}

		UnitLimitItemButton selectBtn = null;
		
		// A linear search by server id that stops at the first match.
		for(int i = 0; i < itemList.Length; i++)
		{
			if(itemList[i] != null && itemList[i].common.serverId == serverid){
				selectBtn = itemList[i];
				break;
			}
		}

		if(selectBtn != null)
		{
			string prefabName = null;
			playerCostume useCostume = ServerData.getUseCostume(selectBtn.common.serverId);
			if(useCostume != null){
				prefabName = useCostume.modelData.costume_id;
			}else{
				prefabName = selectBtn.stat.prefabs;
			}

			GameObject tempUnitPrefabs = ResourceFactory.Load("prefabs/battle/UNIT/" + prefabName) as GameObject;
			if(tempUnitPrefabs != null)
			{
				GameObject stuffObj = NGUITools.AddChild(unitAnimPanel, tempUnitPrefabs);
				Destroy(stuffObj.GetComponent<UnitManager>());
				stuffObj.transform.localPosition = new Vector3(420, 135, 0);
				stuffAnim = stuffObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				stuffAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			}

			stuffid = serverid;
			stuffAnim.state.SetAnimation (0, "stand", true);

			// 유닛 등급
			if(selectBtn.common.transcendance == 0)
			{
				// Uses the same star naming rule as the left card.
				starSprite2.spriteName = selectBtn.stat.maxGrade + "Star" + selectBtn.common.grade;
			}
			else
			{
				starSprite2.spriteName = "7Star" + selectBtn.common.transcendance;
			}

			nameLabel2.text = selectBtn.stat.unitName;

			// A zero enchant level shows nothing instead of "+0".
			if(selectBtn.common.weapon_enchantLevel == 0){
				upgradeLabel2.text = string.Empty;
			}else{
				upgradeLabel2.text = "+" + selectBtn.common.weapon_enchantLevel;
			}

			typeSprite2.spriteName = "position_" + selectBtn.stat.type;
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void help()
	{
		if (!isAccOpen) {
			ServerData.helpDialogCall (GameObject.Find ("PopUp"), Lang.getString ("CL02069"));
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void limitClicked()
	{
		// No picked model means no unit was chosen, so the player gets a toast and nothing is
		// sent.
		if (stuffAnim == null)
		{
			ServerData.showToast(Lang.getString("CL00804"));
			return;
		}

		// An equal amount is enough: a price of 10000 with 10000 gold passes.
		if (equipParent.unitParent.invenParent.unitLimitPrice <= ServerData.gold) {
			// The popup opens only while at least one of the three accessory slots is still
			// closed; with all three open, the click does nothing.
			if (!equipParent.unitParent.common.isAccOpen1 || !equipParent.unitParent.common.isAccOpen2 || !equipParent.unitParent.common.isAccOpen3)
			{
				GameObject popUp = NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/UnitDialog/LimitSlotSelectPopup") as GameObject);
				popUp.GetComponent<LimitSlotSelectPopUp> ().init (this, common);
			}
		} else {
			ServerData.showToast(Lang.getString("CL00110"));
		}
	}

	public void accOpenExe(int currentSelect)
	{
		// The loading overlay shown here is removed at the start of ServerConnect.
		ServerData.ServerLoading();
		
		Hashtable sendData = new Hashtable();
		sendData.Add("lang",ServerData.lang);
		sendData.Add("svr",ServerData.svr);
		sendData.Add("platform",ServerData.platform);
		sendData.Add("uid",ServerData.uid);
		sendData.Add("playerunit_id",common.serverId);
		sendData.Add("openType", currentSelect);
		sendData.Add("stuffid", stuffid);
		sendData.Add("command","accOpen");
		string jsondata2 = JsonWriter.Serialize(sendData);

		// The reply is delivered to this gameObject by the method name "ServerConnect", so that
		// method must keep its name.
		HTTPREQUEST.HttpRequest connect = new HTTPREQUEST.HttpRequest (HttpUrlFactory.UNIT, this.gameObject, jsondata2, 1,0,"ServerConnect");
		StartCoroutine(connect.send());

		ServerData.nextTutorial(name);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		// Clears the loading overlay and the back-key lock before the reply is parsed.
		ServerData.ServerLoadingDelete();
		
		ServerData.isBackKeyLock = false;

		string command;

		var json = JsonConvert.DeserializeObject<JToken>(text);
		command = json.Value<string>("command");

		switch(command)
		{
		    case "accOpen":
			    // The slot number is read from the reply, not from the value sent.
			    int openType = json.Value<int>("openType");

			    GameObject result = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/UnitDialog/unitLimitResult") as GameObject);
			    // The result screen gets the same common model, and it writes any new skill levels
			    // into it.
			    result.GetComponent<UnitLimitResultManager>().init(openType, common, json);
			
			    equipParent.unitParent.requestOneUnitLoad();
                
                // Removes the used-up unit from the inventory and clears stuffid so the value
                // cannot be sent again.
                equipParent.unitParent.invenParent.deleteUnitItem(stuffid);
                stuffid = 0;

			    close();
                
                break;
            case "notice":
				// A notice shows only the server message, and the dialog stays open.
				ServerData.showToast(json.Value<string>("msg"));
				break;
		}
	}

	void goldClicked()
	{
		if (!isAccOpen) {
			GameObject objReShop = ServerData.add_NewDialog (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/ShopDialog/ShopDialog") as GameObject, 50f, new Vector3 ());
			ShopDialog popReShop = objReShop.GetComponent<ShopDialog> ();
			// The shop receives this gameObject, and goldReset can later re-read the balances into
			// the labels.
			popReShop.initbuy ("gold", this.gameObject);
		}
	}
	
	void cashClicked()
	{
		if (!isAccOpen) {
			// 보석
			GameObject objReShop = ServerData.add_NewDialog (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/ShopDialog/ShopDialog") as GameObject, 50f, new Vector3 ());
			ShopDialog popReShop = objReShop.GetComponent<ShopDialog> ();
			popReShop.initbuy ("cash", this.gameObject);
		}
	}
	
	void goldReset()
	{
		// "{0:N0}" adds group separators; for example, 1234567 becomes "1,234,567" under an
		// English culture.
		mygoldLabel.text = string.Format ("{0:N0}", ServerData.gold);
		mycashLabel.text = string.Format ("{0:N0}", ServerData.cash);
	}

	void immediClose()
	{
		if (!isAccOpen) {
			// Destroys at once, unlike close, which waits 0.3 seconds.
			Destroy (this.gameObject);
		}
	}

	public void close()
	{
		StartCoroutine (delayClose ());
	}

	IEnumerator delayClose()
	{
		// The delay lets the result screen opened in ServerConnect appear before this dialog is
		// removed.
		yield return new WaitForSeconds (0.3f);

		Destroy (this.gameObject);
	}
}
