/*
 * Shows a single summoned unit. init instantiates the unit's prefab under unitAnimPanel, attaches
 * a click handler and fills the name, position and star labels. It then hides both panels. Update
 * counts down 0.3 s from Awake and then shows both panels, so init needs to run before that
 * countdown ends; otherwise the panels it hides are not shown again.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class SummonOneUnit : MonoBehaviour {
	private Transform unitAnimPanel;
	
	private Transform infoPanel;
	private UILabel nameLabel;
	private UISprite positionSprite;
	private UISprite star;

	private UnitBaseStatModel unit;
	
	private float deltaTime;

	public void init( JToken result ) {
		string unitRefcol = result.Value<string>( "itemid" );
		unit = new UnitBaseStatModel();
		unit = ( UnitBaseStatModel )ServerData.unitidGrade2UnitBaseStatModelHash[ unitRefcol ];

		CCLog.LogWarning( unitRefcol );
		GameObject obj = NGUITools.AddChild( unitAnimPanel.gameObject, ResourceFactory.Load( "prefabs/battle/UNIT/" + unit.prefabs ) as GameObject );
		// Unity's Destroy removes UnitManager at the end of the frame, leaving the instance for
		// display only.
		Destroy( obj.GetComponent<UnitManager>() );
		obj.GetComponentInChildren<MeshRenderer>().sortingOrder = 10;
		// Resets the scale of the prefab's first grandchild to one.
		obj.transform.GetChild( 0 ).GetChild( 0 ).transform.localScale = Vector3.one;

		// bossInit receives the unit's stat model.
		UnitClickedEvent uEvent = obj.AddComponent<UnitClickedEvent>();
		uEvent.bossInit( unit );

		nameLabel.text = unit.unitName;
		positionSprite.spriteName = "position_" + unit.type;

		// The grade is the id's last digit; a non-digit makes int.Parse throw. For example,
		// maxGrade 5 and grade 4 give "5Star4".
		int grade = int.Parse( unitRefcol.Substring( unitRefcol.Length - 1, 1 ) );

		star.spriteName = unit.maxGrade + "Star" + grade;
		star.MakePixelPerfect();
		
		unitAnimPanel.gameObject.SetActive( false );
		infoPanel.gameObject.SetActive( false );
	}
	
	private void Awake() {
		unitAnimPanel = transform.FindChild( "unitAnimPanel" );
		
		infoPanel = transform.FindChild( "Panel" );
		nameLabel = infoPanel.FindChild( "nameLabel" ).GetComponent<UILabel>();
		positionSprite = infoPanel.FindChild( "positionSprite" ).GetComponent<UISprite>();
		star = infoPanel.FindChild( "star" ).GetComponent<UISprite>();
		
		// Starts the reveal countdown used by Update.
		deltaTime = 0.3f;
	}
	
	private void Update() {
		if( deltaTime > 0 ) {
			deltaTime -= Time.deltaTime;
			// The panels are switched on only once, on the first frame where the countdown reaches
			// zero.
			if( deltaTime <= 0 ) {
				unitAnimPanel.gameObject.SetActive( true );
				infoPanel.gameObject.SetActive( true );
			}
		}
	}
}
