/*
 * Shows a MessageDialog tab's mailbox list (presents or summon entries) and claims entries through
 * the server. Each request method serializes a Hashtable command, sends it to the message endpoint
 * and names ServerConnect as the receiver of the reply. ServerConnect branches on the reply's
 * "command" field: it rebuilds the grid, opens result dialogs and, after each claim or selection
 * result, calls requestLoad again so the list is rebuilt. Counts from the latest load feed
 * isGetUnit and isGetAccessory, and checkNewAlert copies currency and new-content flags into
 * ServerData. init must run before any reply arrives, because the handlers read parentDialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class MessageAddPanel : MonoBehaviour 
{
	/// <summary>
	/// Scroll panel that holds the grid; dealyInit adjusts its SpringPanel target after each load.
	/// </summary>
	private UIPanel gridPanel;
	private UIGrid grid;
	private GameObject gridObj;
	private GameObject receiveAllButtonObj;
	private UILabel noItemLabel;
	private UILabel titleLabel;
	/// <summary>
	/// Unit capacity and usage, both overwritten by every loadpresentmessage reply and compared in
	/// isGetUnit.
	/// </summary>
	private int maxUnitCount;
	private int currentUnitCount;
	/// <summary>
	/// Accessory usage, overwritten on each load and adjustable in between through
	/// addCurrentAcceCount.
	/// </summary>
	private int currentAcceCount;
	/// <summary>
	/// Set by callers before requestUnitSelectPresent; the unitSelectLoad reply opens the accessory
	/// selection dialog when true and the hero selection dialog when false.
	/// </summary>
	public bool selectaccebox;
	/// <summary>
	/// Passed to the hero selection dialog and to the unit result dialog.
	/// </summary>
	public bool selectTransBox;
	private UIScrollBar progressBar;
	/// <summary>
	/// Cached on the first checkNewAlert call that finds the "Interface" object.
	/// </summary>
	private InterfaceManager townInterface;

	/// <summary>
	/// Set in init; the loadpresentmessage handler reads its currentTabNum and its new-indicator
	/// objects.
	/// </summary>
	public MessageDialog parentDialog
	{
		get;
		set;
	}

	/// <summary>
	/// Resolves the child panels, labels and button by fixed hierarchy names, so it runs before
	/// init uses them.
	/// </summary>
	void Awake()
	{
		gridPanel = transform.FindChild ("GridPanel").GetComponent<UIPanel>();
		grid = gridPanel.transform.FindChild ("Grid").GetComponent<UIGrid>();
		gridObj = grid.gameObject;

		Transform panel2 = transform.FindChild("ButtonPanel");
		noItemLabel = transform.FindChild("LabelPanel").FindChild("noitem").GetComponent<UILabel>();
		titleLabel = transform.FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>();

		receiveAllButtonObj = panel2.FindChild("receiveAllButton").gameObject;
		
		progressBar = transform.FindChild("ProgressBar").GetComponent<UIScrollBar>();
	}

	/// <summary>
	/// Compares free unit slots with the request, e.g. max 50, current 47: 3 passes (3 &gt;= 3) and
	/// 4 fails.
	/// </summary>
	public bool isGetUnit(int summonCount)
	{
		if (maxUnitCount - currentUnitCount >= summonCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Capacity is accessoryMaxInven plus 100 per accessoryMaxPage, e.g. 40 + 2*100 = 240; with 230
	/// held, 10 passes and 11 fails.
	/// </summary>
	public bool isGetAccessory(int summonCount)
	{
		if (ServerData.accessoryMaxInven + ServerData.accessoryMaxPage * 100 - currentAcceCount >= summonCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lets callers count accessories gained since the last load so isGetAccessory stays current
	/// until the next reply overwrites the count.
	/// </summary>
	public void addCurrentAcceCount(int addVal)
	{
		currentAcceCount += addVal;
	}

	/// <summary>
	/// parentDialog is assigned before requestLoad because the reply handler reads it; the title
	/// and the receive-all button are set right away, without waiting for the reply.
	/// </summary>
	public void init(MessageDialog msgParent)
	{
		parentDialog = msgParent;
		requestLoad();

		if(parentDialog.currentTabNum == 0)
		{
			titleLabel.text = Lang.getString("CL00797");
			receiveAllButtonObj.SetActive(true);
		}
		else
		{
			titleLabel.text = Lang.getString("CL00793");
			receiveAllButtonObj.SetActive(false);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void allMessageDelete()
	{
	}

	[Beebyte.Obfuscator.SkipRename]
	private void receiveAllClicked()
	{
		requestReceiveAllPresent();
	}

	/// <summary>
	/// Asks the server for the mailbox contents; the reply is handled in the loadpresentmessage
	/// branch of ServerConnect, which also clears the loading state set here.
	/// </summary>
	private void requestLoad()
	{
		ServerData.ServerLoading();

		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("command", "loadpresentmessage");

		string json = JsonFx.Json.JsonWriter.Serialize(hash);

		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MESSAGE, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// Claims one entry identified by num; the receivepresent branch handles the reply.
	/// </summary>
	public void requestReceivePresent(int num)
	{
		ServerData.ServerLoading();
		
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("num", num);
		// During the RAID tutorial, claiming advances the tutorial and flags the request as a
		// tutorial claim.
		if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
		{
			ServerData.nextTutorial(gameObject.name);
			hash.Add("isTutorial", "isTutorial");
		}
		
		hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
		hash.Add("command", "receivepresent");
		
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MESSAGE, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// Asks for the choices of a selectable entry; the reply opens a hero or an accessory selection
	/// dialog depending on selectaccebox.
	/// </summary>
	public void requestUnitSelectPresent(int num)
	{
		ServerData.ServerLoading();
		
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("num", num);
		hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
		hash.Add("command", "unitSelectLoad");
		
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MESSAGE, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// Claims every present at once; handled by the receiveallpresent branch.
	/// </summary>
	private void requestReceiveAllPresent()
	{
		ServerData.ServerLoading();
		
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("command", "receiveallpresent");
		
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MESSAGE, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		string command = null;
		JObject jObject = JsonConvert.DeserializeObject<JToken>(text) as JObject;
		if(jObject["command"] != null)
		{
			command = jObject["command"].Value<string>();
		}
		if (command == null)
		{
			return;
		}

		if (command.Equals("loadpresentmessage"))
		{
            // The RAID tutorial also advances when the list loads, so a RAID claim advances it
            // once on the claim and again on the reload that follows.
            if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
            {
                ServerData.nextTutorial(this.gameObject.name);
            }
			ServerData.ServerLoadingDelete();

			JArray jArrayList = jObject["list"] as JArray;
			JArray jArraySummolList = jObject["summonlist"] as JArray;
			// Capacity figures for isGetUnit and isGetAccessory come from this reply, so both
			// checks reflect the last load.
			maxUnitCount = jObject.Value<int>("maxUnitCount");
			currentUnitCount = jObject.Value<int>("currentUnitCount");
			int tempnum = jObject.Value<int>("maxacceslot");
			ServerData.accessoryMaxInven = tempnum;
			ServerData.accessoryMaxInven = tempnum;
			ServerData.accessoryMaxPage = jObject.Value<int>("maxpage");
			
			currentAcceCount = jObject.Value<int>("currentaccecount");
			
			// Old entries are cleared from the grid before the new ones are added under it.
			ServerData.deleteItem(gridObj);

			GameObject presentItemButton = ResourceFactory.Load("prefabs/MessageDialog/PresentItemButton") as GameObject;
			// Tab 0 shows the "list" array with the receive-all button; any other tab shows
			// "summonlist".
			if (parentDialog.currentTabNum == 0)
			{
				for(int i = 0; i < jArrayList.Count; i++)
				{
					GameObject obj = NGUITools.AddChild(gridObj, presentItemButton);
					obj.GetComponent<PresentItemButton>().init(this, jArrayList[i]);
				}

				if(jArrayList.Count == 0)
				{
					noItemLabel.enabled = true;
				}
				else
				{
					receiveAllButtonObj.SetActive(true);
				}
			}
			else
			{
				for(int i = 0; i < jArraySummolList.Count; i++)
				{
					GameObject obj = NGUITools.AddChild(gridObj, presentItemButton);
					obj.GetComponent<PresentItemButton>().init(this, jArraySummolList[i]);
				}
				if(jArraySummolList.Count == 0)
				{
					noItemLabel.enabled = true;
				}
			}
			// Makes the UIGrid lay out the new children on its next update.
			grid.repositionNow = true;

			// The scroll correction uses the item count minus 4; dealyInit turns anything below 1
			// into 0.
			if (parentDialog.currentTabNum == 0)
			{
				StartCoroutine(dealyInit(jArrayList.Count - 4));
			}
			else
			{
				StartCoroutine(dealyInit(jArraySummolList.Count - 4));
			}

			// messageNew can only turn its indicator on here, while presentNew turns its indicator
			// on or off.
			if(jObject.Value<int>("messageNew") == 1)
			{
				parentDialog.summonNewObj.SetActive(true);
			}
			if(jObject.Value<int>("presentNew") == 1)
			{
				parentDialog.presentNewObj.SetActive(true);
			}
			else
			{
				parentDialog.presentNewObj.SetActive(false);
			}
			// Runs last, after the grid, the indicators and the capacity values are set.
			parentDialog.loadingCompleteCallback();
        }
        else if (command.Equals("receivepresent"))
		{
			// On failure only the server's message is shown; the list is still reloaded and
			// checkNewAlert still runs below.
			if(jObject["result"].Value<string>().Equals("success"))
			{
				ServerData.ServerLoadingDelete();
				
				JArray jArrayItemList = jObject["itemlist"] as JArray;
				// An empty item list shows the server message instead of the popup, but the pickup
				// sound plays either way.
				if(jArrayItemList.Count > 0)
				{
					GameObject presentPopUp = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/MessageDialog/PresentPopUp") as GameObject, 50f);
					presentPopUp.GetComponent<PresentPopUp>().init(jArrayItemList);
				}
				else
				{
					ServerData.showToast(jObject.Value<string>("msg"));
				}
				ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/mailbox_get") as AudioClip);
			}
			else
			{
				ServerData.showToast(jObject.Value<string>("msg"));
			}
			
			// requestLoad only starts the reload; checkNewAlert then applies this reply right
			// away.
			requestLoad();
			checkNewAlert(jObject);
            
            JArray empty = (JArray)jObject["familycomple"];
            if(empty != null)
            {
                MissionCompleteToastFactory.showFamillyMissionToast(empty, 0.0f);
            }

			// Tracking runs only when "tapjoylogtype" is present; each case reads its own nested
			// data object from the reply, and an unknown type leaves tapjoyParam null.
			if(ServerData.isTapjoyOn == true)
			{
				string ctype = jObject.Value<string>("tapjoylogtype");
				
				if(ctype != null)
				{
					// The event label is a fixed prefix, "_" and the server's sendname.
					string sendName = "우편함" + "_" + jObject.Value<string>("sendname");
					CCLog.Log("sendName -> "+sendName);
					string tapjoyParam = null;
					switch(ctype)
					{
					case "unit":
						string unitData = jObject.Value<string>("tapjoyunitdata");
						tapjoyParam = TapjoyUnityManager.getSummonUnitParameter(unitData);
						TapjoyUnityManager.trackEvent("Hero", "영웅소환", sendName, tapjoyParam);
						break;
					case "gold":
						JToken goldObj = jObject["tapjoygolddata"];
						long changeGoldVal = goldObj.Value<long>("changeVal");
						long totalGoldVal = goldObj.Value<long>("resultVal");
						tapjoyParam = TapjoyUnityManager.getGoldParameter(changeGoldVal, totalGoldVal);
						TapjoyUnityManager.trackEvent("Currency", "골드", sendName, tapjoyParam);
						break;
					case "cash":
						JToken cashObj = jObject["tapjoycashdata"];
						tapjoyParam = TapjoyUnityManager.getCashParameter(cashObj);
						TapjoyUnityManager.trackEvent("Currency", "루비", sendName, tapjoyParam);
						break;
					case "stamina":
						JToken staminaObj = jObject["tapjoystaminadata"];
						tapjoyParam = TapjoyUnityManager.getSocietyParameter(staminaObj);
						TapjoyUnityManager.trackEvent("Currency", "스테미나", sendName, tapjoyParam);
						break;
					case "societypoint":
						JToken societyObj = jObject["tapjoysocietydata"];
						tapjoyParam = TapjoyUnityManager.getSocietyParameter(societyObj);
						TapjoyUnityManager.trackEvent("Currency", "사교포인트", sendName, tapjoyParam);
						break;
					case "clearticket":
						JToken clearTicketObj = jObject["tapjoyclearticketdata"];
						int changeClearVal = clearTicketObj.Value<int>("changeVal");
						int totalClearVal = clearTicketObj.Value<int>("resultVal");
						
						tapjoyParam = (totalClearVal-totalClearVal)+"; "+changeClearVal+"; "+totalClearVal;
						TapjoyUnityManager.trackEvent("Currency", "소탕권", sendName, tapjoyParam);
						break;
					}
					Debug.Log(sendName +" / "+ tapjoyParam);
				}
			}
            
            // Costumes are added whether or not the claim succeeded, unlike receiveallpresent,
            // which adds them only on success.
            if (jObject["costumelist"] != null)
            {
				JArray costumeList = jObject["costumelist"] as JArray;
				ServerData.addPlayerCostume(costumeList, ServerData.costumeList);
            }
        }
        else if (command.Equals("receiveallpresent"))
		{
			if(jObject["result"].Value<string>().Equals("success"))
			{
				ServerData.ServerLoadingDelete();
				
				JArray jArrayItemList = jObject["itemlist"] as JArray;
				if(jArrayItemList.Count > 0)
				{
					GameObject presentPopUp = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/MessageDialog/PresentPopUp") as GameObject, 50f);
					presentPopUp.GetComponent<PresentPopUp>().init(jArrayItemList);
				}
				else
				{
					ServerData.showToast(jObject.Value<string>("msg"));
				}
				ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/mailbox_get") as AudioClip);

				// Tracks one event per entry of "tapjoydatalist"; each entry carries its own type
				// and values, and cash and stamina pass the entry itself; types other than the
				// five handled are skipped.
				if(ServerData.isTapjoyOn == true)
				{
					JArray tapjoydataList = jObject["tapjoydatalist"] as JArray;
					
					if(tapjoydataList != null)
					{
						for(int i=0; i<tapjoydataList.Count; i++)
						{
			                JToken tempObj = tapjoydataList[i];

							if(tempObj != null)
							{
				               	string sendName = "우편함" + "_" + tempObj.Value<string>("sendname");
				               	string tapjoyParam = null;
				               	string type = tempObj.Value<string>("type");
					           	if(type != null)
					           	{
					                switch(type)
					                    {
					                    case "unit":
					                    	string unitData = tempObj.Value<string>("unitdata");
					                        tapjoyParam = TapjoyUnityManager.getSummonUnitParameter(unitData);
					                        TapjoyUnityManager.trackEvent("Hero", "영웅소환", sendName, tapjoyParam);
					                        break;
					                    case "gold":
					                    	long changeGoldVal = tempObj.Value<long>("changeVal");
					                    	long totalGoldVal = tempObj.Value<long>("resultVal");
					                        tapjoyParam = TapjoyUnityManager.getGoldParameter(changeGoldVal, totalGoldVal);
					                        TapjoyUnityManager.trackEvent("Currency", "골드", sendName, tapjoyParam);
					                        break;
					                    case "cash":
					                        tapjoyParam = TapjoyUnityManager.getCashParameter(tempObj);
					                        TapjoyUnityManager.trackEvent("Currency", "루비", sendName, tapjoyParam);
					                        break;
					                    case "stamina":
					                        tapjoyParam = TapjoyUnityManager.getSocietyParameter(tempObj);
					                        TapjoyUnityManager.trackEvent("Currency", "스테미나", sendName, tapjoyParam);
					                        break;
					                    case "clearticket":
					                        int changeClearVal = tempObj.Value<int>("changeVal");
					                        int totalClearVal = tempObj.Value<int>("resultVal");
					                        
					                        tapjoyParam = (totalClearVal-totalClearVal)+"; "+changeClearVal+"; "+totalClearVal;
					                        TapjoyUnityManager.trackEvent("Currency", "소탕권", sendName, tapjoyParam);
					                        break;
					                    }
				                }
			                }
		                }
		            }
                }
                // Only reached on a successful receive-all.
                if (jObject["costumelist"] != null)
                {
                    JArray costumeList = jObject["costumelist"] as JArray;
                    ServerData.addPlayerCostume(costumeList, ServerData.costumeList);
                }
                
            }
            else
            {
                // Unlike single receive, a failed receive-all shows a toast only when the message
                // is non-empty.
                if(!string.IsNullOrEmpty(jObject.Value<string>("msg")) == true)
                {
                    ServerData.showToast(jObject.Value<string>("msg"));
                }
            }
			
			// Reload and alert checks run on success and on failure.
			requestLoad();
			checkNewAlert(jObject);

            JArray familyComple = (JArray)jObject["familycomple"];
            if(familyComple != null)
            {
                MissionCompleteToastFactory.showFamillyMissionToast(familyComple, 0.0f);
            }
        }
        else if (command.Equals("rand"))
        {
			// Random box result: kind "unit" opens the multi-result dialog with hero tracking; any
			// other kind opens the single item dialog.
			JArray jArrayItemList = jObject["list"] as JArray;
			string kind = jObject.Value<string>("kind");
			
			if(kind.Equals("unit"))
			{
				GameObject summonResultView = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopRandomPickDialog") as GameObject, 50f);
				summonResultView.GetComponent<ShopRandomPickDialog>().init(jArrayItemList, kind);
            
				if(ServerData.isTapjoyOn == true)
				{
					string sendName = "우편함" + "_" + jObject.Value<string>("sendname");
					
					string unitParam = TapjoyUnityManager.getSummonUnitListParameter(jArrayItemList);
					TapjoyUnityManager.trackEvent("Hero", "영웅소환", sendName, unitParam);
				}
			}
			else
			{
				if(jArrayItemList != null)
				{
					// Only the first list entry is inspected for the tutorial check.
					JToken tmpToken = jArrayItemList[0].Value<JToken>("accessory");
					string itemType = jArrayItemList[0].Value<string>("type");
					
					if(itemType.Equals("accessory"))
					{
						if(tmpToken != null)
						{
							// With accessory type "4" while tutorialcount is 9, the equipment
							// tutorial starts at step 1, and a PlayerPrefs flag keyed by uid is
							// saved at once.
							if(tmpToken.Value<string>("type").Equals("4") && ServerData.tutorialcount == 9)
							{
								ServerData.tutorialcount = 10;
								PlayerPrefs.SetInt("EQUIPMENTTUTORIAL_" + ServerData.uid, 1);
								PlayerPrefs.Save();
								TutorialManager.tutorialmanager.setTutorialType(TutorialManager.TUTORIAL_TYPE.EQUIPMENT);
								TutorialManager.tutorialmanager.setCurrentStep(1);
							}
						}
					}
				}
				GameObject item1 = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopItem1PickDialog") as GameObject, 50f);
				item1.GetComponent<ShopItem1PickDialog>().init(jArrayItemList);
			}
			
			// This branch does not clear the loading state itself; the loadpresentmessage reply to
			// this reload does.
			requestLoad();
			checkNewAlert(jObject);
		}
		else if(command.Equals("unitSelectLoad"))
		{
			JArray jsonList = jObject["list"] as JArray;
			
			// The reply's own "num" is passed on, so the dialog can claim the same entry through
			// getSelectUnit or getSelectAcce.
			if(selectaccebox == false)
			{
				GameObject select01 = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/selectHeroDialog") as GameObject);
				select01.GetComponent<UnitSelectManager>().init(jsonList, this, jObject.Value<int>("num"), selectTransBox);
				ServerData.ServerLoadingDelete();
			}
			else
			{
				GameObject select01 = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/selectItemDialog") as GameObject);
				select01.GetComponent<AcceSelectManager>().init(jsonList, this, jObject.Value<int>("num"));
				ServerData.ServerLoadingDelete();
			}
		}
		else if(command.Equals("unitSelectReceive"))
		{
			// The result dialog gets the id and grade joined as text, e.g. "abc" and 3 give
			// "abc3".
			string unitId = jObject.Value<string>("unitid");
			int grade = jObject.Value<int>("grade");
			
			GameObject result1 = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/selectUnitResult") as GameObject);
			result1.GetComponent<UnitSelectResultManager>().init(unitId+grade, selectTransBox, this);
			requestLoad();
		}
		else if(command.Equals("acceSelectReceive"))
		{
			CCLog.Log("result is : "+jObject.ToString());
			JArray jArrayItemList1 = jObject["list"] as JArray;
			GameObject item12 = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopItem1PickDialog") as GameObject, 50f);
			item12.GetComponent<ShopItem1PickDialog>().init(jArrayItemList1);
			
			requestLoad();
			checkNewAlert(jObject);
		}
        else if (command.Equals("notice"))
        {
			ServerData.ServerLoadingDelete();
			ServerData.showToast(jObject.Value<string>("msg"));
        }
    }
    
    /// <summary>
    /// Claims the accessory picked in the selection dialog; handled by the acceSelectReceive
    /// branch.
    /// </summary>
    public void getSelectAcce(int num, string acceid, int grade)
    {
    	ServerData.ServerLoading();
		
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("num", num);
		hash.Add("acceid", acceid);
		hash.Add("grade", grade);
		hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
		hash.Add("command", "acceSelectReceive");
		
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MESSAGE, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
    }
    
    /// <summary>
    /// Claims the hero picked in the selection dialog; handled by the unitSelectReceive branch.
    /// </summary>
    public void getSelectUnit(int num, string unitid, int grade)
    {
		ServerData.ServerLoading();
		
		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("num", num);
		hash.Add("unitid", unitid);
		hash.Add("grade", grade);
		hash.Add("langchannel", ServerData.channel + ServerData.langChannel);
		hash.Add("command", "unitSelectReceive");
		
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MESSAGE, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// Called after each load with the item count minus 4; e.g. 10 items give count 6 and a target
	/// y of -110+103*6 = 508, and 3 items give -1, clamped to 0, so the target is -110.
	/// </summary>
	private IEnumerator dealyInit(int count)
	{
		if(count < 1) count = 0;
		// Waits one frame so the grid flagged for repositioning has laid out first.
		yield return null;

		SpringPanel panel = gridPanel.GetComponent("SpringPanel") as SpringPanel;
		
		if(panel != null)
		{
			// The spring target is moved only when the panel sits beyond the limit; a panel
			// already at or below it is left alone.
			if(gridPanel.transform.localPosition.y > -110+103*count)
			{
				panel.enabled = false;
				panel.target = new Vector3(panel.target.x, -110+103*count, 0);
				panel.enabled = true;
			}
		}

		// Scrollbars are updated after a short delay, once the panel has had time to move.
		yield return new WaitForSeconds(0.2f);

		gridPanel.GetComponent<UIScrollView>().UpdateScrollbars();
    }

    /// <summary>
    /// Applies the shared alert fields of a claim or selection reply: with alertgoodsrefresh 1,
    /// gold, cash, stamina and society points are overwritten and the displays refreshed, and each
    /// new-content flag is set only when its field is 1; none are cleared here.
    /// </summary>
    private void checkNewAlert(JToken result)
    {
        CCLog.Log("message text is : " + result.ToString());
		if (result.Value<int>("alertgoodsrefresh") == 1)
		{
			ServerData.gold = result.Value<long>("gold");
			ServerData.cash = result.Value<int>("cash");
			ServerData.stamina = result.Value<int>("stamina");
			ServerData.societypoint = result.Value<int>("societypoint");
			ServerData.refreshGoldNCash();
			ServerData.refreshStaminaLocalPush();
			CCLog.LogWarning("== gold refresh");
		}
		if (result.Value<int>("newunit") == 1)
		{
			ServerData.newUnit = true;
			CCLog.LogWarning("== new unit");
		}
        if (result.Value<int>("newitem") == 1)
        {
			ServerData.newItem = true;
			CCLog.LogWarning("== new inven");
        }
		if (result.Value<int>("newrune") == 1)
		{
			ServerData.newRune = true;
		}
		if (result.Value<int>("newequip") == 1)
		{
			ServerData.newEquip = true;
		}
		// The interface is looked up by name and cached; refreshNewIndicatorAni is called only on
		// the call that finds and caches it.
		if (townInterface == null)
		{
			GameObject uibounds = GameObject.Find("Interface");
			if (uibounds != null)
			{
				townInterface = uibounds.GetComponent<InterfaceManager>();
				if (townInterface != null)
				{
					townInterface.refreshNewIndicatorAni();
					CCLog.LogWarning("interface refresh");
        }
			}
		}
    }
}
