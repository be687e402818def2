/*
 * Represents one card in a unit-selection list. init builds a unit model from the result's unitid
 * and grade and looks up its stats, attack data and passive buff. It fixes each skill level at 1,
 * capped by the stat's maximum, and sets the card sprites. Clicks are ignored until delaySet hides
 * the appear effect 1.6 s later. After that, each click toggles this card's selection and tells
 * the UnitSelectManager parent to set or cancel the current unit.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class UnitSelectItemButton : MonoBehaviour {
	private UnitSelectManager parent;

	private UnitCommonModel common;
	private UnitBaseStatModel stat;
	private AttackModelManager atkManager;
	private PassiveBufModel passiveModel;
	
	private GameObject selectObj;
	private UISprite unitSprite;
	private UISprite outLineSprite;
	private UISprite typeSprite;
	
	private UISprite bgSprite;
	
	private GameObject popularObj;

	private GameObject appearEffect;
	
	private bool effectEnd;

	public void init( JToken result, UnitSelectManager parent, bool first = false ) {
		this.parent = parent;

		int grade = result.Value<int>( "grade" );
		string visualId = result.Value<string>( "unitid" );
		// The lookup key is the unit id followed by the grade, e.g. id U with grade 3 gives U3.
		string serverId = visualId + grade;
		
		common = new UnitCommonModel();
		common.setEnemyInfo( visualId, grade.ToString(), 1 );
		UnitFactory.setRangeDefaultProperty( common );
	
		stat = ServerData.unitidGrade2UnitBaseStatModelHash[ serverId ] as UnitBaseStatModel;
		atkManager = new AttackModelManager( serverId, null );
		
		common.calculateUnitStat( stat, atkManager, false );
		
		// Passive buffs are keyed by unitId, an underscore and maxGrade as set on common by the
		// calls above.
		string passiveId = common.unitId + "_" + common.maxGrade;
		passiveModel = ( PassiveBufModel )ServerData.unitid2PassiveBufModelHash[ passiveId ];

		
		// Each level starts at 1 and is lowered to the stat's maximum when that maximum is
		// smaller, so a maximum of 0 yields level 0.
		common.skillLevel 		= 1;
		if( stat.activeMaxSkillLevel < common.skillLevel ) {
			common.skillLevel 	= stat.activeMaxSkillLevel;
		}
		
		common.passiveLevel1 	= 1;
		if( stat.passiveMaxSkillLevel1 < common.passiveLevel1 ) {
			common.passiveLevel1 	= stat.passiveMaxSkillLevel1;
		}
		
		common.passiveLevel2 	= 1;
		if( stat.passiveMaxSkillLevel2 < common.passiveLevel2 ) {
			common.passiveLevel2 	= stat.passiveMaxSkillLevel2;
		}
		
		common.passiveLevel3 	= 1;
		if( stat.passiveMaxSkillLevel3 < common.passiveLevel3 ) {
			common.passiveLevel3 	= stat.passiveMaxSkillLevel3;
		}
		
		unitSprite.atlas = ServerData.changeStringToAtlas( stat.prefabs );
		unitSprite.spriteName = stat.prefabs;
		typeSprite.spriteName = common.type;
		
		// Units with a non-empty apo_buf1 get the unitDisciples frame; others get a frame named
		// after their grade.
		if( !string.IsNullOrEmpty( stat.apo_buf1 ) ) {
			outLineSprite.spriteName = "unitDisciples";
		}
		else {
			outLineSprite.spriteName = "unitcard" + common.grade;
		}
		
		if( stat.popular == 1 ) {
			popularObj.SetActive( true );
		}

		// init calls this after the sprite fields set in Awake are used, so Awake must run first.
		StartCoroutine( delaySet( first ) );
	}
	
	private System.Collections.IEnumerator delaySet( bool first ) {
		yield return new WaitForSeconds( 1.6f );
		effectEnd = true;
		appearEffect.SetActive( false );
	}

    [Beebyte.Obfuscator.SkipRename]
	private void clicked() {
		// Clicks during the 1.6 s appear effect are ignored.
		if( effectEnd ) {
			// The selection marker's active state decides between cancelling and selecting.
			if( selectObj.activeSelf ) {
				parent.cancleSelectedUnit();
				selectObj.SetActive( false );
			}
			else {
				parent.setCurrentUnit( common, stat, atkManager, passiveModel );
				selectObj.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// Hides the selection marker without notifying the parent.
	/// </summary>
	public void selectEnable() {
		selectObj.SetActive( false );
	}

	/// <summary>
	/// Caches the card's child widgets by name; init uses them, so this must run first.
	/// </summary>
	private void Awake() {
		unitSprite 		= transform.FindChild( "UnitSprite" ).GetComponent<UISprite>();
		outLineSprite 	= transform.FindChild( "OutLine" 	).GetComponent<UISprite>();
		typeSprite 		= transform.FindChild( "typeSprite" ).GetComponent<UISprite>();
		
		bgSprite		= transform.FindChild( "UnitcardBG" ).GetComponent<UISprite>();
		
		selectObj 		= transform.FindChild( "SelectPanel" 	).gameObject;
		appearEffect 	= transform.FindChild( "AppearEffect" 	).gameObject;
		popularObj 		= transform.FindChild( "HotPanel" 		).gameObject;
	}
}
