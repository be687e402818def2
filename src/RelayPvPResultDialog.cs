using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>Result popup of a relay PvP battle: Win or Defeat, the honor coins of the reply, and both teams.</summary>
public class RelayPvPResultDialog : BattleResultDialog
{
	private UILabel coinLabel;

	protected override void Awake()
	{
		base.Awake();
		coinLabel = transform.FindChild("LabelPanel/CoinLabel").GetComponent<UILabel>();
	}

	public void relayInit(JToken result, bool win, string enemyuid, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		setTeams(totalMyUnitList, totalEnemyUnitList);
		showResult(win);
		coinLabel.text = "x " + result.Value<int>("hcoin");
	}

	[SkipRename]
	private void home()
	{
		ServerData.RELAYPVPLOAD = true;
		backToTown();
	}
}
