/*
 * Fills one entry of a ProductionItemDialog's unit recipe list and reports clicks back to it. init
 * takes the unit's name and sprite from its grade 6 base stats and shows the new marker when the
 * parent reports a new recipe. clicked stores the unit id on the parent and asks it to show that
 * recipe.
 */
using UnityEngine;
using EVNEREN;

/**
* @description 각 아이템의 내용
* @see
*/
public class UnitListItemButton : MonoBehaviour 
{
    private UISprite unitSprite;
    private UILabel unitName;
    public GameObject selectObj;
    private GameObject newAnim;

    private ProductionItemDialog parent;

    private string unitid; // unit id

    private void Awake()
    {
        unitSprite = transform.FindChild("unitSprite").GetComponent<UISprite>();
        unitName = transform.FindChild("nameLabel").GetComponent<UILabel>();
        selectObj = transform.FindChild("selectSprite").gameObject;
        newAnim = transform.FindChild("newAnim").gameObject;
    }

    public void init(ProductionItemDialog prParent, string prUnitid)
    {
        unitid = prUnitid;
        parent = prParent;

        // The key is the unit id with "6" appended; for example, unit "u12" reads entry "u126".
        UnitBaseStatModel baseModel = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [ unitid + "6" ]);

        unitSprite.atlas = ServerData.changeStringToAtlas(unitid);
        unitSprite.spriteName = baseModel.prefabs;
        unitName.text = baseModel.unitName;

        if (parent.chkunitnewRecipe (unitid)) {
            newAnim.SetActive(true);
        } else {
            newAnim.SetActive(false);
        }
    }

    // on clicked
    [Beebyte.Obfuscator.SkipRename]
    public void clicked()
    {
        parent.nowunitid = unitid;
        parent.setRecipe();
    }
}
