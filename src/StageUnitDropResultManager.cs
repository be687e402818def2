/*
 * Shows the unit gained from a stage drop: init builds a display copy of the unit under animPanel
 * looping its win animation and fills name, star and type, then after three seconds notifies the
 * battle manager and destroys this panel. Awake must have cached the child widgets before init
 * runs.
 */
using UnityEngine;
using System.Collections;
using Spine;
using EVNEREN;

public class StageUnitDropResultManager : MonoBehaviour
{
    Transform animPanel;
    UISprite starSprite;
    UISprite typeSprite;
    UILabel nameLabel;

    BattleManager battlemanager;

    string unitid;

    public void init(BattleManager battlemanager, string unitid)
    {
        this.battlemanager = battlemanager;
        this.unitid = unitid;

        // Here unitid alone is the key into the stat hash.
        UnitBaseStatModel unitModel = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;

        GameObject anim = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + unitModel.prefabs) as GameObject);

        // Removing UnitManager leaves only the visual plus a UnitClickedEvent; the sorting order
        // and recursive layer change put the copy on this panel's layer.
        Destroy(anim.GetComponent<UnitManager>());

        UnitClickedEvent clickedEvent = anim.AddComponent<UnitClickedEvent>();

        anim.GetComponentInChildren<MeshRenderer>().sortingOrder = 2;

        SkeletonAnimation skelAnim = anim.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
        skelAnim.state.SetAnimation(0, "winer", true);

        ServerData.SetLayerRecursively(anim, gameObject.layer);

        nameLabel.text = unitModel.unitName;
        // The star sprite name is maxGrade, "Star" and the last character of the id, e.g. 5 and an
        // id ending in 3 give "5Star3".
        starSprite.spriteName = unitModel.maxGrade.ToString() + "Star" + unitid.Substring(unitid.Length - 1, 1);
        typeSprite.spriteName = unitModel.type;

        StartCoroutine(delayClose());

    }

    IEnumerator delayClose()
    {
        yield return new WaitForSeconds(3f);
        close();
    }

	[global::Beebyte.Obfuscator.SkipRename()]
    void close()
    {
        // The manager is told before this panel is destroyed.
        battlemanager.afterShowDropUnit();
        Destroy(gameObject);
    }

    void Awake()
    {
        animPanel = transform.FindChild("animPanel");

        starSprite = transform.FindChild("unitInfoPanel").FindChild("starSprite").GetComponent<UISprite>();
        typeSprite = transform.FindChild("unitInfoPanel").FindChild("typeSprite").GetComponent<UISprite>();
        nameLabel = transform.FindChild("unitInfoPanel").FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
    }
}
