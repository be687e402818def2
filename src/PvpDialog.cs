using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The PvP lobby (PVP, PVP_PROTO01 or RELAYPVP): the player's rank, score and tickets and the
/// ranking ("load" on the PvP or relay PvP page: "ranking", "score", "ticket", "maxticket" and the
/// ranking "list"). Start goes to the battle scene of the type, reward opens the reward dialog with
/// the lists of the same reply.
/// </summary>
public class PvpDialog : MonoBehaviour {
	public string pvpType { get; set; }

	private JToken loadResult;
	private UIGrid rankGrid;
	private UILabel rankLabel;
	private UILabel scoreLabel;
	private UILabel ticketLabel;

	void Awake() {
		rankGrid = transform.FindChild("RankPanel/Grid").GetComponent<UIGrid>();
		Transform labelPanel = transform.FindChild("LabelPanel");
		rankLabel = labelPanel.FindChild("RankLabel").GetComponent<UILabel>();
		scoreLabel = labelPanel.FindChild("ScoreLabel").GetComponent<UILabel>();
		ticketLabel = labelPanel.FindChild("TicketLabel").GetComponent<UILabel>();
	}

	// The relay lobby's own prefab (InterfaceManager.relayPvpClicked) is opened without a type: it is the relay lobby.
	void Start() {
		if (pvpType == null) {
			setPvpType("RELAYPVP");
		}
	}

	public void setPvpType(string pvpType) {
		this.pvpType = pvpType;
		Hashtable extra = new Hashtable();
		extra.Add("pvptype", pvpType);
		ServerData.request(this, pvpType == "RELAYPVP" ? HttpUrlFactory.RELAY_PVP : HttpUrlFactory.PVP, "load", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "load":
			loadResult = result;
			rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), result.Value<int>("ranking").ToString());
			scoreLabel.text = LangFormatString.formatString(Lang.getString("CL00171"), ServerData.getNumberFormatComma(result.Value<int>("score")));
			ticketLabel.text = result.Value<int>("ticket") + "/" + result.Value<int>("maxticket");
			ServerData.deleteItem(rankGrid.gameObject);
			JArray list = result.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/PVP/pvpRankingItemButton") as GameObject;
			for (int i = 0; list != null && i < list.Count; i++) {
				GameObject row = NGUITools.AddChild(rankGrid.gameObject, prefab);
				// A row named with "relay" opens the relay PvP detail of the player.
				row.name = (pvpType == "RELAYPVP" ? "relay" : string.Empty) + "pvpRankingItemButton" + i;
				row.GetComponent<RankingItemButton>().init(list[i]);
			}
			rankGrid.Reposition();
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void start() {
		if (pvpType == "RELAYPVP") {
			ServerData.SceneLoading(3f, "relaypvp", true);
		} else if (pvpType == "PVP_PROTO01") {
			ServerData.SceneLoading(3f, "pvpproto01", true);
		} else {
			ServerData.SceneLoading(3f, "pvp", true);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void reward() {
		if (loadResult == null) {
			return;
		}
		GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/PVP/pvpRewardDialog") as GameObject, 50f);
		obj.GetComponent<PvpRewardDialogManager>().init(loadResult.Value<JArray>("ranklist"), loadResult.Value<JArray>("dailylist"), loadResult.Value<JArray>("ranktablelist"), loadResult.Value<JArray>("legendlist"));
	}

	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy(gameObject);
	}
}
