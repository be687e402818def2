using UnityEngine;

/// <summary>
/// The yes/no dialog that ServerData.ConfirmDialog opens: ok sends func to the caller's object,
/// close (the cancel button and the back key) sends cancelFunc when one is given. setButtonText
/// replaces the ok and cancel captions and, when not empty, the title.
/// </summary>
public class ConfirmDialog : MonoBehaviour
{
	private GameObject funcObject;
	private string func;
	private string cancelFunc;

	private UILabel textLabel;
	private UILabel titleLabel;
	private UILabel okLabel;
	private UILabel cancelLabel;

	void Awake()
	{
		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
		titleLabel = transform.FindChild("TitleLabel").GetComponent<UILabel>();
		okLabel = transform.FindChild("OkButton").FindChild("Label").GetComponent<UILabel>();
		cancelLabel = transform.FindChild("CancelButton").FindChild("Label").GetComponent<UILabel>();
	}

	void Start()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "ignoretimescale", true));
	}

	public void init(GameObject funcObject, string func, string text, string cancelFunc, int type)
	{
		this.funcObject = funcObject;
		this.func = func;
		this.cancelFunc = cancelFunc;
		textLabel.text = text;
		transform.localScale = new Vector3(0.01f, 0.01f, 1);
	}

	public void setButtonText(string okText, string cancelText, string titleText)
	{
		okLabel.text = okText;
		cancelLabel.text = cancelText;
		if(!string.IsNullOrEmpty(titleText)) {
			titleLabel.text = titleText;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ok()
	{
		Destroy(gameObject);
		if(funcObject != null) {
			funcObject.SendMessage(func, SendMessageOptions.DontRequireReceiver);
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void close()
	{
		Destroy(gameObject);
		if(funcObject != null && !string.IsNullOrEmpty(cancelFunc)) {
			funcObject.SendMessage(cancelFunc, SendMessageOptions.DontRequireReceiver);
		}
	}
}
