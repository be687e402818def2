/*
 * Holds one unit's buff and debuff state: numeric stat modifiers, crowd-control flags, and the
 * effect objects that mark those states on screen. Each crowd-control setter takes an on/off flag
 * and the buff component that applies or lifts it. Most setters keep their components in a
 * per-kind list, so the flag and its effect turn on with the first component and turn off only
 * when that list is empty. Lifting a skill-blocking control goes through calculateSkillBan, which
 * frees the skill controller only once every such flag is clear. showCCEffect and removeCCEffect
 * create and return pooled effects by id, and addBufEffect and removeBufEffect do the same through
 * a keyed table. Damage-over-time components drive the poison, burn and bleeding flags and a
 * poison stack label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UnitBufModel
{

	public int unitMaxHp;
	public float unitMaxHpRatio;

	public int unitMaxMana;
	public float unitMaxManaRatio;
	public int rageGain;

	public int maxAtk;
	public int minAtk;
	public int mDef;
	public int pDef;

	/// <summary>
	/// Turns the stored slow amount into a speed multiplier. A stored 0.4 gives 0.6, and anything
	/// above 0.7 gives the floor of 0.3, so the result never drops below 0.3. A negative stored
	/// value gives a multiplier above 1. The setter stores the raw value unchanged.
	/// </summary>
	public float slowRate {
		get { return this._slowRate > 0.7f ? 0.3f : 1.0f - this._slowRate;}
		set {this._slowRate = value;}
	}
	/// <summary>
	/// Turns the stored bonus into a multiplier capped at 1.7. A stored 0.2 gives 1.2, and 0.9
	/// gives 1.7. Values up to 0.7 map to 1 plus the value.
	/// </summary>
	public float moveSpeedRate {
		get { return this._moveSpeedRate > 0.7f ? 1.7f : 1.0f + this._moveSpeedRate;}
		set {this._moveSpeedRate = value;}
	}
	/// <summary>
	/// Uses the same clamp as slowRate, applied to the cooldown slow amount. A stored 0.5 gives
	/// 0.5, and 0.8 gives the floor of 0.3.
	/// </summary>
	public float coolTimeSlowRate {
		get { return this._coolTimeSlowRate > 0.7f ? 0.3f : 1.0f - this._coolTimeSlowRate;}
		set {this._coolTimeSlowRate = value;}
	}

	public float skillDamageUpRatio;
	public float instantSkillDamageUpRatio;

	public float criRate;
	public float ignoreRate;

	public float atkSpeed;

	public float vamp;				//잃은 체력 비율 흡혈비율
	public float vampOnce;			//흡혈 확정 수치 (모든 타격에 대해서 추가로 체력을 회복시켜준다.)

	public int hpGen;
	public float hpRatioGen;
	public int manaGen;
	public float manaRatioGen;

	public int needMpReduce;
	public float needMpRatioReduce;

	public float maxCoolTimeReduceRatio;
	public float maxCoolTimeReduce;
	public float normalDamageUpRatio;
	public float instantNormalDamageUpRatio;

	public float pasNormalDamageDownRatio;

	public float skillDamageDownRatio;

	public float pasNormalDamageUpRatio;
	public float pasAllDamageDownRatio;

	public float normalDamageDownRatio;
	public float allDamageDownRatio;

	public float berserkDamageUpRatio;
	public float berserkDefDownRatio;

	public float pDamageDownRatio;
	public float mDamageDownRatio;

	public float pasPDamageDownRatio;
	public float pasMDamageDownRatio;

	public float pasHitRatio;

	public float pasRecvHealRatio;

	public float sumAtkUpRatio;
	public float sumAtkUpDuration;		//소환몬스터 생존기간
	public float sumAtkUpSuccessRate;
	public float pasSumAtkRatio;

	public bool isStartNormalAtk;
	
	public float sumCoolDownSeconds;
	public float sumCoolDownMin;

	public float manaPerCriUpRate;

	public float sumHitRatioDown;

	//자체전투력비율(필드)
	public int atkPerEnemyCount;
	public int speedPerEnemyCount;

	public float weakRate;
	
	public float pasHealUpRatio;
	public float healUpRatio;

	public float evadeUpRatio;
	public float pasTrueDamage;			//방어력 무시 지속뎀

	public float pasSkillIgnoreRate;
	public float pasAllEffectTimeDownRate;

	//기획 변경 (스툰, 마비 등 전체 제어 형태의 버프)
	public float pasStunAddDmgWeakRate;
	public float pasParalAddDmgWeakRate;
	public float pasFrozenAddDmgWeakRate;
	public float pasPoisonAddDmgWeakRate;
	public float pasBurnAddDmgWeakRate;
	public float pasBleedAddDmgWeakRate;
	public float pasFearAddDmgWeakRate;
	public float pasAddDmgWeakRate;
	
	public float pasDecreaseStunAddDmgRate;
	public float pasDecreaseParalAddDmgRate;
	public float pasDecreaseFrozenAddDmgRate;
	public float pasDecreasePoisonAddDmgRate;
	public float pasDecreaseBurnAddDmgRate;
	public float pasDecreaseBleedAddDmgRate;
	public float pasDecreaseFearAddDmgRate;
	public float pasDecreaseAddDmgRate;
	
	public float pasStunAddDmgRate;
	public float pasParalAddDmgRate;
	public float pasFrozenAddDmgRate;
	public float pasPoisonAddDmgRate;
	public float pasBurnAddDmgRate;
	public float pasBleedAddDmgRate;
	public float pasFearAddDmgRate;
	public float pasAddDmgRate;

	//부활
	public int resurrectionHp;
	public int pasResurrectionCount;

	//지속기간 증가/감소
	public float debufSecondUp;

	//크리티컬 대미지 감소
	public float pasCriDamageDown;

	//타격 파동 수치
	public int hpBumpUpVal;

	//노멀 프로즌
	public float normalFrozenRate;
	public float normalFrozenDuration;
	public bool isFoundNormalFrozenAttack;

	//스킬 스턴
	public float skillStunDuration;

	//코울드 웨이브 활성화
	public float coldWaveRate;

	//프로즌 증가/감소
	public float frozenSecondUp;

	//퀸
	public int queenPoisonCount = 0;

	public float queenDamageDown;
	public float queenDamageUp;

	public bool isQueenPoisonCaster = false;
	public bool isQueen = false;

	public float queenActiveDamageRate;
	public float queenActiveDamageCount;

	public float pasUniqueCriRateDown;
	public float pasUniqueIgnoreRateDown;
	public float pasUniqueAtkSpeedDown;
	public float pasUniqueAtkDown;
	public float pasUniqueSkillDmgDown;
	public float pasUniqueCoolDelayUp;

	public float pasDotDamageUpRate;
	public float pasUniqueDotImmuneDownRate;

	public float pasUniqueShieldDownRate;
	public float blindRange;
	public float decreaseIgnoreRate;

	/// <summary>
	/// Chance used by isSkillPerfectGuard. At zero or below, that method returns false at once and
	/// records nothing.
	/// </summary>
	public float skillPerfectGuardRate = 0.0f;
	public bool isIgnoreShield = false;

	public bool isSatanSelfDebuf = false;

	//미러 반사 대미지
	public bool isReflectDebuf;

	public float armorBreakRate;		// 방어력 무시 확률
	
	public float pasBleedingImmuneDownVal;		//출혈 지속뎀 면역 확률 다운 계수
	
	public float skillDmgReturn;		// 실버 피어니가 스킬 대미지를 제공할 때 사용하는 비율


	public float pasPirelioCoolReduceRate;
	
	public bool isHellenActiveBuf;
	
	public bool isIgnoreKnockbackImmune; //넉백 면역을 무시할 수 있는지에 대한 여부
	
	/// <summary>
	/// Raw values behind the three clamped properties above. The get...Rate methods return them
	/// without the clamp.
	/// </summary>
	private float _slowRate;
	private float _moveSpeedRate;
	private float _coolTimeSlowRate;
	/// <summary>
	/// Unique of the component that started the current cooldown slow. It is the key suffix for the
	/// shown effect, so setCoolTimeSlow uses it again on removal and then resets it to null.
	/// Components added later do not change it.
	/// </summary>
	private string coolTimeSlowUnique;
	public float electricShockRate;

	public bool isReplaceHeal;			//치료효과를 받을 때 다른 유닛한테 대신 치료시킬 건지 여부
	public float replaceHealRate;		//치료량이 다른 유닛에게 넘어가는 비율.
	public float replaceHealSuccessRate;	//위 확률이 터질 확률.
	/// <summary>
	/// 버프보호막 수치.
	/// 한대 맞으면 사라진다.
	/// </summary>
	public int shieldVal;

	//CC기 면역
	public bool isAllImmune;
	public bool isStunImmune;
	public bool isParalImmune;
	public bool isFrozenImmune;
	public bool isSilenceImmune;
	public bool isPoisonImmune;
	public bool isBurnImmune;
	public bool isBleedImmune;
	public bool isDownImmune;
	public bool isCancelImmune;
	public bool isKnockbackImmune;
	public bool isFearImmune;
	public bool isMezeImmune;
	public bool isStoneCurseImmune;
	public bool isSuperArmor;
	public bool isIgnoreParalImmune;

	public float allImmuneSuccessRate;
	public float stunImmuneSuccessRate;
	public float paralImmuneSuccessRate;
	public float frozenImmuneSuccessRate;
	public float silenceImmuneSuccessRate;
	public float poisonImmuneSuccessRate;
	public float burnImmuneSuccessRate;
	public float bleedImmuneSuccessRate;
	public float downImmuneSuccessRate;
	public float cancelImmuneSuccessRate;
	public float knockbackImmuneSuccessRate;
	public float fearImmuneSuccessRate;
	public float stoneCurseImmuneSuccessRate;

	//변화 CC기 면역 (면역성공률에 관련된 값)
	public float sumAllImmuneSuccessVal;
	public float sumStunImmuneSuccessVal;
	public float sumParalImmuneSuccessVal;
	public float sumFrozenImmuneSuccessVal;
	public float sumSilenceImmuneSuccessVal;
	public float sumPoisonImmuneSuccessVal;
	public float sumBurnImmuneSuccessVal;
	public float sumBleedImmuneSuccessVal;
	public float sumDownImmuneSuccessVal;
	public float sumCancelImmuneSuccessVal;
	public float sumKnockbackImmuneSuccessVal;
	public float sumFearImmuneSuccessVal;
	public float sumStoneCurseImmuneSuccessVal;

	public BetterList<string> cooltimeUniqueList = new BetterList<string>();

	/// <summary>
	/// Skill numbers whose guard roll succeeded. Later hits by these skills are guarded without a
	/// new roll. Nothing here clears this list.
	/// </summary>
	public BetterList<int> skillPerfectGuardList = new BetterList<int>();
	/// <summary>
	/// Skill numbers whose guard roll failed. This list is checked before the success list, so a
	/// skill stays unguarded from then on.
	/// </summary>
	public BetterList<int> skillPerfectGuardFailList = new BetterList<int>();
		
	//BUF 진행 시간
	public Hashtable bufDurationHash = new Hashtable();

	//BUF 알림
	private Hashtable bufAlertHash = new Hashtable();

	//CC기 상태
	public bool isSilence;
	public bool isParalize;
	public bool isStun;
	public bool isFrozen;
	public bool isBurn;
	public bool isDotExplosion;
	public bool isPoison;
	public bool isScarPoison;
	public bool isBleeding;
	public bool isInvincible;
	public bool isFear;
	public bool isStoneCurse;
	public bool isWeak;
	public bool isForceSkillCancel;
	public bool isSlow;
	public bool isCoolTimeSlow;
	public bool isAniPerDamage;
	public bool isJulianaParalize;
	public bool isProvoke;
	public bool isBlind;
	public bool isRoydenCurse;
	public bool isSkillDamageDown;
	public bool isElectricShock;
	public bool isWeaponBreak;

	//면역 컴포넌트 리스트
	BetterList<AbstractBufComponent> immuneList = new BetterList<AbstractBufComponent>();
	
	//스킬 봉인 컴포넌트 리스트
	BetterList<AbstractBufComponent> silenceList = new BetterList<AbstractBufComponent>();
	//이동불가 컴포넌트 리스트
	BetterList<AbstractBufComponent> paralizeList = new BetterList<AbstractBufComponent>();
	//기절 컴포넌트 리스트
	BetterList<AbstractBufComponent> stunList = new BetterList<AbstractBufComponent>();
	//빙결 컴포넌트 리스트
	BetterList<AbstractBufComponent> frozenList = new BetterList<AbstractBufComponent>();
	//공포 컴포넌트 리스트
	BetterList<AbstractBufComponent> fearList = new BetterList<AbstractBufComponent>();
	
	//석화 컴포넌트 리스트
	BetterList<AbstractBufComponent> stoneCurseList = new BetterList<AbstractBufComponent>();
	
	//전멸독 컴포넌트 리스트
	BetterList<AbstractBufComponent> scarPoisonList = new BetterList<AbstractBufComponent>();

	//멈음면역 컴포넌트 리스트
	BetterList<AbstractBufComponent> mezeimmuneList = new BetterList<AbstractBufComponent>();

	//약화 컴포넌트 리스트
	BetterList<AbstractBufComponent> weakList = new BetterList<AbstractBufComponent>();
	//이속감소 컴포넌트 리스트
	BetterList<AbstractBufComponent> slowList = new BetterList<AbstractBufComponent>();
	//회피기 재사용시간 증가 컴포넌트 리스트
	BetterList<AbstractBufComponent> coolTimeSlowList = new BetterList<AbstractBufComponent>();
	
	//줄리아나 마비
	BetterList<AbstractBufComponent> julianaParalizeList = new BetterList<AbstractBufComponent>();

	//횟수 제한 버프 리스트
	BetterList<CountLimitedBufComponent> countBufList = new BetterList<CountLimitedBufComponent>();

	/// <summary>
	/// Every active damage-over-time component of any kind, one entry per application, so the same
	/// kind can appear several times. setDotDebuf counts entries here to decide the state flags and
	/// the poison label number.
	/// </summary>
	BetterList<DotDebufComponent> dotDebufList = new BetterList<DotDebufComponent>();

	//BUF 표시
	GameObject paralizeAlert;
	/// <summary>
	/// Together with paralizeAlert above, these fields hold the effect object that showCCEffect
	/// created for each state, so that removeCCEffect and unitDead can return it to the pool.
	/// </summary>
	GameObject stunAlert;
	GameObject frozenAlert;
	GameObject fearAlert;
	GameObject scarPoisonAlert;
	GameObject weakAlert;
	GameObject stoneCurseAlert;
	GameObject slowAlert;
	GameObject provokeAlert;
	GameObject silenceAlert;
	GameObject aniperdamageAlert;
	GameObject addPoisonLabel;
	GameObject blindAlert;
	GameObject roydenAlert;
	GameObject skillDamageDownAlert;
	GameObject electricShockAlert;
	GameObject weaponBreakAlert;

	/// <summary>
	/// The unit this model belongs to. Setters forward state changes to it, and effects are
	/// attached under its objects.
	/// </summary>
	UnitManager parentUnit;



	/// <summary>
	/// Binds the model to its unit. Every setter and effect method reads parentUnit, so it has to
	/// be non-null.
	/// </summary>
	public UnitBufModel(UnitManager parent){
		this.parentUnit = parent;
	}
	
	/// <summary>
	/// Returns the raw stored bonus, not the clamped multiplier. A stored 0.9 is returned here as
	/// 0.9, while moveSpeedRate reports 1.7.
	/// </summary>
	public float getMoveSpeedRate()
	{
		return this._moveSpeedRate;
	}
	
	public float getSlowRate()
	{
		return this._slowRate;
	}

	public float getCoolTimeSlowRate()
	{
		return this._coolTimeSlowRate;
	}

	/// <summary>
	/// Reference-counts immunity through immuneList. The effect is shown only when immunity goes
	/// from off to on, and it is shown only if the component's bufId matches a showCCEffect case.
	/// On removal, the flag and effect clear once the list is empty, using the bufId of the
	/// component removed last.
	/// </summary>
	public void setImmune(bool isImmune, AbstractBufComponent comp){
		if(isImmune == true){
			if(! this.isAllImmune){
				this.showCCEffect(comp.getBufData().bufId);
			}
			this.isAllImmune = true;
			this.immuneList.Add(comp);
		}else{
			this.immuneList.Remove(comp);
			if(this.immuneList.size <= 0){
				this.isAllImmune = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
		}
	}

	/// <summary>
	/// Follows the same counting as setImmune, but for the separate meze immunity flag and list.
	/// </summary>
	public void setMezeImmune(bool isMezeimmune, AbstractBufComponent comp){
		if(isMezeimmune == true){
			if(! this.isMezeImmune){
				this.showCCEffect(comp.getBufData().bufId);
			}
			this.isMezeImmune = true;
			this.mezeimmuneList.Add(comp);
		}else{
			this.mezeimmuneList.Remove(comp);
			if(this.mezeimmuneList.size <= 0){
				this.isMezeImmune = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
		}
	}
	
	/// <summary>
	/// The first silence shows the effect and bans skills in the skill controller. Every
	/// application, including repeats, calls parentUnit.setSilence. Removal always ends with
	/// calculateSkillBan, because other controls may still be blocking skills after silence ends.
	/// </summary>
	public void setSkillBan(bool isBan, AbstractBufComponent comp)
	{
		if(isBan == true){
			if(! this.isSilence){
				this.showCCEffect(comp.getBufData().bufId);
				this.parentUnit.skillController.setSkillBan();
			}
			this.isSilence = true;
			this.silenceList.Add(comp);
			this.parentUnit.setSilence();
		}else{
			this.silenceList.Remove(comp);
			if(this.silenceList.size <= 0){
				this.isSilence = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
			this.calculateSkillBan();
		}
	}
	
	/// <summary>
	/// Frees skills and ends the stunned state only when all seven blocking flags are false. If
	/// silence ends while a stun remains, nothing is released until the stun list also empties.
	/// isScarPoison is not part of this check.
	/// </summary>
	private void calculateSkillBan()
	{
		if(this.isSilence == false && this.isParalize == false && this.isStun == false && this.isFrozen == false && this.isFear == false && this.isStoneCurse == false && this.isJulianaParalize == false){
			this.parentUnit.skillController.releaseDebufed();
			this.parentUnit.skillController.releaseSkillBan();
			this.parentUnit.setAllStunFinish();
		}
	}

	/// <summary>
	/// 이동 불가
	/// </summary>
	/// <param name="isSet">If set to <c>true</c> is paralize.</param>
	/// <param name="comp">Comp.</param>
	public void setParalize(bool isSet, AbstractBufComponent comp)
	{
		// Paralysis is ignored on a raid boss unless the parent's own pasBufModel has
		// isIgnoreParalImmune set.
		if( parentUnit.IsRaidBoss && !parentUnit.pasBufModel.isIgnoreParalImmune )
			return;

		if(isSet == true){
			// The skill controller is marked debuffed on every application. The unit's paralyze
			// state and effect start only with the first one.
			this.parentUnit.skillController.setDebufed();
			if(this.isParalize == false)
			{
				this.isParalize = true;
				this.parentUnit.setParalize(comp.getCasterUnit());
				this.showCCEffect(comp.getBufData().bufId);
			}
			this.paralizeList.Add(comp);
		}else{
			// The flag stays set while any paralyze component remains. For example, with two
			// components active, removing one keeps the unit paralyzed.
			this.paralizeList.Remove(comp);
			if(this.paralizeList.size <= 0){
				this.isParalize = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
			this.calculateSkillBan();
		}
	}
	
	/// <summary>
	/// isForce lets a stun apply even to a raid boss. The effect id is always "stun", whatever the
	/// component's bufId, so show and remove always hit the stun effect.
	/// </summary>
	public void setStun(bool isSet, AbstractBufComponent comp, bool isForce = false)
	{
		if( parentUnit.IsRaidBoss && !isForce )
			return;

		if(isSet == true){
			this.parentUnit.skillController.setDebufed();
			if(this.isStun == false)
			{
				this.isStun = true;
				this.parentUnit.setStun(comp.getCasterUnit());
				this.showCCEffect("stun");
			}
			this.stunList.Add(comp);
		}else{
			this.stunList.Remove(comp);
			if(this.stunList.size <= 0){
				this.isStun = false;
				this.removeCCEffect("stun");
			}
			this.calculateSkillBan();
		}
	}

	/// <summary>
	/// Frozen is never applied to a raid boss. The other steps match setParalize, except that
	/// parentUnit.setFrozen takes no caster.
	/// </summary>
	public void setFrozen(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(isSet == true){
			this.parentUnit.skillController.setDebufed();
			if(this.isFrozen == false)
			{
				this.isFrozen = true;
				this.parentUnit.setFrozen();

				this.showCCEffect(comp.getBufData().bufId);
			}

			this.frozenList.Add(comp);
		}else{
			this.frozenList.Remove(comp);
			if(this.frozenList.size <= 0){
				this.isFrozen = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
			this.calculateSkillBan();
		}
	}

	/// <summary>
	/// Fear follows the same pattern as setFrozen: raid bosses are skipped, the first application
	/// starts the state and effect, and removal ends with calculateSkillBan.
	/// </summary>
	public void setFear(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(isSet == true){
			this.parentUnit.skillController.setDebufed();
			if(this.isFear == false)
			{
				this.isFear = true;
				this.parentUnit.setFear();

				this.showCCEffect(comp.getBufData().bufId);
			}
			this.fearList.Add(comp);
		}else{
			this.fearList.Remove(comp);
			if(this.fearList.size <= 0){
				this.isFear = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
			this.calculateSkillBan();
		}
	}
	
	/// <summary>
	/// Stone curse follows the same pattern. Its effect also switches the main animation into the
	/// stone look through showCCEffect.
	/// </summary>
	public void setStoneCurse(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(isSet == true){
			this.parentUnit.skillController.setDebufed();
			if(this.isStoneCurse == false)
			{
				this.isStoneCurse = true;
				this.parentUnit.setStoneCurse();
				
				this.showCCEffect(comp.getBufData().bufId);
			}
			this.stoneCurseList.Add(comp);
		}else{
			this.stoneCurseList.Remove(comp);
			if(this.stoneCurseList.size <= 0){
				this.isStoneCurse = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
			this.calculateSkillBan();
		}
	}
	
	/// <summary>
	/// Weak is counted like the other states but does not touch the skill controller, has no raid
	/// boss check, and calls nothing when removed.
	/// </summary>
	public void setWeak(bool isSet, AbstractBufComponent comp)
	{
		if(isSet == true){
			if(this.isWeak == false)
			{
				this.isWeak = true;
				this.showCCEffect(comp.getBufData().bufId);
			}
			this.weakList.Add(comp);
		}else{
			this.weakList.Remove(comp);
			if(this.weakList.size <= 0){
				this.isWeak = false;
				this.removeCCEffect(comp.getBufData().bufId);
			}
		}
	}

	/// <summary>
	/// Only drives the slow flag and its effect. When the last slow component is removed,
	/// parentUnit.setEndSlow is called.
	/// </summary>
	public void setSlow(bool isSet, AbstractBufComponent comp, bool isForce = false)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(isSet == true){
			if(this.isSlow == false)
			{
				this.isSlow = true;
				this.showCCEffect("slow");
			}
			this.slowList.Add(comp);
		}else{
			this.slowList.Remove(comp);
			if(this.slowList.size <= 0){
				this.isSlow = false;
				this.removeCCEffect("slow");
				this.parentUnit.setEndSlow();
			}
		}
	}

	/// <summary>
	/// The unique of the first component is saved so that the effect, stored under a key built from
	/// it, can be found again when the last component leaves.
	/// </summary>
	public void setCoolTimeSlow(bool isSet, AbstractBufComponent comp, bool isForce = false)
	{
		if (parentUnit.IsRaidBoss)
			return;

		if(isSet == true){
			if(this.isCoolTimeSlow == false)
			{
				this.isCoolTimeSlow = true;
				this.coolTimeSlowUnique = comp.getBufData().unique;
				this.showCCEffect("skillcooltime_slow", this.coolTimeSlowUnique);
			}
			this.coolTimeSlowList.Add(comp);
		}else{
			this.coolTimeSlowList.Remove(comp);
			if(this.coolTimeSlowList.size <= 0){
				this.isCoolTimeSlow = false;
				this.removeCCEffect("skillcooltime_slow", this.coolTimeSlowUnique);
				this.coolTimeSlowUnique = null;
			}
		}
	}
	
	/// <summary>
	/// Skipped for raid bosses and for units whose pasBufModel marks them as the queen. The first
	/// application adds a stack effect whose prefab depends on the caster's grade.
	/// </summary>
	public void setJulianaParalize(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss || parentUnit.pasBufModel.isQueen )
			return;

		if(isSet == true){
			this.parentUnit.skillController.setDebufed();
			if(this.isJulianaParalize == false)
			{
				this.isJulianaParalize = true;
				this.parentUnit.setJulianaParalize();

				// The effect path comes from the caster's normal attack model. Grades 4, 5 and 6
				// each have their own type. Any other grade leaves the path null, so no effect is
				// added, though the state still applies.
				UnitManager targetUnit = comp.getCasterUnit();

				string bufEffectPath = null;
				
				switch(targetUnit.commonModel.grade){
				case 4:
					bufEffectPath = targetUnit.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.JULIANA_PARAL4);
					break;
				case 5:
					bufEffectPath = targetUnit.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.JULIANA_PARAL5);
					break;
				case 6:
					bufEffectPath = targetUnit.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.JULIANA_PARAL6);
					break;
				}

				if(bufEffectPath != null){
					// Stored in bufAlertHash under "stack_juliana_" plus the component's unique,
					// and not auto-returned, so removeBufEffect must be given the same unique.
					this.addBufEffect("stack_juliana", bufEffectPath, comp.getBufData().unique, false, false);
				}
			}
			this.julianaParalizeList.Add(comp);
		}else{
			this.julianaParalizeList.Remove(comp);
			if(this.julianaParalizeList.size <= 0){
				this.isJulianaParalize = false;
				this.removeBufEffect("stack_juliana", comp.getBufData().unique);
			}
			this.calculateSkillBan();
		}
	}

	/// <summary>
	/// Unlike the list-backed setters, this is a plain toggle with no count. It acts only when the
	/// flag actually changes, so repeated calls with the same value do nothing.
	/// </summary>
	public void setBlind(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss || parentUnit.pasBufModel.isQueen )
			return;

		if(this.isBlind != isSet)
		{
			this.isBlind = isSet;
			if(isSet == true)
			{
				this.showCCEffect("blind", comp.getBufData().unique);
			}else{
				this.removeCCEffect("blind", comp.getBufData().unique);
			}
		}
	}
	
	/// <summary>
	/// Same single-flag toggle as setBlind, with the same raid boss and queen exclusion.
	/// </summary>
	public void setRoydenCurse(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss || parentUnit.pasBufModel.isQueen )
			return;

		if(this.isRoydenCurse != isSet)
		{
			this.isRoydenCurse = isSet;
			if(isSet == true)
			{
				this.showCCEffect("royden_curse", comp.getBufData().unique);
			}else{
				this.removeCCEffect("royden_curse", comp.getBufData().unique);
			}
		}
	}
	
	/// <summary>
	/// Same toggle, but with no raid boss or queen check.
	/// </summary>
	public void setSkillDamageDown(bool isSet, AbstractBufComponent comp)
	{
		if(this.isSkillDamageDown != isSet)
		{
			this.isSkillDamageDown = isSet;
			if(isSet == true)
			{
				this.showCCEffect("skill_damage_down", comp.getBufData().unique);
			}else{
				this.removeCCEffect("skill_damage_down", comp.getBufData().unique);
			}
		}
	}
	
	/// <summary>
	/// Same toggle. Only raid bosses are excluded.
	/// </summary>
	public void setElectricShock(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(this.isElectricShock != isSet)
		{
			this.isElectricShock = isSet;
			if(isSet == true)
			{
				this.showCCEffect("electric_shock", comp.getBufData().unique);
			}else{
				this.removeCCEffect("electric_shock", comp.getBufData().unique);
			}
		}
	}
	
	/// <summary>
	/// Same toggle as setElectricShock, for the weapon break state.
	/// </summary>
	public void setWeaponBreak(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(this.isWeaponBreak != isSet)
		{
			this.isWeaponBreak = isSet;
			if(isSet == true)
			{
				this.showCCEffect("weapon_break", comp.getBufData().unique);
			}else{
				this.removeCCEffect("weapon_break", comp.getBufData().unique);
			}
		}
	}

	/// <summary>
	/// The first application sets isScarPoison and shows its effect. A second application, while
	/// the flag is set and the effect exists, detonates instead: it plays "Sboom", damages nearby
	/// units, and clears the flag. The component is added to scarPoisonList in both cases.
	/// </summary>
	public void setScarPoison(bool isSet, AbstractBufComponent comp)
	{
		if( parentUnit.IsRaidBoss )
			return;
		
		CCLog.Log("0 / scarPoison / isSet["+isSet+"]");
		if(isSet == true)
		{
			if(this.isScarPoison && this.scarPoisonAlert != null)
			{
				this.isScarPoison = false;
				
				SkeletonAnimation skeletonAni = this.scarPoisonAlert.GetComponentInChildren<SkeletonAnimation>();
				skeletonAni.state.SetAnimation(0, "Sboom", false);
				// When the "Sboom" animation ends, scarPoisonEffectEndHandler destroys every
				// component in scarPoisonList.
				skeletonAni.state.End += scarPoisonEffectEndHandler;
				
				BetterList<UnitManager> targetList = null;
				// A non-enemy parent uses getAllMineInsideRange and an enemy parent uses
				// getAllEnemyInsideRange. Both are centred on the parent's local x with a range of
				// 500.
				if(parentUnit.IsEnemy == false)
				{
					targetList = parentUnit.getBattle().getAllMineInsideRange(parentUnit.MyTransform.localPosition.x, 500.0f);
				}else{
					targetList = parentUnit.getBattle().getAllEnemyInsideRange(parentUnit.MyTransform.localPosition.x, 500.0f);
				}
				CCLog.Log("2 / scarPoison / targetList.size["+(targetList != null ? targetList.size : 0)+"]");
				
				if(targetList != null && targetList.size > 0)
				{
					for(int i=0; i<targetList.size; i++)
					{
						UnitManager target = targetList[i];

						if(target != null){
							CCLog.Log("3 / scarPoison / i["+i+"] / target["+target.UnitId+"] / state["+target.currentState+"]");
						}else{
							CCLog.Log("3 / scarPoison / i["+i+"] / target is null");
						}

						// Null entries and dead units are skipped, so only living units in range
						// are hit, once each, with the caster and caster skill model of the
						// component that triggered the detonation.
						if(target != null && target.currentState != UnitManager.UNIT_STATE.DEAD)
						{
							target.hittedByBullet(comp.getCasterUnit(), comp.getCasterSkillModel(), 1, 0.0f, 0.0f, 1.0f, true, false);
						}
					}
				}
				// Dropping the reference means removeCCEffect and unitDead no longer reach the
				// exploding effect object.
				this.scarPoisonAlert = null;
			}else{
				this.isScarPoison = true;
				this.showCCEffect(comp.getBufData().bufId);
			}
			this.scarPoisonList.Add(comp);
		}else{
			this.scarPoisonList.Remove(comp);
			if(this.scarPoisonList.size <= 0){
				this.isScarPoison = false;
				CCLog.Log("scarPoison / set isScarPoison false");
				this.removeCCEffect(comp.getBufData().bufId);
			}
			this.calculateSkillBan();
		}
	}
	
	/// <summary>
	/// Unsubscribes itself first so that it runs once per detonation. It then calls
	/// destroyBuf(true) on each scar poison component and empties the list.
	/// </summary>
	private void scarPoisonEffectEndHandler (Spine.AnimationState state, int val)
	{
		CCLog.Log("call scarPoisonEffectEndHandler!!!!!!!!!!!");
		state.End -= scarPoisonEffectEndHandler;
		
		for(int i=0; i<this.scarPoisonList.size; i++)
		{
			AbstractBufComponent firstComponent = this.scarPoisonList[i];
			
			if(firstComponent != null)
			{
				firstComponent.destroyBuf(true);
			}
		}
		this.scarPoisonList.Clear();
	}

	/// <summary>
	/// Adds each component at most once, whatever the number of calls with isPlus true. One removal
	/// call takes it out.
	/// </summary>
	public void setCountLimitedBuf(bool isPlus, CountLimitedBufComponent comp)
	{
		if(isPlus == true)
		{
			if(this.countBufList.Contains(comp) == false)
			{
				this.countBufList.Add(comp);
			}
		}else{
			this.countBufList.Remove(comp);
		}
	}

	/// <summary>
	/// Returns the list itself rather than a copy, so callers see later additions and removals.
	/// </summary>
	public BetterList<CountLimitedBufComponent> getCountBufList()
	{
		return this.countBufList;
	}

	/// <summary>
	/// Whichever branch runs, parentUnit.checkMyUnitProvoke is called afterwards so the unit can
	/// re-evaluate provoke.
	/// </summary>
	public void setProvoke(bool isPlus)
	{
		if(isPlus == false){
			this.isProvoke = true;
			showCCEffect("provoke", null);
		}else{
			this.isProvoke = false;
			removeCCEffect("provoke", null);
		}

		parentUnit.checkMyUnitProvoke();
	}

	/// <summary>
	/// Idempotent in both directions: the effect is created or returned only when the flag actually
	/// changes. Raid bosses are skipped.
	/// </summary>
	public void setAniPerDamage(bool isPlus)
	{
		if( parentUnit.IsRaidBoss )
			return;

		if(isPlus == true)
		{
			if(this.isAniPerDamage == false)
			{
				this.isAniPerDamage = true;
				this.showCCEffect("stack_ani_per_damage");
			}
		}else{
			if(this.isAniPerDamage == true)
			{
				this.isAniPerDamage = false;
				this.removeCCEffect("stack_ani_per_damage");
			}
		}
	}
	
	public void setQueenPoison(int count)
	{
		this.parentUnit.setQueenPoison(count);
	}

	/// <summary>
	/// Most ids spawn the pooled doteffect prefab under the animation object and initialise it with
	/// a debuff type, unit height, animation x scale and enemy flag. The result is stored in that
	/// state's field. Each call makes a new object and overwrites the field, so callers show an
	/// effect only on a state's first application. Unknown ids do nothing.
	/// </summary>
	public void showCCEffect(string stunId, string unique = null)
	{
		switch(stunId){
		case "paralize":

			CCEffectManager comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			CCEffectManager.DEBUFTYPE debufType = CCEffectManager.DEBUFTYPE.PARALIZE;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.paralizeAlert = comp.gameObject;
			break;
		case "stun":

			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.STUN;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.stunAlert = comp.gameObject;
			break;
		case "frozen":
			
			// Frozen uses its own prefab under the animation container and freezes the main
			// animation. removeCCEffect reverses both.
			GameObject prefab2 = CommonPool.AddChild(parentUnit.getAniContainer(), "prefabs/battle/effect3D/freezeeffectPrefab");
			
			this.frozenAlert = prefab2;
			this.parentUnit.setMainAniFreeze(true);
			break;
		case "fear":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.FEAR;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.fearAlert = comp.gameObject;
			break;
		case "scar_poison":
			
			// The scar poison effect loops the "Sbullet" animation until setScarPoison switches it
			// to "Sboom" on detonation.
			this.scarPoisonAlert = CommonPool.AddChild(parentUnit.getAniObj(), UnitFactory.getSkillUseEffectPrefabPath("C0104"));
			SkeletonAnimation skeletonAni = this.scarPoisonAlert.GetComponentInChildren<SkeletonAnimation>();
			
			skeletonAni.state.SetAnimation(0, "Sbullet", true);
			break;

		case "marking_cri":
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.WEAK;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.weakAlert = comp.gameObject;
			break;
		case "stonecurse":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.STONE_CURSE;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.stoneCurseAlert = comp.gameObject;
			this.parentUnit.setMainAniStoneCurse(true);
			break;
		case "slow":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.SLOW;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.slowAlert = comp.gameObject;
			break;

		case "skillcooltime_slow":

			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.SKILLCOOLTIME_SLOW;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			// With a unique, the effect is stored in bufAlertHash under "skillcooltime_slow_" plus
			// the unique. Hashtable.Add throws on an existing key, so a second show with the same
			// unique needs the entry removed first. Without a unique, the effect goes into
			// slowAlert, the same field the plain slow effect uses.
			if( unique != null )
			{
				bufAlertHash.Add( "skillcooltime_slow_" + unique, comp.gameObject );
			}
			else
			{
				this.slowAlert = comp.gameObject;
			}
			break;

		case "provoke":

			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.PROVOKE;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.provokeAlert = comp.gameObject;
			break;
			
		case "silence":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.SILENCE;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.silenceAlert = comp.gameObject;
			break;


		case "stack_ani_per_damage":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.ANI_PERDAMAGE;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.aniperdamageAlert = comp.gameObject;
			break;

		case "blind":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.BLIND;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.blindAlert = comp.gameObject;
			break;

		case "royden_curse":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.ROYDEN_CURESE;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.roydenAlert = comp.gameObject;
			break;

		case "skill_damage_down":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.SKILL_DAMAGE_DOWN;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.skillDamageDownAlert = comp.gameObject;
			break;
			
		case "electric_shock":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.ELECTRIC_SHOCK;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.electricShockAlert = comp.gameObject;
			break;
			
		case "weapon_break":
			
			comp = CommonPool.AddChild(parentUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect").GetComponent<CCEffectManager>();
			debufType = CCEffectManager.DEBUFTYPE.WEAPON_BREAK;
			comp.init(debufType, parentUnit.baseStatModel.unitHeight, parentUnit.getMainAni().transform.localScale.x, parentUnit.IsEnemy);
			this.weaponBreakAlert = comp.gameObject;
			break;
		}
	}
	
	/// <summary>
	/// Tweens the parent 15 units above its current local y and back in a ping-pong loop lasting
	/// 0.7 seconds per leg. The tween is named "bubbling".
	/// </summary>
	private void bubbleHighTween()
	{
		float moveLength = parentUnit.getLocalPosition().y + 15.0f;
		iTween.MoveTo(parentUnit.gameObject, iTween.Hash("name", "bubbling", "y", moveLength, "time", 0.7f, "looptype", iTween.LoopType.pingPong,"easetype", iTween.EaseType.easeInOutSine, "islocal", true));
	}

	//BUF 종료
	private void removeCCEffect(string stunId, string unique = null)
	{
		// Mirrors showCCEffect by id, returning the stored effect and clearing its field. Ids with
		// no case here do nothing.
		switch(stunId){
		case "paralize":
			CommonPool.returnToPool(this.paralizeAlert);
			this.paralizeAlert = null;
			break;
		case "stun":
			CommonPool.returnToPool(this.stunAlert);
			this.stunAlert = null;
			break;
		case "fear":
			CommonPool.returnToPool(this.fearAlert);
			this.fearAlert = null;
			break;
		case "scar_poison":
			CommonPool.returnToPool(this.scarPoisonAlert);
			this.scarPoisonAlert = null;
			break;
		case "frozen":
			// The unfreeze effect is spawned only if a freeze effect was shown, but the main
			// animation is unfrozen in every case.
			if(this.frozenAlert != null)
			{
				CommonPool.returnToPool(this.frozenAlert);
				
				GameObject prefab = CommonPool.AddChild(parentUnit.getAniContainer(), "prefabs/battle/effect3D/unfreezeeffectPrefab");
			}
			this.frozenAlert = null;
			this.parentUnit.setMainAniFreeze(false);
			break;

		case "marking_cri":
			CommonPool.returnToPool(this.weakAlert);
			this.weakAlert = null;
			break;

		case "stonecurse":
			// The stone curse effect is not pooled here. It is handed
			// removeAutoDestroy("stone_e"), and the field and stone look are cleared only when
			// that component is present.
			if(this.stoneCurseAlert != null && stoneCurseAlert.GetComponent<CCEffectManager>() != null )
			{
				stoneCurseAlert.GetComponent<CCEffectManager>().removeAutoDestroy( "stone_e" );
				this.stoneCurseAlert = null;
				this.parentUnit.setMainAniStoneCurse(false);
			}
			break;

		case "slow":
			if(this.slowAlert != null)
			{
				CommonPool.returnToPool(this.slowAlert);
			}
			this.slowAlert = null;
			break;

		case "skillcooltime_slow":
			// Removing the entry after returning the effect allows a later show with the same
			// unique to call Hashtable.Add again without a duplicate key.
			if( unique != null && bufAlertHash.ContainsKey( "skillcooltime_slow_" + unique ) )
			{
				GameObject effect = bufAlertHash[ "skillcooltime_slow_" + unique ] as GameObject;
				if( effect != null )
				{
					CommonPool.returnToPool( effect );
				}
				effect = null;
				bufAlertHash.Remove( "skillcooltime_slow_" + unique );
			}
			else
			{
				if( this.slowAlert != null )
				{
					CommonPool.returnToPool( this.slowAlert );
				}
				this.slowAlert = null;			
			}
			break;
			
		case "provoke":
			if(this.provokeAlert != null)
			{
				CommonPool.returnToPool(this.provokeAlert);
			}
			this.provokeAlert = null;
			break;
			
		case "silence":
			if(this.silenceAlert != null)
			{
				CommonPool.returnToPool(this.silenceAlert);
			}
			this.silenceAlert = null;
			break;

		case "stack_ani_per_damage":
			if(this.aniperdamageAlert != null)
			{
				CommonPool.returnToPool(this.aniperdamageAlert);
			}
			this.aniperdamageAlert = null;
			break;

		case "blind":
			if(this.blindAlert != null)
			{
				CommonPool.returnToPool(this.blindAlert);
			}
			this.blindAlert = null;
			break;

		case "royden_curse":
			if(this.roydenAlert != null)
			{
				CommonPool.returnToPool(this.roydenAlert);
			}
			this.roydenAlert = null;
			break;

		case "skill_damage_down":
			if(this.skillDamageDownAlert != null)
			{
				CommonPool.returnToPool(this.skillDamageDownAlert);
			}
			this.skillDamageDownAlert = null;
			break;
			
		case "electric_shock":
			if(this.electricShockAlert != null)
			{
				CommonPool.returnToPool(this.electricShockAlert);
			}
			this.electricShockAlert = null;
			break;
			
		case "weapon_break":
			if(this.weaponBreakAlert != null)
			{
				CommonPool.returnToPool(this.weaponBreakAlert);
			}
			this.weaponBreakAlert = null;
			break;
		}
	}
	
	/// <summary>
	/// Returns every effect still held by a state field. Frozen and stone curse effects are
	/// destroyed rather than pooled. A frozen unit also gets an unfreeze effect attached directly
	/// to its game object, and its animation is unfrozen.
	/// </summary>
	public void unitDead()
	{
		if(this.paralizeAlert != null)
		{
			CommonPool.returnToPool(this.paralizeAlert);
		}
		if(this.stunAlert != null)
		{
			CommonPool.returnToPool(this.stunAlert);
		}
		if(this.fearAlert != null)
		{
			CommonPool.returnToPool(this.fearAlert);
		}
		if(this.scarPoisonAlert != null)
		{
			CommonPool.returnToPool(this.scarPoisonAlert);
		}

		if(this.frozenAlert != null)
		{
			UnityEngine.Object.Destroy(this.frozenAlert);

			GameObject prefab2 = ResourceFactory.Load("prefabs/battle/effect3D/unfreezeeffectPrefab") as GameObject;
			NGUITools.AddChild(parentUnit.gameObject, prefab2);
			this.parentUnit.setMainAniFreeze(false);
		}

		if(this.weakAlert != null)
		{
			CommonPool.returnToPool(this.weakAlert);
		}

		if(this.stoneCurseAlert != null)
		{
			UnityEngine.Object.Destroy(this.stoneCurseAlert);
			this.stoneCurseAlert = null;
			this.parentUnit.setMainAniStoneCurse(false);
		}
		this.frozenAlert = null;

		if(this.slowAlert != null)
		{
			CommonPool.returnToPool(this.slowAlert);
			this.slowAlert = null;
		}
		if(this.provokeAlert != null)
		{
			CommonPool.returnToPool(this.provokeAlert);
		}

		this.provokeAlert = null;

		if(this.blindAlert != null)
		{
			CommonPool.returnToPool(this.blindAlert);
			this.blindAlert = null;
		}
		
		if(this.roydenAlert != null)
		{
			CommonPool.returnToPool(this.roydenAlert);
			this.roydenAlert = null;
		}

		if(this.skillDamageDownAlert != null)
		{
			CommonPool.returnToPool(this.skillDamageDownAlert);
			this.skillDamageDownAlert = null;
		}
		
		if(this.electricShockAlert != null)
		{
			CommonPool.returnToPool(this.electricShockAlert);
			this.electricShockAlert = null;
		}
		
		if(this.weaponBreakAlert != null)
		{
			CommonPool.returnToPool(this.weaponBreakAlert);
			this.weaponBreakAlert = null;
		}
	}

	/// <summary>
	/// With autoReturn, the effect is spawned and not tracked. Otherwise it is stored under bufId
	/// plus "_" plus unique, or bufId alone when there is no unique. For example, bufId "a" with
	/// unique "b" uses the key "a_b". A key already present is left as is, so repeats do not stack.
	/// isEnemy turns the effect 180 degrees about Y.
	/// </summary>
	public void addBufEffect (string bufId, string effectPath, string unique = null, bool autoReturn = false, bool isEnemy = false)
	{
		if(bufId != null && effectPath != null){
			if(autoReturn)
			{
				CommonPool.AddChild(parentUnit.gameObject, effectPath);
			}else{
				string resultKey = ((unique != null) ? bufId + "_" + unique : bufId);
				if(this.bufAlertHash != null && this.bufAlertHash.ContainsKey(resultKey) == false)
				{
					GameObject gameObject = CommonPool.AddChild(this.parentUnit.gameObject, effectPath);
					if(gameObject != null)
					{
						this.bufAlertHash.Add(resultKey, gameObject);
						if(isEnemy == true)
						{
							gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f,180.0f,0.0f));
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the key the same way as addBufEffect. A missing key does nothing. A present key is
	/// removed even if its stored object is null.
	/// </summary>
	public void removeBufEffect (string bufId, string unique = null)
	{
		string resultKey = ((unique != null) ? bufId + "_" + unique : bufId);
		CCLog.Log("remove buf effect / 1 / "+resultKey+"");
		
		if(this.bufAlertHash != null && this.bufAlertHash.ContainsKey(resultKey) == true)
		{
			GameObject curEffect =  this.bufAlertHash[resultKey] as GameObject;
			if(curEffect != null)
			{
				CCLog.Log("remove buf effect / 2 / "+resultKey+"");
				CommonPool.returnToPool(curEffect);
				curEffect = null;
			}
			this.bufAlertHash.Remove(resultKey);
		}
	}
	
	/// <summary>
	/// Adding records the component and sets the state for its kind. Removing recounts the
	/// remaining components, and the flag clears only when none of that kind are left. Unknown
	/// bufIds are still added to and removed from the list but change no flag.
	/// </summary>
	public void setDotDebuf(DotDebufComponent comp, string bufId, bool isPlus)
	{
		if(isPlus == true)
		{
			this.dotDebufList.Add(comp);
			switch(bufId)
			{
			case "queen_poison":
			case "poison":
				this.isPoison = true;
				this.parentUnit.setMainAniPoison(true);
				
				// The stack label uses an add-effect path from the parent's own normal attack
				// model. It is created only once and placed at the unit's height.
				string addEffectPath = this.parentUnit.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.STATE_POISON);
				if(addEffectPath != null && this.addPoisonLabel == null){
					
					float addEffectLabelY = this.parentUnit.baseStatModel.unitHeight;

					float addDummyPosRatio = (addEffectLabelY - 180.0f) / 200.0f + 0.5f;
					
					float dummyPos = addEffectLabelY / 2.0f;
					
					this.addPoisonLabel = CommonPool.AddChild(this.parentUnit.gameObject, addEffectPath);
					this.addPoisonLabel.transform.localPosition = new Vector3(0.0f, addEffectLabelY, 0.0f);
				}
				
				// The count here includes only entries whose bufId is exactly "poison". For
				// example, two poison entries and one queen_poison entry show "2".
				if(this.addPoisonLabel != null)
				{
					int dotCount = 0;
					if(this.dotDebufList != null && this.dotDebufList.size > 0)
					{
						for(int i=0; i<this.dotDebufList.size; i++)
						{
							DotDebufComponent dotComp = this.dotDebufList[i];
							
							if(dotComp != null && dotComp.getBufData().bufId.CompareTo("poison") == 0)
							{
								dotCount++;
							}
						}
						// The number is written into the UILabel on the child named "Label".
						this.addPoisonLabel.transform.FindChild("Label").GetComponent<UILabel>().text = dotCount.ToString();
					}
				}
				break;
			case "burn":
				this.isBurn = true;
				break;
			case "bleeding":
				this.isBleeding = true;
				break;
			}
		}else{
			this.dotDebufList.Remove(comp);
			
			int dotCount = 0;
			// On removal of either poison kind, both kinds are counted, so isPoison stays set
			// while either kind remains. For example, one poison plus one queen poison left gives
			// a count of 2.
			bool isPoison = (bufId.CompareTo("poison") == 0 || bufId.CompareTo("queen_poison") == 0);
			for(int i=0; i<this.dotDebufList.size; i++)
			{
				DotDebufComponent dotComp = this.dotDebufList[i];
				
				if(dotComp != null)
				{
					if(dotComp.getBufData().bufId.CompareTo(bufId) == 0)
					{
						dotCount++;
					}
					
					else if(isPoison && (dotComp.getBufData().bufId.CompareTo("queen_poison") == 0 || dotComp.getBufData().bufId.CompareTo("poison") == 0))
					{
						dotCount++;
					}
				}
			}
			
			// The flag is cleared only when no entry of the removed kind is left. For poison,
			// entries of either poison kind count.
			if(dotCount == 0)
			{
				switch(bufId)
				{
				case "queen_poison":
				case "poison":
					this.isPoison = false;
					this.parentUnit.setMainAniPoison(false);
					break;
				case "burn":
					this.isBurn = false;
					break;
				case "bleeding":
					this.isBleeding = false;
					break;
				}
			}
			
			// The label changes only when a "poison" entry is removed. In that case dotCount
			// includes queen_poison entries too, so one remaining queen_poison keeps the label,
			// showing 1. At zero, the label is returned to the pool.
			if(bufId.CompareTo("poison") == 0 && this.addPoisonLabel != null)
			{
				if(dotCount > 0)
				{
					this.addPoisonLabel.transform.FindChild("Label").GetComponent<UILabel>().text = dotCount.ToString();
				}else{
					CommonPool.returnToPool(this.addPoisonLabel);
					this.addPoisonLabel = null;
				}
			}
		}
	}

	/// <summary>
	/// Rolls once per skill number and caches the result. With a rate of 0.3, a roll of 0.25 guards
	/// that skill from then on, and a roll of 0.8 leaves it unguarded from then on. A rate of 1.0
	/// always succeeds, because the roll never exceeds 1.
	/// </summary>
	public bool isSkillPerfectGuard(int skillNumber)
	{
		if(this.skillPerfectGuardRate > 0.0f)
		{
			if(this.skillPerfectGuardFailList.Contains(skillNumber) == true)
			{
				return false;
			}else{
				if(this.skillPerfectGuardList.Contains(skillNumber) == true)
				{
					return true;
				}
				
				// UnityEngine.Random.Range with float arguments can return either end of the
				// range. The comparison below counts a roll equal to the rate as a success.
				float prob = UnityEngine.Random.Range(0.0f, 1.0f);
				
				CCLog.Log("unitbufmodel / isSkillPerfectGuard / rand["+prob+"] / skillPerfectGuardRate["+this.skillPerfectGuardRate+"]");
				
				if(this.skillPerfectGuardRate >= prob)
				{
					this.skillPerfectGuardList.Add(skillNumber);
					return true;
				}else{
					this.skillPerfectGuardFailList.Add(skillNumber);
					return false;
				}
			}
		}
		return false;
	}
}
