/*
 * Fills one enemy entry in the challenge dialog from a JSON token. Awake finds child objects by
 * name and caches them: the portrait sprite, the level label, the unit and boss frames, and six
 * grade stars. init then sets the unit id as the sprite name, writes the level as "Lv." text, and
 * shows as many stars as the grade, spaced evenly around the centre. Awake must have run before
 * init, because init only uses the cached references.
 */
using UnityEngine;

using Beebyte.Obfuscator;

using Newtonsoft.Json.Linq;
using P31RestKit;
using JsonFx.Json;

using EVNEREN;

[Skip]
public class ChallengeEnemyItemButton : MonoBehaviour {

	public ChallengeDialog challParent {get;set;}

	GameObject bossObj;
	GameObject unitObj;
	
	UISprite unitSprite;
	UISprite star1;
	UISprite star2;
	UISprite star3;
	UISprite star4;
	UISprite star5;
	UISprite star6;
	
	UILabel levelLabel;
	
	/// <summary>
	/// Children are looked up by exact name under this transform. If a named child is missing, the
	/// chained .gameObject or GetComponent call throws a NullReferenceException.
	/// </summary>
	void Awake(){
		bossObj = this.transform.FindChild("Boss").gameObject;
		unitObj = this.transform.FindChild("Unit").gameObject;
		unitSprite = this.transform.FindChild( "UnitSprite" ).GetComponent<UISprite>();
		levelLabel = this.transform.FindChild( "LevelLabel" ).GetComponent<UILabel>();
		
		// The six stars sit under the Grade child, so the local positions set in init are relative
		// to that node rather than to this button.
		Transform gradeTransform = this.transform.FindChild( "Grade" );
		
		Transform star1Transform = gradeTransform.FindChild( "Star1" );
		Transform star2Transform = gradeTransform.FindChild( "Star2" );
		Transform star3Transform = gradeTransform.FindChild( "Star3" );
		Transform star4Transform = gradeTransform.FindChild( "Star4" );
		Transform star5Transform = gradeTransform.FindChild( "Star5" );
		Transform star6Transform = gradeTransform.FindChild( "Star6" );
		
		star1 = star1Transform.GetComponent<UISprite>();
		star2 = star2Transform.GetComponent<UISprite>();
		star3 = star3Transform.GetComponent<UISprite>();
		star4 = star4Transform.GetComponent<UISprite>();
		star5 = star5Transform.GetComponent<UISprite>();
		star6 = star6Transform.GetComponent<UISprite>();
	}
	
	/// <summary>
	/// The token must hold unitid, grade and level. The unit id is used directly as the sprite
	/// name, so it has to match a sprite in the atlas already assigned to unitSprite.
	/// </summary>
	public void init(ChallengeDialog challParent, JToken token){
		this.challParent = challParent; 
		
		int cls = 0;
		
		string unitId = token.Value<string>("unitid");
		int chgrade = token.Value<int>("grade");
		int level = token.Value<int>("level");
		
		unitSprite.spriteName = unitId;
		// For example, level 25 is shown as Lv.25.
		levelLabel.text = "Lv." + level;
		
		if(cls == 0){
			unitObj.SetActive(true);
		}else{
			bossObj.SetActive(true);
		}
		
		// Each grade branch shows stars 1 to n, hides the rest, and places them 12 units apart
		// centred on x = 0, so star k sits at (k - (n + 1) / 2) * 12. For grade 4 that gives -18,
		// -6, 6 and 18. A grade outside 1 to 6 matches no branch and leaves the stars as they
		// were.
		if(chgrade == 1){
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
			star4.gameObject.SetActive(false);
			star5.gameObject.SetActive(false);
			star6.gameObject.SetActive(false);
			star1.transform.localPosition = new Vector3(0f,0f,0f);
		}else if(chgrade == 2){
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(false);
			star4.gameObject.SetActive(false);
			star5.gameObject.SetActive(false);
			star6.gameObject.SetActive(false);
			star1.transform.localPosition = new Vector3(-6f,0f,0f);
			star2.transform.localPosition = new Vector3(6f,0f,0f);
		}else if(chgrade == 3){
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
			star4.gameObject.SetActive(false);
			star5.gameObject.SetActive(false);
			star6.gameObject.SetActive(false);
			star1.transform.localPosition = new Vector3(-12f,0f,0f);
			star2.transform.localPosition = new Vector3(0f,0f,0f);
			star3.transform.localPosition = new Vector3(12f,0f,0f);
		}else if(chgrade == 4){
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
			star4.gameObject.SetActive(true);
			star5.gameObject.SetActive(false);
			star6.gameObject.SetActive(false);
			star1.transform.localPosition = new Vector3(-18f,0f,0f);
			star2.transform.localPosition = new Vector3(-6f,0f,0f);
			star3.transform.localPosition = new Vector3(6f,0f,0f);
			star4.transform.localPosition = new Vector3(18f,0f,0f);
		}else if(chgrade == 5){
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
			star4.gameObject.SetActive(true);
			star5.gameObject.SetActive(true);
			star6.gameObject.SetActive(false);
			
			// -0f compares equal to 0f, so these stars lie on the same row as those of the other
			// grades.
			star1.transform.localPosition = new Vector3(-24f,-0f,0f);
			star2.transform.localPosition = new Vector3(-12f,-0f,0f);
			star3.transform.localPosition = new Vector3(0f,-0f,0f);
			star4.transform.localPosition = new Vector3(12f,-0f,0f);
			star5.transform.localPosition = new Vector3(24f,-0f,0f);
		}else if(chgrade == 6){
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
			star4.gameObject.SetActive(true);
			star5.gameObject.SetActive(true);
			star6.gameObject.SetActive(true);
			
			star1.transform.localPosition = new Vector3(-30f,0f,0f);
			star2.transform.localPosition = new Vector3(-18f,0f,0f);
			star3.transform.localPosition = new Vector3(-6f,0f,0f);
			star4.transform.localPosition = new Vector3(6f,-0f,0f);
			star5.transform.localPosition = new Vector3(18f,-0f,0f);
			star6.transform.localPosition = new Vector3(30f,-0f,0f);
		}
	}
}
