/*
 * Fills the quest panel from a QuestModel and forwards its two buttons to the owning NpcDialog.
 * init must run before either button, because both click handlers call through the parent it
 * stores. Each of the three reward slots is shown or hidden on its own.
 */
using UnityEngine;
using EVNEREN;

/// <summary>
/// The quest summary that slides in beside the NPC dialog: title, goal, progress and rewards of
/// the NPC's quest. Accept and complete go back to the dialog.
/// </summary>
public class QuestBox : MonoBehaviour
{
	private NpcDialog parent;

	private UILabel titleLabel;
	private UILabel descLabel;
	private UILabel progressLabel;
	private UILabel goldLabel;
	private UILabel cashLabel;

	void Awake()
	{
		titleLabel = transform.FindChild("TitleLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
		progressLabel = transform.FindChild("ProgressLabel").GetComponent<UILabel>();
		goldLabel = transform.FindChild("GoldLabel").GetComponent<UILabel>();
		cashLabel = transform.FindChild("CashLabel").GetComponent<UILabel>();
	}

	public void init(NpcDialog parent, QuestModel model)
	{
		// The parent is stored before the null check, so with no model the buttons still reach the
		// dialog while the labels keep their prefab text.
		this.parent = parent;
		if(model == null) {
			return;
		}
		titleLabel.text = Lang.getString(model.title, false);
		descLabel.text = Lang.getString(model.cleartext, false);
		progressLabel.text = model.progress + "/" + model.clearcount;
		goldLabel.text = ServerData.getNumberFormatComma(model.gold);
		cashLabel.text = ServerData.getNumberFormatComma(model.cash);
		for(int i = 1; i <= 3; i++) {
			string itemid = i == 1 ? model.reward1 : (i == 2 ? model.reward2 : model.reward3);
			int count = i == 1 ? model.reward1count : (i == 2 ? model.reward2count : model.reward3count);
			Transform rewardTrans = transform.FindChild("Reward" + i);
			// A null or empty id skips the table lookup; an empty reward2, for example, hides
			// Reward2 while Reward1 and Reward3 are judged separately.
			BaseItemModel itemModel = string.IsNullOrEmpty(itemid) ? null : ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
			rewardTrans.gameObject.SetActive(itemModel != null);
			if(itemModel != null) {
				// The item id is used directly as the sprite name.
				rewardTrans.FindChild("ItemSprite").GetComponent<UISprite>().spriteName = itemid;
				rewardTrans.FindChild("CountLabel").GetComponent<UILabel>().text = "x" + count;
			}
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void acceptClicked()
	{
		parent.acceptClicked();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void completeClicked()
	{
		parent.nextClicked();
	}
}
