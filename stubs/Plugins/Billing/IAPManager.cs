// Stand-in for the in-app billing manager and its store: no store can be reached, so it knows no product and every purchase ends unpaid.
using System.Collections.Generic;

public class IAPManager {
	public static IAPManager iapManager = new IAPManager();

	// Purchases started in this run, as the store answered them.
	public readonly List<StorePurchase> purchases = new List<StorePurchase>();

	// The store's product entry for the id; it lists none, so callers keep their own price text.
	public Prime31.GoogleSkuInfo getFindGoogleSku(string productId) {
		return null;
	}

	// The store answers unpaid: nothing is charged, no receipt goes to the game server and nothing is given.
	public void purchaseCash(string productId) {
		purchases.Add(new StorePurchase(productId, false));
	}

	// Would give what was paid for and not received; no purchase is ever paid here, so none waits.
	public void consumeIosFailedPurchase() {
	}
}

public class StorePurchase {
	public readonly string productId;
	public readonly bool paid;

	public StorePurchase(string productId, bool paid) {
		this.productId = productId;
		this.paid = paid;
	}
}
