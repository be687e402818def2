/*
 * Represents one row in the recommended equipment list. Awake caches the child widgets, and init
 * fills the icon, name, level, grade star and frame from an accessory model. clicked hands the
 * stored model back to the parent manager, which opens the shared info dialog.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class UnitRecommendEquipItem : MonoBehaviour
{
	private UnitRecommendEquipmentManager parent;

	// Data
	private InvenAccessoryModel model;

	// Sprite
	private UISprite itemSprite;
	private UISprite frame;
	public UISprite selecteSprite{get;set;}
	private UISprite starSprite;

	// Label
	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel state1Label;
	private UILabel state2Label;
	public UILabel selectButtonLabel{get;set;}

	private void Awake() 
	{
		Transform itemTrans = transform.FindChild("Item");
		itemSprite = itemTrans.FindChild("Sprite").GetComponent<UISprite>();
		frame = itemTrans.FindChild("frame").GetComponent<UISprite>();
		selectButtonLabel = transform.FindChild("SelectButton").FindChild("ButtonLabel").GetComponent<UILabel>();
		selecteSprite = transform.FindChild("SelectButton").FindChild("Sprite").GetComponent<UISprite>();
		starSprite = transform.FindChild("Item").FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();
		Transform labelTrans = transform.FindChild("LabelPanel");
		nameLabel = labelTrans.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = labelTrans.FindChild("LevelLabel").GetComponent<UILabel>();
		state1Label = labelTrans.FindChild("state1").GetComponent<UILabel>();
		state2Label = labelTrans.FindChild("state2").GetComponent<UILabel>();
		state1Label.text = string.Empty;
		state2Label.text = string.Empty;
	}

	public void init(InvenAccessoryModel model, UnitRecommendEquipmentManager parent)
	{
		this.parent = parent;
		this.model = model;

		string baseItemId = model.itemid;
		selectButtonLabel.text = EVNEREN.Lang.getString("CL00260");

		// A null item id leaves the row empty: the stored model becomes null and only the icon
		// changes to the default sprite.
		if(baseItemId != null)
		{
			itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.itemid);
			itemSprite.spriteName = model.itemid + model.grade;
			nameLabel.text = model.acceName;

			// Levels at or above ServerData.ACCESSORYMAXLEVEL show MAX; lower ones show a plus
			// sign and the number, so level 4 shows +4.
			if(model.level >= EVNEREN.ServerData.ACCESSORYMAXLEVEL)
			{
				levelLabel.text = "MAX";
			}else{
				levelLabel.text = "+" + model.level;
			}

			// The star sprite name is Star followed by the grade, so grade 2 gives Star2.
			starSprite.spriteName = "Star" + model.grade;
			frame.spriteName = EVNEREN.ServerData.getItemGradeFrame(model.itemid);
		}else{
			this.model = null;
			itemSprite.spriteName = "default";
		}
	}

	public void clicked()
	{
		parent.setInfoDialog(model);
	}
}
