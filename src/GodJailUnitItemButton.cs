/*
 * Shows one unit card in a team-selection list. init reads the unit's JSON into a UnitCommonModel
 * and looks up base stats and attack data in ServerData tables. It then fills the labels, sprites
 * and HP, mana and skill-cooldown sliders, restoring saved values from a matching entry of the
 * used-unit array. press, release and Update tell a tap from a long press: a tap selects or
 * unselects the unit through the parent TeamDialog callbacks, and a long press opens a preview
 * popup. Awake has to run before init, because init uses the child references Awake stores.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class GodJailUnitItemButton : MonoBehaviour {
    public TeamDialog teamparent { get; set; }              //Set the parent item.
    
    public UnitCommonModel common { get; set; }             //Set the ucm model.
    public UnitBaseStatModel stat { get; set; }
    public JToken token { get; set; }
    
    public int position { get; set; }                       //The position of this unit, first unit is position: 0.
    public float range { get; set; }                        //Unit Range

    public string nowTeam { get; set; }                     //Team Current

    
    private Transform mytrans;
    UISprite unitSprite, starSprite;
    UILabel levelLabel, f_nameLabel, upgradeLabel, unitTitleLabel;
    UISprite typeSprite;
    UISprite teduriSprite;
    UISprite skillTypeSprite;
    GameObject selectSpriteObj;
    UISprite unitCardBgSprite;
    GameObject trainingSprite;
    GameObject specialAddSpriteObj;

    UISlider hpSlider, mpSlider, skillCoolSlider;
    UISprite hpSprite, mpSprite;
    GameObject skillCoolObj;
    UISprite skillcoolSprite;

    /// <summary>
    /// 0 means the card is not selected and 1 means it is; init, changeArrange and setArrange keep
    /// selectSpriteObj in step with this value.
    /// </summary>
    private int currentArrange = 0;
    /// <summary>
    /// Starts as the local position captured in Awake; OnDrag compares each drag delta's y against
    /// this y and refreshes it after a move outside the 5-unit band.
    /// </summary>
    private Vector3 currentPosition;

    private GameObject masterObj;
    private bool isMaster = false;

    private GameObject deathPanel;

    /// <summary>
    /// Set by press, advanced by Update each frame and cleared by resetPress; once pressTime
    /// reaches ServerData.LONG_PRESS_DELAY, the press counts as a long press.
    /// </summary>
    private bool isPress;
    private float pressTime;

    void Awake() {
        //Get the transform.
        mytrans = this.transform;
        
        // Each path names a child that the card prefab must contain, since the lookups are chained
        // straight into GetComponent.
        unitSprite = mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
        f_nameLabel = mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
        levelLabel = mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
        upgradeLabel = mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
        unitTitleLabel = mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();
        starSprite = mytrans.FindChild("StarSprite").GetComponent<UISprite>();
        Transform label = mytrans.FindChild("Label");
        selectSpriteObj = mytrans.FindChild("SelectSprite").gameObject;
        typeSprite = this.transform.FindChild("UnitType").GetComponent<UISprite>();
        teduriSprite = this.transform.FindChild("teduriSprite").GetComponent<UISprite>();
        skillTypeSprite = this.transform.FindChild("SkillType").GetComponent<UISprite>();
        trainingSprite = mytrans.FindChild("mineSelectSprite").gameObject;

        // Save the original point 
        currentPosition = this.transform.localPosition;

        // master obj 
        masterObj = this.transform.FindChild("MaxLevelSprite").gameObject;

        // unit card limit bg
        unitCardBgSprite = this.transform.FindChild("UnitcardBG").GetComponent<UISprite>();

        // special addon
        specialAddSpriteObj = this.transform.FindChild("DisciplesBG").gameObject;

        // death panel
        deathPanel = this.transform.FindChild("DeathPanel").gameObject;

        // hp mp
        hpSprite = this.transform.FindChild("UnitIndicatorPanel/HpIndicator/Foreground").GetComponent<UISprite>();
        mpSprite = this.transform.FindChild("UnitIndicatorPanel/ManaIndicator/Foreground").GetComponent<UISprite>();
        // The sliders take a 0 to 1 fraction, which init computes from the saved HP and mana.
        hpSlider = this.transform.FindChild("UnitIndicatorPanel/HpIndicator").GetComponent<UISlider>();
        mpSlider = this.transform.FindChild("UnitIndicatorPanel/ManaIndicator").GetComponent<UISlider>();

        skillCoolSlider = this.transform.FindChild("SkillCooltime").GetComponent<UISlider>();
        skillCoolObj =  this.transform.FindChild("SkillCooltime").gameObject;
        skillcoolSprite = this.transform.FindChild("SkillCooltime/Foreground").GetComponent<UISprite>();
    }

    /// <summary>
    /// result is the unit JSON, and myUnitUsedArray may be null or hold entries with id, hp, mp and
    /// cool; arrange 1 shows the card as selected.
    /// </summary>
    public void init(JToken result, JArray myUnitUsedArray, TeamDialog parent, int arrange=0) {
        teamparent = parent;
        token = result;

        currentArrange = arrange;

        // First, initialize the common class.
        JToken unitObject = result;
        common = new UnitCommonModel();
        common.setUnitInfo(unitObject, false, 0);
        

        // Copies the parent's team name at init time, so it does not follow later changes on the
        // parent.
        nowTeam = parent.currentTeamName;

       
        // Stats are looked up only for a non-empty unitId; the key concatenates unitId and the
        // integer grade, so unit "A12" at grade 3 gives "A123".
        if(common.unitId != null && common.unitId.Length > 0) {
            string unitIdAndGradeKey = common.unitId+common.grade;
            stat = (UnitBaseStatModel )ServerData.unitidGrade2UnitBaseStatModelHash[unitIdAndGradeKey];

            AttackModelManager unitStatModelManager = new AttackModelManager(unitIdAndGradeKey);
            common.calculateUnitStat(stat, unitStatModelManager);
            // The card's range is the attackRange of the normal attack model built for the same
            // key.
            range = unitStatModelManager.normalAttackModel.attackRange;
            
            UnitFactory.setRangeDefaultProperty(common);

            // The add-on background appears only when the stat's apo_buf1 is non-empty.
            if(!string.IsNullOrEmpty(stat.apo_buf1)){
                specialAddSpriteObj.gameObject.SetActive(true);
            } else {
                specialAddSpriteObj.gameObject.SetActive(false);
            }

            if(myUnitUsedArray != null){
                for (int i = 0; i < myUnitUsedArray.Count; i++) {
                    // Matches the card's serverId against each entry's "id"; the break below stops
                    // at the first match.
                    if(common.serverId == myUnitUsedArray[i].Value<long>("id")) {
                        common.godjailSavedHp = myUnitUsedArray[i].Value<int>("hp");
                        common.godjailSavedMana = myUnitUsedArray[i].Value<int>("mp"); 
                        common.godjailSavedSkillCoolTime = myUnitUsedArray[i].Value<float>("cool"); 

                        // Ratios are clamped only from above: saved HP 1500 with max 1000 gives
                        // 1.5, which becomes 1, while 250 gives 0.25.
                        float tempHp = common.godjailSavedHp / (float)common.calculatedUnitMaxHp;
                        if(tempHp > 1) {
                            tempHp = 1;
                        }
                        hpSlider.value = tempHp;

                        float tempMp = common.godjailSavedMana / (float)common.calculatedMaxMana;
                        if(tempMp > 1) {
                            tempMp = 1;
                        }
                        mpSlider.value = tempMp;

                        // Appending 2 is string concatenation, so "A123" becomes "A1232" as the
                        // attack table key.
                        string skillKey = unitIdAndGradeKey+2;
                        AttackModel skill = (AttackModel )ServerData.unitidAtkNum2AttackModelHash[skillKey];
                        // The cooldown bar is shown only when the saved cool is above -1: cool 3
                        // with coolTime 12 gives 0.25.
                        if (skill != null && (common.godjailSavedSkillCoolTime > -1)) {
                            skillCoolObj.SetActive(true);
                            float tempSkillcool = common.godjailSavedSkillCoolTime / skill.coolTime;
                            if(tempSkillcool> 1) {
                                tempSkillcool = 1;
                            }
                            skillCoolSlider.value = tempSkillcool;
                        }
                        break;
                    }
                }       
            }
        }


        //우리 딕셔너리로 바꾸었으니 name으로 하면굉장히 느려진다. common.unitid를 쓰자.
        if (result != null && common != null && common.unitId != null && common.unitId.Length > 0) {
            // master unit
            isMaster = result.Value<bool>("master");
            // The master marker shows for the JSON "master" flag or when level reaches the cap for
            // the unit's transcendance, which indexes UNITMAXLEVEL_ARRAY and so must lie in its
            // range.
            if(isMaster || (common.level >= ServerData.UNITMAXLEVEL_ARRAY[common.transcendance])) { 
                masterObj.SetActive(true);
            } else {
                masterObj.SetActive(false);
            }

            // The three isAccOpen flags give a count from 0 to 3, which picks "LimitBG1" to
            // "LimitBG3"; with 0, the background keeps its current sprite name.
            int accOpenCount = 0;
            
            if(common.isAccOpen1){
                accOpenCount++;
            }

            if(common.isAccOpen2){
                accOpenCount++;
            }

            if(common.isAccOpen3){
                accOpenCount++;
            }
            if(accOpenCount > 0) {
                unitCardBgSprite.spriteName = "LimitBG" + accOpenCount;
            }
            
            // Cards with data are shown here, and the else branch hides blank ones.
            this.gameObject.SetActive (true);
            
            levelLabel.text = "Lv."+common.level.ToString();
            f_nameLabel.text = ServerData.getUnitGradeColor(common.grade) + stat.unitName;
            unitTitleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;

            // Enchant level 0 leaves the label empty, and level 5 shows "+5".
            if(common.weapon_enchantLevel == 0) {
                upgradeLabel.text = string.Empty;
            }
            else {
                upgradeLabel.text = "+" + common.weapon_enchantLevel;   
            }
            
            showSelectSprite(false);
            
            // A costume in use replaces the prefab name, and the chosen name picks both the atlas
            // and the sprite.
            string imageName = stat.prefabs;
            playerCostume playercostume = ServerData.getUseCostume(common.serverId);
            if(playercostume != null) {
                imageName = playercostume.costume_id;
            }
            
            typeSprite.spriteName = common.type;
            // atlas
            unitSprite.atlas = ServerData.changeStringToAtlas(imageName);
            unitSprite.spriteName = imageName;

            teduriSprite.spriteName = "unitcard" + common.grade;

            // This runs after showSelectSprite(false), so a card created with arrange 1 is shown
            // as selected again.
            if(currentArrange == 1) {
                selectSpriteObj.SetActive(true);
            } else {
                selectSpriteObj.SetActive(false);
            }

            // maxGrade is raised to at least grade; with transcendance 0, maxGrade 6 and grade 4
            // give "6Star4", and transcendance 2 gives "7Star2".
            int maxGrade = common.maxGrade;
            int grade = common.grade;
            if(maxGrade < grade) {
                maxGrade = grade;
            }

            starSprite.spriteName = common.transcendance == 0 ? maxGrade + "Star" +  grade: "7Star" + common.transcendance;

            // skill type
            if(common.isToggleControlUnit || common.isSkillToggleControlUnit) {
                // Toggle flags are checked first, so a unit that also has the aim flag gets the
                // toggle icon; with no flag the icon object is hidden.
                skillTypeSprite.spriteName = "toggle";
            } else if(common.isAimControlUnit) {
                skillTypeSprite.spriteName = "aim";
            } else if(common.isChargingUnit) {
                skillTypeSprite.spriteName = "charge";
            } else {
                skillTypeSprite.gameObject.SetActive(false);
            }

            // Units whose currentTeam is "TRAINING" get the marker, and clicked refuses to select
            // them.
            if(!string.IsNullOrEmpty(common.currentTeam) && common.currentTeam.CompareTo("TRAINING") == 0) {
                trainingSprite.SetActive(true);
            } else {
                trainingSprite.SetActive(false);
            }
        } else {
            // fill blank
            this.gameObject.SetActive(false);
        }

        // death panel
        if(parent.getDeadUnitIdList() != null){    
            // The dead-unit check also runs for blank cards, and it only ever switches the panel
            // on; nothing here switches it off.
            BetterList<string> deadUnitParent = parent.getDeadUnitIdList();
            for(int i=0; i<deadUnitParent.size; i++){
                string tempId = deadUnitParent[i];
                
                if(!string.IsNullOrEmpty(tempId) && tempId.Equals(common.unitId)){
                    deathPanel.SetActive(true);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Flips between 0 and 1; any value other than 0, such as 2 from setArrange, becomes 0.
    /// </summary>
    public void changeArrange(){
        if(currentArrange == 0) {
            currentArrange = 1;
            selectSpriteObj.SetActive(true);
        }
        else {
            currentArrange = 0;
            selectSpriteObj.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the raw value, and the select sprite shows for any non-zero value.
    /// </summary>
    public void setArrange(int arrange) {
        currentArrange = arrange;
        if(currentArrange == 0) {
            selectSpriteObj.SetActive(false);
        }
        else {
            selectSpriteObj.SetActive(true);
        }
    }

    #region mouse event
    
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void clicked() {


        if(!string.IsNullOrEmpty(common.currentTeam) && common.currentTeam.CompareTo("TRAINING") == 0) {
            ServerData.showToast(Lang.getString("CL01431"));
            return;
        }
        
        
        teamparent.isFirstLoaded = false;

        if(teamparent != null) {
            if(currentArrange == 1) {
                teamparent.unitUnselectCallback(this.token);
            } 
            else {
                // The dead check sits inside the room check, so a full team shows the full-team
                // toast even for a dead unit.
                if(teamparent.teamUnitList.Count < teamparent.maxTeamCount) {
                    if(deathPanel.activeSelf){
                        ServerData.showToast(Lang.getString("CL02787"));
                        return;
                    }
                    teamparent.unitSelectCallback(this.token);
                } else {
                    ServerData.showToast(Lang.getString("CL00068"));
                }
            }
        }
    }

    //Press
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void press() {
        // Starts the timer that Update advances and release checks.
        isPress = true;
        pressTime = 0.0f;
    }
    
    
    //Release
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void release() {
        // Release counts as a tap only while the press is still live and short; after a long
        // press, Update has already cleared isPress, so nothing happens.
        if( isPress && pressTime < ServerData.LONG_PRESS_DELAY)
        {
            clicked();
            resetPress();
        }
    }
    
    //Drag
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void OnDrag(Vector2 delta) {
        // With currentPosition.y 0, a delta.y of 5 or more, or of -5 or less, cancels the press,
        // while 3 does not.
        if( (delta.y - 5.0f >= currentPosition.y) || delta.y + 5.0f <= currentPosition.y) {
            resetPress();
            currentPosition = this.transform.localPosition;
        }
    }
    #endregion
    
    private void Update()
    {
        if(isPress)
        {
            // When the threshold is reached, the preview popup is created under the "PopUp" object
            // with this card's model, and isPress is cleared so that it opens once per press.
            pressTime += Time.deltaTime;
            if (pressTime >= ServerData.LONG_PRESS_DELAY)
            {
                NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup") as GameObject).GetComponent<UnitPreviewManager>().init(common, true);
                isPress = false;
            }
        }
    }
    
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void resetPress()
    {
        isPress = false;
        pressTime = 0.0f;
    }

    /// <summary>
    /// Changes only the sprite and leaves currentArrange as it is.
    /// </summary>
    public void showSelectSprite(bool isShow) {
        if(selectSpriteObj != null) {
            selectSpriteObj.SetActive(isShow);
        }
    }
}
