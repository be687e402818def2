/*
 * Shows a unit's stats, grade stars and an animated, clickable model in a dialog, all built from a
 * JSON token. Awake caches the child labels and star sprites by fixed child names, so it must run
 * before init. init parses the token into a UnitCommonModel, looks up base stats by unit id plus
 * grade, computes the final stats, fills the labels and spawns the unit prefab on the first call
 * only. Clicks on that prefab reach unitClicked, which plays a one-shot clip and then queues a
 * looping stand clip; close destroys the dialog together with the model.
 */
using System;
using System.Text;
using UnityEngine;
using Spine;
using CommonStruct;
using Newtonsoft.Json;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class StageUnitInfoDialog : MonoBehaviour {
	public StageUnitInfoDialog()
	{
	}
	private Transform animPanelTrans;
	private Transform labelPanelTrans;
	private Transform spritePanelTrans;
	
	/// <summary>
	/// Parsed unit from the last init; unitClicked reads its unitId only after anim exists, and
	/// only init sets anim.
	/// </summary>
	private UnitCommonModel common;
	/// <summary>
	/// Spine skeleton of the spawned unit; null until init spawns a prefab, and once set it stops
	/// later init calls from spawning another.
	/// </summary>
	private SkeletonAnimation anim;
	
	private UILabel atkLabel;
	private UILabel hpLabel;
	private UILabel levelLabel;
	private UILabel m_Def_Label;
	private UILabel p_Def_Label;
	private UILabel nameLabel;
	
	/// <summary>
	/// Six star sprites, lit up to the unit's grade and dark after it.
	/// </summary>
	private UISprite starSprite1;
	private UISprite starSprite2;
	private UISprite starSprite3;
	private UISprite starSprite4;
	private UISprite starSprite5;
	private UISprite starSprite6;
	
	void Awake()
	{
		// Child lookups by name; a missing child throws on the dereference below, so these names
		// must match the prefab's hierarchy.
		animPanelTrans = transform.FindChild("AnimPanel");
		labelPanelTrans = transform.FindChild("LabelPanel");
		spritePanelTrans = transform.FindChild("SpritePanel");
		
		atkLabel = labelPanelTrans.FindChild("AtkLabel").GetComponent<UILabel>();
		hpLabel  = labelPanelTrans.FindChild("HpLabel").GetComponent<UILabel>();
		levelLabel = labelPanelTrans.FindChild("LevelLabel").GetComponent<UILabel>();
		m_Def_Label = labelPanelTrans.FindChild("M_def_Label").GetComponent<UILabel>();
		p_Def_Label = labelPanelTrans.FindChild("P_def_Label").GetComponent<UILabel>();
		nameLabel = labelPanelTrans.FindChild("Name").GetComponent<UILabel>();
		
		starSprite1 = spritePanelTrans.FindChild("Star1").GetComponent<UISprite>();
		starSprite2 = spritePanelTrans.FindChild("Star2").GetComponent<UISprite>();
		starSprite3 = spritePanelTrans.FindChild("Star3").GetComponent<UISprite>();
		starSprite4 = spritePanelTrans.FindChild("Star4").GetComponent<UISprite>();
		starSprite5 = spritePanelTrans.FindChild("Star5").GetComponent<UISprite>();
		starSprite6 = spritePanelTrans.FindChild("Star6").GetComponent<UISprite>();
	}
	
	public void init(JToken token)
	{
		common = new UnitCommonModel();
		common.setUnitInfo(token, true, 0);
		
		UnitBaseStatModel model = new UnitBaseStatModel();
		// With no unit id, model stays a fresh UnitBaseStatModel, the stats are whatever
		// setUnitInfo left, and the name label keeps its prefab text.
		if(common.unitId != null && common.unitId.Length > 0)
		{
			// The stat table key is the unit id with the grade appended; for example id "U10" at
			// grade 3 gives "U103".
			string unitIdGradeString = common.unitId + common.grade.ToString();
			model = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGradeString];
			
			AttackModelManager atkManager = new AttackModelManager(unitIdGradeString, null);
			
			// Fills common's calculated* fields from the base stats and attack data; the lines
			// below read them.
			common.calculateUnitStat(model, atkManager, false);
			
			nameLabel.text = model.unitName;
		}
		
		int grade = common.grade;
		int level = common.level;
		int maxHp = common.calculatedUnitMaxHp;
		// Attack is shown as the integer mean of min and max; for example 41 and 50 give 91 / 2 =
		// 45.
		int avgAtk = (common.calculatedMaxAtk + common.calculatedMinAtk) / 2;
		int pDef = common.calculatedUnitPDef;
		int mDef = common.calculatedUnitMDef;
		
		// On later init calls this block is skipped, so labels and stars refresh but the existing
		// model stays.
		if(anim == null)
		{
			string prefabName = model.prefabs;

			// An equipped costume for this unit's server id replaces the base prefab name.
			playerCostume obj =  ServerData.getUseCostume(common.serverId);
			if(obj != null)
			{
				prefabName = obj.costume_id;
			}

			// If no prefab loads, anim stays null, so the dialog shows no model and clicks do
			// nothing.
			GameObject animPrefab = ResourceFactory.Load("prefabs/battle/UNIT/"+prefabName) as GameObject;

			if(animPrefab != null)
			{
				GameObject go = NGUITools.AddChild(animPanelTrans.gameObject, animPrefab);
				go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				
				// Gives the spawned unit a click handler and a collider so NGUI can hit it; the
				// collider is raised 70 units and sized 220 by 300 to cover the figure, with no
				// depth.
				go.AddComponent<UnitClickedEvent>();
				go.AddComponent<BoxCollider>();
				BoxCollider boxCollider = go.GetComponent<BoxCollider>();
				boxCollider.center = new Vector3(0, 70, 0);
				boxCollider.size = new Vector3(220, 300, 0);
				go.name = go.name + "Button";
				// The prefab must contain animMon/anim with a SkeletonAnimation, because
				// unitClicked plays clips on it.
				anim = go.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				go.GetComponent<UnitClickedEvent>().init();
				// Points the prefab's UIButtonMessage at this dialog, so its click message reaches
				// this object; the prefab must already carry that component.
				go.GetComponent<UIButtonMessage>().target = gameObject;
			}
		}
		
		StringBuilder sb;
		
		// Each label reads "caption : value"; the level caption is fixed text, and the other
		// captions come from Lang by key.
		sb = new StringBuilder();
		sb.Append("LEVEL : ");
		sb.Append(level);
		levelLabel.text = sb.ToString();
		
		sb = new StringBuilder();
		sb.Append(Lang.getString ("CL00077"));
		sb.Append(" : ");
		sb.Append(maxHp);
		hpLabel.text = sb.ToString();
		
		sb = new StringBuilder();
		sb.Append(Lang.getString ("CL00078"));
		sb.Append(" : ");
		sb.Append(avgAtk);
		atkLabel.text = sb.ToString();
		
		sb = new StringBuilder();
		sb.Append(Lang.getString ("CL00079"));
		sb.Append(" : ");
		sb.Append(pDef);
		p_Def_Label.text = sb.ToString();
		
		sb = new StringBuilder();
		sb.Append(Lang.getString ("CL00080"));
		sb.Append(" : ");
		sb.Append(mDef);
		m_Def_Label.text = sb.ToString();
		
		// Lights the first grade stars and darkens the rest; for example grade 4 lights Star1 to
		// Star4 and darkens Star5 and Star6. A grade outside 1 to 6 leaves every sprite as it was.
		if(grade == 1)
		{
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_black";
			starSprite3.spriteName = "star_black";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}
		else if(grade == 2)
		{
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_black";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";			
		}
		else if(grade == 3)
		{
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_black";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}
		else if(grade == 4)
		{
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_light";
			starSprite5.spriteName = "star_black";
			starSprite6.spriteName = "star_black";
		}
		else if(grade == 5)
		{
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_light";
			starSprite5.spriteName = "star_light";
			starSprite6.spriteName = "star_black";
		}
		else if(grade == 6)
		{
			starSprite1.spriteName = "star_light";
			starSprite2.spriteName = "star_light";
			starSprite3.spriteName = "star_light";
			starSprite4.spriteName = "star_light";
			starSprite5.spriteName = "star_light";
			starSprite6.spriteName = "star_light";
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void unitClicked()
	{
		// Does nothing until init has spawned the model.
		if(anim != null)
		{
			// One unit id plays its att clip and every other unit plays skill; either clip runs
			// once on track 0.
			if(common.unitId.Equals("C0002"))
			{
				anim.state.SetAnimation(0, "att", false);
			}
			else
			{
				anim.state.SetAnimation(0, "skill", false);
			}

			// Queues the looping stand clip on the same track, so the unit returns to idle after
			// the one-shot clip ends.
			anim.state.AddAnimation(0, "stand", true, 0f);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		// The spawned model is a child of this object, so it is destroyed with the dialog.
		Destroy(gameObject);
	}
}
