/*
 * Drives one unit card in the hero storage list. init builds a UnitCommonModel from the server
 * JSON, loads base stats keyed by unit id plus grade, and fills the card's labels, badges and
 * sprites. It can also select the card itself for path loading or tutorial steps. Press, release,
 * drag and Update tell a short tap, which toggles the card's selection in the parent's storage
 * dictionary, from a long press, which opens a unit preview popup.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Obfuscator = Beebyte.Obfuscator;

public class StorageUnitItemButton : MonoBehaviour
{
    public HeroStorageManager parent { set; get; }
    public UnitCommonModel common { get; set; }
    public UnitBaseStatModel stat { set; get; }
    public JToken token { set; get; }

    public bool isFront { set; get; }

    public int position { set; get; }
    public int flag { set; get; }

    private Transform mytrans;

    private UISprite unitSprite;
    private UISprite starSprite;

    private GameObject equipCheckObj;

    private UILabel levelLabel;
    private UILabel f_nameLabel;
    private UILabel f_upLabel;
    private UILabel unitTitleLabel;

    private GameObject lockObj;

    private GameObject newSpriteObj;

    private UISprite typeSprite;
    private UISprite skillTypeSprite;
    private UISprite teduriSprite;
    private UISprite unitCardBgSprite;

    private GameObject selectSpriteObj;

    private GameObject trainingSprite;

    private GameObject maxLevelObj;

    private GameObject selectedItem;

    private string unitId;
    private int level;
    private int isNew;
    private string myName;

    private string type;

    private bool isMaster;

    /// <summary>
    /// Caches child parts by name and starts with the equip, select and sale markers hidden. The
    /// starting local position is stored for the drag check.
    /// </summary>
    void Awake() {
        this.mytrans = transform;
        this.unitSprite = this.mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
        
        this.f_nameLabel = this.mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
        this.levelLabel = this.mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
        this.f_upLabel = this.mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
        this.unitTitleLabel = this.mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();

        this.lockObj = this.mytrans.FindChild("LockPanel").gameObject;

        this.starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();

        this.maxLevelObj = transform.FindChild("MaxLevelSprite").gameObject;

        this.specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;

        this.newSpriteObj = transform.FindChild("NewSprite").gameObject;
        this.typeSprite = transform.FindChild("UnitType").GetComponent<UISprite>();
        this.skillTypeSprite = transform.FindChild("SkillType").GetComponent<UISprite>();
        this.teduriSprite = transform.FindChild("teduriSprite").GetComponent<UISprite>();
        Transform addPanelTrs = this.mytrans.FindChild("addPanel");
        this.equipCheckObj = addPanelTrs.FindChild("EquipCheck").gameObject;
        this.equipCheckObj.SetActive(false);

        this.selectSpriteObj = addPanelTrs.FindChild("SelectSprite").gameObject;
        this.selectSpriteObj.SetActive(false);
        this.trainingSprite = addPanelTrs.FindChild("trainingSprite").gameObject;

        this.selectedItem = transform.FindChild("addPanel/SaleSelectSprite").gameObject;

        this.unitCardBgSprite = transform.FindChild("UnitCardBG").GetComponent<UISprite>();

        this.selectedItem.SetActive(false);

        this.currentPosition = this.transform.localPosition;

    }

    /// <summary>
    /// Stats are looked up with the unit id followed by the grade number, so grade 3 looks up the
    /// id plus "3". Without a unit id, the card is hidden and no stats are loaded.
    /// </summary>
    public void init(JToken result, HeroStorageManager parent) {
        this.parent = parent;
        this.token = result;
        JToken unitCommonData;

        this.common = new UnitCommonModel();
        unitCommonData = result;
        this.common.setUnitInfo(unitCommonData, false, 0);

        if (this.common.unitId != null && this.common.unitId.Length > 0)
        {
            string tempStr = common.unitId + this.common.grade.ToString();
            this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tempStr];

            AttackModelManager attackModelManager = new AttackModelManager(tempStr, null);

            this.common.calculateUnitStat(this.stat, attackModelManager, false);
            UnitFactory.setRangeDefaultProperty(common);
        }

        if ((result != null) && (this.common.unitId != null) && (this.common.unitId.Length > 0))
        {
            this.gameObject.SetActive(true);

            this.isNew = result.Value<int>("newcheck");
            this.isMaster = result.Value<bool>("master");
            
            // Shows the max-level badge for master units, or when the level reaches the cap listed
            // for the unit's transcendance count.
            if (isMaster || common.level >= ServerData.UNITMAXLEVEL_ARRAY[this.common.transcendance])
            {
                maxLevelObj.SetActive(true);
            }
            else
            {
                maxLevelObj.SetActive(false);
            }
            this.newSpriteObj.SetActive(false);

            this.typeSprite.spriteName = this.common.type;

            this.unitId = this.common.unitId;
            this.myName = this.stat.unitName;
            this.level = this.common.level;

            this.lockObj.SetActive(this.common.isLock);

            // "STAGE" shows only the select marker. Any other team also shows the training marker,
            // which getIsTraining reads. Without a team, neither marker is changed here.
            if (this.common.currentTeam != null)
            {
                if (this.common.currentTeam.CompareTo("STAGE") == 0)
                {
                    this.selectSpriteObj.SetActive(true);
                    this.trainingSprite.SetActive(false);
                }
                else
                {
                    this.trainingSprite.SetActive(true);
                    this.selectSpriteObj.SetActive(true);
                }
            }
            // Counts the open access flags, 0 to 3. Two open flags give the background "LimitBG2",
            // and none leaves the background as it was.
            int open_num = 0;
            //변경접근제한
            if (this.common.isAccOpen1)
            {   
                open_num++;
            }
            if (this.common.isAccOpen2)
            {
                open_num++;
            }
            if (this.common.isAccOpen3)
            {
                open_num++;
            }
            if (open_num > 0) {
                this.unitCardBgSprite.spriteName = "LimitBG" + open_num;
            }

            this.levelLabel.text = "Lv." + level.ToString();

            this.f_nameLabel.text = ServerData.getUnitNameColor(this.common.grade) + this.myName;
            this.unitTitleLabel.text = ServerData.getUnitNicknameColor(this.common.grade) + this.stat.unitnickname;

            if (this.common.weapon_enchantLevel == 0)
            {
                this.f_upLabel.text = string.Empty;
            }
            else
            {
                this.f_upLabel.text = "+" + this.common.weapon_enchantLevel;
            }

            this.spriteReset();

            if (!string.IsNullOrEmpty(this.stat.apo_buf1))
            {
                this.specialAddSpriteObj.gameObject.SetActive(true);
            }
            else
            {
                this.specialAddSpriteObj.gameObject.SetActive(false);
            }

            int unitInitGrade = this.stat.maxGrade;
            int unitCurrentGrade = this.common.grade;
            
            // Without transcendance, the star sprite combines the larger of max grade and current
            // grade with the current grade: max 5 and grade 3 give "5Star3". With transcendance 2,
            // it is "7Star2".
            teduriSprite.spriteName = "unitcard" + unitCurrentGrade;

            if (unitInitGrade < unitCurrentGrade)
            {
                unitInitGrade = unitCurrentGrade;
            }
            starSprite.spriteName = this.common.transcendance == 0 ? unitInitGrade + "Star" + unitCurrentGrade : "7Star" + this.common.transcendance;

            // Toggle has priority over aim, and aim over charge. A unit with none of these has its
            // skill badge hidden.
            if (this.common.isToggleControlUnit || this.common.isSkillToggleControlUnit)
            {
                this.skillTypeSprite.spriteName = "toggle";
            }
            else if (this.common.isAimControlUnit)
            {
                this.skillTypeSprite.spriteName = "aim";
            }
            else if (this.common.isChargingUnit)
            {
                this.skillTypeSprite.spriteName = "charge";
            }
            else
            {
                skillTypeSprite.gameObject.SetActive(false);
            }

            if (this.equipCheck() == true)
            {
                this.equipCheckObj.SetActive(true);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }

        // Selects itself when a path load targets this unit, or at the two newbie tutorial steps
        // for a first hero or for a unit id containing "C0080".
        if (ServerData.PATHLOAD && this.common.serverId == ServerData.selectPathUnitId) {
            clicked();
        } else if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialFactory.TUTORIALTYPE.NEWBIE) {
            if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T24 && ServerData.firstHero.Contains(this.common.unitId)) {
                clicked();
            } else if(TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T37 && this.common.unitId.Contains("C0080")) {
                clicked();
            }
        }
    }

    public bool getIsTraining()
    {
        return trainingSprite.activeSelf;
    }

    /// <summary>
    /// Reloads stats, then chooses the art. An active costume replaces both the atlas id and the
    /// sprite name with the costume id, and otherwise the unit's prefab name is used.
    /// </summary>
    public void spriteReset()
    {
        if (this.common.unitId != null && this.common.unitId.Length > 0)
        {
            string tempStr = this.common.unitId + this.common.grade.ToString();
            this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tempStr];

            AttackModelManager attackModelManager = new AttackModelManager(tempStr, null);

            this.common.calculateUnitStat(this.stat, attackModelManager, false);
            UnitFactory.setRangeDefaultProperty(common);
        }

        string unitLoadId = this.common.unitId;
        string spriteName = this.stat.prefabs;

        playerCostume useCostume = ServerData.getUseCostume(common.serverId);

        if(useCostume != null) {
            spriteName = useCostume.costume_id;
            unitLoadId = useCostume.costume_id;
        }

        this.unitSprite.atlas = ServerData.changeStringToAtlas(unitLoadId);
        this.unitSprite.spriteName = spriteName;
    }
    
    /**
     * 장비창에 나온 유닛인지 검증한다.
     */
    private bool equipCheck() {
        return this.common.equipCheck();
    }

    /// <summary>
    /// isPress is true from press until a tap, a long press or a drag ends it. pressTime measures
    /// how long it has been held.
    /// </summary>
    bool isPress;
    float pressTime;
    [Obfuscator.SkipRename]
    void press() {
        isPress = true;
        pressTime = 0.0f;
    }

    /// <summary>
    /// Counts as a tap only if released before the long-press delay while the press is still live.
    /// A drag or a long press that already cleared isPress makes the release do nothing.
    /// </summary>
    [Obfuscator.SkipRename]
    void release() {
        if (pressTime < ServerData.LONG_PRESS_DELAY && isPress == true) {
            clicked();
            resetPress();
        }
    }

    Vector3 scaleVec;
    Vector3 currentPosition;
    int upSelect;
    /// <summary>
    /// Compares delta.y with the stored y position. Once they are 5 or more apart, the press is
    /// cancelled and the position is stored again.
    /// </summary>
    [Obfuscator.SkipRename]
    void OnDrag(Vector2 delta)
    {
        if(delta.y - 5.0f >= this.currentPosition.y || delta.y + 5.0f <= this.currentPosition.y) {
            resetPress();
            this.currentPosition = this.transform.localPosition;
        } 
    }

    /// <summary>
    /// Long presses count only after the tutorial is complete. Clearing isPress makes the popup
    /// open once per press, and it is not added again while a preview clone exists under "PopUp".
    /// </summary>
    void Update() {
        if(isPress && TutorialManager.tutorialmanager.getTutorialComplete()) {
            pressTime += Time.deltaTime;
            if (pressTime >= ServerData.LONG_PRESS_DELAY) {
                isPress = false;
                GameObject PopUp = GameObject.Find("PopUp");
                if (PopUp) {
                    Transform findObj = PopUp.transform.Find("unitPreviewPopup(Clone)");
                    if(findObj == null) {
                        GameObject obj = NGUITools.AddChild(PopUp, ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup") as GameObject);
                        obj.GetComponent<UnitPreviewManager>().init(common, true);
                    }
                }
            }
        }
    }

    [Obfuscator.SkipRename]
    void resetPress() {
        isPress = false;
        pressTime = 0.0f;
    }

    [Obfuscator.SkipRename]
    void clicked()
    {
        // Selection toggles only in the STORAGE tab. The parent's entry, keyed by the server id
        // string, changes together with the mark so the two stay in step.
        if (parent.currentTapType == HeroStorageManager.TAPTYPE.STORAGE) {
            if(!selectedItem.activeSelf) {
                parent.setStorageUnitDic(this.common.serverId.ToString(), this.common, true);
                selectedItem.SetActive(true);
            } else {
                parent.setStorageUnitDic(this.common.serverId.ToString(), this.common, false);
                selectedItem.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets only the sale marker and leaves the parent's storage dictionary unchanged, so the
    /// caller must keep the two in step.
    /// </summary>
    public void setSelect(bool select)
    {
        if (select)
        {
            selectedItem.SetActive(true);
        }
        else
        {
            selectedItem.SetActive(false);
        }
    }

    private GameObject specialAddSpriteObj;

    private StringBuilder sb;
}
