/*
 * Charging unit whose skill works in two stages. At shot time it spawns a separate effect playing
 * "Sbullet"; then checkSkillBulletOnFrame triggers enemy hit motion when that effect's own
 * animation reaches the hit time. The player side zooms out 0.3 s before the shot and runs the
 * effect at a timescale tied to the skill pause until releaseSkillPause resets it. Normal bullets
 * are shot with a zero first argument.
 */
using UnityEngine;
using Spine;

public class C0130Manager : UnitChargingManager {
	//스킬 사용 이펙트
	private GameObject skillEffectObj = null;
	/// <summary>
	/// Kept so the hit stage can read its time and releaseSkillPause can retime it; cleared once
	/// the hit fires.
	/// </summary>
	private TrackEntry skillUseAniEntry = null;

	/// <summary>
	/// Reset on every startSkillAni, set when the effect spawns, and cleared after the hit, so each
	/// cast triggers at most one hit.
	/// </summary>
	private bool isDevideSkillBulletRun = false;

	public C0130Manager() : base() {}

	protected override void chargingAction() {
		base.chargingAction();
		makeChargingEffect(-108f, 328f);
	}

	protected override void startSkillAni() {
		base.startSkillAni();
		isDevideSkillBulletRun = false;
	}

	// 탄속에 상관없이 바로 hitTime에 도달하도록
	protected override void shotBullet(bool isDeco = false, int damageDevide = 1) {
		shot3DBullet(0f, isDeco, false, damageDevide);
	}

	protected override void checkSkillActionOnFrame() {
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;

				resumeAfterSkillStart();
			}
			
			// Runs once per cast, guarded by isPerfectCancelZoomOuted, whether or not the skill
			// has resumed yet.
			if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= (_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart - 0.3f)) {
				parentBattle.showSkillDarkLayer(false);
				parentBattle.perfectCancelZoomOut();
				
				isPerfectCancelZoomOuted = true;
			}
			
			if (isResumeSkill) {
				if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
					isResumeSkill = false;

					CCLog.Log("C0130Manager / run skill use effect!!!");

					skillEffectObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillUseEffectPrefabPath(UnitId));

					SkeletonAnimation skillEffSkeleton = skillEffectObj.GetComponentInChildren<SkeletonAnimation>();
					if (skillEffSkeleton != null) {
						skillUseAniEntry = skillEffSkeleton.state.SetAnimation(0, "Sbullet", false);
						// Set to the inverse of the pause timescale; releaseSkillPause, called a
						// few lines later, replaces it with the battle's current timescale.
						skillUseAniEntry.TimeScale = 1f / AbstractBattleManager.SKILL_PAUSE_TIMESCALE;
		
						// The effect sits at the maximum target x for the skill range, capped by
						// 500, 83 below the parent's origin.
						float halfX = getMaximumTargetPositionX(atkModelManager.skillAttackModel1.attackRange, 500f);
						skillEffectObj.transform.localPosition = new Vector3(halfX, -83f);
					}

					isDevideSkillBulletRun = true;
					
					releaseSkillPause();
					isSkillStart = false;
				}
			}
		} else {
			if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				CCLog.Log("C0130Manager / run skill use effect!!!");

				skillEffectObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillUseEffectPrefabPath(UnitId));
				
				var skillEffSkeleton = skillEffectObj.GetComponentInChildren<SkeletonAnimation>();
				if (skillEffSkeleton != null) {
					skillUseAniEntry = skillEffSkeleton.state.SetAnimation(0, "Sbullet", false);
					
					var halfX = getMaximumTargetPositionX(atkModelManager.skillAttackModel1.attackRange, 500f);
					skillEffectObj.transform.localPosition = new Vector3(halfX, -83f);
					skillEffectObj.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
				}
				
				isDevideSkillBulletRun = true;
				
				isSkillStart = false;
			}
		}
	}

	protected override void checkSkillBulletOnFrame() {
		if (isDevideSkillBulletRun && skillUseAniEntry != null) {
			// The hit time is measured on the effect animation's clock, not on the unit's skill
			// animation.
			if (skillUseAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
				enemySkillHittedMotion();
				
				CCLog.Log("checkSkillBulletOnFrame / enemySkillHittedMotion / skillUseAniEntry.Time[" + skillUseAniEntry.Time + "]");

				isDevideSkillBulletRun = false;
				skillUseAniEntry = null;
			}
		}
	}

	public override void releaseSkillPause() {
		CCLog.Log("release skill pause()");

		base.releaseSkillPause();

		// Runs after the base release so the effect follows the battle timescale.
		if (skillUseAniEntry != null) {
			skillUseAniEntry.TimeScale = parentBattle.getTimescale();
		}
	}
}
