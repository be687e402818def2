/*
 * Damage-over-time debuf on a unit. init works out its lifetime, spawns a pooled effect on the
 * target and sets the matching flag in the target's bufModel. Update advances the inherited
 * deltaTime and calls the target's dotDamageMotion on each tick. destroyBuf clears the flag, runs
 * any finishing effect and removes the component. controlTimeLimit can push deltaTime back to
 * extend the lifetime.
 */
using UnityEngine;



// Time LimitedBuf
public class DotDebufComponent : AbstractBufComponent
{
	private CCEffectManager dotEffectManager;

	/// <summary>
	/// The first tick comes after one second; every later tick waits data.dotDelayTick.
	/// </summary>
	private float dotDelay = 1.0f;

	private float limitTime;

	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0)
	{
		base.init(data, unit, caster, isPassive, true);

		// The lifetime grows for each level above 1: duration 5, durationUp 1 and level 3 give 5 +
		// 1 * 2 = 7 seconds.
		limitTime = data.duration + (data.durationUp * (data.bufLevel - 1) );

		// The caster's bonus seconds apply only to poison, bleeding and burn. They are added
		// before the target's reduction rate, so the rate scales them too: 7 + 2 = 9, and a rate
		// of 0.25 gives 9 * 0.75 = 6.75.
		if( caster.pasBufModel.debufSecondUp > 0 )
		{
			switch( data.bufId )
			{
				case "poison" :
				case "bleeding" :
				case "burn" :
					limitTime += caster.pasBufModel.debufSecondUp;
				break;
			}
		}

		if( unit.pasBufModel.pasAllEffectTimeDownRate > 0 )
		{
			switch( data.bufId )
			{
				case "poison" :
				case "bleeding" :
				case "burn" :
					limitTime *= 1.0f - unit.pasBufModel.pasAllEffectTimeDownRate;
				break;
			}
		}
			
		dotEffectManager = CommonPool.AddChild( targetUnit.getAniObj(), "prefabs/battle/spineeffect/doteffect" ).GetComponent<CCEffectManager>();
		// POISON is the effect used for any bufId not listed below.
		CCEffectManager.DEBUFTYPE effectType = CCEffectManager.DEBUFTYPE.POISON;
		switch( data.bufId )
		{
		case "poison" :
		
			effectType = CCEffectManager.DEBUFTYPE.POISON;
			targetUnit.bufModel.setDotDebuf( this , "poison" , true );

			break;
		case "burn" :
			
			effectType = CCEffectManager.DEBUFTYPE.FIRE;
			targetUnit.bufModel.setDotDebuf( this , "burn" , true );
			
			break;
		case "bleeding" :
			
			effectType = CCEffectManager.DEBUFTYPE.BLEED;
			targetUnit.bufModel.setDotDebuf( this , "bleeding" , true );
			
			break;
		case "dot_explosion" :
			
			effectType = CCEffectManager.DEBUFTYPE.DOT_EXPLOSION;
			targetUnit.bufModel.isDotExplosion = true;
			
			break;
		case "queen_poison":
			effectType = CCEffectManager.DEBUFTYPE.POISON;
			targetUnit.bufModel.setDotDebuf( this , "queen_poison" , true );
			
			// Stacks stop at 5, so queenDamageDown and queenDamageUp reach at most 0.2 * 5 = 1.0,
			// and further applications keep them at that value.
			if(targetUnit.bufModel.queenPoisonCount < 5)
			{
				targetUnit.bufModel.queenPoisonCount++;
			}

			targetUnit.bufModel.queenDamageDown = 0.2f * targetUnit.bufModel.queenPoisonCount;
			targetUnit.bufModel.queenDamageUp = 0.2f * targetUnit.bufModel.queenPoisonCount;
			getCasterUnit().bufModel.isQueenPoisonCaster = true;
			
			targetUnit.bufModel.setQueenPoison( targetUnit.bufModel.queenPoisonCount );

			break;
		}

		dotEffectManager.init( effectType, targetUnit.baseStatModel.unitHeight , targetUnit.OriginalScale.x, targetUnit.IsEnemy );
		CCLog.Log( "DotDebufComponent / buf[" + data.bufId + "] / caster[" + caster.UnitId + "] / target[" + unit.UnitId + "] / duration [" + ( data.duration + ( data.durationUp * (data.bufLevel - 1) ) ) + "] -> [" + limitTime + "]" );
	}

	public void controlTimeLimit( float time )
	{
		// Lowering the elapsed time lengthens the remaining lifetime; a negative time shortens it.
		deltaTime -= time;
	}
	
	void Update()
	{
		deltaTime += Time.deltaTime;
		
		// Expiry is checked before the tick, so no damage tick happens on the frame the debuf
		// ends.
		if( deltaTime > limitTime )
		{
			destroyBuf();
		}
		else
		{
			dotDelay -= Time.deltaTime;
			
			if( dotDelay <= 0 )
			{
				dotDelay = data.dotDelayTick;
				dotMotion();
			}
		}
	}
	
	private void dotMotion()
	{
		targetUnit.dotDamageMotion( caster, this );
	}
	
	public override void destroyBuf( bool isNature = true )
	{
		switch( data.bufId )
		{
			case "poison" :
			{
					targetUnit.bufModel.setDotDebuf( this , "poison" , false );
					break;
			}
			case "queen_poison" :
			{
				// Queen poison stacks are cleared only on natural expiry; a forced removal leaves
				// the count, the damage modifiers, the caster flag and the dot flag in place.
				if(isNature == true)
				{
					targetUnit.bufModel.queenDamageDown = 0.0f;
					targetUnit.bufModel.queenDamageUp = 0.0f;
					targetUnit.bufModel.queenPoisonCount = 0;
					getCasterUnit().bufModel.isQueenPoisonCaster = false;
					
					targetUnit.bufModel.setQueenPoison( targetUnit.bufModel.queenPoisonCount );
					targetUnit.bufModel.setDotDebuf( this , "queen_poison" , false );
				}
				
				break;
			}
			case "burn" :
			{
					targetUnit.bufModel.setDotDebuf( this , "burn" , false );
					break;
			}
			case "bleeding" :
			{
					targetUnit.bufModel.setDotDebuf( this , "bleeding" , false );
					break;
			}
			case "dot_explosion" :
			{
					// The explosion flag is cleared on any removal, but the blast below fires only
					// on natural expiry.
					targetUnit.bufModel.isDotExplosion = false;

					if( isNature == true )
					{
						GameObject ani = CommonPool.AddChild( targetUnit.getAniContainer(), UnitFactory.getHitEffectPrefabPath( AttackModel.HITEFFECT_TYPE.FIRE_EXPLOSION ) );
						
						Vector3 effPos = Vector3.zero;
						
						ani.transform.position = targetUnit.transform.position;
						
						SkeletonAnimation anim = ani.transform.FindChild( "anim" ).GetComponent<SkeletonAnimation>();
						anim.state.SetAnimation(0, "Sboom", false );
						
						caster.playUnitSound( caster.atkModelManager.normalAttackModel, UnitManager.SOUND_TYPE.STACK_BOOMSOUND );
						
						BetterList<UnitManager> targetUnits = null;

						// The blast hits units on the target's own side within 500 units of its x
						// position. A friendly target queries the mine list and an enemy target
						// queries the enemy list.
						if( targetUnit.IsEnemy == false )
							targetUnits = targetUnit.getBattle().getAllMineInsideRange( targetUnit.MyTransform.localPosition.x, 500f );
						else
							targetUnits = targetUnit.getBattle().getAllEnemyInsideRange( targetUnit.MyTransform.localPosition.x, 500f );
						
						if( targetUnits != null && targetUnits.size > 0 )
						{
							// One 3-second stun definition is shared by every unit caught in the
							// blast.
							BufCompnentData bufData = new BufCompnentData( "stun", 3f, 0, 0, 1, 0, null, BufCompnentData.HARD_UNIQUE.L015_STUN.ToString(), true );

							for( int i=0; i<targetUnits.size; ++i )
							{
								UnitManager tu = targetUnits[i];
								
								if( tu != null && tu.currentState != UnitManager.UNIT_STATE.DEAD )
								{
									tu.dotDamageMotion( caster, this, true );

									BufFactory.addBufComponent( tu , caster, bufData, false, true );
								}
							}
						}
					}
					break;
			}
		}

		// The effect goes back to the pool and the component is removed at once, without calling
		// the base destroyBuf.
		CommonPool.returnToPool( dotEffectManager.gameObject );

		Object.DestroyImmediate( this );
	}
}
