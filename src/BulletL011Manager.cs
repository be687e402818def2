/*
 * Reuses the BulletManager flight but changes what happens on arrival. On arrival the bullet snaps
 * to the hitter and keeps its current animation. When that animation ends, the attacker summons
 * unit "C0126" and the bullet returns to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletL011Manager : BulletManager {

	protected override void bulletArrive(UnitManager hitter) {
		if(!isDeco) {
			//hitter에게 공격을 때린다.
			hitter.hittedByBullet(attacker, attackerAttackModel, damageDevide);					
		}

		if(bulletAni == null) {
			isBoom = true;
			CommonPool.returnToPool(this.gameObject);
			return;
		}	

		Vector3 startPos = hitter.getAniContainer().transform.position;

		Vector3 currentPos = myTransform.position;
		currentPos.x = startPos.x;
		currentPos.z = startPos.z - (0.05f/1800);
		myTransform.position =  currentPos;

		// This handler is attached to the whole animation state rather than to one track entry, so
		// HandleEnd detaches it before pooling.
		bulletAni.state.End += this.HandleEnd;

		isBoom = true;
	}

	protected override void HandleEnd(Spine.AnimationState state, int trackIndex) {
		//spine이 끝나면 
		state.End -= this.HandleEnd;
		
		List<string> menber = new List<string>();
		menber.Add("C0126");


		attacker.CallSummonUnit(attacker, attacker, 100, menber , true, false);

		CommonPool.returnToPool(this.gameObject);
	}
}
