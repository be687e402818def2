/*
 * Runs a daily dungeon selection dialog. Awake caches its UI children by path and sends a
 * "loadinfo" request. Every reply goes to ServerConnect, which hands it to init to rebuild the day
 * tabs, reward panel, stage and enemy grids, ticket counts and start buttons. Day tabs, the
 * difficulty request and ticket purchase all send the same command with different fields, so each
 * refresh runs through init again. Difficulty 5 is its own mode with its own free-entry counter, a
 * buff panel and no ticket button. isTouchEvent and isStartButtonLocked hold back new requests and
 * starts while a reply is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;
using JsonFx.Json;
using EVNEREN;

/// <summary>
/// Holds the state of the day currently loaded. Nearly all fields are overwritten from the server
/// reply on each init, so the screen reflects only the most recent "loadinfo" response.
/// </summary>
public class DailyStageManager : MonoBehaviour {

	public GameObject toast;

    private Transform containerTran;

    private Transform mainBg;
    private Transform labelPanel;
    private Transform buttonPanel;
	private GameObject unitDetailPanel;

    private Transform dragPanel;
    private UIGrid dragGrid;
    private GameObject dragGridObject;
    private Transform unitDragPanel;
    private UIGrid unitDragGrid;
    private GameObject unitDragGridObject;
    private GameObject startButton;
    private GameObject ticketButton;
    private UILabel ticketPriceLabel;
    private UILabel ticketLabel;
    private UILabel conditionLabel;
    private UILabel enemyTitleLabel;

    /// <summary>
    /// Reward ids for reward days 1 to 7. init and bonusClicked choose one of them by rewardDay.
    /// </summary>
    private string itemid1;
    private string itemid2;
    private string itemid3;
    private string itemid4;
    private string itemid5;
    private string itemid6;
    private string itemid7;
	/// <summary>
	/// Reward counts, paired by number with itemid1 to itemid7.
	/// </summary>
	private int itemCount1;
	private int itemCount2;
	private int itemCount3;
	private int itemCount4;
	private int itemCount5;
	private int itemCount6;
	private int itemCount7;
	private UISprite rewardSprite;
	private UILabel rewardCountLabel;
	private UILabel rewardNameLabel;
	private UILabel rewardDescLabel;

    private GameObject mondayButton;
    private GameObject tuesdayButton;
    private GameObject wednesButton;
    private GameObject thursButton;
    private GameObject fridayButton;
    private GameObject saturdayButton;
    private GameObject sundayButton;

    private GameObject mondaySelect;
    private GameObject tuesdaySelect;
    private GameObject wednesSelect;
    private GameObject thursSelect;
    private GameObject fridaySelect;
    private GameObject saturdaySelect;
    private GameObject sundaySelect;
    private GameObject getPlusObj;
    private string[] bonusArray;

	/// <summary>
	/// serverDay is the server's current day (1 to 7) and drives the highlight effect. day is the
	/// day whose data was loaded and drives the tab buttons. rewardDay is a 1-based index into the
	/// reward fields and the bonus arrays.
	/// </summary>
	private int serverDay;
	private int day;
	private int rewardDay;
	private string conditionDesc;
    private JArray enemyList;
	private JArray stageList;
    /// <summary>
    /// Parallel arrays read at index rewardDay - 1 by bonusClicked, so rewardDay 3 reads element 2
    /// of each.
    /// </summary>
    private JArray bonusItems;
    private JArray bonusCounts;
	/// <summary>
	/// Remaining entry tickets for difficulties 1 to 4. getCurrentTicket adds isfree on top of the
	/// one that matches currentDifficulty.
	/// </summary>
	private int ticket;
	private int ticket2;
	private int ticket3;
    private int ticket4;
    private int isfree;
	/// <summary>
	/// Ruby price of one extra entry for difficulties 1 to 4, chosen by getCurrentPrice.
	/// </summary>
	private int purchasPrice;
	private int purchasPrice2;
	private int purchasPrice3;
    private int purchasPrice4;
    private UILabel ticketTitleLabel;

    private void init(JToken result)
    {
		// Every value below comes from the reply. A key that is absent reads as 0 or null,
		// depending on its type.
		day = result.Value<int>("day");
		rewardDay = result.Value<int>("rewardDay");
		serverDay = result.Value<int>("serverday");
		isAllOpenEvent = result.Value<int>("allopenevent") == 1 ? true : false;
		ServerData.dailySex = result.Value<int>("sex");
			
		// The highlight marks the server's current day whatever day was loaded. setButton then
		// shows only the tab for the loaded day, so the two can point at different days.
		mondaySelect.SetActive(serverDay == 1 ? true : false);
		tuesdaySelect.SetActive(serverDay == 2 ? true : false);
		wednesSelect.SetActive(serverDay == 3 ? true : false);
		thursSelect.SetActive(serverDay == 4 ? true : false);
		fridaySelect.SetActive(serverDay == 5 ? true : false);
		saturdaySelect.SetActive(serverDay == 6 ? true : false);
		sundaySelect.SetActive(serverDay == 7 ? true : false);
		setButton();
		
		conditionDesc = result.Value<string>("conditionDesc");
		enemyTitleLabel.text = Lang.getString(result.Value<string>("titleDesc"));
		
		enemyList = result.Value<JArray>("enemyList");
		
		sex = result.Value<int>("sex");
		
		// Splits enemies by role so the unit grid lists bosses first, then champions, then every
		// other role in reply order.
		JArray bossArray = new JArray();
		JArray monsterArray = new JArray();
		JArray championArray = new JArray();
		
		for(int i=0; i<enemyList.Count; i++)
		{
			JToken item = enemyList[i];
			if(item.Value<string>("role").CompareTo("boss") == 0)
			{
				bossArray.Add(item);
			}
			else if(item.Value<string>("role").CompareTo("champion") == 0)
			{
				championArray.Add(item);
			}
			else
			{
				monsterArray.Add(item);
			}
		}
		
		stageList = result.Value<JArray>("stageList");
		ticket = result.Value<int>("ticket");
		ticket2 = result.Value<int>("ticket2");
		ticket3 = result.Value<int>("ticket3");
        ticket4 = result.Value<int>("ticket4");
        isfree = result.Value<int>("isfree");
        hellfree = result.Value<int>("hellfree");
        purchasPrice = result.Value<int>("purchasPrice");
        purchasPrice2 = result.Value<int>("purchasPrice2");
        purchasPrice3 = result.Value<int>("purchasPrice3");
        purchasPrice4 = result.Value<int>("purchasPrice4");

		// Kept only for the tracking event sent from joinButtonClicked.
		tapjoyIdx = result.Value<long>("tapjoy_idx");
		
		itemid1 = result.Value<string>("rewarditem1");
        itemid2 = result.Value<string>("rewarditem2");
        itemid3 = result.Value<string>("rewarditem3");
        itemid4 = result.Value<string>("rewarditem4");
        itemid5 = result.Value<string>("rewarditem5");
        itemid6 = result.Value<string>("rewarditem6");
        itemid7 = result.Value<string>("rewarditem7");
		
		itemCount1 = result.Value<int>("rewardcount1");
		itemCount2 = result.Value<int>("rewardcount2");
		itemCount3 = result.Value<int>("rewardcount3");
		itemCount4 = result.Value<int>("rewardcount4");
		itemCount5 = result.Value<int>("rewardcount5");
		itemCount6 = result.Value<int>("rewardcount6");
		itemCount7 = result.Value<int>("rewardcount7");
		
		// Picks the reward for rewardDay. If rewardDay is outside 1 to 7, no case matches and
		// count keeps its default of 1.
		string itemID = string.Empty;
		int count = 1;
		switch(rewardDay){
		case 1:
			itemID = itemid1;
			count = itemCount1;
			break;
		case 2:
			itemID = itemid2;
			count = itemCount2;
			break;
		case 3:
			itemID = itemid3;
			count = itemCount3;
			break;
		case 4:
			itemID = itemid4;
			count = itemCount4;
			break;
		case 5:
			itemID = itemid5;
			count = itemCount5;
			break;
		case 6:
			itemID = itemid6;
			count = itemCount6;
			break;
		case 7:
			itemID = itemid7;
			count = itemCount7;
			break;
		}

		// Weekend bonus on display only. When the loaded day is today's server day, today is day 6
		// or 7, and difficulty is below 5, two is added to the count. For example, rewardcount6 =
		// 3 on day 6 at difficulty 2 shows "x5".
		if(day == serverDay)
		{
			if(serverDay == 6 || serverDay == 7)
			{
				if(currentDifficulty < 5)
				{
					count += 2;
				}
			}
		}
		
		// Ids starting with C or L are looked up in the unit stat table and drawn with the unit's
		// prefab name. Any other id is treated as an item and used directly as its sprite name.
		if(itemID.StartsWith("C") || itemID.StartsWith("L"))
		{
			UnitBaseStatModel statModel = ServerData.unitidGrade2UnitBaseStatModelHash[itemID] as UnitBaseStatModel;
			rewardSprite.atlas = ServerData.changeStringToAtlas(statModel.prefabs);
			rewardSprite.spriteName = statModel.prefabs;
			rewardCountLabel.text = "x" + count;
			rewardNameLabel.text = statModel.unitName;
			rewardDescLabel.text = statModel.story_script;
		}
		else
		{
			rewardSprite.atlas = ServerData.changeStringToAtlas(itemID);
			rewardSprite.spriteName = itemID;
			rewardCountLabel.text = "x" + count;
			BaseItemModel itemModel = ServerData.itemId2BaseItemModelHash[itemID] as BaseItemModel;
			rewardNameLabel.text = itemModel.itemName;
			rewardDescLabel.text = itemModel.iteminfo;
		}



        // Runs after the reward labels were filled, so in difficulty 5 it replaces the name and
        // description with fixed texts and shows the buff hero panel.
        if (currentDifficulty == 5)
        {
            rewardNameLabel.text = Lang.getString("SI00239");
            rewardDescLabel.text = Lang.getString("SI01115");
            buffHeroPanel.SetActive(true);
            isHell = true;
            ticketTitleLabel.text = Lang.getString("CL00741");
        } else {
            ticketTitleLabel.text = Lang.getString("CL00741") + "\n" + Lang.getString("CL02943");
            buffHeroPanel.SetActive(false);
            isHell = false;
        }


		
		bonusItems = result.Value<JArray>("bonusItems");
		bonusCounts = result.Value<JArray>("bonusCounts");

		// Rebuilds the stage grid from scratch. Entry i is marked active when currentDifficulty
		// equals i + 1, so difficulty is the 1-based position in stageList.
		GameObject dailyStageItem = ResourceFactory.Load("prefabs/DailyStage/dailyStageItem") as GameObject;
		
		ServerData.deleteItem(dragGridObject);
		for(int i=0; i<stageList.Count; i++)
		{
			bool isActive = false;
			if(currentDifficulty == i+1)
			{
				isActive = true;
			}
			NGUITools.AddChild(dragGridObject,dailyStageItem).GetComponent<DailyStageItem>().init(stageList[i], isActive, this);
		}
		dragGrid.Reposition();


		// Reuses the same local variable for the unit item prefab. The enemy grid is cleared
		// before the three role lists are added in order.
		ServerData.deleteItem(unitDragGridObject);
        dailyStageItem = ResourceFactory.Load("prefabs/DailyStage/dailyUnitItem") as GameObject;
		for(int i=0; i<bossArray.Count; i++)
		{
			GameObject item = NGUITools.AddChild(unitDragGridObject, dailyStageItem);
			item.GetComponent<DailyStageUnitItem>().init(bossArray[i]);
		}
		for(int i=0; i<championArray.Count; i++)
		{
			GameObject item = NGUITools.AddChild(unitDragGridObject, dailyStageItem);
			item.GetComponent<DailyStageUnitItem>().init(championArray[i]);
		}
		for(int i=0; i<monsterArray.Count; i++)
		{
			GameObject item = NGUITools.AddChild(unitDragGridObject, dailyStageItem);
			item.GetComponent<DailyStageUnitItem>().init(monsterArray[i]);
		}
		
		unitDragGrid.Reposition();
        // Resets the scroll position after the enemy grid has been rebuilt.
        unitScrollView.ResetPosition();
		conditionLabel.text = conditionDesc;

		// Set by ticketFuncExe. After the purchase reply has refreshed the counts, join runs once
		// automatically. The flag is cleared first so later refreshes do not start again.
		if(directStart){
			directStart = false;
			join();
		}

		// Difficulty 5 shows hellfree as its count. Other difficulties show getCurrentTicket,
		// which includes isfree. With no tickets left, the ticket purchase button replaces the
		// start button.
		int price = getCurrentPrice();
		int currentTicket = getCurrentTicket();
        if (currentDifficulty == 5)
        {
            ticketLabel.text = "x " + hellfree;
        } else {
            ticketLabel.text = "x " + currentTicket;
        }
		ticketPriceLabel.text = ServerData.getNumberFormatComma(price);

        if (currentTicket > 0)
        {
            startButton.SetActive(true);
            ticketButton.SetActive(false);
        }
        else
        {
            startButton.SetActive(false);
            ticketButton.SetActive(true);
        }
		
		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DAILY){
            ServerData.nextTutorial(gameObject.name);
		}

        // The next blocks override the button state chosen above, so their order matters.
        // Difficulty 5 always shows start, greyed out when hellfree is 0. Viewing a day other than
        // today hides both buttons unless the all-open event flag is set.
        if (hellfree == 0 && currentDifficulty == 5)
        {
            startDisable.SetActive(true);
        }
        else
        {
            startDisable.SetActive(false);
        }
        if (currentDifficulty == 5)
        {
            ticketButton.SetActive(false);
            startButton.SetActive(true);
        }

		if(serverDay != day)
		{
			if(!isAllOpenEvent)
			{
				startButton.SetActive(false);
				ticketButton.SetActive(false);
			}	
		}
		
		unitClassLabel.text = ServerData.getUnitClassName(sex);
		unitClassSprite.spriteName = ServerData.getUnitClassSpriteName(sex);
		
		// When hideInfo is true at difficulties 1 to 4, random icons replace the reward details
		// and the unit class. Difficulty 5 and replies without hideInfo keep the details visible.
		if(result.Value<bool>("hideInfo")){
			if(currentDifficulty != 5)
			{
				randomReward.SetActive(true);
				randomRewardDesc.SetActive(true);
				randomRewardSprite.SetActive(true);
				rewardSprite.gameObject.SetActive(false);
				rewardCountLabel.gameObject.SetActive(false);
				rewardNameLabel.gameObject.SetActive(false);
				rewardDescLabel.gameObject.SetActive(false);
				unitClassLabel.gameObject.SetActive(false);
				unitClassSprite.gameObject.SetActive(false);
			}else {
				randomReward.SetActive(false);
				randomRewardDesc.SetActive(false);
				randomRewardSprite.SetActive(false);
				rewardSprite.gameObject.SetActive(true);
				rewardCountLabel.gameObject.SetActive(true);
				rewardNameLabel.gameObject.SetActive(true);
				rewardDescLabel.gameObject.SetActive(true);
				unitClassLabel.gameObject.SetActive(true);
				unitClassSprite.gameObject.SetActive(true);
			}
		}else{
			randomReward.SetActive(false);
			randomRewardDesc.SetActive(false);
			randomRewardSprite.SetActive(false);
			rewardSprite.gameObject.SetActive(true);
			rewardCountLabel.gameObject.SetActive(true);
			rewardNameLabel.gameObject.SetActive(true);
			rewardDescLabel.gameObject.SetActive(true);
			unitClassLabel.gameObject.SetActive(true);
			unitClassSprite.gameObject.SetActive(true);
		}

		// The getplus marker and the fade-in run last, after every label is already set.
		CheckRewardPlus();
				StartCoroutine(delayShow());
	}

	/// <summary>
	/// Shows the getplus marker on the reward only at difficulties 1 to 4, and only when the loaded
	/// weekend day is not today. For example, serverDay 3 with day 6 shows it, serverDay 6 with day
	/// 7 shows it, and serverDay 6 with day 6 hides it. A serverDay outside 1 to 7 below difficulty
	/// 5 matches no branch and leaves the marker unchanged.
	/// </summary>
	private void CheckRewardPlus()
	{
		if((serverDay >= 1 && serverDay <= 5) || currentDifficulty == 5)
		{
			if((day >= 1 && day <= 5) || currentDifficulty == 5)
			{
				getPlusObj.gameObject.SetActive(false);
			}
			else //보상준비 토, 일 (주말보상)
			{
				getPlusObj.gameObject.SetActive(true);
			}
		}
		else if(serverDay == 6 && currentDifficulty != 5) //서버입장 토요일
		{
			if(day == 7) //보상준비 일요일 (주말보상)
			{
				getPlusObj.gameObject.SetActive(true);
			}
			else //보상준비 토(당일보상)
			{
				getPlusObj.gameObject.SetActive(false);
			}
		}
		else if(serverDay == 7 && currentDifficulty != 5) //서버입장 일요일
		{
			if(day == 6) //보상준비 토요일(주말보상)
			{
				getPlusObj.gameObject.SetActive(true);
			}
			else //보상준비 일(당일보상)
			{
				getPlusObj.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Only the tab for the loaded day stays active. A day outside 1 to 7 hides all seven.
	/// </summary>
	private void setButton()
	{
		mondayButton.SetActive((day == 1));
        tuesdayButton.SetActive((day == 2));
        wednesButton.SetActive((day == 3));
        thursButton.SetActive((day == 4));
        fridayButton.SetActive((day == 5));
        saturdayButton.SetActive((day == 6));
        sundayButton.SetActive((day == 7));
	}
	
	/// <summary>
	/// Waits 0.1 seconds so the freshly built grids are in place before the dialog fades in.
	/// </summary>
	private IEnumerator delayShow()
    {
        yield return new WaitForSeconds(0.1f);
        ServerData.dialogFadeIn(false);
    }
	
	private string makeSpriteName(string itemid)
	{
		if (itemid.Substring(0, 1).CompareTo("C") == 0 || itemid.Substring(0, 1).CompareTo("L") == 0)
			{
				UnitBaseStatModel statModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[itemid];
				return statModel.prefabs;
			}
		return itemid;
	}
	
	/// <summary>
	/// 1-based difficulty. Values 1 to 4 use tickets and prices, and 5 is the separate mode that
	/// uses hellfree.
	/// </summary>
	private int currentDifficulty;
	private bool isTouchEvent = false;
	
	/// <summary>
	/// join goes on only when this equals 1. Any other value, including the default 0, shows
	/// currentLockDesc as a toast instead.
	/// </summary>
	private int currentLock = 0;
	private string currentLockDesc;
	
	public void setLockInfo(int lockCondition, string desc)
	{
		currentLock = lockCondition;
		currentLockDesc = desc;
	}
	
	public void getInfo(int difficulty = 1)
	{
        // Only one load request is in flight at a time. The guard is cleared when a
        // "loadinfo" or "notice" response arrives.
        if (isTouchEvent == false)
		{
			// Sends the chosen difficulty, plus the selected day once a tab was picked. It passes
			// this object and the name ServerConnect, the method that parses the reply.
			ServerData.ServerLoading();
			isTouchEvent = true;
			currentDifficulty = difficulty;
            Hashtable newobj = new Hashtable();
            newobj.Add("lang", ServerData.lang);
            newobj.Add("svr", ServerData.svr);
            newobj.Add("platform", ServerData.platform);
            newobj.Add("uid", ServerData.uid);
            newobj.Add("difficulty", difficulty);
			if(currentSelectDay != 0){
				newobj.Add("day", currentSelectDay);
			}
            newobj.Add("command", "loadinfo");
            string data = JsonWriter.Serialize(newobj);
            HttpRequest request = new HttpRequest(HttpUrlFactory.INFINITYTOWER, gameObject, data, Method.POST, 0, "ServerConnect");
            StartCoroutine(request.send());
		}
	}
		
	/// <summary>
	/// Unlike getInfo, keeps currentDifficulty and always sends the day. It also locks the start
	/// button until ServerConnect receives a "loadinfo" or "notice" reply.
	/// </summary>
	public void getInfoSelectDay(int day = 1)
	{
        if (isTouchEvent == false)
		{
			ServerData.ServerLoading();
			isTouchEvent = true;
            Hashtable newobj = new Hashtable();
            newobj.Add("lang", ServerData.lang);
            newobj.Add("svr", ServerData.svr);
            newobj.Add("platform", ServerData.platform);
            newobj.Add("uid", ServerData.uid);
            newobj.Add("difficulty", currentDifficulty);
            newobj.Add("day", day);
            newobj.Add("command", "loadinfo");
            string data = JsonWriter.Serialize(newobj);
            HttpRequest request = new HttpRequest(HttpUrlFactory.INFINITYTOWER, gameObject, data, Method.POST, 0, "ServerConnect");
            StartCoroutine(request.send());
			isStartButtonLocked = true;
		}
	}

    /// <summary>
    /// 0 means no tab was picked and the server chooses the day. Once set, getInfo and
    /// ticketFuncExe keep sending the chosen day.
    /// </summary>
    private int currentSelectDay = 0;

	/// <summary>
	/// While true, join returns at once. It is set by a day-tab request and cleared by the reply.
	/// </summary>
	private bool isStartButtonLocked = false;

    /// <summary>
    /// Each day handler ignores a click on the day already loaded, then records the day and
    /// requests its data. The other six handlers follow the same pattern with their own day number.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void monday()
    {
		if(day != 1){
			currentSelectDay = 1;
        	getInfoSelectDay(1);
		}
    }
    [Beebyte.Obfuscator.SkipRename]
    private void tuesday()
    {
		if(day != 2){
			currentSelectDay = 2;
			getInfoSelectDay(2);
		}
    }
    [Beebyte.Obfuscator.SkipRename]
    private void wednesday()
    {
		if(day != 3){
			currentSelectDay = 3;
			getInfoSelectDay(3);
		}
    }
    [Beebyte.Obfuscator.SkipRename]
    private void thursday()
    {
		if(day != 4){
			currentSelectDay = 4;
			getInfoSelectDay(4);
		}
    }
    [Beebyte.Obfuscator.SkipRename]
    private void friday()
    {
		if(day != 5){
			currentSelectDay = 5;
			getInfoSelectDay(5);
		}
    }
    [Beebyte.Obfuscator.SkipRename]
    private void saturday()
    {
		if(day != 6){
			currentSelectDay = 6;
			getInfoSelectDay(6);
		}
    }
    [Beebyte.Obfuscator.SkipRename]
    private void sunday()
    {
		if(day != 7){
			currentSelectDay = 7;
			getInfoSelectDay(7);
		}
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        // Clears the loading indicator before parsing, whatever command comes back. Any command
        // other than the two handled below is ignored.
        ServerData.ServerLoadingDelete();
        string command;
        JToken result = JsonConvert.DeserializeObject<JToken>(text);
        command = result.Value<string>("command");

        switch (command)
        {
            case "loadinfo":
				CCLog.Log("result is : " + result.ToString());
				// isTouchEvent is cleared before init, so a new request is accepted even if init
				// throws. isStartButtonLocked is cleared only after init, so a directStart join
				// inside init returns early when the reply came from a day tab.
				isTouchEvent = false;
                init(result);
				isStartButtonLocked = false;

			if(ServerData.isTapjoyOn)
			{
				// The tracking action is a base text plus one suffix for each loaded day from 1 to
				// 7. The item id comes from the reply's cash data.
				JToken token = result.Value<JToken>("tapjoycashdata");
				if(token != null)
				{
					string action = "일일던전 추가입장";
					string itemID = TapjoyUnityManager.getCashParameter(token);
					switch(day)
					{
						case 1:
							action +="_월";
							break;
						case 2:
							action +="_화";
							break;
						case 3:
							action +="_수";
							break;
						case 4:
							action +="_목";
							break;
						case 5:
							action +="_금";
							break;
						case 6:
							action +="_토";
							break;
						case 7:
							action +="_일";
							break;
					}
					TapjoyUnityManager.trackEvent("Currency","루비",action,itemID,0);
				}
			}

                // Rebuilds the hot-time buttons on every load. Only listed names whose model
                // exists and is on get a button.
                UIGrid grid = transform.FindChild("panel/HotTimePanel/GridPanel/grid").GetComponent<UIGrid>();
                ServerData.deleteItem(grid.gameObject);
                string[] names = { "dailydungeon" };
                for (int i = 0; i < names.Length; i++)
                {
                    HotTimeModel model = ServerData.getHotTimeModel(names[i]);
                    if (model != null && model.isOn)
                    {
                        GameObject obj = NGUITools.AddChild(grid.gameObject, ResourceFactory.Load("prefabs/INTERFACE/hotTimeItemButton") as GameObject);
                        obj.GetComponent<HotTimeItemButton>().init(model, HotTimeItemButton.POPUP_ALIGN.RIGHT);
                    }
                }
                grid.Reposition();
                break;
            // Clears both guards and shows the server message. init is not called, so the screen
            // keeps the previously loaded data.
            case "notice":
                isTouchEvent = false;
                isStartButtonLocked = false;
                ServerData.showToast(result.Value<string>("msg"));
                break;
        }
    }

    /// <summary>
    /// For unit ids (C or L prefix), passes the unit popup the id without its last character and
    /// that last character separately, so a name of length n splits into n - 1 characters and 1
    /// character. Any other name opens the item popup.
    /// </summary>
    private void getDescDialog(string name)
    {
        if (name.Substring(0, 1).CompareTo("C") == 0 || name.Substring(0, 1).CompareTo("L") == 0)
        {
            GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/DailyStage/dailyUnitDescItem") as GameObject);
            obj.GetComponent<DailyStageUnitDescItem>().init(name.Substring(0, name.Length - 1), name.Substring(name.Length - 1));
            obj.transform.localPosition = new Vector3(0, 0, -150);
        }
        else
        {
            GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
            obj.transform.localPosition = new Vector3(0, 0, -150);
            obj.GetComponent<ItemDescItem>().init(name, 0, false, null, null);
        }
    }

    /// <summary>
    /// Difficulty 5, or any value outside 1 to 4, gives a price of 0.
    /// </summary>
    private int getCurrentPrice()
    {
		int result = 0;
		switch(currentDifficulty)
		{
		case 1:
			result = purchasPrice;
			break;
		case 2:
			result = purchasPrice2;
			break;
		case 3:
			result = purchasPrice3;
			break;
            
            case 4:
                result = purchasPrice4;
                break;
		}
        return result;
    }
	
	/// <summary>
	/// Adds isfree to the ticket count for the current difficulty, so difficulty 5 returns isfree
	/// alone. For example, ticket2 = 0 and isfree = 1 give 1, which shows the start button.
	/// </summary>
	private int getCurrentTicket()
	{
		int result = 0;
		switch(currentDifficulty)
		{
		case 1:
			result = ticket;
			break;
		case 2:
			result = ticket2;
			break;
		case 3:
			result = ticket3;
			break;
        case 4:
                result = ticket4;
                break;
		}
        return result + isfree;
	}

    [Beebyte.Obfuscator.SkipRename]
    private void join()
    {
		if(isStartButtonLocked){
			return;
		}

        if (hellfree == 0 && currentDifficulty == 5)
        {
            ServerData.showToast(Lang.getString("CL02942"));
            CCLog.Log("test");
            return;
        }
		if(currentLock == 1)
		{
            if (getCurrentTicket() > 0 || (currentDifficulty == 5 && hellfree > 0))
                
			{
				// clickEvent debounces the team dialog. It is cleared after two seconds by
				// delayButton, or earlier by activeParentCallback.
				if(!clickEvent)
				{
					clickEvent = true;

					GameObject sNewObject = ServerData.add_NewDialog(ServerData.teamDialogPanel,
					                                                 ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject, 50.0f, new Vector3());
					sNewObject.GetComponent<TeamDialog>().init(gameObject, "INFINITY", 0, true);
					sNewObject.transform.localPosition = new Vector3(0,-800,-50);

					StartCoroutine(delayButton());
				}
			}
			else
			{
				ServerData.ConfirmDialog(gameObject, "cashJoin", LangFormatString.formatString(Lang.getString("CL00599"), getCurrentPrice ().ToString ()));
			}

		}else {
			ServerData.showToast(currentLockDesc);
		}
    }

	private bool clickEvent = false;
	
	private IEnumerator delayButton()
	{
		yield return new WaitForSeconds(2);
		clickEvent = false;
	}
	
	private long tapjoyIdx;
	
	/// <summary>
	/// Reactivates only the children that deActiveParentCallback hid, matched by name, then forgets
	/// them. Children that share a hidden child's name are reactivated too.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void activeParentCallback()
	{
		clickEvent = false;
		for (int i = 0, max = transform.childCount; i < max; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (activatedObjNameList.Contains(child.name) == true)
            {
                child.SetActive(true);
            }
        }
        activatedObjNameList.Clear();
	}

	/// <summary>
	/// Hides every child that is active and records its name, so activeParentCallback can restore
	/// exactly that set. It must run before the restore.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void deActiveParentCallback()
	{
		 // 현재 화면에 켜져있는 오브젝트 names
        for (int i = 0, max = transform.childCount; i < max; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.activeInHierarchy)
            {
                activatedObjNameList.Add(child.name);
                child.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Names recorded by deActiveParentCallback and emptied by activeParentCallback.
    /// </summary>
    private BetterList<string> activatedObjNameList = new BetterList<string>();
	
    /// <summary>
    /// With enough rubies, opens a consume dialog that calls ticketFuncExe on confirm. Otherwise it
    /// opens the ruby purchase dialog.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void ticketFunc()
    {
        if (ServerData.cash >= getCurrentPrice())
        {
            ServerData.consumeDialog(gameObject, "ticketFuncExe", Lang.getString("CL00593"), "ruby", getCurrentPrice().ToString(), Lang.getString("CL00594"), Lang.getString("CL00595"));
        }
        else
        {
            ServerData.rubyPurchaseDialog(gameObject);
        }
    }

	/// <summary>
	/// Sends "loadinfo" with the ticketPurchase field and sets directStart, so init calls join as
	/// soon as the reply has refreshed the counts. Unlike getInfo, it does not check or set
	/// isTouchEvent.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
    private void ticketFuncExe()
    {
		directStart = true;

        	ServerData.ServerLoading();
            Hashtable newobj = new Hashtable();
            newobj.Add("lang", ServerData.lang);
            newobj.Add("svr", ServerData.svr);
            newobj.Add("platform", ServerData.platform);
            newobj.Add("uid", ServerData.uid);
            newobj.Add("difficulty", currentDifficulty);
			if(currentSelectDay != 0){
				newobj.Add("day", currentSelectDay);
			}
			newobj.Add("ticketPurchase", "ticketPurchase");
            newobj.Add("command", "loadinfo");
            string data = JsonWriter.Serialize(newobj);
            HttpRequest request = new HttpRequest(HttpUrlFactory.INFINITYTOWER, gameObject, data, Method.POST, 0, "ServerConnect");
            StartCoroutine(request.send());

    }

    /// <summary>
    /// Checks the ruby balance again at confirm time, then opens the team dialog without the
    /// two-second debounce or the position set in join.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void cashJoin()
    {
        if (ServerData.cash >= getCurrentPrice())
        {
            GameObject sNewObject = ServerData.add_NewDialog(ServerData.teamDialogPanel,
                                                             ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject, 50.0f, new Vector3());
            sNewObject.GetComponent<TeamDialog>().init(gameObject, "INFINITY", 0, true);
        }
        else
        {
            ServerData.showToast(Lang.getString("CL00269"));
        }
    }
	
	/// <summary>
	/// Copies the selection into ServerData before loading the scene, because the next scene reads
	/// it from there. The day stored is the loaded day, not serverDay.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void joinButtonClicked()
	{
		ServerData.currentDifficulty = currentDifficulty;
		ServerData.currentDailyDungeonDay = day;
		ServerData.CurrentStage = "infinity";
		ServerData.isPortal = 1;
		ServerData.INFINITYCHECK  = true;
		
		ServerData.SceneLoading(3.0f, "infinitygate", true);
		
		if(ServerData.isTapjoyOn)
		{
			ServerData.dayOfWeekLog = TapjoyUnityManager.getDayName(day);
			string action = ServerData.dayOfWeekLog;
			
			string itemID = TapjoyUnityManager.getDailyStageParameter("join", tapjoyIdx, currentDifficulty);
			TapjoyUnityManager.trackEvent("Scenario","일일던전", action, itemID, 0);
		}
	}

    /// <summary>
    /// From the world map it restores the map and reopens a pending mission or quest screen before
    /// being destroyed. Over a unit dialog it is destroyed at once. Otherwise the fading close
    /// runs.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void close()
    {
        if (GameObject.Find("worldMapDialogPrefab(Clone)") != null)
        {
            ServerData.viewmap();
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
            Destroy(gameObject);
            return;
        }
        else if (GameObject.Find("unitDialog(Clone)") != null)
        {
            Destroy(gameObject);
			return;
        }
		else
		{
			StartCoroutine(delayColse());
		}
    }

	/// <summary>
	/// Fades the screen, waits 0.15 seconds, calls fight on the town interface if one is found,
	/// waits 0.15 seconds more, then fades back and destroys the dialog.
	/// </summary>
	private IEnumerator delayColse()
	{
		ServerData.dialogFadeIn(true);
		
		yield return new WaitForSeconds(0.15f);
		
		GameObject tmp = GameObject.Find("Interface");
		if(tmp != null)
		{
			InterfaceManager townInterface = tmp.GetComponent<InterfaceManager>();
			if(townInterface != null)
			{
				townInterface.fight();
			}
		}
		
		yield return new WaitForSeconds(0.15f);
		
		ServerData.dialogFadeIn(false);
		Destroy(gameObject);
	}

	/// <summary>
	/// Class value from the reply, also stored in ServerData.dailySex. It chooses the unit class
	/// label and sprite.
	/// </summary>
	private int sex = 0;
	private bool isAllOpenEvent = false;
	private bool directStart = false;
	private GameObject pointer;
	private UILabel unitClassLabel;
	private UISprite unitClassSprite;
	private UIScrollView unitScrollView;
	private GameObject randomRewardSprite;
	private GameObject randomRewardDesc;
	private GameObject randomReward;
    private GameObject buffHeroPanel;

    /// <summary>
    /// Every reference is found by child path, so a renamed child throws here. The lookups must
    /// finish before getInfo, because the reply handler uses them. The first request uses
    /// difficulty 1.
    /// </summary>
    void Awake()
    {
		containerTran = transform.FindChild("panel");

        mainBg = containerTran.FindChild("MainBG");
        labelPanel = containerTran.FindChild("LabelPanel");
        buttonPanel = containerTran.FindChild("ButtonPanel");

		pointer = containerTran.FindChild("pointer").gameObject;
		
		unitDetailPanel = containerTran.FindChild("unitDetailPanel").gameObject;

        dragPanel = containerTran.FindChild("DragPanel");
        dragGrid = dragPanel.FindChild("Grid").GetComponent<UIGrid>();
        dragGridObject = dragGrid.gameObject;
        unitDragPanel = containerTran.FindChild("UnitDragPanel");
        unitDragGrid = unitDragPanel.FindChild("Grid").GetComponent<UIGrid>();
        unitDragGridObject = unitDragGrid.gameObject;
        unitScrollView = containerTran.FindChild("UnitDragPanel").GetComponent<UIScrollView>();
        startButton = buttonPanel.FindChild("StartButton").gameObject;
        ticketButton = buttonPanel.FindChild("ticketButton").gameObject;
        ticketPriceLabel = ticketButton.transform.FindChild("priceLabel").GetComponent<UILabel>();
        ticketLabel = labelPanel.FindChild("TicketLabel").GetComponent<UILabel>();
        conditionLabel = labelPanel.FindChild("ConditionLabel").GetComponent<UILabel>();
        enemyTitleLabel = labelPanel.FindChild("enemyTitleLabel").GetComponent<UILabel>();
        mondayButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("mondayButton").gameObject;
        tuesdayButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("tuesdayButton").gameObject;
        wednesButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("wednesButton").gameObject;
        thursButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("thursButton").gameObject;
        fridayButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("fridayButton").gameObject;
        saturdayButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("saturdayButton").gameObject;
        sundayButton = containerTran.FindChild("TapButton").FindChild("_ButtonBG").FindChild("sundayButton").gameObject;

        mondaySelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("MondayButton_Cover").FindChild("selectDayEffect").gameObject;
        tuesdaySelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("TuesdayButton_Cover").FindChild("selectDayEffect").gameObject;
        wednesSelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("WednesButton_Cover").FindChild("selectDayEffect").gameObject;
        thursSelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("ThursButton_Cover").FindChild("selectDayEffect").gameObject;
        fridaySelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("FridayButton_Cover").FindChild("selectDayEffect").gameObject;
        saturdaySelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("SaturdayButton_Cover").FindChild("selectDayEffect").gameObject;
        sundaySelect = containerTran.FindChild("TapButton").FindChild("_ButtonCover").FindChild("SundayButton_Cover").FindChild("selectDayEffect").gameObject;

        rewardSprite = containerTran.FindChild("DayRewardPanel").FindChild("RewardItem").FindChild("rewardSprite").GetComponent<UISprite>();
        rewardCountLabel = containerTran.FindChild("DayRewardPanel").FindChild("RewardItem").FindChild("rewardCountLabel").GetComponent<UILabel>();
        rewardNameLabel = containerTran.FindChild("DayRewardPanel").FindChild("LabelPanel").FindChild("rewardNameLabel").GetComponent<UILabel>();
        rewardDescLabel = containerTran.FindChild("DayRewardPanel").FindChild("LabelPanel").FindChild("rewardDescLabel").GetComponent<UILabel>();
        unitClassLabel = containerTran.FindChild("UnitClassPanel").FindChild("unitClassLabel").GetComponent<UILabel>();
        unitClassSprite = containerTran.FindChild("UnitClassPanel").FindChild("unitClassSprite").GetComponent<UISprite>();

		randomRewardSprite = containerTran.FindChild("DayRewardPanel").FindChild("RewardItem").FindChild("randomIcon").gameObject;
		randomRewardDesc = containerTran.FindChild("DayRewardPanel").FindChild("LabelPanel").FindChild("randomIcon").gameObject;
		randomReward = containerTran.FindChild("UnitClassPanel").FindChild("randomIcon").gameObject;
		getPlusObj = containerTran.FindChild("DayRewardPanel/RewardItem/getplus").gameObject;



        buffHeroPanel = containerTran.FindChild("BuffHeroPanel").gameObject;
        startDisable = buttonPanel.FindChild("StartButton/DisableSprite").gameObject;

        buffheroLabel = containerTran.FindChild("BuffHeroPanel/UnitPanel/nameLabel").GetComponent<UILabel>();
        buffheroSprite = containerTran.FindChild("BuffHeroPanel/UnitPanel/unitSprite").GetComponent<UISprite>();

        ticketTitleLabel = labelPanel.FindChild("TicketTitleLabel").GetComponent<UILabel>();

    	getInfo();
        StartCoroutine(delaysetLabel());
    }

    /// <summary>
    /// Waits one frame before setting the buff hero label and sprite.
    /// </summary>
    IEnumerator delaysetLabel()
    {

        yield return null;

        buffheroLabel.text = Lang.getString("SU01062");
        buffheroSprite.spriteName = "C01302";
    }


    /// <summary>
    /// Set by init, true only at difficulty 5.
    /// </summary>
    public bool isHell = false;
    UISprite buffheroSprite;
    UILabel buffheroLabel;
    [Beebyte.Obfuscator.SkipRename]
    void bonusClicked()
    {
        // On a weekend tab other than today, only the weekend description popup opens.
        if (day != serverDay)
        {
            if (day == 6 || day == 7)
            {
                GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/DailyStage/weekendDescItem") as GameObject);
                return;
            }
        }

        string itemID = null;
        switch (rewardDay)
        {
            case 1:
                itemID = itemid1;
                break;
            case 2:
                itemID = itemid2;
                break;
            case 3:
                itemID = itemid3;
                break;
            case 4:
                itemID = itemid4;
                break;
            case 5:
                itemID = itemid5;
                break;
            case 6:
                itemID = itemid6;
                break;
            case 7:
                itemID = itemid7;
                break;
        }

        // Reads the bonus for the reward day from the parallel arrays. An id starting with C that
        // does not contain TICKET opens the unit popup with the id split into a base and a last
        // character. Any other id opens the item popup with its count.
        string bonusID = bonusItems[rewardDay - 1].ToString();
        int count = int.Parse(bonusCounts[rewardDay - 1].ToString());
        if (bonusID.StartsWith("C") && !bonusID.Contains("TICKET"))
        {
            GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/unitDescItem") as GameObject);
            obj.transform.localPosition = new Vector3(0, 0, -150);
			UnitBaseStatModel unitModel = ServerData.unitidGrade2UnitBaseStatModelHash[bonusID] as UnitBaseStatModel;
            obj.GetComponent<UnitDescItem>().initStatModel(unitModel, bonusID.Substring(0, bonusID.Length - 1), bonusID.Substring(bonusID.Length - 1, 1));
        }
        else
        {
            GameObject obj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
            obj.transform.localPosition = new Vector3(0, 0, -150);
            obj.GetComponent<ItemDescItem>().init(bonusID, count, true, null, null);
        }
    }


    /// <summary>
    /// Free entries for difficulty 5, set only from the reply. While it is 0, join shows a toast
    /// and the start button is greyed out.
    /// </summary>
    private int hellfree = 0;

    /// <summary>
    /// Adds the buff unit popup to the shared popup panel. Each call adds another instance.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void buffdetail()
    {
        GameObject go = ResourceFactory.Load("prefabs/DailyStage/buffunitPopup") as GameObject;

        NGUITools.AddChild(ServerData.popUpPanel, go);
    }

    /// <summary>
    /// Sprite over the start button, shown only when difficulty 5 has no free entries left.
    /// </summary>
    private GameObject startDisable;
}
