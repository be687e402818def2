using System;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// One buff definition, parsed from a table row and cloned per application so that stack counts
/// stay per instance.
/// </summary>
public class BufCompnentData
{
	public enum HARD_UNIQUE {
		C0133_PARALIZE = 10001,
		L015_STUN,
	}

	public enum INVOKE {
		NONE,
		ALWAYS,
		IM_SKILL_USE,
		MINE_SKILL_USE,		//내가 스킬 사용했을때 //착한버프는 타인 사용시(어차피 나밖에없음) 몬스터 사용시에도 올라감
		ENEMY_SKILL_USE,	//적이 스킬 사용했을때(착한버프는 어차피 적이없으니 발동안함. / 나쁜버프만 발동함
		ATTACK_CANCEL,
		HITTED,
		IM_DEAD,
		MINE_DEAD,
		ATTACK_CRI,			//내가 크리로 때렸을때
		FINAL_HIT,			//마지막 히트 . / 15 히트 때 떨구고, : 모든 공격 발동(스킬포함)
		HEAL,			//회복아이템
		HEAL_MP,
		UNDER_HP50,  // hp 50% 이하
		UNDER_HP30,  // hp 30% 이하
		UNDER_HP10,  // hp 10% 이하
		UNDER_MP50,  // mp 50% 이하
		UNDER_MP30,  // mp 30% 이하
		UNDER_MP10,  // mp 10% 이하
		IM_ATTACK_ENEMY_BURN,			//나의 공격에 불 디버프가들어왔을때(화염공격)
		IM_ATTACK_ENEMY_POISON,			//내 공격으로 독 버프 중첩시 
		IM_ATTACK_ENEMY_BLEED,			//내 공격으로 출혈
		IM_ATTACK_ENEMY_PARAL,			//내 공격으로 마비
		IM_ATTACK_ENEMY_FROZEN,			//내 공격으로 결빙
		IM_ATTACK_ENEMY_STUN,			//내 공격으로 기절
		IM_SKILL_ENEMY_BURN,			//스킬 - 화염
		IM_SKILL_ENEMY_POISON,			//스킬 - 독
		IM_SKILL_ENEMY_BLEED,			//스킬 - 출혈
		IM_SKILL_ENEMY_PARAL,			//스킬 - 마비
		IM_SKILL_ENEMY_FROZEN,			//스킬 - 결빙
		IM_SKILL_ENEMY_STUN,			//스킬 - 기절
		ADD_DAMAGE_ENEMY_BURN,			//화염 상태인 적에게 데미지
		ADD_DAMAGE_ENEMY_POISON,		//독 상태인 적에게 데미지
		ADD_DAMAGE_ENEMY_BLEED,			//출혈 상태인 적에게 데미지
		ADD_DAMAGE_ENEMY_PARAL,			//마비 상태인 적에게 데미지
		ADD_DAMAGE_ENEMY_FROZEN,		//결빙 상태인 적에게 데미지
		ADD_DAMAGE_ENEMY_STUN,			//기절 상태인 적에게 데미지
		STACK_HITTED,					//히트당할 때마다 스택식으로 피해줌
		STACK_NORMAL_ATTACK,			//히트 할때마다 어빌
		FINAL_HIT_SKILL,				//마지막 히트 : 스킬만
		STACK_IM_SKILL_USE,				//스킬 사용시 히트할때마다 어빌
		STACK_MINE_DEAD,				//몬스터 사망할때마다 (최대치 도달시 전체 죽임)
		ADD_DAMAGE_ENEMY_UNDER_HP30,	//적이 체력 30 이하면 추가데미지
		ADD_DAMAGE_ENEMY_OVER_HP50,		//적이 체력 50 이상이면 추가데미지
		COUNTER_HIT,					//내가 피격시 - 스킬
		ADD_DAMAGE_ENEMY_FEAR,			//공포 상태인 적에게 추가 데미지
		STACK_ATTACK_ENEMY_HITTED,		//내가 공격당할때마다 스탯 증가
		IM_BEFORE_DEAD,	//스테이지에서 죽기전 상태
		OVER_HP70,		//hp 70% 이상
		CHANGE_MP,			//마나 변화시
		CONDITION_UNDER_HP30,	//hp 30이하면 피해안받음
		IM_SKILL_CANCEL,		//패시브버프, 스킬공격 취소 (공격스킬 사용중 취소).
		IM_SKILL_WARNING,		//패시브버프, 스킬 경고 : 전조 후 스킬사용시.(기본어택으로 캔슬하는 경우는 경고 x)
		IM_SKILL_HITTED,		//패시브버프, 스킬히트 : 패시브버프, 전조 후 스킬사용시.(기본어택으로 캔슬하는 경우는 경고 x)
		COUNTER_NORMAL_HIT,		//내가 기본공격당했을때
		DAILYSTAGE_ALWAYS,
		TOWER_ALWAYS, //타워방어의 경우 보스 몹 패시브 버프
		CONDITION_UNDER_HP,
		SPECIAL_TIMING_ATTACK,

		PARAL_ATTACK_HITTED,
	}

