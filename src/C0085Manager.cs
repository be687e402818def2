/*
 * Times a four-shot normal attack and an area skill aimed at an x position. Each normal shot
 * spawns a pooled bullet at its own start point, aimed at every enemy within 4000 and dealing a
 * quarter of the damage. On the skill frame, the unit picks its targets once and keeps them in
 * targetList. getHitEnemyList then returns that same list when the hits resolve. The end handler
 * restores the unit's scale, layer and state.
 */
using UnityEngine;
using Spine;

public class C0085Manager : UnitAimManager
{
	/// <summary>
	/// Animation times in seconds for the four normal shots. Its length also sets the shot count
	/// and the damage divisor.
	/// </summary>
	private float[] noramlAtkDelay = new float[]{ 0.2f, 0.26f, 0.36f, 0.5f };
	/// <summary>
	/// Start offset for each shot, chosen by the same counter as the delays, so it needs at least
	/// as many entries.
	/// </summary>
	private Vector3[] normalAtkStartPos = new Vector3[]{ new Vector3 (160f, 160f, 0f), new Vector3 (138f, 248f, 0f), new Vector3 (20f, 258f, 0f), new Vector3 (-40f, 168f, 0f) };
	//노멀 공격 카운팅
	private int normalAtkAniNum;

	//스킬 리스트
	BetterList<UnitManager> targetList;

	protected override void checkNormalAttackActionOnFrame ()
	{
		// One shot fires per frame that passes the next delay, so a slow frame at 0.4 s fires the
		// first three shots on three consecutive frames.
		if (!isNormalAttackHitted && normalAttackAniEntry.Time >= noramlAtkDelay [normalAtkAniNum]) {

			// shotBullet reads normalAtkAniNum before it is incremented, so shots use start points
			// 0 to 3.
			shotBullet (false, noramlAtkDelay.Length);

			normalAtkAniNum++;

			//다 쐈으면 끝
			if (normalAtkAniNum == noramlAtkDelay.Length) {
				normalAtkAniNum = 0;
				isNormalAttackHitted = true;
			}
		}
	}

	protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
	{
		// Shoots nothing while the unit is dead or using its skill.
		if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING && currentState != UNIT_STATE.SKILL_CHARGING) {

			_passiveManager.passiveOnNormalAttack (null);

			string path = getRangeObjPath ();

			// A null or too-short path is only logged; the method still spawns from it.
			if (path == null || path.Length < 10) {
				CCLog.LogError ("range obj path not found : " + _commonModel.unitId + " / grade: " + _commonModel.grade);
			}

			GameObject rangeObj = CommonPool.AddChild (myTransform.parent.gameObject, path);

			//타겟 리스트
			BetterList<UnitManager> targetList = null;

			//범위이내에 있는 모든 타겟
			targetList = getAllEnemyInsideRange (this, 4000f);

			BulletManager bullet = rangeObj.GetComponent<BulletManager> ();

			if (bullet != null) {
				bullet.SetStartPos (normalAtkStartPos [normalAtkAniNum]);
				bullet.init(this, aniObj.transform.localScale.x, getCommonModel(), targetList, isDeco, damageDevide, false);

			} else {
				CCLog.LogError ("range obj component not found : " + _commonModel.unitId + " / grade: " + _commonModel.grade);
			}

			if (!isPowerNormalAttackActionStarted) {
				//소리 돌려치기로 변경 
				playUnitSound (_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
			}
			else {
				playUnitSound (_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTSOUND);
			}
		}
	}

	protected override void attackEnemy ()
	{
		// Resets the counter only when a new attack starts before the last shot of the previous
		// one.
		base.attackEnemy ();

		if (!isNormalAttackHitted) {

			normalAtkAniNum = 0;
		}
	}

