/*
 * Drives a pooled ranged projectile from launch to impact. init places it at the attacker's
 * muzzle, picks a horizontal speed whose sign follows the attacker's side, and aims its vertical
 * and depth speeds at the first unit in the given list. Update waits out a stay delay and then
 * calls moveBullet each frame until a hit ends the flight. moveBullet tests fresh opposing units
 * for contact and passes the first match to bulletArrive, which deals damage, spawns a hit effect
 * and counts down piercing. When piercing runs out, the destroy coroutine returns the object to
 * the pool after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

public class BulletC0090Manager : MonoBehaviour
{
	protected int damageDevide = 1;
	protected UnitManager attacker;
	protected AttackModel attackerAttackModel;
	protected float speedX;
	protected float speedY;
	protected float speedZ;
	protected float bulletHeight;
	protected float attackerScale;
	protected Transform myTransform;
	protected Transform attackerTransform;
	protected bool isMoveStart;
	protected float delayStay;
	protected BetterList<UnitManager> hitterList;
	protected bool isDeco;
	protected bool isBoom;
	protected float destoryDelay;
	protected string unitid;
	protected float bulletAreaRange;
	/// <summary>
	/// Remaining units the bullet may still hit; set from the skill's targetingCount, so a value of
	/// 3 lets it hit three different units before ending.
	/// </summary>
	private int piercingCount;
	/// <summary>
	/// True only for the first moveBullet call, which checks whether the bullet spawned already
	/// past a target rather than testing its hit box.
	/// </summary>
	private bool isCheckOverlapEnemy = true;
	private float customVectorX;
	private float customVectorY;
	/// <summary>
	/// Units already struck by this flight, so a piercing bullet never damages the same unit twice;
	/// destroy sets it to null.
	/// </summary>
	private BetterList<UnitManager> hittedList;
	/// <summary>
	/// Only units whose TargetIndex equals this value can be hit; it defaults to 100.
	/// </summary>
	private int intTargetIndex = 100;

	private void Awake()
	{
		this.myTransform = base.transform;
	}

	/// <summary>
	/// Must run each time the object is taken from the pool, since it resets the movement, hit and
	/// boom flags and the struck-unit list.
	/// </summary>
	public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerCommonModel, BetterList<UnitManager> hitterList, float destoryDelay, bool isDeco = false, int damageDevide = 1, float customVectorX = 0f, float customVectorY = 0f, float addStartX = 0f, float addStartY = 0f, int targetIdx = 100)
	{
		this.isMoveStart = false;
		this.isBoom = false;
		this.isCheckOverlapEnemy = true;
		this.unitid = attacker.UnitId;
		this.hittedList = new BetterList<UnitManager>();
		this.attacker = attacker;
		this.intTargetIndex = targetIdx;
		this.hitterList = hitterList;
		this.isDeco = isDeco;
		this.attackerScale = attackerScale;
		this.destoryDelay = destoryDelay;
		this.damageDevide = damageDevide;
		this.customVectorX = customVectorX;
		this.customVectorY = customVectorY;

		this.attackerAttackModel = attacker.atkModelManager.currentSkillModel;
		this.bulletAreaRange = this.attackerAttackModel.areaRange;
		this.bulletHeight = attackerCommonModel.bulletHeight;
		this.piercingCount = attacker.atkModelManager.currentSkillModel.targetingCount;

		float startX = attacker.MyTransform.localPosition.x + addStartX;
		// rangeStartX is measured toward the facing side, so it is added for the player's units
		// and subtracted for enemies.
		if (!attacker.IsEnemy)
		{
			startX += attackerCommonModel.rangeStartX * attackerScale;
		}
		else
		{
			startX -= attackerCommonModel.rangeStartX * attackerScale;
		}
		float startY = attacker.MyTransform.localPosition.y + addStartY + attackerCommonModel.rangeStartY * attackerScale - 83f;
		float startZ = attacker.MyTransform.localPosition.z - 0.1f;
		float speed = (!this.attackerAttackModel.isSkill) ? attackerCommonModel.rangeObjSpeed : attackerCommonModel.skillRangeObjSpeed;
		if (attacker.IsEnemy)
		{
			this.speedX = -speed;
		}
		else
		{
			this.speedX = speed;
		}
		this.delayStay = attackerCommonModel.rangeObjStayDelay;
		base.transform.localPosition = new Vector3(startX, startY, startZ);
		this.attackerTransform = attacker.MyTransform;
		// A stay delay of zero or less makes the bullet move on the very first Update.
		if (this.delayStay <= 0f)
		{
			this.isMoveStart = true;
		}
		float distanceY = 0f;
		float distanceZ = 0f;
		this.speedY = 0f;
		this.speedZ = 0f;
		// Vertical and depth speeds are set so the bullet reaches the first hitter's y and z when
		// x reaches it. Example: start x=100, y=-50, target x=500, z=2, speedX=400 gives a 1 s
		// flight, distanceY = 2*10+30+50 = 100, so speedY = 100. With no hitters both speeds stay 0 and
		// the bullet flies flat.
		if (hitterList.size > 0)
		{
			distanceY = hitterList[0].MyTransform.localPosition.z * 10f + 30f - startY;
			float flightTime = Mathf.Abs((startX - hitterList[0].MyTransform.localPosition.x) / this.speedX);
			this.speedY = distanceY / flightTime;
			distanceZ = hitterList[0].MyTransform.localPosition.z - 0.1f - startZ;
			this.speedZ = distanceZ / flightTime;
		}
		Vector3 one = Vector3.one;
		// A rangeScale of 1 keeps the unit scale.
		if (attackerCommonModel.rangeScale != 1f)
		{
			one = new Vector3(attackerCommonModel.rangeScale, attackerCommonModel.rangeScale, attackerCommonModel.rangeScale);
		}
		// Boss-type attackers enlarge only x and y, by enemyScale or 1.25 when that is below 1;
		// rangeScale 1.2 with enemyScale 0.8 gives (1.5, 1.5, 1.2).
		if (attacker.IsRaidBoss || attacker.IsStageBoss || attacker.isStageChampion)
		{
			float bossScale = (attackerCommonModel.enemyScale >= 1f) ? attackerCommonModel.enemyScale : 1.25f;
			one = new Vector3(one.x * bossScale, one.y * bossScale, one.z);
		}
		this.myTransform.localScale = one;
		if (attacker.IsEnemy)
		{
			this.myTransform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		}
		else
		{
			this.myTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		}
		// Runs after the side-based rotation and replaces it with an angle taken from the speeds.
		this.rotateBullet();
	}

	private void moveBullet()
	{
		// The bounds check uses world x, so a bullet that leaves the ±3 band is pooled without
		// moving or testing hits.
		if (this.myTransform.position.x > 3f || this.myTransform.position.x < -3f)
		{
			CommonPool.returnToPool(base.gameObject);
			return;
		}
		float deltaTime = Time.deltaTime;
		float moveX = deltaTime * this.speedX;
		float moveY = deltaTime * this.speedY;
		float moveZ = deltaTime * this.speedZ;
		Vector3 localPosition = this.myTransform.localPosition;
		localPosition.x += moveX;
		localPosition.y += moveY;
		localPosition.z += moveZ;
		this.myTransform.localPosition = localPosition;
		UnitManager unitManager = null;
		float hitHeight = 120f;
		if (attacker != null)
		{
			// The hit test uses a fresh list of opposing units within 4000 each frame, not the
			// list passed to init, which only aims the bullet.
			hitterList = attacker.getAllEnemyInsideRange(4E+3f);
		}

		for (int i = 0; i < hitterList.size; i++)
		{
			unitManager = hitterList[i];
			if (unitManager.AniScale > 0)
			{
				// hitHeight keeps the last value set in this loop for any unit whose AniScale is
				// not above 0, and starts at 120.
				hitHeight = unitManager.baseStatModel.unitHeight * unitManager.AniScale;
			}


			if (unitManager.CurrentState != UnitManager.UNIT_STATE.DEAD && !unitManager.commonModel.isIllusion)
			{
				Vector3 localPosition2 = unitManager.getLocalPosition();

				// While a unit plays a skill attack, the world x of its hit-position object is
				// added to its local x for the test.
				if (unitManager.GetHittedPosObj() != null && unitManager.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING)
				{
					localPosition2.x += unitManager.GetHittedPosObj().transform.position.x;
				}

				if (isCheckOverlapEnemy)
				{
					bool isEnemy = attacker.IsEnemy;
					// Overlap check: a player bullet at or right of the unit's x, or an enemy
					// bullet at or left of it, counts as a hit.
					if ((!isEnemy && localPosition.x >= localPosition2.x) || (isEnemy && localPosition.x <= localPosition2.x))
					{
						if (unitManager != null)
						{
							if (hittedList == null || !hittedList.Contains(unitManager))
							{
								if (unitManager.TargetIndex == intTargetIndex)
								{
									this.bulletArrive(unitManager);
									break;
								}
							}
						}
					}
				}
				else if (!attacker.IsEnemy)
				{
					// Player bullets hit inside a box from 70 left to 140 right of the unit;
					// vertically from y-83 to y+hitHeight-33, so with hitHeight 120 a unit at y=0
					// spans -83 to 87.
					if (localPosition.x >= localPosition2.x - 70f && localPosition.x <= localPosition2.x + 140f)
					{
						if (localPosition.y >= localPosition2.y - 83f && localPosition.y <= localPosition2.y + hitHeight - 83f + 50f)
						{
							if (unitManager != null)
							{
								if (hittedList == null || !hittedList.Contains(unitManager))
								{
									if (unitManager.TargetIndex == intTargetIndex)
									{
										this.bulletArrive(unitManager);
										break;
									}
								}
							}
						}
					}
				}
				else if (localPosition.x >= localPosition2.x - 140f && localPosition.x <= localPosition2.x + 70f)
				{
					if (localPosition.y >= localPosition2.y - 83f && localPosition.y <= localPosition2.y + hitHeight - 83f + 50f)
					{

						if (unitManager != null)
						{
							if (hittedList == null || !hittedList.Contains(unitManager))
							{
								if (unitManager.TargetIndex == intTargetIndex)
								{
									this.bulletArrive(unitManager);
									break;
								}
							}
						}
					}
				}
			}
		}
		// Cleared after the first frame whether or not a hit happened, so later frames use the hit
		// boxes.
		this.isCheckOverlapEnemy = false;
	}

	/// <summary>
	/// Decorative bullets skip damage but still show the effect and spend piercing.
	/// </summary>
	protected virtual void bulletArrive(UnitManager hitter)
	{
		this.hittedList.Add(hitter);
		this.piercingCount--;
		if (!this.isDeco)
		{
			// An area hit damages every live, non-illusion unit on the defending side in range of
			// the bullet's x and then ends the bullet by zeroing piercing.
			if (this.bulletAreaRange > 0f)
			{
				float bulletX = this.myTransform.localPosition.x;

				BetterList<UnitManager> betterList = null;
				if (!attacker.IsEnemy)
				{
					betterList = attacker.getBattle().getAllEnemyInsideRange(bulletX, this.bulletAreaRange);
				}
				else
				{
					betterList = attacker.getBattle().getAllMineInsideRange(bulletX, this.bulletAreaRange);
				}

				for (int i = 0; i < betterList.size; i++)
				{
					// This reassigns hitter, so after an area hit the effect below is parented to
					// the last unit in the area list.
					hitter = betterList[i];
					if (hitter != null)
					{
						if (hitter.CurrentState != UnitManager.UNIT_STATE.DEAD && !hitter.commonModel.isIllusion)
						{
							hitter.hittedByBullet(this.attacker, this.attackerAttackModel, this.damageDevide, this.customVectorX, this.customVectorY, 1f, false, false);
						}
					}
				}
				this.piercingCount = 0;
			}
			else
			{
				hitter.hittedByBullet(this.attacker, this.attackerAttackModel, this.damageDevide, this.customVectorX, this.customVectorY, 1f, false, false);
			}
		}
		AttackModel.HITEFFECT_TYPE hitEffectType = this.attackerAttackModel.hitEffectType;
		if (hitEffectType == AttackModel.HITEFFECT_TYPE.NORMAL)
		{
			// Variation effects are loaded by the attacker's prefab name; otherwise by its unit
			// id.
			string item = (!this.attackerAttackModel.isVariationHittedEffect) ? this.unitid : this.attacker.baseStatModel.prefabs;
			GameObject gameObject = CommonPool.AddChild(hitter.getAniContainer(), "prefabs/battle/RangeHittedEffect/" + item);
			Vector3 position = this.myTransform.position;
			// The effect's z is set just below the container's z.
			position.z = hitter.getAniContainer().transform.position.z - 2.777778E-05f;
			gameObject.transform.position = position;
		}
		else
		{
			GameObject gameObject2 = CommonPool.AddChild(hitter.getAniContainer(), UnitFactory.getHitEffectPrefabPath(hitEffectType));
			// For example, a variationAniNum of 2 plays "Sboom_2".
			gameObject2.GetComponent<SkeletonAnimation>().AnimationName = this.getBulletAnimName("Sboom");
			Vector3 position2 = this.myTransform.position;
			position2.z = hitter.getAniContainer().transform.position.z - 2.777778E-05f;
			gameObject2.transform.position = position2;
		}
		if (this.piercingCount <= 0)
		{
			// Setting isBoom stops Update from moving or testing hits while the destroy delay
			// runs.
			this.isBoom = true;
			base.StartCoroutine(this.destroy());
		}
	}

	private string getBulletAnimName(string baseName)
	{
		return baseName + "_" + this.attacker.baseStatModel.variationAniNum;
	}

	protected IEnumerator destroy()
	{
		// Clearing the list at once means a later init starts from a new, empty list.
		if (hittedList != null)
		{
			hittedList.Clear();
			hittedList = null;
		}
		yield return new WaitForSeconds(this.destoryDelay);
		CommonPool.returnToPool(base.gameObject);
		yield break;
	}

	private void Update()
	{
		if (!this.isMoveStart)
		{
			// Counts the stay delay down by frame time; a delay of 0.3 holds the bullet in place
			// for about 0.3 seconds.
			this.delayStay -= Time.deltaTime;
			if (this.delayStay <= 0f)
			{
				this.isMoveStart = true;
			}
		}
		else if (!this.isBoom)
		{
			this.moveBullet();
		}
	}

	protected void rotateBullet()
	{
		// The angle follows the flight direction in degrees; with speedY 0 a player bullet gets 0
		// and an enemy bullet, whose speedX is negative, gets 180.
		float z = Mathf.Atan2(this.speedY, this.speedX) * 57.29578f;
		this.myTransform.localRotation = Quaternion.AngleAxis(z, Vector3.forward);
	}
}
