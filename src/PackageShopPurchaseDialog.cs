/*
 * Runs the purchase popup for a package group, with up to five buy buttons, and drives a purchase
 * through several asynchronous steps. init fills in prices and region-specific controls. A buy
 * click records the chosen model and opens the NPAccount settlement screen with this object as
 * listener. A zero errorCode in OnResult then sends a checkpackage request to the package shop
 * server. ServerConnect receives that response by name and, on success, hands the returned product
 * id to IAPManager. isPurchaseClicked and currentPurchasingItemModel carry state across these
 * steps, so init must run before any click.
 */
using UnityEngine;
using System.Collections;
using NPA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prime31;
using JsonFx.Json;
using EVNEREN;

public class PackageShopPurchaseDialog : MonoBehaviour, INPListenerType, INPListener, INPPlateListener {

	
	private PackageShopDialog parentDialog;
	private PackageShopGroupModel groupModel;
	private BetterList<PackageShopItemModel> modelList;
	private GameObject subscriptionButton;
	private GameObject commercialTransactionButton;
	private GameObject financingpaymentButton;
	private UILabel descLabel1;
	private UILabel descLabel2;
	private UILabel descLabel3;
	
	private UILabel buttonLabel1;
	private UILabel buttonLabel2;
	private UILabel buttonLabel3;
	private UILabel buttonLabel4;
	private UILabel buttonLabel5;
	
	private GameObject kr;
	private GameObject en;
	private GameObject jp;
	private GameObject de;
	private GameObject fr;
	private GameObject th;
	private GameObject tw;	
	
	/// <summary>
	/// Name and price text passed to the settlement screen; both stay empty until the first
	/// purchase click.
	/// </summary>
	private string packageName = string.Empty;
	private string priceCountry = string.Empty;

	/// <summary>
	/// Model of the button last clicked; checkPackageShopPurchase reads its id and group id, so
	/// purchaseClickedAction must set it first.
	/// </summary>
	private PackageShopItemModel currentPurchasingItemModel;
	void Awake(){
		
		Transform transform = base.transform;
		descLabel1 = transform.FindChild ("LabelPanel/infoLabel1").GetComponent<UILabel> ();
		descLabel2 = transform.FindChild ("LabelPanel/infoLabel2").GetComponent<UILabel> ();
		descLabel3 = transform.FindChild ("LabelPanel/infoLabel3").GetComponent<UILabel> ();
		
		commercialTransactionButton = base.transform.FindChild ("ButtonPanel").FindChild ("CommercialTransactionButton").gameObject;
		financingpaymentButton = base.transform.FindChild ("ButtonPanel").FindChild ("FinancingpaymentButton").gameObject;
		subscriptionButton = base.transform.FindChild ("ButtonPanel").FindChild ("SubscriptionButton").gameObject;

		// Button Labels
		Transform buyButton1 = base.transform.FindChild("ButtonPanel/buyButton1");
		// Each buy button is optional in the prefab; a missing one leaves its label null, and init
		// then skips that index.
		if(buyButton1 != null)
		{
			buttonLabel1 = buyButton1.FindChild("priceLabel").GetComponent<UILabel>();			
		}
		
		Transform buyButton2 = base.transform.FindChild("ButtonPanel/buyButton2");
		if(buyButton2 != null)
		{
			buttonLabel2 = buyButton2.FindChild("priceLabel").GetComponent<UILabel>();			
		}	

		Transform buyButton3 = base.transform.FindChild("ButtonPanel/buyButton3");
		if(buyButton3 != null)
		{
			buttonLabel3 = buyButton3.FindChild("priceLabel").GetComponent<UILabel>();			
		}
		
		Transform buyButton4 = base.transform.FindChild("ButtonPanel/buyButton4");
		if(buyButton4 != null)
		{
			buttonLabel4 = buyButton4.FindChild("priceLabel").GetComponent<UILabel>();			
		}
		
		Transform buyButton5 = base.transform.FindChild("ButtonPanel/buyButton5");
		if(buyButton5 != null)
		{
			buttonLabel5 = buyButton5.FindChild("priceLabel").GetComponent<UILabel>();			
		}
		
		// Unlike the buy buttons, all seven language images must exist, because each FindChild
		// result is used without a null check.
		kr = base.transform.FindChild ("ImageLabel/kr").gameObject;
		en = base.transform.FindChild ("ImageLabel/en").gameObject;
		jp = base.transform.FindChild ("ImageLabel/jp").gameObject;
		de = base.transform.FindChild ("ImageLabel/de").gameObject;
		fr = base.transform.FindChild ("ImageLabel/fr").gameObject;
		th = base.transform.FindChild ("ImageLabel/th").gameObject;
		tw = base.transform.FindChild ("ImageLabel/tw").gameObject;
	}

