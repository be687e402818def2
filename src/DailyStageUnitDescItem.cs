/*
 * A popup that describes one unit. init looks up the unit's base stat by id plus grade, fills in
 * the name, star sprite and story text, and spawns its standing model in AnimPanel. Awake caches
 * the widgets, and close destroys the popup.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class DailyStageUnitDescItem : MonoBehaviour {
	private Transform animPanel;
	
	private UILabel nameLabel;
	private UILabel descLabel;
	private UISprite starSprite;

	void close(){
		Destroy(gameObject);
	}
	
	public void init(string unitid, string grade){
		// The id and grade must form a key present in the hash (joined without a separator).
		// Otherwise stat is null and the next line throws.
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitid+grade] as UnitBaseStatModel;
		
		nameLabel.text = stat.unitName;
		starSprite.spriteName = stat.maxGrade+"Star"+grade;
		descLabel.text = stat.story_script;
		
		GameObject unitObj = NGUITools.AddChild(animPanel.gameObject,ResourceFactory.Load("prefabs/battle/UNIT/"+stat.prefabs) as GameObject);
		
		unitObj.transform.localPosition = new Vector3(-3, 25, -12);
		unitObj.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		
		ServerData.SetLayerRecursively(unitObj, 11);
		
		// UnitManager is removed so the spawned prefab serves only as a looping "stand" display.
		Destroy(unitObj.GetComponent<UnitManager>());
		
		Transform anim = unitObj.transform.FindChild("animMon").FindChild("anim");
		SkeletonAnimation sanim = anim.GetComponent<SkeletonAnimation>();
		sanim.state.SetAnimation(0, "stand", true);

		unitObj.GetComponentInChildren<Renderer>().sortingOrder = 11;
		// The model ends on layer 12; the earlier layer 11 setting is overwritten.
		ServerData.SetLayerRecursively(unitObj, 12);

	}
	
	void Awake(){
		animPanel = transform.FindChild("AnimPanel");
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
		
	}
}
