/*
 * Times a multi-hit skill whose hit count depends on the unit's grade. startSkillAni resets
 * hitCount and sets maxHitCount. The frame check then lands evenly spaced hits 0.2 s apart,
 * followed by a last hit 0.4 s later that ends the skill. Every hit goes through the overridden
 * enemySkillHittedMotion, which deals one sixth of the computed damage per target.
 */
using UnityEngine;
using Spine;
using JsonFx.Json;

public class C0073Manager : UnitManager
{
	/// <summary>
	/// Hits landed so far in this skill. Unlike the other units, it is incremented before each hit
	/// is dealt.
	/// </summary>
	private int hitCount;

	/// <summary>
	/// Total hits for the skill, set by grade in startSkillAni.
	/// </summary>
	private int maxHitCount = 6;

	protected override void startSkillAni ()
	{
		base.startSkillAni ();

		hitCount = 0;

		// Grade 3 or lower gives 3 hits, grade 4 gives 6, and grade 5 or higher gives 7.
		if (commonModel.grade < 4) {
			maxHitCount = 3;
		} else if (commonModel.grade < 5){
			maxHitCount = 6;
		} else {
			maxHitCount = 7;
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			if (isResumeSkill) {
				if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) {
					//아군 스킬모션 나올때 딤 어둡게..
					parentBattle.showSkillDarkLayer (false);

					parentBattle.perfectCancelZoomOut ();

					isPerfectCancelZoomOuted = true;
				}

				// The time is tested with hitCount before it is incremented. With 6 hits and a hit
				// time of 1.0, the forced hits land at 1.0, 1.2, 1.4, 1.6 and 1.8. The final hit
				// lands at 1.0 + 5 × 0.2 + 0.4 = 2.4 and carries no force.
				if (hitCount < maxHitCount - 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + hitCount * 0.2f) {
					hitCount++;
					forceVectorX = 1f;
					forceVectorY = 100f;
					enemySkillHittedMotion (false, 1, false);
				} else if (hitCount == maxHitCount - 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + hitCount * 0.2f + 0.4f) {
					hitCount++;
					forceVectorX = 0f;
					forceVectorY = 0f;
					enemySkillHittedMotion (false, 1, false);

					isResumeSkill = false;
					isSkillStart = false;
				}
			}
		} else {
			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}

			// Enemies follow the same schedule, but only clear isSkillStart when the skill ends.
			if (hitCount < maxHitCount - 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + hitCount * 0.2f) {
				hitCount++;
				forceVectorX = 1f;
				forceVectorY = 100f;
				enemySkillHittedMotion (false, 1, false);
			} else if (hitCount == maxHitCount - 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + hitCount * 0.2f + 0.4f) {
				hitCount++;
				forceVectorX = 0f;
				forceVectorY = 0f;
				enemySkillHittedMotion (false, 1, false);

				isSkillStart = false;
			}
		}
	}

	/// <summary>
	/// Same hit resolution as a single-target skill, except that each landed hit deals a sixth of
	/// the damage and resets the target's continuous-hit count first.
	/// </summary>
	protected override void enemySkillHittedMotion (bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
		bool isSkillActionStart = true;
		if (isSkillActionStart && isAirboneCheck) {
			isSkillActionStart = isAirboneNow ();
		}


		bool isReallySkillHitted = false;
		if (currentState != UNIT_STATE.DEAD && isSkillActionStart
			&& !isShowPerfectCancelEffect) {

			//리스트에 들어있는 유닛 전체 hitt 모션
			playUnitSound (_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);
			parentBattle.shakeCamera (_atkModelManager.currentSkillModel.cameraShakeType);
			BetterList<UnitManager> hitEnemyList = getHitEnemyList ();
			if (hitEnemyList != null) {
				UnitManager hitUnit = null;
				for (int i = 0; i < hitEnemyList.size && i < _atkModelManager.currentSkillModel.targetingCount; i++) {
					hitUnit = hitEnemyList [i];
					if (hitUnit != null && hitUnit.CurrentState != UNIT_STATE.DEAD) {
						int isHit = UnitFactory.isHitAndCritical (this, _atkModelManager.currentSkillModel, hitUnit);
						if (isHit > 0) {
							//피격 패시브 체크(처음맞을때만 체크)
							hitUnit.passiveManager.passiveOnHitted (this);
							hitUnit.passiveManager.passiveOnImSkillHitted ();

							bool isCritical = (isHit == 2);
							if (isCritical) {
								_passiveManager.passiveOnAttackCri ();
							}

							int currentDamage = UnitFactory.calculateDamage (this, _atkModelManager.currentSkillModel, hitUnit, isCritical, UnitFactory.ATTACK_TYPE.NONE);


							// The divisor is always 6, whatever maxHitCount is. For example, 100
							// damage becomes 17 per hit, so 3, 6 or 7 hits deal about 51, 102 or
							// 119 in total.
							currentDamage = Mathf.CeilToInt (currentDamage / 6f) ;

							//흡혈이 있다면
							doVamp (this, hitUnit, _atkModelManager.currentSkillModel, currentDamage);

							doSkillOptionOnHitted (this, _atkModelManager.currentSkillModel, currentDamage);

							// Resets the target's continuous-hit count before each hittedMotion
							// call.
							hitUnit.initContinueHittingCount ();
							hitUnit.hittedMotion (this, _atkModelManager.currentSkillModel, currentDamage, isCritical, true, true, forceVectorX, forceVectorY);

							passiveManager.passiveOnAllAttack (hitUnit);
							if (isSpecial) {
								passiveManager.passiveOnSpecialTimingAttack (hitUnit);
							}

							releaseSkillPause ();

							isReallySkillHitted = true;
						}
						else if (isHit == -2) {
							//퍼펙트 가드
							hitUnit.perfectGuardMotion ();
						}
						else if (isHit == -1) {
							//무효
							hitUnit.immuneMotion ();
						}
						else {
							//회피
							hitUnit.evadeMotion (true);
						}
					}
				}
			}
		}

		// Releases the skill pause even when no target was hit.
		if (!isReallySkillHitted) {
			releaseSkillPause ();
		}
	}

}
