/*
 * A totem summoned beside a caster. It drops from above, applies dotHealMotion to living units on
 * the caster's side near it on a fixed tick, and fades out after a set number of ticks before
 * returning to the pool. init places it and takes the amount and tick count from the first of the
 * caster's three passive skills that gives a nonzero value. Update counts down tickTime, runs
 * checkActionOnTick each time it expires, and runs the drop or fade step every frame. Awake must
 * run before init, which hides the effect container that Awake finds; OnEnable and OnDisable reset
 * the state for reuse from the pool.
 */
using UnityEngine;

public class TotemManager : MonoBehaviour 
{
	private AbstractBattleManager battleMgr;

	private Transform myTransform;
	private GameObject aniObj;
	private GameObject effectContainerObj;
	private SkeletonAnimation mainAnim;

	private string unitId;

	private int maxCount;
	private int tickCount;
	private int bufVal;
	private float tickTime;
	private float deltaTime;

	private bool isTickStarted;
	private bool isEnemy;
	private bool isAppearActionStarted;
	private bool isDisappearActionStarted;

	public void init(UnitManager caster, AbstractBattleManager battleMgr, int addX, float tickTime = 1)
	{
		this.battleMgr = battleMgr;
		this.tickTime = tickTime;
		// The countdown starts full, so the first tick comes one tickTime after init.
		this.deltaTime = tickTime;
		myTransform = transform;

		isEnemy = caster.IsEnemy;
		unitId = caster.UnitId;
		Vector3 casterPos = caster.MyTransform.localPosition;
		// Offsets addX toward the caster's front (negated for enemies) and starts 1000 units up
		// for the drop.
		myTransform.localPosition = new Vector3(casterPos.x + ((!isEnemy) ? addX : -addX), 1000f, 1f);

		bufVal = calculateBufVal(caster, caster.passiveManager.skillAttack1);
		// Rounds up: a 5.5 s duration with 1 s ticks gives 6 ticks. If all three skills give 0,
		// the third skill's count is kept.
		maxCount = Mathf.CeilToInt(caster.passiveManager.skillAttack1.duration / tickTime);
		if(bufVal == 0)
		{
			bufVal = calculateBufVal(caster, caster.passiveManager.skillAttack2);
			maxCount = Mathf.CeilToInt(caster.passiveManager.skillAttack2.duration / tickTime);
		}
		if(bufVal == 0)
		{
			bufVal = calculateBufVal(caster, caster.passiveManager.skillAttack3);
			maxCount = Mathf.CeilToInt(caster.passiveManager.skillAttack3.duration / tickTime);
		}

		tickCount = 0;
		isTickStarted = true;
		isAppearActionStarted = true;
		isDisappearActionStarted = false;
		effectContainerObj.SetActive(false);
	}

	private void Awake()
	{
		Transform myTransform = this.transform.FindChild("animMon");
		aniObj = myTransform.FindChild("anim").gameObject;
		mainAnim = aniObj.GetComponent<SkeletonAnimation>();
		effectContainerObj = myTransform.FindChild("effectContainer").gameObject;
	}

	void OnEnable()
	{
		tickCount = 0;
		
		// Restores full opacity for a pooled instance that faded out last time.
		if(mainAnim != null && mainAnim.skeleton != null)
		{
			mainAnim.skeleton.A = 1;
		}

		setEffectAlpha(255);
	}

	void OnDisable()
	{
		isTickStarted = false;
		effectContainerObj.SetActive(false);
 	}

	private void Update()
	{
		if(isTickStarted)
		{
			deltaTime -= Time.deltaTime;
			// The reset drops any overshoot, so a slow frame does not shorten the next tick.
			if(deltaTime < 0)
			{
				deltaTime = tickTime;
				checkActionOnTick();
			}

			// The fade runs only after the drop finishes. Ticks keep running during both, and
			// everything stops once isTickStarted is cleared.
			if(isAppearActionStarted)
			{
				appearActionOnFrame();
			}
			else if(isDisappearActionStarted)
			{
				disappearActionOnFrame();
			}
		}
	}
	
