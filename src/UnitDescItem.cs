/*
 * Builds a popup card for one unit: a level-and-name label, a star sprite, a looping unit model
 * under an animation panel, an optional transcendance aura, and one active plus up to three
 * passive skill buttons. Awake caches every widget by child path, so it must run before init,
 * PvPInit or initStatModel, each of which fills the fields that the click handlers later read.
 * init and PvPInit parse a unit from a JSON token and differ mainly in which skill levels they
 * show; initStatModel builds the card from a stat model passed in. Start shrinks the card and
 * hands it to a scale-up animation, and close destroys it.
 */
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitDescItem : MonoBehaviour
{
	/// <summary>
	/// Parent for the spawned unit model and the transcendance aura, found in Awake as the child
	/// "AnimPanel".
	/// </summary>
	Transform animPanel;
	UILabel nameLabel;
	UISprite starSprite;
	int level;
	/// <summary>
	/// Set from stat.combat_script in init and PvPInit; the passive click handlers declare a local
	/// desc of their own, so they never read this field.
	/// </summary>
	string desc;
    GameObject activeObj;
    GameObject skillObj1;
    GameObject skillObj2;
    GameObject skillObj3;

    UISprite activeSprite;
    UISprite skillSprite1;
    UISprite skillSprite2;
    UISprite skillSprite3;

    UISprite activeLinkSprite;
    UISprite skillLinkSprite1;
    UISprite skillLinkSprite2;
    UISprite skillLinkSprite3;

    UILabel activeLabel;
    UILabel skillLabel1;
    UILabel skillLabel2;
    UILabel skillLabel3;

    UILabel activeLevelLabel;
    UILabel skillLevelLabel1;
    UILabel skillLevelLabel2;
    UILabel skillLevelLabel3;

    /// <summary>
    /// Looked up with the key unitId + "_" + maxGrade. When it is null the active icon is hidden
    /// and all passive-slot setup is skipped.
    /// </summary>
    PassiveBufModel passiveModel;
    Transform skillButtonTrans;
	
	BetterList<int> skillBeforeList;
	BetterList<int> skillAfterList;
	
	/// <summary>
	/// Held so that a later init or PvPInit can destroy the previous aura before adding a new one.
	/// </summary>
	GameObject transcendanceAuraObj;
	
    /// <summary>
    /// Replaced with a new model on every init call; the click handlers pass it to the popups.
    /// </summary>
    public UnitCommonModel common { get; set; }
    public UnitBaseStatModel stat { get; set; }
    public AttackModelManager atkManager { get; set; }
    public int position { get; set; }
    /// <summary>
    /// Copied from the normal attack model's attackRange once the stat lookup succeeds.
    /// </summary>
    public float range { get; set; }

    int skillResultNum;
	
	/// <summary>
	/// Set only by init. When true, the active popup gets true as its last init argument and the
	/// passive popups show fixed localized text.
	/// </summary>
	bool buttonBlock = false;
	
    /// <summary>
    /// Fills the card from a unit JSON token and an optional costume. Skill levels shown are the
    /// maxima from the current grade's stat. BlockButton is stored for the click handlers.
    /// </summary>
    public void init(Newtonsoft.Json.Linq.JToken result, playerCostume costume, bool BlockButton = false)
    {
        common = new UnitCommonModel();
		buttonBlock = BlockButton;
		
		common.setUnitInfo(result, false);
        CCLog.Log("result is : " + result.ToString());

        // Both stat and attack models need a unit id. The stat key is unitId and grade joined with
        // no separator, so unit "u10" at grade 3 gives "u103".
        if (common.unitId != null && common.unitId.Length > 0)
        {
            string unitIdGrade = common.unitId + common.grade;
            stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];
            atkManager = new AttackModelManager(unitIdGrade,null);
            common.calculateUnitStat(stat, atkManager);
            range = atkManager.normalAttackModel.attackRange;

            desc = stat.combat_script;
        }
        // Built even when unitId is empty; the passive key uses an underscore, so "u10" with
        // maxGrade 5 gives "u10_5".
        string unitIdMaxGrade = common.unitId + "_" + common.maxGrade;
        string unitIdGradeStr = common.unitId + "_" + common.grade;

        passiveModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitIdMaxGrade];

        // All display work needs a token and a unit id; otherwise only setLayer runs and the
        // widgets keep whatever they showed before.
        if (result != null && common.unitId != null && common.unitId.Length > 0)
		{
            gameObject.SetActive(true);
            level = common.level;
		    // Gives "Lv.12 " followed by the grade color prefix from ServerData and the unit name.
		    nameLabel.text = "Lv." + level + " " + ServerData.getUnitGradeColor(common.grade) + stat.unitName;

            int maxGrade = common.maxGrade;
            // A viewgrade of 0 falls back to the unit's grade, and the result is capped at
            // maxGrade: viewgrade 0, grade 4, maxGrade 3 gives 3.
            int viewGrade = result.Value<int>("viewgrade");

            if (viewGrade == 0)
            {
                viewGrade = common.grade;
            }

            if (maxGrade < viewGrade)
            {
                viewGrade = maxGrade;
            }
            
            // Without transcendance the name is maxGrade + "Star" + grade, so maxGrade 5 and grade
            // 3 give "5Star3"; with transcendance 2 it is "7Star2".
            starSprite.spriteName = (common.transcendance == 0)? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;

            string prefabPath = null;
            // A costume wins only if its costume_id is non-empty; that id is then used as the
            // prefab name in the same UNIT folder.
            if (costume != null && !string.IsNullOrEmpty(costume.modelData.costume_id)) {
                prefabPath = costume.modelData.costume_id;
            }
            else {
                prefabPath = stat.prefabs;
            }

            // ResourceFactory.Load result is cast with as, so a missing prefab reaches AddChild as
            // null.
            GameObject unitObj = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + prefabPath) as GameObject);

            // Fixed offset and 1.1 scale inside the animation panel, shared by all three init
            // methods.
            unitObj.transform.localPosition = new Vector3(-3.0f, 25f, -12f);
            unitObj.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            // Layer 11 is applied first, the renderer sorting order is set, then layer 12 is
            // applied; the model ends on layer 12.
            ServerData.SetLayerRecursively(unitObj, 11);

            // Removes the UnitManager component from this copy of the battle prefab; Unity carries
            // out Destroy at the end of the frame.
            Destroy(unitObj.GetComponent<UnitManager>());
            // Requires the child path animMon/anim with a SkeletonAnimation; plays "stand" looping
            // on track 0.
            unitObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            // Only the first Renderer found among the children gets sortingOrder 11.
            unitObj.GetComponentInChildren<Renderer>().sortingOrder = 11;
            ServerData.SetLayerRecursively(unitObj, 12);

            //set transcendanceAura
            if(transcendanceAuraObj != null)
            {
                // Clearing the old aura keeps repeated init calls from stacking auras in the
                // panel.
                Destroy(transcendanceAuraObj);
            }

            if(common.transcendance > 0)
            {
                // UnitFactory maps the transcendance level to an aura prefab path.
                string prefabPath2 = UnitFactory.getTranscendanceAuraPath(common.transcendance);
                
                transcendanceAuraObj = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load(prefabPath2) as GameObject);

                SkeletonAnimation anim = transcendanceAuraObj.transform.GetComponentInChildren<SkeletonAnimation>();
                // Aura uses the same sortingOrder 11 and final layer 12 as the unit model.
                transcendanceAuraObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 11;
                ServerData.SetLayerRecursively(transcendanceAuraObj, 12);

                // Levels 1 to 5 each play the looping animation named by that digit; a level above
                // 5 still gets an aura but no SetAnimation call.
                if(common.transcendance == 1)
                {
                    anim.state.SetAnimation(0, "1", true);
                }
                if(common.transcendance == 2)
                {
                    anim.state.SetAnimation(0, "2", true);
                }
                if(common.transcendance == 3)
                {
                    anim.state.SetAnimation(0, "3", true);
                }
                if(common.transcendance == 4)
                {
                    anim.state.SetAnimation(0, "4", true);
                }
                if(common.transcendance == 5)
                {
                       anim.state.SetAnimation(0, "5", true);
                }
            }

            // The active icon needs both a first skill attack model and a passive model; if either
            // is missing the whole active button is hidden.
            if (atkManager.skillAttackModel1 != null && passiveModel != null)
            {
                activeSprite.spriteName = passiveModel.skillIcon1;
            }
            else
            {
                activeObj.SetActive(false);
            }

            if (passiveModel != null)
            {
                // Slot visibility comes from the max-grade stat (key without separator), so slots
                // that unlock at higher grades are still shown: unlockPassiveNum 2 shows buttons 1
                // and 2 and hides 3.
                UnitBaseStatModel maxStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade];
                int passiveList = maxStat.unlockPassiveNum;

                skillObj1.SetActive(passiveList > 0);
                skillObj2.SetActive(passiveList > 1);
                skillObj3.SetActive(passiveList > 2);

                skillSprite1.spriteName = passiveModel.passiveIcon1;
                skillSprite2.spriteName = passiveModel.passiveIcon2;
                skillSprite3.spriteName = passiveModel.passiveIcon3;

                // The active button's link sprite is hidden whenever a passive model exists.
                activeLinkSprite.gameObject.SetActive(false);
                skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
                skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
                skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;

                // init shows the current grade stat's maximum levels, not the unit's own skill
                // levels; PvPInit does the opposite.
                common.skillLevel = stat.activeMaxSkillLevel;
                common.passiveLevel1 = stat.passiveMaxSkillLevel1;
                common.passiveLevel2 = stat.passiveMaxSkillLevel2;
                common.passiveLevel3 = stat.passiveMaxSkillLevel3;

                activeLevelLabel.text = "Lv." + common.skillLevel;
                skillLevelLabel1.text = "Lv." + common.passiveLevel1;
                skillLevelLabel2.text = "Lv." + common.passiveLevel2;
                skillLevelLabel3.text = "Lv." + common.passiveLevel3;
            }

            // Graying uses the current grade's unlockPassiveNum, unlike visibility above. With a
            // max-grade count of 3 and a current count of 1, all three slots show but slots 2 and
            // 3 are gray and their Teduri child is hidden.
            if (stat.unlockPassiveNum < 1)
            {
                skillSprite1.color = Color.gray;
                skillLinkSprite1.color = Color.gray;
                skillLabel1.color = Color.gray;
                skillLevelLabel1.color = Color.gray;
                skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
            }
            if (stat.unlockPassiveNum < 2)
            {
                skillSprite2.color = Color.gray;
                skillLinkSprite2.color = Color.gray;
                skillLabel2.color = Color.gray;
                skillLevelLabel2.color = Color.gray;
                skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
            }
            if (stat.unlockPassiveNum < 3)
            {
                skillSprite3.color = Color.gray;
                skillLinkSprite3.color = Color.gray;
                skillLabel3.color = Color.gray;
                skillLevelLabel3.color = Color.gray;
                skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
            }
		}
        // Runs on every path, including when nothing above was displayed.
        setLayer();
    }

    /// <summary>
    /// Same steps as init, with two differences: buttonBlock keeps its previous value, and skill
    /// levels come from the unit data instead of the stat maxima.
    /// </summary>
    public void PvPInit(Newtonsoft.Json.Linq.JToken result, playerCostume costume = null)
    {
        common = new UnitCommonModel();

        common.setUnitInfo(result, false);

        if (common.unitId != null && common.unitId.Length > 0)
        {
            string unitIdGrade = common.unitId + common.grade;
            stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];
            atkManager = new AttackModelManager(unitIdGrade, null);
            common.calculateUnitStat(stat, atkManager);
            range = atkManager.normalAttackModel.attackRange;

            desc = stat.combat_script;
        }
        string unitIdMaxGrade = common.unitId + "_" + common.maxGrade;
        string unitIdGradeStr = common.unitId + "_" + common.grade;

        passiveModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitIdMaxGrade];

        // Without a token or unit id only setLayer runs, as in init.
        if (result != null && common.unitId != null && common.unitId.Length > 0)
        {
            gameObject.SetActive(true);
            level = common.level;
            nameLabel.text = "Lv." + level + " " + ServerData.getUnitGradeColor(common.grade) + stat.unitName;

            int maxGrade = common.maxGrade;
            int viewGrade = result.Value<int>("viewgrade");

            if (viewGrade == 0)
            {
                viewGrade = common.grade;
            }

            if (maxGrade < viewGrade)
            {
                viewGrade = maxGrade;
            }

            // Same star naming as init: "5Star3" without transcendance, "7Star" plus the level
            // with it.
            starSprite.spriteName = (common.transcendance == 0)? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;

            string prefabPath = null;
            if (costume != null && !string.IsNullOrEmpty(costume.modelData.costume_id)) {
                prefabPath = costume.modelData.costume_id;
            }
            else {
                prefabPath = stat.prefabs;
            }

            GameObject unitObj = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + prefabPath) as GameObject);

            unitObj.transform.localPosition = new Vector3(-3.0f, 25f, -12f);
            unitObj.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            ServerData.SetLayerRecursively(unitObj, 11);

            Destroy(unitObj.GetComponent<UnitManager>());
            unitObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            unitObj.GetComponentInChildren<Renderer>().sortingOrder = 11;
            ServerData.SetLayerRecursively(unitObj, 12);

            // set transcendanceAura
            if (transcendanceAuraObj != null)
            {
                // Destroys the previous aura so repeated PvPInit calls do not stack auras.
                Destroy(transcendanceAuraObj);
            }

            if (common.transcendance > 0)
            {
                string prefabPath2 = UnitFactory.getTranscendanceAuraPath(common.transcendance);

                transcendanceAuraObj = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load(prefabPath2) as GameObject);

                SkeletonAnimation anim = transcendanceAuraObj.transform.GetComponentInChildren<SkeletonAnimation>();
                transcendanceAuraObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 11;
                ServerData.SetLayerRecursively(transcendanceAuraObj, 12);

                // Only levels 1 to 5 get a looping animation named by the digit.
                if (common.transcendance == 1)
                {
                    anim.state.SetAnimation(0, "1", true);
                }
                if (common.transcendance == 2)
                {
                    anim.state.SetAnimation(0, "2", true);
                }
                if (common.transcendance == 3)
                {
                    anim.state.SetAnimation(0, "3", true);
                }
                if (common.transcendance == 4)
                {
                    anim.state.SetAnimation(0, "4", true);
                }
                if (common.transcendance == 5)
                {
                    anim.state.SetAnimation(0, "5", true);
                }
            }

            if (atkManager.skillAttackModel1 != null && passiveModel != null)
            {
                activeSprite.spriteName = passiveModel.skillIcon1;
            }
            else
            {
                activeObj.SetActive(false);
            }

            if (passiveModel != null)
            {
                // As in init, slots shown follow the max-grade stat, while graying below follows
                // the current grade.
                UnitBaseStatModel maxStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade];
                int passiveList = maxStat.unlockPassiveNum;

                skillObj1.SetActive(passiveList > 0);
                skillObj2.SetActive(passiveList > 1);
                skillObj3.SetActive(passiveList > 2);

                skillSprite1.spriteName = passiveModel.passiveIcon1;
                skillSprite2.spriteName = passiveModel.passiveIcon2;
                skillSprite3.spriteName = passiveModel.passiveIcon3;

                activeLinkSprite.gameObject.SetActive(false);
                skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
                skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
                skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;

                // Each level read from the unit data is raised to at least 1, so a missing or zero
                // level shows as "Lv.1".
                if (common.skillLevel < 1)
                {
                    common.skillLevel = 1;
                }
                if (common.passiveLevel1 < 1)
                {
                    common.passiveLevel1 = 1;
                }
                if (common.passiveLevel2 < 1)
                {
                    common.passiveLevel2 = 1;
                }
                if (common.passiveLevel3 < 1)
                {
                    common.passiveLevel3 = 1;
                }

                activeLevelLabel.text = "Lv." + common.skillLevel;
                skillLevelLabel1.text = "Lv." + common.passiveLevel1;
                skillLevelLabel2.text = "Lv." + common.passiveLevel2;
                skillLevelLabel3.text = "Lv." + common.passiveLevel3;
            }

            if (stat.unlockPassiveNum < 1)
            {
                skillSprite1.color = Color.gray;
                skillLinkSprite1.color = Color.gray;
                skillLabel1.color = Color.gray;
                skillLevelLabel1.color = Color.gray;
                skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
            }
            if (stat.unlockPassiveNum < 2)
            {
                skillSprite2.color = Color.gray;
                skillLinkSprite2.color = Color.gray;
                skillLabel2.color = Color.gray;
                skillLevelLabel2.color = Color.gray;
                skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
            }
            if (stat.unlockPassiveNum < 3)
            {
                skillSprite3.color = Color.gray;
                skillLinkSprite3.color = Color.gray;
                skillLabel3.color = Color.gray;
                skillLevelLabel3.color = Color.gray;
                skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
            }
        }
        setLayer();
    }

    /// <summary>
    /// Builds the card from a stat model and plain id and grade strings, with no costume,
    /// transcendance or level prefix. A null stat skips everything except setLayer.
    /// </summary>
    public void initStatModel(UnitBaseStatModel stat, string unitid, string grade)
    {
        if (stat != null)
        {
            common = new UnitCommonModel();

            // setEnemyInfo fills common from the id and grade; the max-grade lookup below reads
            // common.unitId and common.maxGrade from it.
            common.setEnemyInfo(unitid, grade, 1);
            string unitIdGrade = unitid + grade;
            atkManager = new AttackModelManager(unitIdGrade, null);
            // The passive key takes maxGrade from the passed stat, while the stat-table key below
            // is built from common.
            string unitIdMaxGrade = unitid + "_" + stat.maxGrade;
            string unitIdGradeStr = unitid + "_" + grade;

            passiveModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[unitIdMaxGrade];

            gameObject.SetActive(true);

            // Name only, with no "Lv." prefix or grade color.
            nameLabel.text = stat.unitName;
            // No transcendance branch here, so the star name is always maxGrade + "Star" + grade.
            starSprite.spriteName = stat.maxGrade + "Star" + grade;

            // The prefab always comes from stat.prefabs, since this path takes no costume.
            GameObject unitObj = NGUITools.AddChild(animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject);

            unitObj.transform.localPosition = new Vector3(-3.0f, 25f, -12f);
            unitObj.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            ServerData.SetLayerRecursively(unitObj, 11);

            Destroy(unitObj.GetComponent<UnitManager>());
            unitObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            unitObj.GetComponentInChildren<Renderer>().sortingOrder = 11;
            ServerData.SetLayerRecursively(unitObj, 12);

            // Same rule as init: the active icon needs skill model 1 and a passive model.
            if (atkManager.skillAttackModel1 != null && passiveModel != null)
            {
                activeSprite.spriteName = passiveModel.skillIcon1;
            }
            else
            {
                activeObj.SetActive(false);
            }

            if (passiveModel != null)
            {
                UnitBaseStatModel maxStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade];
                int passiveList = maxStat.unlockPassiveNum;

                skillObj1.SetActive(passiveList > 0);
                skillObj2.SetActive(passiveList > 1);
                skillObj3.SetActive(passiveList > 2);

                skillSprite1.spriteName = passiveModel.passiveIcon1;
                skillSprite2.spriteName = passiveModel.passiveIcon2;
                skillSprite3.spriteName = passiveModel.passiveIcon3;

                activeLinkSprite.gameObject.SetActive(false);
                skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
                skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
                skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;

                // Levels shown are the maxima from the passed stat.
                common.skillLevel = stat.activeMaxSkillLevel;
                common.passiveLevel1 = stat.passiveMaxSkillLevel1;
                common.passiveLevel2 = stat.passiveMaxSkillLevel2;
                common.passiveLevel3 = stat.passiveMaxSkillLevel3;

                activeLevelLabel.text = "Lv." + common.skillLevel;
                skillLevelLabel1.text = "Lv." + common.passiveLevel1;
                skillLevelLabel2.text = "Lv." + common.passiveLevel2;
                skillLevelLabel3.text = "Lv." + common.passiveLevel3;
            }

            // Same graying rule as the other init paths, using the passed stat's unlockPassiveNum.
            if (stat.unlockPassiveNum < 1)
            {
                skillSprite1.color = Color.gray;
                skillLinkSprite1.color = Color.gray;
                skillLabel1.color = Color.gray;
                skillLevelLabel1.color = Color.gray;
                skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
            }
            if (stat.unlockPassiveNum < 2)
            {
                skillSprite2.color = Color.gray;
                skillLinkSprite2.color = Color.gray;
                skillLabel2.color = Color.gray;
                skillLevelLabel2.color = Color.gray;
                skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
            }
            if (stat.unlockPassiveNum < 3)
            {
                skillSprite3.color = Color.gray;
                skillLinkSprite3.color = Color.gray;
                skillLabel3.color = Color.gray;
                skillLevelLabel3.color = Color.gray;
                skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
            }
        }
        setLayer();
    }

    /// <summary>
    /// Passes the card's own layer to ServerData.SetLayerRecursively for the whole card; each init
    /// calls it last, after the model and aura layer calls.
    /// </summary>
    private void setLayer()
    {
        ServerData.SetLayerRecursively(gameObject, gameObject.layer);
    }

    /// <summary>
    /// Adds a skill popup under the active button for skill model 1, at skill index 1, with
    /// buttonBlock as the last argument. Each click adds a new popup; none is removed here.
    /// </summary>
    void activeClicked()
    {
		GameObject skillPopupButton = ResourceFactory.Load("prefabs/UnitDialog/SkillPopupButton") as GameObject;

		GameObject obj = NGUITools.AddChild(activeObj, skillPopupButton);
		
		// The two branches differ only in the last argument, which always equals buttonBlock.
		if(buttonBlock == true)
		{
			obj.GetComponent<SkillPopupScript>().init(atkManager.skillAttackModel1,passiveModel,common,1, false, SkillPopupScript.TYPE.COMMON, true);
		}
		else
		{
			obj.GetComponent<SkillPopupScript>().init(atkManager.skillAttackModel1,passiveModel,common,1, false, SkillPopupScript.TYPE.COMMON, false);
		}
		
		// Depth 42 and sortingOrder 13 place the popup above the sortingOrder 11 used by the model
		// and aura.
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;
	}

	void passive1Clicked()
	{
        // ServerData builds the text for passive slot 1 from the passive model, stat and common
        // that the last init stored.
        string desc = ServerData.makePassiveDesc(passiveModel, stat, common, 1);
		if(buttonBlock == true)
		{
			// When buttons are blocked, the built text is replaced by two localized strings
			// separated by a blank line.
			desc = Lang.getString("CL02997") + "\n\n" + Lang.getString("CL03030");
		}
		
		GameObject passivePopupButton = ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject;

		// The popup is parented to the slot's button, so it is destroyed along with the card.
		GameObject obj = NGUITools.AddChild(skillObj1, passivePopupButton);
		
		obj.GetComponent<PassivePopupButton>().init(desc,PassivePopupButton.TYPE.COMMON,1);
		
		// Same depth and sorting order as the active popup, above the model.
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;

	}

	void passive2Clicked()
	{
        // Same steps as passive1Clicked for slot 2, using makePassiveDesc with index 2.
        string desc = ServerData.makePassiveDesc(passiveModel, stat, common, 2);
		if(buttonBlock == true)
		{
			// Blocked buttons swap in the same two localized strings as slot 1.
			desc = Lang.getString("CL02997") + "\n\n" + Lang.getString("CL03030");
		}
		
		GameObject passivePopupButton = ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject;

		// Parented to the second passive button.
		GameObject obj = NGUITools.AddChild(skillObj2, passivePopupButton);
		
		obj.GetComponent<PassivePopupButton>().init(desc,PassivePopupButton.TYPE.COMMON,1);
		
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;

	}

	void passive3Clicked()
	{
        // Same steps for slot 3, using makePassiveDesc with index 3.
        string desc = ServerData.makePassiveDesc(passiveModel, stat, common, 3);
		
		if(buttonBlock == true)
		{
			desc = Lang.getString("CL02997") + "\n\n" + Lang.getString("CL03030");
		}
		
		GameObject passivePopupButton = ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject;

		// Parented to the third passive button; the popup's own init passes 1 as its last
		// argument, as the other two slots do.
		GameObject obj = NGUITools.AddChild(skillObj3, passivePopupButton);

        obj.GetComponent<PassivePopupButton>().init(desc, PassivePopupButton.TYPE.COMMON, 1);

		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;
	}
	
	void close()
	{
		// Destroying the card also removes the unit model, the aura and any popups parented under
		// it.
		Destroy(this.gameObject);
	}

	void Start()
	{
        // Starts at 0.1 scale on x and y so that DialogPopUpAnimation can grow the card; Unity
        // runs Start after Awake, before the first Update.
        transform.localScale = new Vector3(0.1f, 0.1f, 1f);

        DialogPopUpAnimation.scaleUpDialog(this.gameObject);
	}

    void Awake()
    {
        // Every lookup uses an exact child name, so renaming a child in the prefab makes these
        // lines throw a NullReferenceException.
        animPanel = transform.FindChild("AnimPanel");
        starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
        nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();

        skillButtonTrans = transform.FindChild("skillPanel");
        
        // All four buttons sit under "skillPanel", and the graying code in the init methods looks
        // the passive buttons up again by the same names.
        activeObj = skillButtonTrans.FindChild("activeSkillButton").gameObject;
        skillObj1 = skillButtonTrans.FindChild("skillButton1").gameObject;
        skillObj2 = skillButtonTrans.FindChild("skillButton2").gameObject;
        skillObj3 = skillButtonTrans.FindChild("skillButton3").gameObject;

        activeSprite = activeObj.transform.FindChild("skillIcon").GetComponent<UISprite>();
        skillSprite1 = skillObj1.transform.FindChild("skillIcon").GetComponent<UISprite>();
        // Slots 2 and 3 keep their icon on a child named "Sprite", while the active button and
        // slot 1 use "skillIcon".
        skillSprite2 = skillObj2.transform.FindChild("Sprite").GetComponent<UISprite>();
        skillSprite3 = skillObj3.transform.FindChild("Sprite").GetComponent<UISprite>();

        activeLinkSprite = activeObj.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
        skillLinkSprite1 = skillObj1.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
        skillLinkSprite2 = skillObj2.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
        skillLinkSprite3 = skillObj3.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();

        // Skill name labels live in a separate "labelPanel", not inside the buttons.
        activeLabel = skillButtonTrans.FindChild("labelPanel").FindChild("activeSkillLabel").GetComponent<UILabel>();
        skillLabel1 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel1").GetComponent<UILabel>();
        skillLabel2 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel2").GetComponent<UILabel>();
        skillLabel3 = skillButtonTrans.FindChild("labelPanel").FindChild("skillLabel3").GetComponent<UILabel>();

        // Level labels sit inside each button and are named with the slot number.
        activeLevelLabel = skillButtonTrans.FindChild("activeSkillButton").FindChild("activeSkillLevel").GetComponent<UILabel>();
        skillLevelLabel1 = skillButtonTrans.FindChild("skillButton1").FindChild("skillLevel1").GetComponent<UILabel>();
        skillLevelLabel2 = skillButtonTrans.FindChild("skillButton2").FindChild("skillLevel2").GetComponent<UILabel>();
        skillLevelLabel3 = skillButtonTrans.FindChild("skillButton3").FindChild("skillLevel3").GetComponent<UILabel>();
    }
}
