/*
 * Drives one entry in the shop list. init reads an item record from JSON and shows the matching
 * icon variant, bonus text and price. clicked then starts the purchase path for the item's type.
 * Real-money ruby packs go to NPAccount.ShowSettlementFund, whose OnResult callback opens a
 * confirm dialog that names purchaseCash; premium and recommended packages first pass a server
 * check before reaching the same call. Gold and stamina items go straight to a confirm dialog that
 * names requestPurchase. Every server request names ServerConnect as its reply handler, which
 * writes the new balances into the shared ServerData, refreshes the shop labels and records
 * analytics events.
 */
using UnityEngine;
using System.Collections;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using EVNEREN;
using Prime31;
using NPA;
using Beebyte.Obfuscator;


/// <summary>
/// Implements the NP listener interfaces, so the component can pass itself to
/// NPAccount.ShowSettlementFund and get the reply through OnResult.
/// </summary>
public class ShopItem : MonoBehaviour, INPListenerType, INPListener
{
	ShopDialog shopMain;
	/// <summary>
	/// Owning buy panel, given in init. Its shopParent supplies three things: the optional
	/// returnObj that is told about balance changes, the setLabel refresh run after each purchase
	/// reply, and the parent object for the ruby purchase dialog when rubies run short.
	/// </summary>
	ShopBuyPanel shopparent;

	/// <summary>
	/// Store product id read from the record's "pid" key. It is used to look up the Google SKU
	/// price, passed to IAPManager for real purchases and sent to the server as productid.
	/// </summary>
	private string storeChargeItemId;

    private UILabel nameLabel;
    private Transform buyButton;
    private UILabel priceLabel;
    private UISprite priceIcon;

    private string id = null;
    private string type = null;
    private string myName = null;
    /// <summary>
    /// Cost in in-game currency for gold, stamina and soci_stamina items. clicked compares it with
    /// ServerData.cash or ServerData.societypoint.
    /// </summary>
    private int price;
    private float priceDollar;
    /// <summary>
    /// Store price text shown on cash and package buttons and passed to the settlement and confirm
    /// dialogs. It stays empty when no SKU matches storeChargeItemId.
    /// </summary>
    private string priceContry;
    /// <summary>
    /// Picks the ruby or gold icon variant in init. Values outside the handled range fall back to
    /// the largest variant.
    /// </summary>
    private int num;
    private string bonus = null;

    private GameObject rubyObj;
    private GameObject rubyObj1;
    private GameObject rubyObj2;
    private GameObject rubyObj3;
    private GameObject rubyObj4;
    private GameObject rubyObj5;
    private GameObject rubyObj6;

    private GameObject goldObj;
    private GameObject goldObj1;
    private GameObject goldObj2;
    private GameObject goldObj3;
    private GameObject goldObj4;
    private GameObject goldObj5;
    private GameObject goldObj6;

    private GameObject staminaObj;
    private GameObject staminaObj1;
    private GameObject staminaObj2;
    private GameObject staminaObj3;
    private GameObject staminaObj4;
	private GameObject newSpriteObj;

    private GameObject premiumObj;
    private GameObject soldOutObj;

    private UISprite premiumSprite;

    private UILabel bonusLabel;

	private UILabel ellanPointLabel;

    private string recoveryOrder = null;
    private string recoveryReceipt = null;
    private bool isRecovery = false;
    /// <summary>
    /// True only for premium or recommendpackage items whose record has no "purchase" key. While it
    /// is false, clicked ignores taps on the package.
    /// </summary>
    private bool isNotPurchased = false;
    /// <summary>
    /// Blocks repeat taps on cash and package items while a purchase is under way. clicked sets it.
    /// OnResult clears it on errorCode 0, and ServerConnect clears it on a dupplicate_rubypurchase
    /// reply.
    /// </summary>
    private bool isPurchaseClicked = false;

    private GameObject doubleObj;
    private bool isDouble = false;

