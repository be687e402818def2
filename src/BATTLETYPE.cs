/// <summary>The kinds of battle; each battle manager sets its own in Start.</summary>
public abstract partial class AbstractBattleManager
{
	public enum BATTLETYPE
	{
		STAGE,
		TUTORIAL,
		PVP,
		RELAYPVP,
		TOWER,
		PRAID,
		INFINITY,
		GUILDWAR,
		GODJAIL,
		SPECIALDUNGEON,
	}
}
