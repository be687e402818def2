/*
 * Drives one hero card in an inventory grid. init reads a unit's JSON record into a
 * UnitCommonModel, looks up its base stats by unit id plus grade, and sets the card's sprites,
 * labels and markers from them. Awake must run first, since it caches the child widgets that init
 * and the other methods use. A click either toggles the card in or out of a sell selection,
 * updating the parent dialog's sell dictionaries and gold total, or opens a UnitDialog after a
 * short delay. autoClicked opens the same dialog at once with a sliding entrance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class InvenUnitItemButton : MonoBehaviour
{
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
	/// <summary>
	/// Read from the record's newcheck value; checkShowNewMark shows the new marker only when it is
	/// 0.
	/// </summary>
	private int isNew;
	private string myName;
	private string type;
	private bool isMaster;
	private GameObject specialAddSpriteObj;
	private StringBuilder sb = new StringBuilder();

	public InvenHeroDialog invenParent{ get; set; }

	public UnitCommonModel common{ get; set; }

	public UnitBaseStatModel stat{ get; set; }

	public JToken token{ get; set; }

	public bool isFront{ get; set; }

	public int position{ get; set; }

	public int flag{ get; set; }

	private int upSelect = 0;
	private Vector3 scaleVec = Vector3.zero;
	/// <summary>
	/// Set by init; when true, clicks toggle sale selection instead of opening the unit dialog.
	/// </summary>
	private bool isSellHeroTag = false;
	/// <summary>
	/// Whether this card is in the sell selection; SetItemCheck flips it, and SetItemChecked sets
	/// it without touching the marker or the parent's dictionaries.
	/// </summary>
	private bool isItemChecked = false;

	/// <summary>
	/// init turns the training marker on for TRAINING units and off for stage units.
	/// </summary>
	public bool getIsTraining()
	{
		return trainingSprite.activeSelf;
	}

	// Use this for initialization
	private void Awake()
	{
		// Children are found by fixed path names, so a renamed child in the card prefab makes the
		// lookup return null and the chained GetComponent or gameObject access throw.
		this.mytrans = base.transform;

		// 유닛 안에 뭐가 들어있어야 하지?
		// 1. 등급에 따른 스프라이트(rarity)
		// 2. 레어도와 진화단계에 대한 별
		// 3. 레벨(다이얼로그에서도 사용됨)
		// 4. 천직
		// 5. 업그레이드 여부
		this.unitSprite = this.mytrans.FindChild("UnitSprite").GetComponent<UISprite>();

		this.f_nameLabel = this.mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		this.levelLabel = this.mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
		this.f_upLabel = this.mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
		this.unitTitleLabel = this.mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();

		this.lockObj = this.mytrans.FindChild("LockPanel").gameObject;

		this.starSprite = base.transform.FindChild("StarSprite").GetComponent<UISprite>();

		this.maxLevelObj = base.transform.FindChild("MaxLevelSprite").gameObject;

		this.specialAddSpriteObj = base.transform.FindChild("DisciplesBG").gameObject;

		this.newSpriteObj = base.transform.FindChild("NewSprite").gameObject;

		this.typeSprite = base.transform.FindChild("UnitType").GetComponent<UISprite>();
		this.skillTypeSprite = base.transform.FindChild("SkillType").GetComponent<UISprite>();

		this.teduriSprite = base.transform.FindChild("teduriSprite").GetComponent<UISprite>();

		Transform addPanelTransform = this.mytrans.FindChild("addPanel");
		this.equipCheckObj = addPanelTransform.FindChild("EquipCheck").gameObject;

		// The equip, selection and sale markers start hidden; init and clicks turn them on.
		this.equipCheckObj.SetActive(false);

		this.selectSpriteObj = addPanelTransform.FindChild("SelectSprite").gameObject;
		this.selectSpriteObj.SetActive(false);

		this.trainingSprite = addPanelTransform.FindChild("trainingSprite").gameObject;

		this.selectedItem = base.transform.FindChild("addPanel/SaleSelectSprite").gameObject;
		this.unitCardBgSprite = base.transform.FindChild("UnitCardBG").GetComponent<UISprite>();
		this.selectedItem.SetActive(false);
	}

	public void init(JToken result, InvenHeroDialog parent, bool isSellHero = false)
	{
		this.invenParent = parent;
		this.token = result;

		JToken data = result;

		this.common = new UnitCommonModel();
		this.common.setUnitInfo(data);
		this.isSellHeroTag = isSellHero;

		if (this.common.unitId != null && this.common.unitId.Length > 0)
		{
			// The stat table key is the unit id with the grade appended, so an id X at grade 3
			// looks up X3.
			string stateUnitId = this.common.unitId + this.common.grade;
			this.stat = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[stateUnitId];
			AttackModelManager attackModelManagerUnit = new AttackModelManager(stateUnitId);
			this.common.calculateUnitStat(this.stat, attackModelManagerUnit);

			UnitFactory.setRangeDefaultProperty(this.common);
		}

		// A record without a unit id hides the card instead of filling it.
		if (result != null && this.common.unitId != null && this.common.unitId.Length > 0)
		{
			base.gameObject.SetActive(true);
			this.isNew = result.Value<int>("newcheck");
			this.isMaster = result.Value<bool>("master");

			// The max-level marker shows for master units, or when the level reaches the cap that
			// UNITMAXLEVEL_ARRAY holds for the unit's transcendence level.
			if (this.isMaster || common.level >= ServerData.UNITMAXLEVEL_ARRAY[common.transcendance])
			{
				this.maxLevelObj.SetActive(true);
			}
			else
			{
				this.maxLevelObj.SetActive(false);
			}

			// The new marker stays hidden here; checkShowNewMark decides it later from isNew.
			this.newSpriteObj.SetActive(false);
			this.typeSprite.spriteName = this.common.type;

			this.unitId = this.common.unitId;
			this.myName = this.stat.unitName;
			this.level = this.common.level;

			this.lockObj.SetActive(this.common.isLock);
			CCLog.Log("my result is : " + result.ToString());

			// A STAGE unit, or one flagged isstage, gets the selection marker with training
			// hidden; a TRAINING unit gets both markers; any other team leaves both as they were.
			if (this.common.currentTeam != null)
			{
				if (this.common.currentTeam.CompareTo("STAGE") == 0 || result.Value<int>("isstage") == 1)
				{
					this.selectSpriteObj.SetActive(true);
					this.trainingSprite.SetActive(false);
				}
				else if (this.common.currentTeam.CompareTo("TRAINING") == 0)
				{
					this.trainingSprite.SetActive(true);
					this.selectSpriteObj.SetActive(true);
				}
			}

			// Counts open accessory slots, 0 to 3, so two open slots select LimitBG2; with none
			// the background sprite is left unchanged.
			int skillCnt = 0;

			if (this.common.isAccOpen1)
			{
				skillCnt++;
			}
			if (this.common.isAccOpen2)
			{
				skillCnt++;
			}
			if (this.common.isAccOpen3)
			{
				skillCnt++;
			}

			if (skillCnt > 0)
			{
				this.unitCardBgSprite.spriteName = "LimitBG" + skillCnt;
			}

			this.levelLabel.text = "Lv." + this.level.ToString();

			this.f_nameLabel.text = ServerData.getUnitNameColor(this.common.grade) + myName;
			this.unitTitleLabel.text = ServerData.getUnitNicknameColor(this.common.grade) + this.stat.unitnickname;

			// Enchant level 0 shows an empty label; level 5 shows +5.
			if (this.common.weapon_enchantLevel == 0)
			{
				this.f_upLabel.text = string.Empty;
			}
			else
			{
				this.f_upLabel.text = "+" + this.common.weapon_enchantLevel;
			}

			// spriteReset recomputes the stats the same way as above, then picks the portrait.
			this.spriteReset();

			if (!string.IsNullOrEmpty(this.stat.apo_buf1))
			{
				this.specialAddSpriteObj.gameObject.SetActive(true);
			}
			else
			{
				this.specialAddSpriteObj.gameObject.SetActive(false);
			}

			int maxGrade = this.stat.maxGrade;
			int grade = this.common.grade;

			this.teduriSprite.spriteName = "unitcard" + grade;

			// maxGrade is raised to at least the current grade, so maxGrade 4 with grade 6 gives
			// 6Star6; any nonzero transcendence t replaces this with 7Star followed by t.
			if (maxGrade < grade)
			{
				maxGrade = grade;
			}

			this.starSprite.spriteName = (this.common.transcendance == 0) ? maxGrade + "Star" + grade : "7Star" + this.common.transcendance;

			// Toggle control wins over aim, and aim over charging; a unit with none of these hides
			// the skill-type icon.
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
				this.skillTypeSprite.gameObject.SetActive(false);
			}

			// Only switches the equip marker on; checkEquipMark can also switch it off.
			if (equipCheck())
			{
				this.equipCheckObj.SetActive(true);
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}

		//PATH STORED
		if (ServerData.PATHLOAD == true && this.common.serverId == ServerData.selectPathUnitId)
		{
			// When PATHLOAD is set, the card whose server id matches the one stored when a dialog
			// was last opened clicks itself to reopen that dialog.
			this.clicked();
		}
		else if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.COMMON)
		{
			// During the common tutorial, steps T24 and T37 auto-click the card whose unit id
			// matches the hero each step needs.
			if ((TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T24 && this.common.unitId != null && ServerData.firstHero.Contains(this.common.unitId)))
			{
				this.clicked();
			}
			else if (TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T37 && this.common.unitId != null && this.common.unitId.Contains("C0080"))
			{
				this.clicked();
			}
		}
	}

	/// <summary>
	/// An equipped costume from getUseCostume replaces both the atlas key and the sprite name;
	/// otherwise the atlas comes from the unit id and the sprite from the stat model's prefabs
	/// name.
	/// </summary>
	public void spriteReset()
	{
		if (this.common.unitId != null && this.common.unitId.Length > 0)
		{
			string stateUnitId = this.common.unitId + this.common.grade;
			this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[stateUnitId];
			AttackModelManager attackModelManagerUnit = new AttackModelManager(stateUnitId);
			this.common.calculateUnitStat(this.stat, attackModelManagerUnit);

			UnitFactory.setRangeDefaultProperty(this.common);
		}

		string newID = this.common.unitId;
		string newSprite = this.stat.prefabs;
		playerCostume cosTume = ServerData.getUseCostume(this.common.serverId);

		if (cosTume != null)
		{
			newSprite = cosTume.costume_id;
			newID = cosTume.costume_id;
		}

		this.unitSprite.atlas = ServerData.changeStringToAtlas(newID);
		this.unitSprite.spriteName = newSprite;
	}

	private bool equipCheck()
	{
		return this.common.equipCheck();
	}

	[SkipRename]
	private void clicked()
	{
		// In sell mode, selecting one of the three listed unit ids first shows a ConfirmDialog
		// that is given SetItemCheck by name; deselecting, or any other unit, toggles at once.
		if (isSellHeroTag == true)
		{
			if (isItemChecked == false && unitId != null)
			{
				if (unitId.CompareTo("C0135") == 0 || unitId.CompareTo("C0136") == 0 || unitId.CompareTo("C0137") == 0)
				{
					ServerData.ConfirmDialog(gameObject, "SetItemCheck", Lang.getString("CL02886"), null, 0);
				}
				else
				{
					SetItemCheck();
				}
			}
			else
			{
				SetItemCheck();
			}
		}
		else 
		{
			if (invenParent != null)
			{
				if (this.common.currentTeam != null)
				{
					// Units on the TRAINING team get a toast instead of the dialog.
					if (this.common.currentTeam.CompareTo("TRAINING") != 0)
					{
						//다이얼로그로
						ServerData.dialogFadeIn(true);
						// The dialog opens only while the parent's drag view is active.
						if (invenParent.getViewDragActiveSelf())
						{
							try
							{
								StartCoroutine(delayShowUnitDialog());
							}
							catch
							{
								CCLog.Log("called disable");
							}
						}
					}
					else
					{
						ServerData.showToast(Lang.getString("CL01431"), false);
					}
				}
				else
				{
					//다이얼로그로
					ServerData.dialogFadeIn(true);
					if (invenParent.getViewDragActiveSelf())
					{
						try
						{
							StartCoroutine(delayShowUnitDialog());
						}
						catch
						{
							CCLog.Log("called disable");
						}
					}
				}
			}
		}
	}

	private IEnumerator delayShowUnitDialog()
	{
		// Waits 0.3 seconds after the fade-in starts, then builds the dialog and clears the fade
		// at the end.
		yield return new WaitForSeconds(0.3f);
		ServerData.nextTutorial(this.gameObject.name);

		// The card index comes from the GameObject name, so InvenUnitItemButton12 yields 12; any
		// non-numeric suffix makes int.Parse throw.
		int myIndexNum = int.Parse(gameObject.name.Replace("InvenUnitItemButton", string.Empty));

		invenParent.setSelectNum(myIndexNum);

		//UNIT DIALOG
		var unitDiloag = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/UnitDialog") as GameObject);
		unitDiloag.GetComponent<UnitDialog>().init(common, invenParent, myIndexNum);

		// Stored so that init can reopen this unit's dialog when PATHLOAD is set.
		ServerData.selectPathUnitId = this.common.serverId;

		ServerData.dialogFadeIn(false);
	}

	/// <summary>
	/// Opens the unit dialog at once, without the fade or delay, and slides it in over one second
	/// from 1600 local units to the right when isnext is true, or from the left otherwise.
	/// </summary>
	public void autoClicked(bool isnext)
	{
		if (invenParent != null)
		{
			int myIndexNum = int.Parse(gameObject.name.Replace("InvenUnitItemButton", string.Empty));

			invenParent.setSelectNum(myIndexNum);

			//UNIT DIALOG
			var unitDiloag = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/UnitDialog") as GameObject, 0);

			unitDiloag.GetComponent<UnitDialog>().init(common, invenParent, myIndexNum);

			float moveVec = 0f;

			if (isnext)
			{
				moveVec = 1600f;
			}
			else
			{
				moveVec = -1600f;
			}

			iTween.MoveFrom(unitDiloag, iTween.Hash("x", moveVec, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

			ServerData.selectPathUnitId = this.common.serverId;
		}
	}

	public void checkEquipMark()
	{
		this.equipCheckObj.SetActive(this.equipCheck());
	}

	/// <summary>
	/// Shows the new marker only when the record's newcheck was 0.
	/// </summary>
	public void checkShowNewMark()
	{
		if (this.newSpriteObj != null)
		{
			if (this.isNew == 0)
			{
				this.newSpriteObj.SetActive(true);
			}
			else
			{
				this.newSpriteObj.SetActive(false);
			}
		}
	}

	[SkipRename]
	void SetItemCheck()
	{
		// Toggling on adds the gold for the unit's grade, so grade 1 reads sellGoldTable[0], and
		// records the token under its id and the model under its server id; toggling off subtracts
		// the same amount and removes both entries.
		if (!isItemChecked)
		{
			isItemChecked = true;
			selectedItem.SetActive(true);
			invenParent.updateSellMoney(invenParent.sellGoldTable[common.grade-1],true);

			invenParent.sellTempHerosDic[token.Value<JToken>("id").ToString()] = this.token;
			invenParent.sellUnitDic[string.Format("{0}",common.serverId)] = this.common;
		}
		else
		{
			isItemChecked = false;
			selectedItem.SetActive(false);
			invenParent.updateSellMoney(invenParent.sellGoldTable[common.grade -1],false);

			invenParent.sellTempHerosDic[token.Value<JToken>("id").ToString()] = this.token;
			invenParent.sellTempHerosDic.Remove(token.Value<JToken>("id").ToString());
			invenParent.sellUnitDic.Remove(string.Format("{0}",common.serverId));
		}
	}

	/// <summary>
	/// Sets only the flag; the sale marker and the parent's dictionaries are left unchanged.
	/// </summary>
	public void SetItemChecked(bool isChecked)
	{
		isItemChecked = isChecked;
	}

	/// <summary>
	/// Returns the sale-selection marker object cached in Awake.
	/// </summary>
	public GameObject GetSelectedItem()
	{
		return selectedItem;
	}
}