	public void init(PackageShopDialog parentDialog, PackageShopGroupModel groupModel, BetterList<PackageShopItemModel> modelList){
		this.parentDialog = parentDialog;
		this.groupModel = groupModel;
		this.modelList = modelList;
		descLabel3.text = Lang.getString (groupModel.buyCountLimitDesc);

		// Korea shows the subscription button and the first description; every other country shows
		// the second description instead.
		if (ServerData.country.CompareTo ("KR") == 0) {
			subscriptionButton.SetActive(true);
			descLabel1.gameObject.SetActive(true);
			descLabel2.gameObject.SetActive(false);
		}else{
			subscriptionButton.SetActive(false);
			descLabel1.gameObject.SetActive(false);
			descLabel2.gameObject.SetActive(true);
		}
		// The commercial transaction and financing payment buttons appear only for Japan.
		if (ServerData.country.CompareTo ("JP") == 0) {
			commercialTransactionButton.SetActive(true);
			financingpaymentButton.SetActive(true);
		}else{
			commercialTransactionButton.SetActive(false);
			financingpaymentButton.SetActive(false);
		}
		
		// Index i maps to buy button i + 1. More than five models leave the extra ones without a
		// price label, and fewer than five leave the remaining buttons with their prefab text.
		for (int i = 0; i < modelList.size; i++) {
			PackageShopItemModel m = modelList [i];
			string mPID = m.pid;
			
			UILabel currentBuyButtonLabel = null;
			switch(i)
			{
			case 0:
				currentBuyButtonLabel = buttonLabel1;
				break;
			case 1:
				currentBuyButtonLabel = buttonLabel2;
				break;
			case 2:
				currentBuyButtonLabel = buttonLabel3;
				break;
			case 3:
				currentBuyButtonLabel = buttonLabel4;
				break;
			case 4:
				currentBuyButtonLabel = buttonLabel5;
				break;

			}
			
			if (currentBuyButtonLabel != null) {
				// Same pricing as a CASH item: the store price for the pid, with won prices
				// reformatted, and nothing written if the store has no SKU.
				Prime31.GoogleSkuInfo info = IAPManager.iapManager.getFindGoogleSku (mPID);
				
				
				if (info != null) {
					if (info.priceCurrencyCode.CompareTo ("KRW") == 0) {
						currentBuyButtonLabel.text = ServerData.changeKRWprice (info.price);
					} else {
						currentBuyButtonLabel.text = info.price;
					}
				}
			}

		}		
		// Hide every language image first, so exactly one ends up visible after the switch.
		kr.SetActive (false);
		en.SetActive (false);
		jp.SetActive (false);
		de.SetActive (false);
		fr.SetActive (false);
		th.SetActive (false);
		tw.SetActive (false);
		// Both Taiwan language values share the tw image, and any language without its own image
		// falls back to English.
		switch (ServerData.lang) {
			case (int)LanguageType.Korean:
				kr.SetActive (true);
				break;			
				case (int)LanguageType.English:
				en.SetActive (true);
				break;			
			case (int)LanguageType.TaiwanCN:
				tw.SetActive (true);
				break;			
				case (int)LanguageType.TaiwanTW:
				tw.SetActive (true);
				break;			
				case (int)LanguageType.Japanese:
				jp.SetActive (true);
				break;			
				case (int)LanguageType.France:
				fr.SetActive (true);
				break;			
				case (int)LanguageType.Germany:
				de.SetActive (true);
				break;		
			case (int)LanguageType.Thailand:
				th.SetActive (true);
				break;
			default:
				en.SetActive (true);
				break;

				
		}
	}
	
