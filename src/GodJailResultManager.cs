/*
 * Shows the win or defeat panel after a battle and routes the player onward. init switches the
 * panels and keeps both unit lists for the battle detail dialog. Each navigation handler removes
 * the PopUp object, loads the town scene and clears the enemy data cached in ServerData by the
 * start dialog. The info handler reopens the enemy detail dialog from that same cache.
 */
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;

public class GodJailResultManager : MonoBehaviour
{
    private GameObject defeat;
    private GameObject win;

    private BetterList<UnitManager> totalMyUnitList;
    private BetterList<UnitManager> totalEnemyUnitList;
    private bool isWinBattle;

    private bool isReStart = true;

    private void Start()
    {
        // Starts at a tenth of its size so scaleUpDialog can animate it growing.
        transform.localScale = new Vector3(0.1f, 0.1f, 1);
        DialogPopUpAnimation.scaleUpDialog(this.gameObject, true);
    }

    /// <summary>
    /// Relies on Awake having found the Win and Defeat objects; exactly one of the two is left
    /// active.
    /// </summary>
    public void init(bool isWin, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
    {
        this.totalMyUnitList = totalMyUnitList;
        this.totalEnemyUnitList = totalEnemyUnitList;

        if (isWin)
        {
            defeat.SetActive(false);
            win.SetActive(true);
        }
        else
        {
            defeat.SetActive(true);
            win.SetActive(false);
        }
    }

    [SkipRename]
    private void battleInfoClicked()
    {
        // Opens the battle detail dialog as a sibling of this one, using the unit lists stored by
        // init; before init those lists are null.
        GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, ResourceFactory.Load("prefabs/" + "battleInterface/" + "stagecleardialog/" + "battledetailviewdialog") as GameObject);
        obj.transform.localPosition = new Vector3(0, 0, -50);
        obj.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
    }

    [SkipRename]
    private void homeClicked()
    {
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town",true);

        ServerData.godJailEnemyList = null;
        ServerData.godJailEnemyCostumeList = null;
        ServerData.godJailEnemyInfo = null;
    }

    [SkipRename]
    private void infoClicked()
    {
        StartCoroutine(delayShowView());
    }

    private IEnumerator delayShowView()
    {
        ServerData.dialogFadeIn(true);
        // The 0.3 second pause lets the fade begin before the dialog is built from the cached
        // enemy data, which the navigation handlers clear.
        yield return new WaitForSeconds(0.3f);

        GameObject obj = ServerData.add_NewDialog(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/" + "GodjailDialog/" + "godjailFriendDialog") as GameObject, 50);
        obj.GetComponent<GodJailEnemyDetailDialog>().init(ServerData.godJailEnemyList, ServerData.godJailEnemyCostumeList, ServerData.godJailEnemyInfo);

        ServerData.dialogFadeIn(false);
    }

    [SkipRename]
    private void godjailClicked()
    {
        // Same steps as homeClicked, except that GODJAILLOAD is raised before the town scene is
        // loaded.
        ServerData.GODJAILLOAD = true;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town", true);
        ServerData.godJailEnemyList = null;
        ServerData.godJailEnemyCostumeList = null;
        ServerData.godJailEnemyInfo = null;
    }

    [SkipRename]
    private void summon()
    {
        // Same as homeClicked apart from the flags: SUMMONLOAD is raised and TOWERCHECK cleared
        // before loading; unit and equip follow this pattern with their own flags.
        ServerData.SUMMONLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town", true);
        ServerData.godJailEnemyList = null;
        ServerData.godJailEnemyCostumeList = null;
        ServerData.godJailEnemyInfo = null;
    }

    [SkipRename]
    private void unit()
    {
        ServerData.UNITLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town", true);
        ServerData.godJailEnemyList = null;
        ServerData.godJailEnemyCostumeList = null;
        ServerData.godJailEnemyInfo = null;
    }

    [SkipRename]
    private void equip()
    {
        ServerData.EQUIPLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3, "town", true);
        ServerData.godJailEnemyList = null;
        ServerData.godJailEnemyCostumeList = null;
        ServerData.godJailEnemyInfo = null;
    }

    private void Awake()
    {
        defeat = transform.FindChild("AddPanel/Defeat").gameObject;
        win = transform.FindChild("AddPanel/Win").gameObject;
    }
}
