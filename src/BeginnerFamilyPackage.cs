using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPA;
using EVNEREN;

/// <summary>
/// The goods of one family package tier inside FamilyPackageManager's popup (the beginner tier; the
/// other tiers are this with their own packageType). It loads the tier's goods and store product
/// from the family package page, and a purchase goes through the store: the page first says whether
/// the product was bought already, then the settlement notice, then the store's billing.
/// </summary>
public class BeginnerFamilyPackage : MonoBehaviour, INPListener {
	private string pid;
	private string productName;

	private UILabel titleLabel;
	private UILabel priceLabel;
	private UILabel goodsLabel;
	private GameObject purchaseButton;

	/// <summary>
	/// The tier sent as packageType: FamilyPackageManager.TYPE plus one.
	/// </summary>
	protected virtual FamilyPackageManager.TYPE packageType {
		get { return FamilyPackageManager.TYPE.BEGINNER; }
	}

	void Awake() {
		ServerData.isPurchaseClicked = false;
		titleLabel = transform.FindChild("LabelPanel/TitleLabel").GetComponent<UILabel>();
		priceLabel = transform.FindChild("LabelPanel/PriceLabel").GetComponent<UILabel>();
		goodsLabel = transform.FindChild("LabelPanel/GoodsLabel").GetComponent<UILabel>();
		purchaseButton = transform.FindChild("ButtonPanel/PurchaseButton").gameObject;
	}

	void Start() {
		getInfo();
	}

	public void getInfo() {
		request("load", null);
	}

	private void request(string command, string productid) {
		Hashtable extra = new Hashtable();
		extra.Add("packageType", (int)packageType + 1);
		if (productid != null) {
			extra.Add("server", ServerData.serverNum);
			extra.Add("productid", productid);
		}
		ServerData.request(this, HttpUrlFactory.FAMILYPACKAGE, command, extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void purchase() {
		if (!ServerData.isPurchaseClicked) {
			ServerData.isPurchaseClicked = true;
			request("ispurchased", pid);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken o = JsonConvert.DeserializeObject<JToken>(text);
		switch (o.Value<string>("command")) {
		case "load":
			pid = o.Value<string>("pid");
			productName = Lang.getString(o.Value<string>("name"));
			titleLabel.text = productName;
			priceLabel.text = ServerData.storePrice(pid, o.Value<string>("price"));
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			JArray list = o.Value<JArray>("list");
			for (int i = 0; list != null && i < list.Count; i++) {
				string itemid = list[i].Value<string>("itemid");
				BaseItemModel item = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
				if (i > 0) {
					sb.Append("\n");
				}
				sb.Append(LangFormatString.formatString(Lang.getString("CL00066"), new string[]{item != null ? item.itemName : Lang.getString(itemid), list[i].Value<int>("count").ToString()}));
			}
			goodsLabel.text = sb.ToString();
			purchaseButton.SetActive(!o.Value<bool>("isPurchase"));
			break;
		case "ispurchased":
			if (o.Value<int>("ispurchased") == 1) {
				ServerData.isPurchaseClicked = false;
				ServerData.showToast(Lang.getString("CL01635"), false);
			} else {
				NPAccount.Instance.ShowSettlementFund(productName, priceLabel.text, this);
			}
			break;
		case "notice":
			ServerData.isPurchaseClicked = false;
			ServerData.showToast(Lang.getString(o.Value<string>("msg")), false);
			break;
		}
	}

	/// <summary>
	/// The settlement notice's answer: only an agreed notice starts the store's billing, which alone
	/// can pay for the package.
	/// </summary>
	public void OnResult(NPResult npResult) {
		ServerData.settlementResult(npResult, pid);
	}
}
