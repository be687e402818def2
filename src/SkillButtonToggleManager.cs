/*
 * Adapts the skill button for toggle-control units: a press flips isToggleStateOn and mirrors it
 * to the unit through changeToggleState, the button effect and the per-frame check flag.
 * setUnitManager must run first so toggleTarget is set. While the toggle is on, the mana check is
 * skipped so it can still be turned off.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class SkillButtonToggleManager : SkillButtonManager {

	private UnitToggleManager toggleTarget;
	private bool isToggleStateOn;

	protected override void checkSkillOnFrame() {
		if (isToggleStateOn) {
		}
	}

	/// <summary>
	/// Re-reads needMana from the unit before the base check, but only when a skill attack model
	/// exists.
	/// </summary>
	protected override bool canUse() {
		if(target.atkModelManager.skillAttackModel1 != null){			
			needMana = target.getNeedMana();
		}

		return base.canUse();
	}

	public override void setUnitManager(UnitManager unitManager, float coolTime) {
		base.setUnitManager(unitManager, coolTime);
		toggleTarget = target as UnitToggleManager;
	}

	/// <summary>
	/// Turns the toggle off the same way a press does, but without any checks.
	/// </summary>
	public void cancelSkill() {
		isToggleStateOn = false;
		isCheckSkillOnFrame = false;
		setButtonEffect(false);
		toggleTarget.changeToggleState(false, true);		
		showSkillImgEnabled(false);
	}

	/// <summary>
	/// Marks the toggle on and grays the icon without calling changeToggleState on the unit.
	/// </summary>
	public void setToggleOnFromAuto() {
		isToggleStateOn = true;
		isCheckSkillOnFrame = true;
		setButtonEffect(true);
		showSkillImgEnabled(false);
	}

	void OnPress(bool isPressed) {
		// Unlike the base press, this has no dead-unit check and does nothing on release. Both
		// branches gray the icon.
		if (isPressed) {
			if (!target.skillController.IsSkillEnabledInBattle) {
				showFailMessage("CL00287");
			} else if (!isToggleStateOn && !unitModel.isAimControlUnit 
					&& currentMana < needMana) {
				showFailMessage("CL00285");
			} else if (coolDelay > 0) {
				showFailMessage("CL00286");
			} else {
				if (canUse()) {
					if (isToggleStateOn) {
						isToggleStateOn = false;
						isCheckSkillOnFrame = false;
						setButtonEffect(false);
						toggleTarget.changeToggleState(false, true);						
						showSkillImgEnabled(false);
					}
					else {											
						isToggleStateOn = true;
						isCheckSkillOnFrame = true;
						setButtonEffect(true);
						toggleTarget.changeToggleState(true, true);						
						showSkillImgEnabled(false);
					}				
				}
			}
		}
	}
}
