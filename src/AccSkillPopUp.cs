using UnityEngine;

/// <summary>
/// The skill bubble of an accessory: its skill icon and the description filled with the skill's
/// values. A tap closes it.
/// </summary>
public class AccSkillPopUp : MonoBehaviour
{
	private UISprite skillSprite;
	private UILabel descLabel;

	void Awake()
	{
		skillSprite = transform.FindChild("SkillSprite").GetComponent<UISprite>();
		descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
	}

	public void init(InvenAccessoryModel item, string desc)
	{
		skillSprite.spriteName = item.skillicon;
		descLabel.text = desc;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClick()
	{
		Destroy(gameObject);
	}
}
