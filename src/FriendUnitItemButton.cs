using Newtonsoft.Json.Linq;

/// <summary>
/// One hero in a friend's hero list: the inventory hero button filled from the friend's unit entry.
/// It has no inventory dialog behind it, so a tap opens nothing.
/// </summary>
public class FriendUnitItemButton : InvenUnitItemButton {
	public void init(FriendInvenHeroDialog parent, JToken result) {
		base.init(result, null);
	}
}
