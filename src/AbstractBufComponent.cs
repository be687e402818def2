/*
 * Base behaviour for a buff attached to a unit. init stores the buff data, the target, the caster
 * and the caster's current skill model, and marks a self-cast buff with a positive cooltime as a
 * cooldown buff. Update then runs two separate timers: a pause that ends once deltaTime passes
 * pauseTime, and a cooldown that turns isBufOn back on once deltaCoolTime passes maxCoolTime.
 * Subclasses extend init and destroyBuf and call these base versions.
 */
using UnityEngine;

public class AbstractBufComponent : MonoBehaviour {

	public bool 	isBuf	= true;
	public bool 	isBufOn	= true;

	protected BufCompnentData 		data;

	protected UnitManager 			targetUnit;
	protected UnitManager 			caster;
	protected AttackModel 			casterSkillModel;

	protected float 				deltaTime;
	protected bool 					isShowAlert;

	public bool isPassive;
	public bool isPause			= false;
	public float pauseTime 		= 0f;

	public float 	deltaCoolTime = 0f;
	public float 	maxCoolTime = 0f;
	public bool 	isCoolTimeBuf = false;
	public string	bufId;

	public virtual void init(BufCompnentData data, UnitManager unit, UnitManager caster, bool isPassive, bool showAlert = true, int damage = 0) {
		this.data = data;
		this.targetUnit = unit;
		this.caster = caster;
		this.bufId = data.bufId;
		if (this.caster != null) {
			this.casterSkillModel = caster.atkModelManager.currentSkillModel;
		}
		this.isPassive = isPassive;
		this.isShowAlert = showAlert;

		// Cooldown is tracked only when caster and target hash the same, which is a self-cast
		// buff.
		if (this.caster != null && this.targetUnit != null && this.caster.GetHashCode() == this.targetUnit.GetHashCode()) {
			this.maxCoolTime = this.data.cooltime;
			this.isCoolTimeBuf = this.maxCoolTime > 0;

			CCLog.Log ("abstractBufComponent / caster.getHash[" + this.caster.GetHashCode() + "] / target.getHash[" + this.targetUnit.GetHashCode() + "]");
		}
	}

	public BufCompnentData getBufData() {
		return this.data;
	}

	public UnitManager getCasterUnit() {
		return this.caster;
	}

	public AttackModel getCasterSkillModel() {
		return this.casterSkillModel;
	}

	public virtual void showBufText() {
		if (this.isShowAlert == false) {
			return;
		} 
		
		// The alert is parented to the target's animation container, so it follows the unit, 40
		// units above its origin.
		GameObject prefab = CommonPool.AddChild(targetUnit.getAniContainer(), "prefabs/battleInterface/bufalertimagePrefab");
		prefab.GetComponent<BufAlertImageManager>().init(data.bufId, isPassive);
		prefab.transform.localPosition = new Vector3(0,40f,0);
	}

	public virtual int getRemainingDuration() {
		// Ceil, then clamp: duration 5 with deltaTime 3.2 gives 2, with 4.5 gives 1, and with 5 or
		// more gives 0.
		int remainingDuration = Mathf.CeilToInt(this.data.duration - this.deltaTime);
		if(remainingDuration < 1){
			remainingDuration = 0;
		}
		return remainingDuration;
	}

	public virtual void destroyBuf(bool isNature = true) {
		if (isCoolTimeBuf == true) {
			targetUnit.bufModel.cooltimeUniqueList.Remove(data.unique);
		}

		// Removes only this component; the GameObject stays.
		DestroyImmediate(this);
	}

	private void Update() {
		if (isPause == true) {
			deltaTime += Time.deltaTime;
			if (pauseTime < deltaTime) {
				setEndPause();
			}
		}

		if (isCoolTimeBuf && isBufOn == false) {
			deltaCoolTime += Time.deltaTime;
			if (maxCoolTime < deltaCoolTime) {
				setCooltime(false);
			}
		}
	}

	public virtual void setPauseBuf(float duration) {
		this.deltaTime = 0;
		this.pauseTime = duration;
		this.isPause = true;
	}

	protected virtual void setEndPause() {
		this.isPause = false;
	}

	public virtual void setCooltime(bool isStart) {
		if (isStart == true) {
			// A zero cooltime leaves the buf on, so the cooldown branch in Update never starts.
			if (maxCoolTime > 0) {
				deltaCoolTime = 0;
				isBufOn = false;
			}
		} else {
			isBufOn = true;
		}
	}
}
