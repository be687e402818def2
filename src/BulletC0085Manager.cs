/*
 * BulletManager variant whose start point comes from SetStartPos, scaled by attacker scale,
 * mirrored for enemy attackers and lowered 83 units. init sets a horizontal speed. If there is a
 * first hitter, it also sets y and z speeds so the bullet reaches that unit's z-derived height and
 * depth as it closes the horizontal gap. On arrival it deals damage unless decorative. It then
 * moves to the hit unit's x and z and plays a "boom_" animation picked by the attacker's variation
 * number, pooling on its end.
 */
using UnityEngine;

public class BulletC0085Manager : BulletManager {
	
	public override void SetStartPos (Vector3 pos) {
		
		// init reads startPos, so this must be called first.
		startPos = pos;
	}
	
	public override void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerCommonModel, BetterList<UnitManager> hitterList, 
	                          bool isDeco = false, int damageDevide = 1 , bool isStack = false){

		isMoveStart = false;
		isBoom = false;
		this.isStack = isStack;
		isCheckOverlapEnemy = true;

		this.attacker = attacker;
		this.hitterList = hitterList;
		this.isDeco = isDeco;
		this.damageDevide = damageDevide;
		attackerAttackModel = attacker.atkModelManager.currentSkillModel;
		float x = attacker.MyTransform.localPosition.x;
		if(!attacker.IsEnemy){
			x += startPos.x * attackerScale;
		} else {
			x -= startPos.x * attackerScale;
		}

		float y = attacker.MyTransform.localPosition.y + startPos.y * attackerScale - 83.0f;
		float z = attacker.MyTransform.localPosition.z - 0.1f;
		
		// The skill speed is used only when the current skill model is a skill.
		float speed = attackerAttackModel.isSkill ? attackerCommonModel.skillRangeObjSpeed : attackerCommonModel.rangeObjSpeed;
		
		if (attacker.IsEnemy) {
			speedX = -speed;
		} else {
			speedX = speed;
		}

		delayStay = attackerCommonModel.rangeObjStayDelay;
		
		transform.localPosition = new Vector3(x,y,z);

		// With no stay delay the bullet moves from the first frame.
		if(delayStay <= 0){
			isMoveStart = true;
		}

		float speedDistY = 0.0f;
		float speedDistZ = 0.0f;

		speedY = 0.0f;
		speedZ = 0.0f;

		if(hitterList.size > 0)
		{
			// Example: hitter z 2 aims at y 50; from y -33 that is 83. An x gap of 400 at speed
			// 800 takes 0.5 s, giving speedY 166 per second.
			speedDistY = ( (hitterList[0].MyTransform.localPosition.z) *10 + 30) - y;
			float speedTotalTime = Mathf.Abs(( x - hitterList[0].MyTransform.localPosition.x ) / speedX);
			speedY = speedDistY / speedTotalTime;

			speedDistZ = hitterList[0].MyTransform.localPosition.z - 0.1f - z;
			speedZ = speedDistZ/speedTotalTime;
		}
		
		Vector3 bulletScale = Vector3.one;
		if(attackerCommonModel.rangeScale != 1.0f) 	bulletScale = new Vector3(attackerCommonModel.rangeScale, attackerCommonModel.rangeScale, attackerCommonModel.rangeScale);
		myTransform.localScale = bulletScale;

		if (attacker.IsRaidBoss || attacker.IsStageBoss || attacker.isStageChampion) 
		{
			// Boss and champion attackers: enemyScale 1.5 scales x and y by 1.5, while below 1 it
			// uses 1.25; z keeps the rangeScale value.
			float powerScale = attackerCommonModel.enemyScale < 1.0f ? 1.25f : attackerCommonModel.enemyScale;	//없는 값이라면 1.25f(3성)로
			bulletScale = new Vector3(bulletScale.x * powerScale, bulletScale.y * powerScale, bulletScale.z);	// y는 적 사이즈가 커지면 위로 커져서..
			myTransform.localScale = bulletScale;
		}

		if (attacker.IsEnemy) {
			myTransform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		} else {
			myTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}

		// Attackers with unit id "C0005" skip rotateBullet.
		if (attacker.commonModel.unitId.CompareTo("C0005") != 0) {
			rotateBullet();
		}

	}

	protected override void bulletArrive(UnitManager hitter){

		if(!isDeco) hitter.hittedByBullet(attacker, attackerAttackModel, damageDevide, 0.0f, 0.0f, 1.0f, false);

		// Damage is applied even without an animation component; only repositioning and the boom
		// animation are skipped.
		if(bulletAni == null) return;
		Vector3 hittedPos = hitter.getAniContainer().transform.position;
		// The dedicated hit-position object is used only while the hit unit is in SKILL_ATTACKING.
		if(hitter.GetHittedPosObj() != null && hitter.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING) {
			hittedPos = hitter.GetHittedPosObj().transform.position;
		}
		
		Vector3 boomPos = myTransform.position;
		boomPos.x = hittedPos.x;
		boomPos.z = hittedPos.z - 0.00002777778f;
		myTransform.position = boomPos;
		
		string boomAniName = "boom_" + attacker.baseStatModel.variationAniNum.ToString();
		Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, boomAniName, false);
		trackEntry.End += HandleEnd;
		isBoom = true;
	}
}
