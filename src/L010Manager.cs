/*
 * Drives an aiming unit whose skill rains five bullets per volley on random points around the
 * aimed x and deals three area hits. tickProcessOnFrame advances the aim steps. Step 1 swaps to
 * the looping skill animation and, for a manual shot, shows the aim marker. Step 2 waits a short
 * delay, then shoots or cancels depending on the distance to the lead enemy. Once the skill plays,
 * checkSkillActionOnFrame walks hitCount through four timed stages, and showRandomBulletAni
 * refreshes targetList, which getHitEnemyList returns.
 */
using UnityEngine;
using System;
using Spine;

public class L010Manager : UnitAimManager
{
	/// <summary>
	/// Stage of the skill's hit sequence, from 0 to 4; reset in startSkillAni.
	/// </summary>
	private int hitCount;
	private bool isRunPassive;
	
	private bool isEffect;
	
	private bool isStart;
	
	private GameObject skillBulletObj;

	private BetterList<UnitManager> targetList;

	public L010Manager ()
	{
	}
	
	protected override void skillActionEndNotify ()
	{
		// Destroys the skill bullet only if it still exists and is active in the hierarchy.
		if (skillBulletObj != null && skillBulletObj.activeInHierarchy) {
			GameObject.Destroy (skillBulletObj);
		}
	}
	
	protected override void startSkillAni ()
	{
		base.startSkillAni ();
		this.hitCount = 0;
		this.isRunPassive = true;
	}
	
	protected override void tickProcessOnFrame ()
	{
		if (aimStep == 1) {
			// Step 1 proceeds once the next loop animation has started or the current skill
			// animation reaches 0.4 seconds.
			if (isNextLoopAniStarted || (skillAniEntry != null && skillAniEntry.Time >= 0.4f)) {
				CCLog.Log ("==tick called 2");
				isNextLoopAniStarted = true;				
				
				if (this.skillAniEntry != null) {
					// The End handler is detached before the entry is replaced, so it does not
					// fire for the old animation.
					this.skillAniEntry.End -= new Spine.AnimationState.StartEndDelegate (this.nextLoopAimAni);
					skillAniEntry = null;
				}
				
				skillAniEntry = setMainAnimation (0, getAniName ("skill1", null, null), true, bufModel.slowRate);
				
				if (!isEnemy) {
					
					float newScale = OriginalScale.x;
						
					mainAni.transform.localScale = new Vector3 (newScale, newScale, newScale);
					parentBattle.registerSkillUsing (this, false);
					
					releaseSkillPause ();
						
					isSkillPauseRegister = false;	
					isSkillPaused = false;
				}
			
				// A manual shot creates the aim marker and button effect; an auto shot skips them.
				if (!isShotAutoSkill) {
					CCLog.Log ("==tick called 4");
					aimStep = 0;
					aimObj = NGUITools.AddChild (myTransform.parent.gameObject, ResourceFactory.Load (UnitFactory.getAimPrefabPath (_commonModel.unitId)) as GameObject);
					
					AimEffectManager aimEffect = aimObj.GetComponent<AimEffectManager> ();
					aimEffect.init (this, aniContainerObj.transform.localScale.x, _commonModel);
					
					aimButtonManager.setButtonEffect (true);	
				} else {
					aimStep = 2;
					autoPenaltyTime = 0f;
				}	
				
				// Both cases move to step 2 and restart the penalty timer.
				aimStep = 2;
				autoPenaltyTime = 0f;
				return;
			}
			
		}
		
		if (aimStep == 2)
		{
			autoPenaltyTime += Time.deltaTime;	
			// Auto shots wait 0.1 seconds, manual ones 1.5 seconds.
			float targetTime = isShotAutoSkill ? 0.1f : 1.5f;	
			if (autoPenaltyTime >= targetTime){
				aimStep = 0;
				UnitManager enemyUnit = getLeadEnemy();					
				if (enemyUnit != null) {
					float targetX = enemyUnit.MyTransform.localPosition.x;
					// Distance is measured forward for each side. A player unit at x 100 with the
					// lead enemy at 900 gives 800 and shoots; with the enemy at 1300 it gives
					// 1200, so the aim is cancelled with a 1 second cool delay. A target behind
					// gives a negative distance and also shoots.
					float distance = isEnemy ? myTransform.localPosition.x - targetX : targetX - myTransform.localPosition.x;
					if (distance <= 1000f) {						
						shotSkill (1, true);
					} else {
						cancelSkillAim ();
						skillController.setCoolDelay (1f);
					}
				} else {
					cancelSkillAim ();
					skillController.setCoolDelay (1f);
				}
			}
		}
	}
	
