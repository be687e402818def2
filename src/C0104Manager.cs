/*
 * Changes one unit's damage reactions. Refreshing the skill button's HP also resets the
 * continuous-hit counter. A melee attacker that triggers a counter hit gets slowed. Area hits
 * spawn an extra explosion in front of the unit.
 */
using UnityEngine;

public class C0104Manager : UnitManager
{
	public override void refreshSkillButtonHp (int previousDamage)
	{
		base.refreshSkillButtonHp (previousDamage);
		// Runs after the base refresh, so the counter ends at 0 whatever the base did with it.
		this.continueHittingCount = 0;
	}

	protected override void passiveOnCounterHit (UnitManager attacker, int damage, AttackModel attackerAttackModel = null)
	{
		base.passiveOnCounterHit (attacker, damage, attackerAttackModel);
		if (attacker.atkModelManager.normalAttackModel.isMeleeUnit) {
			// 이속감소
			BufCompnentData bufModel = new BufCompnentData ();
			// The buf is a forced speed_down: level 1, 3 s long, value 0.3, success rate 1, with a
			// fixed unique id.
			bufModel.bufId = "speed_down";
			bufModel.name = string.Empty;
			bufModel.unique = "99999";
			bufModel.bufLevel = 1;
			bufModel.duration = 3;
			bufModel.value1 = 0.3f;
			bufModel.successRate = 1;
			passiveManager.calculateForcePassive (attacker, bufModel);
		}
	}

	protected override void enemyNormalAreaHittedMotion ()
	{
		// Example: with nextStackHitArea at 150, the explosion is at x + 150 on this side and x -
		// 150 for enemies.
		float directionOffsetX = !isEnemy ? nextStackHitArea : -nextStackHitArea;
		GameObject weaverEff = CommonPool.AddChild (myTransform.parent.gameObject, "prefabs/battle/effect3D/C0104ExtraBoomPrefab");
		weaverEff.transform.localPosition = new Vector3 (myTransform.localPosition.x + directionOffsetX, myTransform.localPosition.y, 0);
		base.enemyNormalAreaHittedMotion ();
	}
}
