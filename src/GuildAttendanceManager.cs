/*
 * Builds the attendance reward list: init adds one GuildAttendanceItem row per array element to
 * the grid found in Awake and then lays the grid out; close destroys the whole panel.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class GuildAttendanceManager : MonoBehaviour{

    private Transform rewardPanel;
    private UIGrid grid;
    private GameObject gridObject;


    public void init(JArray result){
        //JSonArray 속 token 마다
        GameObject itemPrefabs = ResourceFactory.Load("prefabs/Guild/guildRewardItemButton") as GameObject;
        for (int i = 0; i < result.Count; i++) {
            NGUITools.AddChild(gridObject, itemPrefabs).GetComponent<GuildAttendanceItem>().init(result[i]);
        }
        // Reposition runs once after all rows are added, so every row is laid out in one pass.
        grid.Reposition();
    }

    [Beebyte.Obfuscator.SkipRename]
    void close() {
        GameObject.Destroy(this.gameObject);
    }

    void Awake() {
        this.rewardPanel = transform.FindChild("rewardPanel");
        grid = rewardPanel.FindChild("grid").GetComponent<UIGrid>();
        gridObject = grid.gameObject;
    }
}
