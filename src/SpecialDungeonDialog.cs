/*
 * Drives the special dungeon screen. Each loadinfo reply from the server rebuilds the floor
 * buttons, the open and closed dungeon tabs and the hot-time buttons. It then selects the last
 * unlocked floor, so that floor's monsters, rewards, recommended unit and ticket state are shown.
 * Floor buttons call back into selectFloor, which reads the floor's SpecialDungeonFloorModel and
 * chooses between a start and a join button. Tickets are bought through a confirm dialog and a
 * buyticket request, and its reply updates the models and opens the team dialog. All replies
 * arrive as JSON text in ServerConnect, the callback named in each HTTP request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;

/// <summary>
/// Each grid keeps a view list that is reused across reloads. New children are added only when a
/// list is too short, and the surplus is popped off the end and destroyed.
/// </summary>
public class SpecialDungeonDialog : MonoBehaviour
{
	private UIGrid topButtonGrid;
	private UIGrid monsterGrid;
	private UIGrid rewardGrid;
	private UIGrid floorGrid;

	private UIPanel topButtonPanel;
	private UIPanel monsterPanel;
	private UIPanel rewardPanel;
	private UIPanel floorPanel;

	private GameObject joinButtonObj;
	private GameObject startButtonObj;
	private UILabel joinPriceLabel;
	private UISprite joinPriceTypeSprite;

	private UILabel stageInfoDesc;
	private UILabel ticketLabel;
	private UISprite recommendUnitSprite;

	/// <summary>
	/// JSON sections from the last loadinfo reply, keyed by floor number as a string ("1", "2",
	/// ...). They stay null until the first reply arrives, so selectFloor and startDungeon need a
	/// loaded reply before they run.
	/// </summary>
	private JToken monsterJToken;
	private JToken rewardJToken;
	private JToken playerInfoToken;
	private JToken floorToken;

	/// <summary>
	/// selectedDungeon is overwritten by the reply's selectedid on every load. selectedFloor uses 0
	/// to mean "none", which makes the next selectFloor call do its work.
	/// </summary>
	private int selectedDungeon;
	private int selectedFloor;
	private int clearFloor;

	private BetterList<UnitSmallItem> monsterViewList;
	private BetterList<ItemSmallItem> rewardViewList;

	private BetterList<SpecialDungeonButton> dungeonButtonList;
	private BetterList<SpecialDungeonLevelButton> levelButtonList;

	/// <summary>
	/// Set while a team dialog is being opened and cleared two seconds later by delayButton, so
	/// repeated clicks inside that window open only one dialog.
	/// </summary>
	private bool clickEvent;
	/// <summary>
	/// Model of the floor whose button matched in the last selectFloor pass. buyticket replies and
	/// checkTicket read and write it, so it is null until a floor has been selected.
	/// </summary>
	private SpecialDungeonFloorModel selectedModel;

	/// <summary>
	/// When the reply's ticketsharing is 1, a ticket purchase updates the model of every floor
	/// instead of only the selected one.
	/// </summary>
	private bool isTicketSharing;
	private GameObject newAnim;

	private UILabel restTimeLabel;
	/// <summary>
	/// Seconds left until the dungeon ends, taken from dungeonendtime and counted down every frame
	/// in Update.
	/// </summary>
	private double remainTime;

	private JToken helpToken;

	/// <summary>
	/// Caches child widgets by fixed hierarchy paths. Both action buttons start hidden until
	/// selectFloor turns one of them on.
	/// </summary>
	void Awake()
	{
		var trans = transform;
		topButtonPanel = trans.FindChild("DungeonButtonPanel/GridPanel").GetComponent<UIPanel>();
		topButtonGrid = trans.FindChild("DungeonButtonPanel/GridPanel/Grid").GetComponent<UIGrid>();

		var infoTrans = trans.FindChild("DungeonInfoPanel");
		var buttonPanel = infoTrans.FindChild("ButtonPanel");
		startButtonObj = buttonPanel.FindChild("StartButton").gameObject;
		joinButtonObj = buttonPanel.FindChild("JoinButton").gameObject;
		startButtonObj.SetActive(false);
		joinButtonObj.SetActive(false);
		joinPriceLabel = buttonPanel.FindChild("JoinButton/priceLabel").GetComponent<UILabel>();
		joinPriceTypeSprite = buttonPanel.FindChild("JoinButton/Icon").GetComponent<UISprite>();

		monsterPanel = infoTrans.FindChild("UnitGridPanel").GetComponent<UIPanel>();
		rewardPanel = infoTrans.FindChild("ItemGridPanel").GetComponent<UIPanel>();
		floorPanel = infoTrans.FindChild("DungeonLevelPanel/GridPanel").GetComponent<UIPanel>();

		monsterGrid = infoTrans.FindChild("UnitGridPanel/Grid").GetComponent<UIGrid>();
		rewardGrid = infoTrans.FindChild("ItemGridPanel/Grid").GetComponent<UIGrid>();
		floorGrid = infoTrans.FindChild("DungeonLevelPanel/GridPanel/Grid").GetComponent<UIGrid>();
		recommendUnitSprite = infoTrans.FindChild("RecommedUnit/unitSprite").GetComponent<UISprite>();
		var labelPanel = infoTrans.FindChild("LabelPanel");
		ticketLabel = labelPanel.FindChild("TicketLabel").GetComponent<UILabel>();
		stageInfoDesc = labelPanel.FindChild("StageInfoLabel").GetComponent<UILabel>();

		newAnim = transform.FindChild("DungeonInfoPanel/ButtonPanel/ProductionButton/newAnim").gameObject;

		restTimeLabel = transform.FindChild("DungeonInfoPanel/LabelPanel/TimeLabel").GetComponent<UILabel>();

		// The tab list is created here because ServerConnect reads its size without a null check.
		if (dungeonButtonList == null)
		{
			dungeonButtonList = new BetterList<SpecialDungeonButton>();
		}
		else
		{
			dungeonButtonList.Clear();
		}

	}

	// Use this for initialization
	void Start()
	{
		// Id 0 is sent on the first load; the reply's selectedid then names the dungeon actually
		// shown.
		requestLoad(0);
	}

	/// <summary>
	/// Reloads with dungeon id 0, the same request Start sends.
	/// </summary>
	public void reset()
	{
		requestLoad(0);
	}
	public void selectDungeon(int dungeonId)
	{

		// Clicking the dungeon already shown sends no request. Otherwise the floor is cleared to 0
		// before the reload.
		if (dungeonId != selectedDungeon)
		{
			selectedDungeon = dungeonId;
			selectedFloor = 0;
			requestLoad(dungeonId);
		}
	}

	public void selectFloor(int floor)
	{

		// A click on the floor already selected is ignored, so nothing is redrawn.
		if (selectedFloor != floor)
		{
			selectedFloor = floor;

			var floorDataToken = floorToken.Value<JToken>(selectedFloor.ToString());

			var recommendUnitId = floorDataToken.Value<string>("recommend");

			// The recommend id is looked up in the unit stat table and the result is used without
			// a null check, so the id must exist there.
			var recommendModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[recommendUnitId];
			recommendUnitSprite.atlas = ServerData.changeStringToAtlas(recommendModel.visualUnitId);
			recommendUnitSprite.spriteName = recommendModel.prefabs;
			int originFloorCount = floorGrid.GetChildList().Count;

			var floorList = floorGrid.GetChildList();
			// Every child of the floor grid is a level button. The one whose floor matches gets
			// the highlight and drives the ticket label and the start/join state; the others lose
			// their highlight.
			for (int i = 0; i < floorList.Count; i++)
			{
				var table = i + 1;
				var button = floorList[i].GetComponent<SpecialDungeonLevelButton>();
				var selected = button.getFloor() == floor;
				button.selectedFloor(selected);
				if (selected)
				{
					selectedModel = button.getFloorModel();
					ticketLabel.text = "x" + selectedModel.ticketCount;

					// Start is shown when the player holds tickets and has bought more entries
					// than cleared; for example, ticketCount 1, buyCount 2 and clearCount 1 shows
					// Start. With no usable ticket and 5 or more purchases, Start is shown greyed
					// out as the purchase cap. Otherwise Join shows the price of one more ticket.
					if (selectedModel.ticketCount > 0 && selectedModel.buyCount > selectedModel.clearCount)
					{
						startButtonObj.SetActive(true);
						joinButtonObj.SetActive(false);
					}
					else if (selectedModel.buyCount >= 5)
					{
						startButtonObj.SetActive(true);
						joinButtonObj.SetActive(false);
						startButtonObj.transform.FindChild("ButtonBG").GetComponent<UISprite>().color = Color.gray;
						startButtonObj.transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
					}
					else
					{
						startButtonObj.SetActive(false);
						joinButtonObj.SetActive(true);
						joinPriceLabel.text = selectedModel.priceAmount.ToString();
						joinPriceTypeSprite.spriteName = selectedModel.priceType;
					}
				}
			}
			setMonsterViewList(floor);
			setRewardViewList(floor);
		}
	}

	private void setMonsterViewList(int floor)
	{
		var monsterArray = monsterJToken.Value<JArray>(floor.ToString());
		if (monsterArray != null)
		{
			if (monsterViewList == null)
			{
				monsterViewList = new BetterList<UnitSmallItem>();
			}

			//보스찾아서 맨 앞으로 이동
			for (int i = 0; i < monsterArray.Count; i++)
			{
				// Only the first boss found is moved. Every non-null entry before it needs a role
				// value, because CompareTo is called on it directly.
				var monster = monsterArray[i];
				if (monster != null)
				{
					if (monster.Value<string>("role").CompareTo("boss") == 0)
					{
						monsterArray.RemoveAt(i);
						monsterArray.Insert(0, monster);
						break;
					}
				}
			}

			for (int i = 0; i < monsterArray.Count; i++)
			{
				var monster = monsterArray[i];
				if (monster != null)
				{
					// Existing views are reinitialised in place, and new ones are added only past
					// the current list size. The last argument is true only at index 0, which
					// holds the boss when the floor has one.
					if (monsterViewList.size > i)
					{
						var item = monsterViewList[i];
						item.init(monster, false, true, (i == 0));// role 이 boss == 0
					}
					else
					{
						var itemObj = NGUITools.AddChild(monsterGrid.gameObject, ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject);
						var item = itemObj.GetComponent<UnitSmallItem>();
						item.init(monster, false, true, (i == 0));
						monsterViewList.Add(item);

					}
				}
			}

			// Surplus views are popped and destroyed; for example, 6 views for a 4-monster floor
			// removes 2.
			if (monsterArray.Count < monsterViewList.size)
			{
				var remove = monsterViewList.size - monsterArray.Count;
				for (int i = remove; i > 0; i--)
				{
					var useless = monsterViewList.Pop();
					if (useless != null)
					{
						Destroy(useless.gameObject);
						useless = null;
					}
				}
			}
		}

		// This runs even when the floor has no monster array, in which case the previous floor's
		// views stay in the grid.
		monsterPanel.GetComponent<UIScrollView>().ResetPosition();
		monsterPanel.Refresh();
		monsterGrid.Reposition();
	}





	private void setRewardViewList(int floor)
	{
		var rewardArray = rewardJToken.Value<JArray>(floor.ToString());
		// A missing or empty reward array takes the else branch, which destroys every reward view
		// instead of keeping the previous floor's items.
		if (rewardArray != null && rewardArray.Count > 0)
		{
			if (rewardViewList == null)
			{
				rewardViewList = new BetterList<ItemSmallItem>();
			}

			for (int i = 0; i < rewardArray.Count; i++)
			{
				var rewardId = rewardArray[i].Value<string>("itemid");
				if (rewardViewList.size > i)
				{
					var item = rewardViewList[i];
					// Every reward is shown with a count of 1, whatever the data holds.
					item.init(rewardId, 1, true);
				}
				else
				{
					var itemObj = CommonPool.AddChild(rewardGrid.gameObject, "prefabs/Guild/itemSmallItem");
					var item = itemObj.GetComponent<ItemSmallItem>();
					item.init(rewardId, 1, true);
					rewardViewList.Add(item);
				}
			}

			if (rewardArray.Count < rewardViewList.size)
			{
				var remove = rewardViewList.size - rewardArray.Count;
				for (int i = remove; i > 0; i--)
				{
					var useless = rewardViewList.Pop();
					if (useless != null)
					{
						Destroy(useless.gameObject);
						useless = null;
					}
				}
			}

			rewardPanel.GetComponent<UIScrollView>().ResetPosition();
			rewardPanel.Refresh();
			rewardGrid.Reposition();
		}
		else
		{
			if (rewardViewList != null && rewardViewList.size > 0)
			{
				var remove = rewardViewList.size;
				for (int i = remove; i > 0; i--)
				{
					var useless = rewardViewList.Pop();
					if (useless != null)
					{
						Destroy(useless.gameObject);
						useless = null;
					}
				}
			}
		}
	}


	/// <summary>
	/// Shows the loading overlay, which the loadinfo branch of ServerConnect removes. The reply
	/// text comes back to ServerConnect on this object.
	/// </summary>
	private void requestLoad(int selectedId)
	{
		ServerData.ServerLoading();

		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("dungeonid", selectedId);
		hash.Add("command", "loadinfo");
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		HTTPREQUEST.HttpRequest http = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SPECIALDUNGEON, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(http.send());
	}

	void Update()
	{

		// Once remainTime reaches 0, the label stops updating and keeps its last text.
		if (remainTime > 0)
		{
			remainTime -= Time.deltaTime;

			// The cast applies before the division, so the truncated seconds are split up. For
			// example, 90061.7 becomes 90061, which is 1 day, 1 hour, 1 minute and 1 second.
			int day = (int)remainTime / (24 * 3600);
			int hour = (int)remainTime % (24 * 3600) / 3600;
			int min = (int)remainTime % (24 * 3600) % 3600 / 60;
			int sec = (int)remainTime % (24 * 3600) % 3600 % 60;

			// Each part is clamped at 0 in case the last decrement pushes remainTime below zero.
			if (day <= 0) { day = 0; }
			if (hour <= 0) { hour = 0; }
			if (min <= 0) { min = 0; }
			if (sec <= 0) { sec = 0; }

			restTimeLabel.text = LangFormatString.formatString(Lang.getString("CL03132", false), day.ToString(), hour.ToString(), min.ToString(), sec.ToString());
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		// The command field selects the branch; a reply with any other command is ignored.
		JToken payloadToken = JsonConvert.DeserializeObject<JToken>(text);
		string command = payloadToken.Value<string>("command");
		switch (command)
		{
			case "loadinfo":
				ServerData.ServerLoadingDelete();

				// Currency totals are taken from the reply and pushed to the shared display.
				ServerData.gold = payloadToken.Value<long>("gold");
				ServerData.cash = payloadToken.Value<int>("cash");
				ServerData.ellan = payloadToken.Value<int>("ellan");
				ServerData.ellanpoint = payloadToken.Value<long>("ellanpoint");
				ServerData.refreshGoldNCash();

				//남은 시간 계산
				remainTime = payloadToken.Value<double>("dungeonendtime");
				CCLog.Log("remain time is : " + remainTime);


				//선택된것 출력
				selectedDungeon = payloadToken.Value<int>("selectedid");

				var dungeonDataToken = payloadToken.Value<JToken>("dungeondata");
				helpToken = payloadToken.Value<JToken>("helpdata");
				isTicketSharing = dungeonDataToken.Value<int>("ticketsharing") == 1;
				monsterJToken = dungeonDataToken.Value<JToken>("monsters");
				floorToken = dungeonDataToken.Value<JToken>("floordata");
				var topFloor = dungeonDataToken.Value<int>("topfloor");
				rewardJToken = dungeonDataToken.Value<JToken>("rewards");

				//INIT FLOOR LIST         

				if (levelButtonList == null)
				{
					levelButtonList = new BetterList<SpecialDungeonLevelButton>();
				}
				playerInfoToken = dungeonDataToken.Value<JToken>("playerinfo");

				// Floors run from 1 to topfloor. A floor is open if it is floor 1 or the previous
				// floor with player data was cleared, and selectedLevel ends on the last open
				// floor. For example, isclear 1,1,0 opens floors 1–3 and selects 3, while 1,0,0
				// opens 1–2 and selects 2. Floors without player data get no button.
				var originSize = levelButtonList.size;
				var selectedLevel = 1;
				var open = false;

				for (int i = 0; i < topFloor; i++)
				{
					var floor = i + 1;
					var playerTable = playerInfoToken.Value<JToken>(floor.ToString());
					var floorTable = floorToken.Value<JToken>(floor.ToString());
					if (playerTable != null)
					{
						var clear = (playerTable.Value<int>("isclear") == 1);
						var isOpen = (floor == 1) || open;
						// Existing buttons are reinitialised by index, and new ones come from the
						// pool.
						if (i < originSize)
						{
							var button = levelButtonList[i];
							button.init(this, floor, isOpen, floorTable, playerTable);
						}
						else
						{
							var buttonObj = CommonPool.AddChild(floorGrid.gameObject, "prefabs/SpecialDungeon/dungeonLevelButton");
							var button = buttonObj.GetComponent<SpecialDungeonLevelButton>();
							button.init(this, floor, isOpen, floorTable, playerTable);
							levelButtonList.Add(button);
						}
						if (isOpen)
						{
							selectedLevel = floor;
						}
						open = clear;
					}
				}
				// Buttons beyond topfloor are deactivated and destroyed.
				while (levelButtonList.size > topFloor)
				{
					var uselessLevel = levelButtonList.Pop().gameObject;
					uselessLevel.SetActive(false);
					Destroy(uselessLevel);
				}
				floorPanel.GetComponent<UIScrollView>().ResetPosition();
				floorPanel.Refresh();
				floorGrid.Reposition();
				// selectFloor does nothing when this floor is already the selected one, so the
				// selected floor is zeroed first to refresh the info panel, tickets and
				// selectedModel from the new data.
				selectedFloor = 0;
				selectFloor(selectedLevel);
				//INIT DUNGEON LIST
				stageInfoDesc.text = Lang.getString(dungeonDataToken.Value<string>("desc"), false);

				// Tabs are laid out with open dungeons first, then closed ones, reusing existing
				// buttons by position. A closed entry's slot is offset by the open count; for
				// example, with 3 open, closed entry 0 uses slot 3.
				var topFloorListSize = dungeonButtonList.size;
				var openTopArray = payloadToken.Value<JArray>("openlist");

				for (int i = 0; i < openTopArray.Count; i++)
				{
					var v = openTopArray[i];
					if (v != null)
					{
						if (topFloorListSize > i)
						{
							var button = dungeonButtonList[i];
							button.init(this, v.Value<int>("id"), v.Value<string>("title"));
						}
						else
						{
							var buttonObj = CommonPool.AddChild(topButtonGrid.gameObject, "prefabs/SpecialDungeon/dungeonButton");
							var button = buttonObj.GetComponent<SpecialDungeonButton>();
							button.init(this, v.Value<int>("id"), v.Value<string>("title"));
							dungeonButtonList.Add(button);
						}
					}
				}

				var originOpenSize = openTopArray.Count;
				var closeArray = payloadToken.Value<JArray>("closelist");
				for (int i = 0; i < closeArray.Count; i++)
				{
					var v = closeArray[i];
					if (v != null)
					{
						if (topFloorListSize > originOpenSize + i)
						{
							var button = dungeonButtonList[originOpenSize + i];
							button.init(this, v.Value<int>("id"), v.Value<string>("title"));
						}
						else
						{
							var buttonObj = CommonPool.AddChild(topButtonGrid.gameObject, "prefabs/SpecialDungeon/dungeonButton");
							var button = buttonObj.GetComponent<SpecialDungeonButton>();
							button.init(this, v.Value<int>("id"), v.Value<string>("title"));
							dungeonButtonList.Add(button);
						}
					}
				}

				// Surplus tab buttons are popped off the end; for example, 5 old buttons with 2
				// open and 2 closed pops 1.
				if (topFloorListSize > originOpenSize + closeArray.Count)
				{
					for (int i = topFloorListSize; i > (originOpenSize + closeArray.Count); i--)
					{
						var useless = dungeonButtonList.Pop().gameObject;
						Destroy(useless);
					}
				}

				// Only the tab whose dungeonId equals the server's selectedid is highlighted.
				for (int i = 0; i < dungeonButtonList.size; i++)
				{
					var button = dungeonButtonList[i];
					button.selectedButton(button.dungeonId == selectedDungeon);
				}

				// The newrecipe flag drives both the badge on the production button and the shared
				// flag.
				if (payloadToken.Value<int>("newrecipe") == 1)
				{
					newAnim.SetActive(true);
					ServerData.newRecipe = true;
				}
				else
				{
					newAnim.SetActive(false);
					ServerData.newRecipe = false;
				}

				topButtonPanel.GetComponent<UIScrollView>().ResetPosition();
				topButtonPanel.Refresh();
				topButtonGrid.Reposition();

				//핫타임 버튼
				var hotTimeGrid = transform.FindChild("HotTimePanel/GridPanel/grid").GetComponent<UIGrid>();
				ServerData.deleteItem(hotTimeGrid.gameObject);
				string[] hottimeType = { "specialdrop", "specialitem" };
				for (int i = 0; i < hottimeType.Length; i++)
				{
					var hotTimeModel = ServerData.getHotTimeModel(hottimeType[i]);
					if (hotTimeModel != null && hotTimeModel.isOn)
					{
						GameObject btn = NGUITools.AddChild(hotTimeGrid.gameObject, ResourceFactory.Load("prefabs/INTERFACE/hotTimeItemButton") as GameObject);
						btn.GetComponent<HotTimeItemButton>().init(hotTimeModel, HotTimeItemButton.POPUP_ALIGN.RIGHT);
					}
				}
				hotTimeGrid.Reposition();

				break;
			case "buyticket":
				ServerData.ServerLoadingDelete();
				ServerData.gold = payloadToken.Value<long>("gold");
				ServerData.cash = payloadToken.Value<int>("cash");
				ServerData.ellan = payloadToken.Value<int>("ellan");
				ServerData.ellanpoint = payloadToken.Value<long>("ellanpoint");
				ServerData.refreshGoldNCash();
				var ticket = payloadToken.Value<int>("ticket");
				var buyCount = payloadToken.Value<int>("buycount");

				// With shared tickets, every floor's model gets the new ticket and buy counts;
				// otherwise only the selected floor's model does.
				if (isTicketSharing)
				{
					if (levelButtonList != null && levelButtonList.size > 0)
					{
						for (int i = 0; i < levelButtonList.size; i++)
						{
							var floorModel = levelButtonList[i].getFloorModel();
							floorModel.ticketCount = ticket;
							floorModel.buyCount = buyCount;
						}
					}
				}
				else
				{
					selectedModel.ticketCount = ticket;
					selectedModel.buyCount = buyCount;
				}
				ticketLabel.text = "x" + selectedModel.ticketCount;

				// Only the start and join cases are checked here; the greyed-out capped state from
				// selectFloor is not set.
				if (selectedModel.ticketCount > 0 && selectedModel.buyCount > selectedModel.clearCount)
				{
					startButtonObj.SetActive(true);
					joinButtonObj.SetActive(false);
				}
				else
				{
					startButtonObj.SetActive(false);
					joinButtonObj.SetActive(true);
					joinPriceLabel.text = selectedModel.priceAmount.ToString();
					joinPriceTypeSprite.spriteName = selectedModel.priceType;
				}
				// After a purchase the team dialog opens directly, as if Start had been pressed.
				teamClicked();
				break;

			// The dungeon period has ended: a toast is shown and the dialog closes through the
			// fade sequence.
			case "timeover":
				ServerData.showToast(Lang.getString("CL02920", false), false);
				close();
				break;

			case "notice":
				ServerData.ServerLoadingDelete();
				var noticeMsg = payloadToken.Value<string>("msg");
				ServerData.UserNotifyDialog(noticeMsg);
				break;

		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void production()
	{
		// Opens the production dialog and marks it as opened from this screen.
		GameObject dialog = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionItemDialog") as GameObject);
		dialog.GetComponent<ProductionItemDialog>().init();
		dialog.GetComponent<ProductionItemDialog>().fromspecial = true;
	}


	[Beebyte.Obfuscator.SkipRename]
	private void close()
	{
		StartCoroutine(delayClose());

	}

	/// <summary>
	/// The Interface object and its manager are both optional. If either is missing, fight is
	/// skipped, but the dialog still fades and is destroyed after both 0.15 s waits.
	/// </summary>
	private IEnumerator delayClose()
	{
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.15f);

		GameObject tmp = GameObject.Find("Interface");
		if (tmp != null)
		{
			InterfaceManager townInterface = tmp.GetComponent<InterfaceManager>();
			if (townInterface != null)
			{
				townInterface.fight();
			}
		}
		yield return new WaitForSeconds(0.15f);
		ServerData.dialogFadeIn(false);
		Destroy(gameObject);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void help()
	{

		// The help dialog receives the helpdata section from the last loadinfo reply.
		GameObject dialog = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/HelpDialog/specialdungeonHelpDialog") as GameObject);
		dialog.GetComponent<SpecialDungeonHelpManager>().setHelpData(helpToken);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void checkTicket()
	{

		// A usable ticket goes straight to the team dialog. Under 5 purchases, a confirm dialog
		// offers one ticket at the floor's price and names requestBuyTicket as the method to call
		// on this object. At 5 or more, a toast shows the limit of 5.
		if (selectedModel.ticketCount > 0 && selectedModel.buyCount > selectedModel.clearCount)
		{
			teamClicked();
		}
		else if (selectedModel.buyCount < 5)
		{
			var title = Lang.getString("CL02992", false);
			var desc = Lang.getString("CL02991", false);
			var errorDesc = Lang.getString("CL00595", false);
			ServerData.consumeDialog(gameObject, "requestBuyTicket", title, selectedModel.priceType, selectedModel.priceAmount.ToString(), desc, errorDesc);
		}
		else
		{
			var maxCountDesc = Lang.getString("CL02993", false);
			ServerData.showToast(LangFormatString.formatString(maxCountDesc, "5"), false);
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	void requestBuyTicket()
	{
		ServerData.ServerLoading();

		Hashtable hash = new Hashtable();
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("dungeonid", selectedDungeon);
		hash.Add("floor", selectedFloor);
		// Sends the buy count the client currently holds, along with the dungeon and floor.
		hash.Add("currentcount", selectedModel.buyCount);
		hash.Add("command", "buyticket");
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		HTTPREQUEST.HttpRequest http = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SPECIALDUNGEON, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(http.send());
	}



	[Beebyte.Obfuscator.SkipRename]
	private void teamClicked()
	{
		if (!clickEvent)
		{
			clickEvent = true;
			// The team dialog is keyed by "SPECIALDUNGEON" plus the dungeon id, for example
			// SPECIALDUNGEON3, and is moved to y -800.
			var teamObj = ServerData.add_NewDialog(ServerData.teamDialogPanel, ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject, 50.0f, new Vector3());
			teamObj.GetComponent<TeamDialog>().init(gameObject, "SPECIALDUNGEON" + selectedDungeon, 0, true);
			teamObj.transform.localPosition = new Vector3(0, -800, -50);
			StartCoroutine(delayButton());
		}
	}

	IEnumerator delayButton()
	{
		yield return new WaitForSeconds(2.0f);
		clickEvent = false;
	}

	[Beebyte.Obfuscator.SkipRename]
	private void startDungeon()
	{
		// Reads the selected floor's map from floorToken, so it needs a loaded reply and a
		// selected floor. The dungeon, floor and map go into shared state before the scene load.
		ServerData.currentSpecialDungeon = selectedDungeon;
		ServerData.currentSpecialFloor = selectedFloor;
		var floorDataToken = floorToken.Value<JToken>(selectedFloor.ToString());
		ServerData.specialdungeonMap = floorDataToken.Value<int>("map");
		ServerData.SPECIALDUNGEONCHECK = true;
		ServerData.SceneLoading(3.0f, "specialdungeon");
	}
}

/// <summary>
/// Per-floor data that combines the static floor entry (recommended unit, map) with the player's
/// entry (clears, tickets, purchases, price).
/// </summary>
public class SpecialDungeonFloorModel
{
	public string recommendUnitId;
	public int mapNumber;

	public string priceType;
	public int priceAmount;

	public int floor;
	public int ticketCount;
	public int buyCount;
	public int clearCount;

	public SpecialDungeonFloorModel()
	{

	}

	/// <summary>
	/// Either token may be null; the fields it would fill then keep their defaults of 0 or null.
	/// </summary>
	public void init(int floor, JToken floorToken, JToken playerToken)
	{
		this.floor = floor;
		if (floorToken != null)
		{
			recommendUnitId = floorToken.Value<string>("recommend");
			mapNumber = floorToken.Value<int>("map");
		}

		if (playerToken != null)
		{
			clearCount = playerToken.Value<int>("clear");
			ticketCount = playerToken.Value<int>("ticket");
			buyCount = playerToken.Value<int>("count");
			priceType = playerToken.Value<string>("pricetype");
			priceAmount = playerToken.Value<int>("priceamount");
		}
	}
}


/// <summary>
/// One button in the floor grid. It builds a fresh model on every init, so counts changed by a
/// purchase last only until the next load.
/// </summary>
public class SpecialDungeonLevelButton : MonoBehaviour
{
	private SpecialDungeonDialog parentDlg;
	private GameObject selectedObj;
	private GameObject lockObj;

	private UISprite difficultySprite;
	private UILabel floorLabel;

	private int floor;

	private SpecialDungeonFloorModel model;
	private bool isOpen;
	private bool isSelected;

	void Awake()
	{
		var trans = transform;
		difficultySprite = trans.FindChild("difficultySprite").GetComponent<UISprite>();
		floorLabel = trans.FindChild("Label").GetComponent<UILabel>();

		selectedObj = trans.FindChild("SelectSprite").gameObject;
		lockObj = trans.FindChild("lock").gameObject;
	}

	public void init(SpecialDungeonDialog parentDlg, int floor, bool isOpen, JToken floorToken, JToken playerToken)
	{
		this.parentDlg = parentDlg;
		this.floor = floor;
		this.isOpen = isOpen;
		model = new SpecialDungeonFloorModel();
		model.init(floor, floorToken, playerToken);


		// Floors 1 to 3 use localized names; higher floors show their number.
		switch (floor)
		{
			case 1:
				floorLabel.text = Lang.getString("TP20242", false);
				break;
			case 2:
				floorLabel.text = Lang.getString("TP20243", false);
				break;
			case 3:
				floorLabel.text = Lang.getString("TP20244", false);
				break;
			default:
				floorLabel.text = floor.ToString();
				break;
		}



		// The sprite name is built from the floor number, for example dungeon_level2.
		difficultySprite.spriteName = "dungeon_level" + floor;
		lockObj.SetActive(!isOpen);
	}

	public int getFloor()
	{
		return floor;
	}

	public void selectedFloor(bool isSelected)
	{
		this.isSelected = isSelected;
		selectedObj.SetActive(isSelected);
	}

	public SpecialDungeonFloorModel getFloorModel()
	{
		return model;
	}

	[Beebyte.Obfuscator.SkipRename]
	void clicked()
	{
		// Only open floors call back into the dialog. For a locked floor, only floors 2 and 3 have
		// a message, so any other locked floor passes null to showToast.
		if (isOpen)
		{
			parentDlg.selectFloor(floor);
		}
		else
		{
			string desc = null;
			switch (floor)
			{
				case 2:
					desc = Lang.getString("CL02994", false);   // 上の方を完了すると…
					break;
				case 3:
					desc = Lang.getString("CL02995", false);
					break;
			}
			ServerData.showToast(desc, false);
		}
	}
}
