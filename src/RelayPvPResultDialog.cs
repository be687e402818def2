using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>Result popup of a relay PvP battle: Win or Defeat, the honor coins of the reply, and both teams.</summary>
public class RelayPvPResultDialog : MonoBehaviour
{
	private GameObject winObj;
	private GameObject defeatObj;
	private UILabel coinLabel;
	private BetterList<UnitManager> totalMyUnitList;
	private BetterList<UnitManager> totalEnemyUnitList;

	private void Awake()
	{
		winObj = transform.FindChild("Win").gameObject;
		defeatObj = transform.FindChild("Defeat").gameObject;
		coinLabel = transform.FindChild("LabelPanel/CoinLabel").GetComponent<UILabel>();
	}

	private void Start()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);
	}

	public void relayInit(JToken result, bool win, string enemyuid, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
		winObj.SetActive(win);
		defeatObj.SetActive(!win);
		coinLabel.text = "x " + result.Value<int>("hcoin");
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
		ServerData.RELAYPVPLOAD = true;
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
}
