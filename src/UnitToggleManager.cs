using UnityEngine;
using Spine;


[Beebyte.Obfuscator.Skip]
public class UnitToggleManager : UnitManager
{
	protected bool isTransformUnit;
	protected SkillButtonToggleManager toggleButtonManager;
	protected bool isToggleOn;
	protected bool isCurrentSkillAutoCall = true;
	protected UnitCommonModel commonModel4Transform;


	public bool CurrentToggleOn
	{
		get{ return isToggleOn; }
	}

	#region Make Unit
	protected virtual void setIsTransformUnit(bool isTrue)
	{
		isTransformUnit = isTrue;
		if (isTrue) {
			// A separate model with the unit id plus "T" supplies stats while switched on.
			commonModel4Transform = new UnitCommonModel ();
			commonModel4Transform.unitId = commonModel.unitId + "T";
			UnitFactory.setRangeDefaultProperty (commonModel4Transform);
		}
	}
	#endregion

	#region use Skill
	/// <summary>
	/// Passing isCallFromSkillButton false leaves isCurrentSkillAutoCall true, so the next
	/// shotSkill flips isToggleOn once more.
	/// </summary>
	public virtual void changeToggleState(bool on, bool isCallFromSkillButton) 		// isCallFromSkillButton - 버튼을 눌러서 Auto'에' Skill을 실행할 경우와, 버튼은 auto이고 auto' '이 Skill을 실행하는 경우 구분
	{
		isCurrentSkillAutoCall = !isCallFromSkillButton;
		isToggleOn = on;

		if (on) {
			_skillController.setCoolDelayTo2 ();
		} else {
			_skillController.setCoolDelayToMax (); // 토글 버튼을. 일단 다시 누르면 쿨초기화
		}

		base.useSkill (1);
	}

	protected virtual void toggleOn()
	{
	}

	protected virtual void toggleOff()
	{
	}

	protected override void shotSkill(int pileCount = 1, bool isSkillOn = true)
	{
		_atkModelManager.skillAttackModel1.isSkill = true;	// skill 공격관련된 모델 데이터 flag setting

		// An automatic call reaches here without changeToggleState having set the new state, so
		// isToggleOn still holds the old one and is flipped here. Only a switch to on is pushed to
		// the button.
		if (isCurrentSkillAutoCall) {
			isToggleOn = !isToggleOn;	// Toggle btn이 아니라 auto로 온 경우 현재 상태와 반대이므로 이전 상태를 바꾸어 준다.

			// Toggle Button on/off를 바꿔줌.
			// 현재 이벤트는 auto로 인한것이므로.. unitToggleManager.isToggleOn을 직접 toogle해주었음으로 button들도 바꾸어 준다.
			if (isToggleOn && toggleButtonManager != null) {	// 실행되어있다가 cancel하면 off로 해주면 되고. off 되었는데. skill 실행 시등. (auto)skill 실행 된경우는 on으로 바꾸어야한다.
				toggleButtonManager.setToggleOnFromAuto ();
			}
		}

		// For these units a shot that ends up off fires nothing: the skill is cancelled through
		// the button when one is set, otherwise by calling changeToggleState(false, false)
		// directly.
		if (commonModel.isToggleCancelNoEffectUnit) {		// 토글 취소시 스킬 캔슬 시키는 놈.
			if (isToggleOn) {
				base.shotSkill (pileCount, isToggleOn);
			} else {
				if (toggleButtonManager != null) {
					toggleButtonManager.cancelSkill ();
				} else {
					changeToggleState (false, false);			// btnState를 변경해주고. call UnitSkillController 
				}
			}
		} else {
			base.shotSkill (pileCount, isToggleOn);
		}

		// Reset to true so that the next shot counts as automatic unless changeToggleState runs
		// again with isCallFromSkillButton true.
		isCurrentSkillAutoCall = true;
	}

