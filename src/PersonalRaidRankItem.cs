/// <summary>
/// One row of a personal raid boss's damage ranking: the ranking row (medal or rank, name, level,
/// guild, score and leader), which opens the player's detail when tapped.
/// </summary>
public class PersonalRaidRankItem : RankingItemButton {
}
