/*
 * Drives the special dungeon result popup. Awake caches the Win and Defeat branches, the reward
 * grid, the description labels and the new-recipe marker. init (victory) or defeatInit (defeat)
 * then picks which branch is active and stores the unit lists. Start reads the reward array and
 * isTopFloor that init stored, so init must be called before Start runs. The navigation methods
 * set ServerData flags, remove the PopUp object and load the town scene.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class SpecialDungeonResultDialog : MonoBehaviour
{
    Transform winTrans;
    Transform defeatTrans;

    UIPanel rewardPanel;
    UIGrid rewardGrid;

    GameObject dialogPanel;
    UILabel descLabel;
    GameObject desc2Obj;

    /// <summary>
    /// Set only by init; Start uses it to choose the description layout.
    /// </summary>
    bool isTopFloor;

    BetterList<UnitManager> totalMyUnitList;
    BetterList<UnitManager> totalEnemyUnitList;
    JArray rewardArray;
    GameObject newAnim;


    void Start()
    {
        // Starts the dialog at one tenth of its size so the pop-up animation can grow it.
        transform.localScale = new Vector3(0.1f, 0.1f, 1);
        DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
        
        // A null or empty array leaves the grid empty and skips Reposition.
        if (rewardArray != null)
        {
            if (rewardArray.Count > 0)
            {
                for (int i = 0; i < rewardArray.Count; i++)
                {
                    var rewardToken = rewardArray[i];

                    // Null entries are skipped one by one, so an array of three with one null
                    // shows two items.
                    if (rewardToken != null && rewardToken.Type != JTokenType.Null)
                    {
                        var itemObj = CommonPool.AddChild(rewardGrid.gameObject, "prefabs/SpecialDungeon/specialdungeonRewardItem");

                        itemObj.GetComponent<SpecialDungeonRewardItem>().init(rewardToken);
                    }
                }

                // Runs once, after every item is added, so the grid lays out the full set
                // together.
                rewardGrid.Reposition();
            }
        }

        if (ServerData.stageClearVibration)
        {
            Handheld.Vibrate();
        }

        // On the top floor the second description line is hidden and the first label moves up to y
        // -175. Otherwise the second line shows and the first label sits at -210.
        if (isTopFloor)
        {
            desc2Obj.SetActive(false);
            descLabel.transform.localPosition = new Vector3(0, -175, 0);
        }
        else
        {
            desc2Obj.SetActive(true);
            descLabel.transform.localPosition = new Vector3(0, -210, 0);
        }
    }

    public void init(JToken result, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList, JArray rewardArray, bool isTopFloor)
    {
        winTrans.gameObject.SetActive(true);
        defeatTrans.gameObject.SetActive(false);
        


        this.totalMyUnitList = totalMyUnitList;
        this.totalEnemyUnitList = totalEnemyUnitList;
        this.rewardArray = rewardArray;
        this.isTopFloor = isTopFloor;

        // A newrecipe value of 1 shows the marker and sets the shared ServerData.newRecipe flag,
        // which defeatInit reads later. Any other value, including a missing key read as 0, hides
        // the marker and clears the flag.
        if (result.Value<int>("newrecipe") == 1)
        {
            newAnim.SetActive(true);
            ServerData.newRecipe = true;
        }
        else
        {
            newAnim.SetActive(false);
            ServerData.newRecipe = false;
        }

        CCLog.Log("difficulty is : " + ServerData.currentDifficulty);
        
        ServerData.addGuideMissionProgress();
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]    
    void summon()
    {
        // Each navigation method sets the flag for its target screen before removing the PopUp
        // object and loading the town scene. summon, hero and inven also clear TOWERCHECK.
        ServerData.SUMMONLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3.0f, "town", true);
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]    
    void hero()
    {
        ServerData.UNITLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3.0f, "town", true);
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]    
    void inven()
    {
        ServerData.INVENLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3.0f, "town", true);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void defeatInit(BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
    {
        // Only turns the marker on when an earlier init set the shared flag. It never turns it off
        // here.
        if (ServerData.newRecipe)
        {
            newAnim.SetActive(true);
        }
        this.totalMyUnitList = totalMyUnitList;
        this.totalEnemyUnitList = totalEnemyUnitList;
        winTrans.gameObject.SetActive(false);
        defeatTrans.gameObject.SetActive(true);
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]    
    void production()
    {
        // Unlike the other navigation methods, this clears neither TOWERCHECK nor
        // SPECIALDUNGEONCHECK.
        ServerData.PRODUCTIONFORSPECIALDUNGEONLOAD = true;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3.0f, "town", true);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void town()
    {
        // town only clears SPECIALDUNGEONCHECK. close also sets SPECIALDUNGEONLOAD before the same
        // scene load.
        ServerData.SPECIALDUNGEONCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3.0f, "town", true);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void close()
    {
        ServerData.SPECIALDUNGEONLOAD = true;
        ServerData.SPECIALDUNGEONCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3.0f, "town", true);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void battleInfoClicked()
    {
        // Adds the detail dialog as a sibling of this one at z -50 and passes it the unit lists
        // that init or defeatInit stored.
        GameObject popup = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);

        popup.transform.localPosition = new Vector3(0, 0, -50);

        popup.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
    }

    public void ChangeLayersRecursively(Transform trans, string name)
    {
        // Sets the layer on this object first, then recurses depth-first through every child, so
        // the whole subtree ends up on the named layer.
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, name);
        }
    }

    void Awake()
    {
        winTrans = transform.FindChild("Win");
        defeatTrans = transform.FindChild("Defeat");

        rewardPanel = winTrans.FindChild("RewardItemPanel").GetComponent<UIPanel>();

        rewardGrid = rewardPanel.transform.FindChild("Grid").GetComponent<UIGrid>();

        Transform labelPanelTr = winTrans.FindChild("labelPanel");
        descLabel = labelPanelTr.FindChild("descLabel").GetComponent<UILabel>();
        desc2Obj = labelPanelTr.FindChild("descLabel2").gameObject;

        // The marker sits outside the Win and Defeat branches, so both init and defeatInit can
        // show it.
        newAnim = transform.FindChild("buttonPanel/ProductionButton/newAnim").gameObject;
    }

}
