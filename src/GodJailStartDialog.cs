/*
 * Loads a stage's two teams from the server and shows them side by side before a battle. init
 * fills names, scores and rank icons from the map item model. Start then sends the loadstage
 * request, and ServerConnect receives the reply by name and passes it to refreshDialog, which
 * builds both unit panels, sums team power and caches the enemy data in ServerData for the result
 * screen. The start button checks the size of the team built there, then plays an animation and
 * loads the battle scene after a delay; a shared flag released after 0.2 seconds stops buttons
 * from firing twice in quick succession.
 */
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;
public class GodJailStartDialog : MonoBehaviour
{
    private GodJailMapItemModel model;

    private UILabel myNameLabel;
    private UILabel myScoreLabel;
    private UILabel myBattlePowerLabel;
    private UILabel enemyNameLabel;
    private UILabel enemyScoreLabel;
    private UILabel enemyBattlePowerLabel;

    private UISprite myTierSprite;
    private UISprite enemyTierSprite;

    private Transform myUnitPanel;
    private Transform enemyUnitPanel;

    private GameObject specialHeroBufObj;
    private UILabel myAttackLabel;
    private UILabel enemyAttackLabel;

    /// <summary>
    /// refreshDialog indexes these five slots by list position, so each server unit list may hold
    /// at most five entries.
    /// </summary>
    private Vector2[] myUnitPos = new Vector2[] { new Vector2(-286, 128), new Vector2(-286, 29), new Vector2(-286, -70), new Vector2(-420, 83), new Vector2(-420, -22) };
    private Vector2[] enemyUnitPos = new Vector2[] { new Vector2(304, 128), new Vector2(304, 29), new Vector2(304, -70), new Vector2(438, 83), new Vector2(438, -22) };

    /// <summary>
    /// Set by the guarded button handlers and cleared 0.2 seconds later by delayReleaseButtonLock;
    /// while it is set, further guarded clicks are ignored.
    /// </summary>
    private bool isButtonClicked;
    /// <summary>
    /// Once set, delaySceneLoading does nothing more, so this path requests the battle scene at
    /// most once.
    /// </summary>
    private bool isSceneLoadStart;

    private SkeletonAnimation baseAnim;

    private JArray myTeamJsonData;
    private JArray myUnitUsedArray;
    /// <summary>
    /// The raw reply arrays are kept so enemyTeamClicked can open the enemy detail dialog later.
    /// </summary>
    private JArray enemyJsonData;
    private JArray enemyCostumeArray;
    private JToken enemyInfoToken;

    private BetterList<UnitCommonModel> spList;

    //내 팀 데이터
    private BetterList<UnitCommonModel> myTeamList = new BetterList<UnitCommonModel>();

    private void Awake()
    {
        myUnitPanel = transform.FindChild("MyUnit");
        enemyUnitPanel = transform.FindChild("EnemyUnit");
        myScoreLabel = transform.FindChild("MyInfo/Label/BattlePoint_Value").GetComponent<UILabel>();
        myNameLabel = transform.FindChild("MyInfo/Label/Name").GetComponent<UILabel>();
        myBattlePowerLabel = transform.FindChild("MyInfo/Label/teamPowerLabel").GetComponent<UILabel>();
        enemyScoreLabel = transform.FindChild("EnemyInfo/Label/BattlePoint_Value").GetComponent<UILabel>();
        enemyNameLabel = transform.FindChild("EnemyInfo/Label/Name").GetComponent<UILabel>();
        enemyBattlePowerLabel = transform.FindChild("EnemyInfo/Label/teamPowerLabel").GetComponent<UILabel>();

        myTierSprite = transform.FindChild("MyInfo/Sprite/Sprite_RankIcon").GetComponent<UISprite>();
        enemyTierSprite = transform.FindChild("EnemyInfo/Sprite/Sprite_RankIcon").GetComponent<UISprite>();

        Transform animTrans = transform.FindChild("pvpStart");
        baseAnim = animTrans.FindChild("baseAnim").GetComponent<SkeletonAnimation>();
        // The start animation stays hidden until startBattleConfirmCallback shows and plays it.
        baseAnim.gameObject.SetActive(false);

        transform.FindChild("MyInfo/Label/BattlePoint_Title").GetComponent<UILabel>().text = Lang.getString("CL00838");
        transform.FindChild("EnemyInfo/Label/BattlePoint_Title").GetComponent<UILabel>().text = Lang.getString("CL00838");
    }

    private void Start()
    {
        // Reads model.stageNum and model.difficulty, so init must be called before Start runs;
        // calling init in the same frame the dialog is added meets this.
        requestStageLoad();
    }

    public void init(GodJailMapItemModel model, int myPvpScore, int myMark)
    {
        this.model = model;
        myNameLabel.text = ServerData.playerName;
        myScoreLabel.text = myPvpScore.ToString();

        enemyNameLabel.text = model.name;
        enemyScoreLabel.text = model.score.ToString();

        // Rank icons are sprite names built from the mark, so mark 3 gives "RANK3".
        myTierSprite.spriteName = "RANK" + myMark;
        enemyTierSprite.spriteName = "RANK" + model.mark;
    }

