using UnityEngine;
using EVNEREN;

/// <summary>
/// Moves the town camera along the background. The camera's x runs between the town's startx and
/// endx (ServerData.startX/endX); markerSpeed turns camera units into the units of the interface
/// layer where the player, the NPCs and the move marker stand.
/// </summary>
public class TownBG3DManager : MonoBehaviour
{
	private const float SPEED = 300f;
	private const float MARKER_SPEED = 1f;
	private const float CHAR_SPEED = 1f;
	private const float LIMIT_START_X = -560f;
	private const float LIMIT_END_X = 560f;

	private float scrollSpeed;
	private Transform cameraTrans;

	void Awake()
	{
		cameraTrans = transform;
	}

	/// <summary>
	/// Puts the camera at the town's height and at its last x inside the town's bounds.
	/// </summary>
	public void setPosition()
	{
		scrollSpeed = 0f;
		setCameraPos(ServerData.x);
	}

	public float getSpeed()
	{
		return SPEED;
	}

	public float getMarkerSpeed()
	{
		return MARKER_SPEED;
	}

	public float getCharSpeed()
	{
		return CHAR_SPEED;
	}

	public float getLimit_StartX()
	{
		return LIMIT_START_X;
	}

	public float getLimit_EndX()
	{
		return LIMIT_END_X;
	}

	public void setCameraPos(float x)
	{
		Vector3 pos = cameraTrans.localPosition;
		pos.x = Mathf.Clamp(x, ServerData.startX, ServerData.endX);
		cameraTrans.localPosition = pos;
	}

	public void startScrollFoward(float speed)
	{
		scrollSpeed = speed;
	}

	public void startScrollBack(float speed)
	{
		scrollSpeed = -speed;
	}

	/// <summary>
	/// Stops the scroll in either direction.
	/// </summary>
	public void stopScrollFoward()
	{
		scrollSpeed = 0f;
	}

	void Update()
	{
		if(scrollSpeed == 0f) {
			return;
		}
		float x = cameraTrans.localPosition.x + scrollSpeed * Time.deltaTime;
		if(x >= ServerData.endX || x <= ServerData.startX) {
			scrollSpeed = 0f;
		}
		setCameraPos(x);
	}
}
