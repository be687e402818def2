/// <summary>
/// Per-unit totals for one battle. The long fields leave room for sums that could overflow an int.
/// </summary>
public class UnitBattleResultModel {
	public long attackDamage = 0;		//総与ダメ
	public long hittedDamage = 0;		//総被ダメ
	public long healValue = 0;			//総回復
	/// <summary>
	/// Holds both MP damage taken and MP recovered in one total.
	/// </summary>
	public long manaValue = 0; 			//総MP披ダメ & 回復量
	

}