	/// <summary>
	/// Caches child widgets by name so init and the purchase code can use them. Each lookup assumes
	/// the child exists: if one is missing, the following .gameObject or GetComponent call throws,
	/// and every field after it stays unset.
	/// </summary>
	void Awake()
    {
		Transform tr = transform;
        nameLabel = tr.FindChild("nameLabel").GetComponent<UILabel>();
        buyButton = tr.FindChild("buyButton");
        priceLabel = buyButton.FindChild("priceLabel").GetComponent<UILabel>();
        priceIcon = buyButton.FindChild("priceIcon").GetComponent<UISprite>();
        bonusLabel = tr.FindChild("bonusLabel").GetComponent<UILabel>();

        rubyObj = tr.FindChild("Ruby").gameObject;
        rubyObj1 = rubyObj.transform.FindChild("RUBY1").gameObject;
        rubyObj2 = rubyObj.transform.FindChild("RUBY2").gameObject;
        rubyObj3 = rubyObj.transform.FindChild("RUBY3").gameObject;
        rubyObj4 = rubyObj.transform.FindChild("RUBY4").gameObject;
        rubyObj5 = rubyObj.transform.FindChild("RUBY5").gameObject;
        rubyObj6 = rubyObj.transform.FindChild("RUBY6").gameObject;

        goldObj = tr.FindChild("Gold").gameObject;
        goldObj1 = goldObj.transform.FindChild("GOLD1").gameObject;
        goldObj2 = goldObj.transform.FindChild("GOLD2").gameObject;
        goldObj3 = goldObj.transform.FindChild("GOLD3").gameObject;
        goldObj4 = goldObj.transform.FindChild("GOLD4").gameObject;
        goldObj5 = goldObj.transform.FindChild("GOLD5").gameObject;
        goldObj6 = goldObj.transform.FindChild("GOLD6").gameObject;

        staminaObj = tr.FindChild("Stamina").gameObject;
        staminaObj1 = staminaObj.transform.FindChild("stamina1").gameObject;
        staminaObj2 = staminaObj.transform.FindChild("stamina2").gameObject;
        staminaObj3 = staminaObj.transform.FindChild("stamina3").gameObject;
        staminaObj4 = staminaObj.transform.FindChild("stamina4").gameObject;

        premiumObj = tr.FindChild("Premium").gameObject;
        premiumSprite = premiumObj.transform.FindChild("PACKAGE").GetComponent<UISprite>();

        soldOutObj = tr.FindChild("SoldOut").gameObject;

        newSpriteObj = tr.FindChild("MainBG/newIcon").gameObject;

        // Starts empty, so a cash or package item whose SKU lookup fails still hands a non-null
        // price string to the dialogs.
        priceContry= string.Empty;
        doubleObj = transform.FindChild("DoubleEventPanel").gameObject;
				ellanPointLabel = transform.FindChild("ellanpointLabel").GetComponent<UILabel>();
    }


    void Start()
    {
    }