	/// <summary>
	/// Blocks a second settlement request while one is pending. Only a zero errorCode in OnResult
	/// clears it, so after any other result, later clicks on this dialog are ignored.
	/// </summary>
	private bool isPurchaseClicked = false;
	/// <summary>
	/// Fills priceCountry from the store SKU of the current model. If the SKU is missing,
	/// priceCountry keeps its previous value, which is empty before the first found SKU.
	/// </summary>
	void refreshPriceInfo(){
		CCLog.Log ("storeChargeItemId : " + currentPurchasingItemModel.pid);
		
		Prime31.GoogleSkuInfo info = IAPManager.iapManager.getFindGoogleSku (currentPurchasingItemModel.pid);

		if (info != null) {
			priceCountry = info.price;
			if (info.priceCurrencyCode.CompareTo ("KRW") == 0) {
				priceCountry = ServerData.changeKRWprice (priceCountry );
			}
		}
	}

	/// <summary>
	/// buttonIndex must be below modelList.size. The model, name and price are stored before
	/// ShowSettlementFund because the listener callbacks read them later.
	/// </summary>
	void purchaseClickedAction(int buttonIndex){
		if (!isPurchaseClicked) {
			currentPurchasingItemModel = modelList[buttonIndex];
			
			packageName = Lang.getString (currentPurchasingItemModel.name);
			
			isPurchaseClicked = true;
			refreshPriceInfo ();			
			
			NPAccount.Instance.ShowSettlementFund(packageName, priceCountry, this);
		}
	}	

