/*
 * Drives the stage battle HUD: Awake caches the auto, double-speed and repeat toggle buttons, the
 * box and gold counters, the countdown label and the minimap by fixed child names, and the rest
 * keeps them in step with the battle manager. An accepted button click flips a local flag, redraws
 * the button through the matching set*Button method and writes the same flag to battleManager,
 * while set*Button alone only redraws. Drop callbacks raise the running box and gold totals. Start
 * arms a one-shot flag so the first updateMinimap call builds the special-hero buff list from the
 * allied units it receives.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

[global::Beebyte.Obfuscator.Skip]
public class StageBattleInterface : BattleInterface
{
	/// <summary>
	/// Local mirrors of the three toggle states; click handlers invert them and copy the result to
	/// battleManager, while the set*Button methods only store them and redraw.
	/// </summary>
	bool isAutoBattleOn = false;
	bool isSpeed2On = false;
	bool isRepeatOn = false;

    UISprite autoBattleOnBgLight;
    UILabel autoBattleOnLabel;
    UILabel autoBattleOffLabel;

    UISprite speed2OnBgLight;
    UILabel speed2OnLabel;
    UILabel speed2OffLabel;
    GameObject speed2ButtonObj;

    UISprite repeatOnBgLight;
    UILabel repeatOnLabel;
    UILabel repeatOffLabel;

    /// <summary>
    /// Running totals for the current stage, shown by boxCountLabel and goldLabel; boxCount also
    /// serves as the index into the reserved drop item array in dropBoxComplete.
    /// </summary>
    int boxCount = 0;
    int goldVal = 0;

    UILabel boxCountLabel;
    UILabel goldLabel;

    UILabel stepLabel;
    UILabel timeLabel;

    UISprite boxImg;

    StageMinimapManager minimapManager;

    GameObject autoEffect;
    GameObject speed2Effect;
    GameObject repeatEffect;

    GameObject guildButtonObj;
    GameObject specialHeroBufObj;

    /// <summary>
    /// spList holds the allied units whose base stat model has a non-empty apo_buf1 and feeds the
    /// buff popup; myTeamList is the allied roster taken on the first minimap update.
    /// </summary>
    BetterList<UnitCommonModel> spList;
    BetterList<UnitCommonModel> myTeamList;

    float stepImgTargetX;
    float stepImgStartX;

    /// <summary>
    /// Set in Start and cleared by the first updateMinimap call, so the buff list is built once,
    /// from the units present on that call.
    /// </summary>
    bool isFirstBuf = false;

    GameObject itemAlert;

    /// <summary>
    /// Cleared by the setDisable* methods; a disabled auto button stays visible and answers clicks
    /// with a toast, while disabled speed and repeat buttons are hidden.
    /// </summary>
    bool isCanUseAutoBattle = true;
    bool isCanUseSpeed2 = true;
    bool isCanUseRepeat = true;

    /// <summary>
    /// Each FindChild chain below expects these exact child names; a missing node yields null and
    /// the following GetComponent or gameObject access throws.
    /// </summary>
    void Awake()
    {
        battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
        dialogPanel = transform.parent.FindChild("DialogPanel").gameObject;

        Transform mainTransform = transform;

        Transform buttonPanelTransform = mainTransform.FindChild("ButtonPanel");
        Transform labelPanelTransform = mainTransform.FindChild("LabelPanel");

        Transform autoButtonTransform = buttonPanelTransform.FindChild("AutoPlayButton");
        Transform speed2ButtonTransform = buttonPanelTransform.FindChild("speed2Button");
        Transform repeatButtonTransform = buttonPanelTransform.FindChild("RepeatButton");

        Transform stepImgTransform = mainTransform.FindChild("MainBG");

        autoBattleOnBgLight = autoButtonTransform.FindChild("bglight").GetComponent<UISprite>();
        autoBattleOnLabel = autoButtonTransform.FindChild("labelon").GetComponent<UILabel>();
        autoBattleOffLabel = autoButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
        autoEffect = autoButtonTransform.FindChild("SellectEffect").gameObject;

        speed2OnBgLight = speed2ButtonTransform.FindChild("bglight").GetComponent<UISprite>();
        speed2OnLabel = speed2ButtonTransform.FindChild("labelon").GetComponent<UILabel>();
        speed2OffLabel = speed2ButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
        speed2Effect = speed2ButtonTransform.FindChild("SellectEffect").gameObject;

        speed2ButtonObj = speed2ButtonTransform.gameObject;

        repeatOnBgLight = repeatButtonTransform.FindChild("bglight").GetComponent<UISprite>();
        repeatOnLabel = repeatButtonTransform.FindChild("labelon").GetComponent<UILabel>();
        repeatOffLabel = repeatButtonTransform.FindChild("labeloff").GetComponent<UILabel>();
        repeatEffect = repeatButtonTransform.FindChild("SellectEffect").gameObject;

        repeatButtonObj = repeatButtonTransform.gameObject;

        boxCountLabel = labelPanelTransform.FindChild("boxvallabel").GetComponent<UILabel>();
        goldLabel = labelPanelTransform.FindChild("goldlabel").GetComponent<UILabel>();

        timeLabel = labelPanelTransform.FindChild("timelabel").GetComponent<UILabel>();

        boxImg = stepImgTransform.FindChild("boximg").GetComponent<UISprite>();

        minimapManager = mainTransform.FindChild("StageMiniMap").GetComponent<StageMinimapManager>();

        // The guild button is optional: when present it is shown only if the server host starts
        // with one fixed prefix and hidden otherwise; guildButtonObj stays null when the node is
        // absent.
        if (mainTransform.FindChild("GuildButton") != null)
        {
            guildButtonObj = mainTransform.FindChild("GuildButton").gameObject;
            if (HttpUrlFactory.HOST.StartsWith("http://devhost.example"))
            {
				guildButtonObj.SetActive(true);
            }
            else
            {
				guildButtonObj.SetActive(false);
            }
        }

        specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
    }

	[global::Beebyte.Obfuscator.SkipRename()]
    void OnClickSHBuf()
    {
        // Works as a toggle: an existing popup under AddPanel is destroyed, otherwise a new one is
        // created there and filled from spList.
        if (specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0)
        {
            Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
        }
        else
        {
            GameObject popup = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
            popup.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList, false);
        }
    }

    void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
    {
        spList = new BetterList<UnitCommonModel>();
        for (int i = 0; i < list.size; i++)
        {
            // The lookup key is the unit id with the grade appended as text; the hash entry must
            // exist, because apo_buf1 is read from it directly.
            string key = list[i].unitId+list[i].grade;
            UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;

            if (!string.IsNullOrEmpty(model.apo_buf1))
            {
                spList.Add(list[i]);
            }
        }

        // The buff button is shown only when at least one allied unit qualified, e.g. a team of
        // five with no apo_buf1 values hides it.
        if (spList.size > 0)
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
        // The minimap is refreshed on every call; the buff setup below runs only on the first call
        // after Start.
        minimapManager.updateUnits(mineList, enemyList, waitingEnemyList, containerX, orthSize);

        if (isFirstBuf)
        {
            myTeamList = new BetterList<UnitCommonModel>();

            for (int i = 0; i < mineList.size; i++)
            {
                myTeamList.Add(mineList[i].commonModel);
            }

            refreshSpecialHeroBuf(myTeamList);

            isFirstBuf = false;
        }
    }

    public void setStepTween(int step, float tweenTime)
    {
    }

    void Start()
    {
        preLoadComboLabel();
        bufAlertController = new BufAlertTextController(this.gameObject);

        // Both counters start at zero, and the time label stays gray until startDeltaTimeLimit
        // turns it white.
        boxCountLabel.text = boxCount.ToString();
        goldLabel.text = goldVal.ToString();

        timeLabel.color = Color.gray;

        refreshTimeLimit();

        isFirstBuf = true;
    }

    /// <summary>
    /// White marks a running countdown and gray a stopped one; both overrides call the base method
    /// first.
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

    protected override void refreshTimeLimit()
    {
        // Truncates timeLimitSec to whole seconds, records that in previousRemainTimeLimit and
        // formats minutes with zero-padded seconds, e.g. 125.7 gives 2 and 5, shown as "2:05", and
        // 600 gives "10:00".
        int newTimeLimit = (int)timeLimitSec;
        previousRemainTimeLimit = newTimeLimit;
        int min = newTimeLimit / 60;
        int sec = newTimeLimit % 60;

        string text = string.Empty;
        text += min + ":";

        if (sec < 10)
        {
            text += "0" + sec;
        }
        else
        {
            text += sec;
        }

        timeLabel.text = text;

    }

    public override void dropBoxComplete()
    {
        // The box count before incrementing indexes the reserved item ids, so the first box shows
        // item 0 and the second item 1; boxes beyond the array length still count but show no
        // alert.
        JArray dropItemArray = battleManager.getReserveItemIdArray();

        if (dropItemArray != null && dropItemArray.Count > boxCount)
        {
            string itemId = dropItemArray[boxCount].ToString();
            
            // Only one gain alert exists at a time; a new drop destroys the previous one before
            // spawning its own.
            if (itemAlert != null)
            {
                Destroy(itemAlert);
            }
            
            itemAlert = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/battleinterface/gainItemAlertPrefab") as GameObject);
            // Ids starting with "A" pass battleManager.dropAccName to the alert; any other id
            // passes null.
            if (itemId.StartsWith("A"))
            {
                itemAlert.GetComponent<GainItemAlert>().init(itemId, battleManager.dropAccName);
            }
            else
            {
                itemAlert.GetComponent<GainItemAlert>().init(itemId, null);
            }
        }
        boxCount++;
        boxCountLabel.text = boxCount.ToString();

        // Every drop gives the box icon a punch-scale of 1.5 on each axis over 2 seconds.
        iTween.PunchScale(boxImg.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 2f);
    }

    public override void dropGold(int addGold)
    {
        // Each gold drop spawns a pooled light effect at a fixed local position and adds to the
        // running total, e.g. drops of 100 and 250 show 350.
        GameObject goldLightObj = CommonPool.AddChild(gameObject, "prefabs/battleInterface/goldlightPrefab");
        goldLightObj.transform.localPosition = new Vector3(-425f, 315f, -10f);
        goldVal += addGold;
        goldLabel.text = goldVal.ToString();
    }

    public void setDisableAutoBattleButton()
    {
        // Only the click handler checks this flag; the button stays visible and
        // setAutoBattleButton can still redraw it.
        isCanUseAutoBattle = false;
    }

    public void setDisableSpeed2Button()
    {
        isCanUseSpeed2 = false;
		speed2ButtonObj.SetActive(false);
    }

    public void setDisableRepeatButton()
    {
        isCanUseRepeat = false;
		repeatButtonObj.SetActive(false);
    }

    /// <summary>
    /// Stores the flag and shows the on label, light and effect when enabled or the off label
    /// otherwise, without touching battleManager.
    /// </summary>
    public override void setAutoBattleButton(bool isEnabled)
    {
        isAutoBattleOn = isEnabled;
        if (isEnabled)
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

    /// <summary>
    /// Same redraw-only pattern as setAutoBattleButton, for the double-speed button.
    /// </summary>
    public override void setSpeed2Button(bool isEnabled)
    {
        isSpeed2On = isEnabled;
        if (isEnabled)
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
    /// Same redraw-only pattern as setAutoBattleButton, for the repeat button.
    /// </summary>
    public override void setRepeatButton(bool isEnabled)
    {
        isRepeatOn = isEnabled;
        if (isEnabled)
        {
            repeatOffLabel.gameObject.SetActive(false);
            repeatOnLabel.gameObject.SetActive(true);
            repeatOnBgLight.gameObject.SetActive(true);
            repeatEffect.SetActive(true);
        }
        else
        {
            repeatOffLabel.gameObject.SetActive(true);
            repeatOnLabel.gameObject.SetActive(false);
            repeatOnBgLight.gameObject.SetActive(false);
            repeatEffect.SetActive(false);
        }
    }

	[global::Beebyte.Obfuscator.SkipRename()]
    protected override void autoBattleClicked()
    {
        // When disabled, the click shows a localized toast and changes nothing; otherwise the flag
        // is inverted, the button redrawn and battleManager.AutoBattle set to match.
        if (isCanUseAutoBattle)
        {
            isAutoBattleOn = !isAutoBattleOn;
            setAutoBattleButton(isAutoBattleOn);
            if (isAutoBattleOn)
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
            ServerData.showToast(Lang.getString("CL00292", false), false);
        }
    }

	[global::Beebyte.Obfuscator.SkipRename()]
    protected override void speed2Clicked()
    {
        // A click on a disabled double-speed button is ignored without any message.
        if (isCanUseSpeed2)
        {
            isSpeed2On = !isSpeed2On;
            setSpeed2Button(isSpeed2On);
            if (isSpeed2On)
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
    }

	[global::Beebyte.Obfuscator.SkipRename()]
    protected override void repeatClicked()
    {
        // Clicks after the battle has finished are ignored.
        if (battleManager.getIsBattleFinished())
        {
            return;
        }

        if (isCanUseRepeat)
        {
            // Repeat can be toggled only on a stage already cleared; otherwise a localized toast
            // is shown and the state is left unchanged.
            if (!ServerData.isCurrentStageCleared)
            {
                ServerData.showToast(Lang.getString("CL02552", false), false);
                return;
            }
            isRepeatOn = !isRepeatOn;
            setRepeatButton(isRepeatOn);
            if (isRepeatOn)
            {
                battleManager.RepeatBattle = true;
                repeatEffect.SetActive(true);

                // Turning repeat on also forces auto battle and double speed on, in both the local
                // flags and battleManager, without checking isCanUseAutoBattle or isCanUseSpeed2.
                isAutoBattleOn = true;
                setAutoBattleButton(isAutoBattleOn);
                battleManager.AutoBattle = true;
                autoEffect.SetActive(true);
                isSpeed2On = true;
                setSpeed2Button(isSpeed2On);
                battleManager.Speed2Battle = true;
                speed2Effect.SetActive(true);
            }
            else
            {
                // Turning repeat off clears only repeat; auto battle and double speed keep their
                // current state.
                battleManager.RepeatBattle = false;
                repeatEffect.SetActive(false);

            }
        }
    }
}
