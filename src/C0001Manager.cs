/*
 * Melee normal attack for this unit: once the attack animation reaches the model's hit time, every
 * enemy in attack range is hit, and isNormalAttackHitted stops it repeating on later frames.
 */
using UnityEngine;
using Spine;

public class C0001Manager : UnitManager 
{		
	protected override void checkNormalAttackActionOnFrame ()
	{
		if(!isNormalAttackHitted && _atkModelManager.normalAttackModel.isMeleeUnit && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart )
		{
			isNormalAttackHitted = true;
			BetterList<UnitManager> targetList = null;
			targetList = getAllEnemyInsideRange(this, _atkModelManager.normalAttackModel.attackRange);
			foreach(UnitManager unit in targetList)
			{
				hitEnemyAction(unit);
			}
		}
	}

}
