/*
 * Drives a 3D battle background camera. Awake picks a start position, rotation, scroll speed and
 * zoom factor from the stage's map number or the active battle mode, then caches the camera's
 * back, right and up directions. While the base class's scroll state is active, Update slides the
 * camera along the cached right direction and shifts either the battle container or the listed
 * units. setZoom and the skill focus methods move the camera and its parent along the cached
 * directions.
 */
using UnityEngine;
using EVNEREN;

public class BackGround3DManager : BackGroundManager
{
	private Transform myTran;
	private GameObject parentObj;
	private float bgZoomModifier;

	private float defaultCameraMoveSpeed = 10.0f;
	private float rotationX = 12.0f;
	public float currentBackGroundRotation
	{
		get {  return rotationX; }
	}
	public float BgZoomModifier
	{
		get {  return bgZoomModifier; }
	}
	
	private float previousVal = 1.0f;
	private Vector3 back = Vector3.zero;
	private Vector3 right = Vector3.zero;
	private Vector3 up = Vector3.zero;


	/// <summary>
	/// This Awake replaces the base one for this component. It therefore sets the base fields its
	/// Update needs (battleScrollTran, layer2Speed, scrollUnitTranList) itself, and the base layer
	/// transforms are never looked up.
	/// </summary>
	void Awake ()
	{
		battleScrollTran = GameObject.Find( "battlescrollcontainer" ).transform;
		bool isTutorialStage = battleScrollTran.parent.GetComponent<AbstractBattleManager>() is TutorialBattleManager;
		layer2Speed = 1;

		myTran = transform;

		scrollUnitTranList = new BetterList<UnitManager>();
		int stageNum = ServerData.currentStageNum;
		// The hundreds digits of the stage number give the map. For stage 10305, 10305 % 10000 =
		// 305, and 305 / 100 = 3 with integer division.
		int mapId = stageNum % 10000 / 100;
		if(ServerData.SPECIALDUNGEONCHECK == true)
		{
			mapId = ServerData.specialdungeonMap/100;
		}

		#region 카메라 위치 설정
		//default
		float FOV_VALUE = 15;
		// Every branch keeps the field of view at 15; the tutorial's 60/4 is integer division,
		// which also gives 15.
		Vector3 cameraBasePos = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 cameraBaseRot = new Vector3( 0.0f, 0.0f, 0.0f );

		// Branches are tested in order, so the tutorial wins over any mode flag. With several mode
		// flags set, the first matching branch is used: PvP or god jail, then raid, tower,
		// infinity and guild war. Story stages take the map switch only when none of those flags
		// is set.
		if( isTutorialStage )
		{
			FOV_VALUE = 60/4;
			cameraBasePos = new Vector3( 600, 300, -600 );
			cameraBaseRot = new Vector3( 12, 0, 0 );

			defaultCameraMoveSpeed = 134f;

			bgZoomModifier = 0.08f;
		}
		else if(ServerData.PVPCHECK == false
		        && ServerData.RAIDCHECK == false
		        && ServerData.TOWERCHECK == false
		        && ServerData.INFINITYCHECK == false
		        && ServerData.GUILDWARCHECK == false
				&& ServerData.GODJAILCHECK == false
		        )
		{
			switch( mapId )
			{
			case 1:
			case 9:
			case 13:
			{
				// Multiplied out, this is (38, 23, -70); the default case uses the same values.
				cameraBasePos = new Vector3( 9.5f*4, 5.75f*4, -70 );
				cameraBaseRot = new Vector3( 12, 0, 0 );

				defaultCameraMoveSpeed = 10f;

				bgZoomModifier = 0.3f;

				break;
			}
			case 2:
			case 10:
			case 14:
			{
				cameraBasePos = new Vector3( 9.5f, 0.2f, 0 );
				cameraBaseRot = new Vector3( 12, 0, 0 );

				defaultCameraMoveSpeed = 2.85f;

				bgZoomModifier = 0.07f;
				break;
			}
			case 3:
			case 11:
			case 15:
			{
				cameraBasePos = new Vector3( 14.5f, 0, 0 );
				cameraBaseRot = new Vector3( 12, 0, 0 );

				defaultCameraMoveSpeed = 2.6f;

				bgZoomModifier = 0.07f;
				break;
			}
			case 4:
			case 16:
			{
				cameraBasePos = new Vector3( 12, 0, 0 );
				cameraBaseRot = new Vector3( 12, 0, 0 );

				defaultCameraMoveSpeed = 2.7f;

				bgZoomModifier = 0.13f;
				break;
			}

			case 5:
			case 17:
			case 21:
			{
				cameraBasePos = new Vector3( 18.0f, 0, 0 );
				cameraBaseRot = new Vector3( 10, 0, 0 );

				defaultCameraMoveSpeed = 2.7f;

				bgZoomModifier = 0.08f;
				break;
			}
			case 7:
			case 18:
			case 19: 
			case 20:
			{
				cameraBasePos = new Vector3( 12, 0, 0 );
				cameraBaseRot = new Vector3( 10, 0, 0 );

				defaultCameraMoveSpeed = 2.7f;

				bgZoomModifier = 0.1f;
				break;
			}
			case 6 :
			case 12:
			{
				cameraBasePos = new Vector3( 6.5f, 0, 0 );
				cameraBaseRot = new Vector3( 10, 0, 0 );

				defaultCameraMoveSpeed = 4f;

				bgZoomModifier = 0.2f;
				break;
			}
			case 8:
			{
				cameraBasePos = new Vector3( 45, 0, 0 );
				cameraBaseRot = new Vector3( 12, 0, 0 );

				defaultCameraMoveSpeed = 2.7f;

				bgZoomModifier = 0.07f;
				break;
			}
			default:
			{
				cameraBasePos = new Vector3( 9.5f*4, 5.75f*4, -70 );
				cameraBaseRot = new Vector3( 12, 0, 0 );

				defaultCameraMoveSpeed = 10f;

				bgZoomModifier = 0.3f;
				break;
			}
			}
		}
		else if(ServerData.PVPCHECK == true || ServerData.GODJAILCHECK == true)
		{
			cameraBasePos = new Vector3( 45, 0, 0 );
			cameraBaseRot = new Vector3( 12, 0, 0 );
			defaultCameraMoveSpeed = 2.7f;

			bgZoomModifier = 0.07f;
		}
		else if(ServerData.RAIDCHECK == true)
		{
			cameraBasePos = new Vector3( 7, 0, 0 );
			cameraBaseRot = new Vector3( 12, 0, 0 );

			defaultCameraMoveSpeed = 2.7f;

			bgZoomModifier = 0.07f;
		}
		else if(ServerData.TOWERCHECK == true)
		{
			cameraBasePos = new Vector3( 6.5f, 0, 0 );
			cameraBaseRot = new Vector3( 10, 0, 0 );
			defaultCameraMoveSpeed = 4f;

			bgZoomModifier = 0.2f;
		}
		else if(ServerData.INFINITYCHECK == true)
		{
			cameraBasePos = new Vector3( 11, 0, 0 );
			cameraBaseRot = new Vector3( 10, 0, 0 );
			defaultCameraMoveSpeed = 4f;

			bgZoomModifier = 0.15f;
		}
		else if(ServerData.GUILDWARCHECK == true)
		{
			// The guild war flag is cleared as it is read, so later reads of it see false.
			ServerData.GUILDWARCHECK = false;
			
			
			// Area numbers below 4, from 4 to 5, and 6 or more pick three layouts that share an x
			// of 60.
			if(ServerData.areaNum < 4)
			{
				cameraBasePos = new Vector3( 60, 23, -70 );
				cameraBaseRot = new Vector3( 12, 0, 0 );
				
				defaultCameraMoveSpeed = 10f;
				
				bgZoomModifier = 0.3f;
			}
			else if(ServerData.areaNum < 6)
			{
				cameraBasePos = new Vector3( 60, 0.2f, 0 );
				cameraBaseRot = new Vector3( 12, 0, 0 );
				
				defaultCameraMoveSpeed = 2.85f;
				
				bgZoomModifier = 0.07f;
			}
			else
			{
				cameraBasePos = new Vector3( 60, 0, 0 );
				cameraBaseRot = new Vector3( 12, 0, 0 );
				
				defaultCameraMoveSpeed = 2.6f;
				
				bgZoomModifier = 0.07f;
			}
			
			
		}

		rotationX = cameraBaseRot.x;
		myTran.localPosition = cameraBasePos;
		myTran.localRotation = Quaternion.Euler(cameraBaseRot);

		// Directions are taken once from the starting rotation, and zoom, focus and scrolling all
		// move along these cached vectors.
		back = myTran.TransformDirection(Vector3.back);
		right = myTran.TransformDirection(Vector3.right);
		up = myTran.TransformDirection(Vector3.up);
		#endregion

		parentObj = myTran.parent.gameObject;

		GetComponent<Camera> ().fieldOfView = FOV_VALUE;
	}

