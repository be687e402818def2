/*
 * Fills one defender slot in a guild-war domain's detail view. init reads the defender from a
 * JToken, shows the name and level, and shows the death sprite when the status is not 1. It also
 * builds the leader's prefab, which either stands or plays "down" darkened to one fifth
 * brightness. The click handler passes the stored JToken to a GuildWarStartManager dialog. It does
 * so only for living defenders in a domain whose guild is empty or is not the player's guild.
 */
using UnityEngine;

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using EVNEREN;
using HTTPREQUEST;

#region ***** class definition *****
public class GuildWarUnitItem : MonoBehaviour {
    private GuildWarDomainDetailManager parent;
    private GameObject animPanel;
    private GameObject deathObj;

    private UILabel nameLabel;
    private UILabel levelLabel;

    private int level;
    private string name;
    private string leaderid;
    private string costumeId;
    private int defenseNum;
    private bool isDead;
    private bool isDummy;

    private SkeletonAnimation anim;

    private JToken result;
    #region 이벤트 핸들러

    [Beebyte.Obfuscator.SkipRename()]
    void clicked() {
        if(!isDead) {
            // CompareTo returns 0 only when the guild names are equal, so tapping a defender of
            // the player's own guild does nothing.
            if(string.IsNullOrEmpty(parent.guild) || parent.guild.CompareTo(ServerData.guild) != 0) {
                GameObject gobj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleStartPrefab") as GameObject);
                gobj.GetComponent<GuildWarStartManager>().init(parent, result);
            }
        }
    }
    #endregion
    #region 함수
    public void init(GuildWarDomainDetailManager parent, JToken result) {
        this.parent = parent;
        // The token is kept so the start dialog receives the same data.
        this.result = result;

        level = result.Value<int>("level");
        name = result.Value<string>("name");
        leaderid = result.Value<string>("leaderid");
        costumeId = result.Value<string>("costume");
        defenseNum = result.Value<int>("defenseNum");
        // As in the start dialog, any status other than 1 counts as dead.
        isDead = result.Value<int>("status") == 1 ? false : true;
        isDummy = result.Value<int>("isDummy") == 1 ? true : false;
        
        nameLabel.text = isDummy ? Lang.getString(name) : name;
        levelLabel.text = "Lv." + level;

        deathObj.SetActive(isDead);

        // If the lookup yields no UnitBaseStatModel, neither model nor animation is created.
        UnitBaseStatModel ubg = ServerData.unitidGrade2UnitBaseStatModelHash[leaderid] as UnitBaseStatModel;

        if(ubg != null) {
            string spritePath = null;
            if(!String.IsNullOrEmpty(costumeId)) {
                spritePath = costumeId;
            } else {
                spritePath = ubg.prefabs;
            }
            GameObject temp = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + spritePath) as GameObject);
            ServerData.SetLayerRecursively(temp, 12);
            Destroy(temp.GetComponent<UnitManager>());


            if(!isDead) {
                anim = temp.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
                anim.state.SetAnimation(0, "stand", true);
            } else {
                anim = temp.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
                // Dead defenders play "down" once instead of looping "stand".
                anim.state.SetAnimation(0, "down", false);
                // Scaling the skeleton's RGB to 0.2 darkens a dead defender's model.
                anim.skeleton.r = 0.2f;
                anim.skeleton.g = 0.2f;
                anim.skeleton.b = 0.2f;
            }
            // Negating the x scale mirrors the model horizontally.
            anim.transform.localScale = new Vector3(-anim.transform.localScale.x, anim.transform.localScale.y, anim.transform.localScale.z);
            temp.GetComponentInChildren<Renderer>().sortingOrder = 5;
        }
    }
    #endregion
    // Use this for initialization
    void Awake () {
        animPanel = transform.FindChild("AnimPanel").gameObject;
        deathObj = transform.FindChild("DeathSprite").gameObject;

        nameLabel = transform.FindChild("UserInfoPanel").FindChild("NameLabel").GetComponent<UILabel>();
        levelLabel = transform.FindChild("UserInfoPanel").FindChild("LevelLabel").GetComponent<UILabel>();
    }
        
    #endregion
}
