/*
 * Second variant of the upgrade stone package popup. It is paired with UpgradeStonePackageItem2
 * cards and uses the load2, purchase2 and close2 commands on the same UPGRADESTONEPACKAGE
 * endpoint. Start hides the dialog off screen and requests the list. ServerConnect then builds
 * five cards, finishes a purchase, closes the popup or shows a notice. Every request sends lang,
 * svr, platform, uid and the command as JSON, and names ServerConnect as the handler on this
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;

public class UpgradeStonePackageManager2 : MonoBehaviour {
	GameObject addPanel;

	private void getInfo() {
		ServerData.ServerLoading();
		Hashtable data = new Hashtable();
		data.Add("lang", ServerData.lang);
		data.Add("svr", ServerData.svr);
		data.Add("platform", ServerData.platform);
		data.Add("uid", ServerData.uid);
		data.Add("command", "load2");
		
		string json = JsonWriter.Serialize(data);
		
		// The reply to load2 builds the cards and only then shows the dialog.
		HttpRequest request =new HttpRequest(HttpUrlFactory.UPGRADESTONEPACKAGE,this.gameObject, json,1,0,"ServerConnect");	
		
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Reached from UpgradeStonePackageItem2.buyExe after its cash check, with the card's id.
	/// </summary>
	public void buy(string id) {
		ServerData.ServerLoading();
		Hashtable data = new Hashtable();
		data.Add("lang", ServerData.lang);
		data.Add("svr", ServerData.svr);
		data.Add("platform", ServerData.platform);
		data.Add("uid", ServerData.uid);
		data.Add("id", id);
		data.Add ("command", "purchase2");
		
		string json = JsonWriter.Serialize(data);
		
		HttpRequest request =new HttpRequest(HttpUrlFactory.UPGRADESTONEPACKAGE,this.gameObject, json,1,0,"ServerConnect");	
		
		StartCoroutine(request.send());
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		
		string command = null;
		// The command echoed in the reply picks the branch. Only the 2-suffixed commands and
		// notice are handled.
		JToken result = JsonConvert.DeserializeObject<JToken>(text);	
		command = result.Value<string> ("command");
		
		switch ( command ) {
		case "load2" :{
			// Needs at least five entries. Cards from the upgradeStoneItemButton2 prefab are
			// placed 205 units apart, from -410 to 410.
			JArray results = result.Value<JArray>("upgradestoneInfoList");
 
			GameObject tmpObj = ResourceFactory.Load("prefabs/Retention/upgradeStoneItemButton2") as GameObject;
			GameObject sbShow = NGUITools.AddChild(addPanel, tmpObj);
			sbShow.GetComponent<UpgradeStonePackageItem2>().init(results[0], this);
			sbShow.transform.localPosition = new Vector3(-410,0,0);
			
			GameObject sbShow2 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow2.GetComponent<UpgradeStonePackageItem2>().init(results[1], this);
			sbShow2.transform.localPosition = new Vector3(-205,0,0);
			
			GameObject sbShow3 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow3.GetComponent<UpgradeStonePackageItem2>().init(results[2], this);
			sbShow3.transform.localPosition = new Vector3(0,0,0);
			
			GameObject sbShow4 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow4.GetComponent<UpgradeStonePackageItem2>().init(results[3], this);
			sbShow4.transform.localPosition = new Vector3(205,0,0);
			
			GameObject sbShow5 = NGUITools.AddChild(addPanel, tmpObj);
			sbShow5.GetComponent<UpgradeStonePackageItem2>().init(results[4], this);
			sbShow5.transform.localPosition = new Vector3(410,0,0);

			// The dialog moves to the center and plays its scale-up only once all five cards are
			// added.
			this.transform.localPosition = Vector3.zero; DialogPopUpAnimation.scaleUpDialog(this.gameObject, true, false);
		} break;
		case "purchase2": {
			ServerData.showToast (Lang.getString ("CL01569"), false);
			ServerData.viewmap ();
			
			// The Tapjoy currency event uses its own fixed Korean label, separate from the first
			// popup's, so the two packages are tracked apart.
			if(ServerData.isTapjoyOn) {
				JToken cashdata = result.Value<JToken> ("tapjoycashdata");
				
				string p1 = "강화석패키지2";
				string p2 = TapjoyUnityManager.getCashParameter(cashdata);
				TapjoyUnityManager.trackEvent("Currency", "루비", p1, p2, 0);
				Debug.Log(p1 + " / " + p2);
			}
			
			Destroy(this.gameObject);
		} break;
		case "close2": {
			Destroy(this.gameObject);
		} break;
		// A notice shows the server message as a toast without closing the popup.
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		// The popup is removed when the close2 reply arrives in ServerConnect.
		ServerData.ServerLoading();
		Hashtable data = new Hashtable();
		data.Add("lang", ServerData.lang);
		data.Add("svr", ServerData.svr);
		data.Add("platform", ServerData.platform);
		data.Add("uid", ServerData.uid);
		data.Add ("command", "close2");
		
		string json = JsonWriter.Serialize(data);
		
		HttpRequest request =new HttpRequest(HttpUrlFactory.UPGRADESTONEPACKAGE,this.gameObject, json,1,0,"ServerConnect");	
		
		StartCoroutine(request.send());
	}

	private void Start() {
		// The dialog starts at tenth scale and y 2000 so nothing shows before the list loads.
		this.transform.localScale = new Vector3 (0.1f, 0.1f, 1f);
		this.transform.localPosition = new Vector3 (0f, 2000f, 0f);
		getInfo ();
	}
	
	void Awake() {
		addPanel = transform.FindChild ("AddPanel").gameObject;
	}
}