	protected override void preLoadEffect ()
	{
		base.preLoadEffect ();
		
		// Loads the bullet prefab ahead of the first volley.
		ResourceFactory.Load (UnitFactory.getSkillBulletPrefabPath (commonModel.unitId, 1.0f));
	}
	
	protected override void checkSkillActionOnFrame ()
	{
		if(!this.isEnemy)
		{
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill(this, false);
				this.resumeAfterSkillStart();
				this.releaseSkillPause();
			}
			
			// Stages fire at shot time (sound and first volley, no hit), at +0.15 and +0.35
			// (volley and hit), and at +0.5 (last hit, skill ends). The else-if chain handles at
			// most one stage per frame, and hitCount 4 stops the sequence.
			if (this.isResumeSkill)
			{
				if(hitCount == 0 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
				{
					playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.BOOMSOUND);
					showRandomBulletAni();
					hitCount++;
				}
				else if(hitCount == 1 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.15f)
				{
					showRandomBulletAni();
					enemySkillHittedMotion(false, 3, false);
					hitCount++;
				}
				else if(hitCount == 2 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.35f)
				{
					showRandomBulletAni();
					enemySkillHittedMotion(false, 3, false);
					hitCount++;
				}
				else if(hitCount == 3 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.5f)
				{
					enemySkillHittedMotion(false, 3, false);
					this.isSkillStart = false;
					this.isResumeSkill = false;
					hitCount++;
				}
			}
		}
		else
		{
			if(this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				this.canForceCancel = false;
			}
			
			if(hitCount == 0 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
			{
				showRandomBulletAni();
				playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.BOOMSOUND);
				hitCount++;
			}
			else if(hitCount == 1 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.15f)
			{
				showRandomBulletAni();
				enemySkillHittedMotion(false, 3, false);
				hitCount++;
			}
			else if(hitCount == 2 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.35f)
			{
				showRandomBulletAni();
				enemySkillHittedMotion(false, 3, false);
				hitCount++;
			}
			else if(hitCount == 3 && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.5f)
			{
				enemySkillHittedMotion(false, 3, false);
				this.isSkillStart = false;
				hitCount++;
			}
		}
	}
	
	protected override BetterList<UnitManager> getHitEnemyList ()
	{
		return this.targetList;		
	}
	
	private void showRandomBulletAni()
	{
		if(!this.isEnemy)
		{
			// Targets are refreshed on every volley, so each hit uses the units inside the area at
			// that moment.
			this.targetList = getBattle().getAllEnemyInsideRange(this.aimPos.x, atkModelManager.skillAttackModel1.areaRange);
		}
		else
		{
			this.targetList = getBattle().getAllMineInsideRange(this.aimPos.x, atkModelManager.skillAttackModel1.areaRange);
		}
		
		string skillBulletPath = UnitFactory.getSkillBulletPrefabPath(this.commonModel.unitId, 1.0f);
		
		for(int i=0; i<5; i++)
		{
			float areaRange = atkModelManager.currentSkillModel.areaRange;
			// Each bullet lands at a random x within areaRange of the aimed point.
			float startX = aimPos.x - areaRange;
			float endX = aimPos.x + areaRange;
			float randX = UnityEngine.Random.Range(startX, endX);
			float originalStartX = myTransform.localPosition.x;
			
			// The launch offset is mirrored for the enemy side, and the height offset is scaled by
			// the animation container's scale.
			float pushUpForX = isEnemy ? -commonModel.skillRangeStartX : commonModel.skillRangeStartX;
			float StartY = myTransform.localPosition.y + commonModel.skillRangeStartY * aniContainerObj.transform.localScale.x;
			
			float dis = randX - originalStartX;
			// Distances under 500, including negative ones, are raised to 500.
			if(dis < 500)
			{
				dis = 500;
			}
			// Duration grows with distance: a distance of 1000 gives ceil(1400*2) = 2800, then a
			// random int from 1400 up to but not including 2800. At the 500 floor the range is 700
			// to 1399.
			int realDuration = Mathf.CeilToInt((1400)*(dis/500));
			realDuration = UnityEngine.Random.Range(realDuration/2, realDuration);
			
			GameObject skillObj = CommonPool.AddChild(this.myTransform.parent.gameObject, skillBulletPath);	
			
			skillObj.transform.localPosition = new Vector3(originalStartX + pushUpForX, StartY, -5f);
			skillObj.GetComponent<BulletDiagonalManager>().init(this, aniContainerObj.transform.localScale.x, commonModel, new Vector3(randX, -100f, -5f), true, true, false, realDuration);			
		}
	}
}
