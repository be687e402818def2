using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// Result popup of an arena battle: the Win or Defeat panel, the honor coins and tier of the server's
/// reply, and both teams for the detail view.
/// </summary>
public class PvpResultManager : BattleResultDialog
{
	private UILabel coinLabel;
	private UILabel tierLabel;

	protected override void Awake()
	{
		base.Awake();
		coinLabel = transform.FindChild("LabelPanel/CoinLabel").GetComponent<UILabel>();
		tierLabel = transform.FindChild("LabelPanel/TierLabel").GetComponent<UILabel>();
	}

	public void pvpInit(JToken result, bool win, string enemyuid, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		setTeams(totalMyUnitList, totalEnemyUnitList);
		pvpProto01Init(result, win, enemyuid);
	}

	public void pvpProto01Init(JToken result, bool win, string enemyuid)
	{
		showResult(win);
		coinLabel.text = "x " + result.Value<int>("hcoin");
		tierLabel.text = ServerData.getPvpTierNameForTapjoy(result.Value<int>("tier") + 1);
	}

	[SkipRename]
	private void home()
	{
		ServerData.PVPLOAD = true;
		backToTown();
	}
}
