/*
 * Buf with no timer: init applies its value through BufFactory and shows its text, and the buf
 * stays until destroyBuf removes the value and the component.
 */
using UnityEngine;




public class ToggleBufComponent : AbstractBufComponent 
{
	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0)
	{
		base.init (data, unit, caster, isPassive);

		BufFactory.addToggleBufValue( targetUnit, data, this );

		showBufText();
	}

	public override void destroyBuf( bool isNature = true )
	{
		BufFactory.removeToggleBufValue( targetUnit, data, this );

		Object.DestroyImmediate( this );
	}
}
