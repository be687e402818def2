using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPA;
using EVNEREN;

/// <summary>
/// The ruby grail offer (rubies every day for a number of days, normal and premium), opened from the
/// town's grail button. The shop page's "dailycashload" gives each grail's store product, price,
/// daily rubies, days and the days left; buying goes through the settlement notice and the store's
/// billing, and the town's grail icons follow the days left.
/// </summary>
public class RubyGrailPopup : MonoBehaviour, INPListener {
	private InterfaceManager parent;
	private string pid;
	private string premiumPid;
	private string buyingPid;

	private UILabel nameLabel;
	private UILabel descLabel;
	private UILabel priceLabel;
	private UILabel premiumNameLabel;
	private UILabel premiumDescLabel;
	private UILabel premiumPriceLabel;

	void Awake() {
		ServerData.isPurchaseClicked = false;
		Transform normal = transform.FindChild("GrailPanel");
		nameLabel = normal.FindChild("NameLabel").GetComponent<UILabel>();
		descLabel = normal.FindChild("DescLabel").GetComponent<UILabel>();
		priceLabel = normal.FindChild("PurchaseButton/Label").GetComponent<UILabel>();
		Transform premium = transform.FindChild("PremiumGrailPanel");
		premiumNameLabel = premium.FindChild("NameLabel").GetComponent<UILabel>();
		premiumDescLabel = premium.FindChild("DescLabel").GetComponent<UILabel>();
		premiumPriceLabel = premium.FindChild("PurchaseButton/Label").GetComponent<UILabel>();
	}

	public void init(InterfaceManager parent) {
		this.parent = parent;
		ServerData.request(this, HttpUrlFactory.SHOP, "dailycashload");
	}

	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken o = JsonConvert.DeserializeObject<JToken>(text);
		switch (o.Value<string>("command")) {
		case "dailycashload":
			JToken normal = o.Value<JToken>("dailycash");
			JToken premium = o.Value<JToken>("premiumdailycash");
			pid = show(normal, nameLabel, descLabel, priceLabel);
			premiumPid = show(premium, premiumNameLabel, premiumDescLabel, premiumPriceLabel);
			parent.rubyGrailUpdateCallback(normal == null ? 0 : normal.Value<int>("restday"), premium == null ? 0 : premium.Value<int>("restday"));
			DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
			break;
		case "notice":
			ServerData.showToast(o.Value<string>("msg"), false);
			break;
		}
	}

	/// <summary>
	/// Fills one grail's labels ("pid", "name", "price", "dailycash", "totalday"; "restday" is the days
	/// still to be received) and returns its store product.
	/// </summary>
	private string show(JToken grail, UILabel name, UILabel desc, UILabel price) {
		if (grail == null) {
			return null;
		}
		name.text = Lang.getString(grail.Value<string>("name"));
		desc.text = "x" + grail.Value<int>("dailycash") + " / " + grail.Value<int>("totalday");
		string productId = grail.Value<string>("pid");
		price.text = ServerData.storePrice(productId, grail.Value<string>("price"));
		return productId;
	}

	[Beebyte.Obfuscator.SkipRename]
	void purchase() {
		startPurchase(pid, nameLabel.text, priceLabel.text);
	}

	[Beebyte.Obfuscator.SkipRename]
	void premiumPurchase() {
		startPurchase(premiumPid, premiumNameLabel.text, premiumPriceLabel.text);
	}

	private void startPurchase(string productId, string name, string price) {
		if (productId == null || ServerData.isPurchaseClicked) {
			return;
		}
		ServerData.isPurchaseClicked = true;
		buyingPid = productId;
		NPAccount.Instance.ShowSettlementFund(name, price, this);
	}

	/// <summary>
	/// Only an agreed settlement notice starts the store's billing, which alone pays for a grail.
	/// </summary>
	public void OnResult(NPResult npResult) {
		ServerData.settlementResult(npResult, buyingPid);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy(gameObject);
	}
}
