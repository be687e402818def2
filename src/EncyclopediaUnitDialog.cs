/*
 * Shows one unit's encyclopedia page: init takes an EncyclopediaUnitModel, builds a
 * UnitCommonModel and an AttackModelManager from it, fills the cached name, type, star, skill and
 * special-buff widgets, spawns the unit's animated model and loads an equipment or assessment
 * panel into AddPanel. Awake caches the child references, so init must run after it. A caller can
 * fill the dialog directly through init with a parent object. It can also call getInfo, whose
 * server reply arrives in ServerConnect, which then calls init with no parent. ServerConnect also
 * handles the recommend-equipment reply and notices, and close restores the parent panel that init
 * hid.
 */
using System.Collections;
using UnityEngine;
using HTTPREQUEST;
using EVNEREN;
using System;

/// <summary>
/// Component on the dialog root; its children must match the paths searched in Awake.
/// </summary>
public class EncyclopediaUnitDialog : MonoBehaviour
{
    #region 변수
    private UnitBaseStatModel _stat;

    /// <summary>
    /// Base stats of the shown unit, taken from model.stat in init; the voice, apo_buf fields,
    /// prefab, sex and unlockPassiveNum are all read from it.
    /// </summary>
    public UnitBaseStatModel stat
    {
        get
        {
            return _stat;
        }
        set
        {
            _stat = value;
        }
    }
    private AttackModelManager _atkManager;
    /// <summary>
    /// Built in init from the unit id and grade; its skillAttackModel1 decides whether the active
    /// skill button shows and is handed to the active skill popup.
    /// </summary>
    public AttackModelManager atkManager
    {
        get
        {
            return _atkManager;
        }
        set
        {
            _atkManager = value;
        }
    }
    GameObject parentObj;
    private EncyclopediaUnitModel _model;
    /// <summary>
    /// Last model passed to init; it is handed on to EncyclopediaEquipPanel.
    /// </summary>
    public EncyclopediaUnitModel model
    {
        get
        {
            return _model;
        }
        set
        {
            _model = value;
        }
    }
    private UnitCommonModel _common;
    /// <summary>
    /// Rebuilt on every init call from the unit id alone; it supplies the level, grade, type,
    /// control flags and skill levels shown, and it is sent with the popups and the recommend
    /// request.
    /// </summary>
    public UnitCommonModel common
    {
        get
        {
            return _common;
        }
        set
        {
            _common = value;
        }
    }

    /// <summary>
    /// Which content fills AddPanel: the equipment panel or the assessment dialog.
    /// </summary>
    public enum TAPTYPE
    {
        EQUIP,
        ASSESSMENT
    }
    /// <summary>
    /// Kept across init calls, so a second init (as after getInfo) reloads whichever tab was open;
    /// assessmentClicked flips it.
    /// </summary>
    public TAPTYPE currentType = TAPTYPE.EQUIP;

    Transform unitHeroPanel;
    Transform heroInfoPanel;
    Transform skillButtonTrans;
    Transform animPanel;
    Transform addPanel;
    Transform tapButtonPanel;
    Transform buttonPanel;

    //유닛정보 라벨
    UILabel nameLabel;
    UILabel unitTypeTitleLabel;
    UILabel skillTypeTitleLabel;
    UILabel unitTypeLabel;
    UILabel skillTypeLabel;

    UISprite unitTypeSprite;
    UISprite skillTypeSprite;
    UISprite starSprite;

    //스킬 보여주는,
    GameObject activeObj;
    GameObject skillObj1;
    GameObject skillObj2;
    GameObject skillObj3;

    UISprite activeSprite;
    UISprite skillSprite1;
    UISprite skillSprite2;
    UISprite skillSprite3;

    //유닛 스킬 연계 스프라이트
    UISprite activeLinkSprite;
    UISprite skillLinkSprite1;
    UISprite skillLinkSprite2;
    UISprite skillLinkSprite3;

    //스킬라벨들
    UILabel activeLabel;
    UILabel skillLabel1;
    UILabel skillLabel2;
    UILabel skillLabel3;

