/*
 * Drives a pooled lightning bolt from an attacker to a target. init stretches and rotates the
 * Spine skeleton between the two points and parks it off-screen. Update waits out the delay, then
 * plays the bullet animation. When that animation ends, the code applies the hit, plays an impact
 * animation and returns the object to the pool.
 */
using System;
using Spine;
using UnityEngine;
using EVNEREN;

public class BulletLightingManager : MonoBehaviour {
	UnitManager attacker;

	SkeletonAnimation bulletAni;

	AttackModel attackerAttackModel;

	Transform myTransform;

	/// <summary>
	/// Distance covered by one unit of x-scale, so a 1600 distance gives scaleX 2.
	/// </summary>
	float defaultSize = 800;

	bool isBoom;

	BetterList<UnitManager> hitterList;

	TrackEntry bulletEntry;

	UnitManager hitter;

	bool isBulletAniFinished;

	void Awake() {
		myTransform = transform;
	}



	void startBullet() {
		bulletAni = gameObject.GetComponent<SkeletonAnimation> ();
		bulletEntry = bulletAni.state.SetAnimation (0, bulletName, false);

		// Sets the flag that makes Update call bulletArrive on a later frame.
		bulletEntry.End += HandleEnd;
		bulletEntry.TimeScale = 1.5f;
		myTransform.localPosition = startPos;

	}

	private void HandleEnd(Spine.AnimationState state, int trackIndex) {

		bulletEntry.End -= HandleEnd;
		isBulletAniFinished = true;
	}

	float delay;

	bool isStart;
	Vector3 startPos;
	void Update() {
		if (!isStart) {
			delay -= Time.deltaTime;
			if (delay <= 0) {
				startBullet ();
				isStart = true;
			}
		}

		if (isBulletAniFinished && !isBoom) {
			bulletArrive ();
		}
	}

	public void init(UnitManager attacker, UnitManager hitter, Vector3 beginPos, float delay) {
		isBoom = false;
		isStart = false;
		isBulletAniFinished = false;
		this.attacker = attacker;
		this.hitter = hitter;
		this.delay = delay;
		attackerAttackModel = attacker.atkModelManager.currentSkillModel;


		Vector3 targetPos = hitter.getLocalPosition ();

		float dis = Vector2.Distance (new Vector2(beginPos.x, beginPos.y), new Vector2(targetPos.x, targetPos.y));

		float scaleX = dis/defaultSize;

		Vector3 localScale = Vector3.one;
		localScale = new Vector3(scaleX, attacker.commonModel.rangeScale, beginPos.z);
		myTransform.localScale = localScale;

		// Keeps the bolt out of view until startBullet moves it to startPos.
		myTransform.localPosition = new Vector3 (0, 3000f, 0);

		startPos = beginPos;
		// The angle of the begin-to-target offset, in degrees, turns the stretched x axis toward
		// the target.
		float radian2 = Mathf.Atan2(targetPos.y - beginPos.y, targetPos.x - beginPos.x);
		float angle2 = radian2 * 180 / Mathf.PI;
		myTransform.localRotation = Quaternion.AngleAxis(angle2, Vector3.forward);
	}

	void bulletArrive() {
		isBoom = true;
		float buffA9Value = 0;
		hitter.hittedByBullet (attacker, attackerAttackModel, 1, 0f, buffA9Value, 1f, true, false);

		Vector3 hitPos = hitter.getAniContainer ().transform.position;
		hitPos.z -= 0.1f  * ServerData.WorldScale;
		myTransform.position = hitPos;
		myTransform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);

		// The name "empty" skips the impact animation and pools the object at once.
		if (!boomName.Equals ("empty")) {
			bulletAni.state.SetAnimation (0, boomName, false).End += HandleEnd1;
		} else {
			CommonPool.returnToPool (gameObject);
		}



	}

	private void HandleEnd1(Spine.AnimationState state, int trackIndex) {

		CommonPool.returnToPool (gameObject);
	}
	string bulletName = "bullet";

	public void setBulletName(string name) {
		bulletName = name;
	}


	string boomName = "boom";

	public void setBoomName(string name) {
		boomName = name;
	}
}
