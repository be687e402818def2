/*
 * Shows the result of a unit level-up: the upgraded unit's model, its current stats and the gain
 * over the previous model. init must follow Awake, which caches every label. It hides the parent's
 * drag view, uses the costume model when one is equipped, fills the labels, slides the dialog in
 * from the right and starts a 1.8 second timer run by Update. Until that timer passes, close and
 * zodiac do nothing; once it has, close restores the drag view and click handling before
 * destroying the dialog.
 */
using System;
using UnityEngine;
using EVNEREN;
using HTTPREQUEST;

[Beebyte.Obfuscator.Skip]
public class UnitUpgradeResultDialog : MonoBehaviour
{
    /// <summary>
    /// Seconds after init before close or zodiac take effect.
    /// </summary>
    private const float DELAY_CLOSETIME = 1.8f;

    private UnitUpgradeDialog unitUpParent;

    private GameObject unitPanel;

    /// <summary>
    /// Counts up from init; once it passes DELAY_CLOSETIME, Update stops adding and the value stays
    /// just above the limit.
    /// </summary>
    private float deltaTime = 0;
    private bool isDeltaUpdate = false;

    // PopUp Message
    private UILabel clickTextLabel;
    private UILabel successLabel;
    // Server to Response
    private UILabel after_Atk_value;
    private UILabel after_Def_value;
    private UILabel after_Hp_value;
    private UILabel after_MDef_value;
    private UILabel after_Upgrade_value;

    private UILabel before_Atk_title;
    private UILabel before_Atk_value;
    private UILabel before_Def_title;
    private UILabel before_Def_value;
    private UILabel before_Hp_title;
    private UILabel before_Hp_value;
    private UILabel before_MDef_title;
    private UILabel before_MDef_value;
    private UILabel before_Upgrade_value;

    private GameObject zodiacButton;

    void Awake()
    {
        Transform tran = transform.FindChild ("Before").FindChild ("LabelPanel");
        
        before_Atk_title = tran.FindChild("Atk_title").GetComponent<UILabel>();
        before_Atk_value = tran.FindChild("Atk_value").GetComponent<UILabel>();
        before_Def_title = tran.FindChild("Def_title").GetComponent<UILabel>();
        before_Def_value = tran.FindChild("Def_value").GetComponent<UILabel>();
        before_Hp_title = tran.FindChild("Hp_title").GetComponent<UILabel>();
        before_Hp_value = tran.FindChild("Hp_value").GetComponent<UILabel>();
        before_MDef_title = tran.FindChild("MDef_title").GetComponent<UILabel>();
        before_MDef_value = tran.FindChild("MDef_value").GetComponent<UILabel>();
        before_Upgrade_value = tran.FindChild("Upgrade_value").GetComponent<UILabel>();

        tran = transform.FindChild ("After").FindChild ("LabelPanel");

        after_Atk_value = tran.FindChild("Atk_value").GetComponent<UILabel>();
        after_Def_value = tran.FindChild("Def_value").GetComponent<UILabel>();
        after_Hp_value = tran.FindChild("Hp_value").GetComponent<UILabel>();
        after_MDef_value = tran.FindChild("MDef_value").GetComponent<UILabel>();
        after_Upgrade_value = tran.FindChild("Upgrade_value").GetComponent<UILabel>();

        successLabel = transform.FindChild ("After").FindChild ("success").GetComponent<UILabel>();
        clickTextLabel = transform.FindChild ("After").FindChild ("text").GetComponent<UILabel>();
        clickTextLabel.text = Lang.getString ("CL00831");

        before_Hp_title.text = Lang.getString("CL00077");
        before_Atk_title.text = Lang.getString("CL00078");
        before_Def_title.text = Lang.getString("CL00079");
        before_MDef_title.text = Lang.getString("CL00080");

        unitPanel = transform.FindChild("unitPanel").gameObject;
        zodiacButton = transform.FindChild("ButtonPanel").gameObject;
    }

