/*
 * Debuf that shows its text and applies its value through BufFactory once, on init, without a
 * damage amount.
 */
using UnityEngine;

public class InstantDebufComponent : AbstractBufComponent
{
	public override void init( BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert, int damage = 0 )
	{
		base.init( data, unit, caster, isPassive, true );
		showBufText();

		BufFactory.addInstantBufValue( targetUnit, data, this );
	}
}
