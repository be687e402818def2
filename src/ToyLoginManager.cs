using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using EVNEREN;
using NPA;
using HTTPREQUEST;

/// <summary>
/// Sign-in and data load behind the title screen. IntroAnim hands itself over in init, which signs
/// in through the platform account; startDataLoad checks the data versions, downloads the table and
/// language archives that changed, unzips and parses them, registers the content bundles that the
/// bundle list names and downloads the common ones, then lets the title be tapped; the tap
/// calls startToy, which logs the account in to the game server and walks it into the town.
/// </summary>
public class ToyLoginManager : MonoBehaviour, INPListener
{
	private IntroAnim intro;
	private bool isDirectLogin;
	private bool isSignedIn;
	private bool isDataLoaded;
	private bool isStartRequested;
	private bool isLoginSent;

	private string csvVersion;
	private string langVersion;
	private string csvFileName;
	private string langFileName;
	private string bundleFileName;

	private Dictionary<string, string> tableTexts = new Dictionary<string, string>();

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// isDirectLogin: the account was chosen before (auto_login), so the game logs in as soon as the
	/// data is loaded, without waiting for the tap.
	/// </summary>
	public void init(IntroAnim intro, bool isDirectLogin)
	{
		this.intro = intro;
		this.isDirectLogin = isDirectLogin;
		isStartRequested = false;
		isLoginSent = false;
		isSignedIn = false;
		NPAccount.Instance.Login(this);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void OnResult(NPResult npResult)
	{
		int errorCode = npResult.resultJson["errorCode"].AsInt;
		if(errorCode != 0) {
			ServerData.UserNotifyDialog((string)npResult.resultJson["errorText"] + " (" + errorCode + ")");
			return;
		}
		if(npResult.requestTag == NPRequestTypeTag.Login) {
			ServerData.account = (string)npResult.resultJson["result"]["npsn"];
			ServerData.npaCode = (string)npResult.resultJson["result"]["npacode"];
			ServerData.npToken = (string)npResult.resultJson["result"]["nptoken"];
			ServerData.loginType = (string)npResult.resultJson["result"]["logintype"];
			isSignedIn = true;
			if(isStartRequested || (isDirectLogin && isDataLoaded)) {
				startToy(isDirectLogin);
			}
		}
	}

	public void startDataLoad()
	{
		setProgress(string.Empty);
		Hashtable send = new Hashtable();
		send.Add("lang", ServerData.lang);
		send.Add("svr", ServerData.svr);
		send.Add("platform", ServerData.platform);
		send.Add("command", "version");
		string sendData = JsonFx.Json.JsonWriter.Serialize(send);
		HttpRequest request = new HttpRequest(HttpUrlFactory.VERSION, gameObject, sendData, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Called by the title tap. Waits for the sign-in and the data when they are not done yet.
	/// </summary>
	public void startToy(bool isDirectLogin)
	{
		if(!isSignedIn || !isDataLoaded) {
			isStartRequested = true;
			return;
		}
		if(isLoginSent) {
			return;
		}
		isLoginSent = true;
		isStartRequested = false;

		ServerData.ServerLoading();
		Hashtable send = new Hashtable();
		send.Add("lang", ServerData.lang);
		send.Add("svr", ServerData.svr);
		send.Add("platform", ServerData.platform);
		send.Add("os", ServerData.os);
		send.Add("osversion", ServerData.osVersion);
		send.Add("country", ServerData.country);
		send.Add("market", ServerData.market);
		send.Add("device", ServerData.device);
		send.Add("account", ServerData.account);
		send.Add("npacode", ServerData.npaCode);
		send.Add("nptoken", ServerData.npToken);
		send.Add("logintype", ServerData.loginType);
		send.Add("command", "login");
		string sendData = JsonFx.Json.JsonWriter.Serialize(send);
		HttpRequest request = new HttpRequest(HttpUrlFactory.USER, gameObject, sendData, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	private void setProgress(string text)
	{
		if(intro != null) {
			intro.getProgressLabel().text = text;
		}
	}

	IEnumerator downloadData()
	{
		string csvPath = Application.persistentDataPath + "/csvFile";
		string langPath = Application.persistentDataPath + "/" + ServerData.getSaveLangFileName();

		if(PlayerPrefs.GetString("csvversion") != csvVersion || !File.Exists(csvPath)) {
			WWW www = new WWW(HttpUrlFactory.DATA_URL + csvFileName);
			while(!www.isDone) {
				setProgress("(1/2) " + (int)(www.progress * 100) + "%");
				yield return null;
			}
			if(www.error != null) {
				metadataErrorPopUp(www.error);
				yield break;
			}
			File.WriteAllBytes(csvPath, www.bytes);
			PlayerPrefs.SetString("csvversion", csvVersion);
		}

		if(PlayerPrefs.GetString("langversion") != langVersion || !File.Exists(langPath)) {
			WWW www = new WWW(HttpUrlFactory.DATA_URL + langFileName);
			while(!www.isDone) {
				setProgress("(2/2) " + (int)(www.progress * 100) + "%");
				yield return null;
			}
			if(www.error != null) {
				metadataErrorPopUp(www.error);
				yield break;
			}
			File.WriteAllBytes(langPath, www.bytes);
			PlayerPrefs.SetString("langversion", langVersion);
		}
		setProgress(string.Empty);

		// The language tables come first: the names and content descriptions are looked up through Lang,
		// so a language read again (a change from the options) has the data tables read again after it.
		if(Lang.koreanHashGen.Count <= 0) {
			ServerData.unitidAtkNum2AttackModelHash.Clear();
			ServerData.itemId2BaseItemModelHash.Clear();
			ServerData.unitidGrade2UnitBaseStatModelHash.Clear();
			ServerData.bufid2BufComponentDataHash.Clear();
			ServerData.unitid2PassiveBufModelHash.Clear();
			ServerData.unitidEnchantLevel2MarkItemModelHash.Clear();
			ServerData.contentDescDataHasg.Clear();
			unZip(langPath);
			FileDecryptManager decryptManager = new FileDecryptManager();
			if(!decryptManager.parseToCsvString(tableTexts["csvstring"], 0)
				|| !decryptManager.parseToTableString(tableTexts["tablestring"], 0)
				|| !decryptManager.parseToClientString(tableTexts["clientstring"], 0)) {
				yield break;
			}
		}
		yield return null;

		if(ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
			unZip(csvPath);
			FileDecryptManager decryptManager = new FileDecryptManager();
			decryptManager.parseToAttackModel(AESManager.aesDecrypt(tableTexts["atkdata"]), csvVersion);
			decryptManager.parseToBaseItemModel(AESManager.aesDecrypt(tableTexts["itemdata"]));
			decryptManager.parseToBaseStatModel(AESManager.aesDecrypt(tableTexts["unitdata"]));
			decryptManager.parseToBufCompnentData(AESManager.aesDecrypt(tableTexts["bufdata"]));
			decryptManager.parseToPassiveBufModel(AESManager.aesDecrypt(tableTexts["unitpassive"]));
			decryptManager.parseToMarkItemModel(AESManager.aesDecrypt(tableTexts["weaponenchantdata"]));
			decryptManager.parseToContentDesc(AESManager.aesDecrypt(tableTexts["contentdesc"]));
		}
		tableTexts.Clear();

		// The bundle list (rows "name,version,loading type" after a header) names every content
		// bundle that ResourceFactory loads from. Each is registered; the COMMON ones are downloaded
		// now, the TOWN and BATTLE ones by the scene that needs them (TownLoader, CutSceneManager).
		string bundleUrl = HttpUrlFactory.getAssetBundleUrl();
		WWW list = new WWW(bundleUrl + bundleFileName);
		yield return list;
		if(list.error != null) {
			metadataErrorPopUp(list.error);
			yield break;
		}
		string[] rows = list.text.Trim().Split('\n');
		for(int i = 1; i < rows.Length; i++) {
			string[] tokens = rows[i].Trim().Split(',');
			if(ResourceFactory.isAssetBundleLoaded(tokens[0])) {
				continue;
			}
			CCAssetBundle bundle = new CCAssetBundle();
			bundle.bundleName = tokens[0];
			int.TryParse(tokens[1], out bundle.version);
			bundle.loadingType = (CCAssetBundle.LOADING_TYPE)System.Enum.Parse(typeof(CCAssetBundle.LOADING_TYPE), tokens[2]);
			ResourceFactory.cacheLoadedAssetBundle(bundle.bundleName, bundle);
			if(bundle.loadingType != CCAssetBundle.LOADING_TYPE.COMMON) {
				continue;
			}
			WWW www = WWW.LoadFromCacheOrDownload(bundleUrl + bundle.bundleName, bundle.version);
			while(!www.isDone) {
				setProgress("(" + i + "/" + (rows.Length - 1) + ")");
				yield return null;
			}
			if(www.error != null) {
				metadataErrorPopUp(www.error);
				yield break;
			}
			bundle.assetBundle = www.assetBundle;
			bundle.isDone = true;
			www.Dispose();
		}
		setProgress(string.Empty);

		if(intro != null) {
			intro.printCsvVersion(csvVersion);
			intro.printLangVersion(langVersion);
			intro.showTouchLabel();
		}
		isDataLoaded = true;
		if(isStartRequested || isDirectLogin) {
			startToy(isDirectLogin);
		}
	}

	/// <summary>
	/// Reads every file of the archive, keyed by its name without the extension.
	/// </summary>
	private void unZip(string zipPath)
	{
		using(ZipFile zip = new ZipFile(zipPath)) {
			foreach(ZipEntry entry in zip) {
				if(!entry.IsFile) {
					continue;
				}
				using(StreamReader reader = new StreamReader(zip.GetInputStream(entry), System.Text.Encoding.UTF8, true)) {
					tableTexts[Path.GetFileNameWithoutExtension(entry.Name)] = reader.ReadToEnd();
				}
			}
		}
	}

	void metadataErrorPopUp(string error)
	{
		ServerData.ServerLoadingDelete();
		ServerData.UserNotifyDialog(Lang.getFixedString("WINGS01511") + "\n" + error);
	}

	void requestLoadServerData()
	{
		ServerData.requestWithoutLoading(this, HttpUrlFactory.ACCOUNTMANAGE, "loadserverdata");
	}

	void requestSetChannel()
	{
		Hashtable extra = new Hashtable();
		extra.Add("account", ServerData.account);
		extra.Add("connectvalue", ServerData.connectValue);
		ServerData.requestWithoutLoading(this, HttpUrlFactory.CHANNEL, "channelset", extra);
	}

	void requestViewMap()
	{
		Hashtable send = new Hashtable();
		send.Add("lang", ServerData.lang);
		send.Add("svr", ServerData.svr);
		send.Add("platform", ServerData.platform);
		send.Add("os", ServerData.os);
		send.Add("uid", ServerData.uid);
		send.Add("account", ServerData.account);
		send.Add("connectvalue", ServerData.connectValue);
		send.Add("shardingsvr", ServerData.shardingServer);
		send.Add("logsvr", ServerData.logServer);
		send.Add("logkey", ServerData.logKey);
		send.Add("town", ServerData.CurrentTown);
		string sendData = JsonFx.Json.JsonWriter.Serialize(send);
		HttpRequest request = new HttpRequest(HttpUrlFactory.VIEWMAP, gameObject, sendData, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		string command = result.Value<string>("command");
		switch(command) {
		case "version":
			csvVersion = result.Value<string>("csvversion");
			langVersion = result.Value<string>("langversion");
			csvFileName = result.Value<string>("csvfile");
			langFileName = result.Value<string>("langfile");
			bundleFileName = result.Value<string>("bundlefile");
			StartCoroutine(downloadData());
			break;
		case "login":
			ServerData.uid = result.Value<string>("uid");
			ServerData.account = result.Value<string>("account");
			ServerData.connectValue = result.Value<string>("connectvalue");
			ServerData.playerName = result.Value<string>("playername");
			ServerData.serverNum = result.Value<string>("server");
			if(result.Value<string>("town") != null) {
				ServerData.CurrentTown = result.Value<string>("town");
			}
			string heroid = result.Value<string>("heroid");
			if(string.IsNullOrEmpty(heroid)) {
				// A new account has no hero yet: it starts with the opening story, which leads to
				// the tutorial and the hero choice. The story's steps come with the reply.
				ServerData.cutSceneData = result.Value<JArray>("scenarioData");
				ServerData.ServerLoadingDelete();
				Application.LoadLevel("introAnimation");
			}
			else {
				ServerData.heroid = heroid;
				requestLoadServerData();
			}
			break;
		case "loadserverdata":
			ServerData.firstHero = result.Value<string>("firsthero");
			JArray tab = result.Value<JArray>("playerexptable");
			ServerData.PLAYERMAXLEVEL = tab.Count;
			ServerData.playerExpTabel = new long[tab.Count];
			for(int i = 0; i < tab.Count; i++) {
				ServerData.playerExpTabel[i] = long.Parse(tab[i].ToString());
			}
			// The units' experience per grade and level, as the tutorial battle reads it from the same reply.
			JArray unitTab = result.Value<JArray>("unitexptable");
			ServerData.expTable = new long[unitTab.Count, unitTab[0].Value<JArray>().Count];
			for(int i = 0; i < unitTab.Count; i++) {
				JArray row = unitTab[i].Value<JArray>();
				for(int j = 0; j < row.Count; j++) {
					ServerData.expTable[i, j] = long.Parse(row[j].ToString());
				}
			}
			JArray levels = result.Value<JArray>("transcendancelevel_list");
			ServerData.UNITMAXLEVEL_ARRAY.Clear();
			if(levels != null) {
				for(int i = 0; i < levels.Count; i++) {
					int value = 0;
					int.TryParse(levels[i].ToString(), out value);
					ServerData.UNITMAXLEVEL_ARRAY.Add(value);
				}
			}
			requestSetChannel();
			break;
		case "channelset":
			ServerData.channel = result.Value<int>("channel");
			ServerData.connectTime = result.Value<long>("connecttime");
			requestViewMap();
			break;
		case "viewmap":
			ServerData.setUserinfo(result);
			if(result.Value<string>("town") != null) {
				ServerData.CurrentTown = result.Value<string>("town");
			}
			ServerData.ServerLoadingDelete();
			ServerData.SceneLoading(3.0f, "town", true);
			break;
		case "inspection":
			ServerData.ServerLoadingDelete();
			ServerData.UserNotifyDialog(result.Value<string>("content"), gameObject, "banPlayerCallback");
			break;
		case "ban":
			ServerData.ServerLoadingDelete();
			ServerData.UserNotifyDialog(result.Value<string>("reason"), gameObject, "banPlayerCallback");
			break;
		case "notice":
			ServerData.ServerLoadingDelete();
			isLoginSent = false;
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void banPlayerCallback()
	{
		Application.Quit();
	}
}
