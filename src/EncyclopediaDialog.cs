/*
 * Shows a unit encyclopedia dialog that loads its contents from the server and lays them out in
 * two views: a grid of units grouped into region tabs and numbered sections, and a list of story
 * items. init stores the parent and unit type, then getInfo sends an encyclopediaload request, and
 * ServerConnect parses the reply into modelList, per-region section counts and "new" markers. The
 * reply handler then re-runs the current tab method, which calls setEncyclopedi to rebuild the
 * grid; addTitleItem and setGridItem both read currentTapType and unit_type, so those must be set
 * first. The encyclopedia buttons switch unit_type and reload, while close hands control back to
 * the parent menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using HutongGames.PlayMaker;
using JsonFx.Json;
using SmartLocalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Component for one encyclopedia dialog instance; every UI reference below is cached in Awake from
/// fixed child paths, so the prefab hierarchy must keep those names.
/// </summary>
public class EncyclopediaDialog : MonoBehaviour {
	
	private Transform labelPanel;
	private Transform buttonPanel;
	private Transform tapButton;

	/// <summary>
	/// Replaced with a new list on each encyclopediaload reply; every grid build and getModel
	/// lookup reads from it.
	/// </summary>
	public BetterList<EncyclopediaUnitModel> modelList = new BetterList<EncyclopediaUnitModel>();
	private EncyclopediaMenuDialog parent;

	/// <summary>
	/// Sent to the server as "unittype" and compared against each model's unit_type; a value
	/// starting with "s_" enables the three encyclopedia buttons.
	/// </summary>
	private string unit_type;

	private Transform gridPanel;
	private UIGrid grid;
	private GameObject gridObject;
	private UIScrollView scrollView;

	private Transform storyPanel;
	private UIGrid storyGrid;
	private GameObject storyGridObject;

	private GameObject storyLabel;
	private GameObject rubySprite;
	private UILabel unitCountLabel;

	private GameObject areaButton1;
	private GameObject areaButton2;
	private GameObject areaButton3;
	private GameObject areaButton4;
	private GameObject areaButton5;
	private GameObject areaButton6;

	private GameObject areaNewObj1;
	private GameObject areaNewObj2;
	private GameObject areaNewObj3;
	private GameObject areaNewObj4;
	private GameObject areaNewObj5;
	private GameObject areaNewObj6;

	private UISprite areaSprite1;
	private UISprite areaSprite2;
	private UISprite areaSprite3;
	private UISprite areaSprite4;
	private UISprite areaSprite5;
	private UISprite areaSprite6;

	private UILabel areaLabel1;
	private UILabel areaLabel2;
	private UILabel areaLabel3;
	private UILabel areaLabel4;
	private UILabel areaLabel5;
	private UILabel areaLabel6;

	private GameObject encyclopediaButton;
	private GameObject episodeButton;
	private GameObject newAnim;
	private GameObject newAnim_mage;
	private GameObject newAnim_sword;

	private GameObject episodeButtonCover;
	private GameObject encyclopedia2Button;
	private GameObject encyclopedia3Button;
	private GameObject encyclopedia2Cover;
	private GameObject encyclopedia3Cover;

	private UILabel encyclopediaButtonLabel;
	private UILabel encyclopedia2ButtonLabel;
	private UILabel encyclopedia3ButtonLabel;
	private UILabel episodeButtonLabel;

	/// <summary>
	/// The raw "list" array from the last reply, kept alongside the parsed models.
	/// </summary>
	private JArray unitList;

	/// <summary>
	/// Number of grid children added during the current rebuild, blanks and titles included;
	/// addTitleItem uses it to pad each title to the start of a group of ten.
	/// </summary>
	private int currentAddCount;
	/// <summary>
	/// Units owned and units listed in the current tab, shown as "owned / listed" in
	/// unitCountLabel.
	/// </summary>
	private int getUnitCount;
	private int maxUnitCount;

	/// <summary>
	/// Label color for the selected tab or button; enableColor is the color for the unselected
	/// ones.
	/// </summary>
	private Color activeColor = new Color(0.9647059f, 0.8117647f,0.39215687f);
	private Color enableColor = new Color(1f,1f,1f,1f);

	/// <summary>
	/// Number of numbered sections in each region, taken from the reply; setEncyclopedi builds
	/// sections 1 through this count.
	/// </summary>
	private int easternCount;
	private int northernCount;
	private int southernCount;
	private int westernCount;
	private int middleCount;
	private int apostleCount;

	/// <summary>
	/// Story totals that storyAddCount accumulates and story() shows as "complete / max".
	/// </summary>
	private int maxStoryCount;
	private int completeStoryCount;

	/// <summary>
	/// Starts at APOSTLE, so the first reply opens the sixth area tab.
	/// </summary>
	private TAPTYPE currentTapType = TAPTYPE.APOSTLE;

	/// <summary>
	/// When true, the apostle "new" animation stays hidden in Awake and setNewAnim never shows it.
	/// </summary>
	private bool isJapanUser;

	/// <summary>
	/// Counts one story item, and counts it as complete only when the flag is true; calls with
	/// true, false and true give "2 / 3".
	/// </summary>
	public void storyAddCount(bool complete) {

		if(complete) completeStoryCount++;
		maxStoryCount++;

	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void eastern() {

		// Set before setEncyclopedi, because addTitleItem and setGridItem read it to choose the
		// title letter, which is "A" for this tab.
		currentTapType = TAPTYPE.EASTERN;

		// The selected tab gets sprite "SubTap2" and activeColor, and the other five get "SubTap1"
		// and enableColor; each tab method follows the same pattern for its own index.
		areaSprite1.spriteName = "SubTap2";
		areaSprite2.spriteName = "SubTap1";
		areaSprite3.spriteName = "SubTap1";
		areaSprite4.spriteName = "SubTap1";
		areaSprite5.spriteName = "SubTap1";
		areaSprite6.spriteName = "SubTap1";

		areaLabel1.color = activeColor;
		areaLabel2.color = enableColor;
		areaLabel3.color = enableColor;
		areaLabel4.color = enableColor;
		areaLabel5.color = enableColor;
		areaLabel6.color = enableColor;

		setEncyclopedi(easternCount);

		// Opening a tab clears its own "new" marker, which ServerConnect set from models flagged
		// isNew.
		if(areaNewObj1.activeSelf) {
			
			areaNewObj1.SetActive(false);
			
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void northern() {

		// Northern tab, index 2, title letter "B".
		currentTapType = TAPTYPE.NORTHERN;

		areaSprite1.spriteName = "SubTap1";
		areaSprite2.spriteName = "SubTap2";
		areaSprite3.spriteName = "SubTap1";
		areaSprite4.spriteName = "SubTap1";
		areaSprite5.spriteName = "SubTap1";
		areaSprite6.spriteName = "SubTap1";

		areaLabel1.color = enableColor;
		areaLabel2.color = activeColor;
		areaLabel3.color = enableColor;
		areaLabel4.color = enableColor;
		areaLabel5.color = enableColor;
		areaLabel6.color = enableColor;

		setEncyclopedi(northernCount);


		if(areaNewObj2.activeSelf) {
			
			areaNewObj2.SetActive(false);
			
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void southern() {

		// Southern tab, index 3, title letter "C".
		currentTapType = TAPTYPE.SOUTHERN;

		areaSprite1.spriteName = "SubTap1";
		areaSprite2.spriteName = "SubTap1";
		areaSprite3.spriteName = "SubTap2";
		areaSprite4.spriteName = "SubTap1";
		areaSprite5.spriteName = "SubTap1";
		areaSprite6.spriteName = "SubTap1";

		areaLabel1.color = enableColor;
		areaLabel2.color = enableColor;
		areaLabel3.color = activeColor;
		areaLabel4.color = enableColor;
		areaLabel5.color = enableColor;
		areaLabel6.color = enableColor;

		setEncyclopedi(southernCount);

		if(areaNewObj3.activeSelf) {
			
			areaNewObj3.SetActive(false);
			
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void western() {

		// Western tab, index 4, title letter "D".
		currentTapType = TAPTYPE.WESTERN;

		areaSprite1.spriteName = "SubTap1";
		areaSprite2.spriteName = "SubTap1";
		areaSprite3.spriteName = "SubTap1";
		areaSprite4.spriteName = "SubTap2";
		areaSprite5.spriteName = "SubTap1";
		areaSprite6.spriteName = "SubTap1";

		areaLabel1.color = enableColor;
		areaLabel2.color = enableColor;
		areaLabel3.color = enableColor;
		areaLabel4.color = activeColor;
		areaLabel5.color = enableColor;
		areaLabel6.color = enableColor;

		setEncyclopedi(westernCount);


		if(areaNewObj4.activeSelf) {
			
			areaNewObj4.SetActive(false);
			
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void middle() {

		// Middle tab, index 5, title letter "E".
		currentTapType = TAPTYPE.MIDDLE;

		areaSprite1.spriteName = "SubTap1";
		areaSprite2.spriteName = "SubTap1";
		areaSprite3.spriteName = "SubTap1";
		areaSprite4.spriteName = "SubTap1";
		areaSprite5.spriteName = "SubTap2";
		areaSprite6.spriteName = "SubTap1";

		areaLabel1.color = enableColor;
		areaLabel2.color = enableColor;
		areaLabel3.color = enableColor;
		areaLabel4.color = enableColor;
		areaLabel5.color = activeColor;
		areaLabel6.color = enableColor;

		setEncyclopedi(middleCount);


		if(areaNewObj5.activeSelf) {
			
			areaNewObj5.SetActive(false);
			
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void apostle() {

		// Apostle tab, index 6, title letter "S".
		currentTapType = TAPTYPE.APOSTLE;

		areaSprite1.spriteName = "SubTap1";
		areaSprite2.spriteName = "SubTap1";
		areaSprite3.spriteName = "SubTap1";
		areaSprite4.spriteName = "SubTap1";
		areaSprite5.spriteName = "SubTap1";
		areaSprite6.spriteName = "SubTap2";

		areaLabel1.color = enableColor;
		areaLabel2.color = enableColor;
		areaLabel3.color = enableColor;
		areaLabel4.color = enableColor;
		areaLabel5.color = enableColor;
		areaLabel6.color = activeColor;

		setEncyclopedi(apostleCount);


		if(areaNewObj6.activeSelf) {
			
			areaNewObj6.SetActive(false);
			
		}
	}

	/// <summary>
	/// Each value selects one area button (1 to 6 in declaration order) and one title letter that
	/// models must match: A, B, C, D, E or S.
	/// </summary>
	enum TAPTYPE {

		EASTERN,
		NORTHERN,
		SOUTHERN,
		WESTERN,
		MIDDLE,
		APOSTLE,
		
	}

	/// <summary>
	/// Rebuilds the unit grid for the current tab with sections 1 through count, each getting a
	/// title row and then its units. A count of zero leaves the grid empty and the label reads "0 /
	/// 0".
	/// </summary>
	private void setEncyclopedi(int count) {
		// Counters restart on every rebuild so the label and title padding reflect only this tab.
		currentAddCount = 0;
		maxUnitCount = 0;
		getUnitCount = 0;

		CCLog.Log("input set count is : " + count);
		// The existing grid children are handed to deleteItem before new ones are added.
		EVNEREN.ServerData.deleteItem(gridObject);

		for(int i=1;i<=count;i++) {

			// The title has to come before the units so that padding puts each section's title at
			// the start of a new group of ten.
			addTitleItem(i);
			setGridItem(i);

		}
		
		grid.Reposition();
		unitCountLabel.text = getUnitCount + " / " + maxUnitCount;
		grid.repositionNow = true;
		// Moves the scroll panel back to its starting offset so a new tab opens at the top.
		gridPanel.transform.localPosition = new Vector3(0, -90, 0);
		
		scrollView.Press(true);
		// The clip offset reset waits a frame in dealyInit, after the grid repositioning set here
		// has run.
		StartCoroutine(dealyInit());

	}

	IEnumerator dealyInit() {

		yield return null;
		gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;

	}

	/// <summary>
	/// Adds the title row for one section, using the name of the first model that matches the
	/// current tab letter, this section number and unit_type. That name is used as a localization
	/// key. When nothing matches, no title or padding is added.
	/// </summary>
	private void addTitleItem(int currentNum) {

		GameObject titleObj = ResourceFactory.Load("prefabs/EncyclopediaDialog/subTitlePrefab") as GameObject;

		GameObject blankObj = ResourceFactory.Load("prefabs/EncyclopediaDialog/blackItem") as GameObject;

		string contentName = null;

		for(int i=0;i<modelList.size;i++) {
			
			EncyclopediaUnitModel model = modelList[i];
			
			string title = string.Empty;
			
			switch(currentTapType) {
				
			case TAPTYPE.EASTERN:title = "A";break;
			case TAPTYPE.NORTHERN:title = "B";break;
			case TAPTYPE.SOUTHERN:title = "C";break;
			case TAPTYPE.WESTERN:title = "D";break;
			case TAPTYPE.MIDDLE:title = "E";break;
			case TAPTYPE.APOSTLE:title = "S";break;
				
			}
			
			if(model.title != null && model.title.CompareTo(title) == 0 && model.titleNum == currentNum && model.unit_type.Equals(unit_type)) {

				contentName = model.name;
				break;
				
			}
			
		}
		
		if(contentName != null) {
			
			// Pads the count to the next multiple of ten, so the title is child number 10, 20 and
			// so on. For example, 13 items already added gives 13 % 10 = 3, so 7 blanks bring the
			// count to 20.
			int addCount = 10-(currentAddCount%10);
			
			// Before the first section, when the count is 0, no padding is added.
			if(addCount>0 && currentAddCount > 0) {
				
				for(int i=0;i<addCount;i++) {
					
					GameObject obj = NGUITools.AddChild(gridObject, blankObj);
					currentAddCount++;
					
				}
			}
			
			GameObject gameObj = NGUITools.AddChild(gridObject, titleObj).transform.FindChild("content").FindChild("titleLabel").gameObject;
			
			gameObj.GetComponent<UILabel>().text = EVNEREN.Lang.getString(contentName);
			
			currentAddCount++;
			
			// The title plus nine blanks is ten items, so the units of this section start at a
			// multiple of ten too.
			for(int i=0;i<9;i++) {
				
				GameObject obj = NGUITools.AddChild(gridObject, blankObj);
				currentAddCount++;
				
			}
			
		} 
		
	}

	/// <summary>
	/// Loads the four prefabs this dialog instantiates once during Awake, before any grid or story
	/// list is built.
	/// </summary>
	private void preLoad() {

		ResourceFactory.Load("prefabs/EncyclopediaDialog/subTitlePrefab");
		ResourceFactory.Load("prefabs/EncyclopediaDialog/blackItem");
		ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaUnitItemButton");
		ResourceFactory.Load("prefabs/EncyclopediaDialog/storyListButton");

	} 

	/// <summary>
	/// Adds one item button for each model matching the current tab letter, this section number and
	/// unit_type, in modelList order, and counts it toward the listed and owned totals.
	/// </summary>
	private void setGridItem(int currentNum) {

		GameObject unitObj = ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaUnitItemButton") as GameObject;

		for(int i=0;i<modelList.size;i++) {

			EncyclopediaUnitModel model = modelList[i];

			string title = string.Empty;

			switch(currentTapType) {

			case TAPTYPE.EASTERN:title = "A";break;
			case TAPTYPE.NORTHERN:title = "B";break;
			case TAPTYPE.SOUTHERN:title = "C";break;
			case TAPTYPE.WESTERN:title = "D";break;
			case TAPTYPE.MIDDLE:title = "E";break;
			case TAPTYPE.APOSTLE:title = "S";break;

			}

			if(model.title != null && model.title.CompareTo(title) == 0 && model.titleNum == currentNum && model.unit_type.Equals(unit_type)) {
				GameObject gameObj = NGUITools.AddChild(gridObject, unitObj);

				// Each button receives this dialog and its model, so it can call back into the
				// dialog.
				gameObj.GetComponent<EncyclopediaUnitItemButton>().init(this, model);

				currentAddCount++;

				maxUnitCount++;

				if(model.isGet) {

					getUnitCount++;

				}
			}
		}
	}

	/// <summary>
	/// Finds the first model whose unitid and grade, joined as a string, equal the given key;
	/// returns null when none matches.
	/// </summary>
	public EncyclopediaUnitModel getModel(string unitid) {

		for(int i=0;i<modelList.size;i++) {
			
			EncyclopediaUnitModel model = modelList[i];
			
			if((model.unitid+model.grade).CompareTo(unitid) == 0) {

				return model;
				
			}
			
		}

		return null;

	}

	void Awake() {

		// "JA_JP".Substring(3) is "JP", so this is true only when the server-reported country
		// equals "JP"; a null country gives false.
		isJapanUser = EVNEREN.ServerData.country != null && EVNEREN.ServerData.country.Equals(NPA.NPLocale.JA_JP.ToString().Substring(3));

		labelPanel = transform.FindChild("labelPanel");
		buttonPanel = transform.FindChild("buttonPanel");
		tapButton = transform.FindChild("tapButton");

		// These three labels are toggled and retitled by delayLangSet and the encyclopedia
		// buttons.
		encyclopediaButtonLabel = buttonPanel.FindChild("_ButtonLabel").FindChild("Encyclopedia").GetComponent<UILabel>();
		encyclopedia2ButtonLabel = buttonPanel.FindChild("_ButtonLabel").FindChild("Encyclopedia2").GetComponent<UILabel>();
		encyclopedia3ButtonLabel = buttonPanel.FindChild("_ButtonLabel").FindChild("Encyclopedia3").GetComponent<UILabel>();

		unitCountLabel = labelPanel.FindChild("unitCountLabel").GetComponent<UILabel>();
		storyLabel = labelPanel.FindChild("storyLabel").gameObject;

		gridPanel = transform.FindChild("gridPanel");

		grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		scrollView = gridPanel.GetComponent<UIScrollView>();

		storyPanel = transform.FindChild("storyPanel");
		storyGrid = storyPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		storyGridObject = storyGrid.gameObject;

		// The three "new" animations for the apostle, mage and sword encyclopedias; ServerConnect
		// enables them only for "s_" unit types.
		newAnim = transform.FindChild("newAnim_apotle").gameObject;
		newAnim_mage = transform.FindChild("newAnim_mage").gameObject;
		newAnim_sword = transform.FindChild("newAnim_sword").gameObject;

		areaButton1 = buttonPanel.FindChild("areaButton1").gameObject;
		areaButton2 = buttonPanel.FindChild("areaButton2").gameObject;
		areaButton3 = buttonPanel.FindChild("areaButton3").gameObject;
		areaButton4 = buttonPanel.FindChild("areaButton4").gameObject;
		areaButton5 = buttonPanel.FindChild("areaButton5").gameObject;
		areaButton6 = buttonPanel.FindChild("areaButton6").gameObject;

		areaSprite1 = buttonPanel.FindChild("areaButton1").FindChild("sprite").GetComponent<UISprite>();
		areaSprite2 = buttonPanel.FindChild("areaButton2").FindChild("sprite").GetComponent<UISprite>();
		areaSprite3 = buttonPanel.FindChild("areaButton3").FindChild("sprite").GetComponent<UISprite>();
		areaSprite4 = buttonPanel.FindChild("areaButton4").FindChild("sprite").GetComponent<UISprite>();
		areaSprite5 = buttonPanel.FindChild("areaButton5").FindChild("sprite").GetComponent<UISprite>();
		areaSprite6 = buttonPanel.FindChild("areaButton6").FindChild("sprite").GetComponent<UISprite>();

		areaLabel1 = buttonPanel.FindChild("areaButton1").FindChild("label").GetComponent<UILabel>();
		areaLabel2 = buttonPanel.FindChild("areaButton2").FindChild("label").GetComponent<UILabel>();
		areaLabel3 = buttonPanel.FindChild("areaButton3").FindChild("label").GetComponent<UILabel>();
		areaLabel4 = buttonPanel.FindChild("areaButton4").FindChild("label").GetComponent<UILabel>();
		areaLabel5 = buttonPanel.FindChild("areaButton5").FindChild("label").GetComponent<UILabel>();
		areaLabel6 = buttonPanel.FindChild("areaButton6").FindChild("label").GetComponent<UILabel>();

		areaNewObj1 = buttonPanel.FindChild("areaButton1").FindChild("newObj").gameObject;
		areaNewObj2 = buttonPanel.FindChild("areaButton2").FindChild("newObj").gameObject;
		areaNewObj3 = buttonPanel.FindChild("areaButton3").FindChild("newObj").gameObject;
		areaNewObj4 = buttonPanel.FindChild("areaButton4").FindChild("newObj").gameObject;
		areaNewObj5 = buttonPanel.FindChild("areaButton5").FindChild("newObj").gameObject;
		areaNewObj6 = buttonPanel.FindChild("areaButton6").FindChild("newObj").gameObject;

		// The first encyclopedia button is forced visible here; buttons 2 and 3 and their covers
		// are set later by delayLangSet.
		encyclopediaButton = tapButton.FindChild("_ButtonBG").FindChild("EncyclopediaButton").gameObject;
		encyclopediaButton.SetActive(true);
		encyclopedia2Button = tapButton.FindChild("_ButtonBG").FindChild("EncyclopediaButton2").gameObject;
		encyclopedia3Button = tapButton.FindChild("_ButtonBG").FindChild("EncyclopediaButton3").gameObject;

		encyclopedia2Cover = tapButton.FindChild("_ButtonCover").FindChild("EncyclopediaButton2_Cover").gameObject;
		encyclopedia3Cover = tapButton.FindChild("_ButtonCover").FindChild("EncyclopediaButton3_Cover").gameObject;

		if(isJapanUser) newAnim.SetActive(false);

		preLoad();
	}

	/// <summary>
	/// Runs one frame after init and sets the top button labels from unit_type. "s_" types show all
	/// three labels with covers over buttons 2 and 3. Other types get one label chosen by the first
	/// substring matched, checked in the order "normal", "event", "episode", and the extras are
	/// hidden.
	/// </summary>
	IEnumerator delayLangSet() {

		yield return null;

		if(unit_type.StartsWith("s_")) {
			
			encyclopedia2ButtonLabel.gameObject.SetActive(true);
			encyclopedia3ButtonLabel.gameObject.SetActive(true);
			encyclopedia2Button.SetActive(false);
			encyclopedia3Button.SetActive(false);
			encyclopedia2Cover.gameObject.SetActive(true);
			encyclopedia3Cover.gameObject.SetActive(true);
			
			encyclopediaButtonLabel.text = EVNEREN.Lang.getString("CL01297");
			encyclopedia2ButtonLabel.text = EVNEREN.Lang.getString("CL02779");
			encyclopedia3ButtonLabel.text = EVNEREN.Lang.getString("CL03055");
			
		} else {
			
			if(unit_type.Contains("normal")) {
				
				encyclopediaButtonLabel.text = EVNEREN.Lang.getString("CL02777");
				
			} else if(unit_type.Contains("event")) {
				
				encyclopediaButtonLabel.text = EVNEREN.Lang.getString("CL03058");
				
			} else if(unit_type.Contains("episode")) {
				
				encyclopediaButtonLabel.text = EVNEREN.Lang.getString("CL00043");
				
			}
			
			encyclopedia2ButtonLabel.gameObject.SetActive(false);
			encyclopedia3ButtonLabel.gameObject.SetActive(false);
			encyclopedia2Button.SetActive(false);
			encyclopedia3Button.SetActive(false);
			encyclopedia2Cover.gameObject.SetActive(false);
			encyclopedia3Cover.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Entry point after instantiation; unit_type must be set before getInfo, because the request
	/// sends it.
	/// </summary>
	public void init(EncyclopediaMenuDialog enParent, string unittype) {

		parent = enParent;

		unit_type = unittype;
		
		StartCoroutine(delayLangSet());
		getInfo();	

	}
	/// <summary>
	/// Clears every "new" marker before each request, so after the reply the markers reflect only
	/// that reply.
	/// </summary>
	private void setNewfalse() {

		areaNewObj1.SetActive(false);
		areaNewObj2.SetActive(false);
		areaNewObj3.SetActive(false);
		areaNewObj4.SetActive(false);
		areaNewObj5.SetActive(false);
		areaNewObj6.SetActive(false);
		newAnim.SetActive(false);
		newAnim_mage.SetActive(false);
		newAnim_sword.SetActive(false);

	}

	/// <summary>
	/// Requests the encyclopedia data for the current unit_type. A loading indicator is shown here
	/// and removed at the top of ServerConnect.
	/// </summary>
	private void getInfo() {

		setNewfalse();
		
		EVNEREN.ServerData.ServerLoading();
		
		Hashtable param = new Hashtable();
		
		param.Add("lang", EVNEREN.ServerData.lang);
		param.Add("svr", EVNEREN.ServerData.svr);
		param.Add("platform",EVNEREN.ServerData.platform);
		param.Add("uid", EVNEREN.ServerData.uid);
		
		param.Add("unittype", unit_type);
		
		param.Add("command", "encyclopediaload");
		
		// The parameters are serialized with JsonFx, while the reply is parsed with Newtonsoft in
		// ServerConnect.
		string data = JsonWriter.Serialize(param);
		
		// The name "ServerConnect" matches the public handler below, which parses the reply text.
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, data, 1, 0, "ServerConnect");
		
		StartCoroutine(httpRequest.send());

	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text) {

		EVNEREN.ServerData.ServerLoadingDelete();
		
		JToken root = JsonConvert.DeserializeObject<JToken>(text);

		string command = root.Value<string>("command");
		
		switch(command) {
		case "encyclopediaload":
			
			newAnim.SetActive(false);

			modelList = new BetterList<EncyclopediaUnitModel>();

			unitList = root.Value<JArray>("list");
			
			CCLog.Log("all unit list count is : " + unitList.Count);
			
			for(int i=0;i<unitList.Count;i++) {

				EncyclopediaUnitModel model = new EncyclopediaUnitModel();

				model.setModel(unitList[i]);

				modelList.Add(model);

				// A region's marker is switched on only by new models of the current unit_type,
				// chosen by the model's title letter; other letters set nothing.
				if(model.isNew && unit_type.Equals(model.unit_type)) {
					
					switch(model.title) {
						
					case "A":
						if(!areaNewObj1.activeSelf) {
							
							areaNewObj1.SetActive(true);
							
						}
						break;
					case "B":
						if(!areaNewObj2.activeSelf) {
							
							areaNewObj2.SetActive(true);
							
						}
						break;
					case "C":
						if(!areaNewObj3.activeSelf) {
							
							areaNewObj3.SetActive(true);
							
						}
						break;
					case "D":
						if(!areaNewObj4.activeSelf) {
							
							areaNewObj4.SetActive(true);
							
						}
						break;
					case "E":
						if(!areaNewObj5.activeSelf) {
							
							areaNewObj5.SetActive(true);
							
						}
						break;
					case "S":
						if(!areaNewObj6.activeSelf) {
							
							areaNewObj6.SetActive(true);
							
						}
						break;
						
					}
					
				} 

			} // for

			int newapotle = root.Value<int>("newapostle");
			int newmage =  root.Value<int>("newmage");
			int newsword =  root.Value<int>("newsword");
						
			// The three animations are set only for "s_" types; for other types they stay off
			// after setNewfalse.
			if(unit_type.Contains("s_")) {
				if(newapotle == 1) {
				
					newAnim.SetActive(true);
				}
				if(newmage == 1) {
					
					newAnim_mage.SetActive(true);
				}
				if(newsword == 1) {
					
					newAnim_sword.SetActive(true);
				}
			}
			
			apostleCount = root.Value<int>("APOSTLE");
			easternCount = root.Value<int>("EASTERN");
			northernCount = root.Value<int>("NORTHERN");
			southernCount = root.Value<int>("SOUTHERN");
			westernCount = root.Value<int>("WESTERN");
			middleCount = root.Value<int>("MIDDLE");
			
			// Re-runs the current tab method so the grid is rebuilt from the new modelList and
			// counts. This also clears that tab's own "new" marker straight away.
			switch(currentTapType) {
			case TAPTYPE.APOSTLE:apostle();break;
			case TAPTYPE.EASTERN:eastern();break;
			case TAPTYPE.NORTHERN:northern();break;
			case TAPTYPE.SOUTHERN:southern();break;
			case TAPTYPE.WESTERN:western();break;
			case TAPTYPE.MIDDLE:middle();break;
			}
			
			// The story list is built only for the "episode" type or when the shared
			// ENCYCLOPEDIALOAD flag is set. Items from storyList, storyList2 and storyList3 are
			// appended in that order into one grid.
			if(unit_type.Equals("episode") || EVNEREN.ServerData.ENCYCLOPEDIALOAD){
				
				JArray storyList = root.Value<JArray>("storyList");
				
				GameObject storyItemObj = ResourceFactory.Load("prefabs/EncyclopediaDialog/storyListButton") as GameObject;
				
				for(int i=0;i<storyList.Count;i++) {
					
					NGUITools.AddChild(storyGridObject, storyItemObj).GetComponent<EncyclopediStoryItem>().init(this, storyList[i]);
					
				} // for
				
				storyList = root.Value<JArray>("storyList2");
				
				for(int i=0;i<storyList.Count;i++) {
					
					NGUITools.AddChild(storyGridObject, storyItemObj).GetComponent<EncyclopediStoryItem>().init(this, storyList[i]);
					
				} // for
				
				storyList = root.Value<JArray>("storyList3");
				
				for(int i=0;i<storyList.Count;i++) {
					
					NGUITools.AddChild(storyGridObject, storyItemObj).GetComponent<EncyclopediStoryItem>().init(this, storyList[i]);
					
				} // for
				
				storyGrid.Reposition();
				
			}
			
			// Switches to the story view and clears the shared flag, so later loads of other types
			// open the unit grid instead.
			if(EVNEREN.ServerData.ENCYCLOPEDIALOAD || unit_type.Equals("episode")) {
				
				EVNEREN.ServerData.ENCYCLOPEDIALOAD = false;
				story();
				
			}
			
			StartCoroutine(delayMoveUp());
			
			break;
		case "notice":

			EVNEREN.ServerData.showToast(root.Value<string>("msg"));
			
			break;
		}
		
	}

	/// <summary>
	/// Waits one frame after the reply is handled, then calls the shared fade-in and hides the town
	/// view.
	/// </summary>
	IEnumerator delayMoveUp() {

		yield return null;
		EVNEREN.ServerData.dialogFadeIn(false, true);
		EVNEREN.ServerData.setVisibleTown(false);

	} // delayMoveUp

	/// <summary>
	/// Has no effect for Japanese users, matching the hiding done in Awake.
	/// </summary>
	public void setNewAnim(bool isNew) {

		if(!isJapanUser) newAnim.SetActive(isNew);

	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void story() {
		encyclopediaButton.SetActive(true);
		gridPanel.gameObject.SetActive(false);
		storyPanel.gameObject.SetActive(true);

		areaButton1.SetActive(false);
		areaButton2.SetActive(false);
		areaButton3.SetActive(false);
		areaButton4.SetActive(false);
		areaButton5.SetActive(false);
		areaButton6.SetActive(false);

		storyLabel.SetActive(true);
		
		encyclopediaButtonLabel.text = EVNEREN.Lang.getString("CL00355");
		unitCountLabel.text = completeStoryCount + " / " + maxStoryCount;


		
		encyclopediaButtonLabel.color = activeColor;

		if(!isJapanUser) {
			
		}

	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void encyclopedia() {

		if(!unit_type.StartsWith("s_")) return;

		unit_type = "s_apostle";
		CCLog.Log("input s_apostle");
		encyclopediaButton.SetActive(true);
		gridPanel.gameObject.SetActive(true);
		storyPanel.gameObject.SetActive(false);

		areaButton1.SetActive(true);
		areaButton2.SetActive(true);
		areaButton3.SetActive(true);
		areaButton4.SetActive(true);
		areaButton5.SetActive(true);
		areaButton6.SetActive(true);
		
		storyLabel.SetActive(false);
		unitCountLabel.text = getUnitCount + " / " + maxUnitCount;
		
		encyclopediaButtonLabel.color = activeColor;
		encyclopediaButton.SetActive(true);

		encyclopedia2Button.SetActive(false);

		encyclopedia3Button.SetActive(false);

		// s_unit
		if(unit_type.StartsWith("s_")) {
			
			encyclopedia2ButtonLabel.color = enableColor;
			encyclopedia3ButtonLabel.color = enableColor;
			
		}
		// Every encyclopedia switch returns to the apostle tab before reloading.
		currentTapType = TAPTYPE.APOSTLE;
		getInfo();
		if(!isJapanUser) {
			
		}

	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void encyclopedia2() {
		
		unit_type = "s_mage";
		CCLog.Log("input s_mage");
		gridPanel.gameObject.SetActive(true);
		storyPanel.gameObject.SetActive(false);
		
		areaButton1.SetActive(true);
		areaButton2.SetActive(true);
		areaButton3.SetActive(true);
		areaButton4.SetActive(true);
		areaButton5.SetActive(true);
		areaButton6.SetActive(true);
		
		storyLabel.SetActive(false);
		unitCountLabel.text = getUnitCount + " / " + maxUnitCount;
		
		
		encyclopediaButtonLabel.color = enableColor;
		encyclopedia2ButtonLabel.color = activeColor;		
		encyclopedia3ButtonLabel.color = enableColor;
		
		encyclopediaButton.SetActive(false);
		
		encyclopedia2Button.SetActive(true);
		
		encyclopedia3Button.SetActive(false);
		
		if(!isJapanUser) {
			
		}
		currentTapType = TAPTYPE.APOSTLE;
		getInfo();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void encyclopedia3() {
		
		unit_type = "s_sword";
		CCLog.Log("input s_sword");
		gridPanel.gameObject.SetActive(true);
		storyPanel.gameObject.SetActive(false);
		
		areaButton1.SetActive(true);
		areaButton2.SetActive(true);
		areaButton3.SetActive(true);
		areaButton4.SetActive(true);
		areaButton5.SetActive(true);
		areaButton6.SetActive(true);
		
		storyLabel.SetActive(false);
		unitCountLabel.text = getUnitCount + " / " + maxUnitCount;
		
		encyclopediaButtonLabel.color = enableColor;
		encyclopedia2ButtonLabel.color = enableColor;	
		encyclopedia3ButtonLabel.color = activeColor;
		
		encyclopediaButton.SetActive(false);
		
		encyclopedia2Button.SetActive(false);
		encyclopedia3Button.SetActive(true);

		if(!isJapanUser) {
			
		}
		currentTapType = TAPTYPE.APOSTLE;
		getInfo();	

	}	

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void close() {

		parent.gameObject.SetActive(true);

		parent.getInfo();
		
		Destroy(gameObject);

	}
}
