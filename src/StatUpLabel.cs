/*
 * A floating stat-gain label. init places it at one of twelve random offsets around targetPos and
 * scales it in, then completeNext flies it onto targetPos while it fades and shrinks. When the
 * fade ends, animPunchScale shows the effect and plays a sound. deleteObj then fires the
 * registered callback and destroys the object 0.3 s later.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using EVNEREN;

/// <summary>
/// StatUpLabel
/// </summary>
[Beebyte.Obfuscator.Skip]
public class StatUpLabel : MonoBehaviour
{
	private UILabel statLabel;
	private GameObject callbackTarget;
	private string callbackFunc;
	private GameObject effectObj;
	private Vector2 targetPos = Vector2.zero;

	/// <summary>
	/// 팝업 창이 뜰 때 사방으로 튀는 Stat의 주사위 좌표이다.
	/// </summary>
	private Vector2[] randVec = new Vector2[12];

	void Awake()
	{
		statLabel = transform.FindChild("Label").GetComponent<UILabel>();
		effectObj = transform.FindChild ("Levelupeffect").gameObject;
		
		effectObj.SetActive (false);
		
		// Twelve offsets that circle the target, each roughly 100 to 130 units from it.
		randVec[0] = new Vector2(-85, 95);
		randVec[1] = new Vector2(-105, 50);
		randVec[2] = new Vector2(-110, -5);
		randVec[3] = new Vector2(-100, -55);
		randVec[4] = new Vector2(-50, -100);
		randVec[5] = new Vector2(20, -100);
		randVec[6] = new Vector2(83, -70);
		randVec[7] = new Vector2(105, -30);
		randVec[8] = new Vector2(110, 35);
		randVec[9] = new Vector2(90, 85);
		randVec[10] = new Vector2(40, 105);
		randVec[11] = new Vector2(-50, 100);
	}

	public void init(string statName, float value, bool perCheck, Vector2 targetPos = new Vector2())
	{
		this.targetPos = targetPos;
		
		int random = 0;
		
		// The int overload excludes the maximum, so random is 0 to 11, a valid index into randVec.
		random = Random.Range(0,12);
		
		if(random >= 12)
			random = 11;
		
		transform.localPosition = new Vector3(randVec[random].x + targetPos.x, randVec[random].y + targetPos.y, -50);
		
		StringBuilder sb = new StringBuilder();
		sb.Append(statName);
		sb.Append(" +");
		// The text is the name, " +", the value and an optional percent sign, so ATK, 5 and true
		// give "ATK +5%".
		sb.Append(value);
		
		if(perCheck)
			sb.Append("%");
		
		statLabel.text = sb.ToString();

		iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack,
		                                              "oncompletetarget", this.gameObject, "oncomplete", "completeNext"));
	}
	
	/// <summary>
	/// Must be called before the fade ends, because deleteObj reads the target and the function
	/// name then. The target gets a SendMessage that does not require a receiver.
	/// </summary>
	public void registerCompleteCallback(GameObject target, string func)
	{
		callbackTarget = target;
		callbackFunc = func;
	}
	
	void completeNext()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("x", targetPos.x, "y", targetPos.y, "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic));
		// The fade starts at 0.4 s and ends at 0.8 s, together with the move. When it completes,
		// it triggers animPunchScale.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0f, "delay", 0.4f, "time", 0.4f, "islocal", true, "onupdate", "fadeout", "oncomplete","animPunchScale"));
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "islocal", true, "delay", 0.3f, "time", 0.4f, "easetype", iTween.EaseType.linear));
	}
	
	void fadeout(float value)
	{
		statLabel.alpha = value;
	}

	void animPunchScale()
	{
		effectObj.SetActive (true);
		
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/status_up") as AudioClip, 1.0f);
		
		StartCoroutine(this.deleteObj());
	}
	
	IEnumerator deleteObj()
	{
		if(callbackTarget != null && callbackFunc != null)
		{
			callbackTarget.SendMessage (callbackFunc, SendMessageOptions.DontRequireReceiver);
		}
		
		yield return new WaitForSeconds(0.3f);
		Destroy(this.gameObject);
	}
}
