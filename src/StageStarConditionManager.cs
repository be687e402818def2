/*
 * Shows a popup of a stage's three star conditions, each with a star sprite and a colour-tagged
 * description from BattleStarConditionModel, and scales the popup up when it first appears. Awake
 * caches the labels and sprites, init fills them, and Start shrinks the root to 0.1 scale and
 * hands it to DialogPopUpAnimation.scaleUpDialog.
 */
using UnityEngine;
 
public class StageStarConditionManager : MonoBehaviour {
	
	Transform labelPanel;
	Transform spritePanel;
	
	UILabel conditionLabel1;
	UILabel conditionLabel2;
	UILabel conditionLabel3;
	
	UISprite starSprite1;
	UISprite starSprite2;
	UISprite starSprite3;
	
	public void init(BattleStarConditionModel model){
		
		string colorTag1 = string.Empty;
		string colorTag2 = string.Empty;
		string colorTag3 = string.Empty;
		
		// A cleared condition gets the gradeStar sprite and one colour tag; an uncleared one gets
		// gradeStar0 and the other tag. The same rule repeats for conditions 2 and 3.
		if(model.starClear1){
			starSprite1.spriteName ="gradeStar";
			colorTag1 = "[ffbb33]";
		}else{
			starSprite1.spriteName ="gradeStar0";
			colorTag1 = "[828282]";
		}
		
		if(model.starClear2){
			starSprite2.spriteName ="gradeStar";
			colorTag2 = "[ffbb33]";
		}else{
			starSprite2.spriteName ="gradeStar0";
			colorTag2 = "[828282]";
		}
		
		if(model.starClear3){
			starSprite3.spriteName ="gradeStar";
			colorTag3 = "[ffbb33]";
		}else{
			starSprite3.spriteName ="gradeStar0";
			colorTag3 = "[828282]";
		}
		
		
		// The NGUI colour tag is prefixed to the script text so the whole line takes the matching
		// colour.
		conditionLabel1.text = colorTag1 + model.getConditionScript(1);
		conditionLabel2.text = colorTag2 + model.getConditionScript(2);
		conditionLabel3.text = colorTag3 + model.getConditionScript(3);
		
		
	}
	
	// Use this for initialization
	void Start () {
		// X and y start at 0.1 while z stays at 1, giving the animation a small size to grow from.
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close(){
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Awake runs when the prefab is instantiated, before init is called on it, so these references
	/// are ready for init.
	/// </summary>
	void Awake(){
		
		labelPanel = transform.FindChild("labelPanel");
		spritePanel = transform.FindChild("spritePanel");
		
		conditionLabel1 = labelPanel.FindChild("conditionLabel1").GetComponent<UILabel>();
		conditionLabel2 = labelPanel.FindChild("conditionLabel2").GetComponent<UILabel>();
		conditionLabel3 = labelPanel.FindChild("conditionLabel3").GetComponent<UILabel>();
		
		starSprite1 = spritePanel.FindChild("starSprite1").GetComponent<UISprite>();
		starSprite2 = spritePanel.FindChild("starSprite2").GetComponent<UISprite>();
		starSprite3 = spritePanel.FindChild("starSprite3").GetComponent<UISprite>();
	}
	
}
