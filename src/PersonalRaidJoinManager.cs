/*
 * Fills and drives one personal raid boss screen from a server JSON result. A parent
 * PersonalRaidManager calls init, which reads the boss, reward, player and ranking fields. It
 * looks up unit stat and passive rows in the shared server data and sets every label, sprite and
 * animation, writing to child references that Awake must already have cached. Update then counts
 * down the raid time and the ticket regeneration time each frame, and asks the parent to reload
 * when a ticket is due. Handler methods open reward, skill and team dialogs and buy tickets over
 * HTTP, and chargeExe and ServerConnect are named as string callbacks.
 */
using UnityEngine;
using System.Collections;
using Beebyte.Obfuscator;

using JsonFx.Json;
using JsonFx.Json.Resolvers;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Sits on the root of the raid screen; every child lookup in Awake is relative to this transform,
/// so the prefab hierarchy must keep the names used there.
/// </summary>
public class PersonalRaidJoinManager : MonoBehaviour {
	
	/// <summary>
	/// Set by init; used to reload this raid, to join it and to host the ruby purchase dialog.
	/// </summary>
	private PersonalRaidManager raidParent;
	
	private Transform rankingPanel;
	private UIGrid rankingGrid;
	private GameObject rankingGridObject;
	
	private Transform boss;
	private Transform buttonPanel;
	private Transform labelPanel;
	private UILabel bossNameLabel;
	private UILabel levelLabel;
	private UILabel hpLabel;
	private UILabel nameLabel;
	private UILabel timeLabel;
	private UILabel ticketLabel;
	private UILabel ticketTimeLabel;
	private UISprite unitSprite;
	private UISprite outLineSprite;
	private UILabel summonLevelLabel;
	private UISlider hpSlider;
	private UISprite ticketSprite1;
	private UISprite ticketSprite2;
	private UISprite ticketSprite3;
	private UISprite ticketSprite4;
	private UISprite ticketSprite5;
	private UISprite starSprite;
	private UILabel myRankLabel;
	private UISprite myOutLineSprite;
	private UISprite myUnitSprite;
	private UISprite mybgSprite;
	private UILabel myLevelLabel;
	private UILabel myNameLabel;
	private UILabel myScoreLabel;
	private UILabel bossDescLabel;
	
	private GameObject item1;
	private GameObject item2;
	private GameObject item3;
	private UISprite rewardSprite;
	private UISprite rewardSprite2;
	private UISprite rewardSprite3;
	
	private GameObject chaosItem1;
	private GameObject chaosItem2;
	private GameObject chaosItem3;
	private GameObject chaosItem4;
	private UISprite chaosRewardSprite;
	private UISprite chaosRewardSprite2;
	private UISprite chaosRewardSprite3;
	private UISprite chaosRewardSprite4;
	
	private GameObject raidButton;
	
	/// <summary>
	/// Raid id read from the result; passed back to the parent for reloads and join requests.
	/// </summary>
	private long id;
	private string myName;
	private int level;
	private string summonname;
	private int maxhp;
	private int currenthp;
	/// <summary>
	/// Seconds left in the raid; init reads it from the result and Update lowers it by the frame
	/// time. At zero or below, the raid button is greyed and raid refuses to start.
	/// </summary>
	private float time;
	/// <summary>
	/// Seconds until the next ticket; when it runs out while tickets are below maxticket, Update
	/// asks the parent for a reload.
	/// </summary>
	private float gentime;
	
	/// <summary>
	/// Boss unit data from setUnitInfo, which also carries the max skill levels that init sets for
	/// the skill popups.
	/// </summary>
	public UnitCommonModel common {
		get; set;
	}
	
	/// <summary>
	/// Stat row for the boss unit at its current grade, fetched in init.
	/// </summary>
	public UnitBaseStatModel stat {
		get; set;
	}

	/// <summary>
	/// The backing field holds the ticket count only after it has passed through xorOperateFunc,
	/// and the getter passes the stored value through the same function before returning it. All
	/// reads and writes must therefore go through the property, not the field.
	/// </summary>
	private int _raidticket;
	private int raidticket {
		get {
			return (int)EVNEREN.ServerData.xorOperateFunc(_raidticket);
		}
		set {
			_raidticket = (int)EVNEREN.ServerData.xorOperateFunc(value);
		}
	}

	private int _maxticket;
	private int maxticket {
		get {
			return (int)EVNEREN.ServerData.xorOperateFunc(_maxticket);
		}
		set {
			_maxticket = (int)EVNEREN.ServerData.xorOperateFunc(value);
		}
	}

	private int summonlevel;
	private string summonleaderid;
	private string summonCostumeId;
	
	private string rewarddesc;
	/// <summary>
	/// Ruby cost of one ticket purchase, compared against the shared cash value in charge.
	/// </summary>
	private int price;
	private string uidesc;
	private string rewardtype;
	private string rewarditem;
	private string rewarditem2;
	private string rewarditem3;
	private string rewarditem4;
	
	/// <summary>
	/// Set once Update has asked the parent for a reload after the ticket timer ran out; nothing
	/// here clears it, so each instance requests that reload at most once.
	/// </summary>
	private bool connet;
	
	private AttackModelManager atkManager;
	
	private GameObject activeObj;
	private GameObject skillObj1;
	private GameObject skillObj2;
	private GameObject skillObj3;
	
	private UISprite activeSprite;
	private UISprite skillSprite1;
	private UISprite skillSprite2;
	private UISprite skillSprite3;
	
	private UISprite activeLinkSprite;
	private UISprite skillLinkSprite1;
	private UISprite skillLinkSprite2;
	private UISprite skillLinkSprite3;
	
	private UILabel activeLabel;
	private UILabel skillLabel1;
	private UILabel skillLabel2;
	private UILabel skillLabel3;
	
	private UILabel activeLevelLabel;
	private UILabel skillLevelLabel1;
	private UILabel skillLevelLabel2;
	private UILabel skillLevelLabel3;
	
	private PassiveBufModel passiveModel;
	
	private Transform skillButtonTrans;
	
