using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One recommended or found player in the friend invitation panel: name, level, guild and leader
/// hero ("uid", "name", "level", "guild", "leaderid"). Add sends a friend request through the panel,
/// which reports back in friendAddCallback; a tap on the card opens the player's detail.
/// </summary>
public class RecommendFriendItemButton : MonoBehaviour {
	protected string uid;

	private FriendInvitationPanel invitationParent;
	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel guildLabel;
	private UISprite leaderSprite;
	private GameObject addButtonObj;
	private GameObject requestedObj;

	void Awake() {
		Transform labelPanel = transform.FindChild("LabelPanel");
		nameLabel = labelPanel.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = labelPanel.FindChild("LevelLabel").GetComponent<UILabel>();
		guildLabel = labelPanel.FindChild("GuildLabel").GetComponent<UILabel>();
		leaderSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		addButtonObj = transform.FindChild("ButtonPanel/AddButton").gameObject;
		requestedObj = transform.FindChild("ButtonPanel/RequestedSprite").gameObject;
	}

	public void init(FriendInvitationPanel invitationParent, JToken token) {
		this.invitationParent = invitationParent;
		show(token);
		addButtonObj.SetActive(true);
		requestedObj.SetActive(false);
	}

	/// <summary>
	/// Fills the player's card from a friend list entry.
	/// </summary>
	protected void show(JToken token) {
		uid = token.Value<string>("uid");
		nameLabel.text = token.Value<string>("name");
		levelLabel.text = "Lv." + token.Value<int>("level");
		string guild = token.Value<string>("guild");
		guildLabel.text = string.IsNullOrEmpty(guild) || guild.ToLower() == "null" ? string.Empty : guild;
		string leaderid = token.Value<string>("leaderid");
		if (!string.IsNullOrEmpty(leaderid)) {
			UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[leaderid] as UnitBaseStatModel;
			leaderSprite.atlas = ServerData.changeStringToAtlas(leaderid);
			leaderSprite.spriteName = stat != null ? stat.prefabs : leaderid;
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void add() {
		invitationParent.requestFriendWaitAdd(uid, this);
	}

	/// <summary>
	/// The panel's answer to add: a sent request replaces the add button with the requested mark.
	/// </summary>
	public void friendAddCallback(bool success) {
		if (success) {
			addButtonObj.SetActive(false);
			requestedObj.SetActive(true);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void view() {
		StartCoroutine(delayShowDetail());
	}

	private IEnumerator delayShowDetail() {
		ServerData.dialogFadeIn();
		yield return new WaitForSeconds(0.3f);
		GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject, 50f, default(Vector3));
		obj.GetComponent<FriendDetailDialog>().init(uid, "STAGE");
		ServerData.dialogFadeIn(false);
	}
}
