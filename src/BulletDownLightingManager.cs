/*
 * Plays a one-shot "boom" Spine animation at the parent's origin and deals one hit to a fixed
 * target once boomDelay seconds have passed. When the animation track ends, the object is
 * destroyed rather than pooled.
 */
using UnityEngine;

public class BulletDownLightingManager : MonoBehaviour {
		
	UnitManager attacker;
	SkeletonAnimation bulletAni;
	AttackModel attackerAttackModel;
	UnitManager hitter;
	float boomDelay;
	int damageDevide;
	bool isBoom;

	public void init(UnitManager attacker, UnitCommonModel attackerCommonModel, UnitManager hitter, float boomDelay, int damageDevide = 1) {
		this.attacker = attacker;
		this.hitter = hitter;
		this.attackerAttackModel = attacker.atkModelManager.currentSkillModel;


		this.transform.localPosition = new Vector3(0, 0, -0.1f);
		this.boomDelay = boomDelay;
		bulletAni = this.gameObject.GetComponent<SkeletonAnimation>();

		bulletAni.state.SetAnimation(0, "boom", false).End += this.HandleEnd;

		this.damageDevide = damageDevide;
	}

	void bulletArrive() {
		hitter.hittedByBullet(attacker, attackerAttackModel, damageDevide);
		// Stops Update from counting down and hitting again.
		isBoom = true;
	}

	void HandleEnd(Spine.AnimationState state, int trackIndex) {
		Destroy(this.gameObject);
	}	
	
	void Update() {
		if(!isBoom) {
			boomDelay -= Time.deltaTime;

			if(boomDelay <= 0) {
				bulletArrive();
			}
		}
	}
}
