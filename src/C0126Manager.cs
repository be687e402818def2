/*
 * Unit with no skill: shotSkill does nothing, and attackEnemy only clears attack flags and returns
 * to WAITING_ATTACK without attacking. When hit, it takes no horizontal force and at most 300
 * vertical force, plays its hit animation, and becomes HITTING unless it is under a control
 * effect.
 */
using UnityEngine;
using Spine;

public class C0126Manager : UnitManager {
	public C0126Manager() : base() {}

	/*
	 * 스킬 사용안함
	 */
	protected override void shotSkill(int pileCount = 1, bool isSkillOn = true) {}

	protected override void attackEnemy() {
		normalAttackWaitingDelta = 0f;
		isSkillStart = false;
		isNormalAttackStart = false;
		isNormalAttackHitted = false;
		isNormalTweenGoStart = false;
		isNormalTweenBackStart = false;
		isCheckApproachUnit = false;

		if (normalAttackAniEntry != null) {
			normalAttackAniEntry = null;
		}
		
		currentState = UNIT_STATE.WAITING_ATTACK;
	}

	protected override void forceUnitHit(float x, float y, AttackModel atkModel, UnitManager attacker = null) {
		if (isEnemy) {
			destroyEnemySkillWarning();
		}

		x = 0;

		// Example: a vertical force of 450 is cut to 300.
		if (y > 300)
			y = 300;

		Vector2 newForce = new Vector2(x, y);
		
		// The starting height is recorded only at the first hit of a hit-moving sequence.
		if (!isHitMoving)
			hitMovingFirstY = myTransform.localPosition.y;
		isHitMoving = true;

		// hack: 반대방향으로 넉백
		if (isEnemy) {
			if (hitMovingVx < newForce.x)
				hitMovingVx = newForce.x;
		} else {
			if (Mathf.Abs(hitMovingVx) < newForce.x)
				hitMovingVx = -newForce.x;
		}

		if (hitMovingVy < newForce.y)
			hitMovingVy = newForce.y;
		
		// Above 10 upward speed counts as airborne: stand is queued after the hit animation and
		// continueHittingCount is reset.
		if (hitMovingVy > 10f) {
			mainAni.state.SetAnimation(0, getAniName("hit"), false);
			mainAni.state.AddAnimation(0, getAniName("stand"), true, 0f);
			isHitMovingInAirNow = true;
			continueHittingCount = 0;
		}
		else {
			mainAni.state.SetAnimation(0, getAniName("hit"), false);
			isHitMovingInAirNow = false;
		}
		
		// Stun, freeze, paralysis, fear and stone curse keep their state instead of becoming
		// HITTING.
		if (currentState != UNIT_STATE.STUN &&
		    currentState != UNIT_STATE.FROZEN &&
		    currentState != UNIT_STATE.PARALIZE &&
		    currentState != UNIT_STATE.FEAR &&
		    currentState != UNIT_STATE.STONE_CURSE) {
			currentState = UNIT_STATE.HITTING;
		}
	}
}
