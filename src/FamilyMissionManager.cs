/*
 * Runs a mission panel. Start asks the server for mission data, and ServerConnect reads the "load"
 * reply into counters, a mission list and a special reward list. It then rebuilds the mission
 * grid, the "new" badges, three reward posters and the chosen banner. The four category tabs each
 * show their own button strip and pick a default sub-type, whose method sets currentMissionType
 * and calls setGridItem to refill the grid. banner1 to banner3 share currentSpecialCount with
 * left, right and rewardS. Awake must run before anything else, since every other method uses the
 * transforms it looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FamilyMissionManager : MonoBehaviour
{
	/// <summary>
	/// Mission sub-types. setGridItem maps each value to the lowercase string that it matches
	/// against a mission's missiontypeDetail.
	/// </summary>
	private enum MISSIONTYPE
	{
		STAGE,
		TOWER,
		DAILY,
		RAID,
		EQUIPMENT,
		ACCESSORY,
		PARTNER,
		PVP,
		FRIEND,
	}

	private Transform					buttonPanel;
	private Transform					labelPanel;
	private Transform					unitPoster;

	private Transform					dragPanel;
	private UIGrid						grid;

	private UILabel						lockLabel;

	private UIScrollView				scrollView;
	private UnityEngine.GameObject		gridObject;
	/// <summary>
	/// Only stage through friend set this, and setGridItem reads it. Before any of them runs it
	/// holds the enum default, STAGE, so the first load lists stage missions.
	/// </summary>
	private FamilyMissionManager.MISSIONTYPE currentMissionType;
	

	private UnityEngine.GameObject		buttonTab1;
	private UnityEngine.GameObject		buttonTab2;
	private UnityEngine.GameObject		buttonTab3;
	private UnityEngine.GameObject		buttonTab4;


	/// <summary>
	/// The "On" children of the three banner selector buttons. After any banner method runs,
	/// exactly one of them is active.
	/// </summary>
	private UnityEngine.GameObject		firstButton;
	private UnityEngine.GameObject		secondButton;
	private UnityEngine.GameObject		thirdButton;


	/// <summary>
	/// Background and label of the reward button. The banner methods and the lock branch of
	/// ServerConnect restyle them.
	/// </summary>
	private UISprite					rewardButtonSprtie;
	private UILabel						rewardButtonLabel;

	private UnityEngine.GameObject		adventureButtonOn;
	private UnityEngine.GameObject		adventureButtonOff;
	private UILabel						adventureButtonLabel;
	private UnityEngine.GameObject		adventureNew;

	private UnityEngine.GameObject		growthButtonOn;
	private UnityEngine.GameObject		growthButtonOff;
	private UILabel						growthButtonLabel;
	private UnityEngine.GameObject		growthButtonLock;
	private UnityEngine.GameObject		growthNew;

	private UnityEngine.GameObject		communityButtonOn;
	private UnityEngine.GameObject		communityButtonOff;
	private UILabel						communityButtonLabel;
	private UnityEngine.GameObject		communityButtonLock;
	private UnityEngine.GameObject		communityNew;

	private UnityEngine.GameObject		showdownButtonOn;
	private UnityEngine.GameObject		showdownButtonOff;
	private UILabel						showdownButtonLabel;
	private UnityEngine.GameObject		showdownButtonLock;
	private UnityEngine.GameObject		showdownNew;

	private UISprite					stageButtonSprite;
	private UISprite					towerButtonSprite;
	private UISprite					dailyButtonSprite;
	private UISprite					raidButtonSprite;

	private UISprite					equipmentButtonSprite;
	private UISprite					accessoryButtonSprite;
	private UISprite					partnerButtonSprite;

	private UISprite					pvpButtonSprite;

	private UISprite					friendButtonSprite;

	private UnityEngine.GameObject		stageButtonNew;
	private UnityEngine.GameObject		towerButtonNew;
	private UnityEngine.GameObject		dailyButtonNew;
	private UnityEngine.GameObject		raidButtonNew;

	private UnityEngine.GameObject		equipmentButtonNew;
	private UnityEngine.GameObject		accessoryButtonNew;
	private UnityEngine.GameObject		partnerButtonNew;

	private UnityEngine.GameObject		pvpButtonNew;

	private UnityEngine.GameObject		friendButtonNew;

	private UnityEngine.GameObject		moveObj;

	private UILabel						titleLabel;
	private UILabel						descLabel;
	private UILabel						timerLabel;
	private UILabel						gradeLabel;
	private UILabel						achievementTitleLabel;
	private UILabel						achievementLabel;

	private UILabel						unitTitleLabel;
	private UILabel						unitNameLabel;
	private UILabel						unitTitleLabel2;
	private UISprite					starSprite1;
	private UISprite					starSprite2;
	private UISprite					starSprite3;
	private UISprite					starSprite4;
	private UISprite					starSprite5;
	private UISprite					starSprite6;
	private UISprite					unitSprite;

	

	/// <summary>
	/// maxCount and count come from the load reply. rewardS only sends a claim for the banner equal
	/// to missionGrade when count has reached maxCount.
	/// </summary>
	private int maxCount;
	private int count;
	/// <summary>
	/// Mission grade from the server. The code handles 1, 2 and 3, and only grade 3 runs the
	/// countdown in Update.
	/// </summary>
	private int missionGrade;
	/// <summary>
	/// Which banner (1 to 3) is shown. Start sets it to 1, the banner methods set it, left and
	/// right step it, and rewardSExe sends it as "rewardS".
	/// </summary>
	private int currentSpecialCount;

	/// <summary>
	/// Seconds taken from the reply's "time". Update counts it down only while missionGrade is 3.
	/// </summary>
	private double missionTime;


    /// <summary>
    /// ServerConnect reads entries 0, 1 and 2 for the posters without checking Count. The banner
    /// methods check Count before indexing.
    /// </summary>
    private JArray specialRewardList;
    private JArray missionList;
	private bool isReward;

    private SwipeFunction swipeFunc;

	/// <summary>
	/// Guards delayAppear, so the scale-up plays once even though every load reply starts that
	/// coroutine.
	/// </summary>
	private bool isAppeared;
	/// <summary>
	/// Set by setUnitPoster: true when the reward id is not in the unit table. ServerConnect fills
	/// posters 1, 2 and 3 in that order, so afterwards it describes poster 3, which is the only
	/// case rewardS checks it for.
	/// </summary>
	private bool isRepeat;

	/// <summary>
	/// Label colour of the selected category tab. enableColor is used for the other three.
	/// </summary>
	private Color activeColor = new Color( 0.964705882f, 0.811764706f, 0.392156863f );
	private Color enableColor = new Color( 1f, 1f, 1f, 1f );

    [Beebyte.Obfuscator.SkipRename]
    private void banner1()
    {
		// Shows the first special reward. State 0 gives a gray button with one label, state 1 an
		// orange claimable button with white tints, and state 2 a gray button with another label.
		// Any other state leaves the button styled as before, but the banner still switches.
		if(this.specialRewardList != null && this.specialRewardList.Count > 0) {
			var token = specialRewardList[0];
			int state = token.Value<int>("state");
			if(state == 0) {
				this.isReward = false;
				this.rewardButtonSprtie.spriteName = "GrayButton_135x60";
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00302");
			}
			else if(state == 1) {
				this.isReward = true;
				this.rewardButtonSprtie.spriteName = "OrangeButton_135x60";
				this.rewardButtonSprtie.color = Color.white;
				this.rewardButtonLabel.color = Color.white;
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00302");
			}
			else if(state == 2) {
				this.isReward = false;
				this.rewardButtonSprtie.spriteName = "GrayButton_135x60";
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00857");
			}

			// Selection bookkeeping follows: only the first selector "On" child stays active.
			this.currentSpecialCount = 1;
			this.firstButton.SetActive( true );
			this.secondButton.SetActive( false );
			this.thirdButton.SetActive( false );

			// Stopping any running tween first means a quick second swipe does not leave two
			// MoveTo tweens fighting over moveObj.
			iTween.Stop( this.moveObj );
			// Local x 0 brings the first poster into view. banner2 and banner3 slide to -493 and
			// -993.
			StartCoroutine( this.delayMove( 0f ) );
		}
	}

    [Beebyte.Obfuscator.SkipRename]
    private void banner2()
    {
		// Needs at least two entries. It maps state to button style the same way banner1 does.
		if(this.specialRewardList != null && this.specialRewardList.Count > 1) {
			var token = specialRewardList[1];
			int state = token.Value<int>("state");
			if(state == 0) {
				this.isReward = false;
				this.rewardButtonSprtie.spriteName = "GrayButton_135x60";
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00302");
			}
			else if(state == 1) {
				this.isReward = true;
				this.rewardButtonSprtie.spriteName = "OrangeButton_135x60";
				this.rewardButtonSprtie.color = Color.white;
				this.rewardButtonLabel.color = Color.white;
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00302");
			}
			else if(state == 2) {
				this.isReward = false;
				this.rewardButtonSprtie.spriteName = "GrayButton_135x60";
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00857");
			}

			this.currentSpecialCount = 2;
			this.firstButton.SetActive( false );
			this.secondButton.SetActive( true );
			this.thirdButton.SetActive( false );

			iTween.Stop( this.moveObj );
			StartCoroutine( this.delayMove( -493F ) );
		}
	}

    [Beebyte.Obfuscator.SkipRename]
    private void banner3()
    {
		// Needs three entries. Unlike banner1 and banner2, states 0 and 2 here also tint the
		// sprite and label gray, and state 1 leaves the tint unchanged.
		if(this.specialRewardList != null && this.specialRewardList.Count > 2) {
			var token = specialRewardList[2];
			int state = token.Value<int>("state");
			if(state == 0) {
				this.isReward = false;
				this.rewardButtonSprtie.spriteName = "GrayButton_135x60";
				this.rewardButtonSprtie.color=Color.gray;
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00302");
				this.rewardButtonLabel.color=Color.gray;


			}
			else if(state == 1) {
				this.isReward = true;
				this.rewardButtonSprtie.spriteName = "OrangeButton_135x60";
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00302");
			}
			else if(state == 2) {
				this.isReward = false;
				this.rewardButtonSprtie.spriteName = "GrayButton_135x60";
				this.rewardButtonSprtie.color=Color.gray;
				this.rewardButtonLabel.text = EVNEREN.Lang.getString("CL00857");
				this.rewardButtonLabel.color=Color.gray;
			}

			this.currentSpecialCount = 3;
			this.firstButton.SetActive( false );
			this.secondButton.SetActive( false );
			this.thirdButton.SetActive( true );

			iTween.Stop( this.moveObj );
			StartCoroutine( this.delayMove( -993F ) );
		}
	}

    [Beebyte.Obfuscator.SkipRename]
    private void left()
    {
		// Steps forward one banner: 1 goes to 2 and 2 goes to 3. At 3 it returns, and values of 0
		// or below match no branch, so nothing moves. Awake registers this method by name with the
		// poster's SwipeFunction.
		if( this.currentSpecialCount >= 3 ) {
			return;
		}

		if( this.currentSpecialCount == 2 ) {
			this.banner3();
		}
		else if( this.currentSpecialCount == 1 ) {
			this.banner2();
		}
	}


    [Beebyte.Obfuscator.SkipRename]
    private void right()
    {
		// Steps back one banner: 3 goes to 2 and 2 goes to 1. At 1 or below it returns early.
		if( this.currentSpecialCount <= 1) {
			return;
		}

		if( this.currentSpecialCount == 2 ) {
			this.banner1();
		}
		else if( this.currentSpecialCount == 3 ) {
			this.banner2();
		}
	}

	/// <summary>
	/// Waits one frame, then tweens moveObj's local x to the target over 0.5 seconds. The wait puts
	/// the new MoveTo after the iTween.Stop that the banner methods called in the same frame.
	/// </summary>
	private IEnumerator delayMove( float x )
	{
		yield return null;
		iTween.MoveTo( this.moveObj, iTween.Hash( new object[]{ 
				"x", x, 
				"time", 0.5f,
				"islocal", true
			} ) );
	}

	
    [Beebyte.Obfuscator.SkipRename]
	private void adventure()
	{
		// Shows only the first sub-type strip, switches the adventure button to its "On" child and
		// recolours all four tab labels. It then selects stage, which rebuilds the grid.
		this.buttonTab1.SetActive( true );
		this.buttonTab2.SetActive( false );
		this.buttonTab3.SetActive( false );
		this.buttonTab4.SetActive( false );

		this.adventureButtonOn.SetActive( true );
		this.adventureButtonOff.SetActive( false );
		this.growthButtonOn.SetActive( false );
		this.growthButtonOff.SetActive( true );
		this.communityButtonOn.SetActive( false );
		this.communityButtonOff.SetActive( true );
		this.showdownButtonOn.SetActive( false );
		this.showdownButtonOff.SetActive( true );

		this.adventureButtonLabel.color = this.activeColor;
		this.growthButtonLabel.color = this.enableColor;
		this.communityButtonLabel.color = this.enableColor;
		this.showdownButtonLabel.color = this.enableColor;


		this.stage();
	}

    [Beebyte.Obfuscator.SkipRename]
	private void growth()
	{
		this.buttonTab1.SetActive( false );
		this.buttonTab2.SetActive( true );
		this.buttonTab3.SetActive( false );
		this.buttonTab4.SetActive( false );
		
		this.adventureButtonOn.SetActive( false );
		this.adventureButtonOff.SetActive( true );
		this.growthButtonOn.SetActive( true );
		this.growthButtonOff.SetActive( false );
		this.communityButtonOn.SetActive( false );
		this.communityButtonOff.SetActive( true );
		this.showdownButtonOn.SetActive( false );
		this.showdownButtonOff.SetActive( true );
		
		this.adventureButtonLabel.color = this.enableColor;
		this.growthButtonLabel.color = this.activeColor;
		this.communityButtonLabel.color = this.enableColor;
		this.showdownButtonLabel.color = this.enableColor;


		// Growth defaults to partner, the third button in its strip, not to equipment.
		this.partner();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void community()
	{
		this.buttonTab1.SetActive( false );
		this.buttonTab2.SetActive( false );
		this.buttonTab3.SetActive( true );
		this.buttonTab4.SetActive( false );
		
		this.adventureButtonOn.SetActive( false );
		this.adventureButtonOff.SetActive( true );
		this.growthButtonOn.SetActive( false );
		this.growthButtonOff.SetActive( true );
		this.communityButtonOn.SetActive( true );
		this.communityButtonOff.SetActive( false );
		this.showdownButtonOn.SetActive( false );
		this.showdownButtonOff.SetActive( true );
		
		this.adventureButtonLabel.color = this.enableColor;
		this.growthButtonLabel.color = this.enableColor;
		this.communityButtonLabel.color = this.activeColor;
		this.showdownButtonLabel.color = this.enableColor;

		// Community has one sub-type button, so friend is its only default.
		this.friend();
	}

    [Beebyte.Obfuscator.SkipRename]
	private void showdown()
	{
		this.buttonTab1.SetActive( false );
		this.buttonTab2.SetActive( false );
		this.buttonTab3.SetActive( false );
		this.buttonTab4.SetActive( true );
		
		this.adventureButtonOn.SetActive( false );
		this.adventureButtonOff.SetActive( true );
		this.growthButtonOn.SetActive( false );
		this.growthButtonOff.SetActive( true );
		this.communityButtonOn.SetActive( false );
		this.communityButtonOff.SetActive( true );
		this.showdownButtonOn.SetActive( true );
		this.showdownButtonOff.SetActive( false );
		
		this.adventureButtonLabel.color = this.enableColor;
		this.growthButtonLabel.color = this.enableColor;
		this.communityButtonLabel.color = this.enableColor;
		this.showdownButtonLabel.color = this.activeColor;

		// Showdown has one sub-type button, so pvp is its only default.
		this.pvp();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void stage()
	{
		// Marks the chosen sub-type red and its siblings in the same strip gray, then refills the
		// grid for that type. tower, daily and raid follow the same pattern.
		this.currentMissionType = MISSIONTYPE.STAGE;
		stageButtonSprite.spriteName = "RedButton_135x60";
		towerButtonSprite.spriteName = "GrayButton_135x60";
		dailyButtonSprite.spriteName = "GrayButton_135x60";
		raidButtonSprite.spriteName = "GrayButton_135x60";

		setGridItem();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void tower()
	{
		this.currentMissionType = MISSIONTYPE.TOWER;
		stageButtonSprite.spriteName = "GrayButton_135x60";
		towerButtonSprite.spriteName = "RedButton_135x60";
		dailyButtonSprite.spriteName = "GrayButton_135x60";
		raidButtonSprite.spriteName = "GrayButton_135x60";

		setGridItem();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void daily()
	{
		this.currentMissionType = MISSIONTYPE.DAILY;
		stageButtonSprite.spriteName = "GrayButton_135x60";
		towerButtonSprite.spriteName = "GrayButton_135x60";
		dailyButtonSprite.spriteName = "RedButton_135x60";
		raidButtonSprite.spriteName = "GrayButton_135x60";

		setGridItem();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void raid()
	{
		this.currentMissionType = MISSIONTYPE.RAID;
		stageButtonSprite.spriteName = "GrayButton_135x60";
		towerButtonSprite.spriteName = "GrayButton_135x60";
		dailyButtonSprite.spriteName = "GrayButton_135x60";
		raidButtonSprite.spriteName = "RedButton_135x60";

		setGridItem();
	}

    [Beebyte.Obfuscator.SkipRename]
	private void equipment()
	{
		// Growth strip counterpart: equipment goes red, and accessory and partner go gray.
		this.currentMissionType = MISSIONTYPE.EQUIPMENT;
		equipmentButtonSprite.spriteName = "RedButton_135x60";
		accessoryButtonSprite.spriteName = "GrayButton_135x60";
		partnerButtonSprite.spriteName = "GrayButton_135x60";

		setGridItem();
	}

    [Beebyte.Obfuscator.SkipRename]
	private void accessory()
	{
		this.currentMissionType = MISSIONTYPE.ACCESSORY;
		equipmentButtonSprite.spriteName = "GrayButton_135x60";
		accessoryButtonSprite.spriteName = "RedButton_135x60";
		partnerButtonSprite.spriteName = "GrayButton_135x60";

		setGridItem();
	}

    [Beebyte.Obfuscator.SkipRename]
	private void partner()
	{
		this.currentMissionType = MISSIONTYPE.PARTNER;
		equipmentButtonSprite.spriteName = "GrayButton_135x60";
		accessoryButtonSprite.spriteName = "GrayButton_135x60";
		partnerButtonSprite.spriteName = "RedButton_135x60";

		setGridItem();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void pvp()
	{
		// Only one button sits in this strip, so there is no sibling to gray out.
		this.currentMissionType = MISSIONTYPE.PVP;
		pvpButtonSprite.spriteName = "RedButton_135x60";

		setGridItem();
	}


    [Beebyte.Obfuscator.SkipRename]
	private void friend()
	{
		this.currentMissionType = MISSIONTYPE.FRIEND;
		friendButtonSprite.spriteName = "RedButton_135x60";

		setGridItem();
	}

	void setGridItem ()
	{	
		// type stays null only for an enum value outside the switch. String.CompareTo(null) then
		// returns a nonzero value, so every mission is skipped and the grid stays empty.
		string type = null;
		switch (this.currentMissionType) {
		case MISSIONTYPE.STAGE :
					type = "stage";
					break;
		case MISSIONTYPE.TOWER:
					type = "tower";
					break;
		case MISSIONTYPE.DAILY:
					type = "daily";
					break;
		case MISSIONTYPE.RAID:
					type = "raid";
					break;
		case MISSIONTYPE.EQUIPMENT:
					type = "equipment";
					break;
		case MISSIONTYPE.ACCESSORY:
					type = "accessory";
					break;
		case MISSIONTYPE.PARTNER:
					type = "partner";
					break;
		case MISSIONTYPE.PVP:
					type = "pvp";
					break;
		case MISSIONTYPE.FRIEND:
					type = "friend";
					break;
		}

		EVNEREN.ServerData.deleteItem( this.gridObject );

		// First pass adds rewardable missions that are complete (progress >= clearcount). The
		// second pass adds rewardable ones still in progress, and the third adds those with
		// isReward false, whatever their progress. Example: progress 5 of 5 lands in pass one, 3
		// of 5 in pass two, and a non-rewardable 5 of 5 in pass three. Each pass rebuilds a new
		// model from the token.
		for( int i = 0; i < missionList.Count; i++ ) {
            JToken token = missionList[i];
            FamilyMissionModel model = new FamilyMissionModel();
            model.setModel(token);
            
            // Tokens with no detail type are skipped in every pass. The check also keeps CompareTo
            // below from running on a null string.
            if (model.missiontypeDetail == null)
            {
            	continue;
            }

			if(model.missiontypeDetail.CompareTo( type ) != 0 ) {
				continue;
			}

			if( !model.isReward ) {
				continue;
			}

			if( model.progress >= model.clearcount ) {
				// Loads the item prefab and adds it as a grid child for each matching mission. The
				// item's init receives the raw token and this manager, which exposes rewardN
				// publicly.
				GameObject missionItem = (GameObject)NGUITools.AddChild( this.gridObject, (ResourceFactory.Load( "prefabs/Retention/familyMissionItem" )as GameObject) );
				missionItem.GetComponent<FamilyMissionItem>().init( token, this );
			}
		}


		for( int i = 0; i < missionList.Count; i++ ) {
			JToken token = missionList[i];
			FamilyMissionModel model = new FamilyMissionModel();
            model.setModel(token);

            if (model.missiontypeDetail == null)
            {
            	continue;
            }

			if( model.missiontypeDetail.CompareTo( type ) != 0 ) {
				continue;
			}
			
			if( !model.isReward ) {
				continue;
			}
			
			// Only missions not yet cleared, so nothing from the first pass is added twice.
			if( model.progress < model.clearcount ) {
				GameObject missionItem = (GameObject)NGUITools.AddChild( this.gridObject, (ResourceFactory.Load( "prefabs/Retention/familyMissionItem" )as GameObject) );
				missionItem.GetComponent<FamilyMissionItem>().init( token, this );
			}
		}


		for( int i = 0; i < missionList.Count; i++ ) {
			JToken token = missionList[i];
			FamilyMissionModel model = new FamilyMissionModel();
            model.setModel(token);

            if (model.missiontypeDetail == null)
            {
            	continue;
            }

			if( model.missiontypeDetail.CompareTo( type ) != 0 ) {
				continue;
			}
			
			// The rewardable missions were already placed by the first two passes, so only the
			// rest are added here.
			if( model.isReward ) {
				continue;
			}
			
			GameObject missionItem = (GameObject)NGUITools.AddChild( this.gridObject, (ResourceFactory.Load( "prefabs/Retention/familyMissionItem" )as GameObject) );
			missionItem.GetComponent<FamilyMissionItem>().init( token, this );
		}

		// Asks the NGUI grid to lay out the new children. The coroutine then waits one frame
		// before resetting the drag panel to its origin, zeroing the clip offset and refreshing
		// the scrollbars, so the list shows from its start.
		this.grid.repositionNow = true;
		this.scrollView.Press( true );
		StartCoroutine( this.dealyInit() );
	}

	private IEnumerator dealyInit(  )
	{
		yield return null;
		this.dragPanel.transform.localPosition = Vector3.zero;
		this.dragPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		this.scrollView.UpdateScrollbars();
	}

	/// <summary>
	/// num 1, 2 or 3 picks condition, condition2 or condition3 under moveObj. Any other num keeps
	/// the previous unitPoster, which starts as condition from Awake. The label and star references
	/// are looked up again on every call.
	/// </summary>
	void setUnitPoster(JToken token,int num) {
		if( num == 1 ) {
			this.unitPoster = this.transform.FindChild( "unitPoster" ).FindChild( "moveObj" ).FindChild( "condition" );
		}
		else if( num == 2 ) {
			this.unitPoster = this.transform.FindChild( "unitPoster" ).FindChild( "moveObj" ).FindChild( "condition2" );
		}
		else if( num == 3 ) {
			this.unitPoster = this.transform.FindChild( "unitPoster" ).FindChild( "moveObj" ).FindChild( "condition3" );
		}
		this.unitTitleLabel = this.unitPoster.FindChild( "unitTitleLabel" ).GetComponent<UILabel>();
		this.unitNameLabel = this.unitPoster.FindChild( "unitNameLabel" ).GetComponent<UILabel>();
		this.unitTitleLabel2 = this.unitPoster.FindChild( "unitTitleLabel2" ).GetComponent<UILabel>();
		this.starSprite1 = this.unitPoster.FindChild( "starSprite1" ).GetComponent<UISprite>();
		this.starSprite2 = this.unitPoster.FindChild( "starSprite2" ).GetComponent<UISprite>();
		this.starSprite3 = this.unitPoster.FindChild( "starSprite3" ).GetComponent<UISprite>();
		this.starSprite4 = this.unitPoster.FindChild( "starSprite4" ).GetComponent<UISprite>();
		this.starSprite5 = this.unitPoster.FindChild( "starSprite5" ).GetComponent<UISprite>();
		this.starSprite6 = this.unitPoster.FindChild( "starSprite6" ).GetComponent<UISprite>();
		this.unitSprite = this.unitPoster.FindChild( "unitSprite" ).GetComponent<UISprite>();


		string id = token.Value<string>( "unitid" );
		int grade = token.Value<int>("grade");
		string spriteName = token.Value<string>("spriteName");
		string title = token.Value<string>("title");
		int state = token.Value<int>("state");

		// The unit table key is the id and grade joined as strings. For example, unitid "1001"
		// with grade 3 looks up "10013". A missing key makes the Hashtable return null, which
		// sends control to the item branch.
		UnitBaseStatModel unitbaseModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[ id + grade ];

		string name = string.Empty;
		string nickname = string.Empty;
		

		if( unitbaseModel != null ) {
			this.isRepeat = false;
			this.starSprite1.gameObject.SetActive(true);
			this.starSprite2.gameObject.SetActive(true);
			this.starSprite3.gameObject.SetActive(true);
			this.starSprite4.gameObject.SetActive(true);
			this.starSprite5.gameObject.SetActive(true);
			this.starSprite6.gameObject.SetActive(true);
			// Poster 3 always takes the name colour for grade 6, whatever its grade. Posters 1 and
			// 2 use their own grade.
			if(num != 3) {
				name = EVNEREN.ServerData.getUnitNameColor( grade ) + unitbaseModel.unitName;
			}
			else {
				name = EVNEREN.ServerData.getUnitNameColor( 6 ) + unitbaseModel.unitName;
			}
			nickname = unitbaseModel.unitnickname;
		}
		else {
			this.isRepeat = true;
			this.starSprite1.gameObject.SetActive(false);
			this.starSprite2.gameObject.SetActive(false);
			this.starSprite3.gameObject.SetActive(false);
			this.starSprite4.gameObject.SetActive(false);
			this.starSprite5.gameObject.SetActive(false);
			this.starSprite6.gameObject.SetActive(false);	

			// When no unit model matches, the id is treated as an item: isRepeat is set and the
			// name comes from the item table, with no nickname.
			BaseItemModel itemModel = EVNEREN.ServerData.itemId2BaseItemModelHash[ id ] as BaseItemModel;

			name = itemModel.itemName;
			nickname = string.Empty;
		}

		this.unitTitleLabel.text = title;
		// Only poster 3 forces its name label to white. The other posters keep the label colour
		// from the prefab.
		if(num == 3) {
			this.unitNameLabel.color = Color.white;
		}
		this.unitNameLabel.text = LangFormatString.formatString( EVNEREN.Lang.getString( "CL00372" ), name );
		

		// Item rewards hide the nickname label and all six stars. Units show their nickname and
		// light stars by grade.
		if( isRepeat ) {
			this.unitTitleLabel2.gameObject.SetActive( false );
			this.starSprite1.gameObject.SetActive(false);
			this.starSprite2.gameObject.SetActive(false);
			this.starSprite3.gameObject.SetActive(false);
			this.starSprite4.gameObject.SetActive(false);
			this.starSprite5.gameObject.SetActive(false);
			this.starSprite6.gameObject.SetActive(false);	
		}
		else {
			this.unitTitleLabel2.text = nickname;
			// Grade n lights the first n stars with GradeStar1 and leaves the rest as GradeStar0.
			// For example, grade 4 gives four lit and two dim stars. A grade outside 1 to 6 leaves
			// the star sprite names as they were.
			if( grade == 1 ) {
				this.starSprite1.spriteName = "GradeStar1";
				this.starSprite2.spriteName = "GradeStar0";
				this.starSprite3.spriteName = "GradeStar0";
				this.starSprite4.spriteName = "GradeStar0";
				this.starSprite5.spriteName = "GradeStar0";
				this.starSprite6.spriteName = "GradeStar0";
			}
			else if( grade == 2 ) {
				this.starSprite1.spriteName = "GradeStar1";
				this.starSprite2.spriteName = "GradeStar1";
				this.starSprite3.spriteName = "GradeStar0";
				this.starSprite4.spriteName = "GradeStar0";
				this.starSprite5.spriteName = "GradeStar0";
				this.starSprite6.spriteName = "GradeStar0";
			}
			else if( grade == 3 ) {
				this.starSprite1.spriteName = "GradeStar1";
				this.starSprite2.spriteName = "GradeStar1";
				this.starSprite3.spriteName = "GradeStar1";
				this.starSprite4.spriteName = "GradeStar0";
				this.starSprite5.spriteName = "GradeStar0";
				this.starSprite6.spriteName = "GradeStar0";
			}
			else if( grade == 4 ) {
				this.starSprite1.spriteName = "GradeStar1";
				this.starSprite2.spriteName = "GradeStar1";
				this.starSprite3.spriteName = "GradeStar1";
				this.starSprite4.spriteName = "GradeStar1";
				this.starSprite5.spriteName = "GradeStar0";
				this.starSprite6.spriteName = "GradeStar0";
			}
			else if( grade == 5 ) {
				this.starSprite1.spriteName = "GradeStar1";
				this.starSprite2.spriteName = "GradeStar1";
				this.starSprite3.spriteName = "GradeStar1";
				this.starSprite4.spriteName = "GradeStar1";
				this.starSprite5.spriteName = "GradeStar1";
				this.starSprite6.spriteName = "GradeStar0";
			}
			else if( grade == 6 ) {
				this.starSprite1.spriteName = "GradeStar1";
				this.starSprite2.spriteName = "GradeStar1";
				this.starSprite3.spriteName = "GradeStar1";
				this.starSprite4.spriteName = "GradeStar1";
				this.starSprite5.spriteName = "GradeStar1";
				this.starSprite6.spriteName = "GradeStar1";
			}
		}		

		this.unitSprite.spriteName = spriteName;
	}

    [Beebyte.Obfuscator.SkipRename]
	private void checkNew()
	{
		// Every badge is cleared first so badges from an earlier load do not linger. Only missions
		// that are rewardable and complete, with a detail type, light badges again.
		this.adventureNew.SetActive( false );
		this.growthNew.SetActive( false );
		this.communityNew.SetActive( false );
		this.showdownNew.SetActive( false );

		this.stageButtonNew.SetActive( false );
		this.towerButtonNew.SetActive( false );
		this.dailyButtonNew.SetActive( false );
		this.raidButtonNew.SetActive( false );
		this.equipmentButtonNew.SetActive( false );
		this.accessoryButtonNew.SetActive( false );
		this.partnerButtonNew.SetActive( false );
		this.friendButtonNew.SetActive( false );
		this.pvpButtonNew.SetActive( false );


		for( int i = 0; i < missionList.Count; i++ ) {
            JToken token = missionList[i];
            FamilyMissionModel model = new FamilyMissionModel();
            model.setModel(token);

			if( model.isReward && model.progress >= model.clearcount && model.missiontypeDetail != null ) {
				// The wide type lights the category badge and the detail type lights the matching
				// sub-type badge. A mismatched pair, such as wide "growth" with detail "tower",
				// lights only the growth badge. A wide type other than the four cases lights
				// nothing, and wide "pvp" drives the showdown badge.
				switch (model.missiontypeWide) {
				case "adventure":
					if(!this.adventureNew.activeSelf) {
						this.adventureNew.SetActive( true );
					}
					
					if (model.missiontypeDetail.CompareTo("stage") == 0)
					{
						if(!this.stageButtonNew.activeSelf) {
							this.stageButtonNew.SetActive( true );
						}
					}
					else if(model.missiontypeDetail.CompareTo("tower") == 0)
					{
						if(!this.towerButtonNew.activeSelf) {
							this.towerButtonNew.SetActive( true );
						}
					}
					else if(model.missiontypeDetail.CompareTo("daily") == 0)
					{
						if(!this.dailyButtonNew.activeSelf) {
							this.dailyButtonNew.SetActive( true );
						}
					}
					else if(model.missiontypeDetail.CompareTo("raid") == 0)
					{
						if(!this.raidButtonNew.activeSelf) {
							this.raidButtonNew.SetActive( true );
						}
					}
					break;
				case "growth":
					if(!this.growthNew.activeSelf) {
						this.growthNew.SetActive( true );
					}
					
					if(model.missiontypeDetail.CompareTo("equipment") == 0)
					{
						if(!this.equipmentButtonNew.activeSelf) {
							this.equipmentButtonNew.SetActive( true );
						}
					}
					else if(model.missiontypeDetail.CompareTo("accessory") == 0)
					{
						if(!this.accessoryButtonNew.activeSelf) {
							this.accessoryButtonNew.SetActive( true );
						}
					}
					else if(model.missiontypeDetail.CompareTo("partner") == 0)
					{
						if(!this.partnerButtonNew.activeSelf) {
							this.partnerButtonNew.SetActive( true );
						}
					}
					break;
				case "community":
					if(!this.communityNew.activeSelf) {
						this.communityNew.SetActive( true );
					}
					
					if(model.missiontypeDetail.CompareTo("friend") == 0)
					{
						if(!this.friendButtonNew.activeSelf) {
							this.friendButtonNew.SetActive( true );
						}
					}
					break;
				case "pvp":
					if(!this.showdownNew.activeSelf) {
						this.showdownNew.SetActive( true );
					}
					
					if(model.missiontypeDetail.CompareTo("pvp") == 0)
					{
						if(!this.pvpButtonNew.activeSelf) {
							this.pvpButtonNew.SetActive( true );
						}
					}
					break;
				}
			}
		}
	}

    [Beebyte.Obfuscator.SkipRename]
	private void checkInterfaceNew()
	{
		// Sets the shared reward flag true if any mission is rewardable and complete, stopping at
		// the first match. Unlike checkNew, it does not require a detail type. It then asks
		// ServerData to refresh its indicators. close calls this before the panel is destroyed.
		EVNEREN.ServerData.newFamilyMissionReward = false;
		
		for( int i = 0; i < missionList.Count; i++ ) {
            JToken token = missionList[i];
            FamilyMissionModel model = new FamilyMissionModel();
            model.setModel(token);
			
			if( model.isReward && model.progress >= model.clearcount ) {
				EVNEREN.ServerData.newFamilyMissionReward = true;
				break;
			}
		}
		
		EVNEREN.ServerData.refreshAllIndicator();
	}

	private void getInfo()
	{
		// ServerLoading starts here and ServerConnect ends it with ServerLoadingDelete. The
		// identity fields plus command "load" are serialized with JsonFx and sent to the
		// FAMILYMISSION URL. The request is given this game object and the name "ServerConnect".
		EVNEREN.ServerData.ServerLoading();

		Hashtable param = new Hashtable();
		param.Add( "lang", EVNEREN.ServerData.lang );
		param.Add( "svr", EVNEREN.ServerData.svr );
		param.Add( "platform", EVNEREN.ServerData.platform );
		param.Add( "uid", EVNEREN.ServerData.uid );
		param.Add( "command", "load" );

		string jsonString = JsonWriter.Serialize( param );


		HTTPREQUEST.HttpRequest conn = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FAMILYMISSION, this.gameObject, jsonString, 1, 0, "ServerConnect");
		StartCoroutine(conn.send());
	}


    [Beebyte.Obfuscator.SkipRename]
	private void rewardS()
	{
		// Decision by banner versus missionGrade. Equal: claim only when count >= maxCount, else
		// show a toast. Banner above the grade: toast. Banner below the grade: claim at once.
		// Example with missionGrade 2, count 7, maxCount 10: banner 1 claims, while banners 2 and
		// 3 show a toast. The toast uses key CL01311 when banner 3 is an item reward and CL00420
		// otherwise.
		if( this.missionGrade == this.currentSpecialCount ) {
			if( this.count >= this.maxCount ) {
				this.rewardSExe();
			}
			else {
				if( this.isRepeat && this.currentSpecialCount == 3 ) {
					EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL01311"), false );
				}
				else {
					EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL00420"), false );
				}
			}
		}
		else if( this.currentSpecialCount > this.missionGrade ) {
			if( this.isRepeat && this.currentSpecialCount == 3 ) {
				EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL01311"), false );
			}
			else {
				EVNEREN.ServerData.showToast( EVNEREN.Lang.getString("CL00420"), false );
			}
		}
		else {
			this.rewardSExe();
		}
	}
	
	
    [Beebyte.Obfuscator.SkipRename]
	private void rewardSExe()
	{
		// Same request as getInfo, plus "rewardS" set to the banner currently shown.
		EVNEREN.ServerData.ServerLoading();

		Hashtable param = new Hashtable();
		param.Add( "lang", EVNEREN.ServerData.lang );
		param.Add( "svr", EVNEREN.ServerData.svr );
		param.Add( "platform", EVNEREN.ServerData.platform );
		param.Add( "uid", EVNEREN.ServerData.uid );
		param.Add( "rewardS", this.currentSpecialCount );
		param.Add( "command", "load" );

		string jsonString = JsonWriter.Serialize( param );

		HTTPREQUEST.HttpRequest conn = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FAMILYMISSION, this.gameObject, jsonString, 1, 0, "ServerConnect");
		StartCoroutine(conn.send());
	}

	public void rewardN( int missionid )
	{
		// Public, unlike the other requests. It sends getInfo's fields plus "rewardN" with the
		// given mission id, again with command "load".
		EVNEREN.ServerData.ServerLoading();

		Hashtable param = new Hashtable();
		param.Add( "lang", EVNEREN.ServerData.lang );
		param.Add( "svr", EVNEREN.ServerData.svr );
		param.Add( "platform", EVNEREN.ServerData.platform );
		param.Add( "uid", EVNEREN.ServerData.uid );
		param.Add( "rewardN", missionid );
		param.Add( "command", "load" );

		string jsonString = JsonWriter.Serialize( param );

		HTTPREQUEST.HttpRequest conn = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FAMILYMISSION, this.gameObject, jsonString, 1, 0, "ServerConnect");
		StartCoroutine(conn.send());		
	}


    [Beebyte.Obfuscator.SkipRename]
	public void ServerConnect( string text )
	{
		// The reply is written by JsonFx but read with Newtonsoft. Only the commands "load" and
		// "notice" are handled, and any other command value is ignored.
		EVNEREN.ServerData.ServerLoadingDelete();
		JToken Data = JsonConvert.DeserializeObject<JToken>( text );
		string sComm = Data.Value<string>("command");
		switch (sComm) 
		{
		case "load":
			this.maxCount = Data.Value<int>("maxCount");
			this.count = Data.Value<int>("count");
			this.missionGrade = Data.Value<int>("missionGrade");
            this.missionList = Data.Value<JArray>("missionList");
            this.specialRewardList =Data.Value<JArray>("specialRewardList");
			this.missionTime = Data.Value<double>("time");

			// The "[ffb333]" prefix is an NGUI colour tag. For example, count 7 and maxCount 10
			// display as 7/10 in that colour.
			achievementLabel.text = "[ffb333]" + this.count + "/" + this.maxCount;

			bool isLock = Data.Value<bool>("isQuestLock");
			int lockGrade = Data.Value<int>("lockGrade");

			// Grade 3 sets no description here because Update writes the countdown into descLabel
			// every frame while the grade is 3.
			if( this.missionGrade == 1 ) {
				gradeLabel.text = "[ffb333]" + EVNEREN.Lang.getString("CL00412");
				this.descLabel.text = "[ffb333]" + EVNEREN.Lang.getString("CL00415");
			}
			else if( this.missionGrade == 2 ) {
				gradeLabel.text = "[ffb333]" + EVNEREN.Lang.getString("CL00413");
				this.descLabel.text="[ffb333]" + EVNEREN.Lang.getString("CL00416");

			}
			else if( this.missionGrade == 3 ) {
				gradeLabel.text = "[ffb333]" + EVNEREN.Lang.getString("CL00414");
			}
			// The three lock icons are hidden on every load, whatever isQuestLock says.
			this.growthButtonLock.SetActive( false );
			this.communityButtonLock.SetActive( false );
			this.showdownButtonLock.SetActive( false );
			// The grid is refilled for whichever sub-type is current, so a reply after a claim
			// keeps the user's tab.
			setGridItem();
			checkNew();

			// With msg_code, the message is that key formatted with the localized msg_param and
			// shown two frames later. Otherwise a raw "msg", if present, is shown at once.
			if( Data.Value<string>("msg_code") != null ) {
				string msg = LangFormatString.formatString( EVNEREN.Lang.getString( Data.Value<string>("msg_code") ), EVNEREN.Lang.getString( Data.Value<string>("msg_param") ) );
				StartCoroutine( this.delayShowToast( msg ) );
			}
			else {
				if(Data.Value<string>("msg") != null)
				{
					EVNEREN.ServerData.showToast( Data.Value<string>("msg"), false );
				}
			}

			// All three posters are filled on every load, so the reply must carry at least three
			// special rewards.
			this.setUnitPoster( specialRewardList[0], 1 );
			this.setUnitPoster( specialRewardList[1], 2 );
			this.setUnitPoster( specialRewardList[2], 3 );

			// Locked: the banner for lockGrade is shown, then the reward button is forced orange
			// and white regardless of state. The grid is hidden in favour of the lock label, which
			// names the grade. Unlocked: the grid is shown and the banner matching missionGrade is
			// selected.
			if( isLock ) {
				string id = string.Empty;
				if( lockGrade == 1 ) {
					id = EVNEREN.Lang.getString("CL00412");
					banner1();
				}
				else if( lockGrade == 2 ) {
					id = EVNEREN.Lang.getString("CL00413");
					banner2();
				}
				else if( lockGrade == 3 ) {
					id = EVNEREN.Lang.getString("CL00414");
					banner3();
				}

				this.rewardButtonSprtie.spriteName = "OrangeButton_135x60";
				this.rewardButtonSprtie.color=Color.white;
				this.rewardButtonLabel.color = Color.white;
				this.gridObject.SetActive( false );
				this.lockLabel.gameObject.SetActive( true );
				this.lockLabel.text = LangFormatString.formatString( EVNEREN.Lang.getString("CL01717"), id );
			}
			else {
				this.gridObject.SetActive( true );
				this.lockLabel.gameObject.SetActive( false );
				if( this.missionGrade == 1 ) {
					banner1();
				}
				else if( this.missionGrade == 2 ) {
					banner2();
				}
				else if( this.missionGrade == 3 ) {
					banner3();
				}
			}
			// The panel is reset to the origin before delayAppear, which only scales it up on the
			// first load.
			this.transform.localPosition = Vector3.zero;
			StartCoroutine( this.delayAppear() );

			// A nonzero "condition" overrides the banner chosen above because it runs last. A
			// value outside 1 to 3 changes currentSpecialCount without moving the banner.
			if (Data.Value<int>( "condition" ) != 0)
			{
			this.currentSpecialCount = Data.Value<int>( "condition" );
			if (this.currentSpecialCount == 1)
			{
			banner1();
			}
			else if (this.currentSpecialCount == 2)
			{
			banner2();
			}
			else if (this.currentSpecialCount == 3)
			{
			banner3();
			}
			}
			break;
		case "notice":
			// For "notice", "msg" is treated as a language key, unlike the raw "msg" of the load
			// branch.
			EVNEREN.ServerData.showToast( EVNEREN.Lang.getString(Data.Value<string>("msg")), false );
			break;
		}
	}

	private IEnumerator delayShowToast( string str )
	{
		// Waits two frames before showing the toast, letting the load branch's other UI changes
		// run first.
		yield return null;
		yield return null;
		EVNEREN.ServerData.showToast( str, false );
	}

	private IEnumerator delayAppear()
	{
		// The first call waits two frames, clears the loading indicator again and scales the
		// dialog up. Later calls do nothing.
		if( !this.isAppeared ) {
			this.isAppeared = true;
			yield return null;
			yield return null;
			EVNEREN.ServerData.ServerLoadingDelete();
			DialogPopUpAnimation.scaleUpDialog( this.gameObject, true );
		}
	}

	void Update()
	{
		// While missionGrade is 3, missionTime falls by the frame time and is shown in day format.
		// Once it reaches zero, it is set to 30 days (60*60*24*30 = 2,592,000 seconds) before
		// getInfo runs, so Update does not send a request every frame while the reply is pending.
		// The reply then replaces missionTime with the server's "time".
		if( this.missionGrade == 3 ) {
			if( this.missionTime > 0 ) {
				this.missionTime -= Time.deltaTime;
				this.descLabel.text = EVNEREN.ServerData.TimeTextDay( this.missionTime );
			}
			else {
				this.missionTime = 60 * 60 * 24 * 30;
				this.getInfo();
			}
		}
	}

    [Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		// The shared reward flag is updated before the panel is destroyed, and ServerData's
		// viewmap and familyNewCheck run before it.
		checkInterfaceNew();
		EVNEREN.ServerData.viewmap();
		EVNEREN.ServerData.familyNewCheck();
		Destroy(this.gameObject);
	}

	void Start()
	{
		// Banner 1 is assumed before the first load, so left and right have a valid starting point
		// until ServerConnect picks the real banner.
		this.currentSpecialCount = 1;
		this.getInfo();
		if (EVNEREN.ServerData.isTapjoyOn)
		{
			TapjoyUnityManager.showPlacement("ClickQuest");
		}
	}

	void Awake()
	{
		// The loading indicator shows before any lookups. getInfo in Start raises it again, and
		// ServerConnect and delayAppear clear it.
		EVNEREN.ServerData.ServerLoading();

		this.buttonPanel						= this.transform.FindChild("buttonPanel");
		this.labelPanel							= this.transform.FindChild("labelPanel");
		// The starting poster reference. setUnitPoster replaces it for each reward.
		this.unitPoster							= this.transform.FindChild( "unitPoster" ).FindChild( "moveObj" ).FindChild( "condition" );
		this.moveObj							= this.transform.FindChild( "unitPoster" ).FindChild( "moveObj" ).gameObject;

		this.dragPanel							= this.transform.FindChild( "dragPanel" );
		this.grid								= this.dragPanel.FindChild( "grid" ).GetComponent<UIGrid>();

		this.lockLabel							= this.dragPanel.FindChild( "lockLabel" ).GetComponent<UILabel>();

		this.gridObject							= this.grid.gameObject;
		this.scrollView							= this.dragPanel.GetComponent<UIScrollView>();

		this.swipeFunc							= this.transform.FindChild( "unitPoster" ).GetComponent<SwipeFunction>( );
		// The method names "right" and "left" given here match the banner-stepping methods of this
		// class.
		this.swipeFunc.init( this.gameObject, "right", "left" );
		

		this.buttonTab1							= this.buttonPanel.FindChild("buttonTab1").gameObject;
		this.stageButtonSprite					= this.buttonTab1.transform.FindChild("stageButton").FindChild("Background").GetComponent<UISprite>();
		this.stageButtonNew						= this.buttonTab1.transform.FindChild("stageButton").FindChild("newAnim").gameObject;
		this.towerButtonSprite					= this.buttonTab1.transform.FindChild("towerButton").FindChild("Background").GetComponent<UISprite>();
		this.towerButtonNew						= this.buttonTab1.transform.FindChild("towerButton").FindChild("newAnim").gameObject;
		this.dailyButtonSprite					= this.buttonTab1.transform.FindChild("dailyButton").FindChild("Background").GetComponent<UISprite>();
		this.dailyButtonNew						= this.buttonTab1.transform.FindChild("dailyButton").FindChild("newAnim").gameObject;
		this.raidButtonSprite					= this.buttonTab1.transform.FindChild("raidButton").FindChild("Background").GetComponent<UISprite>();
		this.raidButtonNew						= this.buttonTab1.transform.FindChild("raidButton").FindChild("newAnim").gameObject;


		this.buttonTab2							= this.buttonPanel.FindChild("buttonTab2").gameObject;
		this.equipmentButtonSprite				= this.buttonTab2.transform.FindChild("equipmentButton").FindChild("Background").GetComponent<UISprite>();
		this.equipmentButtonNew					= this.buttonTab2.transform.FindChild("equipmentButton").FindChild("newAnim").gameObject;
		this.accessoryButtonSprite				= this.buttonTab2.transform.FindChild("accessoryButton").FindChild("Background").GetComponent<UISprite>();
		this.accessoryButtonNew					= this.buttonTab2.transform.FindChild("accessoryButton").FindChild("newAnim").gameObject;
		this.partnerButtonSprite				= this.buttonTab2.transform.FindChild("partnerButton").FindChild("Background").GetComponent<UISprite>();
		this.partnerButtonNew					= this.buttonTab2.transform.FindChild("partnerButton").FindChild("newAnim").gameObject;


		this.buttonTab3							= this.buttonPanel.FindChild("buttonTab3").gameObject;
		this.friendButtonSprite					= this.buttonTab3.transform.FindChild("friendButton").FindChild("Background").GetComponent<UISprite>();
		this.friendButtonNew					= this.buttonTab3.transform.FindChild("friendButton").FindChild("newAnim").gameObject;


		this.buttonTab4							= this.buttonPanel.FindChild("buttonTab4").gameObject;
		this.pvpButtonSprite					= this.buttonTab4.transform.FindChild("pvpButton").FindChild("Background").GetComponent<UISprite>();
		this.pvpButtonNew						= this.buttonTab4.transform.FindChild("pvpButton").FindChild("newAnim").gameObject;


		this.firstButton						= this.buttonPanel.FindChild("firstButton").FindChild("On").gameObject;
		this.secondButton						= this.buttonPanel.FindChild("secondButton").FindChild("On").gameObject;
		this.thirdButton						= this.buttonPanel.FindChild("thirdButton").FindChild("On").gameObject;

		this.rewardButtonSprtie					= this.buttonPanel.FindChild( "contractButton" ).FindChild( "Background" ).GetComponent<UISprite>();
		this.rewardButtonLabel					= this.buttonPanel.FindChild( "contractButton" ).FindChild( "Label" ).GetComponent<UILabel>();


		this.adventureButtonOn					= this.buttonPanel.FindChild("adventureButton").FindChild("On").gameObject;
		this.adventureButtonOff					= this.buttonPanel.FindChild("adventureButton").FindChild("off").gameObject;
		this.adventureButtonLabel				= this.buttonPanel.FindChild("adventureButton").FindChild("Label").GetComponent<UILabel>();
		this.adventureNew						= this.buttonPanel.FindChild("adventureButton").FindChild("newAnim").gameObject;
		

		this.growthButtonOn						= this.buttonPanel.FindChild("growthButton").FindChild("On").gameObject;
		this.growthButtonOff					= this.buttonPanel.FindChild("growthButton").FindChild("off").gameObject;
		this.growthButtonLabel					= this.buttonPanel.FindChild("growthButton").FindChild("Label").GetComponent<UILabel>();
		this.growthButtonLock					= this.buttonPanel.FindChild("growthButton").FindChild("Lock").gameObject;
		this.growthNew							= this.buttonPanel.FindChild("growthButton").FindChild("newAnim").gameObject;

		this.communityButtonOn					= this.buttonPanel.FindChild("communityButton").FindChild("On").gameObject;
		this.communityButtonOff					= this.buttonPanel.FindChild("communityButton").FindChild("off").gameObject;
		this.communityButtonLabel				= this.buttonPanel.FindChild("communityButton").FindChild("Label").GetComponent<UILabel>();
		this.communityButtonLock				= this.buttonPanel.FindChild("communityButton").FindChild("Lock").gameObject;
		this.communityNew						= this.buttonPanel.FindChild("communityButton").FindChild("newAnim").gameObject;

		this.showdownButtonOn					= this.buttonPanel.FindChild("showdownButton").FindChild("On").gameObject;
		this.showdownButtonOff					= this.buttonPanel.FindChild("showdownButton").FindChild("off").gameObject;
		this.showdownButtonLabel				= this.buttonPanel.FindChild("showdownButton").FindChild("Label").GetComponent<UILabel>();
		this.showdownButtonLock					= this.buttonPanel.FindChild("showdownButton").FindChild("Lock").gameObject;
		this.showdownNew						= this.buttonPanel.FindChild("showdownButton").FindChild("newAnim").gameObject;


		this.titleLabel							= this.labelPanel.FindChild("titleLabel").GetComponent<UILabel>();
		this.descLabel							= this.labelPanel.FindChild("descLabel").GetComponent<UILabel>();
		this.timerLabel							= this.labelPanel.FindChild("timerLabel").GetComponent<UILabel>();
		this.gradeLabel							= this.labelPanel.FindChild("gradeLabel").GetComponent<UILabel>();
		this.achievementTitleLabel				= this.labelPanel.FindChild("achievementTitleLabel").GetComponent<UILabel>();
		this.achievementLabel					= this.labelPanel.FindChild("achievementLabel").GetComponent<UILabel>();


		// Matches the label colours that adventure sets, so the tab colours agree with the
		// adventure strip before any tab is pressed.
		this.adventureButtonLabel.color 		= this.activeColor;
		this.growthButtonLabel.color			= this.enableColor;
		this.communityButtonLabel.color			= this.enableColor;
		this.showdownButtonLabel.color			= this.enableColor;

	}

}
