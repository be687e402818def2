/// <summary>
/// One row of the PvP reward dialog's daily tab: a rank or percentile range with its ruby payout.
/// </summary>
public class PvpRewardDailyItem : PvpRewardItem {
}