	/// <summary>
	/// Copies one shop record into fields and sets up the visuals; call it before clicked or any
	/// purchase reply. A string, int or float field is assigned only when its key reads as
	/// non-null, so a missing key keeps the previous value (null or 0). The type key must be
	/// present, because every later branch calls type.Equals on it. Types other than cash, gold,
	/// stamina, premium, recommendpackage and soci_stamina get only the name, bonus and flag setup.
	/// </summary>
	public void init ( JToken result, ShopBuyPanel shopparent , ShopDialog shopMain = null)
	{ 
			this.shopparent = shopparent;
    		this.shopMain = shopMain;

						if ( result.Value<string>("id") != null ) 
						{
								id = result.Value<string>("id");										 
						}
						
						if ( result.Value<string>("pid") != null ) 
						{
								storeChargeItemId = result.Value<string>("pid");										 
						}
						
						if ( result.Value<string>("type") != null ) 
						{
								type = result.Value<string>("type");										 
						}

						if ( result.Value<string>("name") != null ) 
						{
								// The name and bonus values are keys passed through
								// Lang.getString, so myName and bonus hold the translated text,
								// not the raw record values.
								myName = Lang.getString ( result.Value<string>("name"),false);										 
						}
						
						if ( result.Value<string>("price") != null ) 
						{
								price = result.Value<int>("price");										 
						}

						if ( result.Value<string>("priceDollar") != null ) 
						{
								priceDollar = result.Value<float>("priceDollar");										 
						}
						
						if ( result.Value<string>("num") != null ) 
						{
								num = result.Value<int>("num");										 
						}

						if ( result.Value<string>("bonus") != null ) 
						{
								bonus = Lang.getString ( result.Value<string>("bonus"),false);										 
						}

						// A missing isDouble key reads as false, which hides the double-event
						// panel.
						if (result.Value<bool>("isDouble") == true)
						{
								isDouble = true;
						}
						else
						{
								isDouble = false;
						}
						doubleObj.SetActive(isDouble);

						// isnew reads as 0 when absent. Only the value 1 shows the new icon.
						int isnew = result.Value<int>("isnew");
            
            			newSpriteObj.SetActive(isnew == 1 ? true : false);

						nameLabel.text = myName;

						// Package bonuses use '&' as a line separator, so "A&B" is shown as A and
						// B on two lines.
						if(type.Equals("premium") || type.Equals("recommendpackage"))
						{
							    bonus = bonus.Replace("&", "\n");
								bonusLabel.text = bonus;		
						}
						else if (bonus != null && bonus.Length > 0)
						{
								bonusLabel.text = bonus;																						
						}
						else
						{
								bonusLabel.text = string.Empty;										
						}

				
						
						// Ruby packs bought with real money. The in-game price icon is hidden and
						// the points line is shown. num picks both the ruby variant and the amount
						// formatted into CL03163: for example, num 3 turns on RUBY3 with "1000",
						// and any num other than 1 to 5 turns on RUBY6 with "10000". Variants are
						// only switched on here, never off.
						if(type.Equals("cash"))
						{
								ellanPointLabel.gameObject.SetActive(true);
								priceIcon.gameObject.SetActive(false);
								rubyObj.SetActive(true);
								goldObj.SetActive(false);
								premiumObj.SetActive(false);
								if ( num == 1 )
								{
										rubyObj1.SetActive(true);
										ellanPointLabel.text = LangFormatString.formatString(Lang.getString ("CL03163"),"300");
								}
								else if ( num == 2 )
								{
										rubyObj2.SetActive(true);
										ellanPointLabel.text = LangFormatString.formatString(Lang.getString ("CL03163"),"500");
								}
								else if ( num == 3 )
								{
										rubyObj3.SetActive(true);
										ellanPointLabel.text = LangFormatString.formatString(Lang.getString ("CL03163"),"1000");
								}
								else if ( num == 4 )
								{
										rubyObj4.SetActive(true);
										ellanPointLabel.text = LangFormatString.formatString(Lang.getString ("CL03163"),"3000");
								}
								else if ( num == 5 )
								{
										rubyObj5.SetActive(true);
										ellanPointLabel.text = LangFormatString.formatString(Lang.getString ("CL03163"),"5000");
								}
								else 
								{
										rubyObj6.SetActive(true);
										ellanPointLabel.text = LangFormatString.formatString(Lang.getString ("CL03163"),"10000");
								}
								CCLog.Log("storeChargeItemId : "+storeChargeItemId);

                // The price shown comes from the store's SKU info, not from the record's price
                // field. A KRW price goes through changeKRWprice before it is displayed. If no SKU
                // matches, priceLabel and priceContry keep their earlier values.
                GoogleSkuInfo target = IAPManager.iapManager.getFindGoogleSku(storeChargeItemId);

                if(target != null)
                {
                    priceContry = target.price;

                    if(target.priceCurrencyCode.CompareTo("KRW") == 0)
                    {
                        priceContry = EVNEREN.ServerData.changeKRWprice(priceContry);
                    }

                    priceLabel.text = priceContry;
                }
						}
						else if(type.Equals("gold"))
						{
								// Gold is paid for in rubies, so the price icon uses the RUBY1
								// sprite and the label shows price through getNumberFormatComma.
								// num 1 to 6 turns on GOLD1 to GOLD6, and any other value also
								// turns on GOLD6.
								ellanPointLabel.gameObject.SetActive(false);
								priceIcon.spriteName = "RUBY1";
								rubyObj.SetActive(false);
								goldObj.SetActive(true);
								premiumObj.SetActive(false);
								if ( num == 1 )
								{
										goldObj1.SetActive(true);										
								}
								else if ( num == 2 )
								{
										goldObj2.SetActive(true);	
								}
								else if ( num == 3 )
								{
										goldObj3.SetActive(true);	
								}
								else if ( num == 4 )
								{
										goldObj4.SetActive(true);	
								}
								else if ( num == 5 )
								{
										goldObj5.SetActive(true);	
								}
								else if ( num == 6 )
								{
										goldObj6.SetActive(true);	
								}
								else
								{
										goldObj6.SetActive(true);	
								}
								priceLabel.text = EVNEREN.ServerData.getNumberFormatComma(price);
						}
						else if(type.Equals("stamina"))
                        {
								ellanPointLabel.gameObject.SetActive(false);
								priceIcon.spriteName = "RUBY1";
								rubyObj.SetActive(false);
								goldObj.SetActive(false);
								premiumObj.SetActive(false);
								staminaObj.SetActive(true);
								// The stamina icon is picked by id, not by num. "soci_stamina" and
								// "stamina2" use stamina1, "stamina10" uses stamina2, "stamina30"
								// uses stamina3, and any other id uses stamina4.
								switch (id)
								{
								case "soci_stamina":
								case "stamina2":
										staminaObj1.SetActive(true);
										break;
								case "stamina10":
										staminaObj2.SetActive(true);
										break;
								case "stamina30":
										staminaObj3.SetActive(true);
										break;
								default:
										staminaObj4.SetActive(true);
										break;
								}
								priceLabel.text = EVNEREN.ServerData.getNumberFormatComma(price);
                        }
                        else if(type.Equals("premium")) // 프리미엄 패키지.
                        {
								ellanPointLabel.gameObject.SetActive(false);
                                priceIcon.gameObject.SetActive(false);
                                // A "purchase" key in the record marks the package as already
                                // bought. The sold-out overlay then shows, and clicked ignores
                                // taps because isNotPurchased is false.
                                if ( result.Value<string>("purchase") != null ) 
                                {

                                    isNotPurchased = false;
                                    soldOutObj.SetActive(true);
                                }
                                else 
                                {

                                    isNotPurchased = true;
                                    soldOutObj.SetActive(false);
                                }

                                rubyObj.SetActive(false);
                                goldObj.SetActive(false);
                                premiumObj.SetActive(true);
                                // The sprite name is built from id, so id "2" gives "PREMIUM2"; a
                                // sprite with that name has to exist for each premium id.
                                premiumSprite.spriteName = "PREMIUM" + id;

                                CCLog.Log("storeChargeItemId : " + storeChargeItemId);

                                GoogleSkuInfo target = IAPManager.iapManager.getFindGoogleSku(storeChargeItemId);

                                if(target != null)
                                {
                                    priceContry = target.price;

                                    if(target.priceCurrencyCode.CompareTo("KRW") == 0)
                                    {
                                        priceContry = EVNEREN.ServerData.changeKRWprice(priceContry);
                                    }

                                    priceLabel.text = priceContry;
                                }
                        }
                        else if(type.Equals("recommendpackage")) // 추천 패키지.
                        {
                            // Recommended packages are set up the same way as premium ones, except
                            // that the package sprite uses the RECOMMEND prefix with the id.
                            ellanPointLabel.gameObject.SetActive(false);
                            priceIcon.gameObject.SetActive(false);
                            if ( result.Value<string>("purchase") != null ) 
                            {

                                isNotPurchased = false;
                                soldOutObj.SetActive(true);
                            }
                            else 
                            {

                                isNotPurchased = true;

                                soldOutObj.SetActive(false);
                            }

                                rubyObj.SetActive(false);
                                goldObj.SetActive(false);
                                premiumObj.SetActive(true);
                                premiumSprite.spriteName = "RECOMMEND" + id;

                                CCLog.Log("storeChargeItemId : " + storeChargeItemId);

                                GoogleSkuInfo target = IAPManager.iapManager.getFindGoogleSku(storeChargeItemId);

                                if(target != null)
                                {
                                    priceContry = target.price;

                                    if(target.priceCurrencyCode.CompareTo("KRW") == 0)
                                    {
                                        priceContry = EVNEREN.ServerData.changeKRWprice(priceContry);
                                    }

                                    priceLabel.text = priceContry;
                                }
                        }
                        else if(type.Equals("soci_stamina"))
                        {
								// Social-point stamina always shows the first stamina variant. Its
								// price is paid in social points, shown by the SocialPoint icon.
								ellanPointLabel.gameObject.SetActive(false);
								priceIcon.spriteName = "SocialPoint";
								rubyObj.SetActive(false);
								goldObj.SetActive(false);
								premiumObj.SetActive(false);
								staminaObj.SetActive(true);
								staminaObj1.SetActive(true);
							
								priceLabel.text = EVNEREN.ServerData.getNumberFormatComma(price);
						}
	
	}


