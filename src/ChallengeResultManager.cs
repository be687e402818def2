/*
 * Fills the challenge tower's result popup after a battle. winInit or defeatInit hands both unit
 * lists to the base result dialog and picks the win or defeat look. A win also shows the floor and
 * one reward item per rewardList entry. home sets two tower flags and then goes back to town.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// Result popup of the challenge tower: the cleared floor and its rewards on a win, the Defeat panel
/// otherwise; both keep the teams for the detail view.
/// </summary>
public class ChallengeResultManager : BattleResultDialog
{
	private UILabel floorLabel;
	private UIGrid rewardGrid;

	protected override void Awake()
	{
		// The base dialog's own Awake runs first, and only then are the tower's two children
		// looked up.
		base.Awake();
		floorLabel = transform.FindChild("LabelPanel/FloorLabel").GetComponent<UILabel>();
		rewardGrid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
	}

	public void winInit(JToken result, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		setTeams(totalMyUnitList, totalEnemyUnitList);
		showResult(true);
		// The floor number is not read from the reply. It comes from ServerData.challengeNowFloor,
		// which ChallengeDialog's start sets to its selectfloor before loading the tower battle.
		floorLabel.text = LangFormatString.formatString(Lang.getString("CL00579", false), new string[] { ServerData.challengeNowFloor.ToString() });
		JArray rewardList = result.Value<JArray>("rewardList");
		// A missing or empty rewardList leaves the grid empty and skips Reposition.
		if (rewardList != null && rewardList.Count > 0) {
			GameObject rewardPrefab = ResourceFactory.Load("prefabs/InfinityTower/infinityRewardItem") as GameObject;
			for (int i = 0; i < rewardList.Count; i++) {
				NGUITools.AddChild(rewardGrid.gameObject, rewardPrefab).GetComponent<InfinityRewardItem>().init(rewardList[i]);
			}
			rewardGrid.Reposition();
		}
	}

	public void defeatInit(BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		setTeams(totalMyUnitList, totalEnemyUnitList);
		showResult(false);
	}

	[SkipRename]
	private void home()
	{
		// Both tower flags are set before backToTown is called.
		ServerData.TOWERLOAD = true;
		ServerData.TOWERCHECK = false;
		backToTown();
	}
}
