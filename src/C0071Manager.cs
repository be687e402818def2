/*
 * Times one unit's attacks by checking animation time every frame. Normal attacks are handled only
 * for melee units: the unit tweens forward, lands one hit by one of three routes, then tweens
 * back. The skill spawns a weapon effect when it starts. It then lands two half-damage hits 0.6 s
 * apart through the overridden enemySkillHittedMotion. hitCount is reset in startSkillAni and
 * shared by both skill branches, so each hit fires on one frame only.
 */
using UnityEngine;
using Spine;
using JsonFx.Json;

public class C0071Manager : UnitManager
{
	/// <summary>
	/// Number of skill hits already landed in the current skill, from 0 to 2; it is reset in
	/// startSkillAni.
	/// </summary>
	private int hitCount;

	/// <summary>
	/// Weapon effect spawned at skill start; changeSkillAniTimescale keeps its particles in step
	/// with the skill speed.
	/// </summary>
	private GameObject skillUseEffectObj;

	/// <summary>
	/// The first branch runs until the hit lands. After that, isNormalAttackHitted routes later
	/// frames to the tween-back check.
	/// </summary>
	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!isNormalAttackHitted) {
			// Units that are not melee get no normal-attack action from this override.
			if (_atkModelManager.normalAttackModel.isMeleeUnit) {
				//근거리 유저는 공격시 이동형 타입이 있다.
				if (_atkModelManager.normalAttackModel.needAttackTween && !isNormalTweenGoStart && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.tweenFowardAniTime) {
					isNormalTweenGoStart = true;
					isCheckApproachUnit = true;
					tweenNormalAttackMove (true);
				}

				//공격 시작후 실제 발동하는 시간이 있는것
				if (normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
					// Only one route is taken per attack, in this order: a stacked area hit when
					// nextStackHitArea is positive, else a bullet during a power attack, else one
					// direct hit on currentEnemyUnit.
					isNormalAttackHitted = true;
					isCheckApproachUnit = false;	//공격이 끝나고 유닛어프로치는 멈춘다

					//파워고유 스킬 있는놈
					if (nextStackHitArea > 0f) {
						enemyNormalAreaHittedMotion ();
					}
					else if (isPowerNormalAttackActionStarted) {
						shot3DBullet (0f, false, false, 1, 0f, 0f, true);
					}
					else {
						hitEnemyAction (currentEnemyUnit);
					}
				}
			}
		}
		else {
			//근거리 유저는 공격시 이동형 타입이 있다.
			if (_atkModelManager.normalAttackModel.isMeleeUnit && _atkModelManager.normalAttackModel.needAttackTween && !isNormalTweenBackStart && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.tweenBackAniTime) {
				// isNormalTweenBackStart keeps the return tween to one start per attack.
				isNormalTweenBackStart = true;
				tweenNormalAttackMove (false);
			}
		}
	}

	//C0071용
	protected override void startSkillAni ()
	{
		base.startSkillAni ();

		hitCount = 0;
		// Loads the prefab for this UnitId under aniObj, so the effect moves and scales with the
		// unit's animation.
		skillUseEffectObj = NGUITools.AddChild (aniObj, ResourceFactory.Load (UnitFactory.getSkillUseEffectPrefabPath (UnitId)) as GameObject);
		skillUseEffectObj.transform.localPosition = new Vector3 (123f, 60f, 0f);
	}

	protected override void changeSkillAniTimescale (float timescale)
	{
		base.changeSkillAniTimescale (timescale);

		// Only an ally's effect follows the new speed. For example, a timescale of 0.5 halves the
		// playbackSpeed of every child particle system.
		if (skillUseEffectObj != null && !isEnemy) {
			//적은 무기이펙트는 무조건 1배속
			ParticleSystem[] particleSystems = skillUseEffectObj.GetComponentsInChildren<ParticleSystem> ();

			foreach (ParticleSystem particle in particleSystems) {
				particle.playbackSpeed = timescale;
			}
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			// For allies, the hit checks below wait until resumeAfterSkillStart has run.
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			if (isResumeSkill) {
				// Darkens the screen and zooms out 0.3 s before the first hit. For example, with a
				// hit time of 1.2 this runs once at 1.0, guarded by isPerfectCancelZoomOuted.
				if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) {
					//아군 스킬모션 나올때 딤 어둡게..
					parentBattle.showSkillDarkLayer (false);

					parentBattle.perfectCancelZoomOut ();

					isPerfectCancelZoomOuted = true;
				}

				// With a hit time of 1.2, the first hit lands at 1.2 with force (1, 100). The
				// second lands at 1.8 with no force and ends the skill. Because the checks are
				// else-if, at most one hit lands per frame.
				if (hitCount < 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
					forceVectorX = 1f;
					forceVectorY = 100f;
					enemySkillHittedMotion (false, 1, false);

					hitCount++;
				} else if (hitCount < 2 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.6f) {
					forceVectorX = 0f;
					forceVectorY = 0f;
					enemySkillHittedMotion (false, 1, false);

					hitCount++;

					isResumeSkill = false;
					isSkillStart = false;
				}
			}
		} else {
			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}


			// Enemies use the same two-hit timing, but have no resume step and no zoom.
			if (hitCount < 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
				forceVectorX = 1f;
				forceVectorY = 100f;
				enemySkillHittedMotion (false, 1, false);

				hitCount++;
			} else if (hitCount < 2 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.6f) {
				forceVectorX = 0f;
				forceVectorY = 0f;
				enemySkillHittedMotion (false, 1, false);

				hitCount++;

				isSkillStart = false;
			}
		}
	}

	/// <summary>
	/// Hits up to targetingCount live units from getHitEnemyList. Each one rolls hit, critical,
	/// guard, immunity or evasion, and every landed hit deals half the computed damage.
	/// </summary>
	protected override void enemySkillHittedMotion (bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
		bool isSkillActionStart = true;
		// When isAirboneCheck is set, the whole hit is skipped unless isAirboneNow returns true.
		if (isSkillActionStart && isAirboneCheck) {
			isSkillActionStart = isAirboneNow ();
		}


		bool isReallySkillHitted = false;
		// A dead attacker, or one showing the perfect cancel effect, hits nothing. The pause is
		// still released at the end.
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
						// Result codes: 2 is a critical hit, any other positive value is a normal
						// hit, -2 is a perfect guard, -1 is immune, and anything else is an evade.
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

							// Halved and rounded up, so 101 becomes 51. Over the two skill hits,
							// the total is close to the full damage.
							currentDamage = Mathf.CeilToInt (currentDamage / 2f) ;

							//흡혈이 있다면
							doVamp (this, hitUnit, _atkModelManager.currentSkillModel, currentDamage);

							doSkillOptionOnHitted (this, _atkModelManager.currentSkillModel, currentDamage);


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

		// If nothing was hit, the pause is released here instead, so every call ends the skill
		// pause one way or the other.
		if (!isReallySkillHitted) {
			releaseSkillPause ();
		}
	}
}