    UILabel activeLevelLabel;
    UILabel skillLevelLabel1;
    UILabel skillLevelLabel2;
    UILabel skillLevelLabel3;

    //스킬
    PassiveBufModel passiveModel;

    BetterList<int> skillBeforeList;
    BetterList<int> skillAfterList;
    int skillResultNum;

    UILabel unitClassLabel;
    UISprite unitClassSprite;

    GameObject assessmentButtonObj;
    GameObject recommendButtonObj;

    /// <summary>
    /// Set once the unit model is spawned; while it is non-null, init does not spawn another.
    /// </summary>
    SkeletonAnimation anim;

    /// <summary>
    /// The two buff slots under DisciplesBuffPanel and their icon children, toggled by
    /// refreshSpecialHeroBuf.
    /// </summary>
    GameObject specialHeroBufObj1, specialHeroBufObj2;
    GameObject specialHeroSprite1Obj, specialHeroSprite2Obj;
    #endregion

    /// <summary>
    /// Caches every widget by its path in the dialog hierarchy. FindChild returns null for a
    /// missing name, so a renamed child makes the chained call throw here. The second and third
    /// skill buttons keep their icon in a child named Sprite, while the active and first buttons
    /// use skillIcon.
    /// </summary>
    void Awake()
    {
        unitHeroPanel = transform.FindChild("unitHeroPanel");
        heroInfoPanel = unitHeroPanel.FindChild("heroInfo");
        animPanel = unitHeroPanel.FindChild("animPanel");
        addPanel = transform.FindChild("AddPanel");

        nameLabel = heroInfoPanel.FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
        unitTypeTitleLabel = heroInfoPanel.FindChild("labelPanel").FindChild("unitTypeTitleLabel").GetComponent<UILabel>();
        skillTypeTitleLabel = heroInfoPanel.FindChild("labelPanel").FindChild("skillTypeTitleLabel").GetComponent<UILabel>();
        unitTypeLabel = heroInfoPanel.FindChild("labelPanel").FindChild("unitTypeLabel").GetComponent<UILabel>();
        skillTypeLabel = heroInfoPanel.FindChild("labelPanel").FindChild("skillTypeLabel").GetComponent<UILabel>();
        unitClassLabel = heroInfoPanel.FindChild("labelPanel").FindChild("unitClassLabel").GetComponent<UILabel>();

        unitTypeSprite = heroInfoPanel.FindChild("spritePanel").FindChild("unitTypeSprite").GetComponent<UISprite>();
        skillTypeSprite = heroInfoPanel.FindChild("spritePanel").FindChild("skillTypeSprite").GetComponent<UISprite>();
        starSprite = heroInfoPanel.FindChild("spritePanel").FindChild("starSprite").GetComponent<UISprite>();
        unitClassSprite = heroInfoPanel.FindChild("spritePanel").FindChild("unitClassSprite").GetComponent<UISprite>();

        // 스킬버튼 연결
        skillButtonTrans = unitHeroPanel.FindChild("skillPanel");
        activeObj = skillButtonTrans.FindChild("activeSkillButton").gameObject;
        skillObj1 = skillButtonTrans.FindChild("skillButton1").gameObject;
        skillObj2 = skillButtonTrans.FindChild("skillButton2").gameObject;
        skillObj3 = skillButtonTrans.FindChild("skillButton3").gameObject;

        activeSprite = activeObj.transform.FindChild("skillIcon").GetComponent<UISprite>();
        skillSprite1 = skillObj1.transform.FindChild("skillIcon").GetComponent<UISprite>();
        skillSprite2 = skillObj2.transform.FindChild("Sprite").GetComponent<UISprite>();
        skillSprite3 = skillObj3.transform.FindChild("Sprite").GetComponent<UISprite>();

        //스킬 스프라이트
        activeLinkSprite = activeObj.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
        skillLinkSprite1 = skillObj1.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
        skillLinkSprite2 = skillObj2.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
        skillLinkSprite3 = skillObj3.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();

        //스킬 레이블들
        activeLabel = skillButtonTrans.FindChild("labelPanel").FindChild("activeSkillLabel").GetComponent<UILabel>();
        skillLabel1 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel1").GetComponent<UILabel>();
        skillLabel2 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel2").GetComponent<UILabel>();
        skillLabel3 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel3").GetComponent<UILabel>();

        activeLevelLabel = skillButtonTrans.FindChild("activeSkillButton").FindChild("activeSkillLevel").GetComponent<UILabel>();
        skillLevelLabel1 = skillButtonTrans.FindChild("skillButton1").FindChild("skillLevel1").GetComponent<UILabel>();
        skillLevelLabel2 = skillButtonTrans.FindChild("skillButton2").FindChild("skillLevel2").GetComponent<UILabel>();
        skillLevelLabel3 = skillButtonTrans.FindChild("skillButton3").FindChild("skillLevel3").GetComponent<UILabel>();

        //buttonPanel
        assessmentButtonObj = heroInfoPanel.FindChild("buttonPanel").FindChild("assessmentButton").gameObject;
        recommendButtonObj = heroInfoPanel.FindChild("buttonPanel").FindChild("recommendButton").gameObject;

        // 디서플즈 버프 버튼
        specialHeroBufObj1 = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem1").gameObject;
        specialHeroBufObj2 = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem2").gameObject;
        specialHeroSprite1Obj = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem1/BuffIcon").gameObject;
        specialHeroSprite2Obj = unitHeroPanel.FindChild("DisciplesBuffPanel/BuffItem2/BuffIcon").gameObject;
    }

