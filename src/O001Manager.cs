/*
 * Sets up the O001 unit as an enemy with fresh, empty stat models and an attack manager keyed
 * O001. It also adds a name label child 100 units above the animation container.
 */
using UnityEngine;

public class O001Manager : UnitManager {
		
		public O001Manager() : base(){
		
		}
		public void init(AbstractBattleManager battle)
		{
				parentBattle = battle;
				
				isEnemy = true;
				
				_commonModel = new UnitCommonModel();
				
				_baseStatModel = new UnitBaseStatModel();
				
				_atkModelManager = new AttackModelManager("O001", "O001");
				
				_passiveManager = new UnitPassiveManager();
				
				GameObject obj = (GameObject)NGUITools.AddChild(aniContainerObj, ResourceFactory.Load("prefabs/battle/battleunitnamePrefab") as GameObject);
				obj.transform.localPosition = new Vector3(0, 100, -0.1f);
				unitNameLabel = obj.GetComponent<UILabel>();
		}
		
		
		protected override string getAniName(string ani, AttackModel tmpCurrentModel=null, Spine.SkeletonData aniData=null)
		{		
			// Only an exact att request returns att, and every other name falls back to stand; the
			// other two parameters are not used. A null ani throws here.
			if(ani.CompareTo("att")==0)
			{
				return  "att";
			}
			return  "stand";
		}
}
