/*
 * Runs a tabbed shop dialog. Awake looks up its child widgets by hierarchy path, shows buttons by
 * ServerData.country and fills the currency labels from ServerData. Each tab handler highlights
 * its own tab label, shows one tab cover and the region's tip or subscription labels, then empties
 * contentObj and adds one content panel prefab that receives this dialog. Callers enter through
 * initbuy (gold, cash or stamina) or initSummon (summon or recommend), which also record where
 * control goes back. close resets the shared static ServerData flags, notifies the return target,
 * restores the town and destroys the dialog once its background has faded.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class ShopDialog : MonoBehaviour, NPA.INPListenerType, NPA.INPListener, NPA.INPPlateListener {
	/// <summary>
	/// Marks the selected tab's label. Every tab handler gives exactly one label this color and
	/// gives enableColor (opaque white) to the other six.
	/// </summary>
	Color activeColor = new Color (246 / 255f, 207 / 255f, 100 / 255f);
	Color enableColor = new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

	/// <summary>
	/// Set only by initSummon. When it is non-null, close hands control back through its
	/// returnDialog instead of searching the scene for an NPC dialog.
	/// </summary>
	NpcDialog npcParent;

	Transform tapPanelTrans;
	GameObject contentObj;

	/// <summary>
	/// Tab cover objects. Each tab handler activates exactly one of these seven and deactivates the
	/// rest, so only the selected tab shows its cover.
	/// </summary>
	GameObject rubyButtonObj;
	GameObject summonButtonObj;
	GameObject summonNewObj;
	GameObject goldButtonObj;
	GameObject premiumObj;
	GameObject staminaObj;
	GameObject recommendObj;
	GameObject costumeObj;
	UILabel summonLabel;

	GameObject background;

	/// <summary>
	/// The object that opened the shop. close sends it goldReset, unless a MissionDialog clone
	/// exists. close also re-enables dragging on it when it carries a HeroStorageManager or
	/// ZodiacManager. friendClicked copies it into ServerData.shopReturnObj.
	/// </summary>
	public GameObject returnObj;

	UILabel goldButtonLabel;
	UILabel cashButtonLabel;
	UILabel summonButtonLabel;
	UILabel premiumButtonLabel;
	UILabel staminaButtonLabel;
	UILabel recommendButtonLabel;
	UILabel costumeButtonLabel;

	/// <summary>
	/// Holds the last value passed to initbuy. Only "gold", "cash" and "stamina" pick a tab there.
	/// </summary>
	public string type { get; set; }
	InterfaceFuncManager manager;
	bool isFunc = false;

	UILabel tipLabel;
	UILabel tipLabel2;
	/// <summary>
	/// Found again in Awake just before the KR check. Tab handlers also toggle it, so its
	/// visibility tracks the latest tab and not only the start-up check.
	/// </summary>
	GameObject subscriptionButton;

	UILabel staminaLabel;
	UILabel staminaTimerLabel;
	UILabel cashLabel;
	UILabel goldLabel;
	UILabel socialPointLabel;

	GameObject commercialTransactionButton;
	GameObject financingpaymentButton;
	GameObject probabilityInfoButton;
	GameObject screencaptureButton;
	GameObject subscriptionLabel;
	GameObject DescKRLabel1;
	GameObject DescKRLabel2;
	
	/// <summary>
	/// Every FindChild path below must exist in the prefab. A missing child makes the .gameObject
	/// or GetComponent dereference throw, and the rest of Awake never runs.
	/// </summary>
	void Awake() 
	{
		contentObj = transform.FindChild ("ContentPanel").gameObject;

		background = transform.FindChild ("background").gameObject;
		tapPanelTrans = transform.FindChild ("TapButton").FindChild ("Button_cover");
		rubyButtonObj = tapPanelTrans.FindChild ("RubyButton_cover").gameObject;
		summonButtonObj = tapPanelTrans.FindChild ("UnitAccessoryButton_cover").gameObject;
		summonNewObj = transform.FindChild ("TapButton").FindChild("Label").FindChild ("newSprite").gameObject;
		goldButtonObj = tapPanelTrans.FindChild ("GoldButton_cover").gameObject;
		premiumObj = tapPanelTrans.FindChild ("PremiumButton_cover").gameObject;
		staminaObj = tapPanelTrans.FindChild ("StaminaButton_cover").gameObject;
		recommendObj = tapPanelTrans.FindChild ("RecommendButton_cover").gameObject;
		costumeObj = tapPanelTrans.FindChild ("CostumeButton_cover").gameObject;

		goldButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Gold").GetComponent<UILabel>();
		cashButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Ruby").GetComponent<UILabel>();
		summonButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("UnitAccessory").GetComponent<UILabel>();
		premiumButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Premium").GetComponent<UILabel>();
		staminaButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Stamina").GetComponent<UILabel>();
		recommendButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("recommend").GetComponent<UILabel>();
		costumeButtonLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Costume").GetComponent<UILabel>();

		tipLabel = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Tip1").GetComponent<UILabel>();
		tipLabel2 = transform.FindChild ("TapButton").FindChild ("Label").FindChild("Tip2").GetComponent<UILabel>();

		subscriptionButton = transform.FindChild ("ButtonPanel").FindChild("SubscriptionButton").gameObject;

		staminaLabel = transform.FindChild ("ButtonPanel").FindChild ("StaminaButton").FindChild("StaminaLabel").GetComponent<UILabel>(); 
		staminaTimerLabel = transform.FindChild ("ButtonPanel").FindChild ("StaminaButton").FindChild("StaminaTimerLabel").GetComponent<UILabel>(); 
		cashLabel = transform.FindChild ("ButtonPanel").FindChild ("CashButton").FindChild("CashLabel").GetComponent<UILabel>(); 
		goldLabel = transform.FindChild ("ButtonPanel").FindChild ("GoldButton").FindChild("GoldLabel").GetComponent<UILabel>(); 
		socialPointLabel = transform.FindChild ("ButtonPanel").FindChild ("SocialPointButton").FindChild("SocialPointLabel").GetComponent<UILabel>(); 

		commercialTransactionButton = transform.FindChild ("ButtonPanel").FindChild ("CommercialTransactionButton").gameObject;
		financingpaymentButton = transform.FindChild ("ButtonPanel").FindChild ("FinancingpaymentButton").gameObject;
		probabilityInfoButton = transform.FindChild ("ButtonPanel").FindChild ("ProbabilityInfoButton").gameObject;

		subscriptionLabel = transform.FindChild("TapButton").FindChild("Label").FindChild("SubscriptionLabel").gameObject;
		DescKRLabel1 = transform.FindChild("TapButton").FindChild("Label").FindChild("DescKRLabel1").gameObject;
		DescKRLabel2 = transform.FindChild("TapButton").FindChild("Label").FindChild("DescKRLabel2").gameObject;

		// The capture button is created only when UtilFactory.CheckGooglerecordingAPI returns
		// true. It is parented to ButtonPanel and placed at a fixed local position.
		if (UtilFactory.CheckGooglerecordingAPI ()) {
			screencaptureButton = NGUITools.AddChild( transform.FindChild ("ButtonPanel").gameObject, ResourceFactory.Load ("prefabs/INTERFACE/ScreencaptureButton") as GameObject);
			screencaptureButton.transform.localPosition = new Vector3 (-593f, -320f, 0f);
			
		}

		
		// The three buttons are shown only when the country is exactly "JP" and hidden for every
		// other value. Calling CompareTo on ServerData.country requires it to be non-null here.
		if (ServerData.country.CompareTo("JP") ==0) {
			commercialTransactionButton.SetActive (true);
			financingpaymentButton.SetActive (true);
			probabilityInfoButton.SetActive (true);
		} else {
			commercialTransactionButton.SetActive (false);
			financingpaymentButton.SetActive (false);
			probabilityInfoButton.SetActive (false);
		}

		subscriptionButton = transform.FindChild ("ButtonPanel").FindChild("SubscriptionButton").gameObject;
		// Only "KR" starts with the subscription button visible. Each tab handler then sets it
		// again for its own tab.
		if (ServerData.country.CompareTo("KR") ==0) {
			subscriptionButton.SetActive (true);
		} else {
			subscriptionButton.SetActive (false);
		}
		
		// Fills the stamina, cash, gold and social point labels from ServerData before the dialog
		// is shown.
		setLabel ();


		
		// Shows or hides the badge on the summon tab from ServerData.newFreeSummon.
		refreshNewSummon ();
	}

    public void OnResult(NPA.NPResult npResult)
    {         
        
    }

    public void OnActionPerformedResult(NPA.NPResult npResult)
    {
        // errorCode 0 means success, and the push on and push off tags then need no action. Any
        // other code shows a toast built from errorText and the code, for example "message (12)".
        int errorCode = npResult.resultJson["errorCode"].AsInt;
        string resultJson = npResult.resultJson.ToString();

        if (errorCode == 0)
        {

            if (npResult.requestTag == NPA.NPRequestTypeTag.NPRequestTypeOnPush)
            {
                

            }
            else if (npResult.requestTag == NPA.NPRequestTypeTag.NPRequestTypeOffPush)
            {
                
            }
        }
       
        else
        {
            ServerData.showToast((string)npResult.resultJson["errorText"] + " (" + errorCode + ")", false);

        }
    }

	

	/// <summary>
	/// Stamina and social points are shown as current/max, for example 35/60. Cash and gold use the
	/// N0 format, so 1234567 becomes "1,234,567" under a culture that groups with commas.
	/// </summary>
	public void setLabel ()
	{
		staminaLabel.text = ServerData.stamina + "/" + ServerData.staminamax;
		cashLabel.text = string.Format ("{0:N0}", ServerData.cash);
		goldLabel.text = string.Format ("{0:N0}", ServerData.gold);
		socialPointLabel.text = ServerData.societypoint + "/" + ServerData.SOCIETYPOINTMAX;
	}

	/// <summary>
	/// Refreshes the labels every time the object becomes active, for example after onShow(true).
	/// Values spent while the dialog was hidden are then shown again.
	/// </summary>
	void OnEnable ()
	{
		Debug.Log ("OnEnable");
		setLabel ();

	}


	/// <summary>
	/// Whole-second part of ServerData.gentime last written to the timer label. With gentime at
	/// 125.7 and then 125.2, both cast to 125, so only the first frame rebuilds the text.
	/// </summary>
	int previousGenTime = 0;
	void Update ()
	{
		
		// A gentime of zero or below, or stamina already at max, shows MAX. The Equals checks stop
		// the same text from being assigned again on every frame.
		if(ServerData.gentime > 0)
		{
			if (ServerData.stamina < ServerData.staminamax) {
				if (previousGenTime != (int)ServerData.gentime) {
					System.Text.StringBuilder sb = new System.Text.StringBuilder ();
					// TimeText4 formats the remaining regeneration time. The [efe7d5]...[-] pair
					// is NGUI color markup around it.
					sb.AppendFormat ("[efe7d5]{0}[-]", ServerData.TimeText4 (ServerData.gentime));
					string text = sb.ToString ();
					staminaTimerLabel.text = sb.ToString ();
					
					previousGenTime = (int)ServerData.gentime;
				}


			} else {
				if (!staminaTimerLabel.text.Equals ("[efe7d5]MAX[-]")) {
					staminaTimerLabel.text = "[efe7d5]MAX[-]";
				}
			}

		}
		else
		{
			if (!staminaTimerLabel.text.Equals ("[efe7d5]MAX[-]")) {
				staminaTimerLabel.text = "[efe7d5]MAX[-]";
			}
			 
		}
		
	}



	/// <summary>
	/// Opens the probability page in the system browser only when ServerData has a non-empty URL
	/// for it.
	/// </summary>
	void probability ()
	{
		if(!string.IsNullOrEmpty (ServerData.probabilityUrl))
		{
			Application.OpenURL (ServerData.probabilityUrl);
		}
	}

    /// <summary>
    /// The coroutine hides the town one frame later, not right away. Start then shows the character
    /// info panel and rebuilds the hot-time grid.
    /// </summary>
    void Start()
    {
        StartCoroutine(delayITownInvisible());

		ServerData.setCharacterInfoPanel (true);

		
		
		// The OpenShop placement needs the placement feature switched on, a rotation package
		// active and a player level above 3. All three conditions must hold.
		if (ServerData.isTapjoyOn && ServerData.isRotationPackage && ServerData.level> 3) {
			TapjoyUnityManager.showPlacement ("OpenShop");
		}

		
		IAPManager.iapManager.consumeIosFailedPurchase ();

		// The grid is emptied first, so reopening the shop never stacks duplicate hot-time
		// buttons.
		UIGrid grid = transform.FindChild("HotTimePanel/GridPanel/grid").GetComponent<UIGrid>();
		ServerData.deleteItem(grid.gameObject);

		// Each category gets one button, and only when ServerData returns a model whose isOn is
		// true. A null or switched-off model adds nothing. Reposition lays out whatever was added,
		// including an empty grid.
		string[] hotTimeCategory = {"specifichero"};
		for(int i=0;i<hotTimeCategory.Length;i++)
		{
			HotTimeModel tempModel = ServerData.getHotTimeModel(hotTimeCategory[i]);
			if(tempModel!=null)
			{
				if(tempModel.isOn)
				{
					GameObject itemButton = NGUITools.AddChild(grid.gameObject, ResourceFactory.Load("prefabs/INTERFACE/hotTimeItemButton") as GameObject);
					HotTimeItemButton tempItem = itemButton.GetComponent<HotTimeItemButton>();
					tempItem.init(tempModel, HotTimeItemButton.POPUP_ALIGN.LEFT);
				}
			}
		}
		grid.Reposition();
    }


	/// <summary>
	/// Public so the badge can be synced again whenever ServerData.newFreeSummon changes after
	/// Awake.
	/// </summary>
	public void refreshNewSummon()
	{
		if(ServerData.newFreeSummon)
		{
			summonNewObj.SetActive (true);
		}
		else
		{
			summonNewObj.SetActive (false);
		}
	}


    IEnumerator delayITownInvisible()
    {
        // Waits exactly one frame before hiding the town.
        yield return null;

        //아이템 획득에서 바로 상점으로 넘어가는 문제가 있어서 딜레이 삽입
        ServerData.setVisibleTown(false);

    }

    /// <summary>
    /// A non-null obj becomes returnObj. If manager is set and obj's name contains one of the three
    /// unit dialog names, click events on the manager are turned off. Any type other than the three
    /// listed leaves the tabs as they are, and a null type throws at Equals. For example,
    /// initbuy("cash", dialog) selects the ruby tab.
    /// </summary>
    public void initbuy(string type, GameObject obj=null)
    {
        this.type = type;
        if (obj != null)
        {
            returnObj = obj;
            if (manager != null)
            {
            	if (obj.name.Contains ("UnitEvolveDialog") || obj.name.Contains("UnitTradeDialog") || obj.name.Contains("UnitUpgradeDialog")) {
            		manager.setClickedEvent(false);
            	}
            	
            }
        }
        
        if (type.Equals("gold"))
        {
            goldClicked();
        } else if (type.Equals("cash")) {
        	rubyClicked();
        	
        }
        else if (type.Equals("stamina"))
        {
            staminaClicked();
        }
    }

    /// <summary>
    /// Sends the account and player name to ShowPlate with this dialog as listener. Android uses
    /// NPCStypeCommercial and iPhone uses NPCStypeTransactions. Any other platform, the editor
    /// included, opens nothing.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void commercial(){
    	NPA.NPCSInfo info = new NPA.NPCSInfo();
        info["GameID"] = ServerData.account;
        info["ChracterName"] =  ServerData.playerName;
        if (Application.platform == RuntimePlatform.Android) {
    		NPA.NPAccount.Instance.ShowPlate (NPA.NPCStype.NPCStypeCommercial, info, this );
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
 			NPA.NPAccount.Instance.ShowPlate (NPA.NPCStype.NPCStypeTransactions, info, this );
        }
    }

    [Beebyte.Obfuscator.SkipRename]
     void financingpayment(){
    	NPA.NPCSInfo info = new NPA.NPCSInfo();
        info["GameID"] = ServerData.account;
        info["ChracterName"] =  ServerData.playerName;
        if (Application.platform == RuntimePlatform.Android) {
    		NPA.NPAccount.Instance.ShowPlate (NPA.NPCStype.NPCStypeCommercial, info, this );
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
 			NPA.NPAccount.Instance.ShowPlate (NPA.NPCStype.NPCStypeTransactions, info, this );
        }
    }

    /// <summary>
    /// In KR the subscription button and both KR description labels are shown. Elsewhere only
    /// tipLabel2 is shown. The log line runs whenever the placement feature is on, but the
    /// placement itself still needs a level above 3.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void premiumClicked()
    {
		ServerData.isRecommend = false;
        ServerData.isHeroItem = false;
        goldButtonLabel.color = enableColor;
        cashButtonLabel.color = enableColor;
        summonButtonLabel.color = enableColor;
        premiumButtonLabel.color = activeColor;
		staminaButtonLabel.color = enableColor;
		recommendButtonLabel.color = enableColor;
        costumeButtonLabel.color = enableColor;
		
		if (ServerData.country.CompareTo("KR") ==0) 
		{
			subscriptionButton.SetActive(true);
			subscriptionLabel.SetActive(false);
			DescKRLabel1.SetActive(true);
			DescKRLabel2.SetActive(true);
			tipLabel.gameObject.SetActive(false);
    		tipLabel2.gameObject.SetActive(false);
		}
		else
		{
			subscriptionButton.SetActive(false);
			subscriptionLabel.SetActive(false);
			DescKRLabel1.SetActive(false);
			DescKRLabel2.SetActive(false);
			tipLabel.gameObject.SetActive(false);
			tipLabel2.gameObject.SetActive(true);
		}
        summonButtonObj.SetActive(false);
        rubyButtonObj.SetActive(false);
        goldButtonObj.SetActive(false);
		staminaObj.SetActive(false);
		premiumObj.SetActive(true);
        recommendObj.SetActive(false);
        costumeObj.SetActive(false);

		addPremiumPanel();

		if (ServerData.isTapjoyOn) {
			CCLog.Log("call Show Placement Shop_Preminum");
			if (ServerData.level > 3) {
				TapjoyUnityManager.showPlacement ("Shop_Premium");
			}
			
		}
    }	


    /// <summary>
    /// The gold tab hides every tip, subscription and KR description label in every region, then
    /// loads the buy panel with type "gold".
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void goldClicked()
    {
		ServerData.isRecommend = false;
        ServerData.isHeroItem = false;
        goldButtonLabel.color = activeColor;
        cashButtonLabel.color = enableColor;
        summonButtonLabel.color = enableColor;
        premiumButtonLabel.color = enableColor;
		staminaButtonLabel.color = enableColor;
		recommendButtonLabel.color = enableColor;
        costumeButtonLabel.color = enableColor;
		
		tipLabel.gameObject.SetActive(false);
		tipLabel2.gameObject.SetActive(false);
		subscriptionButton.SetActive(false);
		subscriptionLabel.SetActive(false);
		DescKRLabel1.SetActive(false);
		DescKRLabel2.SetActive(false);
        summonButtonObj.SetActive(false);
        rubyButtonObj.SetActive(false);
        goldButtonObj.SetActive(true);
		staminaObj.SetActive(false);
		premiumObj.SetActive(false);
        recommendObj.SetActive(false);
        costumeObj.SetActive(false);

		addGoldPanel();

		if (ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement ("Shop_Gold");
		}
    }

    /// <summary>
    /// In KR this tab shows the subscription button and its label. Elsewhere it shows tipLabel
    /// instead. It is public so initbuy and outside callers can open the shop on this tab.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void rubyClicked()
    {
		ServerData.isRecommend = false;
        ServerData.isHeroItem = false;
        goldButtonLabel.color = enableColor;
        cashButtonLabel.color = activeColor;
        summonButtonLabel.color = enableColor;
        premiumButtonLabel.color = enableColor;
		staminaButtonLabel.color = enableColor;
		recommendButtonLabel.color = enableColor;
        costumeButtonLabel.color = enableColor;
		
		if (ServerData.country.CompareTo("KR") ==0) 
		{
			subscriptionButton.SetActive(true);
			subscriptionLabel.SetActive(true);
			tipLabel.gameObject.SetActive(false);
    		tipLabel2.gameObject.SetActive(false);
		}
		else
		{
			subscriptionLabel.SetActive(false);
			subscriptionButton.SetActive(false);
			tipLabel.gameObject.SetActive(true);
			tipLabel2.gameObject.SetActive(false);
		}
		DescKRLabel1.SetActive(false);
		DescKRLabel2.SetActive(false);

        summonButtonObj.SetActive(false);
        rubyButtonObj.SetActive(true);
        goldButtonObj.SetActive(false);
		staminaObj.SetActive(false);
		premiumObj.SetActive(false);
        recommendObj.SetActive(false);
        costumeObj.SetActive(false);

		addRubyPanel();

		if (ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement ("Shop_Ruby");
		}
    }

    /// <summary>
    /// The only tab handler that sets ServerData.isHeroItem to true. Every other handler and close
    /// reset it to false.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void summonClicked()
    {
		ServerData.isRecommend = false;
        ServerData.isHeroItem = true;
        goldButtonLabel.color = enableColor;
        cashButtonLabel.color = enableColor;
        summonButtonLabel.color = activeColor;
        premiumButtonLabel.color = enableColor;
		staminaButtonLabel.color = enableColor;
		recommendButtonLabel.color = enableColor;
        costumeButtonLabel.color = enableColor;
		
		tipLabel.gameObject.SetActive(false);
		tipLabel2.gameObject.SetActive(false);
		subscriptionButton.SetActive(false);
		subscriptionLabel.SetActive(false);
		DescKRLabel1.SetActive(false);
		DescKRLabel2.SetActive(false);
        summonButtonObj.SetActive(true);
        rubyButtonObj.SetActive(false);
        goldButtonObj.SetActive(false);
		staminaObj.SetActive(false);
		premiumObj.SetActive(false);
        recommendObj.SetActive(false);
        costumeObj.SetActive(false);

		addSummonPanel();

		if (ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement ("Shop_HeroItem");
		}
    }

	/// <summary>
	/// Hides all tip and subscription labels in every region, then loads the buy panel with type
	/// "stamina".
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void staminaClicked()
    {
		ServerData.isRecommend = false;
        ServerData.isHeroItem = false;
        goldButtonLabel.color = enableColor;
        cashButtonLabel.color = enableColor;
        summonButtonLabel.color = enableColor;
        premiumButtonLabel.color = enableColor;
		staminaButtonLabel.color = activeColor;
		recommendButtonLabel.color = enableColor;
        costumeButtonLabel.color = enableColor;
		
		tipLabel.gameObject.SetActive(false);
		tipLabel2.gameObject.SetActive(false);
		subscriptionButton.SetActive(false);
		subscriptionLabel.SetActive(false);
		DescKRLabel1.SetActive(false);
		DescKRLabel2.SetActive(false);
        summonButtonObj.SetActive(false);
        rubyButtonObj.SetActive(false);
        goldButtonObj.SetActive(false);
		staminaObj.SetActive(true);
		premiumObj.SetActive(false);
        recommendObj.SetActive(false);
        costumeObj.SetActive(false);

		addStaminaPanel();

		if (ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement ("Shop_Stamina");
		}
    }

	/// <summary>
	/// The only handler that sets ServerData.isRecommend to true. In KR it shows the subscription
	/// button and label, and elsewhere it shows no tip label.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void recommendClicked()
    {
		ServerData.isRecommend = true;
		ServerData.isHeroItem = false;
		goldButtonLabel.color = enableColor;
        cashButtonLabel.color = enableColor;
        summonButtonLabel.color = enableColor;
        premiumButtonLabel.color = enableColor;
		staminaButtonLabel.color = enableColor;
		recommendButtonLabel.color = activeColor;
        costumeButtonLabel.color = enableColor;
		
		if (ServerData.country.CompareTo("KR") ==0) 
		{
			subscriptionButton.SetActive(true);
			subscriptionLabel.SetActive(true);
			tipLabel.gameObject.SetActive(false);
    		tipLabel2.gameObject.SetActive(false);
		}
		else
		{
			subscriptionLabel.SetActive(false);
			subscriptionButton.SetActive(false);
			tipLabel.gameObject.SetActive(false);
			tipLabel2.gameObject.SetActive(false);
		}
		DescKRLabel1.SetActive(false);
		DescKRLabel2.SetActive(false);
        summonButtonObj.SetActive(false);
        rubyButtonObj.SetActive(false);
        goldButtonObj.SetActive(false);
		staminaObj.SetActive(false);
		premiumObj.SetActive(false);
        recommendObj.SetActive(true);
        costumeObj.SetActive(false);

		addRecommendPanel();

		if (ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement ("Shop_RecommendedProducts");
		}
    }

	/// <summary>
	/// Uses the same label rules as the recommend tab and loads the costume panel. As in
	/// premiumClicked, the log runs whenever the placement feature is on, while the placement needs
	/// a level above 3.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void costumeClicked()
    {
		ServerData.isRecommend = false;
        ServerData.isHeroItem = false;
        goldButtonLabel.color = enableColor;
        cashButtonLabel.color = enableColor;
        summonButtonLabel.color = enableColor;
        premiumButtonLabel.color = enableColor;
		staminaButtonLabel.color = enableColor;
		recommendButtonLabel.color = enableColor;
        costumeButtonLabel.color = activeColor;
		
		if (ServerData.country.CompareTo("KR") ==0) 
		{
			subscriptionButton.SetActive(true);
			subscriptionLabel.SetActive(true);
			tipLabel.gameObject.SetActive(false);
    		tipLabel2.gameObject.SetActive(false);
		}
		else
		{
			subscriptionLabel.SetActive(false);
			subscriptionButton.SetActive(false);
			tipLabel.gameObject.SetActive(false);
			tipLabel2.gameObject.SetActive(false);
		}
		DescKRLabel1.SetActive(false);
		DescKRLabel2.SetActive(false);
        summonButtonObj.SetActive(false);
        rubyButtonObj.SetActive(false);
        goldButtonObj.SetActive(false);
		staminaObj.SetActive(false);
		premiumObj.SetActive(false);
        recommendObj.SetActive(false);
        costumeObj.SetActive(true);

		addCostumePanel();
		if (ServerData.isTapjoyOn) {
			CCLog.Log("call Show Placement Shop_CostumeProducts");
			if (ServerData.level > 3) {
				TapjoyUnityManager.showPlacement ("Shop_Costume");
			}
			
		}
    }	

    /// <summary>
    /// Switches to the friend view and stores returnObj in ServerData.shopReturnObj, so a later
    /// close can still send goldReset to it. The dialog is destroyed at once without going through
    /// close. That means no goldReset, no fade and no town restore happen here.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void friendClicked()
    {
        ServerData.isRecommend = false;
        ServerData.isHeroItem = false;

        ServerData.townmanager.info.friendClicked();

        ServerData.isShopOpen = true;

        ServerData.shopReturnObj = returnObj;

        Destroy(gameObject);
    }

    /// <summary>
    /// The four ShopBuyPanel loaders differ only in the type string: "gold", "premium", "stamina"
    /// or "cash". Each first clears any running tutorial step. The costume, recommend and summon
    /// loaders do not clear it.
    /// </summary>
    void addGoldPanel()
    {

		if(TutorialManager.tutorialmanager != null)
		{
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}
        // Removes the previous tab's panel, so contentObj holds only one content panel at a time.
        ServerData.deleteItem(contentObj);

        GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopBuyPanel") as GameObject);
        goldClone.GetComponent<ShopBuyPanel>().init(this, "gold");
  
    }

    void addPremiumPanel()
    {


		if(TutorialManager.tutorialmanager != null)
		{
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}
        ServerData.deleteItem(contentObj);

        GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopBuyPanel") as GameObject);
        goldClone.GetComponent<ShopBuyPanel>().init(this, "premium");

    }

	void addStaminaPanel()
	{

		if(TutorialManager.tutorialmanager != null)
		{
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}
		ServerData.deleteItem(contentObj);

		GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopBuyPanel") as GameObject);
		goldClone.GetComponent<ShopBuyPanel>().init(this, "stamina");
	}

	void addCostumePanel()
	{
		ServerData.deleteItem(contentObj);
		GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopCostumePanel") as GameObject);
		goldClone.GetComponent<ShopCostumePanel>().init(this);
	}


	void addRecommendPanel()
	{
		ServerData.deleteItem(contentObj);
		GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopRecommendPanel") as GameObject);
		goldClone.GetComponent<ShopRecommendPanel>().init(this);
	}

	void addRubyPanel()
	{

		if(TutorialManager.tutorialmanager != null)
		{
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}
		ServerData.deleteItem(contentObj);

		GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopBuyPanel") as GameObject);
		goldClone.GetComponent<ShopBuyPanel>().init(this, "cash");

	}

	/// <summary>
	/// Picks the opening tab. A non-null npcParent gives the summon tab. Otherwise a tutorial
	/// manager reporting completion gives the recommend tab. Any remaining case, including no
	/// tutorial manager, gives the summon tab.
	/// </summary>
	public void initSummon(NpcDialog npcParent, bool isFunc=true)
    {
    	this.npcParent = npcParent;
    	this.isFunc = isFunc;
    	
    	if(npcParent != null)
		{
			summonClicked();
		}
		else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.getTutorialComplete())
		{
			recommendClicked();
		}
		else
		{
			summonClicked();
		}
    }

    void addSummonPanel()
    {
        ServerData.deleteItem(contentObj);

        GameObject goldClone = NGUITools.AddChild(contentObj, ResourceFactory.Load("prefabs/ShopDialog/ShopSummonPanel") as GameObject);
        goldClone.GetComponent<ShopSummonPanel>().init(this);
    }


	/// <summary>
	/// Closes the shop through the same path as the close button.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void vipLevelupCloseCallback()
	{
		close ();
	}

	/// <summary>
	/// The order matters. Shared flags are reset and the return target is notified first, then the
	/// town is shown again, then the NPC or mission flow is resumed. The dialog itself is destroyed
	/// last, after its fade.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void close()
    {
    	ServerData.isRecommend = false;
        ServerData.isHeroItem = false;

        ServerData.dialogFadeIn(true, true);
        ServerData.nextTutorial (name);

		if(TutorialManager.tutorialmanager != null)
		{
			TutorialManager.tutorialmanager.deleteTutorialFunc();
		}

        // Picks one return target for goldReset, checked in this order: a MissionDialog clone in
        // the scene, then returnObj, then ServerData.shopReturnObj. The last one is cleared after
        // use so it fires only once.
        if (GameObject.Find("MissionDialog(Clone)") != null)
        {
            GameObject.Find("MissionDialog(Clone)").GetComponent<MissionDialog>().goldReset();
        }
        else if(returnObj != null)
        {
            returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
        }
        else if (ServerData.shopReturnObj != null)
        {
            ServerData.shopReturnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
            ServerData.shopReturnObj = null;
        }    

        ServerData.setVisibleTown(true);

        if (npcParent != null)
        {
            npcParent.returnDialog();

            ServerData.setCharacterInfoPanel (false);

            ServerData.MISSIONLOAD = false;
            ServerData.QUESTLOAD = false;
        }
        else
        {
            // Without npcParent, an NPC dialog is returned to only when no costume dialog is open.
            // The UI beneath it is then destroyed.
            GameObject npcUi = GameObject.Find("NpcDialog(Clone)");
            GameObject costumePanel = GameObject.Find ("costumeDialog(Clone)");

            if (npcUi != null && costumePanel == null )
            {
                npcUi.SendMessage("returnDialog", SendMessageOptions.DontRequireReceiver);
                ServerData.destroyAllBeforeUi();
            }    

            // Runs only when returnUiObject returns false and DialogPanel has fewer than two
            // children. In that case daily missions or family missions are reopened from the load
            // flags, and MISSIONLOAD is checked first. When returnUiObject returns true, both
            // flags are simply cleared.
            if (!ServerData.returnUiObject())
            {
                if (GameObject.Find("DialogPanel").transform.childCount < 2)
                {
                    if (ServerData.MISSIONLOAD)
                    {
                        ServerData.MISSIONLOAD = false;
                        ServerData.townmanager.info.dailyMissionSelect("dailymission");
                    }
                    else if (ServerData.QUESTLOAD)
                    {
                        ServerData.QUESTLOAD = false;
                        ServerData.townmanager.info.familyMissionClicked();
                    }
                }
            }
            else
            {
                ServerData.MISSIONLOAD = false;
                ServerData.QUESTLOAD = false;
            }
        }

        // The 0.3 second fade ends before the 0.4 second delayed Destroy below. The code after
        // Destroy still runs in this same call, because destruction is deferred.
        TweenAlpha.Begin(background, 0.3f, 0f);

		ServerData.viewmap ();
		ServerData.familyNewCheck ();


		if (ServerData.isTapjoyOn && ServerData.level > 3) {
			TapjoyUnityManager.showPlacement ("CloseShop");
		}
		Destroy(gameObject, 0.4f);

		// Re-enables dragging on the returning storage or zodiac view. Only the first of the two
		// components found on returnObj is used.
		if(returnObj != null && returnObj.GetComponent<HeroStorageManager>() != null)
		{
			returnObj.GetComponent<HeroStorageManager>().setViewDragObj(true);
		}
		else if(returnObj != null && returnObj.GetComponent<ZodiacManager>() != null)
		{
			returnObj.GetComponent<ZodiacManager>().setViewDragObj(true);
		}

		ServerData.packageFirstPopUpCheck(false);
		ServerData.townmanager.townLoader.reStartTutorialCheck();
    }

	[Beebyte.Obfuscator.SkipRename]
	void withdraw()
	{
		// Opens the withdrawal page from HttpUrlFactory in the system browser.
		Application.OpenURL (HttpUrlFactory.WITHDRAWN);
	}

	/// <summary>
	/// Shows or hides the whole dialog. Showing it again triggers OnEnable, which refreshes the
	/// currency labels.
	/// </summary>
	public void onShow(bool b)
	{
		gameObject.SetActive (b);
	}

	[Beebyte.Obfuscator.SkipRename]
	void costumeClick()
	{
		// The costume dialog is added under ServerData.dialogPanel and receives this dialog's
		// GameObject, giving it a way back. The shop is then hidden but kept alive.
		GameObject costumeDialog = ServerData.add_NewDialog (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/CostumeDialog/CostumeDialog") as GameObject, 50, new Vector3());
		costumeDialog.GetComponent<CostumeDialog>().init(gameObject);

		onShow(false);
	}
	
}
