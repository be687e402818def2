/// <summary>
/// Team kinds as the unit picker names them. A normal team is a team dialog that is not arranging a
/// PvP main or reserve team, so NORMAL is TeamDialog.PvpTeamType.NONE under its other name.
/// </summary>
public class BaseUnitFormationHelper
{
	public static class TEAM_TYPE
	{
		public const TeamDialog.PvpTeamType NORMAL = TeamDialog.PvpTeamType.NONE;
	}
}
