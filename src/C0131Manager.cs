/*
 * Charging unit that spawns a skill-use effect under the battle object at each skill animation
 * start, matches its particles to the skill timescale on the player side, and returns it to the
 * pool on cancel. Its power normal attack runs the passive stack calculation instead of firing a
 * bullet.
 */
using UnityEngine;
using Spine;

public class C0131Manager : UnitChargingManager {
	private GameObject skillUseEffectObj;

	public C0131Manager() : base() {}

	protected override void chargingAction() {
		base.chargingAction();
		makeChargingEffect(0f, 328f);
	}

	protected override void startSkillAni() {
		base.startSkillAni();

		// A new effect is spawned on every start and the field is overwritten.
		skillUseEffectObj = CommonPool.AddChild(getBattle().gameObject, UnitFactory.getSkillUseEffectPrefabPath(UnitId));
	}

	protected override void changeSkillAniTimescale(float timescale) {
		base.changeSkillAniTimescale(timescale);

		// Enemy effects keep their own particle speed.
		if(skillUseEffectObj != null && isEnemy == false) {
			var particles = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particles) {
				particle.playbackSpeed = timescale;
			}
		}
	}

	protected override void cancelSkillAttack(string skillCancelStr, bool isForce = false) {
		base.cancelSkillAttack(skillCancelStr, isForce);

		if(skillUseEffectObj != null) {
			CommonPool.returnToPool(skillUseEffectObj);
			// Cleared so a later timescale change cannot touch a pooled object.
			skillUseEffectObj = null;
		}
	}

	protected override void checkNormalAttackActionOnFrame() {
		if(!isNormalAttackHitted && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
			isNormalAttackHitted = true;

			if(isPowerNormalAttackActionStarted) {
				_passiveManager.calculateStackPassive();
			}
			else {
				shotBullet();
			}
		}
	}
}
