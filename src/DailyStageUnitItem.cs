/*
 * One enemy slot in a daily-stage lineup. init builds a UnitCommonModel from a JSON token and adds
 * a champion or boss effect from enemyRole. It then calculates stats and attack range, applies any
 * viewgrade and viewlevel overrides, and shows stars, level and a clickable standing model. common
 * and range are exposed to other code.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

[Skip]
public class DailyStageUnitItem : MonoBehaviour {

	UnitBaseStatModel stat;
	
    public UnitCommonModel common { get; set; }
	
	JToken result;
	GameObject animPanel;
	UILabel labelLabel;
	UISprite starSprite;
    public float range { get; set; }
	
	public void init(JToken result) {
		this.result = result;
		
		JToken unit_token = result;
		common = new UnitCommonModel();
		common.setUnitInfo(unit_token,false,0);
		
		// Only the roles "champion" and "boss" add an effect; any other role, or a null one, adds
		// nothing.
		if(common.enemyRole != null && common.enemyRole.CompareTo("champion") == 0){
			NGUITools.AddChild(animPanel, ResourceFactory.Load("prefabs/DailyStage/dailyChampionEffect") as GameObject);
		}else if(common.enemyRole != null && common.enemyRole.CompareTo("boss") == 0){
			NGUITools.AddChild(animPanel, ResourceFactory.Load("prefabs/DailyStage/dailyBossEffect") as GameObject);
		}
		
		
		// stat and range are set only when the token gave a non-empty unitId; otherwise range
		// keeps its previous value.
		if (common.unitId != null && common.unitId.Length > 0) {
            string unitKey = common.unitId + common.grade;
            this.stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitKey] as UnitBaseStatModel;
			
	        AttackModelManager atkManager = new AttackModelManager(unitKey,null);
	        common.calculateUnitStat(stat, atkManager, false);
	        this.range = atkManager.normalAttackModel.attackRange;
		}
		
		if(result != null){
			if (common.unitId != null && common.unitId.Length > 0) {
					// A nonzero viewgrade or viewlevel replaces the shown grade or level. These
					// are applied after calculateUnitStat, so the calculated stats keep the
					// token's original values.
					if(result.Value<int>("viewgrade") != 0){
						common.grade = result.Value<int>("viewgrade");
					}
					if(result.Value<int>("viewlevel") != 0){
						common.level = result.Value<int>("viewlevel");
					}
	
				
				int maxGrade = common.maxGrade;
				int grade = common.grade;
				if (grade == 0) {
					grade = common.grade;
				}
				// The displayed grade is capped at maxGrade, so maxGrade 5 with grade 6 shows
				// "5Star5".
				if (maxGrade < grade) {
					grade = maxGrade;
				}				
				starSprite.spriteName = maxGrade+"Star"+grade;
				labelLabel.text = "Lv."+common.level;
				
				
				GameObject unitObj = NGUITools.AddChild(animPanel,ResourceFactory.Load("prefabs/battle/UNIT/"+stat.prefabs) as GameObject);
				
				Destroy(unitObj.GetComponent<UnitManager>());
				unitObj.AddComponent<UnitClickedEvent>();
				
				// sortingOrder 3 is set only on the first MeshRenderer found among the children.
				unitObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 3;
				Transform anim = unitObj.transform.FindChild("animMon").FindChild("anim");
				SkeletonAnimation sanim = anim.GetComponent<SkeletonAnimation>();
				sanim.state.SetAnimation(0, "stand", true);
			}
		}
	}
	void Awake(){
		animPanel = transform.FindChild("animPanel").gameObject;
		labelLabel = transform.FindChild("infoPanel").FindChild("levelLabel").GetComponent<UILabel>();
		starSprite = transform.FindChild("infoPanel").FindChild("starSprite").GetComponent<UISprite>();
	}
}
