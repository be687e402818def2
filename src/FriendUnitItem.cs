/// <summary>
/// One hero of another player's team (friend detail, relay PvP friend, god jail enemy): the small
/// unit card, filled from the unit's JSON entry.
/// </summary>
public class FriendUnitItem : UnitSmallItem {
}
