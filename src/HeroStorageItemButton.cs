/*
 * Drives one slot in a hero storage grid. init(parent, token) fills the slot from a server JSON
 * token: it builds a UnitCommonModel, looks up base stats by unit id plus grade, and sets the
 * frame, star, background, type, enchant and level visuals, while init(bool) shows an empty,
 * optionally locked slot. Press and release time a tap. A short tap toggles the unit in the
 * parent's removal set in REMOVE mode, and holding past ServerData.LONG_PRESS_DELAY opens a
 * preview popup from Update. Awake must run before either init, because it caches the child
 * objects they write to.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class HeroStorageItemButton : MonoBehaviour
{
    /// <summary>
    /// Reference y that OnDrag compares each drag delta against; set to the local position in Awake
    /// and again whenever a drag cancels the press.
    /// </summary>
    private Vector3 currentPosition;
    private bool isPress;
    /// <summary>
    /// Seconds held so far, advanced in Update only while isPress is set.
    /// </summary>
    private float pressTime;
    private GameObject unitObj;
    private GameObject selectObj;
    private GameObject lockObj;

    private UILabel levelLabel;
    private UISprite unitSprite;
    private UISprite framSprite;
    private UISprite bgSprite;
    private UISprite starSprite;
    private UISprite typeSprite;
    private UILabel upgradeLabel;

    public HeroStorageManager parent { set; get; }
    public UnitCommonModel common { set; get; }
    public UnitBaseStatModel stat { set; get; }   
    public  JToken token { set; get; } 
    // Use this for initialization
    public void init(HeroStorageManager parent, JToken result)
    {
        token = result;
        this.parent = parent;
        common = new UnitCommonModel();
        common.setUnitInfo(token, false, 0);
        if (common.unitId != null && common.unitId.Length >0)
        {
            // The stat table key is the unit id followed by the grade, so id "A" at grade 3 looks
            // up "A3".
            string key = common.unitId + common.grade;
            stat = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key]);
            AttackModelManager atm = new AttackModelManager(key, null);
            common.calculateUnitStat(stat, atm, false);
            UnitFactory.setRangeDefaultProperty(common);
        }
                
        if (result != null &&common.unitId != null && common.unitId.Length >0)
        {
            int maxGrade = stat.maxGrade;
            int grade = common.grade;
            
            this.framSprite.spriteName = "unitcard" + grade;

            // The star sprite's first number is raised to the grade when the grade exceeds the
            // table's max: max 5, grade 6 gives "6Star6". Any nonzero transcendance overrides
            // this, so 2 gives "7Star2".
            if (maxGrade < grade)
            {
                maxGrade = grade;

            }
            this.starSprite.spriteName = common.transcendance == 0 ? maxGrade + "Star" + grade : "7Star" + common.transcendance;

            // Counts open accessory slots (0 to 3). With zero open, the background keeps its
            // prefab sprite; with two open it becomes "LimitBG2".
            int openCnt = 0;
            if (common.isAccOpen1 == true)
            {
                openCnt++;
            }
            if (common.isAccOpen2 == true)
            {
                openCnt++;
            }
            if (common.isAccOpen3 == true)
            {
                openCnt++;
            }
            if (openCnt > 0)
            {
                this.bgSprite.spriteName = "LimitBG" + openCnt; 
            }

            this.typeSprite.spriteName = common.type;
            if (common.weapon_enchantLevel == 0)
            {         
                this.upgradeLabel.text = string.Empty;
            }
            else
            {
                this.upgradeLabel.text = "+"+common.weapon_enchantLevel.ToString();
            }
            
            this.levelLabel.text = "Lv."+common.level.ToString();
            // spriteReset repeats the stat lookup above and then chooses the portrait atlas and
            // sprite.
            spriteReset();
            
            unitObj.SetActive(true);
            selectObj.SetActive(false);
            lockObj.SetActive(false);
        }
    }
    
    /// <summary>
    /// Empty slot: hides the unit and selection panels and shows the lock panel only when asked.
    /// </summary>
    public void init(bool isLock)
    {
        unitObj.SetActive(false);
        selectObj.SetActive(false);
        lockObj.SetActive(isLock);
    }

    [Beebyte.Obfuscator.SkipRename]
    private void press()
    {
        isPress = true;
        pressTime = 0f;
    }

    [Beebyte.Obfuscator.SkipRename]
    private void release()
    {
        // A release counts as a click only if it comes before the long-press delay and the press
        // is still live. After a long press, Update has already cleared isPress, so the release
        // does nothing.
        if ((pressTime < ServerData.LONG_PRESS_DELAY) && isPress)
        {
            clicked();
            resetPress();
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void OnDrag(Vector2  delta)
    {
        // A drag moving more than 5 units away from the stored y, in either direction, cancels the
        // pending tap.
        if (delta.y - 5f >= this.currentPosition.y || delta.y + 5f <= this.currentPosition.y)
        {
            resetPress();
            this.currentPosition = base.transform.localPosition;
        }
    }

    private void Update()
    {
        // Until the tutorial is complete the timer stays at 0, so a hold never opens the preview
        // and any release still counts as a click.
        if (isPress && TutorialManager.tutorialmanager.getTutorialComplete())
        {
            pressTime +=Time.deltaTime;
            if (pressTime >= ServerData.LONG_PRESS_DELAY)
            {
                // Clearing the flag first means the popup opens only once per hold and the later
                // release is not taken as a click.
                this.isPress = false;               
                GameObject pop = GameObject.Find("PopUp");
                if (pop)
                {
                    Transform exist = pop.transform.Find("unitPreviewPopup(Clone)");

                    // Looks up an existing preview clone so that a second hold does not stack
                    // another popup.
                    if (!exist)
                    {
                        GameObject go = ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup") as GameObject;
                        GameObject result = NGUITools.AddChild(pop, go);
                        UnitPreviewManager manager = result.GetComponent<UnitPreviewManager>();
                        manager.init(common,true);
                    }
                }
            }

        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void resetPress()
    {
        this.isPress = false;
        this.pressTime = 0f;
    }

    [Beebyte.Obfuscator.SkipRename]
    private void clicked()
    {
        if (parent != null )
        {
            // Only the REMOVE tab reacts to taps. The selection panel's active state decides
            // whether this tap adds the unit, keyed by its server id string, or removes it.
            if (parent.currentTapType == HeroStorageManager.TAPTYPE.REMOVE)
            {
                if(!selectObj.activeSelf)
                {
                    parent.setRemoveUnitDic(common.serverId.ToString(), common, true);
                    selectObj.SetActive(true);
                }
                else
                {
                    parent.setRemoveUnitDic(common.serverId.ToString(), common, false);
                    selectObj.SetActive(false);
                }
               
            }
        }
    }

    /// <summary>
    /// Changes only the highlight; the parent's removal dictionary is not updated here.
    /// </summary>
    public void setSelect(bool select)
    {
        if (select)
        {
            selectObj.SetActive(true);
        }
        else
        {
            selectObj.SetActive(false);
        }
            
    }
    public void spriteReset()
    {
        if (common.unitId != null && common.unitId.Length > 0)
        {
            string key = common.unitId + common.grade;
            stat = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key]);
            AttackModelManager atm = new AttackModelManager(key, null);
            common.calculateUnitStat(stat, atm, false);
            UnitFactory.setRangeDefaultProperty(common);
        }

        // By default the atlas is the unit id and the sprite is the stat's prefab name. An
        // equipped costume replaces both with its costume id.
        string atlasKey = common.unitId;
        string lastSpriteName = stat.prefabs;

        playerCostume useCost = ServerData.getUseCostume(common.serverId);
        if (useCost != null)
        {
            lastSpriteName = useCost.costume_id;
            atlasKey = useCost.costume_id;
        }

        this.unitSprite.atlas = ServerData.changeStringToAtlas(atlasKey);
        this.unitSprite.spriteName = lastSpriteName;
    }

    void Awake()
    {
        // Children are found by fixed paths, so renaming any of them in the prefab makes FindChild
        // return null and the lookup throw.
        this.unitObj = (base.transform.FindChild("Unit")).gameObject;
        this.selectObj = (base.transform.FindChild("SelectPanel")).gameObject;
        this.lockObj = (base.transform.FindChild("LockPanel")).gameObject;
        this.unitSprite = base.transform.FindChild("Unit/UnitSprite").GetComponent<UISprite>();
        this.framSprite = base.transform.FindChild("Unit/Sprite_outline").GetComponent<UISprite>();
        this.bgSprite = base.transform.FindChild("Unit/unitBG").GetComponent<UISprite>();
        this.starSprite = base.transform.FindChild("Unit/StarSprite").GetComponent<UISprite>();
        this.typeSprite = base.transform.FindChild("Unit/UnitType").GetComponent<UISprite>();
        this.upgradeLabel = base.transform.FindChild("Unit/UpgradeLabel").GetComponent<UILabel>();
        this.levelLabel = base.transform.FindChild("Unit/LevelLabel").GetComponent<UILabel>();
        this.currentPosition = base.transform.localPosition;   

        
    }
}
