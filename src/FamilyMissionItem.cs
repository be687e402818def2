/*
 * Drives one row of a family mission list. Awake caches the row's child widgets by name, and init
 * must run after it: init parses the JSON into a FamilyMissionModel and sets the complete button,
 * the progress text and two reward slots from it. The click handlers read that model. reward
 * either asks the manager to claim the mission or, through structFunc, sends the player to the
 * screen where the mission can be advanced and then closes the manager. rewarditem1 and
 * rewarditem2 open an item description dialog for the matching reward.
 */
using UnityEngine;


public class FamilyMissionItem : MonoBehaviour {


    private FamilyMissionManager manager;
    private FamilyMissionModel model;

    private UISprite completeButtonSprite;
    private UILabel completeButtonLabel;

    private GameObject rewardItemButton1;
    private GameObject rewardItemButton2;

    private GameObject completeSprite;

    private UILabel titleLabel;
    private UILabel conditionLabel;

    private UILabel itemCountLabel1;
    private UILabel itemCountLabel2;

    private UISprite itemSprite1 ;
    private UISprite itemSprite2 ;



    /// <summary>
    /// The button state comes from two model fields. If isReward is false, the orange button and
    /// the complete marker are shown. If it is true, progress is compared with clearcount: with
    /// progress 5 and clearcount 5 the button is orange, and with progress 3 and clearcount 5 it is
    /// gray and the label reads "3/5".
    /// </summary>
    public void init(Newtonsoft.Json.Linq.JToken result, FamilyMissionManager manager) {
        this.manager = manager;

        model = new FamilyMissionModel();
        model.setModel(result);

        if (model.isReward) {
            if (model.progress >= model.clearcount) {
                this.completeButtonSprite.spriteName = "OrangeButton_135x60";
                this.completeButtonLabel.text = EVNEREN.Lang.getString("CL00409");
                this.completeSprite.SetActive(false);
            } else {
                this.completeButtonSprite.spriteName = "GrayButton_135x60";
                this.completeButtonLabel.text = EVNEREN.Lang.getString("CL00419");
                this.completeSprite.SetActive(false);
            }
        } else {
            this.completeButtonSprite.spriteName = "OrangeButton_135x60";
            this.completeButtonLabel.text = EVNEREN.Lang.getString("CL00410");
            this.completeSprite.SetActive(true);
        }

        this.titleLabel.text = model.title;
        this.conditionLabel.text = model.progress + "/" + model.clearcount;

        // A null or empty reward name hides the slot's sprite and blanks its count. Otherwise the
        // reward string sets both the atlas and the sprite name, and a rewardCount1 of 20 shows as
        // "x20".
        if (model.reward1 != null && model.reward1.Length > 0) {
            this.itemSprite1.gameObject.SetActive(true);
            this.itemSprite1.atlas = EVNEREN.ServerData.changeStringToAtlas(model.reward1);
            this.itemSprite1.spriteName = model.reward1;
            this.itemCountLabel1.text = "x" + model.rewardCount1;
        } else {
            this.itemSprite1.gameObject.SetActive(false);
            this.itemCountLabel1.text = string.Empty;
        }

        // Same rules as the first slot, applied to reward2 and rewardCount2.
        if (model.reward2 != null && model.reward2.Length > 0) {
            this.itemSprite2.gameObject.SetActive(true);
            this.itemSprite2.atlas = EVNEREN.ServerData.changeStringToAtlas(model.reward2);
            this.itemSprite2.spriteName = model.reward2;
            this.itemCountLabel2.text = "x" + model.rewardCount2;
        } else {
            this.itemSprite2.gameObject.SetActive(false);
            this.itemCountLabel2.text = string.Empty;
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void rewarditem1() {
        // This guard matches the case where init hid the slot, so a hidden reward opens no dialog.
        if (!string.IsNullOrEmpty(model.reward1)) {
            // The dialog prefab is added as a child of the scene object named DialogPanel, found
            // by name at click time.
            GameObject dialog = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
            dialog.transform.localPosition = new Vector3(0, 0, -150);

            dialog.GetComponent<ItemDescItem>().init(model.reward1, 0, false, null, null);
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void rewarditem2() {
        if (!string.IsNullOrEmpty(model.reward2)) {
            GameObject dialog = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
            dialog.transform.localPosition = new Vector3(0, 0, -150);

            // Identical to rewarditem1 except that the second reward's name is passed to the
            // description dialog.
            dialog.GetComponent<ItemDescItem>().init(model.reward2, 0, false, null, null);
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void reward() {
        if (model.isReward) {
            if (model.progress >= model.clearcount) {
                manager.rewardN(model.missionid);
            } else {
                structFunc();
            }
        }
    }

    private static System.Collections.Generic.Dictionary<string, int> ano;

    /// <summary>
    /// Chooses a destination screen from cleartype. Several cases first check stageNum against a
    /// lock value and show a localized toast instead of navigating. For example, if stageNum were
    /// 10 and PVPLOCK 15, a pvp mission would only toast.
    /// </summary>
    private void structFunc() {

        // A cleartype not listed here matches no case and navigates nowhere, but the steps after
        // the switch still run.
        switch (model.cleartype) {
            case "stage_clear":
            case "stage_kill":
                EVNEREN.ServerData.townmanager.info.adventure();
                break;

            case "stage_clear_target":
                // Only this case passes clearcondition on, so the adventure screen can open on a
                // specific target rather than the default.
                CCLog.Log(model.clearcondition);
                EVNEREN.ServerData.townmanager.info.adventure(model.clearcondition);
                break;

            case "challenge_clear":
                if (EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.CHALLENGELOCK) {
                    EVNEREN.ServerData.townmanager.info.challengeClicked();
                } else {
                    EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00449"));
                }
                break;

            case "pvp_try":
            case "pvp_win":
            case "pvp_successive":
                if (EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.PVPLOCK) {
                    EVNEREN.ServerData.townmanager.info.pvpClicked();
                } else {
                    EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00450"));
                }
                break;

            case "raid_join":
            case "raid_clear_level":
                if (EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.RAIDLOCK) {
                    EVNEREN.ServerData.townmanager.info.p_raidClicked();
                } else {
                    EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00451"));
                }
                break;

            case "unit_levelup":
            case "unit_rankup":
            case "unit_trade":
            case "unit_upgrade":
            case "unit_maxlevel":
            case "unit_get":
            case "equipment_levelup":
            case "equipment_rankup":
            case "unit_1star_rankup":
            case "unit_2star_rankup":
            case "unit_3tar_rankup":
            case "unit_4star_rankup":
            case "unit_5star_rankup":
            case "unit_6star_rankup":
            case "unit_1star_trade":
            case "unit_2star_trade":
            case "unit_3tar_trade":
            case "unit_4star_trade":
            case "unit_5star_trade":
            case "unit_6star_trade":
            case "unit_1star_upgrade":
            case "unit_2star_upgrade":
            case "unit_3tar_upgrade":
            case "unit_4star_upgrade":
            case "unit_5star_upgrade":
            case "unit_6star_upgrade":
                EVNEREN.ServerData.townmanager.info.heroClicked();
                break;

            case "acc_upgrade":
            case "acc_rankup":
            case "acc_1star_upgrade":
            case "acc_2star_upgrade":
            case "acc_3star_upgrade":
            case "acc_4star_upgrade":
            case "acc_5star_upgrade":
            case "acc_6star_upgrade":
            case "acc_1star_rankup":
            case "acc_2star_rankup":
            case "acc_3star_rankup":
            case "acc_4star_rankup":
            case "acc_5star_rankup":
            case "acc_6star_rankup":
                EVNEREN.ServerData.townmanager.info.equip();
                break;

            case "todaystage_clear":
                if (EVNEREN.ServerData.stageNum >= EVNEREN.ServerData.DAILYLOCK) {
                    // Unlike the other cases, this one opens its destination itself by adding the
                    // daily stage dialog prefab under DialogPanel, not through townmanager.info.
                    NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/DailyStage/dailyStageDialogPrefab") as GameObject);
                } else {
                    EVNEREN.ServerData.showToast((EVNEREN.Lang.getString("CL00453")));
                }
                break;

            case "friend_sendpoint":
                EVNEREN.ServerData.townmanager.info.friendClicked();
                break;
        }

        // Runs after every case, including the toast-only and unmatched ones, so the mission
        // manager always closes once structFunc is entered.
        EVNEREN.ServerData.QUESTLOAD = true;
        manager.close();
    }

    /// <summary>
    /// Looks up each widget by its child name, so the prefab hierarchy must contain these exact
    /// names. A missing child makes a lookup return null and throws here, before init can use the
    /// fields.
    /// </summary>
    void Awake() {
        this.completeButtonSprite = this.transform.FindChild("completeButton").FindChild("background").GetComponent<UISprite>();
        this.completeButtonLabel = this.transform.FindChild("completeButton").FindChild("label").GetComponent<UILabel>();

        this.rewardItemButton1 = this.transform.FindChild(("bGsprite")).FindChild("rewardItemButton1").gameObject;
        this.rewardItemButton2 = this.transform.FindChild(("bGsprite")).FindChild("rewardItemButton2").gameObject;

        this.completeSprite = this.transform.FindChild("completeSprite").gameObject;

        this.titleLabel = this.transform.FindChild("titleLabel").GetComponent<UILabel>();
        this.conditionLabel = this.transform.FindChild("conditionLabel").GetComponent<UILabel>();

        this.itemCountLabel1 = this.transform.FindChild("itemCountLabel1").GetComponent<UILabel>();
        this.itemCountLabel2 = this.transform.FindChild("itemCountLabel2").GetComponent<UILabel>();

        this.itemSprite1 = this.transform.FindChild("itemSprite1").GetComponent<UISprite>();
        this.itemSprite2 = this.transform.FindChild("itemSprite2").GetComponent<UISprite>();
    }
}
