/*
 * Fills one package card from a server JToken and hands its purchase to
 * UpgradeStonePackageManager2. Awake caches the title label and three sprite/label pairs, and init
 * fills each of the three slots by the same rules. An empty id hides the slot. An id starting with
 * C or L that does not contain TICKET is shown from the unit table, and any other id from the item
 * table. buy opens a confirmation priced at 100 ruby, and buyExe either asks the parent to buy
 * this id or opens the ruby purchase dialog.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;

public class UpgradeStonePackageItem2 : MonoBehaviour {
	UpgradeStonePackageManager2 parent;
	UILabel titleLabel;

	UISprite itemSprite1;
	UISprite itemSprite2;
	UISprite itemSprite3;
	UILabel itemLabel1;
	UILabel itemLabel2;
	UILabel itemLabel3;

	/// <summary>
	/// id is the value sent to parent.buy. name holds the localized title, which is also used in
	/// the purchase dialog text.
	/// </summary>
	private string id;
	private string name;
	private string item1;
	private string item2;
	private string item3;

	private int itemcount1;
	private int itemcount2;
	private int itemcount3;

	/// <summary>
	/// The three sprites sit under ItemPanel/ItemSprite and the three labels under
	/// ItemPanel/LabelPanel, while the title label is under this object's own LabelPanel.
	/// </summary>
	void Awake() {
		Transform addObj = transform.FindChild ("ItemPanel");
		itemSprite1 = addObj.FindChild ("ItemSprite").FindChild ("goods1").GetComponent<UISprite> ();
		itemSprite2 = addObj.FindChild ("ItemSprite").FindChild ("goods2").GetComponent<UISprite> ();
		itemSprite3 = addObj.FindChild ("ItemSprite").FindChild ("goods3").GetComponent<UISprite> ();

		titleLabel = transform.FindChild ("LabelPanel").FindChild ("TitleLabel").GetComponent<UILabel>();
		itemLabel1 = addObj.FindChild ("LabelPanel").FindChild ("item1").GetComponent<UILabel>();
		itemLabel2 = addObj.FindChild ("LabelPanel").FindChild ("item2").GetComponent<UILabel>();
		itemLabel3 = addObj.FindChild ("LabelPanel").FindChild ("item3").GetComponent<UILabel>();
	}

	/// <summary>
	/// Must run after Awake, since it writes to the cached sprites and labels. The parent is stored
	/// for buyExe.
	/// </summary>
	public void init(JToken result, UpgradeStonePackageManager2 parent) {
		this.parent = parent;
		
		id = result.Value<string> ("id");
		name = Lang.getString (result.Value<string> ("name"));
		item1 = result.Value<string> ("item1");
		item2 = result.Value<string> ("item2");
		item3 = result.Value<string> ("item3");
		itemcount1 = result.Value<int> ("itemcount1");
		itemcount2 = result.Value<int> ("itemcount2");
		itemcount3 = result.Value<int> ("itemcount3");

		titleLabel.text = name;
		
		// Slot 1. The id must exist in the table its first letter selects, because the looked-up
		// model is used without a null check. For units, the id's last character and "x" plus the
		// count fill CL01183; a count of 2 gives "x2".
		if(string.IsNullOrEmpty(item1) == false) {
			if((item1[0] == 'C'|| item1[0] == 'L') && item1.Contains("TICKET") == false)
			{
				UnitBaseStatModel unittmpModel = ServerData.unitidGrade2UnitBaseStatModelHash[item1] as UnitBaseStatModel;
				
				itemSprite1.atlas = ServerData.changeStringToAtlas(unittmpModel.prefabs);
				itemSprite1.spriteName = unittmpModel.prefabs;
				// Ids containing C0094 use the fixed CL01553 text in place of the unit's name on
				// the first label line.
				if (item1.Contains("C0094") == true) {
					itemLabel1.text = Lang.getString ("CL01553") + "\n" + LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{item1.Substring (item1.Length - 1, 1), "x" + itemcount1});
				} else {
					itemLabel1.text = unittmpModel.unitName + "\n" + LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{item1.Substring (item1.Length - 1, 1), "x" + itemcount1});
				}
				
			}
			else {
				// For items, the item id is both the atlas key and the sprite name, and CL00066 is
				// formatted with the item name and count.
				BaseItemModel tmpModel = ServerData.itemId2BaseItemModelHash[item1] as BaseItemModel;
				itemSprite1.atlas = ServerData.changeStringToAtlas(tmpModel.itemId);
				itemSprite1.spriteName = tmpModel.itemId;
				itemLabel1.text = LangFormatString.formatString(Lang.getString ("CL00066"),new string[]{tmpModel.itemName,itemcount1.ToString()});
			}
		}
		else {
			// An empty id hides both the sprite and its label, leaving the slot blank.
			itemSprite1.gameObject.SetActive(false);
			itemLabel1.gameObject.SetActive(false);
		}
		
		// Slot 2 follows the same rules as slot 1, using item2 and itemcount2.
		if(string.IsNullOrEmpty(item2) == false) {
			if((item2[0] == 'C' || item2[0] == 'L') && item2.Contains("TICKET") == false)
			{
				UnitBaseStatModel unittmpModel = ServerData.unitidGrade2UnitBaseStatModelHash[item2] as UnitBaseStatModel;
				
				itemSprite2.atlas = ServerData.changeStringToAtlas(unittmpModel.prefabs);
				itemSprite2.spriteName = unittmpModel.prefabs;
				if (item2.Contains("C0094") == true) {
					itemLabel2.text = Lang.getString ("CL01553") + "\n" + LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{item2.Substring (item2.Length - 1, 1), "x" + itemcount2});
				} else {
					itemLabel2.text = unittmpModel.unitName + "\n" + LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{item2.Substring (item2.Length - 1, 1), "x" + itemcount2});
				}
				
			}
			else {
				BaseItemModel tmpModel = ServerData.itemId2BaseItemModelHash[item2] as BaseItemModel;
				itemSprite2.atlas = ServerData.changeStringToAtlas(tmpModel.itemId);
				itemSprite2.spriteName = tmpModel.itemId;
				itemLabel2.text = LangFormatString.formatString(Lang.getString ("CL00066"),new string[]{tmpModel.itemName,itemcount2.ToString()});
			}
		}
		else {
			itemSprite2.gameObject.SetActive(false);
			itemLabel2.gameObject.SetActive(false);
		}
		
		// Slot 3 follows the same rules, using item3 and itemcount3.
		if(string.IsNullOrEmpty(item3) == false) {
			if((item3[0] == 'C' || item3[0] == 'L') && item3.Contains("TICKET") == false)
			{
				UnitBaseStatModel unittmpModel = ServerData.unitidGrade2UnitBaseStatModelHash[item3] as UnitBaseStatModel;
				
				itemSprite3.atlas = ServerData.changeStringToAtlas(unittmpModel.prefabs);
				itemSprite3.spriteName = unittmpModel.prefabs;
				if (item3.Contains("C0094") == true) {
					itemLabel3.text = Lang.getString ("CL01553") + "\n" + LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{item3.Substring (item3.Length - 1, 1), "x" + itemcount3});
				} else {
					itemLabel3.text = unittmpModel.unitName + "\n" + LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{item3.Substring (item3.Length - 1, 1), "x" + itemcount3});
				}
				
			}
			else {
				BaseItemModel tmpModel = ServerData.itemId2BaseItemModelHash[item3] as BaseItemModel;
				itemSprite3.atlas = ServerData.changeStringToAtlas(tmpModel.itemId);
				itemSprite3.spriteName = tmpModel.itemId;
				itemLabel3.text = LangFormatString.formatString(Lang.getString ("CL00066"),new string[]{tmpModel.itemName,itemcount3.ToString()});
			}
		}
		else {
			itemSprite3.gameObject.SetActive(false);
			itemLabel3.gameObject.SetActive(false);
		}
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void buy() {
		// The dialog is given this GameObject and the method name buyExe, with ruby and 100 as the
		// price shown. The title and body texts are localized strings formatted with the package
		// name.
		ServerData.consumeDialog (this.gameObject, "buyExe",
		                          LangFormatString.formatString (Lang.getString ("CL01567"), new string[]{name}),
		                          "ruby", "100",
		                          LangFormatString.formatString (Lang.getString ("CL01568"), new string[]{name}),
		                          Lang.getString ("CL00588"),
		                          null);	
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void buyExe() {
		// The cash check uses the same 100 shown in the dialog, and exactly 100 is enough to buy.
		if(ServerData.cash >= 100) {
			parent.buy (id);
		} else {
			ServerData.rubyPurchaseDialog(this.gameObject);
		}
	}
}
