/// <summary>
/// The training room of the player: its level and the gold that raising it one level costs.
/// </summary>
public class UnitTrainingModel
{
	public int level;
	public int upgradeprice;
}
