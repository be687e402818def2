/*
 * One horizontal projectile that crosses the field along a fixed row. init places it 800 units off
 * one side, mirrored for enemy attackers, with a destination 1600 units across. Update moves it at
 * 800 units per second. Each unit in the list it has passed is removed, and only units within 30
 * of its row that are alive and not illusions are hit. It returns to the pool once it reaches
 * destX.
 */
using UnityEngine;
using Spine;

public class BulletC0038ChildManager : MonoBehaviour {
	
	private UnitManager attacker;
	private Transform myTran;

	private AttackModel attackerModel;
	private float targetY;
	private float destX;
	
	private float speed;
	
	private BetterList <UnitManager> enemyList;

	private bool isFinished;

	private bool canAniRun;
	
	public void init(BulletC0038Manager parent, UnitManager attacker, AttackModel model, BetterList<UnitManager> enemyList, float targetY)
	{
		isFinished = false;

		this.attacker = attacker;
		attackerModel = model;
		// RemoveAt in Update later shrinks this list object itself.
		this.enemyList = enemyList;
		this.targetY = targetY;
		
		float stPos = 0.0f;
		if(attacker.IsEnemy)
		{
			stPos = 800;
			
			destX = (stPos) - 1600.0f;
			
			// A negative x scale mirrors the sprite for leftward travel.
			myTran.localScale = new Vector3(-0.7f, 0.7f, 0.7f);
		} else {
			stPos = -800;
			
			destX = (stPos) + 1600.0f;
			
			myTran.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}
		
		speed = 800.0f;
		
		// Depth follows the row: targetY -160 gives z -16.
		myTran.localPosition = new Vector3(stPos, targetY, (targetY)/10);
	}
	
	// Use this for initialization
	void Awake () {
		// init uses myTran, so Awake must have run before init is called.
		myTran = transform;
	}
	
	void Start () {
		canAniRun = true;
		OnEnable();
	}
	
	
	void OnEnable(){

		if(!canAniRun) return;
		SkeletonAnimation ani = GetComponent<SkeletonAnimation>();
		ani.state.SetAnimation(0, "Sbullet", true);
	}
	
	private void bulletArrive(UnitManager enemy) {
		if(enemy != null && enemy.CurrentState != UnitManager.UNIT_STATE.DEAD && !enemy.commonModel.isIllusion) {
			enemy.hittedByBullet(attacker, attackerModel, 1, 0.0f, 0.0f, 1.0f, true);
		}
	}
	
	private void returnToPool()
	{
		isFinished = true;
		
		myTran.localPosition = new Vector3(0, -3000, 0);
		CommonPool.returnToPool(gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!isFinished)
		{
			float delta = Time.deltaTime;
			Vector3 pos = myTran.localPosition;

			bool check = false;
			
			if(!attacker.IsEnemy)
			{ 
				//사용자
				pos.x += (speed*delta);
				myTran.localPosition = pos;

				for(int i=0;i<enemyList.size;++i)
				{
					if(pos.x >= enemyList[i].getLocalPosition().x)
					{
						float distY = enemyList[i].MyTransform.localPosition.y;
						if(Mathf.Abs(distY - targetY) <= 30.0f){
							bulletArrive(enemyList[i]);
						}
						// Removing and then decrementing i makes the unit shifted into slot i get
						// checked in the same pass, so each listed unit is tested and hit at most
						// once.
						enemyList.RemoveAt(i);
						--i;
					}
				}
				
				// With speed 800, the 1600-unit trip from -800 ends after about 2 seconds.
				if(pos.x >= destX)
					returnToPool();
				
				
				
			} else {
				//적
				pos.x -= (speed*delta);
				myTran.localPosition = pos;

				for(int i=0;i<enemyList.size;++i)
				{
					if(pos.x <= enemyList[i].getLocalPosition().x)
					{
						float distY = enemyList[i].MyTransform.localPosition.y;

						if(Mathf.Abs(distY - targetY) <= 30.0f){
							bulletArrive(enemyList[i]);
						}
						enemyList.RemoveAt(i);
						--i;
					}
				}

				if(pos.x <= destX)
					returnToPool();

			}
			
			
		}
	}
}
