/*
 * Popup offering five upgrade stone packages. Start parks the dialog small and off screen, then
 * requests the list with the load command. Every request carries lang, svr, platform, uid and a
 * command, is serialized with JsonFx and sent to UPGRADESTONEPACKAGE. The response goes to
 * ServerConnect, which removes the loading indicator and branches on the command echoed back.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;

public class UpgradeStonePackageManager : MonoBehaviour {
	GameObject addPanel;

	private void getInfo() {
		CCLog.Log("getinfo");
		ServerData.ServerLoading();
		Hashtable data = new Hashtable();
		data.Add("lang", ServerData.lang);
		data.Add("svr", ServerData.svr);
		data.Add("platform", ServerData.platform);
		data.Add("uid", ServerData.uid);
		data.Add("command", "load");
		
		string json = JsonWriter.Serialize(data);
		
		// This GameObject and the method name ServerConnect are handed to HttpRequest, so the
		// reply returns to this class.
		HttpRequest request =new HttpRequest(HttpUrlFactory.UPGRADESTONEPACKAGE,this.gameObject, json,1,0,"ServerConnect");	
		
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Called by a package card with its id. The popup closes only when the purchase reply arrives.
	/// </summary>
	public void buy(string id) {
		ServerData.ServerLoading();
		Hashtable data = new Hashtable();
		data.Add("lang", ServerData.lang);
		data.Add("svr", ServerData.svr);
		data.Add("platform", ServerData.platform);
		data.Add("uid", ServerData.uid);
		data.Add("id", id);
		data.Add ("command", "purchase");
		
		string json = JsonWriter.Serialize(data);
		
		HttpRequest request =new HttpRequest(HttpUrlFactory.UPGRADESTONEPACKAGE,this.gameObject, json,1,0,"ServerConnect");	
		
		StartCoroutine(request.send());
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		
		string command = null;
		// The reply is parsed into a JToken whose command field selects the branch, and a command
		// not listed here does nothing.
		JToken result = JsonConvert.DeserializeObject<JToken>(text);	
		command = result.Value<string> ("command");
		
		switch ( command ) {
		case "load" :{
			// The list must hold at least five entries. Only indexes 0 to 4 are shown, at x =
			// -410, -205, 0, 205 and 410 (205 apart).
			JArray results = result.Value<JArray>("upgradestoneInfoList");
 
			GameObject tmpObj = ResourceFactory.Load("prefabs/Retention/upgradeStoneItemButton") as GameObject;
			GameObject sbShow = NGUITools.AddChild(addPanel, tmpObj);
			sbShow.GetComponent<UpgradeStonePackageItem>().init(results[0], this);
			sbShow.transform.localPosition = new Vector3(-410,0,0);
			
			GameObject sbShow2 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow2.GetComponent<UpgradeStonePackageItem>().init(results[1], this);
			sbShow2.transform.localPosition = new Vector3(-205,0,0);
			
			GameObject sbShow3 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow3.GetComponent<UpgradeStonePackageItem>().init(results[2], this);
			sbShow3.transform.localPosition = new Vector3(0,0,0);
			
			GameObject sbShow4 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow4.GetComponent<UpgradeStonePackageItem>().init(results[3], this);
			sbShow4.transform.localPosition = new Vector3(205,0,0);
			
			GameObject sbShow5 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow5.GetComponent<UpgradeStonePackageItem>().init(results[4], this);
			sbShow5.transform.localPosition = new Vector3(410,0,0);

			// The popup is brought back to the center and scaled up only after the cards exist.
			this.transform.localPosition = Vector3.zero; DialogPopUpAnimation.scaleUpDialog(this.gameObject, true, false);
		} break;
		case "purchase": {
			ServerData.showToast (Lang.getString ("CL01569"), false);
			ServerData.viewmap ();
			
			// With Tapjoy on, the purchase is reported as a currency event using a fixed Korean
			// label and a parameter built from tapjoycashdata.
			if(ServerData.isTapjoyOn) {
				JToken cashdata = result.Value<JToken> ("tapjoycashdata");
				
				string p1 = "강화석패키지";
				string p2 = TapjoyUnityManager.getCashParameter(cashdata);
				TapjoyUnityManager.trackEvent("Currency", "루비", p1, p2, 0);
				Debug.Log(p1 + " / " + p2);
			}
			
			Destroy(this.gameObject);
		} break;
		case "close": {
			Destroy(this.gameObject);
		} break;
		// A notice shows the server message as a toast and leaves the popup open.
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		// The popup is destroyed only when the server answers with close, not at the moment of the
		// tap.
		ServerData.ServerLoading();
		Hashtable data = new Hashtable();
		data.Add("lang", ServerData.lang);
		data.Add("svr", ServerData.svr);
		data.Add("platform", ServerData.platform);
		data.Add("uid", ServerData.uid);
		data.Add ("command", "close");
		
		string json = JsonWriter.Serialize(data);
		
		HttpRequest request =new HttpRequest(HttpUrlFactory.UPGRADESTONEPACKAGE,this.gameObject, json,1,0,"ServerConnect");	
		
		StartCoroutine(request.send());
	}

	private void Start() {
		// Tiny scale and a y of 2000 keep the dialog out of view until the load reply positions
		// it.
		this.transform.localScale = new Vector3 (0.1f, 0.1f, 1f);
		this.transform.localPosition = new Vector3 (0f, 2000f, 0f);
		getInfo ();
	}
	
	void Awake() {
		addPanel = transform.FindChild ("AddPanel").gameObject;
	}
}
