/*
 * Scrolls a layered 2D background: three child layers move left at different rates for parallax,
 * and the battle container moves with the nearest layer when units scroll too. The start and stop
 * methods set the shared scroll state that Update and subclasses read. stopScrollFoward fires a
 * registered one-shot SendMessage callback.
 */
using UnityEngine;

public class BackGroundManager : MonoBehaviour 
{
	public static float SPEED = 2000;
	/// <summary>
	/// Computed once when the class is initialized, giving 250 at SPEED 2000; changing SPEED later
	/// does not update it.
	/// </summary>
	public static float HALF_SPEED = SPEED/8;


	private Transform layer2Tran;
	private Transform layer3Tran;
	private Transform layer4Tran;

	private Transform bossImgTran;


	protected Transform battleScrollTran;
	protected float layer2Speed;
	private float layer3Speed;
	private float layer4Speed;
	

	protected bool isMove;
	protected float currentSpeed;
	public bool isMoveUnit;
	protected bool isScrollStopSlowly;
	protected float scrollTime;

	protected GameObject callbackTarget;
	protected string callbackFunc;

	protected BetterList<UnitManager> scrollUnitTranList;

	// Use this for initialization
	void Awake () 
	{
		// Update moves all three children, so Grade2, Grade3 and Grade4 must exist under this
		// object.
		layer2Tran = transform.FindChild( "Grade2" );
		layer3Tran = transform.FindChild( "Grade3" );
		layer4Tran = transform.FindChild( "Grade4" );

		battleScrollTran = GameObject.Find( "battlescrollcontainer" ).transform;

		layer2Speed = 1;
		// At full speed the layers move 2000, 1600 and 1000 units per second.
		layer3Speed = 0.8f;
		layer4Speed = 0.5f;

		scrollUnitTranList = new BetterList<UnitManager>();
	}

	public void setScrollUnitList( BetterList<UnitManager> list )
	{
		scrollUnitTranList = list;
	}

	public void startScrollFoward()
	{
		isMove = true;
	}
	public void startScrollWithUnits( float time )
	{
		isMove = true;
		isMoveUnit = true;
		// A time of zero becomes one second, so the scroll does not end on its first frame.
		if( time == 0 )
		{
			time = 1;
		}
		scrollTime = time;
	}
	public void stopScrollSlowly( float time )
	{
		isMove = true;
		isScrollStopSlowly = true;
		if( time == 0 )
		{
			time = 1;
		}
		scrollTime = time;
	}

	/// <summary>
	/// The callback fields are cleared after the message is sent, so a callback runs at most once
	/// and a registration made inside its handler is dropped. DontRequireReceiver keeps a missing
	/// method from raising an error.
	/// </summary>
	public void stopScrollFoward()
	{
		isMove = false;
		isScrollStopSlowly = false;
		isMoveUnit = false;
		scrollTime = 0;

		if( callbackTarget != null && callbackFunc != null )
		{
			callbackTarget.SendMessage( callbackFunc, SendMessageOptions.DontRequireReceiver );
		}
		callbackTarget = null;
		callbackFunc = null;
	}
	public void registerStopScrollCallback( GameObject target, string funcName )
	{
		callbackTarget = target;
		callbackFunc = funcName;
	}

	public bool isScrolling()
	{
		return isMove;
	}


	
	// Update is called once per frame
	void Update () 
	{
		if( isMove )
		{
			currentSpeed = SPEED;
			if( isMoveUnit || isScrollStopSlowly )
			{
				if( scrollTime > 0 )
				{
					// With units moving or a slow stop requested, the scroll lasts scrollTime seconds
					// at an eighth of full speed and stops on its own.
					scrollTime -= Time.deltaTime;
					currentSpeed = HALF_SPEED;
				}
				else
				{
					stopScrollFoward();
					return;
				}
			}

			Vector3 pos = Vector3.zero;
			
			pos = layer2Tran.localPosition;
			pos.x -= Time.deltaTime * (currentSpeed * layer2Speed);
			layer2Tran.localPosition = pos;
			
			pos = layer3Tran.localPosition;
			pos.x -= Time.deltaTime * (currentSpeed * layer3Speed);
			layer3Tran.localPosition = pos;
			
			pos = layer4Tran.localPosition;
			pos.x -= Time.deltaTime * (currentSpeed * layer4Speed);
			layer4Tran.localPosition = pos;

			if( isMoveUnit )
			{
				pos = battleScrollTran.localPosition;
				pos.x -= Time.deltaTime * (currentSpeed * layer2Speed);
				battleScrollTran.localPosition = pos;
			}
		}
	}
}
