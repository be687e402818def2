using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// The black market's popup for an equipment or accessory entry: the accessory popup filled from the
/// entry's own JSON, with the entry's total price in the shop's currency. Buying goes through the
/// entry's button, which checks the balance and sends the black market's buy request.
/// </summary>
public class BlackMarketItemInfoDialog2 : BlackMarketEquipItemPopup {
	private BlackMarketItemButton itemParent;

	public void init(JToken token, int count, BlackMarketItemButton itemParent) {
		this.itemParent = itemParent;
		init(new InvenAccessoryModel(token));

		Transform buyPanel = transform.FindChild("PanelButton/BuyPanel");
		buyPanel.FindChild("BuycostLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", itemParent.price * count);
		// Same coin as the entry's own price icon.
		string type = itemParent.bm_goldParent.bm_parant.type;
		UISprite coin = buyPanel.FindChild("Sprite_Goods").GetComponent<UISprite>();
		switch(type) {
		case "GOLD":
			coin.spriteName = itemParent.sellType;
			break;
		case "HONOR":
			coin.spriteName = "HONOR_COIN";
			break;
		case "ADVENTURE":
			coin.spriteName = "ADVEN_COIN";
			break;
		case "GUILD":
			coin.spriteName = "GUILD_COIN";
			break;
		case "GODJAIL":
			coin.spriteName = "GODJAIL_BADGE";
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void buyClicked() {
		itemParent.SendMessage("buy");
		Destroy(gameObject);
	}
}
