using UnityEngine;
using EVNEREN;

/// <summary>
/// The black market's popup for a hero entry: the hero's card, name, grade and the entry's total
/// price. Buying goes through the entry's button, which checks the balance and sends the black
/// market's buy request.
/// </summary>
public class BlackMarketUnitPopup : MonoBehaviour {
	private BlackMarketItemButton itemParent;

	private UISprite unitSprite;
	private UISprite outLineSprite;
	private UISprite starSprite;
	private UISprite priceIconSprite;
	private UILabel nameLabel;
	private UILabel gradeLabel;
	private UILabel countLabel;
	private UILabel priceLabel;

	void Awake() {
		Transform panel = transform.FindChild("PanelButton");
		unitSprite = panel.FindChild("SpritePanel/UnitSprite").GetComponent<UISprite>();
		outLineSprite = panel.FindChild("SpritePanel/OutLine").GetComponent<UISprite>();
		starSprite = panel.FindChild("SpritePanel/StarSprite").GetComponent<UISprite>();
		nameLabel = panel.FindChild("LabelPanel/NameLabel").GetComponent<UILabel>();
		gradeLabel = panel.FindChild("LabelPanel/GradeLabel").GetComponent<UILabel>();
		countLabel = panel.FindChild("LabelPanel/CountLabel").GetComponent<UILabel>();
		priceLabel = panel.FindChild("BuyPanel/PriceLabel").GetComponent<UILabel>();
		priceIconSprite = panel.FindChild("BuyPanel/Sprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// itemid is the hero's id with its grade as the last character, as the entry carries it.
	/// </summary>
	public void init(string itemid, int count, BlackMarketItemButton itemParent) {
		this.itemParent = itemParent;

		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[itemid] as UnitBaseStatModel;
		int grade = int.Parse(itemid.Substring(itemid.Length - 1));

		unitSprite.atlas = ServerData.changeStringToAtlas(itemid);
		unitSprite.spriteName = stat.prefabs;
		ServerData.setOutLineCol(outLineSprite, grade);
		starSprite.spriteName = "Star" + grade;
		nameLabel.text = ServerData.getUnitGradeColor(grade) + stat.unitName;
		gradeLabel.text = LangFormatString.formatString(Lang.getString("CL01183"), new string[]{grade.ToString(), "x" + count});
		countLabel.text = "x" + count;
		priceLabel.text = string.Format("{0:n0}", itemParent.price * count);
		priceIconSprite.spriteName = itemParent.bm_goldParent.bm_parant.type == "GOLD" ? itemParent.sellType : getCoin(itemParent.bm_goldParent.bm_parant.type);

		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "islocal", true, "time", 0.5f));
	}

	private static string getCoin(string type) {
		switch(type) {
		case "HONOR":
			return "HONOR_COIN";
		case "ADVENTURE":
			return "ADVEN_COIN";
		case "GUILD":
			return "GUILD_COIN";
		case "GODJAIL":
			return "GODJAIL_BADGE";
		}
		return type;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void buyClicked() {
		itemParent.SendMessage("buy");
		close();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void close() {
		Destroy(gameObject);
	}
}
