/*
 * Resolves a bullet's arrival at its target. Damage is applied unless the bullet is decorative,
 * and the bullet is flagged as exploded. If the attack model names a hit effect, that effect is
 * spawned on the target's animation container. The bullet object then goes back to the shared
 * pool.
 */
using UnityEngine;
		
	//=========================================================
	public class Bullet2ndManager : BulletManager 
	{
		#region base class method
		
		protected override void bulletArrive(UnitManager hitter)
		{	
			AttackModel.HITEFFECT_TYPE hitEffectType = attackerAttackModel.hitEffectType;
			
			bool isSpawn = hitEffectType != AttackModel.HITEFFECT_TYPE.NONE;
			
			if(isDeco == false)
			{
				// The seventh argument is true exactly when this method will not spawn a hit
				// effect itself.
				hitter.hittedByBullet(attacker,attackerAttackModel,damageDevide,0,0,1,!isSpawn,false);
			}
			
			isBoom = true;
			
			if(isSpawn) 
			{
				GameObject hitEffect = CommonPool.AddChild(hitter.getAniContainer(), UnitFactory.getHitEffectPrefabPath(hitEffectType));
				
				// The effect is placed at the hit-position object's x only while the target is in
				// its skill-attack state; otherwise it is centred on the unit. Both cases use the
				// same depth and scale.
				if(hitter.GetHittedPosObj() != null && hitter.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING)
				{
					Vector3 targetPosition = hitter.GetHittedPosObj().transform.localPosition;
					hitEffect.transform.localPosition = new Vector3(targetPosition.x, 0 , -0.05f);
					hitEffect.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
				}
				else
				{
					hitEffect.transform.localPosition = new Vector3(0 , 0 , -0.05f);
					hitEffect.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
				}
			}
		
			CommonPool.returnToPool(gameObject);
		}
		
		#endregion;
	}
