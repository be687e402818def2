/*
 * Drives one summon entry in the shop list. init copies a server JSON token into fields and lays
 * out icons, labels and an optional free-summon countdown, and Update runs that countdown and
 * records where a touch began. A click goes through clicked, which checks space with the parent
 * ShopSummonPanel and the player's balance. It then sends a summon request, either directly or
 * through a consume dialog that calls requestcashClicked back by name. Rename items take a longer
 * chain: name popup, requestok_complete (checkname), a confirm dialog calling
 * requestcashRenameClicked, then change_name after a successful purchaserename reply, with every
 * server reply arriving in ServerConnect.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using HTTPREQUEST;

public class ShopSummonItemButton : MonoBehaviour
{
	/// <summary>
	/// Screen position where the latest first touch began; nameDialogCallback also overwrites it.
	/// </summary>
	public Vector2					startPos;
	
	/// <summary>
	/// Owning panel, set in init. Used for capacity checks and accessory counts, and its own
	/// shopParent refreshes the currency labels after a reply.
	/// </summary>
	private ShopSummonPanel			shopParent;
	
	private Transform				bgTrans;
	private Transform				buttonTrans;
	private Transform				labelTrans;
	private Transform				cardTrans;
	private Transform				spriteTrans;
	private Transform				typeTrans;
	
	private UISprite				summonIcon;
	private UISprite				summonNewIcon;
	private UISprite				kindSprite;
	private UISprite				typeSprite;
	private UILabel				titleLabel;
	private UILabel				timeLabel;
	private UILabel				countLabel;
	private UILabel				bonusLabel;
	private UILabel				priceLabel;
	
	private GameObject				newSpriteObj;
	private GameObject				timeObj;
	private GameObject				limitedObj;
	private UISlider				timeProgressBar;
	private GameObject				typeObj;
	private GameObject             mileageObj;
	
	/// <summary>
	/// Stays false until init finishes, so Update records no touch start for an item that is not
	/// set up yet.
	/// </summary>
	private bool						isSwipe = false;
	/// <summary>
	/// Set when the rename popup opens and cleared by nameDialogCallback.
	/// </summary>
	private bool						isShowNamePopup = false;

	/// <summary>
	/// Server id of the item. Sent as "id" in summon and rename-purchase requests and used to
	/// choose the tracking content name.
	/// </summary>
	private int						my_id;
	/// <summary>
	/// Item category string from the server; it selects the layout in init, the result dialog and
	/// the capacity check in clicked.
	/// </summary>
	private string						kind;
	private bool						isFree;
	
	/// <summary>
	/// Seconds left before the free summon; Update counts it down. A value below 1 lets clicked
	/// send a free request without confirmation.
	/// </summary>
	private float					time;
	/// <summary>
	/// Full length of the countdown, used as the denominator of the progress bar.
	/// </summary>
	private float					maxtime;
	private int						bonusCount;
	private int						price;
	private string					myName;
	
	/// <summary>
	/// Cleared once the countdown expiry has been handled, so that block in Update runs only once.
	/// </summary>
	private bool						isTimer = false;
	
	private int						summonCount;
	
	private bool						isLimited;
	
	private string					subkind;
	/// <summary>
	/// Nickname accepted by a successful checkname reply, held until purchaserename succeeds and
	/// then passed to change_name.
	/// </summary>
	private string					changeName;

	private bool                    mileage;
	private string                  type;
	
	/// <summary>
	/// Caches children by their path in the prefab. Transform.FindChild returns null for a missing
	/// child, so a renamed child makes the chained GetComponent or .gameObject call throw here.
	/// </summary>
	private void						Awake()
	{
		
		bgTrans = transform.FindChild("MainBG");
		buttonTrans = transform.FindChild("ButtonPanel");
		labelTrans = transform.FindChild("LabelPanel");
		spriteTrans = transform.FindChild("Sprite");
		limitedObj = transform.FindChild("AddPanel").gameObject;
		typeTrans = transform.FindChild("TypePanel");
		typeObj = typeTrans.gameObject;
		
		kindSprite = spriteTrans.FindChild("KindSprite").GetComponent<UISprite>();
		typeSprite = typeTrans.FindChild("typeIcon").GetComponent<UISprite>();
		
		newSpriteObj = bgTrans.FindChild("newSprite").gameObject;
		
		Transform summonButton = buttonTrans.FindChild("SummonButton");
		
		summonIcon = summonButton.FindChild("Icon").GetComponent<UISprite>();
		
		priceLabel = summonButton.FindChild("Label").GetComponent<UILabel>();
		
		summonNewIcon = bgTrans.FindChild("newIcon").GetComponent<UISprite>();
		
		timeObj = transform.FindChild("timeProgressBar").gameObject;
		
		timeProgressBar = timeObj.GetComponent<UISlider>();
		
		bonusLabel = labelTrans.FindChild("BonusLabel").GetComponent<UILabel>();
		
		titleLabel = labelTrans.FindChild("Title").GetComponent<UILabel>();
		
		timeLabel = labelTrans.FindChild("Time").GetComponent<UILabel>();
		
		countLabel = labelTrans.FindChild("TextLabel").GetComponent<UILabel>();
		
		// Starting height for the count label; init overwrites it in every branch.
		countLabel.transform.localPosition = new Vector3(0, -33, countLabel.transform.localPosition.z);
		
		mileageObj = transform.FindChild("MileagePanel").gameObject;
	}
	
	[SkipRename]
	private void						probability()
	{
		// Opens the probability page only when the server supplied a non-empty URL.
		if(!string.IsNullOrEmpty(EVNEREN.ServerData.probabilityUrl))
		{
			Application.OpenURL (EVNEREN.ServerData.probabilityUrl);
		}
	}
	
	/// <summary>
	/// Must run after Awake because it writes to the cached components. It fills the fields from
	/// the token, picks sprites and texts from type and kind, then places the labels according to
	/// the free state and the bonus.
	/// </summary>
	public void						init(ShopSummonPanel shopParent, JToken token)
	{
		this.shopParent = shopParent;
		my_id = token.Value<int>("id");
		myName = EVNEREN.Lang.getString(token.Value<string>("name"), false);
		type = token.Value<string>("type");
		
		kind = token.Value<string>("kind");
		
		price = token.Value<int>("price");
		
		subkind = token.Value<string>("subkind");
		
		summonCount = token.Value<int>("summon_count");
		
		bonusCount = token.Value<int>("bonus_count");
		
		mileage = token.Value<bool>("mileage");
		mileageObj.SetActive(mileage);

		CCLog.Log ("id["+my_id+"] / limited [" + token.Value<int>("islimit") + "]");
		// Only an "islimit" of exactly 1 shows the limited badge.
		isLimited = token.Value<int>("islimit")==1;
	
		
		bool newIcon = token.Value<int>("isnew")==1;
		
		// Sets the currency icon on the button; any other type keeps the prefab's sprite.
		if(type.Equals("gold"))
		{
			summonIcon.spriteName = "GOLD";
		}
		else if(type.Equals("cash"))
		{
			summonIcon.spriteName = "RUBY1";
		}
		else if(type.Equals("society"))
		{
			summonIcon.spriteName = "SocialPoint";
		}
		
		// Order matters here. "unit" has no "_unit" in it and is matched first, and "soci_unit" is
		// matched before the Contains test. The Contains branch therefore only handles the other
		// "_unit" kinds, such as "char_unit", which also show a subkind icon. Kinds that match
		// nothing fall to the last branch.
		if(kind.Equals("unit"))
		{
			titleLabel.text = myName;
			countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00245", false), summonCount.ToString());
			// Only counts of 10 and 1 pick a sprite; other counts keep the prefab's sprite.
			if(summonCount == 10)
			{
				kindSprite.spriteName = "Unit2";
			}
			else if(summonCount == 1)
			{
				kindSprite.spriteName = "Unit3";
			}
		}
		else if(kind.Equals("punit"))
		{
			titleLabel.text = myName;
			countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("TH20043", false), summonCount.ToString());
			kindSprite.spriteName = "RECOMMEND16";
			kindSprite.MakePixelPerfect();
		}
		else if(kind.Equals("accessory"))
		{
			titleLabel.text = "[ff8400]" + myName;
			countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00246", false), summonCount.ToString());
			if(summonCount == 10)
			{
				kindSprite.spriteName = "Acc2";
			}
			else if(summonCount == 1)
			{
				kindSprite.spriteName = "Acc1";
			}
		}
		else if(kind.Equals("soci_unit"))
		{
			titleLabel.text = "[ff8400]" + myName;
			countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL01268", false), summonCount.ToString());
			if(summonCount == 10)
			{
				kindSprite.spriteName = "Unit1";
			}
			else if(summonCount == 1)
			{
				kindSprite.spriteName = "Unit1";
			}

			// Adds a second line with the used free count, e.g. a freeCount of 3 gives "(3/5)".
			countLabel.text += "\n" +LangFormatString.formatString(EVNEREN.Lang.getString("CL01365", false), "5") + "(" + token.Value<int>("freeCount") + "/5)";
		}
		else if(kind.Contains("_unit"))
		{
			titleLabel.text = myName;
			countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00245", false), summonCount.ToString());
			
			if(summonCount == 10)
			{
				kindSprite.spriteName = "Unit2";
				
				// subkind is used directly as the sprite name of the type icon.
				typeSprite.spriteName = subkind; 
				typeObj.SetActive(true);
				
			}
			else if(summonCount == 1)
			{
				kindSprite.spriteName = "Unit3";
				
				typeSprite.spriteName = subkind; 
				typeObj.SetActive(true);
			}
		}
		else if(kind.Equals("rename"))
		{
			titleLabel.text = myName;
			countLabel.text = myName + " x1";
			kindSprite.spriteName = "Namechange";
		}
		else
		{
			titleLabel.text = "[ff8400]" + myName;
			countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00247", false), summonCount.ToString());
			if(summonCount == 10)
			{
				kindSprite.spriteName = "Box2";
			}
			else if(summonCount == 1)
			{
				kindSprite.spriteName = "Box1";
			}
		}
		
		// With no bonus the label is emptied, so text from a reused prefab does not linger.
		if(bonusCount > 0)
		{
			bonusLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00248", false), bonusCount.ToString());
			if(kind.Equals("unit"))
			{
				bonusLabel.text = bonusLabel.text + "\n" + EVNEREN.Lang.getString("CL01805", false);
			}
		}
		else
		{
			bonusLabel.text = string.Empty;
		}
		
		// The item counts as free when the token holds a non-null "free" value. Only then are the
		// countdown and progress bar shown and time/maxtime read.
		if(token.Value<string>("free") != null)
		{
			isFree = true;
			time = token.Value<float>("time");
			maxtime = token.Value<float>("maxtime");
			
			timeLabel.gameObject.SetActive(true);
			timeObj.SetActive(true);
			// Without a bonus line the count label sits lower; with one, both labels move to fixed
			// heights.
			if(bonusCount < 1)
			{
				countLabel.transform.localPosition = new Vector3(0, -76.47f, countLabel.transform.localPosition.z);
			}
			else
			{
				countLabel.transform.localPosition = new Vector3(0, -63.68f, countLabel.transform.localPosition.z);
				bonusLabel.transform.localPosition = new Vector3(0, -97.54f, countLabel.transform.localPosition.z);
			}
		}
		else
		{
			isFree = false;
			timeLabel.gameObject.SetActive(false);
			timeObj.SetActive(false);
			if(bonusCount < 1)
			{
				// Paid unit and accessory items without a bonus use a lower count position than
				// other kinds.
				if(kind.Equals("unit") || kind.Equals("accessory"))
				{
					countLabel.transform.localPosition = new Vector3(0, -76.47f, countLabel.transform.localPosition.z);
				}
				else
				{
					countLabel.transform.localPosition = new Vector3(0, -63.47f, countLabel.transform.localPosition.z);
				}
			}
			else
			{
				countLabel.transform.localPosition = new Vector3(0, -63.68f, countLabel.transform.localPosition.z);
				bonusLabel.transform.localPosition = new Vector3(0, -97.54f, countLabel.transform.localPosition.z);
			}
		}

		limitedObj.SetActive(isLimited);
		
		newSpriteObj.SetActive(newIcon);
		
		// "N0" adds group separators with no decimals, e.g. 12000 becomes "12,000" under an
		// English culture.
		priceLabel.text = string.Format("{0:N0}", price);
		
		// Set for every item. For a paid item time stays 0 and the time label is hidden, so Update
		// does nothing. A free item that starts with time 0 switches to its free state on the
		// first frame.
		isTimer = true;
		
		isSwipe = true;
	}

	/// <summary>
	/// Counts the free timer down each frame, and when it runs out switches the button to its free
	/// look; it also records the first touch's start position.
	/// </summary>
	void						Update()
	{
		if(isTimer)
		{
			if(time > 0)
			{
				time -= Time.deltaTime;
				
				// Progress grows from 0 to 1 as time falls, e.g. maxtime 600 and time 150 give
				// 0.75.
				timeProgressBar.value = (maxtime - time) / maxtime;
				
				timeLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00582", false), EVNEREN.ServerData.TimeText(time));
			}
			else if(timeLabel.gameObject.activeSelf)
			{
				timeLabel.gameObject.SetActive(false);
				summonNewIcon.gameObject.SetActive(true);
				timeObj.SetActive(false);
				if(bonusCount < 1)
				{
					countLabel.transform.localPosition = new Vector3(0, -63.68f, countLabel.transform.localPosition.z);
				}
				// Only these kinds get the free icon and free text on the button; other kinds keep
				// their price.
				if(kind.Equals("unit") || kind.Equals("soci_unit"))
				{
					summonIcon.spriteName = "Unit1";
					priceLabel.text = EVNEREN.Lang.getString("CL00583", false);
				}
				else if(kind.Equals("accessory"))
				{
					summonIcon.spriteName = "Acc1";
					priceLabel.text = EVNEREN.Lang.getString("CL00584", false);
				}
				
				isTimer = false;
			}
		}
		
		// Only the first touch is read, and only its Began phase.
		if(Input.touchCount > 0 && isSwipe) 
		{
			Touch touch2 = Input.touches[0];
			switch (touch2.phase)
			{
				case TouchPhase.Began:
					startPos = touch2.position;
					break;
			}
		}
	}
	
	/// <summary>
	/// Reports whether the token marked the item as free, not whether the countdown has finished.
	/// </summary>
	public bool						isFreeSummon()
	{
		return isFree;
	}

	/// <summary>
	/// Receives every reply because each HttpRequest here names this method as its callback. It
	/// parses the JSON text and dispatches on its "command" field.
	/// </summary>
	public void 					ServerConnect(string text){

		string command;		
		JToken token;
		
		token = JsonConvert.DeserializeObject<JToken>(text);
	
		command = token.Value<string>("command");

		switch (command){
			case "summon":
				//first open tutorial
				EVNEREN.ServerData.nextTutorial(gameObject.name);
				// The loading overlay is removed before the result is checked, so it clears on
				// failure too.
				EVNEREN.ServerData.ServerLoadingDelete();
				if(token.Value<string>("result") == "success"){
					JArray list = token.Value<JArray>("list");
					// Balances are replaced with the server's values rather than adjusted locally.
					EVNEREN.ServerData.gold = token.Value<long>("gold");
					EVNEREN.ServerData.cash = token.Value<int>("cash");
					EVNEREN.ServerData.societypoint = token.Value<int>("society");
					// The result dialog opens on a coroutine, so the tracking and refresh below
					// run before it appears.
					StartCoroutine(delayShowDialog(list));

					if(kind.Equals("accessory"))
					{
						// Keeps the parent's accessory count in step with clicked's capacity
						// check, e.g. 10 summoned plus 1 bonus adds 11.
						shopParent.addCurrentAcceCount(summonCount + bonusCount);
					}

					string tapjoyContentName = null;

					// Tracking runs only when the server data's flag is on. Ids 1 to 7 map to
					// fixed content names and any other id uses a generic one.
					if(EVNEREN.ServerData.isTapjoyOn)
					{
						switch(my_id)
						{
						case 1:
							tapjoyContentName = "소환_우정계약서";
							break;
						case 2:
							tapjoyContentName = "소환_계약서";
							break;
						case 3:
							tapjoyContentName = "소환_계약서뭉치";
							break;
						case 4:
							tapjoyContentName = "문장파편상자";
							break;
						case 5:
							tapjoyContentName = "문장파편상자더미";
							break;
						case 6:
							tapjoyContentName = "장비소환_장비상자1개";
							break;
						case 7:
							tapjoyContentName = "장비소환_장비상자11개";
							break;
						default:
							tapjoyContentName = "소환";
							break;
						}


						string parameterStr = TapjoyUnityManager.getGachaParameter();

						TapjoyUnityManager.trackEvent("Gacha","가챠",tapjoyContentName,parameterStr,0);


						if(kind.Equals("unit") || kind.Equals("soci_unit"))
						{
							parameterStr = TapjoyUnityManager.getSummonUnitListParameter(list);
							TapjoyUnityManager.trackEvent("Hero","영웅소환",tapjoyContentName,parameterStr,0);
						}

						JToken cashData = token.Value<JToken>("tapjoycashdata");
						if(cashData != null)
						{
							parameterStr = TapjoyUnityManager.getCashParameter(cashData);
							TapjoyUnityManager.trackEvent("Currency","루비",tapjoyContentName,parameterStr,0);
						}

						JToken societyData = token.Value<JToken>("tapjoysocietydata");
						if(societyData != null)
						{
							parameterStr = TapjoyUnityManager.getSocietyParameter(societyData);
							TapjoyUnityManager.trackEvent("Currency","소셜포인트",tapjoyContentName,parameterStr,0);
						}

						// Per-unit purchase events are sent only for these paid unit kinds, not
						// for "soci_unit" or "punit".
						if(kind.Equals("unit") || kind.Equals("mage_unit") || kind.Equals("char_unit") || kind.Equals("supp_unit") || kind.Equals("rang_unit") || kind.Equals("defe_unit"))
						{
							for(int i = 0; i < list.Count; i++)
							{
								JToken jsonData = list[i];
								
								string unitId = jsonData.Value<string>("itemid");
								
								UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitId];
								
								// Grade is the last character of the item id; when no stat model
								// is found for the id, the raw id is sent instead of the unit
								// name.
								string grade = unitId.Substring(unitId.Length-1,1);
								
								if(unitBaseStatModel != null)
								{
									TabJoyTrackEvent.trackEvent("PURCHASE_" + EVNEREN.ServerData.lang,"PaidGatcha", grade,unitBaseStatModel.unitName);
								}
								else
								{
									TabJoyTrackEvent.trackEvent("PURCHASE_" + EVNEREN.ServerData.lang,"PaidGatcha",grade,unitId);
								}
								
							}
						}
					}
				}
				else{
					EVNEREN.ServerData.UserNotifyDialog(token.Value<string>("msg"), null, null);
				}	
				
				// Runs for success and failure alike: the map view refreshes, quest data is
				// reloaded when flagged, and the currency labels update.
				EVNEREN.ServerData.viewmap();
				if(token.Value<bool>("quest"))
				{
					EVNEREN.ServerData.npcrefresh(token.Value<JToken>("questObj"));
				}				
				shopParent.shopParent.setLabel();
				break;
		case "checkname":
			bool success = token.Value<bool>("success");
			string name = token.Value<string>("nickname");
			// On success a ruby confirm dialog opens, and its confirm calls
			// requestcashRenameClicked by name. The accepted nickname is stored for the later
			// change_name.
			if(success){
				string rubyPurchaseMsg = LangFormatString.formatString(EVNEREN.Lang.getString("CL00587", false), myName);
				EVNEREN.ServerData.consumeDialog(gameObject,"requestcashRenameClicked",myName,"ruby",price.ToString(),rubyPurchaseMsg,EVNEREN.Lang.getString("CL00588", false), null);
				changeName = name;
			}
			break;
		case "notice":
			EVNEREN.ServerData.ServerLoadingDelete();
			EVNEREN.ServerData.showToast(token.Value<string>("msg"), false);
			break;
		case "purchaserename":
			// Balances update whatever the result; change_name is sent only when success equals 1.
			EVNEREN.ServerData.gold = token.Value<long>("gold");
			EVNEREN.ServerData.cash = token.Value<int>("cash");
			int purchaseresult = token.Value<int>("success");
			if(purchaseresult == 1){
				change_name(changeName);
			}
			EVNEREN.ServerData.ServerLoadingDelete();
			EVNEREN.ServerData.showToast(token.Value<string>("msg"), false);
			shopParent.shopParent.setLabel();
			break;
		default:
			break;
		}
	} 

	/// <summary>
	/// Fades the dialog layer in, waits 0.3 s, then opens a result dialog chosen by result count
	/// and kind, and fades out. For example, one "mage_unit" result opens ShopRandomPickDialog and
	/// eleven "unit" results open ShopUnit10PickDialog. Eleven "soci_unit" results, or an empty
	/// list, open ShopItem10PickDialog.
	/// </summary>
	private IEnumerator delayShowDialog(JArray list)
	{
		EVNEREN.ServerData.dialogFadeIn(true, true);
		
		yield return new WaitForSeconds(0.3f);
		
		if (list.Count == 1)
		{
			if(kind.Equals("unit") || kind.Equals("soci_unit") || kind.Equals("mage_unit") || kind.Equals("char_unit") || kind.Equals("supp_unit") || kind.Equals("rang_unit") || kind.Equals("defe_unit"))
			{
				GameObject dialog = EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopRandomPickDialog") as GameObject, 50f);
				
				dialog.GetComponent<ShopRandomPickDialog>().init(list,kind, shopParent);
			}
			else
			{
				GameObject dialog = EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopItem1PickDialog") as GameObject, 50f);
			
				dialog.GetComponent<ShopItem1PickDialog>().init(list, shopParent);
			}
		}
		else
		{
			if(list.Count > 1 && (kind.Equals("unit") || kind.Equals("punit")))
			{
				GameObject dialog = EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopUnit10PickDialog") as GameObject, 50f);
				
				dialog.GetComponent<ShopUnit10PickDialog>().init(list, shopParent);
			}
			else
			{
				GameObject dialog = EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopItem10PickDialog") as GameObject, 50f);
				
				dialog.GetComponent<ShopItem10PickDialog>().init(list, shopParent);
			}
		}
		


		EVNEREN.ServerData.dialogFadeIn(false, true);
	}
	
	/// <summary>
	/// Sends the summon request. consumeDialog calls it back by the name "requestcashClicked", so
	/// the name must stay unchanged.
	/// </summary>
	[SkipRename]
	private void						requestcashClicked()
	{
		EVNEREN.ServerData.ServerLoading();
		Hashtable sendData = new Hashtable();
		sendData.Add("lang",	EVNEREN.ServerData.lang);
		sendData.Add("svr",		EVNEREN.ServerData.svr);
		sendData.Add("platform",		EVNEREN.ServerData.platform);
		sendData.Add("uid",		EVNEREN.ServerData.uid);
		sendData.Add("id",	my_id);

		// Tutorial steps T3/T4, or the slot tutorial at TUTO3, add their step to the request.
		if(TutorialManager.tutorialmanager.getCurrentStep()==TutorialFactory.TUTORIALSTEP.T3 || TutorialManager.tutorialmanager.getCurrentStep()==TutorialFactory.TUTORIALSTEP.T4)
		{
			sendData.Add("tutorial", (int)TutorialManager.tutorialmanager.getCurrentStep());
		}
		else if(TutorialManager.tutorialmanager != null)
		{
			if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.SLOTOPEN4 && TutorialManager.tutorialmanager.currSLOTOPEN4Step == TutorialFactory.SLOTOPEN4STEP.TUTO3)
			{
				sendData.Add("slotTutorial", TutorialManager.tutorialmanager.getCurrentStepInteger());
			}
		}
		
		sendData.Add("langchannel", EVNEREN.ServerData.channel + EVNEREN.ServerData.langChannel);
		sendData.Add("command", 	"summon");
		string jsonText = JsonWriter.Serialize(sendData);
		
		// The reply goes back to ServerConnect on this game object with the "summon" command.
		HttpRequest request = new HttpRequest(HttpUrlFactory.SHOP, gameObject, jsonText, 1, 0, "ServerConnect");
		
		StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Sends the rename purchase. It is called by name from the checkname confirm dialog, and its
	/// reply is handled under "purchaserename".
	/// </summary>
	[SkipRename]
	private void						requestcashRenameClicked()
	{
		EVNEREN.ServerData.ServerLoading();
		Hashtable sendData = new Hashtable();
		sendData.Add("lang",	EVNEREN.ServerData.lang);
		sendData.Add("svr",		EVNEREN.ServerData.svr);
		sendData.Add("platform",		EVNEREN.ServerData.platform);
		sendData.Add("uid",		EVNEREN.ServerData.uid);
		sendData.Add("id",	my_id);
		sendData.Add("langchannel", EVNEREN.ServerData.channel + EVNEREN.ServerData.langChannel);
		sendData.Add("command",		"purchaserename");
		string jsonText = JsonWriter.Serialize(sendData);
		
		HttpRequest request = new HttpRequest(HttpUrlFactory.SHOP, gameObject, jsonText, 1, 0, "ServerConnect");
		
		StartCoroutine(request.send());
	}
	
	[SkipRename]
	public void 						requestok_complete(string nickname){

		Hashtable sendData = new Hashtable();

		sendData.Add("lang",EVNEREN.ServerData.lang);
		sendData.Add("svr",EVNEREN.ServerData.svr);
		sendData.Add("platform",EVNEREN.ServerData.platform);
		sendData.Add("uid",EVNEREN.ServerData.uid);
		sendData.Add("account",EVNEREN.ServerData.account);					
		sendData.Add("connectvalue",EVNEREN.ServerData.connectValue);
		sendData.Add("name", nickname);
		sendData.Add("server", EVNEREN.ServerData.serverNum);
		sendData.Add("command",		"checkname");
				
		string jsonText = JsonWriter.Serialize(sendData);
		
		HttpRequest request = new HttpRequest(HttpUrlFactory.ACCOUNTMANAGE, gameObject, jsonText, 1, 0, "ServerConnect");

		StartCoroutine(request.send());
	}

	[SkipRename]
	public void 						change_name(string nickname){
		
		Hashtable sendData = new Hashtable();
		
		sendData.Add("lang",			EVNEREN.ServerData.lang);
		sendData.Add("svr",		EVNEREN.ServerData.svr);
		sendData.Add("platform",		EVNEREN.ServerData.platform);
		sendData.Add("uid",			EVNEREN.ServerData.uid);
		sendData.Add("account",			EVNEREN.ServerData.account);
		sendData.Add("connectvalue",	EVNEREN.ServerData.connectValue);
		sendData.Add("name", 			nickname);
		sendData.Add("server", 			EVNEREN.ServerData.serverNum);
		sendData.Add("command",			"changename");
		
		string jsonText = JsonWriter.Serialize(sendData);
		
		HttpRequest request = new HttpRequest(HttpUrlFactory.SHOP, gameObject, jsonText, 1, 0, "ServerConnect");
		
		StartCoroutine(request.send());
	}
							
	/// <summary>
	/// Restores the touch start position and clears the popup flag when the name dialog closes.
	/// </summary>
	public void						nameDialogCallback(Vector2 touchPos)
	{
		startPos = touchPos;
		isShowNamePopup = false;
	}
	
	[SkipRename]                   
	private void                    clicked()
	{
		if(kind.Equals("rename"))
		{
			if (EVNEREN.ServerData.cash >= price) {
				isShowNamePopup = true;
				GameObject namePopup = NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/nameChangePopup") as GameObject);
				namePopup.transform.localPosition = new Vector3(0, 0, -150);
				
				namePopup.GetComponent<ShopItemNameChangePopup>().init(this);
			} else {
				EVNEREN.ServerData.rubyPurchaseDialog(shopParent.shopParent.gameObject);
			}
			return;
		}
		else 
		{
			Debug.Log("summonCount : "+summonCount);
			Debug.Log("bonusCount : "+bonusCount);
			Debug.Log(shopParent.isGetUnit(summonCount + bonusCount));

			// Despite the names, these flags are true when the summon may go ahead. Unit and
			// accessory kinds ask the parent about summon plus bonus, e.g. 10 + 1 = 11 slots. All
			// other kinds always go ahead.
			bool accessoryNotGet = kind.Equals("accessory") && shopParent.isGetAccessory(summonCount + bonusCount);
			bool unitNotGet = (kind.Equals("unit") || kind.Equals("punit") || kind.Equals("soci_unit") || kind.Equals("mage_unit") || kind.Equals("char_unit") || kind.Equals("supp_unit") || kind.Equals("rang_unit") || kind.Equals("defe_unit")) && shopParent.isGetUnit(summonCount + bonusCount);
			bool itemNotGet = !kind.Equals("unit") && !kind.Equals("punit") && !kind.Equals("soci_unit") && !kind.Equals("accessory") && !kind.Equals("mage_unit") && !kind.Equals("char_unit") && !kind.Equals("supp_unit") && !kind.Equals("rang_unit") && !kind.Equals("defe_unit");
			
			if(accessoryNotGet || unitNotGet || itemNotGet)
			{
				// A free item whose countdown is under 1 second is sent at once, with no
				// confirmation or balance check.
				if(isFree && (time < 1))
				{
					requestcashClicked();
				}
				else
				{
					// Ruby items need a confirm dialog and enough rubies, except during the slot
					// tutorial step, which sends directly. Gold and social items are sent without
					// either check here.
					if(type.Equals("cash")) 
					{
						if (!(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.SLOTOPEN4 && TutorialManager.tutorialmanager.currSLOTOPEN4Step == TutorialFactory.SLOTOPEN4STEP.TUTO3)) {
							if (EVNEREN.ServerData.cash >= price) {
								string rubyPurchaseMsg = LangFormatString.formatString(EVNEREN.Lang.getString("CL00587", false), myName);
								EVNEREN.ServerData.consumeDialog(gameObject,"requestcashClicked",myName,"ruby",price.ToString(),rubyPurchaseMsg,EVNEREN.Lang.getString("CL00588", false), null);
							} else {
								EVNEREN.ServerData.rubyPurchaseDialog(shopParent.shopParent.gameObject);
							}
						} else {
							requestcashClicked();
						}
					}
					else
					{
						requestcashClicked();
					}
				}
			}
			else
			{
				// Shown when the parent reports no room, with an accessory-specific message.
				if(kind.Equals("accessory")){
					EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01342", false), false);
				}else{
					EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00589", false), false);
				}
				
			}
		}
	}
}
