/*
 * Runs the battle HUD: it shows combo labels, buff alerts and drop boxes, keeps a battle timer and
 * handles pausing. Each Update picks a countdown or count-up timer from the loaded scene name, but
 * the timer only moves between startDeltaTimeLimit and stopDeltaTimeLimit. Update also maps the
 * Escape key to closing open dialogs, toggling chat, or opening or closing pause popups.
 * pauseButtonClicked sets Time.timeScale to 0 and spawns a dialog whose type depends on the
 * concrete subclass. That dialog calls cancelCallback or closeCallback back by name through
 * SendMessage, which restores battle speed and adds up the real time spent paused.
 */
using Beebyte.Obfuscator;
using System;
using System.Collections;
using UnityEngine;
using EVNEREN;

[Skip]
public class BattleInterface : MonoBehaviour
{
	/// <summary>
	/// Countdown length in seconds for the time-limited scenes listed in Update, and the value the
	/// countdown is reset to when it runs out.
	/// </summary>
	protected float TIMELIMIT = 180f;

	/// <summary>
	/// Update moves the timer only while this and isStartTimeLimit are both true.
	/// </summary>
	protected bool limitTimeUse = true;

	protected AbstractBattleManager battleManager;

	protected BufAlertTextController bufAlertController;

	protected ComboLabel currentComboLabel;

	protected GameObject dialogPanel;

	protected float beforeTimescale;

	/// <summary>
	/// Seconds remaining in countdown scenes, or seconds elapsed in the other scenes;
	/// getElapseTimeLimit truncates it to an int.
	/// </summary>
	protected float timeLimitSec;

	protected int previousRemainTimeLimit;

	protected bool isStartTimeLimit;

	protected string stagename;

	protected GameObject repeatButtonObj;

	/// <summary>
	/// Stops pauseButtonClicked from opening a second dialog; only the cancel callbacks clear it.
	/// </summary>
	private bool isPause;

	/// <summary>
	/// Null until the first Update, which caches the scene name and chooses the timer mode once.
	/// </summary>
	private string sceneName;

	private bool isLimite;

	/// <summary>
	/// Real seconds summed over all pauses; realtimeSinceStartup keeps counting while timeScale is
	/// 0.
	/// </summary>
	private float totalPauseTime;

	private float previousPauseTime;

	/// <summary>
	/// A preloaded label sits off-screen at x 2000, so the first showComboEffect has to move it
	/// into view once.
	/// </summary>
	private bool isComboLabelPositionInited;

	private GameObject pauseDlg;

	/// <summary>
	/// A game pause popup, separate from pauseDlg, that Escape toggles while a tutorial dialog is
	/// showing.
	/// </summary>
	private GameObject pauseDialog;

	public bool isBattlePaused
	{
		get
		{
			return this.isPause;
		}
	}

	private void Awake()
	{
		// If no "Battlemanager" object exists, GetComponent is called on null and throws; a
		// missing DialogPanel only disables pauseButtonClicked.
		this.battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
		this.dialogPanel = GameObject.Find("DialogPanel");
	}

	public AbstractBattleManager getBattlemanager()
	{
		return this.battleManager;
	}

	public void setStageName(string name)
	{
		this.stagename = name;
	}

	public bool isComboEnabled()
	{
		return !(this.currentComboLabel == null) && this.currentComboLabel.isComboEnabled();
	}

	public void showComboEffect(string str, string extra)
	{
		// Creates the label on demand when the delayed preload has not run yet.
		if (this.currentComboLabel == null)
		{
			GameObject gameObject = ResourceFactory.Load("prefabs/battleInterface/comboLabelPrefab") as GameObject;
			GameObject gameObject2 = NGUITools.AddChild(base.gameObject, gameObject);
			this.currentComboLabel = gameObject2.GetComponent<ComboLabel>();
			gameObject2.transform.localPosition = new Vector3(0f, 300f, 0f);
		}
		if (!this.isComboLabelPositionInited)
		{
			this.currentComboLabel.transform.localPosition = new Vector3(0f, 300f, 0f);
			this.isComboLabelPositionInited = true;
		}
		this.currentComboLabel.init(str, extra);
	}

	protected void preLoadComboLabel()
	{
		base.StartCoroutine(this.delayPreLoadComboLabel());
	}

