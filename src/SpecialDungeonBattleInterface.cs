/*
 * Runs the battle screen for a special dungeon. Awake caches the buttons, labels and sprites by
 * child path, and Start fills the counters, the timer and the special-hero buff button from the
 * battle manager's unit list. updateMinimap later forwards units to the minimap and rebuilds the
 * buff list from the units passed in. The auto and speed toggles keep a local flag, the button
 * visuals and the battle manager's setting in step, and closing clears the ServerData mode flags
 * and loads the town scene.
 */
using System;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

[Skip]
public class SpecialDungeonBattleInterface : BattleInterface
{
	private bool isAutoBattleOn = false;
	private bool isSpeed2On = false;

	private UISprite autoBattleOnBgLight;
	private UILabel autoBattleOnLabel;
	private UILabel autoBattleOffLabel;
	private UISprite speed2OnBgLight;
	private UILabel speed2OnLabel;
	private UILabel speed2OffLabel;

	private GameObject autoEffect;
	private GameObject speed2Effect;

	private int boxCount = 0;
	private int goldCount = 0;
	private UILabel boxCountLabel;
	private UILabel goldCountLabel;
	private UILabel stepLabel;
	private UILabel timeLabel;
	private UISprite boxImg;

	private GameObject dailyHeroObj;
	private GameObject specialHeroBufObj;

	private StageMinimapManager minimapManager;

	private bool isCanUseAutoBattle = true;
	private bool isCanUseSpeed2 = true;

	private BetterList<UnitCommonModel> spList;

	private bool isApo3Buf = false;

	private BetterList<UnitCommonModel> myTeamList;

	private BetterList<UnitCommonModel> myMiniMapTeamList;

	void Awake()
	{
		// Lookups depend on exact object names: a renamed child makes FindChild return null, and
		// the following GetComponent or gameObject access then throws, so the scene hierarchy and
		// these strings must change together.
		battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
		dialogPanel = GameObject.Find("DialogPanel");
		Transform baseTrans = transform;
		Transform btnsTrans = baseTrans.FindChild("ButtonPanel");
		Transform lblsTrans = baseTrans.FindChild("LabelPanel");
		Transform autoBtnTrans = btnsTrans.FindChild("AutoPlayButton");
		Transform speed2BtnTrans = btnsTrans.FindChild("speed2Button");
		Transform mainTrans = baseTrans.FindChild("MainBG");
		autoBattleOnBgLight = autoBtnTrans.FindChild("bglight").GetComponent<UISprite>();
		autoBattleOnLabel = autoBtnTrans.FindChild("labelon").GetComponent<UILabel>();
		autoBattleOffLabel = autoBtnTrans.FindChild("labeloff").GetComponent<UILabel>();
		autoEffect = autoBtnTrans.FindChild("SellectEffect").gameObject;
		speed2OnBgLight = speed2BtnTrans.FindChild("bglight").GetComponent<UISprite>();
		speed2OnLabel = speed2BtnTrans.FindChild("labelon").GetComponent<UILabel>();
		speed2OffLabel = speed2BtnTrans.FindChild("labeloff").GetComponent<UILabel>();
		speed2Effect = speed2BtnTrans.FindChild("SellectEffect").gameObject;
		boxCountLabel = lblsTrans.FindChild("boxvallabel").GetComponent<UILabel>();
		goldCountLabel = lblsTrans.FindChild("goldvallabel").GetComponent<UILabel>();
		timeLabel = lblsTrans.FindChild("timelabel").GetComponent<UILabel>();
		boxImg = mainTrans.FindChild("boximg").GetComponent<UISprite>();
		
		stepLabel = lblsTrans.FindChild("StageLabel").GetComponent<UILabel>();

		specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;

		minimapManager = baseTrans.FindChild("StageMiniMap").GetComponent<StageMinimapManager>();
	}

