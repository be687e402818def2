/*
 * Fills one unit slot of a team dialog from a server unit record: stats are looked up by unit id
 * plus grade, a sprite and atlas are picked by costume or prefab name, and a type icon and an
 * INFINITY check mark are set. init adds the unit's battle point to the dialog's score. clicked on
 * a NORMAL team subtracts it again and reports the unselect, while other team types remove the
 * unit from the order list instead.
 */
using UnityEngine;
using SWS;
using Newtonsoft.Json.Linq;
using System.Text;
using EVNEREN;


public class UnitSelectItem : MonoBehaviour {

    UISprite unitSprite;
    UISprite unitBGSprite;
	UISprite typeSprite;
    string unitId;

    System.Text.StringBuilder sb;

	int upSelect = 0;
    

    GameObject infinityOKObj;

    public TeamDialog teamparent { get; set; }
    public UnitCommonModel common { get; set; }
    public UnitBaseStatModel stat { get; set; }
    public JToken token { get; set; }
    public int position { get; set; }
    public float range { get; set; }
    public string nowTeam { get; set; }


    void Awake()
    {
        Transform myTrans = transform;

        unitSprite = myTrans.FindChild("Sprite").GetComponent<UISprite>();
        unitBGSprite = myTrans.FindChild("BG").GetComponent<UISprite>();

		infinityOKObj = myTrans.FindChild("CheckSprite").gameObject;
		Transform positionTrans = myTrans.FindChild("Position");
		typeSprite = positionTrans.FindChild("type").GetComponent<UISprite>();
    }



    public void init(JToken result, TeamDialog parent, int arrange = 0)
    {
        this.teamparent = parent;
        this.token = result;
        JToken item = result;
        common = new UnitCommonModel();
        common.setUnitInfo(item);
		this.nowTeam = parent.currentTeamName;

        if (common.unitId != null && common.unitId.Length > 0)
        {
            // The stat key is the unit id with the grade appended; the attack range comes from the
            // normal attack model built from the same key.
            string key = common.unitId + common.grade;
            stat = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
            AttackModelManager attackManager = new AttackModelManager(key, null);
            common.calculateUnitStat(stat, attackManager);

            this.range = attackManager.normalAttackModel.attackRange;
        }



        if (result != null && this.common != null && this.common.unitId != null && this.common.unitId.Length > 0)
        {
            this.gameObject.SetActive(true);
            this.unitId = common.unitId;

            // Added once per init; clicked on a NORMAL team subtracts the same amount, so the
            // dialog's total stays balanced.
            parent.addAttackScore(common.battlePoint);

            string spriteName = stat.prefabs;
                // An active costume for this unit's server id replaces the prefab name; the atlas
                // is then picked from that name and shared with the background sprite.
                playerCostume playerCTM = ServerData.getUseCostume(this.common.serverId);
                if(playerCTM != null)
				{
					spriteName = playerCTM.costume_id;
				}

            this.unitSprite.atlas = ServerData.changeStringToAtlas(spriteName);
            this.unitBGSprite.atlas = unitSprite.atlas;
            this.unitSprite.spriteName = spriteName;

			typeSprite.spriteName = common.type;

            // On the INFINITY team the check mark shows when the unit's sex matches the daily one,
            // and hell mode always hides it; parentObj must then carry a DailyStageManager.
            if(this.teamparent.currentTeamName.CompareTo("INFINITY")==0)
            {
				string unitid = common.unitId;

                bool checkdaily = false;
                if (stat.sex == ServerData.dailySex)
                {
                    checkdaily = true;
                }
                this.infinityOKObj.SetActive(checkdaily);
                if (this.teamparent.parentObj.GetComponent<DailyStageManager>().isHell)
                {
                    this.infinityOKObj.SetActive(false);
                }
            }
            else
            {
                this.infinityOKObj.SetActive(false);
            }
        }
        else
        {
            // A record without a unit id hides the slot and adds nothing to the score.
            this.gameObject.SetActive(false);
        }
    }
		

	public void setUnitItem(UnitItem item){}
    
    public GameObject getInfinityOk()
    {
        return this.infinityOKObj;
    }

    [Beebyte.Obfuscator.SkipRename]
    void clicked()
    {
        // The dialog's first-load flag is cleared before the team type decides how the unit is
        // removed.
        teamparent.isFirstLoaded = false;

		if (teamparent != null)
		{
			if (teamparent.pvpTeam == BaseUnitFormationHelper.TEAM_TYPE.NORMAL)
			{
				teamparent.addAttackScore(-common.battlePoint);
				teamparent.unitUnselectCallback(token);
			}
			else
			{
				teamparent.removeFromOrderList(this.unitId);
			}
		}

    }
    

}
