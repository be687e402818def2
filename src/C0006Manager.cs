/*
 * Gives a charging unit a skill that fires one particle bullet, whose prefab is chosen by the
 * charge rate. The bullet is handed the enemies inside attack range through
 * BulletSkillParticleManager. Charging adds a charge effect and a skill-use particle effect, and
 * on the player side that effect's playback speed follows the skill animation timescale. The
 * player side waits for the resume step before firing and then releases the skill pause. The enemy
 * side fires at shot time directly and closes its force-cancel window once that time passes.
 */
using UnityEngine;

public class C0006Manager : UnitChargingManager
{
	/// <summary>
	/// Replaced by a new effect on each chargingAction call.
	/// </summary>
	private GameObject skillUseEffectObj;
	protected override void chargingAction()
	{
		base.chargingAction();
		makeChargingEffect(50,89);

		skillUseEffectObj = NGUITools.AddChild(aniObj,ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
		skillUseEffectObj.transform.localPosition = new Vector3(79,135 ,myTransform.localPosition.z-0.01f);
	}

	protected override void changeSkillAniTimescale(float timescale)
	{
		base.changeSkillAniTimescale(timescale);

		if(skillUseEffectObj!= null && !isEnemy)
		{
			// Every particle system under the effect gets the same speed, so it stays in step with
			// a slowed or paused skill animation.
			ParticleSystem[] allParticleSystem = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p in allParticleSystem)
			{
				p.playbackSpeed = timescale;
			}
		}
	}

	protected override void checkSkillActionOnFrame()
	{
		if(!isEnemy)
		{
			if(!isResumeSkill && skillAniEntry.Time>=_atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				parentBattle.changeLayerForSkill(this, false);
				resumeAfterSkillStart();
			}
			if(isResumeSkill && skillAniEntry.Time>=_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
			{
				GameObject skillObj = null;

				float rate = getChargingRate();
				// getChargingRate chooses which bullet prefab is used.
				skillObj = CommonPool.AddChild(myTransform.parent.gameObject,UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs ,rate));
				BulletSkillParticleManager bulletParticle = skillObj.GetComponent<BulletSkillParticleManager>();
				BetterList<UnitManager> actualTargets  = null;		
				actualTargets = getAllEnemyInsideRange(this,_atkModelManager.currentSkillModel.attackRange);
				// The animation container's x scale is passed along with the targets.
				bulletParticle.init(this,aniContainerObj.transform.localScale.x,_commonModel,actualTargets,false);
				isSkillStart = false;
				// Clearing isResumeSkill keeps this branch from running again on later frames.
				isResumeSkill = false;
			
				releaseSkillPause();
			}
		}
		else
		{
			// Once forceCancelTimeAfterStart is reached, the enemy unit's skill can no longer be
			// force-cancelled.
			if(canForceCancel && skillAniEntry.Time>= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				canForceCancel = false;
			}

			if(skillAniEntry.Time>=_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
			{
				GameObject skillObj = null;
				
				float rate = getChargingRate();

				skillObj = CommonPool.AddChild(myTransform.parent.gameObject,UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs ,rate));
				BulletSkillParticleManager bulletParticle = skillObj.GetComponent<BulletSkillParticleManager>();
				BetterList<UnitManager> actualTargets  = null;		
				actualTargets = getAllEnemyInsideRange(this,_atkModelManager.currentSkillModel.attackRange);
				bulletParticle.init(this,aniContainerObj.transform.localScale.x,_commonModel,actualTargets,false);
				isSkillStart = false;
			}
		}
	}
}
