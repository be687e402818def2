/*
 * Gives a unit a 3D bullet normal attack and a one-shot skill that shakes the camera and applies
 * the current skill model's buff or debuff to the current enemy unit.
 */
using UnityEngine;

public class L013Manager : UnitManager
{
	#region for Battle

	protected override void checkNormalAttackActionOnFrame()
	{
		if (isNormalAttackHitted == false && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
		{
			isNormalAttackHitted = true;
			shot3DBullet(0, false, false, 1);
		}
	}

	protected override void checkSkillActionOnFrame()
	{
		if (isEnemy == false)
		{
			if(isResumeSkill == false && skillAniEntry.Time >= atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				
				parentBattle.changeLayerForSkill(this, false);
				
				resumeAfterSkillStart();
			}
			
			// The player side fires once at shot time plus hit time, clearing both flags first so
			// later frames skip this block.
			if(isResumeSkill == true && skillAniEntry.Time >= atkModelManager.currentSkillModel.shotTimeAfterSkillStart + atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
			{
				isSkillStart = false;
				isResumeSkill = false;
				skillAction();
				releaseSkillPause();
			}
		}
		else
		{
			// The enemy side waits only for the hit time, with no resume step.
			if(skillAniEntry.Time >= atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
			{
				isSkillStart = false;
				skillAction();
			}
		}
	}

	private void skillAction()
	{
		parentBattle.shakeCamera(atkModelManager.currentSkillModel.cameraShakeType);
		calculateBufOrDebuf(this, atkModelManager.currentSkillModel, currentEnemyUnit);
	}

	#endregion
}
