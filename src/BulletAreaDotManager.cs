/*
 * Plays a looping area bullet that, once init has run, repeatedly hits every opposing unit within
 * areaRange of its x position, then plays a one-shot explosion and returns itself to the pool when
 * that animation ends. Update adds frame time and calls dotAction every dotDelayTime; after
 * maxDotCount ticks it stops and calls boomAction. isRun starts false, so nothing happens until
 * init is called.
 */
using UnityEngine;
using Spine;

public class BulletAreaDotManager : MonoBehaviour {

	private SkeletonAnimation bulletAni;

	private UnitManager attacker;
	private AttackModel atkModel;
	private float areaRange;				//적에게 영향을 끼치는 범위
	private float durationTime;				//지속시간
	private float dotDelayTime;				//도트 대미지가 들어오는 간격
	private float deltaTime;				//경과시간

	private int dotCount;					//현재 들어온 도트 대미지 카운트
	private int maxDotCount;				//도트 대미지가 들어오는 최대 카운트

	private int damageDevide;				//딜 N분의 1
	private bool isRun;						//도트 대미지가 들어오는 중인지 여부
	private bool isStack;

	private bool canAniRun;					//OnEnable이 Start보다 앞서 실행됨으로써 에러 방지

	private Transform myTransform;
	private AbstractBattleManager battleMgr;

	void Awake(){
		bulletAni = gameObject.GetComponent<SkeletonAnimation>();
	}

	// Use this for initialization
	void Start () {
		deltaTime = 0.0f;
		canAniRun = true;
		// Calls OnEnable again here because the first OnEnable returned early before canAniRun was
		// set.
		OnEnable();
	}
	
	void OnEnable(){

		if(!canAniRun) return;
		if(bulletAni == null) return;
		
		// Uses a "bullet" animation if the skeleton has one; otherwise it falls back to "Sbullet",
		// but only once init has set an attacker.
		if(bulletAni.skeleton.Data.FindAnimation("bullet") != null){
			bulletAni.state.SetAnimation(0, "bullet", true);
		}
		else if(attacker != null){
			AttackModel model = attacker.atkModelManager.currentSkillModel;
			bulletAni.state.SetAnimation(0, "Sbullet", true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isRun){
			deltaTime += Time.deltaTime;
			if(deltaTime >= dotDelayTime){
				dotAction();
				// The timer resets to zero instead of subtracting dotDelayTime, so any overshoot
				// past the interval is dropped.
				deltaTime = 0;
				dotCount++;
				
				if(dotCount >= maxDotCount){
					isRun = false;
					boomAction();
				}
			}
		}
	}
	
	private void dotAction(){
		bool isEnemy = attacker.IsEnemy;
		// An allied attacker (IsEnemy false) hits enemies and an enemy attacker hits "mine" units.
		BetterList <UnitManager> targetList = !isEnemy? battleMgr.getAllEnemyInsideRange(myTransform.localPosition.x, areaRange): battleMgr.getAllMineInsideRange(myTransform.localPosition.x, areaRange);
		
		for(int i=0; i<targetList.size; i++){
			UnitManager target = targetList[i];
			if(target != null){
				target.hittedByBullet(attacker, atkModel, damageDevide, 0.0f, 0.0f, 1.0f, true, isStack);
			}
		}
	}

	public void init (UnitManager attacker, AttackModel atkModel, float areaRange, float duration, float dotDelay, int damageDevide, bool isStack){
		this.attacker = attacker;
		this.atkModel = atkModel;
		this.areaRange = areaRange;
		durationTime = duration;
		dotDelayTime = dotDelay;
		this.damageDevide = damageDevide;
		this.isStack = isStack;
		
		deltaTime = 0.0f;
		dotCount = 0;
		// Truncated count: duration 3.0 and delay 0.5 give 6 ticks; 3.0 and 0.7 give 4.28, so 4
		// ticks.
		maxDotCount = (int)(durationTime / dotDelayTime);
		
		isRun = true;
		
		myTransform = transform;
		battleMgr = attacker.getBattle();
	}

	public void boomAction(){
		TrackEntry trackEntry = bulletAni.state.SetAnimation(0, "Sboom", false);
		// Pool return waits for the End event of the non-looping "Sboom" animation.
		trackEntry.End += HandleEnd;
	}

	protected virtual void HandleEnd(Spine.AnimationState state, int trackIndex) {
		CommonPool.returnToPool(gameObject);
	}
}
