/*
 * Tracks one unit's skill cooldown and the flags that block its skill, and mirrors them onto the
 * unit's skill button. init binds the unit and its starting times, updateOnFrame counts the
 * cooldown down each frame, and canUseSkill combines cooldown, flags, unit state and mana. The
 * skill stays unusable until setSkillEnable(true) is called, because that flag starts false.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class SkillController
{
	protected UnitManager parentUnit;
	protected BattleManager parentBattle;

	protected bool isSkillBan = false;
	protected bool isDebufed = false;
	protected bool isSkillEnabledInBattle = false;
	protected bool isSkillExtraEnabled = true;
	protected bool isCoolTimePaused = false;
	protected float coolDelay = 0;
	/// <summary>
	/// Default cooldown length until init or setMaxCoolTime replaces it.
	/// </summary>
	protected float maxCoolTime = 10;

	public float MaxCoolTime
	{
		get	{ return maxCoolTime; }
	}
	
	public float CoolDelay
	{
		get	{ return coolDelay; }
	}
	
	public bool IsSkillEnabledInBattle
	{
		get	{ return isSkillEnabledInBattle; }
	}

	#region function virtual

	public virtual void init(UnitManager parentUnit, float coolDelay, float maxCoolTime)
	{
		this.parentUnit 	= parentUnit;
		this.coolDelay 		= coolDelay;
		this.maxCoolTime 	= maxCoolTime;
	}

    #endregion
	
	public void reduceCoolTime(float reduce)
	{
		coolDelay -= reduce;

		if (coolDelay < 0)
		{
			coolDelay = 0f;
		}
	}

	public void setCoolTimeZero()
	{
		coolDelay = 0f;
	}

	public void setMaxCoolTime(float coolTime)
	{
		maxCoolTime = coolTime;
	}

	/// <summary>
	/// Every check must pass: the unit is not dead, the cooldown is done, there is no ban or
	/// debuff, both enable flags are on, and mana is at least the unit's need.
	/// </summary>
	public bool canUseSkill()
	{
		if (parentUnit.CurrentState != UnitManager.UNIT_STATE.DEAD
		    && coolDelay <= 0f 
		    && isSkillBan == false 
		    && isDebufed == false
		    && isSkillEnabledInBattle == true 
		    && isSkillExtraEnabled == true
		    && parentUnit.commonModel.currentMana >= parentUnit.getNeedMana())
		{
			return true;
		}

		return false;
	}
	

	public void updateOnFrame(float delta)
	{
		if (isCoolTimePaused == false)
		{
			if (coolDelay > 0f)
			{
				// In the JULIANA_PARALIZE state the cooldown holds, but the button below still
				// refreshes.
				if (parentUnit.currentState != UnitManager.UNIT_STATE.JULIANA_PARALIZE)
				{
					if (parentUnit.bufModel.isCoolTimeSlow == true)
					{
						// A slowed cooldown drops by delta times the rate; with delta 0.1 and rate
						// 0.5 it drops 0.05 this frame.
						coolDelay = coolDelay - (delta * parentUnit.bufModel.coolTimeSlowRate);
						CCLog.Log("skillController / cooltime_slow / currentDelay["+coolDelay+"] / baseDelta["+delta+"] / calcDelta["+(delta * parentUnit.bufModel.coolTimeSlowRate)+"] / slowRate["+parentUnit.bufModel.coolTimeSlowRate +"]");
					}
					else
					{
						coolDelay = coolDelay - delta;					
					}
				}

				// Clamped so the button never gets a negative remainder and canUseSkill's <= 0
				// test holds.
				if (coolDelay < 0)
				{
					coolDelay = 0f;
				}
			}
			
			if(parentUnit.getSkillButtonManager() != null)
			{
				parentUnit.getSkillButtonManager().updateCoolTimeOnFrame(coolDelay, maxCoolTime);
			}
		}
	}

	public void setDebufed()
	{
		isDebufed = true;
		
		if(parentUnit.getSkillButtonManager() != null)
		{
			parentUnit.getSkillButtonManager().showSkillImgEnabled(false);
		}
	}

	public void releaseDebufed()
	{
		isDebufed = false;
		
		// The button is re-enabled only if nothing else still blocks the skill, such as a ban or
		// remaining cooldown.
		if(canUseSkill() == true 
		   && parentUnit.getSkillButtonManager() != null)
		{
			parentUnit.getSkillButtonManager().showSkillImgEnabled(true);
		}
	}

	public void setSkillBan()
	{
		isSkillBan = true;
		
		if(parentUnit.getSkillButtonManager() != null)
		{
			parentUnit.getSkillButtonManager().showSkillImgEnabled(false);
		}
	}

	public void releaseSkillBan()
	{
		isSkillBan = false;
		
		if(canUseSkill() == true 
		   && parentUnit.getSkillButtonManager() != null)
		{
			parentUnit.getSkillButtonManager().showSkillImgEnabled(true);
		}
	}

	public void setSkillEnable(bool isEnable)
	{
		if (isEnable)
		{
			isSkillEnabledInBattle = true;
		}
		else
		{
			isSkillEnabledInBattle = false;
		}
	}

	public void setSkillExtraEnable(bool isEnable)
	{
		if (isEnable)
		{
			isSkillExtraEnabled = true;
		}
		else
		{
			isSkillExtraEnabled = false;
		}
	}
	
	public void setCoolDelayToMax()
	{
		coolDelay = maxCoolTime;
	}
	
	public void setCoolDelayToDiminished(int count)
	{
		float tmpCoolDelay = maxCoolTime;
		
		for (int i=0; i<count; i++)
		{
			// Halves once per count: a max of 10 with count 2 gives 2.5, while a count of 0 or
			// less leaves the full max.
			tmpCoolDelay = tmpCoolDelay / 2f;
		}
		
		coolDelay = tmpCoolDelay;
	}
	
	public void setCoolDelayTo2()
	{
		coolDelay = 2f;
	}

	public void setCoolDelay(float coolTime)
	{
		coolDelay = coolTime;
	}

	public void pauseSkillCoolDelay()
	{
		isCoolTimePaused = true;
	}
	
	public void resumeSkillCoolDelay()
	{
		isCoolTimePaused = false;
	}

	public void showCoolDelayForGodJail(float coolTime)
	{
		// Pushes the new value to the button at once, even when the cooldown is paused.
		coolDelay	= coolTime;
		
		if(parentUnit.getSkillButtonManager() != null)
		{
			parentUnit.getSkillButtonManager().updateCoolTimeOnFrame(coolDelay, maxCoolTime);
		}
	}
}
