using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The ellan point popup of the package shop, special summon and production screens: the player's
/// ellan points and what the change page gives for them (load: "ellanpoint", "price", "itemid",
/// "count"); change spends the price and gives the reward ("rewardtoast"). The screen that opened it
/// refreshes its balances through goldReset.
/// </summary>
public class EllanPointChangeDialog : MonoBehaviour {
	private GameObject returnObj;
	private UILabel pointLabel;
	private UILabel priceLabel;
	private UILabel rewardLabel;
	private UISprite rewardSprite;

	void Awake() {
		Transform panel = transform.FindChild("LabelPanel");
		pointLabel = panel.FindChild("PointLabel").GetComponent<UILabel>();
		priceLabel = panel.FindChild("PriceLabel").GetComponent<UILabel>();
		rewardLabel = panel.FindChild("RewardLabel").GetComponent<UILabel>();
		rewardSprite = transform.FindChild("SpritePanel/RewardSprite").GetComponent<UISprite>();
	}

	void Start() {
		pointLabel.text = string.Format("{0:N0}", ServerData.ellanpoint);
		request("load");
	}

	public void setReturnObj(GameObject returnObj) {
		this.returnObj = returnObj;
	}

	private void request(string command) {
		ServerData.request(this, HttpUrlFactory.CHANGEELLAN, command);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void change() {
		request("change");
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken o = JsonConvert.DeserializeObject<JToken>(text);
		switch (o.Value<string>("command")) {
		case "load":
			ServerData.ellanpoint = o.Value<long>("ellanpoint");
			string itemid = o.Value<string>("itemid");
			pointLabel.text = string.Format("{0:N0}", ServerData.ellanpoint);
			priceLabel.text = string.Format("{0:N0}", o.Value<long>("price"));
			rewardSprite.atlas = ServerData.changeStringToAtlas(itemid);
			rewardSprite.spriteName = itemid;
			rewardLabel.text = "x" + o.Value<int>("count");
			DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
			break;
		case "change":
			ServerData.ellanpoint = o.Value<long>("ellanpoint");
			ServerData.gold = o.Value<long>("gold");
			ServerData.cash = o.Value<int>("cash");
			pointLabel.text = string.Format("{0:N0}", ServerData.ellanpoint);
			ServerData.showRewardToast(o.Value<JToken>("rewardtoast"), null);
			if (returnObj != null) {
				returnObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
			}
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