    public void init(UnitCommonModel beforeModel, UnitCommonModel afterModel, UnitUpgradeDialog unitUpParent, int successLevel)
    {
        this.unitUpParent = unitUpParent;
        unitUpParent.viewDragObj.SetActive (false);
        // Stats are looked up by unit id plus grade; for example, a grade 6 unit appends "6".
        UnitBaseStatModel baseModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[afterModel.unitId + afterModel.grade];

        string prefabId = null;

        // An equipped costume's id replaces the base prefab name, so the shown model matches the
        // costume.
        playerCostume playercostume = ServerData.getUseCostume(afterModel.serverId);
        if (playercostume !=null) {
            prefabId = playercostume.modelData.costume_id; // 변경후 costume id 데이터
        } else {
            prefabId = baseModel.prefabs;
        }

        GameObject unitObject = NGUITools.AddChild(unitPanel.gameObject, ResourceFactory.Load ("prefabs/battle/UNIT/"+prefabId) as GameObject);
        Destroy (unitObject.GetComponent <UnitManager>());
        SkeletonAnimation anim = unitObject.transform.FindChild("animMon").FindChild ("anim").GetComponent<SkeletonAnimation>();
        anim.state.SetAnimation (0, "winer", true);
        // Sorting order 10 draws the model's mesh above renderers with a lower order in the same
        // sorting layer.
        unitObject.GetComponentInChildren<MeshRenderer> ().sortingOrder = 10;

        // SET VALUE
        before_Hp_value.text = "[ffb000]" + afterModel.calculatedUnitMaxHp.ToString();
        before_Atk_value.text = "[ffb000]" + afterModel.calculatedUnitAtk.ToString();
        before_Def_value.text = "[ffb000]" + afterModel.calculatedUnitPDef.ToString();
        before_MDef_value.text = "[ffb000]" + afterModel.calculatedUnitMDef.ToString();
        before_Upgrade_value.text = "[ffb000]" + afterModel.level.ToString();

        // Each gain is the after value minus the before value; for example, going from level 12 to
        // level 15 shows "(+3)".
        after_Upgrade_value.text = "(+" + (afterModel.level - beforeModel.level) +")";
        after_Hp_value.text = "(+" + (afterModel.calculatedUnitMaxHp - beforeModel.calculatedUnitMaxHp) + ")";
        after_Atk_value.text = "(+" + (afterModel.calculatedUnitAtk - beforeModel.calculatedUnitAtk) + ")";
        after_Def_value.text = "(+" + (afterModel.calculatedUnitPDef - beforeModel.calculatedUnitPDef) + ")";
        after_MDef_value.text = "(+" + (afterModel.calculatedUnitMDef - beforeModel.calculatedUnitMDef) + ")";

        // successLevel values 1 and 2 pick different localized headings; any other value leaves
        // the label's existing text.
        if (successLevel == 1)
        {
            successLabel.text = Lang.getString("CL01401");
        }
        else if (successLevel == 2)
        {
            successLabel.text = Lang.getString("CL01402");
        }


        // The dialog starts 1500 units to the right and slides to x 0 in 0.3 seconds. Meanwhile
        // the model panel moves from x -3278 to -17 over one second.
        Vector3 resultPosition = transform.localPosition;
        resultPosition.x = 1500;
        transform.localPosition = resultPosition;
        unitPanel.transform.localPosition = new Vector3 (-3278, 13, -10);

        iTween.MoveTo(gameObject, iTween.Hash("x" ,0,"islocal", true, "time", 0.3f));
        iTween.MoveTo(unitPanel.gameObject, iTween.Hash("x", -17, "islocal", true, "time", 1f));

        isDeltaUpdate = true;
        ServerData.playEffectSound (ResourceFactory.Load ("sound/Effect/unit_level_up") as AudioClip);

        // Shows the max-level reward popup whenever a reward list is waiting.
        if (ServerData.unitMaxLevelRewardList != null && ServerData.unitMaxLevelRewardList.Count > 0) {
            ServerData.unitMaxLevelPopUp ();
        }

        // The zodiac button appears only when the weapon enchant level, unit level and grade are
        // at least 6, 30 and 6. For example, enchant 6, level 30 and grade 5 keeps it hidden.
        if (afterModel.weapon_enchantLevel >= 6 && afterModel.level >= 30 && afterModel.grade >= 6) {
            zodiacButton.SetActive(true);
        } else {
            zodiacButton.SetActive(false);
        }

    }

    void Update ()
    {
        if (isDeltaUpdate) {
            deltaTime += Time.deltaTime;
            // Counting stops once the delay has passed; zodiac and close compare against the same
            // constant.
            if (deltaTime > DELAY_CLOSETIME) {
                isDeltaUpdate = false;
            }
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void zodiac()
    {
        if (deltaTime > DELAY_CLOSETIME)
        {
            // close passes its own delay check because zodiac has already checked the same
            // condition. Afterwards, rune is called on the parent's equipParent and immediClose on
            // the parent.
            close ();

            unitUpParent.equipParent.rune ();
            unitUpParent.immediClose();
        }
    }

    private void close()
    {
        if (deltaTime > DELAY_CLOSETIME) {
            
            // A failure to re-enable the drag view is only logged, so the tutorial step, click
            // recovery and destruction below still run.
            try {
                unitUpParent.viewDragObj.SetActive (true);
            } catch (Exception err) {
                CCLog.LogWarning (err);
            }
            
            ServerData.nextTutorial (gameObject.name);
            unitUpParent.recoveryClickedEvent ();
            Destroy (this.gameObject);
        }
    }
}