	public string bufId;
	public string unique;
	public string name;
	public string desc;
	public string parentUnique;
	public bool isBuf;
	public float value1;
	public float value2;
	public float value3;
	public float value4;
	public float valueUp1;
	public float valueUp2;
	public float duration;
	public float durationUp;
	public float bufDuration;
	public float successRate;
	public float successRateUp;
	public float bufSuccessRate;
	public float dotDelayTick;
	public float cooltime;
	public int debufType;
	private int invokeNum;
	public int maxstack;
	public int currentStackCount;
	public int maxStackCount;
	public int bufLevel;
	public string is_apobuf;
	public INVOKE invoke;
	public bool isStackCountOn = true;
	public bool isUseLocalName = true;

	#region member method
	public BufCompnentData() {
	}

	public BufCompnentData(string bufId, float duration, int invoke, int isBuf, float successRate, float value, string desc, string unique = null, bool isUseLocalName = true) {
		this.bufId = bufId;
		this.duration = duration;
		this.invoke = (INVOKE)invoke;
		this.isBuf = (isBuf == 1) ? true : false;
		this.successRate = successRate;
		this.value1 = value;
		this.value2 = 0;
		this.value3 = 0;
		this.value4 = 0;
		this.valueUp1 = 0;
		this.valueUp2 = 0;
		this.durationUp = 0;
		this.bufDuration = 0;
		this.successRateUp = 0;
		this.bufSuccessRate = 0;
		this.desc = desc;
		this.name = string.Empty;
		this.unique = (unique == null) ? this.bufId : unique;
		this.dotDelayTick = 1f;
		this.is_apobuf = string.Empty;
		this.cooltime = 0f; 
		this.isUseLocalName = isUseLocalName;
	}


	/// <summary>
	/// token[0] is skipped. Fields are read by position, so column order must match the table. A
	/// failed parse leaves 0 for that field.
	/// </summary>
	public void parseData(string[] token) {
		int intData;
		float tempFloat;

		int idx = 1;
		this.unique = token[idx++];
		this.bufId = token[idx++];
		int.TryParse(token[idx++], out intData);
		if(intData > 0) {
			this.isBuf = true;
		}else{
			this.isBuf = false;
		}

		float.TryParse(token[idx++], out tempFloat);
		this.value1 = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.valueUp1 = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.value2 = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.valueUp2 = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.value3 = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.value4  = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.duration = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.durationUp = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.successRate = tempFloat;
		float.TryParse(token[idx++], out tempFloat);
		this.successRateUp = tempFloat;
		
		// Localized text uses markup chars as escapes: <> become [], | is a newline and @ is a
		// comma.
		this.name = EVNEREN.Lang.getString(token[idx++], false);
		this.name = this.name.Replace("<","[");
		this.name = this.name.Replace(">","]");
		this.name = this.name.Replace("|","\n");
		this.name = this.name.Replace("@",",");

		int.TryParse(token[idx++], out intData);
		this.debufType = intData;
		
		// The invoke column is optional, but the columns after it are read with no length check. A
		// short row throws IndexOutOfRange.
		if(token.Length > idx) {
			int.TryParse(token[idx++], out intData);
			
			int invoke = intData;
			if(invoke.Equals(48)) {
				Debug.Log(invoke);
			}
			
			this.invoke = (INVOKE)invoke;
		}
		
		// maxStackCount starts equal to maxstack.
		int.TryParse(token[idx++], out intData);
		this.maxstack = intData;
		this.maxStackCount = maxstack;
		
		this.desc = EVNEREN.Lang.getString(token[idx++], false);
		this.desc = this.desc.Replace("<","[");
		this.desc = this.desc.Replace(">","]");
		this.desc = this.desc.Replace("|","\n");
		this.desc = this.desc.Replace("@",",");
		this.bufLevel = 1;
		this.dotDelayTick = 1f;
		// A missing, zero or negative tick keeps the 1 second default.
		if (token.Length > idx) {
			float.TryParse(token[idx++], out tempFloat);
			if (tempFloat > 0) {
				this.dotDelayTick = tempFloat;
			}
		}

		this.is_apobuf = token[idx++];
		float.TryParse(token[idx++], out tempFloat);
		this.cooltime = tempFloat;
	}

	public BufCompnentData makeClone() {
		BufCompnentData cloneData = new BufCompnentData();
		cloneData.bufId = this.bufId;
		cloneData.unique = this.unique;
		cloneData.name = this.name;
		cloneData.parentUnique = this.parentUnique;
		cloneData.isBuf = this.isBuf;
		cloneData.value1 = this.value1;
		cloneData.value2 = this.value2;
		cloneData.value3 = this.value3;
		cloneData.value4 = this.value4;
		cloneData.valueUp1 = this.valueUp1;
		cloneData.valueUp2 = this.valueUp2;
		cloneData.duration = this.duration;
		cloneData.durationUp = this.durationUp;
		cloneData.bufDuration = this.bufDuration;
		cloneData.successRate = this.successRate;
		cloneData.successRateUp = this.successRateUp;
		cloneData.bufSuccessRate = this.bufSuccessRate;
		cloneData.debufType = this.debufType;
		cloneData.invoke = this.invoke;
		// invokeNum is private and is only carried over here.
		cloneData.invokeNum = this.invokeNum;
		cloneData.maxstack = this.maxstack;
		cloneData.maxStackCount = this.maxStackCount;
		// Stack count is reset, not copied, so each clone starts empty.
		cloneData.currentStackCount = 0;
		cloneData.desc = this.desc;
		cloneData.dotDelayTick = this.dotDelayTick;
		cloneData.is_apobuf = this.is_apobuf;
		cloneData.cooltime = this.cooltime;
		
		return cloneData;
	}

	#endregion
}