    /// <summary>
    /// Callback for NPAccount.ShowSettlementFund. Only replies tagged NPRequestTypeGetPolicy are
    /// handled. errorCode 0 opens a confirm dialog that names purchaseCash, with the store price in
    /// "won", and clears isPurchaseClicked. Any other code shows toast CL01366 and leaves
    /// isPurchaseClicked as it is.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
	public void OnResult(NPResult npResult)  
	{  
				int errorCode = npResult.resultJson["errorCode"].AsInt;
			string json = npResult.resultJson.ToString(); 
				CCLog.Log("tmpJson[" + json + "]");
                string message;

                NPRequestTypeTag requestTag = npResult.requestTag;
                if (requestTag != NPRequestTypeTag.NPRequestTypeGetPolicy)
                {
                }
                else
                {

                    if (errorCode == 0)
                    {
                        message = LangFormatString.formatString(Lang.getString("CL00587"), myName);
                        // The string "purchaseCash" matches this class's purchaseCash method, and
                        // the dialog gets this game object along with it.
                        ServerData.consumeDialog(base.gameObject, "purchaseCash", myName, "won", priceContry, message, Lang.getString("CL00588"), null);
                        this.isPurchaseClicked = false;
                    }
                    else if (errorCode == 10102)
                    {
                        ServerData.showToast(Lang.getString("CL01366"), false);
                    }
                    else if (errorCode == 10103)
                    {
                        ServerData.showToast(Lang.getString("CL01366"), false);
                    }
                    else
                    {
                        ServerData.showToast(Lang.getString("CL01366"), false);
                    }
                }
    }

