using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// One friend in the friend list: the player's card with send (society points, once a day: "issend"
/// is 1 when sent already) and delete, both sent through the list.
/// </summary>
public class GameFriendItemButton : RecommendFriendItemButton {
	private FriendListPanel listParent;
	private GameObject sendButtonObj;

	public void init(FriendListPanel listParent, JToken token) {
		this.listParent = listParent;
		show(token);
		sendButtonObj = transform.FindChild("ButtonPanel/SendButton").gameObject;
		sendButtonObj.SetActive(token.Value<int>("issend") != 1);
	}

	[Beebyte.Obfuscator.SkipRename]
	void send() {
		listParent.send(uid);
	}

	[Beebyte.Obfuscator.SkipRename]
	void delete() {
		listParent.deleteFriend(uid);
	}
}
