/*
 * Times a rapid multi-hit skill. While the animation time is between 0.8 and 2.7 s, the unit deals
 * up to seven hits spaced 0.17 s apart. When the model's hit time is reached, it deals a closing
 * hit and ends the skill. hitCount is reset at skill start and again at the ally resume step.
 * Every hit passes maxHitCount, which is 7, as damageDevide.
 */
using UnityEngine;
using Spine;
using JsonFx.Json;

public class C0082Manager : UnitManager
{
	private int hitCount;

	private int maxHitCount = 7;

	protected override void startSkillAni ()
	{
		base.startSkillAni ();
		hitCount = 0;
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				isResumeSkill = true;

				//스킬 공격을 하기 전에 레이어 우선순위 올려준다
				parentBattle.changeLayerForSkill (this, false);
				resumeAfterSkillStart ();

				hitCount = 0;
			}

			if (isResumeSkill) {
				// Uses a fixed 0.5 s mark instead of a time taken from the model.
				if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= 0.5f) {
					//아군 스킬모션 나올때 딤 어둡게..
					parentBattle.showSkillDarkLayer (false);

					parentBattle.perfectCancelZoomOut ();

					isPerfectCancelZoomOuted = true;
				}

				// The closing hit is checked first, so once the hit time is reached, no further
				// spaced hits are dealt.
				if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
					isSkillStart = false;
					isResumeSkill = false;
					forceVectorX = 0f;
					forceVectorY = 0f;
					enemySkillHittedMotion (false, maxHitCount, false);
				} else if (skillAniEntry.Time >= 0.8f && skillAniEntry.Time < 2.7f && hitCount < 7 && skillAniEntry.Time >= 0.8f + hitCount * 0.17f) {
					if (hitCount == maxHitCount) {
						isSkillStart = false;
						isResumeSkill = false;
						forceVectorX = 0f;
						forceVectorY = 0f;
					} else {
						forceVectorX = 0f;
						forceVectorY = 100f;
					}
					enemySkillHittedMotion (false, maxHitCount, false);

					hitCount++;

					// The pause is released once, on the first spaced hit only.
					if (hitCount == 1) {
						releaseSkillPause ();
					}
				}
			}
		} else {
			// Enemies use the same schedule but never release the skill pause here.
			if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				isSkillStart = false;
				forceVectorX = 0f;
				forceVectorY = 0f;
				enemySkillHittedMotion (false, maxHitCount, false);
			} else if (skillAniEntry.Time >= 0.8f && skillAniEntry.Time < 2.7f && hitCount < 7 && skillAniEntry.Time >= 0.8f + hitCount * 0.17f) {
				if (hitCount == maxHitCount) {
					isSkillStart = false;
					forceVectorX = 0f;
					forceVectorY = 0f;
				} else {
					forceVectorX = 0f;
					forceVectorY = 100f;
				}
				enemySkillHittedMotion (false, maxHitCount, false);

				hitCount++;
			}
		}
	}
}
