using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;

/// <summary>
/// One bundle card in the first upgrade-stone shop: the same card as UpgradeStonePackageItem2, but a
/// confirmed purchase goes to UpgradeStonePackageManager (commands load, purchase, close).
/// </summary>
public class UpgradeStonePackageItem : UpgradeStonePackageItem2 {
	UpgradeStonePackageManager firstParent;
	string packageId;

	public void init(JToken result, UpgradeStonePackageManager parent) {
		firstParent = parent;
		packageId = result.Value<string> ("id");
		init (result, (UpgradeStonePackageManager2)null);
	}

	/// <summary>
	/// The card's confirm dialog calls buyExe by name; this one is found before the second shop's.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void buyExe() {
		if(ServerData.cash >= 100) {
			firstParent.buy (packageId);
		} else {
			ServerData.rubyPurchaseDialog(this.gameObject);
		}
	}
}