    /// <summary>
    /// Starts a purchase according to type. cash goes to the settlement call at once, guarded by
    /// isPurchaseClicked. gold and stamina check ServerData.cash &gt;= price: with price 50, a cash
    /// of 50 passes and opens the confirm dialog naming requestPurchase, while 49 opens the ruby
    /// purchase dialog instead. soci_stamina checks societypoint the same way and shows toast
    /// CL01350 when short. Unbought packages show the loading indicator and ask the server first.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void clicked()
    {
        if(type.Equals("cash"))
        {
            if (!isPurchaseClicked)
            {
                isPurchaseClicked = true;
                NPAccount.Instance.ShowSettlementFund(this.myName,this.priceContry,this);
            }
        }
        else if(type.Equals("gold"))
        {
            if ( EVNEREN.ServerData.cash >= price )
            {
                string message = LangFormatString.formatString(Lang.getString("CL00587"), myName);
                ServerData.consumeDialog(base.gameObject, "requestPurchase", myName, "ruby", price.ToString(), message, Lang.getString("CL00588"), null);
            }
            else
            {
                ServerData.rubyPurchaseDialog(shopparent.shopParent.gameObject);
            }
        }
        else if(type.Equals("stamina"))
        {
            if ( EVNEREN.ServerData.cash >= price )
            {
                string message = LangFormatString.formatString(Lang.getString("CL00587"), myName);
                ServerData.consumeDialog(base.gameObject, "requestPurchase", myName, "ruby", price.ToString(), message, Lang.getString("CL00588"), null);
            }
            else
            {
                ServerData.rubyPurchaseDialog(shopparent.shopParent.gameObject);
            }
        }
        else if ( type.Equals("soci_stamina") )
        {
            if ( EVNEREN.ServerData.societypoint >= price )
            {
                string message = LangFormatString.formatString(Lang.getString("CL00587"), myName);
                ServerData.consumeDialog(base.gameObject, "requestPurchase", myName, "SOCIETYPOINT", price.ToString(), message, Lang.getString("CL00588"), null);
            }
            else
            {
				ServerData.showToast(Lang.getString("CL01350"), false);
            }
        }
        else if ( type.Equals("premium") ) // 프리미엄 패키지.
        {
            if ( isNotPurchased && !isPurchaseClicked)
            {
                isPurchaseClicked = true;
                ServerData.ServerLoading();
                requestCheckPremiumPurchase();
            }
        }
        else if ( type.Equals("recommendpackage") )
        {
            if ( isNotPurchased && !isPurchaseClicked)
            {
                isPurchaseClicked = true;
                ServerData.ServerLoading();
                requestCheckRecommendPurchase();
            }
        }
    }
    
    
    
    #region 결제 완료후 로딩 넣어주기
    