	private BetterList<int> skillBeforeList;
	private BetterList<int> skillAfterList;
	/// <summary>
	/// Names of the children that deActiveParentCallback hid, so that activeParentCallback can show
	/// exactly those again.
	/// </summary>
	private BetterList<string> activatedObjNameList = new BetterList<string>();
	
	private GameObject specialAddSpriteObj;
	private GameObject specialAddSpriteRaidObj;
	
	private GameObject chaosRewardPanelObj;
	private GameObject rewardPanelObj;
	
	/// <summary>
	/// Chosen in init from the boss unit id; it selects the reward panel, how reward ids map to
	/// slots, the aura effect and the reward popup positions.
	/// </summary>
	private bool isChaosBoss = false;

	private int skillResultNum = 0;
	/// <summary>
	/// Open reward popups, one per slot; null means the slot has no popup, which the click handlers
	/// check so they never create a second one.
	/// </summary>
	private GameObject rewardDescObj1;
	private GameObject rewardDescObj2;
	private GameObject rewardDescObj3;
	private GameObject rewardDescObj4;

	private static Dictionary<string, int> amz = null;

	/// <summary>
	/// Runs first in Awake so that both ticket values are written through their properties before
	/// anything reads them.
	/// </summary>
	private void setValues(){
	
		raidticket = 0;
		maxticket = 0;
		
	}
	
	/// <summary>
	/// Needs Awake to have cached every child reference. It reads the boss unit, rewards, the
	/// player's own row and the ranking list from result, fills the view, and returns this
	/// GameObject to the caller.
	/// </summary>
	public GameObject init(JToken result, PersonalRaidManager raidParent){
		
		CCLog.Log("result : " + result);
		this.raidParent = raidParent;
		
		EVNEREN.ServerData.personalRaidBoss = -1;
		
		common = new UnitCommonModel();
		common.setUnitInfo(result, false, 0);
		if(common.unitId != null && common.unitId.Length > 0){
			// Stats are keyed by unit id and grade joined with no separator, so unit "U1" at grade
			// 3 gives "U13". The passive key below joins the unit id and the max grade with an
			// underscore instead, as in "U1_5".
			string unitRefcol = common.unitId + common.grade;
			stat = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitRefcol];
			
			atkManager = new AttackModelManager(unitRefcol, null);
			
			// calculateUnitStat uses the stat row and the attack models built just above, so
			// common must already hold the unit info from setUnitInfo.
			common.calculateUnitStat(stat, atkManager, false);
		}
		
		string passiveRefcol = common.unitId + "_" + stat.maxGrade;
		
		CCLog.Log("passiveRefcol : " + passiveRefcol);
		
		passiveModel = (PassiveBufModel)EVNEREN.ServerData.unitid2PassiveBufModelHash[passiveRefcol];
		
		string refcol = common.unitId + "_" + common.grade;
		
		id = result.Value<long>("id");
		myName = EVNEREN.Lang.getString( result.Value<string>("name"), false);
		level = result.Value<int>("level");
		summonname = result.Value<string>("summonname");
		maxhp = result.Value<int>("maxhp");
		currenthp = result.Value<int>("currenthp");
		time = result.Value<float>("time");
		raidticket = result.Value<int>("raidticket");
		gentime = result.Value<float>("gentime");
		maxticket = result.Value<int>("MAXTICKET");
		summonlevel = result.Value<int>("summonlevel");
		summonleaderid = result.Value<string>("summonleaderid");
		summonCostumeId = result.Value<string>("costume");
	
		rewarddesc = result.Value<string>("rewarddesc");
		price = result.Value<int>("price");
		uidesc = EVNEREN.Lang.getString( result.Value<string>("uidesc"), false);
		rewardtype = result.Value<string>("rewardtype");
		
		string bossMaxStarcol = common.unitId;
		// A boss counts as chaos when the second character of its unit id is "3"; the same test
		// runs again for the aura effect. Exactly one of the two reward panels ends up active.
		isChaosBoss = bossMaxStarcol != null && bossMaxStarcol.Substring(1).StartsWith("3");
		chaosRewardPanelObj.SetActive(isChaosBoss);
		rewardPanelObj.SetActive(!isChaosBoss);

		if(isChaosBoss){
			// In the chaos layout, slot 2 shows the result's rewarditem4 and slot 4 shows
			// rewarditem2. The popups from rewardClicked2 and rewardClicked4 read the same fields,
			// so each icon and its popup stay in step.
			rewarditem = result.Value<string>("rewarditem");
			
			rewarditem2 = result.Value<string>("rewarditem4");
			rewarditem3 = result.Value<string>("rewarditem3");
			
			rewarditem4 = result.Value<string>("rewarditem2");
			
			chaosRewardSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem);
			chaosRewardSprite.spriteName = rewarditem;
			
