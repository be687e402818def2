using UnityEngine;
using EVNEREN;

/// <summary>
/// The black market's coin popup (honor coins, adventure coins, god jail badges): the coin, its name
/// and the player's balance of it.
/// </summary>
public class BlackMarketPopUpManager : MonoBehaviour {
	private UISprite coinSprite;
	private UILabel nameLabel;
	private UILabel countLabel;

	void Awake() {
		Transform panel = transform.FindChild("Panel");
		coinSprite = panel.FindChild("CoinSprite").GetComponent<UISprite>();
		nameLabel = panel.FindChild("NameLabel").GetComponent<UILabel>();
		countLabel = panel.FindChild("CountLabel").GetComponent<UILabel>();
	}

	public void init(string coinType, BlackMarketDialog marketParent) {
		coinSprite.spriteName = coinType;
		nameLabel.text = Lang.getString(coinType);
		long balance = 0;
		switch(coinType) {
		case "HONOR_COIN":
			balance = ServerData.hcoin;
			break;
		case "ADVEN_COIN":
			balance = ServerData.advcoin;
			break;
		case "GODJAIL_BADGE":
			balance = ServerData.godjailBadge;
			break;
		}
		countLabel.text = string.Format("{0:n0}", balance);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void close() {
		Destroy(gameObject);
	}
}
