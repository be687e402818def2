/*
 * Battle HUD for tower-floor battles, built on BattleInterface. Awake looks up the battle manager
 * and every label, sprite and button by fixed names and child paths, so renaming any of them
 * breaks it. The HUD shows box and gold counts, a countdown timer, a wave-step gauge moved by an
 * iTween value tween, and a floor-name banner. Each minimap update also rebuilds the team list and
 * shows the special-hero buff button only when some team member has an apo_buf1 stat. The
 * auto-battle and double-speed buttons toggle flags on the battle manager, and once disabled they
 * show a toast instead.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class TowerBattleInterface : BattleInterface
{
	
	/// <summary>
	/// Current toggle states mirrored by the button visuals; flipped by the click handlers.
	/// </summary>
	private bool isAutoBattleOn;
	private bool isSpeed2On;
	
	private UISprite autoBattleOnBgLight;
	private UILabel autoBattleOnLabel;
	private UILabel autoBattleOffLabel;
	
	private UISprite speed2OnBgLight;
	private UILabel speed2OnLabel;
	private UILabel speed2OffLabel;
	
	private GameObject speed2ButtonObj;
	
	private GameObject autoEffect;
	private GameObject speed2Effect;
	
	/// <summary>
	/// boxCount rises with dropBoxComplete; in this code goldCount is only shown once, in Start.
	/// </summary>
	private int boxCount;
	private int goldCount;
	
	private UILabel boxCountLabel;
	private UILabel goldCountLabel;
	private UILabel stepLabel;
	private UILabel timeLabel;
	
	private UISprite boxImg;
	private UISprite stepFillImg;
	private UISprite stepPointImg1;
	private UISprite stepPointImg2;
	
	private UISprite currentPointImg;
	
	private StageMinimapManager minimapManager;
	
	// 토템 버프 관련 변수
	private GameObject specialHeroBufObj;
	
	/// <summary>
	/// Team members whose stat entry has apo_buf1; rebuilt on each minimap update and passed to the
	/// buff popup.
	/// </summary>
	private BetterList<UnitCommonModel> spList;
	private BetterList<UnitCommonModel> myTeamList;

	/// <summary>
	/// Cleared by the setDisable methods; when false, clicks show a toast instead of toggling.
	/// </summary>
	private bool isCanUseAutoBattle = true;
	private bool isCanUseSpeed2 = true;

	private void Awake()
	{
		battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
		dialogPanel = GameObject.Find("DialogPanel");
		
		Transform myTransform = transform;
		
		Transform buttonPanelTransform = myTransform.FindChild("ButtonPanel");
		Transform labelPanelTransform = myTransform.FindChild("LabelPanel");
		
		Transform autoButtonTransform = buttonPanelTransform.FindChild("AutoPlayButton");
		Transform speed2ButtonTransform = buttonPanelTransform.FindChild("speed2Button");
		
		Transform mainBgTransform = myTransform.FindChild("MainBG");
		
		Transform gageTransform = myTransform.FindChild("WaveGage").FindChild("Gage");
		
		autoBattleOnBgLight = autoButtonTransform.FindChild("bglight").GetComponent<UISprite>();
		autoBattleOnLabel = autoButtonTransform.FindChild("labelon").GetComponent<UILabel>();
		autoBattleOffLabel = autoButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
		autoEffect = autoButtonTransform.FindChild("SellectEffect").gameObject;
		
		speed2OnBgLight = speed2ButtonTransform.FindChild("bglight").GetComponent<UISprite>();
		speed2OnLabel = speed2ButtonTransform.FindChild("labelon").GetComponent<UILabel>();
		speed2OffLabel = speed2ButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
		speed2Effect = speed2ButtonTransform.FindChild("SellectEffect").gameObject;
		speed2ButtonObj = speed2ButtonTransform.gameObject;
		
		boxCountLabel = labelPanelTransform.FindChild("boxvallabel").GetComponent<UILabel>();
		goldCountLabel = labelPanelTransform.FindChild("goldvallabel").GetComponent<UILabel>();
		timeLabel = labelPanelTransform.FindChild("timelabel").GetComponent<UILabel>();
		
		boxImg = mainBgTransform.FindChild("boximg").GetComponent<UISprite>();
		
		stepFillImg = gageTransform.FindChild("Foreground").GetComponent<UISprite>();
		stepPointImg1 = gageTransform.FindChild("step1").GetComponent<UISprite>();
		stepPointImg2 = gageTransform.FindChild("step2").GetComponent<UISprite>();
		currentPointImg = gageTransform.FindChild("tump").GetComponent<UISprite>();
		
		minimapManager = myTransform.FindChild("StageMiniMap").GetComponent<StageMinimapManager>();
		specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
	}
	
	[SkipRename]
	private void OnClickSHBuf()
	{
		// Works as a toggle: an existing popup under AddPanel is destroyed, and otherwise a new
		// one is built from spList.
		if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0)
		{
			Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
		}
		else
		{
			GameObject emptyResPopup = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
			emptyResPopup.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList, false);
		}
	}

	void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
	{
		spList = new BetterList<UnitCommonModel>();
		for(int i=0;i< list.size;i++)
		{
			// The stat table is keyed by unitId followed by grade as one string.
			string key = list[i].unitId + list[i].grade;
			UnitBaseStatModel statModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key];
			if(!string.IsNullOrEmpty(statModel.apo_buf1))
			{
				spList.Add(list[i]);
			}
		}
		
		// The button is visible only while at least one member qualifies.
		if(spList.size > 0)
		{
			specialHeroBufObj.SetActive(true);
		}
		else
		{
			specialHeroBufObj.SetActive(false);
		}

	}

	public void updateMinimap(BetterList<UnitManager> mineList, BetterList<UnitManager> enemyList, BetterList<UnitManager> waitingEnemyList, float containerX, float orthSize)
	{
		minimapManager.updateUnits(mineList, enemyList, waitingEnemyList, containerX, orthSize);
		
		// Rebuilt from the live units on every call, so the buff list tracks units joining or
		// dying.
		myTeamList = new BetterList<UnitCommonModel>();
		for(int i = 0; i < mineList.size; i++)
		{
			myTeamList.Add(mineList[i].commonModel);
		}

		refreshSpecialHeroBuf(myTeamList); // 토템 버프적용할 유닛 리스트와 아이콘 업데이트
	}
	
	private float stepImgTargetX;
	private float stepImgStartX;
	
	private void stepTweenUpdateCallback(float value)
	{
		// value runs 0 to 1 over the tween. Example: from 71 to 142, value 0.5 gives x 106.5 and
		// fill about 0.5.
		float distanceX = stepImgTargetX - stepImgStartX;
		float currentX = distanceX * value + stepImgStartX;
		currentPointImg.transform.localPosition = new Vector3(currentX, 0f, 0f);
		
		// The gauge is treated as 215 units wide, so the pointer's x sets the fill fraction.
		float amount = currentX / 215;
		stepFillImg.fillAmount = amount;
	}
	
	public void setStepTween(int step, float tweenTime)
	{
		CCLog.LogWarning("called " + step + "  " + tweenTime);
		// Each step is 71 units: step 3 gives 213, almost a full gauge of 215. The tween starts
		// from the pointer's current x, so successive calls continue from where the last one
		// stopped.
		stepImgTargetX = 71 * step;
		stepImgStartX = currentPointImg.transform.localPosition.x;
		CCLog.LogWarning("called " + step + "  " + tweenTime + "  " + stepImgStartX + "  " + stepImgTargetX);
		// iTween finds the callback by its name string, so stepTweenUpdateCallback must keep that
		// name.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", 0,
			"to", 1,
			"time", tweenTime,
			"onupdatetarget", gameObject,
			"onupdate", "stepTweenUpdateCallback"
		));
		
		// Steps 2 and 3 swap the point sprites; other steps leave them as they are.
		if(step == 2)
		{
			stepPointImg1.spriteName = "Wave_2";
		}
		else if(step == 3)
		{
			stepPointImg1.spriteName = "Wave_2";
			stepPointImg2.spriteName = "Wave_2";
		}
	}
	
	private void Start()
	{
		preLoadComboLabel();
		
		bufAlertController = new BufAlertTextController(gameObject);

		boxCountLabel.text = boxCount.ToString();
		goldCountLabel.text = goldCount.ToString();
		// The timer stays gray until startDeltaTimeLimit turns it white.
		timeLabel.color = Color.gray;

		timeLimitSec = TIMELIMIT;
		refreshTimeLimit();
	}
	
	public void showStageName()
	{
		// Fills the localized format with the current challenge floor number.
		string ret = LangFormatString.formatString(Lang.getString("CL00579", false), new string[]{ ServerData.challengeNowFloor.ToString() });
		GameObject bossText = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/battleInterface/stagestarteffectPrefab") as GameObject);
		bossText.transform.localPosition = new Vector3(0f, 16f, -1f);
		
		UILabel[] bossTextLabel = bossText.GetComponentsInChildren<UILabel>();
		// Every label in the banner gets the same text.
		for(int j=0; j < bossTextLabel.Length; j++)
		{
			bossTextLabel[j].text = ret;

		}
	}

	public override void startDeltaTimeLimit()
	{
		base.startDeltaTimeLimit();

		timeLabel.color = Color.white;
	}
	
	public override void stopDeltaTimeLimit()
	{
		base.stopDeltaTimeLimit();

		timeLabel.color = Color.gray;
	}

	protected override void refreshTimeLimit()
	{
		// Truncates to whole seconds and formats as m:ss. Example: 125.7 s gives 2 minutes and 5
		// seconds, shown as 2:05.
		int u = (int)(timeLimitSec);
		previousRemainTimeLimit = u;

		int u_m = u/60;
		int u_s = u%60;

		string u_h_str = string.Empty;

		u_h_str += u_m + ":";

		if(u_s<10)
		{
			u_h_str += "0" + u_s;
		}
		else
		{
			u_h_str += u_s;
		}

		// Red is set only here, for under 11 seconds; startDeltaTimeLimit or stopDeltaTimeLimit
		// later replace it with white or gray.
		if(timeLimitSec < 11)
		{
			timeLabel.color = Color.red;
		}

		timeLabel.text = u_h_str;
	}
	
	public override void dropBoxComplete()
	{
		boxCount++;
		
		boxCountLabel.text = boxCount.ToString();
		// Gives the box icon a 2-second punch as feedback for the new box.
		iTween.PunchScale(boxImg.gameObject, new Vector3(20, 20, 20), 2);
	}

	public void setDisableAutoBattleButton()
	{
		// Only the flag changes; the button stays visible, and clicks then show the toast.
		isCanUseAutoBattle = false;
	}
	
	public void setDisableSpeed2Button()
	{
		isCanUseSpeed2 = false;
		// Unlike auto battle, the speed button is hidden as well.
		speed2ButtonObj.SetActive(false);
	}

	public override void setAutoBattleButton(bool isEnabled)
	{
		// Updates the flag and visuals only; the battle manager flag is set by autoBattleClicked.
		isAutoBattleOn = isEnabled;
		
		if(isEnabled)
		{
			autoBattleOffLabel.gameObject.SetActive(false);
			autoBattleOnLabel.gameObject.SetActive(true);
			autoBattleOnBgLight.gameObject.SetActive(true);
			autoEffect.SetActive(true);
		}
		else
		{
			autoBattleOffLabel.gameObject.SetActive(true);
			autoBattleOnLabel.gameObject.SetActive(false);
			autoBattleOnBgLight.gameObject.SetActive(false);
			autoEffect.SetActive(false);
		}
	}

	public override void setSpeed2Button(bool isEnabled)
	{
		isSpeed2On = isEnabled;
		
		if(isEnabled)
		{
			speed2OffLabel.gameObject.SetActive(false);
			speed2OnLabel.gameObject.SetActive(true);
			speed2OnBgLight.gameObject.SetActive(true);
			speed2Effect.SetActive(true);
		}
		else
		{
			speed2OffLabel.gameObject.SetActive(true);
			speed2OnLabel.gameObject.SetActive(false);
			speed2OnBgLight.gameObject.SetActive(false);
			speed2Effect.SetActive(false);
		}
	}
	
	[SkipRename]
	protected override void autoBattleClicked()
	{
		if(isCanUseAutoBattle)
		{
			isAutoBattleOn = !isAutoBattleOn;
			setAutoBattleButton(isAutoBattleOn);
			
			// Passes the new state on to the battle manager so the setting takes effect.
			if(isAutoBattleOn)
			{
				battleManager.AutoBattle = true;
				autoEffect.SetActive(true);
			}
			else
			{
				battleManager.AutoBattle = false;
				autoEffect.SetActive(false);
			}
		}
		else
		{
			// Shown whenever auto battle has been disabled for this battle.
			ServerData.showToast(Lang.getString("CL01328", false), false);
		}
	}
	
	[SkipRename]
	protected override void speed2Clicked()
	{
		if(isCanUseSpeed2)
		{
			isSpeed2On = !isSpeed2On;
			setSpeed2Button(isSpeed2On);
			
			// Passes the new state on to the battle manager so the speed change takes effect.
			if(isSpeed2On)
			{
				battleManager.Speed2Battle = true;
				speed2Effect.SetActive(true);
			}
			else
			{
				battleManager.Speed2Battle = false;
				speed2Effect.SetActive(false);
			}
		}
		else
		{
			// Same toast as auto battle, shown once double speed has been disabled.
			ServerData.showToast(Lang.getString("CL01328", false), false);
		}
	}

}