			// Slots 2 and 4 are filled only when an id is present; slots 1 and 3 are always
			// assigned.
			if( rewarditem2 != null && rewarditem2.Length > 0){
				chaosRewardSprite2.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem2);
				chaosRewardSprite2.spriteName = rewarditem2;
			}
			
			chaosRewardSprite3.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem3);
			chaosRewardSprite3.spriteName = rewarditem3;
			
			if( rewarditem4 != null && rewarditem4.Length > 0){
				chaosRewardSprite4.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem4);
				chaosRewardSprite4.spriteName = rewarditem4;
			}
		}else{
			rewarditem = result.Value<string>("rewarditem");
			rewarditem2 = result.Value<string>("rewarditem2");
			rewarditem3 = result.Value<string>("rewarditem3");
			rewarditem4 = result.Value<string>("rewarditem4");
			
			rewardSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem);
			rewardSprite.spriteName = rewarditem;
			
			rewardSprite2.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem2);
			rewardSprite2.spriteName = rewarditem2;
		
			rewardSprite3.atlas = EVNEREN.ServerData.changeStringToAtlas(rewarditem3);
			rewardSprite3.spriteName = rewarditem3;
		}

		UIAtlas atlas = null;
		// With a myinfo object the player has a ranking entry. Otherwise the row is built from the
		// my* fields, with a dash as rank and a fixed score text.
		if(result.Value<JToken>("myinfo") != null){
			JToken infoToken = result.Value<JToken>("myinfo");
			
			int myRanking = infoToken.Value<int>("ranking");
			myRankLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00139", false),new string[]{myRanking.ToString()});
			
			string leaderid = infoToken.Value<string>("leaderid");
			atlas = EVNEREN.ServerData.changeStringToAtlas(leaderid);
			myOutLineSprite.atlas = atlas;
			myUnitSprite.atlas = atlas;
			mybgSprite.atlas = atlas;
			UnitBaseStatModel unitStat = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[leaderid];
			string mPrefabs = unitStat.prefabs;
			
			// A non-empty shared hero costume id replaces the unit's prefab name as the portrait
			// sprite name.
			if(!string.IsNullOrEmpty(EVNEREN.ServerData.heroCostumeid)){
				mPrefabs = EVNEREN.ServerData.heroCostumeid;
			}
			// The grade is the last character of the leader id, parsed as a digit, so an id ending
			// in "4" picks the outline colour for grade 4. A non-digit final character makes
			// int.Parse throw.
			int grade = int.Parse(leaderid.Substring(leaderid.Length - 1, 1));
			
			myOutLineSprite.color = EVNEREN.ServerData.getUnitOutLineColor(grade);

			myUnitSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(leaderid);
			myUnitSprite.spriteName = mPrefabs;
			
			myLevelLabel.text = "Lv." + infoToken.Value<int>("level");

			// The guild name is appended in brackets inside an NGUI colour tag, which [-] closes.
			if( infoToken.Value<string>("guild") != null && infoToken.Value<string>("guild").Length > 0 ){
				myNameLabel.text = infoToken.Value<string>("name")+"[BDBDBD]["+infoToken.Value<string>("guild")+"][-]";
			}else{
				myNameLabel.text = infoToken.Value<string>("name");
			}
			
			// The DisciplesBG object beside the portrait shows only when the leader's stat row has
			// a non-empty apo_buf1.
			if(!string.IsNullOrEmpty(unitStat.apo_buf1)){
				specialAddSpriteObj.gameObject.SetActive(true);
				
			}else{
				specialAddSpriteObj.gameObject.SetActive(false);
				
			}
			
			int myscore = infoToken.Value<int>("score");
			// Scores of 1000 or more are shown in thousands using integer division, so 12345
			// becomes "12k". The player's percentage from per follows in brackets in both cases.
			if( myscore >= 1000){
				myScoreLabel.text = LangFormatString.formatString( EVNEREN.Lang.getString("CL00171", false), new string[]{EVNEREN.ServerData.getNumberFormatComma(myscore/1000) + "k" }) +  "("+infoToken.Value<int>("per")+"%)";
			}else{
				myScoreLabel.text = LangFormatString.formatString( EVNEREN.Lang.getString("CL00171", false), new string[]{EVNEREN.ServerData.getNumberFormatComma(infoToken.Value<int>("score")) })+  "("+infoToken.Value<int>("per")+"%)";
			}

		}else{
			
			string myleaderid = result.Value<string>("myleaderid");
			UnitBaseStatModel unitStat = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[myleaderid];
			
			string leaderid = myleaderid;
			
			string mPrefabs = unitStat.prefabs;
			
			if(!string.IsNullOrEmpty(EVNEREN.ServerData.heroCostumeid)){
				mPrefabs = EVNEREN.ServerData.heroCostumeid;
			}
			
			atlas = EVNEREN.ServerData.changeStringToAtlas(leaderid);
			myOutLineSprite.atlas = atlas;
			myUnitSprite.atlas = atlas;
			mybgSprite.atlas = atlas;
			
			myUnitSprite.spriteName = mPrefabs;
			
			int grade = int.Parse(myleaderid.Substring(myleaderid.Length - 1, 1));
			myOutLineSprite.color = EVNEREN.ServerData.getUnitOutLineColor(grade);
		
			if(!string.IsNullOrEmpty(unitStat.apo_buf1)){
				specialAddSpriteObj.gameObject.SetActive(true);
			}else{
				specialAddSpriteObj.gameObject.SetActive(false);
			}
			
			myRankLabel.text = "-";
			myLevelLabel.text = "Lv." + result.Value<int>("mylevel");

			if( result.Value<string>("myguild") != null && result.Value<string>("myguild").Length > 0 ){
				myNameLabel.text = result.Value<string>("myname") + "[BDBDBD]["+result.Value<string>("myguild")+"][-]";
			}else{
				myNameLabel.text = result.Value<string>("myname");
			}
			
			myScoreLabel.text = EVNEREN.Lang.getString( "CL01049", false);
		}

		// Of the five sprites, the first raidticket show "Raidticket1" and the rest show
		// "Raidticket2"; a count of 3 gives three of the first and two of the second. A count
		// outside 0 to 5 leaves the sprites as they were, though the label below still shows the
		// number.
		if(raidticket == 0){
			ticketSprite1.spriteName = "Raidticket2";
			ticketSprite2.spriteName = "Raidticket2";
			ticketSprite3.spriteName = "Raidticket2";
			ticketSprite4.spriteName = "Raidticket2";
			ticketSprite5.spriteName = "Raidticket2";
		}else if(raidticket == 1){
			ticketSprite1.spriteName = "Raidticket1";
			ticketSprite2.spriteName = "Raidticket2";
			ticketSprite3.spriteName = "Raidticket2";
			ticketSprite4.spriteName = "Raidticket2";
			ticketSprite5.spriteName = "Raidticket2";
		}else if(raidticket == 2){
			ticketSprite1.spriteName = "Raidticket1";
			ticketSprite2.spriteName = "Raidticket1";
			ticketSprite3.spriteName = "Raidticket2";
			ticketSprite4.spriteName = "Raidticket2";
			ticketSprite5.spriteName = "Raidticket2";
		}else if(raidticket == 3){
			ticketSprite1.spriteName = "Raidticket1";
			ticketSprite2.spriteName = "Raidticket1";
			ticketSprite3.spriteName = "Raidticket1";
			ticketSprite4.spriteName = "Raidticket2";
			ticketSprite5.spriteName = "Raidticket2";
		}else if(raidticket == 4){
			ticketSprite1.spriteName = "Raidticket1";
			ticketSprite2.spriteName = "Raidticket1";
			ticketSprite3.spriteName = "Raidticket1";
			ticketSprite4.spriteName = "Raidticket1";
			ticketSprite5.spriteName = "Raidticket2";
		}else if(raidticket == 5){
			ticketSprite1.spriteName = "Raidticket1";
			ticketSprite2.spriteName = "Raidticket1";
			ticketSprite3.spriteName = "Raidticket1";
			ticketSprite4.spriteName = "Raidticket1";
			ticketSprite5.spriteName = "Raidticket1";
		}
		
		ticketLabel.text = "x " + raidticket;
		
		summonLevelLabel.text = "Lv. " + summonlevel;
		// Current HP over max HP as a float fraction, so 300 of 1200 gives 0.25.
		hpSlider.value = currenthp / (float)maxhp;
		
		hpLabel.text = currenthp + " / " + maxhp;
		bossNameLabel.text = myName;
		
		// The level text is blank when level is not positive or when the unit id begins with "C3".
		if(level > 0 && !common.unitId.StartsWith("C3")){
			levelLabel.text = "Lv." + level;		
		}else{
			levelLabel.text = string.Empty;
		}
		nameLabel.text = "[ffffff]" + summonname;		
		bossDescLabel.text = uidesc;
		
		atlas = EVNEREN.ServerData.changeStringToAtlas(summonleaderid);
		unitSprite.atlas = atlas;
		outLineSprite.atlas = atlas;
		
		// Uses the same last-digit grade rule as the player's leader portrait.
		int summarionGrade = int.Parse(summonleaderid.Substring(summonleaderid.Length - 1, 1));
		outLineSprite.color = EVNEREN.ServerData.getUnitOutLineColor(summarionGrade);

		string prefabsString = null;

		// A costume id takes priority. Otherwise the leader's prefab name from the stat table is
		// used, and the sprite name stays null when that id has no row.
		if(!string.IsNullOrEmpty(summonCostumeId)){
			prefabsString = summonCostumeId;
		}else{
			UnitBaseStatModel leadtStat = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[summonleaderid];
			if(leadtStat != null){
				prefabsString = leadtStat.prefabs;
			}
		}
		unitSprite.spriteName = prefabsString;
		
		// With the boss dead or the time out, the scale, message and button components are
		// switched off so the button no longer reacts. Its sprite is tinted grey at 155/255 per
		// channel.
		if(currenthp < 1 || time <= 0){
			raidButton.GetComponent<UIButtonScale>().enabled = false;
			raidButton.GetComponent<UIButtonMessage>().enabled = false;
			raidButton.GetComponent<UIButton>().enabled = false;
			
			raidButton.GetComponentInChildren<UISprite>().color = new Color( 155/255.0f , 155/255.0f , 155/255.0f );
		}
		
		// The sprite name joins the current grade, "Star" and the max grade, so grade 3 of 5 gives
		// "3Star5".
		starSprite.spriteName = common.grade + "Star" + stat.maxGrade;
		
		// Spawns the boss's battle prefab under RaidInfoPanel/Anim for display. Removing its
		// UnitManager component leaves the visuals and animation.
		GameObject animationZone = 	NGUITools.AddChild(this.transform.FindChild("RaidInfoPanel").FindChild("Anim").gameObject, (GameObject)ResourceFactory.Load("prefabs/battle/UNIT/"+stat.prefabs));
		Destroy(animationZone.GetComponent<UnitManager>());
		
		Transform anim = animationZone.transform.FindChild("animMon");
		// A living boss loops "stand"; a dead one plays "down" once without looping.
		if(currenthp > 0){
			anim.FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
		}else{
			anim.FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "down", false);
		}
		
		// Sorting order 3 on the unit renderer against 2 on the aura particles draws the aura
		// behind the boss.
		animationZone.GetComponentInChildren<Renderer>().sortingOrder = 3;
		
		if(bossMaxStarcol != null &&bossMaxStarcol.Substring(1).StartsWith("3")){
			GameObject chaosDuraton = NGUITools.AddChild(anim.gameObject, (GameObject)ResourceFactory.Load("prefabs/PersonalRaid/chaosBossAuraEffect"));
			
			ParticleSystemRenderer[] children = chaosDuraton.GetComponentsInChildren<ParticleSystemRenderer>();
			
			for (int i = 0; i < children.Length; i++) {
				children[i].sortingOrder = 2;
			}
			
			// Aura size follows the displayed boss height relative to 300. With unitHeight 450 at
			// scale 1, compareValue is 1.5, so the particles start at size 1.5, or 1.7 for those
			// whose name contains "2". They sit 50 units up, from (1.5 - 1) * 100.
			float orgHeight = stat.unitHeight * anim.FindChild("anim").transform.localScale.x;
			float compareValue = orgHeight / 300;
			
			ParticleSystem[] particles = chaosDuraton.GetComponentsInChildren<ParticleSystem>();
			
			foreach(var particleMap in particles){
				float newScale = compareValue;
				if (particleMap.gameObject.name.Contains("2")) {
					newScale = newScale + 0.2f;
				}
				particleMap.startSize = newScale;
				float changeValue = (compareValue - 1) * 100;
				particleMap.transform.localPosition = new Vector3(0,changeValue, 0);
			}
		}
		
		// The active skill button is hidden unless the boss has a first skill attack model and a
		// passive row.
		if(atkManager.skillAttackModel1 != null && passiveModel != null){
			activeSprite.spriteName = passiveModel.skillIcon1;
		}else{
			activeObj.SetActive(false);
		}
		
		if(passiveModel != null){
			// Button visibility uses the unlock count of the max-grade stat row, while the greying
			// further down uses the current-grade row. A passive unlocked only at a higher grade
			// is therefore shown but greyed.
			UnitBaseStatModel tmpStat = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade];
			CCLog.Log(common.unitId + common.maxGrade);
			
			int unlockPassiveNum = tmpStat.unlockPassiveNum;
			
			skillObj1.SetActive( unlockPassiveNum>0 );
			skillObj2.SetActive( unlockPassiveNum>1 );
			skillObj3.SetActive( unlockPassiveNum>2 );

			skillSprite1.spriteName = passiveModel.passiveIcon1;
			skillSprite2.spriteName = passiveModel.passiveIcon2;
			skillSprite3.spriteName = passiveModel.passiveIcon3;
		
			activeLinkSprite.gameObject.SetActive(false);
		
			skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
			skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
			skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;
			
			// common carries these levels into the active skill popup and into the makePassiveDesc
			// calls of the passive handlers.
			common.skillLevel = stat.activeMaxSkillLevel;
			common.passiveLevel1 = stat.passiveMaxSkillLevel1;
			common.passiveLevel2 = stat.passiveMaxSkillLevel2;
			common.passiveLevel3 = stat.passiveMaxSkillLevel3;
			
			activeLevelLabel.text = "Lv."+common.skillLevel;		// 보스들은 맥스
			skillLevelLabel1.text = "Lv."+common.passiveLevel1;
			skillLevelLabel2.text = "Lv."+common.passiveLevel2;
			skillLevelLabel3.text = "Lv."+common.passiveLevel3;
		}
		
		if(stat.unlockPassiveNum < 1){
			skillSprite1.color = Color.gray;
			skillLinkSprite1.color = Color.gray;
			skillLabel1.color = Color.gray;
			skillLevelLabel1.color = Color.gray;
			skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
		}
		if(stat.unlockPassiveNum < 2){
			skillSprite2.color = Color.gray;
			skillLinkSprite2.color = Color.gray;
			skillLabel2.color = Color.gray;
			skillLevelLabel2.color = Color.gray;
			skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
		}
		if(stat.unlockPassiveNum < 3){
			skillSprite3.color = Color.gray;
			skillLinkSprite3.color = Color.gray;
			skillLabel3.color = Color.gray;
			skillLevelLabel3.color = Color.gray;
			skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
		}
		// Each ranking entry gets its own item under the grid, initialised with a second argument
		// of 0. The grid is repositioned once, after all items are added, and an empty list leaves
		// it empty.
		JArray ranking = result.Value<JArray>("list");
		
		GameObject rankItem = (GameObject)ResourceFactory.Load("prefabs/PersonalRaid/personalRaidRankItem");
		
		for(int i = 0; i < ranking.Count; i++){
			var tempRankingObj = NGUITools.AddChild(rankingGridObject, rankItem);
			var rankItemScript = tempRankingObj.GetComponent<PersonalRaidRankItem>();
			rankItemScript.init(ranking[i],0);
		}
		
		rankingGrid.Reposition();
		
		// During the raid tutorial, opening this screen advances the tutorial step, keyed by this
		// object's name.
		if( TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID){
			EVNEREN.ServerData.nextTutorial(this.gameObject.name);
		}
		
		// Deferred so that the panel reset runs a frame after the grid has been filled.
		StartCoroutine(delaySet());
		
		return this.gameObject;
	}

	/// <summary>
	/// Waits one frame, then zeroes the ranking panel's position and clip offset so the scroll view
	/// starts from its origin.
	/// </summary>
	private IEnumerator delaySet(){
		yield return null;
		
		rankingPanel.localPosition = new Vector3(0,0,0);
		rankingPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
	}
	
	
	/// <summary>
	/// With enough rubies it opens a confirmation whose accept callback is the method named
	/// "chargeExe" on this object. Otherwise it opens the ruby purchase dialog on the parent.
	/// </summary>
	[SkipRename]
	private void charge(){
		
		if( EVNEREN.ServerData.cash >= price){
			EVNEREN.ServerData.consumeDialog(gameObject, "chargeExe", EVNEREN.Lang.getString("CL00576", false), "ruby", price.ToString(), EVNEREN.Lang.getString("CL00577", false),EVNEREN.Lang.getString("CL00578", false), null);
		}else{
			EVNEREN.ServerData.rubyPurchaseDialog(raidParent.gameObject);
		}
	}
	
	/// <summary>
	/// Shows the loading overlay, then posts the standard client fields plus the command
	/// purchaseTicket as JSON to the personal raid URL. The reply reaches ServerConnect, which is
	/// named in the request, and that method removes the overlay.
	/// </summary>
	[SkipRename]
	private void chargeExe(){
		EVNEREN.ServerData.ServerLoading();
		
		
		Hashtable param = new Hashtable();
		param.Add("lang", EVNEREN.ServerData.lang);
		param.Add("svr", EVNEREN.ServerData.svr);
		param.Add("platform", EVNEREN.ServerData.platform);
		param.Add("uid", EVNEREN.ServerData.uid);
		param.Add("server", EVNEREN.ServerData.serverNum);
		
		param.Add("command", "purchaseTicket");

		string postData = JsonWriter.Serialize(param);
		
		HTTPREQUEST.HttpRequest t = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PRAID, gameObject, postData, 1, 0, "ServerConnect");
		StartCoroutine( t.send() );
	
    }
	
	/// <summary>
	/// Handles replies by their command field; the loading overlay is removed first for every
	/// reply, and commands other than the two cases do nothing more.
	/// </summary>
	[SkipRename]
	public void ServerConnect(string text) {
		
		EVNEREN.ServerData.ServerLoadingDelete();
		
		string command = null;
		
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		
		command = result.Value<string>("command");
		
		switch(command){
			case "purchaseTicket" :
				
				// The server's cash value replaces the local one. The parent then reloads this
				// raid by id, so the new ticket count comes from a fresh result.
				EVNEREN.ServerData.cash = result.Value<int>("cash");
				EVNEREN.ServerData.refreshGoldNCash();
				
				raidParent.raid_info(id);
				
				EVNEREN.ServerData.showToast(result.Value<string>("msg"), false);
				
				// With the flag set, the cash data from the reply is turned into a parameter
				// string and reported as a currency event.
				if(EVNEREN.ServerData.isTapjoyOn){
					var tjResult = result.Value<JToken>("tapjoycashdata");
			
			    	string contentId = "레이드충전";
			
			    	string parameter = TapjoyUnityManager.getCashParameter(tjResult);
			    	TapjoyUnityManager.trackEvent("Currency", "루비", contentId, parameter, 0);
		    	}
				
				break;	
			case "notice" : 
				EVNEREN.ServerData.showToast(result.Value<string>("msg"),false);
				break;
		}
	}
	
	/// <summary>
	/// Creates the reward info popup for slot 1 only if none is open. It is parented to the chaos
	/// or normal item, set 90 units up with an x that depends on the layout, and rewardRelease1
	/// destroys it and clears the field so a later click builds a new one.
	/// </summary>
	[SkipRename]
    private void rewardClicked1(){
    	
    	if(rewardDescObj1 == null){
    		var parentObj = isChaosBoss ? chaosItem1 : item1;
    		rewardDescObj1 = NGUITools.AddChild(parentObj, (GameObject)ResourceFactory.Load("prefabs/WorldMapDialog/rewardinfoItem"));
			
			rewardDescObj1.GetComponent<StarRewardItem>().raidInit(rewarditem, 1, 1, isChaosBoss);
			
			rewardDescObj1.transform.localPosition = isChaosBoss ? new Vector3(-0f, 90f, 0) : new Vector3(-11.22f,90f,0);

			rewardDescObj1.name = "rewardDesc";    		
    	}
    }
	
	[SkipRename]
    private void rewardRelease1(){
		if(rewardDescObj1 != null){
			Destroy(rewardDescObj1);
			rewardDescObj1 = null;
		}
    }
	
	/// <summary>
	/// Works like slot 1 for slot 2; in the chaos layout rewarditem2 holds the result's
	/// rewarditem4.
	/// </summary>
	[SkipRename]
    private void rewardClicked2(){
    	if(rewardDescObj2 == null){
    		var parentObj = isChaosBoss ? chaosItem2 : item2;
    		rewardDescObj2 = NGUITools.AddChild(parentObj, (GameObject)ResourceFactory.Load("prefabs/WorldMapDialog/rewardinfoItem"));
			
			rewardDescObj2.GetComponent<StarRewardItem>().raidInit(rewarditem2, 1, 2, isChaosBoss);
			
			rewardDescObj2.transform.localPosition = isChaosBoss ? new Vector3(-70f, 90f,0) : new Vector3(-96f,90,0);

			rewardDescObj2.name = "rewardDesc";
    	}
    }
	
	[SkipRename]
    private void rewardRelease2(){
		if(rewardDescObj2 != null){
			Destroy(rewardDescObj2);
			rewardDescObj2 = null;
		}
    }
	
	/// <summary>
	/// Works like slot 1 for slot 3, which reads rewarditem3 in both layouts.
	/// </summary>
	[SkipRename]
    private void rewardClicked3(){
    	if(rewardDescObj3 == null){
    		var parentObj = isChaosBoss ? chaosItem3 : item3;
    		rewardDescObj3 = NGUITools.AddChild(parentObj, (GameObject)ResourceFactory.Load("prefabs/WorldMapDialog/rewardinfoItem"));
			
			rewardDescObj3.GetComponent<StarRewardItem>().raidInit(rewarditem3, 1, 3, isChaosBoss);
			
			rewardDescObj3.transform.localPosition = isChaosBoss ? new Vector3(-140, 90f,0) : new Vector3(-181f, 90f,0);
			
			rewardDescObj3.name = "rewardDesc";
       	}
    }
	
	[SkipRename]
    private void rewardRelease3(){
		if(rewardDescObj3 != null){
			Destroy(rewardDescObj3);
			rewardDescObj3 = null;
		}
    }
	
	
	/// <summary>
	/// Always parents the popup to chaosItem4, whatever isChaosBoss holds; only the x offset
	/// depends on the flag.
	/// </summary>
	[SkipRename]
    private void rewardClicked4(){
    	if(rewardDescObj4 == null){
    		rewardDescObj4 = NGUITools.AddChild(chaosItem4, (GameObject)ResourceFactory.Load("prefabs/WorldMapDialog/rewardinfoItem"));
			
			rewardDescObj4.GetComponent<StarRewardItem>().raidInit(rewarditem4, 1, 4, isChaosBoss);
			
			rewardDescObj4.transform.localPosition = isChaosBoss ? new Vector3(-210, 90f,0) : new Vector3(-181f, 90f,0);
			
			rewardDescObj4.name = "rewardDesc";
       	}
    }
	
	[SkipRename]
    private void rewardRelease4(){
		if(rewardDescObj4 != null){
			Destroy(rewardDescObj4);
			rewardDescObj4 = null;
		}
    }
	
	
	/// <summary>
	/// The checks run in order, time, then boss HP, then tickets, and the first that fails picks
	/// the toast. With time 0 and HP 0 the player sees CL00569, not CL00570. Only when all three
	/// are positive does it open the team dialog for "PRAID" at y -800.
	/// </summary>
	[SkipRename]
	public void raid(){
		
		if(time > 0){
			if(currenthp > 0){
				if(raidticket > 0){
										
					if( TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID){
						EVNEREN.ServerData.nextTutorial(this.gameObject.name);
					}
					
					var dialog = EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.teamDialogPanel, (GameObject)ResourceFactory.Load("prefabs/TeamDialog/TeamDialog"));
					dialog.GetComponent<TeamDialog>().init(gameObject, "PRAID", 0, true);
					dialog.transform.localPosition = new Vector3(0,-800,-50);
				
				}else{
					EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL00574", false), false);
				}
			}else{
				EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL00570", false), false);
			}
		}else{
			EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL00569", false), false);	
		}
	}


 	/// <summary>
 	/// Opens the chaos or normal reward table prefab under the object named DialogPanel, which is
 	/// found by name, and places it at z -100.
 	/// </summary>
 	[SkipRename]
    private void reward(){
		string prefabsString = isChaosBoss ? "prefabs/PersonalRaid/chaosRaidRewardPrefab" : "prefabs/PersonalRaid/personalRaidRewardPrefab";
		GameObject chaosRewardPrefab = NGUITools.AddChild(GameObject.Find("DialogPanel"), (GameObject)ResourceFactory.Load(prefabsString));
		chaosRewardPrefab.transform.localPosition = new Vector3(0,0,-100);
    }
	
	/// <summary>
	/// Shows every direct child whose name deActiveParentCallback recorded, then clears the list.
	/// Children that share a recorded name all come back.
	/// </summary>
	[SkipRename]
	void activeParentCallback(){
		
		int size = this.transform.childCount;
		for (int i = 0; i < size; i++) {
			GameObject child = this.transform.GetChild(i).gameObject;
			
			if (activatedObjNameList.Contains(child.name)) {
				child.SetActive(true);
			}
		}
		
		activatedObjNameList.Clear();
		
	}
	
	/// <summary>
	/// Hides each direct child that is active in the hierarchy and records its name. If this object
	/// is itself inactive, no child counts as active and nothing is recorded. A second call before
	/// the restore adds nothing, since the children are already hidden.
	/// </summary>
	[SkipRename]
	void deActiveParentCallback(){
		int size = this.transform.childCount;
		
		for (int i = 0; i < size; i++) {
			GameObject child = this.transform.GetChild(i).gameObject;
			
			if(child.activeInHierarchy){
				activatedObjNameList.Add(child.name);
				child.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Forwards this raid's id to the parent's join request.
	/// </summary>
	[SkipRename]
	public void requestjoinLoad(){
		raidParent.requestjoinLoad(id);
	}
	
	/// <summary>
	/// Caches every child the view writes to, using fixed paths under this transform. A renamed
	/// child makes FindChild return null, and the chained call then throws. init depends on all of
	/// these being set.
	/// </summary>
	void Awake(){
		
		setValues();
		
		rankingPanel = this.transform.FindChild("RaidRankPanel").FindChild("RankingPanel");
		rankingGrid = rankingPanel.FindChild("Grid").GetComponent<UIGrid>();
		rankingGridObject = rankingGrid.gameObject;
		
		boss = this.transform.FindChild("RaidInfoPanel");
		labelPanel = boss.FindChild("LabelPanel");
		
		buttonPanel = boss.FindChild("ButtonPanel");
		
		raidButton = buttonPanel.FindChild("RaidButton").gameObject;
		
		bossNameLabel = labelPanel.FindChild("BossNameLabel").GetComponent<UILabel>();	
		levelLabel = labelPanel.FindChild("BossLevel").GetComponent<UILabel>();	
		hpLabel = labelPanel.FindChild("HpLabel").GetComponent<UILabel>();	
		timeLabel = labelPanel.FindChild("TimeLabel").GetComponent<UILabel>();	
		ticketLabel = labelPanel.FindChild("TicketLabel").GetComponent<UILabel>();	
		ticketTimeLabel = labelPanel.FindChild("TicketTimeLabel").GetComponent<UILabel>();	
		bossDescLabel = labelPanel.FindChild("bossDescLabel").GetComponent<UILabel>();	
		
		hpSlider = boss.FindChild("HpSlider").GetComponent<UISlider>();	
		
		nameLabel = boss.FindChild("FinderPanel").FindChild("NameLabel").GetComponent<UILabel>();	
		summonLevelLabel = boss.FindChild("FinderPanel").FindChild("summonLevelLabel").GetComponent<UILabel>();	
		unitSprite = boss.FindChild("FinderPanel").FindChild("UnitSprite").GetComponent<UISprite>();	
		outLineSprite = boss.FindChild("FinderPanel").FindChild("OutLineSprite").GetComponent<UISprite>();	
		
		Transform ticketPanel = boss.FindChild("TicketPanel");
		ticketSprite1 = ticketPanel.FindChild("TicketSprite1").GetComponent<UISprite>();
		ticketSprite2 = ticketPanel.FindChild("TicketSprite2").GetComponent<UISprite>();
		ticketSprite3 = ticketPanel.FindChild("TicketSprite3").GetComponent<UISprite>();
		ticketSprite4 = ticketPanel.FindChild("TicketSprite4").GetComponent<UISprite>();
		ticketSprite5 = ticketPanel.FindChild("TicketSprite5").GetComponent<UISprite>();
		
		starSprite = boss.FindChild("StarPanel").FindChild("starSprite").GetComponent<UISprite>();
		
		myRankLabel = this.transform.FindChild("UserInfoPanel").FindChild("LabelPanel").FindChild("MyRankLabel").GetComponent<UILabel>();
		myLevelLabel = this.transform.FindChild("UserInfoPanel").FindChild("LabelPanel").FindChild("MyLevelLabel").GetComponent<UILabel>();
		myNameLabel = this.transform.FindChild("UserInfoPanel").FindChild("LabelPanel").FindChild("MyNameLabel").GetComponent<UILabel>();
		myScoreLabel = this.transform.FindChild("UserInfoPanel").FindChild("LabelPanel").FindChild("MyScoreLabel").GetComponent<UILabel>();
		
		myOutLineSprite = this.transform.FindChild("UserInfoPanel").FindChild("UserPanel").FindChild("MyOutLineSprite").GetComponent<UISprite>();
		myUnitSprite = this.transform.FindChild("UserInfoPanel").FindChild("UserPanel").FindChild("MyUnitSprite").GetComponent<UISprite>();
		mybgSprite = this.transform.FindChild("UserInfoPanel").FindChild("UserPanel").FindChild("MybgSprite").GetComponent<UISprite>();
		
		Transform rewardTrans = boss.FindChild("RewardItemPanel");
		rewardPanelObj = rewardTrans.gameObject;
		item1 = rewardTrans.FindChild("Item1").gameObject;
		item2 = rewardTrans.FindChild("Item2").gameObject;
		item3 = rewardTrans.FindChild("Item3").gameObject;
		rewardSprite = rewardTrans.FindChild("Item1").FindChild("RewardSprite").GetComponent<UISprite>();
		rewardSprite2 = rewardTrans.FindChild("Item2").FindChild("RewardSprite").GetComponent<UISprite>();
		rewardSprite3 = rewardTrans.FindChild("Item3").FindChild("RewardSprite").GetComponent<UISprite>();
		
		Transform chaosRewardTrans = boss.FindChild("ChaosRewardItemPanel");
		chaosRewardPanelObj = chaosRewardTrans.gameObject;
		chaosItem1 = chaosRewardTrans.FindChild("Item1").gameObject;
		chaosItem2 = chaosRewardTrans.FindChild("Item2").gameObject;
		chaosItem3 = chaosRewardTrans.FindChild("Item3").gameObject;
		chaosItem4 = chaosRewardTrans.FindChild("Item4").gameObject;
		chaosRewardSprite = chaosItem1.transform.FindChild("RewardSprite").GetComponent<UISprite>();
		chaosRewardSprite2 = chaosItem2.transform.FindChild("RewardSprite").GetComponent<UISprite>();
		chaosRewardSprite3 = chaosItem3.transform.FindChild("RewardSprite").GetComponent<UISprite>();
		chaosRewardSprite4 = chaosItem4.transform.FindChild("RewardSprite").GetComponent<UISprite>();
		
		skillButtonTrans = boss.FindChild("skillPanel");
		
		activeObj = skillButtonTrans.FindChild("activeSkillButton").gameObject;
		skillObj1 = skillButtonTrans.FindChild("skillButton1").gameObject;
		skillObj2 = skillButtonTrans.FindChild("skillButton2").gameObject;
		skillObj3 = skillButtonTrans.FindChild("skillButton3").gameObject;
		
		activeSprite = activeObj.transform.FindChild("skillIcon").GetComponent<UISprite>();
		skillSprite1 = skillObj1.transform.FindChild("skillIcon").GetComponent<UISprite>();
		// The second and third passive icons live under a child named "Sprite", not "skillIcon" as
		// for the first.
		skillSprite2 = skillObj2.transform.FindChild("Sprite").GetComponent<UISprite>();
		skillSprite3 = skillObj3.transform.FindChild("Sprite").GetComponent<UISprite>();
		
		activeLinkSprite = activeObj.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite1 = skillObj1.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite2 = skillObj2.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite3 = skillObj3.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		
		activeLabel = skillButtonTrans.FindChild("labelPanel").FindChild("activeSkillLabel").GetComponent<UILabel>();
		skillLabel1 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel1").GetComponent<UILabel>();
		skillLabel2 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel2").GetComponent<UILabel>();
		skillLabel3 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel3").GetComponent<UILabel>();
		
		activeLevelLabel = skillButtonTrans.FindChild("activeSkillButton").FindChild("activeSkillLevel").GetComponent<UILabel>();
		skillLevelLabel1 = skillButtonTrans.FindChild("skillButton1").FindChild("skillLevel1").GetComponent<UILabel>();
		skillLevelLabel2 = skillButtonTrans.FindChild("skillButton2").FindChild("skillLevel2").GetComponent<UILabel>();
		skillLevelLabel3 = skillButtonTrans.FindChild("skillButton3").FindChild("skillLevel3").GetComponent<UILabel>();
		
		specialAddSpriteObj = base.transform.FindChild("UserInfoPanel/UserPanel/DisciplesBG").gameObject;
		specialAddSpriteRaidObj = base.transform.FindChild("RaidInfoPanel/FinderPanel/DisciplesBG").gameObject;
	}
	
	
	/// <summary>
	/// Adds a skill popup under the active button. It passes the first attack model, the passive
	/// row, common with its max skill level, and the BOSS type.
	/// </summary>
	[SkipRename]
	private void activeClicked(){
	
		GameObject skillButton = NGUITools.AddChild(activeObj, (GameObject)ResourceFactory.Load("prefabs/UnitDialog/SkillPopupButton"));
		skillButton.GetComponent<SkillPopupScript>().init(atkManager.skillAttackModel1, passiveModel, common, 1, false, SkillPopupScript.TYPE.BOSS);
	}
	
	
	/// <summary>
	/// Builds passive description 1 from the passive row, stat and common, then adds a popup under
	/// the first passive button. Unlike the reward popups, there is no check for one already open.
	/// </summary>
	[SkipRename]
	private void passive1Clicked(){
		string passiveName = EVNEREN.ServerData.makePassiveDesc(passiveModel,stat,common,1);
		
		GameObject skillButton = NGUITools.AddChild(skillObj1, (GameObject)ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton"));
		skillButton.GetComponent<PassivePopupButton>().init(passiveName, PassivePopupButton.TYPE.BOSS, 1);
	}
	
	/// <summary>
	/// Same as passive1Clicked for index 2, under the second passive button.
	/// </summary>
	[SkipRename]
	private void passive2Clicked(){
		string passiveName = EVNEREN.ServerData.makePassiveDesc(passiveModel,stat,common,2);
		
		GameObject skillButton = NGUITools.AddChild(skillObj2, (GameObject)ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton"));
		skillButton.GetComponent<PassivePopupButton>().init(passiveName, PassivePopupButton.TYPE.BOSS, 2);
	}
	
	/// <summary>
	/// Same as passive1Clicked for index 3, under the third passive button.
	/// </summary>
	[SkipRename]
	private void passive3Clicked(){
		string passiveName = EVNEREN.ServerData.makePassiveDesc(passiveModel,stat,common,3);
		
		GameObject skillButton = NGUITools.AddChild(skillObj3, (GameObject)ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton"));
		skillButton.GetComponent<PassivePopupButton>().init(passiveName, PassivePopupButton.TYPE.BOSS, 3);
	}
	
	/// <summary>
	/// The countdown runs only while the boss is alive. A dead boss shows the red CL00568 text, and
	/// an expired timer shows the red CL00567 text. time can fall below zero by one frame's delta
	/// before the expired text takes over.
	/// </summary>
	void Update(){
		
		if(currenthp > 0){
			
			if(time > 0){
				time -= Time.deltaTime;
				timeLabel.text = EVNEREN.ServerData.TimeText(time);	
			}else{
				timeLabel.text = "[FF0000]" + EVNEREN.Lang.getString("CL00567", false);		
			}
		}else{
			timeLabel.text = "[FF0000]" + EVNEREN.Lang.getString("CL00568", false);	
		}
		
		// When gentime reaches zero with tickets below maxticket, one reload is requested through
		// the parent and connet blocks repeats. At full tickets the timer label is blanked.
		if(gentime > 0){
			gentime -= Time.deltaTime;
			
			ticketTimeLabel.text = EVNEREN.ServerData.TimeText(gentime);
		}else{
			if(raidticket < maxticket){
				if(!connet){
					connet = true;
					raidParent.raid_info(id);
				}
			}else{
				ticketTimeLabel.text = "";	
			}
		}
	}
}
