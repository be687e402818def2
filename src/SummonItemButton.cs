/*
 * Shows one summon result slot. init reads the token, resolves the sprite name and atlas by the
 * first letter of the item id, and sets the count label, leaving the object inactive. The slot is
 * then revealed in one of two ways: enableItem is a coroutine with a 1 s and a 0.4 s delay, and
 * directShowItem does the same steps at once. Both add a colored effect for grades 4 to 6. When
 * init was given isMove and the resolved id starts with "A", both also slide the slot to x = 0 and
 * add an accessory description panel beside it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class SummonItemButton : MonoBehaviour {
	private UISprite itemSprite;
	private UISprite teduri;
	private UILabel countLabel;

	private string type;
	private string itemid;

	private JToken token;
	
	/// <summary>
	/// isMove is set only through init's optional argument and defaults to false.
	/// </summary>
	private bool isMove;

	private UISprite bgSprite;

	private int grade;

	private void Awake()	{
		itemSprite = transform.FindChild( "Sprite" ).GetComponent<UISprite>();
		teduri = transform.FindChild( "Teduri" ).GetComponent<UISprite>();
		countLabel = transform.FindChild( "countLabel" ).GetComponent<UILabel>();
		bgSprite = transform.FindChild( "BG" ).GetComponent<UISprite>();

		// The contents stay hidden until enableItem or directShowItem turns them on.
		itemSprite.enabled = false;
		teduri.enabled = false;
		countLabel.enabled = false;
	}

	/// <summary>
	/// Must be started with StartCoroutine; it activates the object, then waits 1 s before showing
	/// the sprites.
	/// </summary>
	public IEnumerator enableItem() {
		gameObject.SetActive( true );
		yield return new WaitForSeconds( 1f );
		itemSprite.enabled = true;
		teduri.enabled = true;
		countLabel.enabled = true;
		if( type.Equals( "unit" ) ) {
			bgSprite.gameObject.SetActive( true );
		}

		// itemid here is the value rewritten by init, so for unit ids it is the visual unit id
		// rather than the server id.
		if( itemid.Substring( 0, 1 ).Equals( "A" ) && isMove ) {
			iTween.MoveTo( gameObject, iTween.Hash( "x", 0, "islocal", true, "time", 0.5f ) );
		}
		
		{
			// Grades 4, 5 and 6 get blue, red and gold effects; any other grade gets none.
			switch( grade ) {
				case 4 : NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectBluePrefab" )	as GameObject ); break;
				case 5 : NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectRedPrefab" )	as GameObject );break;
				case 6 : NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectGoldPrefab" )	as GameObject );break;
			}
		}

		yield return new WaitForSeconds( 0.4f );
		if( itemid.Substring( 0, 1 ).Equals( "A" ) && isMove ) {
			// The panel is a sibling of this slot at local (250, 0, -2); its scale is zeroed after
			// init, so init's scale tween grows it from nothing.
			GameObject infoObj = NGUITools.AddChild( transform.parent.gameObject, ResourceFactory.Load( "prefabs/ShopDialog/summonAccessoryDesc" ) as GameObject );
			infoObj.GetComponent<SummonAccessoryDesc>().init( token );
			infoObj.transform.localPosition = new Vector3( 250, 0, -2 );
			infoObj.transform.localScale = new Vector3( 0, 0, 0 );
		}
	}

	public void directShowItem() {
		gameObject.SetActive( true );
		itemSprite.enabled = true;
		teduri.enabled = true;
		countLabel.enabled = true;
		if( type.Equals( "unit" ) ) {
			bgSprite.gameObject.SetActive( true );
		}

		if( itemid.Substring( 0, 1 ).Equals( "A" ) && isMove ) {
			iTween.MoveTo( gameObject, iTween.Hash( "x", 0, "islocal", true, "time", 0.5f ) );
		}

		// Same grade-to-effect mapping as enableItem.
		switch( grade ) {
			case 4 : NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectBluePrefab" )	as GameObject ); break;
			case 5 : NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectRedPrefab" )	as GameObject );break;
			case 6 : NGUITools.AddChild( gameObject, ResourceFactory.Load( "prefabs/ShopDialog/SummonEffectGoldPrefab" )	as GameObject );break;
		}


		if( itemid.Substring( 0, 1 ).Equals( "A" ) && isMove ) {
			GameObject infoObj = NGUITools.AddChild( transform.parent.gameObject, ResourceFactory.Load( "prefabs/ShopDialog/summonAccessoryDesc" ) as GameObject );
			infoObj.GetComponent<SummonAccessoryDesc>().init( token );
			infoObj.transform.localPosition = new Vector3( 250, 0, -2 );
			infoObj.transform.localScale = new Vector3( 0, 0, 0 );
		}
	}
	
	/// <summary>
	/// Must run before either reveal method, since those read type, itemid and grade.
	/// </summary>
	public void init( JToken token, bool isMove = false ) {
		this.token = token;
		this.isMove = isMove;
		
		type = token.Value<string>( "type" );
		itemid = token.Value<string>( "itemid" );
		JToken accessory = token.Value<JToken>( "accessory" );
		int count = token.Value<int>( "count" );
		
		// An accessory's grade comes from its nested object; every other item uses the token's own
		// grade.
		if( accessory != null ) {
			grade = accessory.Value<int>( "grade" );
		}
		else {
			grade = token.Value<int>( "grade" );
		}

		// Activating the object first makes Unity run Awake if it has not yet run, so the sprite
		// fields below are assigned; it is deactivated again at the end.
		gameObject.SetActive( true );
		
		// Ids starting with 'C' or 'L' are looked up as units and replaced by visualUnitId, which
		// then names both the atlas and the sprite.
		if( itemid.ToCharArray()[0] == 'C' || itemid.ToCharArray()[0] == 'L' ) {
			UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[ itemid ] as UnitBaseStatModel;
			itemid = stat.visualUnitId;
			
			UIAtlas atlas = ServerData.changeStringToAtlas( itemid );
			itemSprite.atlas = atlas;
			teduri.atlas = atlas;
			bgSprite.atlas = atlas;
			
			ServerData.setOutLineCol( teduri, grade );
		}
		else if( itemid.ToCharArray()[0] == 'E' ) {
			BaseItemModel item = ServerData.itemId2BaseItemModelHash[ itemid ] as BaseItemModel;
			itemid = item.itemId;
			
			UIAtlas atlas = ServerData.changeStringToAtlas( itemid );
			itemSprite.atlas = atlas;	
			teduri.atlas = atlas;
			// setOutLineCol is called twice on teduri, first with the item model's grade and then
			// with the token's grade.
			ServerData.setOutLineCol( teduri, item.grade );
			bgSprite.atlas = atlas;
			ServerData.setOutLineCol( teduri, grade );
		}
		else {
			// The atlas is chosen from the id before the grade suffix is added below.
			UIAtlas atlas = ServerData.changeStringToAtlas( itemid );
			itemSprite.atlas = atlas;
			teduri.atlas = atlas;
			
			// The sprite and frame use the id plus grade; an id X with grade 3 becomes X3.
			itemid = itemid + grade;
			teduri.spriteName = ServerData.getItemGradeFrame( itemid );
		}

		// A count of 3 shows "x3"; a count of 1 or less leaves the label empty.
		if( count > 1 ) {
			countLabel.text = "x" + count;
		}
		else {
			countLabel.text = string.Empty;
		}
		
		gameObject.SetActive( false );
		
		// Set last so the sprite name reflects whichever id rewrite above applied.
		itemSprite.spriteName = itemid;
	}
}
