/*
 * Drives one tab of the black-market dialog for the gold, honor or adventure currency. init reads
 * the item list and the remaining refresh time for the parent's type, sorts entries by num, and
 * reuses or trims the item buttons kept in objList. It then shows the currency total. Update
 * counts refreshTime down each frame and asks the parent to reload when it reaches zero. A refresh
 * click goes from refreshClicked through a confirmation dialog to refresh, which checks cash,
 * blocks repeats for one second and calls requestRefresh.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Collections.Generic;

public class BM_GoldAddPanel : MonoBehaviour {
	
	public BlackMarketDialog bm_parant {get; set;}
	
	protected UIPanel gridPanel;
	protected UIGrid grid;
	protected GameObject gridObj;

	protected GameObject coinPanelObj;

	protected UISprite iconSprite;
	
	protected UIScrollView scrollView;

	protected UILabel timeLabel;
	protected UILabel cashLabel;
	protected UILabel goldLabel;
	
	/// <summary>
	/// Seconds left until the shop list refreshes. init sets it and Update decrements it.
	/// </summary>
	protected float refreshTime;
	protected StringBuilder sb;
	
	/// <summary>
	/// Set by init to start the countdown in Update. It is cleared once refreshTime runs out, so
	/// only one reload request is sent per init.
	/// </summary>
	protected bool isRefresh;
	
	/// <summary>
	/// Click guard that stays true for one second after refresh sends a request.
	/// </summary>
	protected bool buttonflag;

	/// <summary>
	/// Currency animation under coinPanelObj. It is destroyed and recreated on every init.
	/// </summary>
	protected GameObject coinObj;

	/// <summary>
	/// Item buttons kept across init calls, so they can be initialised again instead of recreated.
	/// </summary>
	protected BetterList<GameObject> objList;

	void Awake() {
		this.gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		this.grid = this.gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		this.gridObj = this.grid.gameObject;
		this.scrollView = this.gridPanel.GetComponent<UIScrollView>();
		
		Transform buttonPanel = transform.FindChild("ButtonPanel");
		
		this.coinPanelObj = buttonPanel.FindChild("GoldButton").gameObject;
		this.iconSprite = this.coinPanelObj.transform.FindChild("MainBG").FindChild("iconSprite").GetComponent<UISprite>();

		Transform changeButton = buttonPanel.FindChild("ChangeButton");
		this.timeLabel = changeButton.FindChild("Time").GetComponent<UILabel>();
		this.cashLabel = changeButton.FindChild("Cash").GetComponent<UILabel>();
		this.goldLabel = buttonPanel.FindChild("GoldButton").FindChild("Label").GetComponent<UILabel>();
		changeButton.FindChild("TimeText").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00619");
		changeButton.FindChild("Refresh").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00620");
		
		this.timeLabel.text = string.Empty;
		this.cashLabel.text = "8";
		
		isRefresh = false;
		
		buttonflag = false;
	}
	
	
	/// <summary>
	/// For GOLD, closes the whole dialog and opens the gold purchase through the town info. For
	/// HONOR, ADVENTURE and GODJAIL, opens the black-market popup with that currency's key at z
	/// -50. Any other type does nothing.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void goldaddclicked() {
		
		
		GameObject obj = null;
		if(bm_parant.type.CompareTo("GOLD") == 0)
		{
			bm_parant.closeAll();
			EVNEREN.ServerData.townmanager.info.goldClicked(null);
		}
		else if(bm_parant.type.CompareTo("HONOR") == 0)
		{	
			obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/BlackMarket/blackMarketPopUpPrefab") as GameObject);
			obj.GetComponent<BlackMarketPopUpManager>().init("HONOR_COIN", this.bm_parant);
			obj.transform.localPosition = new Vector3(0,0,-50f);
		
		}
		else if(bm_parant.type.CompareTo("ADVENTURE") == 0)
		{	
			obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/BlackMarket/blackMarketPopUpPrefab") as GameObject);
			obj.GetComponent<BlackMarketPopUpManager>().init("ADVEN_COIN", this.bm_parant);
			obj.transform.localPosition = new Vector3(0,0,-50f);
			
		} 
		else if(bm_parant.type.CompareTo("GODJAIL") == 0)
		{
			obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/BlackMarket/blackMarketPopUpPrefab") as GameObject);
			obj.GetComponent<BlackMarketPopUpManager>().init("GODJAIL_BADGE", this.bm_parant);
			obj.transform.localPosition = new Vector3(0,0,-50f);
			
		}

	}
	/// <summary>
	/// Uses refreshPrice for GOLD and refreshPrice2 for every other type. With enough cash, opens a
	/// consume dialog carrying this gameObject and "refresh", the name of the method below.
	/// Otherwise it opens the ruby purchase dialog on the parent.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void refreshClicked() {
		int cost = 0;
		if(bm_parant.type == "GOLD"){
			cost = bm_parant.refreshPrice;
		}else{
			cost = bm_parant.refreshPrice2;
		}

		string message = LangFormatString.formatString(EVNEREN.Lang.getString("CL00238"), new string[]{cost.ToString()});
		if(EVNEREN.ServerData.cash >= cost) {
			EVNEREN.ServerData.consumeDialog(gameObject, "refresh", EVNEREN.Lang.getString("CL00443"), "ruby", cost.ToString(), 
			                                   EVNEREN.Lang.getString("CL00444"), EVNEREN.Lang.getString("CL00445"));
		}
		else {
			EVNEREN.ServerData.rubyPurchaseDialog(bm_parant.gameObject);
		}
	}
	
	
	/// <summary>
	/// The cash check runs before the click guard, so the shortage toast appears even during the
	/// one-second lockout.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void refresh() {
		// Checks against refreshPrice for GOLD and refreshPrice2 for the other types.
		if(EVNEREN.ServerData.cash < (bm_parant.type == "GOLD" ? bm_parant.refreshPrice : bm_parant.refreshPrice2))
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00269"), false);
			
			return;
		}
		
		
		// Repeated calls within one second return here. For example, two taps 0.3 s apart send a
		// single requestRefresh.
		if(this.buttonflag)
		{
			return;
		}
		this.buttonflag = true;
		StartCoroutine(resetButton());
		
		this.bm_parant.requestRefresh();
	}
	IEnumerator resetButton()
	{
		yield return new WaitForSeconds(1f);
		this.buttonflag = false;
	}
	
	
	/// <summary>
	/// Relies on Awake having looked up coinPanelObj, iconSprite and the labels used here.
	/// </summary>
	public virtual void init(BlackMarketDialog bm_parant, JToken result) {
		this.bm_parant = bm_parant;
		
		
	
		JArray jsonarray = null;

		// The old animation is destroyed first, so coinObj is null at the checks below and a new
		// one is built on each call.
		if(coinObj != null)
		{
			Destroy (coinObj);
			coinObj = null ;
		}


		if(bm_parant.type.CompareTo("GOLD") == 0)
		{
			jsonarray = result.Value<JArray>("listGold");
			this.refreshTime = result.Value<float>("remainTimeGold");

			if(coinObj == null)
			{
				coinObj = NGUITools.AddChild(this.coinPanelObj , ResourceFactory.Load("prefabs/BlackMarket/GoldAnim") as GameObject);			
			}
			coinObj.transform.localPosition = new Vector3(-110,1,-1);
			
			iconSprite.spriteName = "PlusButton";
		}
		else
		{
			
			
			if(coinObj == null)
			{
				coinObj = NGUITools.AddChild(this.coinPanelObj , ResourceFactory.Load("prefabs/BlackMarket/CoinAnim") as GameObject);
			
			}
			coinObj.transform.localPosition = new Vector3(-110,-3,-1);
			
			if(bm_parant.type.CompareTo("HONOR") == 0) {
				jsonarray = result.Value<JArray>("listHonor");
				this.refreshTime = result.Value<float>("remainTimeHonor");
				
				coinObj.GetComponentInChildren<UISprite>().spriteName = "HONOR_COIN";
				
			}
			else if(bm_parant.type.CompareTo("ADVENTURE") == 0) {
				jsonarray = result.Value<JArray>("listAdventure");
				this.refreshTime = result.Value<float>("remainTimeAdventure");
				
				coinObj.GetComponentInChildren<UISprite>().spriteName = "ADVEN_COIN";
			}
			
			iconSprite.spriteName = "PlusButton";
		}

		// Subtracts the parent's FlowTime from the server's remaining seconds. For example,
		// remainTimeGold 600 with FlowTime 15 starts the countdown at 585.
		this.refreshTime -= bm_parant.FlowTime;

		// Stable insertion sort by ascending num. An entry goes before the first strictly larger
		// num, so nums 3,1,3,2 become 1,2,3,3 with the two 3s in input order.
		JArray sortArray = new JArray();
		for(int i=0;i<jsonarray.Count;i++)
		{
			int num1 = jsonarray[i].Value<int>("num");
			bool inserted = false;
			
			for(int j=0;j<sortArray.Count;j++ )
			{
				int num2 = sortArray[j].Value<int>("num");
				if(num1 < num2)
				{
					sortArray.Insert(j,jsonarray[i]);
					inserted = true;
					break;
				}
			}
			if(!inserted)
			{
				sortArray.Add(jsonarray[i]);
			}
		}

		GameObject prefab = ResourceFactory.Load("prefabs/BlackMarket/BlackMarketItemButton") as GameObject;
		if(objList == null)
		{
			objList = new BetterList<GameObject>();
		}

		// startindex marks where surplus buttons begin. It starts at the entry count, so buttons
		// left over from a longer earlier list get trimmed.
		int startindex = sortArray.Count;
		for(int i=0;i<sortArray.Count;i++)
		{
			// An entry with an itemid gets the button at its own index; a new button is created
			// only when objList has no button there yet. The first entry without an itemid, at an
			// index that already has a button, ends the loop and becomes startindex.
			if(string.IsNullOrEmpty(sortArray[i].Value<string>("itemid")) == false)
			{
				if(objList.size <= i)
				{
					GameObject btnObj = NGUITools.AddChild(gridObj , prefab);
					btnObj.GetComponent<BlackMarketItemButton>().init(this, sortArray[i]);
					objList.Add(btnObj);
				}
				else
				{
					objList[i].GetComponent<BlackMarketItemButton>().init(this, sortArray[i]);
				}
			}
			else
			{
				if(objList.size > i)
				{
					startindex = i;
					break;
				}
			}
		}

		// Removes buttons from startindex to the end of the list. For example, 5 old buttons and 3
		// listed items give startindex 3, so indices 3 and 4 are removed. A startindex of 0
		// removes nothing.
		while(startindex > 0 && objList.size > startindex)
		{
			Destroy(objList[startindex]);
			objList.RemoveAt(startindex);
		}
		
		// A positive mygold, myHonor or myAdvCoin on the parent is shown once and then reset to 0.
		// Later inits fall back to the ServerData total.
		if(bm_parant.type == "GOLD"){
			if(bm_parant.mygold > 0){
				this.goldLabel.text = string.Format("{0:N0}",bm_parant.mygold);
				bm_parant.mygold = 0;
			}else{
				this.goldLabel.text = string.Format("{0:N0}",EVNEREN.ServerData.gold);
			}
		} else if(bm_parant.type == "HONOR") {
			if(bm_parant.myHonor > 0){
				this.goldLabel.text = string.Format("{0:N0}", bm_parant.myHonor);
				bm_parant.myHonor = 0;
			}else{
				this.goldLabel.text = string.Format("{0:N0}",EVNEREN.ServerData.hcoin);
			}
		} else if(bm_parant.type == "ADVENTURE") {
			if(bm_parant.myAdvCoin > 0){
				this.goldLabel.text = string.Format("{0:N0}", bm_parant.myAdvCoin);
				this.bm_parant.myAdvCoin = 0;
			}else{
				this.goldLabel.text = string.Format("{0:N0}",EVNEREN.ServerData.advcoin);
			}
		}
		
		this.grid.repositionNow = true;
		
		
		this.isRefresh = true;

		// The grid's scroll view is disabled while the black-market tutorial runs.
		if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
		{
			this.gridPanel.GetComponent<UIScrollView>().enabled = false;
		}
	}



	/// <summary>
	/// Starts dealyInit, which presses the scroll view and waits one frame. It then sets the panel
	/// position and clip offset back to zero and updates the scrollbars.
	/// </summary>
	public virtual void resetDrag()
	{
		StartCoroutine(dealyInit());
	}
	
	IEnumerator dealyInit()
	{
		this.scrollView.Press(true);
		yield return null;

		gridPanel.transform.localPosition = Vector3.zero;
		gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		this.scrollView.UpdateScrollbars ();
	}
	
	
	/// <summary>
	/// When refreshTime reaches zero, isRefresh is cleared before the request, so the reload is
	/// asked for only once. GUILD calls requestLoad and every other type calls requestAllLoad.
	/// </summary>
	void Update() {
		
		
		if(isRefresh)
		{
			if(this.refreshTime > 0f)
			{
				this.refreshTime -= Time.deltaTime;
				this.timeLabel.text = EVNEREN.ServerData.TimeText3(this.refreshTime);
			}
			else
			{
				this.isRefresh = false;
				if(bm_parant.type == "GUILD")
				{
					this.bm_parant.requestLoad();
				}
				else
				{
					this.bm_parant.requestAllLoad();
				}
			}
		}
	}
}
