/*
 * Draws one candidate unit card in the limit dialog's grid and reports a pick back to that dialog.
 * init builds the unit's common and stat models from its JSON token and fills the card. It also
 * marks units in the TRAINING team as already selected. A click warns about TRAINING units and
 * asks for confirmation when any of the six accessory ids is set. Otherwise it goes straight to
 * selectItem, which is also the method the confirmation calls back by name.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitLimitItemButton : MonoBehaviour
{
	Transform mytrans;
	JArray teamlist;

	UISprite unitSprite, starSprite;
	UILabel levelLabel, f_nameLabel, upgradeLabel, unitTitleLabel;
	UISprite typeSprite, teduriSprite, skillTypeSprite, selectSprite;
	GameObject mineLabel;

	string unitId;
	int level;
	int isNew;

	string myName;
	string type;

	/// <summary>
	/// Only the value 0, which init sets, leads to any action.
	/// </summary>
	public int CurrentType; // 0: unselect, 1 : equip item

	public UnitLimitDialog unitLimitParent
	{
		get; set;
	}

	public JToken token
	{
		get;set;
	}

	public UnitCommonModel common
	{
		get;set;
	}

	public UnitBaseStatModel stat {
		get;set;
	}

	private void Awake()
	{
		mytrans = transform;

		unitSprite = transform.FindChild ("UnitSprite").GetComponent<UISprite> ();
		starSprite = transform.FindChild ("StarSprite").GetComponent<UISprite> ();
		typeSprite = transform.FindChild ("UnitType").GetComponent<UISprite> ();
		teduriSprite = transform.FindChild("teduriSprite").GetComponent<UISprite>();
		skillTypeSprite = transform.FindChild("SkillType").GetComponent<UISprite>();
		selectSprite = mytrans.FindChild ("SelectSprite").GetComponent<UISprite> ();

		Transform LabelTransform = transform.FindChild ("Label");
		levelLabel = LabelTransform.FindChild ("Level_Value").GetComponent<UILabel> ();
		upgradeLabel = LabelTransform.FindChild ("Upgrade_Value").GetComponent<UILabel> ();
		f_nameLabel = LabelTransform.FindChild ("Name").GetComponent<UILabel> ();

		unitTitleLabel = mytrans.FindChild ("Label").FindChild ("NameTitle").GetComponent<UILabel> ();
		mineLabel = transform.FindChild ("Label").FindChild ("mineLabel").gameObject;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void clicked()
	{
		if (CurrentType == 0) {
			if(common.currentTeam != null && common.currentTeam.Equals("TRAINING")) {
				ServerData.showToast (Lang.getString("CL01431"));
			}else if (common.accessory_id1 > 0
			    || common.accessory_id2 > 0
			    || common.accessory_id3 > 0
			    || common.accessory_id4 > 0
			    || common.accessory_id5 > 0
			    || common.accessory_id6 > 0
			) {
				// The confirmation calls "selectItem" on this gameObject by name if the player
				// accepts.
				ServerData.ConfirmDialog (base.gameObject, "selectItem", Lang.getString ("CL02036"));
			} else {
				selectItem ();
			}
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void selectItem()
	{
		if (CurrentType == 0) {
			if (TutorialManager.tutorialmanager != null)
			{
				// Advances the tutorial only when it is on step T40.
				if (TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T40)
				{
					ServerData.nextTutorial(name);
				}
			}

			// This must come before the highlight is shown, because setSelect clears every other
			// card first.
			unitLimitParent.setSelect (common.serverId);
			selectSprite.gameObject.SetActive (true);
		}
		else if (CurrentType == 1) {


		}
	}
	public void notSelect()
	{
		if (CurrentType == 0) {
			// A TRAINING unit keeps its highlight even when it is deselected.
			if(common.currentTeam == null || !common.currentTeam.Equals ("TRAINING")) {
				if(selectSprite != null) {
					selectSprite.gameObject.SetActive(false);
				}
			}
		}
		else if (CurrentType == 1) {
			
		}
	}

	public void init(UnitLimitDialog unitLimitParent, JToken token)
	{
		this.unitLimitParent = unitLimitParent;
		this.token = token;
		teamlist = unitLimitParent.equipParent.unitParent.invenParent.teamlist;

		CurrentType = 0;
		common = new UnitCommonModel ();
		stat = new UnitBaseStatModel ();
		common.setUnitInfo(token, false,0);

		if(common.unitId != null && common.unitId.Length > 0){
			// The stat lookup key is the unit id with the grade appended; for example, "U01" with
			// grade 6 gives "U016".
			string gradeId = common.unitId + common.grade;
			stat = (UnitBaseStatModel) ServerData.unitidGrade2UnitBaseStatModelHash[gradeId];
			
			AttackModelManager atkManager = new AttackModelManager(gradeId, null);
			
			// Runs only for a non-empty unit id; otherwise stat stays the empty model created
			// above.
			common.calculateUnitStat(stat, atkManager, false);
		}

		unitId = common.unitId;

		myName = stat.unitName;

		level = common.level;
		levelLabel.text = "Lv." + level.ToString ();

		f_nameLabel.text = ServerData.getUnitGradeColor (common.grade) + myName;
		
		unitTitleLabel.text = ServerData.getUnitNicknameColor (common.grade) + stat.unitnickname;
		
		if (common.weapon_enchantLevel == 0) {
			upgradeLabel.text = string.Empty;
		} else {
			upgradeLabel.text = "+" + common.weapon_enchantLevel;
		}
		
		typeSprite.spriteName = common.type;
		unitSprite.atlas = ServerData.changeStringToAtlas(unitId);
		string prefabName = null;
		playerCostume useCostume = ServerData.getUseCostume(common.serverId);
		if(useCostume != null){
			prefabName = useCostume.modelData.costume_id;
		}else{
			prefabName = stat.prefabs;
		}
		unitSprite.spriteName = prefabName;
		teduriSprite.spriteName = "unitcard"+common.grade;

		int myRare = common.maxGrade;
		int myGrade = common.grade;
		// The rarity is raised to the grade when it is lower; for example, maxGrade 4 and grade 5
		// give "5Star5".
		if (myRare < myGrade) {
			myRare = myGrade;
		}

		// 유닛 등급
		if(common.transcendance == 0)
		{
			starSprite.spriteName = myRare + "Star" + myGrade;
		}
		else
		{
			starSprite.spriteName = "7Star" + common.transcendance;
		}

		// The checks run in order of priority: toggle, then aim, then charge. A unit with none of
		// these hides the icon.
		if (common.isToggleControlUnit || common.isSkillToggleControlUnit)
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

		// A unit in the TRAINING team is shown as already selected and labeled as the player's
		// own; other units start unhighlighted.
		if (common.currentTeam != null && common.currentTeam.Equals ("TRAINING")) {
			selectSprite.gameObject.SetActive (true);
			mineLabel.SetActive (true);
		} else {
			mineLabel.SetActive (false);
			notSelect ();
		}
	}
}
