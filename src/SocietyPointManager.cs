using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The friend list's society point summon: a hero for pointPrice society points. The friend page
/// (command societysummon) spends the points and answers the drawn hero ("list") and the points
/// left; the hero is shown as a shop draw and the friend list reloads.
/// </summary>
public class SocietyPointManager : MonoBehaviour {
	private FriendListPanel parent;
	private int pointPrice;
	private UILabel priceLabel;
	private UILabel pointLabel;

	void Awake() {
		priceLabel = transform.FindChild("LabelPanel/PriceLabel").GetComponent<UILabel>();
		pointLabel = transform.FindChild("LabelPanel/PointLabel").GetComponent<UILabel>();
	}

	public void init(FriendListPanel parent, int pointPrice) {
		this.parent = parent;
		this.pointPrice = pointPrice;
		priceLabel.text = pointPrice.ToString();
		pointLabel.text = ServerData.societypoint + "/" + ServerData.SOCIETYPOINTMAX;
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}

	[Beebyte.Obfuscator.SkipRename]
	void ok() {
		if (ServerData.societypoint < pointPrice) {
			ServerData.showToast(Lang.getString("CL01350"), false);
			return;
		}
		if (!parent.isGetUnit(1)) {
			return;
		}
		ServerData.request(this, HttpUrlFactory.FRIEND, "societysummon");
	}

	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "societysummon":
			ServerData.societypoint = result.Value<int>("societypoint");
			GameObject dialog = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ShopDialog/ShopRandomPickDialog") as GameObject, 50f);
			dialog.GetComponent<ShopRandomPickDialog>().init(result.Value<JArray>("list"), "soci_unit");
			parent.requestFriendLoad();
			close();
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy(gameObject);
	}
}
