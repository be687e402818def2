/*
 * Battle HUD for the god jail battle, built on BattleInterface and its inherited timer fields.
 * Awake finds the battle manager, the dialog panel and fixed, named child widgets. Start renders
 * the timer and builds the team list, and it shows the special hero buff button only when some
 * unit has an apo_buf1 value. Callers set each side's portrait, name and HP, and the battle time.
 * The speed2 button flips a flag, updates its visuals and pushes the flag to the battle manager.
 * retryCallback restores the normal time scale and reloads the battle scene.
 */
using System;
using UnityEngine;

using CommonValues;
using GodJailBattleModels;
using EVNEREN;

///<summary>
/// GodJailBattleInterface
///</summary>
	[global::Beebyte.Obfuscator.SkipAttribute()]
	public class GodJailBattleInterface : BattleInterface
	{
		// attributes
		
		bool isCanUseAutoBattle = true;
		/// <summary>
		/// Cleared by setDisableSpeed2Button. Once it is false, speed2Clicked ignores clicks.
		/// </summary>
		bool isCanUseSpeed2 = true;
		
		/// <summary>
		/// Set to false together with hiding the auto button in setDisableAutoBattleButton.
		/// </summary>
		protected bool isAutoBattleOn = false;
		/// <summary>
		/// Written both by speed2Clicked and by setSpeed2Button, so outside calls to
		/// setSpeed2Button keep it matching the button visuals.
		/// </summary>
		bool isSpeed2On = false;
		
		
		
		protected UISprite autoBattleOnBgLight;
		protected UILabel autoBattleOnLabel;
		protected UILabel autoBattleOffLabel;
		GameObject autoButtonObj;
		
		
		UISprite speed2OnBgLight;
		UILabel speed2OnLabel;
		UILabel speed2OffLabel;
		GameObject speed2ButtonObj;
		
		
		GameObject autoEffect;
		GameObject speed2Effect;
		
		
		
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
		
		
		// 스페셜 히어로 적용관련
		GameObject specialHeroBufObj;
		/// <summary>
		/// Common models of the player's units, copied from the battle manager in Start.
		/// </summary>
		BetterList<UnitCommonModel> myTeamList;
		/// <summary>
		/// Subset of myTeamList whose base stats have a non-empty apo_buf1. The buff popup receives
		/// this subset.
		/// </summary>
		BetterList<UnitCommonModel> spList;
		
		void Awake()
		{
			// Needs scene objects named "Battlemanager" and "DialogPanel" and the exact child
			// hierarchy used below. If a name is missing, the chained GetComponent or FindChild
			// call fails on null.
			battleManager = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
			dialogPanel = GameObject.Find("DialogPanel");
			
		
			Transform t = transform;
			Transform ButtonPanel = t.FindChild("ButtonPanel");
			Transform LabelPanel = t.FindChild("LabelPanel");
			Transform auto= ButtonPanel.FindChild("AutoPlayButton");
			Transform speed2 = ButtonPanel.FindChild("speed2Button");
			
			Transform MainBGPanel = t.FindChild("MainBG");
			
			autoBattleOnBgLight = auto.FindChild("bglight").GetComponent<UISprite>();
			autoBattleOnLabel = auto.FindChild("labelon").GetComponent<UILabel>();
			autoBattleOffLabel = auto.FindChild("labeloff").GetComponent<UILabel>();
			
			autoButtonObj = auto.gameObject;
			
			
			
			speed2OnBgLight = speed2.FindChild("bglight").GetComponent<UISprite>();
			speed2OnLabel = speed2.FindChild("labelon").GetComponent<UILabel>();
			speed2OffLabel = speed2.FindChild("labeloff").GetComponent<UILabel>();
			
			speed2Effect = speed2.FindChild("SellectEffect").gameObject;
			
			speed2ButtonObj = speed2.gameObject;
			
			autoEffect = auto.FindChild("SellectEffect").gameObject;
			
			timeLabel = LabelPanel.FindChild("timelabel").GetComponent<UILabel>();
			
			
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
		/// Sets both the running counter and TIMELIMIT. Start copies TIMELIMIT back into
		/// timeLimitSec, so a value set before Start still holds.
		/// </summary>
		public void setBattleTime(int battletime){
			timeLimitSec = battletime;
			TIMELIMIT = battletime;
		}
		
		[global::Beebyte.Obfuscator.SkipRenameAttribute()]
		void OnClickSHBuf()
		{
			// Works as a toggle. If AddPanel already holds a popup, its first child is destroyed.
			// Otherwise a new popup is created under AddPanel and filled with spList.
			if(specialHeroBufObj.transform.FindChild("AddPanel").gameObject.transform.childCount >0)
				Destroy(specialHeroBufObj.transform.FindChild("AddPanel").GetChild(0).gameObject);
			else{
				GameObject tempObj = NGUITools.AddChild(specialHeroBufObj.transform.FindChild("AddPanel").gameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesStagePopup") as GameObject);
				SpecialHeroBufBattleDialog spDialog = tempObj.GetComponent<SpecialHeroBufBattleDialog>();
				spDialog.initSpecialBufBattleInfo(spList, false);
			}
		}
		
		void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
		{
			spList = new BetterList<UnitCommonModel>();
			for(int i=0;i<list.size;i++)
			{
				// The lookup key is unitId followed directly by grade. Every such key must be in
				// the hash, because a missing key yields null and reading apo_buf1 on it fails.
				string key = list[i].unitId+list[i].grade;
		            
		        UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel) ServerData.unitidGrade2UnitBaseStatModelHash[key];
				
				if( ! String.IsNullOrEmpty(unitBaseStatModel.apo_buf1) )
				{
					spList.Add(list[i]);
				}
			}
			// The buff button is shown only if at least one unit qualified, and it is hidden again
			// when none did.
			if(spList.size>0)
				specialHeroBufObj.SetActive(true);
			else 
				specialHeroBufObj.SetActive(false);
		}
		
		/// <summary>
		/// A non-empty costumeId is used as the sprite name directly. Otherwise the prefab name
		/// comes from base stats looked up by unitid alone. If neither gives a name, the portrait
		/// and name label are left as they were. The atlas always comes from unitid.
		/// </summary>
		public virtual void setMyInfo(string unitid, string userName, string costumeId)
		{
			string costumePrefabName = null;
			if(!String.IsNullOrEmpty(costumeId)) {
				costumePrefabName = costumeId;
			} else {
				UnitBaseStatModel bm = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
				if(bm != null) costumePrefabName = bm.prefabs;
			}
			
			if(costumePrefabName != null) {
				myUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
				myUnitSprite.spriteName = costumePrefabName;
				myNameLabel.text = userName;	
			}	
		}
		
		public virtual void setEnemyInfo(string unitid, string userName, string costumeId)
		{
			string costumePrefabName = null;
			if(!String.IsNullOrEmpty(costumeId)) {
				costumePrefabName = costumeId;
			} else {
				UnitBaseStatModel bm = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
				if(bm != null) costumePrefabName = bm.prefabs;
			}
			
			if(costumePrefabName != null) {
				enemyUnitSprite.atlas = ServerData.changeStringToAtlas(unitid);
				enemyUnitSprite.spriteName = costumePrefabName;
				// Unlike setMyInfo, the enemy name is passed through Lang.getString, so it is
				// treated as a localization key.
				enemyNameLabel.text = Lang.getString(userName);	
			}	
		}
		
		/// <summary>
		/// The values go straight into the NGUI slider value, which spans 0 to 1, so callers pass
		/// fractions of max HP.
		/// </summary>
		public virtual void setHpBar(float myHp, float enemyHp)
		{
			myHpBar.value = myHp;
			enemyHpBar.value = enemyHp;
		}
		
		void Start()
		{
			// The label starts gray to show a stopped timer and is reset from TIMELIMIT. Reading
			// MyUnitList relies on Awake having found the battle manager.
			preLoadComboLabel();
			bufAlertController = new BufAlertTextController(gameObject);
			
			timeLabel.color = Color.gray;
			timeLimitSec = TIMELIMIT;
			refreshTimeLimit();         		
			
			myTeamList = new BetterList<UnitCommonModel>();
			for(int i=0;i< battleManager.MyUnitList.size;i++)
				myTeamList.Add(battleManager.MyUnitList[i].commonModel);
			
			refreshSpecialHeroBuf(myTeamList);
		}
		
		
		/// <summary>
		/// White marks a running timer.
		/// </summary>
		public override void startDeltaTimeLimit()
		{
			base.startDeltaTimeLimit();
			timeLabel.color = Color.white;
		}
		
		/// <summary>
		/// Gray marks a stopped timer.
		/// </summary>
		public override void stopDeltaTimeLimit()
		{
			base.stopDeltaTimeLimit();
			timeLabel.color = Color.gray;
		}
		
		// refresh
		protected override void refreshTimeLimit()
		{
			// The remaining time is truncated to whole seconds. For example, 125.7 gives 125, so
			// min is 2 and sec is 5, and the label reads "2:05". previousRemainTimeLimit records
			// that whole-second value.
			int iTimeLimitSec = (int)timeLimitSec;
			
			previousRemainTimeLimit = iTimeLimitSec;
			
			int min = iTimeLimitSec / 60;
			
			int sec = iTimeLimitSec % 60;
			
			string timeString = "";
			
			timeString += min + ":";
			
			if (sec < 10)
				timeString += "0" + sec;
			else
				timeString += sec;
			
			timeLabel.text = timeString;
			// The label turns red once below 11 seconds, that is when it shows 0:10 or less. The
			// red stays until another color is assigned.
			if(timeLimitSec < 11f){
			timeLabel.color = Color.red;				
			}
		}
		
		/// <summary>
		/// Hides the auto button and marks auto battle as unusable and off.
		/// </summary>
		public void setDisableAutoBattleButton()
		{
			isCanUseAutoBattle = false;
			isAutoBattleOn = false;			
			autoButtonObj.SetActive(false);
		}
		
		public void setDisableSpeed2Button()
		{
			isCanUseSpeed2 = false;
			speed2ButtonObj.SetActive(false);
		}
		
		/// <summary>
		/// Only swaps the on and off visuals and does not store the state.
		/// </summary>
		public override void setAutoBattleButton(bool isEnabled)
		{
			if (isEnabled)
			{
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

		/// <summary>
		/// Stores the state and then swaps visuals, so isSpeed2On always matches what is shown.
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
			} else {
				speed2OffLabel.gameObject.SetActive(true);
				speed2OnLabel.gameObject.SetActive(false);
				speed2OnBgLight.gameObject.SetActive(false);
				
				speed2Effect.SetActive(false);
			}
		}
		
		[global::Beebyte.Obfuscator.SkipRenameAttribute()]
		protected override void autoBattleClicked()
		{
			if(isCanUseAutoBattle)
			{
			}		
		}
		
		[global::Beebyte.Obfuscator.SkipRenameAttribute()]
		protected override void speed2Clicked()
		{
			// The flag is flipped, shown on the button, and then copied to
			// battleManager.Speed2Battle.
			if(isCanUseSpeed2)
			{
				isSpeed2On = !isSpeed2On;
				
				setSpeed2Button(isSpeed2On);
				
				if(isSpeed2On)
					battleManager.Speed2Battle = true;
				else
					battleManager.Speed2Battle = false;
			}
		}
		
		[global::Beebyte.Obfuscator.SkipRenameAttribute()]
		void retryCallback()
		{
			// setRetryConfirmed is called only when the manager really is a GodJailBattleManager.
			if(battleManager is GodJailBattleManager)
				((GodJailBattleManager)battleManager).setRetryConfirmed();
			// Resetting to 1 means the reloaded scene runs at normal speed, whatever scale was
			// active before.
			Time.timeScale = 1f;
			ServerData.SceneLoading(3f,"godjailbattle",true);
		}
	}
