/// <summary>
/// The kind of a reward row of StarRewardItem: init takes the star conditions (1 monsters killed,
/// 2 knights, 3 boss raid), raidInit the personal raid rewards (1 default, 2 wheel, 3 bonus).
/// </summary>
public enum e_STAR_REWARD
{
	KILL_MONSTER = 1,
	GUILD = 2,
	BOSSRAID = 3,
	DEFAULT_REWARD = 1,
	WHEEL_REWARD = 2,
	BONUS_REWARD = 3,
}
