/*
 * Part of UnitManager that covers summoning, resurrection, periodic regeneration, auto-skill
 * eligibility, hit and buff effects, and animation-name resolution for a battle unit. Summons are
 * spawned by a coroutine, one every half second, and registered with the parent battle and with
 * the caster's summonUnits list, which the caster's DEAD handling later force-kills. Resurrection
 * is two steps: resurrection plays a down animation, and that animation's Spine End event calls
 * waitResurrectionActionComplete to restore hp and stand the unit up. checkSetSkillBufType sets
 * the skill-type flags that isCompatibleUseAutoSkill reads, so it must run before auto-skill
 * checks are meaningful. Most methods share currentState, bufModel, mainAni and the parent battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class UnitManager : MonoBehaviour {
	
	#region 분리선 - 속성 처리 ==================================================================================================================

	 //내부알고리즘 : 유닛위치 검색 (적 검색 등)
	public virtual bool isCheckEnemyInsideSkillRange() {
		// Starts from the first skill model's range; while blind, the normal attack range plus the
		// blind range is used instead.
		float attackRange = atkModelManager.skillAttackModel1.attackRange;
		if (bufModel.isBlind) {
			attackRange = atkModelManager.normalAttackModel.attackRange + this.bufModel.blindRange;
		}

		// Any enemy at all inside the chosen range is enough to return true.
		if (getEnemyCountInsideRange(attackRange) > 0) {
			return true;
		}

		return false;
	}
	
	//적 캐릭터 AI에서 범위를 계산하기 위해 확인하는 것이기 때문에 타입은 따질 필요가 없다. 그리고 정밀한 범위도 필요하지 않기 때문에 이동에 필요한 대략적인 처리만 하면 된다.
	public bool isCheckAutoSkillEnemyInsideSkilRange() {
		// Delegates to the general attack-range check with a zero argument; this does not look at
		// skill type or the exact skill range.
		if (isInsideAttackRange(0f)) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Base units report a full charge of 1; units with charging skills override this.
	/// </summary>
	public virtual float getChargingRate() {
		return 1f;
	}

	public void showEmoticonOnChargeComplete() {
		//캐릭터 위치 조정 되면 연관되서 자동으로 조정됨
		GameObject emoticon = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/Emoticon/Emoticon") as GameObject);
		EmoticonManager emoMan = emoticon.GetComponent<EmoticonManager>();
		emoMan.setAnim("35");
		// Placed 40 units to the left and at half the unit's height; Destroy with 1 removes it
		// after one second.
		emoticon.transform.localPosition = new Vector3(-40f, _baseStatModel.unitHeight / 2f, 0);
		Destroy(emoticon, 1);
	}
	
	#endregion 분리선 ==================================================================================================================
	#region 분리선 - 액션 처리 ==================================================================================================================

	public virtual bool getIsToggleOn() {
		return false;
	}

	/// <summary>
	/// Picks the hit effect from the attacker's normal attack. With type NONE it loads a
	/// per-attacker ranged hit prefab, named after the prefab name when variation hit effects are
	/// on and after the unit id otherwise; any exception on that path falls back to the NORMAL
	/// effect. Other types use the shared prefab for that type.
	/// </summary>
	protected virtual void showCounterHitEffect(UnitManager attacker){
		AttackModel.HITEFFECT_TYPE hitEffectType = attacker.atkModelManager.normalAttackModel.hitEffectType;
		if (hitEffectType == AttackModel.HITEFFECT_TYPE.NONE) {
			try {
				string id = attacker.atkModelManager.normalAttackModel.isVariationHittedEffect ? attacker.baseStatModel.prefabs : attacker.UnitId;
				GameObject dieObj = CommonPool.AddChild(getAniContainer(), "prefabs/battle/RangeHittedEffect/" + id);
				// GetHittedPos(true) gives the hit object's local position only during
				// SKILL_ATTACKING; otherwise it is zero, so the effect sits at local x -65.
				Vector3 pos = GetHittedPos(true);
				dieObj.transform.localPosition = new Vector3(pos.x - 65f, 0);
				// The z is set just below the animation container's world z, a tiny fixed offset,
				// so only draw order changes, not the visible position.
				dieObj.transform.position = new Vector3(dieObj.transform.position.x, dieObj.transform.position.y, getAniContainer().transform.position.z - 2.777778e-05f);
			}
			catch (Exception) {
				GameObject dieObj = CommonPool.AddChild(getAniContainer(), UnitFactory.getHitEffectPrefabPath(AttackModel.HITEFFECT_TYPE.NORMAL));
				dieObj.transform.position = new Vector3(getAniContainer().transform.position.x, getAniContainer().transform.position.y, getAniContainer().transform.position.z - 2.777778e-05f);
			}
		} else {
			GameObject dieObj = CommonPool.AddChild(getAniContainer(), UnitFactory.getHitEffectPrefabPath(hitEffectType));
			dieObj.transform.position = new Vector3(getAniContainer().transform.position.x, getAniContainer().transform.position.y, getAniContainer().transform.position.z - 2.777778e-05f);
		}
	}
	
	public void calculateLogMaxDamage(int currentDamage) {
		// Max damage is logged only in BattleManager battles at stage number 401 or above, or in
		// either PvP battle type.
		if((parentBattle is BattleManager && EVNEREN.ServerData.currentStageNum >= 401) || parentBattle is PvpBattleManager || parentBattle is RelayPvpBattleManager){
			// Keeps the highest single damage value; equal or lower values leave it unchanged.
			if (currentDamage > _logMaxDamage) {
				_logMaxDamage = currentDamage;
			}
		}
	}

	public bool getIsSkillTypeToggleUseManaPerAtt(){
		return isSkillTypeToggleUseManaPerAtt;
	}
	
	/// <summary>
	/// Adds the pooled object at the given path under the animation object; subclasses may override
	/// this.
	/// </summary>
	protected virtual void SetStackAction(string path){
		CommonPool.AddChild(getAniObj(), path);
	}
	
	public virtual void CallSummonUnit(UnitManager caster, UnitManager posUnit, float distance, List<string> summonIDs,
	                           bool isOnlyOne = true, bool isIllusion = false){
		// The list is created on the caster before the coroutine starts, because SummonCreating
		// both searches and appends to it.
		if(caster.summonUnits == null)
			caster.summonUnits = new List<UnitManager>();
		
		StartCoroutine(SummonCreating(caster, posUnit, distance, summonIDs, isOnlyOne, isIllusion));
	}

	/// <summary>
	/// Spawns one summon per id, waiting 0.5 seconds after each. Grade, level, enchant level and
	/// the hp/attack multiples come from this unit's commonModel, and the summon is bound to this
	/// unit through setSummonUnit, while the caster receives summonCaster and the list entry.
	/// </summary>
	IEnumerator SummonCreating(UnitManager caster, UnitManager posUnit, float distance, List<string> summonIDs,
	                           bool isOnlyOne = true, bool isIllusion = false){
		float delay = 0.5f;
		int i = 0;
		while(i < summonIDs.Count){
			UnitCommonModel common = new UnitCommonModel();
			float secondLv = commonModel.getSecondLevel();
			float multipleHP = commonModel.getEnemyHpMultiple();
			float multipleAttack = commonModel.getEnemyAttackMultiple();
			common.setSummonMonsterInfo(summonIDs[i], commonModel.grade, commonModel.level, commonModel.weapon_enchantLevel, 
			                            isEnemy, secondLv, multipleHP, multipleAttack, isIllusion);
			common.summonUnitIndex = i;
			
			// The stat key joins unit id and grade directly, while the passive key puts '_'
			// between them.
			string refcol = common.unitId + common.grade;
			UnitBaseStatModel stat = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[refcol];
			AttackModelManager atkManager = new AttackModelManager(refcol, null);
			
			string pasRefcol = common.unitId + '_' + common.grade;
			PassiveBufModel pasModel = (PassiveBufModel)EVNEREN.ServerData.unitid2PassiveBufModelHash[pasRefcol];
			
			string prefabsName = stat.prefabs;
			string prefabPath = UnitFactory.getUnitPrefabPath(prefabsName);
			GameObject unitObj = NGUITools.AddChild(parentBattle.getUnitContainer(), ResourceFactory.Load(prefabPath) as GameObject);
			// Setup and registration happen only when an object was created; the wait and the
			// index advance run either way.
			if (unitObj != null) {
				UnitManager unit = unitObj.GetComponent<UnitManager>();
				unit.setUnitInfo(parentBattle, common, stat, atkManager, pasModel, isEnemy);
				unit.setSummonUnit(this);
				
				// The summon joins the same side's list as this unit.
				if(!isEnemy)
					parentBattle.MyUnitList.Add(unit);
				else
					parentBattle.EnemyList.Add(unit);
				unit.summonCaster = caster;
				
				Vector3 summonPos = posUnit.myTransform.localPosition;
				// 소환 유닛이 2마리 이상일 경우
				float fixedY = 0;
				// With several summons they fan out above and below. Example with distance 100 and
				// 3 ids: i=0 gives +33.3, i=1 gives -66.7, i=2 gives +100. A single summon gets no
				// y offset.
				if(summonIDs.Count > 1){
					fixedY = (i + 1) * (distance / summonIDs.Count);
					fixedY = (i % 2 == 0) ? fixedY : -fixedY;
				}
				// The x offset is always +distance from the position unit, whichever side it is
				// on.
				unit.MyTransform.localPosition = new Vector3(summonPos.x + distance, 
				                                             summonPos.y + fixedY, summonPos.z);
				
				parentBattle.addSummonUnit(unit);
				SetSummonUnitVari(unit);
				
				// The search runs before the new unit is added, so it finds an older summon of the
				// same unit id. Only the first match is checked, and it is killed only if it held
				// the same slot index i.
				if(isOnlyOne){
					UnitManager summoned = caster.summonUnits.Find(x => x.UnitId.Equals(unit.UnitId));
					if(summoned != null){
						if(summoned.commonModel.summonUnitIndex.Equals(i)){
							summoned.forcedDie();
						}
					}
				}
				
				caster.summonUnits.Add(unit);
			}
			
			yield return new WaitForSeconds(delay);
			++i;
		}
	}
	
	protected virtual void SetSummonUnitVari(UnitManager summoned){}
	
	public void SetSummonTime(float liveTime){
		summonLiveTime = liveTime;
	}
	
	/// <summary>
	/// On DEAD every summon of this unit is forced to die; walking backward keeps indices valid if
	/// an entry is removed during the loop.
	/// </summary>
	protected virtual void SetSummonUnitAction(UNIT_STATE state){
		switch(state){
			case UNIT_STATE.DEAD:
				for(int i = summonUnits.Count - 1; i >= 0; --i){
					summonUnits[i].forcedDie();
				}
			break;
		}
	}

	public GameObject GetHittedPosObj() {
		return hittedPosObj;
	}

	/// <summary>
	/// During a skill attack with a hit object, its world or local position is used. Otherwise the
	/// animation container's world position is returned, or Vector3.zero when local is requested.
	/// </summary>
	protected Vector3 GetHittedPos(bool isLocal = false) {
		Vector3 targetPos = Vector3.zero;
		if (hittedPosObj != null && currentState == UNIT_STATE.SKILL_ATTACKING) {
			if (!isLocal) {
				targetPos = hittedPosObj.transform.position;
			} else {
				targetPos = hittedPosObj.transform.localPosition;
			}
		} else {
			if (!isLocal) {
				targetPos = aniContainerObj.transform.position;
			}
		}
		return targetPos;
	}

	//각종 액션
	protected virtual void SetBeforeDieAction(){
		// Lets passives react before the unit dies.
		_passiveManager.passiveOnImBeforeDead();
	}

	//hp or mana 에 피해를 준다.
	protected virtual void applyDamageUsingHpOrMp(int damage) {
		// Base units take damage only on hp, clamped at zero; overrides may route it to mana
		// instead.
		commonModel.currentHp -= damage;
		if (commonModel.currentHp < 0) {
			commonModel.currentHp = 0;
		}
	}
	
	#endregion 분리선 ==================================================================================================================
	#region 분리선 - 기능 처리 ==================================================================================================================

	public virtual void SetTargetBuf(UnitManager target){
		
	}

	public playerCostume getCostume() { return costumeModel; }

	/// <summary>
	/// After 1.5 seconds, and only if the unit is still DEAD, it is hidden, destroyed and reported
	/// to the battle. Unity defers Destroy to the end of the frame, so the calls after it still
	/// run. The isGoldDroped flag ensures an enemy drops gold only once, and only in a
	/// BattleManager battle.
	/// </summary>
	IEnumerator delayDeadAlphaChangingBackup() {
		yield return new WaitForSeconds(1.5f);
		if (currentState == UNIT_STATE.DEAD && gameObject != null) {
			Alpha = 0;
			Destroy(gameObject);
			//애니메이션 종료후 파괴되지 않으면 이벤트를 보내서 메모리 제거
			parentBattle.corpseDisapearCallback(this);
			//enemy가 죽었을 때 골드를 뿌린다.
			//배틀이 공용으로 설정이 되어있어서 ..조건문을 다시 걸어 놓음
			if (isGoldDroped == false && parentBattle is BattleManager && isEnemy) {
				isGoldDroped = true;
				parentBattle.dropGold(getLocalPosition());
			}
		}
	}

	//최대 범위 찾기
	//공격 범위, 얼마만큼의 구간을 자를지 (가중 범위 계산), 한계 범위
	protected float getMaximumTargetPositionX(float attackRange, float attackArea, float searchIntervalX = 100f) {
		if (bufModel.isBlind) {
			// While blind, the sampling is skipped and the lead enemy's x is returned directly.
			return getLeadEnemy().getLocalPosition().x;
		}

		//단위 x를 저장 해둠
		float maxRangePosX = 0f;
		//maxRange를 이루는 단위 영역의 적들의 명수를 저장
		float maxUnitCount = 0f;
		if (!isEnemy) {
			float localPositionX = getLeadEnemy().MyTransform.localPosition.x;
			for (float range = myTransform.localPosition.x + attackRange, i = localPositionX; i < range; i += searchIntervalX) {
				float tempRangePosX = i;
				if (i > range) {
					tempRangePosX = range;
				}

				float tempUnitCount = parentBattle.getAllEnemyInsideRange(tempRangePosX, attackArea).size;
				if (tempUnitCount > maxUnitCount) {
					maxUnitCount = tempUnitCount;
					maxRangePosX = tempRangePosX;
				}
			}
		} else {
			float localPositionX = getLeadEnemy().MyTransform.localPosition.x;
			// Enemy units search leftward, toward their own x minus the attack range, and count
			// player units.
			for (float range = myTransform.localPosition.x - attackRange, i = localPositionX; i > range; i -= searchIntervalX) {
				float tempRangePosX = i;
				if (i < range) {
					tempRangePosX = range;
				}
				
				float tempUnitCount = parentBattle.getAllMineInsideRange(tempRangePosX, attackArea).size;
				if (tempUnitCount > maxUnitCount) {
					maxUnitCount = tempUnitCount;
					maxRangePosX = tempRangePosX;
				}
			}
		}

		return maxRangePosX;
	}

	/// <summary>
	/// Both branches return the same midpoint between the lead and rear enemies' x.
	/// </summary>
	public float getAttackEffectCenterPositionX() {
		float frontRangePosX = getLeadEnemy().myTransform.localPosition.x;
		float rearRangePosX = getRearEnemy().myTransform.localPosition.x;
		
		if (!isEnemy) {
			return (rearRangePosX + frontRangePosX) / 2;
		} else {
			return (frontRangePosX + rearRangePosX) / 2;
		}
	}
	
	/// <summary>
	/// Sets the animation on the given track and applies the time scale. Returns null when there is
	/// no skeleton animation, so callers must check.
	/// </summary>
	protected Spine.TrackEntry setMainAnimation(int trackIndex, string aniName, bool isLoop = false, float timeScale = 1f) {
		if (mainAni != null) {
			Spine.TrackEntry spineAni = mainAni.state.SetAnimation(trackIndex, aniName, isLoop);
			spineAni.timeScale = timeScale;

			return spineAni;
		}

		return null;
	}
	
	public int getUnitSpeed() { return SPEED; }

	//Slow를 받은 상태에서 공격도중에 끝났을 경우 true로 진행 종료
	public void setEndSlow() {
		if (mainAni != null && mainAni.state.GetCurrent(0) != null && mainAni.state.GetCurrent(0).timeScale != 1) {
			if (currentState == UNIT_STATE.NORMAL_ATTACKING || currentState == UNIT_STATE.SKILL_ATTACKING) {
				float slowRate = bufModel.slowRate;
				float tempDelay = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
				float timeScale = _atkModelManager.normalAttackModel.atkAniDelay;
				// Example: full delay 1, speed sum 1, animation delay 0.8 and slow 0.5 give a
				// delay of 2 and an animation delay of 1.6; since 2 > 1.6, the track plays at 0.5.
				if (bufModel.slowRate < 1) {
					tempDelay *= (1 / bufModel.slowRate);
					timeScale *= (1 / bufModel.slowRate);
				}
				// A unique passive attack-speed-down lengthens only the delay, by a factor of 1
				// plus its value.
				if(pasBufModel.pasUniqueAtkSpeedDown > 0){
					tempDelay *= (1 + pasBufModel.pasUniqueAtkSpeedDown);
				}
				
				if (tempDelay <= timeScale) {
					slowRate = timeScale / tempDelay;
				}
				
				mainAni.state.GetCurrent(0).timeScale = slowRate;
			}
		}
	}
	
	/// <summary>
	/// Showing creates the cooltime-ready effect once, only when the normal attack defines a path
	/// for it. Hiding returns it to the pool and clears the field so it can be created again.
	/// </summary>
	public virtual void showCooltimeBufEffect(bool isShow) {
		CCLog.Log("showCooltimeBufEffect / unitid[" + UnitId + "] / isShow[" + isShow + "]");
		if(isShow){
			if(cooltimeBufEffectObj == null){
				string effPath = atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.COOLTIME_READY);
				if(string.IsNullOrEmpty(effPath) == false){
					cooltimeBufEffectObj = CommonPool.AddChild(aniContainerObj, effPath);
				}
			}
		}else{
			if(cooltimeBufEffectObj != null){
				CommonPool.returnToPool(cooltimeBufEffectObj);
				cooltimeBufEffectObj = null;
			}
		}
	}
	
	/// <summary>
	/// Keeps at most one effect per type in bufEffectObjHash. Unlike the cooltime effect, hiding
	/// destroys the object instead of returning it to the pool.
	/// </summary>
	public void showBufAddEffect(AttackModel.ADD_EFFECT_TYPE type, bool isShow) {
		if(isShow){
			if(bufEffectObjHash.ContainsKey(type) == false){
				string effPath = atkModelManager.normalAttackModel.getAddEffectPath(type);
				if(string.IsNullOrEmpty(effPath) == false){
					GameObject buffEffectObj = CommonPool.AddChild(aniContainerObj, effPath);
					bufEffectObjHash.Add(type, buffEffectObj);
				}
			}
		}else{
			if(bufEffectObjHash.ContainsKey(type)){
				GameObject buffEffectObj = bufEffectObjHash[type] as GameObject;
				Destroy(buffEffectObj);
				buffEffectObj = null;
				bufEffectObjHash.Remove(type);
			}
		}
	}
	
	/// <summary>
	/// Tweens only this unit's local x over 0.5 seconds, to valX in front of a player caster or
	/// valX behind an enemy caster's x; y and z are unchanged. A null caster does nothing.
	/// </summary>
	public void setGravitationFieldPosition(UnitManager caster, float valX) {
		if (caster != null) {
			Vector3 tempLocalPosition = Vector3.zero;
			if (!caster.isEnemy) {
				tempLocalPosition = new Vector3(caster.MyTransform.localPosition.x + valX, MyTransform.localPosition.y, MyTransform.localPosition.z);
				iTween.MoveTo(gameObject, iTween.Hash("x", tempLocalPosition.x, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			} else {
				tempLocalPosition = new Vector3(caster.MyTransform.localPosition.x - valX, MyTransform.localPosition.y, MyTransform.localPosition.z);
				iTween.MoveTo(gameObject, iTween.Hash("x", tempLocalPosition.x, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			}
			
		}
	}
	
	//예스크 사용시 체크
	public void checkMyUnitProvoke() {
		// Only player units with a skill button refresh it, marking skills usable, before the
		// battle-wide check runs.
		if (isEnemy == false && skillButtonManager != null) {
			skillButtonManager.refreshCanUseSkill(true);	
		}
		getBattle().checkMyUnitProvoke();
	}
	
	/// <summary>
	/// The state guard keeps repeated calls from restarting the down animation. It plays "down", or
	/// "die" when the skeleton has no down animation, and hooks the End event. Without mainAni, the
	/// state still becomes WAITING_RESURRECTION but no completion handler is attached here.
	/// </summary>
	private void resurrection() {
		CCLog.Log("call resurrection()");
		//일단 부활 시킨다.
		if (currentState != UNIT_STATE.WAITING_RESURRECTION) {
			
			currentState = UNIT_STATE.WAITING_RESURRECTION;
			//대기 상태
			string downAniName = getAniName("down");
			if (mainAni != null) {
				try {
					if (mainAni.state.Data.SkeletonData.FindAnimation(downAniName) == null) {
						downAniName = getAniName("die");
					}
					resurrectionAni = setMainAnimation(0, downAniName, false);
					resurrectionAni.End += waitResurrectionActionComplete;
				} catch (Exception e) {
					CCLog.LogError(e.ToString());
				}
			}
		}
	}
	
	/// <summary>
	/// Unhooks itself first so it fires once per down animation. Hp is set to the stored
	/// resurrection hp, which is then cleared so it cannot be applied twice, and the up animation
	/// plays in STANDUP_ING.
	/// </summary>
	private void waitResurrectionActionComplete(Spine.AnimationState state, int trackIndex) {
		if (resurrectionAni != null) {
			resurrectionAni.End -= waitResurrectionActionComplete;
			resurrectionAni = null;
		}
		CCLog.Log("call waitResurrectionActionComplete()");
		commonModel.currentHp = bufModel.resurrectionHp;
		//부활 체력을 제거한다.
		bufModel.resurrectionHp = 0;
		refreshSkillButtonHp();
		//뻗었다가 일어나는 상태
		currentState = UNIT_STATE.STANDUP_ING;
		
		string upAniName = getAniName("up");
		if (mainAni != null) {
			try {
				setMainAnimation(0, upAniName, false);
				downDelay = 1f;
			} catch (Exception e) {
				CCLog.LogError(e.ToString());
			}
		}
	}
	#endregion 분리선 ==================================================================================================================

	public enum EFFECT3D_TYPE { VAMP, TOTEM , BUF_PREV, SHIELD, KEEP, DRAIN_MANA, SKILL_BOOM, SKILL_CIRCLE, NORMAL_ATTACK };
	#region 분리선 - 구조체 등
	
	public virtual void forceEndSkill() {
		skillButtonManager.setButtonEffect(false);
	}
	
	public void initContinueHittingCount() {
		// Resets both the hit count and its timer together.
		continueHittingCount = 0;
		continueHittingTime = 0f;
	}

#endregion 분리선 ==================================================================================================================
	#region 분리선 - 업데이트 ==================================================================================================================

	//상속으로 유닛들의 특수 업데이트가 설계되야하는 부분
	protected virtual void tickProcessOnFrame(){}
	
	public void setSkillEnableCallFromParent(bool isEnable, float coolDelay = 0) {
		// A cool delay is applied only when enabling with a positive delay, and before the enable
		// call.
		if (isEnable && coolDelay > 0f) {
			_skillController.setCoolDelay(coolDelay);	
		}
		
		_skillController.setSkillEnable(isEnable);

		if (skillButtonManager != null) {
			skillButtonManager.refreshCanUseSkill(isEnable);
		}
	}

	public void showSkillDelayForGodJail(float coolDelay) {
		_skillController.showCoolDelayForGodJail(coolDelay);
	}

	public void setSkillExtraEnable(bool isEnable) {
		_skillController.setSkillExtraEnable(isEnable);
		
		if (skillButtonManager != null) {
			skillButtonManager.refreshCanUseSkill(isEnable);
		}
	}
	
	protected virtual void checkBattleFinished(){ }
	
	void regenOnFrame() {
		// Regen runs only after the battle starts and before it finishes, and never while dead or
		// waiting to be resurrected.
		if (currentState != UNIT_STATE.DEAD && getBattle().IsBattleStarted && !getBattle().getIsBattleFinished() && currentState != UNIT_STATE.WAITING_RESURRECTION) {
			regenDelta += Time.deltaTime;
			if (REGEN_TIME <= regenDelta) {
				// The accumulator is reset to zero, not reduced by REGEN_TIME, so time past the
				// threshold is dropped.
				regenDelta = 0f;
				//체력 재생
				addHp(Mathf.RoundToInt(commonModel.calculatedHpGen * REGEN_TIME));
				//마나 재생
				float tempMana = commonModel.calculatedManaGen;
				// Each passive or buff source adds its flat mana gen plus its ratio times the base
				// gen, but only when at least one of those two is positive. Example: base 10,
				// passive flat 2 and ratio 0.5 add 2 + 5, making 17 per second before scaling by
				// REGEN_TIME.
				if (_pasBufModel != null || _bufModel != null) {
					int ratioValue = 0;
					if (_pasBufModel != null) {
						if (_pasBufModel.manaGen > 0 || _pasBufModel.manaRatioGen > 0) {
							ratioValue = _pasBufModel.manaGen;
							ratioValue += Mathf.RoundToInt(_pasBufModel.manaRatioGen * tempMana);
						}
					}
					
					if (_bufModel != null) {
						if (_bufModel.manaGen > 0 || _bufModel.manaRatioGen > 0) {
							ratioValue += _bufModel.manaGen;
							ratioValue += Mathf.RoundToInt(_bufModel.manaRatioGen * tempMana);
						}
					}
					
					tempMana += ratioValue;
				}

				addMana(Mathf.RoundToInt(tempMana * REGEN_TIME));
				refreshSkillButtonHp();
				refreshSkillButtonMana();
			}
		}
	}

	protected virtual int calculateHitterPassive(int damage) {
		return damage;
	}

	protected virtual void showStackAttackEffectOnHit() {
		
	}

	public virtual bool isCompatibleUseAutoSkill() {
		// While knocked back without super armor, charging and aim-control units never auto-cast.
		if (isHitMoving && !bufModel.isSuperArmor) {
			if (commonModel.isChargingUnit || commonModel.isAimControlUnit) {
				return false;
			}
		}

		//먼저 체크해야하는 자동 스킬은 아래 6가지 특징을 가짐
		if (isSkillTypeShield) {
			return true;
		} 
		if (isSkillTypeHeal) {
			return parentBattle.hasNeedHealUnit(healValue, isEnemy);
		}
		if (isSkillTypeDotHeal) {
			return parentBattle.hasNeedDotHealUnit(isEnemy);
		}
		if (isSkillTypeManaHeal) {
			return parentBattle.hasNeedManaHealUnit(manaHealValue, isEnemy);
		}
		
		if (isSkillTypeManaDotHeal) {
			return parentBattle.hasNeedDotManaHealUnit(isEnemy);
		}
		if (isSkillTypeCoolTimeReduce) {
			return parentBattle.hasNeedCoolReduceUnit(isEnemy);
		}
		return true;
	}

	/// <summary>
	/// Scans the three skill slots once per type, in the order shield, heal, dotheal, heal_mp,
	/// dotheal_mp, cooltime_reduce, and stops at the first match. So at most one flag is set per
	/// call, and a shield in slot 3 outranks a heal in slot 1.
	/// </summary>
	private void checkSetSkillBufType() {
		BufCompnentData checkBufData = null;
		checkBufData = _passiveManager.skillAttack1;
		if (checkBufData != null && checkBufData.Equals("shield")) {
			isSkillTypeShield = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack2;
		if (checkBufData != null && checkBufData.Equals("shield")) {
			isSkillTypeShield = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack3;
		if (checkBufData != null && checkBufData.Equals("shield")) {
			isSkillTypeShield = true;
			return;
		}
		
		
		checkBufData = _passiveManager.skillAttack1;
		if (checkBufData != null && checkBufData.Equals("heal")) {
			isSkillTypeHeal = true;
			int tempHealValue = 0;
			// The heal amount uses value1 as a fraction of max hp when positive, otherwise value2
			// as a flat amount, otherwise 0. Example: max hp 2000 and value1 0.15 give 300.
			if (checkBufData.value1 > 0) {
				tempHealValue = Mathf.RoundToInt(_commonModel.calculatedUnitMaxHp * checkBufData.value1);
			} else if (checkBufData.value2 > 0) {
				tempHealValue = (int) checkBufData.value2;
			} 
			healValue = tempHealValue;
			return;
		}
		checkBufData = _passiveManager.skillAttack2;
		if (checkBufData != null && checkBufData.Equals("heal")) {
			isSkillTypeHeal = true;
			int tempHealValue = 0;
			if (checkBufData.value1 > 0) {
				tempHealValue = Mathf.RoundToInt(_commonModel.calculatedUnitMaxHp * checkBufData.value1);
			} else if (checkBufData.value2 > 0) {
				tempHealValue = (int) checkBufData.value2;
			} 
			healValue = tempHealValue;
			return;
		}
		checkBufData = _passiveManager.skillAttack3;
		if (checkBufData != null && checkBufData.Equals("heal")) {
			isSkillTypeHeal = true;
			int tempHealValue = 0;
			if (checkBufData.value1 > 0) {
				tempHealValue = Mathf.RoundToInt(_commonModel.calculatedUnitMaxHp * checkBufData.value1);
			} else if (checkBufData.value2 > 0) {
				tempHealValue = (int) checkBufData.value2;
			} 
			healValue = tempHealValue;
			return;
		}
		
		checkBufData = _passiveManager.skillAttack1;
		if (checkBufData != null && checkBufData.Equals("dotheal")) {
			isSkillTypeDotHeal = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack2;
		if (checkBufData != null && checkBufData.Equals("dotheal")) {
			isSkillTypeDotHeal = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack3;
		if (checkBufData != null && checkBufData.Equals("dotheal")) {
			isSkillTypeDotHeal = true;
			return;
		}
		
		
		checkBufData = _passiveManager.skillAttack1;
		if (checkBufData != null && checkBufData.Equals("heal_mp")) {
			isSkillTypeManaHeal = true;
			int tempManaHealValue = 0;
			// Mana heal follows the same rule, using max mana.
			if (checkBufData.value1 > 0) {
				tempManaHealValue = Mathf.RoundToInt(_commonModel.calculatedMaxMana * checkBufData.value1);
			} else if (checkBufData.value2 > 0) {
				tempManaHealValue = (int) checkBufData.value2;
			} 
			manaHealValue = tempManaHealValue;
			return;
		}
		checkBufData = _passiveManager.skillAttack2;
		if (checkBufData != null && checkBufData.Equals("heal_mp")) {
			isSkillTypeManaHeal = true;
			int tempManaHealValue = 0;
			if (checkBufData.value1 > 0) {
				tempManaHealValue = Mathf.RoundToInt(_commonModel.calculatedMaxMana * checkBufData.value1);
			} else if (checkBufData.value2 > 0) {
				tempManaHealValue = (int) checkBufData.value2;
			} 
			manaHealValue = tempManaHealValue;
			return;
		}
		checkBufData = _passiveManager.skillAttack3;
		if (checkBufData != null && checkBufData.Equals("heal_mp")) {
			isSkillTypeManaHeal = true;
			int tempManaHealValue = 0;
			if (checkBufData.value1 > 0) {
				tempManaHealValue = Mathf.RoundToInt(_commonModel.calculatedMaxMana * checkBufData.value1);
			} else if (checkBufData.value2 > 0) {
				tempManaHealValue = (int) checkBufData.value2;
			} 
			manaHealValue = tempManaHealValue;
			return;
		}
		
		
		checkBufData = _passiveManager.skillAttack1;
		if (checkBufData != null && checkBufData.Equals("dotheal_mp")) {
			isSkillTypeManaDotHeal = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack2;
		if (checkBufData != null && checkBufData.Equals("dotheal_mp")) {
			isSkillTypeManaDotHeal = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack3;
		if (checkBufData != null && checkBufData.Equals("dotheal_mp")) {
			isSkillTypeManaDotHeal = true;
			return;
		}
		
		
		checkBufData = _passiveManager.skillAttack1;
		if (checkBufData != null && checkBufData.Equals("cooltime_reduce")) {
			isSkillTypeCoolTimeReduce = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack2;
		if (checkBufData != null && checkBufData.Equals("cooltime_reduce")) {
			isSkillTypeCoolTimeReduce = true;
			return;
		}
		checkBufData = _passiveManager.skillAttack3;
		if (checkBufData != null && checkBufData.Equals("cooltime_reduce")) {
			isSkillTypeCoolTimeReduce = true;
			return;
		}
	}
	
	protected virtual UnitCommonModel getCommonModel() {
		return _commonModel;
	}
#endregion 분리선 ==================================================================================================================


	/// <summary>
	/// Defaults to the main skeleton's data and the current skill model. For "skill", "skill1" or
	/// "skill2" with the matching variation flag, or "Sbullet" with variation bullets, it appends
	/// the unit's variation number and lets findVariationAnim pick a name that exists.
	/// </summary>
	protected virtual string getAniName(string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null){
		if(aniData == null){
			aniData = mainAni.skeleton.Data;
		}
		string aniName = ani;
		
		if(tmpCurrentModel == null)
			tmpCurrentModel = atkModelManager.currentSkillModel;
		if(tmpCurrentModel != null){
			if((tmpCurrentModel.isVariationAnim[0] && ani.CompareTo("skill") == 0) 
			   || (tmpCurrentModel.isVariationAnim[1] && ani.CompareTo("skill1") == 0) 
			   || (tmpCurrentModel.isVariationAnim[2] && ani.CompareTo("skill2") == 0) ){
				aniName = ani + "_" + baseStatModel.variationAniNum;
				aniName = findVariationAnim(ani, aniName, aniData);
			}
			else if(tmpCurrentModel.isVariationBullet && ani.CompareTo("Sbullet") == 0){
				aniName = "Sbullet_" + baseStatModel.variationAniNum;
				aniName = findVariationAnim(ani, aniName, aniData);
			}
		}
		
		return aniName;
	}

	string findVariationAnim(string originalAnim, string findAnim, Spine.SkeletonData aniData){
		// If the requested variation is missing, it tries suffixes _1 through _6 and takes the
		// first that exists, otherwise the plain name. Example: "skill_3" is missing but "skill_1"
		// exists, so "skill_1" is returned. A name that exists, or null data, is returned
		// unchanged.
		if(aniData != null && aniData.FindAnimation(findAnim) == null){
			for(int i = 1; i <= 6; ++i){
				findAnim = originalAnim + "_" + i;
				if(aniData.FindAnimation(findAnim) != null){
					return findAnim;
				}
			}
			//variation 애니가 없을 경우
			if(aniData.FindAnimation(findAnim) == null){
				return originalAnim;
			}
		}
	
		return findAnim;
	}
	
	public void showAttackAnimationForSpeech(){
		// Plays the attack at the current slow rate, then queues a looping stand animation after
		// it on the same track.
		setMainAnimation(0, getAniName("att"), false, bufModel.slowRate);
		mainAni.state.AddAnimation(0, getAniName("stand"), true, 0);
	}

	//내부알고리즘 : shoter 계열
	protected virtual string getRangeObjPath(){
		// Adds "ST" to the normal attack's path while a powered normal attack uses stack bullets.
		// A bullet costume then replaces the unit id with the costume id anywhere in the path.
		string wholeProcess = _atkModelManager.normalAttackModel.rangeObjPath;
		
		if(isPowerNormalAttackActionStarted && _atkModelManager.normalAttackModel.isStackBullet){
			wholeProcess += "ST";
		}
		
		if(costumeModel != null && costumeModel.modelData.isBulletCostume)
			wholeProcess = wholeProcess.Replace(commonModel.unitId, costumeModel.costume_id);
		
		return wholeProcess;
	}
	
	//내부알고리즘 : shoter 계열
	protected virtual string getSkillBulletObjPath(float chargeRate = 1.0f) {
		// The skill bullet is named after the prefab name for variation bullets and after the unit
		// id otherwise; a skill bullet costume overrides both. The charge rate is passed on to the
		// path builder.
		string process = atkModelManager.skillAttackModel1.isVariationBullet ? baseStatModel.prefabs : UnitId;
		
		if(costumeModel != null && costumeModel.modelData.isSkillBulletCostume)
			process = costumeModel.costume_id;
		
		return UnitFactory.getSkillBulletPrefabPath(process, chargeRate);
	}
	
	public enum RANGE_TYPE{ melee, range }
	public enum SOUND_TYPE{ SHOTSOUND, SHOTVOICE, HITSOUND, BOOMSOUND, STACK_SHOTSOUND, STACK_SHOTVOICE, STACK_HITSOUND, STACK_BOOMSOUND }
	/// <summary>
	/// Each member has an explicit value, so integer conversions do not depend on member order.
	/// </summary>
	public enum UNIT_STATE {	
		STAND 					= 0
		, STUN 					= 1 // -- 기절
		, FEAR 					= 2 // -- 공포
		, SCAR_POISON 			= 3 // 맹독
		, PARALIZE 				= 4 // 마비
		, FROZEN 				= 5 // 동결
		, FIRST_MOVING 			= 6 	// 처음 이동
		, DUPLICATE_MOVING 		= 7 // 재전투 이동
		, BATTLE_MOVING 		= 8 // 전투중 움직임
		, SKILL_ATTACKING 		= 9 // 스킬 공격중	
		, SKILL_CHARGING 		= 10 // 스킬 차징 중
		, NORMAL_ATTACKING 		= 11 	// 기본 공격 중
		, BUF_ACTION 			= 12	// 버프를 거는 중
		, FINISH_ATTACK_ACTION 	= 13	// 공격 애니메이션 종료 중 (애니메이션이 0 ~ 0일 경우)
		, WAITING_ATTACK 		= 14 	// idle 상태
		, HITTING 				= 15	// 피격 중
		, DOWN 					= 16 	// 쓰러지는 상태. 튕기는 경우
		, STANDUP_ING 			= 17
		, DEAD 					= 18 	// 사망
		, BATTLE_FINISH 		= 19	// 배틀이 끝나고 완전히 정지 상태.
		, STONE_CURSE 			= 20
		, WAITING_RESURRECTION 	= 21
		, JULIANA_PARALIZE		= 22 //줄리아나 마비
	}

	public void setQueenPoison(int count) {
		// Only player units with a skill button show the poison count.
		if (isEnemy == false && skillButtonManager != null) {
			skillButtonManager.setQueenPoison(count);
		}
	}

	public int getCurrentSkillNumber(){
		return currentSkillNum;
	}

	#region event function
	
	public virtual void updateChargeGauge(float per) {
	
	}

	#endregion
}
