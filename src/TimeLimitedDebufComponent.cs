/*
 * Timed crowd-control debuf. init works out limitTime from level, bufDuration and several
 * modifiers, shows its text and passes the target's value to BufFactory. Update ends the debuf
 * once elapsed time exceeds limitTime. destroyBuf calls BufFactory again and removes the component
 * without the base cleanup.
 */
using UnityEngine;



// Time LimitedBuf
public class TimeLimitedDebufComponent : AbstractBufComponent
{
	private float limitTime;
	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0)
	{
		base.init(data, unit, caster, isPassive, true);
		limitTime = data.duration + (data.durationUp * (data.bufLevel - 1) );
		// bufDuration works as a floor: duration 2, durationUp 0.5 and level 3 give 3 seconds,
		// raised to 4 if bufDuration is 4.
		if( data.bufDuration > limitTime ) limitTime = data.bufDuration;

		// Order matters here. The caster bonus and the frozen bonus are added first, the target's
		// reduction rate then scales the sum, and the tower stun bonus is added last without
		// scaling.
		if( caster.pasBufModel.debufSecondUp > 0 )
		{
			switch( data.bufId )
			{
				case "stun" :
				case "frozen" :
				case "paralize" :
				case "fear" :
				case "stonecurse" :
					limitTime += caster.pasBufModel.debufSecondUp;
				break;
			}
		}
		
		if( unit.bufModel.frozenSecondUp > 0 && data.bufId.CompareTo( "frozen" ) == 0 )
		{
			CCLog.Log( "timeLimitedDebufComponent / target[" + unit.UnitId + "] / caster[" + caster.UnitId + "] / cold_wave / limitTime[" + limitTime + "] -> [" + (limitTime + unit.bufModel.frozenSecondUp) + "]" );
			limitTime += unit.bufModel.frozenSecondUp;
		}

		if( unit.pasBufModel.pasAllEffectTimeDownRate > 0 )
		{
			switch( data.bufId )
			{
			case "stun" :
			case "frozen" :
			case "paralize" :
			case "fear" :
			case "stonecurse" :
				limitTime *= 1.0f - unit.pasBufModel.pasAllEffectTimeDownRate;
				break;
			}
		}
		
		// The caster's skillStunDuration extends stun only in tower battles.
		if( unit.getBattle() is TowerBattleManager )
		{
			switch ( data.bufId )
			{
				case "stun" :
				CCLog.Log( "TimeLimitedDebufComponent / target[" + unit.UnitId + "] / add stune duration [" + limitTime + "] -> [" + ( limitTime + caster.pasBufModel.skillStunDuration ) + "]" );
					limitTime += caster.pasBufModel.skillStunDuration;					
					break;
			}
		}

		CCLog.Log( "timeLimitedDebufComponent / buf[" + data.bufId + "] / caster[" + caster.UnitId + "] / target[" + unit.UnitId + "] / duration [" + ( data.duration + ( data.durationUp * (data.bufLevel - 1) ) ) + "] -> [" + limitTime + "]" );

		showBufText();
		
		BufFactory.removeTimeLimitedBufValue( targetUnit, data, this );
	}
	
	public void controlTimeLimit( float time )
	{
		// Lowering the elapsed time lengthens the remaining duration.
		deltaTime -= time;
	}
	
	void Update()
	{
		deltaTime += Time.deltaTime;
		
		if( deltaTime > limitTime )
		{
			destroyBuf();
		}
	}
	
	public override void destroyBuf( bool isNature = true )
	{
		BufFactory.addTimeLimitedBufValue( targetUnit, data, this, true );

		Object.DestroyImmediate( this );
	}
}
