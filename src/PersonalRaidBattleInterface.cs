/*
 * Drives the on-screen HUD for a personal raid battle: the damage total, a percent or rank line,
 * the countdown label, and the auto-battle and double-speed toggles. Awake finds every child
 * widget by path and caches the shared battle manager. Start builds the team list and decides
 * whether the special-buff button appears. The battle manager is cast to PersonalRaidBattleManager
 * wherever boss HP or rank is needed, so this interface only works alongside that manager. The
 * time-limit methods override the base class and recolor the time label: gray when stopped, white
 * while counting, red near the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using Shared.eGamePlayType;
using Shared.Sound;
using Shared.eReferee;
using Shared.PVPData;
using Shared.BattleData;
using Shared.eResultCode;
using Shared.eValue;
using Shared.eTutorialData;
using Shared.GamePlayData;
using Shared.raid;
using Shared.eUnit;
using Shared.Battle;
using Shared.eCharProperty;

[Beebyte.Obfuscator.Skip]
public class PersonalRaidBattleInterface : BattleInterface {

    /// <summary>
    /// Filled only by getBossHpBar; setBossLabel does nothing until that method has found the bar.
    /// </summary>
    UISlider bossHpBar;
    UILabel nameLabel;

    private bool isCanUseAutoBattle = true;
    private bool isCanUseSpeed2 = true;
    private bool isAutoBattleOn, isSpeed2On;
    UISprite autoBattleOnBgLight;
    UILabel autoBattleOnLabel, autoBattleOffLabel;

    UISprite speed2OnBgLight;
    UILabel speed2OnLabel, speed2OffLabel;
    GameObject speed2ButtonObj;
    GameObject autoEffect;
    GameObject speed2Effect;

    UILabel damageLabel;
    UILabel percentlabel;

    private int boxCount;
    private int goldCount;

    private UILabel timeLabel;

    /// <summary>
    /// Container for the special-buff button; its AddPanel child holds the popup while it is open.
    /// </summary>
    private GameObject specialHeroBufObj;
    /// <summary>
    /// Team members whose stat model has a non-empty apo_buf1, rebuilt by refreshSpecialHeroBuf and
    /// handed to the popup.
    /// </summary>
    private BetterList<UnitCommonModel> spList;
    private BetterList<UnitCommonModel> myTeamList;

    /// <summary>
    /// All widget lookups use fixed child paths, so renaming a child in the prefab breaks this with
    /// a null reference. The time limit set here is replaced in Start by TIMELIMIT.
    /// </summary>
    private void Awake () {
        timeLabel = transform.FindChild("timeLabel").GetComponent<UILabel>();

        battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>( );
        dialogPanel = GameObject.Find("DialogPanel");
        
        Transform myTransform  = transform;
        Transform buttonPanel = myTransform.FindChild("ButtonPanel");
        Transform autoButton = buttonPanel.FindChild("AutoPlayButton");
        Transform speed2Button = buttonPanel.FindChild("speed2Button");
        Transform mainBgPanel = myTransform.FindChild("MainBG");
        Transform powerGagePanel = myTransform.FindChild("WaveGage").FindChild("Gage");

        damageLabel = myTransform.FindChild("DamagePanel").FindChild("LabelPael").FindChild("DamageLabel").GetComponent<UILabel>();
        percentlabel = myTransform.FindChild("DamagePanel/LabelPael/percentLabel").GetComponent<UILabel>();
        autoBattleOnBgLight = autoButton.FindChild("bglight").GetComponent<UISprite>();

        autoBattleOnLabel = autoButton.FindChild("labelon").GetComponent<UILabel>();
        autoBattleOffLabel = autoButton.FindChild("labeloff").GetComponent<UILabel>();
        autoEffect = autoButton.FindChild("SellectEffect").gameObject;

        speed2OnBgLight = speed2Button.FindChild("bglight").GetComponent<UISprite>();
        speed2OnLabel = speed2Button.FindChild("labelon").GetComponent<UILabel>();
        speed2OffLabel = speed2Button.FindChild("labeloff").GetComponent<UILabel>();
        speed2Effect = speed2Button.FindChild("SellectEffect").gameObject;
        speed2ButtonObj = speed2Button.gameObject;

        timeLimitSec = 180;
        limitTimeUse = true;

        timeLabel.color = Color.gray;

        specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
    }

    /// <summary>
    /// Toggles the special-buff popup: if AddPanel already has a child, the first child is
    /// destroyed; otherwise the popup prefab is added and given spList. A second click therefore
    /// closes what the first opened.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void OnClickSHBuf() {
        if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0) {
            Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
        } else {
            GameObject eventButtonObj = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
            eventButtonObj.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList);
        }
    }

    /// <summary>
    /// Builds a new spList from the given units and shows the button only when at least one unit
    /// qualifies.
    /// </summary>
    private void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list) {
        spList = new BetterList<UnitCommonModel>();
        for(int i = 0; i < list.size; i++) {
            // The lookup key is the unit id and grade joined as strings; a missing key gives a
            // null model and the apo_buf1 check then throws.
            string code = list[i].unitId + list[i].grade;
            UnitBaseStatModel unitModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[code];
            if(!string.IsNullOrEmpty(unitModel.apo_buf1)) {
                spList.Add(list[i]);
            }
        }
        if(spList.size > 0) {
            specialHeroBufObj.SetActive(true);
        } else {
            specialHeroBufObj.SetActive(false);
        }
    }

    public void setTimeLabel(float time) {
        timeLabel.text = ServerData.TimeText2(time);
    }

    /// <summary>
    /// Looks the bar up on each call and caches it in bossHpBar. It returns null, and leaves the
    /// cache unchanged, when the BossHpBar child is absent.
    /// </summary>
    public UISlider getBossHpBar() {
        if(transform.FindChild("BossHpBar") != null) {
            bossHpBar = transform.FindChild("BossHpBar").GetComponent<UISlider>();
            return bossHpBar;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Set while a new rank is being flashed, so updateTotalDamageLabel shows the rank text instead
    /// of the percent.
    /// </summary>
    public bool changerank;
    private int chkchangerank = 0;
    /// <summary>
    /// Blinks the percent label off, on, off, on (0.3, 0.5, 0.3 and 0.4 seconds, about 1.5 s in
    /// all). After one more frame it clears changerank, so the next update goes back to the percent
    /// text.
    /// </summary>
    IEnumerator blinkranktext()
    {
        yield return new WaitForSeconds(0.3f);
        percentlabel.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        percentlabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        percentlabel.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        percentlabel.gameObject.SetActive(true);
        yield return null;
        changerank = false;
    }
    private string rankstring;
    private bool startRankChk;
    /// <summary>
    /// Damage is clamped to the boss's max HP before display. Example: 12000 damage against 10000
    /// HP is stored back as 10000 and shown as "(100.0%)". With 2500 damage the percent is
    /// 2500/10000*100 = 25, shown as "(25.0%)".
    /// </summary>
    public  void updateTotalDamageLabel() {
        if(battleManager.MyBossDamageSum > 0) {
            if(!percentlabel.gameObject.activeSelf)
            {
                percentlabel.gameObject.SetActive(true);
            }
            if(((PersonalRaidBattleManager)battleManager).getMaxBossHp() < battleManager.MyBossDamageSum)
            {
                battleManager.MyBossDamageSum = ((PersonalRaidBattleManager)battleManager).getMaxBossHp();
            }            
            float damage = battleManager.MyBossDamageSum;
            float bossmaxhp = ((PersonalRaidBattleManager)battleManager).getMaxBossHp();
            float percent = damage / bossmaxhp;
            percent = percent * 100;
            int myrankd = ((PersonalRaidBattleManager)battleManager).getMyRankd();
            // Reacts only when the manager's rank differs from the last one seen, and not while a
            // flash is still running.
            if (myrankd != chkchangerank)
            {
                if (!changerank)
                {
                    chkchangerank = myrankd;
                    rankstring = LangFormatString.formatString(Lang.getString("CL00139"), new string[] { (0 + chkchangerank.ToString())});
                    // The first rank received only sets startRankChk, so it blinks the label
                    // without swapping in the rank text. Later changes set changerank and show the
                    // rank string until the blink ends.
                    if (!startRankChk)
                        startRankChk = true;
                    else
                        changerank = true;
                    StartCoroutine(blinkranktext());
                }
            }
            if (!changerank)
            {
                percentlabel.text = "(" + percent.ToString("N1") +"%)";
            }
            else
            { 
                percentlabel.text = rankstring;
            }
            
            damageLabel.text = ServerData.getNumberFormatComma(battleManager.MyBossDamageSum);
        } else {
            damageLabel.text = "0";
        }
        
    }

      /// <summary>
      /// Units whose id starts with "C3", or whose level is 0 or less, show the name without the
      /// "Lv." prefix. The prefab name also picks the sprite atlas and the sprite, with C0118 drawn
      /// as C0012.
      /// </summary>
      public void setBossLabel(int level, string name, string prefabName, string unitid) {
        if(bossHpBar != null) {
            if(level > 0 && !unitid.StartsWith("C3")) {
                bossHpBar.transform.FindChild("nameLabel").GetComponent<UILabel>().text = "Lv." + level + " " + name;
            } else {
                bossHpBar.transform.FindChild("nameLabel").GetComponent<UILabel>().text = name;
            }
            if(prefabName.Equals("C0118")) {
                prefabName = "C0012";
            }
            bossHpBar.transform.FindChild("bossSprite").GetComponent<UISprite>().atlas = ServerData.changeStringToAtlas(prefabName);
            bossHpBar.transform.FindChild("bossSprite").GetComponent<UISprite>().spriteName = prefabName;
        }
    }

    /// <summary>
    /// Runs after Awake, so battleManager is set and MyUnitList can be read to build the team list
    /// used for the special-buff check.
    /// </summary>
    private void Start () {
        preLoadComboLabel();

        bufAlertController = new BufAlertTextController(this.gameObject);

        timeLabel.color = Color.gray;

        // Replaces the 180 seconds set in Awake with the base class's limit, then draws the label
        // at once.
        timeLimitSec = TIMELIMIT;

        refreshTimeLimit();

        myTeamList = new BetterList <UnitCommonModel>( );
        for(int i = 0; i < battleManager.MyUnitList.size; i++) {
            myTeamList.Add(battleManager.MyUnitList[i].commonModel);
        }
        refreshSpecialHeroBuf(myTeamList);
    }

	/// <summary>
	/// While the limit counts down the label is white; stopDeltaTimeLimit turns it gray again.
	/// </summary>
	public override void startDeltaTimeLimit () {
        base.startDeltaTimeLimit();

		timeLabel.color = Color.white;
	}

	public override void stopDeltaTimeLimit () {
        base.stopDeltaTimeLimit();

		timeLabel.color = Color.gray;
	}

	/// <summary>
	/// Truncates the remaining seconds and stores them in previousRemainTimeLimit. The label is
	/// formatted as minutes:seconds with a zero-padded seconds part: 125 s gives 2 and 5, shown as
	/// "2:05".
	/// </summary>
	protected override void refreshTimeLimit () {
		int remainTimeLimit = (int)timeLimitSec;

		previousRemainTimeLimit = remainTimeLimit;

		int min = remainTimeLimit/60;
		int sec = remainTimeLimit%60;

		string txt = string.Empty;
		txt += min + ":";
		if(sec<10) {
			txt += "0" + sec;
		} else {
			txt += sec;
		}

		timeLabel.text = txt;
		// Below 11 seconds the label turns red. Nothing in this method sets it back to another
		// color.
		if ( timeLimitSec < 11.00f )
		{
				timeLabel.color = Color.red;
		}
	}

	public void setDisableAutoBattleButton () {
		isCanUseAutoBattle = false;
	}

	public void setDisableSpeed2Button () {
		isCanUseSpeed2 = false;
	}

    /// <summary>
    /// Only swaps the on and off visuals and records the state. Setting the manager's AutoBattle
    /// flag happens in autoBattleClicked.
    /// </summary>
    public override void setAutoBattleButton(bool isEnabled) {
        isAutoBattleOn = isEnabled;
        if(isEnabled) {
            autoBattleOffLabel.gameObject.SetActive(false);
            autoBattleOnLabel.gameObject.SetActive(true);
            autoBattleOnBgLight.gameObject.SetActive(true);
            autoEffect.SetActive(true);
    	} else {
            autoBattleOffLabel.gameObject.SetActive(true);
            autoBattleOnLabel.gameObject.SetActive(false);
            autoBattleOnBgLight.gameObject.SetActive(false);
            autoEffect.SetActive(false);
        }
    }

	public override void setSpeed2Button(bool isEnabled) {
        isSpeed2On = isEnabled;
        if(isEnabled) {
            speed2OffLabel.gameObject.SetActive(false);
            speed2OnLabel.gameObject.SetActive(true);
            speed2OnBgLight.gameObject.SetActive(true);
            speed2Effect.SetActive(true);
    	} else {
            speed2OffLabel.gameObject.SetActive(true);
            speed2OnLabel.gameObject.SetActive(false);
            speed2OnBgLight.gameObject.SetActive(false);
            speed2Effect.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the stored state, updates the visuals through setAutoBattleButton, then passes the new
    /// state to the battle manager's AutoBattle flag.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    protected override void autoBattleClicked() {
        isAutoBattleOn = !isAutoBattleOn;
        setAutoBattleButton(isAutoBattleOn);

        if(isAutoBattleOn) {
            battleManager.AutoBattle = true;
            autoEffect.SetActive(true);
        } else {
            battleManager.AutoBattle = false;
            autoEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Same toggle pattern as auto battle, applied to the manager's Speed2Battle flag and the speed
    /// button visuals.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    protected override void speed2Clicked() {
        isSpeed2On = !isSpeed2On;
        setSpeed2Button(isSpeed2On);
        if(isSpeed2On) {
            battleManager.Speed2Battle = true;
            speed2Effect.SetActive(true);
        } else {
            battleManager.Speed2Battle = false;
            speed2Effect.SetActive(false);
        }
    }

}
