/*
 * Drives a special-summon screen: on wake it caches its UI parts, hides the town and sends a load
 * request. Every request (load, summon, reset) is a JSON hashtable posted to the shop URL, and
 * each reply comes back as text to ServerConnect, which switches on its "command" field. The load
 * reply fills costs, currencies, daily counters, the sorted item grid and the selected hero. After
 * that, Update counts down to the next refresh, reloads when the countdown runs out, and turns
 * two-finger pinches into item zoom.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class SpecialSummonDialog : MonoBehaviour {

	/// <summary>
	/// Label for the days left before a full reset.
	/// </summary>
	private UILabel restDay;
	/// <summary>
	/// Label for the unopened item count, shown as unopened/total.
	/// </summary>
	private UILabel restCount;
	private UILabel nowGold;
	private UILabel nowRuby;
	private UILabel nowEllanSeal;
	private UILabel nowEllanPoint;

	/// <summary>
	/// Summons used today, from the load reply; it drives the five per-kind count labels and the
	/// bonus gauge.
	/// </summary>
	public int todaycount;


	private UILabel restGoldSummon;
	private UILabel restRubySummon;
	private UILabel restEllanSummon;
	private UILabel resetTime;

	private GameObject animPanel;

	private UILabel goldLabel;
	private UILabel rubyLabel;
	private UILabel ellansealLabel;

	private UISprite starSprite;
	private UILabel heroNameLabel;
	/// <summary>
	/// Never written after creation in this class.
	/// </summary>
	private JArray myOpenList = new JArray();
	private UIGrid itemGrid;
	private GameObject gridObj;
	/// <summary>
	/// Stays false until the first load reply, so Update does nothing before any state has arrived.
	/// </summary>
	private bool isupdate = false;

	/// <summary>
	/// Layout cursor for the next item button; setIcon resets it to the top-left corner before each
	/// layout.
	/// </summary>
	private float startX = -210f;
	private float startY = 210f;


	private string selheroid;

	/// <summary>
	/// Despite its name, holds the number of items not yet opened, counted in setIcon; zero means
	/// every item is open.
	/// </summary>
	private int allOpenCount;
	private int restDayCount;

	private UISprite resetSprite;
	/// <summary>
	/// Set on load when a reset is due; it decides whether resetsummon resets at once or asks
	/// first, and which button sprite is shown.
	/// </summary>
	private bool checkreset = false;

	public long goldcost;
	public int rubycost;
	public int ellancost;

	private UILabel freeCountLabel;
	private UILabel goldCountLabel;
	private UILabel rubyCountLabel;
	private UILabel selectCountLabel;
	private UILabel ellansealCountLabel;

	public int selectrubycost;
	public int selectellancost;
	public int repeatellancost;

	/// <summary>
	/// Also copied into ServerData so the help dialog can show it.
	/// </summary>
	public int forceresetellancost;


	

	private GameObject addPanel;
	
	
	
	private Transform itemPrefab;
	private UIPanel gridPanel;
	private UIScrollView scrollView;
	
	private float zoomSpeed = 0.1f;
	/// <summary>
	/// Finger distance at the last zoom step; zero means no pinch is in progress.
	/// </summary>
	private float bDistance;

	private UISlider freeSummonCounter;
	private UILabel freeSummonLabel;

	

	/// <summary>
	/// Seconds until the next server refresh, taken from the reply's "gentime" and counted down in
	/// Update.
	/// </summary>
	private float refreshTime;


	/// <summary>
	/// Pairs an item's sort key and open flag with its JSON token, so items can be sorted without
	/// losing the data that is handed to each button.
	/// </summary>
	private struct SpecialSummonSortObj
	{
		public int idx;
		public string itemid;
		public bool isopen;
		public JToken token;
	}



	void Awake () {
		
		restDay = transform.FindChild("LabelPanel/DayLabel").GetComponent<UILabel>();
		restCount = transform.FindChild("LabelPanel/CountLabel").GetComponent<UILabel>();
		nowGold = transform.FindChild("ButtonPanel/GoldButton/GoldLabel").GetComponent<UILabel>();
		nowRuby = transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
		nowEllanSeal = transform.FindChild("ButtonPanel/EllanButton/EllanLabel").GetComponent<UILabel>();
        nowEllanPoint = transform.FindChild("ButtonPanel/PointBUtton/PointLabel").GetComponent<UILabel>();
		goldLabel = transform.FindChild("SummonInfoPanel/LabelPanel/goldLabel").GetComponent<UILabel>();
		rubyLabel = transform.FindChild("SummonInfoPanel/LabelPanel/rubyLabel").GetComponent<UILabel>();
		ellansealLabel = transform.FindChild("SummonInfoPanel/LabelPanel/ellansealLabel").GetComponent<UILabel>();
		resetTime = transform.FindChild("SummonInfoPanel/LabelPanel/gmtLabel").GetComponent<UILabel>();
			
		animPanel = transform.FindChild("HeroPanel/anim").gameObject;
		starSprite = transform.FindChild("HeroPanel/starSprite").GetComponent<UISprite>();
		heroNameLabel = transform.FindChild("HeroPanel/nameLabel").GetComponent<UILabel>();
		itemGrid = transform.FindChild("SummonItemPanel/Grid").GetComponent<UIGrid>();
		gridObj = transform.FindChild("SummonItemPanel/Grid").gameObject;

		resetSprite = transform.FindChild("HeroPanel/ResetButton/SpriteButton").GetComponent<UISprite>();

		freeCountLabel = transform.FindChild("SummonInfoPanel/LabelPanel/freecountLabel").GetComponent<UILabel>();
		goldCountLabel = transform.FindChild("SummonInfoPanel/LabelPanel/goldcountLabel").GetComponent<UILabel>();
		rubyCountLabel = transform.FindChild("SummonInfoPanel/LabelPanel/rubycountLabel").GetComponent<UILabel>();
		selectCountLabel = transform.FindChild("SummonInfoPanel/LabelPanel/selectcountLabel").GetComponent<UILabel>();
		ellansealCountLabel = transform.FindChild("SummonInfoPanel/LabelPanel/ellansealcountLabel").GetComponent<UILabel>();

		// Starts the first load; the reply later fills the screen through ServerConnect.
		getInfo();

		addPanel = transform.FindChild("SummonItemPanel/Grid/itemPrefab/addPanel").gameObject;
		
		
		
		
		itemPrefab = transform.FindChild("SummonItemPanel/Grid/itemPrefab");
		gridPanel = transform.FindChild("SummonItemPanel").GetComponent<UIPanel>();
		
		scrollView = gridPanel.GetComponent<UIScrollView>();
		// Dragging has no momentum or spring-back; pinch zoom is handled by hand in Update.
		scrollView.dragEffect = UIScrollView.DragEffect.None;

		freeSummonCounter = transform.FindChild("BonusPanel/gageBar").GetComponent<UISlider>();
		freeSummonLabel = transform.FindChild("BonusPanel/countLabel").GetComponent<UILabel>();
		
		
		




		
		ServerData.setVisibleTown(false);
		ServerData.dialogFadeIn(false, true);

		if (ServerData.isTapjoyOn) {
			// Shows a named ad placement only when the matching ServerData flag is on.
			TapjoyUnityManager.showPlacement("ClickSpecialSummon");
		}


	}

	


	/// <summary>
	/// Asks the server to summon item num; selectellan is sent as-is. The loading indicator stays
	/// up until ServerConnect removes it, and the reply arrives as command "specialsummon".
	/// </summary>
	public void requestOpen(int num, int selectellan = 0) {




		ServerData.ServerLoading();

		Hashtable hash = new Hashtable();

		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("num",num);
		hash.Add("selectellan",selectellan);
		hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
		
		hash.Add("command", "specialsummon");
		
		
		string json = (JsonWriter.Serialize (hash));

		HTTPREQUEST.HttpRequest resquest = new HTTPREQUEST.HttpRequest (HttpUrlFactory.SHOP,
		                                                                this.gameObject,
		                                                                json,
		                                                                1,
		                                                                0,
		                                                                "ServerConnect");
		
		
		// The request runs as a coroutine and calls ServerConnect on this object by name when it
		// gets a reply.
		StartCoroutine (resquest.send ());




	}




	void Update () {

		if(!isupdate) {
			return;
		}




		// Counts the refresh timer down and shows it as hours, minutes and seconds.
		if(refreshTime > 0) {
			refreshTime -= Time.deltaTime;

			string temp = ServerData.TimeText3(refreshTime);
			string[] temparr = temp.Split(':');
			string hour = string.Empty;
			string minute = string.Empty;
			string seconds = string.Empty;
			
			
			// TimeText3 may drop leading fields, so missing parts are filled with "0"; for example
			// "05:30" splits into two parts and becomes hour "0", minute "05", seconds "30".
			if(temparr.Length > 2) {
				
				
				
				hour = temparr[0];
				minute = temparr[1];
				seconds = temparr[2];
			}
			else if(temparr.Length > 1) {
				
				
				
				
				hour = "0";
				
				
				minute = temparr[0];
				seconds = temparr[1];
			}
			else {

				
				
				hour = "0";
				
				
				minute = "0";
				seconds = temparr[0];
			}
			

			
			resetTime.text = LangFormatString.formatString(Lang.getString("CL03005", false),new string[] {hour, minute, seconds});
		}
		else {

			// Once the countdown reaches zero, state is reloaded; the reply sets refreshTime again
			// from "gentime".
			getInfo();
		}

		

		
		int count = Input.touchCount;
		
		// A pinch zooms only after the finger gap changes by more than 30 pixels since the last
		// step. For example, with bDistance 100, a gap of 135 zooms in and makes 135 the new base.
		if(count == 2) {
			
			
			float currDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			
			if(bDistance == 0) {
				bDistance = currDistance;
			}
			
			if(currDistance > bDistance + 30) {
				zoomIn();
				
				bDistance = currDistance;
			}
			else if(currDistance < bDistance - 30) {
				zoomOut();

				bDistance = currDistance;
			}
		}
		else {
			
			// No pinch: clear the base distance and allow free drag on both axes again.
			bDistance = 0;
			
			scrollView.customMovement = new Vector2(1,1);
		}
		
	} 
	
	
	/// <summary>
	/// Shrinks the item grid by one step (0.1 at normal time scale), never below scale 1, and
	/// freezes scroll movement while zooming.
	/// </summary>
	void zoomOut() {
		
		
		scrollView.customMovement = new Vector2(0, 0);
		
		
		float scaleValue = itemPrefab.localScale.x;
		
		float currScale = scaleValue;
		
		scaleValue -= zoomSpeed * Time.timeScale;
		
		if(scaleValue < 1) {
			scaleValue = 1;
		}
		
		// Passes the scale change first and the new scale second; a zero change or a return to
		// scale 1 puts the panel back at its home position.
		setDragPanelPosition((currScale-scaleValue), scaleValue);
		
		
		
		itemPrefab.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
		
	}
	
	
	/// <summary>
	/// Grows the item grid by one step, capped at 1.35; for example, 1.3 plus 0.1 gives 1.4, which
	/// is cut back to 1.35.
	/// </summary>
	void zoomIn() {

		scrollView.customMovement = new Vector2(0, 0);


		float scaleValue = itemPrefab.localScale.x;
		
		scaleValue += zoomSpeed * Time.timeScale;
		
		
		if(scaleValue > 1.35f) {
			
			
			scaleValue = 1.35f;
			
		}
		
		
		
		
		
		itemPrefab.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
	}
	
	/// <summary>
	/// Puts the clipped grid panel back at x -210 with no clip offset when the scale did not change
	/// or has returned to 1. Other cases change nothing.
	/// </summary>
	void setDragPanelPosition(float scaleValue, float currScale) {
		
		if(scaleValue == 0) {
			gridPanel.transform.localPosition = new Vector3(-210f, 0,gridPanel.transform.localPosition.z);
			gridPanel.clipOffset = Vector2.zero;
			return;
		}
		
		if(currScale == 1) {
			gridPanel.transform.localPosition = new Vector3(-210f, 0,gridPanel.transform.localPosition.z);
			gridPanel.clipOffset = Vector2.zero;
			return;
		}
		
		
		
		if(scaleValue < 0) {
			scaleValue = -scaleValue;
			
			
		}
		
	}










	/// <summary>
	/// Sends the "specialsummonload" request; the reply resets every counter, cost and label in
	/// ServerConnect.
	/// </summary>
	private void getInfo() {


		ServerData.ServerLoading();
		
		
		Hashtable hash = new Hashtable();
		
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("command", "specialsummonload");
		
		
		
		string json = (JsonWriter.Serialize (hash));

		HTTPREQUEST.HttpRequest resquest = new HTTPREQUEST.HttpRequest (HttpUrlFactory.SHOP,
		                                                                this.gameObject,
		                                                                json,
		                                                                1,
		                                                                0,
		                                                                "ServerConnect");
		
		
		StartCoroutine (resquest.send ());
	}


	/// <summary>
	/// Shows the four ServerData currency totals with thousands separators.
	/// </summary>
	public void setMoneyLabel() {
	
		nowGold.text = string.Format("{0:N0}", ServerData.gold);
		nowRuby.text = string.Format("{0:N0}", ServerData.cash);
        nowEllanPoint.text = string.Format("{0:N0}", ServerData.ellanpoint);
		nowEllanSeal.text = string.Format("{0:N0}", ServerData.ellan);
	}

	[Beebyte.Obfuscator.SkipRename]
	void resetsummon() {

		// When a reset is due it is requested at once; otherwise a popup is opened and given this
		// dialog, so it can call back into it.
		if(checkreset) {
			requestResetSummon();
		}
		else {
			GameObject popupObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonPopup") as GameObject);
			popupObj.GetComponent<specialSummonPopupManager>().init_reset(this);
		}



		
	}






	/// <summary>
	/// Sends "specialsummonreset" with isforce passed as-is; on reply, ServerConnect hands off to
	/// the town info screen and destroys this dialog.
	/// </summary>
	public void requestResetSummon(int isforce = 0) {
		

		ServerData.ServerLoading();
		
		
		Hashtable hash = new Hashtable();
		
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("isforce",isforce);
		hash.Add("command", "specialsummonreset");
		
		
		
		string json = (JsonWriter.Serialize (hash));

		HTTPREQUEST.HttpRequest resquest = new HTTPREQUEST.HttpRequest (HttpUrlFactory.SHOP,
		                                                                this.gameObject,
		                                                                json,
		                                                                1,
		                                                                0,
		                                                                "ServerConnect");
		
		
		StartCoroutine (resquest.send ());
	}







	/// <summary>
	/// Replaces the hero illustration with the one for selheroid. The id's last character is parsed
	/// as the star count, so an id ending in "5" gives the sprite name maxGrade + "Star5". A
	/// non-digit last character makes int.Parse throw.
	/// </summary>
	private void setSelectHeroAnim() {

		ServerData.deleteItem(animPanel);

		// The cast gives null if the id is not in the hash, and the next line would then fail.
		UnitBaseStatModel model = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[selheroid];

		heroNameLabel.text = "[9900dd]"+model.unitName;

		string starlength  = selheroid.Substring(selheroid.Length-1, 1);

		int cstarlength = int.Parse(starlength);

		starSprite.spriteName = (model.maxGrade)+"Star"+(cstarlength);

		GameObject unitObj = NGUITools.AddChild(animPanel, ResourceFactory.Load("prefabs/Heroillust/"+model.prefabs) as GameObject);


		// The illustration's mesh is moved to sorting order 2, so it draws above renderers with a
		// lower order.
		unitObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 2;


	}




	/// <summary>
	/// Rebuilds the item grid from the server list: it sorts the items by idx, lays out eight
	/// buttons per row and counts the unopened ones.
	/// </summary>
	private void setIcon(JArray itemList) {



		BetterList<SpecialSummonSortObj> temp = new BetterList<SpecialSummonSortObj>();

		for(int i=0; i<itemList.Count; i++) {
			JToken item = itemList[i];

			SpecialSummonSortObj obj = new SpecialSummonSortObj();


			obj.idx = item.Value<int>("idx");
			obj.itemid = item.Value<string>("itemid");
			obj.isopen = item.Value<bool>("isopen");
			obj.token = item;
			temp.Add(obj);


		}

		BetterList<SpecialSummonSortObj> tempList = new BetterList<SpecialSummonSortObj>();


		// Insertion sort by ascending idx. An item with an equal idx goes after the ones already
		// placed, so equal keys keep their server order.
		for(int i=0; i<temp.size; i++) 
		{
			int exidx = 0;
			for(int j=0; j<tempList.size; j++)
			{
				if(temp[i].idx < tempList[j].idx)
				{
					break;
				}
				else
				{
					exidx ++;
				}
			}

			tempList.Insert(exidx, temp[i]);
		}





		// Clears the old buttons before adding new ones.
		ServerData.deleteItem(addPanel);
		int restItem = 0;
		startX = -210f;
		startY = 210f;

		GameObject item_obj = ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonItemButton") as GameObject;

		for(int i=0; i<tempList.size; i++) {

			
			GameObject eventobj = NGUITools.AddChild(addPanel, item_obj);
			SpecialSummonItemButton specialobj = eventobj.GetComponent<SpecialSummonItemButton>();
			specialobj.init(this, tempList[i].token);
			eventobj.transform.localPosition = new Vector3(startX, startY, eventobj.transform.localPosition.z);
			
			startX += 60f;
			int temp2 = i%8;
			

			
			// Wraps after every eighth button (i % 8 == 7). For example, the button at i = 7 sits
			// at x 210, and then the cursor moves to x -210, 60 units lower.
			if(temp2 > 6) {
				startX = -210f;
				startY -= 60f; 
			}

			if(!tempList[i].token.Value<bool>("isopen")) {
				restItem++;
			}

		}

		allOpenCount = restItem;

		// Shows unopened over total; for example, 3 unopened of 24 gives "...3/24".
		restCount.text = Lang.getString("CL03011", false)+restItem.ToString()+"/"+tempList.size.ToString();

		itemGrid.Reposition();



	}




	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect (string text) {
		


		ServerData.ServerLoadingDelete();
		
		
		string command = null;

		JToken info = JsonConvert.DeserializeObject<JToken>(text);

		command = info.Value<string>("command");

		

		switch (command) {

		case "specialsummonload" :

			// A reply with no selected hero closes the dialog instead of filling it.
			if(info.Value<bool>("isselhero")) {
			

			GameObject button_Obj =  ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonItemButton") as GameObject;


			

			JArray list = info.Value<JArray>("summonlist");

			int index = 0;




			todaycount = info.Value<int>("todaycount");
			

			

			// Must run before allOpenCount is tested below, because it sets that count.
			setIcon(list);



				restDayCount = info.Value<int>("fullresettime");

			// Negative days are treated as zero, which also makes a reset due below.
			if(restDayCount < 0) {
				restDayCount = 0;
			}

			restDay.text = Lang.getString("CL03012", false)+LangFormatString.formatString(Lang.getString("CL01607", false), new string[] { restDayCount.ToString() });




			// Each summon kind is allowed once a day, in order. A label shows 0/1 once todaycount
			// passes its position; for example, todaycount 2 marks the free and gold summons used
			// and leaves ruby, select and seal available.
			freeCountLabel.text = (todaycount > 0 ? "0/1":"1/1");

			goldCountLabel.text = (todaycount > 1 ? "0/1":"1/1");

			rubyCountLabel.text = (todaycount > 2 ? "0/1":"1/1");

			selectCountLabel.text = (todaycount > 3 ? "0/1":"1/1");

			ellansealCountLabel.text = (todaycount > 4 ? "0/1":"1/1");

			refreshTime= info.Value<float>("gentime");


			// Currencies are stored in ServerData before setMoneyLabel reads them back.
			ServerData.cash = info.Value<int>("cash");

			ServerData.gold = info.Value<long>("gold");

			ServerData.ellan = info.Value<int>("ellan");

            ServerData.ellanpoint = info.Value<long>("ellanpoint");

			goldcost = info.Value<long>("goldcost");

			rubycost = info.Value<int>("rubycost");

			ellancost = info.Value<int>("ellancost");

			selectellancost = info.Value<int>("selectellancost");

			selectrubycost = info.Value<int>("selectrubycost");

			repeatellancost = info.Value<int>("repeatellancost");

			forceresetellancost = info.Value<int>("forceresetellancost");

			ServerData.forceresetellancost = forceresetellancost;

			setMoneyLabel();


			selheroid = info.Value<string>("myselhero");

			setSelectHeroAnim();


			isupdate = true;



			// A reset is due when every item is open or the reset period has ended. checkreset
			// must be set before resetsummon runs, so the reset is sent directly and not through
			// the popup.
			if(allOpenCount == 0 || restDayCount <= 0) {
				checkreset = true;
			}

			if(restDayCount <= 0) {
				resetsummon();
			}

			if(checkreset) {
				resetSprite.spriteName = "RedButton_135x60";
			}
			else {
				resetSprite.spriteName = "GrayButton_135x60";
			}


			// The bonus gauge fills in steps of five. For counts 1-5 it shows count/5; above 5 it
			// shows (count - 6) % 6, so 8 gives 2, a value of 0.4 and "2/5". A count of zero
			// leaves the gauge as it was.
			if(todaycount > 0 && todaycount < 6) {
				float tempvalue = todaycount/5f;
				CCLog.Log("tempvalue is 1 : "+tempvalue);
				freeSummonCounter.value = tempvalue;

				freeSummonLabel.text = todaycount.ToString()+"/5";
			}
			else if(todaycount > 5) {
				float temp = (todaycount-6)%6;
				float tempvalue = temp/5f;
				CCLog.Log("tempvalue is 2 : "+tempvalue);
				freeSummonCounter.value = tempvalue;

				freeSummonLabel.text = temp.ToString()+"/5";
			}
		} 
		else {
			close();
		}

		CCLog.Log("result is : " + info.ToString());

		break;



		case "specialsummon" :

			// Opens the result popup in the shared dialog panel and gives it the won item and this
			// dialog.
			GameObject eventobj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonResult") as GameObject);
			
			
			JToken mItem =  info.Value<JToken>("getItem");
			
			eventobj.GetComponent<SpecialSummonResult>().init(this, mItem);

			CCLog.Log("get item is : " + info.ToString());



			break;


		case "specialsummonreset" :
			// Hands control to the town info screen's special summon entry, then destroys this
			// dialog at once, without the fade or town restore that close does.
			ServerData.townmanager.info.specialSummon();
			imediateClose();
			break;


			case "notice" :
			// A notice can ask for a reload; the message is shown as a toast either way.
			if(info.Value<int>("needreset") == 1)
			{
				getInfo();
			}
			ServerData.showToast(info.Value<string>("msg"), false);
			break;


		}

	}


	/// <summary>
	/// Reloads all state from the server.
	/// </summary>
	public void doReset() {
		getInfo();
	}

	[Beebyte.Obfuscator.SkipRename]
	public void goldReset() {
		setMoneyLabel();
	}

	private void imediateClose() {
		Destroy(gameObject);
	}

	
	[Beebyte.Obfuscator.SkipRename]
	void close() {
		
		ServerData.dialogFadeIn(true, true);
		
		ServerData.setVisibleTown(true);
		ServerData.viewmap();
		ServerData.familyNewCheck();
		Destroy(gameObject, 0.4f);
	}
	
	
	[Beebyte.Obfuscator.SkipRename]
	void OnClickGold() {
		GameObject interface_obj = GameObject.Find ("Interface");

		

		if (interface_obj != null) {
			
			InterfaceManager interfaceObj = interface_obj.GetComponent<InterfaceManager> ();
			
			if (interfaceObj != null) {
				
				interfaceObj.goldClicked(gameObject);

				ServerData.addBeforeUiObject(gameObject);
				
			}
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void OnClickRuby() {
		GameObject interface_obj = GameObject.Find ("Interface");

		

		if (interface_obj != null) {
			
			InterfaceManager interfaceObj = interface_obj.GetComponent<InterfaceManager> ();
			
			if (interfaceObj != null) {
				
				interfaceObj.stageCashClicked(gameObject);

				ServerData.addBeforeUiObject(gameObject);
				
			}

            
		}
	}


	
	
	[Beebyte.Obfuscator.SkipRename]
	void ellanClicked() {

		GameObject popupObj = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/PackageShop/pointPopupPrefab") as GameObject);
		popupObj.GetComponent<EllanPointChangeDialog>().setReturnObj(gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void help() {

		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/specialSummonHelpDialog") as GameObject);
	}

	
	
}
