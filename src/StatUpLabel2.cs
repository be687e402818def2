/*
 * Shows a text label that punches in, rises to local y 60 over one second and then destroys
 * itself, fading to 0.2 alpha from 0.85 s onward. init must come after Awake has found the label.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// StatUpLabel2
/// </summary>
[Beebyte.Obfuscator.Skip]
public class StatUpLabel2 : MonoBehaviour 
{
	private UILabel statUpLabel;

	public void init(string txt)
	{
		statUpLabel.text = txt;
		StartCoroutine (delayView ());

	}
	IEnumerator delayView()
	{
		yield return new WaitForSeconds(0.05f);
		iTween.PunchScale (statUpLabel.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.7f);
		iTween.MoveTo (gameObject, iTween.Hash ("y", 60, "islocal",true,"time",1f,"easetype",iTween.EaseType.linear,"oncompletetarget", gameObject ,"oncomplete", "moveComplete"));
		yield return new WaitForSeconds(0.8f);
		TweenAlpha.Begin(gameObject, 0.2f, 0.2f);
	}
	void moveComplete()
	{
		Destroy(gameObject);
	}

	void Awake()
	{
		statUpLabel = transform.FindChild("Label").GetComponent<UILabel>();
	}
}
