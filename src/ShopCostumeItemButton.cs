using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// A costume offer in the shop (recommend and costume panels): the costume dialog's costume button
/// filled from the shop's costume entry. Buying asks the costume page as the costume dialog does;
/// a tap on the card opens the costume dialog.
/// </summary>
public class ShopCostumeItemButton : costumeShopItemButton {
	private ShopDialog shopParent;

	public void init(ShopDialog shopParent, JToken node) {
		this.shopParent = shopParent;
		init(new costumeModel(node), null, 0);
		setStateButton(ServerData.getStateCostume(costume_id));
	}

	[SkipRename]
	void clicked() {
		shopParent.SendMessage("costumeClick");
	}

	[SkipRename]
	void buy() {
		if (ServerData.cash >= model.cos_price) {
			string name = Lang.getString(model.shopName, false);
			string text = LangFormatString.formatString(Lang.getString("CL00587", false), name);
			ServerData.consumeDialog(gameObject, "requestbuy", Lang.getString("CL01115", false), model.cos_pricetype, model.cos_price.ToString(), text, Lang.getString("CL00588", false));
		} else {
			ServerData.rubyPurchaseDialog(shopParent.gameObject);
		}
	}

	[SkipRename]
	void requestbuy() {
		Hashtable extra = new Hashtable();
		extra.Add("costume_id", costume_id);
		ServerData.request(this, HttpUrlFactory.COSTUME_LOAD, "buy", extra);
	}

	[SkipRename]
	public void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken json = JsonConvert.DeserializeObject<JToken>(text);
		switch (json.Value<string>("command")) {
		case "buy":
			ServerData.gold = json.Value<long>("gold");
			ServerData.cash = json.Value<int>("Rgold");
			ServerData.addPlayerCostume(json.Value<JArray>("costumelist"), ServerData.costumeList);
			setStateButton(ServerData.getStateCostume(costume_id));
			ServerData.refreshGoldNCash();
			shopParent.setLabel();
			break;
		case "notice":
			ServerData.showToast(json.Value<string>("msg"), false);
			break;
		}
	}
}