	/// <summary>
	/// The five click handlers differ only in the zero-based index they pass.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void purchaseClicked1(){
		purchaseClickedAction (0);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void purchaseClicked2(){
		purchaseClickedAction (1);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void purchaseClicked3(){
		purchaseClickedAction (2);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void purchaseClicked4(){
		purchaseClickedAction (3);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void purchaseClicked5(){
		purchaseClickedAction (4);
	}
	
	
	
	
	
	/// <summary>
	/// Notifies the parent before destroying itself, so the callback runs while this dialog still
	/// exists.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void close(){
		parentDialog.purchasePopupCloseCallback ();

		Destroy (this.gameObject);
	}
	
	
	[Beebyte.Obfuscator.SkipRename]
	private void withdraw(){
		NPAccount.Instance.ShowWeb(" ",HttpUrlFactory.WITHDRAWN);
	}
	
	/// <summary>
	/// Passes the account and player name to ShowPlate, with 0 on Android and 1 on iPhone; on any
	/// other platform nothing is shown. financingpayment does exactly the same.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void commercial(){
		NPCSInfo customItem = new NPCSInfo();
		customItem["GameID"] = ServerData.account;
		customItem["ChracterName"] = ServerData.playerName;
		if(Application.platform == RuntimePlatform.Android) {
			NPAccount.Instance.ShowPlate(0, customItem, this);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			NPAccount.Instance.ShowPlate(1, customItem, this);
		}
	}
	
	
	[Beebyte.Obfuscator.SkipRename]
	private void financingpayment(){
		NPCSInfo customItem = new NPCSInfo();
		customItem["GameID"] = ServerData.account;
		customItem["ChracterName"] = ServerData.playerName;
		if(Application.platform == RuntimePlatform.Android) {
			NPAccount.Instance.ShowPlate(0, customItem, this);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			NPAccount.Instance.ShowPlate(1, customItem, this);
		}
	}
	
	
	#region Package Shop Purchase Request Server
	/// <summary>
	/// Sends the session fields plus the current model's package and group ids as a JSON
	/// checkpackage command. The response is delivered to ServerConnect, named in the request, on
	/// this gameObject.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void checkPackageShopPurchase(){
		Hashtable ht = new Hashtable ();
		ht.Add ("lang", ServerData.lang);
		ht.Add ("svr", ServerData.svr);
		ht.Add ("platform", ServerData.platform);
		ht.Add ("market", ServerData.market);
		ht.Add ("os", ServerData.os);
		ht.Add ("osversion", ServerData.osVersion);
		ht.Add ("country", ServerData.country);
		ht.Add ("uid", ServerData.uid);
		ht.Add ("packageid", currentPurchasingItemModel.id.ToString ());
		ht.Add ("groupid", currentPurchasingItemModel.groupId.ToString ());
		ht.Add ("command", "checkpackage");
		
		string data = JsonWriter.Serialize (ht);	
		HTTPREQUEST.HttpRequest hr = new HTTPREQUEST.HttpRequest (HttpUrlFactory.PACKAGESHOP, gameObject,data,1, 0, "ServerConnect");
		// The coroutine runs on this component, so destroying the dialog stops the request.
		StartCoroutine (hr.send ());
	}
	/// <summary>
	/// Clears the loading indicator before parsing. For checkpackage, a success field equal to
	/// "success" starts the store purchase with the returned product id; any other value is shown
	/// as a toast through Lang, so it serves as a language key. A notice command shows its msg text
	/// as it is, and other commands are ignored.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text){
		ServerData.ServerLoadingDelete();
		JToken json = JsonConvert.DeserializeObject <JToken>(text);
		string command = json.Value<string>("command");
		switch(command){
		case "checkpackage":
			string status = json.Value<string> ("success");
			if(status.CompareTo("success") == 0){
				string productId = json.Value<string> ("productid");
				purchaseCash(productId);
			}else{
				ServerData.showToast(Lang.getString(status), false);
			}
			break;			
		case "notice":
			ServerData.showToast(json.Value<string> ("msg"),false);
			break;
		}
	}		
	
	/// <summary>
	/// The store purchase starts only when ServerData.isRealPurchaseOn is set; otherwise the flow
	/// ends here with no message.
	/// </summary>
	void purchaseCash(string productId){
		if (ServerData.isRealPurchaseOn) {
			IAPManager.iapManager.purchaseCash (productId);
		}
	}	
	#endregion Package Shop Purchase Request Server
	
	/// <summary>
	/// Handles only the policy request result. Code 0 sends the server check and clears
	/// isPurchaseClicked; every non-zero code, including 10102 and 10103, shows the same CL01366
	/// toast and leaves the flag set.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void OnResult(NPResult npResult)
	{
        int code = npResult.resultJson["errorCode"].AsInt;

        string tmpJson = npResult.resultJson.ToString();       
        CCLog.Log("tmpJson["+tmpJson +"]");
		switch (npResult.requestTag)
		{
		case NPRequestTypeTag.NPRequestTypeGetPolicy:
		{
			
                if (code == 0)   // SUCCESS.
                {
					string popupText = LangFormatString.formatString(Lang.getString("CL00587"), packageName);
					checkPackageShopPurchase ();
					isPurchaseClicked = false;
                }
                else if (code == 10102) // NPAUSER_AGREE_POLICY_LIST
                {

					ServerData.showToast(Lang.getString("CL01366"), false);					
                }
                else if (code == 10103) // NPAUSER_MALL_SETTLEMENT_SELECT
                {
					ServerData.showToast(Lang.getString("CL01366"), false);
                }
                else
                {
					ServerData.showToast(Lang.getString("CL01366"), false);
                }
		}
			break;
		}
		
	}
	
	
	/// <summary>
	/// Push on and off results do nothing on success. A non-zero code shows the returned errorText
	/// with the code appended, for example errorText "Failed" and code 5 give "Failed (5)".
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void OnActionPerformedResult(NPResult npResult)
	{
		int code = npResult.resultJson["errorCode"].AsInt;
		string policyText = npResult.resultJson.ToString();
		if(code == 0) 
		{
			if(npResult.requestTag == NPRequestTypeTag.NPRequestTypeOnPush) 
			{

			}
			else if(npResult.requestTag == NPRequestTypeTag.NPRequestTypeOffPush) 
			{

			}
		} 
		else
		{

			ServerData.showToast((string)npResult.resultJson["errorText"] + " (" + code + ")", false);
		}
	}
}
