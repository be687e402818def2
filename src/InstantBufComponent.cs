/*
 * Buf whose value is applied to the target through BufFactory on init. It is withdrawn on destroy,
 * on pause and when cooldown starts, and it is reapplied when a pause ends or cooldown finishes.
 * The damage given to init is stored, so every reapplication uses the same amount.
 */
using UnityEngine;

public class InstantBufComponent : AbstractBufComponent
{
	private int instantDamage;

	public override void init( BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0 )
	{
		base.init( data, unit, caster, isPassive, showAlert );

		// Buf ids that start with pas_ show no text.
		if( data.bufId.StartsWith( "pas_" ) == false ) showBufText();

		instantDamage = damage;
		BufFactory.addInstantBufValue( targetUnit, data, this, damage );
	}

	public override void destroyBuf( bool isNature = true )
	{
		BufFactory.removeInstantBufValue( targetUnit, data, this );

		base.destroyBuf( isNature );
	}

	public override void setPauseBuf( float duration )
	{
		bool before = isPause;

		base.setPauseBuf( duration );

		// The value is removed only on the first pause, so repeated pauses do not withdraw it
		// twice.
		if( before == false )
			BufFactory.removeInstantBufValue( targetUnit, data, this );
	}

	protected override void setEndPause()
	{
		bool before = isPause;

		base.setEndPause();

		// The value is reapplied only when the base call actually moved the buf out of pause.
		if( isPause == false && before != isPause )
			BufFactory.addInstantBufValue( targetUnit, data, this, instantDamage );
	}

	public override void setCooltime( bool isStart )
	{
		base.setCooltime( isStart );
		if( isStart == true )
			BufFactory.removeInstantBufValue( targetUnit, data, this );
		else
			BufFactory.addInstantBufValue( targetUnit, data, this, instantDamage );


	}
}
