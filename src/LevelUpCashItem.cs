using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One reward row of the level-up supply popup: the level it opens at, the item and count, and its
/// state ("state": 0 not reached yet, 1 ready, 2 received). A ready row claims its reward through the
/// popup, which marks the popup's button as having a reward to take.
/// </summary>
public class LevelUpCashItem : MonoBehaviour {
	private LevelUpCashManager parent;
	private int type;
	private int level;
	private int state;

	private UILabel levelLabel;
	private UILabel nameLabel;
	private UISprite itemSprite;
	private GameObject rewardButtonObj;
	private GameObject completeObj;

	void Awake() {
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		itemSprite = transform.FindChild("ItemSprite").GetComponent<UISprite>();
		rewardButtonObj = transform.FindChild("RewardButton").gameObject;
		completeObj = transform.FindChild("CompleteSprite").gameObject;
	}

	public void init(LevelUpCashManager parent, JToken data) {
		this.parent = parent;
		type = data.Value<int>("type");
		level = data.Value<int>("level");
		state = data.Value<int>("state");
		string itemid = data.Value<string>("itemid");
		int count = data.Value<int>("count");

		levelLabel.text = "Lv." + level;
		itemSprite.atlas = ServerData.changeStringToAtlas(itemid);
		itemSprite.spriteName = UtilFactory.getItemSpriteName(itemid, count);
		BaseItemModel item = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
		nameLabel.text = LangFormatString.formatString(Lang.getString("CL00066"), new string[]{item != null ? item.itemName : Lang.getString(itemid), count.ToString()});

		rewardButtonObj.SetActive(state == 1);
		completeObj.SetActive(state == 2);
		if (state == 1) {
			parent.setCanReward(true);
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void rewardClicked() {
		if (state == 1) {
			parent.reward(type, level);
		}
	}
}
