/*
 * Drives one face-down unit card in a multi-card reveal. The parent dialog calls init before
 * Start, passing the server result and the target position. init looks up the unit's stats and
 * takes the grade from the id's last digit. Start slides the card into place and swings its sprite
 * once, ending with a gold or blue effect chosen by grade. Once setCanClick has run, a click or a
 * direct itemOpen call shakes the card, reveals the unit model, name and stars, and then reports
 * back through parentDlg.itemOpenCallback.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ShopUnit10PickItem : MonoBehaviour {
	private ShopUnit10PickDialog parentDlg;
	private Transform myTran;
	private Vector3 endPos;
	private UISprite img;
	private GameObject openEffectObj;
	private GameObject unitInfoObj;
	private GameObject animPanel;
	private UILabel nameLabel;
	private UISprite starImg;
	/// <summary>
	/// canClick is set only by setCanClick and isClicked only by itemOpen; OnClick needs the first
	/// true and the second false.
	/// </summary>
	private bool canClick;
	private bool isClicked;
	private JToken result;
	private string unitRefcol;
	private int grade;
	private UnitBaseStatModel stat;
	private int rarity;

	private void Awake()	{
		myTran = transform;
		// img is the card back; init and setCanClick swap its sprite, and showUnit hides it once
		// the unit is revealed.
		img = myTran.FindChild( "ItemSprite" ).GetComponentInChildren<UISprite>();
		openEffectObj = myTran.FindChild( "EffectPanel" ).gameObject;
		unitInfoObj = myTran.FindChild( "UnitInfoPanel" ).gameObject;
		animPanel = myTran.FindChild( "AnimPanel" ).gameObject;
		nameLabel = myTran.FindChild( "UnitInfoPanel" ).FindChild( "unitnameLabel" ).GetComponent<UILabel>();
		starImg = myTran.FindChild( "UnitInfoPanel" ).FindChild( "StarSprite" ).GetComponent<UISprite>();
	}

	private void Start() {
		// Runs in local space over 1.3 s while delayPingpong swings the child sprite, so the card
		// and its sprite move at the same time; endPos must already be set by init.
		iTween.MoveTo( gameObject, iTween.Hash( "x", endPos.x, "y", endPos.y, "islocal", true, "time", 1.3f, "easetype", iTween.EaseType.easeOutBack ) );
		StartCoroutine( delayPingpong() );

		// result comes from init, so init has to run before Start or this line fails on a null
		// token.
		string itemId = result.Value<string>( "itemid" );
		UnitBaseStatModel unit = ( UnitBaseStatModel )EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[ itemId ];
		// Loads the same prefab path that showUnit later instantiates; the value returned here is
		// not kept.
		ResourceFactory.Load( "prefabs/battle/UNIT/" + unit.prefabs );
	}

	public void init( ShopUnit10PickDialog parent, JToken result, Vector3 endPos ) 	{
		parentDlg = parent;
		this.endPos = endPos;
		this.result = result;

		unitRefcol = result.Value<string>( "itemid" );
		// init uses img, which Awake assigns, so the component must have woken before init is
		// called.
		stat = ( UnitBaseStatModel )EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[ unitRefcol ];

		// The last character of the id must be a digit or int.Parse throws; an id ending in '5'
		// gives grade 5, which is above 3, so the card back becomes Unit1.
		grade = int.Parse( unitRefcol.Substring( unitRefcol.Length - 1, 1 ) );
		if( grade > 3 ) {
			img.spriteName = "Unit1";
		}

		// rarity is checked later in setCanClick, where 1 or more replaces the sprite set above
		// with Unit3.
		rarity = result.Value<int>( "rarity" );
	}
	
	[SkipRename]
	public void setCanClick() {
		if( rarity >= 1 ) {
			img.spriteName = "Unit3";
		}
		canClick = true;
	}

	//---------------------------
	// Events
	//---------------------------
	[SkipRename]
	private void OnClick() {
		// Ignores clicks before setCanClick and any click after the card has opened.
		if( !isClicked && canClick ) {
			itemOpen();
		}
	}

	//---------------------------
	// Actions
	//---------------------------
	[SkipRename]
	public bool isOpened() {
		return isClicked;
	}

	[SkipRename]
	public void itemOpen() {
		isClicked = true;
		
		// itemOpen does not check isClicked itself, so callers other than OnClick decide whether a
		// second open may happen.
		StartCoroutine( delayOpen() );
	}
	
	[SkipRename]
	private System.Collections.IEnumerator delayOpen() {
		// Timeline: 0.6 s shake, then effect and sound, 0.3 s more, then unit info; the parent is
		// notified about 0.9 s after opening starts.
		shakeBeforeOpen();
		yield return new WaitForSeconds( 0.6f );
		openEffectObj.SetActive( true );

		ServerData.playEffectSound( ResourceFactory.Load( "sound/Effect/equip_enhance" ) as AudioClip, 1f );
		yield return new WaitForSeconds( 0.3f );
		unitInfoObj.SetActive( true );
		showUnit();
		parentDlg.itemOpenCallback();
	}
	
	[SkipRename]
	private void showUnit() {
		GameObject obj = NGUITools.AddChild( animPanel, ResourceFactory.Load( "prefabs/battle/UNIT/" + stat.prefabs ) as GameObject );
		// Unity's Destroy removes the UnitManager component at the end of the frame, so it is not
		// left on the displayed copy.
		Destroy( obj.GetComponent<UnitManager>() );
		// Sorting order 8 puts the model's mesh in front of renderers with a lower order.
		obj.GetComponentInChildren<MeshRenderer>().sortingOrder = 8;
				
	    SkeletonAnimation skeletonAnimation = obj.GetComponentInChildren<SkeletonAnimation>();
		if( skeletonAnimation != null ) {
			// Only prefabs with a skeleton animation are set to loop "stand" on track 0.
			skeletonAnimation.state.SetAnimation( 0, "stand", true );
		}
		
		nameLabel.text = stat.unitName;
		// For example, maxGrade 6 and grade 5 give the sprite name "6Star5".
		starImg.spriteName = stat.maxGrade + "Star" + grade;
		starImg.MakePixelPerfect();
		
		img.gameObject.SetActive( false );
	}

	[SkipRename]
	private void shakeBeforeOpen() {
		// Shakes 20 units on x for 0.6 s, matching the first wait in delayOpen.
		iTween.ShakePosition( img.gameObject, iTween.Hash( "x", 20, "time", 0.6f, "islocal", true ) );
	}

	[SkipRename]
	private IEnumerator delayPingpong() {
		float time = 0.6f;
		float targetPos = 100f;
		// Picks the swing direction at random, 100 units left or right.
		if( UnityEngine.Random.value > 0.5f ) {
			targetPos *= -1;
		}

		iTween.MoveTo( img.gameObject, iTween.Hash( "x", targetPos, "time", time, "islocal", true, "easetype", iTween.EaseType.linear ) );
		yield return new WaitForSeconds( time );
		iTween.MoveTo( img.gameObject, iTween.Hash( "x", 0, "time", time, "islocal", true, "easetype", iTween.EaseType.linear ) );
		// The swing out and back takes 1.2 s; with the extra 0.5 s the effect appears 1.7 s after
		// Start.
		yield return new WaitForSeconds( time + 0.5f );
		// Uses the same grade threshold as init, so Unit1 cards get the gold effect and all others
		// the blue one.
		if( grade > 3 ) {
			NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectGoldPrefab" ) as GameObject );
		}
		else {
			NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectBluePrefab" ) as GameObject );
		}
	}
}
