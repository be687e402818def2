/*
 * Delayed-burst projectile: init starts the looping "Sbullet" animation and stores a countdown,
 * Update lowers it each frame, and at zero bulletBoom hits its targets, spawns an explosion effect
 * under the parent and pools this object. In suicide mode the target itself is killed and every
 * enemy within 300 of it is hit, with the effect's particles enlarged fivefold.
 */
using UnityEngine;
using Spine;

public class BulletC0037Manager : MonoBehaviour {

	private UnitManager attacker;
	private SkeletonAnimation bulletAni;

	private AttackModel attackerAttackModel;
	private UnitManager target;
	private float boomDelay;

	private bool isBoom;
	private bool isSucide;

	public void init(UnitManager attacker, UnitCommonModel attackerCommonModel, UnitManager target, float boomDelay, bool isSucide)
	{
		isBoom = false;
		this.attacker = attacker;
		this.target = target;
		attackerAttackModel = attacker.atkModelManager.currentSkillModel;
		this.boomDelay = boomDelay;
		this.isSucide = isSucide;

		bulletAni = gameObject.GetComponent<SkeletonAnimation>();
		bulletAni.state.SetAnimation(0, "Sbullet", true);

		this.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
	}

	public void bulletBoom(){

		BetterList <UnitManager> enemyList;
		if(isSucide)
		{
		enemyList = target.getAllEnemyInsideRange(300.0f);

		// The target is force-killed only when alive and not an illusion; the hit loop below runs
		// on the gathered list either way.
		if(target.CurrentState != UnitManager.UNIT_STATE.DEAD && !target.commonModel.isIllusion) target.forcedDie();

		} else {
			enemyList = new BetterList<UnitManager>();
			enemyList.Add(target);
		}

		for(int i=0; i<enemyList.size; i++) {
			
			enemyList[i].hittedByBullet(attacker, attackerAttackModel, 1, 0.0f, 0.0f, 1.0f, false);
		}

		// Prevents Update from calling bulletBoom again on later frames.
		isBoom = true;

		string prefab = "prefabs/battle/skillbullet/C0037skillboomPrefab";
		
		GameObject particle = CommonPool.AddChild(transform.parent.gameObject, prefab);
		particle.transform.localPosition = new Vector3(0, 0, -0.1f);


		if(isSucide)
		{
		ParticleSystem[] particles = particle.GetComponentsInChildren<ParticleSystem>();
		// Multiplies each child particle system's start size, e.g. 0.4 becomes 2.0.
		for(int i = 0 ; i < particles.Length ; ++i)
		particles[i].startSize *= 5;
		}


		CommonPool.returnToPool(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!isBoom){
			boomDelay -= Time.deltaTime;


			if(boomDelay <= 0){
				bulletBoom();
			}
		}
	}
}