    private void refreshDialog(JToken result)
    {
        // Old unit items are removed first, so a repeated load through activeParentCallback
        // rebuilds the panels instead of stacking items.
        NGUITools.DestroyChildren(myUnitPanel.transform);
        NGUITools.DestroyChildren(enemyUnitPanel.transform);

        myTeamJsonData = result.Value<JArray>("mylist");
        myUnitUsedArray = result.Value<JArray>("use");
        enemyJsonData = result.Value<JArray>("enemylist");
        enemyCostumeArray = result.Value<JArray>("enemy_costumelist");
        enemyInfoToken = result.Value<JToken>("enemy");

        // Cached for the result screen, which reopens the enemy detail dialog from these values
        // and clears them when the player leaves.
        ServerData.godJailEnemyList = enemyJsonData;
        ServerData.godJailEnemyCostumeList = enemyCostumeArray;
        ServerData.godJailEnemyInfo = enemyInfoToken;
        ServerData.addEnemyCostume(enemyCostumeArray, ServerData.costumeList);

        int myBattlePower = 0;
        int enemyBattlePower = 0;

        myTeamList = new BetterList<UnitCommonModel>();

        GameObject baseUnitItem = ResourceFactory.Load("prefabs/" + "Guild/" + "unitSmallItem") as GameObject;

        for (int i = 0; i < myTeamJsonData.Count; i++)
        {
            JToken token = myTeamJsonData[i];
            UnitCommonModel model = new UnitCommonModel();
            model.setUnitInfo(token, false, 0);

            string unitidGrade = model.unitId + model.grade;
            UnitBaseStatModel baseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitidGrade];
            AttackModelManager attModelManager = new AttackModelManager(unitidGrade, null);
            model.calculateUnitStat(baseStatModel, attModelManager, false);

            // The "use" array lists units already used, by server id; a matching entry overwrites
            // the unit's saved hp, and the inner loop stops at the first match.
            if (myUnitUsedArray != null)
            {
                for (int j=0; j<myUnitUsedArray.Count; j++)
                {
                    if(model.serverId == myUnitUsedArray[j].Value<long>("id"))
                    {
                        model.godjailSavedHp = myUnitUsedArray[j].Value<int>("hp");
                        break;
                    }
                }
            }

            // Only units whose saved hp is positive or exactly -1 are shown, counted in team power
            // and added to myTeamList; a unit with saved hp 0 is left out. Its slot stays empty,
            // because the position comes from the list index i and not from the number of units
            // shown.
            if (model.godjailSavedHp > 0 || model.godjailSavedHp == -1)
            {
                GameObject obj = NGUITools.AddChild(myUnitPanel.gameObject, baseUnitItem);
                obj.transform.localPosition = new Vector3(myUnitPos[i].x, myUnitPos[i].y, 0);
                obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                obj.GetComponent<UnitSmallItem>().init(token, true, false, true);
                myBattlePower += model.battlePoint;
                myTeamList.Add(model);
            }
            
        }

        int enemySlotCount = 0;
        // A missing enemy list gives zero slots, so the enemy panel stays empty and enemy power
        // stays 0.
        enemySlotCount = enemyJsonData != null ? enemyJsonData.Count : 0;

        for (int i = 0; i < enemySlotCount; i++)
        {
            JToken token = enemyJsonData[i];
            UnitCommonModel model = new UnitCommonModel();
            model.setUnitInfo(token, false, 0);

            string unitidGrade = model.unitId + model.grade;
            UnitBaseStatModel baseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitidGrade];
            AttackModelManager attModelManager = new AttackModelManager(unitidGrade, null);
            // Unlike the own-team loop, every enemy is shown with no saved-hp check, and the last
            // calculateUnitStat flag and third init flag are true.
            model.calculateUnitStat(baseStatModel, attModelManager, true);