	public float getDefaultCameraMoveSpeed()
	{
		return defaultCameraMoveSpeed;
	}

	/// <summary>
	/// Moves the camera by the change since the last call, not by the absolute value. Going from
	/// the initial 1 to 0.5 gives a diff of -0.5 × 20 = -10, a move of 10 units opposite to back;
	/// calling with 0.5 again moves nothing.
	/// </summary>
	public void setZoom(float val)
	{
		float diff = val - previousVal;
		diff = diff * 20;

		previousVal = val;
		Vector3 pos = myTran.localPosition + back * diff;
		myTran.localPosition = pos;
	}

	/// <summary>
	/// Tweens the parent, not the camera, so focus offsets add to the camera's own zoom and scroll
	/// position. The target is 3 units opposite to back, shifted against right by 0.04 per unit of
	/// diffX and along up by 0.04 per unit of diffY, so diffX 100 moves 4 units against right.
	/// Timescale is ignored, so the tween runs even when game time is slowed or stopped.
	/// </summary>
	public void setSkillFocusIn (float diffX, float diffY)
	{
		Vector3 pos = back * -3f;
		pos = pos - (diffX * 0.04f ) * right;
		pos = pos + ( diffY * 0.04f ) * up;

		iTween.MoveTo( parentObj , iTween.Hash(
																	"position" , pos,
																	"time" , 0.5f,
																	"ignoretimescale", true,
																	"islocal", true,
																	"easetype" , iTween.EaseType.easeOutCirc ) );

	}

