using Newtonsoft.Json.Linq;

/// <summary>
/// One player who asked to be the player's friend, in the friend invitation panel: the player's card
/// with accept and refuse, both sent through the panel.
/// </summary>
public class RequestFriendItemButton : RecommendFriendItemButton {
	private FriendInvitationPanel requestParent;

	public new void init(FriendInvitationPanel requestParent, JToken token) {
		this.requestParent = requestParent;
		show(token);
	}

	[Beebyte.Obfuscator.SkipRename]
	void accept() {
		requestParent.requestFriendAdd(uid);
	}

	[Beebyte.Obfuscator.SkipRename]
	void refuse() {
		requestParent.requestRefusalFriend(uid);
	}
}
