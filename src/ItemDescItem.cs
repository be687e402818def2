/*
 * An item detail popup. init looks up the item's model and the player's held count, sets the icon
 * atlas and sprite, and shows one of three texts: a bonus line with a count, the item's own info,
 * or a localized text from a key. Start plays the scale-up animation, and close destroys the
 * popup.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

[Skip]
public class ItemDescItem : MonoBehaviour {

	UISprite itemSprite;
	UILabel countLabel;
	UILabel descLabel;
	UILabel nameLabel;
	UILabel gradeLabel;
	
	/// <summary>
	/// isBonus takes priority over desc, and desc is a Lang key rather than display text. If the
	/// item id is not in the hash, no widget is changed.
	/// </summary>
	public void init(string itemid, int count = 0, bool isBonus = false, string desc = null, JToken token = null) {
		
		
		BaseItemModel model = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
		
		if (model != null) {
			int mycount = 0;
			
			// mycount stays 0 when the item is not in the inventory.
			if(ServerData.myInvenHash[model.itemId] != null){
				InvenItemModel ivm = ServerData.myInvenHash[model.itemId] as InvenItemModel;
				mycount = ivm.count;
			}
			// The atlas is picked from the item id before the sprite name is set, so the name is
			// looked up in that atlas.
			itemSprite.atlas = ServerData.changeStringToAtlas(itemid);
			itemSprite.spriteName = itemid;
			if (isBonus) {
				descLabel.gameObject.SetActive(false);
				UILabel bonusLabel = transform.FindChild("BonusLabel").FindChild("bonusLabel").GetComponent<UILabel>();
				transform.FindChild("BonusLabel").gameObject.SetActive(true);
				// The bonus text is the item name followed by the CL00064 format filled with
				// count, e.g. count 3.
				bonusLabel.text = model.itemName + " " +LangFormatString.formatString(EVNEREN.Lang.getString("CL00064"), new string[]{count+""});
			}
			else if (desc == null) {
				descLabel.text = model.iteminfo;
			} else {
				descLabel.text = Lang.getString(desc);
			}
			
			nameLabel.text = model.itemName;
			gradeLabel.text = ServerData.getItemGradeName(model.grade);
			
			// Shows the inventory count, not the count argument.
			countLabel.text = Lang.getString("CL00560") + " : " + mycount;
		} else if (itemid.StartsWith("A")) {
		}
	}

	void close(){
		Destroy(gameObject);
	}
	
	
	void Start() {
		// The popup starts at 0.1 scale so that scaleUpDialog can grow it.
		transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		DialogPopUpAnimation.scaleUpDialog (gameObject, true, false);
	}
	
	void Awake(){
		itemSprite = transform.FindChild("ItemSprite").GetComponent<UISprite>();
		itemSprite = transform.FindChild("ItemSprite").GetComponent<UISprite>();
		countLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		gradeLabel = transform.FindChild("GradeLabel").GetComponent<UILabel>();
	}
}
