/*
 * Handles one unit's buff skill and its targeting. At the hit time, skillAction shakes the camera
 * and applies the current skill's buffs or debuffs. When a stacked shield buff is applied, its
 * targets are chosen as the allies with the lowest HP fraction, up to the count given in value4.
 */
using UnityEngine;

public class C0119Manager : UnitManager
{
	protected override void checkSkillActionOnFrame ()
	{
		// Reads the animation time once, so both checks in this frame compare the same value.
		float delta = this.skillAniEntry.Time;
		if (!this.isEnemy) {
			if (!this.isResumeSkill && delta >= this._atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.resumeAfterSkillStart ();
			}

			if (this.isResumeSkill && delta >= this.atkModelManager.currentSkillModel.hitTimeAfterAttackStart) { 
				skillAction ();
				this.releaseSkillPause ();
				this.isSkillStart = false;
				this.isResumeSkill = false;
			}
		} else {
			if (delta >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				skillAction ();
				this.isSkillStart = false;
			}
		}
	}

	public override BetterList<UnitManager> getBufTargetUnitList (UnitManager caster, BufCompnentData debuf, UnitManager target)
	{
		// Only the shield buf with isNextStackBufAction set uses the custom targeting; every other
		// case uses the base selection.
		if (isNextStackBufAction && debuf != null && debuf.bufId.CompareTo ("shield") == 0) {
			// value4 holds the number of targets, truncated to an int.
			int targetCnt = (int)debuf.value4;
			BetterList<UnitManager> list = getAllMine (caster);
			// sort in current HP
			for (int i = 0; i < list.size; i ++) {
				for (int j = (i + 1); j < list.size; j ++) {
					// Orders allies in ascending order of current HP over max HP. For example,
					// units at 0.8 and 0.3 swap, so the 0.3 unit comes first.
					float percent1 = list [i].commonModel.currentHp / (float)list [i].commonModel.calculatedUnitMaxHp;
					float percent2 = list [j].commonModel.currentHp / (float)list [j].commonModel.calculatedUnitMaxHp;
					if (percent1 > percent2) {
						UnitManager temp1 = list [i];
						UnitManager temp2 = list [j];
						list.RemoveAt (i);
						list.Insert (i, temp2);
						list.RemoveAt (j);
						list.Insert (j, temp1);
					}
				}
			}

			BetterList<UnitManager> returnList = new BetterList<UnitManager> ();
			// Takes the first targetCnt allies, or fewer if there are fewer. A count of 0 returns
			// an empty list.
			for (int i= 0; i < targetCnt && i < list.size; i++) {
				returnList.Add (list [i]);
			}

			return returnList;
		}

		return base.getBufTargetUnitList (caster, debuf, target);
	}

	private void skillAction ()
	{
		this.parentBattle.shakeCamera (this._atkModelManager.currentSkillModel.cameraShakeType);
		this.calculateBufOrDebuf (this, this._atkModelManager.currentSkillModel, this.currentEnemyUnit);
	}
}
