/*
 * A buff that ends after a set number of countdowns. init derives the count and registers the buff
 * with BufFactory, and each setCountDown call lowers the count until it reaches zero.
 */
using UnityEngine;

public class CountLimitedBufComponent : AbstractBufComponent {

	private int endCount;

	public override void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert=true, int damage = 0) {
		base.init(data, unit, caster, isPassive, showAlert, damage);
		
		// Level scaling: value2 3, valueUp2 0.5 and level 3 give floor(4.0) = 4 calls. A result of
		// 0 or less ends the buff on the first call.
		this.endCount = Mathf.FloorToInt(this.data.value2 + (this.data.valueUp2 * (this.data.bufLevel-1)));
		BufFactory.addCountLimitedBufValue(this.targetUnit, this.data, this);
	}
	
	public override void destroyBuf(bool isNature = true){
		BufFactory.removeCountLimitedBufValue(this.targetUnit, this.data, this);

		base.destroyBuf(isNature);
	}

	public void setCountDown() {
		this.endCount--;
		CCLog.Log("setCountDown() / unit[" + this.targetUnit.UnitId + "] / bufId[" + this.data.bufId + "] / endCount[" + this.endCount + "] / criRate[" + this.targetUnit.bufModel.criRate  + "]");
		if (this.endCount <= 0) {
			this.targetUnit.bufModel.setCountLimitedBuf(false, this);
			this.destroyBuf (true);
		}
	}
}