    /// <summary>
    /// Fills the whole dialog for one unit and can run more than once on the same dialog, as
    /// ServerConnect does. Each call rebuilds common, passiveModel and atkManager, while the
    /// spawned model and the open tab carry over.
    /// </summary>
    public void init(GameObject parentObj, EncyclopediaUnitModel model)
    {
        this.parentObj = parentObj;
        this.stat = model.stat;
        this.model = model;
        // Key for the attack models, built from the unit id and grade.
        string AttModelName = model.unitid + model.grade;

        //유닛아이디만 넘겨서 정보 읽어오기
        common = new UnitCommonModel();
        common.unitId = model.unitid;
        UnitFactory.setRangeDefaultProperty(common);
       
        //최고등급 Ref 찾고
        string passiveRefcol = common.unitId + "_" + stat.maxGrade;
        CCLog.Log("passiveRefcol : " + passiveRefcol);
        passiveModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[passiveRefcol];

        atkManager = new AttackModelManager(AttModelName, null);
        common.setEnemyInfo(model.unitid, model.grade.ToString(), 30);
        common.calculateUnitStat(stat, atkManager, false);

        // The trailing [-] is NGUI markup that ends the most recent color tag in the label.
        nameLabel.text = "Lv. " + common.level + " " + ServerData.getUnitNameColor(common.grade) + stat.unitnickname + " " + stat.unitName + "[-]";

        unitTypeLabel.text = ServerData.getUnitTypeName(common.type);
        unitTypeSprite.spriteName = "position_" + common.type;

        // The sprite name joins the max and current grade around "Star": maxGrade 6 and grade 4
        // give "6Star4".
        starSprite.spriteName = stat.maxGrade + "Star" + common.grade;

        // The checks run in this order, so a unit flagged for both toggle and aim shows the toggle
        // icon. A unit with none of the flags falls through to basic, and the sprite is switched
        // on in every branch.
        if (common.isToggleControlUnit || common.isSkillToggleControlUnit)
        {
            skillTypeSprite.gameObject.SetActive(true);
            skillTypeSprite.spriteName = "toggle";
            skillTypeLabel.text = Lang.getString("CL00378", false);
        }
        else if (common.isAimControlUnit)
        {
            skillTypeSprite.gameObject.SetActive(true);
            skillTypeSprite.spriteName = "aim";
            skillTypeLabel.text = Lang.getString("CL00379", false);
        }
        else if (common.isChargingUnit)
        {
            skillTypeSprite.gameObject.SetActive(true);
            skillTypeSprite.spriteName = "charge";
            skillTypeLabel.text = Lang.getString("CL00380", false);
        }
        else
        {
            skillTypeSprite.gameObject.SetActive(true);
            skillTypeSprite.spriteName = "basic";
            skillTypeLabel.text = Lang.getString("CL00381", false);
        }

        //스킬 아이콘 세팅
        //액티브 스킬이 있으면 보여주고 아니면 버튼 자체를 꺼버림
        if (atkManager.skillAttackModel1 != null && passiveModel != null)
        {
            activeObj.SetActive(true);
            activeSprite.spriteName = passiveModel.skillIcon1;
        }
        else
        {
            activeObj.SetActive(false);
        }
        
        if (passiveModel != null)
        {
            CCLog.Log("called passiveModel");

            // The button count comes from the max-grade stat row: unlockPassiveNum 2 shows buttons
            // 1 and 2 and hides button 3.
            UnitBaseStatModel refStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade];
            int unlockPassiveNum = refStat.unlockPassiveNum;

            skillObj1.SetActive(unlockPassiveNum > 0);
            skillObj2.SetActive(unlockPassiveNum > 1);
            skillObj3.SetActive(unlockPassiveNum > 2);

            skillSprite1.spriteName = passiveModel.passiveIcon1;
            skillSprite2.spriteName = passiveModel.passiveIcon2;
            skillSprite3.spriteName = passiveModel.passiveIcon3;

            // The active button's link sprite is hidden whenever a passive row exists.
            activeLinkSprite.gameObject.SetActive(false);
            skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
            skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
            skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;

            activeLevelLabel.text = "Lv." + common.skillLevel;
            skillLevelLabel1.text = "Lv." + common.passiveLevel1;
            skillLevelLabel2.text = "Lv." + common.passiveLevel2;
            skillLevelLabel3.text = "Lv." + common.passiveLevel3;
        }

