/*
 * Turns a deep-press state into press and release messages sent by name with SendMessage. Update
 * compares each frame's pressure reading with the stored _isDeepPressure and sends a message only
 * when it changes: false to true calls Pressed, true to false calls Released. Nothing happens
 * until SetUse(true). Turning it off while pressed sends a final release so receivers are not left
 * in the pressed state.
 */
using UnityEngine;
using System;

/// <summary>
/// Two corners of a rectangle in viewport units (0 to 1). They may be given in either order.
/// </summary>
[Serializable]
public class HitAreaList 
{
	public Vector2 hitAreas1 = Vector2.zero;
	public Vector2 hitAreas2 = Vector2.one;
}


public class PressureTouchMessage : MonoBehaviour 
{	
	private bool _isDeepPressure;
	private bool _isUse;

	public HitAreaList hitAreaList;

	public GameObject pressTarget;
	public string 	  pressFunctionName;

	public GameObject releaseTarget;
	public string 	  releaseFunctionName;


	void Start () 
	{
	
	}

	void Update () 
	{
		if (!_isUse)
		{
			return;
		}

		bool is3DTouch = false;

        // Edge detection: a message goes out only on a change, not on every frame the state holds.
        if (_isDeepPressure != is3DTouch)
        {
            if (is3DTouch)
            {
                Pressed();
            }
            else
            {
                Released();
            }
        }

		_isDeepPressure = is3DTouch;
	}
		
	/// <summary>
	/// A missing target falls back to this object. The sender is passed as the message argument,
	/// and DontRequireReceiver keeps an absent method from raising an error.
	/// </summary>
	void Pressed()
	{
		if (!_isUse) return;
		if(string.IsNullOrEmpty(pressFunctionName)) return;
		if(pressTarget == null)
		{
			pressTarget = gameObject;
		}

		CCLog.Log("PresureTouchMessage on Pressed!!!!!");
		pressTarget.SendMessage(pressFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Unlike Pressed, this has no _isUse check, so SetUse can send it while disabling.
	/// </summary>
	void Released()
	{
		if(string.IsNullOrEmpty(releaseFunctionName)) return;

		if(releaseTarget == null)
		{
			releaseTarget = gameObject;
		}

		releaseTarget.SendMessage(releaseFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	bool CheckHit (Vector2 pos)
	{
		Vector2 touchViewPos = new Vector2(pos.x / Screen.width, pos.y / Screen.height);

		float  mostlyX = Mathf.Min (hitAreaList.hitAreas1.x, hitAreaList.hitAreas2.x);
		float  mostlyY = Mathf.Min (hitAreaList.hitAreas1.y, hitAreaList.hitAreas2.y);
		float mostbigX = Mathf.Max (hitAreaList.hitAreas1.x, hitAreaList.hitAreas2.x);
		float mostbigY = Mathf.Max (hitAreaList.hitAreas1.y, hitAreaList.hitAreas2.y);

		if(mostlyX <= touchViewPos.x && touchViewPos.x <= mostbigX && mostlyY <= touchViewPos.y && touchViewPos.y <= mostbigY)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Disabling while deep-pressed sends Released and clears the flag first. Re-enabling later
	/// then starts from a released state.
	/// </summary>
	public void SetUse(bool isUse)
	{
        if (_isUse && !isUse && _isDeepPressure)
		{
			Released();
			_isDeepPressure = false;
		}
		_isUse = isUse;
	}

	public bool GetDeepPressure()
	{
		return _isDeepPressure;
	}

	public bool GetUse()
	{
		return _isUse;
	}
}
