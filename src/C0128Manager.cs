/*
 * Charging unit that adds a charging effect at offset (70, 185) and fires its skill bullet when
 * the skill animation reaches shot time. The player side first resumes from the skill pause; the
 * enemy side closes the force-cancel window.
 */
using UnityEngine;

public class C0128Manager : UnitChargingManager {
	public C0128Manager() : base() {}

	protected override void chargingAction() {
		base.chargingAction();
		makeChargingEffect(70f, 185f);
	}

	protected override void checkSkillActionOnFrame() {
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;

				resumeAfterSkillStart();
			}
			else if (isResumeSkill) {
				if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
					shotSkillBullet();
					
					releaseSkillPause();
					isSkillStart = false;
					isResumeSkill = false;
				}
			}
		} else {
			if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}
			
			if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				shotSkillBullet();

				isSkillStart = false;
				isResumeSkill = false;
			}
		}
	}
}