        // Graying uses the current stat's unlockPassiveNum, so a slot shown above can still be
        // gray. With a value of 1, slot 1 is white, while slots 2 and 3 are gray, get blank level
        // text and have their Teduri child hidden.
        if(stat.unlockPassiveNum < 1)
        {
            skillSprite1.color = Color.gray;
            skillLinkSprite1.color = Color.gray;
            skillLabel1.color = Color.gray;

            skillLevelLabel1.text = string.Empty;
            skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
        }
        else
        {
            skillSprite1.color = Color.white;
            skillLinkSprite1.color = Color.white;
            skillLabel1.color = Color.white;

            skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(true);
        }

        if (stat.unlockPassiveNum < 2)
        {
            skillSprite2.color = Color.gray;
            skillLinkSprite2.color = Color.gray;
            skillLabel2.color = Color.gray;

            skillLevelLabel2.text = string.Empty;
            skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
        }
        else
        {
            skillSprite2.color = Color.white;
            skillLinkSprite2.color = Color.white;
            skillLabel2.color = Color.white;

            skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(true);
        }

        if (stat.unlockPassiveNum < 3)
        {
            skillSprite3.color = Color.gray;
            skillLinkSprite3.color = Color.gray;
            skillLabel3.color = Color.gray;

            skillLevelLabel3.text = string.Empty;
            skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
        }
        else
        {
            skillSprite3.color = Color.white;
            skillLinkSprite3.color = Color.white;
            skillLabel3.color = Color.white;

            skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(true);
        }

        // Spawns the unit's battle prefab as a clickable preview, once per dialog: anim is set at
        // the end of the block, so later init calls skip it. UnitManager is removed, and
        // UnitClickedEvent plus a BoxCollider are added. The collider is 220 by 300 with zero
        // depth and centered 70 units up. The first MeshRenderer found gets sortingOrder 3.
        GameObject refObj = ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject;
        if (anim == null && refObj != null)
        {
            GameObject animObj = NGUITools.AddChild(animPanel.gameObject, refObj);
            Destroy(animObj.GetComponent<UnitManager>());
            animObj.AddComponent<UnitClickedEvent>();
            animObj.AddComponent<BoxCollider>();

            animObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 3;
            BoxCollider box = animObj.GetComponent<BoxCollider>();
            box.center = new Vector3(0, 70, 0);
            box.size = new Vector3(220, 300, 0);


            // The clone's name gets a Button suffix; the SkeletonAnimation must sit at
            // animMon/anim inside the prefab.
            animObj.name = animObj.name + "Button";
            anim = animObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();

            animObj.GetComponent<UnitClickedEvent>().init();
        }


