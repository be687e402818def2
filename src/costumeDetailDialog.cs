/*
 * Shows one unit's costume shop: lists that unit's costumes as buttons, previews the selected
 * costume's animated model and story, and shows its bonus stats. Awake caches the UI under fixed
 * child paths, then init keeps the model and the opening dialog and asks the server for the
 * player's copies of the unit. ServerConnect handles each reply by its "command". A
 * "costumeunitinfo" reply fills costumeUnitList and builds the buttons through itemSetting. A
 * "buy" reply updates balances and owned costumes, then refreshes the buttons through
 * changeStateButton and reDrawButton. ItemButtonList, nSelectIndex, stat and the single preview
 * object charDrawObj are shared by these steps, and close re-shows the opener and destroys this
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using Newtonsoft.Json;
using HTTPREQUEST;
using Beebyte.Obfuscator;

[Skip]
public class costumeDetailDialog : MonoBehaviour {

	/// <summary>
	/// Dialog that opened this one; close sends it a "show" message if it is set.
	/// </summary>
	public GameObject mainCostumeDlg { get; set; }
	GameObject objMainBG;
	
	GameObject objButtonPanel;
	GameObject objButtonCash;
	GameObject objButtonGold;
	GameObject objButtonHelp;
	
	UILabel CashLabel;
	UILabel GoldLabel;
	UILabel nameLabel;
	
	GameObject animPanel;
	UISprite UnitSprite;
	UILabel TitleLabel;
	UILabel ExplainStory;
	UIGrid explainGrid;
	UIGrid Grid;
	UIScrollBar ScrollBar;
	UILabel statTitleLabel;
	UILabel statValueLabel;
	
	/// <summary>
	/// Button prefab, loaded once in Awake and cloned for each matching costume in itemSetting.
	/// </summary>
	GameObject gridItem;

	public costumeModel model;
	public costumeEventPrefab costumeEventDlg;
	/// <summary>
	/// Shop buttons in creation order; each was initialised with its creation count, which is
	/// compared with ItemButtonidx during selection.
	/// </summary>
	public BetterList<costumeShopItemButton> ItemButtonList = new BetterList<costumeShopItemButton>();
	/// <summary>
	/// Filled from every "costumeunitinfo" reply; itemSetting reads it to find the grade of the
	/// player's copy of this unit.
	/// </summary>
	public BetterList<_unitCostumeList> costumeUnitList = new BetterList<_unitCostumeList>();

	private SkeletonAnimation anim;
	public UnitCommonModel common { get; set; }
	public UnitBaseStatModel stat { get; set; }
	/// <summary>
	/// The only preview instance; unitDraw destroys it before it creates the next one.
	/// </summary>
	private GameObject charDrawObj;

	/// <summary>
	/// ItemButtonidx of the selected button; it starts at 0 and reDrawButton moves it to a costume
	/// whose state is use.
	/// </summary>
	int nSelectIndex = 0;
	/// <summary>
	/// While true, goldClicked returns at once; resetButtonFlag clears it 1.5 seconds after a
	/// click, and OnEnable clears it too.
	/// </summary>
	bool buttonFlag = false;

	static Dictionary<string , int> amo;

	/// <summary>
	/// Every child path must exist in the prefab, because a failed FindChild makes the following
	/// .gameObject or GetComponent call throw.
	/// </summary>
	void Awake(){
		objMainBG = transform.FindChild("MainBG").gameObject;

		objButtonPanel = transform.FindChild("ButtonPanel").gameObject;
		objButtonCash = transform.FindChild("ButtonPanel").FindChild("CashButton").gameObject;
		objButtonGold = transform.FindChild("ButtonPanel").FindChild("goldButton").gameObject;
		objButtonHelp = transform.FindChild("ButtonPanel").FindChild("HelpButton").gameObject;

		CashLabel = objButtonCash.transform.FindChild("CashLabel").GetComponent<UILabel>();
		GoldLabel = objButtonGold.transform.FindChild("GoldLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild("unitHeroPanel").FindChild("heroInfo").FindChild("nameLabel").GetComponent<UILabel>();

		animPanel = transform.FindChild("unitHeroPanel").FindChild("animPanel").gameObject;
		UnitSprite = transform.FindChild("unitHeroPanel").FindChild("UnitItem").FindChild("UnitSprite").GetComponent<UISprite>();
		TitleLabel = transform.FindChild("StoryPanel").FindChild("TitleLabel").GetComponent<UILabel>();
		explainGrid = transform.FindChild("StoryPanel").FindChild("LabelPanel").FindChild("Grid").GetComponent<UIGrid>();
		ExplainStory = explainGrid.transform.FindChild("ExplainStory").GetComponent<UILabel>();
		Grid = transform.FindChild("ShopPanel").FindChild("ShopCostumePanel").FindChild("GridPanel").FindChild("Grid").GetComponent<UIGrid>();
		ScrollBar = transform.FindChild("ShopPanel").FindChild("ShopCostumePanel").FindChild("Scroll Bar").GetComponent<UIScrollBar>();
		statTitleLabel = transform.FindChild("stateInfoPanel").FindChild("gridPanel").FindChild("dragItem").FindChild("statTitleLabel").GetComponent<UILabel>();
		statValueLabel = transform.FindChild("stateInfoPanel").FindChild("gridPanel").FindChild("dragItem").FindChild("statValueLabel").GetComponent<UILabel>();

		gridItem = ResourceFactory.Load("prefabs/CostumeDialog/costumeShopItemButton") as GameObject;
	}

	void OnEnable(){
		buttonFlag = false;
	}

	/// <summary>
	/// Only an opener whose name is exactly costumeEventPrefab(Clone) is cached as costumeEventDlg,
	/// which close and sameShopDialogOpenCallback then call directly.
	/// </summary>
	public void init(costumeModel model, GameObject dlg = null)
	{
		mainCostumeDlg = dlg;
		this.model = model;

		if (dlg != null && dlg.name.Equals("costumeEventPrefab(Clone)")) {
			costumeEventDlg = dlg.gameObject.GetComponent<costumeEventPrefab>();
		}

		requestCostumeUnitLoad(model.unit_id);

	}

	/// <summary>
	/// A loading indicator is shown here and removed at the top of ServerConnect; both requests go
	/// to the same URL and differ only in their command value.
	/// </summary>
	public void requestCostumeUnitLoad(string unit_id)
	{
		EVNEREN.ServerData.ServerLoading();
		
		Hashtable obj =  new Hashtable();
		obj.Add("lang", EVNEREN.ServerData.lang);
		obj.Add("svr" , EVNEREN.ServerData.svr);
		obj.Add("platform" , EVNEREN.ServerData.platform);
		obj.Add("uid", EVNEREN.ServerData.uid);
		obj.Add("unitid", unit_id);
		
		obj.Add("command" , "costumeunitinfo");
		
		string jsonData =  JsonFx.Json.JsonWriter.Serialize(obj);
		HttpRequest request = new HttpRequest(HttpUrlFactory.COSTUME_LOAD , gameObject , jsonData , 1 , 0 ,"ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Sends a purchase for one costume; the reply comes back to ServerConnect as the "buy"
	/// command.
	/// </summary>
	public void requestCostumeBuy(string costume_id)
	{
		EVNEREN.ServerData.ServerLoading();
		
		Hashtable obj =  new Hashtable();
		obj.Add("lang", EVNEREN.ServerData.lang);
		obj.Add("svr" , EVNEREN.ServerData.svr);
		obj.Add("platform" , EVNEREN.ServerData.platform);
		obj.Add("uid", EVNEREN.ServerData.uid);
		obj.Add("costume_id", costume_id);
		
		obj.Add("command" , "buy");
		
		string jsonData =  JsonFx.Json.JsonWriter.Serialize(obj);
		HttpRequest request = new HttpRequest(HttpUrlFactory.COSTUME_LOAD , gameObject , jsonData , 1 , 0 ,"ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// The reply's "command" field picks the branch; "error" and unknown commands change nothing.
	/// </summary>
	[SkipRename]
	public void ServerConnect(string text){
		
		EVNEREN.ServerData.ServerLoadingDelete();

		string command;
		
		Newtonsoft.Json.Linq.JToken JsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		command = JsonData.Value<string>("command");
		
		switch(command){
			
		case "buy": //코스튬 구매
			// Server totals overwrite the local balances, with Rgold stored as cash, and goldReset
			// redraws both labels afterwards.
			EVNEREN.ServerData.gold = JsonData.Value<long>("gold");
			EVNEREN.ServerData.cash = JsonData.Value<int>("Rgold");
			
			
			string costume_id = JsonData.Value<string>("costume_id");
			// The returned list is merged into the player's costumes before the buttons are
			// restyled, so getStateCostume and getPlayerCostume in reDrawButton see the new
			// purchase.
			JArray cArray = JsonData.Value<JArray>("costumelist");
			EVNEREN.ServerData.addPlayerCostume(cArray , EVNEREN.ServerData.costumeList);
			changeStateButton(costume_id);
			reDrawButton();
			goldReset();
			
			break;
			
		case "costumeunitinfo":
			CCLog.Log("costumeDetail / json -> " + text);
			JArray cUnitArray = JsonData.Value<JArray>("unitlist");

			// Entries are appended, so a second load adds to the list instead of replacing it.
			for (int i = 0; i < cUnitArray.Count; i++) {
				_unitCostumeList list = new _unitCostumeList(cUnitArray[i]);
				costumeUnitList.Add(list);
			}

			itemSetting();

			break;
		case "error":
			
			break;
			
		default:
			
			break;
		}
	}
	/// <summary>
	/// Holds three fields read from one entry of the reply's unit list.
	/// </summary>
	public struct _unitCostumeList
	{
		public _unitCostumeList(JToken obj)
		{
			playerunit_id = obj.Value<long>("playerunit_id");
			unitId = obj.Value<string>("unitid");
			grade = obj.Value<int>("grade");	
		}
		public long playerunit_id;
		public string unitId ;
		public int grade;
	}

	/// <summary>
	/// Creates one button for each costume in the global list whose unit_id equals the model's,
	/// naming it with a three-digit count so names sort in creation order: count 0 gives
	/// 000costumeShopItemButton and count 12 gives 012costumeShopItemButton. Grid is disabled while
	/// each child is added and enabled again afterwards.
	/// </summary>
	private void itemSetting(){

		int loopCount = 0;

		for (int iLoop = 0; iLoop < EVNEREN.ServerData.costumeList.size; iLoop++)
		{
			if(model.unit_id == EVNEREN.ServerData.costumeList[iLoop].unit_id)
			{
				Grid.enabled = false;
				GameObject obj = NGUITools.AddChild(Grid.gameObject, gridItem);
				costumeShopItemButton itc = obj.GetComponent<costumeShopItemButton>();
				
				obj.name = loopCount.ToString("D3")+"costumeShopItemButton";
				
				itc.init(EVNEREN.ServerData.costumeList[iLoop] , this , loopCount);
				ItemButtonList.Add(itc);
				
				EVNEREN.ServerData._costumeState state = EVNEREN.ServerData.getStateCostume(EVNEREN.ServerData.costumeList[iLoop].costume_id);
				
				itc.setStateButton(state); 
				
				Grid.enabled = true;
				loopCount++;
			}
		}

		// Grade 6 is used when no entry matches this unit; otherwise the first matching entry's
		// grade is taken.
		int grade = 6;

		for (int i = 0; i < costumeUnitList.size; i++) {

			_unitCostumeList existEntry = costumeUnitList [i];

			if(existEntry.unitId != null && existEntry.unitId.CompareTo(model.unit_id) == 0) {
				
				grade = existEntry.grade;
				break;
			}
			
		}


		// The unit id and grade are joined as text, so unit id abc at grade 3 gives the key abc3.
		string key = model.unit_id + grade;
		
		stat = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[key];
		// If the key is missing from the table, stat stays null and no preview is drawn.
		// reDrawButton later reads stat.unitName only when this lookup succeeded.
		if (stat != null) {
			unitDraw(stat.prefabs, stat.unitnickname + " " + stat.unitName , stat.story_script);
		}


		// Starts with empty stat labels, because no button is selected at this point.
		statTitleLabel.text = string.Empty;
		statValueLabel.text = string.Empty;
		
		setGoldLabel();
		setCashLabel();
	}


	/// <summary>
	/// Starts with entry 0 and, for each neighbouring pair whose grade falls, takes the earlier
	/// entry: grades 3, 5, 4 return the grade 5 entry, and grades 2, 4 return entry 0. The list
	/// must not be empty.
	/// </summary>
	costumeDetailDialog._unitCostumeList getCostumeList()
	{
		costumeDetailDialog._unitCostumeList ret = costumeUnitList[0];
		
		for(int i=0;i<costumeUnitList.size-1;i++){
			if(costumeUnitList[i].grade > costumeUnitList[i+1].grade){
				ret = costumeUnitList[i];
			}
		}

		return ret;
	}
	/// <summary>
	/// Marks only the first button with this costume id as bought; reDrawButton runs right after
	/// and recomputes every button.
	/// </summary>
	void changeStateButton(string costume_id)
	{
		for (int i = 0; i < ItemButtonList.size; i++){
			if (ItemButtonList[i].costume_id == costume_id){
				ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.buy);
				break;
			}
		}
	}
	// 코스튬 리스트에 shop버튼을 다시 그리는 함수
	void reDrawButton()
	{
		// First pass: each button takes its state from getStateCostume, and the last button whose
		// state is use becomes the selection.
		for (int i = 0; i < ItemButtonList.size; i++) {
			EVNEREN.ServerData._costumeState state = EVNEREN.ServerData.getStateCostume(ItemButtonList[i].costume_id);
			if (state == EVNEREN.ServerData._costumeState.use) {
				nSelectIndex = ItemButtonList[i].ItemButtonidx;
			}
			ItemButtonList[i].setStateButton(state);
		}

		// Fills the stat labels for the selection; the story text set next is then replaced by the
		// costume's own story in the loop below.
		selectButton(nSelectIndex);
		ExplainStory.text = EVNEREN.Lang.getString(model.cos_story);
		explainGrid.Reposition();

		// For the selected button, an owned costume with a nonzero playerunit_id becomes use, an
		// owned one with zero becomes buy, and one that is not owned becomes wait. The preview is
		// then drawn with the costume id as the prefab name.
		for (int i = 0; i < ItemButtonList.size; i++) {
			if(nSelectIndex == ItemButtonList[i].ItemButtonidx){
				for (int j = 0; j < EVNEREN.ServerData.costumeList.size; j++) {
					if(EVNEREN.ServerData.costumeList[j].costume_id == ItemButtonList[i].costume_id){
						playerCostume pc =  EVNEREN.ServerData.getPlayerCostume(ItemButtonList[i].costume_id);
						if(pc != null){
							if(pc.playerunit_id != 0)
							{
								ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.use);
							}else{
								ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.buy);
							}
						}else{
							ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.wait);
						}
						unitDraw(ItemButtonList[i].costume_id , EVNEREN.Lang.getString(EVNEREN.ServerData.costumeList[j].nick_name) +" "+ (stat != null ? stat.unitName : string.Empty) , EVNEREN.ServerData.costumeList[j].cos_story);
						break;
					}		
				}
			}
		}

		// Runs last, so its states win: costumes with isOpen 0 follow the same ownership rule, but
		// an unowned one becomes finish.
		for (int i = 0; i < ItemButtonList.size; i++) {
			for (int j = 0; j < EVNEREN.ServerData.costumeList.size; j++) {
				if(ItemButtonList[i].costume_id == EVNEREN.ServerData.costumeList[j].costume_id){
					if(EVNEREN.ServerData.costumeList[j].isOpen == 0)
					{
						playerCostume pc =  EVNEREN.ServerData.getPlayerCostume(EVNEREN.ServerData.costumeList[j].costume_id);
						if(pc != null){
							if(pc.playerunit_id != 0)
							{
								ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.use);
							}else{
								ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.buy);
							}
						}else{
							ItemButtonList[i].setStateButton(EVNEREN.ServerData._costumeState.finish);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Marks the button whose ItemButtonidx equals idx as selected and every other button as
	/// unselected. nSelectIndex changes only when a button matches.
	/// </summary>
	public void selectButton(int idx)
	{
		bool checkSelected = false;

		for (int i = 0; i < ItemButtonList.size; i++) {
			
			costumeShopItemButton Button = ItemButtonList[i].GetComponent<costumeShopItemButton>();
			
			if(Button.ItemButtonidx == idx) {

				for (int j = 0; j < EVNEREN.ServerData.costumeList.size; j++) {
					if(Button.costume_id == EVNEREN.ServerData.costumeList[j].costume_id)
					{

						costumeModel threeStateCos = EVNEREN.ServerData.costumeList[j];
						
						string	title 	= string.Empty;
						string	value 	= string.Empty;
						bool	isTrue	= false;

						
						// Only positive stats are listed, with a newline placed only between
						// entries: attack 10 and hp 200 give two title lines and the values 10 and
						// 200 on two lines.
						if(threeStateCos.attack_power > 0) { 
							title	+= EVNEREN.Lang.getString("CL00131");
							value	+= threeStateCos.attack_power.ToString(); isTrue = true;}

						if(threeStateCos.attack > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+= EVNEREN.Lang.getString("CL00078");
							value	+= threeStateCos.attack.ToString();  isTrue = true;}

						if(threeStateCos.pDef > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+= EVNEREN.Lang.getString("CL00079");
							value	+= threeStateCos.pDef.ToString();  isTrue = true;}
						if(threeStateCos.mDef > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+= EVNEREN.Lang.getString("CL00080");
							value	+= threeStateCos.mDef.ToString();  isTrue = true;}
						if(threeStateCos.hp > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+= EVNEREN.Lang.getString("CL00077");
							value	+= threeStateCos.hp.ToString();  isTrue = true;}
						if(threeStateCos.mana > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+= EVNEREN.Lang.getString("CL00081");
							value	+= threeStateCos.mana.ToString();  isTrue = true;}
						if(threeStateCos.evade > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+= EVNEREN.ServerData.changeStateName("evade") ;
							value	+= EVNEREN.ServerData.changeStateValue("evade" , threeStateCos.evade) ;  isTrue = true;}
						if(threeStateCos.manaRegen > 0) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+=  EVNEREN.ServerData.changeStateName("mana_regen");
							value	+=  threeStateCos.manaRegen.ToString();  isTrue = true;}
						// Attack speed is always the last entry and is the only value that gets a
						// % sign.
						if(threeStateCos.attackSpeed > 0f) {
							if(isTrue){ title +="\n"; value +="\n";}
							title	+=  EVNEREN.ServerData.changeStateName("atk_speed");
							value	+=  EVNEREN.ServerData.changeStateValue("atk_speed" , threeStateCos.attackSpeed) + "%";}
						
						statTitleLabel.text = title;
						statValueLabel.text = value;
						
						checkSelected = true;
					}
				}

				nSelectIndex = idx;
				Button.selectCheck(true);


			}else{
				Button.selectCheck(false);
			}
		}
		
		// When no button matched, or its costume was not found in the global list, both labels are
		// cleared.
		if(!checkSelected) {
			statTitleLabel.text = string.Empty;
			statValueLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// The old preview is removed first, so a prefab name that fails to load leaves no preview and
	/// keeps the previous name, story and sprite.
	/// </summary>
	public void unitDraw(string prefabName, string nick , string story)
	{

		if(charDrawObj != null){
			Destroy (charDrawObj);
			charDrawObj = null;
		}
		
		GameObject monster_prefab = ResourceFactory.Load("prefabs/battle/UNIT/"+prefabName) as GameObject;
		
		if(monster_prefab != null){
			charDrawObj = NGUITools.AddChild(animPanel.gameObject , monster_prefab);
			// Removes the UnitManager from the spawned copy, adds a click handler and a box
			// collider sized for clicks, and sets the mesh sorting order to 4.
			Destroy(charDrawObj.GetComponent<UnitManager>());
			charDrawObj.AddComponent<UnitClickedEvent>();
			charDrawObj.AddComponent<BoxCollider>();
			charDrawObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			BoxCollider bl = charDrawObj.GetComponent<BoxCollider>();
			bl.center = new  Vector3(0 , 70 , 0);
			bl.size = new  Vector3(220 , 300 , 0);

			charDrawObj.name += "Button";
			// The prefab must have an animMon/anim child with a SkeletonAnimation.
			anim = charDrawObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			anim.loop = true;
			
			nameLabel.text = EVNEREN.Lang.getString(nick);

			ExplainStory.text = EVNEREN.Lang.getString(story);
			explainGrid.Reposition();

			charDrawObj.GetComponent<UnitClickedEvent>().init();

			// The same name picks both the portrait sprite and its atlas.
			UnitSprite.spriteName = prefabName;
			UnitSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(prefabName);
		}
	}
	/// <summary>
	/// Both balance labels show comma-formatted numbers from the shared server data.
	/// </summary>
	public void setGoldLabel(){
		GoldLabel.text = EVNEREN.ServerData.getNumberFormatComma (EVNEREN.ServerData.gold);
	}
	public void setCashLabel(){
		CashLabel.text = EVNEREN.ServerData.getNumberFormatComma (EVNEREN.ServerData.cash);
	}
	/// <summary>
	/// Only stores the model; nothing in this class reads common.
	/// </summary>
	public void refreshStat(UnitCommonModel model)
	{
		common = model;
	}

	[SkipRename]
	public void goldReset(){
		setGoldLabel();
		setCashLabel();
	}
	IEnumerator resetButtonFlag()	
	{ //팝업 처럼 생각한게 있어 딜레이. 
		yield return new WaitForSeconds(1.5f);
		buttonFlag = false;			
	}
	/// <summary>
	/// Registers this dialog with addBeforeUiObject and then hides it instead of destroying it, and
	/// OnEnable clears buttonFlag when it is shown again.
	/// </summary>
	[SkipRename]public void OnClickRuby()
	{
		if(buttonFlag == true) return;
		StartCoroutine(resetButtonFlag());
		EVNEREN.ServerData.addBeforeUiObject(gameObject);
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Opens a gold shop dialog under the object named DialogPanel, passes returnObj to it, and
	/// returns the new dialog, or null while a click is blocked.
	/// </summary>
	[SkipRename]public GameObject goldClicked(GameObject returnObj = null)
	{
		if(buttonFlag == true) return null;
		buttonFlag = true;
		StartCoroutine(resetButtonFlag());
		GameObject obj = null;
		
		obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), (ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject));
		ShopDialog sd = obj.GetComponent<ShopDialog>();
		sd.initbuy("gold" , returnObj);
		return obj;
	
	}
	/// <summary>
	/// The opener gets a "show" message without needing a receiver, and a cached event dialog is
	/// shown before this dialog destroys itself.
	/// </summary>
	[SkipRename]
	public void close(){

		if(mainCostumeDlg != null){
			mainCostumeDlg.SendMessage("show" , SendMessageOptions.DontRequireReceiver);
		}

		if(costumeEventDlg){
			costumeEventDlg.show();
		}
		Destroy (gameObject);
	}
	/// <summary>
	/// Adds the costume help dialog to the shared dialog panel.
	/// </summary>
	[SkipRename]private void help(){
		EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel , ResourceFactory.Load("prefabs/HelpDialog/costumeHelpDialog") as GameObject , 50f , default(Vector3));
	}

	/// <summary>
	/// Passes the callback on only when init cached an event dialog.
	/// </summary>
	public void sameShopDialogOpenCallback(){
		if(costumeEventDlg){
			costumeEventDlg.sameShopDialogOpenCallback();
		}
	}


}
