/*
 * Shows the attendance reward dialog in two views: a month grid with one button per server list
 * entry, and a week view with six day buttons plus the seventh day's reward for a chosen week.
 * init must run before Start, because Start uses the day count and list that init stores to pick
 * the current week. Start slides the dialog in and, when a saved per-user preference asks for it,
 * switches to the month view. The week methods redraw the week view, and close fades the dialog
 * out, reports to the parent and destroys the object.
 */
using UnityEngine;
using System.Collections;

using EVNEREN;
using Newtonsoft.Json.Linq;

public class AttendanceDialog : MonoBehaviour
{

	private TownLoader parent;
	
	private UIPanel mainPanel = null;
	private GameObject gridObj = null;
	private UIPanel gridPanel = null;
	private UIGrid grid = null;

	private BetterList<GameObject> weekItemList = null;

	private UISprite week1ButtonSprite;
	private UISprite week2ButtonSprite;
	private UISprite week3ButtonSprite;
	private UISprite week4ButtonSprite;
	private UISprite spriteRewardTabButton;
	
	
	private GameObject weekGridObj = null;
	private UIPanel weekGridPanel = null;
	private UIGrid weekGrid = null;
	/// <summary>
	/// True while the week view is the active one; only changeContainer flips it.
	/// </summary>
	private bool isWeekContainer = true;
	
	private bool isCloseClicked = false;
	JArray savedData;
	int todayCount = 0;
	/// <summary>
	/// Set in Start; close ignores calls during the first second after it.
	/// </summary>
	float showTime = 0.0f;
	/// <summary>
	/// Server todayreward flag, handed to the parent when the dialog closes.
	/// </summary>
	private bool isContinueLogin;
	/// <summary>
	/// Set only in Start when restoring a saved month view, so that this one changeContainer call
	/// does not flip the stored preference.
	/// </summary>
	private bool isLock;
	
	private GameObject monthContainer;
	private GameObject weekContainer;
	
	private UISprite weekRewardSprite;
	private UILabel weekRewardCountLabel;
	private UILabel weekRewardNameLabel;
	private GameObject weekRewardCompleteObj;
	private GameObject weekRewardSelectIconObj;
	/// <summary>
	/// Created once on the week reward icon and afterwards only shown or hidden, so switching weeks
	/// does not stack markers.
	/// </summary>
	private GameObject showReceiveObj;
	
	private UILabel label;
	private UILabel textLabel;
	private UILabel totalTextLabel;
	
	void Awake()
	{
		Transform container = transform.FindChild("container");
		mainPanel = container.GetComponent<UIPanel>();
		label = container.FindChild("LabelPanel").FindChild("TitleLabel").GetComponent<UILabel>();
		totalTextLabel = container.FindChild("LabelPanel").FindChild("TextLabel").GetComponent<UILabel>();
		textLabel = transform.FindChild("container2/LabelPanel/TextLabel").GetComponent<UILabel>();
		
		gridPanel = container.FindChild("GridPanel").GetComponent<UIPanel>();
		gridObj = gridPanel.transform.FindChild("Grid").gameObject;
		grid = gridObj.GetComponent<UIGrid>();
		monthContainer = container.gameObject;

		Transform container2 = transform.FindChild("container2");
		weekContainer = container2.gameObject;
		weekGridPanel = container2.FindChild("GridPanel").GetComponent<UIPanel>();
		weekGridObj = weekGridPanel.transform.FindChild("Grid").gameObject;
		weekGrid = weekGridObj.GetComponent<UIGrid>();

		Transform buttonPanel = transform.FindChild("ButtonPanel");
		spriteRewardTabButton = buttonPanel.FindChild("SwitchButton").FindChild("IconSprite").GetComponent<UISprite>();
		
		Transform weekButtonPanel = container2.FindChild("ButtonPaenl");
		week1ButtonSprite = weekButtonPanel.FindChild("1weekButton").FindChild("buttonBG").GetComponent<UISprite>();
		week2ButtonSprite = weekButtonPanel.FindChild("2weekButton").FindChild("buttonBG").GetComponent<UISprite>();
		week3ButtonSprite = weekButtonPanel.FindChild("3weekButton").FindChild("buttonBG").GetComponent<UISprite>();
		week4ButtonSprite = weekButtonPanel.FindChild("4weekButton").FindChild("buttonBG").GetComponent<UISprite>();

		Transform weekRewardPanel = container2.FindChild("WeekReward");
		weekRewardCompleteObj = weekRewardPanel.FindChild("CompletePanel").gameObject;
		weekRewardSelectIconObj = weekRewardCompleteObj.transform.FindChild("SelectIcon").gameObject;
		
		weekRewardSprite = weekRewardPanel.FindChild("rewardIcon").GetComponent<UISprite>();
		weekRewardCountLabel = weekRewardPanel.FindChild("LabelPanel").FindChild("countLabel").GetComponent<UILabel>();
		weekRewardNameLabel = weekRewardPanel.FindChild("LabelPanel").FindChild("nameLabel").GetComponent<UILabel>();
	}
	