        // Loads the tab recorded in currentType into AddPanel after handing AddPanel to
        // ServerData.deleteItem; here the assessment dialog is placed 90 units left.
        if (currentType == TAPTYPE.EQUIP)
        {
            //TAP이 머 장비냐 / 도감이냐
            ServerData.deleteItem(addPanel.gameObject);
            currentType = TAPTYPE.EQUIP;

            GameObject refAddObj = ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaEquipPanel") as GameObject;
            GameObject newAddObj = NGUITools.AddChild(addPanel.gameObject, refAddObj);
            newAddObj.GetComponent<EncyclopediaEquipPanel>().init(this.common, stat, model);
        }
        else
        {
            ServerData.deleteItem(addPanel.gameObject);
            currentType = TAPTYPE.ASSESSMENT;
            GameObject refAssementObj = ResourceFactory.Load("prefabs/Assessment/AssessmentDialog") as GameObject;
            GameObject newAssementObj = NGUITools.AddChild(addPanel.gameObject, refAssementObj);
            newAssementObj.GetComponent<AssessmentDialog>().init(common.unitId, 0);
            newAssementObj.transform.localPosition = new Vector3(-90f, 0, 0);
        }

        // Both the class label and the class sprite are looked up from stat.sex.
        unitClassLabel.text = ServerData.getUnitClassName(stat.sex);
        unitClassSprite.spriteName = ServerData.getUnitClassSpriteName(stat.sex);

        // With a parent, the parent is told to hide through panelView false, and close later sends
        // true. DontRequireReceiver keeps this from erroring when no handler exists. Without a
        // parent, as when reached from ServerConnect, the dialog fades in instead.
        if(parentObj != null)
        {
            parentObj.SendMessage("panelView", false, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            ServerData.dialogFadeIn(true, true);
        }

        //2016.04.15 도감 음성 추가 
        StartCoroutine(delayPlayVoice());

        // Runs last, using the common just rebuilt above.
        refreshSpecialHeroBuf(common);
    }

    /// <summary>
    /// Plays the unit's voice clip 0.4 seconds after init, only when stat.voice is non-empty and
    /// ServerData.lang equals 7; a clip path that fails to load is skipped silently.
    /// </summary>
    IEnumerator delayPlayVoice()
    {
        if (!string.IsNullOrEmpty(stat.voice))
        {
            yield return new WaitForSeconds(0.4f);

            if (ServerData.lang == 7)
            {
                UnityEngine.Object clip = ResourceFactory.Load("sound/voice/" + stat.voice);
                if (clip != null)
                {
                    ServerData.playUnitStoppableSound(gameObject, (AudioClip)clip, 1f);
                }
            }
        }
    }