	/// <summary>
	/// Toggles the buff popup: an existing child under AddPanel is destroyed; otherwise the popup
	/// prefab is added there and given the current spList and isApo3Buf.
	/// </summary>
	[SkipRename]
	private void OnClickSHBuf()
	{
		if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
		}
		else
		{
			GameObject go = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
			go.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList, isApo3Buf);
		}
	}
	
	/// <summary>
	/// Rebuilds spList from scratch with the units whose base stat model has apo_buf1; a unit
	/// without apo_buf1 but with apo_buf3 only sets isApo3Buf. isApo3Buf is never reset to false in
	/// this class, so once set it stays set across later refreshes. The button shows when either
	/// source applies.
	/// </summary>
	private void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
	{
		spList = new BetterList<UnitCommonModel>();

		for(int i = 0; i < list.size; i++)
		{
			// unitId and grade are joined as text, so unitId A with grade 2 looks up the key A2.
			string unitid = list[i].unitId+list[i].grade;
			UnitBaseStatModel tempModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitid];
			
			if(!string.IsNullOrEmpty(tempModel.apo_buf1))
			{
				spList.Add(list[i]);
			}
			else
			{
				if(!string.IsNullOrEmpty(tempModel.apo_buf3))
				{
					isApo3Buf = true;
				}
			}
		}

		if(spList.size > 0 || isApo3Buf)
		{
			specialHeroBufObj.SetActive(true);
		}
		else
		{
			specialHeroBufObj.SetActive(false);
		}
	}

	/// <summary>
	/// All mode flags are cleared together, not only the special dungeon one, before the town scene
	/// is requested.
	/// </summary>
	[SkipRename]
	protected override void closeCallback()
	{
		ServerData.RAIDCHECK = false;
		ServerData.PVPCHECK = false;
		ServerData.TOWERCHECK = false;
		ServerData.INFINITYCHECK = false;
		ServerData.GODJAILCHECK = false;
		ServerData.SPECIALDUNGEONCHECK = false;
		ServerData.SPECIALDUNGEONLOAD = true;

		ServerData.SceneLoading(3f, "town", true);
	}

	public void updateMinimap(BetterList<UnitManager> mineList, BetterList<UnitManager> enemyList, BetterList<UnitManager> waitingEnemyList, float containerX, float orthSize)
	{
		minimapManager.updateUnits (mineList, enemyList, waitingEnemyList, containerX, orthSize);

			// The team list and buff button are rebuilt on every minimap update, so the buffs
			// follow the units currently passed in rather than the starting team.
			myMiniMapTeamList = new BetterList<UnitCommonModel>();
			for(int i = 0; i < mineList.size; i++)
			{
				myMiniMapTeamList.Add(mineList[i].commonModel);
			}
			refreshSpecialHeroBuf(myMiniMapTeamList);
	}

	void Start()
	{
		preLoadComboLabel();

		bufAlertController = new BufAlertTextController(this.gameObject);
		
		boxCountLabel.text = boxCount.ToString();
		goldCountLabel.text = goldCount.ToString();
		timeLabel.color = Color.gray;

		// Draws the initial time before any countdown; the label stays gray until
		// startDeltaTimeLimit turns it white.
		refreshTimeLimit();

		myTeamList = new BetterList<UnitCommonModel>();
		for(int i = 0; i < battleManager.MyUnitList.size; i++)
		{
			myTeamList.Add(battleManager.MyUnitList[i].commonModel);
		}

		refreshSpecialHeroBuf(myTeamList);
	}

	public void showStageName(int step)
	{
		return;
	}

	public void deleteStageName()
	{
		return;
	}

	override public void startDeltaTimeLimit()
	{
		base.startDeltaTimeLimit();
		timeLabel.color = Color.white;
	}

	override public void stopDeltaTimeLimit()
	{
		base.stopDeltaTimeLimit();
		timeLabel.color = Color.gray;
	}

	/// <summary>
	/// Redraws only when the whole-second value changes, formatting m:ss with zero-padded seconds:
	/// 75.6 truncates to 75 and shows 1:15, and 9 shows 0:09. Below 11 seconds the label turns red.
	/// </summary>
	override protected void refreshTimeLimit()
	{
		int iRemainSec = (int)timeLimitSec;
		if(iRemainSec != previousRemainTimeLimit)
		{
			previousRemainTimeLimit = iRemainSec;
			
			int min = iRemainSec / 60;
			int sec = iRemainSec % 60;
			
			string str = string.Empty;
			str += min + ":";
			if(sec < 10)
			{
				str += "0" + sec;
			}
			else
			{
				str += sec;
			}
			
			timeLabel.text = str;
			
			if(iRemainSec < 11)
			{
				timeLabel.color = Color.red;
			}
		}
	}

	override public void dropBoxComplete ()
	{
		boxCount++;
		boxCountLabel.text = boxCount.ToString();
		iTween.PunchScale(boxImg.gameObject, new Vector3(20f, 20f, 20), 2.0f);
	}

	/// <summary>
	/// Neither disable flag is set true again in this class, so after this call a click only shows
	/// a toast.
	/// </summary>
	public void setDisableAutoBattleButton()
	{
		isCanUseAutoBattle = false;
	}
	
	public void setDisableSpeed2Button()
	{
		isCanUseSpeed2 = false;
	}

	override public void setAutoBattleButton(bool isEnabled)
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
	
	override public void setSpeed2Button(bool isEnabled)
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
	/// The local flag, the button visuals and battleManager.AutoBattle are flipped together so they
	/// stay in step; when auto battle is disabled, only a localized toast is shown.
	/// </summary>
	[SkipRename]
	override protected void autoBattleClicked()
	{
		if(isCanUseAutoBattle)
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
			ServerData.showToast(Lang.getString("CL01328", false), false);
		}
	}

	/// <summary>
	/// Same flow as autoBattleClicked, for battleManager.Speed2Battle, with the same toast when the
	/// speed button is disabled.
	/// </summary>
	[SkipRename]
	override protected void speed2Clicked()
	{
		if(isCanUseSpeed2)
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
			ServerData.showToast(Lang.getString("CL01328", false), false);
		}
	}

	/// <summary>
	/// Sets both TIMELIMIT and timeLimitSec to the floor's time, then redraws; the redraw happens
	/// only if the whole-second value differs from the last one shown.
	/// </summary>
	public void setFloorData(string stepTxt, float time)
	{
		stepLabel.text = stepTxt;
		TIMELIMIT = time;
		timeLimitSec = time;
		refreshTimeLimit();
	}
}
