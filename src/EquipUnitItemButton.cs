/*
 * Shows one unit as a card button built from its JSON token. init builds a UnitCommonModel and
 * fetches its base stat row. It then sets the level, enchant, star, outline, background,
 * skill-type and portrait sprites, or hides the button when there is no token or unit id.
 * spriteReset picks the portrait and prefers a costume in use. A click passes the unit model to
 * the owning dialog set through init or init_base, and Awake must run first because init uses the
 * child references it caches.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class EquipUnitItemButton : MonoBehaviour {
	public Newtonsoft.Json.Linq.JToken token{get;set;}
    public UnitCommonModel common { get; set; }
    public UnitBaseStatModel stat { get; set; }

	UILabel levelLabel;
	UISprite starSprite;
	UISprite unitSprite;
    UISprite typeSprite;
    UISprite skillTypeSprite;
    UISprite masterSprite;
    UISprite dicipleSprite;
	UISprite unitCardSprite;
	UISprite outLineSprite;
	string defaultCardSpriteName;

	GameObject maxlevelObj;
	GameObject lockObj;

	bool checktraining;
	bool isMaster = false;

	string unitid;
    int level;
    InvenEquipDialogManager parent;
	UILabel upgradeLabel;



	void Awake () {
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		typeSprite = transform.FindChild("typeSprite").GetComponent<UISprite>();
        skillTypeSprite = transform.FindChild("skillTypeSprite").GetComponent<UISprite>();
        masterSprite = transform.FindChild("MasterSprite").GetComponent<UISprite>();
        dicipleSprite = transform.FindChild("DisciplesBG").GetComponent<UISprite>();
		unitCardSprite = transform.FindChild("UnitcardBG").GetComponent<UISprite>();
		// The card background's starting sprite is saved here so init can put it back when a unit
		// has no open accessory slot.
		defaultCardSpriteName = unitCardSprite.spriteName;
		outLineSprite = transform.FindChild("OutLine").GetComponent<UISprite>();
		upgradeLabel = transform.FindChild("UpgradeLabel").GetComponent<UILabel>();

		maxlevelObj = masterSprite.gameObject;
		checktraining = true;

		// The level text stays empty until init fills it for a valid unit.
		levelLabel.text = string.Empty;
	}

	/// <summary>
	/// Inits_base의 version 용 구현체입니다...
	/// </summary>
	/// <param name="result">Result.</param>
	public void init_base(JToken result,equipItemBaseDialog equipParent)
	{


		// equipParent is stored before init runs; init gets no manager here, and a null manager
		// never clears one kept from an earlier init, so clicked would still prefer that one.
		this.equipParent = equipParent;


		init (result);
	}

    equipItemBaseDialog equipParent;
    public void init(JToken result, InvenEquipDialogManager parent = null)
    {
        if (parent != null)
            this.parent = parent;

        token = result;
        common = new UnitCommonModel();
        common.setUnitInfo(token);

        if (common.unitId != null && common.unitId.Length > 0)
        {
            // The stat table key is the unit id with the grade appended, so id "A" at grade 5
            // gives "A5"; stat is used later in init and spriteReset, so that row must already be
            // loaded.
            string database_key = common.unitId + common.grade;
            stat = ((UnitBaseStatModel) ServerData.unitidGrade2UnitBaseStatModelHash[database_key]);
            AttackModelManager model = new AttackModelManager(database_key);
            common.calculateUnitStat(stat, model);//maxGrade계산
            UnitFactory.setRangeDefaultProperty(common);
        }

        if (result != null && common.unitId != null && common.unitId.Length > 0)
        {
            gameObject.SetActive(true);
            isMaster = token.Value<bool>("master");
            // The max level marker shows for master units, or when the level reaches the cap that
            // UNITMAXLEVEL_ARRAY holds for the unit's transcendance step.
            if (isMaster || common.level >= ServerData.UNITMAXLEVEL_ARRAY[common.transcendance])
            {
				maxlevelObj.SetActive(true);
            }
            else
            {
				maxlevelObj.SetActive(false);
            }

			typeSprite.spriteName = common.type;
			unitid = common.unitId;
			level = common.level;
			levelLabel.text = "Lv."+level.ToString();


			// Enchant level 0 shows no text, while level 3 shows "+3".
			if(common.weapon_enchantLevel==0)
				upgradeLabel.text = string.Empty;
			else
				upgradeLabel.text = "+" + common.weapon_enchantLevel;


			spriteReset();

            // The disciple background appears only when the base stat row has a non-empty
            // apo_buf1.
            if (!string.IsNullOrEmpty(stat.apo_buf1))
            {
                dicipleSprite.gameObject.SetActive(true);
            }
            else
            {
                dicipleSprite.gameObject.SetActive(false);
            }
			int statMaxGrade = stat.maxGrade;
			int commongrade = common.grade;
			outLineSprite.spriteName="unitcard"+commongrade;

			// Open accessory slots, 0 to 3, pick the card background "LimitBG1" to "LimitBG3";
			// with none open the background returns to its original sprite.
			int openAccCnt = 0;
			if(common.isAccOpen1)
			{
				openAccCnt=openAccCnt+1;
			}
			if(common.isAccOpen2)
			{
				openAccCnt=openAccCnt+1;
			}
			if(common.isAccOpen3)
			{
				openAccCnt=openAccCnt+1;
			}

			if(openAccCnt > 0)
			{
				unitCardSprite.spriteName ="LimitBG"+openAccCnt;
			}
			else
			{
				unitCardSprite.spriteName = defaultCardSpriteName;
			}

			// The max grade is raised to the current grade, so the star sprite never names a
			// maximum below the grade itself.
			if(statMaxGrade < commongrade)
				statMaxGrade = commongrade;


			// Without transcendance the name is max grade, "Star", grade: max 5 at grade 3 gives
			// "5Star3". With transcendance 2 it is "7Star2" whatever the grade.
			if( common.transcendance==0 )
				starSprite.spriteName = statMaxGrade + "Star" + commongrade;
			else
		        starSprite.spriteName = "7Star" + common.transcendance;
            //Single Hero, 타겟팅 여부 찾는 로직
            skillTypeSprite.gameObject.SetActive(true);
            // The checks run in order, so a unit with either toggle flag shows "toggle" even if it
            // is also an aim or charging unit.
            if (common.isToggleControlUnit || common.isSkillToggleControlUnit)
            {
                skillTypeSprite.spriteName = "toggle";
            }
            else if (common.isAimControlUnit)
            {
                skillTypeSprite.spriteName = "aim";
            }
            else if( common.isChargingUnit)
			{
				skillTypeSprite.spriteName = "charge";
			}
            else
            {
                // The icon is hidden for a hero without such a skill.
                skillTypeSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }




    [SkipRename]
    public void clicked()
    {
        //UI만 갱신
        if (parent != null)
        {
            // The manager from init wins over equipParent, and with neither set a click does
            // nothing.
            parent.setHeroPanel(common);
        }
        else if (equipParent != null)
		{
			CCLog.Log("input here??");
			equipParent.setHeroPanel(common);
		}
    }

    public void spriteReset()
    {
        if (common.unitId != null && common.unitId.Length > 0)
        {
            string database_key = common.unitId + common.grade;
            stat = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[database_key]);
            AttackModelManager model = new AttackModelManager(database_key);
            common.calculateUnitStat(stat, model);//maxGrade계산
            UnitFactory.setRangeDefaultProperty(common);
        }

        string setUnitid = common.unitId;
        string prefab_name = stat.prefabs;

        // With a costume in use, both the atlas and the sprite name come from its costume_id;
        // otherwise the atlas comes from the unit id and the sprite from the stat row's prefabs.
        playerCostume costume = ServerData.getUseCostume((int)common.serverId);

        if (costume != null)
        {
            prefab_name = costume.costume_id;
            setUnitid = costume.costume_id;
        }
        unitSprite.atlas = ServerData.changeStringToAtlas(setUnitid);
        unitSprite.spriteName = prefab_name;
    }
}
