/*
 * Runs the relay PvP battle HUD. Awake looks up the widgets by child path, then finds the scene's
 * battle manager and dialog panel. Start fills the box and gold counters, shows the auto-battle
 * button as on, draws the clock in gray and shows the buff button only if a team member has a buff
 * entry. The base class's countdown calls refreshTimeLimit to redraw the clock. The public setters
 * fill the HP bars and the player cards, and all of them use the fields that Awake sets.
 */
using UnityEngine;
using EVNEREN;
using PelrobexLibrary;
using StructureLibrary;
using Beebyte.Obfuscator;

[Skip]
public class RelayPvPBattleInterface : BattleInterface
{
	/// <summary>
	/// Panel for the relay unit list: setRelayUnitPanel slides it in or out, and hideRelayUnitPanel
	/// turns it off.
	/// </summary>
	private GameObject relayUnitPanel;
	private Transform unitGridPanel;
	private UIGrid grid;
	private GameObject gridObject;
	
	/// <summary>
	/// Give other code the reserve-team grid's GameObject and UIGrid so it can fill the grid.
	/// </summary>
	public GameObject getReserveTeamAddPanel(){
		return gridObject;	
	}
	public UIGrid getReserveTeamGrid(){
		return grid;	
	}
	
	// Use this for initialization
	void Awake(){
		// The path AddPanel/relayUnitPanel/UnitGridPanel/Grid must exist under this object,
		// because each FindChild result is used at once without a check.
		relayUnitPanel = transform.FindChild("AddPanel").FindChild("relayUnitPanel").gameObject;
		unitGridPanel = relayUnitPanel.transform.FindChild("UnitGridPanel");
		grid = unitGridPanel.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		
		battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
		dialogPanel = GameObject.Find("DialogPanel");  
		
		Transform interfaceTr = gameObject.transform;
		
		Transform buttonPanel = interfaceTr.FindChild("ButtonPanel");
		Transform labelPanel = interfaceTr.FindChild("LabelPanel");
		
		Transform autoBattleButton = buttonPanel.FindChild("AutoPlayButton");
		Transform speed2Button = buttonPanel.FindChild("speed2Button");
		
		Transform mainBgObj = interfaceTr.FindChild("MainBG");
		
		autoBattleOnBgLight = autoBattleButton.FindChild("bglight").GetComponent<UISprite>();
		autoBattleOnLabel = autoBattleButton.FindChild("labelon").GetComponent<UILabel>();
		autoBattleOffLabel = autoBattleButton.FindChild("labeloff").GetComponent<UILabel>();
		autoBattleOnEffectObj = autoBattleButton.FindChild("SellectEffect").gameObject;	
		
		speed2OnBgLight = speed2Button.FindChild("bglight").GetComponent<UISprite>();
		speed2OnLabel = speed2Button.FindChild("labelon").GetComponent<UILabel>();
		speed2OffLabel = speed2Button.FindChild("labeloff").GetComponent<UILabel>();
		speed2Effect = speed2Button.FindChild("SellectEffect").gameObject;
		speed2ButtonObj = speed2Button.gameObject;
		
		boxCountLabel = labelPanel.FindChild("boxvallabel").GetComponent<UILabel>();	
		goldCountLabel = labelPanel.FindChild("goldvallabel").GetComponent<UILabel>();	
		timeLabel = labelPanel.FindChild("timelabel").GetComponent<UILabel>();	
		
		myHpBar = transform.FindChild("myHpBar").GetComponent<UISlider>();	
		myUnitSprite = transform.FindChild("myUnitInfoPanel/UnitPanel/UnitSprite").GetComponent<UISprite>();	
		myNameLabel = transform.FindChild("myUnitInfoPanel/LabelPanel/usernameLabel").GetComponent<UILabel>();	
		myScoreLabel = transform.FindChild("myUnitInfoPanel/LabelPanel/rankpointLabel").GetComponent<UILabel>();	
		
		enemyHpBar = transform.FindChild("enemyHpBar").GetComponent<UISlider>();	
		enemyUnitSprite = transform.FindChild("enemyUnitInfoPanel/UnitPanel/UnitSprite").GetComponent<UISprite>();	
		enemyNameLabel = transform.FindChild("enemyUnitInfoPanel/LabelPanel/usernameLabel").GetComponent<UILabel>();	
		enemyScoreLabel = transform.FindChild("enemyUnitInfoPanel/LabelPanel/rankpointLabel").GetComponent<UILabel>();
		
		// Scenes whose name contains "relaypvp" get a 600-second limit. Other scenes keep the
		// TIMELIMIT from the base class. This must run before Start, which copies TIMELIMIT into
		// timeLimitSec.
		if(Application.loadedLevelName.Contains("relaypvp")){
			TIMELIMIT = 600f;
		}
		specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
	}
	//스특히어로 버프 첼크
	private GameObject specialHeroBufObj;
	[SkipRename]
	private void OnClickSHBuf(){
		// Toggle: if the popup is already open, meaning AddPanel has a child, destroy the first
		// child. Otherwise create the popup prefab under AddPanel and pass it spList.
		if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0){
			Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
		}else{
			GameObject go = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject,ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
			go.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo(spList);
		}
	}
	private BetterList<UnitCommonModel> spList;
	private BetterList<UnitCommonModel> myTeamList;
	/// <summary>
	/// Rebuild spList from the units whose base-stat entry has a non-empty apo_buf1. The key is
	/// unitId joined with grade, so id "A" with grade 3 looks up "A3". The buff button is shown
	/// only when at least one unit matches.
	/// </summary>
	private void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list){
		spList = new BetterList<UnitCommonModel>();
		for(int i = 0;i < list.size;++i){
			string unitId = list[i].unitId+list[i].grade;
			UnitBaseStatModel ubsm = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitId];
			if(!string.IsNullOrEmpty(ubsm.apo_buf1)){
				spList.Add(list[i]);
			}
		}
		if(spList.size > 0){
			specialHeroBufObj.SetActive(true);
		}else{
			specialHeroBufObj.SetActive(false);
		}
	}
	
	//릴레이 오픈리스트 셋업
	public void setRelayUnitPanel(bool visible){
		// Tween over 0.3 seconds to x 576 to show the panel or x 860 to move it aside. y stays at
		// 45 in both cases.
		if(visible){
			TweenPosition.Begin(relayUnitPanel,0.3f, new Vector3(576f , 45f , 0));		
		}else{
			TweenPosition.Begin(relayUnitPanel,0.3f, new Vector3(860f , 45f , 0));	
		}
	}
	/// <summary>
	/// Unlike the tween, this turns the panel off outright.
	/// </summary>
	public void hideRelayUnitPanel(){
		relayUnitPanel.SetActive(false);
	}
	
	/// <summary>
	/// The sprite name is costumeId when one is given, otherwise the base-stat prefabs found by
	/// unitid. The atlas always comes from unitid. If no name is found, nothing on the card
	/// changes. setEnemyInfo does the same for the enemy card.
	/// </summary>
	public virtual void setMyInfo(string unitid, string userName, int score,string costumeId){
		//레이어 정보 표현방법
		string prefabs=null;
		if(!string.IsNullOrEmpty(costumeId)){
			prefabs = costumeId;
		}else{
			UnitBaseStatModel unitBaseStatModel = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
			if(unitBaseStatModel != null){
				prefabs = unitBaseStatModel.prefabs;		
			}
		}
		if(prefabs != null){	
			myUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
			myUnitSprite.spriteName = prefabs;
			myNameLabel.text = userName;
			myScoreLabel.text = ServerData.getNumberFormatComma(score);
		}
	}
	public virtual void setEnemyInfo(string unitid, string userName, int score,string costumeId){
		//레이어 정보 표현방법
		string prefabs=null;
		if(!string.IsNullOrEmpty(costumeId)){
			prefabs = costumeId;
		}else{
			UnitBaseStatModel unitBaseStatModel = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
			if(unitBaseStatModel != null){
				prefabs = unitBaseStatModel.prefabs;		
			}
		}
		if(prefabs != null){
			enemyUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
			enemyUnitSprite.spriteName = prefabs;
			enemyNameLabel.text = userName;
			enemyScoreLabel.text = ServerData.getNumberFormatComma(score);
		}
	}
	/// <summary>
	/// Each value is the fill of an NGUI slider, from 0 (empty) to 1 (full).
	/// </summary>
	public virtual void setHpBar(float myHp, float enemyHp){
		myHpBar.value = myHp;
		enemyHpBar.value = enemyHp;	
	}
	
	
	public virtual void setAutoBattleEffectOn(){
		autoBattleOnEffectObj.SetActive(true);
	}
	
	// Use this for initialization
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
		// Reset the countdown from TIMELIMIT and draw it once at once. The label stays gray until
		// startDeltaTimeLimit turns it white.
		timeLimitSec = TIMELIMIT;
		refreshTimeLimit();
		
		// Collect the common models of the battle manager's own units to decide whether the buff
		// button appears.
		myTeamList = new BetterList<UnitCommonModel>();
		for(int i = 0;i < battleManager.MyUnitList.size;++i)
		{
			myTeamList.Add(battleManager.MyUnitList[i].commonModel);
		}
		refreshSpecialHeroBuf(myTeamList);
	}
	
	public override void startDeltaTimeLimit(){
		base.startDeltaTimeLimit();
		timeLabel.color = Color.white;
	} 
	
	public override void stopDeltaTimeLimit(){
		base.stopDeltaTimeLimit();
		timeLabel.color = Color.gray;
	}
	
	/// <summary>
	/// Worked case: 125.7 seconds becomes 125, which gives min 2 and sec 5 and shows "2:05".
	/// previousRemainTimeLimit keeps the whole seconds last drawn. From just under 11 seconds down,
	/// the label turns red.
	/// </summary>
	protected override void refreshTimeLimit(){
		int seconds = (int)timeLimitSec;
		previousRemainTimeLimit = seconds;
		
		int min = seconds / 60;
		int sec = seconds % 60;
		string limitString = string.Empty;
		limitString += min + ":";
		 
		if(sec<10){
			limitString += "0" + sec;
		}else{
			limitString += sec;
		}
		timeLabel.text = limitString;
		
		if(timeLimitSec<11){
			timeLabel.color = Color.red;
		}
	}
	
	/// <summary>
	/// Only switches the labels and the highlight. The effect object is set by
	/// setAutoBattleEffectOn and Start.
	/// </summary>
	public override void setAutoBattleButton(bool isEnabled)
	{
		if(isEnabled){
			autoBattleOffLabel.gameObject.SetActive(false);
			autoBattleOnLabel.gameObject.SetActive(true);
			autoBattleOnBgLight.gameObject.SetActive(true);
		}else{
			autoBattleOffLabel.gameObject.SetActive(true);
			autoBattleOnLabel.gameObject.SetActive(false);
			autoBattleOnBgLight.gameObject.SetActive(false);
		}
	}

	[SkipRename]
	protected override void autoBattleClicked()
	{
		// Destroy any toast still shown so that only one is on screen. Then show the localized
		// message from Lang.
		if( toastObj != null ){
			Destroy(toastObj);
			toastObj = null;
		}
		toastObj = ServerData.showToast(Lang.getString("CL02092"));
	}
	
	/// <summary>
	/// Store the state so that speed2Clicked can flip it next time.
	/// </summary>
	public override void setSpeed2Button(bool isEnabled)
	{
		isSpeed2On = isEnabled;
		if (isEnabled)
		{
			this.speed2OffLabel.gameObject.SetActive(false);
			this.speed2OnLabel.gameObject.SetActive(true);
			this.speed2OnBgLight.gameObject.SetActive(true);
			this.speed2Effect.SetActive(true);
		}
		else
		{
			this.speed2OffLabel.gameObject.SetActive(true);
			this.speed2OnLabel.gameObject.SetActive(false);
			this.speed2OnBgLight.gameObject.SetActive(false);
			this.speed2Effect.SetActive(false);
		}
	}
	[SkipRename]
	protected override void speed2Clicked()
	{
		// Flip the flag, update the button, then pass the new speed setting to the battle manager.
		this.isSpeed2On = !this.isSpeed2On;
		this.setSpeed2Button(this.isSpeed2On);
		if (isSpeed2On)
		{
			this.battleManager.Speed2Battle = true;
			this.speed2Effect.SetActive(true);
		}
		else
		{
			this.battleManager.Speed2Battle = false;
			this.speed2Effect.SetActive(false);
		}
	}
	/// <summary>
	/// Widget references that Awake fills. The protected ones are open to subclasses, which can
	/// override the virtual setters.
	/// </summary>
	protected bool isAutoBattleOn;
	private bool isSpeed2On;
	
	protected UISprite autoBattleOnBgLight;
	protected UILabel autoBattleOnLabel;
	protected UILabel autoBattleOffLabel;
	
	protected GameObject autoBattleOnEffectObj;
	
	private UISprite speed2OnBgLight;
	private UILabel speed2OnLabel;
	private UILabel speed2OffLabel;
	private GameObject speed2Effect;
	private GameObject speed2ButtonObj;
	/// <summary>
	/// Values written to the box and gold labels in Start.
	/// </summary>
	protected int boxCount;
	protected int goldCount;

	protected UILabel boxCountLabel;
	protected UILabel goldCountLabel;
	protected UILabel stepLabel;
	protected UILabel timeLabel;

	
	/// <summary>
	/// Last toast shown by autoBattleClicked, kept so the next click can remove it.
	/// </summary>
	protected GameObject toastObj;

	protected UISlider myHpBar;
	protected UISprite myUnitSprite;
	protected UILabel myNameLabel;
	protected UILabel myScoreLabel;
	protected UISlider enemyHpBar;
	protected UISprite enemyUnitSprite;
	protected UILabel enemyNameLabel;
	protected UILabel enemyScoreLabel;
	
}
