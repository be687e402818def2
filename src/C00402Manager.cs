/*
 * Gives a unit a skill that summons a supporter totem, and caps the damage it takes from a single
 * hit. Each frame the skill check compares the skill animation time with the skill model's
 * timings. The player's side resumes at the resume time and then acts at the shot time. The enemy
 * side acts as soon as the shot time is reached.
 */
using UnityEngine;

public class C00402Manager : UnitManager 
{


    public C00402Manager()
    {

    }



    protected override void checkSkillActionOnFrame()
    {
        float skillFrame = skillAniEntry.Time;

        if(!isEnemy)
        {
            if(!isResumeSkill && skillFrame >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                resumeAfterSkillStart();
            }

            if(isResumeSkill && skillFrame >= atkModelManager.currentSkillModel.shotTimeAfterSkillStart)
            {
                isSkillStart = false;
                isResumeSkill = false;
                skillAction();
                releaseSkillPause();
            }
        }
        else
        {
            if(skillFrame >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart)
            {
                isSkillStart = false;
				skillAction();
            }
        }
    }

    /// <summary>
    /// Takes a supporter object from the pool under the battle's unit container, using the prefab
    /// named by this unit's stats, and starts its TotemManager with this unit as the owner.
    /// </summary>
    private void skillAction()
    {
		GameObject obj = CommonPool.AddChild(parentBattle.getUnitContainer(), UnitFactory.getSupporterPrefabPath(baseStatModel.prefabs));
		TotemManager mng = obj.GetComponent<TotemManager>();
		mng.init(this, parentBattle, -150, 1f);
    }

	/// <summary>
	/// Caps each hit at 20% of calculated max HP, rounded up. With max HP 1001 the limit is
	/// ceil(200.2) = 201, so a 500 hit becomes 201 and a 150 hit passes through unchanged.
	/// </summary>
	protected override int calculateHitterPassive(int damage)
	{
		int passiveLimit = Mathf.CeilToInt(commonModel.calculatedUnitMaxHp * 0.2f);
		if(damage > passiveLimit)
		{
			damage = passiveLimit;
		}

		return damage;
	}

}
