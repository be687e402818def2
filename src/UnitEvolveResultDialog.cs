/*
 * Shows the evolved unit after UnitEvolveDialog's animation. init stores the pre-evolve stat key
 * and the parent dialog, Start turns on the first effect, and a coroutine fills in name, stars and
 * type for grade + 1. It adds a skill-unlock popup when the new grade unlocks more passives and
 * places the unit model. Update then counts SKIP_DELAY seconds before close is accepted, and close
 * also closes the parent.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using EVNEREN;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

[Skip]
public class UnitEvolveResultDialog : MonoBehaviour {

	/// <summary>
	/// Seconds after the coroutine starts timing before a tap on close is accepted.
	/// </summary>
	private const float SKIP_DELAY = 1.5f;

	private float deltaTime;
	private bool isTimeCountStart;
	private bool isCloseButtonOn;
	private UnitEvolveDialog parentDlg;
	private UILabel clickTextLabel;

	private GameObject unitPanel;
	private GameObject effect2Obj;
	private GameObject effect1Obj;

	private string unitRefcol;

	private UILabel nameLabel;
	private UISprite starSprite;
	private UISprite typeSprite;

	void Awake()
	{
		clickTextLabel = transform.FindChild("text").GetComponent<UILabel>();
		clickTextLabel.text = Lang.getString("CL00831");
		unitPanel = transform.FindChild("unitPanel").gameObject;

		nameLabel = transform.FindChild("nameLabel").GetComponent<UILabel>();
		starSprite = transform.FindChild("starSprite").GetComponent<UISprite>();
		typeSprite = transform.FindChild("typeSprite").GetComponent<UISprite>();
		effect1Obj = transform.FindChild("effect1").gameObject;
		effect2Obj = transform.FindChild("effect2").gameObject;

	}

	/// <summary>
	/// Once the delay passes, it stops counting and allows close.
	/// </summary>
	void Update()
	{
		if(isTimeCountStart)
		{
			deltaTime += Time.deltaTime;
			if(deltaTime > SKIP_DELAY)
			{
				isTimeCountStart = false;
				isCloseButtonOn = true;
			}
		}
	}

	IEnumerator delayShowRotateEffect()
	{
		yield return new WaitForSeconds(0.2f);

		effect2Obj.SetActive(true);
		yield return null;

		// This stat comes from the pre-evolve key, while the name colour and the stars use grade +
		// 1.
		UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitRefcol];

		isCloseButtonOn = false;
		isTimeCountStart = true;
		deltaTime = 0f;

		typeSprite.spriteName = "position_"+stat.type;
		nameLabel.text = ServerData.getUnitNameColor(parentDlg.common.grade + 1) + stat.unitName;
		starSprite.spriteName = stat.maxGrade + "Star" + (parentDlg.common.grade + 1);

		string afterRefcol = parentDlg.common.unitId+(parentDlg.common.grade+1);
		// Passive entries are keyed by unit id, an underscore and the grade, for example "U10_3".
		string passiveRefcol = parentDlg.common.unitId + "_" + (parentDlg.common.grade + 1);

		UnitBaseStatModel afterStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[afterRefcol];
		PassiveBufModel afterModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[passiveRefcol];

		// Shows a popup only when the unlocked passive count grows; the new count, 1 to 3, chooses
		// the passive's icon, and only the first line of its name is shown.
		if (stat.unlockPassiveNum < afterStat.unlockPassiveNum) {
			GameObject popUp = NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/UnitDialog/unLockSkillPopUpPrefab") as GameObject);
			char[] linefeed = new char[] {'\n'};
			if(afterStat.unlockPassiveNum == 1) {
				string[] lineArray = afterModel.passiveName1.Split(linefeed);
				popUp.GetComponent<UnLockSkillManager>().init (afterModel.passiveIcon1, afterStat.unlockPassiveNum, lineArray[0] );
			} else if (afterStat.unlockPassiveNum == 2) {
				string[] lineArray = afterModel.passiveName2.Split(linefeed);
				popUp.GetComponent<UnLockSkillManager>().init (afterModel.passiveIcon2, afterStat.unlockPassiveNum, lineArray[0] );
			} else if (afterStat.unlockPassiveNum == 3) {
				string[] lineArray = afterModel.passiveName3.Split(linefeed);
				popUp.GetComponent<UnLockSkillManager>().init (afterModel.passiveIcon3, afterStat.unlockPassiveNum, lineArray[0] );
			}
		}

		string prefabName = null;
		playerCostume costume = ServerData.getUseCostume(parentDlg.common.serverId);
		if (costume != null) {
			prefabName = costume.modelData.costume_id;
		} else {
			prefabName = afterStat.prefabs;
		}
		GameObject obj = NGUITools.AddChild(unitPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/"+prefabName) as GameObject);
		Destroy(obj.GetComponent<UnitManager>());
		SkeletonAnimation bossAni = obj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
		bossAni.state.SetAnimation(0, "winer", true );
		// Sorting order 8 for the model mesh in this dialog.
		bossAni.GetComponentInChildren<MeshRenderer> ().sortingOrder = 8;
	}

	void Start()
	{
		effect1Obj.SetActive(true);
		StartCoroutine(delayShowRotateEffect());
	}

	/// <summary>
	/// Must be called before Start runs, because the coroutine reads parentDlg and unitRefcol.
	/// </summary>
	public void init(string unitRefcol, UnitEvolveDialog unitUpParent)
	{
		this.parentDlg = unitUpParent;
		this.unitRefcol = unitRefcol;
	}

	/// <summary>
	/// Ignored until Update has allowed it; the parent is closed first, then this dialog is
	/// destroyed.
	/// </summary>
	private void close()
	{
		if(isCloseButtonOn)
		{
			if (parentDlg != null) {
				parentDlg.closeCallback ();
			}
			
			Destroy (gameObject);
		}
	}
}
