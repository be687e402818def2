/*
 * Drives a supporter that flies in diagonally, drops to its appear position, then fires three-shot
 * volleys while drifting between shots. SupporterManager.Update calls attackEnemy, which picks a
 * random drift velocity near the first enemy in range. It then calls
 * checkNormalAttackActionOnFrame every frame, which fires shots at fixed times in the attack
 * animation and moves the supporter on the other frames. startAppearAction sets up the entry
 * flight run by checkStartAppearActionOnFrame. disappearAction reuses that flight with
 * isStartDisappearAction set, so the object is destroyed mid-flight instead of landing.
 */
using UnityEngine;

public class C0055SupporterManager : SupporterManager 
{
	/// <summary>
	/// Phase counter for the appear flight: 0 diagonal flight, 1 one-frame snap to the appear x, 2
	/// descent, 3 finished.
	/// </summary>
	private int appearActionNum = 0;
	private Vector3 startPos;
	private float attackMoveX;
	private float attackMoveY;
	/// <summary>
	/// Units per second, used on both axes in phase 0 and for the descent in phase 2.
	/// </summary>
	private float moveSpeed = 800;

	protected override void checkNormalAttackActionOnFrame ()
	{		
		// Only one branch runs per frame, so each shot step fires once; frames with no shot fall
		// through to the drift movement.
		if(!isNormalAttackHitted)
		{
			// First shot, with the rotation applied before it; shots follow at +0.23 s and +0.46 s
			// after rangeObjAppearTime.
			if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime && shotedBulletCount < 1 )
			{
				rotateSupporter();
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.SMALLBULLET);

				shotedBulletCount++;
			}
			else if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime + 0.23f && shotedBulletCount < 2)
			{
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.SMALLBULLET);

				shotedBulletCount++;
			}
			else if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime + 0.46f && shotedBulletCount < 4)
			{
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.SMALLBULLET);

				isNormalAttackHitted = true;
				shotedBulletCount = 0;
			}
			else
			{
				// attackMoveX/Y are velocities per second set in attackEnemy, scaled here to this
				// frame.
				float moveDeltaAmountX = attackMoveX * Time.deltaTime;
				float moveDeltaAmountY = attackMoveY * Time.deltaTime;
				// Blocks vertical movement only when it would leave the 200..600 band. Example: y
				// 210 with a delta of -20 would give 190, so the delta is zeroed while x still
				// moves.
				if(( myTransform.localPosition.y+moveDeltaAmountY < 200 && moveDeltaAmountY < 0 ) 
				   || ( myTransform.localPosition.y+moveDeltaAmountY > 600 && moveDeltaAmountY > 0 ))
				{
					moveDeltaAmountY = 0;
				}
				myTransform.localPosition= new Vector3(myTransform.localPosition.x + moveDeltaAmountX, myTransform.localPosition.y + moveDeltaAmountY, myTransform.localPosition.z);
			}
		}
	}
	
	private void rotateSupporter()
	{
		myTransform.localRotation = Quaternion.AngleAxis(-25, Vector3.forward);
	}

	public override void disappearAction ()
	{
		isStartAppearAction = true;
		isStartDisappearAction = true;
		appearActionNum = 0;

		// Restarts the phase-0 flight with the 45 degree entry rotation;
		// checkStartAppearActionOnFrame destroys the object at phase 1.
		myTransform.localRotation = Quaternion.AngleAxis(45, Vector3.forward);
		mainAni.state.SetAnimation(0, "stand", true);
	}

	public override void startAppearAction (float x, float y, float z)
	{
		base.startAppearAction(x, y, z);
		appearActionNum = 0;
		startPos = myTransform.localPosition;
		myTransform.localRotation = Quaternion.AngleAxis(45, Vector3.forward);
	}

	protected override void checkStartAppearActionOnFrame ()
	{
		float moveDeltaAmount = moveSpeed * Time.deltaTime;
		if(appearActionNum < 1)
		{
			// Moves up and to the right by the same amount on both axes. At 800 units/s the
			// 1000-unit threshold on both axes is passed after about 1.25 s.
			myTransform.localPosition= new Vector3(myTransform.localPosition.x + moveDeltaAmount, myTransform.localPosition.y + moveDeltaAmount, -1);
			if(myTransform.localPosition.x > startPos.x + 1000 && myTransform.localPosition.y > startPos.y + 1000)
			{
				appearActionNum++;
			}
		}
		else if(appearActionNum < 2)
		{
			// Runs for a single frame: places x and z at the appear position, keeps the current
			// high y for the descent, and clears the rotation.
			myTransform.localPosition= new Vector3(appearPos.x, myTransform.localPosition.y, appearPos.z);
			myTransform.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
			appearActionNum++;
			if(isStartDisappearAction)
			{
				isStartAppearAction = false;
				GameObject.Destroy(this.gameObject);
			}
		}
		else if(appearActionNum < 3)
		{
			// Descends until y reaches appearPos.y; the last step can leave y up to one frame's
			// movement below it.
			myTransform.localPosition= new Vector3(myTransform.localPosition.x, myTransform.localPosition.y - moveDeltaAmount, appearPos.z);
			if(myTransform.localPosition.y <= appearPos.y)
			{
				appearActionNum++;
				isStartAppearAction = false;
				// WAITING_ATTACK lets Update's countdown start the first attack.
				currentState = UnitManager.UNIT_STATE.WAITING_ATTACK;
			}
		}
	}

	protected override Vector3 get3DBulletStartPos()
	{
		Vector3 masterUnitPos = masterUnit.MyTransform.localPosition;
		Vector3 mainAniPos = myTransform.localPosition;
		// Offsets the origin 17 units toward the master's facing side (-17 for an enemy master)
		// and 205 down, scaled by masterScale. Example: master at (100, 0), supporter at (50,
		// 300), scale 1, not enemy: the bullet starts at (167, 95).
		float bulletStartPosX = masterUnitPos.x + (mainAniPos.x + ((masterUnit.IsEnemy) ? -17 : 17)) * masterScale;
		float bulletStartPosY = masterUnitPos.y + (mainAniPos.y - 205) * masterScale;
		
		return new Vector3(bulletStartPosX, bulletStartPosY, mainAniPos.z);
	}

	protected override void attackEnemy ()
	{
		base.attackEnemy ();

		// Searches 4000 units around the master; only the first entry is used.
		BetterList<UnitManager> enemyList = masterUnit.getAllEnemyInsideRange(4000);

		if(enemyList != null && enemyList.size > 0)
		{
			attackTargetPos = enemyList[0].MyTransform.localPosition;
			Vector3 offsetPos = Vector3.zero;

			// Aims 300 units short of the target on the master's side.
			if(attackTargetPos.x > masterUnit.MyTransform.localPosition.x)
			{
				offsetPos = new Vector3(attackTargetPos.x - 300, attackTargetPos.y, attackTargetPos.z);
			}
			else
			{
				offsetPos = new Vector3(attackTargetPos.x + 300, attackTargetPos.y, attackTargetPos.z);
			}

			// Random.Range with ints excludes the upper bound. Example: offsetPos.x 900, master x
			// 100, supporter x 200 gives 600 plus addX.
			float addX = UnityEngine.Random.Range (0, 2) == 0 ? UnityEngine.Random.Range(-200, -100) : UnityEngine.Random.Range(250, 350);
			attackMoveX = offsetPos.x - (masterUnit.MyTransform.localPosition.x + myTransform.localPosition.x) + addX;
			attackMoveY = UnityEngine.Random.Range (0, 2) == 0 ? UnityEngine.Random.Range (-200, -100) : UnityEngine.Random.Range (200, 350);
		}
	}
}
