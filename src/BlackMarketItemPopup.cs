/// <summary>
/// The black market's popup for an item, ticket, random box or guild mark: the item info dialog
/// (blackMarketItemPopup prefab), with quantity, crafting and where-to-get panels.
/// </summary>
public class BlackMarketItemPopup : BlackMarketItemInfoDialog {
}
