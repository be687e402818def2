/*
 * Shows a confirmation popup with a title and text that grows from 0.1 to full scale. ok sends the
 * stored method name to the stored object and then destroys the popup, while close destroys it
 * without sending. init must run before Start, so that the tween begins from the small scale.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using JsonFx.Json;

public class ShopConfirmDialog : MonoBehaviour {
	private GameObject funcObject;
	private UILabel textLabel;
	private UILabel titleLabel;
	private string func;
	
	void Awake(){
		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
		titleLabel = transform.FindChild("TitleLabel").GetComponent<UILabel>();
	}

	void Start () {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "islocal", true,  "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
	}
	
	public void init(GameObject gameobject, string Func, string text, string title){
		func = Func;
		titleLabel.text = title;
		funcObject = gameobject;
		textLabel.text = text;
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
	}
	
	[SkipRename]
	void close(){
		Destroy(gameObject);
	}
	
	[SkipRename]
	void ok(){
		// DontRequireReceiver means nothing is raised if funcObject has no method named func. A
		// null funcObject throws.
		funcObject.SendMessage(func, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