	/// <summary>
	/// After 2 seconds of scaled time, creates the label off-screen at x 2000 unless
	/// showComboEffect already made one.
	/// </summary>
	private IEnumerator delayPreLoadComboLabel()
	{
		yield return new WaitForSeconds(2f);
		if (this.currentComboLabel == null)
		{
			GameObject prefab = ResourceFactory.Load("prefabs/battleInterface/comboLabelPrefab") as GameObject;
			GameObject obj = NGUITools.AddChild(base.gameObject, prefab);
			this.currentComboLabel = obj.GetComponent<ComboLabel>();
			obj.transform.localPosition = new Vector3(2000f, 300f, 0f);
		}
		yield break;
	}

	private void Start()
	{
		// Starts loading the prefab that delayDropBox instantiates later.
		ResourceFactory.preLoadAsync("prefabs/battle/dropboxPrefab");
		this.bufAlertController = new BufAlertTextController(base.gameObject);
		// Runs before the first Update has chosen a timer mode, so timeLimitSec is still 0 here.
		this.refreshTimeLimit();
	}

	protected virtual void initAutoBattleFromPrefs()
	{
	}

	protected virtual void initSpeed2BattleFromPrefs()
	{
	}

	public virtual void startDeltaTimeLimit()
	{
		this.isStartTimeLimit = true;
	}

	public virtual void stopDeltaTimeLimit()
	{
		this.isStartTimeLimit = false;
	}

	protected virtual void refreshTimeLimit()
	{
	}

	[SkipRename]
	protected virtual void chat()
	{
		this.battleManager.setMultiChat();
	}

	protected void timeLimitFinished()
	{
		// Passes false, while the give-up path in closeCallback passes true.
		this.battleManager.timeLimitFinishCallback(false);
		ServerData.showToast(Lang.getString("CL00571", false), false);
	}

	public int getElapseTimeLimit()
	{
		// In countdown scenes this is the remaining time: 180 - 12.7 = 167.3 returns 167.
		return (int)this.timeLimitSec;
	}

	public void showBufText(UnitManager caster, bool isLeft, string title, string desc, bool isPassive)
	{
		this.bufAlertController.addAlert(caster, isLeft, title, desc, isPassive);
	}

	public void cancelSkillDesc(UnitManager caster)
	{
		this.bufAlertController.showSkillCancelEffect(caster);
	}

	public void dropBox(int count, Vector3 origin)
	{
		base.StartCoroutine(this.delayDropBox(count, origin));
	}

	/// <summary>
	/// Spawns count boxes at origin, 0.2 s apart, each pointed back at this interface; a count of 0
	/// or less spawns none. WaitForSeconds uses scaled time, so a pause holds up the rest of the
	/// boxes.
	/// </summary>
	private IEnumerator delayDropBox(int count, Vector3 origin)
	{
		int i = 0;
		while (i < count)
		{
			GameObject obj = NGUITools.AddChild(base.gameObject, ResourceFactory.Load("prefabs/battle/dropboxPrefab") as GameObject);
			obj.transform.position = origin;
			obj.GetComponent<DropBoxManager>().setCompleteTarget(this);
			yield return new WaitForSeconds(0.2f);
			i++;
		}
		yield break;
	}

	public virtual void dropBoxComplete()
	{
	}

	public virtual void dropGold(int addGold)
	{
	}

	/// <summary>
	/// Resumes through the dialog component that pauseButtonClicked put on the dialog: the stage,
	/// god-jail or common one.
	/// </summary>
	[SkipRename]
	public void cancelPauseFromBattleManager()
	{
		// The pause dialog destroys itself on resume, and Unity's overloaded null check then
		// treats the destroyed object as null, so this does nothing.
		if (this.pauseDlg != null)
		{
			if (this is StageBattleInterface)
			{
				this.pauseDlg.GetComponent<BattlePauseDialogManager>().resumeClicked();
			}
			else if (this is GodJailBattleInterface)
			{
				this.pauseDlg.GetComponent<GodjailBattlePauseDialog>().resumeClicked();
			}
			else
			{
				this.pauseDlg.GetComponent<BattlePauseCommonDialog>().resumeClicked();
			}
		}
	}

