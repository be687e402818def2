/*
 * Drives the on-screen display of a player-versus-player battle on top of BattleInterface. Awake
 * caches the auto-battle button parts, counter and timer labels, both players' portrait panels and
 * HP bars, and the disciples button by fixed child paths. Start then fills in starting values and
 * reads the player's team from the battle manager. The battle flow pushes player info, HP
 * fractions, timer state and auto-battle state in through the public overrides. The disciples
 * button is visible only when a team unit has a special buff, and clicking it toggles a popup
 * listing those units.
 */
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class PvpBattleInterface : BattleInterface {

	protected bool isAutoBattleOn;

	protected UISprite autoBattleOnBgLight;
	protected UILabel autoBattleOnLabel;
	protected UILabel autoBattleOffLabel;
	protected GameObject autoBattleOnEffectObj;
	
	protected int boxCount;
	protected int goldCount;
	protected UILabel boxCountLabel;
	protected UILabel goldCountLabel;
	protected UILabel stepLabel;
	protected UILabel timeLabel;

	protected GameObject toastObj;

	protected UISlider myHpBar;
	protected UISprite myUnitSprite;
	protected UILabel myNameLabel;
	protected UILabel myScoreLabel;

	protected UISlider enemyHpBar;
	protected UISprite enemyUnitSprite;
	protected UILabel enemyNameLabel;
	protected UILabel enemyScoreLabel;

	/// <summary>
	/// Disciples button; its AddPanel child holds the single popup that OnClickSHBuf opens.
	/// </summary>
	GameObject specialHeroBufObj;
	/// <summary>
	/// Team units whose stat row has a non-empty apo_buf1, rebuilt by refreshSpecialHeroBuf and
	/// handed to the popup.
	/// </summary>
	BetterList<UnitCommonModel> spList;
	BetterList<UnitCommonModel> myTeamList;

	void Awake() {
		// Found by exact object name in the scene, so renaming that object breaks this line.
		battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
		dialogPanel = GameObject.Find("DialogPanel");


		Transform trans = transform;

		Transform buttonPanel = trans.FindChild("ButtonPanel"); 
		Transform labelPanel = trans.FindChild("LabelPanel");
		
		
		Transform autoBtn = buttonPanel.FindChild("AutoPlayButton");
		Transform mainbg = trans.FindChild("MainBG");
		
		autoBattleOnBgLight = autoBtn.FindChild("bglight").GetComponent<UISprite>();
		autoBattleOnLabel = autoBtn.FindChild("labelon").GetComponent<UILabel>();
		autoBattleOffLabel = autoBtn.FindChild("labeloff").GetComponent<UILabel>();
		autoBattleOnEffectObj = autoBtn.FindChild("SellectEffect").gameObject;
		
		

		boxCountLabel = labelPanel.FindChild("boxvallabel").GetComponent<UILabel>();
		goldCountLabel = labelPanel.FindChild("goldvallabel").GetComponent<UILabel>();

		timeLabel = labelPanel.FindChild("timelabel").GetComponent<UILabel>();



		
		myHpBar = transform.FindChild("myHpBar").GetComponent<UISlider>();
		myUnitSprite = transform.FindChild("myUnitInfoPanel").FindChild("UnitPanel").FindChild("UnitSprite").GetComponent<UISprite>();
		myNameLabel = transform.FindChild("myUnitInfoPanel").FindChild("LabelPanel").FindChild("usernameLabel").GetComponent<UILabel>();
		myScoreLabel = transform.FindChild("myUnitInfoPanel").FindChild("LabelPanel").FindChild("rankpointLabel").GetComponent<UILabel>();
		
		enemyHpBar = transform.FindChild("enemyHpBar").GetComponent<UISlider>();
		enemyUnitSprite = transform.FindChild("enemyUnitInfoPanel").FindChild("UnitPanel").FindChild("UnitSprite").GetComponent<UISprite>();
		enemyNameLabel = transform.FindChild("enemyUnitInfoPanel").FindChild("LabelPanel").FindChild("usernameLabel").GetComponent<UILabel>();
		enemyScoreLabel = transform.FindChild("enemyUnitInfoPanel").FindChild("LabelPanel").FindChild("rankpointLabel").GetComponent<UILabel>();

		specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;

	}

	[Beebyte.Obfuscator.SkipRename]
	void OnClickSHBuf() {
		// Acts as a toggle: an open popup under AddPanel is destroyed, otherwise a new one is
		// added and filled with spList.
		if(specialHeroBufObj.transform.FindChild ("AddPanel").gameObject.transform.childCount > 0) {
			Destroy(specialHeroBufObj.transform.FindChild ("AddPanel").GetChild (0).gameObject);
		} else {
			GameObject b_dlg = NGUITools.AddChild(specialHeroBufObj.transform.FindChild ("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
			b_dlg.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList, false);
		}
	}

	void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list) {
		spList = new BetterList<UnitCommonModel>();

		for(int i = 0; i < list.size; i++) {
			// The stat lookup key is the unit id with the grade appended, e.g. unit id "100" at
			// grade 2 gives "1002".
			string unitid_grade = list[i].unitId + "" + list[i].grade;

			UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[ unitid_grade ] as UnitBaseStatModel;
			if(!string.IsNullOrEmpty(stat.apo_buf1)) {
				spList.Add(list[i]);
			}
		}
		if(spList.size > 0) {
			specialHeroBufObj.SetActive(true);
		} else {
			specialHeroBufObj.SetActive(false);	
		}
	}

	public virtual void setMyInfo(string unitid, string userName, int score)
	{
		UnitBaseStatModel unitinfo = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
		if(unitinfo != null)
		{
			string costumeid = unitinfo.prefabs;
			// A non-empty hero costume stored in ServerData replaces the unit's default prefab
			// sprite; the atlas still comes from the unit id.
			if(!string.IsNullOrEmpty(ServerData.heroCostumeid))
			{
				costumeid = ServerData.heroCostumeid;
			}
			myUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
			myUnitSprite.spriteName = costumeid;
			myNameLabel.text = userName;
			myScoreLabel.text = ServerData.getNumberFormatComma(score);
		}
	}

	public virtual void setEnemyInfo(string unitid, string userName, int score, string costumeid = null)
	{		
		CCLog.Log("this?");
		UnitBaseStatModel unitinfo = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
		if(unitinfo != null)
		{
			string _costumeid = unitinfo.prefabs;
			// Only a non-empty costume argument overrides the default prefab sprite; null or empty
			// keeps unitinfo.prefabs.
			if(costumeid != null && !string.IsNullOrEmpty(costumeid))
			{
				_costumeid = costumeid;
			}
			CCLog.Log("costume data is : " + _costumeid + ", unit id is : " + unitid);
			enemyUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
			enemyUnitSprite.spriteName = _costumeid;
			enemyNameLabel.text = userName;
			enemyScoreLabel.text = ServerData.getNumberFormatComma(score);			
			
		}
	}

	/// <summary>
	/// Both values go straight to NGUI sliders, which fill from 0 to 1, so the values act as
	/// fractions: 0.5 shows a half-full bar.
	/// </summary>
	public virtual void setHpBar(float myHp, float enemyHp)
	{
		myHpBar.value = myHp;
		enemyHpBar.value = enemyHp;
	}

	public virtual void setAutoBattleEffectOn()
	{
		autoBattleOnEffectObj.SetActive(true);
	}

	/// <summary>
	/// Runs after every Awake, so battleManager and the cached widgets are already set; auto battle
	/// is shown as on, and the timer stays gray until startDeltaTimeLimit.
	/// </summary>
	void Start()
	{
		preLoadComboLabel();
		bufAlertController = new BufAlertTextController(gameObject);
		
		boxCountLabel.text = boxCount.ToString();
		goldCountLabel.text = goldCount.ToString();


		
		autoBattleOffLabel.gameObject.SetActive(false);
		autoBattleOnLabel.gameObject.SetActive(true);		
		autoBattleOnBgLight.gameObject.SetActive(true);
		autoBattleOnEffectObj.SetActive(true);
		
		timeLabel.color = Color.gray;
		
		
		timeLimitSec = TIMELIMIT;
		
		refreshTimeLimit();


		// Copies each unit's common model from the battle manager so the disciples check covers
		// the whole team.
		myTeamList = new BetterList<UnitCommonModel>();
		for(int i = 0; i < battleManager.MyUnitList.size; i++) {
			myTeamList.Add(battleManager.MyUnitList[i].commonModel);
		}
		refreshSpecialHeroBuf(myTeamList);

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

	/// <summary>
	/// Shows the remaining time as minutes and zero-padded seconds, dropping fractions: 75.9
	/// seconds becomes 75, shown as "1:15"; 9.4 becomes "0:09".
	/// </summary>
	protected override void refreshTimeLimit()
	{			
		int remainTick = (int)timeLimitSec;
		previousRemainTimeLimit = remainTick;
		
		int min = remainTick / 60;
		int sec = remainTick % 60;
		
		string strPreTime = string.Empty;
		
		strPreTime += min + ":";
		
		if(sec < 10)
		{
			strPreTime += "0" + sec;
		}
		else
		{
			strPreTime += sec;
		}
		
		timeLabel.text = strPreTime;
		
		// Under 11 seconds, that is from "0:10" down, each refresh paints the label red over the
		// white or gray running state.
		if(timeLimitSec < 11f)
		{
			timeLabel.color = Color.red;
		}
	}

	/// <summary>
	/// Swaps which label is visible and lights the background only when enabled; the selection
	/// effect object is not touched here.
	/// </summary>
	public override void setAutoBattleButton(bool isEnabled)
	{
		if(isEnabled)
		{
			autoBattleOffLabel.gameObject.SetActive(false);
			autoBattleOnLabel.gameObject.SetActive(true);			
			autoBattleOnBgLight.gameObject.SetActive(true);
		}
		else
		{
			autoBattleOffLabel.gameObject.SetActive(true);
			autoBattleOnLabel.gameObject.SetActive(false);			
			autoBattleOnBgLight.gameObject.SetActive(false);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	protected override void autoBattleClicked()
	{
		// Keeps at most one toast by destroying the previous one before showing the localized
		// message; the auto-battle state is not changed.
		if(toastObj != null)
		{
			Destroy(toastObj);
			toastObj = null;
		}
		toastObj = ServerData.showToast(
			Lang.getString("CL02092", false), false);
	}


	
}
