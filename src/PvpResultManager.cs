using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// Result popup of an arena battle: the Win or Defeat panel, the honor coins and tier of the server's
/// reply, and both teams for the detail view.
/// </summary>
public class PvpResultManager : MonoBehaviour
{
	private GameObject winObj;
	private GameObject defeatObj;
	private UILabel coinLabel;
	private UILabel tierLabel;
	private BetterList<UnitManager> totalMyUnitList;
	private BetterList<UnitManager> totalEnemyUnitList;
	private string enemyuid;

	private void Awake()
	{
		winObj = transform.FindChild("Win").gameObject;
		defeatObj = transform.FindChild("Defeat").gameObject;
		coinLabel = transform.FindChild("LabelPanel/CoinLabel").GetComponent<UILabel>();
		tierLabel = transform.FindChild("LabelPanel/TierLabel").GetComponent<UILabel>();
	}

	private void Start()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);
	}

	public void pvpInit(JToken result, bool win, string enemyuid, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
		pvpProto01Init(result, win, enemyuid);
	}

	public void pvpProto01Init(JToken result, bool win, string enemyuid)
	{
		this.enemyuid = enemyuid;
		winObj.SetActive(win);
		defeatObj.SetActive(!win);
		coinLabel.text = "x " + result.Value<int>("hcoin");
		tierLabel.text = ServerData.getPvpTierNameForTapjoy(result.Value<int>("tier") + 1);
	}

	[SkipRename]
	private void battleInfoClicked()
	{
		if (totalMyUnitList == null) {
			return;
		}
		GameObject popup = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
		popup.transform.localPosition = new Vector3(0f, 0f, -50f);
		popup.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
	}

	[SkipRename]
	private void home()
	{
		ServerData.PVPLOAD = true;
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
}
