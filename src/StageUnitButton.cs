/*
 * Shows a unit icon named by the token's unitid and, when clicked, adds a unit detail popup under
 * the given parent object and passes it the same JSON token. init must run before clicked so both
 * stored values are set.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
 
public class StageUnitButton : MonoBehaviour {
	
	
	GameObject parentObject;
	
	private Newtonsoft.Json.Linq.JToken token;
	
	private UISprite unitsprite;
		
	private UnitCommonModel common;
	// Use this for initialization
	void Awake(){
		unitsprite = transform.FindChild("Sprite").GetComponent<UISprite>();
	}
	
	public void init(Newtonsoft.Json.Linq.JToken token, GameObject parentObject){
		
		this.parentObject = parentObject;
		this.token = token;
		
		unitsprite.spriteName = token.Value<string>("unitid");
		
	}
	[Beebyte.Obfuscator.SkipRename]
	void clicked(){
		GameObject unitInfoDialog = NGUITools.AddChild(parentObject, ResourceFactory.Load("prefabs/StageInfoDialog/StageUnitInfoDialog") as GameObject);
		
		unitInfoDialog.GetComponent<StageUnitInfoDialog>().init(token);
	}
}
