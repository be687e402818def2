/*
 * Controls one unit's attack timing. Its normal attack fires one 3D bullet once the animation
 * passes the range-object time, and its skill spawns a charm effect on every enemy before applying
 * the skill model's buff or debuff. At grade 6 and above, while its passive is in use, a single
 * hit is capped at half the unit's max HP.
 */
using UnityEngine;


public class C0123Manager : UnitManager {

	public C0123Manager() : base() {}

	// hack: attack 중 버프 해제가되도, 할 동작을 지속해서 하도록..
	protected override void checkNormalAttackActionOnFrame() {
		// The isNormalAttackHitted guard keeps it to one shot per attack animation.
		if (!isNormalAttackHitted && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
			isNormalAttackHitted = true;

			shot3DBullet();
		}
	}

	protected override void checkSkillActionOnFrame() {
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				// Moves the unit off the skill layer as the player-side skill resumes.
				parentBattle.changeLayerForSkill(this, false);
				resumeAfterSkillStart();
			}

			if (isResumeSkill) {
				if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {

					skillAction();

					releaseSkillPause();
					isSkillStart = false;
					isResumeSkill = false;
				}
			}
		} else {
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}
			
			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
				skillAction();
				isSkillStart = false;
			}
		}
	}

	/*
	 * 같이있는 패시브로 인해 그로기가 뜨지않도록해야함.
	 */
	protected override int calculateHitterPassive(int damage) {
		if (isUsingPassive && commonModel.grade >= 6) {
			// Example: a max HP of 10,000 gives a cap of 5,000, so a 7,000 hit becomes 5,000 and a
			// 3,000 hit passes unchanged.
			var maxDmg = Mathf.FloorToInt(commonModel.calculatedUnitMaxHp * 0.5f);
			var dmg = damage > maxDmg ? maxDmg : damage;

			return dmg;
		}
		else {
			return base.calculateHitterPassive(damage);
		}
	}

	private void skillAction() {
		var enemies = getBattle().getAllEnemy();
		for(var i = 0; i < enemies.size; i++) {
			var target = enemies[i];

			var skilleff = CommonPool.AddChild(target.getAniContainer(), "prefabs/battle/skilluseeffect/C0123skilluseeffectPrefab");
			var skilleffLocalPosY = target.baseStatModel.unitHeight;
			// Centers the effect vertically on each target by using half its unit height.
			var skilleffCenPosY = skilleffLocalPosY / 2f;

			(skilleff.transform.FindChild("NormalHitted").GetComponent<SkeletonAnimation>()).state.SetAnimation(0, "charm", false);
			skilleff.transform.localPosition = new Vector3(0f, skilleffCenPosY, 0f);
		}

		// Applied once, with currentEnemyUnit as the target, after every enemy has its effect.
		calculateBufOrDebuf(this, _atkModelManager.skillAttackModel1, currentEnemyUnit);
	}
}
