/*
 * Drives a timed skill by spawning child projectiles. While isMakingChild is set, Update spawns a
 * BulletC0038ChildManager every 0.5 seconds at a random row. Each child gets the list of enemies
 * within 4000 of the attacker, but only when that list is non-empty. After 4.5 seconds finishSkill
 * stops spawning and pools this object 3 seconds later.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class BulletC0038Manager : MonoBehaviour 
{	
	private UnitManager attacker;
	private Transform myTran;
	private AttackModel attackerModel;
	
	private string childPrefab;
	private float maxChildDelay = 0.5f;
	private float childDelay = 0.2f;
	private float fullDelay = 4.5f;
	
	private bool isMakingChild = true;
	public void init(UnitManager attacker)
	{
		childPrefab = "prefabs/battle/skillbullet/C0038skillChildPrefab";
		this.attacker = attacker;
		
		attackerModel = attacker.atkModelManager.currentSkillModel;
	}
	
	
	// Use this for initialization
	void Awake () {
		myTran = transform;
	}
	
	void OnEnable(){
		// Zero here makes the first child spawn on the first Update after enabling, rather than
		// after the 0.2 field initializer.
		childDelay = 0.0f;
		fullDelay = 4.5f;
		isMakingChild = true;

		transform.localPosition = new Vector3(0, -88, 0);
	}
	
	public void finishSkill()
	{
		StartCoroutine(delayDestroy());
		// Clearing this stops Update, so finishSkill runs once per activation.
		isMakingChild = false;
	}

	public bool isAlive()
	{
		// Turns false as soon as spawning stops, although the object stays active for 3 more
		// seconds.
		return isMakingChild;
	}

	IEnumerator delayDestroy() {
		yield return (new WaitForSeconds(3.0f));
		
		CommonPool.returnToPool(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isMakingChild)
		{
			childDelay -= Time.deltaTime;
			if(childDelay <= 0)
			{
				childDelay = maxChildDelay;
				
				BetterList <UnitManager> enemyList = attacker.getAllEnemyInsideRange(4000.0f);
				
				if(enemyList.size > 0)
				{
					BulletC0038ChildManager childManager = null;
					GameObject child = CommonPool.AddChild(myTran.parent.gameObject, childPrefab);
					childManager = child.GetComponent<BulletC0038ChildManager>();
					
					// Integer Range excludes the maximum, so rows run from -160 to 109.
					float distY = UnityEngine.Random.Range(-160, 110);
					
					childManager.init(this, attacker, attackerModel, enemyList, distY);
				}
			}
			
			
			// fullDelay is reset in OnEnable, so a reused instance runs for the full time again.
			fullDelay -= Time.deltaTime;
			if(fullDelay <= 0)
			{
				finishSkill();
			}

		}
	}
}