	protected override void cancelSkillAttack(string skillCancelStr = null, bool isForce = false)
	{
		// Units whose id starts with "C0053" keep their toggle state and button when their skill
		// is cancelled.
		bool IsNoToggleStopCancel = UnitId.StartsWith ("C0053");	// 토글 취해제해도 멈추지 않는 Unit. (멈추면 게임성 이상해짐)
		if (isSkillStart && !IsNoToggleStopCancel) {
			if (toggleButtonManager != null) {
				toggleButtonManager.cancelSkill ();
			}
			isToggleOn = false;
		}

		base.cancelSkillAttack (skillCancelStr, isForce);
		isSkillStart = false;
		isResumeSkill = false;
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				if (isToggleOn) {
					toggleOn ();
				} else {
					toggleOff ();
				}

				isSkillStart = false;
				isResumeSkill = false;

				releaseSkillPause ();
			}

		} else {
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.currentSkillModel.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}

			if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				if (isToggleOn) {
					toggleOn ();
				} else {
					toggleOff ();
				}

				isSkillStart = false;
			}
		}
	}
	#endregion

	public override void setSkillButtonManager(SkillButtonManager buttonManager, int unitNum)
	{
		base.setSkillButtonManager (buttonManager, unitNum);
		// Stays null when the button is not a toggle button; every use is null-checked.
		toggleButtonManager = buttonManager as SkillButtonToggleManager;
	}


	#region get Data
	protected override string getAniName(string ani, AttackModel tmpCurrentModel = null, SkeletonData aniData = null)
	{
		// A transform unit that is switched on plays animations with "1" appended, e.g. "attack"
		// becomes "attack1".
		return isTransformUnit && isToggleOn ? ani + "1" : ani;
	}

	protected override string getRangeObjPath()
	{
		string path = _atkModelManager.normalAttackModel.isVariationBullet ? UnitFactory.getBulletPrefabPath(baseStatModel.prefabs) : _atkModelManager.normalAttackModel.rangeObjPath;
		// The projectile path gains a "T" suffix while a transform unit is switched on.
		return isTransformUnit && isToggleOn ? path + "T" : path;
	}

	protected override UnitCommonModel getCommonModel()
	{
		return isTransformUnit && isToggleOn ? commonModel4Transform : _commonModel;
	}
	#endregion

	#region initial
	protected override void makeSkillController()
	{
		_skillController = new SkillToggleController ();
	}

	public override bool isCompatibleUseAutoSkill()
	{
		if (!isToggleOn) {	//a001 인버로드 1,3 스킬 파트너는 on 될 때 자동 사용하도록 기존 Auto를 활성화 한다.
			if (isSkillTypeToggleUseManaPerSec) {	// 1 초당 스킬을 발동하는 (그리고 마나올라감(마나 올라가는 속도만큼). 채워지면 발동과 동시에 off) Toggle 스킬은
				// A per-second toggle switches on by itself only with mana for four uses, e.g.
				// needMana 25 needs at least 100. A per-attack toggle needs two uses. A unit
				// already on never asks for auto use.
				if (_commonModel.currentMana >= _atkModelManager.skillAttackModel1.needMana * 4) {	// 4초 정도만 가동.
					return true;
				}
			} else if(isSkillTypeToggleUseManaPerAtt) {
				if (_commonModel.currentMana >= _atkModelManager.skillAttackModel1.needMana * 2) {
					return true;
				}
			}
		}
		return false;
	}

	protected override void attackEnemy()
	{
		base.attackEnemy ();
		if (isToggleOn) {
			// While switched on, ordinary attacks run on the first skill model with its skill flag
			// cleared.
			_atkModelManager.currentSkillModel = _atkModelManager.skillAttackModel1;
			_atkModelManager.currentSkillModel.isSkill = false;
		}
	}

	public override bool getIsToggleOn()
	{
		return isToggleOn;
	}

	public SkillButtonToggleManager GetToggleButtonManager()
	{
		return toggleButtonManager;
	}
	#endregion
}