    /// <summary>
    /// Reply handler named in every HttpRequest in this class. text is the JSON body, dispatched on
    /// its "command" field. The loading indicator is removed first, so it is cleared for every
    /// reply; commands without a case are otherwise ignored.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void ServerConnect( string text )
    {
        ServerData.ServerLoadingDelete();

        string command;
        JToken jTok = JsonConvert.DeserializeObject<JToken>(text);
        command = jTok.Value<string>("command");
        switch (command)
        {
            case "rubypurchase":
                {
                    // Gold and cash are overwritten with the server's values before
                    // refreshGoldNCash updates their display. When the quest flag is true,
                    // npcrefresh applies questObj.
                    ServerData.gold = jTok.Value<long>("gold");
                    ServerData.cash = jTok.Value<int>("cash");
                    if (jTok.Value<bool>("quest") == true)
                    {
                        ServerData.npcrefresh(jTok.Value<JToken>("questObj"));
                    }
                    ServerData.refreshGoldNCash();

                    ServerData.showRewardToast(jTok.Value<JToken>("rewardtoast"), this);

                    // returnObj is optional. SendMessage with DontRequireReceiver does not fail
                    // when returnObj has no goldReset method.
                    if (shopparent.shopParent.returnObj != null)
                    {
                        shopparent.shopParent.returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
                    }
					
					// Tapjoy events for a ruby purchase are sent only when real purchases and
					// Tapjoy are both on. First comes a Purchase event, then a Currency event
					// built from tapjoycashdata, both under a placement name made from the reply's
					// productid.
					if ( ServerData.isRealPurchaseOn && ServerData.isTapjoyOn )
					{
						string productId = jTok.Value<string>("productid");
						string adPlacementName = "상점_" + TapjoyUnityManager.getProductIdToName(productId);
						
						string parameter = TapjoyUnityManager.getPurchaseParameter();
						TapjoyUnityManager.trackEvent("Purchase","구매",adPlacementName,parameter, 0L);
						
						JToken cashdata = jTok.Value<JToken>("tapjoycashdata");
						
						parameter = TapjoyUnityManager.getCashParameter(cashdata);
          				TapjoyUnityManager.trackEvent("Currency","루비",adPlacementName,parameter,0L);
					}

                    shopparent.shopParent.setLabel();
                    break;
                }
            case "goldpurchase":
                {
                    // Unlike the ruby and stamina cases, the reward toast here gets null instead
                    // of this component.
                    ServerData.showRewardToast(jTok.Value<JToken>("rewardtoast"), null);

                    ServerData.gold = jTok.Value<long>("gold");
                    ServerData.cash = jTok.Value<int>("cash");
                    if (jTok.Value<bool>("quest") == true)
                    {
                        ServerData.npcrefresh(jTok.Value<JToken>("questObj"));
                    }
                    ServerData.refreshGoldNCash();

                    if (shopparent.shopParent.returnObj != null)
                    {
                        shopparent.shopParent.returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
                    }
                    // familycomple is optional. Mission-complete toasts are shown only when the
                    // array is present.
                    JArray familyCompleteArray = jTok.Value<JArray>("familycomple");
                    if (familyCompleteArray != null)
                    {
						MissionCompleteToastFactory.showFamillyMissionToast(familyCompleteArray);
					}
					if ( ServerData.isTapjoyOn )
					{
						JToken goldData = jTok.Value<JToken>("tapjoygolddata");
						string adPlacementName = "상점";
						
						string parameter = TapjoyUnityManager.getGoldParameter(goldData);
						
						// The placement name gets a suffix only for the six listed gold ids. Any
						// other id keeps the bare prefix.
						switch (id)
						{
						case "gold1000" :
							adPlacementName = adPlacementName+"_골드한줌";
							break;
						case "gold2000" :
							adPlacementName = adPlacementName+"_골드주머니";
							break;
						case "gold4000" :
							adPlacementName = adPlacementName+"_골드더미";
							break;
						case "gold10000" :
							adPlacementName = adPlacementName+"_골드자루";
							break;
						case "gold20000" :
							adPlacementName = adPlacementName+"_골드박스";
							break;
						case "gold40000" :
							adPlacementName = adPlacementName+"_골드함";
							break;
						}
						
						TapjoyUnityManager.trackEvent("Currency","골드",adPlacementName,parameter,0L);

						JToken cashdata = jTok.Value<JToken>("tapjoycashdata");
						parameter = TapjoyUnityManager.getCashParameter(cashdata);
          				TapjoyUnityManager.trackEvent("Currency","루비",adPlacementName,parameter,0L);
					}

					shopparent.shopParent.setLabel();
                    break;
                }
            case "staminapurchase":
                {
                    ServerData.showRewardToast(jTok.Value<JToken>("rewardtoast"), this);

                    ServerData.gold = jTok.Value<long>("gold");
                    ServerData.cash = jTok.Value<int>("cash");
                    // A stamina purchase also changes stamina and society points, so
                    // refreshStaminaLocalPush runs after all four balances are set.
                    ServerData.stamina = jTok.Value<int>("stamina");
					ServerData.societypoint = jTok.Value<int>("societypoint");
                    if (jTok.Value<bool>("quest") == true)
                    {
                        ServerData.npcrefresh(jTok.Value<JToken>("questObj"));
                    }
                    ServerData.refreshGoldNCash();
                    ServerData.refreshStaminaLocalPush();

                    if (shopparent.shopParent.returnObj != null)
                    {
                        shopparent.shopParent.returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
                    }

                        JArray familyCompleteArray = jTok.Value<JArray>("familycomple");
                        if (familyCompleteArray != null)
                        {
							MissionCompleteToastFactory.showFamillyMissionToast(familyCompleteArray);
						}
					
					if ( ServerData.isTapjoyOn )
					{
						JToken cashdata = jTok.Value<JToken>("tapjoycashdata");
						
						string adPlacementName = "상점";
						
						// Only the four listed stamina ids add a suffix. soci_stamina and any
						// other id keep the bare prefix.
						switch (id)
						{
						case "stamina2" :
							adPlacementName = adPlacementName+"_25스태미나";
							break;
						case "stamina10" :
							adPlacementName = adPlacementName+"_50스태미나";
							break;
						case "stamina30" :
							adPlacementName = adPlacementName+"_125스태미나";
							break;
						case "stamina60" :
							adPlacementName = adPlacementName+"_250스태미나";
							break;
						}
						
						// Each Currency event is sent only when its data block appears in the
						// reply.
						if ( cashdata != null)
						{
							string parameter = TapjoyUnityManager.getCashParameter(cashdata);
          					TapjoyUnityManager.trackEvent("Currency","루비",adPlacementName,parameter,0L);
						}

						JToken sociedata = jTok.Value<JToken>("tapjoysocietydata");
						if ( sociedata != null)
						{
							string parameter = TapjoyUnityManager.getSocietyParameter(sociedata);
          					TapjoyUnityManager.trackEvent("Currency","소셜포인트",adPlacementName,parameter,0L);
						}

						JToken staminadata = jTok.Value<JToken>("tapjoystaminadata");
						if ( staminadata != null)
						{
							string parameter = TapjoyUnityManager.getSocietyParameter(staminadata);
          					TapjoyUnityManager.trackEvent("Currency","스테미나",adPlacementName,parameter,0L);
						}
					}

					shopparent.shopParent.setLabel();
					
                    break;
                }
            case "premiumpurchase":
                {
                        // checkNewPresent gets the whole reply before the balances change. After
                        // that, premiumLoad reloads the package list on the panel, and a
                        // premiumBuyPopUp prefab is added under the scene object named PopUp and
                        // filled from the reply.
                        ServerData.checkNewPresent(jTok);

                    ServerData.gold = jTok.Value<long>("gold");
                    ServerData.cash = jTok.Value<int>("cash");
                    if (jTok.Value<bool>("quest") == true)
                    {
                        ServerData.npcrefresh(jTok.Value<JToken>("questObj"));
                    }
                    ServerData.refreshGoldNCash();

                    shopparent.premiumLoad();

                    GameObject storePremiumInfo = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ShopDialog/premiumBuyPopUp") as GameObject);
                 
                    ShopPremiumPopUpManager popupManager = storePremiumInfo.GetComponent<ShopPremiumPopUpManager>();
                    popupManager.init(jTok);

                    if (shopparent.shopParent.returnObj != null)
                    {
                        shopparent.shopParent.returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
                    }
					
					// Same analytics rule as rubypurchase, but the placement name is the product
					// name without the shop prefix, and the Currency event is skipped when
					// tapjoycashdata is absent.
					if ( ServerData.isRealPurchaseOn && ServerData.isTapjoyOn )
					{
						string productId = jTok.Value<string>("productid");
						string adPlacementName = TapjoyUnityManager.getProductIdToName(productId);
						
						string parameter = TapjoyUnityManager.getPurchaseParameter();
						TapjoyUnityManager.trackEvent("Purchase","구매",adPlacementName,parameter, 0L);
						
						JToken cashdata = jTok.Value<JToken>("tapjoycashdata");
						if ( cashdata != null)
						{
						
							parameter = TapjoyUnityManager.getCashParameter(cashdata);
          					TapjoyUnityManager.trackEvent("Currency","루비",adPlacementName,parameter,0L);
						}
					
					}

					shopparent.shopParent.setLabel();
					
                    break;
                }
            case "premiumcheck":
                {

                    // The server has cleared the package for purchase, so the settlement call
                    // follows. isPurchaseClicked stays set from clicked until OnResult gets
                    // errorCode 0.
                    NPAccount.Instance.ShowSettlementFund(this.myName,this.priceContry,this);
                    break;
                }
            case "recommendcheck":
                {

                    NPAccount.Instance.ShowSettlementFund(this.myName,this.priceContry,this);
                    break;
                }
            case "dupplicate_rubypurchase":
                {
                    // The server reports the purchase as already handled. Clearing
                    // isPurchaseClicked lets the item be tapped again, and the server's msg is
                    // shown.
                    this.isPurchaseClicked = false;
                    ServerData.showToast(jTok.Value<string>("msg"), false);
                    break;
                }
            case "notice":
            {
                    ServerData.showToast(jTok.Value<string>("msg"), false);
                    break;
            }
        }
    }
#endregion

