/*
 * Runs an NPC conversation screen: init builds the NPC portrait, greeting text and a column of
 * option buttons from the NPC's JSON token, and slides them in with iTween. Plain options either
 * show a reply (helloClicked) or hand off to a shop, costume, summon or mission dialog
 * (funcClicked), which can later call returnDialog to bring this screen back. In quest mode, a
 * QuestModel drives a line-by-line exchange between the NPC on the left and the player's leader
 * hero on the right, ending in a quest box. Accept and complete requests go to the quest server,
 * and ServerConnect handles the reply and closes the screen. Every exit path ends in close, whose
 * delayAfterClose run runs any pending shortcut and then destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using EVNEREN;

[Skip]
public class NpcDialog : MonoBehaviour {
	/// <summary>
	/// Kind of prefab that makePrefabPath picked for the leader image; addMyLeaderImage reads it to
	/// decide whether to reposition the model.
	/// </summary>
	private enum IMAGE_TYPE {
		ILLUST = 0,
		HEROIMAGE = 1,
		ANIMATION = 2,
	}
	
	private NpcInfo npcParent;
	/// <summary>
	/// Option buttons created in init, in the order of the "buttonlist" array; positioning and
	/// slide coroutines index into this list.
	/// </summary>
	private List<GameObject> buttonList = new List<GameObject>();
	private JToken myToken;
	private BoxCollider bgboxCol;
	
	private Transform leftAnimPanel;
	private Transform rightAnimPanel;
	/// <summary>
	/// True while the left (NPC) side is the speaker; showNextQuestSentence compares each line's
	/// speaker against it to decide whether to swap panels.
	/// </summary>
	private bool isCurrentNpcLeft = true;
	
	private Transform buttonPanel;
	private Transform textPanel;
	private Transform downBgTrans;
	private UILabel nameLabel;
	private UILabel textLabel;
	private GameObject nextButtonObj;
	private GameObject backButtonObj;
	private GameObject acceptButtonObj;
	private GameObject questDialogButtonObj;
	private UISprite bgSprite;
	/// <summary>
	/// Set only by close; delayAfterClose destroys this object only when it sees this flag.
	/// </summary>
	private bool isClosed = false;

	/// <summary>
	/// Index into questModel.ltext of the line currently shown; nextClicked advances it.
	/// </summary>
	private int scriptCount = 0;
	/// <summary>
	/// Line waiting to be shown once delayChangeTeller has swapped the speaking panel.
	/// </summary>
	private string nextQuestDesc = string.Empty;

	private Transform questPanel;
	private UILabel questTitle;
	private UISprite questMark;
	public JToken questToken { get; set; }
	public string npcName{get; set;}
	/// <summary>
	/// When true at close, doShortcutAction runs before destruction and the background collider
	/// stays enabled.
	/// </summary>
	public bool isShortcutClicked { get; set; }

	private string leftName = string.Empty;	
	private string rightName = string.Empty;	
	
	private Transform questBoxPanel;
	private bool isQuest = false;
	private QuestModel questModel;
	/// <summary>
	/// Blocks nextClicked while a speaker swap is animating, so a quick click cannot skip lines
	/// mid-swap.
	/// </summary>
	private bool isTellerChangingNow = false;
	/// <summary>
	/// Keeps the quest box from being set up twice, since it can be reached both from the last
	/// script line and from an accepted quest.
	/// </summary>
	private bool isQuestAcceptShowing;

	private IMAGE_TYPE imageType = IMAGE_TYPE.ANIMATION;
	/// <summary>
	/// Kept so the greeting voice can be cut off when the dialog closes or hands off to the black
	/// market.
	/// </summary>
	private AudioSource helloSoundSource;

	/// <summary>
	/// Places panels at their off-screen start positions (portraits at x ±1500, bottom bar at y
	/// -150, background invisible) so init's tweens have somewhere to slide from.
	/// </summary>
	void Awake () {
		questBoxPanel = transform.FindChild ("QuestBox");
		questBoxPanel.gameObject.SetActive (false);
		bgboxCol = (BoxCollider)transform.GetComponent (typeof(BoxCollider));

		bgSprite = (UISprite)transform.FindChild ("BGButton").GetComponent(typeof(UISprite));
		bgSprite.alpha = 0f;

		leftAnimPanel = transform.FindChild ("leftAnimPanel");
		leftAnimPanel.localPosition = new Vector3 (-1500, -25, -2);
		rightAnimPanel = transform.FindChild ("rightAnimPanel");
		rightAnimPanel.localPosition = new Vector3 (1500, -25, -2);

		downBgTrans = transform.FindChild ("DownBg");
		downBgTrans.localPosition = new Vector3 (0, -150, 0);

		textPanel = transform.FindChild ("TextPanel");
		nameLabel = (UILabel)textPanel.FindChild ("Name").GetComponent (typeof(UILabel));
		textLabel = (UILabel)textPanel.FindChild ("Text").GetComponent (typeof(UILabel));

		buttonPanel = transform.FindChild ("ButtonPanel");
		nextButtonObj = buttonPanel.FindChild ("NextButton").gameObject;

		// Back, accept and quest-next buttons are children of NextButton, so hiding nextButtonObj
		// also hides all three.
		backButtonObj = nextButtonObj.transform.FindChild ("BackButton").gameObject;
		acceptButtonObj = nextButtonObj.transform.FindChild ("AcceptButton").gameObject;
		questDialogButtonObj = nextButtonObj.transform.FindChild ("nextButton").gameObject;

		backButtonObj.SetActive (false);
		nextButtonObj.SetActive (false);
		acceptButtonObj.SetActive (false);
		questDialogButtonObj.SetActive (false);
	}

	/// <summary>
	/// Must run after Awake, because it uses the cached transforms. For example, a token with three
	/// buttonlist entries and isQuest false gives three buttons at y 90, -20 and -135, sliding in
	/// from x 845 to 408.
	/// </summary>
	public void init(NpcInfo npcParent, bool isQuest = false) {
		this.myToken = npcParent.myToken;
		this.isQuest = isQuest;
		this.questToken = this.myToken.Value<JToken>("quest");
		this.npcName = this.myToken.Value<string>("baseid");
		
		iTween.MoveTo (downBgTrans.gameObject, iTween.Hash ("y", 0, "time", 1f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
		TweenAlpha.Begin (bgSprite.gameObject, 0.5f, 0.5f);
		
		GameObject npcObj = null;

		// The NPC prefab is loaded by its baseid, so the name has to match a prefab under
		// prefabs/NpcDialog.
		npcObj = NGUITools.AddChild (leftAnimPanel.gameObject, ResourceFactory.Load ("prefabs/NpcDialog/" + npcName) as GameObject);
		leftName = Lang.getString (this.myToken.Value<string> ("npcname"), false);
		nameLabel.text = leftName;
		textLabel.text = Lang.getString( this.myToken.Value<string> ("myscript"), false);

		switch (npcName) {
		// A negative x scale mirrors these NPCs horizontally, so they face toward the centre of
		// the screen.
		case "Mono":
			npcObj.transform.localScale = new Vector3(-1, 1, 1);
			break;
		case "Rapo":
			npcObj.transform.localScale = new Vector3(-1, 1, 1);
			break;
		case "Alma":
			npcObj.transform.localScale = new Vector3(-1, 1, 1);
			break;	
		}

		JArray buttonListToken = this.myToken.Value<JArray>("buttonlist");

		GameObject buttonPrefab = ResourceFactory.Load ("prefabs/NpcDialog/NpcDialogButton") as GameObject;		
		// Each button gets a reference to this dialog, so clicks can call back into helloClicked,
		// funcClicked or potalClicked.
		for (int i = 0; i < buttonListToken.Count; i++) {
			var newButton = NGUITools.AddChild(buttonPanel.gameObject, buttonPrefab);
			newButton.GetComponent<NpcButtonScript>().init(this, buttonListToken[i]);
			this.buttonList.Add(newButton);			
		}

		firstButtonPos ();
		appearLeftAniPanel ();

		// Quest mode skips the option buttons' slide-in and goes straight into the quest flow,
		// with the leader hero added on the right.
		if (isQuest) {
			questModel = new QuestModel ();
			questModel.init (this.questToken);
			addMyLeaderImage ();
			processQuest ();
		} else {
			StartCoroutine (startButtonMove ());
		}

		playHelloVoice ();
	}

	private void playHelloVoice () {
		// Voice clips play only for one language code and only for these three NPC names. Any
		// other case leaves helloSoundSource null.
		if (ServerData.lang == 7) {
			switch (this.npcName) {
			case "Alma":
				helloSoundSource = ServerData.playUnitStoppableSound(gameObject, ResourceFactory.Load ("sound/voice/alma_npc_click") as AudioClip, 1f);
				break;
			case "Ayuda":
				helloSoundSource = ServerData.playUnitStoppableSound(gameObject, ResourceFactory.Load ("sound/voice/ayuda_npc_click") as AudioClip, 1f);
				break;
			case "Mono":
				helloSoundSource = ServerData.playUnitStoppableSound(gameObject, ResourceFactory.Load ("sound/voice/mono_npc_click") as AudioClip, 1f);
				break;
			}
		}
	}

	private void playByeVoice () {
		if(helloSoundSource != null) {
			helloSoundSource.Stop ();
			helloSoundSource = null;
		}

		if (ServerData.lang == 7) {
			switch (this.npcName) {
			case "Alma":
				ServerData.playEffectSound (ResourceFactory.Load ("sound/voice/alma_npc_close") as AudioClip, 1f);
				break;
			case "Ayuda":
				ServerData.playEffectSound (ResourceFactory.Load ("sound/voice/ayuda_npc_close") as AudioClip, 1f);
				break;
			case "Mono":
				ServerData.playEffectSound (ResourceFactory.Load ("sound/voice/mono_npc_close") as AudioClip, 1f);
				break;
			}
		}
	}

	/// <summary>
	/// Maps a unit id to a prefab path and, as a side effect, sets imageType. "L007" lies between
	/// "L001" and "L013" by string comparison, so it gives prefabs/Heroillust/L007 and ILLUST.
	/// "C003" gives prefabs/battle/UNIT/C003 and HEROIMAGE. Any other id returns an empty string
	/// and leaves imageType unchanged.
	/// </summary>
	string makePrefabPath(string unitid ) 
	{			
		string _txt = string.Empty;		

		switch (unitid) {

		case "alma":
			_txt = "prefabs/NpcDialog/Alma";
			break;
		case "ayuda":
			_txt = "prefabs/NpcDialog/Ayuda";
			break;
		case "Mono":
			_txt = "prefabs/NpcDialog/Mono";
			break;
		default:
			if( String.Compare(unitid, "L001") >= 0 && String.Compare(unitid, "L013") <= 0 ) {
				//일러스트 영웅
				_txt = "prefabs/Heroillust/"+unitid;
				imageType = IMAGE_TYPE.ILLUST;
			} 
			else if( unitid.StartsWith("L") || unitid.StartsWith("C") ) {
				//일반 영웅
				_txt = "prefabs/battle/UNIT/"+unitid;
				imageType = IMAGE_TYPE.HEROIMAGE;
			} 
			break;
		}
		return _txt;
	}

	/// <summary>
	/// Appends grades 1 through 6 to the id and returns the unit name from the first key that
	/// yields a UnitBaseStatModel. If none does, it returns an empty string.
	/// </summary>
	string findUnitName(string unitId) {
		string _unitid = null;		
		for( int i = 1 ; i <= 6 ; ++ i) { 
			_unitid =  unitId + i.ToString();
			
			UnitBaseStatModel ubsm = ServerData.unitidGrade2UnitBaseStatModelHash[_unitid] as UnitBaseStatModel;
			if( ubsm != null ) { 
				return ubsm.unitName;
			}
		}
		return string.Empty;
	}

	private void addMyLeaderImage() {
		rightName = findUnitName (ServerData.firstHero);

		// makePrefabPath must run before the imageType check below, because it is what sets
		// imageType.
		string _path = makePrefabPath (ServerData.firstHero);
		if( _path != null && _path.Length > 0 ) {
			UnityEngine.Object _attackobj = ResourceFactory.Load(_path);
			if( _attackobj != null ) {
				GameObject _effectObj = NGUITools.AddChild(rightAnimPanel.gameObject, _attackobj as GameObject);
				
				if(imageType == IMAGE_TYPE.HEROIMAGE) {
					// A battle-unit model is moved down 300 and enlarged twofold with a mirroring
					// negative x scale.
					Transform _particlechild = _effectObj.transform.GetChild(0).GetChild(0);
					_particlechild.localPosition = new Vector3(0, -300f, 0);
					_particlechild.localScale = new Vector3(-2f, 2f, 2f);
				}
				
				UnitManager _unitmanagercomponent = _effectObj.GetComponent<UnitManager>();
				if( _unitmanagercomponent != null ) {
					// DestroyImmediate removes the battle-logic component at once, before the
					// model is adjusted further.
					DestroyImmediate(_unitmanagercomponent);
					
					NGUITools.SetLayer(_effectObj, LayerMask.NameToLayer("BattleInterface"));

					Transform _particlechild = _effectObj.transform.GetChild(0).GetChild(0);
					
					Vector3 _scale = _particlechild.localScale;
					// A negative x scale is turned positive here. For a HEROIMAGE model that has a
					// UnitManager, the (-2,2,2) set above ends as (2,2,2).
					if( _scale.x < 0 ) {
						_scale.x *= -1;
						_particlechild.localScale = _scale;
					}					
					
					SkeletonAnimation _skeleton = _particlechild.GetComponent<SkeletonAnimation>();
					// Starts the looping "stand" animation on track 0 so the hero idles.
					_skeleton.state.SetAnimation(0, "stand", true);
				}
			}
		}
	}

	/// <summary>
	/// Fixed y layouts for 1 to 6 buttons, all at x 845, which is off-screen right. Any other
	/// count, including zero, leaves the buttons where AddChild put them.
	/// </summary>
	private void firstButtonPos() {
		
		switch (this.buttonList.Count) {
		case 1:
			buttonList [0].transform.localPosition = new Vector3(845, -20, 0);
			break;
		case 2:
			buttonList [0].transform.localPosition = new Vector3(845, 45, 0);
			buttonList [1].transform.localPosition = new Vector3(845, -70, 0);
			break;
		case 3:
			buttonList [0].transform.localPosition = new Vector3(845, 90, 0);
			buttonList [1].transform.localPosition = new Vector3(845, -20, 0);
			buttonList [2].transform.localPosition = new Vector3(845, -135, 0);
			break;
		case 4:
			buttonList [0].transform.localPosition = new Vector3(845, 95, 0);
			buttonList [1].transform.localPosition = new Vector3(845, -5, 0);
			buttonList [2].transform.localPosition = new Vector3(845, -105, 0);
			buttonList [3].transform.localPosition = new Vector3(845, -205, 0);
			break;	
		case 5:
			buttonList [0].transform.localPosition = new Vector3(845, 105, 0);
			buttonList [1].transform.localPosition = new Vector3(845, 5, 0);
			buttonList [2].transform.localPosition = new Vector3(845, -95, 0);
			buttonList [3].transform.localPosition = new Vector3(845, -195, 0);
			buttonList [4].transform.localPosition = new Vector3(845, -295, 0);
			break;
		case 6:
			buttonList [0].transform.localPosition = new Vector3(845, 245, 0);
			buttonList [1].transform.localPosition = new Vector3(845, 145, 0);
			buttonList [2].transform.localPosition = new Vector3(845, 45, 0);
			buttonList [3].transform.localPosition = new Vector3(845, -55, 0);
			buttonList [4].transform.localPosition = new Vector3(845, -155, 0);
			buttonList [5].transform.localPosition = new Vector3(845, -255, 0);
			break;
		}
	}

	private void appearLeftAniPanel () {
		iTween.MoveTo (leftAnimPanel.gameObject, iTween.Hash ("x", -380, "time", 0.5f, "islocal", true));
	}

	private void backAnimPanel() {
		iTween.MoveTo (leftAnimPanel.gameObject, iTween.Hash ("x", -1500, "time", 0.5f, "islocal", true));
		iTween.MoveTo (rightAnimPanel.gameObject, iTween.Hash ("x", 1500, "time", 0.5f, "islocal", true));
	}

	/// <summary>
	/// Staggers each button's slide to x 408 by 0.05 s, so they enter one after another.
	/// </summary>
	IEnumerator startButtonMove() {
		for (int i = 0; i < this.buttonList.Count; ++i) {
			iTween.MoveTo(this.buttonList[i], iTween.Hash("x", 408 , "time", 0.3f, "islocal", true));
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds (0.5f);
	}
	
	IEnumerator delayHideDefaultButtons() {
		for (int i = 0; i < this.buttonList.Count; ++i) {
			iTween.MoveTo(this.buttonList[i], iTween.Hash("x", 845, "time", 0.3f, "islocal", true));
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	/// <summary>
	/// Each call shows the town again and slides the option buttons back out. After 0.1 s it checks
	/// isClosed, so calls made before close only hide the buttons. After close, it runs any
	/// shortcut and destroys the dialog 0.9 s later, about when the one-second closing tweens end.
	/// </summary>
	IEnumerator delayAfterClose() {
		ServerData.setVisibleTown (true);
		StartCoroutine (delayHideDefaultButtons ());
		yield return new WaitForSeconds (0.1f);
		if (isClosed) {
			if(isShortcutClicked) {
				doShortcutAction ();
			}

			yield return new WaitForSeconds (0.9f);
			this.isClosed = false;
			destroyObj ();
		}
	}

	/// <summary>
	/// Shows the chosen option's reply text in place of the button column, with next and back
	/// visible.
	/// </summary>
	public void helloClicked(JToken token) {
		StartCoroutine (delayAfterClose());
		textLabel.text = Lang.getString(token.Value<string>("script"), false);
		nextButtonObj.SetActive (true);
		backButtonObj.SetActive (true);
		acceptButtonObj.SetActive (false);
	}

	private void afterAcceptQuest() {
	}

	private void showAcceptedQuest() {
		if(!isQuestAcceptShowing) {
			showQuestBox ();
		}
	}

	/// <summary>
	/// Starts from the first script line. With at most one line, the accept button is offered at
	/// once; otherwise the quest-next button steps through the lines first.
	/// </summary>
	private void showQuestUnAccepted() {
		this.scriptCount = 0;
		nextButtonObj.SetActive (true);
		backButtonObj.SetActive (false);

		showNextQuestSentence ();

		if (this.questModel.ltextCount <= 1) {
			acceptButtonObj.SetActive (true);
			questDialogButtonObj.SetActive (false);
		}
		else {
			acceptButtonObj.SetActive (false);
			questDialogButtonObj.SetActive (true);
		}
	}

	/// <summary>
	/// Slides the current speaker's portrait out, snaps the text panel down to y -600 and slides it
	/// back up to -157 together with the other portrait. Label x positions are set per side: -615
	/// when the right speaker talks, -128 for the left.
	/// </summary>
	IEnumerator delayChangeTeller () {
		isTellerChangingNow = true;
		float movingTime = 0.6f;

		// The branch is taken before the yield, so it reads isCurrentNpcLeft before the caller
		// flips it. StartCoroutine runs the body up to the first yield immediately.
		if(isCurrentNpcLeft) {
			iTween.MoveTo (leftAnimPanel.gameObject, iTween.Hash ("x", -1500, "islocal", true, "time", movingTime));
			textPanel.transform.localPosition = new Vector3 (0, -600, -10f);
			rightAnimPanel.localPosition = new Vector3 (1500, -25, -1);

			textLabel.text = this.nextQuestDesc;
			nameLabel.text = this.rightName;

			Vector3 pos = textLabel.transform.localPosition;
			pos.x = -615;
			textLabel.transform.localPosition = pos;
			
			pos = nameLabel.transform.localPosition;
			pos.x = -615;
			nameLabel.transform.localPosition = pos;

			iTween.MoveTo (rightAnimPanel.gameObject, iTween.Hash ("x", 380, "islocal", true, "time", movingTime));
			iTween.MoveTo (textPanel.gameObject, iTween.Hash ("y", -157, "islocal", true, "time", movingTime));
			// The 0.3 s lock is shorter than the 0.6 s move, so the next click is allowed while
			// the tweens finish.
			yield return new WaitForSeconds(0.3f);
			
			isTellerChangingNow = false;

		} else {
			iTween.MoveTo (rightAnimPanel.gameObject, iTween.Hash ("x", 1500, "islocal", true, "time", movingTime));
			textPanel.transform.localPosition = new Vector3 (0, -600, -10f);
			leftAnimPanel.localPosition = new Vector3 (-1500, -25, -1);
			
			textLabel.text = this.nextQuestDesc;
			nameLabel.text = this.leftName;

			Vector3 pos = textLabel.transform.localPosition;
			pos.x = -128;
			textLabel.transform.localPosition = pos;
			
			pos = nameLabel.transform.localPosition;
			pos.x = -128;
			nameLabel.transform.localPosition = pos;
			
			iTween.MoveTo (leftAnimPanel.gameObject, iTween.Hash ("x", -380, "islocal", true, "time", movingTime));
			iTween.MoveTo (textPanel.gameObject, iTween.Hash ("y", -157, "islocal", true, "time", movingTime));
			yield return new WaitForSeconds(0.3f);
			
			isTellerChangingNow = false;
		}
	}

	private void showNextQuestSentence () {
		if (this.questModel.ltext.Length > this.scriptCount) {
			string strScript = questModel.ltext [this.scriptCount];
			strScript = strScript.Replace("|", "\n");
			if(strScript.StartsWith("@")) {
				strScript = strScript.Remove (0, 1);
				if (!isCurrentNpcLeft) {
					nextQuestDesc = strScript;
					StartCoroutine (delayChangeTeller ());
					isCurrentNpcLeft = !isCurrentNpcLeft;
				} else {
					textLabel.text = strScript;
				}
			}
			else {
				if(isCurrentNpcLeft) {
					nextQuestDesc = strScript;
					StartCoroutine (delayChangeTeller ());
					isCurrentNpcLeft = !isCurrentNpcLeft;
				} else {
					textLabel.text = strScript;
				}
			}
		}
		else {
			if(!isQuestAcceptShowing) {
				showQuestBox ();
			}
		}
	}

	private void showQuestBox() {
		isQuestAcceptShowing = true;
		questBoxPanel.gameObject.SetActive (true);
		Vector3 temp = questBoxPanel.transform.localPosition;
		// The box is shifted 1000 to the right and then tweened back to its original x, so it
		// slides in from the right.
		temp.x += 1000;
		questBoxPanel.transform.localPosition = temp;
		questBoxPanel.GetComponent<QuestBox> ().init (this, this.questModel);
		
		iTween.MoveTo (questBoxPanel.gameObject, iTween.Hash ("x", temp.x - 1000, "islocal", true, "time", 0.5f));
	}

	public void nextClicked() {
		if (isTellerChangingNow) {
			return;
		}

		if (this.questModel != null) {
			// Clicks step through the script until progress reaches clearcount. After that, the
			// same button sends the completion request.
			if (this.questModel.progress < this.questModel.clearcount) {
				scriptCount++;
				showNextQuestSentence ();
			} else {
				StartCoroutine (delayAfterClose ());
				
				Hashtable param = new Hashtable();
				param.Add("lang", ServerData.lang);
				param.Add("svr", ServerData.svr);
				param.Add("platform", ServerData.platform);
				param.Add("uid", ServerData.uid);
				
				param.Add ("questid", this.questModel.questid);
				param.Add ("command", "questcomplete");
				
				string body = JsonWriter.Serialize(param);				
				
				// ServerConnect, named here, handles the server's reply on this object.
				HttpRequest packet = new HttpRequest(HttpUrlFactory.QUEST, gameObject, body, 1, 0, "ServerConnect");
				StartCoroutine(packet.send());
			}
		}
	}

	public void completeClicked() {
		if (this.questModel != null) {
			StartCoroutine (delayAfterClose());
			nextButtonObj.SetActive (true);
			questDialogButtonObj.SetActive (true);
			backButtonObj.SetActive (false);
			acceptButtonObj.SetActive (false);
		}
	}

	public void backClicked() {
		if(this.isQuest) {
			// Quest mode has no button list to return to, so Back stops this object's tweens and
			// closes the dialog.
			iTween.Stop(gameObject);
			StopCoroutine ("backButtonMove");
			close ();
		} else {
			StartCoroutine (startButtonMove());
			textLabel.text = Lang.getString(myToken.Value<string>("myscript"), false);
			nextButtonObj.SetActive (false);
			backButtonObj.SetActive (false);
			acceptButtonObj.SetActive (false);
		}
	}

	public void acceptClicked() {
		// Only a quest with a positive id is sent. ServerLoading shows the loading state that
		// ServerConnect removes when the reply arrives.
		if (this.questModel != null && this.questModel.questid > 0) {
			ServerData.ServerLoading ();

			Hashtable param = new Hashtable();
			param.Add("lang", ServerData.lang);
			param.Add("svr", ServerData.svr);
			param.Add("platform", ServerData.platform);
			param.Add("uid", ServerData.uid);

			param.Add ("questid", this.questModel.questid);
			param.Add ("command", "acceptquest");

			string body = JsonWriter.Serialize(param);

			HttpRequest packet = new HttpRequest(HttpUrlFactory.QUEST, gameObject, body, 1, 0, "ServerConnect");
			StartCoroutine(packet.send());
		}
	}

	[SkipRename]
	public void ServerConnect(string text) {
		ServerData.ServerLoadingDelete ();

		string sCommand = null;
		JToken rootToken = JsonConvert.DeserializeObject<JToken>(text);

		// A reply without "command" leaves sCommand null, which matches no case, so the dialog
		// stays open.
		if ( rootToken.Value<string>("command") != null )
		{
			sCommand = rootToken.Value<string>("command");			
		}
		
		switch (sCommand) {
		case "acceptquest":
			//퀘스트수락
			if(rootToken.Value<bool>("quest")) {
				ServerData.npcrefresh(rootToken.Value<JToken>("questObj"));
			} else {
				ServerData.npcrefresh(null);
			}
			
			close ();
			break;
		case "questcomplete":
			//퀘스트완료
			ServerData.checkNewPresent(rootToken);
			ServerData.npcrefresh(null);
			close ();
			break;
		case "notice":
			EVNEREN.ServerData.showToast(rootToken.Value<string>("msg"), false);
			close ();
			break;
		}
	}

	public void potalClicked(string town) {
		ServerData.UserNotifyDialog(Lang.getString("CL00053", false), null, null);
	}

	private void townMove() {

		ServerData.ISWARPGUILDTOWN = true;

		ServerData.isPortal = 0;
		ServerData.isPortal = 1;
		ServerData.SceneLoading (3.0f, "town", true);
	}

	public void funcClicked(JToken token) {
		StartCoroutine (createDialog(token));
	}

	/// <summary>
	/// The token's "script" value picks the sub-dialog to open. Each opening path hides the labels
	/// and portraits, hides the buttons through delayAfterClose (isClosed is still false, so
	/// nothing is destroyed), waits 0.2 s, and then adds the dialog. The black market and mission
	/// paths also need a minimum stage number; below it, a locked message replaces the greeting.
	/// </summary>
	private IEnumerator createDialog(JToken token) {
		if (string.Compare(token.Value<string> ("script"), "blackmarket") == 0) {
			if(ServerData.stageNum >= ServerData.BLACKMARKETLOCK) {
				nameLabel.gameObject.SetActive(false);
				textLabel.enabled = false;
				backAnimPanel();
				
				StartCoroutine (delayAfterClose());
				yield return new WaitForSeconds (0.2f);
				
				GameObject objDialog = EVNEREN.ServerData.add_NewDialog (EVNEREN.ServerData.dialogPanel, ResourceFactory.Load ("prefabs/BlackMarket/BlackMarketDialog") as GameObject, 10f);	
				objDialog.GetComponent<BlackMarketDialog> ().init (this, this.npcName, "GOLD");
				if(helloSoundSource != null) {
					helloSoundSource.Stop ();
					helloSoundSource = null;
				}
			} else {
				textLabel.text = EVNEREN.Lang.getString("CL00438", false);
			}
		} else if (string.Compare(token.Value<string> ("script"), "guilddialog") == 0) {
			nameLabel.gameObject.SetActive(false);
			textLabel.enabled = false;
			backAnimPanel();
			
			StartCoroutine (delayAfterClose());
			yield return new WaitForSeconds (0.2f);
		} else if (string.Compare (token.Value<string> ("script"), "costume") == 0) {
			nameLabel.gameObject.SetActive(false);
			textLabel.enabled = false;
			backAnimPanel();
			
			StartCoroutine (delayAfterClose());
			yield return new WaitForSeconds (0.2f);
			
			GameObject objDialog = ServerData.add_NewDialog (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/CostumeDialog/CostumeDialog") as GameObject, 50f);	
			objDialog.GetComponent<CostumeDialog> ().init (this.gameObject);
		} else if (string.Compare (token.Value<string> ("script"), "summon") == 0) {
			nameLabel.gameObject.SetActive(false);
			textLabel.enabled = false;
			backAnimPanel();
			
			StartCoroutine (delayAfterClose());
			yield return new WaitForSeconds (0.2f);
			
			GameObject objDialog = ServerData.add_NewDialog (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/ShopDialog/ShopDialog") as GameObject, 50f);	
			objDialog.GetComponent<ShopDialog> ().initSummon (this, true);
		} else if (string.Compare (token.Value<string> ("script"), "mission") == 0) {
			if(EVNEREN.ServerData.stageNum >= 105) {
				nameLabel.gameObject.SetActive(false);
				textLabel.enabled = false;
				backAnimPanel();
				
				StartCoroutine (delayAfterClose());
				yield return new WaitForSeconds (0.2f);
				
				GameObject objMissionDialog = EVNEREN.ServerData.add_NewDialog (EVNEREN.ServerData.dialogPanel, ResourceFactory.Load ("prefabs/MissionDialog/MissionDialog") as GameObject, 50f);	
				objMissionDialog.GetComponent<MissionDialog> ().initNpcDialog (this);
			} else {
				textLabel.text = EVNEREN.Lang.getString("CL01323", false);
			}
		} 
	}

	/// <summary>
	/// Undoes the hiding done by createDialog: shows the labels again and slides the portrait and
	/// buttons back in.
	/// </summary>
	public void returnDialog() {
		nameLabel.gameObject.SetActive(true);
		textLabel.enabled = true;
		appearLeftAniPanel ();

		StartCoroutine (startButtonMove());
	}

	/// <summary>
	/// A quest whose progress has reached clearcount goes straight to the quest box. An accepted
	/// quest shows the box; an unaccepted one starts its script.
	/// </summary>
	private void processQuest () {
		if (this.questModel != null) {
			if (this.questModel.progress >= this.questModel.clearcount) {
				showQuestCompleteDialog ();
			}
			else {
				if (this.questModel.isAccept) {
					showAcceptedQuest ();
				}
				else {
					showQuestUnAccepted ();
				}
			}
		}
	}
	
	private void showQuestCompleteDialog() {
		StartCoroutine (delayAfterClose());
		showQuestBox ();
	}

	/// <summary>
	/// Slides everything out over up to one second, then sets isClosed before starting
	/// delayAfterClose, so that run sees the flag after its 0.1 s wait and destroys the dialog.
	/// </summary>
	public void  close() {
		if (nextButtonObj != null) {
			nextButtonObj.SetActive (false);
		}
		nameLabel.gameObject.SetActive(false);
		textLabel.enabled = false;

		iTween.MoveTo (downBgTrans.gameObject, iTween.Hash ("y", -250, "time", 1f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
		TweenAlpha.Begin (bgSprite.gameObject, 0.5f, 0f);
		
		if (this.isQuest) {
			iTween.MoveTo (questBoxPanel.gameObject, iTween.Hash ("x", 1100, "time", 0.5f, "islocal", true));
		}
		
		// The background collider stays enabled when a shortcut is pending, so the screen keeps
		// blocking input until the shortcut action runs.
		if(!isShortcutClicked) {
			bgboxCol.enabled = false;
		}
		
		backAnimPanel ();
		
		this.isClosed = true;
		StartCoroutine (delayAfterClose ());
		playByeVoice ();
	}

	private void destroyObj() {
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Opens the town screen that matches the quest's clear type. Pvp and relay share pvpClicked
	/// and differ only in the RELAYPVPLOAD flag set just before. The last group, and any type not
	/// listed, does nothing.
	/// </summary>
	private void doShortcutAction () {
		switch (questModel.cleartype) {
		case "stage_clear":
		case "stage_clear_target":
		case "stage_clear_phase":
		case "stage_clear_chapter":
		case "kill_unit":
		case "get_item":
			ServerData.townmanager.info.adventure(questModel.shortCutStageNum, false);
			break;

		case "challenge_clear":
		case "challenge_floors":
			ServerData.townmanager.info.challengeClicked ();
			break;

		case "pvp_try":
		case "pvp_win":
			ServerData.RELAYPVPLOAD = false;
			ServerData.townmanager.info.pvpClicked ();
			break;

		case "relay_try":
		case "relay_win":
			ServerData.RELAYPVPLOAD = true;
			ServerData.townmanager.info.pvpClicked ();
			break;

		case "raid_join":
		case "raid_clear":
		case "raid_summon":
			ServerData.townmanager.info.p_raidClicked ();
			break;

		case "ruins_try":
			ServerData.townmanager.info.adventure ();
			break;

		case "infinity_kill":
		case "infinity_wave":
			NGUITools.AddChild (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/InfinityTower/InfinityTowerDialog") as GameObject);
			break;

		case "summon_unit":
		case "summon_acc":
		case "gold_buy":
		case "energy_buy":
			ServerData.townmanager.info.summonClicked ();
			break;

		case "unit_enchant":
		case "unit_advnace":
		case "unit_compose":
		case "2star_unit_enchant":
		case "2star_unit_advnace":
		case "2star_unit_compose":
		case "4star_unit_enchant":
		case "4star_unit_advnace":
		case "4star_unit_compose":
		case "6star_unit_enchant":
		case "6star_unit_advnace":
		case "2star_unit_30":
		case "4star_unit_50":
		case "6star_unit_80":
		case "6star_unit_count":
		case "party_points":
		case "rebirth":
		case "trans_advnace":
		case "trans_enchant":
		case "trans_rebirth":
		case "exceed":
			ServerData.townmanager.info.heroClicked ();
			break;

		case "acc_enchant":
		case "acc_compose":
		case "acc_random":
		case "hero_acc_enchant":
		case "legend_acc_enchant":
		case "myth_acc_enchant":
		case "hero_acc_compose":
		case "legend_acc_compose":
			ServerData.townmanager.info.invenClicked ();
			break;

		case "blackmarket_gold_buy":
		case "blackmarket_honor_buy":
		case "blackmarket_adv_buy":
		case "blackmarket_refresh":
			ServerData.townmanager.info.blackMarketClicked ();
			break;

		case "guild_join":
		case "guild_battle":
		case "guild_raid":
		case "guild_write":
		case "guild_donation":
		case "guild_energy_get":
		case "guild_market_buy":
			ServerData.townmanager.info.guildClicked ();
			break;

		case "todaymission_clear":
		case "weeklymission_clear":
		case "town_pvp":
		case "town_mail":
		case "account_level":
		case "account_grade":
			break;
		}
	}
}
