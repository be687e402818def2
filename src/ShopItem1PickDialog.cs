using Newtonsoft.Json.Linq;

/// <summary>
/// The result of a draw or a present that gives one item or accessory: the random pick dialog in
/// its item form (no unit reveal), closing back to the summon panel when there is one.
/// </summary>
public class ShopItem1PickDialog : ShopRandomPickDialog {
	public void init(JArray list, ShopSummonPanel shopParent = null) {
		init (list, "item", shopParent);
	}
}
