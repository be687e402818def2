/*
 * Charging unit with a charging effect at offset (-90, 140). Its normal attack either fires a 3D
 * bullet or, for a power attack, places a damage-over-time area built from the passive's current
 * stack data. Its skill triggers enemySkillHittedMotion at shot time, after the pause is released
 * on the player side.
 */
using UnityEngine;

public class C0129Manager : UnitChargingManager {
	public C0129Manager() : base() {}

	protected override void chargingAction() {
		base.chargingAction();
		makeChargingEffect(-90f, 140f);
	}

	protected override void checkNormalAttackActionOnFrame() {
		if(!isNormalAttackHitted && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
			isNormalAttackHitted = true;

			if(isPowerNormalAttackActionStarted) {
				var stackData = passiveManager.currentStackData;

				var ratio = stackData.value2;
				// Example: duration 3, durationUp 0.5 and bufLevel 3 give 3 + 2 * 0.5 = 4.
				var dur = stackData.duration + ((stackData.bufLevel - 1) * stackData.durationUp);
				// The area's x comes from the normal attack range and the stack's value3.
				var areaPos = getMaximumTargetPositionX(atkModelManager.normalAttackModel.attackRange, stackData.value3);

				var _dotdamageTick = (stackData.value1 + ((stackData.bufLevel - 1) * stackData.valueUp1));
				// Truncated: a tick of 0.25 gives 4 beams, and a tick of 0.3 gives 3.
				int beamCount = (int)((1f / _dotdamageTick));

				var areaObj = CommonPool.AddChild(myTransform.parent.gameObject, atkModelManager.normalAttackModel.addEffectObjPath);
				// The area is parented to the unit's parent at ground height.
				areaObj.transform.localPosition = new Vector3(areaPos, 0f, 0f);

				BulletAreaDotManager dotManager = areaObj.GetComponent<BulletAreaDotManager>();
				dotManager.init(this, atkModelManager.normalAttackModel, ratio, dur, stackData.dotDelayTick, beamCount, true);
			}
			else {
				shot3DBullet();
			}
		}
	}

	protected override void checkSkillActionOnFrame() {
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;

				resumeAfterSkillStart();
			}
			else if(isResumeSkill) {
				if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
					enemySkillHittedMotion();
					
					releaseSkillPause();
					isSkillStart = false;
					isResumeSkill = false;
				}
			}
		} else {
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}
			
			if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				enemySkillHittedMotion();
				
				isSkillStart = false;
				isResumeSkill = false;
			}
		}
	}

	/// <summary>
	/// Only defers to the base result.
	/// </summary>
	protected override UnitManager getLeadEnemy() {
		return base.getLeadEnemy();	
	}
}
