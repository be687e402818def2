/*
 * Runs the title screen: it makes sure a language is chosen, resolves the server host, configures
 * server type, sound options and the intro animation, then hands over to a login manager. Awake
 * either opens a language dialog, whose callback resumes the same path, or goes straight on. On
 * Android and iOS, getHostUrl downloads a CSV and saves it, and setHostUrl picks the row for this
 * version before AwakeExe runs; other platforms call AwakeExe directly. AwakeExe loads stored
 * preferences into ServerData and starts timed sound and music coroutines, the music one also
 * starting data loading. Update handles the back key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using EVNEREN;
using NPA;

public class IntroAnim : MonoBehaviour {

	private SkeletonAnimation anim;
	private ToyLoginManager loginManager;
	
	private BoxCollider boxCol;
	private UILabel touchLabel;
	private UILabel dateLabel;
	private UILabel serverLabel;
	private UILabel progressLabel;

	private UISprite bgSPrite;
	private UISprite bgSPrite2;
	
	/// <summary>
	/// Set by clicked and cleared by showTouchLabel; while true, the fadeOut and fadeIn loops stop
	/// and hide the touch prompt.
	/// </summary>
	private bool isClicked;
	
	private GameObject classIcon;
	
	/// <summary>
	/// Prompt opacity on a 0 to 255 scale, shared by fadeOut and fadeIn and divided by 255 when
	/// applied.
	/// </summary>
	private float alpha;
	
	/// <summary>
	/// True when the stored auto_login flag was 1; passed to the login manager.
	/// </summary>
	private bool isDirectLogin;

	/// <summary>
	/// Quit confirmation opened by the back key; delaySetConfirmDialogText relabels it and
	/// quitCanceled clears it.
	/// </summary>
	private ConfirmDialog previousQuitConfirmDialog;

	void Start () {}
	/// <summary>
	/// Plays two effect sounds, 0.5 seconds and 2.3 seconds after it starts.
	/// </summary>
	IEnumerator delayPlaySound() {

		yield return new WaitForSeconds(0.5f);

		ServerData.playEffectSound(ResourceFactory.LoadFromResource("Hold01_3") as AudioClip,1);
		yield return new WaitForSeconds(0.8f+1.0f);

		ServerData.playEffectSound(ResourceFactory.LoadFromResource("use_skill") as AudioClip,1);
	}
	/// <summary>
	/// Switches the animation to looping track 2 and shows the server label, plus the version label
	/// off the live server. AwakeExe calls it directly when ServerData.isServerSelect is set.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void clicked () {
		CCLog.Log("clicked()");

		StopCoroutine("delayPlayBgm");

		anim.state.SetAnimation(0,"2",true);
		
		if(ServerData.serverType != ServerData.SERVER_TYPE.LIVE) 
			dateLabel.gameObject.SetActive(true);
		serverLabel.gameObject.SetActive(true);
		isClicked = true;
	}
	
	/// <summary>
	/// After three seconds starts the opening music. One second later it shows the labels and calls
	/// loginManager.startDataLoad.
	/// </summary>
	IEnumerator delayPlayBgm() {
		yield return new WaitForSeconds(3.0f);

		ServerData.playBGM(ResourceFactory.LoadFromResource("opening_doma") as AudioClip,1.0f);
		yield return new WaitForSeconds(1.0f);
		
		if(ServerData.serverType != ServerData.SERVER_TYPE.LIVE) 
			dateLabel.gameObject.SetActive(true);
		serverLabel.gameObject.SetActive(true);
		loginManager.startDataLoad();
		CCLog.Log("start load");
	}
	public UILabel getProgressLabel() {
		return progressLabel;
	}
	
	/// <summary>
	/// Clears the cached client strings and freezes the animation with a time scale of 0 until
	/// AwakeExe sets it to 1. It then chooses between the language dialog and the normal start.
	/// </summary>
	private void Awake() {
		// language client string clear
		Lang.clientStringHashGen.Clear();
		
		classIcon = transform.FindChild("ClassIcon").gameObject;

		anim = GetComponent<SkeletonAnimation>();
		anim.state.TimeScale = 0.0f;
		
		// PlayerPrefs returns 0 for a missing key, so a first launch counts as no language
		// selected.
		bool langueSelected = PlayerPrefs.GetInt("languageSelected")==1;

		if(!langueSelected) {
			CCLog.Log("show changeLangDialog");

			GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp").gameObject,ResourceFactory.LoadFromResource("selectLanguageDialog") as GameObject);
			SelectLanguageDialog dialog = obj.GetComponent<SelectLanguageDialog>();
			dialog.init(gameObject,false);
		}
		
		else {
			if( Application.platform == RuntimePlatform.Android || 
			   Application.platform == RuntimePlatform.IPhonePlayer )
			{
				getHostUrl();
			}
			else {
				AwakeExe();
			}
		}
	}
	
	/// <summary>
	/// Stores the language flag, which makes later launches skip the dialog and lets the tracking
	/// check in AwakeExe pass, then takes the same platform branch as Awake.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectLanguageCallback() {
		
		// select language complete flag !!
		PlayerPrefs.SetInt("languageSelected",1);
		if( Application.platform == RuntimePlatform.Android || 
		   Application.platform == RuntimePlatform.IPhonePlayer )
		{
			getHostUrl();
		}
		else
			AwakeExe();
	}
	
	/// <summary>
	/// Server type and label come from the prefix of HttpUrlFactory.HOST, so on mobile setHostUrl
	/// must have set the host before this runs.
	/// </summary>
	void AwakeExe() {
		CCLog.Log("call AwakeExe");
		
		ServerData.setServerDataValues();
		
		boxCol = GetComponent<BoxCollider>();
		boxCol.enabled = false;
		
		touchLabel = transform.FindChild("TouchLabel").GetComponent<UILabel>();
		dateLabel = transform.FindChild("DateLabel").GetComponent<UILabel>();
		progressLabel = transform.FindChild("progresslabel").GetComponent<UILabel>();
		
		bgSPrite = transform.FindChild("BGSprite").GetComponent<UISprite>();
		bgSPrite2 = transform.FindChild("BGSprite2").GetComponent<UISprite>();
		dateLabel.text = "Version : "+ Version.versionNum+"\nDate : "+Version.versionDate;
		dateLabel.gameObject.SetActive(false);
		
		serverLabel = transform.FindChild("serverLabel").GetComponent<UILabel>();
		
		// A host matching none of the prefixes leaves ServerData.serverType as it was and the
		// label text unchanged.
		string serverStr = string.Empty;
		if(HttpUrlFactory.HOST.StartsWith("http://dev1.example")) {
			serverStr+="Developer Server1";
			ServerData.serverType = ServerData.SERVER_TYPE.DEV;
			
			serverLabel.text = serverStr;
		}
		
		else if(HttpUrlFactory.HOST.StartsWith("http://dev2.example")) {
			serverStr+="Developer Server2";
			ServerData.serverType = ServerData.SERVER_TYPE.DEV;
			
			serverLabel.text = serverStr;
		}
		
		else if(HttpUrlFactory.HOST.StartsWith("http://dev3.example")) {
			serverStr+="Developer Server3";
			ServerData.serverType = ServerData.SERVER_TYPE.DEV3;
			
			serverLabel.text = serverStr;
		}
		
		else if(HttpUrlFactory.HOST.StartsWith("http://203.0.113.10")) {
			serverStr+="TEST Server";
			ServerData.serverType = ServerData.SERVER_TYPE.QA;
			
			serverLabel.text = serverStr;
		}
		
		else if(HttpUrlFactory.HOST.StartsWith("https://live.example")) {
			serverStr+="LIVE Server";
			ServerData.serverType = ServerData.SERVER_TYPE.LIVE;
			
			// Real purchases are switched on only for the live host.
			ServerData.isRealPurchaseOn = true;
			
			serverLabel.text = string.Empty;
		}
		
		// Non-live servers get a larger label. The label starts hidden either way and is shown by
		// clicked or delayPlayBgm.
		if(ServerData.serverType != ServerData.SERVER_TYPE.LIVE) {
			serverLabel.fontSize = 50;
		}
		serverLabel.gameObject.SetActive(false);
		serverLabel.pivot = UIWidget.Pivot.TopLeft;

		// Sound flags use 2 for on and 1 for off. Anything else, including 0 when never saved,
		// counts as a first run, which stores on with volume 1.
		int bgm = PlayerPrefs.GetInt("isBgm");
		int sound = PlayerPrefs.GetInt("isEffectSound");
		
		
		// Volumes are read before the flags so the first-run branch can replace a never-saved
		// volume of 0 with 1.
		float bgmVol = PlayerPrefs.GetFloat("bgmVolume");
		float soundVol = PlayerPrefs.GetFloat("effectSoundVolume");
		
		ServerData.optionBGMVol = bgmVol;
		ServerData.optionEffectSoundVol = soundVol;
		
		if(bgm==2) {
			ServerData.optionBGMOn = true;
		}
		
		else if(bgm==1) {
			ServerData.optionBGMOn = false;
		}
		
		else {
			PlayerPrefs.SetInt("isBgm",2);
			PlayerPrefs.SetFloat("bgmVolume",1.0f);
			ServerData.optionBGMOn = true;
			ServerData.optionBGMVol = 1.0f;
		}
		
		if(sound==2) {
			ServerData.optionEffectSoundOn = true;
		}
		
		else if(sound==1) {
			ServerData.optionEffectSoundOn = false;
		}
		
		else {
			PlayerPrefs.SetInt("isEffectSound",2);
			PlayerPrefs.SetFloat("effectSoundVolume",1.0f);
			ServerData.optionEffectSoundOn = true;
			ServerData.optionEffectSoundVol = 1.0f;
		}
		
		// auto_login is consumed once: it is reset to 0, so only the next start after it was set
		// logs in directly.
		if(PlayerPrefs.GetInt("auto_login",0)==1) {
			PlayerPrefs.SetInt("auto_login",0);
			isDirectLogin = true;
		}
		
		if( Application.platform == RuntimePlatform.Android || 
			Application.platform == RuntimePlatform.IPhonePlayer )
		{	
			// Reuses a ToyLoginManager object found by name, or creates one, so a second one is
			// not made while one exists.
			if(loginManager==null) {
				if(GameObject.Find("ToyLoginManager")==null) {
					GameObject obj = new GameObject("ToyLoginManager",typeof(ToyLoginManager));
					loginManager = obj.GetComponent<ToyLoginManager>();
				}
				else {
					loginManager = GameObject.Find("ToyLoginManager").GetComponent<ToyLoginManager>();
				}
			}
			loginManager.init(this,isDirectLogin);
			// Forced true after init, so any later stageGame call passes true to startToy.
			isDirectLogin = true;
	
			TapjoyUnityManager.init();
			CCLog.Log("Tapjoy TrackEvent pre CC1-1");
			// languageSelected 1 : save 0 : new
			// LANGUEtrackEnd 1 : track 0 : not

			if(PlayerPrefs.GetInt("languageSelected")==1 && PlayerPrefs.GetInt("LANGUEtrackEnd")==0) {
				// Setting the flag before sending means this event is sent at most once per
				// install.
				PlayerPrefs.SetInt("LANGUEtrackEnd",1);
				CCLog.Log("Tapjoy TrackEvent CC1-1");
				TapjoyUnityManager.trackEvent("20160530","CC1-1_언어 설정",0);
			}
		}
		
		else {
			stageGame();
		}
		
		ServerData.viewAttendance = false;
		
		Application.runInBackground = false;
		
		// Skin follows the account locale, with skin 1 as the fallback for any other locale.
		NPLocale locale = NPAccount.Instance.getLocale();
		switch(locale) {
		case NPLocale.KO_KR:
			anim.skeleton.SetSkin("2");
			break;
		case NPLocale.JA_JP:
			anim.skeleton.SetSkin("3");
			break;
		case NPLocale.ZH_TW:
			anim.skeleton.SetSkin("4");
			break;
		default:
			anim.skeleton.SetSkin("1");
			break;
		}
		
		// Track 1 plays once and track 2 is queued to loop. CheckIntroAnim reports that loop flag,
		// so it turns true once track 2 is current.
		anim.state.SetAnimation(0,"1",false);
		anim.state.AddAnimation(0,"2",true,0f);
		anim.state.TimeScale = 1.0f;

		if(ServerData.isShowLinkageToast) {
			ServerData.isShowLinkageToast = false;

			ServerData.showToast(Lang.getString("CL01108",false),false);
		}
		
		if(ServerData.isServerSelect) {
			clicked ();
		}
		
		// Both timers start together, so the effects at 0.5 and 2.3 seconds come before the music
		// at 3 seconds.
		StartCoroutine (delayPlaySound());
		StartCoroutine (delayPlayBgm ());
	}
	
	void getHostUrl() {
		
		CCLog.Log("call getHostUrl()");
		// One host table per client version, named by the version number.
		string url = HttpUrlFactory.HOSTFILE_URL + Version.versionNum + ".csv";
		StartCoroutine(downloadHostUrl(url));
	}
	
	/// <summary>
	/// On a download error it shows a dialog with the error text but still calls setHostUrl, which
	/// then reads whatever serverUrl.csv a previous run saved.
	/// </summary>
	IEnumerator downloadHostUrl(string url) {
		WWW www = new WWW (url);
		yield return www;
		
		// error!
		if (www.error != null) {
			ServerData.ConfirmOnlyDialog(gameObject,"close",Lang.getFixedString("WINGS01511")+"\n"+www.error);
		}
		else {
			string downPath = getDeviceLocalPath() + "/serverUrl.csv";
			
			// File.Create replaces any earlier copy with the new bytes.
			FileStream csvFile = System.IO.File.Create(downPath);
			csvFile.Write(www.bytes, 0, www.bytes.Length);
			csvFile.Close();
			csvFile = null;
		}
		
		if(www!=null) {
			www.Dispose();
			www = null;
		}
		
		setHostUrl();
	}
	
	string getDeviceLocalPath()
	{
		string path = null;
		
		path = Application.persistentDataPath;
		
		return path;
	}
	
	/// <summary>
	/// Takes the first CSV row whose first column equals versionNum_androidServerUrlAttribute. With
	/// version V and attribute A, a row "V_A,host" sets HOST to the trimmed second column and
	/// rebuilds the URLs. Only a match continues to AwakeExe; otherwise a toast is shown and
	/// start-up stops here.
	/// </summary>
	void setHostUrl() {
		
		bool isMatch = false;
		
		StreamReader reader = new StreamReader(getDeviceLocalPath()+"/serverUrl.csv",Encoding.GetEncoding("utf-8"));
		while(!reader.EndOfStream) {
			string oneLine = reader.ReadLine();
			string[] splitLine = oneLine.Split(',');
			
			string tempStr = string.Empty;
			tempStr = Version.versionNum +"_"+ Version.androidServerUrlAttribute;
			
			if(splitLine[0].CompareTo(tempStr)==0) {
				HttpUrlFactory.HOST = splitLine[1].Trim();
				HttpUrlFactory.setUrl();

				Debug.Log("HttpUrlFactory.HOST : "+HttpUrlFactory.HOST.Substring(0,10));



				isMatch = true;
				break;
			}
		}
		reader.Close();
		
		if(isMatch) {
			AwakeExe();
		}
		
		else {
			ServerData.showToast(Lang.getFixedString("WINGS01515"),false);
		}
	}
	
	public void setClassIcon(bool set) {
		classIcon.SetActive(set);
	}
	
	/// <summary>
	/// Both print methods append to the version label, so they must run after AwakeExe has set its
	/// base text.
	/// </summary>
	public void printCsvVersion(string version) {
		dateLabel.text += "\nCSV VERSION : "+version;
	}
	
	public void printLangVersion(string version) {
		dateLabel.text += "\nLANG VERSION : "+ version;
	}
	
	/// <summary>
	/// Each step waits one frame's deltaTime and lowers alpha by 400 per second of it, about 10
	/// units per step at 40 fps, so 255 to 0 takes roughly 0.64 seconds. It then starts a fresh
	/// copy of itself, or fadeIn once the alpha reaches 0.
	/// </summary>
	IEnumerator fadeOut() {
		if(!isClicked) {
			float deltatime = Time.deltaTime;
			yield return new WaitForSeconds(deltatime);
			
			alpha -= (deltatime * 400.0f);
			
			touchLabel.color = new Color(touchLabel.color.r,touchLabel.color.g,touchLabel.color.b,alpha / 255.0f);
			bgSPrite.color = new Color(touchLabel.color.r,touchLabel.color.g,touchLabel.color.b,alpha / 255.0f);
			bgSPrite2.color = new Color(touchLabel.color.r,touchLabel.color.g,touchLabel.color.b,alpha / 255.0f);
				

			if (touchLabel.color.a <= 0.0f) {
				StartCoroutine(fadeIn());
			} else {
				StartCoroutine(fadeOut());
			}
		} else {
			touchLabel.alpha = 0.0f;
			bgSPrite.alpha = 0.0f;
			bgSPrite2.alpha = 0.0f;

		}
	}
	
	/// <summary>
	/// Mirrors fadeOut, raising alpha until the label alpha reaches 1 and then handing back to
	/// fadeOut, so the prompt pulses until isClicked is set.
	/// </summary>
	IEnumerator fadeIn() {
		if(!isClicked) {
			float deltatime = Time.deltaTime;
			yield return new WaitForSeconds(deltatime);
			
			alpha += (deltatime * 400.0f);
			
			touchLabel.color = new Color(touchLabel.color.r,touchLabel.color.g,touchLabel.color.b,alpha / 255.0f);
			bgSPrite.color = new Color(touchLabel.color.r,touchLabel.color.g,touchLabel.color.b,alpha / 255.0f);
			bgSPrite2.color = new Color(touchLabel.color.r,touchLabel.color.g,touchLabel.color.b,alpha / 255.0f);

			if (touchLabel.color.a < 1.0f) {
				StartCoroutine(fadeIn());
			} else {
				StartCoroutine(fadeOut());
			}
		} else {
			touchLabel.alpha = 0.0f;
			bgSPrite.alpha = 0.0f;
			bgSPrite2.alpha = 0.0f;

		}
	}
	
	/// <summary>
	/// Restarts the pulsing prompt and enables the collider so the screen can take a touch.
	/// </summary>
	public void showTouchLabel() {
		isClicked = false;
		StopCoroutine(fadeOut());
		StartCoroutine(fadeOut());
		boxCol.enabled = true;
	}

	/// <summary>
	/// AwakeExe calls this off Android and iOS. In server select mode it only logs. In refund mode
	/// it opens the refund page for Japanese users or shows a toast otherwise, then calls
	/// ServerLoadingDelete and returns without logging in. Otherwise it finds or creates the login
	/// manager and calls startToy.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void stageGame() {
		CCLog.Log("clicked is call stageGame()"+Lang.getString("CL01223",false)+", "+Lang.getString("CL01196",false));
		
		ServerData.device = SystemInfo.deviceModel;
		
		if(ServerData.isServerSelect) {
			CCLog.Log ("isServerSelect");
		}
		// 신청 환불 모드 
		else if(ServerData.isRefundMode==1) {
			// Account, code and token are appended as query parameters to
			// ServerData.japanRefundUrl.
			string currLang = ServerData.japanRefundUrl
				+"npsn="+ServerData.account
				+"&npacode="+ServerData.npaCode
				+"&nptoken="+ServerData.npToken;
			
			if(ServerData.isJapanUser) {
				NPAccount.Instance.ShowWeb(" ",currLang);
			}
			else {
				ServerData.showToast(ServerData.closeStr,false);
			}
			
			ServerData.ServerLoadingDelete();
			return;
		}
		else {
			if(loginManager==null) {
				if(GameObject.Find("ToyLoginManager")==null) {
					GameObject obj = new GameObject("ToyLoginManager",typeof(ToyLoginManager));
					loginManager = obj.GetComponent<ToyLoginManager>();
				}
				else {
					loginManager = GameObject.Find("ToyLoginManager").GetComponent<ToyLoginManager>();
				}
			}
			loginManager.startToy(isDirectLogin);	

			CCLog.Log("startToy");
		}
	}
	
	/// <summary>
	/// Back key handling in priority order: nothing while isBackKeyLock is set; an open
	/// ConfirmDialog is closed; nothing while a ConfirmOnlyDialog is shown; a showing server select
	/// dialog is closed. Otherwise a quit confirmation opens, wired to quit and quitCanceled.
	/// </summary>
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {

			if(ServerData.isBackKeyLock)
				return;

			var confirmDialog = GameObject.Find("ConfirmDialog(Clone)");
			if(confirmDialog!=null) {
				confirmDialog.SendMessage("close",SendMessageOptions.DontRequireReceiver);
				return;
			}

			var obj = GameObject.Find("ConfirmOnlyDialog(Clone)");
			if(obj!=null)
				return;
		
			var serverSelectDialog = GameObject.Find("serverSelectDialog(Clone)");
			if(serverSelectDialog!=null) {
				if(serverSelectDialog.GetComponent<ServerSelectDialog>().isShowDialog) {
					serverSelectDialog.SendMessage("close",SendMessageOptions.DontRequireReceiver);
				} else {
					previousQuitConfirmDialog = ServerData.ConfirmDialogNotDelete(gameObject,"quit",Lang.getFixedString("WINGS01514"),"quitCanceled",0);
					StartCoroutine(delaySetConfirmDialogText());
				}

				return;
			} else {
				previousQuitConfirmDialog = ServerData.ConfirmDialogNotDelete(gameObject,"quit",Lang.getFixedString("WINGS01514"),"quitCanceled",0);
				StartCoroutine(delaySetConfirmDialogText());
			}
		}
	}

	/// <summary>
	/// Relabels the quit dialog's buttons two frames after it is created. The null check covers a
	/// dialog already cancelled through quitCanceled.
	/// </summary>
	IEnumerator delaySetConfirmDialogText() {
		yield return null;
		yield return null;


		if(previousQuitConfirmDialog!=null) {
			previousQuitConfirmDialog.setButtonText(Lang.getFixedString("WINGS01502"),Lang.getFixedString("WINGS01513"),string.Empty);
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void quit() {
		Application.Quit();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void quitCanceled() {
		previousQuitConfirmDialog = null;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public bool CheckIntroAnim()
	{
		return anim.state.GetCurrent (0).loop;
	}
}
