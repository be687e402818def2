/*
 * A one-button popup: init sets the message, remembers a target object and method name, and
 * shrinks the popup to 1% size. Start then tweens it to full size over 0.3 seconds, and ok
 * destroys the popup and calls the stored method on the target.
 */
using UnityEngine;
using System;

public class ConfirmOnlyDialog : MonoBehaviour
{
	
	private GameObject funcObject;
	private UILabel textLabel;
	private string func;
	
	// Use this for initialization
	void Awake ()
	{
	
		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
	}
	void Start()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"islocal",true,"time",0.3f,"easetype",iTween.EaseType.easeOutExpo));
			
	}
	public void init(GameObject gameobject,string Func,string text)
	{
		func = Func;
		funcObject = gameobject;
		textLabel.text = text;
		transform.localScale = new Vector3(0.01f,0.01f,1);
	
	}
	[Beebyte.Obfuscator.SkipRenameAttribute()]
	public void ok()
	{
		if(gameObject != null)
		{
			Destroy(gameObject);
		}
		
		// DontRequireReceiver means the call does nothing, with no error, when funcObject has no
		// method with that name.
		funcObject.SendMessage(func,SendMessageOptions.DontRequireReceiver);
		
		return;
	}
	
	
}
