/*
 * Drives a unit whose skill becomes uncancellable 0.9 seconds before its hit time and deals one
 * hit at that time. The player side also resumes the battle and zooms out 0.3 seconds before the
 * hit. For example, with hitTimeAfterAttackStart at 1.5, immunity starts at 0.6, the zoom at 1.2
 * and the hit at 1.5.
 */
using UnityEngine;
using Spine;

public class L009Manager : UnitManager
{
	private bool isSkillCancelImmune;
	
	public L009Manager ()
	{
	}
	
	protected override void cancelSkillAttack (string skillCancelStr = null, bool isForce = false)
	{
		// During the immune window, or when there is no skill animation, a cancel only releases
		// the pause and clears immunity, so a second cancel goes through.
		if(!this.isSkillCancelImmune && this.skillAniEntry != null)
		{
			base.cancelSkillAttack(skillCancelStr, isForce);
		}
		else
		{
			this.releaseSkillPause();
			this.isSkillCancelImmune = false;
		}
	}
	
	protected override void checkSkillActionOnFrame ()
	{
		if(!this.isEnemy)
		{
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				this.isResumeSkill = true;
				this.resumeAfterSkillStart();
			}
			
			// Immunity begins 0.9 seconds before the hit and is cleared once the hit lands.
			if(!this.isSkillCancelImmune && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.9f)
			{
				this.isSkillCancelImmune = true;
			}
			
			if(!this.isPerfectCancelZoomOuted && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f)
			{
				this.parentBattle.showSkillDarkLayer(false);
				this.parentBattle.perfectCancelZoomOut();
				this.isPerfectCancelZoomOuted = true;
			}
			
			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart)
			{
				this.isResumeSkill = false;
				
				enemySkillHittedMotion(false, 1, false);
				this.isSkillStart = false;
				this.isSkillCancelImmune = false;
			}
		}
		else
		{
			if(!this.isSkillCancelImmune && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.9f)
			{
				this.isSkillCancelImmune = true;
			}
			
			else if(this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
			{
				// Because of the else-if, the hit lands on a frame after immunity was set, never
				// on the same frame.
				this.isSkillStart = false;
				enemySkillHittedMotion(false, 1, false);
				this.isSkillCancelImmune = false;
			}			
		}
	}
}//End of L009Manager
