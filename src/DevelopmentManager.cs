/*
 * A development test screen. Awake caches child labels and buttons, may add a screen-capture
 * button, fills the loading bar and hands the loading panel to ServerData for deletion. Start
 * shows the OS name and sets the login and logout buttons from the platform connection state. The
 * parameterless handlers open dialogs, load the town scene or send platform requests with this
 * object as listener. OnResult then clears the loading indicator, shows errors as toasts and swaps
 * the buttons, while Update prints live touch data each frame.
 */
using UnityEngine;
using System.Collections;
using NPA;
using JsonFx.Json;
using EVNEREN;
using Beebyte.Obfuscator;

public class DevelopmentManager : MonoBehaviour, INPListener
{

	private GameObject loadingPanel;
	private Loading loadingClass;
	private UILabel versionLabel;
	private UILabel pressureLabel;

	private GameObject googleGameLoginButton;
	private GameObject googleGameLogoutButton;
	private GameObject screencaptureButton;


	void Awake()
	{
		// Each named child must exist, or GetComponent or gameObject is called on null and throws.
		versionLabel = transform.FindChild("versionLabel").GetComponent<UILabel>();
		pressureLabel = transform.FindChild("pressureLabel").GetComponent<UILabel>();

		googleGameLoginButton = transform.FindChild("googleLoginButton").gameObject;
		googleGameLogoutButton = transform.FindChild("googleLogoutButton").gameObject;
		// The button is only created when this check passes, so screencaptureButton can stay null.
		if (UtilFactory.CheckGooglerecordingAPI()) {
			screencaptureButton = NGUITools.AddChild (this.gameObject, ResourceFactory.Load ("prefabs/INTERFACE/ScreencaptureButton") as GameObject);
			screencaptureButton.transform.localPosition = new Vector3 (0f, -295f, 100f);
		}
		loadingPanel = GameObject.Find("LoadingPanel");
		if( loadingPanel != null )
		{
			loadingClass = loadingPanel.GetComponentInChildren<Loading>();
			if( loadingClass != null )
				loadingClass.setPercent( 1f );
		}

		// This runs after setPercent(1f), so the bar reads full before the panel is passed on.
		if( loadingPanel != null )
			ServerData.deleteLoadingItem(loadingPanel);
	}

	void Start ()
	{
		versionLabel.text = SystemInfo.operatingSystem;

		// Only one of the two buttons is active at a time, and OnResult keeps this after later
		// connect or disconnect replies.
		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			googleGameLoginButton.SetActive(false);
			googleGameLogoutButton.SetActive(true);
		}
		else
		{
			googleGameLoginButton.SetActive(true);
			googleGameLogoutButton.SetActive(false);
		}
	}

	[SkipRename]
	void adventure()
	{
		StartCoroutine(delayShowAdventure());
	}

	IEnumerator delayShowAdventure()
	{
		ServerData.dialogFadeIn(true, false);
		// The dialog is created 0.3 seconds after the fade starts, under the panel named
		// DialogPanel.
		yield return new WaitForSeconds(0.3f);
		GameObject popup = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/WorldMapDIalog/worldMapDialogPrefab") as GameObject);
		popup.GetComponent<WorldMapDIalog>().init(null,0);
	}
	
	[SkipRename]
	void guild()
	{
		StartCoroutine(delayShowGuild());
	}

	IEnumerator delayShowGuild()
	{
		ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		GameObject popup = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/guildDialog") as GameObject);
	}


	[SkipRename]
	void town()
	{
		ServerData.SceneLoading(3f, "town", true);
	}

	[SkipRename]
	void screencapture()
	{
		NPAccount.Instance.ScreenCapture(this);
	}

	[SkipRename]
	void googleGameLoginClicked()
	{
		// The indicator shown here is removed by ServerLoadingDelete at the top of OnResult, on
		// success or error.
		ServerData.ServerLoading();
		NPAccount.Instance.ConnectGamePlatform(this);
	}

	[SkipRename]
	void googleGameLogoutClicked()
	{
		// When not connected nothing is sent, so no indicator is shown that no result would clear.
		if(NPAccount.Instance.IsEnableGamePlatform())
		{
			ServerData.ServerLoading();
			NPAccount.Instance.DisconnectGamePlatform(this);
		}
	}

	[SkipRename]
	void guildraid()
	{
		ServerData.showToast(Lang.getString("CL00053", false), false);
	}

	[SkipRename]
	void relaypvp()
	{
		GameObject popup = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PVP/pvpDialog") as GameObject);
		popup.GetComponent<PvpDialog>().setPvpType("RELAYPVP");
	}

	[SkipRename]
	void pvpProto01()
	{
		GameObject popup = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/PVP/pvpDialog") as GameObject);
		popup.GetComponent<PvpDialog>().setPvpType("PVP_PROTO01");
	}

	[SkipRename]
	void disablescreencapture()
	{

	}
	[SkipRename]
	public void OnResult(NPResult npResult)
	{
		ServerData.ServerLoadingDelete();

		// A nonzero code shows errorText then the code in brackets, e.g. text X and code 5 give
		// X(5), and leaves the buttons unchanged.
		int errorCode = npResult.resultJson["errorCode"].AsInt;

		string testStr = npResult.resultJson.ToString();
		CCLog.Log("toy Onresult " + testStr);
		if(errorCode != 0)
		{
			string errorText = npResult.resultJson["errorText"].ToString();
			ServerData.showToast(errorText + "(" + errorCode + ")", false);
			return;
		}
		switch(npResult.requestTag)
		{
		// A successful capture causes no UI change.
		case NPRequestTypeTag.ScreenCapture:
		{
			break;
		}
		case NPRequestTypeTag.ConnectGamePlatform:
		{
			googleGameLoginButton.SetActive(false);
			googleGameLogoutButton.SetActive(true);
			

			break;
		}
		case NPRequestTypeTag.DisconnectGamePlatform:
		{
			googleGameLoginButton.SetActive(true);
			googleGameLogoutButton.SetActive(false);
			
			break;
		}
		}
	}

	void Update ()
	{
		string pressureLog = string.Empty;

		// Each touch adds one line. The normalized values are unit-length directions of pixel
		// vectors, and {0:.00} drops the leading zero, so 0.5 prints as .50.
		for( int i = 0; i < Input.touchCount; i++ )
		{
			Touch touch = Input.GetTouch( i );
			Debug.Log( string.Format( "{0} : {1:.00}", i, touch.pressure ) );
			pressureLog += string.Format( "{0:.00} {1:.00} {2:.00} {3:.00} {4:.00} {5:.00} \n", touch.position.normalized.x, touch.rawPosition.normalized.x,
			                             touch.position.normalized.y, touch.rawPosition.normalized.y, touch.pressure, touch.maximumPossiblePressure );
		}

		// With no touches the label is cleared each frame.
		if( string.IsNullOrEmpty( pressureLog ) )
		{
			pressureLabel.text = string.Empty;
		}
		else
		{
			pressureLabel.text = string.Format( "X / Y / RawX / RawY / Force / MaxForce: \n{0}", pressureLog );
		}
	}
}
