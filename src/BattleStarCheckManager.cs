// 전투 결과 서버의 별 달성 조건 계산 클래스
public class BattleStarCheckManager
{
	//클리어 여부
	private bool startClear			= false;		//스테이지 클리어	stage_clear 달성도 0 또는 1로 반환 설정값 없음
	
	//시간과 카운트
	private int clearTime			= 0;			//클리어 타임	time_attack	클리어까지 걸린 시간	클리어까지 시간			
	private int deadCount			= 0;			//무쌍 캐릭터 사망횟수	no_death	아무도 죽지않은 경우		
	private int skillCancelCount	= 0;			//적 필살기 완파	enemyskill_cancel	완파+퍼펙트하게 제압한 적의 필살기 개수	완파/퍼펙트하게 제압한 적의 필살기 개수
	private int skillPerfectCancelCount	= 0;		//적 필살기 퍼펙트 완파	perfect_cancel	퍼펙트하게 제압한 적의 필살기 갯수	퍼펙트하게 제압한 적의 필살기 개수			
	private int mySkillCount		= 0;			//무쌍 캐릭터 필살기 횟수	skill_limit	필살기 횟수	정해진 횟수 이하		
	private int enemySkillCount		= 0;			//적 필살기 횟수		전체 필살기 횟수 기록 내부변수
	
	//조건에 의한 횟수

	private int maleCount			= 0;			//남자캐릭터	party_male	남성 캐릭터 횟수	갯수 이상			
	private int femailCount			= 0;			//여자캐릭터	party_female	여성 캐릭터 횟수	갯수 이상			
	private int physicsAttackCount	= 0;			//물리공격타입	party_physics	물리공격 캐릭터 횟수	갯수 이상			
	private int magicAttackCount	= 0;			//마법공격타입	party_magic	마법공격 캐릭터 횟수	갯수 이상			
	private int humanCount			= 0;			//휴먼(인간)	party_human	human 속성의 캐릭터 횟수	갯수 이상			
	private int machineCount		= 0;			//머신	party_machine	machine 속성의 캐릭터 횟수	갯수 이상			
	private int angelCount			= 0;			//천사	party_angel	angel 속성의 캐릭터 횟수	갯수 이상			
	private int devilCount			= 0;			//악마	party_devil	devil 속성의 캐릭터 횟수	갯수 이상			
	private int animalCount			= 0;			//동물	party_animal	animal 속성의 캐릭터 횟수	갯수 이상		
	private int defenceTypeCount	= 0;			//방어형	type_defence	방어형 캐릭터 횟수	갯수 이상		
	private int supportTypeCount	= 0;			//지원형	type_support	지원형 캐릭터 횟수	갯수 이상			
	private int attackTypeCount		= 0;			//공격형	type_attack	공격형 캐릭터 횟수	갯수 이상			
	private int magicTypeCount		= 0;			//마법형	type_magic	마법형 캐릭터 횟수	갯수 이상			
	private int hitCount			= 0;			//히트수	hit_count	무쌍 캐릭터의 히트수	숫자 이상		

	public int getSkillPerfectCancelCount(){
		return this.skillPerfectCancelCount;
	}

	// 주어진 조건을 만족하는지 확인
	public bool checkStarCondition(string condition, int conditionValue)
	{
		switch (condition)
		{
			case "stage_clear":
				if (this.startClear)
				{
					return true;
				}
	
				return false;
	
			case "time_attack":
				if (this.clearTime <= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "no_death":
				if (this.deadCount < 1)
				{
					return true;
				}
	
				return false;
	
			case "enemyskill_cancel":
				if (this.skillCancelCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "perfect_cancel":
				if (this.skillPerfectCancelCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "area_attack":
				return false;
		
			case "party_male":
				if (this.maleCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_female":
				if (this.femailCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_physics":
				if (this.physicsAttackCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_magic":
				if (this.magicAttackCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_human":
				if (this.humanCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_machine":
				if (this.machineCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_angel":
				if (this.angelCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_devil":
				if (this.devilCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "party_animal":
				if (this.animalCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "type_defence":
				if (this.defenceTypeCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "type_support":
				if (this.supportTypeCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "type_attack":
				if (this.attackTypeCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "type_magic":
				if (this.magicTypeCount >= conditionValue)
				{
					return true;
				}
	
				return false;
	
			case "hit_count":
				if (this.hitCount >= conditionValue)
				{
					return true;
				}
	
				return false;
				
			case "enemyskill_all_cancel":
				// Passes when the cancelled count covers every enemy skill; perfect cancels also
				// raise skillCancelCount, so they are already included in it.
				if (this.enemySkillCount <= this.skillCancelCount)
				{
					return true;
				}
	
				return false;
			// This is an upper limit, so using fewer skills than the value passes.
			case "skill_limit":
				if (this.mySkillCount <= conditionValue)
				{
					return true;
				}
	
				return false;
				
			default:
				return false;
		}
	}

	//Step3. 무쌍 캐릭터의 필살기 횟수(마스터별통계 action_skill_limit)
	//Step3. 적의 필살기 횟수
	public void setSkillCount(int mySkillCount, int enemySkillCount)
	{
		this.mySkillCount = mySkillCount;
		this.enemySkillCount = enemySkillCount;
	}

	//클리어 시
	public void stageClear()
	{
		this.startClear = true;
	}

	public void setClearTime(int time)
	{
		this.clearTime = time;
	}

	public void adddeadCount()
	{
		this.deadCount++;
	}

	public void setHitCount(int count)
	{
		this.hitCount = count;
	}

	public void addskillCancelCount()
	{
		this.skillCancelCount++;
	}

	//완파시
	public void addPerfectCancelCount()
	{
		this.skillPerfectCancelCount++;
		this.skillCancelCount++;
	}

	//전투시 캐릭터의 비율 계산
	
	public void addAttackTypeCount(bool isMagincAttack)
	{
		if (isMagincAttack)
		{
			this.magicAttackCount++;
		}
		else
		{
			this.physicsAttackCount++;
		}
	}

	//캐릭터 마다 타입 체크
	public void addUnitTypeCount(string type)
	{
		switch (type)
		{
			case "1":
				this.humanCount++;
				break;
			case "2":
				this.animalCount++;
				break;
			case "3":
				this.machineCount++;
				break;
			case "4":
				this.angelCount++;
				break;
			case "5":
				this.devilCount++;
				break;
		}
	}

	//캐릭터 마다의 역활 체크
	public void addBattleTypeCount(string type)
	{
		switch (type)
		{
			case "tanker":
				this.defenceTypeCount++;
				break;
			case "support":
				this.supportTypeCount++;
				break;
			// Both "short" and "long" count toward the attack type.
			case "short":
			case "long":
				this.attackTypeCount++;
				break;
			case "mage":
				this.magicTypeCount++;
				break;
		}
	}
}
