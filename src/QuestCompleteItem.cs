/*
 * Shows one reward line of the quest-complete dialog. It builds a name with a count suffix and
 * takes an icon from an item or unit atlas chosen by the entry's type.
 */
using UnityEngine;
using AssetBundles;

public class QuestCompleteItem : MonoBehaviour {
	UILabel nameLabel;
	UISprite iconSprite;

	string type;
	string id;
	int count;
	string myName;
	
	public void init(JSONObject result) {
		
		if (result.GetField ("type") != null) {
			// Quotes are stripped from each field's text; absent fields keep their earlier values.
			type = result.GetField ("type").ToString ().Replace ("\"", string.Empty);
		}
		
		if (result.GetField ("id") != null) {
			id = result.GetField ("id").ToString ().Replace ("\"", string.Empty);
		}
		
		if (result.GetField ("name") != null) {
			myName = result.GetField ("name").ToString ().Replace ("\"", string.Empty);
		}
		if (result.GetField ("count") != null) {
			count = int.Parse(result.GetField ("count").ToString ().Replace ("\"", string.Empty));
		}
		
		// A count of 3 shows as "name x3"; a count of 0 or 1 shows the bare name.
		if (count > 1) {
			nameLabel.text = myName + " x" + count.ToString ();
		} else {
			nameLabel.text = myName;			
		}
		
		// Only "item" and "unit" set the icon, using id as the sprite name; any other type leaves
		// the sprite unchanged.
		if (type == "item") {
			GameObject obj = ResourceFactory.Load ("Atlas/ItemIcon/ItemIcon") as GameObject;
			UIAtlas atlas = obj.GetComponent<UIAtlas>();
			iconSprite.atlas = atlas;
			iconSprite.spriteName = id;
		} else if (type == "unit") {
			GameObject obj = ResourceFactory.Load ("Atlas/UnitSmall/UnitSmall") as GameObject;
			UIAtlas atlas = obj.GetComponent<UIAtlas>();
			iconSprite.atlas = atlas;
			iconSprite.spriteName = id;
		}
	}
	

	void Awake () {
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		iconSprite = transform.FindChild("IconSprite").GetComponent<UISprite>();
	}
	

}
