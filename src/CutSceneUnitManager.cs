/*
 * Drives one cut-scene unit's Spine skeleton. Awake must run before init, because it finds the
 * SkeletonAnimation under animMon/anim that every other method uses. init then binds the unit to
 * its step model and manager. The public methods are the actions a step can trigger: animation,
 * movement, emoticons, debuffs, pause and removal. Movement runs through iTween on this game
 * object, and facing is the sign of the skeleton's x scale. Every removal path ends in delete,
 * which tells the manager to drop this unit before the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class CutSceneUnitManager : MonoBehaviour
{
	private CutSceneManager manager;
	private CutSceneModel model;
	private SkeletonAnimation anim;
	
	private UnitBaseStatModel stat;

	private Transform myTrans;

	private bool isEnemy;

	private GameObject debuffEffect;

	private string unituniquekey;

	private float beforeTimeScale;

	private static Dictionary<string, int> air;

	public string getUniquekey ()
	{
		return unituniquekey;
	}

	public void init (CutSceneModel model ,CutSceneManager manager) {
		this.manager = manager;
		this.model = model;
		unituniquekey = model.unituniquekey;
		// stat supplies unitHeight, which emoticonFunc and setDebuff use to place their effects.
		stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [model.unitid];
		isEnemy = model.isEnemy;
		anim.state.SetAnimation(0, "stand", true);
	}

	public void playAnim (CutSceneModel model) {
		// Checks the requested name against the skeleton's animations with an ordinal compare. An
		// unknown name only shows a toast, and the current animation and time scale stay as they
		// were.
		Spine.Animation[] element = anim.state.Data.SkeletonData.Animations.Items;
		bool isAnimamtionExist = false;
		for (int r = 0; r < element.Length; r++) {
			if (model.animname.CompareTo(element[r].Name) == 0)
			{
				isAnimamtionExist = true;
				break;
			}
		}
		if (isAnimamtionExist)
		{
		anim.state.SetAnimation(0, model.animname, model.animroof);
		// A one-shot animation queues a looping stand after it. The exception is "down", which is
		// left as it is and does not return to stand.
		if (model.animroof == false && model.animname.CompareTo("down") != 0) {
			anim.state.AddAnimation(0, "stand", true, 0f);
		}
		setTimeScale(model.timescale);
		}
		else
		{
			ServerData.showToast(model.animname + " not exist" , false);
		}
	}

	public void move (CutSceneModel model) {
		// Stops any running tween first, so a new move does not compete with an earlier one on the
		// same object.
		iTween.Stop(gameObject);
		StartCoroutine(moveExe(model));
	}

	private IEnumerator moveExe (CutSceneModel model) {
		yield return null;
		anim.state.SetAnimation(0, "run", true);

		// First forces the x scale positive (facing right). It then flips the scale if the target
		// is to the left. For example, standing at x 100 with moveX -50 gives a negative scale.
		Vector3 scale = anim.transform.localScale;
		if (scale.x < 0) {
			scale.x = scale.x * -1;
		}
		if (model.moveX < myTrans.localPosition.x) {
			scale.x = scale.x * -1;
		}
		anim.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
		
		// z follows y, so a moveY of 200 ends at z 20. When the tween finishes, iTween calls
		// moveComplete.
		iTween.MoveTo(gameObject, iTween.Hash ("x", model.moveX, "y", model.moveY, "z", model.moveY / 10f, "islocal", true, "time", model.moveTime, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "moveComplete"));
	}
	
	public void walk (CutSceneModel model) {
		iTween.Stop(gameObject);
		StartCoroutine(walkExe(model));
	}
	
	private IEnumerator walkExe (CutSceneModel model) {
		yield return null;
		anim.state.SetAnimation(0, "walk", true);
		
		Vector3 scale = anim.transform.localScale;
		if (scale.x < 0) {
			scale.x = scale.x * -1;
		}
		if (model.moveX < myTrans.localPosition.x) {
			scale.x = scale.x * -1;
		}
		anim.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
		
		iTween.MoveTo(gameObject, iTween.Hash ("x", model.moveX, "y", model.moveY, "z", model.moveY / 10f, "islocal", true, "time", model.moveTime, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "moveComplete"));
	}
	
	/// <summary>
	/// After a move, facing is reset by side rather than by direction: enemies get a negative x
	/// scale and others a positive one.
	/// </summary>
	private void moveComplete ()
	{
		anim.state.SetAnimation(0, "stand", true);
		Vector3 scale = anim.transform.localScale;
		if (isEnemy) {
			if (scale.x > 0) {
				scale.x = scale.x * -1;
			}
		} else {
			if (scale.x < 0) {
				scale.x = scale.x * -1;
			}
		}
		anim.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
	}

	public void moveFixedAnim (CutSceneModel model) {
		iTween.Stop(gameObject);
		StartCoroutine(moveFixedAnimExe(model));
	}

	public void effectDelete () {
		StartCoroutine(delayDelete());
	}

	public void deleteImmediatly () {
		delete();
	}

	public void deleteFadeout () {
		StartCoroutine(deleteFadeoutExe());
	}

	public void pause () {
		iTween.Pause(gameObject);
		// pause and resume must alternate. A second pause before resume would save 0 and leave the
		// unit frozen after resume.
		beforeTimeScale = anim.timeScale;
		anim.timeScale = 0f;
	}

	public void resume () {
		iTween.Resume(gameObject);
		anim.timeScale = beforeTimeScale;
	}

	private IEnumerator delayDelete () {
		yield return new WaitForSeconds(0.8f);
		delete();
	}

	private IEnumerator deleteFadeoutExe () {
		// Tweens the skeleton alpha from 1 to 0 through fadeOut over 0.8 s, then deletes the unit
		// after the same 0.8 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0f, "time", 0.8f, "onupdatetarget", gameObject, "onupdate", "fadeOut"));
		yield return new WaitForSeconds(0.8f);
		delete();
	}

	private void fadeOut (float temp) {
		anim.skeleton.a = temp;
	}

	private void addEffect () {
		GameObject effect = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Cutscene/effect") as GameObject);
	}

	public void emoticonFunc (CutSceneModel model) {
		GameObject emoticon = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Emoticon/Emoticon") as GameObject);
		EmoticonManager manager = emoticon.GetComponent<EmoticonManager>();
		manager.setAnim(model.emoticon);
		// Units whose id contains IN_NPC, hero or littlehero get the bubble at a fixed height of
		// 134. All other units get it at half their unitHeight.
		if (model.unitid.Contains("IN_NPC") || model.unitid.Contains("hero") || model.unitid.Contains("littlehero")) {
			emoticon.transform.localPosition = new Vector3(-40, 134f, 0f);
		} else {
			emoticon.transform.localPosition = new Vector3(-40, stat.unitHeight / 2f, 0f);
		}
	}

	/// <summary>
	/// The manager is told first, so it stops tracking this unit before the object is gone.
	/// </summary>
	private void delete () {
		manager.deleteUnit(this);
		Destroy(gameObject);
	}

	private void setTimeScale (float timeScale)
	{
		anim.timeScale = timeScale;
	}

	/// <summary>
	/// Unlike move and walk, this keeps the current facing and sets no completion callback. It
	/// switches to the model's animation, without looping, only when that animation is not already
	/// playing.
	/// </summary>
	private IEnumerator moveFixedAnimExe (CutSceneModel model) {
		yield return null;
		if (anim != null) {
			if (anim.AnimationName != null) {
				if (anim.AnimationName.CompareTo(model.animname) != 0) {
					anim.state.SetAnimation(0, model.animname, false);
				}
			}
		}
		Vector3 scale = anim.transform.localScale;
		anim.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
		iTween.MoveTo(gameObject, iTween.Hash ("x", model.moveX, "y", model.moveY, "z", model.moveY / 10f, "islocal", true, "time", model.moveTime, "easetype", iTween.EaseType.linear));
	}

	public void setDebuff (CutSceneModel model) {
		// Each known debuff stops the animation by setting time scale 0, attaches an effect
		// object, and schedules defuffDelay. Freeze also tints the skeleton blue (0.5, 0.5, 1). An
		// unknown name is only logged.
		switch (model.debuff) {
			case "freeze" :
				anim.timeScale = 0;
				anim.skeleton.r = 0.5f;
				anim.skeleton.g = 0.5f;
				anim.skeleton.b = 1f;
				debuffEffect = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battle/effect3D/freezeeffectPrefab") as GameObject);
				debuffEffect.transform.localPosition = new Vector3(0f, 0f, -1f);
				StartCoroutine(defuffDelay(model.debufftime));
				break;
			case "paralize" :
				anim.timeScale = 0;
				CCEffectManager paralize = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battle/spineeffect/doteffect") as GameObject).GetComponent<CCEffectManager>();
				CCEffectManager.DEBUFTYPE paralizeType = CCEffectManager.DEBUFTYPE.PARALIZE;
				paralize.init(paralizeType, stat.unitHeight, myTrans.localPosition.x, false);
				debuffEffect = paralize.gameObject;
				StartCoroutine(defuffDelay(model.debufftime));
				break;
			case "stun" :
				anim.timeScale = 0f;
				CCEffectManager paralize2 = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battle/spineeffect/doteffect") as GameObject).GetComponent<CCEffectManager>();
				CCEffectManager.DEBUFTYPE paralizeType2 = CCEffectManager.DEBUFTYPE.STUN;
				paralize2.init(paralizeType2, stat.unitHeight, myTrans.localPosition.x, false);
				debuffEffect = paralize2.gameObject;
				StartCoroutine(defuffDelay(model.debufftime));
				break;
			default :
				CCLog.Log("debuff does not exist");
				break;
		}
	}

	/// <summary>
	/// Sets time scale back to 1, not to whatever it was before the debuff, and clears the tint.
	/// The stand animation is set and the effect destroyed only when an effect object exists.
	/// </summary>
	private IEnumerator defuffDelay (float time) {
		yield return new WaitForSeconds(time);
		anim.timeScale = 1;
		anim.skeleton.r = 1;
		anim.skeleton.g = 1;
		anim.skeleton.b = 1;
		if (debuffEffect != null) {
			anim.state.SetAnimation(0, "stand", true);
			Destroy(debuffEffect);
		}
	}

	private void Awake () {
		myTrans = transform;
		// Requires the child path animMon/anim with a SkeletonAnimation on it.
		anim = myTrans.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
	}
}
