using UnityEngine;
using EVNEREN;

/// <summary>
/// The popup that explains a unit's skill: its name and description from the attack model, the
/// unit's level, and a close button. A boss skill shows the boss frame.
/// </summary>
public class SkillPopupScript : MonoBehaviour
{
	public enum TYPE
	{
		COMMON,
		BOSS,
	}

	private UILabel nameLabel;
	private UILabel descLabel;
	private UILabel levelLabel;
	private GameObject bossFrame;
	private GameObject closeButton;

	private void Awake()
	{
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		bossFrame = transform.FindChild("BossFrame").gameObject;
		closeButton = transform.FindChild("CloseButton").gameObject;
	}

	/// <summary>
	/// slot picks the skill of the unit; isInfo marks a popup opened from an information screen;
	/// isButtonBlock hides the close button while the caller keeps the popup open.
	/// </summary>
	public void init(AttackModel skillModel, PassiveBufModel passiveModel, UnitCommonModel common, int slot, bool isInfo, TYPE type = TYPE.COMMON, bool isButtonBlock = false)
	{
		nameLabel.text = Lang.getString(skillModel.atkName);
		descLabel.text = Lang.getString(isInfo && !string.IsNullOrEmpty(skillModel.atkInfoDesc) ? skillModel.atkInfoDesc : skillModel.atkDesc);
		levelLabel.text = common == null ? string.Empty : "Lv." + common.level;
		bossFrame.SetActive(type == TYPE.BOSS);
		closeButton.SetActive(!isButtonBlock);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void close()
	{
		Destroy(gameObject);
	}
}
