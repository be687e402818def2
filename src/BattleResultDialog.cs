using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// What the battle result popups share: the Win and Defeat panels, the scale-up on opening, both
/// teams for the detail view, and the way back to town.
/// </summary>
public abstract class BattleResultDialog : MonoBehaviour
{
	private GameObject winObj;
	private GameObject defeatObj;
	private BetterList<UnitManager> totalMyUnitList;
	private BetterList<UnitManager> totalEnemyUnitList;

	protected virtual void Awake()
	{
		winObj = transform.FindChild("Win").gameObject;
		defeatObj = transform.FindChild("Defeat").gameObject;
	}

	private void Start()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);
	}

	/// <summary>Shows the Win or the Defeat panel.</summary>
	protected void showResult(bool win)
	{
		winObj.SetActive(win);
		defeatObj.SetActive(!win);
	}

	/// <summary>The teams the detail view shows.</summary>
	protected void setTeams(BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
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

	/// <summary>The popups go and the town loads; the caller first raises the flag of the screen the town opens.</summary>
	protected void backToTown()
	{
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
}