	// Use this for initialization
	void Start () {
		// Rounds the day count up to a week number: day 10 gives 10 / 7 = 1 with remainder 3, so
		// week 2, while day 14 gives exactly week 2.
		int week = todayCount / 7;
		if (todayCount % 7 != 0) {
			week++;
		}
		showWeekAttendance(week);
		
		// Slides from the y of 1000 set in init to 0 over 0.4 seconds.
		iTween.MoveTo(gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.4f));
		
		showTime = Time.timeSinceLevelLoad;
		
		// A stored 1 means the month view was last chosen; isLock keeps this restoring call from
		// toggling the preference back.
		if (PlayerPrefs.GetInt("AttendanceMonth" + ServerData.uid) == 1) {
			isLock = true;
			changeContainer();
		}
	}
	
	/// <summary>
	/// Reads the day, list and flag fields from the server result; Awake must already have run so
	/// that the labels exist. Each list entry gets a month-grid button initialised with today's
	/// count.
	/// </summary>
	public void init(JToken result, TownLoader parent = null) {
		this.parent = parent;
		label.text = Lang.getString("CL00432");
		textLabel.text = LangFormatString.formatString(Lang.getString("CL00431"), new string[] { result.Value<string>("day") });
		totalTextLabel.text = LangFormatString.formatString(Lang.getString("CL00431"), new string[] { result.Value<string>("day") });
		
		savedData = result.Value<JArray>("list");
		todayCount = result.Value<int>("day");
		
		
		for(int i=0; i < savedData.Count; i++) {
			GameObject itemObj = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/Attendance/AttendItemButton") as GameObject);
			AttendItemButton itemButton = itemObj.GetComponent<AttendItemButton>();
			itemButton.init(savedData[i], todayCount);
		}

		// Asks the grid to lay out the buttons just added.
		grid.repositionNow = true;
		
		transform.localPosition = new Vector3(0, 1000, 0);
		
		// On a new day, per-user package check preferences are reset to 0 and saved, and the local
		// push schedule is refreshed.
		if (result.Value<int>("isnewday") == 1) {
			PlayerPrefs.SetInt("beginnerPackageCheck" + ServerData.uid, 0);
			PlayerPrefs.SetInt("levelupPackageCheck" + ServerData.uid, 0);
			PlayerPrefs.Save();
			
			ServerData.refreshDay3Day7LocalPush();
		}
		
		isContinueLogin = result.Value<int>("todayreward") == 1;
		
		if (result.Value<int>("refreshPackage") == 1) {
			PlayerPrefs.SetInt("DailyStageClear" + ServerData.uid, 0);
			PlayerPrefs.SetInt("DailyStageClearHard" + ServerData.uid, 0);
			PlayerPrefs.SetInt("UpgradeStonePackage" + ServerData.uid, 0);
			PlayerPrefs.SetInt("UpgradeStonePackageHard" + ServerData.uid, 0);
		}
		
		// Matches the switch icon to the current view before Start can toggle it.
		SwitchButtonSprte = isWeekContainer;
		
		// Shown until the firstConfirm callback stores 1; the message is filled with 28 minus
		// today's count, for example 23 on day 5.
		if (PlayerPrefs.GetInt("FirstAttendance" + ServerData.uid) == 0) {
			ServerData.ConfirmOnlyDialog(gameObject, "firstConfirm", LangFormatString.formatString(Lang.getString("CL02758"), new string[]{(28 - todayCount).ToString()}));
		}
	}


	[Beebyte.Obfuscator.SkipRename]
	void firstConfirm() {
		PlayerPrefs.SetInt("FirstAttendance" + ServerData.uid, 1);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close() {
		// Drops repeat clicks and any click within one second of Start.
		if (isCloseClicked || Time.timeSinceLevelLoad < showTime + 1.0f) {
			return;
		}
		
		isCloseClicked = true;
		StartCoroutine(delayClose());
	}
	
	/// <summary>
	/// Fades the main panel to alpha 0 over 0.2 s and tells the parent at once, then waits 0.3 s so
	/// the fade ends before the town name is shown and the dialog destroyed. The town name is
	/// skipped when no tutorial manager exists or its step is T1.
	/// </summary>
	IEnumerator delayClose()
	{
		TweenAlpha.Begin(mainPanel.gameObject, 0.2f, 0.0f);
		if (parent != null) {
			parent.attendanceCloseCallback(isContinueLogin);
		}
		yield return new WaitForSeconds(0.3f);
		
		if (parent != null && TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.getCurrentStep() != TutorialFactory.TUTORIALSTEP.T1) {
			parent.townName();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Write-only; true (week view active) shows the MONTHLY sprite, and false shows WEEKLY.
	/// </summary>
	public bool SwitchButtonSprte {
		set {
			spriteRewardTabButton.spriteName = value ? "MONTHLY" : "WEEKLY";	
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void changeContainer() {
		isWeekContainer = !isWeekContainer;
		
		SwitchButtonSprte = isWeekContainer;
		
		monthContainer.SetActive(!isWeekContainer);
		weekContainer.SetActive(isWeekContainer);
		
		int week = todayCount / 7;
		if (todayCount % 7 != 0) {
			week++;
		}
		showWeekAttendance(week);
		
		if (!isLock) {
			if (PlayerPrefs.GetInt("AttendanceMonth" + ServerData.uid) == 0) {
				PlayerPrefs.SetInt("AttendanceMonth" + ServerData.uid, 1);
			}
			else {
				PlayerPrefs.SetInt("AttendanceMonth" + ServerData.uid, 0);
			}
		}
		isLock = false;
	}

	/// <summary>
	/// Entries first to last - 1 fill six reusable grid buttons, and entry last is the week reward:
	/// for week 2, first is 7 and last is 13, so the buttons show entries 7 to 12 and the reward
	/// shows entry 13. savedData must hold at least num * 7 entries. The buttons are created on the
	/// first call and re-initialised on later calls.
	/// </summary>
	void showWeekAttendance(int num) {
		int first = (num-1) * 7;
		int last = (num) * 7 - 1;
		if (weekItemList == null) {
			weekItemList = new BetterList<GameObject>();
			for(int i=first; i < last; i++) {
				GameObject itemObj = NGUITools.AddChild(weekGridObj, ResourceFactory.Load("prefabs/Attendance/weekItemButton") as GameObject);
				AttendanceWeekItemButton itemButton = itemObj.GetComponent<AttendanceWeekItemButton>();
				itemButton.init(savedData[i], todayCount, first);
				weekItemList.Add(itemObj);
			}
		}
		else {
			for(int i=first; i < last; i++) {
				GameObject itemObj = weekItemList[i - first];
				AttendanceWeekItemButton itemButton = itemObj.GetComponent<AttendanceWeekItemButton>();
				itemButton.init(savedData[i], todayCount, first);
			}
		}
		JToken result = savedData[last];
		string item = result.Value<string>("item");
		int daily = result.Value<int>("day");
		int count = result.Value<int>("amount");
		string nameStr = Lang.getString(result.Value<string>("itemname"));
		weekRewardSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(item);
		weekRewardSprite.spriteName = item;
	
		if (nameStr != null && nameStr.Length > 0) {
			weekRewardCountLabel.text = string.Empty;
			weekRewardNameLabel.text = nameStr;
		} else {
			weekRewardCountLabel.text = "x" + count;
			weekRewardNameLabel.text = string.Empty;
		}
		
		// The reward is today's when its day equals the count; then the completed panel shows
		// without its select icon, and the receive marker is visible.
		bool isShowReceive = todayCount == daily;
		if (isShowReceive) {
			if (showReceiveObj == null) {
				showReceiveObj = NGUITools.AddChild(weekRewardSprite.gameObject, ResourceFactory.Load("prefabs/Attendance/attendancereceivePrefab") as GameObject);
			}
		}
		if (result.Value<int>("check") == 0) {
			weekRewardCompleteObj.SetActive(false);
		} else {
			weekRewardCompleteObj.SetActive(true);
			weekRewardSelectIconObj.SetActive(!isShowReceive);
		}
		if (showReceiveObj != null) {
			showReceiveObj.SetActive(isShowReceive);
		}
		
		// The chosen week's button turns orange and the others grey.
		week1ButtonSprite.spriteName = num == 1 ? "OrangeButton_135x60" : "GrayButton_135x60";
		week2ButtonSprite.spriteName = num == 2 ? "OrangeButton_135x60" : "GrayButton_135x60";
		week3ButtonSprite.spriteName = num == 3 ? "OrangeButton_135x60" : "GrayButton_135x60";
		week4ButtonSprite.spriteName = num == 4 ? "OrangeButton_135x60" : "GrayButton_135x60";
		
		weekGrid.repositionNow = true;
	}

	[Beebyte.Obfuscator.SkipRename]
	void week1Clicked() {
		showWeekAttendance(1);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void week2Clicked() {
		showWeekAttendance(2);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void week3Clicked() {
		showWeekAttendance(3);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void week4Clicked() {
		showWeekAttendance(4);
	}

}