	//파워스킬 누적턴을 사용하는동안 보여질 스킬 이펙트
	protected override void SetStackAction (string path)
	{
		Debug.Log ("SetStackAction : " + name + " / " + path);


		base.SetStackAction (path);

		// The base call gets the original path; the reassignment affects only the overlay prefab
		// below.
		path = "prefabs/battle/RangeObject/" + baseStatModel.prefabs + "ST";


		GameObject obj = CommonPool.AddChild (getAniObj (), path);


		SkeletonAnimation anim = obj.GetComponentInChildren<SkeletonAnimation> ();

		// Plays Sbullet once on track 0 and queues Sbullet1 looping on track 1.
		TrackEntry entry = anim.state.SetAnimation(0, "Sbullet", false);
		entry = anim.state.AddAnimation(1, "Sbullet1", true, 0f);
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {

				CCLog.Log ("### / checkSkillActionOnFrame / unitid[" + UnitId + "] / isResumeSkill");

				isResumeSkill = true;

				//스킬 공격을 하기 전에 레이어 우선순위 올려준다
				parentBattle.changeLayerForSkill (this, false);
				resumeAfterSkillStart ();
			}

			//준비모션이 일정 시간을 넘어서면 이펙트 발동
			if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {

				CCLog.Log ("### / checkSkillActionOnFrame / unitid[" + UnitId + "] / isSkillBulletStart");

				//범위형 공격도 영역이펙트는 별도로 존재한다
				GameObject skillBulletObj = CommonPool.AddChild (myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath (_commonModel.unitId, 1f));

				float aimPosX = aimPos.x;

				// Captures the enemies within areaRange of aimPos.x, which getHitEnemyList hands
				// to later hit resolution.
				targetList = getBattle().getAllEnemyInsideRange (aimPosX, _atkModelManager.skillAttackModel1.areaRange);

				skillBulletObj.transform.localPosition = new Vector3(aimPosX , -150f, -30f);

				SkeletonAnimation anim = skillBulletObj.GetComponent<SkeletonAnimation> ();
				anim.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);

				// The skill bullet is placed at y -150 and scaled to 0.7, and its animation entry
				// is kept in skillBulletAniEntry.
				skillBulletAniEntry = anim.state.SetAnimation (0, getAniName ("Sbullet", _atkModelManager.skillAttackModel1, anim.skeleton.Data), false);
				isSkillBulletStart = true;

				releaseSkillPause ();
			}
		} else {

			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}


			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {


				GameObject skillBulletObj = CommonPool.AddChild (myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath (_commonModel.unitId, 1f));

				targetList = getAllEnemyInsideRange (this, 4000f);

				float aimPosX = 0f;
				float minXPos = 10000f;
				float maxXPos = 0f;

				for (int i = 0 ; i < targetList.size ; i++) {

					UnitManager unit = targetList[i];

					if (unit.MyTransform.localPosition.x > maxXPos) {
						maxXPos = unit.MyTransform.localPosition.x;
					}
					if (unit.MyTransform.localPosition.x < minXPos) {
						minXPos = unit.MyTransform.localPosition.x;
					}
				}
				//타겟들의 x 좌표 중간지점

				aimPosX = maxXPos - (maxXPos - minXPos) /2f;



				skillBulletObj.transform.localPosition = new Vector3(aimPosX , -150f, -30f);

				SkeletonAnimation anim = skillBulletObj.GetComponent<SkeletonAnimation> ();
				anim.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);

				skillBulletAniEntry = anim.state.SetAnimation (0, getAniName ("Sbullet", _atkModelManager.skillAttackModel1, anim.skeleton.Data), false);
				isSkillBulletStart = true;
			}
		}
	}

	protected override BetterList<UnitManager> getHitEnemyList ()
	{
		// Returns the list captured on the skill frame, not a new search.
		return targetList;
	}


	protected override void skillActionEndHandler (AnimationState state, int trackIndex)
	{
		if (skillAniEntry != null) {
			skillAniEntry.End -= skillActionEndHandler;
			skillAniEntry = null;
		}

		// Tweens the main animation back to its original scale over 0.5 s, using the x scale for
		// all three axes.
		if (mainAni.transform.localScale.x != OriginalScale.x) {
			iTween.ScaleTo (mainAni.gameObject, iTween.Hash ("x", OriginalScale.x, "y", OriginalScale.x, "z", OriginalScale.x, "islocal", true, "time", 0.5f));
		}

		if (!isEnemy) {
			parentBattle.changeLayerForSkill (this, false);
			parentBattle.registerSkillUsing (this, false);
		}

		// A dead unit keeps its DEAD state.
		if (currentState != UNIT_STATE.DEAD) {
			currentState = UNIT_STATE.FINISH_ATTACK_ACTION;
		}

		destroyEnemySkillWarning ();

		skillActionEndNotify ();
	}
}