    #region this item method

    /// <summary>
    /// Reached through the confirm dialog that OnResult opens. With real purchases on, IAPManager
    /// handles the store purchase for storeChargeItemId. Otherwise requestPurchase posts straight
    /// to the shop server.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void purchaseCash()
    {
        if (EVNEREN.ServerData.isRealPurchaseOn)
        {
            IAPManager.iapManager.purchaseCash(storeChargeItemId);
        }
        else
        {
            this.requestPurchase();
        }
    }

    #region ShopManager에 있던거 갖고옴
    /// <summary>
    /// Posts a purchase to the shop server, reached from purchaseCash or from the confirm dialog
    /// that clicked opens. order and receipt are sent as empty strings, and isreal is "1" or "0"
    /// from isRealPurchaseOn. The command follows type: cash to rubypurchase, gold to goldpurchase,
    /// stamina and soci_stamina to staminapurchase, premium to premiumpurchase. ServerConnect has a
    /// case for each of these commands.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void requestPurchase()
    {

        System.Collections.Hashtable sendData = new System.Collections.Hashtable();
        sendData.Add("lang", EVNEREN.ServerData.lang);
        sendData.Add("svr", EVNEREN.ServerData.svr);
        sendData.Add("productid", this.storeChargeItemId);

        #region 결제 관련 부분

        sendData.Add("order", string.Empty);

        sendData.Add("receipt", string.Empty);
        #endregion

        sendData.Add("platform", EVNEREN.ServerData.platform);
        sendData.Add("market", EVNEREN.ServerData.market);
        sendData.Add("os", EVNEREN.ServerData.os);
        sendData.Add("osversion", EVNEREN.ServerData.osVersion);
        sendData.Add("country", EVNEREN.ServerData.country);
        sendData.Add("uid", EVNEREN.ServerData.uid);

        sendData.Add("id", id);
        sendData.Add("isreal", EVNEREN.ServerData.isRealPurchaseOn ? "1" : "0");

        if (this.type.Equals("cash"))
        {
            sendData.Add("command", "rubypurchase");
        }
        else if (this.type.Equals("gold"))
        {
            sendData.Add("command", "goldpurchase");
        }
        else if (this.type.Equals("stamina") || this.type.Equals ("soci_stamina"))
        {
            sendData.Add("command", "staminapurchase");
        }
        else if (this.type.Equals("premium"))
        {
            sendData.Add("command", "premiumpurchase");
        }
        else
        {
            EVNEREN.ServerData.showToast(Lang.getString("CL00251"), false);
        }

        string downParams = JsonFx.Json.JsonWriter.Serialize(sendData);
        // The game object and the method name "ServerConnect" tell HttpRequest where to deliver
        // the reply. The request runs as a coroutine on this component, so it stops if this game
        // object is deactivated or destroyed.
        HttpRequest paramReq = new HttpRequest(HttpUrlFactory.SHOP, base.gameObject, downParams, 1, 0, "ServerConnect");
        StartCoroutine(paramReq.send());
		
    }
    #endregion

