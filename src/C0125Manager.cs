/*
 * Aim-based unit whose skill fires a parabola bullet at aimPos once the skill animation reaches
 * its hit time, plays the shot sound and voice, then resets the wait before the next normal
 * attack. On the player side it first waits for the resume time, moves the unit off the skill
 * layer, and releases the skill pause when firing. On the enemy side it only closes the
 * force-cancel window and fires a bullet enlarged 2.5x. Both sides compute the post-skill wait the
 * same way.
 */
using UnityEngine;
using Spine;

public class C0125Manager : UnitAimManager {
	public C0125Manager() : base() {}

	protected override void checkSkillActionOnFrame() {
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				parentBattle.changeLayerForSkill(this, false);

				resumeAfterSkillStart();
			}

			if (isResumeSkill) {
				if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
					// The bullet is parented to the unit's parent rather than the unit itself.
					GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1.0f));
					BulletParabolaPosTargetManager parabolaBullet = bullet.GetComponent<BulletParabolaPosTargetManager>();
					// The bullet gets the animation's x scale and the full damage divisor of 1.
					parabolaBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, isDeco:false, isSkill:true, damageDevide:1, addAttackArea:0f, isStack:false);

					playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
					playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
					
					isSkillStart = false;
					isResumeSkill = false;
					
					releaseSkillPause();
					
					// Worked example: atkFullDelay 2 with a combined attack speed of 1 gives 2,
					// and atkAniDelay 0.8 leaves a wait of 1.2. With slowRate 0.5 both values
					// double, to 4 and 1.6, leaving 2.4, and a pasUniqueAtkSpeedDown of 0.25 would
					// also multiply the full delay by 1.25.
					float atkDelay = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
					float atkAniDelay = _atkModelManager.normalAttackModel.atkAniDelay;
					
					//AtkSpeedDown 디버프
					if(bufModel.slowRate < 1f) {
						atkDelay *= 1f / bufModel.slowRate;
						atkAniDelay *= 1f / bufModel.slowRate;
					}

					if (pasBufModel.pasUniqueAtkSpeedDown > 0f) {
						atkDelay *= (1f + pasBufModel.pasUniqueAtkSpeedDown);
					}

					// Example of the floor: atkFullDelay 1 at speed 2 gives 0.5, and 0.5 - 0.8 =
					// -0.3, which is raised to 0.5.
					normalAttackWaitingDelta = atkDelay - atkAniDelay;
			
					//스킬 사용 후 기다리는 시간도 다른 유닛의 공격 속도 계산의 기본이 되기 때문에 AttackAniDelay보다 작은 경우 0.5초로 맞춰줌
					if(normalAttackWaitingDelta < 0.5f) {
						normalAttackWaitingDelta = 0.5f;
					}
				}	
			}
		} else {
			// Enemy side: after the force-cancel time the skill can no longer be force-cancelled.
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}
			
			if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
				GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1.0f));
				if(bullet != null) {
					// Enemy skill bullets are enlarged 2.5x.
					bullet.transform.localScale = Vector3.one * 2.5f;
				}

				BulletParabolaPosTargetManager parabolaBullet = bullet.GetComponent<BulletParabolaPosTargetManager>();
				parabolaBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, isDeco:false, isSkill:true, damageDevide:1, addAttackArea:0f, isStack:false);
				playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
				playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
				
				isSkillStart = false;

				float atkDelay = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
				float atkAniDelay = _atkModelManager.normalAttackModel.atkAniDelay;

				//AtkSpeedDown 디버프
				if(bufModel.slowRate < 1f) {
					atkDelay *= 1f / bufModel.slowRate;
					atkAniDelay *= 1f / bufModel.slowRate;
				}

				if (pasBufModel.pasUniqueAtkSpeedDown > 0f) {
					atkDelay *= (1f + pasBufModel.pasUniqueAtkSpeedDown);
				}
				
				normalAttackWaitingDelta = atkDelay - atkAniDelay;
		
				//스킬 사용 후 기다리는 시간도 다른 유닛의 공격 속도 계산의 기본이 되기 때문에 AttackAniDelay보다 작은 경우 0.5초로 맞춰줌
				if(normalAttackWaitingDelta < 0.5f){
					normalAttackWaitingDelta = 0.5f;
				}
			}
		}
	}
}