	/// <summary>
	/// Reached by name through SendMessage from the dialogs' resumeClicked, and also from
	/// closeCallback and from Escape. Pausing at 100.0 s and resuming at 130.5 s adds 30.5.
	/// totalPauseTime never resets, so in guild war every resume after the 60 s total calls
	/// over1MinAfterPause again.
	/// </summary>
	[SkipRename]
	private void cancelCallback()
	{
		this.isPause = false;
		this.totalPauseTime += Time.realtimeSinceStartup - this.previousPauseTime;
		this.ResetTimeScale();
		if (this.battleManager is GuildWarBattleManager && this.totalPauseTime > 60f)
		{
			this.battleManager.over1MinAfterPause();
		}
	}

	[SkipRename]
	private void cancelCallbackForPerfectCancel()
	{
		// Unlike cancelCallback, this leaves the time scale and the pause total unchanged.
		this.isPause = false;
	}

	protected void ResetTimeScale()
	{
		// Resume restores speed through the battle manager; beforeTimescale is not read back.
		this.battleManager.initBattleSpeed();
	}

	[SkipRename]
	protected virtual void autoBattleClicked()
	{
	}

	[SkipRename]
	protected virtual void speed2Clicked()
	{
	}

	[SkipRename]
	protected virtual void repeatClicked()
	{
	}

	public virtual void setAutoBattleButton(bool isEnabled)
	{
	}

	public virtual void setSpeed2Button(bool isEnabled)
	{
	}

	public virtual void setRepeatButton(bool isEnabled)
	{
	}

	[SkipRename]
	public virtual void pauseButtonClicked()
	{
		// Ignored while already paused, when there is no dialog panel, or once the battle has
		// finished.
		if (!this.isPause && this.dialogPanel != null)
		{
			if (this.battleManager.getIsBattleFinished())
			{
				return;
			}
			this.beforeTimescale = Time.timeScale;
			Time.timeScale = 0f;
			this.isPause = true;
			// Setting timeScale to 0 freezes the deltaTime timer in Update, and this timestamp
			// lets cancelCallback measure the pause in real time.
			this.previousPauseTime = Time.realtimeSinceStartup;
			if (this is StageBattleInterface)
			{
				this.pauseDlg = NGUITools.AddChild(this.dialogPanel, ResourceFactory.Load("prefabs/battleInterface/battlepausePrefab") as GameObject);
				this.pauseDlg.GetComponent<BattlePauseDialogManager>().init(base.gameObject, this.stagename, this.battleManager.narrationString, this.battleManager.starConditionModel);
			}
			else if (this is GodJailBattleInterface)
			{
				this.pauseDlg = NGUITools.AddChild(this.dialogPanel, ResourceFactory.Load("prefabs/GodjailDialog/godjailbattlepausePrefab") as GameObject);
				this.pauseDlg.GetComponent<GodjailBattlePauseDialog>().init(base.gameObject);
			}
			else
			{
				this.pauseDlg = NGUITools.AddChild(this.dialogPanel, ResourceFactory.Load("prefabs/battleInterface/battlepauseCommonPrefab") as GameObject);
				this.pauseDlg.GetComponent<BattlePauseCommonDialog>().init(base.gameObject);
			}
		}
	}

	[SkipRename]
	protected void confirmCancel()
	{
		// Restores speed but leaves isPause and the pause total as they are.
		this.ResetTimeScale();
	}

	[SkipRename]
	protected virtual void closeCallback()
	{
		// The value is captured first so the analytics event below reports it.
		int elapseTimeLimit = this.getElapseTimeLimit();
		this.cancelCallback();
		this.battleManager.timeLimitFinishCallback(true);
		if (ServerData.isTapjoyOn && this is StageBattleInterface)
		{
			int currentStageNum = ServerData.currentStageNum;
			// Splits the stage number, so 1205 gives the parts 12 and 5.
			string eventID = "던전" + currentStageNum / 100 + "-" + currentStageNum % 100;
			string parameter = TapjoyUnityManager.getDungeonParameter("giveup", 0L, this.battleManager.MyUnitList.size, elapseTimeLimit, 0, this.battleManager.GetSkillCancelCount(), null);
			TapjoyUnityManager.trackEvent("Scenario", "던전", eventID, parameter, 0L);
		}
	}

