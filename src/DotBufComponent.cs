/*
 * Runs periodic effects for a timed buff. init computes the lifetime from duration and level and
 * takes value2 as the delay before the first tick. Update then adds elapsed time and fires
 * dotMotion every dotDelayTick seconds until the lifetime passes. dotMotion picks its effect by
 * bufId: health or mana restores scaled by max HP or max mana, or an aura that damages enemies
 * near the caster on each tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class DotBufComponent : AbstractBufComponent
{
	private float 	dotDelay;
	private bool 	isFirstHealCalled;
	private float 	limitTime;

	private bool isStartEffect = true;

	private static Dictionary<string, int> arh;
	private static Dictionary<string, int> ari;

	public DotBufComponent() {
	}

	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0) {
		base.init(data, unit, caster, isPassive, showAlert, 0);

		isStartEffect = true;

		// Example: duration 5, durationUp 1 and level 3 give a lifetime of 7 seconds.
		this.limitTime = this.data.duration + (this.data.durationUp* (this.data.bufLevel-1) );
		this.dotDelay = this.data.value2;
		// The first-tick passive hook runs only when there is no initial delay, so a delayed dot
		// skips it.
		this.isFirstHealCalled = (this.dotDelay > 0);

		this.showBufText();
	}

	public void controlTimeLimit (float time) {
		// Subtracting from elapsed time extends the remaining lifetime by that many seconds; a
		// negative value shortens it.
		this.deltaTime -= time;
	}

	private void Update() {
		this.deltaTime += Time.deltaTime;
		if (this.deltaTime > this.limitTime) {
			this.destroyBuf ();
		} else {
			this.dotDelay -= Time.deltaTime;
			if (this.dotDelay <= 0) {
				this.dotMotion();
				// Later ticks use dotDelayTick, which defaults to 1 second unless parsing finds a
				// positive value.
				this.dotDelay = data.dotDelayTick;
			}
		}
	}

	private void dotMotion() {
		// Level bonus added to the rate, (level - 1) * valueUp1, which is zero at level 1.
		float dotHealLevelUpRate = (this.data.bufLevel > 1) ? ((this.data.bufLevel - 1) * this.data.valueUp1) : (0);
		int healValue = 0;
		float pasBufdot = 0f;
		switch (this.data.bufId) {
		    case "dotheal":
			    // Example: value1 0.05, valueUp1 0.01 and level 3 give a rate of 0.07. With 1000 +
			    // 200 max HP that heals 84, and a heal bonus of 0.25 adds 21, for 105.
			    healValue = Mathf.RoundToInt((caster.commonModel.calculatedUnitMaxHp + caster.pasBufModel.unitMaxHp) * (this.data.value1 + dotHealLevelUpRate));
			    if (this.isFirstHealCalled == false) {
				    this.targetUnit.firstDotHealForPassive();
				    this.isFirstHealCalled = true;
			    }

			    pasBufdot = (caster.pasBufModel.pasHealUpRatio + caster.bufModel.healUpRatio);
			    if (pasBufdot > 0) {
				    healValue += (int)(healValue * pasBufdot);
			    }
			    this.targetUnit.dotHealMotion(healValue);
			    break;
		    case "dotheal2":
			    // Unlike dotheal, the amount scales with the target's max HP, while the bonus
			    // ratio still comes from the caster.
			    healValue = Mathf.RoundToInt((targetUnit.commonModel.calculatedUnitMaxHp + targetUnit.pasBufModel.unitMaxHp) * (this.data.value1 + dotHealLevelUpRate));
			    if (this.isFirstHealCalled == false) {
				    this.targetUnit.firstDotHealForPassive();
				    this.isFirstHealCalled = true;
			    }

			    pasBufdot = (caster.pasBufModel.pasHealUpRatio + caster.bufModel.healUpRatio);
			    if (pasBufdot > 0) {
				    healValue += (int)(healValue * pasBufdot);
			    }

			    if (this.isStartEffect) {
				    this.isStartEffect = false;
				    string addEffectPath = null;
				    AttackModel atkModel = caster.atkModelManager.normalAttackModel;
				    // The one-time effect depends on caster grade: 4 or lower, 5, and 6 each have
				    // their own, and any other grade adds none.
				    if (getCasterUnit ().commonModel.grade <= 4) {
					    addEffectPath = atkModel.getAddEffectPath (AttackModel.ADD_EFFECT_TYPE.BUF_DOTHEAL2_4);
				    } else if (getCasterUnit ().commonModel.grade == 5) {
					    addEffectPath = atkModel.getAddEffectPath (AttackModel.ADD_EFFECT_TYPE.BUF_DOTHEAL2_5);
				    } else if (getCasterUnit ().commonModel.grade == 6) {
					    addEffectPath = atkModel.getAddEffectPath (AttackModel.ADD_EFFECT_TYPE.BUF_DOTHEAL2_6);
				    }

				    if (addEffectPath != null) {
					    this.targetUnit.pasBufModel.addBufEffect(this.data.bufId, addEffectPath, this.data.unique, true, false);
				    }
			    }
			    this.targetUnit.dotHealMotion(healValue);
			    break;
		    case "dotheal_mp":
			    healValue = Mathf.RoundToInt(caster.commonModel.calculatedMaxMana * (this.data.value1 + dotHealLevelUpRate));
			    if (this.isFirstHealCalled == false) {
				    this.targetUnit.firstDotManaForPassive();
				    this.isFirstHealCalled = true;
			    }
			    this.targetUnit.dotManaMotion(healValue);
			    break;
		    case "hellen_active_buf":
				if (this.isStartEffect)
				{
					this.isStartEffect = false;
					caster.bufModel.isHellenActiveBuf = true;
					string addEffectPath = caster.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_METAMORPHOSIS);
					if (addEffectPath != null)
					{
						this.targetUnit.bufModel.addBufEffect(this.data.bufId, addEffectPath, this.data.unique, false, false);
					}
				}

				// Each tick damages every living enemy within 500 of the caster, not of the
				// target.
				BetterList<UnitManager> enemyList = caster.getAllEnemyInsideRange(500f);
				if (enemyList != null && enemyList.size > 0)
				{
					for (int i = 0; i < enemyList.size; i++)
					{
						UnitManager item = enemyList[i];
						if (item != null && item.CurrentState != UnitManager.UNIT_STATE.DEAD)
						{
							item.dotDamageMotion(caster, this, false);
						}
					}
				}
				break;
		}
	}

	public override void destroyBuf(bool isNature = true){
		switch(this.data.bufId) {
		case "hellen_active_buf":
			// Undoes the caster flag and the target effect set on the first tick.
			this.caster.bufModel.isHellenActiveBuf = false;
			this.targetUnit.bufModel.removeBufEffect(this.data.bufId, this.data.unique);
			break;
		}
		base.destroyBuf(isNature);
	}
}
