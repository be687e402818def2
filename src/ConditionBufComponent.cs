/*
 * Applies a condition buff's effect to the target through BufFactory on init and reverses it on
 * destroy. It shows an alert unless the buff id starts with "pas_".
 */
using System;
using UnityEngine;

public class ConditionBufComponent : AbstractBufComponent
{
	public ConditionBufComponent() {
	}

	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0) {
		base.init(data, unit, caster, isPassive, showAlert, 0);
		
		if(data.bufId.StartsWith("pas_") == false) {
			this.showBufText();
		}
		
		BufFactory.checkConditionBufValue(this.targetUnit, this.data, this, true);
	}
	
	public override void destroyBuf(bool isNature = true) {
		// Reverted before the base call, because that call destroys this component.
		BufFactory.checkConditionBufValue(this.targetUnit, this.data, this, false);
		base.destroyBuf(isNature);
	}

}
