/*
 * Controls the popup shown after a guild battle ends. On Start the popup is shrunk and then
 * animated larger, and init stores the two unit lists. One button opens a battle detail dialog
 * built from those lists. The other two buttons remove the "PopUp" object and load the town scene,
 * and the guild-war button first sets ServerData.GUILDWARLOAD.
 */
using UnityEngine;

using JsonFx.Json;
using EVNEREN;

#region ***** class definition *****
using HTTPREQUEST;

public class GuildBattleGiveUpManager : MonoBehaviour {
    #region 이벤트 핸들러

    GameObject defeat, win;

    UILabel guildCointLabel;
    
    int getGuildCoin;

    BetterList<UnitManager> totalMyUnitList;
    BetterList<UnitManager> totalEnemyUnitList;

    bool isWinBattle;
    #endregion

    bool isReStart = true;

    void Start () {
        // Starting at a tenth of full size gives scaleUpDialog a small popup to grow from.
        transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        DialogPopUpAnimation.scaleUpDialog(gameObject);
    }
    
    public void init(int coin, bool isWin, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList) {
        this.totalMyUnitList = totalMyUnitList;
        this.totalEnemyUnitList = totalEnemyUnitList;
    }
    #region 버튼컨트롤
    [Beebyte.Obfuscator.SkipRename()]
    void battleInfoClicked() {
        GameObject gobj = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
        gobj.transform.localPosition = new Vector3(0f, 0f, -50f);
        // The lists come from init, so init has to run before this button is used.
        gobj.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
    }
    [Beebyte.Obfuscator.SkipRename()]
    void home() {
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town", true);
    }
    [Beebyte.Obfuscator.SkipRename()]
    void guildwar() {
        // This does the same as home, except that the flag is set first, before the popup is
        // deleted and the town scene starts loading.
        ServerData.GUILDWARLOAD = true;
		ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town", true);
    }
    #endregion
}
#endregion
