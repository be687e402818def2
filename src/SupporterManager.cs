/*
 * Base behaviour for a supporter attached to a master unit. Update runs a small state loop: it
 * waits out a delay, starts the attack animation, fires bullets at timed points in it, and returns
 * to stand when the animation ends. init must be called with the master and attack model before
 * the first attack, because attackEnemy, shot3DBullet and the bullet origin all read them. The
 * animation End handler sets FINISH_ATTACK_ACTION, and the next Update turns that into the stand
 * animation and WAITING_ATTACK. Subclasses override the frame checks, bullet origin, attack and
 * appear/disappear steps.
 */
using UnityEngine;
using Spine;

public class SupporterManager : MonoBehaviour 
{
	/// <summary>
	/// Seconds left before the next attackEnemy call; it counts down only while the state is not
	/// NORMAL_ATTACKING.
	/// </summary>
	private float normalAttackWaitingDelta;

	protected UnitManager masterUnit;
	protected UnitCommonModel commonModel;
	protected AttackModel atkModel;
	protected SkeletonAnimation mainAni;
	protected GameObject aniContainerObj;
	protected GameObject aniObj;
	
	protected UnitManager.UNIT_STATE currentState;

	protected bool isNormalAttackHitted;
	protected int shotedBulletCount;
	protected Transform myTransform;
	protected TrackEntry normalAttackAniEntry;
	
	protected bool isStartAppearAction;
	protected bool isStartDisappearAction;

	protected Vector3 appearPos;
	protected Vector3 attackTargetPos;

	/// <summary>
	/// Copied from the master's original x scale in init; subclasses use it to scale bullet
	/// offsets.
	/// </summary>
	protected float masterScale = 1;

	private void Awake()
	{
		myTransform = this.transform;
		aniContainerObj = myTransform.FindChild("animMon").gameObject;
		aniObj = myTransform.FindChild("animMon").GetChild(0).gameObject;
		mainAni = aniObj.GetComponent<SkeletonAnimation>();
	}

	private void Start ()
	{
		// NORMAL_ATTACKING here keeps the countdown idle until the appear step sets
		// WAITING_ATTACK.
		normalAttackWaitingDelta = 1f;
		currentState = UnitManager.UNIT_STATE.NORMAL_ATTACKING;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(currentState == UnitManager.UNIT_STATE.FINISH_ATTACK_ACTION)
		{
			mainAni.state.SetAnimation(0, "stand", true);
			currentState = UnitManager.UNIT_STATE.WAITING_ATTACK;
		}
		
		// attackEnemy sets NORMAL_ATTACKING, so once it is called the countdown stops until the
		// attack animation ends.
		if(currentState != UnitManager.UNIT_STATE.NORMAL_ATTACKING)
		{
			normalAttackWaitingDelta -= Time.deltaTime;
			if(normalAttackWaitingDelta <= 0)
			{
				attackEnemy();
			}
		}
		
		// Bullets are checked only while an attack animation is live and the supporter is not
		// leaving.
		if(!isStartDisappearAction && normalAttackAniEntry != null)
		{
			checkNormalAttackActionOnFrame();
		}
		
		if(isStartAppearAction)
		{
			checkStartAppearActionOnFrame();
		}
	}
	
