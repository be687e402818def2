/*
 * Gives a toggle unit a normal attack that either fires a plain bullet or, while the toggle is on,
 * pays the skill's mana and applies the skill's buff or debuff to the current enemy instead.
 * setUnitInfo marks the unit as spending mana on each attack.
 */
using UnityEngine;

public class C0005Manager : UnitToggleManager
{
	protected override void checkNormalAttackActionOnFrame()
	{
		if(!isNormalAttackHitted)
		{
			// If a player unit's toggle is on without enough mana, the skill is cancelled and
			// nothing else runs this frame.
			if(!isEnemy && isToggleOn && _commonModel.currentMana < _atkModelManager.skillAttackModel1.needMana)
			{
				toggleButtonManager.cancelSkill();
				return;
			}

			if(normalAttackAniEntry.Time>= _commonModel.rangeObjAppearTime)
			{
				isNormalAttackHitted = true;

				if(isToggleOn)
				{
					if(isEnemy)
					{
						// The enemy side deducts needMana directly, while the player side spends
						// getNeedMana and updates the toggle button's display.
						_commonModel.currentMana-=_atkModelManager.skillAttackModel1.needMana;
					}
					else
					{
						int usingMana = getNeedMana();
						addMana(-usingMana);
						toggleButtonManager.updateMana(_commonModel.currentMana,-usingMana);
					}

					// isSkill is true only while skillAction runs, so later plain attacks see it
					// false again.
					_atkModelManager.skillAttackModel1.isSkill = true;
					skillAction();
					_atkModelManager.skillAttackModel1.isSkill = false;
				}
				else
				{
					shotBullet(false,1);
				}
				
			}
		}
	}

	private void skillAction()
	{
		calculateBufOrDebuf(this, _atkModelManager.skillAttackModel1, currentEnemyUnit);
	}
	
	public override void setUnitInfo(AbstractBattleManager battle,UnitCommonModel model , 
	                        UnitBaseStatModel statModel,AttackModelManager atkManager, 
	                        PassiveBufModel pasModel,  bool isEnemy= false, bool isTransform = false)
	{
		// isTransform is always passed as false, whatever the caller gave.
		base.setUnitInfo(battle,model,statModel,atkManager,pasModel, isEnemy, false);
		
		isSkillTypeToggleUseManaPerAtt = true;
	}
}
