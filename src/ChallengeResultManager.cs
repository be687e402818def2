using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// Result popup of the challenge tower: the cleared floor and its rewards on a win, the Defeat panel
/// otherwise; both keep the teams for the detail view.
/// </summary>
public class ChallengeResultManager : MonoBehaviour
{
	private GameObject winObj;
	private GameObject defeatObj;
	private UILabel floorLabel;
	private UIGrid rewardGrid;
	private BetterList<UnitManager> totalMyUnitList;
	private BetterList<UnitManager> totalEnemyUnitList;

	private void Awake()
	{
		winObj = transform.FindChild("Win").gameObject;
		defeatObj = transform.FindChild("Defeat").gameObject;
		floorLabel = transform.FindChild("LabelPanel/FloorLabel").GetComponent<UILabel>();
		rewardGrid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
	}

	private void Start()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);
	}

	public void winInit(JToken result, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
		winObj.SetActive(true);
		defeatObj.SetActive(false);
		floorLabel.text = LangFormatString.formatString(Lang.getString("CL00579", false), new string[] { ServerData.challengeNowFloor.ToString() });
		JArray rewardList = result.Value<JArray>("rewardList");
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
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
		winObj.SetActive(false);
		defeatObj.SetActive(true);
	}

	[SkipRename]
	private void battleInfoClicked()
	{
		GameObject popup = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
		popup.transform.localPosition = new Vector3(0f, 0f, -50f);
		popup.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
	}

	[SkipRename]
	private void home()
	{
		ServerData.TOWERLOAD = true;
		ServerData.TOWERCHECK = false;
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
}
