using UnityEngine;

/// <summary>
/// The shop's rename popup: the name dialog whose name goes to the rename offer, which checks it
/// with the account page and then asks to pay for it.
/// </summary>
public class ShopItemNameChangePopup : NameDialog {
	private ShopSummonItemButton shopParent;

	public void init(ShopSummonItemButton shopParent) {
		this.shopParent = shopParent;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ok() {
		string nickname = transform.FindChild("NameInput").GetComponent<UIInput>().value.Trim();
		if(nickname.Length < 1) {
			return;
		}
		shopParent.requestok_complete(nickname);
		close();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		shopParent.nameDialogCallback(Input.mousePosition);
		Destroy(gameObject);
	}
}
