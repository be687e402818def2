using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The popup that offers stamina for rubies when a stage cannot be entered: ok asks the shop page
/// (command staminaPurchase); too few rubies open the ruby purchase dialog.
/// </summary>
public class StaminaPurchaseManager : MonoBehaviour {
	private GameObject returnObj;

	void Start() {
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}

	public void init(GameObject returnObj) {
		this.returnObj = returnObj;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ok() {
		ServerData.request(this, HttpUrlFactory.SHOP, "staminaPurchase");
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken o = JsonConvert.DeserializeObject<JToken>(text);
		switch (o.Value<string>("command")) {
		case "staminaPurchase":
			ServerData.stamina = o.Value<int>("stamina");
			ServerData.cash = o.Value<int>("cash");
			ServerData.showToast(o.Value<string>("msg"));
			if (o.Value<bool>("quest")) {
				ServerData.npcrefresh(o.Value<JToken>("questObj"));
			}
			ServerData.refreshGoldNCash();
			if (returnObj != null) {
				returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
			}
			close();
			break;
		case "staminaPurchaseFailed":
			ServerData.rubyPurchaseDialog(returnObj);
			close();
			break;
		case "notice":
			ServerData.showToast(o.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		Destroy(gameObject);
	}
}
