/*
 * Shows one unit card in a zodiac unit list and reports taps back to ZodiacManager. init builds a
 * UnitCommonModel from the unit's JSON, looks up its base stats and fills the labels and sprites.
 * When the JSON or the unit id is missing, it hides the card. Four methods share isPress and
 * pressTime to handle input: press starts a timer, a release before ServerData.LONG_PRESS_DELAY
 * counts as a click that calls parent.selectUnit, a vertical drag cancels the press, and Update
 * opens a preview popup once the delay has passed. setSelect toggles the highlight sprite.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using System.Text;
using Beebyte.Obfuscator;
using EVNEREN;

public class ZodiacUnitItemButton : MonoBehaviour
{
	public ZodiacManager parent{get;set;}

	public UnitCommonModel common{get;set;}
	public UnitBaseStatModel stat{get;set;}
	public JToken token{get;set;}
	public bool isFront{get;set;}
	public int position{get;set;}

	Transform mytrans;
	UISprite unitSprite;
	UISprite starSprite;
	GameObject equipCheckObj;	//장비착용 표시
	UILabel levelLabel;
	UILabel f_nameLabel;
	UILabel f_upLabel;		//유닛강화레벨
	UILabel unitTitleLabel;		// 유닛 별명
	GameObject lockObj;
	GameObject newSpriteObj;
	UISprite typeSprite;
	UISprite skillTypeSprite;
	UISprite teduriSprite;
	UISprite unitCardBgSprite;
	GameObject selectSpriteObj;
	GameObject trainingSprite;
	GameObject maxLevelObj;
	GameObject selectedItem;

	string unitId;
	int level;
	int isNew;
	string myName;
	string type;
	bool isMaster;
	GameObject specialAddSpriteObj;

	StringBuilder sb;
	int upSelect;

	void Awake()
	{
		mytrans = transform;
		unitSprite = mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
		f_nameLabel = mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel> ();
		levelLabel = mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
		f_upLabel = mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
		unitTitleLabel = mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();
		lockObj = mytrans.FindChild("LockPanel").gameObject;
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		maxLevelObj = transform.FindChild("MaxLevelSprite").gameObject;
		specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;
		newSpriteObj = transform.FindChild("NewSprite").gameObject;
		typeSprite = transform.FindChild("UnitType").GetComponent<UISprite>();
		skillTypeSprite = transform.FindChild("SkillType").GetComponent<UISprite>();
		teduriSprite = transform.FindChild("teduriSprite").GetComponent<UISprite>();

		Transform addPanelTrans = mytrans.FindChild("addPanel");
		equipCheckObj = addPanelTrans.FindChild("EquipCheck").gameObject;
		equipCheckObj.SetActive(false);
		selectSpriteObj =  addPanelTrans.FindChild("SelectSprite").gameObject;
		selectSpriteObj.SetActive(false);
		trainingSprite = addPanelTrans.FindChild("trainingSprite").gameObject;
		selectedItem = transform.FindChild("addPanel/SaleSelectSprite").gameObject;
		unitCardBgSprite = transform.FindChild("UnitCardBG").GetComponent<UISprite>();
		selectedItem.SetActive(false);
		// Stores the starting local position as the baseline that OnDrag compares drag deltas
		// against.
		currentPosition = transform.localPosition;
	}

	/// <summary>
	/// The stat key is the unit id followed by the grade, e.g. id X with grade 5 gives X5, and it
	/// indexes ServerData.unitidGrade2UnitBaseStatModelHash.
	/// </summary>
	public void init( JToken result, ZodiacManager parent)
	{
		this.parent = parent;
		this.token = result;

		JToken data = result;
		common = new UnitCommonModel();
		common.setUnitInfo(data, false, 0);
		if (common.unitId!= null && common.unitId.Length > 0)
		{
			// 유닛 기본정보 셋팅
			string unitIdGrade = common.unitId + common.grade.ToString();
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];
			AttackModelManager attackManager = new AttackModelManager(unitIdGrade, null);
			common.calculateUnitStat(stat, attackManager, false);
			// 공격범위 셋팅.
			UnitFactory.setRangeDefaultProperty(common);
		}

		// The card is shown only when there is JSON and a non-empty unit id; otherwise it is
		// deactivated, but the selection checks at the end still run.
		if (result != null && common.unitId != null && common.unitId.Length > 0)
		{
			gameObject.SetActive(true);
			isNew = result.Value<int>("newcheck");

			isMaster = result.Value<bool>("master");
			// The max-level marker shows for master units, or when the level reaches the cap
			// stored in UNITMAXLEVEL_ARRAY at the index of the transcendance count.
			if(isMaster == true || common.level >= ServerData.UNITMAXLEVEL_ARRAY[common.transcendance])
				maxLevelObj.SetActive(true);
			else
				maxLevelObj.SetActive(false);
			newSpriteObj.SetActive(false);
			typeSprite.spriteName = common.type;
			unitId = common.unitId;
			myName = stat.unitName;
			level = common.level;
			lockObj.SetActive(common.isLock);
			// A non-null team always shows the select sprite; any team other than STAGE also shows
			// the training sprite.
			if(common.currentTeam != null)
			{
				if(common.currentTeam.CompareTo("STAGE") == 0)
				{
					selectSpriteObj.SetActive(true);
					trainingSprite.SetActive(false);
				}
				else
				{
					trainingSprite.SetActive(true);
					selectSpriteObj.SetActive(true);
				}
			}
			// Counts the open accessory slots to choose the card background, e.g. two open slots
			// give LimitBG2; with none open the sprite is left as it was.
			int isAccCount = 0;
			if(common.isAccOpen1)
				isAccCount ++;
			if(common.isAccOpen2)
				isAccCount ++;
			if(common.isAccOpen3)
				isAccCount ++;

			if(isAccCount >0)
				unitCardBgSprite.spriteName = "LimitBG" + isAccCount;

			levelLabel.text = "Lv." + level.ToString();
			f_nameLabel.text = ServerData.getUnitNameColor(common.grade) + myName;
			unitTitleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;
			if (common.weapon_enchantLevel == 0)
				f_upLabel.text = string.Empty;
			else
				f_upLabel.text = "+" + common.weapon_enchantLevel;

			// spriteReset repeats the stat lookup and then chooses the atlas and sprite, so a
			// costume change shows on the card.
			spriteReset();
			if(string.IsNullOrEmpty(stat.apo_buf1))
			{
				specialAddSpriteObj.gameObject.SetActive(false);
			}
			else
			{
				specialAddSpriteObj.gameObject.SetActive(true);
			}
			int maxStar = stat.maxGrade;
			int nowStar = common.grade;
			teduriSprite.spriteName = "unitcard" + nowStar;

			// The star sprite uses the larger of maxGrade and grade, followed by the current
			// grade, e.g. maxGrade 5 and grade 3 give 5Star3. A transcended unit uses 7Star plus
			// the count instead, e.g. 7Star2.
			if(maxStar < nowStar)
				maxStar = nowStar;
			starSprite.spriteName = common.transcendance == 0 ? maxStar + "Star" + nowStar : "7Star" + common.transcendance;
			// Toggle takes precedence over aim, and aim over charge; a unit with none of these
			// hides the skill type icon.
			if (common.isToggleControlUnit||common.isSkillToggleControlUnit)
			{
				skillTypeSprite.spriteName = "toggle";
			}
			else if (common.isAimControlUnit)
			{
				skillTypeSprite.spriteName = "aim";
			}
			else if (common.isChargingUnit)
			{
				skillTypeSprite.spriteName = "charge";
			}
			else
			{
				skillTypeSprite.gameObject.SetActive(false);
			}

			if (equipCheck() == true)
			{
				equipCheckObj.SetActive(true);
			}
		}
		else 
		{
			gameObject.SetActive(false);
		}

		// If the manager preselected this unit, the card clicks itself at once. Otherwise, if the
		// manager's rune equip panel belongs to this unit, that panel is re-initialised with the
		// new model and the unit becomes the manager's selection.
		if (parent.getFirstSelectServerId() == common.serverId)
		{
			clicked();
		}
		else if (parent.getRuneEquipPrefab() != null && parent.getRuneEquipPrefab().getCommonServerid() == common.serverId)
		{
			parent.getRuneEquipPrefab().init(parent,common);
			parent.selectUnitModel = common;
		}
	}

	/// <summary>
	/// By default the atlas comes from the unit id and the sprite from stat.prefabs; a costume in
	/// use for this server id replaces both with the costume id.
	/// </summary>
	public void spriteReset()
	{
		if (common.unitId != null && common.unitId.Length > 0)
		{
			// 유닛 기본정보 셋팅
			string unitIdGrade = common.unitId + common.grade.ToString();
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];
			AttackModelManager attackManager = new AttackModelManager(unitIdGrade, null);
			common.calculateUnitStat(stat, attackManager, false);
			// 공격범위 셋팅.
			UnitFactory.setRangeDefaultProperty(common);
		}
		string prefabName = common.unitId;
		string spriteName = stat.prefabs;
		
		playerCostume user_costume = ServerData.getUseCostume(common.serverId);
		if (user_costume != null)
		{
			spriteName = user_costume.costume_id;
			prefabName = user_costume.costume_id;
		}


		unitSprite.atlas = ServerData.changeStringToAtlas(prefabName);
		unitSprite.spriteName = spriteName;
	}

	private bool equipCheck()
	{
		return common.equipCheck();
	}

	bool isPress;
	float pressTime;

	[SkipRename]
	void press()
	{
		isPress = true;
		pressTime = 0;
	}

	[SkipRename]
	void release()
	{
		// Counts as a click only while isPress is still set, which a drag or an already opened
		// preview clears, and only before the long-press delay has passed.
		if(pressTime < ServerData.LONG_PRESS_DELAY && isPress)
		{
			clicked();
			resetPress();
		}
	}

	Vector3 scaleVec;
	Vector3 currentPosition;
	[SkipRename]
	void OnDrag(Vector2 delta)
	{
		// Cancels the press when delta.y is 5 or more away from the stored y, e.g. with y 0 a
		// delta of 3 keeps the press and 6 cancels it; the baseline is then refreshed.
		if(delta.y-5 >= currentPosition.y || delta.y+5 <= currentPosition.y)
		{
			resetPress();
			currentPosition = transform.localPosition;
		}
	}

	void Update()
	{
		// The timer advances only once the tutorial is complete, so long presses open no preview
		// during the tutorial.
		if(isPress && TutorialManager.tutorialmanager.getTutorialComplete())
		{
			pressTime += Time.deltaTime;
			if(pressTime >= ServerData.LONG_PRESS_DELAY)
			{
				// isPress is cleared first, so the popup opens once per press and the following
				// release is not treated as a click.
				isPress = false;

				GameObject popupObj = GameObject.Find("PopUp");
				if(popupObj)
				{
					Transform t = popupObj.transform.Find("unitPreviewPopup(Clone)");
					// A preview is added under PopUp only if none is already open there.
					if(!t)
						NGUITools.AddChild(popupObj, ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup") as GameObject).GetComponent<UnitPreviewManager>().init(common, true);
				}
			}
		}
	}

	[SkipRename]
	void resetPress()
	{
		isPress = false;
		pressTime = 0;
	}

	[SkipRename]
	void clicked()
	{
		parent.selectUnit(common);
	}
	public void setSelect(bool select)
	{
		if (select == true)
		{
			selectedItem.SetActive(true);
		}
		else
		{
			selectedItem.SetActive(false);
		}
	}
}
