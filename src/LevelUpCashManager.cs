/*
 * A Unity popup for five level-gated cash packages: it loads one tier's free and paid reward lists
 * from the level-up cash endpoint, shows them, and runs a purchase through the store. The tier is
 * picked by one of the levelUpCashInit methods, and every request and reply branches on it. Start
 * hides the popup and asks the server for "load". ServerConnect then refills the product ids,
 * grids and labels and scales the popup into view. Buying runs purchase, then an "ispurchased"
 * check, then the settlement dialog, and finally OnResult, which calls the IAP manager with the
 * tier's product id.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPA;
using EVNEREN;

/// <summary>
/// Takes server replies through ServerConnect, which the HTTP helper invokes by name on this
/// GameObject. It also listens for results from the NPAccount dialogs it opens.
/// </summary>
public class LevelUpCashManager : MonoBehaviour, INPListenerType, INPListener, INPPlateListener {

	//레벨에 따른 타입
	enum TYPE
	{
		/// <summary>
		/// An unassigned currentType defaults to LEVELUP_ONE, the first member. A levelUpCashInit
		/// call made after Start would therefore come too late for the first "load" request.
		/// </summary>
		LEVELUP_ONE,
		LEVELUP_TWO,
		LEVELUP_THREE,
		LEVELUP_FOUR,
		LEVELUP_FIVE
	};

	/// <summary>
	/// Grid parents are looked up once in Awake and refilled on every "load" reply; free and paid
	/// rewards use separate grids.
	/// </summary>
	Transform freeDragPanel;
	UIGrid freeGrid;
	GameObject freeGridObject;

	Transform payDragPanel;
	UIGrid payGrid;
	GameObject payGridObject;

	/// <summary>
	/// The purchase button is hidden when the "load" reply reports isPurchase. Its label doubles as
	/// the price text passed to the settlement dialog.
	/// </summary>
	GameObject purchaseButton;
	UILabel purchaseButtonLabel;
	UILabel subLabel;
	UILabel subLabel2;
	UILabel priceLabel;
	UILabel titleLabel;

	/// <summary>
	/// Both are overwritten from each "load" reply.
	/// </summary>
	private int price = 0;
	private float priceDollar = 1;

	/// <summary>
	/// The product ids for tiers one to five stay empty strings until the first "load" reply fills
	/// them. purchase sends whichever id matches currentType.
	/// </summary>
	private string pid1 = "";
	private string pid2 = "";
	private string pid3 = "";
	private string pid4 = "";
	private string pid5 = "";

	/// <summary>
	/// Reset to false on each "load" reply. close copies it into the tier's ServerData flag.
	/// </summary>
	private bool canReward = false; // 보상 가능 여부

	private bool isInvenQuery = false;

	//각 타입 값
	private TYPE currentType;

	GameObject subscriptionButton;
	GameObject commercialTransactionButton;
	GameObject descLabel1;
	GameObject descLabel2;
	GameObject descLabel3;
	GameObject descLabel4;
	GameObject subscriptionLabel;
	GameObject subscriptionLabel2;

	public void setCanReward(bool canReward) {
		this.canReward = canReward;
	}

	[Beebyte.Obfuscator.SkipRename]
	void commercial() {
		// The popup is shown only on iPhone (plate index 0) and Android (index 1). On any other
		// platform the method does nothing.
		NPCSInfo placeInfo = new NPCSInfo();
		//전면 팝업 key, value 채워넣기
		placeInfo["GameID"] = ServerData.account;          
		placeInfo["ChracterName"] = ServerData.playerName;    

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			//ios 팝업 보기
			NPAccount.Instance.ShowPlate(0, placeInfo, this);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			//Android 팝업 보기
			NPAccount.Instance.ShowPlate(1, placeInfo, this);
		}
	}

	#region INPListenerType implementation
	/// <summary>
	/// Success results for push on and off are accepted without action. Any non-zero code shows the
	/// server's errorText with the code in brackets, for example "text (5)".
	/// </summary>
	public void OnActionPerformedResult (NPResult npResult)
	{
		int errorCode = npResult.resultJson["errorCode"].AsInt;
		string tmpJson = npResult.resultJson.ToString();
		
		if(errorCode == 0)
		{
			if(npResult.requestTag == NPRequestTypeTag.NPRequestTypeOnPush) {
			}
			else if(npResult.requestTag == NPRequestTypeTag.NPRequestTypeOffPush) {
			}
		}
		else
		{
			//서버 연결 오류
			ServerData.showToast( (string)npResult.resultJson["errorText"] + " (" + errorCode + ")", false);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void purchase() {

		// Each tier has a level cap and its own toast key: 20, 35, 50, 55 and 60 for tiers one to
		// five. If none matches, maxLevel stays 1.
		int maxLevel = 1;
		string toastMsg = string.Empty;

		if(currentType == TYPE.LEVELUP_ONE) {
			maxLevel = 20;
			toastMsg = Lang.getString("CL01400");
		}
		else if(currentType == TYPE.LEVELUP_TWO) {
			maxLevel = 35;
			toastMsg = Lang.getString("CL01601");
		}
		else if(currentType == TYPE.LEVELUP_THREE) {
			maxLevel = 50;
			toastMsg = Lang.getString("CL02234");
		}
		else if(currentType == TYPE.LEVELUP_FOUR) {
			maxLevel = 55;
			toastMsg = Lang.getString("CL02380");
		}
		else if(currentType == TYPE.LEVELUP_FIVE) {
			maxLevel = 60;
			toastMsg = Lang.getString("CL02381");
		}

		// The cap is inclusive. At tier two, level 35 goes on to the server check, while level 36
		// only gets the toast.
		if(ServerData.level <= maxLevel) {
			if(currentType == TYPE.LEVELUP_ONE) {
				requestIsPurchased(pid1);
			}
			else if(currentType == TYPE.LEVELUP_TWO) {
				requestIsPurchased(pid2);
			}
			else if(currentType == TYPE.LEVELUP_THREE) {
				requestIsPurchased(pid3);
			}
			else if(currentType == TYPE.LEVELUP_FOUR) {
				requestIsPurchased(pid4);
			}
			else if(currentType == TYPE.LEVELUP_FIVE) {
				requestIsPurchased(pid5);
			}
		}
		else {
			//기존 다른 결제를 먼저 해주세요 message
			ServerData.showToast(toastMsg, false);
		}
	}
	#endregion

	#region INPListener implementation
	[Beebyte.Obfuscator.SkipRename]
	public void OnResult (NPResult npResult)
	{
		// OnResult acts only on GetPolicy results. With error code 0 it starts the store purchase
		// for the current tier's product id.
		int errorCode = npResult.resultJson["errorCode"].AsInt;
		string tmpJson = npResult.resultJson.ToString();
		
		CCLog.Log("tmpJson[" + tmpJson + "]");		
		
		NPRequestTypeTag tag = npResult.requestTag;
		if (tag == NPRequestTypeTag.NPRequestTypeGetPolicy) {
			if (errorCode == 0) {
				if(currentType == TYPE.LEVELUP_ONE) {
					IAPManager.iapManager.purchaseCash(pid1);
				}
				else if(currentType == TYPE.LEVELUP_TWO) {
					IAPManager.iapManager.purchaseCash(pid2);
				}
				else if(currentType == TYPE.LEVELUP_THREE) {
					IAPManager.iapManager.purchaseCash(pid3);
				}
				else if(currentType == TYPE.LEVELUP_FOUR) {
					IAPManager.iapManager.purchaseCash(pid4);
				}
				else if(currentType == TYPE.LEVELUP_FIVE) {
					IAPManager.iapManager.purchaseCash(pid5);
				}
			}
			else {
				// Codes 10102, 10103 and any other failure all show the same localized toast.
				if(errorCode == 10102)
				{
					ServerData.showToast( Lang.getString("CL01366"), false);
				}
				else if(errorCode == 10103)
				{
					ServerData.showToast( Lang.getString("CL01366"), false);
				}
				else
				{
					ServerData.showToast( Lang.getString("CL01366"), false);
				}
			}
		}
	}
	#endregion

	//초보자 구매 1단계
	[Beebyte.Obfuscator.SkipRename]
	public void levelUpCashInit1() {
		// Each init method only sets the tier. It must run before Start so that getInfo sends the
		// right packageType.
		currentType = TYPE.LEVELUP_ONE;
	}

	//초보자 구매 2단계
	[Beebyte.Obfuscator.SkipRename]
	public void levelUpCashInit2() {
		currentType = TYPE.LEVELUP_TWO;
	}

	//초보자 구매 3단계
	[Beebyte.Obfuscator.SkipRename]
	public void levelUpCashInit3() {
		currentType = TYPE.LEVELUP_THREE;
	}

	//초보자 구매 4단계
	[Beebyte.Obfuscator.SkipRename]
	public void levelUpCashInit4() {
		currentType = TYPE.LEVELUP_FOUR;
	}

	//초보자 구매 5단계
	[Beebyte.Obfuscator.SkipRename]
	public void levelUpCashInit5() {
		currentType = TYPE.LEVELUP_FIVE;
	}

	//정기결제 링크 연결
	[Beebyte.Obfuscator.SkipRename]
	void subscription() {
		Application.OpenURL(HttpUrlFactory.WITHDRAWN);
	}



	//철회 링크 연결
	[Beebyte.Obfuscator.SkipRename]
	void withdraw() {
		Application.OpenURL(HttpUrlFactory.WITHDRAWN);
	}
	
	
	/// <summary>
	/// Shows the loading indicator, then posts the shared lang, svr, platform and uid fields with
	/// packageType 1 to 5 for the current tier and command "load". The reply goes to ServerConnect,
	/// which removes the indicator.
	/// </summary>
	public void getInfo() {
		
		ServerData.ServerLoading();
		
		Hashtable ht = new Hashtable();
		
		ht.Add("lang", ServerData.lang);
		ht.Add("svr", ServerData.svr);
		ht.Add("platform", ServerData.platform);
		ht.Add("uid", ServerData.uid);

		if(currentType == TYPE.LEVELUP_ONE) {
			ht.Add("packageType", 1);
		}
		else if(currentType == TYPE.LEVELUP_TWO) {
			ht.Add("packageType", 2);
		}
		else if(currentType == TYPE.LEVELUP_THREE) {
			ht.Add("packageType", 3);
		}
		else if(currentType == TYPE.LEVELUP_FOUR) {
			ht.Add("packageType", 4);
		}
		else if(currentType == TYPE.LEVELUP_FIVE) {
			ht.Add("packageType", 5);
		}

		ht.Add("command", "load");
		
		string dataToJson = JsonFx.Json.JsonWriter.Serialize(ht);
		
		// The HTTP helper is given this GameObject and the method name "ServerConnect"; the reply
		// text is delivered to that method.
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.LEVELUPCASH, gameObject, dataToJson, 1, 0, "ServerConnect");

		StartCoroutine(httpRequest.send());
		
	}

	/// <summary>
	/// Builds the same body as getInfo and adds a "reward" marker plus the caller's type and level
	/// values. The command is also "load", so ServerConnect handles the reply by whatever command
	/// field the server sends back.
	/// </summary>
	public void reward(int type, int level) {
		
		ServerData.ServerLoading();
		
		Hashtable ht = new Hashtable();
		
		ht.Add("lang", ServerData.lang);
		ht.Add("svr", ServerData.svr);
		ht.Add("platform", ServerData.platform);
		ht.Add("uid", ServerData.uid);
		ht.Add("reward", "reward");

		if(currentType == TYPE.LEVELUP_ONE) {
			ht.Add("packageType", 1);
		}
		else if(currentType == TYPE.LEVELUP_TWO) {
			ht.Add("packageType", 2);
		}
		else if(currentType == TYPE.LEVELUP_THREE) {
			ht.Add("packageType", 3);
		}
		else if(currentType == TYPE.LEVELUP_FOUR) {
			ht.Add("packageType", 4);
		}
		else if(currentType == TYPE.LEVELUP_FIVE) {
			ht.Add("packageType", 5);
		}

		ht.Add("type", type);
		ht.Add("level", level);
		ht.Add("command", "load");
		
		string dataToJson = JsonFx.Json.JsonWriter.Serialize(ht);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.LEVELUPCASH, gameObject, dataToJson, 1, 0, "ServerConnect");

		StartCoroutine(httpRequest.send());
	}

	/**
	 * 구매 이미 하는 중인지 확인 command : ispurchased
	 */
	private void requestIsPurchased(string pid) {

		// While ServerData.isPurchaseClicked is true, further calls send nothing. This file clears
		// the flag only in Awake, so repeated taps cannot stack requests.
		if(!ServerData.isPurchaseClicked) {
			ServerData.isPurchaseClicked = true;

			ServerData.ServerLoading();
			
			Hashtable ht = new Hashtable();
			
			ht.Add("lang", ServerData.lang);
			ht.Add("svr", ServerData.svr);
			ht.Add("platform", ServerData.platform);
			ht.Add("uid", ServerData.uid);
			ht.Add("server", ServerData.serverNum);
			ht.Add("productid", pid);
			ht.Add("command", "ispurchased");
			
			string dataToJson = JsonFx.Json.JsonWriter.Serialize(ht);
			
			HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.LEVELUPCASH, gameObject, dataToJson, 1, 0, "ServerConnect");

			StartCoroutine(httpRequest.send());
		}
	}

	/// <summary>
	/// Dispatches on the reply's "command" field. Every branch removes the loading indicator,
	/// including the default for unknown commands.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text) {

		string command;
		
		JToken jsonObj;
		jsonObj = JsonConvert.DeserializeObject<JToken>(text);
		
		command = jsonObj.Value<string>("command");
		
		switch (command) {
		// Reply to requestIsPurchased.
		case "ispurchased":
			ServerData.ServerLoadingDelete();
			int ispurchased = jsonObj.Value<int>("ispurchased");

			// If ispurchased is 1, only a toast is shown. Any other value opens the settlement
			// dialog with the purchase button's current text, and its result comes back to this
			// object as a listener.
			if( ispurchased == 1 ) { //이미 구매하신 건입니다.
				ServerData.showToast( Lang.getString("CL01635"), false);
			}
			else {
				NPAccount.Instance.ShowSettlementFund(Lang.getString("CL01392"), purchaseButtonLabel.text, this);
			}
			break;
		case "load" :  
			//보상 초기화
			canReward = false;

			ServerData.ServerLoadingDelete();

			JArray freeData = jsonObj.Value<JArray>("freeData");
			JArray payData = jsonObj.Value<JArray>("payData");
			ServerData.gold = jsonObj.Value<long>("gold");
			ServerData.cash = jsonObj.Value<int>("cash");
			// The product ids are replaced on every load, so a purchase always uses the ids from
			// the latest reply.
			pid1 = jsonObj.Value<string>("pid1");
			pid2 = jsonObj.Value<string>("pid2");
			pid3 = jsonObj.Value<string>("pid3");
			pid4 = jsonObj.Value<string>("pid4");
			pid5 = jsonObj.Value<string>("pid5");
			if(jsonObj.Value<bool>("isPurchase")) {
				purchaseButton.SetActive(false);
			}
			else {
				purchaseButton.SetActive(true);
			}
			price = jsonObj.Value<int>("price");
			priceDollar = jsonObj.Value<float>("priceDollar");
			ServerData.refreshGoldNCash();

			// The old grid children are removed before new ones are added, so a reload replaces
			// the list instead of appending to it.
			ServerData.deleteItem (freeGridObject);
			ServerData.deleteItem (payGridObject);

			// One prefab instance is made per array entry and initialized with this manager and
			// its JSON. Reposition then lays out the new children.
			GameObject items = ResourceFactory.Load("prefabs/Retention/levelupcashItem") as GameObject;
			for(int i = 0;i < freeData.Count;i++) {
				GameObject go = NGUITools.AddChild(freeGridObject,items);
				LevelUpCashItem levelupcashItem = go.GetComponent<LevelUpCashItem> ();
				levelupcashItem.init(this, freeData[i]);
			}
			freeGrid.Reposition();

			for(int i = 0;i < payData.Count;i++) {
				GameObject go = NGUITools.AddChild(payGridObject,items);
				LevelUpCashItem levelupcashItem = go.GetComponent<LevelUpCashItem> ();
				levelupcashItem.init(this, payData[i]);
			}
			payGrid.Reposition();
			
			// The reward toast is shown only when the reply contains "toastreward".
			JArray toastreward = jsonObj.Value<JArray>("toastreward");
			if(toastreward != null) ServerData.showRewardListToast(toastreward, null);

			//트래킹

			string pidValue = string.Empty;

			// The current tier's product id is used both for event tracking and for looking up the
			// store price.
			if(currentType == TYPE.LEVELUP_ONE) {
				pidValue = pid1;
			}
			else if(currentType == TYPE.LEVELUP_TWO) {
				pidValue = pid2;
			}
			else if(currentType == TYPE.LEVELUP_THREE) {
				pidValue = pid3;
			}
			else if(currentType == TYPE.LEVELUP_FOUR) {
				pidValue = pid4;
			}
			else if(currentType == TYPE.LEVELUP_FIVE) {
				pidValue = pid5;
			}

			//tapjoy develop
			if(ServerData.isTapjoyOn) {
				// Each currency event is sent only when its data block is present in the reply.
				// Both events use the event name derived from the product id.
				string event_label = TapjoyUnityManager.getProductIdToName(pidValue);
				string parameter = null;
				JToken json_cash_data = jsonObj.Value<JToken>("tapjoycashdata");
				if(json_cash_data != null) {
					parameter = TapjoyUnityManager.getCashParameter(json_cash_data);
					TapjoyUnityManager.trackEvent("Currency", "루비", event_label, parameter, 0);
				}
				JToken json_gold_data = jsonObj.Value<JToken>("tapjoygolddata");
				if(json_gold_data != null) {
					parameter = TapjoyUnityManager.getGoldParameter(json_gold_data);
					TapjoyUnityManager.trackEvent("Currency", "골드", event_label, parameter, 0);
				}
			}

			CCLog.Log("pid : " + pidValue);

			// When the store has no SKU for the id, the button keeps its previous text. KRW prices
			// are reformatted through changeKRWprice, and other currencies show the store's price
			// string unchanged.
			Prime31.GoogleSkuInfo payment = IAPManager.iapManager.getFindGoogleSku(pidValue);
			if(payment != null) {
				if (payment.priceCurrencyCode.CompareTo("KRW") == 0) {
					purchaseButtonLabel.text = ServerData.changeKRWprice(payment.price);
				}
				else {
					purchaseButtonLabel.text = payment.price;
				}
			}

			//타이틀, 설명 텍스트 출력        초보자 전용 선물상자 초기
			if(currentType == TYPE.LEVELUP_ONE) {
				subLabel.text = Lang.getString("CL01397");
				subLabel2.text = Lang.getString("CL01400");
				priceLabel.text = Lang.getString("CL01399");
				titleLabel.text = Lang.getString("CL01392");
			}
			else if(currentType == TYPE.LEVELUP_TWO) {
				subLabel.text = Lang.getString("CL01602");
				subLabel2.text = Lang.getString("CL01601");
				priceLabel.text = Lang.getString("CL01600");
				titleLabel.text = Lang.getString("CL01599");
			}
			else if(currentType == TYPE.LEVELUP_THREE) {
				subLabel.text = Lang.getString("CL01602");
				subLabel2.text = Lang.getString("CL02234");
				priceLabel.text = Lang.getString("CL01600");
				titleLabel.text = Lang.getString("CL02235");
			}
			else if(currentType == TYPE.LEVELUP_FOUR) {
				subLabel.text = Lang.getString("CL02382");
				subLabel2.text = Lang.getString("CL02380");
				priceLabel.text = Lang.getString("CL01600");
				titleLabel.text = Lang.getString("CL02378");
			}
			else if(currentType == TYPE.LEVELUP_FIVE) {
				subLabel.text = Lang.getString("CL02403");
				subLabel2.text = Lang.getString("CL02381");
				priceLabel.text = Lang.getString("CL01600");
				titleLabel.text = Lang.getString("CL02379");
			}

			//위치 셋팅
			transform.localPosition = Vector3.zero;
			// Start had parked the popup at y=2000 with scale 0.1. The first successful load moves
			// it to the origin and runs the scale-up animation.
			DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);

			break;

		// Shows a toast whose localization key comes from the reply's "msg" field.
		case "notice" :
			ServerData.ServerLoadingDelete();
			ServerData.showToast( Lang.getString(jsonObj.Value<string>("msg")), false);
			break;
		default :
			ServerData.ServerLoadingDelete();
			break;
		}
	}

	/// <summary>
	/// Keeps the popup small and off screen until the "load" reply arrives, then requests the data.
	/// It also asks the IAP manager to consume iOS purchases that were paid for but not rewarded.
	/// </summary>
	void Start () {
		//닫힘 안 보이게
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		transform.localPosition = new Vector3(0f, 2000f, 0f);
		
		this.getInfo ();

		//결제만하고 보상을 못받은 경우
		IAPManager.iapManager.consumeIosFailedPurchase();
	}

	void Awake() {

		// Clears the double-tap guard on every new popup so that requestIsPurchased can send
		// again.
		ServerData.isPurchaseClicked = false;
		
		// These lookups follow fixed child paths. If any named child is missing, FindChild returns
		// null and Awake throws a NullReferenceException.
		freeDragPanel = transform.FindChild ("RewardPanel").FindChild ("FreeRewardPanel").FindChild ("DragPanel");
		freeGrid = freeDragPanel.FindChild ("Grid").GetComponent<UIGrid> ();
		freeGridObject = freeGrid.gameObject;
		
		payDragPanel = transform.FindChild ("RewardPanel").FindChild ("SpecialRewardPanel").FindChild ("DragPanel");
		payGrid = payDragPanel.FindChild ("Grid").GetComponent<UIGrid> ();
		payGridObject = payGrid.gameObject;
		
		purchaseButton = transform.FindChild ("RewardPanel").FindChild ("SpecialRewardPanel").FindChild ("ButtonPanel").FindChild ("PurchaseButton").gameObject;
		purchaseButtonLabel = purchaseButton.transform.FindChild ("Label").GetComponent<UILabel> ();
		
		subLabel = transform.FindChild ("RewardPanel").FindChild ("SpecialRewardPanel").FindChild ("LabelPanel").FindChild ("SubLabel").GetComponent<UILabel> ();
		subLabel2 = transform.FindChild ("RewardPanel").FindChild ("SpecialRewardPanel").FindChild ("LabelPanel").FindChild ("SubLabel2").GetComponent<UILabel> ();
		priceLabel = transform.FindChild ("LabelPanel").FindChild ("PrizeLabel1").GetComponent<UILabel> ();
		titleLabel = transform.FindChild ("LabelPanel").FindChild ("TitleLabel").GetComponent<UILabel> ();

		// Visibility depends on ServerData.country. KR shows the subscription button and labels
		// and hides the four description labels. JP shows the commercial-transaction button and
		// the descriptions. Every other country shows only the descriptions.
		subscriptionButton = transform.FindChild("ButtonPanel").FindChild("SubscriptionButton").gameObject;
		commercialTransactionButton = transform.FindChild("ButtonPanel").FindChild("CommercialTransactionButton").gameObject;

		descLabel1 = transform.FindChild("RewardPanel").FindChild("LabelPanel").FindChild("DescLabel1").gameObject;
		descLabel2 = transform.FindChild("RewardPanel").FindChild("LabelPanel").FindChild("DescLabel2").gameObject;
		descLabel3 = transform.FindChild("RewardPanel").FindChild("LabelPanel").FindChild("DescLabel3").gameObject;
		descLabel4 = transform.FindChild("RewardPanel").FindChild("LabelPanel").FindChild("DescLabel4").gameObject;

		subscriptionLabel = transform.FindChild("RewardPanel").FindChild("LabelPanel").FindChild("SubscriptionLabel").gameObject;
		subscriptionLabel2 = transform.FindChild("RewardPanel").FindChild("LabelPanel").FindChild("SubscriptionLabel2").gameObject;

		//한국
		if(ServerData.country.CompareTo("KR") == 0) {
			//정기결제 이미지 버튼
			subscriptionButton.SetActive(true);
			commercialTransactionButton.SetActive(false);

			//잡다구리한 설명 가림
			descLabel1.SetActive(false);
			descLabel2.SetActive(false);
			descLabel3.SetActive(false);
			descLabel4.SetActive(false);

			//정기결제 글씨
			subscriptionLabel.SetActive(true);
			subscriptionLabel2.SetActive(true);
		}
		else if(ServerData.country.CompareTo("JP") == 0) {
			//정기결제 이미지 버튼
			subscriptionButton.SetActive(false);
			commercialTransactionButton.SetActive(true);
			
			descLabel1.SetActive(true);
			descLabel2.SetActive(true);
			descLabel3.SetActive(true);
			descLabel4.SetActive(true);

			subscriptionLabel.SetActive(false);
			subscriptionLabel2.SetActive(false);
		}
		else {
			//정기결제 이미지 버튼
			subscriptionButton.SetActive(false);
			commercialTransactionButton.SetActive(false);
			
			descLabel1.SetActive(true);
			descLabel2.SetActive(true);
			descLabel3.SetActive(true);
			descLabel4.SetActive(true);

			subscriptionLabel.SetActive(false);
			subscriptionLabel2.SetActive(false);
		}
	}

	//닫기 버튼
	[Beebyte.Obfuscator.SkipRename]
	void close() {
		//보상이 가능한지 체크

		if(currentType == TYPE.LEVELUP_ONE) {
			// The tier's "new" flag in ServerData is set from canReward, and the global indicators
			// are refreshed from it.
			ServerData.newLevelUpCash = canReward;
		}
		else if(currentType == TYPE.LEVELUP_TWO) {
			ServerData.newLevelUpCash2 = canReward;
		}
		else if(currentType == TYPE.LEVELUP_THREE) {
			ServerData.newLevelUpCash3 = canReward;
		}
		else if(currentType == TYPE.LEVELUP_FOUR) {
			ServerData.newLevelUpCash4 = canReward;
		}
		else if(currentType == TYPE.LEVELUP_FIVE) {
			ServerData.newLevelUpCash5 = canReward;
		}

		ServerData.refreshAllIndicator();
		ServerData.familyNewCheckForcePopup();
		ServerData.viewmap();
		
		// The popup destroys itself after the refresh and map calls; a new instance needs Awake,
		// an init call and Start again.
		Destroy(gameObject);
	}
}