    #region 전용 버프
    /// <summary>
    /// Decides which of the two special buff slots show. With apo_buf1 set, slot 1 always shows,
    /// and slot 2 shows from grade 6 with the sprite named unit id plus "2" (unit 1001 gives
    /// "10012"). With only apo_buf3 set, grade 6 or higher shows slot 1 with HeroIcon and hides
    /// slot 2, while lower grades hide both. With neither, both slots are hidden.
    /// </summary>
    void refreshSpecialHeroBuf(UnitCommonModel common)
    {
        if (!string.IsNullOrEmpty(stat.apo_buf1))
        {
            specialHeroBufObj1.gameObject.SetActive(true);
            if (common.grade < 6)
            {
                specialHeroBufObj2.gameObject.SetActive(false);
            }
            else
            {
                specialHeroSprite2Obj.GetComponent<UISprite>().spriteName = common.unitId + "2";
                specialHeroBufObj2.gameObject.SetActive(true);
            }
        }
        else if (!string.IsNullOrEmpty(stat.apo_buf3))
        {
            if (common.grade >= 6)
            {
                specialHeroBufObj1.gameObject.SetActive(true);
                specialHeroSprite1Obj.GetComponent<UISprite>().spriteName = "HeroIcon";
                specialHeroBufObj2.gameObject.SetActive(false);
            }
            else
            {
                specialHeroBufObj1.gameObject.SetActive(false);
                specialHeroBufObj2.gameObject.SetActive(false);
            }
        }
        else
        {
            specialHeroBufObj1.gameObject.SetActive(false);
            specialHeroBufObj2.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Opens the buff description popup as a child of activeObj, 400 units up; initBufInfo gets
	/// true for this first slot and false for the second.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickSHBuf1()
	{
		GameObject btn = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesDesc") as GameObject);
		btn.transform.localPosition = new Vector3 (0, 400, 0); // 조정
		SpecialHeroBufCommentPopUp btnScript =  btn.GetComponent<SpecialHeroBufCommentPopUp>();
		btnScript.initBufInfo(stat, true);
	}
	/// <summary>
	/// Same popup as OnClickSHBuf1, built for the second buff slot.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickSHBuf2()
	{
		GameObject btn = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesDesc") as GameObject);
		btn.transform.localPosition = new Vector3 (0, 400, 0); // 조정
		SpecialHeroBufCommentPopUp btnScript =  btn.GetComponent<SpecialHeroBufCommentPopUp>();
		btnScript.initBufInfo(stat, false);
	}
    #endregion

    /// <summary>
    /// Opens the active skill popup under the active button, passing the first skill attack model,
    /// the passive row and common.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void activeClicked()
    {
        GameObject skillComment = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/UnitDialog/SkillPopupButton") as GameObject);
        SkillPopupScript script = skillComment.GetComponent<SkillPopupScript>();
		script.init(atkManager.skillAttackModel1, passiveModel, common, 1, true, SkillPopupScript.TYPE.COMMON, false);
    }

    /// <summary>
    /// Builds the text for passive 1 from passiveModel, stat and common and shows it in a popup
    /// under the first skill button; passive2Clicked and passive3Clicked differ only in the index
    /// and the parent button.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void passive1Clicked()
    {
        string passiveDesc = ServerData.makePassiveDesc(passiveModel, stat, common, 1);
        GameObject newPopUpObj = NGUITools.AddChild(skillObj1, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
        newPopUpObj.GetComponent<PassivePopupButton>().init(passiveDesc, PassivePopupButton.TYPE.COMMON, 1);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void passive2Clicked()
    {
        string passiveDesc = ServerData.makePassiveDesc(passiveModel, stat, common, 2);
        GameObject newPopUpObj = NGUITools.AddChild(skillObj2, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
        newPopUpObj.GetComponent<PassivePopupButton>().init(passiveDesc, PassivePopupButton.TYPE.COMMON, 1);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void passive3Clicked()
    {
        string passiveDesc = ServerData.makePassiveDesc(passiveModel, stat, common, 3);
        GameObject newPopUpObj = NGUITools.AddChild(skillObj3, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
        newPopUpObj.GetComponent<PassivePopupButton>().init(passiveDesc, PassivePopupButton.TYPE.COMMON, 1);
    }

    /// <summary>
    /// Toggles the AddPanel content between the two tabs: it hands addPanel to
    /// ServerData.deleteItem, adds the other prefab and flips currentType. Here the assessment
    /// dialog is placed 70 units left, while init places it 90 units left.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void assessmentClicked()
    {
        if (currentType == TAPTYPE.ASSESSMENT)
        {
            //TAP이 머 장비냐 / 도감이냐
            ServerData.deleteItem(addPanel.gameObject);
            currentType = TAPTYPE.EQUIP;

            GameObject refAddObj = ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaEquipPanel") as GameObject;
            GameObject newAddObj = NGUITools.AddChild(addPanel.gameObject, refAddObj);

            newAddObj.GetComponent<EncyclopediaEquipPanel>().init(this.common, stat, model);
        }
        else
        {
            ServerData.deleteItem(addPanel.gameObject);
            currentType = TAPTYPE.ASSESSMENT;
            GameObject refAssementObj = ResourceFactory.Load("prefabs/Assessment/AssessmentDialog") as GameObject;
            GameObject newAssementObj = NGUITools.AddChild(addPanel.gameObject, refAssementObj);
            newAssementObj.GetComponent<AssessmentDialog>().init(common.unitId, 0);
            newAssementObj.transform.localPosition = new Vector3(-70f, 0, 0);
        }
    }

    // 추천 장비 버튼
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void recommend()
    {
        // Shows the loading indicator that ServerConnect removes, then posts a recommend_equipment
        // request for common.unitId. HttpRequest is given this gameObject and the method name
        // ServerConnect for the reply.
        ServerData.ServerLoading();

        // Session fields sent with both requests from this dialog, followed by the unit id and the
        // command.
        Hashtable ht = new Hashtable();
        ht.Add("lang", ServerData.lang);
        ht.Add("svr", ServerData.svr);
        ht.Add("platform", ServerData.platform);
        ht.Add("uid", ServerData.uid);

        ht.Add("unitid", common.unitId);

        ht.Add("command", "recommend_equipment");

        string postData = JsonFx.Json.JsonWriter.Serialize(ht);
        HttpRequest request = new HttpRequest(HttpUrlFactory.UNIT, gameObject, postData, 1, 0, "ServerConnect");

        StartCoroutine(request.send());
    }

    /// <summary>
    /// Reply handler for both requests. The command field of the JSON reply selects the branch, and
    /// a command matching none of the three cases is ignored once the loading indicator is cleared.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        string result;

        Newtonsoft.Json.Linq.JToken obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
        result = obj.Value<string>("command");

        switch (result)
        {
            case "encyclopedia_one_unit_load":
                {
                    // Rebuilds the page from the returned unitInfo. init gets a null parent, so
                    // the dialog fades in and close later has no parent to restore.
                    EncyclopediaUnitModel getModel = new EncyclopediaUnitModel();
                    getModel.setModel(obj.Value<Newtonsoft.Json.Linq.JToken>("unitInfo"));
                    init(null, getModel);
                    break;
                }
            case "recommend_equipment":
                {
                    // Opens the recommendation dialog on ServerData.dialogPanel with the returned
                    // accDataList array and the current common.
                    GameObject recomEquip = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/unitRecommendEquipDialog") as GameObject, 50);
                    recomEquip.GetComponent<UnitRecommendEquipmentManager>().init(obj.Value<Newtonsoft.Json.Linq.JArray>("accDataList"), this.common);
                    break;
                }
            case "notice":
                ServerData.showToast(obj.Value<string>("msg"), false);
                break;
        }
    }

    /// <summary>
    /// Entry point when only a unit id is known: it requests that unit's data, and ServerConnect
    /// calls init with the reply, so the widgets stay unfilled until then.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void getInfo(string unitid)
    {
        ServerData.ServerLoading();

        Hashtable ht = new Hashtable();
        ht.Add("lang", ServerData.lang);
        ht.Add("svr", ServerData.svr);
        ht.Add("platform", ServerData.platform);
        ht.Add("uid", ServerData.uid);
        ht.Add("unitid", unitid);
        ht.Add("command", "encyclopedia_one_unit_load");
        string postData = JsonFx.Json.JsonWriter.Serialize(ht);
        HttpRequest request = new HttpRequest(HttpUrlFactory.UNIT, gameObject, postData, 1, 0, "ServerConnect");

        StartCoroutine(request.send());
    }

    /// <summary>
    /// Tells the parent given to init to show its panel again, then destroys this dialog.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void close()
    {
        if (parentObj != null)
        {
            parentObj.SendMessage("panelView", true, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(gameObject);
    }
}
