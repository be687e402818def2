/*
 * Drives one stage node on a jail map. init reads a GodJailMapItemModel and sets the button
 * sprite, an optional looping reward box, and, for the stage equal to
 * ServerData.godjailCurrentStageNum, a selection effect plus a hero figure spawned by moveAniFunc.
 * Taps arrive in clicked, which either asks the parent dialog for a reward or opens a start
 * dialog. When the parent answers a reward request it calls showBoxOpenCallback, which plays the
 * box opening, then after a delay opens the reward popup and tells the parent the animation
 * finished. Every later step relies on the parent dialog passed to init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using System.Security;
using System.Security.Cryptography;

public class GodJailMapItemManager : MonoBehaviour {

    private GodJailDialogManager parentDialog;

    private UILabel nameLabel;
    private UISprite buttonSprite;

    private GameObject clearEffectObj;

    private GameObject selectEffectObj;
    private GameObject moveAniObj;
    private GameObject boxObj;
    private SkeletonAnimation boxAni;
    private GodJailMapItemModel model;

    /// <summary>
    /// Both flags are copied from the model in init; canReward is cleared once a box is opened, so
    /// clicked then does nothing for this node.
    /// </summary>
    bool canReward;
    bool isCleared;

    void Awake() {
        Transform t = transform;
        nameLabel = t.FindChild("nameLabel").GetComponent<UILabel>();
        buttonSprite = t.FindChild("StageButton").GetComponent<UISprite>();
        clearEffectObj = t.FindChild("clearEffect").gameObject;
        selectEffectObj = t.FindChild("SelectEffect").gameObject;

    }

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// Can be called again on the same node: the old box is destroyed first, and the hero figure is
    /// removed when the node is no longer the current stage, so repeated refreshes do not stack
    /// objects.
    /// </summary>
    public void init(GodJailMapItemModel model, GodJailDialogManager parentManager) {
        this.model = model;
        this.parentDialog = parentManager;

        nameLabel.text = model.name;
        // Any value of 1 or more counts as true, so isClear 2 still marks the stage cleared.
        isCleared = model.isClear >= 1 ? true : false;
        canReward = model.hasReward >= 1 ? true : false;

        if (boxObj != null) {
            GameObject.Destroy(boxObj);
            boxObj = null;
            boxAni = null;
        }
        if (isCleared) {
            buttonSprite.spriteName = "Stagebutton2";
            if (canReward) {
                string boxname = model.boxName;
                // Only the names silver, gold and special load a prefab; any other name leaves
                // boxObj null and no box is shown.
                if(!string.IsNullOrEmpty(boxname)) {
                    switch (boxname) {
                        case "silver":
                            boxObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/GodjailDialog/silver_box") as GameObject);
                            break;
                        case "gold":
                            boxObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/GodjailDialog/gold_box") as GameObject);
                            break;
                        case "special":
                            boxObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/GodjailDialog/special_box") as GameObject);
                            break;
                    }
                    if (boxObj != null) {
                        boxAni = boxObj.GetComponent<SkeletonAnimation>();

                        // Track 0 loops box1 until the box is opened.
                        boxAni.state.SetAnimation(0, "box1", true);
                    }
                    
                }

            }
        }
        else {
            buttonSprite.spriteName = "Stagebutton1";
        }

        // model.stageNum already carries the difficulty offset from GodJailMapItemModel.init, so
        // the comparison uses that shifted number, e.g. 105 for stage 5 on difficulty 1.
        if(ServerData.godjailCurrentStageNum == model.stageNum) {
            StartCoroutine(moveAniFunc());
            selectEffectObj.SetActive(true);
        }
        else{
            selectEffectObj.SetActive(false);
            if(moveAniObj != null) {
                GameObject.Destroy(moveAniObj);
                moveAniObj = null;
            }
        }
    }

    IEnumerator delayReleaseButtonLock() {
        yield return new WaitForSeconds(0.2f);
        isButtonClicked = false;
    }

    /// <summary>
    /// The reward is marked as taken before any animation, so the model and flag update even
    /// without a box; in that case neither the popup nor the parent callbacks run.
    /// </summary>
    public void showBoxOpenCallback(JToken token) {
        model.hasReward = 0;
        canReward = false;
        if(boxObj != null && boxAni != null) {
            boxAni.state.SetAnimation(0, "box2", false);
            // box3 is queued to play once right after box2 ends, with no extra delay.
            boxAni.state.AddAnimation(0, "box3", false, 0f);
            StartCoroutine(delayShowRewardDialog(token));
        }
    }

    /// <summary>
    /// Tells the parent the opening started, waits 1.5 seconds for the box animation, then attaches
    /// the reward popup under the scene object named PopUp if one exists, and waits one more frame
    /// before calling finishBoxOpenAniCallback.
    /// </summary>
    IEnumerator delayShowRewardDialog(JToken token) {
        parentDialog.startBoxOpenAni();
        yield return new WaitForSeconds(1.5f);
        GameObject popUpObj = GameObject.Find("PopUp");
        if(popUpObj != null) {
            GameObject obj = NGUITools.AddChild(popUpObj, ResourceFactory.Load("prefabs/GodjailDialog/godjailRewardPopup") as GameObject);
            GodJailRewardPopupManager p = obj.GetComponent<GodJailRewardPopupManager>();
            p.init(token, this.parentDialog);
        }
        yield return null;
        parentDialog.finishBoxOpenAniCallback();
    }

    bool isButtonClicked;

    /// <summary>
    /// A cleared stage reacts only while it still has a reward and the parent is not already
    /// rewarding. An uncleared stage opens the start dialog for any stage on the DEV3 server type,
    /// and otherwise only for the current stage.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void clicked() {
        if (isCleared) {
            //보상
            if(canReward) {
                if(parentDialog.IsRewarding()) {
                }
                else {
                    isButtonClicked = true;
                    StartCoroutine(delayReleaseButtonLock());
                    parentDialog.requestReward(model.stageNum, this);

                }
            }
            else {
            }
        }else if(ServerData.serverType == ServerData.SERVER_TYPE.DEV3) {
            // The start dialog is attached to the parent dialog's own parent, not to this node,
            // and gets the player's score and mark from the parent.
            GameObject obj = NGUITools.AddChild(parentDialog.transform.parent.gameObject, ResourceFactory.Load("prefabs/GodjailDialog/godjailStartDialog") as GameObject);
            GodJailStartDialog p = obj.GetComponent<GodJailStartDialog>();
            p.init(model, this.parentDialog.myPvpScore, this.parentDialog.myPvpMark);
        }
        else {
            if(ServerData.godjailCurrentStageNum == model.stageNum) {
                //전투시작팝업
                GameObject obj = NGUITools.AddChild(parentDialog.transform.parent.gameObject, ResourceFactory.Load("prefabs/GodjailDialog/godjailStartDialog") as GameObject);
                GodJailStartDialog p = obj.GetComponent<GodJailStartDialog>();
                p.init(model, this.parentDialog.myPvpScore, this.parentDialog.myPvpMark);
            }
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, then builds the hero figure from the costume prefab name when one is set,
    /// otherwise from the base stat entry for ServerData.heroid. The copy loses its UnitManager,
    /// gains a UnitClickedEvent set up by stageInit, and is drawn at sorting order 3.
    /// </summary>
    IEnumerator moveAniFunc() {
        yield return new WaitForSeconds(0.2f);
        string prefabsName = null;
        if(ServerData.heroCostumeid != null) {
            prefabsName = ServerData.heroCostumeid;
        }
        else {
            UnitBaseStatModel stat = (UnitBaseStatModel) ServerData.unitidGrade2UnitBaseStatModelHash[ServerData.heroid];
            prefabsName = stat.prefabs;
        }
        // Skipped when a figure already exists, so repeated init calls on the current stage reuse
        // it.
        if(moveAniObj == null) {
            moveAniObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + prefabsName) as GameObject);
            GameObject.Destroy(moveAniObj.GetComponent<UnitManager>());
            UnitClickedEvent clickEvent = moveAniObj.AddComponent<UnitClickedEvent>();
            moveAniObj.transform.localPosition = new Vector3(-3f, 70f, -12f);
            moveAniObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            
            clickEvent.stageInit();
            moveAniObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 3;
        }
    }
}