	protected virtual void checkNormalAttackActionOnFrame()
	{
		if(!isNormalAttackHitted)
		{
			// Four shots at 0, 0.2, 0.4 and 0.6 s past rangeObjAppearTime. The count lets each
			// step fire once, and the last step marks the attack as hit.
			if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime && shotedBulletCount < 1 )
			{
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.NONE);

				shotedBulletCount++;
			}
			else if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime + 0.2f&& shotedBulletCount < 2 )
			{
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.NONE);
				
				shotedBulletCount++;
			}
			else if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime + 0.4f && shotedBulletCount < 3)
			{
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.NONE);
				
				shotedBulletCount++;
			}
			else if(normalAttackAniEntry.Time >= commonModel.rangeObjAppearTime + 0.6f && shotedBulletCount < 4 )
			{
				shot3DBullet(0.1f, false, false, 40, AttackModel.HITEFFECT_TYPE.NONE);

				isNormalAttackHitted = true;
				shotedBulletCount = 0;
			}
		}
	}

	protected virtual void checkStartAppearActionOnFrame()
	{
		currentState = UnitManager.UNIT_STATE.WAITING_ATTACK;
		isStartAppearAction = false;
	}
	
	protected virtual void shot3DBullet(float destoryDelay, bool isDeco = false, bool isSkill = false, int damageDevide = 1, AttackModel.HITEFFECT_TYPE hitEffect = AttackModel.HITEFFECT_TYPE.NONE)
	{
		Vector3 bulletStartPos = get3DBulletStartPos();
		
		string rangePath = UnitFactory.getSupporterBulletPrefabPath (masterUnit.baseStatModel.prefabs);
		GameObject rangeAttackPrefab = null;
		// A path shorter than 10 characters is logged, but the pool is still asked for it.
		if(rangePath.Length < 10)
		{
			CCLog.LogError("range obj path["+rangePath+"] not found : " + masterUnit.UnitId);
		}
		
		rangeAttackPrefab = CommonPool.AddChild(masterUnit.MyTransform.parent.gameObject, rangePath);
		BulletSupporter3DManager bulletScript = rangeAttackPrefab.GetComponent<BulletSupporter3DManager>();
		
		BetterList<UnitManager> enemyList = masterUnit.getAllEnemyInsideRange(4000);
		
		// Passes the animation object's x scale, the master's common model and the enemies within
		// 4000 units to the bullet.
		bulletScript.init(bulletStartPos, masterUnit, aniObj.transform.localScale.x, masterUnit.commonModel, enemyList, destoryDelay, isDeco, damageDevide, hitEffect );

		masterUnit.playUnitSound (atkModel, UnitManager.SOUND_TYPE.SHOTSOUND);
		masterUnit.playUnitSound (atkModel, UnitManager.SOUND_TYPE.SHOTVOICE);
	}
	
	protected virtual Vector3 get3DBulletStartPos()
	{
		Vector3 masterUnitPos = masterUnit.MyTransform.localPosition;
		Vector3 mainAniPos = myTransform.localPosition;
		float bulletStartPosX = masterUnitPos.x + (mainAniPos.x);
		float bulletStartPosY = masterUnitPos.y + (mainAniPos.y);
		
		return new Vector3(bulletStartPosX, bulletStartPosY, mainAniPos.z);
	}

	protected virtual void attackEnemy ()
	{
		currentState = UnitManager.UNIT_STATE.NORMAL_ATTACKING;
		
		string atkAniName = "att";
		float totalAnimatioDuration = 1f;
		
		const float DEF_ATK_DELAY = 1.2f;
		if(atkModel.atkAniDelay == 0) // 캐싱
		{
			// Plays the attack once to measure its EndTime and stores it on the shared
			// AttackModel; zero means it has not been measured yet.
			atkModel.atkAniDelay = mainAni.state.SetAnimation (0, atkAniName, false).EndTime;
		}
		float atkWaitingTime = DEF_ATK_DELAY;
		// The attack cycle is fixed at 1.2 s. A longer animation gets no extra wait and is sped
		// up: 1.5 s gives TimeScale 1.25. A shorter one waits the remainder: 0.8 s gives a 0.4 s
		// wait after it ends.
		if( atkWaitingTime <= atkModel.atkAniDelay)
		{
			normalAttackWaitingDelta = 0;
			totalAnimatioDuration = atkModel.atkAniDelay / atkWaitingTime;
		}
		else
		{
			normalAttackWaitingDelta = atkWaitingTime - atkModel.atkAniDelay;
		}

		normalAttackAniEntry = mainAni.state.SetAnimation (0, atkAniName, false);
		normalAttackAniEntry.TimeScale = totalAnimatioDuration;
		
		// The handler unsubscribes itself, so each attack adds exactly one subscription.
		normalAttackAniEntry.End += attackActionEndHandler;

		isNormalAttackHitted = false;
		shotedBulletCount = 0;
	}
	
	private void attackActionEndHandler (AnimationState state, int trackIndex)
	{
		if(normalAttackAniEntry != null)
		{
			normalAttackAniEntry.End -= attackActionEndHandler;
			normalAttackAniEntry = null;
		}
		
		// Leaves death, skill and hit states in place; only other states move on to the stand
		// animation.
		if(currentState != UnitManager.UNIT_STATE.DEAD && currentState != UnitManager.UNIT_STATE.SKILL_ATTACKING
		   && currentState != UnitManager.UNIT_STATE.SKILL_CHARGING && currentState != UnitManager.UNIT_STATE.HITTING)
		{
			currentState = UnitManager.UNIT_STATE.FINISH_ATTACK_ACTION;
		}
	}

	public void init(UnitManager master, AttackModel model)
	{
		masterUnit = master;
		atkModel = model;
		commonModel = master.commonModel;
		masterScale = master.OriginalScale.x;
	}

	public virtual void startAppearAction (float x, float y, float z)
	{
		appearPos = new Vector3(x, y, z);
		isStartAppearAction = true;
	}

	public virtual void disappearAction ()
	{
		// The base version removes the supporter at once, with no exit animation.
		Object.Destroy(this.gameObject);
	}
}
