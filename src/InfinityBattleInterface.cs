/*
 * Runs the battle HUD for the infinity and daily stage mode on top of BattleInterface. Awake
 * caches every widget by child path, and Start fills the counters and works out which team members
 * carry a special buff. The other methods are called by the battle manager or by button events to
 * update the HUD. The auto and double-speed buttons flip local flags, redraw themselves and push
 * the flag into battleManager unless a setDisable call has locked them. setStepTween and
 * stepTweenUpdateCallback share the start and target X fields to slide the wave marker, and
 * closeCallback clears the mode flags and loads the town scene.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class InfinityBattleInterface : BattleInterface {
    
	#region test panel
	/// <summary>
	/// Local copy of the auto-battle toggle; setAutoBattleButton writes it and autoBattleClicked
	/// inverts it before pushing it to battleManager.AutoBattle.
	/// </summary>
	private bool isAutoBattleOn = false;
	private bool isSpeed2On = false;
    private UISprite autoBattleOnBgLight = null;
	private UILabel autoBattleOnLabel = null;
	private UILabel autoBattleOffLabel = null;
    
    private UISprite speed2OnBgLight = null;
	private UILabel speed2OnLabel = null;
	private UILabel speed2OffLabel = null;
    private GameObject speed2ButtonObj = null;
	
	private GameObject autoEffect = null;
	private GameObject speed2Effect = null;
	
	/// <summary>
	/// Counts boxes dropped in this battle; dropBoxComplete increments it and Start writes its
	/// value into boxCountLabel.
	/// </summary>
	private int boxCount = 0;
	private int goldCount = 0;
	
	private UILabel boxCountLabel = null;
	private UILabel goldCountLabel = null;
    
	private UILabel stepLabel = null;
	private UILabel timeLabel = null;
	
	private UISprite boxImg = null;
    
	private UISprite stepFillImg = null;
    private UISprite stepPointImg1 = null;
	private UISprite stepPointImg2 = null;
	/// <summary>
	/// Moving marker on the wave gauge; its local x is read as the start of each step tween and
	/// drives the fill amount.
	/// </summary>
	private UISprite currentPointImg = null;
	
	private UILabel waveLabel = null;

    // daily indicate
    private Transform dailtStageIndicate;
    private UISlider gageBar;
    private GameObject clear1;
    private GameObject clear2;
    private GameObject clear3;
    private GameObject clear4;
    private GameObject clear5;
    private GameObject dailyStepEffect;
    private GameObject dailyHeroObj;

    // leader skill buf button
    private GameObject specialHeroBufObj;
    /// <summary>
    /// Team members whose base stat has a non-empty apo_buf1, rebuilt by refreshSpecialHeroBuf and
    /// handed to the buff popup.
    /// </summary>
    private BetterList<UnitCommonModel> spList;
    private BetterList<UnitCommonModel> myTeamList;

	#endregion
	
    
    /// <summary>
    /// Cleared only by setDisableAutoBattleButton; nothing here sets it back, so once it is false
    /// every auto click just shows a toast.
    /// </summary>
    private bool isCanUseAutoBattle = true;
	private bool isCanUseSpeed2 = true;

    /// <summary>
    /// Written by setStepTween and read on every tween update, so a new step tween restarts from
    /// wherever the marker currently sits.
    /// </summary>
    private float stepImgTargetX = 0;
    private float stepImgStartX = 0;

	/// <summary>
	/// Caches widgets by child name. FindChild returns null for a missing child, so renaming any of
	/// these children in the prefab makes the chained GetComponent or gameObject access throw here.
	/// Start and every other method rely on these references.
	/// </summary>
	void Awake()
	{
        // battleManager and dialogPanel are inherited fields, found by exact scene object name.
        battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();		
		dialogPanel = GameObject.Find("DialogPanel");

        Transform tr = this.transform;
        Transform buttonTransform = tr.FindChild("ButtonPanel");
        Transform labelPanelTransform = tr.FindChild("LabelPanel");
        Transform autoButtonTransform = buttonTransform.FindChild("AutoPlayButton");
        Transform speed2ButtonTransform = buttonTransform.FindChild("speed2Button");
        Transform mainBgTransform = tr.FindChild("MainBG");
        Transform waveGageTransform = tr.FindChild("WaveGage").FindChild("Gage");		
		
		// auto play button init
		autoBattleOnBgLight = autoButtonTransform.FindChild("bglight").GetComponent<UISprite>();
		autoBattleOnLabel = autoButtonTransform.FindChild("labelon").GetComponent<UILabel>();
		autoBattleOffLabel = autoButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
		autoEffect = autoButtonTransform.FindChild("SellectEffect").gameObject;
		
		// speed2 button init
		speed2OnBgLight = speed2ButtonTransform.FindChild("bglight").GetComponent<UISprite>();
		speed2OnLabel = speed2ButtonTransform.FindChild("labelon").GetComponent<UILabel>();
		speed2OffLabel = speed2ButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
		speed2Effect = speed2ButtonTransform.FindChild("SellectEffect").gameObject;
		
        // speed2 button obj init for leader skill
        speed2ButtonObj = speed2ButtonTransform.gameObject;

		boxCountLabel = labelPanelTransform.FindChild("boxvallabel").GetComponent<UILabel>();
		goldCountLabel = labelPanelTransform.FindChild("goldvallabel").GetComponent<UILabel>();
		timeLabel =  labelPanelTransform.FindChild("timelabel").GetComponent<UILabel>();
		
		boxImg = mainBgTransform.FindChild("boximg").GetComponent<UISprite>();		
		waveLabel = this.transform.FindChild("WaveLabel").GetComponent<UILabel>();	
		stepFillImg = waveGageTransform.FindChild("Foreground").GetComponent<UISprite>();
        stepPointImg1 = waveGageTransform.FindChild("step1").GetComponent<UISprite>();
		stepPointImg2 = waveGageTransform.FindChild("step2").GetComponent<UISprite>();
		currentPointImg = waveGageTransform.FindChild("tump").GetComponent<UISprite>();		

        dailtStageIndicate = this.transform.FindChild("dailyStageIndicate");
        clear1 = dailtStageIndicate.FindChild("Clear1").gameObject;
        clear2 = dailtStageIndicate.FindChild("Clear2").gameObject;
        clear3 = dailtStageIndicate.FindChild("Clear3").gameObject;
        clear4 = dailtStageIndicate.FindChild("Clear4").gameObject;
        clear5 = dailtStageIndicate.FindChild("Clear5").gameObject;
        dailyStepEffect = dailtStageIndicate.FindChild("dailyStepEffect").gameObject;
        dailyHeroObj = dailtStageIndicate.FindChild("MoveHero").gameObject;
        gageBar = dailtStageIndicate.FindChild("Gage").GetComponent<UISlider>();

		this.limitTimeUse = false;

        // A slash path reaches DisciplesButton under ButtonPanel in one lookup;
        // refreshSpecialHeroBuf later shows or hides it.
        specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
	}

    /// <summary>
    /// Toggles the buff popup. If AddPanel already holds a child, its first child is destroyed;
    /// otherwise the popup prefab is instantiated under AddPanel with spList. Destroy takes effect
    /// at the end of the frame, so childCount stays above zero until then.
    /// </summary>
    [SkipRename]
    private void OnClickSHBuf()
    {
        if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0)
        {
            Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
        }
        else
        {
            GameObject obj = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
            obj.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList, false);
        }
    }

    /// <summary>
    /// Replaces spList with a fresh list of the members whose stat has a non-empty apo_buf1. The
    /// stat is looked up by unitId concatenated with grade, so unitId "A" and grade 5 give key
    /// "A5". Every member is expected to have a stat entry under that key.
    /// </summary>
    private void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
    {
        spList = new BetterList<UnitCommonModel>();

        for(int index = 0; index < list.size; index++)
        {
            string unitGrade = list[index].unitId + list[index].grade;
            UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitGrade];
            if(!string.IsNullOrEmpty(stat.apo_buf1))
            {
                spList.Add(list[index]);
            }
        }

        // The buff button shows only when at least one member qualifies; an empty input list hides
        // it.
        if(spList.size > 0)
        {
            specialHeroBufObj.SetActive(true);
        }
        else
        {
            specialHeroBufObj.SetActive(false);
        }
    }

    /// <summary>
    /// Waves 1 to 3 set the cleared markers, the gauge value and the x of the step effect and hero.
    /// For wave 2, clear1 shows, the gauge is 0.66 and both sit at x -119.38. Any other wave,
    /// including 0 or 4, hides the whole indicator. clear3 to clear5 stay hidden in every branch.
    /// </summary>
    public void setIndicate(int wave )
    {
        this.dailtStageIndicate.gameObject.SetActive(true);

        if(wave ==1)
        {
            clear1.SetActive(false);
            clear2.SetActive(false);
            clear3.SetActive(false);
            clear4.SetActive(false);
            clear5.SetActive(false);
            this.gageBar.value = 0.33f;
            this.dailyStepEffect.transform.localPosition = new Vector3(-209, 0, -1);
            this.dailyHeroObj.transform.localPosition = new Vector3(-209, 91, -1);
        }
        else if(wave == 2)
        {
            clear1.SetActive(true);
            clear2.SetActive(false);
            clear3.SetActive(false);
            clear4.SetActive(false);
            clear5.SetActive(false);
            this.gageBar.value = 0.66f;
            this.dailyStepEffect.transform.localPosition = new Vector3(-119.38f, 0, -1);
            this.dailyHeroObj.transform.localPosition = new Vector3(-119.38f, 91, -1);
        }
        else if(wave == 3)
        {
            clear1.SetActive(true);
            clear2.SetActive(true);
            clear3.SetActive(false);
            clear4.SetActive(false);
            clear5.SetActive(false);
            this.gageBar.value = 1;
            this.dailyStepEffect.transform.localPosition = new Vector3(-30.7f, 0, -1);
            this.dailyHeroObj.transform.localPosition = new Vector3(-30.7f, 91, -1);
        }
        else
        {
            this.dailtStageIndicate.gameObject.SetActive(false);
        }
    }
		
	/// <summary>
	/// Clears the per-mode check flags, sets INFINITYLOAD and starts loading the town scene. When
	/// Tapjoy is on, it then logs a give-up event with the team size and the skill cancel count.
	/// </summary>
	[SkipRename]
	protected override void closeCallback ()
	{
        ServerData.RAIDCHECK = false;
        ServerData.PVPCHECK = false;
        ServerData.TOWERCHECK = false;
        ServerData.INFINITYCHECK = false;
        ServerData.GODJAILCHECK = false;
        ServerData.INFINITYLOAD = true;
        ServerData.SceneLoading(3.0f, "town", true);

        if(ServerData.isTapjoyOn)
        {
            string dayOfWek = ServerData.dayOfWeekLog;
            string tjResult = TapjoyUnityManager.getDailyStageParameter("giveup", 0, 0, battleManager.MyUnitList.size, battleManager.GetSkillCancelCount());
            
            TapjoyUnityManager.trackEvent("Scenario", "일일던전", dayOfWek, tjResult, 0);
        }
    }

    /// <summary>
    /// Called by iTween with value running from 0 to 1. It interpolates the marker x from start to
    /// target and sets the fill to x over 215. From start 71 to target 142 at value 0.5, x is 106.5
    /// and the fill about 0.495. The marker's y and z are reset to 0.
    /// </summary>
    [SkipRename]
    private void stepTweenUpdateCallback(float value)
    {
        float gapX = (float)(stepImgTargetX - stepImgStartX);
        
        float moveX = (float)(gapX * value ) + stepImgStartX;

        currentPointImg.transform.localPosition = new Vector3(moveX, 0, 0);

        float fillRate = (float)moveX / 215;
        
        stepFillImg.fillAmount = fillRate;
    }

    /// <summary>
    /// Each step is 71 units along the gauge, so step 3 targets x 213, a fill of about 0.99. iTween
    /// calls stepTweenUpdateCallback on this object by its name string, so renaming that method
    /// stops the marker from moving without any error. Steps 2 and 3 switch the step point sprites;
    /// other steps leave them unchanged.
    /// </summary>
    public void setStepTween(int step, float tweenTime)
    {
        CCLog.LogWarning("called " + step + "  " + tweenTime);

        stepImgTargetX = 71 * step;

        stepImgStartX = currentPointImg.transform.localPosition.x;

        CCLog.LogWarning("called "+ step + "  " + tweenTime + "  " + stepImgStartX + "  "  + stepImgTargetX);

        iTween.ValueTo(gameObject, iTween.Hash("from",0,"to",1, "time", tweenTime, "onupdatetarget", gameObject, "onupdate","stepTweenUpdateCallback"));
    

        if(step == 2)
        {
            this.stepPointImg1.spriteName = "Wave_2";
        }
        if(step == 3)
        {
            this.stepPointImg1.spriteName = "Wave_2";
            this.stepPointImg2.spriteName = "Wave_2";
            
        }
    }


	/// <summary>
	/// Needs Awake to have cached the widgets, and needs battleManager to have its unit list filled
	/// by this point, since the team list is copied from MyUnitList.
	/// </summary>
	void Start ()
	{
        preLoadComboLabel();
        bufAlertController = new BufAlertTextController(this.gameObject);		
		boxCountLabel.text = boxCount.ToString();
		goldCountLabel.text = goldCount.ToString();
		timeLabel.color = Color.gray;
		// Draws the starting time so the label is not empty before the first tick.
		refreshTimeLimit();

        myTeamList = new BetterList<UnitCommonModel>();
        for(int index = 0; index < battleManager.MyUnitList.size; index++)
        {
            myTeamList.Add(battleManager.MyUnitList[index].commonModel);
        }

        refreshSpecialHeroBuf(myTeamList);

	}
	
	/// <summary>
	/// Fills the wave number into the CL00600 string template.
	/// </summary>
	public void setWaveLabel(int wave)
	{
        waveLabel.text = LangFormatString.formatString(Lang.getString("CL00600"), new string[]{wave.ToString()});
	}
	
    public void showStageName(int step)
    {
        
    }
        
    public void deleteStageName()
    {
    }
    
	/// <summary>
	/// The time label is white while the limit counts down and gray while it is stopped, matching
	/// the gray set in Start.
	/// </summary>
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
	

	/// <summary>
	/// Rewrites the label only when the whole seconds change, truncating timeLimitSec. 75.9 seconds
	/// gives 75 and "1:15", and 65 gives "1:05" with zero padding. Below 11 seconds the label turns
	/// red, and it stays red until start or stop recolors it.
	/// </summary>
	protected override void refreshTimeLimit ()
	{
		int currentRemainSec = (int)timeLimitSec;
		
		if(currentRemainSec != previousRemainTimeLimit)
		{
		previousRemainTimeLimit = currentRemainSec;
		int minute = currentRemainSec/60;
		int second = currentRemainSec%60;
		string timeString = string.Empty;
		timeString = timeString + minute + ":";
		if(second < 10){
			timeString = timeString + "0" +  second;
		} else {
			timeString += second;
		}
		timeLabel.text = timeString;
		
			if(currentRemainSec < 11)
			{
				timeLabel.color = Color.red;
			}
			
		}

	}
	
	/// <summary>
	/// Counts a dropped box, updates its label and punches the box image scale for 2 seconds.
	/// </summary>
	public override void dropBoxComplete ()
	{
		boxCount++;
		boxCountLabel.text = boxCount.ToString();
		iTween.PunchScale(boxImg.gameObject , new Vector3(20,20,20), 2);
	}

    /// <summary>
    /// One-way lock; see isCanUseAutoBattle.
    /// </summary>
    public void setDisableAutoBattleButton()
    {
        isCanUseAutoBattle = false;
    }

    public void setDisableSpeed2Button()
    {
        isCanUseSpeed2 = false;
    }

	/// <summary>
	/// Only redraws the labels, light and effect and stores the flag; battleManager is not touched
	/// here.
	/// </summary>
	public override void setAutoBattleButton (bool isEnabled)
	{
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
	
	public override void setSpeed2Button (bool isEnabled)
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

	/// <summary>
	/// Inverts the toggle, redraws it and copies the new value into battleManager.AutoBattle. When
	/// the button is locked, a CL01328 toast shows and nothing changes.
	/// </summary>
	[SkipRename]
	protected override void autoBattleClicked ()
	{
        if(this.isCanUseAutoBattle)
        {
            isAutoBattleOn = !isAutoBattleOn; 
            setAutoBattleButton(isAutoBattleOn);
            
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
            ServerData.showToast(Lang.getString("CL01328"), false);
        }		
	}
	
	/// <summary>
	/// Same pattern as autoBattleClicked for battleManager.Speed2Battle, locked by
	/// setDisableSpeed2Button.
	/// </summary>
	[SkipRename]
	protected override void speed2Clicked ()
	{
        if(this.isCanUseSpeed2)
        {
            isSpeed2On = !isSpeed2On; 
            setSpeed2Button(isSpeed2On);
            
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
            ServerData.showToast(Lang.getString("CL01328"), false);
        }		
	}
	
}
