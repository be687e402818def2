using UnityEngine;

/// <summary>
/// The description bubble of a passive skill, opened under the skill's icon (num: which of the
/// three icons). A boss's passive uses the boss frame. A tap closes it.
/// </summary>
public class PassivePopupButton : MonoBehaviour
{
	public enum TYPE
	{
		COMMON,
		BOSS
	}

	private UILabel descLabel;
	private UISprite bgSprite;

	void Awake()
	{
		descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
		bgSprite = transform.FindChild("BGSprite").GetComponent<UISprite>();
	}

	public void init(string desc, TYPE type, int num)
	{
		descLabel.text = desc;
		bgSprite.spriteName = type == TYPE.BOSS ? "bossPassiveBG" : "passiveBG";
		transform.localPosition = new Vector3(0, 60 * num, -20);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClick()
	{
		Destroy(gameObject);
	}
}
