/*
 * Drives the guild-war battle HUD on top of BattleInterface. Awake caches the auto-battle button
 * parts, the clock label, both sides' HP sliders, portraits, names and score labels, and the
 * disciples button. Start puts the auto-battle controls in their on state and draws the clock. It
 * also scans the battle manager's own units for any with a special buff and shows the disciples
 * button only when one exists. Callers fill portraits through setMyInfo and setEnemyInfo and HP
 * through setHpBar. The timer overrides recolor the clock: gray when stopped, white when running,
 * and red once a refresh finds under 11 seconds left.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[SkipAttribute]
public class GuildWarBattleInterface : BattleInterface
{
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
	
// new compoent
	protected UISlider myHpBar;
	protected UISprite myUnitSprite;
	protected UILabel myNameLabel;
	protected UILabel myScoreLabel;
	protected UISlider enemyHpBar;
	protected UISprite enemyUnitSprite;	
	protected UILabel enemyNameLabel;
	protected UILabel enemyScoreLabel;
	
	private GameObject specialHeroBufObj;
	
	BetterList<UnitCommonModel> spList;
	BetterList<UnitCommonModel> myTeamList;
    
    void Awake()
    {
		// GameObject.Find returns null when no active object has this name, so a missing
		// Battlemanager throws on GetComponent.
		battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
		dialogPanel = GameObject.Find("DialogPanel");
				
		Transform t = this.transform;
		Transform buttonPanelT = t.FindChild("ButtonPanel");
		Transform labelPanelT = t.FindChild("LabelPanel");
		
		Transform autoBattleButtonT = buttonPanelT.FindChild("AutoPlayButton");
		
		autoBattleOnBgLight = autoBattleButtonT.FindChild("bglight").GetComponent<UISprite>();
		autoBattleOnLabel = autoBattleButtonT.FindChild("labelon").GetComponent<UILabel>();
		autoBattleOffLabel = autoBattleButtonT.FindChild("labeloff").GetComponent<UILabel>();
		autoBattleOnEffectObj = autoBattleButtonT.FindChild("SellectEffect").gameObject;
		
		timeLabel = labelPanelT.FindChild("timelabel").GetComponent<UILabel>();
		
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
	
	/// <summary>
	/// This sets both the running countdown and TIMELIMIT; because Start copies TIMELIMIT back into
	/// timeLimitSec, a call made before Start still takes effect.
	/// </summary>
	public void setBattleTime(int battletime)
	{
		this.timeLimitSec = battletime;
		TIMELIMIT = battletime;
	}
	
	[SkipRename]
	void OnClickSHBuf()
	{
		// Acts as a toggle: if AddPanel already has a child, its first child is destroyed;
		// otherwise a new popup is built from spList.
		if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount > 0)
		{
			Destroy( specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject );
		}
		else
		{
			GameObject obj = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
			obj.GetComponent<SpecialHeroBufBattleDialog>().initSpecialBufBattleInfo( spList, false );
		}
	}
	
	private void refreshSpecialHeroBuf( BetterList<UnitCommonModel> list )
	{
		spList = new BetterList<UnitCommonModel>();
		for(int i=0; i<list.size; i++)
		{
			string id=list[i].unitId + list[i].grade;
			UnitBaseStatModel berm = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[id];
			// Only units whose base stats carry a non-empty apo_buf1 are added to spList.
			if( string.IsNullOrEmpty( berm.apo_buf1 ) == false )
			{
				spList.Add( list[i] );
			}
		}
		
		// With no such unit the disciples button stays hidden, so OnClickSHBuf is never reached
		// through it with an empty list.
		if(spList.size > 0)
		{
			specialHeroBufObj.SetActive( true );
		}
		else
		{
			specialHeroBufObj.SetActive( false );
		}
	}
	
	public virtual void setMyInfo( string unitid, string userName, string costumeId)
	{
		// A costume id takes priority over the unit's default prefabs sprite; if neither gives a
		// name, the portrait and name label are left unchanged.
		string spriteName = null;
		if(!string.IsNullOrEmpty(costumeId)){
			spriteName = costumeId;
		}else{
			UnitBaseStatModel m = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
			if (m != null) {
				spriteName = m.prefabs;
			}
		}
		
		if(spriteName != null)
		{
			// The atlas is chosen from unitid even when the sprite name came from costumeId, so
			// the costume sprite must exist in that unit's atlas.
			this.myUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
			this.myUnitSprite.spriteName = spriteName;
			
			myNameLabel.text = userName;
		}
	}
	
	public virtual void setEnemyInfo(string unitid, string userName, string costumeId)
	{
		string spriteName = null;
		if(!string.IsNullOrEmpty(costumeId)){
			spriteName = costumeId;
		}else{
			UnitBaseStatModel m = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
			if (m != null) {
				spriteName = m.prefabs;
			}
		}
		
		if(spriteName != null)
		{
			this.enemyUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
			this.enemyUnitSprite.spriteName = spriteName;
			
			// The enemy name goes through Lang.getString before display, while setMyInfo shows
			// userName as given.
			enemyNameLabel.text = Lang.getString(userName, false);
		}
	}
	
	public virtual void setHpBar( float myHp, float enemyHp )
	{
		// NGUI slider values run from 0 to 1, so callers pass HP ratios; for example, 300 of 1200
		// HP gives 0.25.
		this.myHpBar.value = myHp;
		this.enemyHpBar.value = enemyHp;
	}
	
	public virtual void setAutoBattleEffectOn()
	{
		this.autoBattleOnEffectObj.SetActive(true);
	}
	
    // Use this for initialization
    void Start ()
    {	
		preLoadComboLabel();
		bufAlertController = new BufAlertTextController(this.gameObject);
		
		// These match setAutoBattleButton(true) and also switch on the selection effect.
		autoBattleOffLabel.gameObject.SetActive(false);
		autoBattleOnLabel.gameObject.SetActive(true);
		autoBattleOnBgLight.gameObject.SetActive(true);

		autoBattleOnEffectObj.SetActive(true);
		
		// time label
		timeLabel.color = Color.gray;		
		timeLimitSec = TIMELIMIT;
		// Draws the full limit once right away, before any countdown runs.
		refreshTimeLimit();
		
		// 스페셜 진형 활성화
		myTeamList=new BetterList<UnitCommonModel>();
		for (int i=0; i<battleManager.MyUnitList.size; i++) 
		{
			myTeamList.Add(battleManager.MyUnitList[i].commonModel);
		}
		
		refreshSpecialHeroBuf(myTeamList);
    }
	
	public override void startDeltaTimeLimit()
	{
		base.startDeltaTimeLimit();
		// White marks a running clock; stopDeltaTimeLimit turns it gray again.
		timeLabel.color = Color.white;
	}
	
	public override void stopDeltaTimeLimit()
	{
		base.stopDeltaTimeLimit();
		timeLabel.color = Color.gray;
	}
	
	protected override void refreshTimeLimit()
	{
		// The fraction is dropped, so 125.7 gives 125, which is shown as 2:05.
		int remainTimeLimit = (int)timeLimitSec;
		
		previousRemainTimeLimit = remainTimeLimit;
		int min = remainTimeLimit / 60;
		int sec = remainTimeLimit % 60;
		
		string timestr = string.Empty;
		timestr += min;
		timestr += ":";
		
		// Seconds are padded to two digits and minutes are not, so 65 becomes 1:05 and 600 becomes
		// 10:00.
		if(sec < 10)
		{
			timestr += "0" + sec;
		}
		else
		{
			timestr += sec;
		}
		
		timeLabel.text = timestr;
		
		// The clock stays red until startDeltaTimeLimit or stopDeltaTimeLimit recolors it.
		if(timeLimitSec < 11) 
		{
			timeLabel.color = Color.red;
		}
	}
	
	/// <summary>
	/// Only the labels and the background light switch here; autoBattleOnEffectObj is left as it
	/// is.
	/// </summary>
	public override void setAutoBattleButton(bool isEnabled){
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
		// A toast still alive from an earlier click is destroyed first, so repeated taps leave at
		// most one toast.
		if(toastObj != null){
			Destroy(toastObj);
			toastObj = null;
		}
		
		// This override only shows a localized message and does not call the base auto-battle
		// handler.
		toastObj = ServerData.showToast(Lang.getString("CL02092", false), false);
	}
}
