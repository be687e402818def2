/*
 * Drives a mission window: it fetches daily, weekly, achievement and event-achievement entries
 * from the mission server, sorts each kind into four display buckets, and rebuilds a scrollable
 * grid of item buttons for the selected tab. Awake caches the UI and sends the first "missionload"
 * request. Every server reply comes back through ServerConnect, which dispatches on the reply's
 * "command" field. A load rebuilds all sixteen bucket arrays, redraws the tab and grid chosen by
 * buttonStat, and then asks NPA.NPAccount for achievement data so OnResult can sync the server's
 * achievement keys. Reward requests are gated by isReward, which the delay coroutine reopens, and
 * each granted reward triggers a fresh load.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using EVNEREN;

public class MissionDialog : MonoBehaviour, NPA.INPListenerType, NPA.INPListener
{
    /// <summary>
    /// Set only by initNpcDialog. When it is non-null, close hands control back to it through
    /// returnDialog.
    /// </summary>
    private NpcDialog npcParent;

    /// <summary>
    /// The daily entry whose cleartype is "todaymission_clear". It feeds the all-clear panel and is
    /// kept out of the daily buckets. A load overwrites it only when the new list contains such an
    /// entry and never sets it back to null.
    /// </summary>
    private JToken dailyAllClearToken;

    /// <summary>
    /// The weekly counterpart of dailyAllClearToken, taken from the entry with cleartype
    /// "weeklymission_clear".
    /// </summary>
    private JToken weeklyAllClearToken;

    /// <summary>
    /// Gate for reward requests. requestReward and requestEventReward clear it before sending, and
    /// only the delay coroutine sets it back to true, rewardDelay seconds after a reward reply.
    /// While it is false, further reward taps are dropped without a request.
    /// </summary>
    public bool isReward = true;

    /// <summary>
    /// Daily and weekly items are cloned into grid inside gridPanel; achievement and event items go
    /// into grid2 inside gridPanel2.
    /// </summary>
    private UIPanel gridPanel;

    private UIGrid grid;

    private UIScrollView scrollView;

    private GameObject gridObj;

    private UIPanel gridPanel2;

    private UIGrid grid2;

    private UIScrollView scrollView2;

    private GameObject gridObj2;

    private GameObject missionItemObj;

    private GameObject dailyButton;

    private GameObject weeklyButton;

    private GameObject achievementButton;

	private GameObject eventButton;

    /// <summary>
    /// Shown in Start from the shared ServerData flags, and hidden again when the weekly or
    /// achievement tab is opened.
    /// </summary>
    private GameObject newWeeklyAni;

    private GameObject newAchieveAni;

	private GameObject newEventAni;

    private UILabel dailyLabel;

    private UILabel weeklyLabel;

    private UILabel achievementLabel;

	private UILabel eventAchiveLabel;

    private UnityEngine.Color visibleColor = new UnityEngine.Color(0.9647059f, 0.8117647f, 0.39215687f);

    private UnityEngine.Color invisibleColor = new UnityEngine.Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Markers on the four tabs. After each load, each one is shown when bucket 1 (claimable) of
    /// its kind is non-empty; newAnim4 is also shown when the reply's "eventnew" is 1.
    /// </summary>
    private GameObject newAnim1;

    private GameObject newAnim2;

    private GameObject newAnim3;

	private GameObject newAnim4;

    private Transform allClearRewardPanel;

    private UISprite allClearRewardSprite;

    private UILabel allClearRewardLabel;

    private UISlider allClearProgressBar;

    private UILabel allClearProgressLabel;

    private UISprite allClearButtonSprite;

    private UILabel allClearButtonLabel;

    private UILabel allClearTitleLabel;

    /// <summary>
    /// Selected tab. buttonSet, gridSet, setAllClear, allClearReward and delayInit all read it, so
    /// it must be set before any of them run.
    /// </summary>
    private MissionDialog.BUTTONSTAT buttonStat;

    /// <summary>
    /// Buckets, filled in ServerConnect and drawn in order 1 to 4: 1 is progress at or above
    /// clearcount with reward 0 (claimable), 2 is 0 &lt; progress &lt; clearcount and unclaimed, 3
    /// is progress 0 and unclaimed, 4 is reward 1 (already claimed).
    /// </summary>
    private JArray dailyMissionList1 = new JArray();

    private JArray dailyMissionList2 = new JArray();

    private JArray dailyMissionList3 = new JArray();

    private JArray dailyMissionList4 = new JArray();

    private JArray weeklyMissionList1 = new JArray();

    private JArray weeklyMissionList2 = new JArray();

    private JArray weeklyMissionList3 = new JArray();

    private JArray weeklyMissionList4 = new JArray();

    private JArray achievementList1 = new JArray();

    private JArray achievementList2 = new JArray();

    private JArray achievementList3 = new JArray();

    private JArray achievementList4 = new JArray();
	
	/// <summary>
	/// Event buckets use the same scheme with "condition_count" and "getreward", except bucket 4
	/// takes every event entry the first three tests reject.
	/// </summary>
	private JArray eventachiveList1 = new JArray();
	
	private JArray eventachiveList2 = new JArray();
	
	private JArray eventachiveList3 = new JArray();
	
	private JArray eventachiveList4 = new JArray();

    /// <summary>
    /// Kept so close can stop the greeting voice if it is still playing.
    /// </summary>
    private UnityEngine.AudioSource helloSoundSource;

    /// <summary>
    /// Seconds between a reward reply and the reopening of the isReward gate.
    /// </summary>
    private float rewardDelay = 1.5f;

    /// <summary>
    /// Cleared by initNpcDialog so the greeting voice is skipped when an NPC dialog opens this
    /// window.
    /// </summary>
    private bool isNeedPlayVoice = true;

	/// <summary>
	/// Achievement keys from the load reply's "achievekeys". OnResult reads them once the
	/// platform's achievement data arrives.
	/// </summary>
	private JArray gameserviceSyncList = new JArray();

    /// <summary>
    /// Claims the all-clear reward of the current tab. It reads progress, clearcount and missionid
    /// from the tab's token and calls requestReward(missionid) only when progress is at least
    /// clearcount. For example, 5/5 sends the request, while 3/5 shows a toast instead.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void allClearReward()
    {
        int reward = 0;
        JToken missionToken = null;
        if (this.buttonStat == MissionDialog.BUTTONSTAT.daily)
        {
            missionToken = this.dailyAllClearToken;
        }
        else if (this.buttonStat == MissionDialog.BUTTONSTAT.weekly)
        {
            missionToken = this.weeklyAllClearToken;
        }
        int progress = missionToken.Value<int>("progress");
        int maxCount = missionToken.Value<int>("clearcount");
        reward = missionToken.Value<int>("missionid");
        if (progress >= maxCount)
        {
            this.requestReward(reward);
        }
        else
        {
            ServerData.showToast(Lang.getString("CL01311", false), false);
        }
    }

    /// <summary>
    /// Fills the all-clear panel from the current tab's token. With no token the panel is hidden. A
    /// token without "reward1" leaves the panel as the caller set it.
    /// </summary>
    private void setAllClear()
    {
        JToken missionToken = null;
        if (this.buttonStat == MissionDialog.BUTTONSTAT.daily)
        {
            missionToken = this.dailyAllClearToken;
        }
        else if (this.buttonStat == MissionDialog.BUTTONSTAT.weekly)
        {
            missionToken = this.weeklyAllClearToken;
        }
        if (missionToken != null)
        {
            if (missionToken.Value<string>("reward1") != null)
            {
                this.allClearRewardPanel.gameObject.SetActive(true);
                string reward = missionToken.Value<string>("reward1");
                int rewardCount = missionToken.Value<int>("rewardcount1");
                int progress = missionToken.Value<int>("progress");
                int maxCount = missionToken.Value<int>("clearcount");
                int haveReward = missionToken.Value<int>("reward");
                this.allClearRewardSprite.atlas = ServerData.changeStringToAtlas(reward);
                this.allClearRewardSprite.spriteName = reward;
                this.allClearRewardLabel.text = "x" + rewardCount;
                // The float cast keeps integer division from flooring the ratio: 3 / (float)5
                // gives 0.6, whereas 3 / 5 would give 0.
                this.allClearProgressBar.value = progress / (float)maxCount;
                this.allClearProgressLabel.text = string.Concat(new object[]
				{
					progress,
					"/",
					maxCount
				});
                this.allClearTitleLabel.text = Lang.getString(missionToken.Value<string>("title"), false);
                CCLog.Log(string.Concat(new object[]
				{
					"reward is : ",
					haveReward,
					", and count is : ",
					progress,
					", maxcount is : ",
					maxCount,
					", 1 is : ",
					Lang.getString("CL00857", false),
					", 2 is : ",
					Lang.getString("CL00648", false),
					", 3 is : ",
					Lang.getString("CL00859", false)
				}));
                // Three button states, tested in order: reward already taken (gray sprite, gray
                // text), finished but not taken (orange sprite), unfinished (gray sprite, white
                // text). A claimed token takes the first branch even when progress is at or above
                // clearcount.
                if (haveReward == 1)
                {
                    this.allClearButtonSprite.spriteName = "GrayButton_135x60";
                    this.allClearButtonLabel.color = UnityEngine.Color.gray;
                    // The button text is set one frame later by delaysetLang, after the sprite and
                    // colour have already changed.
                    base.StartCoroutine(this.delaysetLang("CL00857"));
                }
                else if (progress >= maxCount)
                {
                    this.allClearButtonSprite.spriteName = "OrangeButton_135x60";
                    this.allClearButtonLabel.color = UnityEngine.Color.white;
                    base.StartCoroutine(this.delaysetLang("CL00648"));
                }
                else
                {
                    this.allClearButtonSprite.spriteName = "GrayButton_135x60";
                    this.allClearButtonLabel.color = UnityEngine.Color.white;
                    base.StartCoroutine(this.delaysetLang("CL00859"));
                }
            }
        }
        else
        {
            this.allClearRewardPanel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Waits one frame, then writes the localized string for langcode into the all-clear button
    /// label.
    /// </summary>
    private IEnumerator delaysetLang(string langcode)
    {
        yield return null;
        this.allClearButtonLabel.text = Lang.getString(langcode, false);
        yield break;
    }

    /// <summary>
    /// Resolves every widget by a fixed child path under this object, so renaming or moving a child
    /// in the prefab makes the matching lookup return null. It ends by sending the first mission
    /// load; the grids stay empty until ServerConnect handles the reply.
    /// </summary>
    private void Awake()
    {
        this.buttonStat = MissionDialog.BUTTONSTAT.daily;
		
		// The scroll view and the panel are components of the same "GridPanel" object, and
		// likewise for "GridPanel2".
		Transform tMissionPanel = base.transform.FindChild("MissionPanel");
        this.gridPanel = tMissionPanel.FindChild("GridPanel").GetComponent<UIPanel>();
		this.scrollView = (tMissionPanel.FindChild("GridPanel").GetComponent<UIScrollView>());
        this.grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
        this.gridObj = this.grid.gameObject;
        this.gridPanel2 = tMissionPanel.FindChild("GridPanel2").GetComponent<UIPanel>();
		this.scrollView2 = (tMissionPanel.FindChild("GridPanel2").GetComponent<UIScrollView>());
        this.grid2 = gridPanel2.transform.FindChild("Grid").GetComponent<UIGrid>();
        this.gridObj2 = this.grid2.gameObject;
		
		Transform tButtonPanel = tMissionPanel.FindChild("ButtonPanel");
        this.newWeeklyAni = tButtonPanel.FindChild("weeklyAni").gameObject;
        this.newAchieveAni = tButtonPanel.FindChild("achieveAni").gameObject;

		Transform tButtonCover = tButtonPanel.FindChild("_ButtonCover");
        this.dailyButton = tButtonCover.FindChild("DailyButton").gameObject;
        this.weeklyButton = tButtonCover.FindChild("WeeklyButton").gameObject;
        this.achievementButton = tButtonCover.FindChild("AchievementButton").gameObject;
		this.eventButton = tButtonCover.FindChild("EventButton").gameObject;
        this.newAnim1 = tButtonCover.FindChild("newAnim1").gameObject;
        this.newAnim2 = tButtonCover.FindChild("newAnim2").gameObject;
        this.newAnim3 = tButtonCover.FindChild("newAnim3").gameObject;
		this.newAnim4 = tButtonCover.FindChild("newAnim4").gameObject;

		Transform tButtonBG = tMissionPanel.FindChild("ButtonPanel").FindChild("_ButtonBG");
        this.dailyLabel = tButtonBG.FindChild("DailyButton/Daily").GetComponent<UILabel>();
        this.weeklyLabel = tButtonBG.FindChild("WeeklyButton/Weekly").GetComponent<UILabel>();
		
        this.achievementLabel = tButtonBG.FindChild("AchievementButton/Achievement").GetComponent<UILabel>();

		this.eventAchiveLabel = tButtonBG.FindChild("EventButton/Event").GetComponent<UILabel>(); //  이벤트 업적 
        this.allClearRewardPanel = base.transform.FindChild("MissionPanel").FindChild("AllClearRewardPanel");
        this.allClearRewardSprite = this.allClearRewardPanel.FindChild("ItemPanel").FindChild("ItemIcon").GetComponent<UISprite>();
        this.allClearRewardLabel = this.allClearRewardPanel.FindChild("ItemPanel").FindChild("AmountLabel").GetComponent<UILabel>();
        this.allClearProgressBar = this.allClearRewardPanel.FindChild("ProgressBar").GetComponent<UISlider>();
        this.allClearProgressLabel = this.allClearProgressBar.transform.FindChild("GageLabel").GetComponent<UILabel>();
        this.allClearButtonSprite = this.allClearRewardPanel.FindChild("ButtonPanel").FindChild("AllClearButton").FindChild("BackButton").GetComponent<UISprite>();
        this.allClearButtonLabel = this.allClearRewardPanel.FindChild("ButtonPanel").FindChild("AllClearButton").FindChild("Label").GetComponent<UILabel>();
        this.allClearTitleLabel = this.allClearRewardPanel.FindChild("LabelPanel").FindChild("TitleLabel").GetComponent<UILabel>();

        // Loaded once here and cloned by gridSet for every list entry.
        this.missionItemObj = ResourceFactory.Load("prefabs/MissionDialog/MissionListItemButton") as GameObject;

        // Set for the whole time the window is open; close sets it back to false.
        ServerData.packagenotload = true;
        this.requestMissionLoad();
    
    }

    /// <summary>
    /// Maps a mission-type string to a tab and leaves the tab unchanged for any other string. The
    /// tab is read only when the load reply arrives, so a call made right after the dialog is
    /// created decides which tab is shown first.
    /// </summary>
    public void init(string missiontype)
    {
        if (missiontype.CompareTo("achievement") == 0)
        {
            this.buttonStat = MissionDialog.BUTTONSTAT.achievement;
        }
        else if (missiontype.CompareTo("dailymission") == 0)
        {
            this.buttonStat = MissionDialog.BUTTONSTAT.daily;
        }
        else if (missiontype.CompareTo("weeklymission") == 0)
        {
            this.buttonStat = MissionDialog.BUTTONSTAT.weekly;
        }
		else if (missiontype.CompareTo("eventmission") == 0)
        {
            this.buttonStat = MissionDialog.BUTTONSTAT.eventachive;
        }
    }

    /// <summary>
    /// Used when an NPC dialog opens this window. It forces the daily tab and turns off the
    /// greeting voice, which only takes effect if it is called before Start runs.
    /// </summary>
    public void initNpcDialog(NpcDialog npcParent)
    {
        this.npcParent = npcParent;
        this.buttonStat = MissionDialog.BUTTONSTAT.daily;
        this.isNeedPlayVoice = false;
    }

    /// <summary>
    /// Hides the town one frame later, shows the weekly and achievement markers from the shared
    /// flags, clears the shared daily-mission flag and plays the greeting unless an NPC dialog
    /// opened the window.
    /// </summary>
    private void Start()
    {
        base.StartCoroutine(this.delayITownInvisible());
        if (ServerData.newWeeklyMission)
        {
            this.newWeeklyAni.SetActive(true);
        }
        if (ServerData.newAchieve)
        {
            this.newAchieveAni.SetActive(true);
        }

        ServerData.newDailyMission = false;
        ServerData.setCharacterInfoPanel(true);
        ServerData.missionList = null;
        if (this.isNeedPlayVoice)
        {
            this.playHelloVoice();
        }
    }

    /// <summary>
    /// Waits one frame before hiding the town.
    /// </summary>
    private IEnumerator delayITownInvisible()
    {
        yield return null;
        ServerData.setVisibleTown(false);
        yield break;
    }

    /// <summary>
    /// Tab handler. The order matters: buttonSet changes the highlight, the all-clear panel is
    /// shown, then gridSet rebuilds the list; its setAllClear hides the panel again if this tab has
    /// no token.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void dailyClicked()
    {
        this.buttonStat = MissionDialog.BUTTONSTAT.daily;
        this.buttonSet();
        // Forced on here so that a token which lacks "reward1" still leaves the panel visible
        // after setAllClear.
        this.allClearRewardPanel.gameObject.SetActive(true);
        this.gridSet();
    }

    /// <summary>
    /// Same sequence as dailyClicked. It also clears the shared new-weekly flag and its marker.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void weeklyClicked()
    {
        this.buttonStat = MissionDialog.BUTTONSTAT.weekly;
        this.buttonSet();
        this.allClearRewardPanel.gameObject.SetActive(true);
        this.gridSet();
        ServerData.newWeeklyMission = false;
        this.newWeeklyAni.SetActive(false);
    }

    /// <summary>
    /// Achievements have no all-clear panel. Opening the tab clears the shared new-achievement flag
    /// and both achievement markers.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void achievementClicked()
    {
        this.buttonStat = MissionDialog.BUTTONSTAT.achievement;
        this.buttonSet();
        this.allClearRewardPanel.gameObject.SetActive(false);
        this.gridSet();
        ServerData.newAchieve = false;
        this.newAchieveAni.SetActive(false);
        this.newAnim3.SetActive(false);
    }
	
	/// <summary>
	/// Event tab: it hides the all-clear panel, clears the new-event flag and marker, and sends an
	/// "eventcheck" request.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
    private void eventClicked()
    {
        this.buttonStat = MissionDialog.BUTTONSTAT.eventachive;
        this.buttonSet();
        this.allClearRewardPanel.gameObject.SetActive(false);
        this.gridSet();
		ServerData.newEventAchive = false;
		this.newAnim4.SetActive(false);
        // The reply goes through ServerConnect, where the "eventcheck" case only breaks.
        this.requestCheckEventMission();
    }

    /// <summary>
    /// Opens an item description popup for the current tab's all-clear reward. Nothing happens on
    /// the achievement and event tabs or when the token has no "reward1".
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void allClearItemClicked()
    {
        JToken missionToken = null;
        if (this.buttonStat == MissionDialog.BUTTONSTAT.daily)
        {
            missionToken = this.dailyAllClearToken;
        }
        else if (this.buttonStat == MissionDialog.BUTTONSTAT.weekly)
        {
            missionToken = this.weeklyAllClearToken;
        }
        if (missionToken != null && missionToken.Value<string>("reward1") != null)
        {
            this.allClearRewardPanel.gameObject.SetActive(true);
            string reward = missionToken.Value<string>("reward1");
            // The popup is parented under the scene object named "DialogPanel" and placed at z =
            // -30.
            GameObject panel = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
            panel.transform.localPosition = new UnityEngine.Vector3(0f, 0f, -30f);
            panel.GetComponent<ItemDescItem>().init(reward, 0, false, null, null);
        }
    }

    /// <summary>
    /// Activates exactly one of the four highlighted tab objects to match buttonStat and
    /// deactivates the other three.
    /// </summary>
    private void buttonSet()
    {
        switch (this.buttonStat)
        {
			case BUTTONSTAT.daily:
				this.dailyButton.SetActive(true);
				this.weeklyButton.SetActive(false);
				this.achievementButton.SetActive(false);
				this.eventButton.SetActive(false);
				break;
			case MissionDialog.BUTTONSTAT.weekly:
	            this.dailyButton.SetActive(false);
	            this.weeklyButton.SetActive(true);
	            this.achievementButton.SetActive(false);
				this.eventButton.SetActive(false);
				break;
			case MissionDialog.BUTTONSTAT.achievement:
				this.dailyButton.SetActive(false);
	            this.weeklyButton.SetActive(false);
	            this.achievementButton.SetActive(true);
				this.eventButton.SetActive(false);
				break;
			case MissionDialog.BUTTONSTAT.eventachive:
				this.dailyButton.SetActive(false);
	            this.weeklyButton.SetActive(false);
	            this.achievementButton.SetActive(false);
				this.eventButton.SetActive(true);
				break;
        }
    }

    /// <summary>
    /// Empties both grids, then clones one item button per entry of the current tab's four buckets,
    /// in bucket order. Claimable entries therefore come first and claimed ones last. It then
    /// refreshes the all-clear panel, lays the grids out and finishes the scroll setup one frame
    /// later in delayInit.
    /// </summary>
    private void gridSet()
    {
        ServerData.deleteItem(this.gridObj);
        ServerData.deleteItem(this.gridObj2);
        switch (this.buttonStat)
        {
        case MissionDialog.BUTTONSTAT.daily:
            // Daily and weekly items go into the first grid, achievements and events into the
            // second. The grid not filled for this tab stays empty because both were cleared
            // above.
            for (int i = 0; i < this.dailyMissionList1.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.dailyMissionList1[i]);
            }
            for (int i = 0; i < this.dailyMissionList2.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.dailyMissionList2[i]);
            }
            for (int i = 0; i < this.dailyMissionList3.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.dailyMissionList3[i]);
            }
            for (int i = 0; i < this.dailyMissionList4.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.dailyMissionList4[i]);
            }
            break;
        case MissionDialog.BUTTONSTAT.weekly:
            for (int i = 0; i < this.weeklyMissionList1.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.weeklyMissionList1[i]);
            }
            for (int i = 0; i < this.weeklyMissionList2.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.weeklyMissionList2[i]);
            }
            for (int i = 0; i < this.weeklyMissionList3.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.weeklyMissionList3[i]);
            }
            for (int i = 0; i < this.weeklyMissionList4.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.weeklyMissionList4[i]);
            }
            break;
        case MissionDialog.BUTTONSTAT.achievement:
            for (int i = 0; i < this.achievementList1.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.achievementList1[i]);
            }
            for (int i = 0; i < this.achievementList2.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.achievementList2[i]);
            }
            for (int i = 0; i < this.achievementList3.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.achievementList3[i]);
            }
            for (int i = 0; i < this.achievementList4.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init(this, this.achievementList4[i]);
            }
            break;
		// Event entries use init_event instead of init on the same prefab.
		case MissionDialog.BUTTONSTAT.eventachive:
            for (int i = 0; i < this.eventachiveList1.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init_event(this, this.eventachiveList1[i]);
            }
            for (int i = 0; i < this.eventachiveList2.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init_event(this, this.eventachiveList2[i]);
            }
            for (int i = 0; i < this.eventachiveList3.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init_event(this, this.eventachiveList3[i]);
            }
            for (int i = 0; i < this.eventachiveList4.Count; i++)
            {
                GameObject item = NGUITools.AddChild(this.gridObj2, this.missionItemObj);
                item.GetComponent<MissionListItemButton>().init_event(this, this.eventachiveList4[i]);
            }
            break;
        }
        // Runs after the items are built. On the achievement and event tabs no token is chosen, so
        // the panel is hidden.
        this.setAllClear();

        this.grid.Reposition();
        this.grid2.Reposition();
        this.grid.repositionNow = true;
        this.grid2.repositionNow = true;
        // Both scroll views are pressed and both grids repositioned, whichever one was filled.
        this.scrollView.Press(true);
        this.scrollView2.Press(true);
        // Position and scrollbars are finished one frame later in delayInit.
        base.StartCoroutine(this.delayInit());
    }

    /// <summary>
    /// One frame after gridSet, it moves gridPanel to y = -105 for daily and weekly or y = -65 for
    /// the other tabs. It zeroes the panel's clip offset so the list starts from its base position,
    /// then updates both scroll views' scrollbars. gridPanel2 is never moved.
    /// </summary>
    private IEnumerator delayInit()
    {
        yield return null;
        if (this.buttonStat == MissionDialog.BUTTONSTAT.daily || this.buttonStat == MissionDialog.BUTTONSTAT.weekly)
        {
            this.gridPanel.transform.localPosition = new Vector3(200f, -105f, 0f);
        }
        else
        {
            this.gridPanel.transform.localPosition = new Vector3(200f, -65f, 0f);
        }
        this.gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        this.scrollView.UpdateScrollbars();

        this.scrollView2.UpdateScrollbars();
        yield break;
    }
	
	/// <summary>
	/// Sends the common request fields with command "eventcheck", shows the loading overlay and
	/// names ServerConnect on this object as the reply handler.
	/// </summary>
	private void requestCheckEventMission()
    {
        ServerData.ServerLoading();
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("command", "eventcheck");
        string json = JsonFx.Json.JsonWriter.Serialize(hash);
        // ServerConnect removes the loading overlay shown above when the reply arrives.
        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MISSION, base.gameObject, json, 1, 0, "ServerConnect");
        base.StartCoroutine(request.send());
    }

    /// <summary>
    /// Reloads the mission list on request from outside this class.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void goldReset()
    {
        CCLog.Log("input command gold reset on missiondialog");
        this.requestMissionLoad();
    }

    /// <summary>
    /// Sends the common fields with command "missionload". ServerConnect rebuilds every list from
    /// the reply.
    /// </summary>
    private void requestMissionLoad()
    {
        ServerData.ServerLoading();
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("command", "missionload");
        string json = JsonFx.Json.JsonWriter.Serialize(hash);
        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MISSION, base.gameObject, json, 1, 0, "ServerConnect");
        base.StartCoroutine(request.send());
    }

	/// <summary>
	/// Same as requestReward, but with "eventid" and command "eventreward". A call made while the
	/// gate is closed is ignored.
	/// </summary>
	public void requestEventReward(int eventid) 
	{
		if (this.isReward)
        {
            this.isReward = false;
            ServerData.ServerLoading();

            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);
            hash.Add("eventid", eventid);
            hash.Add("command", "eventreward");

            string json = JsonFx.Json.JsonWriter.Serialize(hash);
            HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MISSION, base.gameObject, json, 1, 0, "ServerConnect");
            base.StartCoroutine(request.send());
        }
	}
	
    /// <summary>
    /// Sends a "reward" request for missionid if the gate is open. The gate is closed first so
    /// repeated taps send one request. It reopens rewardDelay seconds after the reply, in
    /// ServerConnect.
    /// </summary>
    public void requestReward(int missionid)
    {
        if (this.isReward)
        {
            this.isReward = false;
            ServerData.ServerLoading();
            Hashtable hash = new Hashtable();
            hash.Add("lang", ServerData.lang);
            hash.Add("svr", ServerData.svr);
            hash.Add("platform", ServerData.platform);
            hash.Add("uid", ServerData.uid);
            hash.Add("missionid", missionid);
            hash.Add("command", "reward");

            string json = JsonFx.Json.JsonWriter.Serialize(hash);
            HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.MISSION, base.gameObject, json, 1, 0, "ServerConnect");
            base.StartCoroutine(request.send());
        }
    }

    /// <summary>
    /// Single reply handler for every request this class sends. It removes the loading overlay,
    /// parses the reply and branches on "command". A reply without "command", or with an unknown
    /// one, only removes the overlay.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        string command = string.Empty;
        JToken resultObj = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
        command = resultObj.Value<string>("command");
		if (command != null) {
			switch (command)
			{
				case "missionload":
					{
						ServerData.dialogFadeIn(false, true);
						JArray missionTokenList = resultObj.Value<JArray>("list");
						JArray resultEventList = resultObj.Value<JArray>("eventList");
		                
						// Fresh arrays replace the previous buckets, so entries from an earlier
						// load never carry over.
						this.dailyMissionList1 = new JArray();
						this.dailyMissionList2 = new JArray();
						this.dailyMissionList3 = new JArray();
						this.dailyMissionList4 = new JArray();
						this.weeklyMissionList1 = new JArray();
						this.weeklyMissionList2 = new JArray();
						this.weeklyMissionList3 = new JArray();
						this.weeklyMissionList4 = new JArray();
						this.achievementList1 = new JArray();
						this.achievementList2 = new JArray();
						this.achievementList3 = new JArray();
						this.achievementList4 = new JArray();
						this.eventachiveList1 = new JArray();
						this.eventachiveList2 = new JArray();
						this.eventachiveList3 = new JArray();
						this.eventachiveList4 = new JArray();
						eventachiveList1.Clear();
						eventachiveList2.Clear();
						eventachiveList3.Clear();
						eventachiveList4.Clear();
		                
		                
						CCLog.Log("input reset command");
		                
						// Every entry is first filtered by checkUnLockContent. Then the first
						// matching test wins, so the order of the else-if chain defines the
						// buckets. An entry with missiontype other than the three names, or with
						// values outside the tested ranges (for example reward 2 with unfinished
						// progress), is dropped.
						foreach (JToken item in missionTokenList)
						{
							string clearType = item.Value<string>("cleartype");
							if (this.checkUnLockContent(clearType))
							{
								// Both cleartype and missiontype must match. A
								// "todaymission_clear" entry with another missiontype falls
								// through to the normal bucket tests.
								if (clearType.CompareTo("todaymission_clear") == 0 && item.Value<string>("missiontype").CompareTo("dailymission") == 0)
								{
									this.dailyAllClearToken = item;
								}
								else if (clearType.CompareTo("weeklymission_clear") == 0 && item.Value<string>("missiontype").CompareTo("weeklymission") == 0)
								{
									this.weeklyAllClearToken = item;
								}
								else if (item.Value<int>("progress") >= item.Value<int>("clearcount") && item.Value<int>("reward") == 0)
								{
									// Bucket 1, claimable. Example: progress 5, clearcount 5,
									// reward 0.
									string missiontype = item.Value<string>("missiontype");
									if (missiontype != null)
									{
										if (!(missiontype == "dailymission"))
										{
											if (!(missiontype == "weeklymission"))
											{
												if (missiontype == "achievement")
												{
													this.achievementList1.Add(item);
												}
											}
											else
											{
												this.weeklyMissionList1.Add(item);
											}
										}
										else
										{
											this.dailyMissionList1.Add(item);
										}
									}
								}
								else if (item.Value<int>("progress") < item.Value<int>("clearcount") && item.Value<int>("reward") == 0 && item.Value<int>("progress") > 0)
								{
									// Bucket 2, started. Example: progress 2, clearcount 5, reward
									// 0.
									string missiontype = item.Value<string>("missiontype");
									if (missiontype != null)
									{
										if (!(missiontype == "dailymission"))
										{
											if (!(missiontype == "weeklymission"))
											{
												if (missiontype == "achievement")
												{
													this.achievementList2.Add(item);
												}
											}
											else
											{
												this.weeklyMissionList2.Add(item);
											}
										}
										else
										{
											this.dailyMissionList2.Add(item);
										}
									}
								}
								else if (item.Value<int>("progress") < item.Value<int>("clearcount") && item.Value<int>("reward") == 0 && item.Value<int>("progress") == 0)
								{
									// Bucket 3, not started. Example: progress 0, clearcount 5,
									// reward 0.
									string missiontype = item.Value<string>("missiontype");
									if (missiontype != null)
									{
										if (!(missiontype == "dailymission"))
										{
											if (!(missiontype == "weeklymission"))
											{
												if (missiontype == "achievement")
												{
													this.achievementList3.Add(item);
												}
											}
											else
											{
												this.weeklyMissionList3.Add(item);
											}
										}
										else
										{
											this.dailyMissionList3.Add(item);
										}
									}
								}
								else if (item.Value<int>("reward") == 1)
								{
									// Bucket 4, claimed. It is reached only for reward 1.
									string missiontype = item.Value<string>("missiontype");
									if (missiontype != null)
									{
										if (!(missiontype == "dailymission"))
										{
											if (!(missiontype == "weeklymission"))
											{
												if (missiontype == "achievement")
												{
													this.achievementList4.Add(item);
												}
											}
											else
											{
												this.weeklyMissionList4.Add(item);
											}
										}
										else
										{
											this.dailyMissionList4.Add(item);
										}
									}
								}
							}
						}
		                
						// Event entries skip the unlock filter and have no all-clear entry.
						// Example: progress 3, condition_count 3, getreward 0 goes to list 1;
						// getreward 1 goes to list 4, as does any other entry rejected above.
						foreach (JToken itemEventList in resultEventList) 
						{
							if (itemEventList.Value<int>("progress") >= itemEventList.Value<int>("condition_count") && itemEventList.Value<int>("getreward") == 0) 
							{
								this.eventachiveList1.Add(itemEventList);
							} 
							else if (itemEventList.Value<int>("progress") < itemEventList.Value<int>("condition_count") && itemEventList.Value<int>("getreward") == 0 && itemEventList.Value<int>("progress") > 0) 
							{
								this.eventachiveList2.Add(itemEventList);   
							}
							else if (itemEventList.Value<int>("progress") < itemEventList.Value<int>("condition_count") && itemEventList.Value<int>("getreward") == 0 && itemEventList.Value<int>("progress") == 0) 
							{
								this.eventachiveList3.Add(itemEventList);
							} 
							else 
							{
								this.eventachiveList4.Add(itemEventList);
							}
						}
							
		                // Redraws with the tab already in buttonStat, so a reload after a reward
		                // keeps the user on the same tab.
		                this.buttonSet();
						this.gridSet();
		                if (this.dailyMissionList1.Count > 0)
		                {
		                    this.newAnim1.SetActive(true);
		                }
		                else
		                {
		                    this.newAnim1.SetActive(false);
		                }
		                if (this.weeklyMissionList1.Count > 0)
		                {
		                    this.newAnim2.SetActive(true);
		                }
		                else
		                {
		                    this.newAnim2.SetActive(false);
		                }
		                if (this.achievementList1.Count > 0)
		                {
		                    this.newAnim3.SetActive(true);
		                }
		                else
		                {
		                    this.newAnim3.SetActive(false);
		                }

                        // The event marker also follows the server's own "eventnew" flag, so it
                        // can show even when no event is claimable.
                        if (resultObj.Value<int>("eventnew") == 1 || this.eventachiveList1.Count > 0)
                        {
                            this.newAnim4.SetActive(true);
                        }
                        else
                        {
							this.newAnim4.SetActive(false);
                        }

						base.StopCoroutine(this.delay());
						// If a mission tutorial is running, the first load advances it to the next
						// step.
						if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.MISSION)
						{
							ServerData.nextTutorial(base.gameObject.name);
						}

						// 서버로부터 구글 플레이 게임 서비스 업적 유니티 n.1 인게임 동기화 리스트를 가져옵니다.
						this.gameserviceSyncList = resultObj.Value<JArray>("achievekeys");
						// gameserviceSyncList must already hold the reply's keys here, because the
						// result of this call is handled by OnResult, which reads that field.
						NPA.NPAccount.Instance.loadAchievementData(true, this);
					}
					break;
				case "reward":
					{
						// Starts the wait that reopens the reward gate after rewardDelay seconds.
						base.StartCoroutine(this.delay());
		                
		                
						bool isquest = false;
						JArray questCountList = null;
		                
						ServerData.checkNewPresent(resultObj);
		                
						// "quest" is parsed as a bool only when it is present; the quest popups
						// need both the flag and a non-empty "questlist".
						if (resultObj.Value<string>("quest") != null)
						{
							isquest = resultObj.Value<bool>("quest");
						}
						if (isquest)
						{
							questCountList = resultObj.Value<JArray>("questlist");
						}
						if (questCountList != null && questCountList.Count > 0)
						{
							base.StartCoroutine(this.delayQuestCount(questCountList));
						}
						// On level-up, stamina, level and experience are copied into the shared
						// state. Stamina, gold and cash are written again further down from the
						// same reply.
						if (resultObj.Value<int>("levelup") == 1)
						{
							ServerData.stamina = resultObj.Value<int>("stamina");
							ServerData.level = resultObj.Value<int>("level");
							ServerData.exp = resultObj.Value<int>("exp");
							ServerData.expmax = resultObj.Value<int>("needexp");
							ServerData.refreshGoldNCash();
							ServerData.refreshStaminaLocalPush();
						}
						// Reloads the lists so the claimed entry moves to bucket 4 and the markers
						// update.
						this.requestMissionLoad();
						// A non-empty "levelupContent" opens the level-up dialog; otherwise the
						// reward list is shown as a toast, so the two never appear together.
						JToken lvUpu = resultObj.Value<JToken>("levelupContent");
						if (lvUpu != null && lvUpu.ToString().Length > 0)
						{
							ServerData.accountLevelUpDialog(lvUpu, false, null);
						}
						else
						{
							ServerData.showRewardListToast(resultObj.Value<JArray>("toastreward"), null);
						}
						ServerData.gold = resultObj.Value<long>("gold");
						ServerData.cash = resultObj.Value<int>("cash");
						ServerData.stamina = resultObj.Value<int>("stamina");
						ServerData.refreshGoldNCash();
						ServerData.refreshStaminaLocalPush();
						// "familycomple" entries, when present, are shown as mission toasts with
						// no delay.
						JArray result_family = resultObj.Value<JArray>("familycomple");
						if (result_family != null)
						{
							MissionCompleteToastFactory.showFamillyMissionToast(result_family, 0f);
						}
						// With Tapjoy tracking on, a category label is built from the reward's
						// missiontype. Each of the two data slots in the reply is then reported as
						// a gold event (from changeVal and resultVal) or a cash event; any other
						// type is skipped.
						if (ServerData.isTapjoyOn)
						{
							string tapType = "임무";
							string missionType = resultObj.Value<string>("missiontype");
							string param = null;
							if (missionType != null)
							{
								if (!(missionType == "achievement"))
								{
									if (!(missionType == "weeklymission"))
									{
										if (missionType == "dailymission")
										{
											tapType += "_일일임무";
										}
									}
									else
									{
										tapType += "_주간임무";
									}
								}
								else
								{
									tapType += "_업적";
								}
							}
							if (resultObj.Value<JToken>("tapjoydata1") != null)
							{
								JToken dataToken = resultObj.Value<JToken>("tapjoydata1");
								string type = dataToken.Value<string>("type");
								if (type != null)
								{
									if (!(type == "gold"))
									{
										if (type == "cash")
										{
											param = TapjoyUnityManager.getCashParameter(dataToken);
											TapjoyUnityManager.trackEvent("Currency", "루비", tapType, param, 0L);
										}
									}
									else
									{
										long changeVal = dataToken.Value<long>("changeVal");
										long resultval = dataToken.Value<long>("resultVal");
										param = TapjoyUnityManager.getGoldParameter(changeVal, resultval);
										TapjoyUnityManager.trackEvent("Currency", "골드", tapType, param, 0L);
									}
								}
							}
							// Same handling as the first data slot, applied to "tapjoydata2".
							if (resultObj.Value<JToken>("tapjoydata2") != null)
							{
								JToken dataToken = resultObj.Value<JToken>("tapjoydata2");
								string type = dataToken.Value<string>("type");
								if (type != null)
								{
									if (!(type == "gold"))
									{
										if (type == "cash")
										{
											param = TapjoyUnityManager.getCashParameter(dataToken);
											TapjoyUnityManager.trackEvent("Currency", "루비", tapType, param, 0L);
										}
									}
									else
									{
										long changeVal = dataToken.Value<long>("changeVal");
										long resultval = dataToken.Value<long>("resultVal");
										param = TapjoyUnityManager.getGoldParameter(changeVal, resultval);
										TapjoyUnityManager.trackEvent("Currency", "골드", tapType, param, 0L);
									}
								}
							}
						}
		                

						// The review popup is shown at most once per user id: delayMsg stores 1
						// under "REVIEW" + uid, and a stored non-zero value skips it. It also
						// needs ServerData.androidReview.
						if (resultObj.Value<bool>("review"))
						{
							int rfg = PlayerPrefs.GetInt("REVIEW" + ServerData.uid);
							if (rfg == 0 && ServerData.androidReview)
							{
								GameObject reviewPanel = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/reviewAlertPopup") as GameObject);
								reviewPanel.GetComponent<ReviewManager>().init(base.gameObject, "review");
							}
						}
					}
					break;
				case "eventreward":
					{
						// An event reward shows a fixed toast instead of the reward list. It then
						// reopens the gate after the delay and reloads.
						ServerData.showToast(Lang.getString("CL00994", false), false);
						base.StartCoroutine(this.delay());
		                
						this.requestMissionLoad();
					}
					break;
				case "eventcheck":
					{
						// Reply to the request sent when the event tab opens; no state changes.
						break;
					}
			}
		}
    }

    /// <summary>
    /// Name handed to ReviewManager together with this object. It opens the store page, then
    /// records the choice one frame later.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void review()
    {
        Application.OpenURL(ServerData.marketUrl);
        base.StartCoroutine(this.delayMsg());
    }

    private IEnumerator delayMsg()
    {
        yield return null;
        // Storing 1 under this key keeps the reward reply from showing the review popup again for
        // this user id.
        PlayerPrefs.SetInt("REVIEW" + ServerData.uid, 1);
        ServerData.UserNotifyDialog(Lang.getString("CL01722", false), null, null);
        yield break;
    }

    /// <summary>
    /// Reopens the reward gate after rewardDelay seconds (1.5 by default).
    /// </summary>
    private IEnumerator delay()
    {
        yield return new WaitForSeconds(this.rewardDelay);
        this.isReward = true;
        yield break;
    }

    /// <summary>
    /// Hides missions whose content is still locked by comparing the player's stage number with a
    /// per-feature threshold. Example: a "pvp_try" entry is kept only when stageNum &gt;= PVPLOCK.
    /// Any clear type not listed is always shown.
    /// </summary>
    private bool checkUnLockContent(string type)
    {
        if (type.Equals("challenge_clear") || type.Equals("total_challenge_clear") || type.Equals("total_get_adv"))
        {
            return ServerData.stageNum >= ServerData.CHALLENGELOCK;
        }
        if (type.Equals("raid_join") || type.Equals("total_raid_clear"))
        {
            return ServerData.stageNum >= ServerData.RAIDLOCK;
        }
        if (type.Equals("pvp_try") || type.Equals("total_pvp_try") || type.Equals("total_pvp_win") || type.Equals("total_get_honor"))
        {
            return ServerData.stageNum >= ServerData.PVPLOCK;
        }
        if (type.Equals("todaystage_clear"))
        {
            return ServerData.stageNum >= ServerData.DAILYLOCK;
        }
        if (type.Equals("blackmarket_adv_buy") || type.Equals("blackmarket_gold_buy") || type.Equals("blackmarket_honor_buy") || type.Equals("blackmarket_refresh"))
        {
            return ServerData.stageNum >= ServerData.BLACKMARKETLOCK;
        }
        if (type.Equals("ruins_try") || type.Equals("total_ruins_try"))
        {
            return ServerData.stageNum >= ServerData.TRAININGLOCK;
        }
        if (type.Equals("colosseum_join"))
        {
            return ServerData.stageNum >= 512;
        }
        return true;
    }

    /// <summary>
    /// Opens one quest-count popup per entry, two seconds apart. The wait also runs for null
    /// entries. After the last one it refreshes the NPCs.
    /// </summary>
    private IEnumerator delayQuestCount(JArray list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    GameObject qPanel = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/NpcDialog/QuestCountDialog") as GameObject);
                    qPanel.GetComponent<QuestCountDialog>().init(list[i]);
                }
                yield return new WaitForSeconds(2f);
            }
        }
        ServerData.npcrefresh(null);
        yield break;
    }

    /// <summary>
    /// Sets the shared new-mission flag when any daily, weekly or achievement bucket 1 is
    /// non-empty; event buckets are not checked. It then refreshes every indicator. close calls it
    /// so outside markers match this window.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void checkNewAnim()
    {
        if (this.dailyMissionList1.Count > 0 || this.weeklyMissionList1.Count > 0 || this.achievementList1.Count > 0)
        {
            ServerData.newDailyMission = true;
        }
        else
        {
            ServerData.newDailyMission = false;
        }
        ServerData.refreshAllIndicator();
    }

    /// <summary>
    /// The greeting voice plays only when ServerData.lang is 7, and the returned source is kept so
    /// close can stop it.
    /// </summary>
    private void playHelloVoice()
    {
        if (ServerData.lang == 7)
        {
            this.helloSoundSource = ServerData.playUnitStoppableSound(base.gameObject, ResourceFactory.Load("sound/voice/alma_npc_click") as AudioClip, 1f);
        }
    }

    /// <summary>
    /// Tears the window down. Destroy is delayed 0.4 s, which outlasts the 0.3 s slide downward
    /// started below, so the slide completes before the object is removed.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void close()
    {
        UnityEngine.Object.Destroy(base.gameObject, 0.4f);
        ServerData.setVisibleTown(true);
        
        //상단 메뉴바 정보 표시
        if (!ServerData.returnUiObject())
        {
            ServerData.setCharacterInfoPanel(false);
        }

        this.checkNewAnim();
        iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
        {
            "y",
            -800,
            "time",
            0.3f,
            "islocal",
            true
        }));
        // When an NPC dialog opened this window, control returns to it and the character info
        // panel is hidden again.
        if (this.npcParent != null)
        {
            this.npcParent.returnDialog();
            ServerData.setCharacterInfoPanel(false);
        }
        if (this.helloSoundSource != null)
        {
            this.helloSoundSource.Stop();
            this.helloSoundSource = null;
        }
        // Pairs with the true set in Awake.
        ServerData.packagenotload = false;
    }

    /// <summary>
    /// Reloads the mission list.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void reset()
    {
        this.requestMissionLoad();
    }
	
	
	/// <summary>
	/// Tab identifiers; eventachive is the event-achievement tab.
	/// </summary>
	private enum BUTTONSTAT
    {
        daily,
        weekly,
        achievement,
		eventachive
    }
	
	#region NPA.NPListener Implementation
	
	/// <summary>
	/// Callback from NPA.NPAccount. Only LoadAchievementData results are handled, and a non-zero
	/// errorCode is logged only. On success it collects the platform's current steps per
	/// achievement id, then unlocks every key from gameserviceSyncList whose stored steps are not
	/// exactly 1.
	/// </summary>
	public void OnResult(NPA.NPResult npResult)
	{
		int errorCode = npResult.resultJson["errorCode"].AsInt;
		string jsonStr = npResult.resultJson.ToString();
		
		switch(npResult.requestTag)
		{
			
		case NPA.NPRequestTypeTag.LoadAchievementData:
			if (errorCode == 0)
			{
				CCLog.Log("missionDialog / success / 1 / [" + jsonStr + "]");
				
				SimpleJSON.JSONNode resultObj = npResult.resultJson["result"];
				
				// The key is read as spelled in the result JSON.
				SimpleJSON.JSONArray achievements = resultObj["acheivements"].AsArray;
				int resultCount = achievements.Count;
				
				CCLog.Log("missionDialog / success / 2 / " + jsonStr.Length);
				
				// Maps achievementID to currentSteps.
				System.Collections.Hashtable achiveTable = new System.Collections.Hashtable();
				
				for(int i = 0; i < resultCount; i++)
				{
					SimpleJSON.JSONNode achiveNode = achievements[i];
					
					string achieveId = achiveNode["achievementID"].Value;
					int achieveCount = achiveNode["currentSteps"].AsInt;
					
					CCLog.Log("missionDialog / i < resultCount / i[" + i + "] / achieveId[" + achieveId + "] / achieveCount[" + achieveCount + "] / [" + achiveNode["name"].Value + "]");
					
					// Empty ids are skipped, and for a duplicate id only the first occurrence is
					// kept.
					if ( achieveId != null && achieveId.Length > 0 && (!achiveTable.ContainsKey(achieveId)) )
					{
						achiveTable.Add(achieveId, achieveCount);
					}
				}
				
				if (this.gameserviceSyncList != null && this.gameserviceSyncList.Count > 0)
				{
					for(int i=0; i < this.gameserviceSyncList.Count; i++)
					{
						string gameserviceKey = this.gameserviceSyncList.GetItem(i) != null ? this.gameserviceSyncList.GetItem(i).ToString() : null;
						CCLog.Log("missionDialog / sync gameserviceKey[" + gameserviceKey + "]");
						
						if (gameserviceKey != null && !gameserviceKey.Equals(string.Empty))
						{
							// The test compares the value's text with "1". Example: steps 1 skips
							// the key, while steps 0, steps 2 or an id missing from the table all
							// lead to unlockAchievement.
							bool gameserviceKeyComplete = (achiveTable[gameserviceKey] != null && achiveTable[gameserviceKey].ToString().Equals("1"));
							
							if (gameserviceKeyComplete == false)
							{
								CCLog.Log("missionDialog / sync Google Game Service / " + gameserviceKey);
								NPA.NPAccount.Instance.unlockAchievement(gameserviceKey);
							}
						}
					}
				}
			}
			else 
			{
				CCLog.Log("missionDialog / fail LoadAchievementData / errorCode[" + errorCode + "] / [" + jsonStr + "]");
			}
		break;
		}
	}
	
	#endregion
	
}
