/*
 * Shows one package shop entry and holds the server data behind it. PackageShopItemModel.init
 * fills a model from a JSON token. Awake caches the child widgets, so init must run after it. init
 * and refreshPurchaseCount turn the purchase limit into a count label and a gray buy button.
 * purchaseClicked forwards a click to the parent dialog only while that limit is not reached.
 */
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class PackageShopItem : MonoBehaviour {
	private PackageShopItemModel model;
	private PackageShopDialog parentDialog;
	
	private UILabel priceButtonLabel;
	private UISprite priceButtonImg;
	private UILabel titleLabel;
	
	private UILabel purchaseTitleLabel;
	private UILabel purchaseCountLabel;
	private UISprite itemImg;
	private UISprite priceTypeImg;

	public bool isJapanUser;
	void Awake(){
		Transform transform = base.transform;
		priceButtonLabel = transform.FindChild ("buyButton/priceLabel").GetComponent<UILabel> ();
		priceTypeImg = transform.FindChild ("buyButton/priceIcon").GetComponent<UISprite> ();
		priceButtonImg = transform.FindChild ("buyButton/SpriteButton").GetComponent<UISprite> ();
		titleLabel = transform.FindChild ("LabelPanel/nameLabel").GetComponent<UILabel> ();
		purchaseTitleLabel = transform.FindChild ("LabelPanel/infoLabel").GetComponent<UILabel> ();
		purchaseCountLabel = transform.FindChild ("LabelPanel/countLabel").GetComponent<UILabel> ();
		itemImg = transform.FindChild ("MainBG/kindSprite").GetComponent<UISprite> ();
		// True only when the server country string is exactly JP, since CompareTo returns 0 for
		// equal strings.
		isJapanUser = (ServerData.country.CompareTo ("JP") == 0);
	}

	public void init(PackageShopDialog parentDialog, PackageShopItemModel model){
		this.parentDialog = parentDialog;
		this.model = model;
		titleLabel.text = Lang.getString (model.name);
		// Types 1 to 4 each pick a caption key for the limit label; type 0 and any other value
		// hide both the caption and the count label.
		switch(model.buylimitType){
		case 0:
			purchaseTitleLabel.gameObject.SetActive (false);
			purchaseCountLabel.gameObject.SetActive (false);
			break;
		case 1:
			purchaseTitleLabel.text = Lang.getString ("CL03039");			break;
		case 2:
			purchaseTitleLabel.text = Lang.getString ("CL03036");			break;
		case 3:
			purchaseTitleLabel.text = Lang.getString ("CL03038");			break;
		case 4:
			purchaseTitleLabel.text = Lang.getString ("CL03037");			break;
		default:
			purchaseTitleLabel.gameObject.SetActive (false);
			purchaseCountLabel.gameObject.SetActive (false);
			break;
		}
		// A positive limit shows progress, for example purchaseCount 2 and buylimitCount 3 give "2
		// / 3"; a limit of 0 or less hides the count, and with type 0 the text is written to an
		// already hidden label.
		if (model.buylimitCount > 0) {
			purchaseCountLabel.text = model.purchaseCount + " / " + model.buylimitCount;
		}else{
			purchaseCountLabel.gameObject.SetActive (false);
		}
		
		// At the limit, for example 3 / 3, the button is grayed; purchaseClicked uses the same
		// test to ignore clicks.
		if (model.buylimitCount > 0 && model.purchaseCount >= model.buylimitCount) {
			priceButtonImg.color = Color.gray;
			priceButtonLabel.color = Color.gray;
		}
		itemImg.spriteName = model.imgName;
		// RUBY and GOLD show the model's integer price with a matching icon. CASH hides the icon
		// and takes the store's price for the pid, reformatting won prices through changeKRWprice;
		// if no SKU is found, the label keeps its prefab text. Unknown types hide the icon and
		// leave the label as it is.
		switch (model.capitalType) {
		case "RUBY":
			priceTypeImg.spriteName = "RUBY";
			priceButtonLabel.text = model.price.ToString ();
			break;		case "GOLD":
			priceTypeImg.spriteName = "GOLD";
			priceButtonLabel.text = model.price.ToString ();
			break;		case "CASH":
			priceTypeImg.gameObject.SetActive(false);

			string mPID = model.pid;

			Prime31.GoogleSkuInfo info = IAPManager.iapManager.getFindGoogleSku (mPID);

			if (info != null) {
				if (info.priceCurrencyCode.CompareTo ("KRW") == 0) {
					priceButtonLabel.text = ServerData.changeKRWprice( info.price );
				} else {
					priceButtonLabel.text = info.price;
				}
			}
			break;
		default:
			priceTypeImg.gameObject.SetActive(false);
			break;
		}

	}

	public PackageShopItemModel getItemModel(){
		return model;
	}
	/// <summary>
	/// Repeats the count and gray-out steps of init against the stored model. It never re-shows a
	/// hidden label or restores the button color.
	/// </summary>
	public void refreshPurchaseCount(){
		if (model.buylimitCount > 0) {
			purchaseCountLabel.text = model.purchaseCount + " / " + model.buylimitCount;
		}else{
			purchaseCountLabel.gameObject.SetActive (false);
		}
		
		if (model.buylimitCount > 0 && model.purchaseCount >= model.buylimitCount) {
			priceButtonImg.color = Color.gray;
			priceButtonLabel.color = Color.gray;
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void purchaseClicked () {
		if (model.buylimitCount > 0 && model.purchaseCount >= model.buylimitCount) {
			return;
		}
		parentDialog.itemClickedCallback();
	}
}

/// <summary>
/// Plain data for one package as sent by the server, including up to four item name and count
/// pairs.
/// </summary>
public class PackageShopItemModel {
	public int id;
	public int groupId;
	public int orderIndex;
	public string groupName;
	public string pid;
	public string name;
	public string imgName;
	public int buylimitType;
	public int buylimitCount;
	public int purchaseCount;
	public string capitalType;
	public int price;
	
	public string item1;
	public int itemCount1;
	public string item2;		
	public int itemCount2;
	public string item3;
	public int itemCount3;
	public string item4;
	public int itemCount4;
	
	/// <summary>
	/// Reads each field by its JSON key, which differs from the field name, for example
	/// buylimit_type into buylimitType and purchasecount into purchaseCount.
	/// </summary>
	public void init(JToken token){
		id		= token.Value<int>("id");
		groupId = token.Value<int>("groupid");
		orderIndex = token.Value<int>("orderindex");
		groupName = token.Value<string>("group_name");
		pid = token.Value<string>("pid");
		name = token.Value<string>("name");
		imgName = token.Value<string>("imgname");
		buylimitType = token.Value<int>("buylimit_type");
		buylimitCount = token.Value<int>("buylimit_count");
		purchaseCount = token.Value<int>("purchasecount");
		capitalType = token.Value<string>("capital_type");
		price = token.Value<int>("price");
		item1 = token.Value<string>("item1");
		itemCount1 = token.Value<int>("itemcount1");
		item2 = token.Value<string>("item2");		itemCount2 = token.Value<int>("itemcount2");
		item3 = token.Value<string>("item3");	itemCount3 = token.Value<int>("itemcount3");
		item4 = token.Value<string>("item4");	itemCount4 = token.Value<int>("itemcount4");
	}
}
