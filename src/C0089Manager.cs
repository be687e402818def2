using UnityEngine;

/// <summary>
/// Toggle unit that spends mana on every normal hit while the toggle is on, and has a single
/// last-stand revival at grade 6 and above.
/// </summary>
public class C0089Manager : UnitToggleManager
{
	private const float ONCE_BUF_DURATION = 10f;
	
	/**
	 * 스킬이 사용되었는가?
	 */
	private bool isDieSkillCount = false;
	/**
	 * 스킬 사용을 위해 공격자를 세이브 중인가?
	 */
	private bool isSaveAttacker = false;
	/**
	 * 스킬 애니메이션의 연출 시간.
	 */
	private float dieSkillDurationTime = 0;

	/**
	 * 스킬 지속 시간 종료 이후 전투를 강제로 종료시키기 위해 공격자를 임시 보관.
	 */
	private UnitManager savedAttacker = null;
	
	// due to toggle ani.
	private Vector2 normalScale = new Vector2(1, 1);

	public C0089Manager() : base()
	{
	}
	
	public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false)
	{
		base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, isTransform);
		
		this.isDieSkillCount = false;
		this.dieSkillDurationTime = 0;

		this.savedAttacker = null;
		
		this.isSaveAttacker = false;
		
		// normal scale set.
		normalScale = (Vector2)OriginalScale;
		
		// make to consume mana per hit.
		isSkillTypeToggleUseManaPerAtt = true;
	}	
	
	/***************/
	// 변신 유닛.
	/***************/
	// base.transformUnitAction()를 그대로 호출함.	

	/***************/
	// 공격 - 대기 모션.
	/***************/
	// base.enableNormalAttack() 및 base.enableNormalAttackInverse() 그대로 호출함.

	/***************/
	// 공격 - 시작.
	/***************/
	// override 없음.
	
	/***************/
	// 공격 - 공격 명중 시.
	/***************/
	protected override void checkNormalAttackActionOnFrame()
	{
		if( !isNormalAttackHitted )
		{
			// force cancel on toggle (when mana is 0)
			if( !isEnemy && isToggleOn && _commonModel.currentMana < _atkModelManager.skillAttackModel1.needMana ) 
			{
				toggleButtonManager.cancelSkill();
				return ;
			}

			if( normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart )
			{
				isNormalAttackHitted = true;
				this.hitEnemyAction(currentEnemyUnit);
				
				if( isToggleOn )
				{
					if( isEnemy )
					{
						// An enemy unit pays the fixed needMana; a player unit pays getNeedMana
						// and the toggle button is updated.
						_commonModel.currentMana -= _atkModelManager.skillAttackModel1.needMana;
					}
					else
					{
						int needMana = getNeedMana();
						this.addMana(-needMana);
						toggleButtonManager.updateMana(_commonModel.currentMana, -needMana);
					}
				}
			}
		}
	}	
	
	protected override void toggleOn()
	{	
		base.toggleOn();
				
		// The toggle shows as a 1.2× body scale, always derived from normalScale so it never
		// compounds.
		this.OriginalScale = normalScale * 1.2f;		
		
		mainAni.transform.localScale = this.OriginalScale;	
	}	
	
	protected override void toggleOff ()
	{
		base.toggleOff();
		
		this.OriginalScale = normalScale;
		
		mainAni.transform.localScale = this.OriginalScale;
	}	
	
	protected override void cancelSkillAttack(string skillCancelStr, bool isForce = false)
	{
		base.cancelSkillAttack(skillCancelStr, isForce);
		
		// After a cancel the scale is set again from the current toggle state, because the base
		// cancel may have reset it.
		this.OriginalScale = isToggleOn ? normalScale * 1.2f : normalScale;
		
		mainAni.transform.localScale = this.OriginalScale;
	}
	
	/***************/
	// 공격 - 강제 종료처리.
	/***************/
	// base.dieAction()를 그대로 호출함.
	
	/***************/
	// 공격 - 대기 모션.
	/***************/
	// base.enableNormalAttack()를 그대로 호출함.
	
	/***************/
	// 공격 - 시작.
	/***************/
	// override 없음.
	
	/***************/
	// 공격 - 마무리.
	/***************/
	// base.finishAttack()를 그대로 호출함.

	/***************/
	// 적 공격에 맞을경우.
	/***************/
	// base.playHittedMotion()를 그대로 호출함.
	
	/***************/
	// 적의 공격이 회피됬을 경우.
	/***************/
	// base.playEvadeMotion()를 그대로 호출함.
	
	/***************/
	// 적의 공격이 즉사 면역된 경우.
	/***************/
	// base.playImmuneMotion()를 그대로 호출함.
	
	/***************/
	// 토글 송곳니 on의 경우.
	/***************/
	public override void changeToggleState(bool on, bool isCallFromSkillButton)
	{
		// Mana cost is charged per hit, so turning the toggle on only starts the skill and
		// shortens the action-skill cooldown.
		isCurrentSkillAutoCall = !isCallFromSkillButton;
		
		isToggleOn = on;
		
		if( on ) 
		{
			base.useSkill(1);
		}
		else
		{
			toggleOff();
		}
		
		// 액션 스킬 쿨타임 조절.
		if( on ) {
			_skillController.setCoolDelayTo2();
		}
		else {
			_skillController.setCoolDelayToMax();
		}
	}
	
	/***************/
	// 토글 송곳니 once on의 경우.
	/***************/
	public override void refreshSkillButtonHp(int previousDamage)
	{
		// Triggers once, when HP reaches 0: HP is set to 1 and, for ONCE_BUF_DURATION, the unit
		// gets invincibility, attack up, speed up and immunity to all.
		if( _commonModel.grade >= 6 && 
				_commonModel.currentHp <= 0 && 
				savedAttacker == null &&
				isOnceSkillOn )
		{
			// 무한 cc 방지를 위해 체력이 깎이게끔 만듬.
			_commonModel.currentHp = 1;
			
			// disable.
			isOnceSkillOn = false;
			
			// update.
			isDieSkillCount = true;
			// The next attacker that reaches checkDead is stored, so the kill is credited to it
			// when the buff ends.
			isSaveAttacker = true;
			
			// function buf.
			BufCompnentData itemData = new BufCompnentData();
			
			itemData.bufId = "invincible";
			itemData.duration = ONCE_BUF_DURATION;
			itemData.isBuf = true;
			
			BufFactory.addBufComponent(this, this, itemData, true, true);
			
			// passive shines.
			BufCompnentData itemData2 = new BufCompnentData();
			itemData2.bufId = "atk_up"; 
			itemData2.value1 = 1;
			itemData2.duration = ONCE_BUF_DURATION;
			itemData2.isBuf = true;
			
			BufFactory.addBufComponent(this, this, itemData2, true, true);
			
			// passive shines2.
			BufCompnentData itemData3 = new BufCompnentData();
			itemData3.bufId = "speed_up";
			itemData3.value1 = 0.5f;
			itemData3.duration = ONCE_BUF_DURATION;
			itemData3.isBuf = true;
			
			BufFactory.addBufComponent(this, this, itemData3, true, true);
			
			// passive shines3.
			BufCompnentData itemData4 = new BufCompnentData();
			itemData4.bufId = "pas_all_immune";
			itemData4.successRate = 1;
			itemData4.isBuf = true;
			
			BufFactory.addBufComponent(this, this, itemData4, true, true);
		}
		base.refreshSkillButtonHp(previousDamage);
	}

	/***************/
	// 체력회복.
	/***************/
	// HP 회복불가 처리.
	public override void addHp(int add)
	{
		// HP cannot be restored while the last stand is running.
		if( !isDieSkillCount )
		{
			base.addHp(add);
		}
	}
	
	protected override void checkDead(UnitManager attacker)
	{
		// 혹시모르니 여기서 처리.
		if( isSaveAttacker )
		{
			isSaveAttacker = false;
			savedAttacker = attacker;
		}
		
		base.checkDead(attacker);
	}	
	
	// 토글 전용.
	protected override void checkUnitSkillStatus()
	{
		base.checkUnitSkillStatus();
		
		// After 10 seconds of the last stand, HP is set to 0 and the unit dies, credited to the
		// saved attacker.
		if( isDieSkillCount && currentState != UNIT_STATE.DEAD ) 
		{
			dieSkillDurationTime += Time.deltaTime;

			if( dieSkillDurationTime > ONCE_BUF_DURATION )
			{
				isDieSkillCount = false;
				_commonModel.currentHp = 0;
				checkDead(savedAttacker);
			}
		}
	}
}
