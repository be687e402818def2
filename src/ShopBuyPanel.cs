/*
 * Loads one category of shop items (cash, gold, stamina, premium or recommend) from the shop
 * server and lays them out as buttons in a horizontally scrolling grid. init picks the category.
 * Each request method shows the loading indicator, sets shopParent.type and the category flags,
 * then posts a JSON command to the shop URL, naming this game object and ServerConnect as the
 * reply target. ServerConnect rebuilds the grid from the reply's list and starts a coroutine that
 * keeps the left and right arrow buttons in step with the scroll offset. left and right spring the
 * clipped panel along the contents.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ShopBuyPanel : MonoBehaviour
{
	private Transform contentPanelTrans;
	private UIGrid grid;
	private UIPanel gridPanel;
	private GameObject gridObject;
	
	protected GameObject leftButtonObj;
	protected GameObject rightButtonObj;
	
	ShopDialog _shopParent = null;
	
	public ShopDialog shopParent {
		set { _shopParent = value; }
		get { return _shopParent; }
	}

	/// <summary>
	/// The last request method that ran sets its own flag and clears the others, and each request
	/// method sends nothing while its own flag is set, so a repeat request for the category already
	/// shown is ignored.
	/// </summary>
	private bool isCash;
	private bool isGold;
	private bool isStamina;
	private bool isPremium;
	private bool isRecommend;
	private GameObject eventLabelObj;
	/// <summary>
	/// Each child is found by a fixed path, so renaming or moving one in the prefab makes Awake
	/// throw a NullReferenceException. The event label stays hidden until a cashload reply sets
	/// isDouble.
	/// </summary>
	void Awake(){
		gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = gridPanel.transform.FindChild("Grid").gameObject;
		eventLabelObj = transform.FindChild("LabelPanel/EventLabel").gameObject;
		eventLabelObj.SetActive(false);
		leftButtonObj = transform.FindChild("ButtonPanel/LeftArrowButton").gameObject;
		rightButtonObj = transform.FindChild("ButtonPanel/RightArrowButton").gameObject;
	}
	
	// Use this for initialization
	public void init (ShopDialog shopParent, string type) {
		this.shopParent = shopParent;
		if(type.Equals("cash"))
		{
			requestcashClicked();
		}
		else if(type.Equals("gold"))
		{
			requestgoldClicked();
		}		
		else if(type.Equals("stamina"))
		{
			requeststaminaClicked();
		}	
		else if(type.Equals("premium"))
		{
			requestpremiumClicked();
		}
		else
		{
			requestcashClicked();
		}
	}

    [SkipRename]
    protected void left()
    {
        UIScrollView scrollView = gridPanel.GetComponent<UIScrollView>();

        Bounds b = scrollView.bounds;
        float panelX = gridPanel.clipOffset.x;
        float contentsX = scrollView.bounds.max.x + scrollView.bounds.min.x;
        if (panelX > 0)
        {
            Vector3 v3 = Vector3.zero;
            if (panelX > 930f) {
                // The spring target is a panel position, which is the negative of the clip offset
                // it produces.
                v3.x = -(panelX - 930f);
            }
            else {
                v3.x = 0;
            }
            v3.x = Mathf.Round(v3.x);
            // Begin starts the spring with a strength of 13, and the line below lowers it to 8 on
            // the returned component.
            SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, v3, 13f);
            sp.strength = 8f;
        }
    }

    [SkipRename]
    protected void right()
    {
        UIScrollView scrollView = gridPanel.GetComponent<UIScrollView>();

        Bounds b = scrollView.bounds;
        float panelX = gridPanel.clipOffset.x;
        float contentsX = scrollView.bounds.max.x + scrollView.bounds.min.x;
        if (panelX < contentsX)
        {
            Vector3 v3 = Vector3.zero;
            if (panelX < contentsX - 930f)
            {
                v3.x = -(panelX + 930f);
            }
            else
            {
                v3.x = -contentsX;
            }
            v3.x = Mathf.Round(v3.x);

            SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, v3, 13f);
            sp.strength = 8f;
        }
    }

    [SkipRename]
    void refreshMoveButtonActive()
    {
        UIScrollView scrollView = gridPanel.GetComponent<UIScrollView>();

        Bounds b = scrollView.bounds;
        float contentsX = scrollView.bounds.max.x + scrollView.bounds.min.x;
        float panelX = gridPanel.clipOffset.x;
        if(panelX>1)
            leftButtonObj.SetActive(true);
        else
            leftButtonObj.SetActive(false);
        
        if (panelX < contentsX-1)
            rightButtonObj.SetActive(true);
        else
            rightButtonObj.SetActive(false);
    }

    /// <summary>
    /// Loops until the component is disabled or destroyed. It waits one frame, so the first check
    /// comes after the frame in which the items were added and repositioned, and then rechecks
    /// every 0.15 s.
    /// </summary>
    IEnumerator delayInitMoveButtonActive()
    {
        while (true)
        {
            yield return null;
            refreshMoveButtonActive();
            yield return new WaitForSeconds(0.15f);
        }
    }
	
	[SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		
		JToken obj = JsonConvert.DeserializeObject<JToken>(text);

		string value = obj.Value<string>("command");
		if(value == null)
			return;
		if(value.Equals("cashload"))
		{
			ServerData.deleteItem(gridObject);
			

			ServerData.societypoint = obj.Value<int>("societypoint");
			// Only a cashload reply reads isDouble. Every other load branch forces it to false and
			// hides the event label.
			isDouble = obj.Value<bool>("isDouble");
			eventLabelObj.SetActive(isDouble);

			JArray recommend = obj.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/ShopDialog/ShopItemButton") as GameObject;
			
			for(int i=0; i<recommend.Count; i++)
			{
				// Entries whose id is missing or null get no button. Value<string> returns null in
				// both cases.
				if(recommend[i].Value<string>("id")!=null)
				{
					// AddChild parents the new button under the grid, and its scale is then reset
					// to 1.
					GameObject backPanelObject = NGUITools.AddChild(gridObject, prefab);
					ShopItem shopItem = backPanelObject.GetComponent<ShopItem>();
					// The cash and premium branches pass shopParent to each ShopItem, while the
					// gold, stamina and recommend branches pass null.
					shopItem.init(recommend[i], this, shopParent);
					backPanelObject.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			
			// Reposition lays out the new children before Refresh updates the panel, so the arrow
			// check in the coroutine reads the new bounds.
			grid.Reposition();
			gridPanel.Refresh();
						
			// The cash, gold and stamina branches call setLabel, but the premium and recommend
			// branches do not. The recommend branch also leaves ServerData.societypoint unchanged.
			shopParent.setLabel();

			StartCoroutine(delayInitMoveButtonActive());
		}
		else if(value.Equals("goldload"))
		{
			isDouble = false;
			eventLabelObj.SetActive(isDouble);
			ServerData.deleteItem(gridObject);
			
			ServerData.societypoint = obj.Value<int>("societypoint");
			
			JArray recommend = obj.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/ShopDialog/ShopItemButton") as GameObject;
			
			for(int i=0; i<recommend.Count; i++)
			{
				if(recommend[i].Value<string>("id")!=null)
				{
					GameObject backPanelObject = NGUITools.AddChild(gridObject, prefab);
					ShopItem shopItem = backPanelObject.GetComponent<ShopItem>();
					shopItem.init(recommend[i], this, null);
					backPanelObject.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			
			shopParent.setLabel();
			grid.Reposition();
			gridPanel.Refresh();

			StartCoroutine(delayInitMoveButtonActive());
		}
		else if(value.Equals("staminaload"))
		{
			isDouble = false;
			eventLabelObj.SetActive(isDouble);
			ServerData.deleteItem(gridObject);
			
			ServerData.societypoint = obj.Value<int>("societypoint");
			
			JArray recommend = obj.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/ShopDialog/ShopItemButton") as GameObject;
			
			for(int i=0; i<recommend.Count; i++)
			{
				if(recommend[i].Value<string>("id")!=null)
				{
					GameObject backPanelObject = NGUITools.AddChild(gridObject, prefab);
					ShopItem shopItem = backPanelObject.GetComponent<ShopItem>();
					shopItem.init(recommend[i], this, null);
					backPanelObject.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			
			shopParent.setLabel();
			grid.Reposition();
			gridPanel.Refresh();

			StartCoroutine(delayInitMoveButtonActive());
		}
		else if(value.Equals("premiumload"))
		{
			isDouble = false;
			eventLabelObj.SetActive(isDouble);
			ServerData.deleteItem(gridObject);
			
			ServerData.societypoint = obj.Value<int>("societypoint");
			
			JArray recommend = obj.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/ShopDialog/ShopItemButton") as GameObject;
			
			for(int i=0; i<recommend.Count; i++)
			{
				if(recommend[i].Value<string>("id")!=null)
				{
					GameObject backPanelObject = NGUITools.AddChild(gridObject, prefab);
					ShopItem shopItem = backPanelObject.GetComponent<ShopItem>();
					shopItem.init(recommend[i], this, shopParent);
					backPanelObject.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			grid.Reposition();
			gridPanel.Refresh();

			StartCoroutine(delayInitMoveButtonActive());
		}
		else if(value.Equals("recommendload"))
		{
			isDouble = false;
			eventLabelObj.SetActive(isDouble);
			ServerData.deleteItem(gridObject);
			
			JArray recommend = obj.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/ShopDialog/ShopItemButton") as GameObject;
			
			for(int i=0; i<recommend.Count; i++)
			{
				if(recommend[i].Value<string>("id")!=null)
				{
					GameObject backPanelObject = NGUITools.AddChild(gridObject, prefab);
					ShopItem shopItem = backPanelObject.GetComponent<ShopItem>();
					shopItem.init(recommend[i], this, null);
					backPanelObject.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			grid.Reposition();
			gridPanel.Refresh();

			StartCoroutine(delayInitMoveButtonActive());
		}
		else if(value.Equals("notice"))
		{
			// A notice reply only shows its msg in a dialog and leaves the grid as it was.
			ServerData.UserNotifyDialog(obj.Value<string>("msg"),null, null);
		}
	}

	[SkipRename]
	void requestcashClicked()
	{
		if(!isCash)
		{
			ServerData.ServerLoading();
			shopParent.type = "cash";
			this.isCash = true;
			this.isPremium = false;
			this.isGold = false;
			this.isStamina = false;
			this.isRecommend = false;
			
			Hashtable json1  = new Hashtable();
			
			json1.Add("lang", ServerData.lang);
			json1.Add("svr", ServerData.svr);
			json1.Add("platform", ServerData.platform);
			json1.Add("uid", ServerData.uid);
			json1.Add("command", "cashload");
			
			string jsonData  = JsonWriter.Serialize(json1);
			
			// The HttpRequest is given this game object and the method name ServerConnect as the
			// reply target. The coroutine that runs it belongs to this component.
			HttpRequest r = new HttpRequest( HttpUrlFactory.SHOP,  gameObject, jsonData,  1, 0, "ServerConnect"  ) ;
			
			StartCoroutine( r.send() );
		}
	}

	[SkipRename]
	void requestgoldClicked()
	{
		if(!isGold)
		{
			ServerData.ServerLoading();
			shopParent.type = "gold";
			this.isCash = false;
			this.isGold = true;
			this.isPremium = false;
			this.isStamina = false;
			this.isRecommend = false;
			
			Hashtable json1  = new Hashtable();
			
			json1.Add("lang", ServerData.lang);
			json1.Add("svr", ServerData.svr);
			json1.Add("platform", ServerData.platform);
			json1.Add("uid", ServerData.uid);
			json1.Add("command", "goldload");
			
			string jsonData  = JsonWriter.Serialize(json1);
			
			HttpRequest r = new HttpRequest( HttpUrlFactory.SHOP,  gameObject, jsonData,  1, 0, "ServerConnect"  ) ;
			
			StartCoroutine( r.send() );
		}
	}
	[SkipRename]
	void requeststaminaClicked()
	{
		if(!isStamina)
		{
			ServerData.ServerLoading();
			shopParent.type = "stamina";
			this.isCash = false;
			this.isGold = false;
			this.isPremium = false;
			this.isStamina = true;
			this.isRecommend = false;
			
			Hashtable json1  = new Hashtable();
			
			json1.Add("lang", ServerData.lang);
			json1.Add("svr", ServerData.svr);
			json1.Add("platform", ServerData.platform);
			json1.Add("uid", ServerData.uid);
			json1.Add("command", "staminaload");
			
			string jsonData  = JsonWriter.Serialize(json1);
			
			HttpRequest r = new HttpRequest( HttpUrlFactory.SHOP,  gameObject, jsonData,  1, 0, "ServerConnect"  ) ;
			
			StartCoroutine( r.send() );
		}
	}
	[SkipRename]
	void requestpremiumClicked()
	{
		if(!isPremium)
		{
			ServerData.ServerLoading();
			shopParent.type = "premium";
			this.isCash = false;
			this.isGold = false;
			this.isPremium = true;
			this.isStamina = false;
			this.isRecommend = false;
			
			Hashtable json1  = new Hashtable();
			
			json1.Add("lang", ServerData.lang);
			json1.Add("svr", ServerData.svr);
			json1.Add("platform", ServerData.platform);
			json1.Add("uid", ServerData.uid);
			json1.Add("command", "premiumload");
			
			string jsonData  = JsonWriter.Serialize(json1);
			
			HttpRequest r = new HttpRequest( HttpUrlFactory.SHOP,  gameObject, jsonData,  1, 0, "ServerConnect"  ) ;
			
			StartCoroutine( r.send() );
		}
	}
	
	[SkipRename]
	void requestrecommendClicked()
	{
		if(!isRecommend)
		{
			ServerData.ServerLoading();
			shopParent.type = "recommend";
			this.isCash = false;
			this.isGold = false;
			this.isPremium = false;
			this.isStamina = false;
			this.isRecommend = true;
			
			Hashtable json1  = new Hashtable();
			
			json1.Add("lang", ServerData.lang);
			json1.Add("svr", ServerData.svr);
			json1.Add("platform", ServerData.platform);
			json1.Add("uid", ServerData.uid);
			json1.Add("command", "recommendload");
			
			string jsonData  = JsonWriter.Serialize(json1);
			
			HttpRequest r = new HttpRequest( HttpUrlFactory.SHOP,  gameObject, jsonData,  1, 0, "ServerConnect"  ) ;
			
			StartCoroutine( r.send() );
		}
	}

	/// <summary>
	/// Unlike requestpremiumClicked, this method neither checks nor changes the category flags. It
	/// therefore reloads the premium list even while that list is already shown, and afterwards
	/// isPremium still reflects the earlier request.
	/// </summary>
	public void premiumLoad(){
		ServerData.ServerLoading();
		shopParent.type = "premium";
		
		Hashtable json1  = new Hashtable();
		
		json1.Add("lang", ServerData.lang);
		json1.Add("svr", ServerData.svr);
		json1.Add("platform", ServerData.platform);
		json1.Add("uid", ServerData.uid);
		json1.Add("command", "premiumload");
		
		string jsonData  = JsonWriter.Serialize(json1);
		
		HttpRequest r = new HttpRequest( HttpUrlFactory.SHOP,  gameObject, jsonData,  1, 0, "ServerConnect"  ) ;
		
		StartCoroutine( r.send() );
	}

	/// <summary>
	/// Read from the reply only in the cashload branch, and it drives the event label's visibility.
	/// </summary>
	private bool isDouble;
}
