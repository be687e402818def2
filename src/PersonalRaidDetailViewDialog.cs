/*
 * Shows a per-unit damage breakdown for the player's team after a personal raid. init stores the
 * unit list, and Start sums every unit's attack damage, fills the total label, adds one detail row
 * per unit against that total, then animates the dialog in. init must be called before Start,
 * because Start reads the list without a null check.
 */
using UnityEngine;
using EVNEREN;
using Shared.Sound;
using Shared.eReferee;
using Shared.PVPData;
using Shared.BattleData;
using Shared.eResultCode;
using Shared.eValue;

public class PersonalRaidDetailViewDialog : MonoBehaviour {

    protected BetterList<UnitManager> totalMyUnitList;

	UIGrid myTeamGrid;
	UILabel myTotalDealLabel;

	void Awake () {
		Transform myTransform = this.transform;

		myTeamGrid = myTransform.FindChild("Grid1Panel").GetChild(0).GetComponent<UIGrid>();
		myTotalDealLabel = myTransform.FindChild("Label").FindChild("totaldealvalue1").GetComponent<UILabel>();
	}

	void Start () {

		// Kept as long so the sum of many unit damages does not overflow int.
		long totalMyUnitDamage = 0;

        for(int i = 0; i < totalMyUnitList.size; i++)
        {
            totalMyUnitDamage = totalMyUnitDamage + totalMyUnitList[i].ResultModel.attackDamage;
        }

		myTotalDealLabel.text = totalMyUnitDamage.ToString();

		GameObject obj = ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewitem") as GameObject;
        for(int i = 0; i < totalMyUnitList.size; i++)
        {
			GameObject temp = NGUITools.AddChild(myTeamGrid.gameObject, obj);
			// Each row gets the team total, so it can show its own damage relative to the whole
			// team.
			temp.GetComponent<BattleDetailViewItem>().setData(totalMyUnitList[i], totalMyUnitDamage, selectedBattleDialogInfo.Type.DAMAGE);
        }
		
		myTeamGrid.repositionNow = true;
		
		this.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(this.gameObject);
	}

    /// <summary>
    /// totalScore is accepted but not stored; only the unit list is kept.
    /// </summary>
    public void init(long totalScore, BetterList<UnitManager> myUnitList)
    {
        totalMyUnitList = myUnitList;
    }

	[Beebyte.Obfuscator.SkipRename]
	private void close() {
		Destroy(this.gameObject);
	}
}
