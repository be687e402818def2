/*
 * Drives the ruins screen: it posts requests to the ruins endpoint and names ServerConnect on this
 * GameObject as the handler for each reply. Every request carries the same session fields plus
 * command "load", and one extra key picks the action (complete, adventure, cashComplete, upgrade).
 * A "load" reply stores prices and limits, fills the five ruins buttons, updates shared player
 * currency and re-selects a ruins. selectRuins keeps currentRuins and currentResult, highlights
 * one button, and either creates the single RuinsPopUpManager child through openExe or
 * re-initialises the one already open.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using EVNEREN;

public class RuinsManager : MonoBehaviour {
        /// <summary>
        /// The button last chosen in selectRuins; it survives server replies so the same ruins can
        /// be re-selected after each "load", and its ruins id names the target of every action
        /// request.
        /// </summary>
        public RuinsButtonManager currentRuins;
        public RuinsPopUpManager popUpManager;
        public GameObject toastObj;

        private Transform buttonPanel;
        private UILabel titleLabel;
        private GameObject notTouchObj;

        private GameObject ruins1;
        private GameObject ruins2;
        private GameObject ruins3;
        private GameObject ruins4;
        private GameObject ruins5;

        private GameObject openButton;

        /// <summary>
        /// Server data for the selected ruins, handed to the popup each time it is created or
        /// refreshed.
        /// </summary>
        private JToken currentResult;

        /// <summary>
        /// Set while openExe runs so that a second open in the same frame is ignored.
        /// </summary>
        private bool openClicked = false;
        /// <summary>
        /// Becomes true when the popup is created and is not reset here, so later selections
        /// refresh that popup instead of making a new one.
        /// </summary>
        private bool isOpen = false;
        /// <summary>
        /// Filled from each "load" reply; the popup reads the level cap, the hammer count and the
        /// three ruby prices (for 3, 6 and 10 hours) from these fields.
        /// </summary>
        public int MAXLEVEL;
        public int hammer;
        public int stageNum;


        public int cash3;
        public int cash6;
        public int cash10;

        private GameObject tutorialPrefab;
        private GameObject pointer;

        /// <summary>
        /// The child lookups must run before getInfo, since the reply handler uses the five ruins
        /// buttons; the touch blocker starts hidden until registerNotTouch shows it.
        /// </summary>
        void Awake () {

			buttonPanel = this.transform.FindChild("buttonPanel");

			tutorialPrefab = this.transform.FindChild("tutorialPrefab").gameObject;
			pointer = this.transform.FindChild("pointer").gameObject;

			notTouchObj = this.transform.FindChild("nottouch").gameObject; 

			ruins1 = buttonPanel.FindChild("ruins1").gameObject;
			ruins2 = buttonPanel.FindChild("ruins2").gameObject;
			ruins3 = buttonPanel.FindChild("ruins3").gameObject;
			ruins4 = buttonPanel.FindChild("ruins4").gameObject;
			ruins5 = buttonPanel.FindChild("ruins5").gameObject;

			openButton = buttonPanel.FindChild("openButton").gameObject;

			notTouchObj.SetActive(false);

			getInfo();
		}

		//初期化
		public void getInfo(){

            // Shows the loading indicator; ServerConnect removes it when a reply arrives.
            ServerData.ServerLoading();

			Hashtable obj = new Hashtable();
			obj.Add("lang", ServerData.lang);
			obj.Add("svr", ServerData.svr);
			obj.Add("platform", ServerData.platform);
			obj.Add("uid", ServerData.uid);
			obj.Add("server", ServerData.serverNum);
			obj.Add("command", "load");
			string reqStr = JsonWriter.Serialize (obj);

			HttpRequest req = new HttpRequest(HttpUrlFactory.RUINS, this.gameObject, reqStr, (int)HttpRequest.requestType.POST, 0, "ServerConnect");
			StartCoroutine(req.send());
		}

		/// <summary>
		/// Same load request with a "complete" key holding the given ruins id, so the reply carries
		/// the updated state.
		/// </summary>
		public void adcomplete (String ruins) {

			CCLog.Log("adcomplete : "+ruins);

			ServerData.ServerLoading();

			Hashtable obj = new Hashtable();
			obj.Add("lang", ServerData.lang);
			obj.Add("svr", ServerData.svr);
			obj.Add("platform", ServerData.platform);
			obj.Add("uid", ServerData.uid);
			obj.Add("server", ServerData.serverNum);
			obj.Add("complete", ruins);
			obj.Add("command", "load");
			string reqStr = JsonWriter.Serialize (obj);

			HttpRequest req = new HttpRequest(HttpUrlFactory.RUINS, this.gameObject, reqStr, (int)HttpRequest.requestType.POST, 0, "ServerConnect");
			StartCoroutine(req.send());
		}

		//ボタンクリックイベント
		[Beebyte.Obfuscator.SkipRenameAttribute] 
		private void open() {
			StartCoroutine(openExe());
		}

		/// <summary>
		/// Only the first call creates the popup: it is added as a child of this object at a fixed
		/// local position and initialised with the selected ruins data, and the open button's
		/// background is mirrored by a negative x scale. Once isOpen is true the coroutine does
		/// nothing.
		/// </summary>
		private IEnumerator openExe() {
			if (!openClicked) {
				openClicked = true;

				if (!isOpen) {
                    // Waits at least until the next frame while openClicked still blocks re-entry.
                    yield return new WaitForSeconds(0.0f);
					GameObject obj = (GameObject)NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Ruins/ruinsPopUpPrefab") as GameObject);
					obj.transform.localPosition = new Vector3(420.0f, 121.0f, -20.0f);
					popUpManager = obj.GetComponent<RuinsPopUpManager>();
					popUpManager.init(this, currentResult);
					isOpen = true;
					
					openButton.transform.FindChild("Background").localScale = new Vector3(-58.0f, 69.0f, 1.0f);
				}
				openClicked = false;
			}
		}

		/// <summary>
		/// Refreshes the open popup with currentResult, or opens it when none exists yet.
		/// </summary>
		private void selectFunc() {
			if (isOpen) {
				if (popUpManager != null) {
					popUpManager.init(this, currentResult);
				} else {
					CCLog.LogError("popUpManager is Null");
				}
			}
			else {
				open();
			}
		}

		//server response
		[Beebyte.Obfuscator.SkipRenameAttribute] 
		public void ServerConnect(string text) {
			ServerData.ServerLoadingDelete();

			string command = null;
			JToken contents = JsonConvert.DeserializeObject<JToken>(text);
			command = contents.Value<string>( "command" );

			// Only "load" and "notice" are handled; any other command just clears the loading
			// indicator.
			switch (command) {
			case "load" :

				ServerData.checkNewPresent( contents );

				// Slides this panel to local y 0 over 0.6 seconds.
				Hashtable html = iTween.Hash("y",0.0f,"time",0.6f,"islocal",true);
				iTween.MoveTo(gameObject,html);

				MAXLEVEL = contents.Value<int>( "MAXLEVEL" );
				stageNum = contents.Value<int>( "stageNum" );
				hammer = contents.Value<int>( "hammer" );

				cash3 = contents.Value<int>( "cashprice3" );
				cash6 = contents.Value<int>( "cashprice6" );
				cash10 = contents.Value<int>( "cashprice10" );

				ruins1.GetComponent<RuinsButtonManager>().init(contents.Value<JToken>( "ruins1" ), this);
				ruins2.GetComponent<RuinsButtonManager>().init(contents.Value<JToken>( "ruins2" ), this);
				ruins3.GetComponent<RuinsButtonManager>().init(contents.Value<JToken>( "ruins3" ), this);
				ruins4.GetComponent<RuinsButtonManager>().init(contents.Value<JToken>( "ruins4" ), this);
				ruins5.GetComponent<RuinsButtonManager>().init(contents.Value<JToken>( "ruins5" ), this);

				// Re-selects the previous button with its fresh token. Because currentRuins equals
				// that button, selectRuins treats it as a repeat click and, with selectfunc true,
				// refreshes the popup. On the first load currentRuins is null, so ruins1 is
				// selected and the popup gets created.
				if (currentRuins != null) {
					if (currentRuins.ruins.CompareTo("ruins1") == 0) {
						selectRuins(ruins1.GetComponent<RuinsButtonManager>(), contents.Value<JToken>( "ruins1" ), true);
					}
					else if (currentRuins.ruins.CompareTo("ruins2") == 0) {
						selectRuins(ruins2.GetComponent<RuinsButtonManager>(), contents.Value<JToken>( "ruins2" ), true);
					}
					else if (currentRuins.ruins.CompareTo("ruins3") == 0) {
						selectRuins(ruins3.GetComponent<RuinsButtonManager>(), contents.Value<JToken>( "ruins3" ), true);
					}
					else if (currentRuins.ruins.CompareTo("ruins4") == 0) {
						selectRuins(ruins4.GetComponent<RuinsButtonManager>(), contents.Value<JToken>( "ruins4" ), true);
					}
					else if (currentRuins.ruins.CompareTo("ruins5") == 0) {
						selectRuins(ruins5.GetComponent<RuinsButtonManager>(), contents.Value<JToken>( "ruins5" ), true);
					}
				}
				else {
					selectRuins(ruins1.GetComponent<RuinsButtonManager>(), contents.Value<JToken>( "ruins1" ), true);
				}

                if (contents.Value<string>("msg") != null)
                {
                    ServerData.showToast(contents.Value<string>("msg"), false);
                }


				// Shared player values are overwritten from the reply, then the currency and
				// stamina displays are refreshed.
				ServerData.gold = contents.Value<Int64>("gold");
				ServerData.advcoin = contents.Value<int>("adcoin");
				ServerData.cash = contents.Value<int>("cash");
				ServerData.stamina = contents.Value<int>("stamina");
				
				ServerData.refreshGoldNCash();
				ServerData.refreshStaminaLocalPush();

				// familycomple is optional; when present its entries are shown as mission toasts.
				JArray familylist = contents.Value<JArray>("familycomple");
				if (familylist != null) {
					MissionCompleteToastFactory.showFamillyMissionToast(familylist,0.0f);
				}

				break;

			case "notice" :
				ServerData.showToast( contents.Value<string>( "msg" ) ,false);
				break;
			}
		}

		/// <summary>
		/// Tapping the already selected button counts as a click: with selectfunc false it calls
		/// open, which does nothing once the popup exists. Choosing a different button refreshes or
		/// opens the popup. currentResult is set before that, so the popup receives the new data.
		/// </summary>
		public void selectRuins(RuinsButtonManager ruins, JToken result, bool selectfunc = false) {
			bool isClick = false;
			if (currentRuins != null) {
				if (currentRuins.Equals(ruins)) {
					isClick = true;
				}
			}
			currentResult = result;
			currentRuins = ruins;
			// All highlights are cleared, then the one whose ruins id matches is lit; an id
			// outside ruins1 to ruins5 leaves none lit.
			ruins1.GetComponent<RuinsButtonManager>().setSelectEffect(false);
			ruins2.GetComponent<RuinsButtonManager>().setSelectEffect(false);
			ruins3.GetComponent<RuinsButtonManager>().setSelectEffect(false);
			ruins4.GetComponent<RuinsButtonManager>().setSelectEffect(false);
			ruins5.GetComponent<RuinsButtonManager>().setSelectEffect(false);
			if (ruins.ruins.CompareTo("ruins1") == 0) {
				ruins1.GetComponent<RuinsButtonManager>().setSelectEffect(true);
			}
			else if (ruins.ruins.CompareTo("ruins2") == 0) {
				ruins2.GetComponent<RuinsButtonManager>().setSelectEffect(true);
			}
			else if (ruins.ruins.CompareTo("ruins3") == 0) {
				ruins3.GetComponent<RuinsButtonManager>().setSelectEffect(true);
			}
			else if (ruins.ruins.CompareTo("ruins4") == 0) {
				ruins4.GetComponent<RuinsButtonManager>().setSelectEffect(true);
			}
			else if (ruins.ruins.CompareTo("ruins5") == 0) {
				ruins5.GetComponent<RuinsButtonManager>().setSelectEffect(true);
			}
			if (isClick) {
				if (selectfunc) {
					selectFunc();
				}
				else {
					open();
				}
			}
			else {
				selectFunc();
			}
		}

		//探索開始
		public void ruinsgoto(int adHour, Int64 playerunit_id) {

            ServerData.ServerLoading();

			Hashtable obj = new Hashtable();
			obj.Add("lang", ServerData.lang);
			obj.Add("svr", ServerData.svr);
			obj.Add("platform", ServerData.platform);
			obj.Add("uid", ServerData.uid);
			obj.Add("server", ServerData.serverNum);
			// Starts an adventure on the selected ruins for adHour hours with the given unit;
			// currentRuins must be set.
			obj.Add("adventure", currentRuins.ruins);
			obj.Add("adhour", adHour);
			obj.Add("playerunit_id", playerunit_id);
			obj.Add("command", "load");
			string reqStr = JsonWriter.Serialize (obj);

			HttpRequest req = new HttpRequest(HttpUrlFactory.RUINS, this.gameObject, reqStr, (int)HttpRequest.requestType.POST, 0, "ServerConnect");
			StartCoroutine(req.send());
		}

		//時間短縮
		[Beebyte.Obfuscator.SkipRenameAttribute] 
		public void ruinsCashComplete() {

            ServerData.ServerLoading();

			Hashtable obj = new Hashtable();
			obj.Add("lang", ServerData.lang);
			obj.Add("svr", ServerData.svr);
			obj.Add("platform", ServerData.platform);
			obj.Add("uid", ServerData.uid);
			obj.Add("server", ServerData.serverNum);
			// Asks the server to finish the running adventure on the selected ruins at once.
			obj.Add("cashComplete", currentRuins.ruins);
			obj.Add("command", "load");
			string reqStr = JsonWriter.Serialize (obj);

			HttpRequest req = new HttpRequest(HttpUrlFactory.RUINS, this.gameObject, reqStr, (int)HttpRequest.requestType.POST, 0, "ServerConnect");
			StartCoroutine(req.send());
		}

		//upgrade
		[Beebyte.Obfuscator.SkipRenameAttribute] 
		public void upgrade () {
			// Opens the upgrade dialog under the scene object named PopUp; upgradeExe sends the
			// actual request.
			GameObject upgradeObj = (GameObject)NGUITools.AddChild (GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Ruins/ruinsUpgradePrefab") as GameObject);
			upgradeObj.GetComponent<RuinsUpgradeManager>().init(this, currentRuins);
		}

		//upgrade
		[Beebyte.Obfuscator.SkipRenameAttribute] 
		public void upgradeExe () {
			ServerData.ServerLoading();

			Hashtable obj = new Hashtable();
			obj.Add("lang", ServerData.lang);
			obj.Add("svr", ServerData.svr);
			obj.Add("platform", ServerData.platform);
			obj.Add("uid", ServerData.uid);
			obj.Add("server", ServerData.serverNum);
			obj.Add("upgrade", currentRuins.ruins);
			obj.Add("command", "load");
			string reqStr = JsonWriter.Serialize (obj);

			HttpRequest req = new HttpRequest(HttpUrlFactory.RUINS, this.gameObject, reqStr, (int)HttpRequest.requestType.POST, 0, "ServerConnect");
			StartCoroutine(req.send());
		}

		//お知らせを閉じる
		[Beebyte.Obfuscator.SkipRenameAttribute] 
		private void close() {
			// Clears the training flag, refreshes the indicators and hides the character panel
			// before destroying this object, which also destroys the popup created as its child.
			ServerData.newTraining = false;
			ServerData.refreshAllIndicator();
			
			ServerData.setCharacterInfoPanel(false);
			
			UnityEngine.Object.Destroy(this.gameObject);
		}

		public void registerNotTouch(bool isRegister){
			// Shows or hides the nottouch child found in Awake.
			notTouchObj.SetActive(isRegister);
		}
}
