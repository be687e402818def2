/*
 * One popup alert. init slides it in from off-screen to the top slot. moveDown drops it one gap
 * each time a newer alert arrives on the same side. Update fades it out after 2.5 seconds and
 * returns it to the pool. Timing uses Time.realtimeSinceStartup and the tweens ignore the time
 * scale, so alerts keep moving and fading while the game is paused.
 */
using UnityEngine;

public class BufAlertTextItemManager : MonoBehaviour 
{
	private bool isLeft = true;
	public UnitManager caster;
	
	private BufAlertTextController controller;
	private Transform myTran;
	private UILabel label;
	private UILabel titleLabel;
	private UISprite bg;
	
	/// <summary>
	/// Accumulated real seconds since init, not Unity's frame delta.
	/// </summary>
	private float deltaTime;
	
	private float defaultX=440;
	private float bigX=280;
	private float defaultY=200;
	private float gapY = 70;
	/// <summary>
	/// Number of newer alerts that arrived on this side since init; it selects the vertical slot.
	/// </summary>
	private int downCount;
	
	private Vector3 targetPos = Vector3.zero;
	private float lastRealTime = 0;
	
	void Awake()
	{
		myTran = transform;
		label = myTran.FindChild("label").GetComponent<UILabel>();
		titleLabel = myTran.FindChild("title").GetComponent<UILabel>();
		bg = GetComponentInChildren<UISprite>();
	}
	
	public void init(bool isLeft,string title, string desc, BufAlertTextController controller, UnitManager caster)
	{
		this.controller = controller;
		this.isLeft = isLeft;
		this.caster = caster;
		
		titleLabel.text = title;
		label.text = desc;
		downCount=0;
		deltaTime = 0;
		label.alpha = 1f;
		titleLabel.alpha = 1f;
		bg.alpha = 0.6f;
		
		// Resetting the clock here stops the first Update from counting the time the object spent
		// in the pool.
		lastRealTime = Time.realtimeSinceStartup;
		
		if(isLeft)
		{
			myTran.localPosition = new Vector3(-900,defaultY,0);
		}
		else
		{
			myTran.localPosition = new Vector3(900,defaultY,0);
		}
		
		myTran.localScale = new Vector3(1.5f, 1.5f, 1.0f);
		
		if(isLeft)
		{
			targetPos = new Vector3(-bigX,defaultY,0); 
		}
		else
		{
			targetPos = new Vector3(bigX,defaultY,0);
		}
		
		iTween.MoveTo(gameObject,iTween.Hash("x",targetPos.x,"time",0.5f, "islocal", true,"easetype",iTween.EaseType.easeOutElastic,"ignoretimescale",true));
	}
	public void showSkillCancelEffect()
	{
		controller.removeAlert(isLeft, this);
		CommonPool.returnToPool(this.gameObject);
	}
	
	public void moveDown()
	{
		iTween.Stop(gameObject);
		// Stops the slide-in and snaps to the previous target, so an interrupted entrance does not
		// stay half-way. Example: on the second call, the item moves to x = ±440, y = 200 - 70*2 =
		// 60, at scale 0.8.
		myTran.localPosition = targetPos;
		
		downCount++;
		
		if(isLeft)
		{
			targetPos = new Vector3(-defaultX,defaultY-(gapY*downCount),0);
		}
		else
		{
			targetPos = new Vector3(defaultX,defaultY-(gapY*downCount),0);
		}
		
		iTween.MoveTo(gameObject,iTween.Hash("x",targetPos.x,"y",targetPos.y,"time",0.1f, "islocal", true,"ignoretimescale",true));
		myTran.localScale = new Vector3(0.8f, 0.8f, 1.0f);
	}
	
	
	void Update()
	{
		float deltaRealTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		deltaTime+=deltaRealTime;
		
		if(deltaTime>2.5f)
		{
			// Fades at one alpha unit per real second. The labels start at 1, so they vanish about
			// 3.5 seconds after init. The background starts at 0.6 and reaches zero earlier.
			label.alpha -= (deltaRealTime / 1.0f);
			titleLabel.alpha -= (deltaRealTime / 1.0f);
			bg.alpha -= (deltaRealTime / 1.0f);
		}

		// Removal depends only on the label's alpha.
		if(label.alpha<=0)
		{
			controller.removeAlert(isLeft, this);
			CommonPool.returnToPool(this.gameObject);
		}
	}
}