    #region 프리미엄 상품 체크 서버
    /// <summary>
    /// Asks the purchase-check endpoint whether the premium package may be bought. A premiumcheck
    /// reply in ServerConnect continues to the settlement call. Unlike requestPurchase, this
    /// request sends no platform, market, order or receipt fields.
    /// </summary>
    private void requestCheckPremiumPurchase()
    {

        System.Collections.Hashtable sendData = new System.Collections.Hashtable();
        sendData.Add("lang", EVNEREN.ServerData.lang);
        sendData.Add("svr", EVNEREN.ServerData.svr);
        sendData.Add("productid", this.storeChargeItemId);

        sendData.Add("os", EVNEREN.ServerData.os);
        sendData.Add("osversion", EVNEREN.ServerData.osVersion);
        sendData.Add("country", EVNEREN.ServerData.country);
        sendData.Add("uid", EVNEREN.ServerData.uid);

        sendData.Add("id", id);
        sendData.Add("command", "premiumcheck");

        string downParams = JsonFx.Json.JsonWriter.Serialize(sendData);
        HttpRequest paramReq = new HttpRequest(HttpUrlFactory.PURCHASE_CHECK, base.gameObject, downParams, 1, 0, "ServerConnect");
        StartCoroutine(paramReq.send());


    }
    #endregion

    #region 추천 상품 체크 서버
    /// <summary>
    /// The same check for a recommended package, sent with command recommendcheck. A recommendcheck
    /// reply in ServerConnect leads to the settlement call.
    /// </summary>
    private void requestCheckRecommendPurchase()
    {
        
        System.Collections.Hashtable sendData = new System.Collections.Hashtable();
        sendData.Add("lang", EVNEREN.ServerData.lang);
        sendData.Add("svr", EVNEREN.ServerData.svr);
        sendData.Add("productid", this.storeChargeItemId);
        
        sendData.Add("os", EVNEREN.ServerData.os);
        sendData.Add("osversion", EVNEREN.ServerData.osVersion);
        sendData.Add("country", EVNEREN.ServerData.country);
        sendData.Add("uid", EVNEREN.ServerData.uid);
        
        sendData.Add("id", id);
        sendData.Add("command", "recommendcheck");
        
        string downParams = JsonFx.Json.JsonWriter.Serialize(sendData);
        HttpRequest paramReq = new HttpRequest(HttpUrlFactory.PURCHASE_CHECK, base.gameObject, downParams, 1, 0, "ServerConnect");
        StartCoroutine(paramReq.send());
        
        
    }
    #endregion
    #endregion

	private static Dictionary<string, int> itemPrices;
	
	private static Dictionary<string, int> bundlePids;
	
	private static Dictionary<string, int> cashPids;
	
	private static Dictionary<string, int> goldPids;
}