	/// <summary>
	/// Brings the parent back to its local origin over one second, undoing the offset from
	/// setSkillFocusIn.
	/// </summary>
	public void setSkillFocusOut()
	{
		iTween.MoveTo( parentObj , iTween.Hash(
																	"position" , Vector3.zero,
																	"time" , 1.0f,
																	"ignoretimescale", true,
																	"islocal", true,
																	"easetype" , iTween.EaseType.easeInSine ) );

	}

	// Update is called once per frame
	void Update () 
	{
		if( isMove )
		{
			currentSpeed = SPEED;
			if( isMoveUnit )
			{
				// With units moving, the scroll runs at HALF_SPEED for scrollTime seconds, then
				// stops and fires the base stop callback.
				if( scrollTime > 0 )
				{
					scrollTime -= Time.deltaTime;
					currentSpeed = HALF_SPEED;
				}
				else
				{
					stopScrollFoward();
					return;
				}
			}
			float cameraMoveSpeed = defaultCameraMoveSpeed;
			if( isScrollStopSlowly )
			{
				if( scrollTime > 0 )
				{
					scrollTime -= Time.deltaTime;
					// The camera's speed falls linearly with the remaining time. With
					// defaultCameraMoveSpeed 2.7, it moves at 2.7 when scrollTime is 0.5 and at
					// 1.35 when it is 0.25; a starting time above 0.5 begins faster than the
					// default.
					cameraMoveSpeed = defaultCameraMoveSpeed * scrollTime * 2;
				}
				else
				{
					stopScrollFoward();
					return;
				}
			}

			Vector3 pos = Vector3.zero;
			Vector3 cameraPos = myTran.localPosition;
			float speed = Time.deltaTime*cameraMoveSpeed;
			// The camera moves at cameraMoveSpeed per second along the cached right direction,
			// independent of SPEED.
			cameraPos = cameraPos + right * speed;
			myTran.localPosition = cameraPos;

			if( isMoveUnit )
			{
				pos = battleScrollTran.localPosition;
				pos.x -= Time.deltaTime * (currentSpeed * layer2Speed);
				battleScrollTran.localPosition = pos;
			}
			else
			{
				// Without unit scrolling, each listed unit shifts left at a tenth of the battle
				// container's rate, which is 200 per second at SPEED 2000. Units whose transform
				// is null are skipped.
				if( scrollUnitTranList.size > 0 )
				{
                    UnitManager unitMgr = null;
                    Transform unitTran = null;
					for( int i = 0; i < scrollUnitTranList.size; i++ )
					{
                        unitMgr = scrollUnitTranList[ i ];
                        unitTran = unitMgr.MyTransform;
						if( unitTran != null )
						{
							pos = unitTran.localPosition;

							pos.x -= Time.deltaTime * (currentSpeed * layer2Speed / 10);
							unitTran.localPosition = pos;
						}
					}
				}
			}
		}
	}
}