            GameObject obj = NGUITools.AddChild(enemyUnitPanel.gameObject, baseUnitItem);
            obj.transform.localPosition = new Vector3(enemyUnitPos[i].x, myUnitPos[i].y, 0);
            obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            obj.GetComponent<UnitSmallItem>().init(token, true,true, true);
            enemyBattlePower += model.battlePoint;
        }

        myBattlePowerLabel.text = ServerData.getNumberFormatComma(myBattlePower);
        enemyBattlePowerLabel.text = ServerData.getNumberFormatComma(enemyBattlePower);
    }

    private IEnumerator delayReleaseButtonLock()
    {
        yield return new WaitForSeconds(0.2f);
        isButtonClicked = false;
    }

    [SkipRename]
    private void startClicked()
    {
        if(!isButtonClicked)
        {
            isButtonClicked = true;
            StartCoroutine(delayReleaseButtonLock());

            // With no usable unit a toast appears and no battle starts; with three units a confirm
            // dialog opens and is given startBattleConfirmCallback on this object as the callback
            // name; with five the battle starts directly.
            if(myTeamList.size<1)
            {
                ServerData.showToast(Lang.getString("CL02693"));
            }
            else if(myTeamList.size<5)
            {
                ServerData.ConfirmDialog(this.gameObject, "startBattleConfirmCallback", Lang.getString("CL02692"));
            }
            else
            {
                startBattleConfirmCallback();
            }            
        }        
    }

    [SkipRename]
    private void startBattleConfirmCallback()
    {
        // Stores the stage number in ServerData, then shows the start animation at 1.5x speed and
        // loads the scene 1.4 seconds later through delaySceneLoading.
        ServerData.godjailCurrentStageNum = model.stageNum;
        baseAnim.gameObject.SetActive(true);
        baseAnim.state.SetAnimation(0, "stand", false);
        baseAnim.timeScale = 1.5f;

        StartCoroutine(delaySceneLoading());
    }

    private IEnumerator delaySceneLoading()
    {
        // A second call, for example from a repeated confirm, returns without waiting or loading.
        if (!isSceneLoadStart)
        {
            isSceneLoadStart = true;
            yield return new WaitForSeconds(1.4f);
            ServerData.SceneLoading(3, "godjailbattle",true);
        }
    }

    [SkipRename]
    private void teamClicked()
    {
        if(!isButtonClicked)
        {
            isButtonClicked = true;
            // The team dialog goes under the object found by the name TeamDialogPanel and starts
            // at y -800.
            GameObject obj = NGUITools.AddChild(GameObject.Find("TeamDialogPanel"), ResourceFactory.Load("prefabs/" + "TeamDialog/" + "TeamDialog") as GameObject);
            obj.transform.localPosition =new Vector3(0, -800, -50);
            obj.GetComponent<TeamDialog>().init(this.gameObject, "GODJAIL", 0, true);

            StartCoroutine(delayReleaseButtonLock());

        }
    }

    [SkipRename]
    private void enemyTeamClicked()
    {
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            GameObject obj = NGUITools.AddChild(this.transform.parent.gameObject, ResourceFactory.Load("prefabs/" + "GodjailDialog/" + "godjailFriendDialog") as GameObject);
            obj.GetComponent<GodJailEnemyDetailDialog>().init(enemyJsonData, enemyCostumeArray, enemyInfoToken);

            StartCoroutine(delayReleaseButtonLock());
        }
    }

    [SkipRename]
    private void joinButtonClicked()
    {
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            // Unlike startClicked, this loads the battle scene at once, with no team-size check
            // and no animation.
            ServerData.godjailCurrentStageNum = model.stageNum;
            ServerData.SceneLoading(3, "godjailbattle",true);

            StartCoroutine(delayReleaseButtonLock());
        }
    }

    [SkipRename]
    private void close()
    {
        Destroy(this.gameObject);
    }

    [SkipRename]
    private void requestStageLoad()
    {
        ServerData.ServerLoading();

        Hashtable param = new Hashtable();
        param.Add("lang", ServerData.lang);
        param.Add("svr", ServerData.svr);
        param.Add("platform", ServerData.platform);
        param.Add("uid", ServerData.uid);
        param.Add("stagenum", model.stageNum);
        param.Add("difficulty", model.difficulty);
        param.Add("connectvalue", ServerData.connectValue);
        param.Add("command", "loadstage");

        string serializedParam = JsonWriter.Serialize(param);
        // The reply is delivered by calling ServerConnect on this object by name.
        HttpRequest reqInstance = new HttpRequest(HttpUrlFactory.GODJAIL, this.gameObject, serializedParam, 1, 0, "ServerConnect");
        StartCoroutine(reqInstance.send());

    }

    [SkipRename]
    private void activeParentCallback()
    {
        // Reissues loadstage so refreshDialog rebuilds both panels from fresh data.
        requestStageLoad();
    }

    [SkipRename]
    private void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();

        String cmd = null;

        // The reply's command field selects the handler, and commands other than these three are
        // ignored; "notice" shows the server message and closes the dialog.
        JToken jsonData = JsonConvert.DeserializeObject<JToken>(text);
        cmd = jsonData.Value<string>("command");

        switch (cmd)
        {
            case "loadstage":
                refreshDialog(jsonData);
                break;
            case "join":
                Application.LoadLevel("godjailbattle");
                break;
            case "notice":
                ServerData.showToast(jsonData.Value<string>("msg"));
                close();
                break;
        }
    }

    [SkipRename]
    private void OnClickSHBuf()
    {
        GameObject popUp = NGUITools.AddChild(specialHeroBufObj.transform.parent.gameObject, ResourceFactory.Load("prefabs/" + "INTERFACE/" + "disciplesPopup") as GameObject);
        popUp.GetComponent<SpecialHeroBufDialog>().initSpecialBufInfo(spList, false);
    }

    private void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
    {
        spList = new BetterList<UnitCommonModel>();        

        for (int i = 0; i < list.size; i++)
        {
            string idGrade = list[i].unitId + list[i].grade;
            UnitBaseStatModel baseModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[idGrade];
            if (!string.IsNullOrEmpty(baseModel.apo_buf1))
            {
                spList.Add(list[i]);
            }
        }
        if (spList.size > 0)
        {
            specialHeroBufObj.SetActive(true);
        }
        else
        {
            specialHeroBufObj.SetActive(false);
        }
    }
}
