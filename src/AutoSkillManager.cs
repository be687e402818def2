/*
 * Each frame, once the battle has started, is unpaused and not finished, and a five-second warm-up
 * has passed, picks which unit lists may fire skills on their own and starts at most one skill per
 * list. Mode flags set in OnEnable from the battle manager's concrete type decide the lists:
 * PvP-style and god jail battles include enemies; other battles use my units under auto battle or
 * provoke, or else summoned units.
 */
using UnityEngine;

public class AutoSkillManager : MonoBehaviour
{
    private AbstractBattleManager battleManager;
    private BattleInterface battleInterface;

    private bool isMyTeamAutoSkill;	//아군 자동스킬 사용을 허가할것인가
    private bool isEnemyAutoSkill;	//적 자동스킬 사용을 허가할것인가

	private bool isPvp;
	private bool isGodJail;
    
    private float deltaTime;
    private float SKILL_START_DELTA = 5f;
    private bool isOverCanSkillStartTime;

    private void OnEnable()
    {
        if( this.battleManager == null )
        {
            this.battleManager = this.gameObject.GetComponent<AbstractBattleManager>();
        }

        this.isPvp = false;
        this.isGodJail = false;
        // PvpProto01BattleManager is excluded here, so it gets neither the PvP flags nor enemy
        // auto skills from this branch.
        if( ( this.battleManager is PvpBattleManager || this.battleManager is RelayPvpBattleManager || this.battleManager is GuildWarBattleManager )
            && !(this.battleManager is PvpProto01BattleManager) )
        {
            this.isEnemyAutoSkill = true;
            this.isPvp = true;
            this.isGodJail = false;
        }
        else if( this.battleManager is GodJailBattleManager )
        {
            this.isEnemyAutoSkill = true;
            this.isPvp = false;
            this.isGodJail = true; 
        }

        this.isMyTeamAutoSkill = true;
    }

    void Update()
    {
        // The interface is fetched lazily because it may not exist yet when this component is
        // enabled.
        if (this.battleInterface == null && null != this.battleManager) 
        {
            this.battleInterface = this.battleManager.getBattleInterface();
        }

        if (null != this.battleInterface && this.battleInterface.isBattlePaused) 
        {
            return;
        }

        if (this.battleManager.getIsBattleFinished() || this.battleManager.IsBattleStarted == false) 
        {
            return;
        }
        
        // Warm-up time accumulates only on frames that pass the checks above, so pauses do not
        // count toward the five seconds. The frame that crosses the limit still returns, so skills
        // begin on the next frame.
        if (this.isOverCanSkillStartTime == false) 
        {
            this.deltaTime += Time.deltaTime;
            if (this.deltaTime >= this.SKILL_START_DELTA)
            {
                this.isOverCanSkillStartTime = true;
            }
            return;
        }


        // isMyTeamAutoSkill is set true in OnEnable, so in this branch my units are always
        // scanned.
        if (this.isPvp || this.battleManager.AutoBattle || this.battleManager.isMyUnitProvoke)
        {
            if (this.isMyTeamAutoSkill || this.battleManager.isMyUnitProvoke)
            {
                calculateCanUsingSkill(this.battleManager.MyUnitList);
            }

            if (this.isEnemyAutoSkill)
            {
                calculateCanUsingSkill(this.battleManager.EnemyList);
            }
        }
        else if (this.isGodJail)
        {
            if (this.battleManager.AutoBattle || this.battleManager.isMyUnitProvoke)
            {
                calculateCanUsingSkill(this.battleManager.MyUnitList);
            }

            // In god jail, enemies are scanned every frame regardless of the auto battle setting.
            calculateCanUsingSkill(this.battleManager.EnemyList);
        }
        else if (this.battleManager.ExistSummonUnit)
        {
            calculateCanUsingSkill(this.battleManager.SummonUnitList);
        }
    }




    /// <summary>
    /// Scans one list and makes at most one unit use its skill per call.
    /// </summary>
    private void calculateCanUsingSkill(BetterList<UnitManager> list)
    {
        bool isBlocked = false;
        for (int j = 0; j < list.size; j++)
        {
			if (list[j].CurrentState == UnitManager.UNIT_STATE.SKILL_ATTACKING ||
			    list[j].CurrentState == UnitManager.UNIT_STATE.SKILL_CHARGING)
            {
                // A unit that is mid-skill with no hit-position object blocks the whole list, so
                // no new skill starts until it finishes.
                if (list[j].GetHittedPosObj() == null)
                {
                    isBlocked = true;
                    break;
                }
            }
        }

        bool isAutoBattle = this.battleManager.AutoBattle ;
        bool isProvoke = this.battleManager.isMyUnitProvoke;

        
        if (!isBlocked)
        {
            for (int i = 0; i < list.size; i++)
            {
                UnitManager manager = list[i];
                if (manager.CurrentState == UnitManager.UNIT_STATE.STAND ||
                    manager.CurrentState == UnitManager.UNIT_STATE.DUPLICATE_MOVING || 
                    manager.CurrentState == UnitManager.UNIT_STATE.BATTLE_MOVING ||  
                    manager.CurrentState == UnitManager.UNIT_STATE.BUF_ACTION ||    
					manager.CurrentState == UnitManager.UNIT_STATE.FINISH_ATTACK_ACTION ||
                    manager.CurrentState == UnitManager.UNIT_STATE.WAITING_ATTACK ||
                    manager.CurrentState == UnitManager.UNIT_STATE.HITTING)
                {
                    // Enemies always qualify; my units need battle-wide auto battle or their own
                    // provoke buff.
                    if (manager.IsEnemy || isAutoBattle || manager.bufModel.isProvoke )
                    {
                        if ( manager.skillController.canUseSkill() && manager.isCheckAutoSkillEnemyInsideSkilRange() && manager.isCompatibleUseAutoSkill()) 
                        {
                            manager.useSkill(1);
                            // Stopping after the first caster means other ready units wait for
                            // later frames.
                            break;
                        }
                    }
                }
            }
        }
    }
}
