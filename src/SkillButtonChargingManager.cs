/*
 * Skill button for charging units. Pressing starts a manual charge. Releasing fires the skill if
 * it was held at least 0.6 seconds; otherwise it cancels with a retry delay and may open the
 * charge tutorial. Holding for 5 seconds forces a release. If the battle is paused at release,
 * firing is deferred to a coroutine that checks every frame until the pause ends. If the unit is
 * already auto-charging, a press forces that auto charge instead.
 */
using UnityEngine;
using System.Collections;

[Beebyte.Obfuscator.Skip]

public class SkillButtonChargingManager : SkillButtonManager {
	
	
	private UnitChargingManager chargingTarget;
	
	/// <summary>
	/// Seconds of charging after which checkSkillOnFrame releases the button itself.
	/// </summary>
	private const float CHARGING_FORCESHOTTIME = 5;
	
	
	private bool isChargingStarted;
	private bool isPauseOnCharging;
	private float chargingTime;
	private bool isManualFullChargeNotified = true;	// 충전완료 이모션이 감소되는 버그수정. 기본으로 true로 세팅.

	protected BattleInterface currentBattleInterface = null;	
	
	protected override void checkSkillOnFrame() {
		if(isChargingStarted) {
			chargingTime+=Time.deltaTime;
			
			// 충전완료 후 이모션 출력.
			if( !isManualFullChargeNotified && chargingTime >= 2f )
			{				
				isManualFullChargeNotified = true;
				chargingTarget.showEmoticonOnChargeComplete();
			}
			
			if(chargingTime>=CHARGING_FORCESHOTTIME) {
				// A forced release goes through the normal release path, including the pause
				// deferral.
				OnPress(false);
			}
		}
	}
	
	public override void setUnitManager(UnitManager unitManager,float coolTime) {
		base.setUnitManager(unitManager, coolTime);
		chargingTarget =target as UnitChargingManager;
	}
	
	public float getChargingTime () {
		return chargingTime;
	}
	
	public void cancelSkill() {
		isChargingStarted = false;
		isManualFullChargeNotified = true;
		chargingTime = 0;
		setButtonEffect(false);
	}

	IEnumerator delayCheckloop() {
		// The loop ends when shotSkillWhenPauseReleased fires, or when a new press clears
		// isPauseOnCharging and drops the pending shot.
		while(isPauseOnCharging) {
			shotSkillWhenPauseReleased();
			yield return null;
		}
	}
	
	void shotSkillWhenPauseReleased() {
		if(isPauseOnCharging && currentBattleInterface != null && !currentBattleInterface.isBattlePaused)
		{
			isPauseOnCharging = false;
			chargingTarget.useSkill(1);
			isChargingStarted = false;
			isCheckSkillOnFrame = false;
			isManualFullChargeNotified = true;
			chargingTime = 0;
		}
	}
	
	void OnPress(bool isPressed) {
		
		if(isPressed) {
			
			// A new press cancels any shot still waiting for the pause to end.
			isPauseOnCharging = false;
			if(target.skillController.IsSkillEnabledInBattle == false)
			{
				showFailMessage("CL00287");
			}
			else if(currentMana <needMana && !unitModel.isAimControlUnit)
			{
				showFailMessage("CL00285");				
			}
			else if(coolDelay>0)
			{
				showFailMessage("CL00286");
			}
			else
			{
				if(canUse()) {
					if(chargingTarget.getAutoChargingNow()) {
						chargingTarget.forceStartAutoSkillCharging();
					}
					else {
						isChargingStarted = true;
						isCheckSkillOnFrame = true;
						isManualFullChargeNotified = false;
						chargingTime = 0;
						chargingTarget.startMenualSkillCharging();
						setButtonEffect(true);
					}
				}
			}
		}
		else if(canUse()) {
			
			if(isChargingStarted) {
				// 충전 버튼 누르고 있을 때 배틀 중단되면 릴리즈 검출 못하는 문제 수정
				// 실시간 버틀상태값 검출로 수정
				if(currentBattleInterface == null) {
					// The parent BattleInterface is looked up once and cached.
					currentBattleInterface = GetComponentInParent<BattleInterface>();
				}
				if(currentBattleInterface != null && currentBattleInterface.isBattlePaused) {
					isPauseOnCharging = true;
					StartCoroutine(delayCheckloop());
					// Returns before the reset below, so the charge stays active until the
					// deferred shot fires.
					return;
				}
				
				// Example: a release after 0.4 seconds cancels the charge, and a release after 0.8
				// seconds fires.
				if(chargingTime<0.6f) {
					
					chargingTarget.cancelSkillCharging();
					skillRetryChanceDelay();
					// The PlayerPrefs key is per user id. A value of 0, which is also what a
					// missing key gives, opens the tutorial popup and forces a pause, except in
					// the "tutorialbattle" scene.
					int tutorialProceedState = PlayerPrefs.GetInt ("CHARGE_"+EVNEREN.ServerData.uid);
					
					if(tutorialProceedState == 0 && Application.loadedLevelName.CompareTo("tutorialbattle") != 0)
					{
						chargingTarget.getBattle().setIsForceTutorialPause(true);
						
						EVNEREN.ServerData.battleTutorialPopUp(BattlePopUpTutorialManager.TUTORIALTYPE.CHARGE);
						
					}
					
				}
				else {
					chargingTarget.useSkill(1);
				}
				isPauseOnCharging = false;
				isChargingStarted = false;
				isCheckSkillOnFrame = false;
				isManualFullChargeNotified = true;
				chargingTime = 0;
			}
		}
	}
}
