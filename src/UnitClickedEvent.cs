/*
 * Sets up a Spine-animated character that behaves in one of four modes. Awake adds a
 * UIButtonMessage aimed at this object and caches the SkeletonAnimation under animMon/anim. init
 * makes the character react to clicks, while stageInit, bossInit and descInit remove the button
 * and collider and set a looping animation. In boss mode, Update runs a timer that plays a random
 * motion about every five seconds, after a first wait of about one second. skillmotion builds a
 * skill animation name from the unit's charging flag and the attack model's variation flags.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitClickedEvent : MonoBehaviour {
	SkeletonAnimation anim;
	UIButtonMessage buttonmessge;
	
	int variationAniNum;
	AttackModel atkModel;
	
	bool isBoss;
	float bossTimer = 0f;
	
	string myName;
	
	private string unitId;
	
	void Awake()
	{
		gameObject.AddComponent<UIButtonMessage>();
		UIButtonMessage msg = gameObject.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		buttonmessge = GetComponent<UIButtonMessage>();		

		anim = transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
		
		myName = gameObject.name;
	}
	
	public void init()
	{
		anim.state.SetAnimation(0, "stand", true);
		buttonmessge.target = gameObject;
		// UIButtonMessage calls the method by this name, so renaming clicked would break click
		// handling.
		buttonmessge.functionName = "clicked";
	}
	
	public void stageInit()
	{
		// With the button and collider gone, clicks no longer reach clicked.
		Destroy(GetComponent<UIButtonMessage>());
		Destroy(GetComponent<BoxCollider>());
		
		anim.state.SetAnimation(0, "run", true);
	}
	
	public void bossInit(UnitBaseStatModel unit = null)
	{
		if(unit != null)
		{
			unitId = unit.visualUnitId;
			variationAniNum = unit.variationAniNum;
			
			// The attack model key is the visual id with the variation number appended; for
			// example, id "A" with variation 2 gives "A2".
			string orginAni = unit.visualUnitId + variationAniNum;
			AttackModelManager atkModelMG = new AttackModelManager(orginAni, null);
			atkModel = atkModelMG.skillAttackModel1;
		}

		Destroy(GetComponent<UIButtonMessage>());
		Destroy(GetComponent<BoxCollider>());
		
		anim.state.SetAnimation(0, "stand", true);
		
		isBoss = true;
		bossTimer = 1f;
	}

	public void descInit()
	{
		Destroy(GetComponent<UIButtonMessage>());
		Destroy(GetComponent<BoxCollider>());
		anim.state.SetAnimation(0, "stand", true);
	}
	
	void clicked()
	{
		// A click only starts a motion from "stand", so a click during att or winer is ignored.
		// Each motion queues "stand" to loop after it.
		if(anim.AnimationName.Equals("stand"))
		{
			int ranNum = ServerData.randomRange(0,2);	
		
			if(ranNum == 0)
			{
				anim.state.SetAnimation(0, "att", false);		
				anim.state.AddAnimation (0, "stand", true, 0);
			}
			else if( ranNum == 1)
			{
				anim.state.SetAnimation(0, "winer", false);		
				anim.state.AddAnimation (0, "stand", true, 0);
			}
		}
	}
	
	void bossMotion()
	{
		if(anim.AnimationName.Equals("stand"))
		{
			int ranNum = ServerData.randomRange(0,3);
			
			if(ranNum == 0)
			{
				anim.state.SetAnimation(0, "att", false);		
				anim.state.AddAnimation (0, "stand", true, 0);
			}
			else if(ranNum == 1)
			{
				anim.state.SetAnimation(0, "winer", false);		
				anim.state.AddAnimation (0, "stand", true, 0);
			}
			else if(ranNum == 2)
			{
				// This branch only queues "stand" again, so the boss keeps standing for this
				// cycle.
				anim.state.AddAnimation(0, "stand", true, 0);
			}
		}
	}
	
	void Update()
	{
		if(isBoss)
		{
			// The timer counts down by frame time, and on reaching zero or below it triggers a
			// motion and restarts at 5 seconds.
			if(bossTimer > 0f)
			{
				bossTimer -= Time.deltaTime;
			}
			else
			{
				bossMotion();
				bossTimer = 5f;
			}
		}
	}
	
	void skillmotion()
	{
		UnitCommonModel unitModel = new UnitCommonModel();
		unitModel.unitId = unitId;
		
		UnitFactory.setRangeDefaultProperty(unitModel);
		string aniStr = "skill";
		
		// Charging units use "skill2" and the index-2 flags; with variation 3 and both flags set,
		// the name is "skill2_3_M". Other units use the index-0 flag, giving "skill_3". The
		// atkModel value stays null unless bossInit received a unit.
		if(unitModel.isChargingUnit)
		{
			aniStr =  "skill2";
			if(atkModel != null)
			{
				if(atkModel.isVariationAnim[2])
				{
					aniStr += "_" + variationAniNum;
				}
				
				if(atkModel.isVariationMaxAnim[2])
				{
					aniStr += "_M";
				}
			}
		}
		else if(atkModel != null && atkModel.isVariationAnim[0])
		{
			aniStr += "_" + variationAniNum;
		}
		
		anim.state.SetAnimation(0, aniStr, false);
	}
}
