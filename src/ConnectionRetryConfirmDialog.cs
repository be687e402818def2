/*
 * A two-button popup shown for a failed HTTP request. init stores the request and the object that
 * owns it, fills the message and button labels from fixed language strings, and clears the server
 * loading indicator. ok attaches an HttpRetry to that object and resends the request, then closes.
 * close clears the indicator and destroys the popup.
 */
using UnityEngine;
using EVNEREN;
using HTTPREQUEST;

[Beebyte.Obfuscator.Skip()]
public class ConnectionRetryConfirmDialog : MonoBehaviour
{
 	private UILabel textLabel;
	private UILabel okLabel;
	private UILabel cancelLabel;
	
	private HttpRequest	http;
	private GameObject target;
	
	void Awake()
	{
		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
		okLabel = transform.FindChild("ButtonPanel").FindChild("OkButton").FindChild("Label").GetComponent<UILabel>();
		cancelLabel = transform.FindChild("ButtonPanel").FindChild("NoButton").FindChild("Label").GetComponent<UILabel>();
	}
	
	void Start()
	{
		transform.localScale = new Vector3(0.1f,0.1f,1);
		iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"islocal",true,"time",0.4f));
	}
	
	
	public void	init( GameObject target , HttpRequest request,string text)
	{
		http = request;
		this.target = target;
		textLabel.text = text;
		okLabel.text = Lang.getFixedString("WINGS01502");
		cancelLabel.text = Lang.getFixedString("WINGS01513");
		
		ServerData.ServerLoadingDelete();
	}

	
	
	[Beebyte.Obfuscator.SkipRename()]
	public void close()
	{
		ServerData.ServerLoadingDelete();
		Destroy(gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRename()]
	public void ok()
	{
		// An inactive or destroyed target gets no retry, so the request is dropped and only the
		// popup closes.
		if( target != null && target.activeInHierarchy )
		{
			HttpRetry		retry = target.AddComponent<HttpRetry>();
			retry.init( http );
			retry.send();
		}
		close();
	}
	
	
	
	
}
