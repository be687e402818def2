/*
 * A modal notice dialog. init sets the text and an optional callback, Start plays a scale-up
 * pop-in from 0.1, and close sends the callback by name before destroying the dialog. When
 * ServerData.connectError is set, init pauses the game with timeScale 0, and close clears the
 * error, restores timeScale 1 and resets the game.
 */
using UnityEngine;
using EVNEREN;

public class UserNotifyDialog : MonoBehaviour 
{
	private UILabel 	 textLabel;
	private string[]     textList;

	private GameObject   obj;
	private string		 funcString;

	public void init(string text, GameObject obj = null, string funcString = null)
	{
		// With null text the dialog is left unchanged: the callback is not stored and the game is
		// not paused.
		if(text == null)
		{
			return;
		}

		this.obj = obj;
		this.funcString = funcString;
		
		// Looks the label up again if Awake has not cached it yet.
		if(this.textLabel == null)
		{
			this.textLabel = this.transform.FindChild("TextLabel").GetComponent<UILabel>();
		}
		else
		{
			textLabel.text = string.Empty;
		}
		
		// Turns the two-character sequence backslash-n into a real line break.
		this.textLabel.text = text.Replace("\\n", "\n");

		if(ServerData.connectError)
		{
			Time.timeScale = 0;
		}
		
	}
	
	void Awake()
	{
		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
	}

	void Start()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		if(ServerData.connectError)
		{
			CCLog.Log("connect Error!!");
			ServerData.connectError = false;
			Time.timeScale = 1;
			ServerData.resetGame(false);
		}

		// The reset runs before the callback, which is only sent when both the target and the
		// method name are set.
		if(gameObject != null)
		{
			if(obj != null && funcString !=null){
				obj.SendMessage(funcString, SendMessageOptions.DontRequireReceiver);
			}
			Destroy(gameObject);
		}
	}
	
}
