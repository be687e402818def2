/*
 * Implements a toggle-style unit whose skill, once on, enlarges the unit, registers it with the
 * battle as its side's area buffer, and keeps it in a skill-attacking state in which incoming
 * damage costs mana instead of HP. setUnitInfo records the base scale, and changeToggleState
 * starts the skill animation or, when turning off, calls toggleOff at once. toggleOn runs only
 * from checkSkillActionOnFrame, once the skill animation reaches its hit time, and it starts a
 * coroutine that ends the toggle when no opposing unit is near or this unit stops being its side's
 * lead. Running out of mana under damage or a skill cancel also ends the toggle, routed through
 * the toggle button manager when one exists.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class C0122Manager : UnitToggleManager {
	/// <summary>
	/// Created on the first toggleOn and after that only activated or deactivated, so repeated
	/// toggles reuse one effect object.
	/// </summary>
	private GameObject skillUseEffectObj;
	
	public C0122Manager() : base() {}

	/// <summary>
	/// Holds passive4 only when its bufId is "perfect_guard" and only between toggleOn and
	/// toggleOff, so perfect guard rolls happen only while the toggle is on.
	/// </summary>
	private BufCompnentData perfectGuardBuf = null;
	/// <summary>
	/// The unscaled size; toggle code always derives the enlarged size from this value, so repeated
	/// toggles never compound the 1.2x factor.
	/// </summary>
	private Vector2 normalScale = Vector2.one;
	public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {
		// hack: aoe일 때만 xforce를 사용하기 때문에 나눔..
		atkManager.skillAttackModel1.forcex = 0f;
		atkManager.skillAttackModel1.forcey = 0f;

		// For enemy units the hit-position marker is mirrored horizontally before base setup, e.g.
		// a local x of 40 becomes -40.
		if (hittedPosObj != null && isEnemy) {
			var posObjPos = hittedPosObj.transform.localPosition;
			posObjPos.x = posObjPos.x * -1f;
			hittedPosObj.transform.localPosition = posObjPos;
		}
		
		base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, isTransform);
		// Read after base.setUnitInfo has run, so it holds whatever OriginalScale the base setup
		// leaves.
		normalScale = OriginalScale;
	}

	protected override void toggleOn() {
		// Example: a normal scale of (1, 1) becomes (1.2, 1.2); OriginalScale is overwritten too,
		// so cancelSkillAttack, which rescales from OriginalScale, keeps the enlarged size.
		OriginalScale = normalScale * 1.2f;
		mainAni.transform.localScale = OriginalScale;

		// Registers this unit as its side's area buffer; forceUnitHit checks this through
		// CheckAreaBuf, and toggleOff clears it by passing null.
		parentBattle.SetAreaBuffer(this, isEnemy);

		if(skillUseEffectObj == null) {
			skillUseEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
			// The effect sits at the animation object's x and z, 50 units up.
			skillUseEffectObj.transform.localPosition = new Vector3(aniObj.transform.localPosition.x, 50f, aniObj.transform.localPosition.z);
		}
		else {
			skillUseEffectObj.SetActive(true);
		}

		// Re-checked on every toggleOn, so a unit whose passive4 is any other buf gets no perfect
		// guard.
		perfectGuardBuf = passiveManager.passive4.bufId.Equals("perfect_guard") ? passiveManager.passive4 : null;
		if (perfectGuardBuf != null) {
			perfectGuardBuf.isBuf = true;
		}

		// Each toggleOn starts a fresh checker; its loop exits as soon as isToggleOn is false.
		StartCoroutine(checkNeedReleaseSkill());
	}
	
	protected override void toggleOff() {
		OriginalScale = normalScale;
		mainAni.transform.localScale = normalScale;
		// Leaving SKILL_ATTACKING ends both the damage-to-mana path in applyDamageUsingHpOrMp and
		// the hit swallowing in forceUnitHit.
		currentState = UNIT_STATE.FINISH_ATTACK_ACTION;
		parentBattle.SetAreaBuffer(null, isEnemy);

		if(skillUseEffectObj != null) {
			skillUseEffectObj.SetActive(false);
		}

		perfectGuardBuf = null;

        // Removes every time-limited "mezeffect_immune" buff on this unit, so that immunity does
        // not outlast the toggle.
        var comps = this.GetComponents<TimeLimitedBufComponent>();
        foreach (var c in comps) {
            if (c.getBufData().bufId.Equals("mezeffect_immune")) {
                c.destroyBuf();
            }
        }
	}

	protected override void cancelSkillAttack(string skillCancelStr, bool isForce = false) {
		base.cancelSkillAttack(skillCancelStr, isForce);

		// After the base cancel, the scale is set again from normalScale according to whether the
		// toggle is still on.
		OriginalScale = (isToggleOn) ? normalScale * 1.2f : normalScale;
		mainAni.transform.localScale = OriginalScale;

		// Ends the toggle through the toggle button manager when one exists; otherwise
		// changeToggleState(false, false) is called directly.
		if (toggleButtonManager != null) {
			toggleButtonManager.cancelSkill();
		}
		else {
			changeToggleState(false, false);
		}
	}

	public override void changeToggleState(bool on, bool isCallFromSkillButton){
		// Calls that do not come from the skill button mark the skill as auto-used.
		isCurrentSkillAutoCall = !isCallFromSkillButton;
		
		isToggleOn = on;
		
		if (on) {
			// Turning on only starts skill 1; toggleOn itself happens later, at the animation's
			// hit time.
			base.useSkill(1);

			// One-shot flag: the passive stack count restarts only on the first toggle-on after
			// the flag is set.
			if(isNextInitializeStack) {
				isNextInitializeStack = false;
				passiveManager.setStackCountStart();
			}
		}
		else {
			toggleOff();
		}

		if (on) {
			_skillController.setCoolDelayTo2();
		} else {
			_skillController.setCoolDelayToMax();
		}
	}

	protected override void startSkillAni() {
		// The one-shot "skill_" animation is followed by the looping "skill1_" one of the same
		// variation, so the unit holds the loop pose while toggled; only the first entry gets the
		// end handler.
		var aniStr = "skill_" + baseStatModel.variationAniNum;
		skillAniEntry = setMainAnimation(0, aniStr, false, bufModel.slowRate);
		skillAniEntry.End += skillActionEndHandler;

		aniStr = "skill1_" + baseStatModel.variationAniNum;
		mainAni.state.AddAnimation(0, aniStr, true, 0f);
	}

	protected override void skillActionEndHandler(Spine.AnimationState state, int trackIndex) {
		base.skillActionEndHandler(state, trackIndex);
		
		// If the toggle is on and the base handler left the state at FINISH_ATTACK_ACTION, the
		// state goes back to SKILL_ATTACKING so the toggled stance continues.
		if (isToggleOn && currentState == UNIT_STATE.FINISH_ATTACK_ACTION) {
			currentState = UNIT_STATE.SKILL_ATTACKING;
		}
	}
	
	protected override void checkSkillActionOnFrame() {
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				isResumeSkill = true;

				resumeAfterSkillStart();
			}

			if (isResumeSkill) {
				if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {				
					// isToggleOn was set by changeToggleState before the animation began, so the
					// hit time applies whichever state was requested.
					if (isToggleOn) {
						toggleOn();
					} else {
						toggleOff();
					}

					isSkillStart = false;
					isResumeSkill = false;
					
					releaseSkillPause();
					enemySkillHittedMotion();
				}
			}
		} else {
			// Enemy units skip the pause and resume handling; once the animation passes the
			// force-cancel time, the skill can no longer be force-cancelled.
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.currentSkillModel.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}
			
			if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				if (isToggleOn) {
					toggleOn();
				} else {
					toggleOff();
				}
				
				isSkillStart = false;
				
				enemySkillHittedMotion();
			}
		}
	}

	protected override void forceUnitHit(float x, float y, AttackModel atkModel, UnitManager attacker = null) {
		// Knockback immunity is bypassed only when an attacker is given, the attack is a skill,
		// and the attacker's passive or active buf model has the ignore flag set.
		var attackerIsIgnoreKnockback = attacker != null && atkModel.isSkill && (attacker.pasBufModel.isIgnoreKnockbackImmune || attacker.bufModel.isIgnoreKnockbackImmune);
		if (attacker != null) {
			CCLog.Log("C0122 / forceUnitHit / target[" + UnitId + "] / attacker[" + attacker.UnitId + "] / attackerIsIgnoreKnockback[" + attackerIsIgnoreKnockback + "] / isSkill[" + atkModel.isSkill + "] / ignore[" + attacker.pasBufModel.isIgnoreKnockbackImmune + "]");
		}

		if (!attackerIsIgnoreKnockback) {
			// hack: knockback 무시 스킬, attackCancel 부분이 있기 때문에 통채로 이런 식으로 처리...
			if (parentBattle.CheckAreaBuf(this, isEnemy)) {
				if(currentState == UNIT_STATE.SKILL_ATTACKING || currentState == UNIT_STATE.SKILL_CHARGING) {
					if(atkModel.isSkill && !atkModel.isStopSkillCancel) {
						if(skillCancelImmunEffectObj != null) {
							if(!skillCancelImmunEffectObj.activeInHierarchy) {
								skillCancelImmunEffectObj.SetActive(true);
							}
						}
						else {
							var skillCancelImmunEffectPath = "prefabs/battle/hiteffect/C0122skillhittedeffectPrefab";
							skillCancelImmunEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load(skillCancelImmunEffectPath) as GameObject);
							if(GetHittedPosObj() != null) {
								var distPos = GetHittedPos(true);
								skillCancelImmunEffectObj.transform.localPosition = new Vector3(distPos.x / 2f, 0f, distPos.z);
							}
						}
					}
				}
			}
		
			// While skill attacking, the hit is dropped entirely, with no knockback and no base
			// handling, unless the attacker ignores knockback immunity.
			if (currentState == UNIT_STATE.SKILL_ATTACKING) {
				return;
			}
		}
		
		base.forceUnitHit(x, y, atkModel, attacker);
	}

	protected override void calculatePerfectCancel() {
		// No perfect cancel is computed while the toggle stance is active.
		if (currentState == UNIT_STATE.SKILL_ATTACKING) {
			return;
		}

		base.calculatePerfectCancel();
	}

	protected override void applyDamageUsingHpOrMp(int damage) {
		if (currentState == UNIT_STATE.SKILL_ATTACKING && _commonModel.currentMana > 0) {
			// Integer division: a hit of 1000 costs 20 mana, and any hit below 50 costs none. A
			// successful perfect guard skips the cost, HP is never touched here, and mana that
			// drops below zero is clamped to 0 and ends the toggle.
			var consumeManaValue = damage / 50;

			if (!calculatePerfectGuard()) {
				_commonModel.currentMana -= consumeManaValue;

				if (_commonModel.currentMana < 0) {
					_commonModel.currentMana = 0;

					if (toggleButtonManager != null) {
						toggleButtonManager.cancelSkill();
					}
					else {
						changeToggleState(false, false);
					}
				}	
			}
		} else {
			// Outside the stance, damage goes to HP, clamped at 0.
			_commonModel.currentHp -= damage;
			
			if (_commonModel.currentHp < 0) {
				_commonModel.currentHp = 0;
			}
		}
	}

	public override BetterList<UnitManager> getBufTargetUnitList(UnitManager caster, BufCompnentData debuf, UnitManager target) {
		// A "heal" from a C0122 caster goes to one unit only: the lowest HP-rate unit on this
		// unit's side. The passed target is ignored, and the list is empty if none is found.
		if(caster.UnitId.Equals("C0122") && debuf.bufId.Equals("heal")) {
			var result = new BetterList<UnitManager>();
			var tmp_targetList = isEnemy == false ? parentBattle.getAllMine() : parentBattle.getAllEnemy();
			target = parentBattle.getMinHpRateMyUnit(tmp_targetList);

			if(target != null) {
				result.Add(target);
			}

			return result;
		}
		else {
			return base.getBufTargetUnitList(caster, debuf, target);
		}
	}

	public override bool isCompatibleUseAutoSkill() {
		if (isToggleOn) {
			return false;
		}
		
		// Example: with a max mana of 1000, auto use needs more than 50 current mana and no skill
		// already starting.
		return (_commonModel.currentMana > _commonModel.calculatedMaxMana * 0.05f) && !isSkillStart;
	}

	private bool calculatePerfectGuard() {
		if(perfectGuardBuf == null) {
			return false;
		}

		// Example: successRate 0.2, successRateUp 0.05 and bufLevel 3 give (0.2 + 0.1) * 100 = 30.
		// The int Range returns 0 to 99, so 30 of the 100 values succeed; fractions of a percent
		// are truncated.
		var chance = (int)((perfectGuardBuf.successRate + (perfectGuardBuf.successRateUp * (perfectGuardBuf.bufLevel - 1))) * 100);

		var ran = UnityEngine.Random.Range(0, 100);

		if(chance > ran) {
			return true;
		}

		return false;
	}

	private IEnumerator checkNeedReleaseSkill() {
		var needRelease = false;
		
		while(!needRelease) {
			yield return null;

			// Exits quietly when the toggle was turned off elsewhere.
			if (!isToggleOn) {
				break;
			}

			var enemyCount = 0;

			if (isEnemy) {
				// Counts opponents within normal attack range plus 250: an enemy unit counts
				// player units, and a player unit counts enemies.
				enemyCount = parentBattle.getMineCountInsideRange(MyTransform.localPosition.x, atkModelManager.normalAttackModel.attackRange + 250f);
			}
			else {
				enemyCount = parentBattle.getEnemyCountInsideRange(MyTransform.localPosition.x, atkModelManager.normalAttackModel.attackRange + 250f);
			}

			if (enemyCount == 0) {
				if (toggleButtonManager != null) {
					toggleButtonManager.cancelSkill();
				}
				else {
					changeToggleState(false, false);
				}

				break;
			}

			var lead = isEnemy == false ? parentBattle.getLeadMyUnit() : parentBattle.getLeadEnemy();
			// Ends the toggle when the side has no lead unit or the lead is another unit id;
			// otherwise it checks again after 0.1 s.
			if(lead == null || lead.UnitId.Equals(UnitId) == false) {
				if (toggleButtonManager != null) {
					toggleButtonManager.cancelSkill();
				}
				else {
					changeToggleState(false, false);
				}
				break;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}
}