	protected virtual int calculateBufVal(UnitManager caster, BufCompnentData data)
	{
		if(data.value1 > 0)
		{
			// Value as a fraction of the caster's max HP, rising per level above 1. Example: max
			// HP 10000, value1 0.05, valueUp1 0.01, level 3 gives 0.07, so 700.
			return Mathf.RoundToInt(caster.commonModel.calculatedUnitMaxHp * (data.value1 + data.valueUp1 * (data.bufLevel-1)));
		}
		else if(data.value2 > 0)
		{
			// Otherwise value2 is a flat amount, truncated to int.
			return (int)data.value2;
		}

		return 0;
	}

	protected virtual void checkActionOnTick()
	{
		if(battleMgr != null && battleMgr.getIsBattleFinished())
		{
			// Clearing the flag also freezes the drop and fade, since Update does nothing without
			// it.
			isTickStarted = false;
			return;
		}
		
		GameObject casterEffect = CommonPool.AddChild(aniObj, UnitFactory.get3DEffectPrefabPath(unitId, UnitManager.EFFECT3D_TYPE.TOTEM));
		casterEffect.transform.localPosition = new Vector3(0, 200, -1);

		// Units within 350 units of the totem's x on the caster's own side.
		BetterList<UnitManager> targetList = (!isEnemy) ? battleMgr.getAllMineInsideRange(myTransform.localPosition.x, 350f) : battleMgr.getAllEnemyInsideRange(myTransform.localPosition.x, 350f);
		UnitManager target = null;
		for(int i=0; i < targetList.size; i++)
		{
			target = targetList[i];
			if(target != null && target.currentState != UnitManager.UNIT_STATE.DEAD)
			{
				target.dotHealMotion(bufVal);
			}
		}

		tickCount++;
		if(tickCount >= maxCount)
		{
			// Ticks still fire while fading until the object is pooled.
			isDisappearActionStarted = true;
		}
	}

	protected virtual void appearActionOnFrame()
	{
		if(myTransform.localPosition.y > 0)
		{
			// Falls at 3000 units/s, so a 1000-unit drop takes about a third of a second; y is
			// clamped at 0.
			float moveDelta = 3000f * Time.deltaTime;
			Vector3 currentPos = myTransform.localPosition;
			float moveY = currentPos.y - moveDelta;
			moveY = (moveY < 0f) ? 0f : moveY;
			myTransform.localPosition = new Vector3(currentPos.x, moveY, currentPos.z);
		}
		else
		{
			// Runs on the first frame with y at 0: shakes the camera and shows the effects.
			battleMgr.shakeCamera(AttackModel.CAMERA_SHAKE.MIDDLE_SHAKE_DOWN);
			isAppearActionStarted = false;
			effectContainerObj.SetActive(true);
		}
	}

	protected virtual void disappearActionOnFrame()
	{
		// Alpha falls by 1 per second, so the fade lasts about one second; live particles follow
		// the same alpha.
		mainAnim.skeleton.A -= Time.deltaTime;
		setEffectAlpha((int)(255 * mainAnim.skeleton.A));

		if(mainAnim.skeleton.A <= 0)
		{
			mainAnim.skeleton.A = 0;
			CommonPool.returnToPool(this.gameObject);
		}
	}

	private void setEffectAlpha(int alphaVal)
	{
		ParticleSystem[] effectPartlcles = effectContainerObj.transform.GetComponentsInChildren<ParticleSystem>();
		for(int i=0; i < effectPartlcles.Length; i++)
		{
			// Rewrites the alpha of particles alive now only; particles emitted later keep their
			// own colour.
			ParticleSystem.Particle[] p = new ParticleSystem.Particle[effectPartlcles[i].particleCount];
			effectPartlcles[i].GetParticles(p);

			for(int j=0; j < p.Length; j++)
			{
				Color32 c = p[j].color;
				p[j].color = new Color32(c.r, c.g, c.b, (byte)alphaVal);
			}

			effectPartlcles[i].SetParticles(p, p.Length);
		}
	}
}