	private void Update()
	{
		// Hides the repeat button on every frame after the battle finishes.
		if (this.repeatButtonObj != null && this.battleManager.getIsBattleFinished())
		{
			this.repeatButtonObj.SetActive(false);
		}
		if (this.sceneName == null)
		{
			this.sceneName = Application.loadedLevelName;
			// Counts down from TIMELIMIT in these seven scenes and counts up from 0 in all others.
			if (this.sceneName.CompareTo("towerbattle") == 0 || this.sceneName.CompareTo("personalraid") == 0 || this.sceneName.CompareTo("pvp") == 0 || this.sceneName.CompareTo("relaypvp") == 0 || this.sceneName.CompareTo("guildwarbattle") == 0 || this.sceneName.CompareTo("godjailbattle") == 0 || this.sceneName.CompareTo("specialdungeon") == 0)
			{
				this.isLimite = true;
				this.timeLimitSec = this.TIMELIMIT;
			}
			else
			{
				this.isLimite = false;
				this.timeLimitSec = 0f;
			}
		}
		if (this.isStartTimeLimit && this.limitTimeUse && this.isLimite)
		{
			this.timeLimitSec -= Time.deltaTime;
			this.refreshTimeLimit();
			// With 0.3 s left and a 0.5 s frame, the timer reaches -0.2 and is drawn once at that
			// value. It is then reset to 180, stopped, and the timeout is reported.
			if (this.timeLimitSec < 0f)
			{
				this.timeLimitSec = this.TIMELIMIT;
				this.stopDeltaTimeLimit();
				this.timeLimitFinished();
			}
		}
		else if (this.isStartTimeLimit && this.limitTimeUse && !this.isLimite)
		{
			this.timeLimitSec += Time.deltaTime;
			this.refreshTimeLimit();
		}
		// Tutorial battles ignore Escape.
		if (Input.GetKeyDown(KeyCode.Escape) && !(this.battleManager is TutorialBattleManager))
		{
			if (!ServerData.isTutorialDialog && !this.battleManager.getIsBattleFinished())
			{
				// When any dialog is open, Escape resumes a pause (or only restores speed), then
				// passes PopUp and the dialog panel to ServerData.deleteItem.
				if (this.dialogPanel.transform.childCount > 0)
				{
					if (this.isPause)
					{
						this.cancelCallback();
					}
					else
					{
						this.ResetTimeScale();
					}
					GameObject gameObject = GameObject.Find("PopUp");
					if (gameObject != null)
					{
						ServerData.deleteItem(gameObject);
					}
					ServerData.deleteItem(this.dialogPanel);
				}
				else if (ServerData.ischat)
				{
					GameObject.Find("ChatPanel").GetComponent<Chat>().changeClicked();
				}
				else
				{
					this.pauseButtonClicked();
				}
			}
			else if (ServerData.isTutorialDialog && this.pauseDlg == null)
			{
				if (this.battleManager is BattleManager)
				{
					BattleManager battleManager = (BattleManager)this.battleManager;
					if (battleManager.getIsChatDlgOpened())
					{
						battleManager.multichatClose();
					}
					else if (this.pauseDialog != null)
					{
						this.pauseDialog.GetComponent<GamePauseManager>().close();
					}
					else
					{
						this.pauseDialog = (NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.LoadFromResource("gamePauseDialog") as GameObject) as GameObject);
					}
				}
				else if (this.pauseDialog != null)
				{
					this.pauseDialog.GetComponent<GamePauseManager>().close();
				}
				else
				{
					this.pauseDialog = (NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.LoadFromResource("gamePauseDialog") as GameObject) as GameObject);
				}
			}
			else
			{
				// Reached after the battle finishes, or during a tutorial dialog once a pause
				// dialog exists.
				this.cancelPauseFromBattleManager();
			}
		}
	}

	public void addLimitTime(float val)
	{
		// A positive value adds remaining seconds in countdown scenes and elapsed seconds
		// elsewhere.
		this.timeLimitSec += val;
		CCLog.Log(string.Concat(new string[]
		{
			"BattleInterface / addLimitTime / timeLimitSec[",
			this.timeLimitSec.ToString(),
			"] / val[",
			val.ToString(),
			"]"
		}));
	}
}
