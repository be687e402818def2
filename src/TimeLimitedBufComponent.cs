/*
 * Timed buf that applies its value on init and removes it once limitTime has passed. A cooldown
 * buf instead goes into cooldown, waits maxCoolTime and then ends through setCooltime(false).
 */
using UnityEngine;

// Time LimitedBuf
public class TimeLimitedBufComponent : AbstractBufComponent 
{
	private float limitTime;
	
	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0)
	{
		base.init(data, unit, caster, isPassive, true);

		limitTime = data.duration + (data.durationUp * (data.bufLevel - 1) );

		BufFactory.addTimeLimitedBufValue( targetUnit, data, this, true );
		showBufText();

		if( maxCoolTime > 0 ) targetUnit.showCooltimeBufEffect( false );
	}

	public void controlTimeLimit( float time )
	{
		deltaTime -= time;
	}
	
	void Update()
	{
		// While a cooldown buf is switched off, only the cooldown timer advances.
		if( isCoolTimeBuf == true && isBufOn == false)
		{
			deltaCoolTime += Time.deltaTime;

			if( maxCoolTime < deltaCoolTime ) setCooltime( false );

		}
		else
		{
			deltaTime += Time.deltaTime;
			
			if( deltaTime > limitTime )
			{
				if( isCoolTimeBuf == true )
				{
					setCooltime( true ); // 쿨타임 설정.
				}else
				{
					destroyBuf();
				}
			}

		}
	}
	
	public override void destroyBuf( bool isNature = true )
	{
		if( isCoolTimeBuf == false )
			BufFactory.removeTimeLimitedBufValue( targetUnit, data, this );

		if( isNature == false && isCoolTimeBuf == true && deltaTime < limitTime )
		{ // 치명적인 위해가 가해진것이 아닌 단순한 파괴라면.

			// Only a buf that is still on starts cooldown here.
			if( isBufOn == true ) setCooltime( true );		

		}else
		{
			base.destroyBuf( isNature );
		}

	}

	public override void setCooltime( bool isStart )
	{
		base.setCooltime( isStart );

		if( isStart == true )
		{
			BufFactory.removeTimeLimitedBufValue( targetUnit, data, this );
		}else
		{
			// When cooldown ends, the effect is shown and the component is destroyed through the
			// base path, so a cooldown buf runs one cycle.
			targetUnit.showCooltimeBufEffect( true );
			destroyBuf();
		}
	}
}
