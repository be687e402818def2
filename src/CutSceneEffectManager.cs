/*
 * Drives one spawned cutscene effect. init records its effect key, finds its SkeletonAnimation and
 * schedules its own removal from the manager's effectList after the model's effecttime. move
 * tweens the effect in a straight line. moveParabola sets up a projectile flight that Update steps
 * each frame under gravity until it lands at the target height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Spine;

[Beebyte.Obfuscator.Skip()]
public class CutSceneEffectManager : MonoBehaviour {

	CutSceneManager manager;
	
	SkeletonAnimation anim;
	
	private string effectUniquekey;
	/// <summary>
	/// Horizontal and vertical speed in units per second, and downward acceleration, used for the
	/// parabola. vy keeps changing during flight.
	/// </summary>
	private float vx = 500f;
	private float vy = 800f;
	private float g  = 1800f;
	private float DURATION = 1.0f;
	
	private Transform myTransform;
	private float defaultY;
	private float arrowStartDelta;
	private bool isMoveStart;
	private	bool isBoom;
	private bool isEnemy;
	private float arrY;
	CutSceneModel model;
	
	void Awake()
	{
		myTransform = transform;
	}
	
	public string getUniquekey()
	{
		return effectUniquekey;
	}
	
	public void init(CutSceneManager manager,CutSceneModel model)
	{
		this.manager = manager;
		
		if(model != null)
		{
		
		effectUniquekey = model.effectKey;
		
		anim = gameObject.GetComponent<SkeletonAnimation>();
		
		
		if(anim == null)
		{
			anim = gameObject.GetComponentInChildren<SkeletonAnimation>();
		}
		
		StartCoroutine(effectDestroy(model));
		}
	}
	
	
	public void move(CutSceneModel model)
	{
		iTween.Stop(gameObject);
		StartCoroutine(moveExe(model));
	}
	
	public void moveParabola(CutSceneModel model)
	{
		this.model = model;
		// An object named "1" always flies to (298, 28), and those values are written into the
		// model.
		if(gameObject.name.Equals("1"))
		{
			model.moveX = 298f;
			model.moveY = 28f;
		}
		float xLength = model.moveX - myTransform.localPosition.x;
		float yLength = model.moveY - myTransform.localPosition.y;
		
		if(yLength < 0){
			yLength = yLength*-1;
		}
		
		arrY = model.moveY;
		// Flight time grows with height difference: a difference of 250 gives 0.98 × 1.2 = 1.176
		// s, and vx covers the horizontal distance in that time.
		DURATION = 0.98f * (1+yLength*0.0008f);
		
		vx = xLength / DURATION;
		
		// From y = y0 + vy·t − ½g·t², this is the vertical speed that reaches moveY at t =
		// DURATION. vy is only raised to it, so a larger vy arcs higher, lands later and can pass
		// moveX.
		float needVy = (model.moveY - myTransform.localPosition.y) / DURATION + 0.5f * g * DURATION;
		if(needVy > vy)
		{
			vy = needVy;
		}
		
		if(xLength > 0)
		{
			isEnemy = false;
			myTransform.localRotation = Quaternion.Euler(new Vector3(0f,0f,0f));
		}else
		{
			isEnemy = true;
			myTransform.localScale = new Vector3(myTransform.localScale.x * -1, myTransform.localScale.y,myTransform.localScale.z);
			myTransform.localRotation = Quaternion.Euler(new Vector3(0f,180f,0f));
		}
		
		rotateBullet();
		isMoveStart = true;
	}
	
	private void moveBullet()
	{
		// model.timescale scales the flight speed. Gravity changes vy before the position step.
		float deltaTime = Time.deltaTime * model.timescale;
		arrowStartDelta += deltaTime;
		
		Vector3 pos = myTransform.localPosition;
		float tempVx = vx * deltaTime;
		
		vy = vy - g* deltaTime;
		float vY = vy * deltaTime;
		
		pos.x += tempVx;
		pos.y += vY;
		
		myTransform.localPosition = pos;
		
		// The 0.3 s guard stops a shot that starts at or below the target height from landing at
		// once; it lands only while falling. After landing, Update no longer moves it.
		if(!isBoom && arrowStartDelta > 0.3f && pos.y <= arrY && vy < 0)
		{
			isBoom = true;
			isMoveStart = false;
		}else
		{
			rotateBullet();
		}
	}
	
	private void rotateBullet()
	{
		
		// Points the effect along its velocity, so vx 500 and vy 500 give 45 degrees. Leftward
		// motion gives an angle near 180, which is why x scale is kept positive.
		float rot_z = Mathf.Atan2(vy,vx) * Mathf.Rad2Deg;
		
		myTransform.localRotation = Quaternion.AngleAxis(rot_z,Vector3.forward);
		
		float tempScaleX = myTransform.localScale.x;
		
		if(tempScaleX < 0)
		{
			tempScaleX *= -1f;
		}
		
		myTransform.localScale = new Vector3(tempScaleX,myTransform.localScale.y,myTransform.localScale.z);
		
		
	}
	
	
	void Update()
	{
		if(isMoveStart &&!isBoom)
		{
			moveBullet();
		}
	}
	
	
	/// <summary>
	/// Starts the linear tween one frame after move stops earlier tweens. z follows moveY / 10, so
	/// a target at y 200 gets z 20.
	/// </summary>
	private IEnumerator moveExe(CutSceneModel model)
	{
		yield return null;
		
		iTween.MoveTo(gameObject, 
			iTween.Hash("x", model.moveX, "y", model.moveY, "z", model.moveY / 10f, "islocal", true, "time", model.moveTime,"easetype",iTween.EaseType.linear));
	}
	
	public void playAnim(CutSceneModel model)
	{
		if(anim!= null)
		{
			anim.state.SetAnimation(0,model.animname,model.animroof);
			anim.timeScale = model.timescale;
		}
	}
	
	/// <summary>
	/// Without a manager the effect is not destroyed here. init schedules this only for a non-null
	/// model.
	/// </summary>
	private IEnumerator effectDestroy(CutSceneModel model)
	{
		yield return new WaitForSeconds(model.effecttime);
		
		if(manager != null)
		{
			manager.effectList.Remove(gameObject);	
			Destroy(gameObject);
		}
		
	}
	
	/// <summary>
	/// Performs the same removal as the timed path, but at once. It does nothing when init had no
	/// manager.
	/// </summary>
	public void immediatelyDestroy()
	{
		if(manager != null)
		{
			manager.effectList.Remove(gameObject);	
			Destroy(gameObject);
		}
	}
}
