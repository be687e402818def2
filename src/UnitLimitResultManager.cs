/*
 * Shows the outcome of a slot-opening reply: the unit's name, type, stars and standing model, then
 * a slot-unlock popup after one second. When the reply's skillup is positive, init stores the four
 * old skill levels from the unit model and the four new levels from skill1 to skill4. It then
 * writes the new levels into the model. Closing the unlock popup calls showSkillLevelUpResult,
 * which opens a popup for the next skill whose level rose. close destroys the screen only after
 * delayShow sets isClose, 2.5 seconds in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class UnitLimitResultManager : MonoBehaviour
{
	JToken result;
	UnitCommonModel common;
	int openType;

	GameObject unitPanel;
	 
	UILabel nameLabel;
	UISprite starSprite;
	UISprite typeSprite;

	AttackModelManager atkManager;
	PassiveBufModel passiveModel;

	/// <summary>
	/// Index 0 is the base skill and indexes 1 to 3 are the passives; the before and after lists
	/// line up by index.
	/// </summary>
	BetterList<int> skillBeforeList;
	BetterList<int> skillAfterList;
	/// <summary>
	/// The index where the next search for a raised skill starts.
	/// </summary>
	int skillResultNum;

	bool isClose;
	
	public void init(int openType, UnitCommonModel common, JToken result)
	{
		this.result = result;
		this.openType = openType;
		this.common = common;

		// The passive key puts "_" between the id and the max grade (for example "U01_6"), unlike
		// the stat key "U016", which joins the id and the current grade directly.
		string gradeId = common.unitId + "_" + common.maxGrade;

		passiveModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash [gradeId];
		atkManager = new AttackModelManager(common.unitId + common.grade, null);
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade] as UnitBaseStatModel;
		
		string prefabName = stat.prefabs;
		playerCostume useCostume = ServerData.getUseCostume(common.serverId);
		if(useCostume != null)
		{
			prefabName = useCostume.costume_id;
		}

		nameLabel.text = stat.unitName;
		typeSprite.spriteName = common.type;

		// 유닛 등급
		if(common.transcendance == 0)
		{
			starSprite.spriteName = common.maxGrade + "Star" + common.grade;
		}
		else
		{
			starSprite.spriteName = "7Star" + common.transcendance;
		}

		GameObject objInfoObject = NGUITools.AddChild(unitPanel, ResourceFactory.Load("prefabs/battle/UNIT/" + prefabName) as GameObject);
		// Layer 12 and sorting order 10 place the model inside this result screen.
		ServerData.SetLayerRecursively(objInfoObject, 12);
		Destroy(objInfoObject.GetComponent<UnitManager>());
		objInfoObject.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>().state.SetAnimation (0, "stand", true);
		objInfoObject.GetComponentInChildren<Renderer>().sortingOrder = 10;

		// With no skill-up, both lists stay null and showSkillLevelUpResult does nothing.
		if (result.Value<int> ("skillup") > 0) {
			skillResultNum = 0;

			if(skillBeforeList == null){
				skillBeforeList = new BetterList<int>();
			}else{
				skillBeforeList.Clear();
			}

			if(skillAfterList == null){
				skillAfterList = new BetterList<int>();
			}else{
				skillAfterList.Clear();
			}

			skillBeforeList.Add (common.skillLevel);
			skillBeforeList.Add (common.passiveLevel1);
			skillBeforeList.Add (common.passiveLevel2);
			skillBeforeList.Add (common.passiveLevel3);

			skillAfterList.Add (result.Value<int> ("skill1"));
			skillAfterList.Add (result.Value<int> ("skill2"));
			skillAfterList.Add (result.Value<int> ("skill3"));
			skillAfterList.Add (result.Value<int> ("skill4"));

			// The shared model gets the new levels, so later readers of it see the raised skills.
			common.skillLevel = skillAfterList[0];
			common.passiveLevel1 = skillAfterList[1];
			common.passiveLevel2 = skillAfterList[2];
			common.passiveLevel3 = skillAfterList[3];
		}

		StartCoroutine (delayShow ());
	}

	public void showSkillLevelUpResult()
	{
		if (skillBeforeList != null) {
			// Opens at most one popup per call, then stops. For example, before [3,1,1,1] and
			// after [4,1,2,1]: the first call shows index 0 and sets 1, the second shows index 2
			// and sets 3, and a third finds nothing.
			for (int i = skillResultNum; i < skillBeforeList.size; i++) {
				if (skillBeforeList [i] < skillAfterList [i]) {
					GameObject newSkillPopUpResult = NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/UnitDialog/skillLevelUpPopUpPrefab") as GameObject);

					string skillIcon = null;
					string skillName = null;
					
					switch(i)
					{
					case 0:
						// 기본기
						skillIcon = passiveModel.skillIcon1;
						skillName = atkManager.skillAttackModel1.atkName;
						break;
					case 1:
						//패시브1
						skillIcon = passiveModel.passiveIcon1;
						skillName = passiveModel.passiveName1;
						break;
					case 2:
						//패시브2
						skillIcon = passiveModel.passiveIcon2;
						skillName = passiveModel.passiveName2;
						break;
					case 3:
						//패시브3
						skillIcon = passiveModel.passiveIcon3;
						skillName = passiveModel.passiveName3;
						break;
					}

					newSkillPopUpResult.GetComponent<UnitSkillUpResultDialog>().init(null, skillIcon, i, skillName, skillBeforeList[i], skillAfterList[i]);

					skillResultNum = i + 1;

					break;
				}
			}
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		// Clicks before delayShow finishes are ignored.
		if (isClose) {
			Destroy(this.gameObject);
		}
	}

	IEnumerator delayShow()
	{
		yield return new WaitForSeconds (1f);

		GameObject popup = NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/UnitDialog/LimitSlotUnlockPopup") as GameObject);
		popup.GetComponent<UnitLimitSlotPopUp> ().init (openType, this);

		// Together with the first wait, the screen can be closed 2.5 seconds after init.
		yield return new WaitForSeconds (1.5f);

		isClose = true;
	}
	
	private void Awake()
	{
		unitPanel = transform.FindChild ("unitPanel").gameObject;
		nameLabel = transform.FindChild ("UnitInfoPanel").FindChild ("nameLabel").GetComponent<UILabel> ();
		starSprite = transform.FindChild ("UnitInfoPanel").FindChild ("starSprite").GetComponent<UISprite> ();
		typeSprite = transform.FindChild ("UnitInfoPanel").FindChild ("typeSprite").GetComponent<UISprite> ();
	}
}
