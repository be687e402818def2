/*
 * Gives a unit a skill that deals no direct damage: at hit time it shakes the camera and applies
 * the skill's buff or debuff to the current enemy unit. startSkillAni attaches a particle effect
 * to the animation container. On the player side its particles follow the skill animation speed.
 * The player side waits for the resume step and releases the skill pause after applying the
 * effect, while the enemy side applies it at hit time.
 */
using UnityEngine;
public class C0008Manager : UnitManager
{
	private GameObject skillUseEffectObj;
	protected override void startSkillAni()
	{
		base.startSkillAni();

		GameObject obj = ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(baseStatModel.prefabs)) as GameObject;
		skillUseEffectObj = NGUITools.AddChild(aniContainerObj,obj);
		skillUseEffectObj.transform.localPosition = new Vector3(0,0 ,-10);

	}

	protected override void changeSkillAniTimescale(float timescale)
	{
		base.changeSkillAniTimescale(timescale);

		if(skillUseEffectObj!= null && !isEnemy)
		{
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
			if(!isResumeSkill && skillAniEntry.Time>=_atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				parentBattle.changeLayerForSkill(this, false);
				resumeAfterSkillStart();
			}
			if(isResumeSkill && skillAniEntry.Time>=_atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
			{
				// Clearing isResumeSkill before skillAction keeps this player branch from applying
				// the effect again on later frames.
				isSkillStart = false;
				isResumeSkill = false;
				skillAction();
				releaseSkillPause();
			}
		}
		else
		{
			if(skillAniEntry.Time>=_atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
			{
				isSkillStart = false;
				skillAction();
			}
		}
	}

	private void skillAction()
	{
		parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);
		// Reads currentSkillModel, not skillAttackModel1, for both the shake type and the effect.
		calculateBufOrDebuf(this, _atkModelManager.currentSkillModel, currentEnemyUnit);
	}
}
