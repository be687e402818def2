using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The personal raid dialog: the list of raid bosses open to the player (myType "RaidList") or the
/// bosses the player summoned ("SummonList"), from the raid page ("raidlist" / "summonlist": "list").
/// A boss's join opens its raid screen ("raidinfo" by id); the team chosen there asks "joinload",
/// which names the boss for the raid battle and goes to its scene.
/// </summary>
public class PersonalRaidManager : MonoBehaviour {
	public string myType = "RaidList";

	private UIGrid listGrid;
	private GameObject joinPanel;

	void Awake() {
		listGrid = transform.FindChild("ListPanel/Grid").GetComponent<UIGrid>();
		joinPanel = transform.FindChild("JoinPanel").gameObject;
	}

	void Start() {
		request("raidlist", 0);
	}

	private void request(string command, long id) {
		Hashtable extra = new Hashtable();
		if (id != 0) {
			extra.Add("id", id);
		}
		ServerData.request(this, HttpUrlFactory.PRAID, command, extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void raidListClicked() {
		myType = "RaidList";
		request("raidlist", 0);
	}

	[Beebyte.Obfuscator.SkipRename]
	void summonListClicked() {
		myType = "SummonList";
		request("summonlist", 0);
	}

	public void raid_info(long id) {
		request("raidinfo", id);
	}

	public void requestjoinLoad(long id) {
		request("joinload", id);
	}

	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "raidlist":
		case "summonlist":
			ServerData.deleteItem(listGrid.gameObject);
			JArray list = result.Value<JArray>("list");
			GameObject prefab = ResourceFactory.Load("prefabs/PersonalRaid/personalRaidListPrefab") as GameObject;
			for (int i = 0; list != null && i < list.Count; i++) {
				NGUITools.AddChild(listGrid.gameObject, prefab).GetComponent<PersonalRaidBossListItem>().init(list[i], this);
			}
			listGrid.Reposition();
			break;
		case "raidinfo":
			ServerData.deleteItem(joinPanel);
			NGUITools.AddChild(joinPanel, ResourceFactory.Load("prefabs/PersonalRaid/personalRaidJoinPrefab") as GameObject).GetComponent<PersonalRaidJoinManager>().init(result, this);
			break;
		case "joinload":
			ServerData.personalRaidBoss = result.Value<int>("id");
			ServerData.raidBossSummoner = result.Value<string>("summonname");
			ServerData.SceneLoading(3f, "personalraid", true);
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
